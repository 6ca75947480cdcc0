/*
 * Holds the list of map descriptions, null until assigned or deserialized.
 */
using System.Collections.Generic;

namespace Game.BELBEREL_Engine.Scripts.Data
{
    public class GameData
    {
        public List<MapDescription> maps;
    }
}

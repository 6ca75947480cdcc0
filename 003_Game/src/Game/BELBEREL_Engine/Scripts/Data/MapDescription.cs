/*
 * Holds a map entry's id and name as public strings.
 */
namespace Game.BELBEREL_Engine.Scripts.Data
{
    public class MapDescription
    {
        public string id;
        public string name;
    }
}

/*
 * An empty ScriptableObject type: it can exist as an asset but holds no data.
 */
using UnityEngine;

namespace Assets.Game.Scripts.Data
{
    public class BELBERELConfig : ScriptableObject
    {
    }
}

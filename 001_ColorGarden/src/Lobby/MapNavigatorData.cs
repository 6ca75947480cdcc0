/*
 * Carries two flags, ReloadWorld and CheckNewWorld, which the constructor sets and which stay
 * publicly settable afterwards.
 */
namespace ColorGarden.Lobby
{
    public class MapNavigatorData
    {
        public bool ReloadWorld { get; set; }

        public bool CheckNewWorld { get; set; }

        public MapNavigatorData(bool reloadWorld, bool checkNewWorld)
        {
            ReloadWorld = reloadWorld;
            CheckNewWorld = checkNewWorld;
        }
    }
}

/*
 * Mutable pair of a lobby state and a reload flag.
 */
namespace ColorGarden.Lobby
{
    public class LobbyData
    {
        public LobbyState LobbyState { get; set; }

        public bool Reload { get; set; }
    }
}

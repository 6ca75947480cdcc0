/*
 * Enumerates the three lobby states: StartApp, FromTile and Reload.
 */
namespace ColorGarden.Lobby
{
    public enum LobbyState
    {
        StartApp,
        FromTile,
        Reload
    }
}

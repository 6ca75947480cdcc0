/*
 * Holds the current UserSession, which stays null until UpdateUserSession replaces it.
 */
namespace ColorGarden.Player
{
    public class GameSession
    {
        public UserSession UserSession { get; private set; }

        public void UpdateUserSession(UserSession userSession)
        {
            UserSession = userSession;
        }
    }
}

/*
 * Carries no data; the event's type alone is its whole message.
 */
namespace ColorGarden.Lobby.Event
{
    public class CollectHarvestEvent
    {
        public CollectHarvestEvent()
        { 
        }
    }
}

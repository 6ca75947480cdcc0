/*
 * Data-free event whose type alone asks for the payment page.
 */
namespace ColorGarden.Lobby.Event
{
    public class ShowPaymentPageEvent
    {
        public ShowPaymentPageEvent()
        { 
        }
    }
}

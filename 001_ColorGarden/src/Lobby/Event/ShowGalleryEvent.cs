/*
 * Event carrying whether the gallery should be visible; the bottom panel raises it with true.
 */
namespace ColorGarden.Lobby.Event
{
    public class ShowGalleryEvent
    {
        public bool Visible { get; private set; }

        public ShowGalleryEvent(bool value)
        {
            Visible = value;
        }
    }
}

/*
 * Drives the lobby's bottom button bar. On start it shows the panel and enables its lobby buttons,
 * and on stop it reverses both. Each of the three button events maps to an action: Settings
 * toggles the settings popup directly, Gallery sends a ShowGalleryEvent up the controller chain as
 * a bubbling event, and Store opens a payment page as a child controller. Handlers are attached in
 * AddEventHandlers and detached in RemoveEventHandlers, so the two lists must stay in step.
 */
using ColorGarden.Lobby.Event;
using ColorGarden.Lobby.Views;
using Game.Scripts.UI;
using Infra.Controllers.Core;

namespace ColorGarden.Lobby.Controllers
{
    public class BottomPanelController : ControllerBase
    {
        private readonly ISettingsPopup _settingsPopup;
        private readonly IBottomPanelView _bottomPanelView;

        public BottomPanelController(ISettingsPopup settingsPopup, IBottomPanelView bottomPanelView, ControllerFactory controllerFactory) : base(controllerFactory)
        {
            _settingsPopup = settingsPopup;
            _bottomPanelView = bottomPanelView;
        }

        protected override void OnStart()
        {
            _bottomPanelView.UpdateLobbyButtons(true);
            _bottomPanelView.SetActive(true);
        }
        protected override void OnStop()
        {
            _bottomPanelView.UpdateLobbyButtons(false);
            _bottomPanelView.SetActive(false);
        }

        protected override void AddEventHandlers()
        {
            _bottomPanelView.Buttons.StoreClicked += ButtonsOnStoreClicked;
            _bottomPanelView.Buttons.SettingsClicked += ButtonsOnSettingsClicked;
            _bottomPanelView.Buttons.GalleryClicked += ButtonsOnGalleryClicked;
        }

        protected override void RemoveEventHandlers()
        {
            _bottomPanelView.Buttons.StoreClicked -= ButtonsOnStoreClicked;
            _bottomPanelView.Buttons.SettingsClicked -= ButtonsOnSettingsClicked;
            _bottomPanelView.Buttons.GalleryClicked -= ButtonsOnGalleryClicked;
        }

        /// <summary>
        /// Acts as a toggle: an open popup is closed through Close and a closed one is opened by
        /// setting IsActive, so a second click undoes the first.
        /// </summary>
        private void ButtonsOnSettingsClicked()
        {
            if (_settingsPopup.IsActive)
            {
                _settingsPopup.Close();
            }
            else
            {
                _settingsPopup.IsActive = true;
            }
        }

        private void ButtonsOnGalleryClicked()
        {
            DispatchBubblingEvent(new ShowGalleryEvent(true));
        }
        
        /// <summary>
        /// The triggeredBy text from the view becomes the start argument of the new
        /// PaymentPageController.
        /// </summary>
        private void ButtonsOnStoreClicked(string triggeredBy)
        {
            this.CreateAndAddController<PaymentPageController, ControllerResultBase>(triggeredBy);
        }
    }
}

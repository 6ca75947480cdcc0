/*
 * Wraps the world navigation bar. It sets the bar's gallery flag from its bool argument, shows the
 * bar while started and hides it on stop. Each navigation button press becomes a bubbled
 * SelectMapEvent carrying that flag and the button sign, for the parent navigator to handle.
 */
using ColorGarden.Lobby.Event;
using Game.BELBEREL_Engine.Scripts.Common;
using Game.BELBEREL_Engine.Scripts.Data;
using Infra.Controllers.Core;

namespace ColorGarden.Lobby.Controllers
{
    public class MapSelectorController : ControllerBase
    {
        private readonly IWorldNavigationBarView _worldNavigationBar;

        private bool _isGallery;

        public MapSelectorController(IWorldNavigationBarView worldNavigationBar, ControllerFactory controllerFactory) : base(controllerFactory)
        {
            _worldNavigationBar = worldNavigationBar;
        }

        protected override void SetArg(object arg)
        {
            // The argument must be a bool; any other type, or null, makes the cast throw.
            _isGallery = (bool)arg;
        }

        protected override void OnStart()
        {
            // The flag is set before activation, so the bar appears already in the right mode.
            _worldNavigationBar.IsGallery = _isGallery;
            _worldNavigationBar.SetActive(true);
        }

        protected override void OnStop()
        {
            _worldNavigationBar.SetActive(false);
        }

        protected override void AddEventHandlers()
        {
            _worldNavigationBar.NavigationButtonClicked += WorldNavigationBarOnNavigationButtonClicked;
        }

        protected override void RemoveEventHandlers()
        {
            _worldNavigationBar.NavigationButtonClicked -= WorldNavigationBarOnNavigationButtonClicked;
        }

        private void WorldNavigationBarOnNavigationButtonClicked(NavigationButtonSign navigationButtonSign)
        {
            DispatchBubblingEvent(new SelectMapEvent(_isGallery, navigationButtonSign));
        }
    }
}

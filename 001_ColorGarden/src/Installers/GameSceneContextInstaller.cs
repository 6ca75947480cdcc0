/*
 * Registers the game scene's screen, panel and popup controllers in a Zenject container. Every
 * controller is bound transient, so each resolution builds a new instance with its own injected
 * dependencies, and none share state through the container.
 */
using ColorGarden.Lobby.Controllers;
using ColorGarden.TileBuilder;
using Zenject;

namespace ColorGarden.Installers
{
    public class GameSceneContextInstaller : MonoInstaller<GameSceneContextInstaller>
    {
        public override void InstallBindings()
        {
            RegisterControllers();
        }

        private void RegisterControllers()
        {
            // A controller type that is not listed here, and is not bound anywhere else, cannot be
            // resolved from this container. A new controller therefore needs its own line.
            Container.Bind<LobbyController>().AsTransient();
            Container.Bind<TileBuilderController>().AsTransient();
            Container.Bind<TopPanelController>().AsTransient();
            Container.Bind<BottomPanelController>().AsTransient();
            Container.Bind<GalleryNavigatorController>().AsTransient();
            Container.Bind<MapNavigatorController>().AsTransient();
            Container.Bind<MapSelectorController>().AsTransient();
            Container.Bind<MapTilesController>().AsTransient();
            Container.Bind<GalleryMapController>().AsTransient();
            Container.Bind<BlockSelectorController>().AsTransient();
            Container.Bind<TileController>().AsTransient();
            Container.Bind<PaymentPageController>().AsTransient();
            Container.Bind<TopPanelBlockBoxController>().AsTransient();
            Container.Bind<TopPanelCoinsController>().AsTransient();
            Container.Bind<VipController>().AsTransient();
            Container.Bind<VipPopupController>().AsTransient();
            Container.Bind<CollectHarvestingPopupController>().AsTransient();
            Container.Bind<SpentEnergyForColorTilePopupController>().AsTransient();
            Container.Bind<OutOfEnergyPopupController>().AsTransient();
            Container.Bind<OutOfCoinsPopupController>().AsTransient();
            Container.Bind<MapUnlockPopupController>().AsTransient();
            Container.Bind<MapUnlockAnimatedPopupController>().AsTransient();
            // The debug and cheat controllers are registered exactly like the others, with no
            // build or platform condition in this installer.
            Container.Bind<DebugPanelController>().AsTransient();
            Container.Bind<CheatPopupController>().AsTransient();
            Container.Bind<ShareTileController>().AsTransient();
            Container.Bind<SaveDataController>().AsTransient();
        }
    }
}

/*
 * Top-level Zenject installer for the project. It binds the game initializer, local storage, log
 * groups and game model, then pulls in the network and authentication installers. It registers the
 * startup controllers as transient and adds analytics as another IService. After the bindings it
 * resolves the expired-session conveyor step and hands it the login service.
 */
using ColorGarden.Communication.RequestConveyor;
using ColorGarden.Initialization;
using ColorGarden.Initialization.Service;
using ColorGarden.Load;
using ColorGarden.Player;
using Game.Scripts.Model;
using Infra.Controllers.Core;
using Infra.Core;
using Infra.Logging;
using Zenject;

namespace ColorGarden.Installers
{
    public class ProjectContextInstaller : MonoInstaller<ProjectContextInstaller>
    {

        public override void InstallBindings()
        {
            Container.Bind<IGameInitializer>().To<GameInitializer>().AsSingle();
            Container.Bind<ILocalStorage>().To<PlayerPrefsLocalStorage>().AsSingle();
            
            Container.Bind<LogGroups>().AsSingle();
            Container.Bind<IGameModel>().To<GameModel>().AsSingle();
         
            NetworkEntitiesInstaller.Install(Container);

            AuthServiceInstaller.Install(Container);
            RegisterControllers();
            ConfigureConveyorSteps();
            Container.Bind<IService>().To<AnalyticsInitializeService>().AsSingle();
        }

        private void RegisterControllers()
        {
            Container.Bind<ControllerFactory>().AsSingle();
            Container.Bind<RootController>().AsTransient();
            
            Container.Bind<InitializeController>().AsTransient();
            Container.Bind<AuthController>().AsTransient();
            Container.Bind<LoadSceneController>().AsTransient();
            Container.Bind<LoadController>().AsTransient();
            Container.Bind<LoadUserDataController>().AsTransient();
            
            Container.Bind<GameRootController>().AsTransient();
        }

        private void ConfigureConveyorSteps()
        {
            // Resolving inside InstallBindings works only because both bindings already exist, so
            // this call must stay after NetworkEntitiesInstaller.Install. Both are singletons, so
            // the step configured here is the instance the request pipeline later uses.
            ExpiredSessionTokenRequestConveyorStep expiredSessionTokenRequestConveyorStep =
                Container.Resolve<ExpiredSessionTokenRequestConveyorStep>();
            expiredSessionTokenRequestConveyorStep.SetLoginExecutor(Container.Resolve<Infra.Communication.ILoginService>());
        }
    }
}

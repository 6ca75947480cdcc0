/*
 * Registers the authentication, session and player data dependencies in a Zenject container. The
 * session, the API clients, the request factory and the advertising id provider are shared
 * singletons. The registration API and the Android id providers get a new instance on each
 * injection.
 */
using ColorGarden.Api;
using ColorGarden.Authentication.Api;
using ColorGarden.Communication.Authentication.Android;
using ColorGarden.Communication.Authentication.Login;
using ColorGarden.Communication.Authentication.Standalone;
using ColorGarden.Player;
using Infra.Core;
using Zenject;

namespace ColorGarden.Installers
{
    public class AuthServiceInstaller : Installer<AuthServiceInstaller>
    {
        public override void InstallBindings()
        {
            Container.Bind<GameSession>().AsSingle();
            Container.Bind<IAuthenticationApi>().To<AuthenticationApi>().AsSingle();
            Container.Bind<IPlayerDataApi>().To<PlayerDataApi>().AsSingle();
            Container.Bind<AndroidRegisterRequestFactory>().AsSingle();

            Container.Bind<IStandaloneRegistrationServiceApi>().To<StandaloneAndroidRegistrationServiceApi>().AsTransient();
            Container.Bind<IAndroidDeviceIdProvider>().To<AndroidDeviceIdProvider>().AsTransient();
            Container.Bind<IAndroidSerialNumberProvider>().To<AndroidSerialNumberProvider>().AsTransient();
            Container.Bind<IAdvertisingIdProvider>().To<AdvertisingIdProvider>().AsSingle();
            
            // A single instance serves both interfaces. Because it is bound as IService, it
            // appears in injected IService lists such as the one InitializeController walks.
            Container.Bind(typeof(IService), typeof(IAdvertisingIdProviderService)).To<AdvertisingIdProviderService>().AsSingle();
            Container.Bind<IService>().To<RestoreUserSessionService>().AsSingle();
        }
    }
}

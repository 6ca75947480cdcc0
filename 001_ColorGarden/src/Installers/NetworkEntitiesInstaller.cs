/*
 * Registers the HTTP and API request pipeline in a Zenject container. It binds the request
 * manager, conveyor steps, URI resolution, JSON formatting, API logging, login, user data and
 * proxy services. All of these are singletons except the transient execution strategies. The
 * throttler and client settings are fixed shared instances. HttpClient creation is bound as a Func
 * that reads the proxy state from the shared ProxyInfoProvider, which ProxyService also updates.
 */
using System.Net.Http;
using ApiCommunication.API.Infra;
using ApiCommunication.API.Infra.Conveyor;
using ApiCommunication.Http;
using ApiCommunication.Logger;
using ApiCommunication.Network;
using ColorGarden.Communication;
using ColorGarden.Communication.Authentication.Login;
using ColorGarden.Communication.RequestConveyor;
using ColorGarden.Initialization.Service;
using ColorGarden.Player;
using Core.Http;
using Core.Network;
using Infra.Communication;
using Infra.Communication.Strategy;
using Infra.Core;
using Infra.Logging;
using Zenject;

namespace ColorGarden.Installers
{
    public class NetworkEntitiesInstaller : Installer<NetworkEntitiesInstaller>
    {
        public override void InstallBindings()
        {
            Container.Bind<ApiRequestManager>().AsSingle();
            Container.Bind<RepeatRequestConveyorStep>().AsSingle();
            Container.Bind<ExpiredSessionTokenRequestConveyorStep>().AsSingle();
            Container.Bind<HttpThrottler>().FromInstance(HttpThrottler.NullThrottler).AsSingle();
            Container.Bind<IClientHttpSettings>().FromInstance(ClientHttpSettings.Default).AsSingle();
            Container.Bind<IHttpClientConfigurator>().To<DefaultHttpClientConfigurator>().AsSingle();
            Container.Bind<INetworkStatusMonitor>().To<NetworkStatusMonitor>().AsSingle();

            Container.Bind<IApiUriResolver>().To<UriResolver>().AsSingle();
            Container.Bind<IRequestConveyor>().To<Requester>().AsSingle();
            Container.Bind<IDtoFormatter>().To<JsonFormatter>().AsSingle();
            Container.Bind<IHttpService>().To<HttpService>().AsSingle();
            Container.Bind<IApiLogger>().To<ApiLogger>().AsSingle();
            Container.Bind<Infra.Communication.ILoginService>().To<LoginService>().AsSingle();
            Container.Bind<IUserDataService>().To<UserDataService>().AsSingle();
            Container.Bind<IExecutionStrategies>().To<ExecutionStrategies>().AsTransient();
            // One ProxyService instance is bound under both interfaces, so the initialization pass
            // and callers of IProxyService see the same Enabled and Ip state.
            Container.Bind(typeof(IService), typeof(IProxyService)).To<ProxyService>().AsSingle();

            InstallHTTPPClient();
        }

        private void InstallHTTPPClient()
        {
            Container.Bind<ProxyInfoProvider>().AsSingle();
            // With AsSingle, CreateHTTPClient runs once, and every consumer receives the same
            // factory delegate.
            Container.Bind<System.Func<HttpClient>>().FromMethod(CreateHTTPClient).AsSingle();
        }

        private System.Func<HttpClient> CreateHTTPClient(InjectContext arg)
        {
            var settings = arg.Container.Resolve<CommunicationSettings>();
            ProxyInfoProvider proxyProvider = arg.Container.Resolve<ProxyInfoProvider>();
            // The proxy URI and active flag are read each time the delegate runs, not when it is
            // built. A client created after EnableProxy uses the new setting, while clients
            // created earlier keep their old handler.
            return () =>
            {
                return new HttpClient(new HttpClientHandler()
                {
                    Proxy = new System.Net.WebProxy(proxyProvider.ProxyUri, false),
                    UseProxy = proxyProvider.IsProxyActive
                });
            };
        }
    }
}

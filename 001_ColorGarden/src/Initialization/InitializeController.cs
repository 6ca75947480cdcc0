/*
 * Initializes every injected service in list order, passing the controller's stop token, then
 * completes with a plain result.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Infra.Controllers.Core;
using Infra.Core;

namespace ColorGarden.Initialization
{
    public class InitializeController : ControllerWithResultBase
    {
        private readonly IList<IService> _services;

        public InitializeController(IList<IService> services,
            ControllerFactory controllerFactory) : base(controllerFactory)
        {
            _services = services;
        }

        protected override async void OnStart()
        {
            await InitializeServices();

            Complete(new ControllerResultBase(this));
        }

        private async Task InitializeServices()
        {
            // Each service is awaited before the next one starts, so later services can rely on
            // earlier ones being ready. An exception ends the loop, and Complete is then never
            // reached.
            foreach (var service in _services)
            {
                await service.Initialize(StopToken);
            }
        }
    }
}

/*
 * Result payload that only carries a reference to the controller that produced it.
 */
namespace Infra.Controllers.Core
{
    public class ControllerResultBase
    {
        public ControllerResultBase(ControllerBase controller)
        {
            Controller = controller;
        }

        public ControllerBase Controller { get; }
    }
}

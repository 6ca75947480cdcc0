/*
 * A request conveyor step that is handed an ILoginService through SetLoginExecutor.
 */
using Infra.Communication;

namespace ApiCommunication.API.Infra.Conveyor
{
    public interface IReloginExecutorRequestConveyorStep : IRequestConveyorStep
    {
        void SetLoginExecutor(ILoginService auth);
    }
}

/*
 * Builds a request conveyor by handing the request manager to the base constructor and then
 * filling the inherited Steps array.
 */
using ApiCommunication.API.Infra;
using ApiCommunication.API.Infra.Conveyor;
using UnityEngine;

namespace ColorGarden.Communication.RequestConveyor
{
    public class Requester : global::ApiCommunication.API.Infra.Conveyor.RequestConveyor
    {
        public Requester(RepeatRequestConveyorStep repeatStep, ExpiredSessionTokenRequestConveyorStep expiredSessionTokenStep, ApiRequestManager apiRequestManager) : base(apiRequestManager)
        {
            // Steps gets only the repeat step.
            Steps = new[] {repeatStep};
        }
    }
}

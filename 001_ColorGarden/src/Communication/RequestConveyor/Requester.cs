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
        public Requester(RepeatRequestConveyorStep step1, ExpiredSessionTokenRequestConveyorStep step2, ApiRequestManager apiRequestManager) : base(apiRequestManager)
        {
            // Steps gets only step1, the repeat step.
            Steps = new[] {step1};
        }
    }
}

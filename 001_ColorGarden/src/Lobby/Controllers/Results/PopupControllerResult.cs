/*
 * Result of the popup controllers, where Submitted is true for the submit button and false when
 * the popup was closed.
 */
using Game.Scripts.Game.Popups;
using Infra.Controllers.Core;

namespace ColorGarden.Lobby.Controllers.Results
{
    public class PopupControllerResult : ControllerResultBase
    {
        public bool Submitted { get; }

        public PopupControllerResult(ControllerBase controller, bool submitted) : base(controller)
        {
            Submitted = submitted;
        }
    }
}

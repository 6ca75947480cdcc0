/*
 * Decides whether startup may continue past the terms step. It completes with true either at once
 * from a stored acceptance flag or later when the popup raises OnApproved. The loading panel is
 * hidden while this step runs and shown again on stop, when the popup is also hidden.
 */
using ColorGarden.Initialization.View;
using ColorGarden.Load.View;
using Infra.Controllers.Core;
using Infra.Core;

namespace ColorGarden.Initialization
{
    public class TermsPopupController : ControllerWithResultBase<bool>
    {
        /// <summary>
        /// Local storage key whose stored int marks acceptance; only the value 1 counts, and any
        /// other value shows the popup.
        /// </summary>
        private const string TermsAgreement = "TermsPopup_TermsAgreement";

        private readonly ITermsPopup _termsPopup;
        private readonly ILocalStorage _localStorage;
        private readonly ILoadingPanelView _loadingPanelView;

        public TermsPopupController(ITermsPopup termsPopup, ILocalStorage localStorage, ILoadingPanelView loadingPanelView, ControllerFactory controllerFactory) : base(controllerFactory)
        {
            _termsPopup = termsPopup;
            _localStorage = localStorage;
            _loadingPanelView = loadingPanelView;
        }

        protected override void OnStart()
        {
            _loadingPanelView.SetActive(false);
            var termsAgreementSetting = _localStorage.GetData<int>(TermsAgreement);
            if ( termsAgreementSetting == 1)
            {
                Complete(true);
                return;
            }

            _termsPopup.SetActive(true);
        }

        protected override void OnStop()
        {
            // Undoes OnStart: brings the loading panel back for the load step and hides the popup.
            _loadingPanelView.SetActive(true);
            _termsPopup.SetActive(false);
        }

        protected override void AddEventHandlers()
        {
            _termsPopup.OnApproved += TermsPopupOnOnApproved;
        }

        protected override void RemoveEventHandlers()
        {
            _termsPopup.OnApproved -= TermsPopupOnOnApproved;
        }

        private void TermsPopupOnOnApproved()
        {
            AnalyticsManager.SendAcceptGDPREvent();
            // Storing 1 before completing is what lets OnStart skip the popup on later launches.
            _localStorage.SetData(TermsAgreement, 1);
            Complete(true);
        }
    }
}

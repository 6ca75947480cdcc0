/*
 * Popup asking the player to accept the terms, with buttons that open the configured terms and
 * privacy URLs. On Start it wires either the CN link buttons or the default ones, depending on the
 * current language. Agreeing raises OnApproved and then destroys the popup's game object.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using  ColorGarden.Load.View;

public class TermsPopup : MonoBehaviour, ITermsPopup
{
    [SerializeField]
    private Button _privacyPolicy;
    [SerializeField]
    private Button _termsOfService;
    [SerializeField]
    private Button _privacyPolicyCN;
    [SerializeField]
    private Button _termsOfServiceCN;
    [SerializeField]
    private Button _agreeButton;

    public string TermsOfServiceURL;
    public string PrivacyPolicyURL;

    public event Action OnApproved;

    public void SetActive(bool value)
    {
        gameObject.SetActive(value);
    }

    private void Start()
    {
        // If the localization manager is missing, the default buttons are used; the other pair
        // gets no listeners.
        if (LocalizationManager.instance != null && LocalizationManager.instance.CurrentLanguage == "CN")
        {
            _privacyPolicyCN.onClick.AddListener(OnPrivacyPolicy);
            _termsOfServiceCN.onClick.AddListener(OnTermsOfService);
        }
        else
        {
            _privacyPolicy.onClick.AddListener(OnPrivacyPolicy);
            _termsOfService.onClick.AddListener(OnTermsOfService);
        }
        _agreeButton.onClick.AddListener(OnAgree);
    }

    private void OnTermsOfService()
    {
        Application.OpenURL(TermsOfServiceURL);
    }

    private void OnPrivacyPolicy()
    {
        Application.OpenURL(PrivacyPolicyURL);
    }

    private void OnAgree()
    {
        OnApproved.SafeInvoke();
        // The object is gone after this, so the popup cannot be shown again through SetActive.
        Destroy(gameObject);
    }
}

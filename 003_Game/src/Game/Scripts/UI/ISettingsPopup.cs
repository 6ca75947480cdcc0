/*
 * Settings popup contract with an active flag, Close and a rate-us prompt.
 */
namespace Game.Scripts.UI
{
    public interface ISettingsPopup
    {
        bool IsActive { get; set; }
        void Close();
        void ShowRateUsPopup();
    }
}

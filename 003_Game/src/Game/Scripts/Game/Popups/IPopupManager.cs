/*
 * Popup manager contract with one method that switches the fade on or off.
 */
namespace Game.Scripts.Game.Popups
{
    public interface IPopupManager
    {
        void SetFadeActive(bool isActive);
    }
}

/*
 * Base view contract with a single SetActive switch.
 */
namespace Game.BELBEREL_Engine.Scripts.Common
{
    public interface IView
    {
        void SetActive(bool isActive);
    }
}

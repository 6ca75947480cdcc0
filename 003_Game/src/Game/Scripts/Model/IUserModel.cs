/*
 * User model contract taking loaded PlayerProgressData.
 */
using Assets.Core.LorleNia.Scripts.Meta;

namespace Game.Scripts.Model
{
    public interface IUserModel
    {
        void SetUserData(PlayerProgressData data);
    }
}

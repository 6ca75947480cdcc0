/*
 * Keeps the player's progress in a public field, which is null until SetUserData or a direct
 * assignment sets it.
 */
using Assets.Core.LorleNia.Scripts.Meta;

namespace Game.Scripts.Model
{
    public class UserModel : IUserModel
    {
        public PlayerProgressData userData;
        
        public void SetUserData(PlayerProgressData data)
        {
            userData = data;
        }
    }
}

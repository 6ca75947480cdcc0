/*
 * Three plain data holders: one wraps player progress, one adds a user id to it, and one carries a
 * success flag.
 */
using Assets.Core.LorleNia.Scripts.Meta;
using Newtonsoft.Json;

namespace ColorGarden.Dto.PlayerData
{
    public class PlayerDataRequest
    {
        public PlayerProgressData userData;
    }

    public class PlayerDataResponse
    {
        public PlayerProgressData userData;
        public int userId;
    }

    public class SetPlayerDataResponse
    {
        public bool isSuccess;
    }
}

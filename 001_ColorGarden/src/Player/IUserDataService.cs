/*
 * Declares cancellable asynchronous saving of PlayerProgressData and loading of player data, each
 * returning its own response type.
 */
using System.Threading;
using System.Threading.Tasks;
using ColorGarden.Dto.PlayerData;
using Assets.Core.LorleNia.Scripts.Meta;

namespace ColorGarden.Player
{
    public interface IUserDataService
    {
        Task<SetPlayerDataResponse> SaveUserData(PlayerProgressData data, CancellationToken stopToken);
        Task<PlayerDataResponse> GetUserData(CancellationToken stopToken);
    }
}

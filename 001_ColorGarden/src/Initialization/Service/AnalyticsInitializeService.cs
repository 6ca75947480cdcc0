/*
 * Prepares analytics for startup. The constructor hands AnalyticsManager the list of map ids from
 * the game data, and Initialize then starts AnalyticsManager synchronously and returns an already
 * completed task.
 */
using ColorGarden.Initialization.View;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Game.BELBEREL_Engine.Scripts.Data;
using Infra.Core;

namespace ColorGarden.Initialization.Service
{
    public class AnalyticsInitializeService : IService
    {
        public AnalyticsInitializeService(GameData mapsGameData)
        {
            AnalyticsManager.IdMaps = mapsGameData.maps.Select(x => x.id).ToList();
        }
        
        public Task Initialize(CancellationToken stopToken)
        {
            AnalyticsManager.Init();
            
            return Task.CompletedTask;
        }
    }
}

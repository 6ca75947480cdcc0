/*
 * Runs the top-level game loop, alternating between the lobby and the tile builder. Starting shows
 * the lobby. A lobby result that asks for a reload reopens the lobby. Any other result passes its
 * coordinates and energy flag to the tile builder, and when that finishes the lobby opens again.
 * Each step awaits the child controller and ends the chain if the child did not complete or the
 * stop token was cancelled.
 */
using System.Threading.Tasks;
using ColorGarden.Lobby;
using ColorGarden.Lobby.Controllers;
using ColorGarden.Lobby.Controllers.Results;
using ColorGarden.TileBuilder;
using Infra.Controllers.Core;

namespace ColorGarden
{
    public class GameRootController: ControllerBase
    {
        public GameRootController(ControllerFactory controllerFactory) : base(controllerFactory) { }

        /// <summary>
        /// This is async void, so any exception escaping the lobby chain is not observed by a
        /// caller.
        /// </summary>
        protected override async void OnStart()
        {
            await ShowLobby(LobbyState.StartApp);
        }
        
        private async Task ShowLobby(LobbyState lobbyState)
        {
            var controllerResult = await ControllerExtensions.CreateAndAddController<LobbyController, LobbyResult>(this, new LobbyData
            {
                LobbyState = lobbyState
            });

            if (controllerResult.IsCompleted && !StopToken.IsCancellationRequested)
            {
                if (controllerResult.Result.Reload)
                {
                    // Each step awaits the next one, so the whole session nests inside this first
                    // call.
                    await ShowLobby(LobbyState.Reload);
                }
                else
                {
                    await ShowTileBuilder(controllerResult.Result);
                }
            }
        }

        private async Task ShowTileBuilder(LobbyResult lobbyResult)
        {
            var tileBuilderData = new TileBuilderData(lobbyResult.Coords, lobbyResult.SpendEnergy);
            var controllerResult = await ControllerExtensions.CreateAndAddController<TileBuilderController, TileBuilderResult>(this, tileBuilderData);

            if (controllerResult.IsCompleted && !StopToken.IsCancellationRequested)
            {
                await ShowLobby(LobbyState.FromTile);
            }
        }
    }
}

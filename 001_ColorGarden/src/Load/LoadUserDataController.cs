/*
 * Chooses between the player progress stored locally and the copy returned by the user data
 * service. The chosen copy goes to the game model before the controller completes.
 */
using Assets.Core.LorleNia.Scripts.Meta;
using ColorGarden.Player;
using Game.Scripts.Model;
using Infra.Controllers.Core;
using System;

namespace ColorGarden.Load
{
    public class LoadUserDataController : ControllerWithResultBase<ControllerResultBase>
    {
        private readonly IUserDataService _userDataService;
        private readonly IGameModel _gameModel;
        
        public LoadUserDataController(
            IUserDataService userDataService,
            ControllerFactory controllerFactory,
            IGameModel gameModel)
            : base(controllerFactory)
        {
            _userDataService = userDataService;
            _gameModel = gameModel;
        }

        protected async override void OnStart()
        {
            PlayerProgressData localData = PlayerProgression.GetPlayerProgress();
            // A null response leaves playerData null, which selects the local copy.
            Assets.Core.LorleNia.Scripts.Meta.PlayerProgressData playerData = (await _userDataService.GetUserData(StopToken))?.userData;
            PlayerProgressData userData = null;
            // The remote copy wins only when its CachedId is strictly higher: local 5 and remote 7
            // picks remote, while equal values keep local.
            if (playerData == null || playerData.CachedId <= localData.CachedId)
            {
                userData = localData;
            }
            else
            {
                userData = playerData;
                // Adopting remote progress marks the session as not being a first launch.
                PlayerProgression.FirstLaunch = false;
            }
            _gameModel.SetUserData(userData);
            Complete(new ControllerResultBase(this));
        }
    }
}

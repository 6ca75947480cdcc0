/*
 * Loads the game scene additively while the loader scene is active, and holds back its activation
 * until Unity reports loading progress at 0.9, then lets it activate. A clock ticks OnTimerUpdate,
 * which polls the async operation. Once the operation is done, it logs the elapsed time, unloads
 * the loader scene and completes. If another scene is already active, it completes at once.
 */
#region

using Infra.Controllers.Core;
using Infra.GameTimers;
using UnityEngine;
using UnityEngine.SceneManagement;

#endregion

namespace ColorGarden.Load
{
    public class LoadSceneController : ControllerWithResultBase<LoadResult>
    {
        private UnitySystemClock _timer;
        
        private AsyncOperation _async;
        
        public LoadSceneController(ControllerFactory controllerFactory) : base(controllerFactory)
        {
            _timer = new UnitySystemClock(30);
        }
        
        protected override void AddEventHandlers()
        {
            base.AddEventHandlers();
            _timer.OnUpdated += OnTimerUpdate;
        }

        protected override void RemoveEventHandlers()
        {
            base.RemoveEventHandlers();
            _timer.OnUpdated -= OnTimerUpdate;
        }

        protected override void OnStart()
        {
            // Nothing is loaded when the controller is started from any other scene.
            if (SceneManager.GetActiveScene().buildIndex == SceneConsts.Loader)
            {
                _timer.StartStopWatch();

                _async = SceneManager.LoadSceneAsync(SceneConsts.Game, LoadSceneMode.Additive);
                _async.allowSceneActivation = false;
            }
            else
            {
                Complete(new LoadResult(this));
            }
        }
        
        protected override void OnStop()
        {
            base.OnStop();
            _timer.Release();
            _async = null;
        }
        
        private void OnTimerUpdate(System.TimeSpan timeSpent)
        {
            if (_async == null)
                return;
            
            // Unity holds progress at 0.9 while activation is disabled, so reaching that value
            // means loading has finished apart from activation.
            if (Mathf.Approximately(_async.progress, 0.9f) && !_async.allowSceneActivation)
            {
                _async.allowSceneActivation = true;
            }

            if (_async.isDone)
            {
                Complete(timeSpent);
            }
        }

        private void Complete(System.TimeSpan timeSpent)
        {
            Logger.Debug("Loading takes " + timeSpent.TotalMilliseconds + " ms");
            
            // The subscription is dropped here so later clock ticks cannot run the completion path
            // a second time.
            _timer.OnUpdated -= OnTimerUpdate;

            SceneManager.UnloadSceneAsync(SceneConsts.Loader);
            
            Complete(new LoadResult(this));
        }
    }
}

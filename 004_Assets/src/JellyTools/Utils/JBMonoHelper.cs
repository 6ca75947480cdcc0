/*
 * Lazily creates a single helper object that survives scene loads and forwards Unity's application
 * pause and resume to ApplicationPause subscribers.
 */
using System;
using UnityEngine;

namespace JellyTools.Utils
{
    public class JBMonoHelper : MonoBehaviour
    {
        private static JBMonoHelper _helperGameObject;

        public static JBMonoHelper HelperGameObject
        {
            get
            {
                // Unity's overloaded null check is also true for a helper that has been destroyed,
                // so a new one is created in that case.
                if (_helperGameObject == null)
                {
                    var gameObject = new GameObject(nameof(JBMonoHelper));
                    DontDestroyOnLoad(gameObject);
                    _helperGameObject = gameObject.AddComponent<JBMonoHelper>();
                }

                return _helperGameObject;
            }
        }

        public event Action<bool> ApplicationPause;

        private void OnApplicationPause(bool pauseStatus)
        {
            ApplicationPause?.Invoke(pauseStatus);
        }
    }
}

// Stand-in for the Unity player's native side, driven by the host: settings, scenes per build index, the frame loop, app events (own code).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineHost
    {
        public static void SetResourcesPath(string path)
        {
            Resources.Root = path;
        }

        public static void SetPrefsFile(string file)
        {
            PlayerPrefs.Open(file);
        }

        public static void SetPlatform(RuntimePlatform platform)
        {
            Application.platform = platform;
        }

        public static void SetSystemLanguage(SystemLanguage language)
        {
            Application.systemLanguage = language;
        }

        public static void SetPersistentDataPath(string path)
        {
            Application.persistentDataPath = path;
        }

        public static void RegisterScene(int buildIndex, string name, Action build)
        {
            SceneManager.Builders[buildIndex] = (name, build);
        }

        public static void Start(params Assembly[] assemblies)
        {
            Engine.Context.ThreadId = Environment.CurrentManagedThreadId;
            SynchronizationContext.SetSynchronizationContext(Engine.Context);
            SceneManager.Load(0, false);
            // Every public or non-public static parameterless method with the attribute runs here,
            // after scene 0 has loaded, whatever load type the attribute names; Unity runs
            // BeforeSceneLoad and earlier types before the first scene loads.
            var methods = assemblies.SelectMany(a => a.GetTypes())
                .SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                .Where(m => m.IsDefined(typeof(RuntimeInitializeOnLoadMethodAttribute)) && m.GetParameters().Length == 0);
            foreach (var method in methods)
            {
                try
                {
                    method.Invoke(null, null);
                }
                catch (TargetInvocationException e)
                {
                    Debug.LogException(e.InnerException ?? e);
                }
            }
        }

        public static void RunFrame()
        {
            Engine.Frame();
        }

        public static void Pause(bool paused)
        {
            Engine.Broadcast("OnApplicationPause", paused);
        }

        public static void Focus(bool focused)
        {
            Engine.Broadcast("OnApplicationFocus", focused);
        }

        public static void Quit()
        {
            Engine.Broadcast("OnApplicationQuit");
            foreach (var root in RootObjects)
            {
                Engine.DestroyNow(root);
            }
        }

        public static IEnumerable<GameObject> RootObjects
        {
            get { return SceneData.LoadedRoots; }
        }

        public static void SetTouches(params Touch[] touches)
        {
            Input.Touches = touches;
        }

        public static void AddAnimationEvent(Animator animator, string trigger, float delay, string method)
        {
            if (!animator.Events.TryGetValue(trigger, out var events))
            {
                animator.Events[trigger] = events = new List<(float, string)>();
            }
            events.Add((delay, method));
        }
    }
}

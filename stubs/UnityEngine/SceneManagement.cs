// Stand-in for UnityEngine.SceneManagement: scenes built by builders the host registers per build index (own code).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Scenes are built by the Action registered in Builders under their build index; load and
    /// unload requests are only queued, and ProcessPending carries them out in order: a Single load
    /// first destroys every loaded scene's roots, then builds the new scene with SceneData.Building
    /// set, calls Engine.FillPending and Engine.AwakePending, and raises activeSceneChanged when
    /// the active scene changed.
    /// </summary>
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public struct Scene
    {
        internal readonly SceneData _data;

        internal Scene(SceneData data)
        {
            _data = data;
        }

        public int buildIndex => _data?.BuildIndex ?? -1;
        public GameObject[] GetRootGameObjects() => _data?.Roots.ToArray() ?? new GameObject[0];
    }

    public static class SceneManager
    {
        internal static readonly Dictionary<int, (string Name, Action Build)> Builders = new Dictionary<int, (string, Action)>();
        private static readonly List<(int Index, bool Additive, AsyncOperation Op)> _loads = new List<(int, bool, AsyncOperation)>();
        private static readonly List<(SceneData Scene, AsyncOperation Op)> _unloads = new List<(SceneData, AsyncOperation)>();

        public static event UnityAction<Scene, Scene> activeSceneChanged;

        public static Scene GetActiveScene()
        {
            return new Scene(SceneData.Current);
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            LoadSceneAsync(sceneBuildIndex);
        }

        public static void LoadScene(string sceneName)
        {
            var entry = Builders.FirstOrDefault(b => b.Value.Name == sceneName);
            LoadSceneAsync(entry.Value.Build == null ? -1 : entry.Key);
        }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single)
        {
            if (!Builders.ContainsKey(sceneBuildIndex))
            {
                Debug.LogError($"Scene with build index {sceneBuildIndex} couldn't be loaded because it has not been added to the build settings.");
                return null;
            }
            var op = new AsyncOperation();
            _loads.Add((sceneBuildIndex, mode == LoadSceneMode.Additive, op));
            return op;
        }

        public static AsyncOperation UnloadSceneAsync(int sceneBuildIndex)
        {
            var scene = SceneData.Scenes.FirstOrDefault(s => s.BuildIndex == sceneBuildIndex);
            if (scene == null)
            {
                throw new ArgumentException("Scene to unload is invalid");
            }
            var op = new AsyncOperation();
            _unloads.Add((scene, op));
            return op;
        }

        internal static void Load(int index, bool additive)
        {
            var (name, build) = Builders[index];
            var old = SceneData.Active;
            if (!additive)
            {
                foreach (var s in SceneData.Scenes.ToList())
                {
                    Unload(s, false);
                }
            }
            var scene = new SceneData(index, name);
            SceneData.Scenes.Add(scene);
            if (!additive || SceneData.Active == null)
            {
                SceneData.Active = scene;
            }
            SceneData.Building = scene;
            try
            {
                build();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            Engine.FillPending();
            SceneData.Building = null;
            Engine.AwakePending();
            if (SceneData.Active != old)
            {
                activeSceneChanged?.Invoke(new Scene(old), new Scene(SceneData.Active));
            }
        }

        private static void Unload(SceneData scene, bool notify)
        {
            foreach (var root in scene.Roots.ToList())
            {
                Engine.DestroyNow(root);
            }
            SceneData.Scenes.Remove(scene);
            if (SceneData.Active == scene)
            {
                SceneData.Active = SceneData.Scenes.FirstOrDefault();
                if (notify && SceneData.Active != null)
                {
                    activeSceneChanged?.Invoke(new Scene(scene), new Scene(SceneData.Active));
                }
            }
        }

        internal static void ProcessPending()
        {
            while (_loads.Count > 0)
            {
                var (index, additive, op) = _loads[0];
                op.progress = 0.9f;
                if (!op.allowSceneActivation)
                {
                    break;
                }
                _loads.RemoveAt(0);
                Load(index, additive);
                op.Finish();
            }
            foreach (var (scene, op) in _unloads.ToList())
            {
                _unloads.Remove((scene, op));
                Unload(scene, true);
                op.Finish();
            }
        }
    }
}

// Stand-in for Zenject's SceneContext: a child container per scene that installs, binds and injects the scene's components before their Awake.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Zenject
{
    [DefaultExecutionOrder(-9999)]
    public class SceneContext : MonoBehaviour
    {
        private static readonly List<SceneContext> _liveContexts = new List<SceneContext>();

        public List<MonoInstaller> Installers = new List<MonoInstaller>();

        public static DiContainer LatestContainer => _liveContexts.Count > 0 ? _liveContexts[_liveContexts.Count - 1].Container : ProjectContext.Instance.Container;

        public DiContainer Container { get; private set; }

        private void Awake()
        {
            // The parent is always the project container, unlike Zenject, which can also parent a
            // scene under another loaded scene by contract names.
            Container = new DiContainer(ProjectContext.Instance.Container);
            _liveContexts.Add(this);
            foreach (var installer in Installers)
            {
                installer.Install(Container);
            }
            var behaviours = gameObject.scene.GetRootGameObjects().SelectMany(root => root.GetComponentsInChildren<MonoBehaviour>(true)).ToList();
            foreach (var binding in behaviours.OfType<ZenjectBinding>())
            {
                binding.Bind(Container);
            }
            foreach (var behaviour in behaviours)
            {
                Container.Inject(behaviour);
            }
        }

        private void OnDestroy()
        {
            _liveContexts.Remove(this);
        }
    }
}

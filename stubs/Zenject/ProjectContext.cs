// Stand-in for Zenject's ProjectContext: the run-wide container, built by the host from its installers, on an object that survives scene loads.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Zenject
{
    public class ProjectContext : MonoBehaviour
    {
        /// <summary>
        /// Stays null until Create runs, unlike Zenject, where reading Instance creates the project
        /// context on demand.
        /// </summary>
        public static ProjectContext Instance { get; private set; }

        public DiContainer Container { get; private set; }

        public static ProjectContext Create(IEnumerable<ScriptableObjectInstaller> scriptableObjectInstallers, params Type[] monoInstallerTypes)
        {
            var contextObject = new GameObject(nameof(ProjectContext));
            DontDestroyOnLoad(contextObject);
            Instance = contextObject.AddComponent<ProjectContext>();
            Instance.Container = new DiContainer();
            foreach (var installer in scriptableObjectInstallers)
            {
                installer.Install(Instance.Container);
            }
            foreach (var installerType in monoInstallerTypes)
            {
                ((MonoInstaller)contextObject.AddComponent(installerType)).Install(Instance.Container);
            }
            return Instance;
        }
    }
}

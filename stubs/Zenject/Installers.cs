// Stand-in for Zenject's installer base classes: plain, MonoBehaviour and ScriptableObject installers.
using System;
using UnityEngine;

namespace Zenject
{
    public abstract class Installer<TDerived> where TDerived : Installer<TDerived>
    {
        protected DiContainer Container { get; private set; }

        public abstract void InstallBindings();

        public static void Install(DiContainer container)
        {
            // Activator creates the installer here, while Zenject creates it through the
            // container, so here it gets no injection and needs a parameterless constructor.
            Installer<TDerived> installer = Activator.CreateInstance<TDerived>();
            installer.Container = container;
            installer.InstallBindings();
        }
    }

    public abstract class MonoInstaller : MonoBehaviour
    {
        protected DiContainer Container { get; private set; }

        public abstract void InstallBindings();

        internal void Install(DiContainer container)
        {
            Container = container;
            InstallBindings();
        }
    }

    public abstract class MonoInstaller<TDerived> : MonoInstaller where TDerived : MonoInstaller<TDerived>
    {
    }

    public abstract class ScriptableObjectInstaller : ScriptableObject
    {
        protected DiContainer Container { get; private set; }

        public abstract void InstallBindings();

        internal void Install(DiContainer container)
        {
            Container = container;
            InstallBindings();
        }
    }

    public abstract class ScriptableObjectInstaller<TDerived> : ScriptableObjectInstaller where TDerived : ScriptableObjectInstaller<TDerived>
    {
    }
}

/*
 * Registers the terms popup controller as transient, so each resolve builds a new instance.
 */
using ColorGarden.Initialization;
using Zenject;

namespace ColorGarden.Installers
{
    public class LoaderSceneContextInstaller : MonoInstaller<LoaderSceneContextInstaller>
    {
        public override void InstallBindings()
        {
            Container.Bind<TermsPopupController>().AsTransient();
        }
    }
}

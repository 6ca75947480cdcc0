/*
 * Unity behaviour that runs the Zenject-injected game initializer from Start, which must find the
 * field already injected.
 */
using Infra.Core;
using UnityEngine;
using Zenject;

namespace ColorGarden.Initialization
{
    public class GameInitializerStarter : MonoBehaviour
    {
        [Inject]
        private IGameInitializer _gameInitializer;

        private void Start()
        {
            _gameInitializer.Run();
        }
    }
}

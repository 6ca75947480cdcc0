/*
 * ScriptableObject asset that binds its serialized LoggerConfiguration instance, which
 * GameInitializer receives by injection to set up logging.
 */
using Infra.Logging;
using UnityEngine;
using Zenject;

namespace ColorGarden.Installers
{
    [CreateAssetMenu(fileName = "LoggerConfigurationInstaller", menuName = "Installers/LoggerConfigurationInstaller")]
    public class LoggerConfigurationInstaller : ScriptableObjectInstaller<LoggerConfigurationInstaller>
    {
        [SerializeField]
        private LoggerConfiguration _loggerConfiguration;

        public override void InstallBindings()
        {
            Container.BindInstance(_loggerConfiguration);
        }
    }
}

/*
 * ScriptableObject asset that binds its serialized CommunicationSettings instance in the
 * container, where NetworkEntitiesInstaller resolves it.
 */
using ColorGarden.Communication;
using UnityEngine;
using Zenject;

namespace ColorGarden.Installers
{
    [CreateAssetMenu(fileName = "CommunicationSettingsInstaller", menuName = "Installers/CommunicationSettingsInstaller")]
    public class CommunicationSettingsInstaller : ScriptableObjectInstaller<CommunicationSettingsInstaller>
    {
        [SerializeField]
        private CommunicationSettings _settings;

        public override void InstallBindings()
        {
            Container.BindInstance(_settings);
        }
    }
}

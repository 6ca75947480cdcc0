/*
 * Parses the assigned JSON text asset into a GameData object and binds that single instance into
 * the Zenject container.
 */
using Game.BELBEREL_Engine.Scripts.Data;
using JellyTools.Utils;
using UnityEngine;
using Zenject;

[CreateAssetMenu(fileName = "GameDataInstaller", menuName = "Installers/GameDataInstaller")]
public class GameDataInstaller : ScriptableObjectInstaller<GameDataInstaller>
{
    [SerializeField]
    public TextAsset _gameData;

    private GameData _mapsGameData;

    public override void InstallBindings()
    {
        // Must run before binding, or a null field would be registered.
        InitGameData();
        Container.BindInstance(_mapsGameData);
    }
    
    private void InitGameData() => _mapsGameData = JsonUtil.Deserialize<GameData>(_gameData.text);
}

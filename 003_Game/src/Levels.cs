/*
 * Holds level text assets and caches the tile manager's instance on Start.
 */
using Assets.Scripts;
using UnityEngine;

public class Levels : MonoBehaviour
{
    [SerializeField] private TextAsset[] _levels;

    private TileManager _tileManager;
    private void Start()
    {
        _tileManager = TileManager.instance;
    }
}

/*
 * ScriptableObject asset holding the list of collectible ball definitions edited in the inspector.
 * Balls exposes that list only through a read-only wrapper.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;

[CreateAssetMenu(menuName = "New balls data")]
public class BallsData : ScriptableObject
{
    [SerializeField]
    private List<CollectibleBallData> _ballsData;
    private IReadOnlyCollection<CollectibleBallData> _readOnlyBallsData;

    public IReadOnlyCollection<CollectibleBallData> Balls
    {
        get
        {
            // Built on first access and then reused; the wrapper views the same list rather than a
            // copy.
            if (_readOnlyBallsData == null)
            {
                _readOnlyBallsData = new ReadOnlyCollection<CollectibleBallData>(_ballsData);
            }

            return _readOnlyBallsData;
        }
    }
}

/// <summary>
/// Inspector-editable record for one collectible ball: its requirement, rarity weight, world index,
/// sprites and model prefab.
/// </summary>
[System.Serializable]
public class CollectibleBallData
{
    public string ID;
    public int Requirement;
    public int RarityWeight;
    public int WorldIndex;
    public Sprite CharacterThumbnail;
    public Sprite CollectibleThumbnail;
    public Sprite WorldThumbnailAvailable;
    public Sprite WorldThumbnailUnavailable;
    public GameObject ModelPrefab;
}

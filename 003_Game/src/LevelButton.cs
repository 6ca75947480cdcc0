/*
 * Level tile whose Initialize sets a preview texture, grid coordinates, a lock flag and the cost
 * state. A click raises LevelSelected with those coordinates, or ShowVipPopup when the tile is
 * locked. Coords and the lock flag are set only by Initialize.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LevelButton : MonoBehaviour
{
    [SerializeField] private Button _button;
    [SerializeField] private RawImage _preview;
    [SerializeField] private StarComponent _stars;
    [SerializeField] private GameObject _vipLock;
    [SerializeField] private TextMeshProUGUI _costLabel;

    private bool _isLocked;

    public Vector2Int Coords { get; private set; }

    public event Action<Vector2Int> LevelSelected;
    public event Action<string> ShowVipPopup;

    private void Awake()
    {
        _button.onClick.AddListener(OnButtonClick);
    }

    public void SetStarProgression(int earnedStars, int recommendedStars)
    {
        _stars.SetActiveStars(earnedStars, false, recommendedStars);
    }

    public void Initialize(RenderTexture texture, Vector2Int coords, bool locked, bool bought, int cost)
    {
        _preview.texture = texture;
        Coords = coords;
        // Naming the object by its coordinates, for example "LevelButton[2,3]", tells the tiles
        // apart in the hierarchy.
        name = $"LevelButton[{coords.x},{coords.y}]";
        _isLocked = locked;
        _vipLock.SetActive(locked);
        _costLabel.text = cost.ToString();
        // The cost stays visible only for levels that have not been bought.
        _costLabel.gameObject.SetActive(!bought);
    }

    private void OnButtonClick()
    {
        if (_isLocked)
        {
            ShowVipPopup?.Invoke("Pressed premium level");
        }
        else
        {
            LevelSelected?.Invoke(Coords);
        }
    }
}

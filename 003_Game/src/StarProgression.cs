/*
 * Drives a filled image as a progress bar, which starts empty on Awake; progress sets the fill
 * directly.
 */
using UnityEngine;
using UnityEngine.UI;

public class StarProgression : MonoBehaviour
{
    [SerializeField] private Image _progressImage;

    private void Awake()
    {
        _progressImage.type = Image.Type.Filled;
        _progressImage.fillAmount = 0;
    }

    public void SetProgress(float progress)
    {
        _progressImage.fillAmount = progress;
    }
}

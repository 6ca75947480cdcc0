/*
 * Switches one star between its active and inactive images, with an optional recommended marker.
 */
using UnityEngine;
using UnityEngine.UI;

public class StarView : MonoBehaviour
{
    [SerializeField] private Image _recommendedStar;
    [SerializeField] private Image _inactiveStar;
    [SerializeField] private Image _activeStar;
    [SerializeField] private Image _readyToBuildStar;

    [SerializeField] private AudioSource _starGainedSound;

    public void SetActive(bool active, bool playSound = false, bool isRecommended = false)
    {
        // Checks the active image before it is updated below, so the pop and the sound play only
        // when a star turns on, not when it stays on. A sound that is already playing is not
        // restarted.
        if (playSound && !_activeStar.enabled && active)
        {
            _activeStar.transform.localScale = Vector3.one * 1.5f;
            LeanTween.scale(_activeStar.gameObject, Vector3.one, 0.5f).setEaseOutElastic();
            
            if(!_starGainedSound.isPlaying)
                _starGainedSound.Play();
        }
        
        _activeStar.enabled = active;
        _inactiveStar.enabled = !active;
        _recommendedStar.enabled = isRecommended;
    }

}

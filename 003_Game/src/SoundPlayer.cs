/*
 * Plays a random clip from the library's set for a subject on a single audio source, and plays the
 * UI button set whenever ButtonSound reports a press. The static instance is assigned in Awake,
 * and the press subscription is removed in OnDestroy.
 */
using System.Linq;
using UnityEngine;

public class SoundPlayer : MonoBehaviour
{
    public static SoundPlayer instance;
    
    [SerializeField] private AudioSource _tilesAS;

    [SerializeField] private SoundLibrary _library;

    [SerializeField] private AudioClip _tilePlacedClip;

    private void Awake() {
        instance = this;
        ButtonSound.ButtonPressed += OnButtonPressed;
    }

    private void Start() {
        _tilesAS.volume = 0.7f;
        _tilesAS.pitch = 1f;
    }

    private void OnButtonPressed() {
        PlaySoundBySet(SoundSubject.UIButton);
    }
    
    public void PlaySoundBySet(SoundSubject subject)
    {
        var set = _library.SoundSets.FirstOrDefault(c => c.Type == subject);
        // The integer Random.Range excludes its upper bound, so every clip index from 0 to Length
        // - 1 can be picked.
        var clip = set.Clips[Random.Range(0, set.Clips.Length)];
        _tilesAS.clip = clip;
        _tilesAS.Play();

    }
    void OnDestroy()
    {
        ButtonSound.ButtonPressed -= OnButtonPressed;
    }
}

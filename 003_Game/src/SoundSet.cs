/*
 * Pairs a sound subject with the clips that SoundPlayer chooses from at random.
 */
using UnityEngine;

[System.Serializable]
public class SoundSet
{
    public SoundSubject Type;
    public AudioClip[] Clips;
}

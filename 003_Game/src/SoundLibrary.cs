/*
 * An asset creatable from the Create menu that holds a serialized list of sound sets behind a
 * getter-only property.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu]
public class SoundLibrary : ScriptableObject
{
    [SerializeField]
    private List<SoundSet> _soundsSet;

    public List<SoundSet> SoundSets
    {
        get
        {
            return _soundsSet;
        }
    }
}

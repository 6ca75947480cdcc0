/*
 * Hides its object at start on the chosen platform, and always in the Windows editor.
 */
using UnityEngine;

public class HideForPlatform : MonoBehaviour {

    [SerializeField] RuntimePlatform _platform;
    void Start() {
        if (_platform == Application.platform || Application.platform == RuntimePlatform.WindowsEditor) gameObject.SetActive(false);
    }
}

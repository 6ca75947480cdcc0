/*
 * Boot step that checks once per frame until LocalizationManager reports ready, then loads
 * MenuScreen; the manager instance must already exist.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class StartupManager : MonoBehaviour
{
    // Use this for initialization
    IEnumerator Start()
    {
        while (!LocalizationManager.instance.GetIsReady())
            yield return null;

        SceneManager.LoadScene("MenuScreen");
    }
}

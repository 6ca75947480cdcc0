/*
 * Loads the next scene in build order 0.1 seconds after Start.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class InitSceneEntryPoint: MonoBehaviour
{
    void Start ()
    {
        StartCoroutine(LoadNextScene());
    }

    IEnumerator LoadNextScene()
    {
        yield return new WaitForSeconds(0.1f);
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
    }
}

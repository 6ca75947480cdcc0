/*
 * Scene-persistent component that publishes itself as instance and copies the inspector debug flag
 * into the static DebugMode. It shows or hides the logger object to match that flag, starts
 * notifications when enabled, and sets a 60 fps target on Start.
 */
using UnityEngine;

public class GameConfiguration : MonoBehaviour
{
    public static GameConfiguration instance = null;

    [SerializeField]
    private bool _debugMode;
    [SerializeField]
    private GameObject _SRLogger;
    [SerializeField]
    private bool _useNotifications = true;

    public static bool DebugMode;

    private void Awake()
    {
        instance = this;
        DontDestroyOnLoad(gameObject);

        DebugMode = _debugMode;
        _SRLogger.SetActive(DebugMode);

        if(_useNotifications)
        {
            NotificationManager.Initialize();

        }
    }

    private void Start()
    {
        Application.targetFrameRate = 60;
    }

}

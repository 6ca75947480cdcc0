/*
 * Unity singleton that sends serialized analytics events and passes app lifecycle and ad callbacks
 * on to AnalyticsManager. InternalInit lowercases gameID and hands it to AnalyticsManager. When
 * SendAdsEvents is set, it subscribes to four IronSourceManager ad events, and InternalOnDestroy
 * removes them under the same flag. SendEvent either posts bytes by coroutine to the debug or live
 * URL or passes a message to the SQS component. Pausing ends the session, and resuming after a
 * pause starts a new one only when AnalyticsManager reports the old one ended.
 */
using System;
using System.Collections;
using UnityEngine;
using AWSSDK.Examples;

public class AnalyticsEventSender : MonoSingleton<AnalyticsEventSender>
{
    public string eventsURL;
    public string debugEventURL;
    public string gameID;
    private float _lastPause;
    private bool _didPause = false;
    public bool SendAdsEvents = true;
    public bool UseAmazonSQS = true;
    public SQSExample SQS;
    bool _sessionPromoted;
    [SerializeField]
    private float _timeout;
    [SerializeField]
    private int _maxRetryAmount;

    protected override void InternalInit()
    {
        gameID = gameID.ToLower();
        InitGameAnalytics();
    }

    private void InitGameAnalytics()
    {
        AnalyticsManager.GameId = gameID;

        if (SendAdsEvents)
        {
            IronSourceManager.AdShown += OnAdShown;
            IronSourceManager.AdClicked += OnAdClicked;
            IronSourceManager.RVShown += OnRVShown;
            IronSourceManager.RVCompleted += OnRVCompleted;
        }
    }

    public void SendEvent(byte[] data, string SQSMessage = null)
    {
        // With a null or empty SQSMessage the bytes are posted over HTTP; otherwise only the
        // message goes through SQS and data is not used.
        if (string.IsNullOrEmpty(SQSMessage))
	    {
            StartCoroutine(SendEventCoroutine(GameConfiguration.DebugMode ? debugEventURL : eventsURL, data));    
	    }
	    else
	    {
	        SQS.SendMessageViaAnalytics(SQSMessage);
        }
    }

    IEnumerator SendEventCoroutine(string url, byte[] data, int retryAttempt = 0)
    {
        WWW www = new WWW(url, data);
        yield return WWWUtil.WaitForWWW(www, _timeout);

        // A request that is not done by the timeout is retried until retryAttempt reaches
        // _maxRetryAmount. For example, a maximum of 2 allows 3 requests in total.
        if(!www.isDone)
        {
            if(retryAttempt >= _maxRetryAmount)
            {
                www.Dispose();
                yield break;
            }
            www.Dispose();
            yield return SendEventCoroutine(url, data, ++retryAttempt);
        }
        else if(www.error != null)
        {
            // A response carrying an error is logged once and not retried.
            Debug.LogError(string.Format("Failed to send event to {0} with error {1}", url, www.error));
            www.Dispose();
            yield break;
        }

        www.Dispose();
    }

    private void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            _didPause = true;
            AnalyticsManager.SendSessionEndEvent(0f);
        }
        else if (_didPause)
        {
            // Stops any event posts still running from before the pause.
            StopAllCoroutines();

            if (AnalyticsManager.CheckIsSessionEnd())
            {
                AnalyticsManager.SendSessionStartEvent();
                _sessionPromoted = false;
            }
                
            _didPause = false;
        }
    }

    private void OnApplicationQuit()
    {
        AnalyticsManager.SendSessionEndEvent(0f);
    }

    void OnAdShown()
    {
        AnalyticsManager.SendAdShownEvent();
    }

    void OnAdClicked()
    {
        AnalyticsManager.SendAdClickedEvent();
    }

    void OnRVShown()
    {
        AnalyticsManager.SendRVShownEvent();
    }

    void OnRVCompleted()
    {
        AnalyticsManager.SendRVCompletedEvent();
    }

    protected override void InternalOnDestroy()
    {
        // Unsubscribes under the same flag used when subscribing, so the removals mirror the
        // subscriptions.
        if (SendAdsEvents)
        {
            IronSourceManager.AdShown -= OnAdShown;
            IronSourceManager.AdClicked -= OnAdClicked;
            IronSourceManager.RVShown -= OnRVShown;
            IronSourceManager.RVCompleted -= OnRVCompleted;
        }
    }
}

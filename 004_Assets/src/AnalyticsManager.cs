/*
 * Static hub that builds gameplay, ad, popup, purchase and session analytics events and sends them
 * through the AnalyticsEventSender singleton. Init should run first: it captures device and
 * version fields, advances the persisted session number, hooks attribution, notification and store
 * callbacks, and starts an IP lookup. Every Send* method funnels into SendEvent. SendEvent stamps
 * shared state onto the event (level, running event id, session, balances, identifiers), waits for
 * the IP, wraps the data as JSON, base64-encodes it and hands it to the sender.
 * SendSessionEndEvent records an end time, and CheckIsSessionEnd starts a new session after a long
 * enough pause.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Assets.Core.LorleNia.Scripts.Engine.Analytics;
using ColorGarden;
using Core.LorleNia.Scripts.Engine.Analytics;
using JellyTools.Appsflyer;
using JellyTools.JellyAdIdentifier;
using JellyTools.Utils;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Purchasing;

public static class AnalyticsManager
{
	/// <summary>
	/// Time.realtimeSinceStartup at the last session start, subtracted in SendSessionEndEvent to
	/// get the session length.
	/// </summary>
	private static float startTime;
	/// <summary>
	/// DateTime.MinValue means no session end is pending; SendSessionEndEvent sets it and
	/// PromoteSession clears it.
	/// </summary>
	private static DateTime _sessionEndDate;

	/// <summary>
	/// A pause of at least this many seconds after a session end counts as a new session in
	/// CheckIsSessionEnd.
	/// </summary>
	public static readonly int MaxSecondsSessionPause = 120;

	private static string _gameID;

	private static int _playerLevel;
	private static string _UDID;
	private static string _IDFA;
	private static string _version;
	private static string _jellyID;
	private static string _appsFlyerId;
	/// <summary>
	/// Running id within a session, post-incremented in SendEvent, so the first event after a reset
	/// gets 0.
	/// </summary>
	private static int _eventNumber;
	private static int _popupNumber;
	private static int _interstitialNumber;
	private static int _rvNumber;
	private static string _playerId;
	private static int _sessionLength;
	private static int _sessionNumber;
	private static string _applicationPlatform;
	private static string _OS;
	private static string _AttributionData;
	/// <summary>
	/// Set whenever a popup opens and copied into later purchase events as TriggeredBy.
	/// </summary>
	private static string _LastIAPPopupTrigger;

	/// <summary>
	/// Completed by GetIPAsync with the IP text or an empty string; SendEvent awaits it, so events
	/// sent earlier wait until the lookup ends.
	/// </summary>
	private static readonly TaskCompletionSource<string> _ipSource = new TaskCompletionSource<string>();
	/// <summary>
	/// The balance properties read player progress at the moment an event is stamped, not when it
	/// was created.
	/// </summary>
	public static int EnergyBalance => PlayerProgression.GetPlayerProgress().GameWealth.BlockEnergy.Amount;
	public static double CoinsBalance => PlayerProgression.GetPlayerProgress().GameWealth.PaidCoins.Amount;
	public static int StarBalance => PlayerProgression.GetPlayerProgress().StarsCollected;
	public static double CoinsPerMinute => PlayerProgression.GetPlayerProgress().GameWealth.PaidCoins.CoinsPerMin;
	public static List<string> IdMaps { get; set; }

	/// <summary>
	/// Must be set before any store callback fires, because GetItemTypeAmount searches it with
	/// FirstOrDefault.
	/// </summary>
	public static ProductPair[] CurrentProductPrices { get; set; }

	public static string GameId
	{
		get => _gameID;
		set => _gameID = value;
	}

	public static bool IsInit { get; set; }

	public static void Init()
	{
		_eventNumber = 0;
		_interstitialNumber = 0;
		_rvNumber = 0;
		_popupNumber = 0;

		// While a subscription flow is marked as processing, the stored session number is reused
		// and no start event is sent, so the session continues. Otherwise the number is
		// incremented and saved, e.g. stored 4 becomes 5.
		_sessionNumber = PlayerProgression.GetPlayerProgress().IsSubscribeProcessing ? PlayerPrefs.GetInt("SessionNumber", 0) : PlayerPrefs.GetInt("SessionNumber", 0) + 1;
		PlayerPrefs.SetInt("SessionNumber", _sessionNumber);
		_UDID = SystemInfo.deviceUniqueIdentifier;
		_applicationPlatform = Application.platform.ToString();
		_OS = SystemInfo.operatingSystem;
		_version = Application.version;
		_IDFA = JellyAdIdentifierUtil.GetAdvertisingIdentifier();

		// These subscriptions route external callbacks straight into the matching Send* methods.
		AppsflyerExecuter.GotAttributionData += SendAttributionDataEvent;
		NotificationManager.OpenedViaNotification += SendNotificationReturnEvent;
		if (PlayerProgression.GetPlayerProgress().IsSubscribeProcessing)
		{
			// The flag is cleared and saved here so the next Init counts a fresh session.
			PlayerProgression.GetPlayerProgress().IsSubscribeProcessing = false;
			PlayerProgression.SavePlayerProgress();
		}
		else
		{
			SendSessionStartEvent();
		}

		CodelessIAPStoreListener.IAPCompleted += SendInAppCompleted;
		CodelessIAPStoreListener.IAPFailed += SendInAppFailed;
		CodelessIAPStoreListener.IAPOpen += SendInAppOpen;

		// Started without awaiting; until it finishes, every SendEvent call waits on _ipSource.
		GetIPAsync();
		IsInit = true;
	}

	/// <summary>
	/// Looks up the store product by id and reports the purchase popup opening with its localized
	/// price and the last popup trigger.
	/// </summary>
	public static void SendInAppOpen(string product)
	{
		var productData = CodelessIAPStoreListener.Instance.GetProduct(product);
		var analyticEvent = new AnalyticsEventInAppPurchase
		{
			ActionType = "Open",
			ItemPrice = productData.metadata.localizedPrice,
			TriggeredBy = _LastIAPPopupTrigger,
			ItemType = product, /* Item Name */
			PurchaseType = productData.definition.type.ToString(),
			ItemTypeAmount = GetItemTypeAmount(productData)
		};
		SendEvent(analyticEvent);
	}

	/// <summary>
	/// Same lookup as SendInAppOpen, adding the failure reason from the store.
	/// </summary>
	public static void SendInAppFailed(string product, string reason)
	{
		var productData = CodelessIAPStoreListener.Instance.GetProduct(product);
		var analyticEvent = new AnalyticsEventInAppPurchase
		{
			ActionType = "Failed",
			ErrorMessage = reason, /* The reason of cancelling */
			ItemPrice = productData.metadata.localizedPrice,
			TriggeredBy = _LastIAPPopupTrigger, /* Triggering popup or element */
			ItemType = product, /* Item Name */
			PurchaseType = productData.definition.type.ToString(),
			ItemTypeAmount = GetItemTypeAmount(productData)
		};
		SendEvent(analyticEvent);
	}

	/// <summary>
	/// The approved event also carries currency code, token, transaction id and receipt.
	/// </summary>
	public static void SendInAppCompleted(string product, string tokenID)
	{
		var productData = CodelessIAPStoreListener.Instance.GetProduct(product);
		var analyticEvent = new AnalyticsEventInAppPurchase
		{
			ActionType = "Approved",
			ItemPrice = productData.metadata.localizedPrice,
			TriggeredBy = _LastIAPPopupTrigger, /* Triggering popup or element */
			PriceCurrency = productData.metadata.isoCurrencyCode, /* Real currency */
			ItemType = product, /* Item Name */
			UserToken = tokenID,
			TransactionId = productData.transactionID, /* ID of transaction */
			Receipt = productData.receipt,
			PurchaseType = productData.definition.type.ToString(),
			ItemTypeAmount = GetItemTypeAmount(productData)
		};
		SendEvent(analyticEvent);
	}

	/// <summary>
	/// A store-defined payout takes precedence over the matching ProductPair reward, and with
	/// neither the result is an empty string. Example: a product with no payout whose ProductPair
	/// reward is 500 and whose id contains "coins" adds key "coins" with 500, and the dictionary is
	/// returned as JSON.
	/// </summary>
	private static string GetItemTypeAmount(Product productData)
	{
		var inAppProduct = CurrentProductPrices.FirstOrDefault(prodPrice => prodPrice.ProducId == productData.definition.id);
		if (inAppProduct == null && productData.definition.payout == null)
		{
			return string.Empty;
		}

		var inAppItemTypeAmount = new InAppItemTypeAmount();

		if (productData.definition.payout != null)
		{
			Debug.Log("TEST:" + productData.definition.payout.subtype + productData.definition.payout.quantity);
			inAppItemTypeAmount.AddInAppItemTypeAmount(productData.definition.payout.subtype,productData.definition.payout.quantity);
		}
		else if (inAppProduct != null)
		{
			inAppItemTypeAmount.AddInAppItemTypeAmount(GetInAppItemTypeKey(inAppProduct.ProducId), inAppProduct.ProductReward);
		}

		return JsonUtil.Serialize(inAppItemTypeAmount.InAppItemTypeAmountDictionary);
	}

	/// <summary>
	/// Matches the lowercased enum names as case-sensitive substrings of the id, checking coins
	/// before packs, so an id containing both yields "coins"; no match yields "empty_product".
	/// </summary>
	private static string GetInAppItemTypeKey(string productId)
	{
		if (productId.Contains(InAppItemResourceType.Coins.ToString().ToLower()))
		{
			return InAppItemResourceType.Coins.ToString().ToLower();
		}

		if (productId.Contains(InAppItemResourceType.Packs.ToString().ToLower()))
		{
			return InAppItemResourceType.Packs.ToString().ToLower();
		}

		return "empty_product";
	}

	/// <summary>
	/// The trigger is also stored as the last trigger. The popup number is not advanced here; the
	/// close event reuses it and then increments, so an open/close pair shares one number.
	/// </summary>
	public static void SendPopupOpenedEvent(string triggeredBy, bool isPushed)
	{
		SendEvent(new AnalyticsEventPopupOpened
		{
			popupNumber = _popupNumber,
			TriggeredBy = _LastIAPPopupTrigger = triggeredBy,
			IsPushed = isPushed
		});
	}

	public static void SendPopupClosedEvent()
	{
		var analyticsEvent = new AnalyticsEventPopupClosed();
		analyticsEvent.popupNumber = _popupNumber;
		analyticsEvent.TriggeredBy = _LastIAPPopupTrigger;
		_popupNumber++;
		SendEvent(analyticsEvent);
	}

	public static void SendEnergyUpdateEvent(string energyType, string triggeredBy, int energyAmount)
	{
		SendEvent(new AnalyticsEventEnergyUpdate {EnergyType = energyType, TriggeredBy = triggeredBy, EnergyAmount = energyAmount});
	}

	public static void SendMapUnlockEvent(string mapId)
	{
		SendEvent(new AnalyticsEventMapUnlock {MapId = mapId});
	}

	public static void SendAcceptGDPREvent()
	{
		SendEvent(new AnalyticsEventAcceptGDPR());
	}

	public static void SendTilePlayedEvent(TilePlayedAnalytics tilePlayedAnalytics)
	{
		SendEvent(new AnalyticsEventTilePlayed(tilePlayedAnalytics));
	}

	public static void SendTileStartedEvent(TileStartedEventData tileStartedEventData)
	{
		SendEvent(new AnalyticsEventTileStarted(tileStartedEventData));
	}

	public static void SendTutorialFinishedEvent()
	{
		SendEvent(new AnalyticsEventTutorialFinished());
	}

	public static void SendPurchaseStorePopupEvent(AnalyticsPurchaseStorePopupAction popupAction, PurchaseStoreType purchaseStoreType, string triggeredBy)
	{
		SendEvent(new AnalyticsEventPurchaseStorePopup(popupAction, purchaseStoreType, triggeredBy));
	}

	public static void SendNotificationReturnEvent(int days, string text)
	{
		SendEvent(new AnalyticsEventNotificationReturn {DaysAfterPlaying = days, Message = text});
	}

	public static void SendAttributionDataEvent(string data)
	{
		SendEvent(new AnalyticsEventPlayerAttribution {RawData = data});
	}

	/// <summary>
	/// The interstitial counter is incremented before sending, so the first ad shown is 1. The
	/// AppsFlyer copy is sent only when its instance exists.
	/// </summary>
	public static void SendAdShownEvent()
	{
		var analyticsEvent = new AnalyticsEventAdShown();
		analyticsEvent.adType = AdTypes.Interstitial.ToString();
		_interstitialNumber++;
		analyticsEvent.adNumber = _interstitialNumber;
		SendEvent(analyticsEvent);
		if (AppsflyerExecuter.instance != null)
		{
			var eventMap = new Dictionary<string, string>();
			eventMap.Add("Interstitial_Number", _interstitialNumber.ToString());
			eventMap.Add("Player_Level", _playerLevel.ToString());
			AppsflyerExecuter.instance.SendEvent(analyticsEvent.adType + " Shown", eventMap);
		}
	}

	/// <summary>
	/// Uses the current interstitial number without incrementing, tying the click to the last shown
	/// ad.
	/// </summary>
	public static void SendAdClickedEvent()
	{
		var analyticsEvent = new AnalyticsEventAdClicked();
		analyticsEvent.adType = AdTypes.Interstitial.ToString();
		analyticsEvent.adNumber = _interstitialNumber;
		SendEvent(analyticsEvent);
		if (AppsflyerExecuter.instance != null)
		{
			var eventMap = new Dictionary<string, string>();
			eventMap.Add("Interstitial_Number", _interstitialNumber.ToString());
			eventMap.Add("Player_Level", _playerLevel.ToString());
			AppsflyerExecuter.instance.SendEvent(analyticsEvent.adType + "_clicked", eventMap);
		}
	}

	/// <summary>
	/// Same numbering as interstitials: incremented on shown and reused unchanged by
	/// SendRVCompletedEvent.
	/// </summary>
	public static void SendRVShownEvent()
	{
		var analyticsEvent = new AnalyticsEventRVShown();
		analyticsEvent.adType = AdTypes.RV.ToString();
		_rvNumber++;
		analyticsEvent.adNumber = _rvNumber;
		SendEvent(analyticsEvent);
		if (AppsflyerExecuter.instance != null)
		{
			var eventMap = new Dictionary<string, string>();
			eventMap.Add("RV_Number", _rvNumber.ToString());
			eventMap.Add("Player_Level", _playerLevel.ToString());
			AppsflyerExecuter.instance.SendEvent(analyticsEvent.adType + "_shown", eventMap);
		}
	}

	public static void SendRVCompletedEvent()
	{
		var analyticsEvent = new AnalyticsEventRVCompleted();
		analyticsEvent.adType = AdTypes.RV.ToString();
		analyticsEvent.adNumber = _rvNumber;
		SendEvent(analyticsEvent);
		if (AppsflyerExecuter.instance != null)
		{
			var eventMap = new Dictionary<string, string>();
			eventMap.Add("RV_Number", _rvNumber.ToString());
			eventMap.Add("Player_Level", _playerLevel.ToString());
			AppsflyerExecuter.instance.SendEvent(analyticsEvent.adType + "_completed", eventMap);
		}
	}

	public static void SendLevelUpEvent(int level)
	{
		// Stored before sending so this event and every later one carry the new level.
		_playerLevel = level;
		SendEvent(new AnalyticsEventLevelUp {level = level});
		if (AppsflyerExecuter.instance != null)
		{
			var eventMap = new Dictionary<string, string>();
			eventMap.Add("Player_Level", _playerLevel.ToString());
			AppsflyerExecuter.instance.SendEvent("Level_Reached_" + level.ToString(), eventMap);
		}
	}

	public static void SendSessionStartEvent()
	{
		startTime = Time.realtimeSinceStartup;
		SendEvent(new AnalyticsEventStartSession(IdMaps));
	}

	/// <summary>
	/// Returns false when no end was recorded or the pause is under 120 seconds. For example, an
	/// end at 10:00:00 gives false at 10:01:59 and true at 10:02:00, and the true case also starts
	/// a new session.
	/// </summary>
	public static bool CheckIsSessionEnd()
	{
		if (_sessionEndDate == DateTime.MinValue || (DateTime.Now - _sessionEndDate).TotalSeconds < MaxSecondsSessionPause)
		{
			return false;
		}

		PromoteSession();
		return true;
	}

	/// <summary>
	/// Clears the pending end, resets per-session counters (not the popup counter) and increments
	/// and saves the session number.
	/// </summary>
	public static void PromoteSession()
	{
		_sessionEndDate = DateTime.MinValue;
		_eventNumber = 0;
		_interstitialNumber = 0;
		_rvNumber = 0;
		_sessionNumber = PlayerPrefs.GetInt("SessionNumber", 0) + 1;
		PlayerPrefs.SetInt("SessionNumber", _sessionNumber);
	}

	public static void SendSessionEndEvent(float waitTime = 0)
	{
		_sessionEndDate = DateTime.Now;
		// waitTime is excluded from the length, e.g. 305.6 − 5.0 − 0.4 = 300.2 rounds to 300.
		var time = Mathf.RoundToInt(Time.realtimeSinceStartup - startTime - waitTime);
		SendEvent(new AnalyticsEventEndSession(IdMaps) {SessionLength = time});
	}

	/// <summary>
	/// async void, so every failure is caught and logged here rather than reaching the caller. If
	/// no sender instance exists the event is dropped and the event number is not advanced.
	/// </summary>
	private static async void SendEvent(AnalyticsEventBase analyticsEvent)
	{
		try
		{
			if (!MonoSingleton<AnalyticsEventSender>.instance)
			{
				return;
			}

			analyticsEvent.PlayerLevel = _playerLevel;
			// The event id is assigned before the IP await, so ids follow call order even when
			// sending is delayed.
			analyticsEvent.EventID = _eventNumber++;
			analyticsEvent.SessionID = _sessionNumber;
			analyticsEvent.Version = _version;
			analyticsEvent.IP = await _ipSource.Task;
			analyticsEvent.GameID = _gameID;
			analyticsEvent.OS = _OS;
			analyticsEvent.ApplicationPlatrofm = _applicationPlatform;
			analyticsEvent.JellyID = _jellyID;
			analyticsEvent.UDID = _UDID;
			analyticsEvent.IDFA = _IDFA;
			analyticsEvent.EnergyBalance = EnergyBalance;
			analyticsEvent.CoinsBalance = CoinsBalance;
			analyticsEvent.StarBalance = StarBalance;
			analyticsEvent.CoinsPerMinute = CoinsPerMinute;
			if (AppsflyerExecuter.instance != null)
			{
				analyticsEvent.AppsFlyerID = AppsflyerExecuter.instance.GetAppsFlyerID();
			}

			var dicData = analyticsEvent.Data;
			// Payload shape: {"event": name, "properties": data, "guid": new GUID}, with a fresh
			// GUID on every send.
			var dic = new Dictionary<string, object> {{"event", analyticsEvent.EventName}, {"properties", dicData}, {"guid", Guid.NewGuid().ToString() } };
			var json = JsonConvert.SerializeObject(dic);
			// The JSON's UTF-8 bytes are base64-encoded, then that text is turned into ASCII
			// bytes; the SQS path also receives the base64 string.
			var base64Json = Convert.ToBase64String(Encoding.UTF8.GetBytes(json));
			var base64Bytes = Encoding.ASCII.GetBytes(base64Json);
			if (MonoSingleton<AnalyticsEventSender>.instance.UseAmazonSQS)
			{
				MonoSingleton<AnalyticsEventSender>.instance.SendEvent(base64Bytes, base64Json);
			}
			else
			{
				MonoSingleton<AnalyticsEventSender>.instance.SendEvent(base64Bytes);
			}
		}
		catch (Exception e)
		{
			Debug.LogError(string.Format("Catch exception: {0}", e));
		}
}

	private static async void GetIPAsync()
	{
		try
		{
			// Takes the text between the first ':' in the response page and the next '<' as the
			// IP.
			var contents = await Download("http://checkip.dyndns.org").ConfigureAwait(true);
			var ip = contents.Substring(contents.IndexOf(":", StringComparison.Ordinal) + 1, contents.Length - contents.IndexOf(":", StringComparison.Ordinal) - 1);
			ip = ip.Substring(0, ip.IndexOf("<", StringComparison.Ordinal));
			_ipSource.TrySetResult(ip);
		}
		catch (OperationCanceledException)
		{
		}
		catch (Exception e)
		{
			Debug.LogError("Error during ip request. e: " + e.Message);
		}
		finally
		{
			// Runs on success, cancellation and error. TrySetResult is ignored after a successful
			// result, so only a failed lookup completes with an empty string, which still releases
			// waiting events.
			_ipSource.TrySetResult(string.Empty);
		}
	}

	/// <summary>
	/// Issues a GET that accepts gzip or deflate, reads the whole body as text, and disposes the
	/// response, stream and reader.
	/// </summary>
	private static async Task<string> Download(string uri)
	{
		var request = (HttpWebRequest) WebRequest.Create(uri);
		request.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;
		var responseTask = request.GetResponseAsync();
		using (var response = (HttpWebResponse) await responseTask)
		using (var stream = response.GetResponseStream())
		using (var reader = new System.IO.StreamReader(stream))
		{
			return await reader.ReadToEndAsync();
		}
	}
}

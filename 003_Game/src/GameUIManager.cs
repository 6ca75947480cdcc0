/*
 * Runs the game screen's UI around a current screen state. Changing the state adjusts the bottom
 * gradient and the VIP button, saves progress when entering the world view, and then raises
 * GameSceneChanged. Timed pieces such as the level-completed stroke and text, the purchase result
 * banners and a one-second gradient colour tween are driven by coroutines and LeanTween.
 * ShowLevelCompleteAnimation wraps the celebration coroutine in an awaitable task that also ends
 * on cancellation. The injected gallery is rebuilt whenever the game model reports loaded map
 * data, and star totals are pushed to the top panel.
 */
using UnityEngine;
using System.Collections;
using TMPro;
using Zenject;
using UnityEngine.UI;
using System;
using Assets.Scripts;
using ColorGarden;
using ColorGarden.Lobby.Views;
using Game.BELBEREL_Engine.Scripts.Common;
using Game.Scripts.UI.GameTopPanel;
using System.Threading.Tasks;
using System.Threading;

public class GameUIManager : MonoSingleton<GameUIManager>, IGameUIManager
{
    /// <summary>
    /// Views supplied by Zenject injection rather than by the inspector.
    /// </summary>
    [Inject]
    private IBottomPanelView _bottomPanelView;

    [Inject]
    private IWorldNavigationBarView _worldNavigationBar;

    [Inject]
    private IGalleryView _levelsGrid;

    public ScreenStates CurrentState { get; private set; }

    [Header("Friends")]
    [SerializeField]
    private RectTransform _toolbar;

    [SerializeField]
    private Button[] _backButtons;

    [SerializeField]
    private GameObject _vipPanel;

    [SerializeField]
    private UIAppearance _vipButtonAppearance;

    [SerializeField]
    private GameObject _levelCompletedStroke;

    [SerializeField]
    private UIAppearance _levelUpTextAppearance;

    [SerializeField]
    private UIAppearance _decorationsPanelAppearance;

    [SerializeField]
    private TextMeshProUGUI _addDecorationLabel;

    [SerializeField]
    private UIAppearance _purchaseCompletedAppearance;

    [SerializeField]
    private UIAppearance _purchaseFailedAppearance;

    [SerializeField]
    private Image _gradientBackground;

    [SerializeField]
    private ShareButton _shareButton;

    [Header("Configurations")]
    [SerializeField]
    private float _levelCelebrationDuration = 2.3f;

    [SerializeField]
    private Color _gradientNormal;

    [SerializeField]
    private Color _gradientlevelCompleted;

    [SerializeField]
    private Color _gradientVIP;

    [SerializeField]
    private Color _gradientReward;

    [SerializeField]
    private Color _gradientNoPlays;

    /// <summary>
    /// State that was current before the latest SetState call.
    /// </summary>
    private ScreenStates _prevState;

    public event Action<ScreenStates> GameSceneChanged;

    public event Action<ScreenStates> BackButtonClicked;

    public event Action<int> StarArrived;

    /// <summary>
    /// Set-only pass-through that turns the notify indicator on the world navigation bar on or off.
    /// </summary>
    public bool IsNextWorldAvailable { set => _worldNavigationBar.IsVisibleNotifyIndicator = value; }

    private void Start()
    {
        _levelUpTextAppearance.gameObject.SetActive(false);

        // A completed decoration set plays the celebration with no completion callback,
        // independently of ShowLevelCompleteAnimation.
        MonoSingleton<GameLogic>.instance.DecorationsCompleted += OnDecorationsCompleted;
        // Every map data load rebuilds the level gallery.
        MonoSingleton<GameLogic>.instance.GameModel.OnMapDataIsLoaded += OnMapDataIsLoaded;

        SetGradientBottomColor(_gradientNormal);

        if (PlayerProgression.FirstLaunch)
        {
            _prevState = ScreenStates.Game;
        }

        _prevState = ScreenStates.World;

        // Shows the saved star total on the top panel at startup.
        updateAllStars();
    }

    public void ShowDecorationHint(bool isShow)
    {
        _decorationsPanelAppearance.Show(isShow);
    }

    private void OnMapDataIsLoaded(Game.BELBEREL_Engine.Scripts.Data.MapDescription map)
    {
        _levelsGrid.UpdateGallery();
    }

    public void SetGradientBottomColor(Color color)
    {
        // The tween starts from the material's colour at the moment of the call, so an interrupted
        // fade resumes from its midway colour.
        var currentColor = _gradientBackground.material.GetColor("_ColorDark");

        // Cancels every LeanTween running on this object, so only the newest fade keeps writing
        // the colour.
        LeanTween.cancel(gameObject);
        LeanTween.value(gameObject, 0f, 1f, 1f)
            .setEaseInOutCubic()
            .setOnUpdate(
                (val) =>
                _gradientBackground.material.SetColor(
                    "_ColorDark",
                    Color.Lerp(currentColor, color, val)));
    }

    public void ExitGame()
    {
        _levelCompletedStroke.SetActive(false);
    }

    public void NotifyPurchase(bool success)
    {
        StartCoroutine(PurchaseNotification(success));
    }

    /// <summary>
    /// Picks the success or failure banner, shows it for 2.6 seconds of real time, hides it, and
    /// deactivates it one second later.
    /// </summary>
    private IEnumerator PurchaseNotification(bool success)
    {
        var appearanceObj = success ? _purchaseCompletedAppearance : _purchaseFailedAppearance;

        appearanceObj.gameObject.SetActive(true);
        appearanceObj.Show(true);
        yield return new WaitForSecondsRealtime(2.6f);
        appearanceObj.Show(false);
        yield return new WaitForSecondsRealtime(1f);
        appearanceObj.gameObject.SetActive(false);
    }

    /// <summary>
    /// Side effects depend only on the target state: World restores the normal gradient, shows the
    /// VIP button only without a subscription and saves progress, while Game hides the VIP button.
    /// </summary>
    public void SetState(ScreenStates state)
    {
        _prevState = CurrentState;

        switch (state)
        {
            case ScreenStates.World:
                SetGradientBottomColor(_gradientNormal);
                _vipButtonAppearance.Show(!GameManager.instance.IsVIPSubscribed);

                PlayerProgression.SavePlayerProgress();
                break;
            case ScreenStates.Game:
                _vipButtonAppearance.Show(false);
                break;
        }

        // CurrentState is updated before the event is raised, so handlers already read the new
        // state.
        CurrentState = state;

        AnimationUtils.SafeInvoke(GameSceneChanged, state);

        StartCoroutine(DelayedShowGameUI());
    }

    /// <summary>
    /// About 0.1 seconds of real time after any state change, the level-up text is hidden.
    /// </summary>
    private IEnumerator DelayedShowGameUI()
    {
        yield return new WaitForSecondsRealtime(0.1f);

        _levelUpTextAppearance.Show(false);
    }

    /// <summary>
    /// Completes when the celebration finishes or when stopToken is cancelled, whichever comes
    /// first. TrySetResult lets only the first of the two settle the task. On cancellation only the
    /// await is released; the coroutine keeps running. The normal gradient is restored in both
    /// cases.
    /// </summary>
    public async Task ShowLevelCompleteAnimation(CancellationToken stopToken)
    {
        var task = new TaskCompletionSource<bool>();
        var register = stopToken.Register(() => task.TrySetResult(false));

        SetGradientBottomColor(_gradientlevelCompleted);

        StartCoroutine(
            this.TransitionToDecorationCelebration(completeAction:
                                                   () => task.TrySetResult(true)));

        await task.Task;

        SetGradientBottomColor(_gradientNormal);
        register.Dispose();
    }

    [ContextMenu("DO")]
    public void Do()
    {
        var data = PlayerProgression.GetPlayerProgress();
        data.GameWealth.PaidCoins.LastAccumulationCoinsDate -= TimeSpan.FromHours(2);
        Debug.LogError(data.GameWealth.PaidCoins.LastAccumulationCoinsDate);

        PlayerProgression.SavePlayerProgress();
    }

    private void OnDecorationsCompleted()
    {
        StartCoroutine(LevelCompletedCelebration());
    }

    /// <summary>
    /// Raises StarArrived with the given count; the top panel is not updated directly here.
    /// </summary>
    public void UpdateTopPanelStars(int count)
    {
        StarArrived?.Invoke(count);
    }
    public void updateAllStars()
    {
        TopPanelView.instance.SetStars(PlayerProgression.GetPlayerProgress().StarsCollected);
    }

    /// <summary>
    /// Runs the full celebration and then invokes the optional callback, which
    /// ShowLevelCompleteAnimation uses to settle its task.
    /// </summary>
    private IEnumerator TransitionToDecorationCelebration(
        Action completeAction = null)
    {
        yield return LevelCompletedCelebration();

        completeAction?.Invoke();
    }

    /// <summary>
    /// Uses scaled time, unlike the real-time waits elsewhere. The stroke grows from 0.8 to 1 over
    /// 0.4 seconds, holds until _levelCelebrationDuration (2.3 by default) has passed since the
    /// start, shrinks over 0.3 seconds, and is hidden after a further 0.4 seconds, about 2.7
    /// seconds in total.
    /// </summary>
    private IEnumerator LevelCompletedCelebration()
    {
        _levelUpTextAppearance.gameObject.SetActive(true);
        _levelUpTextAppearance.Show(true);

        _levelCompletedStroke.transform.localScale = Vector3.one * 0.8f;
        _levelCompletedStroke.SetActive(true);

        LeanTween.scale(_levelCompletedStroke, Vector3.one, 0.4f)
            .setEaseOutCirc();

        yield return new WaitForSeconds(_levelCelebrationDuration);

        LeanTween.scale(_levelCompletedStroke, Vector3.one * 0.8f, 0.3f)
            .setEaseInCirc();

        yield return new WaitForSeconds(0.4f);

        _levelCompletedStroke.SetActive(false);
    }

    protected override void InternalInit()
    { }

    protected override void InternalOnDestroy()
    { }

    public string WorldNavBarTitel
    {
        get => _worldNavigationBar.WorldTitle;

        set => _worldNavigationBar.WorldTitle = value;
    }

    /// <summary>
    /// Toggles only interactability, so the back buttons stay visible while disabled.
    /// </summary>
    public void DisableBackButtons()
    {
        foreach (var button in _backButtons)
            button.interactable = false;
    }

    public void EnableBackButtons()
    {
        foreach (var button in _backButtons)
            button.interactable = true;
    }
}

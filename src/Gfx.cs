/*
 * Runs the game's user interface as a scene singleton. It shows one panel at a time, keeps the
 * play status, draws the timer bar and animates the hidden menus and the undo button. Setting
 * myCurrentPanel always runs SelectPanel, and changing currentStatus calls Data's BreackTime, so
 * most flows work by assigning these two properties. UI buttons go through SelectTypeButton, which
 * records the previous panel and starts play, retry, undo, hint, rewarded-video and selector flows
 * on the Data instance taken in Start. ShareOrRate chooses between returning to play and asking
 * the player to share or rate.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using AndroidPlugin;
using UnityEngine.Advertisements;

public class Gfx : MonoBehaviour
{
    public enum TypeColor
    {
        None,
        Blue,
        Red
    }

    /// <summary>
    /// Cell types as the packs number them.
    /// </summary>
    public enum TypeBbl
    {
        Void,
        Obs,
        Jump,
        Color,
        Exit
    }

    public enum StatusGame
    {
        inPause,
        inGame
    }

    public enum UiPanel
    {
        home,
        goodJob,
        goodJobTimeUp,
        gameOverTimeUp,
        gameOverStuck,
        inGame,
        gameServices,
        packSelector,
        levelSelector,
        setting,
        ask4Share,
        ask4Rate,
        ask4RateNo,
        endGame,
        quit,
        startHome
    }
    /// <summary>
    /// Writing this field directly skips the BreackTime call that the currentStatus setter makes.
    /// </summary>
    public StatusGame _currentStatus = StatusGame.inPause;
    public StatusGame beforeStatus;
    public UiPanel beforePanel = new UiPanel();

    /// <summary>
    /// The setter runs SelectPanel on every assignment, even of the same panel, so reassigning
    /// re-shows the panel and repeats its effects.
    /// </summary>
    public UiPanel myCurrentPanel
    {
        get
        {
            return _myCurrentPanel;
        }
        set
        {
            _myCurrentPanel = value;
            SelectPanel();
        }
    }

    public enum UiButton
    {
        play, nextLvl, retry, pause, undo, hint, packSelector, levelSelector, home, hiddenMenuHome, hiddenMenuInGame,
        ButtonInProgress, ButtonLocked, ButtonValid, setting, gameCenter, quit,
        continu, ask4RateNo, continuAfterAsk, GiveMeTime, continuWithVideo, retryByPanel, changeButtonStatus
    }

    public StatusGame currentStatus
    {
        get
        {
            return _currentStatus;
        }
        set
        {
            // Only a real change calls BreackTime; setting the same status twice does nothing
            // more.
            if (value != _currentStatus)
            {
                _currentStatus = value;
                _game.BreackTime();
            }
        }
    }

    private static Gfx _Instance;
    /// <summary>
    /// Found with FindObjectOfType on first access and cached after that.
    /// </summary>
    public static Gfx Instance
    {
        get
        {
            if (_Instance == null)
            {
                _Instance = FindObjectOfType<Gfx>();
            }
            return _Instance;
        }
    }

    public UI magmaUI;

    [Header("GameObject")]
    public GameObject NoLongerAskButton;
    public GameObject lateBtn;
    public GameObject homePanel;
    public GameObject sheetPanel;
    public GameObject BoardGame;
    public GameObject goodJobPanel;
    public GameObject goodJobTimeUpPanel;
    public GameObject gameOverTimeUpPanel;
    public GameObject gameOverStuckPanel;
    public GameObject inGamePanel;
    public GameObject gameServicesPanel;
    public GameObject packSelectorPanel;
    public GameObject levelSelectorPanel;
    public GameObject settingPanel;
    public GameObject ask4SharePanel;
    public GameObject ask4RatePanel;
    public GameObject ask4RateNoPanel;
    public GameObject endGamePanel;
    public GameObject quitPanel;
    public GameObject toast;
    public GameObject[] HintInfo;

    public GameObject ImgRetryHintInGame;
    public GameObject ImgRetryHintInStuk;
    public AdvancedButton hintCountInGameBtn;
    public AdvancedButton hintCountInStuckBtn;
    public Text HintText;

    public RectTransform undo;

    public AdvancedButton undoAdvanceBtn;

    public RectTransform[] hiddenMenu;
    /// <summary>
    /// Menu rect that AnimHiddenMenu moves: hiddenMenu[0] for the home button, hiddenMenu[1] for
    /// the in-game one.
    /// </summary>
    private RectTransform _hiddenMenu;

    /// <summary>
    /// Speeds in UI units per second: the hidden menu travels 100 units in about 0.2 s, and the
    /// 10-unit undo inset takes about 0.33 s each way.
    /// </summary>
    private int _animeSpeed = 500;
    private float _animeSpeedUndo = 30;

    [Header("PlayerPreference")]
    public PlayerPreferenceBool GfxSound = null;
    public PlayerPreferenceFloat SoundVolume = null;

    [UnityEngine.Header("Sprites")]
    public Sprite ImgHintInGameLock;
    public Sprite ImgHintInStuckLock;
    public Sprite ImgHintIngame;
    public Sprite ImgHintInStuck;
    public Sprite[] blinkEyeImage;

    [UnityEngine.Header("Image")]
    public Image BarTime;

    /// <summary>
    /// Timer bar tints: fully green from 11 seconds up, fully red at 10 or less.
    /// </summary>
    private Color _green = new Color32(125, 255, 120, 255);
    private Color _red = new Color32(255, 120, 120, 255);

    private Image _hintCountInGameImg;
    private Image _hintCountInStuckImg;

    [UnityEngine.Header("MyButton")]
    public MyButton ButtonHiddenHome;
    public MyButton ButtonHiddenInGame;

    [UnityEngine.Header("Text")]
    public Text timerText;
    public Text GoodJobText;
    [default_translation_key("res_Good_job")]
    public TranslatedString GJobText;

    public RefAudioClip windowCloseSound;
    public RefAudioClip windowOpenSound;
    public RefAudioClip MenuSound;
    public RefAudioClip ambianceSound;
    public RefAudioClip vegetalIn;
    public RefAudioClip vegetalOut;
    /// <summary>
    /// Filled from SoundEventManager on first need, then reused.
    /// </summary>
    [System.NonSerialized] private AudioClipConfig cfg_windowCloseSound;
    [System.NonSerialized] private AudioClipConfig cfg_windowOpenSound;
    [System.NonSerialized] private AudioClipConfig cfg_MenuSound;
    [System.NonSerialized] private AudioClipConfig cfg_ambianceSound;

    private Data _game;

    private UiPanel _myCurrentPanel;
    /// <summary>
    /// While true, Update runs AnimHiddenMenu each frame until the slide ends.
    /// </summary>
    private bool _animHiddenMenu;
    [HideInInspector]
    public bool _showHiddenMenu;
    public bool animUndo;

    /// <summary>
    /// Direction of the undo pulse: true grows the inset, false shrinks it back.
    /// </summary>
    private bool _big;


    /// <summary>
    /// Lets one hint press through: the hint case clears it, and NoHintGiven or GoodJobPanel set it
    /// again.
    /// </summary>
    private bool _oneShotHint = false;
    /// <summary>
    /// Makes each hidden-menu slide play its open or close sound only once.
    /// </summary>
    private bool _playOneShotSound = false;
    private bool _hintAlreadyUse = false;

    IEnumerator coroutine;
    public bool watchVideo = false;
    [default_translation_key("res_endgames")]
    public TranslatedString txtToastRoomTemplate;

    public Text textEndGame;
    public Text GiveMeSecond;

    public bool hintAlreadyUse
    {
        get { return _hintAlreadyUse; }
        set { _hintAlreadyUse = value; }
    }

    /// <summary>
    /// Runs before Start, so the sheet panel is visible before Init picks the first panel.
    /// </summary>
    void Awake()
    {
        startHome();
    }

    void Start()
    {
        Init();
    }

    void Init()
    {
        // Data.Instance is taken here, so Update and every flow below need Start to have run.
        _game = Data.Instance;

        // After an app version change both flags are set true, which makes ShareOrRate eligible to
        // ask again.
        if (PluginUtils.shared.application_version_installed_last_run != PluginUtils.shared.application_version_installed)
        {
            _game.dontShare.val = true;
            _game.dontRate.val = true;
        }

        // Assigning the panel runs SelectPanel at once. It shows home and, unless Core.IsAmazon()
        // is true, signs in to game services.
        myCurrentPanel = UiPanel.startHome;

        // The sound toggle maps to volume 1 when on and 0 when off.
        GfxSound.onchange += (bool gfxsound_val) =>
        {
            this.SoundVolume.val = gfxsound_val ? 1f : 0f;
        };

        _showHiddenMenu = true;
        animUndo = false;
        _oneShotHint = true;
        StopAnimUndo();
        _big = true;

        // The "%1$d" placeholder in the translated text becomes Data.AddedTime.
        GiveMeSecond.text = TextManager.translate["res_add_Time"].Replace("%1$d", Data.AddedTime.ToString());

        // The no-longer-ask button stays hidden until chooseShareOrRate reaches 3, at which point
        // ShareOrRate shows it.
        if (_game.chooseShareOrRate.val <= 2)
        {
            NoLongerAskButton.SetActive(false);
        }

        if (cfg_windowOpenSound == null)
        {
            cfg_windowOpenSound = SoundEventManager.I.findcfg(windowOpenSound);
        }

        if (cfg_windowCloseSound == null)
        {
            cfg_windowCloseSound = SoundEventManager.I.findcfg(windowCloseSound);
        }
        // LockHint and UnLockHint swap the sprites of the images cached here.
        _hintCountInGameImg = hintCountInGameBtn.GetComponent<Image>();
        _hintCountInStuckImg = hintCountInStuckBtn.GetComponent<Image>();
    }

    void Update()
    {
        // Hints stay locked for the whole tutorial, re-applied each frame.
        if (_game.tuto)
        {
            LockHint();
        }

        // The timer shows only after the first move outside the tutorial; otherwise its text is
        // blank.
        if (!_game.tuto && _game.firstMove)
        {
            TimeGame();
        }
        else
        {
            timerText.text = string.Empty;
        }

        if (_animHiddenMenu)
        {
            AnimHiddenMenu();
        }

        if (animUndo)
        {
            AnimeUndo();
        }

        // Undo can be pressed while at least one move is stored and no solution is being read.
        if(!_game.ireadSolution && _game._lastMove.Count >= 1)
        {
            undoAdvanceBtn.interactable = true;
        }
        else
        {
            undoAdvanceBtn.interactable = false;
        }

    }

    void StopAnimUndo()
    {
        undo.offsetMin = new Vector2(0f, 0f);
        undo.offsetMax = new Vector2(0f, 0f);
    }

    public void LockHint()
    {
        _hintCountInGameImg.sprite = ImgHintInGameLock;
        _hintCountInStuckImg.sprite = ImgHintInStuckLock;

        hintCountInGameBtn.interactable = false;
        hintCountInStuckBtn.interactable = false;
    }

    public void UnLockHint()
    {
        _hintCountInGameImg.sprite = ImgHintIngame;
        _hintCountInStuckImg.sprite = ImgHintInStuck;

        hintCountInGameBtn.interactable = true;
        hintCountInStuckBtn.interactable = true;
    }

    /// <summary>
    /// Pulses the undo button. Offsets move toward a 10-unit inset and flip at 9.9, then move back
    /// to zero and flip at 0.1. This repeats while animUndo stays true.
    /// </summary>
    void AnimeUndo()
    {
        if (_big)
        {
            undo.offsetMin = Vector2.MoveTowards(undo.offsetMin, new Vector2(10f, 10f), _animeSpeedUndo * Time.deltaTime);
            undo.offsetMax = Vector2.MoveTowards(undo.offsetMax, new Vector2(-10f, -10f), _animeSpeedUndo * Time.deltaTime);

            if (undo.offsetMin.x > 9.9f)
            {
                _big = false;
            }
        }
        else
        {
            undo.offsetMin = Vector2.MoveTowards(undo.offsetMin, new Vector2(0f, 0f), _animeSpeedUndo * Time.deltaTime);
            undo.offsetMax = Vector2.MoveTowards(undo.offsetMax, new Vector2(0f, 0f), _animeSpeedUndo * Time.deltaTime);

            if (undo.offsetMin.x < 0.1f)
            {
                _big = true;
            }
        }
    }

    /// <summary>
    /// Runs on every button press: offsets go back to zero, and only retry also stops the pulse.
    /// _big keeps its value, so a running pulse may restart in either direction.
    /// </summary>
    void InitUndoAnim(UiButton mybutton)
    {
        if(mybutton == UiButton.retry)
        {
            animUndo = false;
        }
        undo.offsetMin = Vector2.zero;
        undo.offsetMax = Vector2.zero;
    }

    void AnimHiddenMenu()
    {
        // The menu rect's size is kept by storing offsetMax minus offsetMin and adding it back
        // after offsetMin moves.
        var space = _hiddenMenu.offsetMax - _hiddenMenu.offsetMin;

        if (_showHiddenMenu)
        {
            if (!_playOneShotSound)
            {
                SoundEventManager.I.Play(cfg_windowOpenSound, 0.0f);
                _playOneShotSound = true;
            }

            // The button image is switched on every frame of the slide; the home button's only
            // when the home menu is the one moving.
            if (_hiddenMenu != hiddenMenu[0])
            {
                ButtonHiddenInGame.SwitchImgHidden(_showHiddenMenu);
            }
            else
            {
                ButtonHiddenHome.SwitchImgHidden(_showHiddenMenu);
            }

            // Opening slides offsetMin.y toward 100; above 99 the slide ends and the next press
            // closes.
            _hiddenMenu.offsetMin = Vector2.MoveTowards(_hiddenMenu.offsetMin, new Vector2(0f, 100f), _animeSpeed * Time.deltaTime);

            if (_hiddenMenu.offsetMin.y > 99f)
            {
                _playOneShotSound = false;
                _showHiddenMenu = false;
                _animHiddenMenu = false;
            }
        }
        else
        {
            if (!_playOneShotSound)
            {
                SoundEventManager.I.Play(cfg_windowCloseSound, 0.0f);
                _playOneShotSound = true;
            }

            if (_hiddenMenu != hiddenMenu[0])
            {
                ButtonHiddenInGame.SwitchImgHidden(_showHiddenMenu);
            }
            else
            {
                ButtonHiddenHome.SwitchImgHidden(_showHiddenMenu);
            }

            // Closing slides back toward 0; below 0.1 the slide ends and the next press opens.
            _hiddenMenu.offsetMin = Vector2.MoveTowards(_hiddenMenu.offsetMin, new Vector2(0f, 0f), _animeSpeed * Time.deltaTime);

            if (_hiddenMenu.offsetMin.y < 0.1)
            {
                _playOneShotSound = false;
                _showHiddenMenu = true;
                _animHiddenMenu = false;
            }
        }

        _hiddenMenu.offsetMax = space + _hiddenMenu.offsetMin;
    }

    /// <summary>
    /// Linear blend with progress clamped to 0..1: a 0, b 10, start 0, time 5, duration 10 give 5,
    /// and time 20 still gives 10.
    /// </summary>
    static float Lerp(float a, float b, float starttime, float time, float duration)
    {
        return a + (b - a) * Mathf.Clamp01((time - starttime) / duration);
    }


    /// <summary>
    /// Shows elapsedTime as minutes and seconds, e.g. 75.4 gives "1:15", and fills the bar with
    /// elapsedTime over timeLvl. While a solution is learned or read, or at 0.01 or less, it shows
    /// "0:00" and leaves the bar fill unchanged.
    /// </summary>
    private void TimeGame()
    {
        if (_game.learnSolution || _game.ireadSolution || _game.elapsedTime <= 0.01f)
        {
            timerText.text = "0:00";
        }
        else
        {
            timerText.text =
                Mathf.FloorToInt(_game.elapsedTime / 60).ToString() + ":" +
                        Mathf.FloorToInt(_game.elapsedTime % 60).ToString("D2");

            BarTime.fillAmount = _game.elapsedTime / _game.timeLvl;
        }

        // The blend weight is 1 at 10 seconds or less and 0 from 11 up; 10.5 gives a half-way mix
        // of green and red.
        BarTime.color = Color.Lerp(_green, _red, 1f - Mathf.Clamp01((_game.elapsedTime - 10f) / 1));

        if (_game.elapsedTime <= 10f)
        {
            timerText.color = Color.red;
        }
        else
        {
            timerText.color = Color.black;
        }
    }

    public void InitTimeBar()
    {
        BarTime.fillAmount = 1;
        BarTime.color = _green;
    }

    public void sendMail()
    {
        string mailto = "support@puzzle-studio.example";
        // The subject is the translated feedback text with "%1s" replaced by the app title,
        // escaped for the mailto link.
        string subject = TextManager.translate["feedbackFor"].Replace("%1s", TextManager.translate["app_title"]);

        PluginScript.Instance.track("Ask4Rate/SendFeedback");

        Application.OpenURL("mailto:" + mailto +
                "?subject=" + System.Uri.EscapeDataString(subject));
    }

    /// <summary>
    /// BoardGame and sheetPanel are not in this list, so they keep their state; gameServicesPanel
    /// is touched only when Core.IsAmazon() is false.
    /// </summary>
    private void DesactiveAllPanel()
    {
        homePanel.SetActive(false);
        goodJobPanel.SetActive(false);
        goodJobTimeUpPanel.SetActive(false);
        gameOverTimeUpPanel.SetActive(false);
        gameOverStuckPanel.SetActive(false);
        inGamePanel.SetActive(false);
        packSelectorPanel.SetActive(false);
        levelSelectorPanel.SetActive(false);
        settingPanel.SetActive(false);
        ask4SharePanel.SetActive(false);
        ask4RatePanel.SetActive(false);
        ask4RateNoPanel.SetActive(false);
        endGamePanel.SetActive(false);
        quitPanel.SetActive(false);

        if (!Core.IsAmazon())
        {
            gameServicesPanel.SetActive(false);
        }
    }

    /// <summary>
    /// Counts a finished game, then may ask the player to share or rate. It asks only when
    /// myProgress is 16 or more and ends in 6, such as 16, 26 or 36. dontShare and dontRate stay
    /// true until the player shares or rates. An even chooseShareOrRate prefers the rate panel, an
    /// odd one the share panel. With no prompt it returns to the in-game panel.
    /// </summary>
    private void ShareOrRate(bool inVideo)
    {
        _game.myCountGame.val++;

        if (_game.myProgress.val >= 16 && (_game.myProgress.val - 6) % 10 == 0)
        {
            if (_game.dontShare.val || _game.dontRate.val)
            {
                if (_game.chooseShareOrRate.val % 2 == 0)
                {
                    if (_game.dontRate.val)
                    {
                        ActivePanel(ask4RatePanel);
                        CommonAnalytics.ShowAsk4RateIngame();
                    }
                    else if (_game.dontShare.val)
                    {
                        ActivePanel(ask4SharePanel);
                        CommonAnalytics.ShowAsk4ShareIngame();
                    }
                }
                else
                {
                    if (_game.dontShare.val)
                    {
                        ActivePanel(ask4SharePanel);
                        CommonAnalytics.ShowAsk4ShareIngame();
                    }
                    else if (_game.dontRate.val)
                    {
                        ActivePanel(ask4RatePanel);
                        CommonAnalytics.ShowAsk4RateIngame();
                    }
                }
                // Counts prompts shown; from the third one on, the no-longer-ask button replaces
                // the later button.
                _game.chooseShareOrRate.val++;
                if (_game.chooseShareOrRate.val >= 3)
                {
                    NoLongerAskButton.SetActive(true);
                    lateBtn.SetActive(false);
                }
            }
            else if (!inVideo)
            {
                currentStatus = StatusGame.inGame;
                myCurrentPanel = UiPanel.inGame;
            }
            else
            {
                // The panel switch alone is enough here, since SelectPanel's inGame case sets the
                // status to inGame.
                myCurrentPanel = UiPanel.inGame;
            }
        }
        else if (!inVideo)
        {
            currentStatus = StatusGame.inGame;
            myCurrentPanel = UiPanel.inGame;
        }
        else
        {
            myCurrentPanel = UiPanel.inGame;
        }
    }

    /// <summary>
    /// DesactiveAllPanel hides every panel first, so only the last panel passed stays shown.
    /// </summary>
    private void ActivePanel(GameObject Panel)
    {
        DesactiveAllPanel();
        Panel.SetActive(true);
    }

    /// <summary>
    /// Appends one entry to each of the three parallel lists; index i in each list describes the
    /// same block.
    /// </summary>
    public void animblock(Image block, bool sensAnim, bool fAnim, List<Image> blockAnim, List<bool> dirAnim, List<bool> fullAnim)
    {
        block.gameObject.SetActive(true);
        blockAnim.Add(block);
        dirAnim.Add(sensAnim);
        fullAnim.Add(fAnim);
    }

    public void AnimGroupBlock(bool lastMoveForWin, bool showMeSolution, List<Image> blockAnim, List<bool> dirAnim, List<bool> fullAnim)
    {
        var animBuble = new GameObject("Anim");
        animPopDepopBubbleBlasst animBub = animBuble.AddComponent<animPopDepopBubbleBlasst>();
        // A new "Anim" object plays the listed blocks, and its WinOrLose callback decides what
        // follows.
        animBub.Init(blockAnim, dirAnim, fullAnim);

        if (showMeSolution)
        {
            // With showMeSolution the callback is GiveMeTheSolution. A winning last move uses
            // WinNextLvl, and any other move uses StuckOrTimeUp. The last two both set CloseStatus
            // as WL.
            animBub.WinOrLose = _game.GiveMeTheSolution;
        }
        else if (lastMoveForWin)
        {
            animBub.WinOrLose = _game.WinNextLvl;
            animBub.WL = _game.CloseStatus;
        }
        else
        {
            animBub.WinOrLose = _game.StuckOrTimeUp;
            animBub.WL = _game.CloseStatus;
        }

        // Sounds are set only while playing on the in-game panel; while paused, as after
        // BeforeHint, no sounds are set.
        if (currentStatus == StatusGame.inGame && myCurrentPanel == UiPanel.inGame)
        {

            animBub.SoundFullBlock = _game.SoundMove;
            animBub.SoundJump = _game.SoundJump;
        }
    }

    public void AnimGroupBlockforBack(List<Image> blockAnim, List<bool> dirAnim, List<bool> fullAnim)
    {
        var animBuble = new GameObject();
        animPopDepopBubbleBlasst animBub = animBuble.AddComponent<animPopDepopBubbleBlasst>();
        // Reverse works in place on the caller's lists, so the blocks play back in reverse order,
        // each with its own direction and fullness.
        blockAnim.Reverse();
        dirAnim.Reverse();
        fullAnim.Reverse();
        animBub.Init(blockAnim, dirAnim, fullAnim);

        // The remove sound is set only while the status is inGame.
        if (currentStatus == StatusGame.inGame)
        {
            animBub.SoundFullBlock = _game.SoundRemove;
        }
    }

    public void ClickOnShare()
    {
        // Clearing the flag stops ShareOrRate from asking to share again; play then continues.
        _game.dontShare.val = false;
        SelectTypeButton(UiButton.continuAfterAsk, -1);
    }

    public void ClickOnRate()
    {
        _game.dontRate.val = false;
        SelectTypeButton(UiButton.continuAfterAsk, -1);
    }

    public void GiveMeTime()
    {
        // Nothing happens when no rewarded video is ready, and time is added only when the video
        // finished. Level labels subtract 6 and pad to four digits, so level 7 gives "0001".
        if (VideoReward.Instance.IsReady())
        {
            CommonAnalytics.TrackUnityAdsYes("TimeUp/AddTime/" + (_game.indexLvl.v - 6).ToString("D4"));
            VideoReward.Instance.Show((obj) =>
            {
                if (obj == ShowResult.Finished)
                {
                    myCurrentPanel = UiPanel.inGame;
                    watchVideo = false;
                    _game.GiveMeTime();
                    CommonAnalytics.TrackUnityAdsReward("TimeUp/AddTime/" + (_game.indexLvl.v - 6).ToString("D4"));
                }
            });
        }
    }

    /// <summary>
    /// Used by the hint button when no free hint is left. A started video is tracked as type 2 and
    /// a finished one as type 4; a skipped video or no ready video goes to NoHintGiven.
    /// </summary>
    public void GiveMeSolution()
    {
        if (VideoReward.Instance.IsReady())
        {
            checkHint(2);
            VideoReward.Instance.Show((obj) =>
            {
                if (obj == ShowResult.Finished)
                {
                    myCurrentPanel = UiPanel.inGame;
                    watchVideo = false;
                    _game.GiveMeTheSolution();
                    checkHint(4);
                }
                else
                {
                    NoHintGiven();
                }
            });
        }
        else
        {
            NoHintGiven();
        }
    }

    /// <summary>
    /// The hint press gave no solution: the hint button and the game are back as before it.
    /// </summary>
    void NoHintGiven()
    {
        UnLockHint();
        _oneShotHint = true;
        currentStatus = StatusGame.inGame;
    }

    public void NextLvlByVideo()
    {
        if (VideoReward.Instance.IsReady())
        {
            CommonAnalytics.TrackUnityAdsYes("GoodJobTimeUp/SkipLevel/" + (_game.indexLvl.v - 6).ToString("D4"));
            VideoReward.Instance.Show((obj) =>
            {
                if (obj == ShowResult.Finished)
                {
                    // After a finished video the level is skipped: the index goes up and progress
                    // is raised to at least the new index. The level then loads and ShareOrRate
                    // runs with inVideo true.
                    _game.indexLvl.v++;

                    _game.myProgress.val = Mathf.Max(_game.myProgress.val, _game.indexLvl);

                    _game.NextLvl();

                    ShareOrRate(true);
                    CommonAnalytics.TrackUnityAdsReward("GoodJobTimeUp/SkipLevel/" + (_game.indexLvl.v - 6).ToString("D4"));
                }
            });
        }
    }

    public void startHome()
    {
        sheetPanel.SetActive(true);
    }

    public void PlayServicesLogin()
    {
        GameServices.signIn();
        CommonAnalytics.TrackGameServicesConnect("Home");
    }

    /// <summary>
    /// Hides all panels, shows the one for myCurrentPanel and sets the status for most panels.
    /// levelSelector, setting, the ask panels and quit leave the status unchanged. goodJob and
    /// goodJobTimeUp show their panel from a coroutine after 2 seconds. The sheet panel and music
    /// then follow the new panel.
    /// </summary>
    public void SelectPanel()
    {
        DesactiveAllPanel();

        switch (myCurrentPanel)
        {
            case UiPanel.startHome:
                ActivePanel(homePanel);
                if (!Core.IsAmazon())
                {
                    PlayServicesLogin();
                }
                break;
            case UiPanel.home:
                currentStatus = StatusGame.inPause;
                ActivePanel(homePanel);
                break;
            case UiPanel.goodJob:
                currentStatus = StatusGame.inPause;
                coroutine = GoodJobPanel(2f);
                StartCoroutine(coroutine);
                break;
            case UiPanel.goodJobTimeUp:
                currentStatus = StatusGame.inPause;
                coroutine = GoodJobTimeUpPanel(2f);
                StartCoroutine(coroutine);
                break;
            case UiPanel.gameOverTimeUp:
                currentStatus = StatusGame.inPause;
                ActivePanel(gameOverTimeUpPanel);
                break;
            case UiPanel.gameOverStuck:
                currentStatus = StatusGame.inPause;
                ActivePanel(gameOverStuckPanel);
                break;
            case UiPanel.inGame:
                currentStatus = StatusGame.inGame;
                // DesactiveAllPanel does not touch BoardGame, so it stays active when the second
                // call shows inGamePanel.
                ActivePanel(BoardGame);
                ActivePanel(inGamePanel);
                break;
            case UiPanel.gameServices:
                if (!Core.IsAmazon())
                {
                    ActivePanel(gameServicesPanel);
                }
                break;
            case UiPanel.packSelector:
                currentStatus = StatusGame.inPause;
                ActivePanel(packSelectorPanel);
                break;
            case UiPanel.levelSelector:
                ActivePanel(levelSelectorPanel);
                break;
            case UiPanel.setting:
                ActivePanel(settingPanel);
                break;
            case UiPanel.ask4Share:
                ActivePanel(ask4SharePanel);
                break;
            case UiPanel.ask4Rate:
                ActivePanel(ask4RatePanel);
                break;
            case UiPanel.ask4RateNo:
                ActivePanel(ask4RateNoPanel);
                break;
            case UiPanel.endGame:
                currentStatus = StatusGame.inPause;
                textEndGame.text = txtToastRoomTemplate.str.Replace("%1s", TextManager.translate["app_title"]);
                CommonAnalytics.TrackEndScreen();
                ActivePanel(endGamePanel);
                // Reaching the end screen also calls Restart on Data.
                _game.Restart();
                break;
            case UiPanel.quit:
                ActivePanel(quitPanel);
                break;
        }

        // Start home shows the sheet with near-instant 0.01 timings. The play and good-job panels
        // hide it with the out sound. All other panels show it with 0.5 timings and the in sound.
        if (myCurrentPanel == UiPanel.startHome)
        {
            sheetPanel.GetComponent<Pan>().anim[0].timeIn = 0.01f;
            sheetPanel.GetComponent<Pan>().anim[1].timeIn = 0.01f;
            sheetPanel.GetComponent<Pan>().anim[2].timeIn = 0.01f;
            sheetPanel.SetActive(true);
        }
        else if(myCurrentPanel == UiPanel.inGame || myCurrentPanel == UiPanel.goodJob || myCurrentPanel == UiPanel.goodJobTimeUp)
        {
            sheetPanel.SetActive(false);
            SoundEventManager.I.Play(vegetalOut, 0.0f);
        }
        else
        {
            SheetPanelIsActif();
        }

        SoundSelect();
    }

    /// <summary>
    /// Home, start home and pack selector loop both menu music and ambiance. In game keeps ambiance
    /// and stops the menu loop. Other panels leave both as they are.
    /// </summary>
    void SoundSelect()
    {
        if (cfg_MenuSound == null)
        {
            cfg_MenuSound = SoundEventManager.I.findcfg(MenuSound);
        }

        if (cfg_ambianceSound == null)
        {
            cfg_ambianceSound = SoundEventManager.I.findcfg(ambianceSound);
        }

        switch (myCurrentPanel)
        {
            case UiPanel.packSelector:
            case UiPanel.home:
            case UiPanel.startHome:
                    if (!cfg_MenuSound.isPlaying)
                    {
                        SoundEventManager.I.PlayLoop(cfg_MenuSound, 0f, 0f);
                    }
                    if (!cfg_ambianceSound.isPlaying)
                    {
                        SoundEventManager.I.PlayLoop(cfg_ambianceSound, 0f, 0f);
                    }
                break;
            case UiPanel.inGame:
                    if (!cfg_ambianceSound.isPlaying)
                    {
                        SoundEventManager.I.PlayLoop(cfg_ambianceSound, 0f, 0f);
                    }
                    if (cfg_MenuSound.isPlaying)
                    {
                        SoundEventManager.I.StopLoop(cfg_MenuSound, -1.0f);
                    }
                break;
        }
    }

    /// <summary>
    /// Switches to the in-game panel if another one is showing, for example the stuck panel, then
    /// pauses and resets Data.step to 0.
    /// </summary>
    void BeforeHint()
    {
        if (myCurrentPanel != UiPanel.inGame)
        {
            myCurrentPanel = UiPanel.inGame;
        }
        currentStatus = StatusGame.inPause;
        _game.step = 0;
    }

    public void SelectTypeButton(UiButton mybutton, int indexLevel)
    {
        // beforePanel is taken before any case changes the panel, and InitUndoAnim runs for every
        // button.
        beforePanel = myCurrentPanel;
        InitUndoAnim(mybutton);

        switch (mybutton)
        {
            // Home returns at once and skips everything after the switch.
            case UiButton.home: myCurrentPanel = UiPanel.home;
                return;

            case UiButton.play:
                CommonAnalytics.TrackPlay();
                if (_game.tuto)
                {
                    PluginScript.Instance.track("Tuto/NewGame/" + _game.indexLvl.v.ToString("D4"));
                }
                else if (_game.levelTrack != null)
                {
                    CommonAnalytics.TrackNewGame(_game.levelTrack);
                }
                myCurrentPanel = UiPanel.inGame;
                // OldPartyStuck and OldPartyWin run after the panel has switched to in-game.
                _game.OldPartyStuck();
                _game.OldPartyWin();
                break;

            case UiButton.continu:
                myCurrentPanel = UiPanel.inGame;
                // Continuing from a time-up is tracked as such; any other panel is tracked as
                // stuck and also starts the undo pulse.
                if(beforePanel == UiPanel.gameOverTimeUp)
                {
                    PluginScript.Instance.track("TimeUp/Continue/" + (_game.indexLvl.v - 6).ToString("D4"));
                }
                else
                {
                    PluginScript.Instance.track("Stuck/Continue/" + (_game.indexLvl.v - 6).ToString("D4"));
                    animUndo = true;
                }
                break;
            case UiButton.continuWithVideo:
                watchVideo = true;
                NextLvlByVideo();
                break;
            case UiButton.continuAfterAsk:
                myCurrentPanel = UiPanel.inGame;
                break;
            case UiButton.nextLvl:
                ShareOrRate(false);
                if (_game.indexLvl.v <= 5)
                {
                    PluginScript.Instance.track("Tuto/GoodJobNext/" + (_game.indexLvl.v - 1).ToString("D4"));
                    PluginScript.Instance.track("Tuto/NewGame/" + _game.indexLvl.v.ToString("D4"));
                }
                else
                {
                    CommonAnalytics.Level LvlTracking = new CommonAnalytics.Level(_game.indexLvl.v - 7);
                    CommonAnalytics.TrackGoodJobNext(LvlTracking);
                    CommonAnalytics.TrackNewGame(_game.levelTrack);
                }
                break;
            case UiButton.retry:
                if(animUndo)
                {
                    animUndo = false;
                    StopAnimUndo();
                }
                _game.Restart();
                // Starts the in-game hidden-menu slide in whichever direction _showHiddenMenu
                // holds.
                SelectTypeButton(UiButton.hiddenMenuInGame, -1);
                CommonAnalytics.TrackPauseRetry(_game.levelTrack);
                break;
            case UiButton.retryByPanel:
                // Copied before the nested SelectTypeButton call, which overwrites beforePanel
                // with the current panel; the copy keeps the panel Retry was pressed on for
                // tracking.
                UiPanel retryFromPanel = beforePanel;
                if (animUndo)
                {
                    animUndo = false;
                    StopAnimUndo();
                }
                // _showHiddenMenu false means the menu is open, so this closes it.
                if (!_showHiddenMenu)
                {
                    SelectTypeButton(UiButton.hiddenMenuInGame, -1);
                }
                myCurrentPanel = UiPanel.inGame;
                _game.Restart();
                if (retryFromPanel == UiPanel.gameOverTimeUp)
                {
                    PluginScript.Instance.track("TimeUp/Retry/" + (_game.indexLvl.v - 6).ToString("D4"));
                }
                else if (retryFromPanel == UiPanel.goodJobTimeUp)
                {
                    PluginScript.Instance.track("GoodJobTimeUp/Retry/" + (_game.indexLvl.v - 6).ToString("D4"));
                }
                else
                {
                    PluginScript.Instance.track("Stuck/Retry/" + (_game.indexLvl.v - 6).ToString("D4"));
                }
                    break;
            case UiButton.undo:
                _game.HideMovePossibilities(false, false);
                
                _game.ClicOnBackInGame = true;
                
                _game.caseIsCliked = false;
                
                if (_game._lastMove != null)
                {
                    // RemoveMove(true) takes back the last stored move; the undo pulse is then
                    // stopped.
                    _game.RemoveMove(true);
                }
                
                if (animUndo)
                {
                    animUndo = false;
                    StopAnimUndo();
                }
                break;
            case UiButton.hint:
                // The hint buttons lock on every press, before the guard, and unlock through
                // NoHintGiven or GoodJobPanel.
                LockHint();
                if (!_game.ireadSolution && _oneShotHint == true)
                {
                    _oneShotHint = false;

                    BeforeHint();

                    // If the hint was already used on this level, the solution replays for free.
                    // Otherwise a stored hint is spent if there is one; with none left a rewarded
                    // video is offered.
                    if (hintAlreadyUse)
                    {
                        _game.GiveMeTheSolution();
                        checkHint(1);
                    }
                    else if (_game.myHintCount.val >= 1)
                    {
                        _game.GiveMeTheSolution();
                        checkHint(3);
                    }
                    else
                    {
                        GiveMeSolution();
                    }
                }
                else
                {
                    return;
                }
                break;
            case UiButton.packSelector:
                checkLevelSelector();
                myCurrentPanel = UiPanel.packSelector;
                break;
            case UiButton.levelSelector:
                // A level picked in the selector cleans the board and switches to play. It closes
                // the hidden menu if open and loads indexLevel; levels 5 and under are tracked as
                // tutorial.
                _game.CleanRoom();
                lvlPanel();
                _game.SelectLvl(indexLevel);
                if (indexLevel <= 5)
                {
                    PluginScript.Instance.track("Tuto/NewGame/" + _game.indexLvl.v.ToString("D4"));
                }
                else if (_game.levelTrack != null)
                {
                    CommonAnalytics.TrackNewGame(_game.levelTrack);
                }
                break;
            case UiButton.setting:
                myCurrentPanel = UiPanel.setting;
                break;
            case UiButton.gameCenter:
                myCurrentPanel = UiPanel.gameServices;
                break;
            case UiButton.ButtonLocked:
                // A locked button shows the toast for 2 seconds.
                StartCoroutine(timeToToast());
                break;
            case UiButton.ask4RateNo:
                myCurrentPanel = UiPanel.ask4RateNo;
                break;
            // Only starts the slide; AnimHiddenMenu, run from Update, moves the chosen rect.
            case UiButton.hiddenMenuHome:
                _animHiddenMenu = true;
                _hiddenMenu = hiddenMenu[0];
                break;
            case UiButton.hiddenMenuInGame:
                _animHiddenMenu = true;
                _hiddenMenu = hiddenMenu[1];
                break;
            case UiButton.GiveMeTime:
                watchVideo = true;
                GiveMeTime();
                break;
            case UiButton.quit:
                QuitGame();
                break;
        }
    }
    
    public void BackHome()
    {
        SelectTypeButton(UiButton.home, -1);
    }

    public void QuitGame()
    {
        Application.Quit();
    }

    /// <summary>
    /// Switches to play, stops the undo pulse and closes the hidden menu if it is open.
    /// </summary>
    private void lvlPanel()
    {
        myCurrentPanel = UiPanel.inGame;
        animUndo = false;

        if (!_showHiddenMenu)
        {
            SelectTypeButton(UiButton.hiddenMenuInGame, -1);
        }
    }

    /// <summary>
    /// The good-job text shows the level number minus 5, so indexLvl 8 gives 3; in the tutorial it
    /// shows the index plus 1. After waitTime the panel shows and the index goes up. One second
    /// later the next level loads and the hint is armed again.
    /// </summary>
    IEnumerator GoodJobPanel(float waitTime)
    {
        if (!_game.tuto)
        {
            GoodJobText.text = TextManager.translate["res_Good_job"].Replace("%1$d", (_game.indexLvl - 5).ToString());
        }
        else
        {
            GoodJobText.text = TextManager.translate["res_tutoComplet"].Replace("%1$d", (_game.indexLvl + 1).ToString());
        }

        if (_game.indexLvl.v <= 5)
        {
            PluginScript.Instance.track("Tuto/GoodJob/" + _game.indexLvl.v.ToString("D4"));
        }
        else
        {
            CommonAnalytics.TrackGoodJob(_game.levelTrack);
        }

        // The hidden menu is closed before the wait starts.
        if (!_showHiddenMenu)
        {
            SelectTypeButton(UiButton.hiddenMenuInGame, -1);
        }
        yield return new WaitForSeconds(waitTime);
        SheetPanelIsActif();
        ActivePanel(goodJobPanel);
        // The index rises while the panel shows; NextLvl runs one second later.
        _game.indexLvl.v++;

        yield return new WaitForSeconds(1f);
        
        // Clearing ireadSolution lets Update enable undo and lets the hint guard pass on the next
        // level.
        _game.ireadSolution = false;
        _game.NextLvl();
        UnLockHint();
        _oneShotHint = true;
    }

    /// <summary>
    /// Shows the time-up good-job panel after waitTime and tracks it.
    /// </summary>
    IEnumerator GoodJobTimeUpPanel(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        PluginScript.Instance.track("GoodJobTimeUp/" + (_game.indexLvl.v - 6).ToString("D4"));
        SheetPanelIsActif();
        ActivePanel(goodJobTimeUpPanel);
    }

    IEnumerator timeToToast()
    {
        toast.SetActive(true);
        yield return new WaitForSeconds(2.0f);
        toast.SetActive(false);
    }

    /// <summary>
    /// Pan must hold at least three anim entries; each gets a 0.5 timeIn before the sheet shows
    /// with the in sound.
    /// </summary>
    public void SheetPanelIsActif()
    {
        sheetPanel.GetComponent<Pan>().anim[0].timeIn = 0.5f;
        sheetPanel.GetComponent<Pan>().anim[1].timeIn = 0.5f;
        sheetPanel.GetComponent<Pan>().anim[2].timeIn = 0.5f;
        sheetPanel.SetActive(true);
        SoundEventManager.I.Play(vegetalIn, 0.0f);
    }

    /// <summary>
    /// Type codes: 1 hint already used, 2 video started, 3 free hint, 4 video finished. The event
    /// prefix follows the panel, InGame or Stuck, and other panels send nothing.
    /// </summary>
    void checkHint(int type)
    {
        if (myCurrentPanel == UiPanel.inGame)
        {
            if (type == 1)
            {
                PluginScript.Instance.track("InGame/HintAlready/" + (_game.indexLvl.v - 6).ToString("D4"));
            }
            else if (type == 2)
            {
                PluginScript.Instance.track("InGame/HintPlayVideo/" + (_game.indexLvl.v - 6).ToString("D4"));
            }
            else if (type == 3)
            {
                PluginScript.Instance.track("InGame/FreeHint/" + (_game.indexLvl.v - 6).ToString("D4"));
            }
            else if (type == 4)
            {
                PluginScript.Instance.track("InGame/HintOKVideo/" + (_game.indexLvl.v - 6).ToString("D4"));
            }
        }
        else if (myCurrentPanel == UiPanel.gameOverStuck)
        {
            if (type == 1)
            {
                PluginScript.Instance.track("Stuck/HintAlready/" + (_game.indexLvl.v - 6).ToString("D4"));
            }
            else if (type == 2)
            {
                PluginScript.Instance.track("Stuck/HintPlayVideo/" + (_game.indexLvl.v - 6).ToString("D4"));
            }
            else if (type == 3)
            {
                PluginScript.Instance.track("Stuck/FreeHint/" + (_game.indexLvl.v - 6).ToString("D4"));
            }
            else if (type == 4)
            {
                PluginScript.Instance.track("Stuck/HintOKVideo/" + (_game.indexLvl.v - 6).ToString("D4"));
            }
        }
    }

    /// <summary>
    /// Call this before the panel switch: it tracks the panel the selector is opened from.
    /// </summary>
    void checkLevelSelector()
    {
        if (myCurrentPanel == UiPanel.startHome || myCurrentPanel == UiPanel.home)
        {
            CommonAnalytics.TrackLevelSelector();
        }
        else if (myCurrentPanel == UiPanel.inGame)
        {
            PluginScript.Instance.track("Ingame/LevelSelector/" + (_game.indexLvl.v - 6).ToString("D4"));
        }
        else if (myCurrentPanel == UiPanel.gameOverTimeUp)
        {
            PluginScript.Instance.track("GoodJobTimeUp/LevelSelector/" + (_game.indexLvl.v - 6).ToString("D4"));
        }
    }
}

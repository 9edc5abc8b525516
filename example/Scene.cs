/*
 * Builds the game's object tree in code. Create makes a root kept inactive, adds every panel,
 * button, sprite and sound the behaviours expect and links them, then activates the root last.
 * Panels register in panels, which Program.Screen lists, and hidden-menu containers register in
 * menus, which OnScreen consults. The Button, Label, Menu, Hint, Video and Sound helpers fix each
 * control's child layout, so the label text is also the object name that Program.Find matches.
 * Frames, Settle and Destroy drive and tear down the running tree with fixed 1/30 s frames.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The engine's part in place of a scene file: builds the game's objects under an inactive root,
/// gives each behaviour the references the scene would, then activates the root. The board sits at
/// (540, 900) on a 1080x1920 screen; buttons sit at the origin, off the board.
/// </summary>
public class Scene
{
    /// <summary>
    /// The board's centre in a 1080x1920 layout; Program.Cell maps cells around it.
    /// </summary>
    public static readonly Vector3 boardPosition = new Vector3(540, 900);
    public static readonly Vector2 boardSize = new Vector2(900, 900);
    /// <summary>
    /// Every frame these helpers run advances the game by 1/30 s.
    /// </summary>
    public const float frameTime = 1f / 30f;

    public GameObject root;
    public Gfx gfx;
    public Data data;
    public GameObject board;
    /// <summary>
    /// Containers of the hidden menus; OnScreen hides buttons inside them while a menu is slid
    /// shut.
    /// </summary>
    readonly List<GameObject> menus = new List<GameObject>();
    /// <summary>
    /// Every object made by Panel, in creation order; Program.Screen lists the active ones by name.
    /// </summary>
    public readonly List<GameObject> panels = new List<GameObject>();

    /// <summary>
    /// Every object in the tree goes through here, so each is a child with an explicit active
    /// state.
    /// </summary>
    GameObject Obj(string name, GameObject parent, bool active = true)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform);
        go.SetActive(active);
        return go;
    }

    static Sprite S(string name)
    {
        return new Sprite(name);
    }

    static Sprite[] Ss(string name, int count)
    {
        var sprites = new Sprite[count];
        // Sprite names get a space and an index, for example "sound 0" and "sound 1".
        for (int i = 0; i < count; i++) sprites[i] = S(name + " " + i);
        return sprites;
    }

    Text Label(GameObject parent, string name, string text = "")
    {
        Text t = Obj(name, parent).AddComponent<Text>();
        t.text = text;
        return t;
    }

    /// <summary>
    /// A button with its image and label; a type adds the MyButton that sends it to Gfx, a call is
    /// a listener of its own.
    /// </summary>
    AdvancedButton Button(GameObject parent, string label, Gfx.UiButton? type = null, UnityAction call = null)
    {
        // The object takes the label as its name as well as its text, so Find matches either.
        GameObject go = Obj(label, parent);
        go.AddComponent<Image>();
        AdvancedButton b = go.AddComponent<AdvancedButton>();
        Label(go, "Label", label);
        // Without a type the button has no MyButton and reaches Gfx only through the listener it
        // is given.
        if (type != null) go.AddComponent<MyButton>().myTypeOfButton = type.Value;
        if (call != null) b.onClick.AddListener(call);
        return b;
    }

    GameObject Panel(string name)
    {
        // Panels start hidden, under the root.
        GameObject panel = Obj(name, root, false);
        panels.Add(panel);
        return panel;
    }

    /// <summary>
    /// A button that opens a hidden menu (an arrow that turns) and the menu's rect.
    /// </summary>
    MyButton Menu(GameObject parent, Gfx.UiButton type, string name, out RectTransform rect)
    {
        // The opener is always named "Menu". Its menu container is a sibling under the same
        // parent, registered in menus and returned through rect.
        MyButton b = Button(parent, "Menu", type).GetComponent<MyButton>();
        b.HintMenu = true;
        // The arrow image is a child of the opener and is handed to MyButton as recImg.
        b.recImg = (RectTransform)Obj("Arrow", b.gameObject).AddComponent<Image>().transform;
        GameObject menu = Obj(name, parent);
        menus.Add(menu);
        rect = (RectTransform)menu.transform;
        return b;
    }

    /// <summary>
    /// A hint button: its count label and video icon for DisableButtonOnNoVideo.
    /// </summary>
    AdvancedButton Hint(GameObject parent)
    {
        AdvancedButton b = Button(parent, "Hint", Gfx.UiButton.hint);
        var video = b.gameObject.AddComponent<DisableButtonOnNoVideo>();
        video.btn = b;
        video.IsHintButton = true;
        video.iconVideo = Obj("Video icon", b.gameObject);
        // The hint count object doubles as MyButton's HintText, so the count shows inside the hint
        // button.
        video.iconCountHint = Obj("Hint count", b.gameObject);
        b.GetComponent<MyButton>().HintText = video.iconCountHint.AddComponent<Text>();
        return b;
    }

    AdvancedButton Video(GameObject parent, string label, Gfx.UiButton type)
    {
        AdvancedButton b = Button(parent, label, type);
        // DisableButtonOnNoVideo is linked to the button it is attached to.
        b.gameObject.AddComponent<DisableButtonOnNoVideo>().btn = b;
        return b;
    }

    GlobalSoundButton Sound(GameObject parent, bool setting)
    {
        AdvancedButton b = Button(parent, "Sound");
        GlobalSoundButton sound = b.gameObject.AddComponent<GlobalSoundButton>();
        // This wraps gfx.GfxSound, so Create must set that preference before any Sound call.
        sound.preference = new ScriptFieldPlayerPreferenceBool { f = gfx.GfxSound };
        sound.img = b.GetComponent<Image>();
        sound.imgStatus = Ss("sound", 2);
        // Settings pass true and the in-game menu passes false, so the two sound buttons can
        // differ in that flag.
        sound.Setting = setting;
        b.onClick.AddListener(sound.OnClickButton);
        return sound;
    }

    /// <summary>
    /// Gives each TranslatedString field the key its attribute names, as the scene holds it.
    /// </summary>
    static void Keys(Component c)
    {
        // Every public field is checked. Those carrying default_translation_key get a fresh
        // TranslatedString with that key, replacing whatever they held.
        foreach (FieldInfo f in c.GetType().GetFields())
        {
            var key = (default_translation_key)Attribute.GetCustomAttribute(f, typeof(default_translation_key));
            if (key != null) f.SetValue(c, new TranslatedString(key.key));
        }
    }

    public static Scene Build()
    {
        var scene = new Scene();
        scene.Create();
        return scene;
    }

    void Create()
    {
        root = new GameObject("Scene");
        // The root stays inactive until every reference below is wired.
        root.SetActive(false);
        gfx = Obj("Gfx", root).AddComponent<Gfx>();
        Keys(gfx);
        // The sound preference must exist before the Sound helper wraps it.
        gfx.GfxSound = new PlayerPreferenceBool("GfxSound", true);
        gfx.SoundVolume = new PlayerPreferenceFloat("SoundVolume", 1f);
        gfx.windowCloseSound = new RefAudioClip("window close");
        gfx.windowOpenSound = new RefAudioClip("window open");
        gfx.MenuSound = new RefAudioClip("menu music");
        gfx.ambianceSound = new RefAudioClip("ambiance");
        gfx.vegetalIn = new RefAudioClip("leaves in");
        gfx.vegetalOut = new RefAudioClip("leaves out");
        gfx.ImgHintInGameLock = S("hint locked");
        gfx.ImgHintInStuckLock = S("hint stuck locked");
        gfx.ImgHintIngame = S("hint");
        gfx.ImgHintInStuck = S("hint stuck");
        gfx.blinkEyeImage = Ss("blink", 3);
        // An empty array, not null, for the hint info objects.
        gfx.HintInfo = new GameObject[0];
        gfx.magmaUI = Obj("Menu art", root).AddComponent<UI>();

        GameObject background = Obj("Background", root);
        background.AddComponent<Image>();
        background.AddComponent<ScrollingBackG>();
        nightScript night = background.AddComponent<nightScript>();
        // The rain is a child of the background, and Program.Screen reads its intensity through
        // data.night.
        night.RainScript = Obj("Rain", background).AddComponent<DigitalRuby.RainMaker.RainScript2D>();
        // One background a pack: the tutorial and up to ten packs the sorting tool writes.
        night.BackGround = Ss("temple", 11);

        gfx.BoardGame = Panel("Board game");
        board = Obj("Board", gfx.BoardGame);
        // The board is a child of the board panel, so hiding the panel hides every cell.
        board.transform.localPosition = boardPosition;
        ((RectTransform)board.transform).sizeDelta = boardSize;
        SwipeControl swipe = gfx.BoardGame.AddComponent<SwipeControl>();
        swipe.boadGame = board;
        // Swipes shorter than 20 on either axis fall below the thresholds SwipeControl is given.
        swipe._minSwipX = swipe._minSwipY = 20;

        data = Obj("Data", root).AddComponent<Data>();
        // Data builds cells under the board and CleanRoom destroys the board's children, so the
        // two share the same object.
        data.container = board;
        data.fnt = new Font("font");
        data.night = night;
        data.moveSound = new RefAudioClip("move");
        data.jumpSound = new RefAudioClip("jump");
        data.removeSound = new RefAudioClip("remove");
        data.GroundColorOneSprite = S("ground 1");
        data.GroundColorTwoSprite = S("ground 2");
        data.WallSprite = Ss("wall", 4);
        data.JumpSprite = S("paint");
        data.ColorBB = Ss("bubble", 4);
        data.ExitSprite = Ss("exit", 5);
        data.BBEyes = S("eyes");
        // Both fingers start hidden under the board panel; Data shows them when needed.
        data.tutoFinger = Obj("Tutorial finger", gfx.BoardGame, false);
        data.tutoFinger.AddComponent<Image>();
        data.tutoFinger.AddComponent<TutorialFinger>();
        data.hintFinger = Obj("Hint finger", gfx.BoardGame, false);
        data.hintFinger.AddComponent<Image>();
        data.hintFinger.AddComponent<TutorialFinger>().HintPos = true;

        gfx.sheetPanel = Obj("Sheet", root, false);
        gfx.sheetPanel.AddComponent<Pan>();
        gfx.toast = Obj("Toast", root, false);
        // The same toast text is handed to PackSelector below.
        Text toastText = gfx.toast.AddComponent<Text>();

        // Home, with its hidden menu, the sign-in state and the Amazon swap.
        gfx.homePanel = Panel("Home");
        Obj("Home background", gfx.homePanel).AddComponent<Image>();
        // GetChild(0) is "Home background", the first child created in the home panel.
        gfx.homePanel.transform.GetChild(0).gameObject.AddComponent<SelectBack>().bg = Ss("home", 2);
        Obj("Sun", gfx.homePanel).AddComponent<RotationAnim>();
        Button(gfx.homePanel, "Play", Gfx.UiButton.play);
        GameObject levels = Button(gfx.homePanel, "Levels", Gfx.UiButton.packSelector).gameObject;
        // The levels button starts hidden and is handed to ForAmazon as LvlSlector.
        levels.SetActive(false);
        RectTransform homeMenu, gameMenu;
        gfx.ButtonHiddenHome = Menu(gfx.homePanel, Gfx.UiButton.hiddenMenuHome, "Home menu", out homeMenu);
        Button(homeMenu.gameObject, "Settings", Gfx.UiButton.setting);
        GameObject services = Button(homeMenu.gameObject, "Game services", Gfx.UiButton.gameCenter).gameObject;
        Button(homeMenu.gameObject, "Quit", Gfx.UiButton.quit);
        GameObject signIn = Obj("Sign-in", gfx.homePanel);
        GameObject signedIn = Label(signIn, "Signed in", "Signed in").gameObject;
        // The sign-in label and button here and their twins in the game services panel both go to
        // PlayServicesState below.
        GameObject signOut = Button(signIn, "Sign in", null, gfx.PlayServicesLogin).gameObject;
        ForAmazon amazon = gfx.homePanel.AddComponent<ForAmazon>();
        // ForAmazon receives the game services button from the home menu, the sign-in group and
        // the hidden levels button.
        amazon.GOs = new[] { services };
        amazon.GameServices = signIn;
        amazon.LvlSlector = levels;

        gfx.gameServicesPanel = Panel("Game services");
        GameObject signedIn2 = Label(gfx.gameServicesPanel, "Signed in", "Signed in").gameObject;
        GameObject signOut2 = Button(gfx.gameServicesPanel, "Sign in", null, gfx.PlayServicesLogin).gameObject;
        Button(gfx.gameServicesPanel, "Home", null, gfx.BackHome);

        gfx.settingPanel = Panel("Settings");
        Sound(gfx.settingPanel, true);
        Button(gfx.settingPanel, "Feedback", null, gfx.sendMail);
        Button(gfx.settingPanel, "Home", Gfx.UiButton.home);

        // In game: undo with its sound twin, hint, clock and the hidden menu.
        gfx.inGamePanel = Panel("In game");
        gfx.undoAdvanceBtn = Button(gfx.inGamePanel, "Undo", Gfx.UiButton.undo);
        gfx.undo = (RectTransform)gfx.undoAdvanceBtn.transform;
        // A separate button carrying the AudioSource and PlaySound; visualButton holds it as
        // btnSound.
        AdvancedButton undoSound = Button(gfx.inGamePanel, "Undo sound");
        undoSound.gameObject.AddComponent<AudioSource>();
        undoSound.gameObject.AddComponent<PlaySound>();
        visualButton visual = gfx.undoAdvanceBtn.gameObject.AddComponent<visualButton>();
        visual.Btn = gfx.undoAdvanceBtn.GetComponent<Image>();
        visual.Arrow = Obj("Arrow", gfx.undoAdvanceBtn.gameObject).AddComponent<Image>();
        visual.img = Ss("undo", 2);
        visual.img2 = Ss("undo arrow", 2);
        visual.undoButton = true;
        visual.btnSound = undoSound;
        gfx.hintCountInGameBtn = Hint(gfx.inGamePanel);
        // Gfx shares the in-game hint button's count text.
        gfx.HintText = gfx.hintCountInGameBtn.GetComponent<MyButton>().HintText;
        gfx.ImgRetryHintInGame = gfx.hintCountInGameBtn.gameObject;
        gfx.timerText = Label(gfx.inGamePanel, "Clock");
        gfx.BarTime = Obj("Time bar", gfx.inGamePanel).AddComponent<Image>();
        gfx.ButtonHiddenInGame = Menu(gfx.inGamePanel, Gfx.UiButton.hiddenMenuInGame, "Game menu", out gameMenu);
        Button(gameMenu.gameObject, "Retry", Gfx.UiButton.retry);
        Button(gameMenu.gameObject, "Levels", Gfx.UiButton.packSelector);
        Button(gameMenu.gameObject, "Home", Gfx.UiButton.home);
        Sound(gameMenu.gameObject, false);
        // The order is the home menu first, then the game menu.
        gfx.hiddenMenu = new[] { homeMenu, gameMenu };

        gfx.goodJobPanel = Panel("Good job");
        gfx.GoodJobText = Label(gfx.goodJobPanel, "Good job text");
        Button(gfx.goodJobPanel, "Next", Gfx.UiButton.nextLvl);

        gfx.goodJobTimeUpPanel = Panel("Good job, time up");
        Video(gfx.goodJobTimeUpPanel, "Skip level", Gfx.UiButton.continuWithVideo);
        Button(gfx.goodJobTimeUpPanel, "Retry", Gfx.UiButton.retryByPanel);
        Button(gfx.goodJobTimeUpPanel, "Home", Gfx.UiButton.home);

        gfx.gameOverTimeUpPanel = Panel("Time up");
        gfx.GiveMeSecond = Label(gfx.gameOverTimeUpPanel, "Add time text");
        Video(gfx.gameOverTimeUpPanel, "Add time", Gfx.UiButton.GiveMeTime);
        Button(gfx.gameOverTimeUpPanel, "Continue", Gfx.UiButton.continu);
        Button(gfx.gameOverTimeUpPanel, "Retry", Gfx.UiButton.retryByPanel);
        Button(gfx.gameOverTimeUpPanel, "Home", Gfx.UiButton.home);

        gfx.gameOverStuckPanel = Panel("Stuck");
        Button(gfx.gameOverStuckPanel, "Continue", Gfx.UiButton.continu);
        Button(gfx.gameOverStuckPanel, "Retry", Gfx.UiButton.retryByPanel);
        gfx.hintCountInStuckBtn = Hint(gfx.gameOverStuckPanel);
        gfx.ImgRetryHintInStuk = gfx.hintCountInStuckBtn.gameObject;
        Button(gfx.gameOverStuckPanel, "Home", Gfx.UiButton.home);

        // Pack and level selectors: the button prefab lies under an inactive holder.
        var prefabs = new GameObject("Prefabs");
        // The holder is not under the root and stays inactive, so the template never becomes
        // active itself.
        prefabs.SetActive(false);
        GameObject prefab = Obj("Selector button", prefabs);
        Image prefabImage = prefab.AddComponent<Image>();
        prefab.AddComponent<AdvancedButton>();
        ButtonForSelector bfs = prefab.AddComponent<ButtonForSelector>();
        BtnPackandLevelSelector art = prefab.AddComponent<BtnPackandLevelSelector>();
        art.img = prefabImage;
        art.back = Ss("selector back", 4);
        art.Bfs = bfs;
        // This status image is the second Image in the button, the one Program.Screen names for
        // selector buttons.
        Obj("Status", prefab).AddComponent<Image>();
        Label(prefab, "Label");

        gfx.packSelectorPanel = Panel("Packs");
        gfx.levelSelectorPanel = Panel("Levels");
        GameObject canvas = Obj("Canvas", root);
        CanvasScaler scaler = canvas.AddComponent<CanvasScaler>();
        // Matches the 1080x1920 layout the board position assumes.
        scaler.referenceResolution = new Vector2(1080, 1920);
        PackSelector selector = canvas.AddComponent<PackSelector>();
        Keys(selector);
        selector.prefabButton = prefab;
        selector.prefabButton2 = Obj("Spacer", prefabs);
        selector.parentPack = Obj("Pack list", gfx.packSelectorPanel);
        selector.parentLevel = Obj("Level list", gfx.levelSelectorPanel);
        selector.SrollPack = selector.parentPack.AddComponent<scrollPointer>();
        selector.SrollLevel = selector.parentLevel.AddComponent<scrollPointer>();
        foreach (scrollPointer pointer in new[] { selector.SrollPack, selector.SrollLevel })
        {
            pointer.gameObject.AddComponent<ScrollRect>();
            // Both scroll lists get a ScrollRect and share the canvas scaler.
            pointer.ScalerRef = scaler;
        }
        selector.inProgress = S("in progress");
        selector.valid = S("solved");
        selector.locked = S("locked");
        selector.BackGvalid = S("back open");
        selector.BackGlocked = S("back locked");
        selector.textToast = toastText;
        Button(gfx.packSelectorPanel, "Home", Gfx.UiButton.home);
        Button(gfx.levelSelectorPanel, "Packs", Gfx.UiButton.packSelector);
        Button(gfx.levelSelectorPanel, "Home", Gfx.UiButton.home);
        PlayServicesState state = canvas.AddComponent<PlayServicesState>();
        state.signedInGo = new[] { signedIn, signedIn2 };
        // Signed-in and signed-out objects are paired by index, the home pair first, then the game
        // services pair.
        state.signedOutGo = new[] { signOut, signOut2 };

        // Share and rate prompts.
        gfx.ask4SharePanel = Panel("Share?");
        Button(gfx.ask4SharePanel, "Share", null, gfx.ClickOnShare);
        Button(gfx.ask4SharePanel, "Later", Gfx.UiButton.continuAfterAsk);
        gfx.ask4RatePanel = Panel("Rate?");
        Button(gfx.ask4RatePanel, "Rate", null, gfx.ClickOnRate);
        Button(gfx.ask4RatePanel, "Not really", Gfx.UiButton.ask4RateNo);
        gfx.lateBtn = Button(gfx.ask4RatePanel, "Later", Gfx.UiButton.continuAfterAsk).gameObject;
        // "No longer ask" runs both the share and the rate handlers, in that order.
        gfx.NoLongerAskButton = Button(gfx.ask4RatePanel, "No longer ask", null, () =>
        {
            gfx.ClickOnShare();
            gfx.ClickOnRate();
        }).gameObject;
        gfx.ask4RateNoPanel = Panel("Feedback?");
        MyTextPlayer feedback = gfx.ask4RateNoPanel.AddComponent<MyTextPlayer>();
        feedback.txt = Label(gfx.ask4RateNoPanel, "Feedback text");
        // MyTextPlayer gets two translation keys, "app_title" and "feedbackFor".
        feedback.pref_string = new TranslatedString("app_title");
        feedback.toreplace = new TranslatedString("feedbackFor");
        Button(gfx.ask4RateNoPanel, "Send feedback", null, gfx.sendMail);
        Button(gfx.ask4RateNoPanel, "Continue", Gfx.UiButton.continuAfterAsk);

        gfx.endGamePanel = Panel("The end");
        gfx.textEndGame = Label(gfx.endGamePanel, "End text");
        Button(gfx.endGamePanel, "Home", null, gfx.BackHome);
        gfx.quitPanel = Panel("Quit?");
        Button(gfx.quitPanel, "Quit", null, gfx.QuitGame);
        Button(gfx.quitPanel, "Home", null, gfx.BackHome);

        MyCloud cloud = Obj("Cloud", root).AddComponent<MyCloud>();
        cloud.game = data;
        cloud.myGfx = gfx;
        // The cloud and Data are linked both ways, so progress changes in Data can reach the
        // cloud.
        data.cloud = cloud;

        // Activation comes last, once every field above is set.
        root.SetActive(true);
    }

    /// <summary>
    /// A hidden menu's buttons are on screen only while it is slid open.
    /// </summary>
    public bool OnScreen(GameObject go)
    {
        // Anything inactive in the hierarchy is off screen.
        if (!go.activeInHierarchy) return false;
        foreach (GameObject menu in menus)
            for (Transform t = go.transform; t != null; t = t.parent)
                if (t.gameObject == menu && ((RectTransform)menu.transform).offsetMin.y < 99f) return false;
        return true;
    }

    public void Frames(float seconds)
    {
        // One second runs 30 frames. The 1e-4 margin keeps float drift from adding a frame, so 0.3
        // s runs 9 frames.
        for (float t = 0; t < seconds - 1e-4f; t += frameTime) Player.Frame(frameTime);
    }

    /// <summary>
    /// Runs frames until the move animations are over, then a few more.
    /// </summary>
    public void Settle()
    {
        // Frames run while any pop animation object exists, capped at 300 frames (10 s), so a
        // lingering animation cannot stall the loop.
        for (int i = 0; i < 300 && UnityEngine.Object.FindObjectsOfType<animPopDepopBubbleBlasst>().Length > 0; i++)
            Player.Frame(frameTime);
        Frames(0.3f);
    }

    public void Destroy()
    {
        foreach (animPopDepopBubbleBlasst anim in UnityEngine.Object.FindObjectsOfType<animPopDepopBubbleBlasst>())
            UnityEngine.Object.Destroy(anim.gameObject);
        UnityEngine.Object.Destroy(root);
    }
}

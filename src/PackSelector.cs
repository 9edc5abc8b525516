/*
 * Builds the pack and level selection screen. Start reads the pack and level counts from Engine,
 * LoadPack creates one button per pack and LoadLevel a pool of level buttons. SetPack marks each
 * pack valid, in progress or locked and is rerun on every progress change. Clicking an open pack
 * reuses the pooled buttons, labels and colours them against the player's progress and positions
 * the level scroller; clicking an open level sends its global index to Gfx.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class PackSelector : MonoBehaviour
{

    public int numberOfLevelByPack;
    public GameObject prefabButton;
    public GameObject prefabButton2;
    public GameObject parentPack;
    public GameObject parentLevel;
    public scrollPointer SrollPack;
    public scrollPointer SrollLevel;
    public Sprite inProgress;
    public Sprite valid;
    public Sprite locked;
    public Sprite BackGvalid;
    public Sprite BackGlocked;
    public Text textToast;

    private Data _game;
    private int _numLevel;
    private int _numPack;
    /// <summary>
    /// One-based id of the pack SetPack last marked in progress; zero until one is marked.
    /// </summary>
    private int _packInProgress;
    private Gfx _ui;
    /// <summary>
    /// Pooled level buttons, followed by one spacer when LoadLevel adds it.
    /// </summary>
    private List<GameObject> _levelTab;
    [default_translation_key("res_Rlock")]
    public TranslatedString txtToastRoomTemplate;
	[default_translation_key("res_Tlock")]
	public TranslatedString txtToastTempleTemplate;
	[default_translation_key("res_pack_x")]
	public TranslatedString packTemplate;
	[default_translation_key("res_level_x")]
	public TranslatedString levelTemplate;
	[default_translation_key("res_tuto_x")]
	public TranslatedString tutoTemplate;
	[default_translation_key("res_tutorial")]
	public TranslatedString tuto;

    /// <summary>
    /// Engine must be initialized before its content is read, and _game set before LoadPack, which
    /// reads progress.
    /// </summary>
    void Start()
    {
        Engine.Initialize();
        _numLevel = Engine.content.maxLevels;
        _numPack = Engine.content.Count;
        _ui = Gfx.Instance;
        _game = Data.Instance;
        LoadPack();
        LoadLevel();
    }

    private void LoadLevel()
    {
        // Buttons start inactive; OnClickPack activates only as many as the chosen pack has
        // levels, so the pool must hold at least that many.
        _levelTab = new List<GameObject>();
        for (int x = 0; x < _numLevel; x++)
        {
            GameObject pack = Instantiate(prefabButton);
            pack.transform.SetParent(parentLevel.transform);
            pack.transform.localPosition = new Vector3(0, 0);
            pack.transform.localRotation = Quaternion.identity;
            pack.transform.localScale = Vector3.one;
            pack.gameObject.SetActive(false);
            _levelTab.Add(pack);
            AdvancedButton button = pack.GetComponent<AdvancedButton>();
            // pack is a new local on each pass, so every listener receives its own button.
            button.onClick.AddListener(() => OnClickLevel(pack));
        }

        // The spacer goes last in the list, where OnClickPack finds it as _levelTab[Count - 1]; it
        // starts active but is hidden on each pack click.
        if (_numLevel > 7)
        {
            GameObject space = Instantiate(prefabButton2);
            space.transform.SetParent(parentLevel.transform);
            space.transform.localPosition = new Vector3(0, 0);
            space.transform.localRotation = Quaternion.identity;
            space.transform.localScale = Vector3.one;
            space.gameObject.SetActive(true);
            _levelTab.Add(space);
        }
    }

    private void LoadPack()
    {
        // Running level total; with packs of 5, 20 and 100 levels, the second pack covers global
        // indices 5 to 24, giving start 5 and end 25.
        int lvlSoFar = 0;
        for (int num = 0; num < _numPack; num++)
        {
            // A C# for-loop variable is shared across passes, so the closures capture this copy
            // rather than num, which would read its final value.
            int i = num;
            GameObject pack = Instantiate(prefabButton);
            pack.transform.SetParent(parentPack.transform);
            pack.transform.localPosition = new Vector3(0, 0);
            pack.transform.localRotation = Quaternion.identity;
            pack.transform.localScale = Vector3.one;
			// Pack 0 shows the tutorial label; later packs put num in "%1$d", so the first
			// non-tutorial pack is numbered 1.
			if (num == 0) {
				pack.GetComponentInChildren<Text>().text = tuto.str;
			} else {
				pack.GetComponentInChildren<Text>().text = packTemplate.str.Replace("%1$d", num.ToString());
			}
            // idPack is one-based; every lookup into Engine.content.packs subtracts one.
            pack.GetComponent<ButtonForSelector>().idPack = num + 1;
            AdvancedButton button = pack.GetComponent<AdvancedButton>();
            Image[] Img = pack.GetComponentsInChildren<Image>();
            Image ImgBg = pack.GetComponent<Image>();
            lvlSoFar += Engine.content.packs[num].Count;
            int lvlPackEnd = lvlSoFar;
            int lvlPackStart = lvlSoFar - Engine.content.packs[num].Count;
            // Sets the state once now, then again on each progress change; the handler passes the
            // new value as progression, while SetPack also reads myProgress.val itself.
            SetPack(num, _game.myProgress.val, pack, Img, ImgBg, lvlPackEnd, lvlPackStart);
            _game.myProgress.onchange += (int progress) =>
            {
                SetPack(i, progress, pack, Img, ImgBg, lvlPackEnd, lvlPackStart);
            };

            button.onClick.AddListener(() => OnClickPack(pack));
        }
        SrollPack.numberOfElement = _numPack;
        SrollPack.PositionForpack();
    }

    private void OnClickPack(GameObject gO)
    {
        // A locked pack shows the locked-temple toast and routes ButtonLocked to Gfx instead of
        // opening the level list.
        if (gO.GetComponent<ButtonForSelector>().myTypeOfButton == Gfx.UiButton.ButtonLocked)
        {
            textToast.text = TextManager.translate["res_Tlock"];
            _ui.SelectTypeButton(Gfx.UiButton.ButtonLocked, -1);
            return;
        }
        _ui.myCurrentPanel = Gfx.UiPanel.levelSelector;
        var packButton = gO.GetComponent<ButtonForSelector>();
        disableAllButtonInLevelPanel();
        for (int x = 0; x < Engine.content.packs[packButton.idPack - 1].Count; x++)
        {
            var levelButton = _levelTab[x].GetComponent<ButtonForSelector>();
            // GetComponentsInChildren includes the button's own Image first, so Img[1] is the
            // first Image below it.
            Image[] Img = levelButton.GetComponentsInChildren<Image>();
            Image ImgBg = _levelTab[x].GetComponent<Image>();
            levelButton.idPack = packButton.idPack;
            levelButton.idLevel = x;
            // myIndexLevel is the global level index; for the tutorial pack it is x, and for later
            // packs MyLvlSelect adds the levels of every earlier pack.
            if (levelButton.idPack > 1)
            {
                levelButton.myIndexLevel = MyLvlSelect(levelButton);
            }
            else
            {
                levelButton.myIndexLevel = levelButton.idLevel;

            }

            // With progress 27, index 26 is valid, 27 in progress and 28 locked.
            if (levelButton.myIndexLevel < _game.myProgress.val)
            {
                Img[1].sprite = valid;
                ImgBg.sprite = BackGvalid;
                levelButton.myTypeOfButton = Gfx.UiButton.ButtonValid;
            }
            else if (levelButton.myIndexLevel == _game.myProgress.val)
            {
                Img[1].sprite = inProgress;
                ImgBg.sprite = BackGvalid;
                levelButton.myTypeOfButton = Gfx.UiButton.ButtonInProgress;
            }
            else
            {
                Img[1].sprite = locked;
                ImgBg.sprite = BackGlocked;
                levelButton.myTypeOfButton = Gfx.UiButton.ButtonLocked;
            }
            // Pack 2 labels levels from 1, pack 3 and later add 100 per pack after the second
            // (pack 3, x = 0 shows 101), and the tutorial pack uses tutoTemplate.
            if (levelButton.idPack == 2)
            {
				levelButton.GetComponentInChildren<Text>().text = levelTemplate.str.Replace("%1$d", (x + 1).ToString());
            }
            else if (levelButton.idPack >= 3)
            {
				levelButton.GetComponentInChildren<Text>().text = levelTemplate.str.Replace("%1$d", (x + 1 + (100 * (levelButton.idPack - 2))).ToString());
            }
            else
            {
				levelButton.GetComponentInChildren<Text>().text = tutoTemplate.str.Replace("%1$d", (x + 1).ToString());
            }
            levelButton.gameObject.SetActive(true);
            // From the twelfth level on, the spacer is shown again.
            if (x > 10)
                _levelTab[_levelTab.Count - 1].SetActive(true);
        }
        // For the pack in progress the scroller targets the global progress value; for any other
        // pack it starts at 0.
        if(packButton.idPack == _packInProgress) {
            SrollLevel.target = _game.myProgress.val;
        } else {
            SrollLevel.target = 0;
        }
        SrollLevel.numberOfpackBefore = packButton.idPack - 1;
        SrollLevel.numberOfElement = Engine.content.packs[packButton.idPack - 1].Count;
        SrollLevel.PositionForLvl();
    }

    private void OnClickLevel(GameObject gO)
    {
        if (gO.GetComponent<ButtonForSelector>().myTypeOfButton == Gfx.UiButton.ButtonLocked)
        {
            // A locked level shows the locked-room toast and routes ButtonLocked to Gfx.
            textToast.text = TextManager.translate["res_Rlock"];
            _ui.SelectTypeButton(Gfx.UiButton.ButtonLocked, -1);
            return;
        }
        var levelButton = gO.GetComponent<ButtonForSelector>();
        // Gfx receives the global level index, not the index within the pack.
        _ui.SelectTypeButton(Gfx.UiButton.levelSelector, levelButton.myIndexLevel);
    }

    /// <summary>
    /// Both open states require stored progress to have reached the pack's first level. For a pack
    /// covering 5 to 24: progression 25 or more makes it valid, 10 keeps it in progress, and stored
    /// progress 3 locks it.
    /// </summary>
    private void SetPack(int i, int progression, GameObject gO, Image[] Img, Image ImgBg, int lvlPackEnd, int lvlPackStart)
    {
        // lvlPackStart is the index of the pack's first level, lvlPackEnd one past its last.
        if (_game.myProgress.val >= lvlPackStart && progression >= lvlPackEnd)
        {
            // Packs are handled in ascending order, at load and in their subscription order on
            // change, so the last write is the highest finished pack.
            _game.achievementFinishedPpack.val = i + 1;
            Img[1].sprite = valid;
            ImgBg.sprite = BackGvalid;
            gO.GetComponent<ButtonForSelector>().myTypeOfButton = Gfx.UiButton.ButtonValid;
        }
        else if (progression < lvlPackEnd && _game.myProgress.val >= lvlPackStart)
        {
            Img[1].sprite = inProgress;
            ImgBg.sprite = BackGvalid;
            gO.GetComponent<ButtonForSelector>().myTypeOfButton = Gfx.UiButton.ButtonInProgress;
            // The in-progress pack also sets the pack scroller's target and the id that
            // OnClickPack and Data use.
            SrollPack.target = i;
            _packInProgress = i + 1;
			_game.indexPackInProgress = _packInProgress;
        }
        else
        {
            Img[1].sprite = locked;
            ImgBg.sprite = BackGlocked;
            gO.GetComponent<ButtonForSelector>().myTypeOfButton = Gfx.UiButton.ButtonLocked;
        }
    }
    /// <summary>
    /// Hides every pooled level button and the spacer, if present, so only the chosen pack's levels
    /// are shown again.
    /// </summary>
    private void disableAllButtonInLevelPanel()
    {
        for (int i = 0; i < _levelTab.Count; i++)
        {
            _levelTab[i].SetActive(false);
        }
    }

    /// <summary>
    /// Adds the level counts of all packs before idPack to idLevel; with packs of 5 and 20, idPack
    /// 3 and idLevel 4 give 29.
    /// </summary>
    private int MyLvlSelect(ButtonForSelector currentLevel)
    {
        int storeLevel = 0;
        for (int i = 0; i < currentLevel.idPack - 1; i++)
        {
            storeLevel += Engine.content.packs[i].Count;
        }
        return storeLevel + currentLevel.idLevel;
    }
}

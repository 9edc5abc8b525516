using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The game's model and controller: builds the level to play under container, plays, undoes and
/// replays moves by the rules SortingEditor replays, runs the level clock and keeps the progress.
/// </summary>
public class Data : MonoBehaviour
{
    /// <summary>
    /// Global level index across all packs.
    /// </summary>
    public class LevelIndex
    {
        public int v;

        public static implicit operator int(LevelIndex index)
        {
            return index.v;
        }
    }

    public const float AddedTime = 30f;

    private static Data _Instance;
    public static Data Instance
    {
        get
        {
            if (_Instance == null)
            {
                _Instance = FindObjectOfType<Data>();
            }
            return _Instance;
        }
    }

    [Header("Scene")]
    public GameObject container;
    public Font fnt;
    public nightScript night;
    public GameObject tutoFinger;
    public GameObject hintFinger;
    public MyCloud cloud;
    public RefAudioClip moveSound;
    public RefAudioClip jumpSound;
    public RefAudioClip removeSound;

    [Header("Sprites")]
    public Sprite GroundColorOneSprite;
    public Sprite GroundColorTwoSprite;
    public Sprite[] WallSprite;
    public Sprite JumpSprite;
    public Sprite[] ColorBB;
    public Sprite[] ExitSprite;
    public Sprite BBEyes;
    public int chooseObs;
    public int chooseColor;

    [Header("Level")]
    public LevelIndex indexLvl = new LevelIndex();
    public Level currentLevel;
    public bool tuto;
    public CommonAnalytics.Level levelTrack;
    public int AllExit;
    public List<Block> exitList = new List<Block>();
    public int indexPackInProgress;

    [Header("Play")]
    public bool caseIsCliked;
    public Move actuelCaseCliked;
    public List<Move> _lastMove = new List<Move>();
    public bool ClicOnBackInGame;
    public bool firstMove;
    public float timeLvl;
    public float elapsedTime;
    public bool ireadSolution;
    public bool learnSolution;
    public int step;

    [Header("PlayerPreference")]
    public PlayerPreferenceInt myProgress = new PlayerPreferenceInt("myProgress", 0);
    public PlayerPreferenceInt myHintCount = new PlayerPreferenceInt("myHintCount", 3);
    public PlayerPreferenceBool dontShare = new PlayerPreferenceBool("dontShare", true);
    public PlayerPreferenceBool dontRate = new PlayerPreferenceBool("dontRate", true);
    public PlayerPreferenceInt chooseShareOrRate = new PlayerPreferenceInt("chooseShareOrRate", 0);
    public PlayerPreferenceInt myCountGame = new PlayerPreferenceInt("myCountGame", 0);
    public PlayerPreferenceInt achievementFinishedPpack = new PlayerPreferenceInt("achievementFinishedPpack", 0);

    private int[] _dx = { 0, 1, 0, -1 }, _dy = { -1, 0, 1, 0 };
    private List<Block> _roads = new List<Block>();
    private bool _timeRuns;
    private bool _stuck;

    /// <summary>
    /// Plays from the first unsolved level; each progress change is handed to the cloud.
    /// </summary>
    void Start()
    {
        Engine.Initialize();
        myProgress.onchange += (int progress) =>
        {
            if (cloud)
            {
                cloud.Changed();
            }
        };
        indexLvl.v = Mathf.Min(myProgress.val, Engine.totalLevel - 1);
        LoadLevel();
    }

    /// <summary>
    /// The clock runs down only after the first move, in play, outside the tutorial and the hint.
    /// </summary>
    void Update()
    {
        if (_timeRuns && firstMove && !tuto && !ireadSolution && !learnSolution && AllExit > 0 && elapsedTime > 0)
        {
            elapsedTime -= Time.deltaTime;
            if (elapsedTime <= 0)
            {
                elapsedTime = 0;
                _stuck = true;
                Gfx.Instance.myCurrentPanel = Gfx.UiPanel.gameOverTimeUp;
            }
        }
    }

    public void BreackTime()
    {
        _timeRuns = Gfx.Instance.currentStatus == Gfx.StatusGame.inGame;
    }

    public void GiveMeTime()
    {
        elapsedTime += AddedTime;
        _stuck = false;
    }

    /// <summary>
    /// Builds level indexLvl: every cell under container, the theme of its pack and its clock, in
    /// seconds from the level's time.
    /// </summary>
    private void LoadLevel()
    {
        CleanRoom();
        currentLevel = Engine.GetLevel(this, indexLvl);
        int pack = Engine.GetPack(this, indexLvl);
        tuto = pack == 0;
        levelTrack = tuto ? null : new CommonAnalytics.Level(indexLvl.v - 6);
        chooseObs = pack % 4;
        chooseColor = indexLvl % 6;
        _lastMove.Clear();
        step = 0;
        firstMove = ireadSolution = learnSolution = _stuck = caseIsCliked = false;
        actuelCaseCliked = null;
        for (int y = 0; y < currentLevel.heigth; y++)
        {
            for (int x = 0; x < currentLevel.width; x++)
            {
                currentLevel.tab[x, y].Bwake(currentLevel.width, currentLevel.heigth, x + y);
            }
        }
        night.stateOfTheDay();
        night.TypeOfTemple(pack);
        timeLvl = elapsedTime = currentLevel.time / 1000f;
        Gfx.Instance.InitTimeBar();
        ShowFingers();
    }

    /// <summary>
    /// Removes the board and the animations still playing on it.
    /// </summary>
    public void CleanRoom()
    {
        foreach (animPopDepopBubbleBlasst anim in FindObjectsOfType<animPopDepopBubbleBlasst>())
        {
            Destroy(anim.gameObject);
        }
        foreach (Transform cell in container.transform)
        {
            Destroy(cell.gameObject);
        }
        _roads.Clear();
        exitList.Clear();
        AllExit = 0;
    }

    public void SelectLvl(int index)
    {
        indexLvl.v = index;
        Gfx.Instance.hintAlreadyUse = false;
        LoadLevel();
    }

    /// <summary>
    /// Loads level indexLvl; past the last level the end panel shows, which restarts the last one.
    /// </summary>
    public void NextLvl()
    {
        if (indexLvl >= Engine.totalLevel)
        {
            indexLvl.v = Engine.totalLevel - 1;
            Gfx.Instance.myCurrentPanel = Gfx.UiPanel.endGame;
            return;
        }
        SelectLvl(indexLvl);
    }

    public void Restart()
    {
        LoadLevel();
    }

    public void OldPartyStuck()
    {
        if (_stuck)
        {
            Restart();
        }
    }

    public void OldPartyWin()
    {
        if (currentLevel != null && AllExit == 0)
        {
            indexLvl.v++;
            NextLvl();
        }
    }

    private bool in_board(int x, int y)
    {
        return x >= 0 && x < currentLevel.width && y >= 0 && y < currentLevel.heigth;
    }

    /// <summary>
    /// An empty cell, or an exit not yet satisfied whose colour is 0 or the bubble's colour + 1.
    /// </summary>
    private bool Fills(Block cell, Block bubble)
    {
        return cell.type == (int)Gfx.TypeBbl.Void || (cell.type == (int)Gfx.TypeBbl.Exit && !cell.type4Color &&
            (cell.color == 0 || cell.color == bubble.color + 1));
    }

    /// <summary>
    /// Visits the cells a bubble at x, y walks over in a direction, with whether it fills each; the
    /// walk ends when count cells are filled, or at a wall or the edge.
    /// </summary>
    private void Walk(int x, int y, int direction, int count, Block bubble, Action<Block, bool> visit)
    {
        int filled = 0;
        for (int k = 1; filled < count; k++)
        {
            int cx = x + k * _dx[direction], cy = y + k * _dy[direction];
            if (!in_board(cx, cy) || currentLevel.tab[cx, cy].type == (int)Gfx.TypeBbl.Obs)
            {
                break;
            }
            Block cell = currentLevel.tab[cx, cy];
            bool fills = Fills(cell, bubble);
            if (fills)
            {
                filled++;
            }
            visit(cell, fills);
        }
    }

    /// <summary>
    /// Shows a road image on each cell the bubble would fill in each direction; for the hint, a tap
    /// on one of them plays that move.
    /// </summary>
    public void MovePosibility(int x, int y, bool forTheHint, int count)
    {
        Block bubble = currentLevel.tab[x, y];
        for (int d = 0; d < 4; d++)
        {
            Walk(x, y, d, count, bubble, (cell, fills) =>
            {
                if (fills)
                {
                    cell.roadImageSprite.sprite = bubble.ObjImageSprite.sprite;
                    cell.roadImage.SetActive(true);
                    cell.modeHelp = forTheHint;
                    cell.lastClicked = bubble;
                    _roads.Add(cell);
                }
            });
        }
    }

    /// <summary>
    /// Hides the road images and forgets the bubble they belong to; all also forgets the bubble
    /// selected on every cell, and sound plays the remove sound when roads were shown.
    /// </summary>
    public void HideMovePossibilities(bool all = true, bool sound = true)
    {
        if (sound && _roads.Count > 0)
        {
            SoundRemove();
        }
        foreach (Block cell in _roads)
        {
            cell.roadImage.SetActive(false);
            cell.modeHelp = false;
            if (cell.lastClicked != null)
            {
                cell.lastClicked.lastClicked = null;
            }
            cell.lastClicked = null;
        }
        _roads.Clear();
        if (all && currentLevel != null)
        {
            foreach (Block cell in currentLevel.tab)
            {
                cell.lastClicked = null;
            }
        }
    }

    /// <summary>
    /// 0 up, 1 right, 2 down, 3 left from one cell to another on its row or column, else -1.
    /// </summary>
    private int Direction(Move from, Move to)
    {
        if (from.x == to.x && from.y != to.y)
        {
            return to.y < from.y ? 0 : 2;
        }
        if (from.y == to.y && from.x != to.x)
        {
            return to.x > from.x ? 1 : 3;
        }
        return -1;
    }

    /// <summary>
    /// A swipe names the bubble and the direction, the solution replay too; a help-mode tap names
    /// the cell the selected bubble goes toward. The bubble paints count empty cells, satisfies the
    /// exits it fills, passes over the rest (counted for the undo where a cell stays as it is, not
    /// on an exit it cannot take) and is used up.
    /// </summary>
    public void MakeAMove(Move move, bool showMeSolution = false, int direction = -1, bool swipe = false)
    {
        Move from = direction == -1 ? actuelCaseCliked : move;
        if (move == null || from == null || currentLevel == null)
        {
            return;
        }
        if (direction == -1)
        {
            direction = Direction(from, move);
        }
        Block bubble = currentLevel.tab[from.x, from.y];
        int reach = 0;
        if (direction != -1)
        {
            Walk(from.x, from.y, direction, bubble.count, bubble, (cell, fills) => reach += fills ? 1 : 0);
        }
        // A bubble that can fill nothing that way stays in place.
        if (reach == 0 || bubble.type != (int)Gfx.TypeBbl.Color ||
            (!showMeSolution && (ireadSolution || Gfx.Instance.currentStatus != Gfx.StatusGame.inGame)))
        {
            return;
        }
        HideMovePossibilities(true, false);
        Gfx gfx = Gfx.Instance;
        var images = new List<Image>();
        var dirs = new List<bool>();
        var fulls = new List<bool>();
        bubble.type = (int)Gfx.TypeBbl.Jump;
        bubble.txt.gameObject.SetActive(false);
        gfx.animblock(bubble.ObjImageSprite, true, true, images, dirs, fulls);
        Walk(from.x, from.y, direction, bubble.count, bubble, (cell, fills) =>
        {
            if (!fills)
            {
                cell.multiPaint += cell.type == (int)Gfx.TypeBbl.Exit && !cell.type4Color ? 0 : 1;
                gfx.animblock(cell.ObjImageSprite, false, false, images, dirs, fulls);
            }
            else if (cell.type == (int)Gfx.TypeBbl.Exit)
            {
                cell.type4Color = true;
                AllExit--;
                cell.helpSprite.sprite = bubble.ObjImageSprite.sprite;
                gfx.animblock(cell.helpSprite, false, true, images, dirs, fulls);
            }
            else
            {
                cell.type = (int)Gfx.TypeBbl.Jump;
                cell.ObjImageSprite.sprite = JumpSprite;
                cell.ObjImageSprite.rectTransform.anchorMin = Vector2.one / 2;
                cell.ObjImageSprite.rectTransform.anchorMax = Vector2.one / 2;
                cell.bblast.SetActive(true);
                gfx.animblock(cell.ObjImageSprite, false, true, images, dirs, fulls);
            }
        });
        _lastMove.Add(new Move { x = from.x, y = from.y, direction = direction });
        step = _lastMove.Count;
        firstMove = true;
        caseIsCliked = false;
        ShowFingers();
        gfx.AnimGroupBlock(AllExit == 0, showMeSolution, images, dirs, fulls);
    }

    /// <summary>
    /// Undoes the last move: the reverse walk empties the cells it painted (painted cells no later
    /// move passed), frees the exits it satisfied and gives the bubble back.
    /// </summary>
    public void RemoveMove(bool anim)
    {
        if (_lastMove.Count == 0)
        {
            return;
        }
        Move m = _lastMove[_lastMove.Count - 1];
        _lastMove.RemoveAt(_lastMove.Count - 1);
        Block bubble = currentLevel.tab[m.x, m.y];
        var images = new List<Image>();
        var dirs = new List<bool>();
        var fulls = new List<bool>();
        int removed = 0;
        for (int k = 1; removed < bubble.count; k++)
        {
            int x = m.x + k * _dx[m.direction], y = m.y + k * _dy[m.direction];
            if (!in_board(x, y) || currentLevel.tab[x, y].type == (int)Gfx.TypeBbl.Obs)
            {
                break;
            }
            Block cell = currentLevel.tab[x, y];
            if (cell.multiPaint > 0)
            {
                cell.multiPaint--;
            }
            else if (cell.type == (int)Gfx.TypeBbl.Jump)
            {
                cell.type = (int)Gfx.TypeBbl.Void;
                removed++;
                images.Add(cell.ObjImageSprite);
            }
            else if (cell.type == (int)Gfx.TypeBbl.Exit && cell.type4Color)
            {
                cell.type4Color = false;
                AllExit++;
                removed++;
                cell.help.SetActive(false);
            }
        }
        bubble.type = (int)Gfx.TypeBbl.Color;
        bubble.txt.gameObject.SetActive(true);
        bubble.ObjImageSprite.rectTransform.anchorMin = Vector2.zero;
        bubble.ObjImageSprite.rectTransform.anchorMax = Vector2.one;
        foreach (Image image in images)
        {
            dirs.Add(true);
            fulls.Add(true);
        }
        if (anim)
        {
            Gfx.Instance.AnimGroupBlockforBack(images, dirs, fulls);
        }
        step = _lastMove.Count;
        _stuck = false;
        ShowFingers();
    }

    private void ShowFingers()
    {
        tutoFinger.SetActive(tuto && step < currentLevel.solution.Length);
        hintFinger.SetActive(ireadSolution);
    }

    private bool HasBubble()
    {
        foreach (Block cell in currentLevel.tab)
        {
            if (cell.type == (int)Gfx.TypeBbl.Color)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Every exit satisfied: the level counts as solved and the good job panel shows, or the time-up
    /// one when the clock ran out.
    /// </summary>
    public void WinNextLvl()
    {
        if (AllExit != 0)
        {
            return;
        }
        _stuck = false;
        myProgress.val = Mathf.Max(myProgress.val, indexLvl + 1);
        Gfx.Instance.myCurrentPanel = elapsedTime <= 0 ? Gfx.UiPanel.goodJobTimeUp : Gfx.UiPanel.goodJob;
    }

    public void StuckOrTimeUp()
    {
        if (AllExit != 0 && !HasBubble() && Gfx.Instance.myCurrentPanel == Gfx.UiPanel.inGame)
        {
            _stuck = true;
            Gfx.Instance.myCurrentPanel = Gfx.UiPanel.gameOverStuck;
        }
    }

    public void CloseStatus()
    {
        ClicOnBackInGame = false;
    }

    /// <summary>
    /// Replays the stored solution from the level's start, one move per call: the animation of each
    /// move calls back here, and the last one wins. The first call spends a stored hint unless the
    /// level's hint is already paid for.
    /// </summary>
    public void GiveMeTheSolution()
    {
        if (!ireadSolution)
        {
            if (!Gfx.Instance.hintAlreadyUse && myHintCount.val >= 1)
            {
                myHintCount.val--;
            }
            Gfx.Instance.hintAlreadyUse = true;
            Restart();
            ireadSolution = learnSolution = true;
            ShowFingers();
        }
        if (step < currentLevel.solution.Length)
        {
            Move m = currentLevel.solution[step];
            MakeAMove(m, true, m.direction);
        }
        else
        {
            WinNextLvl();
        }
    }

    public void SoundMove()
    {
        SoundEventManager.I.Play(moveSound, 0f);
    }

    public void SoundJump()
    {
        SoundEventManager.I.Play(jumpSound, 0f);
    }

    public void SoundRemove()
    {
        SoundEventManager.I.Play(removeSound, 0f);
    }

    /// <summary>
    /// The cloud block: the solved-level count, then the hint count.
    /// </summary>
    public int DataLength
    {
        get { return 8; }
    }

    public void SaveCurrentProgress(byte[] data, int start)
    {
        ByteStreamWriter writer = new ByteStreamWriter();
        writer.WriteInt(myProgress.val);
        writer.WriteInt(myHintCount.val);
        Array.Copy(writer.ToArray(), 0, data, start, DataLength);
    }

    public void Load(ByteStreamReader reader)
    {
        int progress = reader.ReadInt();
        myHintCount.val = reader.ReadInt();
        myProgress.val = progress;
        indexLvl.v = Mathf.Min(myProgress.val, Engine.totalLevel - 1);
        Gfx.Instance.hintAlreadyUse = false;
        LoadLevel();
    }
}

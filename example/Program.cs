/*
 * Reads command-line flags that set the data and save paths and a few platform switches, then
 * takes one of two paths. With "sort" or "packs" it runs a single frame of the matching tool.
 * Otherwise it builds the scene and drives it from standard input. Each non-blank line goes
 * through Command, which turns clicks, taps and swipes into pointer press-and-release pairs via
 * Tap, lets the animations settle, and then Screen prints panels, board, texts and buttons as
 * text. Find and Screen apply the same filter, skipping buttons parented to the board and buttons
 * Scene.OnScreen rejects. Cell is the inverse of the board's screen mapping, built from
 * Scene.boardPosition, Scene.boardSize and the current level's size.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The start: reads typed commands, one a line, runs them on the scene and prints the screen as
/// text after each. "sort" runs the level-sorting tool and "packs" the pack log instead.
/// </summary>
public static class Program
{
    /// <summary>
    /// The index order is 0 up, 1 right, 2 down, 3 left, the same as the dx/dy tables in Command
    /// and the direction numbers Data stores in its moves.
    /// </summary>
    static readonly string[] directions = { "up", "right", "down", "left" };

    public static int Main(string[] args)
    {
        string word = null;
        for (int i = 0; i < args.Length; i++)
        {
            switch (args[i])
            {
                // args[++i] consumes the following argument as the directory and resolves it to a
                // full path before any engine code reads it.
                case "--data": Application.dataPath = Path.GetFullPath(args[++i]); break;
                case "--save": Application.persistentDataPath = Path.GetFullPath(args[++i]); break;
                case "--amazon": AndroidPlugin.Core.amazon = true; break;
                case "--no-video": VideoReward.ready = false; break;
                case "--no-sign-in": AndroidPlugin.GameServices.failSignIn = true; break;
                case "sort":
                // Only one tool word is kept; when both appear, the later one wins.
                case "packs": word = args[i]; break;
                default:
                    // Any other argument prints the usage and ends with exit code 2 before
                    // anything is built.
                    Console.Error.WriteLine("usage: [--data DIR] [--save DIR] [--amazon] [--no-video] [--no-sign-in] [sort|packs]");
                    return 2;
            }
        }
        if (word != null)
        {
            // The tool component is attached to a new object named after the word. One frame of
            // Scene.frameTime is run and the program returns without reading input.
            var tool = new GameObject(word);
            if (word == "sort") tool.AddComponent<SortingEditor>();
            else tool.AddComponent<Test>();
            Player.Frame(Scene.frameTime);
            return 0;
        }
        Scene scene = Scene.Build();
        // Half a second at 1/30 s per frame is 15 frames before the first screen is printed.
        scene.Frames(0.5f);
        Console.Write(Screen(scene));
        string line;
        // The loop stops at end of input or once the quit command sets Player.quit.
        while (!Player.quit && (line = Console.ReadLine()) != null)
        {
            if (line.Trim().Length == 0) continue;
            string error = Command(scene, line);
            // A failed command prints only its error text, and the screen is not reprinted.
            Console.Write(error != null ? error + "\n" : Screen(scene));
        }
        return 0;
    }

    /// <summary>
    /// Runs one command; returns an error text when it cannot.
    /// </summary>
    public static string Command(Scene scene, string line)
    {
        // A null separator splits on any whitespace. Main skips blank lines, so w[0] always exists
        // there.
        string[] w = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        switch (w[0])
        {
            case "click":
                // The label is everything after the first five characters ("click") of the trimmed
                // line, so labels with spaces such as "Game services" work.
                GameObject button = Find(scene, line.Trim().Substring(5).Trim());
                if (button == null) return "no button " + line.Trim().Substring(5).Trim();
                // A click presses and releases on the button itself at its own position.
                Tap(button.transform.position, button, button.transform.position, button);
                break;
            case "tap":
            case "swipe":
                // Taps and swipes need a loaded level, because Cell and CellObject read its size
                // and cells.
                if (w.Length < 3 || scene.data.currentLevel == null) return "usage: tap X Y, swipe X Y up|right|down|left";
                int x, y;
                // A tap gets -1. A swipe looks up its fourth word, and a missing or unknown word
                // also gives -1, which the next check rejects.
                int d = w[0] == "tap" ? -1 : Array.IndexOf(directions, w.Length > 3 ? w[3] : "");
                if (!int.TryParse(w[1], out x) || !int.TryParse(w[2], out y) || (w[0] == "swipe" && d < 0))
                    return "usage: tap X Y, swipe X Y up|right|down|left";
                int[] dx = { 0, 1, 0, -1 }, dy = { -1, 0, 1, 0 };
                // For example, "swipe 2 3 right" gives d = 1 and a release cell of (3, 3). For a
                // tap the release cell is the pressed cell.
                int tx = d < 0 ? x : x + dx[d], ty = d < 0 ? y : y + dy[d];
                // The release cell may lie off the board: Cell still returns a screen point there,
                // while CellObject returns null.
                Tap(Cell(scene, x, y), CellObject(scene, x, y), Cell(scene, tx, ty), CellObject(scene, tx, ty));
                break;
            case "wait":
                float seconds;
                // Missing seconds default to 1. The invariant culture makes "0.5" parse regardless
                // of the system locale.
                if (!float.TryParse(w.Length > 1 ? w[1] : "1", NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
                    return "usage: wait SECONDS";
                // Waiting returns before Settle, so it runs exactly the requested frames.
                scene.Frames(seconds);
                return null;
            case "quit":
                Player.quit = true;
                return null;
            default:
                return "commands: click LABEL, tap X Y, swipe X Y up|right|down|left, wait SECONDS, quit";
        }
        // Only click, tap and swipe reach this point, and each waits out its move animations.
        scene.Settle();
        return null;
    }

    /// <summary>
    /// Press at from over down, one frame, then release at to over up, another frame. A swipe
    /// differs from a tap only in its release point.
    /// </summary>
    static void Tap(Vector3 from, GameObject down, Vector3 to, GameObject up)
    {
        Player.Pointer(true, from, down);
        Player.Frame(Scene.frameTime);
        Player.Pointer(false, to, up);
        Player.Frame(Scene.frameTime);
    }

    /// <summary>
    /// The screen point of a cell's centre, the inverse of SwipeControl's mapping.
    /// </summary>
    public static Vector3 Cell(Scene scene, int x, int y)
    {
        Level level = scene.data.currentLevel;
        // x grows rightward and y grows downward. For example, on a 5-wide, 5-high board, cell (2,
        // 0) gives x = 540 + (0.5 - 0.5) * 900 = 540 and y = 900 + (0.5 - 0.1) * 900 = 1260.
        return new Vector3(Scene.boardPosition.x + ((x + 0.5f) / level.width - 0.5f) * Scene.boardSize.x,
            Scene.boardPosition.y + (0.5f - (y + 0.5f) / level.heigth) * Scene.boardSize.y);
    }

    static GameObject CellObject(Scene scene, int x, int y)
    {
        Level level = scene.data.currentLevel;
        // Coordinates outside the level give null rather than reading tab out of range.
        return x >= 0 && y >= 0 && x < level.width && y < level.heigth ? level.tab[x, y].gO : null;
    }

    static string Label(GameObject go)
    {
        Text text = go.GetComponentInChildren<Text>();
        // The first Text below the object is used when it is non-empty; otherwise the object's
        // name is the label.
        return text != null && text.text.Length > 0 ? text.text : go.name;
    }

    /// <summary>
    /// The active button on screen whose label or name is the given one.
    /// </summary>
    public static GameObject Find(Scene scene, string label)
    {
        // The first match in FindObjectsOfType order is returned. Matching ignores case and
        // accepts either the label or the object name.
        foreach (Button b in UnityEngine.Object.FindObjectsOfType<Button>())
        {
            // Buttons on board cells are skipped, so a label can never pick a cell.
            if (b.transform.parent == scene.board.transform || !scene.OnScreen(b.gameObject)) continue;
            if (string.Equals(Label(b.gameObject), label, StringComparison.OrdinalIgnoreCase) ||
                string.Equals(b.gameObject.name, label, StringComparison.OrdinalIgnoreCase))
                return b.gameObject;
        }
        return null;
    }

    /// <summary>
    /// The panels shown, level, progress, hints and clock; in game the background with night and
    /// rain, then the board a row a line; the other texts; the buttons, in brackets when not
    /// interactable.
    /// </summary>
    public static string Screen(Scene scene)
    {
        Data data = scene.data;
        var s = new StringBuilder();
        var shown = new List<string>();
        foreach (GameObject shownPanel in scene.panels)
            if (shownPanel.activeSelf && shownPanel != scene.gfx.BoardGame) shown.Add(shownPanel.name);
        // The level is shown 1-based, from indexLvl.v + 1.
        s.Append("== " + (shown.Count > 0 ? string.Join(", ", shown) : "-") + " | level " + (data.indexLvl.v + 1) + (data.tuto ? " (tutorial)" : "") +
            " | progress " + data.myProgress.val + " | hints " + data.myHintCount.val + " | clock " + scene.gfx.timerText.text + "\n");
        Level level = data.currentLevel;
        Gfx.UiPanel panel = scene.gfx.myCurrentPanel;
        // The board is drawn only with a loaded level, an active board panel and one of the three
        // play panels current.
        if (level != null && scene.gfx.BoardGame.activeSelf &&
            (panel == Gfx.UiPanel.inGame || panel == Gfx.UiPanel.gameOverStuck || panel == Gfx.UiPanel.gameOverTimeUp))
        {
            Image background = data.night.GetComponent<Image>();
            // A red channel below 1 is reported as night.
            s.Append("   " + background.sprite.name + (background.color.r < 1 ? ", night" : "") +
                (data.night.RainScript.RainIntensity > 0 ? ", rain" : "") + "\n");
            for (int y = 0; y < level.heigth; y++)
            {
                s.Append("   ");
                // PadRight(4) keeps columns aligned for symbols up to three characters, such as
                // "b12".
                for (int x = 0; x < level.width; x++) s.Append(Symbol(level.tab[x, y]).PadRight(4));
                s.Append("\n");
            }
            if (data.tutoFinger.activeSelf)
            {
                RectTransform f = data.tutoFinger.GetComponent<Image>().rectTransform;
                // The finger's anchor is mapped back to cell numbers. For example, with width 5
                // and anchorMin.x 0.4, floor(2 + 0.5) = 2. With height 5 and anchorMin.y 0.4,
                // floor(5 - 2 - 2 + 0.5) = 1.
                s.Append("finger at " + Mathf.FloorToInt(f.anchorMin.x * level.width + 0.5f) + " " +
                    Mathf.FloorToInt(level.heigth - 2 - f.anchorMin.y * level.heigth + 0.5f) + "\n");
            }
        }
        var buttons = new List<string>();
        foreach (Text t in UnityEngine.Object.FindObjectsOfType<Text>())
        {
            // Texts whose grandparent is the board, the labels inside cells, are skipped, as are
            // empty and off-screen texts.
            if (!scene.OnScreen(t.gameObject) || t.text.Length == 0 || t.transform.parent.parent == scene.board.transform) continue;
            Button b = t.transform.parent.GetComponent<Button>();
            // Only texts not directly under a Button print here; button labels appear in the
            // button line.
            if (b == null) s.Append("   " + t.text + "\n");
        }
        foreach (Button b in UnityEngine.Object.FindObjectsOfType<Button>())
        {
            if (b.transform.parent == scene.board.transform || !scene.OnScreen(b.gameObject)) continue;
            string label = Label(b.gameObject);
            // The component list starts with the button's own Image, so index 1 is the next Image
            // below it; its sprite name is appended.
            if (b.GetComponent<ButtonForSelector>() != null) label += ": " + b.GetComponentsInChildren<Image>()[1].sprite.name;
            // Square brackets mark interactable buttons and round brackets the rest.
            buttons.Add(b.interactable ? "[" + label + "]" : "(" + label + ")");
        }
        s.Append("   " + string.Join(" ", buttons) + "\n");
        return s.ToString();
    }

    /// <summary>
    /// . empty, # wall, = painted or jump, n2/b2 a bubble (no colour or blue) and its count, E/Eb/Er
    /// an exit by colour, * once satisfied; o marks a cell a selected bubble can reach.
    /// </summary>
    static string Symbol(Block cell)
    {
        // These suffixes are indexed by cell.color and are used for exits only.
        string[] colours = { "", "b", "r" };
        // A shown road image overrides the cell's type.
        if (cell.roadImage.activeSelf) return "o";
        switch (cell.type)
        {
            case 1: return "#";
            case 2: return "=";
            case 3: return (cell.color == 0 ? "n" : "b") + cell.count;
            // An exit's color indexes the suffixes, so it is expected to be 0 to 2.
            case 4: return (cell.type4Color ? "*" : "E") + colours[cell.color];
            default: return ".";
        }
    }
}

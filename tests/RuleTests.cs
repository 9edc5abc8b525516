/*
 * Exercises the game's rules through its Game harness, the level loader, the byte stream pair and
 * two UI components. The move and undo tests build their own boards with On, drive them with Do
 * commands, and compare only the leading rows with Rows. The level, byte and scroll tests point
 * Application.dataPath at the test output folder, and two of them then call Engine.Initialize, so
 * they share that static state. The sorting test writes its own pack into a temporary folder, runs
 * Program.Main on it and captures the console output.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The rules the jobs rest on: moves and undo on boards of their own, level and pack lookups, the
/// byte format, the selectors' bounds, the share/rate rule and the scroll position.
/// </summary>
public class RuleTests
{
    /// <summary>
    /// The board with a last row of walls and an exit no move reaches, so that no move wins it.
    /// </summary>
    static Game On(string board)
    {
        string[] rows = board.Split(" / ");
        // For "n2 . . ." the first row has four cells, so this gives "# # # #", and the next line
        // swaps its last character to make "# # # E"; the added row is always as wide as the first
        // row.
        string last = string.Join(" ", Array.ConvertAll(rows[0].Split(' '), c => "#"));
        return new Game(boards: new[] { rows.Append(last.Substring(0, last.Length - 1) + "E").ToArray() });
    }

    static string Rows(Game g, string like)
    {
        // Keeps only as many rows as the expected text has, so the wall row that On appends stays
        // out of the comparison.
        return string.Join(" / ", g.Board().Split(" / ").Take(like.Split(" / ").Length));
    }

    /// <summary>
    /// The cases show a bubble painting its own cell and count more cells as "=", passing over "=",
    /// other bubbles and exits it cannot take, and stopping before "#" or the edge; n1 stays put
    /// beside Er, while Eb and E turn into "*" with their mark kept.
    /// </summary>
    [Theory]
    [InlineData("n2 . . .", "swipe 0 0 right", "= = = .")]
    [InlineData("n2 = n1 . .", "swipe 0 0 right", "= = n1 = =")]
    [InlineData("n3 . # .", "swipe 0 0 right", "= = # .")]
    [InlineData(". / n3", "swipe 0 1 up", "= / =")]
    [InlineData("n1 Er", "swipe 0 0 right", "n1 Er")]
    [InlineData("n1 Eb", "swipe 0 0 right", "= *b")]
    [InlineData("b1 Er", "swipe 0 0 right", "= *r")]
    [InlineData("b1 E", "swipe 0 0 right", "= *")]
    [InlineData("n1 E . n2", "swipe 0 0 right,swipe 3 0 left", "= * = =")]
    public void ABubblePaintsItsCountPassesOverTheRestAndStopsAtWallsAndEdges(string board, string moves, string after)
    {
        using (Game g = On(board))
        {
            // Play is clicked before any swipe in every move test.
            g.Do("click Play");
            g.Do(moves.Split(','));
            Assert.Equal(after, Rows(g, after));
        }
    }

    [Fact]
    public void UndoAfterSeveralMovesTakesThemBackInTurn()
    {
        using (Game g = On("n3 . . E / . n2 . . / n1 . . n3"))
        {
            g.Do("click Play", "swipe 0 0 right", "swipe 3 2 up", "swipe 1 1 right");
            // Each click of Undo below takes back one move, last move first, until the starting
            // board returns.
            Assert.Equal("= = = * / . = = = / n1 . . =", Rows(g, "= = = * / . = = = / n1 . . ="));
            g.Do("click Undo");
            Assert.Equal("= = = * / . n2 . = / n1 . . =", Rows(g, "= = = * / . n2 . = / n1 . . ="));
            g.Do("click Undo");
            Assert.Equal("= = = * / . n2 . . / n1 . . n3", Rows(g, "= = = * / . n2 . . / n1 . . n3"));
            g.Do("click Undo");
            Assert.Equal("n3 . . E / . n2 . . / n1 . . n3", Rows(g, "n3 . . E / . n2 . . / n1 . . n3"));
            // The 2 is the E in the board plus the E in On's wall row, so after every move is
            // undone the count matches the untouched board.
            Assert.Equal(2, g.data.AllExit);
        }
        // b3 passes over the exit it cannot take; undoing the move that then reached it frees it.
        using (Game g = On("n2 . Eb . b3 n1"))
        {
            g.Do("click Play", "swipe 4 0 left", "swipe 0 0 right", "click Undo");
            // This is the row after b3's swipe alone: its own cell and cells 3 and 1 are painted,
            // Eb is skipped, and n2 and Eb are back in place.
            Assert.Equal("n2 = Eb = = n1", Rows(g, "n2 = Eb = = n1"));
            Assert.Equal(2, g.data.AllExit);
        }
    }

    [Fact]
    public void LevelsAndPacksAreFoundAcrossPacksAndNotPastTheEnd()
    {
        Application.dataPath = AppContext.BaseDirectory;
        Engine.Initialize();
        // With 18 levels the indices run from 0 to 17, so 18 is the first index past the end,
        // where GetPack gives -1 and GetLevel gives null.
        Assert.Equal(18, Engine.totalLevel);
        Assert.Equal(5, Engine.GetLevel(null, 5).width);
        // Level 6 matches the first level of pack 1 and GetPack puts it in pack 1; level 17, the
        // last, is in pack 3.
        Assert.Equal(Engine.content[1][0].width, Engine.GetLevel(null, 6).width);
        Assert.Equal(1, Engine.GetPack(null, 6));
        Assert.Equal(3, Engine.GetPack(null, 17));
        Assert.Equal(-1, Engine.GetPack(null, 18));
        Assert.Null(Engine.GetLevel(null, 18));
    }

    [Fact]
    public void TheByteFormatReadsBackEachWidth()
    {
        var w = new ByteStreamWriter();
        w.WriteByte(250);
        w.WriteShort(-2);
        w.WriteInt(-70000);
        w.WriteLong(1L << 40);
        w.WriteFloat(1.5f);
        w.WriteDouble(-2.25);
        w.WriteLString("abc");
        w.WriteColor(new Color32(1, 2, 3, 4));
        // The values are read in the order they were written, and the final position check shows
        // the reader used exactly the bytes the writer produced.
        var r = new ByteStreamReader(w.ToArray());
        Assert.Equal(250, r.ReadByte());
        Assert.Equal(-2, r.ReadShort());
        Assert.Equal(-70000, r.ReadInt());
        Assert.Equal(1L << 40, r.ReadLong());
        Assert.Equal(1.5f, r.ReadFloat());
        Assert.Equal(-2.25, r.ReadDouble());
        Assert.Equal("abc", r.ReadLString());
        Assert.Equal(4, r.ReadColor().a);
        Assert.Equal(w.Size, r.Position);
        Application.dataPath = AppContext.BaseDirectory;
        // With dataPath set, the path constructor sets ok for an existing pack and leaves it false
        // for a missing one.
        Assert.True(new ByteStreamReader("Levels/Pack1").ok);
        Assert.False(new ByteStreamReader("Levels/Pack9").ok);
    }

    [Theory]
    [InlineData(5, "[Tutorial: in progress] [Pack 1: locked]", "[Tutorial 5: solved] [Tutorial 6: in progress]")]
    [InlineData(6, "[Tutorial: solved] [Pack 1: in progress]", "[Tutorial 6: solved]")]
    public void ThePackAndLevelBoundsFollowProgress(int progress, string packs, string levels)
    {
        // At progress 5 the tutorial is open with its level 6 in progress and pack 1 locked; at 6
        // the tutorial counts as solved and pack 1 is in progress.
        using (var g = new Game(progress: progress, amazon: true))
        {
            Assert.Contains(packs, g.Do("click Levels"));
            Assert.Contains(levels, g.Do("click Tutorial"));
        }
    }

    /// <summary>
    /// Next on a good job asks at progress 16, 26, ...: rate first on an even counter, share on an
    /// odd one, and from the third ask on, "no longer ask" replaces "later".
    /// </summary>
    [Theory]
    [InlineData(21, 0, true, "In game")]
    [InlineData(26, 0, true, "Rate?")]
    [InlineData(26, 1, true, "Share?")]
    [InlineData(26, 2, true, "Rate?")]
    [InlineData(26, 0, false, "In game")]
    public void SharingOrRatingIsAskedByProgressAndCounter(int progress, int counter, bool ask, string panel)
    {
        using (var g = new Game(progress: progress))
        {
            // The counter and both flags are set to the case's values before the level is played.
            g.data.chooseShareOrRate.val = counter;
            g.data.dontShare.val = g.data.dontRate.val = ask;
            g.Do("click Play");
            // Next level is pressed with -1, and the empty Do on the next line then renders the
            // panel that follows.
            g.gfx.SelectTypeButton(Gfx.UiButton.nextLvl, -1);
            string screen = g.Do();
            Assert.StartsWith("== " + panel + " |", screen);
            // The counter rises by one only when a panel is asked: at 26 with counter 1 the panel
            // is Share? and the counter ends at 2.
            Assert.Equal(counter + (panel == "In game" ? 0 : 1), g.data.chooseShareOrRate.val);
            // Only counter 2, the third ask, offers No longer ask without Later.
            Assert.Equal(counter == 2, screen.Contains("[No longer ask]") && !screen.Contains("[Later]"));
        }
    }

    [Theory]
    [InlineData(0, 4, 0.5f)]
    [InlineData(0, 20, 0f)]
    [InlineData(1, 10, 0.5f)]
    public void TheLevelListScrollsToItsTarget(int packsBefore, int target, float position)
    {
        Application.dataPath = AppContext.BaseDirectory;
        Engine.Initialize();
        var go = new GameObject("list");
        ScrollRect scroll = go.AddComponent<ScrollRect>();
        scrollPointer pointer = go.AddComponent<scrollPointer>();
        pointer.ScalerRef = go.AddComponent<CanvasScaler>();
        // With a reference height of 330 and 10 elements, target 4 with no pack before gives 0.5,
        // target 20 gives 0, and target 10 with one pack before gives 0.5.
        pointer.ScalerRef.referenceResolution = new Vector2(0, 330);
        pointer.numberOfElement = 10;
        pointer.numberOfpackBefore = packsBefore;
        pointer.target = target;
        pointer.PositionLevelNow();
        UnityEngine.Object.Destroy(go);
        Assert.Equal(position, scroll.verticalNormalizedPosition, 3);
    }

    [Fact]
    public void ResizingSetsTheImageFromItsChildsAnchorsEachTime()
    {
        var go = new GameObject("panel", typeof(Image), typeof(ChangeSize));
        var child = new GameObject("text", typeof(Image));
        child.transform.SetParent(go.transform);
        child.GetComponent<Image>().rectTransform.anchorMin = new Vector2(0, 0.3f);
        child.GetComponent<Image>().rectTransform.anchorMax = new Vector2(1, 0.7f);
        // reSize runs twice with the same expected anchors each time, so a second call gives the
        // same result as the first: child y anchors from 0.3 to 0.7 give image anchors from 0.4 to
        // 0.6 in x and from 0.05 to 0.95 in y.
        for (int i = 0; i < 2; i++)
        {
            go.GetComponent<ChangeSize>().reSize();
            RectTransform rect = go.GetComponent<Image>().rectTransform;
            Assert.Equal(new[] { 0.4f, 0.05f, 0.6f, 0.95f }, new[] { rect.anchorMin.x, rect.anchorMin.y, rect.anchorMax.x, rect.anchorMax.y }, (a, b) => Math.Abs(a - b) < 1e-5f);
        }
        UnityEngine.Object.Destroy(go);
    }

    [Fact]
    public void TheSortingToolReplaysTheLevelsAndWritesPacks()
    {
        string dir = Path.Combine(Path.GetTempPath(), "sort-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Path.Combine(dir, "Resources", "Levels"));
        var boards = new List<string[]>();
        var solutions = new List<Move[]>();
        // Each board has one "n1 E" row per move, and its solution swipes each row right once, so
        // the move count equals the row count: eight boards each for 3 to 6 moves and 520 for 7,
        // which makes 552.
        foreach (int moves in new[] { 3, 4, 5, 6, 7 })
        {
            for (int i = 0; i < (moves < 7 ? 8 : 520); i++)
            {
                string[] rows = new string[moves];
                var solution = new Move[moves];
                for (int y = 0; y < moves; y++)
                {
                    rows[y] = "n1 E";
                    solution[y] = new Move { x = 0, y = y, direction = 1 };
                }
                boards.Add(rows);
                solutions.Add(solution);
            }
        }
        // One more one-row board with a single recorded move brings the pack to 553 boards.
        boards.Add(new[] { "n1 . E" });
        solutions.Add(new[] { new Move { x = 0, y = 0, direction = 1 } });
        Game.WritePack(Path.Combine(dir, "Resources", "Levels", "Pack1.bytes"), boards.ToArray(), solutions.ToArray());
        // Console output goes to a StringWriter while Main runs so that the report can be
        // searched, and is then put back.
        TextWriter stdout = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        Program.Main(new[] { "--data", dir, "sort" });
        Console.SetOut(stdout);
        // The reported 520 matches the number of seven-move boards written above.
        Assert.Contains("_tabLevel => 520", output.ToString());
        // Pack2 is read from the data folder itself, not from Resources/Levels, and begins with
        // the shorts 100, 2 and 7.
        var pack = new ByteStreamReader(File.ReadAllBytes(Path.Combine(dir, "Pack2.Bytes")));
        Assert.Equal(100, pack.ReadShort());
        Assert.Equal(2, pack.ReadShort());
        Assert.Equal(7, pack.ReadShort());
        Assert.True(File.Exists(Path.Combine(dir, "Pack6.Bytes")));
    }
}

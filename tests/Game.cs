using System;
using System.IO;
using System.Text;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The start's scene on a fresh save folder, driven by the start's own commands. A board given as
/// rows of cells (". # = n2 b3 E Eb Er", see Program's symbols), with their solutions if given,
/// becomes the first pack instead of the shipped ones.
/// </summary>
public sealed class Game : IDisposable
{
    public readonly Scene scene;
    public readonly string save;
    readonly StringWriter console = new StringWriter();
    readonly TextWriter stdout = Console.Out;

    public Game(int progress = 0, bool video = true, bool amazon = false, bool signIn = true, string save = null, Move[][] solutions = null, params string[][] boards)
    {
        this.save = save ?? Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        Application.persistentDataPath = this.save;
        Application.dataPath = AppContext.BaseDirectory;
        if (boards.Length > 0)
        {
            Application.dataPath = Path.Combine(this.save, "data");
            Directory.CreateDirectory(Path.Combine(Application.dataPath, "Resources", "Levels"));
            File.Copy(Path.Combine(AppContext.BaseDirectory, "Resources", "strings.txt"), Path.Combine(Application.dataPath, "Resources", "strings.txt"));
            WritePack(Path.Combine(Application.dataPath, "Resources", "Levels", "Pack1.bytes"), boards, solutions);
        }
        if (progress > 0) PlayerPrefs.SetInt("myProgress", progress);
        VideoReward.ready = video;
        AndroidPlugin.Core.amazon = amazon;
        AndroidPlugin.GameServices.failSignIn = !signIn;
        PluginUtils.Restart();
        Console.SetOut(console);
        scene = Scene.Build();
        scene.Frames(0.5f);
    }

    public Data data { get { return scene.data; } }
    public Gfx gfx { get { return scene.gfx; } }
    public string output { get { return console.ToString(); } }

    /// <summary>
    /// Runs the commands and returns the screen the start prints after the last.
    /// </summary>
    public string Do(params string[] commands)
    {
        foreach (string c in commands) Assert.Null(Program.Command(scene, c));
        return Program.Screen(scene);
    }

    /// <summary>
    /// The board rows as Program prints them, cells one space apart, rows joined by " / ".
    /// </summary>
    public string Board()
    {
        string screen = Program.Screen(scene);
        var rows = new StringBuilder();
        Level level = data.currentLevel;
        string[] lines = screen.Split('\n');
        for (int y = 0; y < level.heigth; y++)
            rows.Append((y > 0 ? " / " : "") + string.Join(" ", lines[2 + y].Split(' ', StringSplitOptions.RemoveEmptyEntries)));
        return rows.ToString();
    }

    /// <summary>
    /// One pack, each board with no stored solution, written by the game's own writer.
    /// </summary>
    public static void WritePack(string file, string[][] boards, Move[][] solutions = null)
    {
        var w = new ByteStreamWriter();
        w.WriteShort((short)boards.Length);
        for (int i = 0; i < boards.Length; i++)
        {
            string[][] cells = Array.ConvertAll(boards[i], r => r.Split(' ', StringSplitOptions.RemoveEmptyEntries));
            w.WriteShort((short)cells[0].Length);
            w.WriteShort((short)cells.Length);
            foreach (string[] row in cells)
            {
                foreach (string c in row)
                {
                    int type = c == "#" ? 1 : c == "=" ? 2 : c[0] == 'n' || c[0] == 'b' ? 3 : c[0] == 'E' ? 4 : 0;
                    w.WriteByte((byte)type);
                    w.WriteByte((byte)(c == "Eb" || c[0] == 'b' ? 1 : c == "Er" ? 2 : 0));
                    w.WriteShort((short)(type == 3 ? c[1] - '0' : 0));
                }
            }
            Move[] solution = solutions == null ? new Move[0] : solutions[i];
            w.WriteShort((short)solution.Length);
            foreach (Move m in solution)
            {
                w.WriteShort((short)m.x);
                w.WriteShort((short)m.y);
                w.WriteByte((byte)m.direction);
            }
        }
        w.SaveToFile(file);
    }

    /// <summary>
    /// The same save folder in a new run of the program.
    /// </summary>
    public Game Restart()
    {
        scene.Destroy();
        Console.SetOut(stdout);
        return new Game(save: save);
    }

    public void Dispose()
    {
        scene.Destroy();
        Console.SetOut(stdout);
    }
}

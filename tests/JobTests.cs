/*
 * Each test builds a Game on its own temporary save folder, sends it the start's text commands
 * (click, tap, swipe, wait) and checks the printed screen, the board rows, the captured console
 * output or fields of the game's data and gfx objects. Game's constructor sets the static switches
 * for video, flavour and sign-in and seeds myProgress before the scene is built, and disposing it
 * destroys the scene and gives the console back. Tests that change other statics, such as
 * VideoReward.result or PluginUtils.version, set them back by hand before the next Game. Cells are
 * named x then y, x the column and y the row, row 0 printed first.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// One test a job, run through the start's scene and commands on the shipped levels. Level 1 is
/// "# # # / n2 . E / # # #", level 3 "n2 . E / # # . / E . n2", level 7 the first timed one.
/// </summary>
public class JobTests
{
    [Fact]
    public void StartShowsTheHomeScreen()
    {
        using (var g = new Game())
        {
            // Do with no commands runs none and only prints the current screen.
            string screen = g.Do();
            Assert.StartsWith("== Home |", screen);
            Assert.Contains("[Play] [Menu]", screen);
        }
    }

    [Fact]
    public void PlayShowsTheLevelsBoard()
    {
        using (var g = new Game())
        {
            Assert.StartsWith("== In game | level 1 (tutorial)", g.Do("click Play"));
            Assert.Equal("# # # / n2 . E / # # #", g.Board());
            Assert.Contains("temple 0, night, rain\n", g.Do());
            // SelectLvl takes index 6, that is level 7, the first timed one, and is called on data
            // directly rather than through a command; the wait then runs before the screen is read
            // again.
            g.data.SelectLvl(6);
            Assert.Contains("temple 1\n", g.Do("wait 0.1"));
        }
    }

    [Fact]
    public void TappingABubbleShowsWhereItGoesAndTappingAgainHidesIt()
    {
        // progress: 2 makes Play open level 3; tapping the n2 at 0 0 marks the two cells to its
        // right, 1 0 and 2 0, with o.
        using (var g = new Game(progress: 2))
        {
            g.Do("click Play", "tap 0 0");
            Assert.Equal("n2 o o / # # . / E . n2", g.Board());
            g.Do("tap 0 0");
            Assert.Equal("n2 . E / # # . / E . n2", g.Board());
            // A tap elsewhere hides them; the bubble tapped again shows them again.
            g.Do("tap 0 0", "tap 1 2", "tap 0 0");
            Assert.Equal("n2 o o / # # . / E . n2", g.Board());
        }
    }

    [Fact]
    public void ASwipePaintsAndUndoPutsTheBoardBack()
    {
        using (var g = new Game(progress: 2))
        {
            // The n2 at 2 2 swiped up marks its own cell and the one above it with =, and the E at
            // 2 0 it reaches turns to *.
            g.Do("click Play", "swipe 2 2 up");
            Assert.Equal("n2 . * / # # = / E . =", g.Board());
            Assert.Contains("(Undo)", g.Do("click Undo"));
            Assert.Equal("n2 . E / # # . / E . n2", g.Board());
            Assert.Empty(g.data._lastMove);
        }
    }

    [Fact]
    public void SolvingALevelShowsGoodJobThenTheNextLevel()
    {
        using (var g = new Game())
        {
            // Level 1's only bubble sits at 0 1 with the exit two cells to its right, so one right
            // swipe solves it; the 3 s wait lets the win screen come up, and myProgress then
            // counts one solved level.
            g.Do("click Play", "swipe 0 1 right");
            string screen = g.Do("wait 3");
            Assert.StartsWith("== Good job | level 2", screen);
            Assert.Contains("Tutorial 1 complete!", screen);
            Assert.Equal(1, g.data.myProgress.val);
            Assert.StartsWith("== In game | level 2", g.Do("click Next"));
            Assert.Equal("n2 # # / . # # / E . .", g.Board());
        }
    }

    [Fact]
    public void UsingEveryBubbleWithoutSolvingIsStuckWhereContinueAndRetryWork()
    {
        using (var g = new Game(progress: 2))
        {
            // After both of level 3's swipes the level is still unsolved, so the stuck screen
            // shows at once; Undo after Continue takes back only the second swipe, as the board
            // still carries the first swipe's marks.
            Assert.StartsWith("== Stuck", g.Do("click Play", "swipe 2 2 up", "swipe 0 0 right"));
            Assert.StartsWith("== In game", g.Do("click Continue"));
            Assert.True(g.gfx.animUndo);
            g.Do("click Undo");
            Assert.Equal("n2 . * / # # = / E . =", g.Board());
            g.Do("swipe 0 0 right", "click Retry");
            Assert.Equal("n2 . E / # # . / E . n2", g.Board());
            g.Do("click Menu", "click Retry");
            Assert.Empty(g.data._lastMove);
        }
    }

    [Fact]
    public void PlayAfterLeavingStuckRestartsAndAfterLeavingWonGoesOn()
    {
        using (var g = new Game(progress: 2))
        {
            // Leaving the stuck screen for Home, Play comes back to level 3 with no marks left on
            // it.
            g.Do("click Play", "swipe 2 2 up", "swipe 0 0 right", "click Home", "click Play");
            Assert.Equal("n2 . E / # # . / E . n2", g.Board());
        }
        using (var g = new Game(progress: 6))
        {
            // At progress 6 Play opens level 7, which is timed: the 30 s wait after the first
            // swipe uses up its clock, Continue resumes, the two further swipes win it, and Home
            // then Play goes on to level 8.
            g.Do("click Play", "swipe 0 0 down", "wait 30", "click Continue", "swipe 0 1 right", "swipe 3 4 left", "wait 3");
            Assert.StartsWith("== In game | level 8", g.Do("click Home", "click Play"));
        }
    }

    [Fact]
    public void EveryLevelIsSolvedByItsStoredSolutionThroughToTheEnd()
    {
        // Indexed by Move.direction, so 0 is up, 1 right, 2 down and 3 left.
        string[] directions = { "up", "right", "down", "left" };
        using (var g = new Game())
        {
            g.Do("click Play");
            for (int i = 0; i < 18; i++)
            {
                // indexLvl must equal the pass count at the start of each pass, so every win has
                // to move the game on by exactly one level.
                Assert.Equal(i, g.data.indexLvl.v);
                foreach (Move m in g.data.currentLevel.solution)
                    g.Do("swipe " + m.x + " " + m.y + " " + directions[m.direction]);
                Assert.Equal(0, g.data.AllExit);
                // Next is clicked only after a win screen, as && skips it otherwise; a rate prompt
                // can follow Next and is dismissed with Later so the next pass starts in game.
                if (g.Do("wait 4").StartsWith("== Good job |") && g.Do("click Next").StartsWith("== Rate?"))
                    g.Do("click Later");
            }
            Assert.StartsWith("== The end", g.Do());
        }
    }

    [Fact]
    public void TheClockRunsAfterTheFirstMoveToTimeUpWhereVideosAddTimeAndSkip()
    {
        using (var g = new Game(progress: 6))
        {
            // The clock label is empty and elapsedTime holds its 30 s start through the 2 s wait,
            // since no move has been made yet.
            Assert.Contains("| clock \n", g.Do("click Play", "wait 2"));
            Assert.Equal(30f, g.data.elapsedTime);
            g.Do("swipe 0 0 down");
            // After the first swipe, 30 s of frames run the clock out.
            Assert.StartsWith("== Time up", g.Do("wait 30"));
            Assert.Contains("Watch a video for 30 more seconds", g.Do());
            Assert.StartsWith("== In game", g.Do("click Add time"));
            // Add time gives back 30 s; the range 29 to 30 allows for frames run after the reward.
            Assert.InRange(g.data.elapsedTime, 29f, 30f);
            g.Do("wait 30", "click Continue", "swipe 0 1 right", "swipe 3 4 left", "wait 3");
            // The same moves as in the test above win the level after its time ran out, which
            // brings a separate win screen whose Skip level goes on to level 8 with progress 7.
            Assert.StartsWith("== Good job, time up", g.Do());
            g.Do("click Skip level");
            Assert.StartsWith("== In game | level 8 | progress 7", g.Do());
        }
    }

    [Fact]
    public void AHintReplaysTheSolutionToTheWinAndSpendsAStoredHint()
    {
        using (var g = new Game(progress: 6))
        {
            // Hint is clicked before any move; after 8 s the level is won, ireadSolution is set,
            // and both the screen and the hint button text show 2 hints.
            g.Do("click Play", "click Hint");
            Assert.True(g.data.ireadSolution);
            Assert.StartsWith("== Good job | level 8 | progress 7 | hints 2", g.Do("wait 8"));
            Assert.Equal("2", g.gfx.HintText.text);
        }
    }

    [Fact]
    public void WithNoHintLeftTheHintPlaysAVideoOrIsOffWithoutOne()
    {
        using (var g = new Game(progress: 6))
        {
            // The count is set to 0 on data after the scene is built, so the hint has to come from
            // a video, which is printed as watched, and the level still ends won at progress 7.
            g.data.myHintCount.val = 0;
            g.Do("click Play", "click Hint", "wait 8");
            Assert.Contains("video: watched", g.output);
            Assert.Equal(7, g.data.myProgress.val);
        }
        using (var g = new Game(progress: 6, video: false))
        {
            g.data.myHintCount.val = 0;
            Assert.Contains("(Hint)", g.Do("click Play"));
            Assert.True(g.gfx.hintCountInGameBtn.GetComponent<DisableButtonOnNoVideo>().iconVideo.activeSelf);
        }
        // A skipped video gives no hint: the hint and the board stay usable.
        using (var g = new Game(progress: 6))
        {
            g.data.myHintCount.val = 0;
            // result is static, so it is set back to Finished straight after the click for the
            // tests that follow.
            VideoReward.result = UnityEngine.Advertisements.ShowResult.Skipped;
            string screen = g.Do("click Play", "click Hint");
            VideoReward.result = UnityEngine.Advertisements.ShowResult.Finished;
            Assert.Contains("[Hint]", screen);
            g.Do("swipe 0 0 down");
            Assert.Single(g.data._lastMove);
        }
    }

    [Fact]
    public void TheTutorialFingerPointsAtTheNextCellThenAtItsMoveEnd()
    {
        using (var g = new Game(progress: 2))
        {
            // In level 3 the finger starts on the bubble at 0 0; tapping it moves the finger to 2
            // 0, where that bubble's right move ends, tapping there points at the next bubble at 2
            // 2, and the same again leads to 0 2, after which the last tap and the wait win the
            // level.
            Assert.Contains("finger at 0 0", g.Do("click Play"));
            Assert.Contains("finger at 2 0", g.Do("tap 0 0"));
            Assert.Contains("finger at 2 2", g.Do("tap 2 0"));
            Assert.Contains("finger at 0 2", g.Do("tap 2 2"));
            Assert.StartsWith("== Good job", g.Do("tap 0 2", "wait 3"));
        }
        // Down over a bubble, the move ends a cell further.
        var down = new[] { new[] { new Move { x = 0, y = 0, direction = 2 } } };
        // Each string of the inner array is one row, so this board is a single column of n1, n1
        // and E from top to bottom, and its stored solution moves the top bubble down (direction
        // 2).
        using (var g = new Game(solutions: down, boards: new[] { new[] { "n1", "n1", "E" } }))
        {
            Assert.Contains("finger at 0 2", g.Do("click Play", "tap 0 0"));
        }
    }

    [Fact]
    public void TheSelectorsMarkProgressLockAndPlayALevel()
    {
        using (var g = new Game(progress: 7))
        {
            // Progress 7 means seven levels solved: the tutorial is marked solved and pack 1 in
            // progress, and within pack 1 its second level is the one in progress.
            string packs = g.Do("click Play", "click Menu", "click Levels");
            Assert.Contains("[Tutorial: solved] [Pack 1: in progress] [Pack 2: locked] [Pack 3: locked]", packs);
            Assert.Contains("This pack is locked", g.Do("click Pack 2"));
            string levels = g.Do("click Pack 1");
            Assert.Contains("[Level 1: solved] [Level 2: in progress] [Level 3: locked] [Level 4: locked]", levels);
            Assert.Contains("This level is locked", g.Do("click Level 3"));
            // Level 1 of pack 1 opens as level 7, so the tutorial holds levels 1 to 6.
            Assert.StartsWith("== In game | level 7", g.Do("click Level 1"));
        }
    }

    [Fact]
    public void TheSoundButtonSilencesTheGameAndTurnsItBackOn()
    {
        using (var g = new Game())
        {
            // Sound is reached through Menu then Settings; afterwards both GfxSound and
            // SoundVolume read off.
            g.Do("click Menu", "click Settings", "click Sound");
            Assert.False(g.gfx.GfxSound.val);
            Assert.Equal(0f, g.gfx.SoundVolume.val);
            Assert.Contains("analytics: Settings/SoundOff", g.output);
            // Marks how much output came before, so the next checks look only at what later clicks
            // printed.
            int heard = g.output.Length;
            g.Do("click Home", "click Menu", "click Play");
            Assert.DoesNotContain("sound", g.output.Substring(heard));
            g.Do("click Menu", "click Sound", "click Home");
            Assert.Contains("sound: leaves in", g.output.Substring(heard));
        }
    }

    [Fact]
    public void TheHiddenMenuOpensAndCloses()
    {
        using (var g = new Game())
        {
            // A second click on Menu hides the entries the first one showed.
            Assert.Contains("[Settings] [Game services] [Quit]", g.Do("click Menu"));
            Assert.DoesNotContain("[Settings]", g.Do("click Menu"));
        }
    }

    [Fact]
    public void AtProgressSixteenTheRatePromptShowsAndANewVersionAsksAgain()
    {
        using (var g = new Game(progress: 15))
        {
            // At progress 15 the hint wins level 16, taking progress to 16, and Next then shows
            // the rate prompt.
            Assert.StartsWith("== Rate?", g.Do("click Play", "click Hint", "wait 8", "click Next"));
            g.Do("click Rate");
            Assert.False(g.data.dontRate.val);
            // Restart reuses the same save folder with a new scene, so the changed version is the
            // only difference the new run sees; it is set back to 1.0 for later tests.
            PluginUtils.version = "2.0";
            using (Game again = g.Restart())
                Assert.True(again.data.dontRate.val);
            PluginUtils.version = "1.0";
        }
    }

    [Fact]
    public void ProgressSurvivesARestartAndACloudCopyAheadIsPlayed()
    {
        string save;
        using (var g = new Game())
        {
            save = g.save;
            g.Do("click Play", "swipe 0 1 right", "wait 3");
            // cloud.bin begins with the progress as an int, 1 once level 1 is won.
            Assert.Equal(1, new ByteStreamReader(File.ReadAllBytes(Path.Combine(save, "cloud.bin"))).ReadInt());
            // Set on data after the win; the next run on the same save still reads 1.
            g.data.myHintCount.val = 1;
        }
        using (var g = new Game(save: save))
        {
            Assert.Equal(1, g.data.indexLvl.v);
            Assert.Equal(1, g.data.myHintCount.val);
            // Writes a cloud copy ahead of the local progress, 10 levels and 5 hints, for the next
            // run to find.
            Copy(save, 10, 5);
        }
        using (var g = new Game(save: save))
        {
            // The copy is taken: level index 10, shown as level 11, and 5 hints, and cloud.bin is
            // written back with the same two numbers.
            Assert.Equal(10, g.data.indexLvl.v);
            Assert.StartsWith("== In game | level 11 | progress 10 | hints 5", g.Do("click Play"));
            var stored = new ByteStreamReader(File.ReadAllBytes(Path.Combine(save, "cloud.bin")));
            Assert.Equal(new[] { 10, 5 }, new[] { stored.ReadInt(), stored.ReadInt() });
        }
        // A copy as far as the local progress, all levels solved, is not applied.
        Copy(save, 18, 3);
        // progress: 18 puts the local progress level with the copy's 18, so the copy's 3 hints are
        // not taken and the 5 from before stay.
        using (var g = new Game(progress: 18, save: save))
        {
            Assert.StartsWith("== Home | level 18 | progress 18 | hints 5", g.Do());
        }
    }

    /// <summary>
    /// Two ints, progress then hints, in the order the tests read cloud.bin back.
    /// </summary>
    static void Copy(string save, int progress, int hints)
    {
        var w = new ByteStreamWriter();
        w.WriteInt(progress);
        w.WriteInt(hints);
        w.SaveToFile(Path.Combine(save, "cloud.bin"));
    }

    [Fact]
    public void SolvingTheLastLevelShowsTheEnd()
    {
        // Progress 17 opens level 18, the last; the hint plays its solution through to the end
        // screen.
        using (var g = new Game(progress: 17))
        {
            string screen = g.Do("click Play", "click Hint", "wait 8");
            Assert.StartsWith("== The end", screen);
            Assert.Contains("You have solved every level of Bubble Roads.", screen);
        }
    }

    [Fact]
    public void TheAmazonFlavourSwapsGameServicesForTheLevelSelector()
    {
        // amazon: true sets AndroidPlugin.Core.amazon; the home screen then gains a Levels button,
        // the menu loses game services, and no GameServicesConnect line is printed.
        using (var g = new Game(amazon: true))
        {
            Assert.Contains("[Play] [Levels] [Menu]", g.Do());
            Assert.DoesNotContain("Game services", g.Do("click Menu"));
            Assert.DoesNotContain("GameServicesConnect", g.output);
        }
    }

    [Fact]
    public void SignInStateShowsTheSignedInObjects()
    {
        using (var g = new Game(signIn: false))
        {
            Assert.Contains("[Sign in]", g.Do());
            // Clearing failSignIn lets the Sign in click succeed.
            AndroidPlugin.GameServices.failSignIn = false;
            string screen = g.Do("click Sign in");
            Assert.Contains("Signed in", screen);
            Assert.DoesNotContain("[Sign in]", screen);
            // A new run's sign-in reaches its own scene alone.
            using (Game again = g.Restart())
                Assert.Single(AndroidPlugin.CollectionEventManager.eventGameServices_onSignInSucceeded.GetInvocationList());
        }
    }

    [Fact]
    public void ThePackLogCountsThePacks()
    {
        var output = new StringWriter();
        TextWriter stdout = Console.Out;
        Console.SetOut(output);
        // dataPath is static and a test that wrote its own boards leaves it at a temporary folder,
        // so it is pointed back at the shipped files.
        Application.dataPath = AppContext.BaseDirectory;
        // Main with the argument packs writes to the console, which is captured here and restored
        // before the checks.
        Program.Main(new[] { "packs" });
        Console.SetOut(stdout);
        Assert.Contains("Max packs : 4", output.ToString());
        Assert.Contains("num Level : 6", output.ToString());
    }
}

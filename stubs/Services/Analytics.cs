// Stand-in for the outside analytics: each event is printed; there is no server.
using UnityEngine;

public static class CommonAnalytics
{
    public class LevelIdentifier
    {
        public readonly int number;

        public LevelIdentifier(int number) { this.number = number; }

        public override string ToString() { return number.ToString("D4"); }
    }

    public class Level : LevelIdentifier
    {
        public Level(int number) : base(number) { }
    }

    static void Track(string e, object level = null)
    {
        Debug.Log("analytics: " + e + (level != null ? "/" + level : ""));
    }

    public static void TrackPlay() { Track("Play"); }
    public static void TrackNewGame(Level level) { Track("NewGame", level); }
    public static void TrackGoodJob(LevelIdentifier level) { Track("GoodJob", level); }
    public static void TrackGoodJobNext(Level level) { Track("GoodJobNext", level); }
    public static void TrackPauseRetry(Level level) { Track("PauseRetry", level); }
    public static void TrackLevelSelector() { Track("LevelSelector"); }
    public static void TrackEndScreen() { Track("EndScreen"); }
    public static void TrackGameServicesConnect(string from) { Track("GameServicesConnect/" + from); }
    public static void TrackUnityAdsYes(string what) { Track("AdsYes/" + what); }
    public static void TrackUnityAdsReward(string what) { Track("AdsReward/" + what); }
    public static void ShowAsk4RateIngame() { Track("Ask4Rate"); }
    public static void ShowAsk4ShareIngame() { Track("Ask4Share"); }
    public static void TrackSettingsSoundOn() { Track("Settings/SoundOn"); }
    public static void TrackSettingsSoundOff() { Track("Settings/SoundOff"); }
    public static void TrackPauseSoundOn() { Track("Pause/SoundOn"); }
    public static void TrackPauseSoundOff() { Track("Pause/SoundOff"); }
}

public class PluginScript
{
    public static readonly PluginScript Instance = new PluginScript();

    public void track(string e)
    {
        Debug.Log("analytics: " + e);
    }
}

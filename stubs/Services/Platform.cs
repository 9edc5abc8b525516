// Stand-ins for the outside platform plug-ins: the store flavour, the installed version, sign-in
// (no account: it succeeds unless told to fail) and the rewarded video (no ad: ready unless told
// otherwise, and always watched to the end). The start sets the static settings from its options.
using System;
using UnityEngine;
using UnityEngine.Advertisements;

namespace AndroidPlugin
{
    public static class Core
    {
        public static bool amazon;

        public static bool IsAmazon() { return amazon; }
    }

    public static class GameServices
    {
        public static bool failSignIn;
        static bool signedIn;

        public static void signIn()
        {
            signedIn = !failSignIn;
            Action done = signedIn ? CollectionEventManager.eventGameServices_onSignInSucceeded : CollectionEventManager.eventGameServices_onSignInFailed;
            if (done != null) done();
        }

        public static bool isSignedIn() { return signedIn; }
    }

    public static class CollectionEventManager
    {
        public static Action eventGameServices_onSignInSucceeded;
        public static Action eventGameServices_onSignInCanceled;
        public static Action eventGameServices_onSignInFailed;
    }
}

namespace GooglePlayGames
{
    /// <summary>
    /// Only the namespace is used.
    /// </summary>
    public static class PlayGamesPlatform
    {
    }
}

/// <summary>
/// The version seen on the previous run is kept in PlayerPrefs and replaced by this one; Restart
/// starts a new run.
/// </summary>
public class PluginUtils
{
    public static string version = "1.0";
    static PluginUtils _shared;
    public static PluginUtils shared { get { return _shared ?? (_shared = new PluginUtils()); } }
    public static void Restart() { _shared = null; }
    public readonly string application_version_installed = version;
    public readonly string application_version_installed_last_run = PlayerPrefs.GetString("version_last_run", "");

    PluginUtils()
    {
        PlayerPrefs.SetString("version_last_run", application_version_installed);
    }
}

public class VideoReward
{
    public static readonly VideoReward Instance = new VideoReward();
    public static bool ready = true;
    // The start always watches the video; a test may skip it.
    public static ShowResult result = ShowResult.Finished;

    public bool IsReady() { return ready; }

    public void Show(Action<ShowResult> done)
    {
        Debug.Log("video: " + (result == ShowResult.Finished ? "watched" : result.ToString()));
        done(result);
    }
}

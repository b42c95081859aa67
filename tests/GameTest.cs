using System.Linq;
using UnityEngine;

/// <summary>Each test starts the game as example/ builds it, prefs in memory; the first command runs its first frame.</summary>
public abstract class GameTest
{
    protected static readonly PrefKeys Keys = new PrefKeys();
    protected GameTest() => Host.Start(null);

    protected static void Run(params string[] commands)
    {
        foreach (var c in commands) Host.Run(c);
    }

    /// <summary>From launch to the first level ready for drawing.</summary>
    protected static void PlayLevel() => Run("wait 2", "tap Play", "wait 1.5");
    protected static void DrawLine() => Run("draw 348,710 540,710 732,710");
    protected static void WinLevel() => Run("draw 348,710 540,710 732,710", "pour 76", "wait 6");

    protected static levelManager Level => levelManager.Instance;
    protected static UiReferences Ui => UiReferences.Instance;
    protected static int Pref(string key, int byDefault = 0) => PlayerPrefs.GetInt(key, byDefault);
    protected static int Logged(string text) => Debug.history.Count(l => l.Contains(text));
    protected static GameObject[] Lines => GameObject.FindGameObjectsWithTag("finishedLine");
    protected static GameObject[] Clones(string name) => Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).Where(g => g.name == name + "(Clone)").ToArray();
    /// <summary>The drop that the next "send ... drop" or "pour 1" takes.</summary>
    protected static GameObject FreeDrop => Host.Drops(1).First();

    /// <summary>Any object by name, inactive ones and assets too.</summary>
    protected static GameObject Named(string name) =>
        Resources.FindObjectsOfTypeAll(typeof(Transform)).Cast<Transform>().Select(t => t.gameObject).First(g => g.name == name);
}

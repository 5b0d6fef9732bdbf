using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>Starts the intro, then a level built on the example's core, as the player would reach it.</summary>
static class Game
{
    public static Scenes.Level Level;

    public static void Start(int tasks, Action<Scenes.Level> add = null, SceneInfo info = null, params SceneInfo[] extra)
    {
        Scenes.NewAssets(extra);
        SceneInfo levelInfo = info ?? Scenes.ForestInfo;
        Host.Start(("Intro", Scenes.Intro), ("Level", () => { Level = Scenes.Core(levelInfo, tasks); add?.Invoke(Level); }), ("Village", Scenes.Village));
        Host.Run(0.02f);
        SceneManager.LoadScene(1);
        Host.Run(1.1f);
    }

    public static string[] Texts => Host.Objects.Where(o => o.activeInHierarchy)
        .Select(o => o.GetComponent<TMP_Text>()).Where(t => t != null).Select(t => t.text).ToArray();
    public static T Find<T>(string name = null) where T : Component => Host.Objects
        .Where(o => o.activeInHierarchy && (name == null || o.name == name)).Select(o => o.GetComponent<T>()).FirstOrDefault(c => c != null);
    public static Button Response(string text) => Host.Objects.Where(o => o.activeInHierarchy && o.GetComponent<TMP_Text>()?.text.StartsWith(text) == true)
        .Select(o => o.transform.parent.GetChild(0).GetComponent<Button>()).First();
    public static Image Bar(string name) => Find<Image>(name);
    public static AudioControl Audio => AudioControl.instance;
    public static int Scene => SceneManager.GetActiveScene().buildIndex;

    public static void Click(string response) { Host.Click(Response(response)); Host.Run(0.02f); }
    public static void Walk(string key, float seconds) { Host.Hold(key); Host.Run(seconds); Host.Release(key); }
}

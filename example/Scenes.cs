using System;
using Object = UnityEngine.Object;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

/// <summary>
/// The scenes, built in code as the scene files would be: the intro, and the core that every level
/// joins (AudioControl, the camera rig with CamCtrl, the Canvas with Interface, the GameController
/// with SceneControl, the player with its Axe, the ground), plus the example's two levels.
/// </summary>
public static class Scenes
{
    public static Utility Utility;
    public static SceneInfo ForestInfo, VillageInfo;

    /// <summary>The assets that live outside the scenes: Utility and each level's SceneInfo.</summary>
    public static void NewAssets(params SceneInfo[] extra)
    {
        ForestInfo = Info("Forest", 1f);
        VillageInfo = Info("Village", 1f);
        Utility = ScriptableObject.CreateInstance<Utility>();
        SceneInfo[] all = new SceneInfo[extra.Length + 2];
        all[0] = ForestInfo; all[1] = VillageInfo;
        extra.CopyTo(all, 2);
        Host.Set(Utility, "sceneInfos", all);
    }

    public static SceneInfo Info(string panelText, float wait, bool withComics = false, int comicsIndex = 0)
    {
        SceneInfo info = ScriptableObject.CreateInstance<SceneInfo>();
        Host.Set(info, "startScenePanelText", new[] { panelText });
        Host.Set(info, "secondsWaitAtStart", wait);
        Host.Set(info, "withComics", withComics);
        Host.Set(info, "comicsIndex", comicsIndex);
        return info;
    }

    public static (string, Action)[] BuildList()
    {
        NewAssets();
        return new (string, Action)[] { ("Intro", Intro), ("Forest", Forest), ("Village", Village) };
    }

    public static GameObject Box(string name, string tag, Vector3 position, Vector2 size, bool trigger, Transform parent = null)
    {
        GameObject go = new GameObject(name) { tag = tag, layer = 10 };
        go.transform.parent = parent;
        go.transform.position = position;
        BoxCollider2D box = go.AddComponent<BoxCollider2D>();
        box.size = size;
        box.isTrigger = trigger;
        return go;
    }

    static Button UIButton(string name, Transform parent, Action onClick)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent;
        Button button = go.AddComponent<Button>();
        button.onClick.AddListener(() => onClick());
        return button;
    }

    public static void Intro()
    {
        Object.Instantiate(Host.Prefab("AudioControl"));
        GameObject canvas = new GameObject("Canvas");
        canvas.AddComponent<RectTransform>();
        Canvas canvasComp = canvas.AddComponent<Canvas>();
        GameObject video = new GameObject("Video");
        video.transform.parent = canvas.transform;
        GameObject introObj = new GameObject("Introduction");
        VideoPlayer player = introObj.AddComponent<VideoPlayer>();
        player.length = 3;
        Introduction intro = introObj.AddComponent<Introduction>();
        Host.Set(intro, "utility", Utility);
        Host.Set(intro, "canvas", canvasComp);
        Host.Set(intro, "videoCanvas", video.AddComponent<CanvasGroup>());
        Host.Set(intro, "settingsPrefab", Host.Prefab("Settings"));
        UIButton("Start", canvas.transform, intro.StartVideo);
        UIButton("Explore", canvas.transform, intro.StartExploreModeButton);
        UIButton("Settings", canvas.transform, intro.LoadSettingsButton);
        UIButton("Quit", canvas.transform, intro.QuitButton);
    }

    /// <summary>What a level's core hands to the objects that the level adds.</summary>
    public class Level
    {
        public SceneControl Control;
        public Interface Face;
        public CamCtrl Cam;
        public PlayerChar Player;
    }

    public static Level Core(SceneInfo info, int tasks)
    {
        Level level = new Level();
        Object.Instantiate(Host.Prefab("AudioControl"));

        GameObject rig = new GameObject("CameraRig");
        level.Cam = rig.AddComponent<CamCtrl>();
        Host.Set(level.Cam, "isMovingHorizontally", true);
        Host.Set(level.Cam, "isMovingVertically", true);
        Host.Set(level.Cam, "camSpeed", 40f);
        Host.Set(level.Cam, "horizLimits", new[] { new Vector2(-40, 40), new Vector2(-40, 40) });
        Host.Set(level.Cam, "vertLimits", new[] { new Vector2(-10, 30), new Vector2(-10, 30) });
        Host.Set(level.Cam, "maxZ", 100f);
        GameObject cam = new GameObject("MainCamera") { tag = "MainCamera" };
        cam.transform.parent = rig.transform;
        cam.transform.localPosition = new Vector3(0, 0, -30);
        cam.AddComponent<Camera>();

        GameObject controller = new GameObject("GameController") { tag = "GameController" };
        level.Control = controller.AddComponent<SceneControl>();
        GameObject canvas = new GameObject("Canvas");
        canvas.AddComponent<RectTransform>();
        canvas.AddComponent<Canvas>();
        level.Face = canvas.AddComponent<Interface>();
        Host.Set(level.Face, "utility", Utility);
        Host.Set(level.Face, "sceneControl", level.Control);
        Host.Set(level.Control, "sceneAdditionalInfo", info);
        Host.Set(level.Control, "utility", Utility);
        Host.Set(level.Control, "iFace", level.Face);
        Host.Set(level.Control, "proximityLevelsCount", 2);
        Host.Set(level.Control, "proximityMultiplier", 10f);
        Host.Set(level.Control, "numberOfTasks", tasks);

        GameObject player = new GameObject("Player") { tag = "Player", layer = 8 };
        player.AddComponent<Health>();
        player.AddComponent<Rigidbody2D>().gravityScale = 10;
        player.AddComponent<BoxCollider2D>().size = new Vector2(2, 7.6f);
        player.AddComponent<SpriteRenderer>();
        GameObject axe = Box("Axe", "Axe", new Vector3(2, 0, 0), new Vector2(3, 3), true, player.transform);
        axe.SetActive(false);
        Animator animator = player.AddComponent<Animator>();
        animator.clipTrigger = "attack";
        animator.clipTriggerLength = 0.3f;
        animator.clipObject = axe;
        animator.clipEndMessage = "AttackEnd";
        level.Player = player.AddComponent<PlayerChar>();
        Host.Set(level.Player, "sceneControl", level.Control);
        Host.Set(level.Player, "utility", Utility);
        Host.Set(level.Player, "deadPrefab", Host.Prefab("PlayerCorpse"));
        Host.Set(level.Player, "moveSpeed", 15f);

        Box("Ground", "Respawn", new Vector3(0, -5, 0), new Vector2(200, 2), false);
        return level;
    }

    public static Gate Gate(Level level, int nextScene, float x)
    {
        GameObject go = Box("GateTo" + nextScene, "Untagged", new Vector3(x, 0, 0), new Vector2(2, 8), true);
        GameObject sprite = new GameObject("GateSprite");
        sprite.transform.parent = go.transform;
        sprite.AddComponent<SpriteRenderer>();
        Gate gate = go.AddComponent<Gate>();
        Host.Set(gate, "nextSceneIndex", nextScene);
        return gate;
    }

    public static Dialogue Npc(Level level, int dialogueIndex, float x)
    {
        Dialogue dialogue = Box("Dialogue" + dialogueIndex, "Untagged", new Vector3(x, 0, 0), new Vector2(2, 8), true).AddComponent<Dialogue>();
        Host.Set(dialogue, "iFace", level.Face);
        Host.Set(dialogue, "utility", Utility);
        Host.Set(dialogue, "dialogueIndex", dialogueIndex);
        return dialogue;
    }

    /// <summary>Two tasks: the Life collectable to the right, and helping the character to the left.</summary>
    public static void Forest()
    {
        Level level = Core(ForestInfo, 2);
        Collectable life = Box("Life", "Untagged", new Vector3(10, -2, 0), new Vector2(1, 1), true).AddComponent<Collectable>();
        Host.Set(life, "typeOfCollectable", "Life");
        Host.Set(life, "sceneControl", level.Control);
        Host.Set(life, "utlity", Utility);
        Host.Set(life, "isTask", true);
        Host.Set(life, "sound", new AudioClip { name = "Pickup" });
        Npc(level, 1, -10);
        Host.Set(level.Control, "gates", new[] { Gate(level, 2, 20) });
        Host.Set(level.Control, "taskContent", new[] { life.gameObject });
    }

    /// <summary>No tasks: its gate back to the forest opens at once.</summary>
    public static void Village()
    {
        Level level = Core(VillageInfo, 0);
        Host.Set(level.Control, "gates", new[] { Gate(level, 1, -20) });
    }
}

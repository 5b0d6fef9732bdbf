/*
 * Plays through dialogues, comics, boss fights and the code-locked gate inside small levels that
 * each Game.Start callback builds. The player moves with Game.Walk and answers with Game.Click.
 * BossScene and CodeScene each bring a level to a checkpoint that two tests continue from, and the
 * static boss and hint fields hand BossScene's objects to those tests. Boss outcomes and collected
 * keys live in the shared Scenes.Utility, which is also tested directly.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class StoryTests
{
    [Fact]
    public void ADialogueFollowsItsIndexesAnimatesAndEndsInTaskCompletion()
    {
        Dialogue dialogue = null;
        GameObject[] adjacent = null;
        Game.Start(1, l =>
        {
            dialogue = Scenes.Npc(l, 1, 5);
            GameObject npc = new GameObject("Npc");
            npc.AddComponent<Animator>();
            adjacent = new[] { new GameObject("Celebrate"), new GameObject("Panic") };
            Host.Set(dialogue, "Npc", npc);
            Host.Set(dialogue, "adjacentAnimations", adjacent);
        });
        // Reaching the first NPC switches to Talk, triggers its talk animation, shows the opening
        // line with its answers and activates the first adjacent animation.
        Game.Walk("d", 0.5f);
        Assert.Equal(State.Talk, SceneControl.GameState);
        Assert.True(dialogue.IsActive);
        Assert.True(Game.Find<Animator>("Npc").WasTriggered("talk"));
        Assert.Contains("Hello! Can you help me?", Game.Texts);
        Assert.Contains("Not now.", Game.Texts);
        Assert.True(adjacent[0].activeInHierarchy);

        // Hello! leads to a single line ending in a period or question mark, and swaps the
        // adjacent animations from the first to the second.
        Game.Click("Hello!");
        Assert.Equal(new[] { "I will find it for you." }, Game.Texts.Where(t => t.EndsWith(".") || t.EndsWith("?")));
        Assert.True(adjacent[1].activeInHierarchy);
        Assert.False(adjacent[0].activeInHierarchy);
        // That closing answer ends the dialogue: play resumes, the level's one task completes, the
        // NPC sleeps, the dialogue collider is disabled and the second animation hides.
        Game.Click("I will find it for you.");
        Assert.Equal(State.Play, SceneControl.GameState);
        Assert.Contains("All task complete", Game.Texts);
        Assert.DoesNotContain("I will find it for you.", Game.Texts);
        Assert.False(dialogue.IsActive);
        Assert.False(dialogue.GetComponent<Collider2D>().enabled);
        Assert.True(Game.Find<Animator>("Npc").WasTriggered("sleep"));
        Assert.False(adjacent[1].activeInHierarchy);
    }

    [Fact]
    public void DialogueInstructionsContinueOpenTheGateAndStartTheFight()
    {
        // The three NPCs exercise three closing instructions in turn: plain continue, opening the
        // gate, and starting the fight with specialMusic.
        Game.Start(1, l =>
        {
            Scenes.Npc(l, 1, 5);
            Scenes.Npc(l, 2, 10);
            Scenes.Npc(l, 3, 15);
            Host.Set(l.Control, "gates", new[] { Scenes.Gate(l, 2, 40) });
            Host.Set(l.Control, "specialMusic", new AudioClip { name = "Battle" });
        });
        Game.Walk("d", 0.5f);
        Game.Click("Not now.");
        Assert.Equal(State.Play, SceneControl.GameState);
        Assert.DoesNotContain("All task complete", Game.Texts);

        Game.Walk("d", 0.4f);
        Assert.Null(Game.Find<SpriteRenderer>("GateSprite"));
        Game.Click("Open the gate");
        Assert.NotNull(Game.Find<SpriteRenderer>("GateSprite"));
        Assert.Equal(State.Play, SceneControl.GameState);

        Game.Walk("d", 0.4f);
        Game.Click("I am not afraid");
        Assert.Equal(State.Play, SceneControl.GameState);
        Assert.Equal("Battle", Game.Audio.music.clip.name);
        Assert.True(Game.Audio.music.isPlaying);
    }

    /// <summary>
    /// Builds a Life pickup at (4, -2) flagged isTask, so collecting it counts as one of the
    /// level's tasks.
    /// </summary>
    static Collectable Task(Scenes.Level l)
    {
        Collectable c = Scenes.Box("Life", "Untagged", new Vector3(4, -2, 0), new Vector2(1, 1), true).AddComponent<Collectable>();
        Host.Set(c, "typeOfCollectable", "Life");
        Host.Set(c, "sceneControl", l.Control);
        Host.Set(c, "utlity", Scenes.Utility);
        Host.Set(c, "isTask", true);
        return c;
    }

    [Fact]
    public void TheLastTaskOfAComicSceneShowsItsPicturesAndCloseComicsResumesAndOpensTheGates()
    {
        // With two tasks, the pickup counts for one and the dialogue's end for the other, so
        // finishing the dialogue completes the last task and starts this scene's comic.
        SceneInfo comicScene = Scenes.Info("Comic", 1f, true, 0);
        Game.Start(2, l =>
        {
            Task(l);
            GameObject npc = new GameObject("Npc");
            npc.AddComponent<Animator>();
            Host.Set(Scenes.Npc(l, 1, 12), "Npc", npc);
            Host.Set(l.Control, "gates", new[] { Scenes.Gate(l, 2, 40) });
        }, comicScene);
        Game.Walk("d", 0.8f);
        Game.Click("Hello!");
        Game.Click("I will find it for you.");
        Assert.True(Game.Find<Animator>("Npc").WasTriggered("sleep"));
        Assert.Equal(State.Talk, SceneControl.GameState);
        // While the comic is set up, the state stays Talk and the camera renders every layer
        // except layer 6.
        Assert.Equal(~(1 << 6), Camera.main.cullingMask);
        Assert.NotNull(Game.Find<Transform>("ComicsRawImage(Clone)"));
        Host.Run(2.7f);
        // The length-6 name filter keeps Comic plus one digit and skips ComicsRawImage(Clone).
        // After 2.7 s only Comic0 exists; it shows its first picture, comic music plays on the
        // background source and music is at 0.3.
        Assert.Equal(new[] { "Comic0" }, Host.Objects.Where(o => o.name.StartsWith("Comic") && o.name.Length == 6).Select(o => o.name));
        Assert.NotNull(Game.Find<SpriteRenderer>("Picture0"));
        Assert.Null(Game.Find<SpriteRenderer>("Picture1"));
        Assert.Equal("ComicMusic", Game.Audio.background.clip.name);
        Assert.Equal(0.3f, Game.Audio.music.volume);

        Game.Click("Look closer.");
        Assert.NotNull(Game.Find<SpriteRenderer>("Picture1"));
        // Closing removes the comic, resumes play, opens the gate and puts music back at full
        // volume.
        Game.Click("Close the comic.");
        Assert.Equal(State.Play, SceneControl.GameState);
        Assert.Null(Game.Find<Comic>());
        Assert.NotNull(Game.Find<SpriteRenderer>("GateSprite"));
        Assert.Equal(1f, Game.Audio.music.volume);
    }

    [Fact]
    public void TheFinalComicPicksTheEndingByBossOutcomesAndItsGameOverReturnsToTheIntro()
    {
        // Outcomes are recorded before the task is collected. One kill and one spare select
        // Comic4, which is the only Dialogue in the scene.
        SceneInfo finale = Scenes.Info("Finale", 1f, true, 10);
        Game.Start(1, l => Task(l), finale);
        Scenes.Utility.AddBossTaskToList(1, true);
        Scenes.Utility.AddBossTaskToList(2, false);
        Game.Walk("d", 0.4f);
        Host.Run(2.7f);
        Assert.NotNull(Game.Find<Dialogue>("Comic4"));
        Assert.Single(Host.Objects, o => o.GetComponent<Dialogue>() != null);
        Game.Click("The end.");
        Assert.Equal("EndingNarration", Game.Audio.narrator.clip.name);
        Assert.True(Game.Audio.narrator.isPlaying);
        Host.Run(5f);
        Assert.Equal(0, Game.Scene);
    }

    [Fact]
    public void BossOutcomesDecideTheFinalComicTheLanternAndWhetherTheListIsFull()
    {
        // Each tuple reads (FinalComicIndex, ResultForLantern, BossTasksListFull) for a list sized
        // by numberOfBossTasks 2; the empty list gives (3, 0, false).
        Utility utility = ScriptableObject.CreateInstance<Utility>();
        Host.Set(utility, "numberOfBossTasks", 2);
        Assert.Equal((3, 0, false), (utility.FinalComicIndex(), utility.ResultForLantern(), utility.BossTasksListFull()));
        // One spare gives index 5 and lantern 0, with the list still one slot short of full.
        utility.AddBossTaskToList(1, false);
        Assert.Equal((5, 0, false), (utility.FinalComicIndex(), utility.ResultForLantern(), utility.BossTasksListFull()));
        // Adding a kill fills both slots and gives index 4 and lantern 1; the lantern equals the
        // number of kills in every case shown here.
        utility.AddBossTaskToList(2, true);
        Assert.Equal((4, 1, true), (utility.FinalComicIndex(), utility.ResultForLantern(), utility.BossTasksListFull()));
        // After clearing, three kills exceed the two configured and still read as full, with index
        // 3 and lantern 3.
        utility.ClearBossTasksList();
        utility.AddBossTaskToList(1, true);
        utility.AddBossTaskToList(2, true);
        utility.AddBossTaskToList(3, true);
        Assert.Equal((3, 3, true), (utility.FinalComicIndex(), utility.ResultForLantern(), utility.BossTasksListFull()));
    }

    static Boss boss;
    static Hint hint;

    /// <summary>
    /// Brings a boss fight to its kill-or-spare point. The fight answer shows a full BossBar, and
    /// three f presses at damageCausedByPlayer 0.3 leave 1 - 0.9 = 0.1. That is expected to end the
    /// fight, complete the task and return to Talk before the 2.7 s wait.
    /// </summary>
    static void BossScene()
    {
        SceneInfo arena = Scenes.Info("Arena", 1f, true, 1);
        Game.Start(1, l =>
        {
            Scenes.Npc(l, 3, 1.5f);
            GameObject go = Scenes.Box("Boss", "Untagged", new Vector3(4, 0, 0), new Vector2(2, 8), true);
            go.AddComponent<Health>();
            go.AddComponent<Animator>();
            go.AddComponent<SpriteRenderer>();
            boss = go.AddComponent<Boss>();
            Host.Set(boss, "deadEnemyPrefab", Host.Prefab("Debris"));
            Host.Set(boss, "sceneControl", l.Control);
            Host.Set(boss, "utility", Scenes.Utility);
            Host.Set(boss, "damageCausedByPlayer", 0.3f);
            Host.Set(boss, "idleSoundIndex", 0);
            Host.Set(boss, "damageSoundIndex", 3);
            GameObject h = new GameObject("BossHint");
            new GameObject("Message").transform.parent = h.transform;
            hint = h.AddComponent<Hint>();
            Host.Set(boss, "hintAfterDesctruction", hint);
            Host.Set(l.Control, "specialMusic", new AudioClip { name = "Battle" });
        }, arena);
        // The boss source starts on Boss0, matching idleSoundIndex 0, and after the third hit
        // holds Boss3, matching damageSoundIndex 3.
        Assert.Equal("Boss0", Game.Audio.boss.clip.name);
        Assert.Null(Game.Bar("BossBar"));
        Game.Walk("d", 0.1f);
        Game.Click("I am not afraid");
        Assert.Equal(1f, Game.Bar("BossBar").fillAmount);
        for (int i = 0; i < 3; i++) { Host.Press("f"); Host.Run(0.4f); }
        Assert.Equal(0.1f, Game.Bar("BossBar").fillAmount, 3);
        Assert.Equal("Boss3", Game.Audio.boss.clip.name);
        Assert.Contains("All task complete", Game.Texts);
        Assert.Equal(State.Talk, SceneControl.GameState);
        Host.Run(2.7f);
    }

    [Fact]
    public void AKilledBossLeavesItsRemainsTriggersItsHintHidesTheBarAndLightsTheLantern()
    {
        BossScene();
        Assert.NotEqual(Color.white, Game.Bar("Lantern").color);
        // Kill is expected to play Boss4, clear the boss sprite and drop Debris. It should also
        // show the hint's Message, remove the bar, turn the lantern white, record killMade and
        // loop the general music again.
        Game.Click("Kill");
        Assert.Equal("Boss4", Game.Audio.boss.clip.name);
        Assert.True(Game.Audio.boss.isPlaying);
        Assert.Equal(Color.clear, boss.GetComponent<SpriteRenderer>().color);
        Assert.NotNull(Game.Find<SpriteRenderer>("Debris(Clone)"));
        Assert.True(hint.transform.GetChild(0).gameObject.activeInHierarchy);
        Assert.Null(Game.Bar("BossBar"));
        Assert.Equal(Color.white, Game.Bar("Lantern").color);
        Assert.True(Scenes.Utility.BossTasks.Single().killMade);
        Assert.Equal("GeneralMusic", Game.Audio.music.clip.name);
        Assert.True(Game.Audio.music.loop);
        Assert.Equal(State.Play, SceneControl.GameState);
    }

    [Fact]
    public void ASparedBossGetsItsHealthBack()
    {
        BossScene();
        // Spare refills the bar to 1, leaves no debris and records killMade false, so the lantern
        // stays unlit.
        Game.Click("Spare");
        Assert.Equal(1f, Game.Bar("BossBar").fillAmount);
        Assert.Null(Game.Find<SpriteRenderer>("Debris(Clone)"));
        Assert.NotEqual(Color.white, Game.Bar("Lantern").color);
        Assert.False(Scenes.Utility.BossTasks.Single().killMade);
    }

    /// <summary>
    /// Places seven keeper NPCs with indexes 500 to 506 and a codeRequired gate. Walking 0.25 s to
    /// each and clicking its Key answer collects Key 1 to Key 7.
    /// </summary>
    static Gate CodeScene()
    {
        Gate gate = null;
        Game.Start(0, l =>
        {
            for (int k = 0; k < 7; k++) { Scenes.Npc(l, 500 + k, 3 + 3 * k); }
            gate = Scenes.Gate(l, 2, 30);
            Host.Set(gate, "codeRequired", true);
            Host.Set(l.Control, "gates", new[] { gate });
        });
        for (int k = 0; k < 7; k++)
        {
            Game.Walk("d", 0.25f);
            Game.Click("Key " + (k + 1));
        }
        return gate;
    }

    static readonly string[] Arrows = { "upArrow", "rightArrow", "downArrow", "leftArrow" };
    /// <summary>
    /// Splits the hint text on ", " and maps each entry to the arrow whose name starts with that
    /// entry in lower case; for example, an entry Left becomes leftArrow, ready for Host.Press.
    /// </summary>
    static string[] Code => Game.Find<TMPro.TextMeshPro>().text.Split(", ", System.StringSplitOptions.RemoveEmptyEntries)
        .Select(k => Arrows.First(a => a.StartsWith(k.ToLower()))).ToArray();

    [Fact]
    public void TheKeepersCodeEnteredRightAtTheLockedGateLoadsTheNextScene()
    {
        CodeScene();
        Assert.Equal(7, Code.Length);
        // Reaching the gate stops time with timeScale 0. After the right seven keys, Success!
        // shows, and 1.1 s later scene 2 is loaded with timeScale back at 1.
        Game.Walk("d", 0.7f);
        Assert.Equal(State.TimeStopped, SceneControl.GameState);
        Assert.Equal(0f, Time.timeScale);
        Host.Run(0.6f);
        string[] code = Code;
        foreach (string key in code) { Host.Press(key); }
        Assert.Contains("Success!", Game.Texts);
        Host.Run(1.1f);
        Assert.Equal(2, Game.Scene);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void AWrongCodeLeavesTheGateWaitingUntilThePlayerStepsAway()
    {
        CodeScene();
        Game.Walk("d", 0.7f);
        Host.Run(0.6f);
        string[] code = Code;
        // Only the last key changes, to the first arrow name that differs from it, so six of the
        // seven keys are still right.
        code[6] = Arrows.First(a => a != code[6]);
        foreach (string key in code) { Host.Press(key); }
        Assert.Contains("Wrong. Step away and come back again", Game.Texts);
        Host.Run(1.1f);
        // After the failure, play resumes but the gate no longer loads scene 2. Stepping 1.2 s
        // away and back makes it stop time again.
        Assert.Equal(State.Play, SceneControl.GameState);
        Game.Walk("d", 0.5f);
        Assert.Equal(1, Game.Scene);
        Game.Walk("a", 1.2f);
        Game.Walk("d", 1.2f);
        Assert.Equal(State.TimeStopped, SceneControl.GameState);
    }

    [Fact]
    public void AKeepersResponseKeepsOneLineAndAddsItsKeyToTheCodeHint()
    {
        Dialogue keeper = null;
        // Keeper 503 answers Key 4. It is set as CurrentDialogue directly so its responses can be
        // read without walking to it.
        Game.Start(0, l => keeper = Scenes.Npc(l, 503, 50));
        Scenes.Utility.CurrentDialogue = keeper;
        // Asking twice must give one distinct line and the same hint text both times, so a
        // repeated request does not add the key again.
        for (int asked = 0; asked < 2; asked++)
        {
            string[] lines = keeper.ResponseOfIndex(0).Single().Content;
            Assert.Single(lines.Distinct());
            string key = lines[0].Substring("Key 4: ".Length);
            Assert.Equal("____________" + key + ", ____________", Game.Find<TMPro.TextMeshPro>().text);
        }
    }

    [Fact]
    public void AnEmptyResponseHidesTheBackgroundOnlyWhileItIsShown()
    {
        // NPC 7 is expected to open with an empty response. The DialogueParent image stays hidden
        // until its first button is clicked and Go on. is shown.
        Game.Start(0, l => Scenes.Npc(l, 7, 5));
        Game.Walk("d", 0.5f);
        UnityEngine.UI.Image background = Game.Bar("DialogueParent(Clone)");
        Assert.False(background.enabled);
        Host.Click(background.transform.GetChild(0).GetChild(0).GetComponent<UnityEngine.UI.Button>());
        Host.Run(0.02f);
        Assert.Contains("Go on.", Game.Texts);
        Assert.True(background.enabled);
    }

    [Fact]
    public void AnInterfaceWithoutSceneControlStillShowsDialogues()
    {
        // No SceneControl is created and the Level holds only the Interface. UpdateDialogueButtons
        // for index 0 with no instruction must still show the opening line.
        Scenes.NewAssets();
        Interface face = null;
        Dialogue npc = null;
        Host.Start(("Talk", () =>
        {
            GameObject canvas = new GameObject("Canvas");
            canvas.AddComponent<RectTransform>();
            face = canvas.AddComponent<Interface>();
            Host.Set(face, "utility", Scenes.Utility);
            npc = Scenes.Npc(new Scenes.Level { Face = face }, 1, 0);
        }));
        Host.Run(0.02f);
        Scenes.Utility.CurrentDialogue = npc;
        face.UpdateDialogueButtons(0, Response.Instruction.None);
        Assert.Contains("Hello! Can you help me?", Game.Texts);
    }
}

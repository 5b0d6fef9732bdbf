/*
 * Tests in-level mechanics, one small level each. Each Game.Start callback builds objects from
 * Scenes.Box boxes whose component settings are set through Host.Set. The test then drives the
 * player with Game.Walk, Host.Press and Host.Run and checks positions, colours, bars, texts and
 * audio clips. Pickup and Breakable are shared builders, and Player reads the currently controlled
 * character from SceneControl.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class WorldTests
{
    static PlayerChar Player => SceneControl.CurrentPlayerChar;

    /// <summary>
    /// Builds a pickup at (x, -2) whose sound is named after its type; for example, Life plays
    /// LifeSound, which the Life test reads back.
    /// </summary>
    static Collectable Pickup(Scenes.Level l, string type, float x, bool isTask = false)
    {
        Collectable c = Scenes.Box(type, "Untagged", new Vector3(x, -2, 0), new Vector2(1, 1), true).AddComponent<Collectable>();
        Host.Set(c, "typeOfCollectable", type);
        Host.Set(c, "sceneControl", l.Control);
        Host.Set(c, "utlity", Scenes.Utility);
        Host.Set(c, "isTask", isTask);
        Host.Set(c, "sound", new AudioClip { name = type + "Sound" });
        return c;
    }

    [Fact]
    public void TasksCountDownTheLastOpensGatesThatTakeTurnsAndAGateLoadsItsScene()
    {
        Gate[] gates = null;
        Game.Start(2, l =>
        {
            Pickup(l, "Life", 5, true);
            Pickup(l, "Life", 10, true);
            gates = new[] { Scenes.Gate(l, 2, 20), Scenes.Gate(l, 2, -20) };
            Host.Set(l.Control, "gates", gates);
        });
        // The first task leaves 2 - 1 = 1 remaining and no gate sprite. The second completes all
        // tasks and opens the gates with GateOpen narration.
        Game.Walk("d", 0.5f);
        Assert.Contains("1 tasks remaining", Game.Texts);
        Assert.Null(Game.Find<SpriteRenderer>("GateSprite"));
        Game.Walk("d", 0.2f);
        Assert.Contains("All task complete", Game.Texts);
        Assert.Equal("GateOpen", Game.Audio.narrator.clip.name);
        // The gates fade in turn. At 0.5 s after opening, the first is mid-fade with alpha between
        // 0.3 and 0.7 while the second is 0. At 0.6 s later, the second is at least 0.5 and the
        // first is back at 0.
        SpriteRenderer first = gates[0].GetComponentsInChildren<SpriteRenderer>()[0], second = gates[1].GetComponentsInChildren<SpriteRenderer>()[0];
        Host.Run(0.5f);
        Assert.Equal(0f, second.color.a);
        Assert.InRange(first.color.a, 0.3f, 0.7f);
        Host.Run(0.6f);
        Assert.InRange(second.color.a, 0.5f, 1f);
        Assert.Equal(0f, first.color.a);

        // Entering a gate loads scene 2, marks the Forest visited and leaves 1 as the current
        // scene index in Utility.
        Game.Walk("d", 1f);
        Assert.Equal(2, Game.Scene);
        Assert.True(Scenes.ForestInfo.Visited);
        Assert.True(Scenes.Utility.CompareCurrentSceneIndex(1));
    }

    [Fact]
    public void TaskCompletionsPastTheCountRepeatTheCompletion()
    {
        // With three tasks, one completion leaves 2 and two more complete all. A fourth call after
        // 2 s shows the completion text again with no count.
        Game.Start(3);
        Game.Level.Control.TaskCompletion();
        Assert.Contains("2 tasks remaining", Game.Texts);
        Game.Level.Control.TaskCompletion();
        Game.Level.Control.TaskCompletion();
        Assert.Contains("All task complete", Game.Texts);
        Host.Run(2f);
        Game.Level.Control.TaskCompletion();
        Assert.Equal(new[] { "All task complete" }, Game.Texts.Where(t => t.Contains("task")));
    }

    [Fact]
    public void AFinalSceneGateStaysShutUntilEveryBossIsDecided()
    {
        // The final-scene gate waits on boss outcomes. With one boss task configured and none
        // recorded, completing the only task leaves its collider off; once one spare is recorded,
        // OpenGates enables it.
        Gate gate = null;
        Game.Start(1, l =>
        {
            gate = Scenes.Gate(l, 2, 10);
            Host.Set(gate, "isForFinalScene", true);
            Host.Set(l.Control, "gates", new[] { gate });
        });
        Host.Set(Scenes.Utility, "numberOfBossTasks", 1);
        Game.Level.Control.TaskCompletion();
        Assert.False(gate.GetComponent<Collider2D>().enabled);
        Scenes.Utility.AddBossTaskToList(3, false);
        Game.Level.Control.OpenGates();
        Assert.True(gate.GetComponent<Collider2D>().enabled);
        Game.Walk("d", 1f);
        Assert.Equal(2, Game.Scene);
    }

    [Fact]
    public void ADuplicateIsASecondCharacterAndTabSwitchesControlAndCamera()
    {
        // The Duplicate pickup adds a second PlayerChar and hands control to it, so walking
        // afterwards leaves the first at its x.
        Game.Start(0, l => Pickup(l, "Duplicate", 4));
        PlayerChar first = Player;
        Game.Walk("d", 0.4f);
        Assert.Equal(2, SceneControl.PlayerCharList.Count);
        PlayerChar second = Player;
        Assert.NotSame(first, second);
        Host.Run(1f);
        float firstX = first.transform.position.x;
        Game.Walk("d", 0.3f);
        Assert.Equal(firstX, first.transform.position.x);

        // Tab gives control back to the first character, and after it walks left the camera's
        // parent matches its x to one decimal place.
        Host.Press("tab");
        Assert.Same(first, Player);
        Game.Walk("a", 2f);
        Host.Run(1f);
        Assert.Equal(first.transform.position.x, Camera.main.transform.parent.position.x, 1);
    }

    [Fact]
    public void LifeJumpSizeAndUpsideDownPickups()
    {
        Game.Start(0, l =>
        {
            Pickup(l, "Life", 4);
            Collectable size = Pickup(l, "Size", 8);
            new GameObject("Factor").transform.parent = size.transform;
            size.transform.GetChild(0).localPosition = new Vector3(0, 0, 2);
            Pickup(l, "UpsideDown", 12);
            Pickup(l, "Jump", 16);
            GameObject deep = Scenes.Box("Ground1", "Untagged", new Vector3(0, -5, 10), new Vector2(200, 2), false);
            deep.layer = 11;
        });
        // From full, 0.5 damage shows 0.5 on the Health bar and the Life pickup refills it to 1; a
        // later 0.3 hit reads 0.7.
        Player.Health.Damage(0.5f);
        Assert.Equal(0.5f, Game.Bar("Health").fillAmount, 3);
        Game.Walk("d", 0.3f);
        Assert.Equal(1f, Game.Bar("Health").fillAmount);
        Assert.Equal("LifeSound", Game.Audio.effects.clip.name);
        Player.Health.Damage(0.3f);
        Assert.Equal(0.7f, Game.Bar("Health").fillAmount, 3);
        // The Size pickup carries a Factor child at local z 2, and after touching it the player's
        // y scale is expected to be 2.
        Game.Walk("d", 0.3f);
        Assert.Equal(2f, Player.transform.localScale.y);
        // UpsideDown is expected to turn the camera to 180 degrees about z, and after Jump and 2 s
        // the player's ProximityIndex reads 1.
        Game.Walk("d", 0.25f);
        Assert.Equal(180f, Camera.main.transform.rotation.eulerAngles.z, 1);
        Game.Walk("d", 0.3f);
        Host.Run(2f);
        Assert.Equal(1, Player.ProximityIndex);
    }

    /// <summary>
    /// Builds a bush with Health whose Damageable takes 0.4 per hit, plays Crack on hits and leaves
    /// Debris when broken.
    /// </summary>
    static Damageable Breakable(Scenes.Level l, bool isTask)
    {
        GameObject go = Scenes.Box("Bush", "Untagged", new Vector3(3, -2, 0), new Vector2(2, 2), true);
        go.AddComponent<SpriteRenderer>();
        go.AddComponent<Health>();
        Damageable d = go.AddComponent<Damageable>();
        Host.Set(d, "utility", Scenes.Utility);
        Host.Set(d, "damageAmount", 0.4f);
        Host.Set(d, "isTask", isTask);
        Host.Set(d, "deadPrefab", Host.Prefab("Debris"));
        Host.Set(d, "damageSound", new AudioClip { name = "Crack" });
        Host.Set(d, "liveSound", new AudioClip { name = "Rustle" });
        return d;
    }

    [Fact]
    public void AxeHitsSoundShowAFadingBarAndBreakingLeavesDebrisAndCompletesTheTask()
    {
        // Worked through from full health 1: the first hit leaves 0.6 on a Bar that is gone 1.5 s
        // later, and the second leaves 0.2 with the bush still standing. The third goes below
        // zero, destroys the bush, drops Debris and completes the only task.
        Game.Start(1, l => Breakable(l, true));
        Host.Press("f");
        Host.Run(0.04f);
        Assert.Equal("Crack", Game.Audio.damageables.clip.name);
        Assert.Equal(0.6f, Game.Bar("Bar").fillAmount, 3);
        Host.Run(1.5f);
        Assert.Null(Game.Find<UnityEngine.UI.Image>("Bar"));
        Host.Press("f");
        Host.Run(0.5f);
        Assert.NotNull(Game.Find<Damageable>());
        Host.Press("f");
        Host.Run(0.1f);
        Assert.Null(Game.Find<Damageable>());
        Assert.NotNull(Game.Find<SpriteRenderer>("Debris(Clone)"));
        Assert.Contains("All task complete", Game.Texts);
    }

    [Fact]
    public void HealthCallsLoweredAboveZeroAndDestroyedAtOrBelowZeroEveryTime()
    {
        // With full health at 1, as the Health bar shows elsewhere, three 0.5 hits take it to 0.5,
        // 0 and -0.5. That gives one lowered call, then two destroyed calls, because reaching zero
        // counts and each later hit repeats it.
        Health health = new GameObject("Thing").AddComponent<Health>();
        int lowered = 0, destroyed = 0;
        health.LoweredCall = () => lowered++;
        health.DestroyedCall = () => destroyed++;
        health.Maximize();
        health.Damage(0.5f);
        health.Damage(0.5f);
        health.Damage(0.5f);
        Assert.Equal((1, 2), (lowered, destroyed));
    }

    [Fact]
    public void ChasingEnemiesStayFrozenAndHarmlessUntilTheChaseSwitchOrTheFight()
    {
        // Both music-chasing enemies keep animator multiplier 0 and deal no damage until the
        // player passes the Chase box, after which both run at 1. Walking back left then takes
        // health from the player and leaves the starter's collider on.
        Enemy chaser = null, starter = null;
        Game.Start(0, l =>
        {
            Enemy Chaser(string name, float x)
            {
                GameObject go = Scenes.Box(name, "Enemy", new Vector3(x, 0, 0), new Vector2(1, 8), false);
                go.AddComponent<Animator>();
                Enemy e = go.AddComponent<Enemy>();
                Host.Set(e, "utility", Scenes.Utility);
                Host.Set(e, "isChasingByMusic", true);
                Host.Set(e, "damageAmount", 0.2f);
                return e;
            }
            chaser = Chaser("Enemy_Chase", 5);
            starter = Chaser("Enemy_Chase_Start", -30);
            GameObject chase = Scenes.Box("Chase", "PlayerAction", new Vector3(10, 0, 0), new Vector2(1, 8), true);
            new GameObject("Code").transform.parent = chase.transform;
            Scenes.Npc(l, 3, -10);
        });
        Game.Walk("d", 0.5f);
        Assert.Equal(1f, Game.Bar("Health").fillAmount);
        Assert.Equal(0f, chaser.GetComponent<Animator>().GetFloat("multiplier"));
        Game.Walk("d", 0.3f);
        Assert.Equal(1f, chaser.GetComponent<Animator>().GetFloat("multiplier"));
        Assert.Equal(1f, starter.GetComponent<Animator>().GetFloat("multiplier"));

        Game.Walk("a", 0.4f);
        Assert.True(Game.Bar("Health").fillAmount < 1f);
        Assert.True(starter.GetComponent<Collider2D>().enabled);
    }

    [Fact]
    public void AFallingHazardWaitsFallsLeavesACopyToFallNextSoundsNearThePlayerAndVanishes()
    {
        // The icicle holds at y 8 through the 0.5 s delay, then falls and lands near y -3 with
        // Thud by 2 s. By 2.5 s it is destroyed, and an already activated copy hangs below 8.
        Game.Start(0, l =>
        {
            GameObject go = Scenes.Box("Icicle", "Falling", new Vector3(10, 8, 0), new Vector2(1, 2), false);
            go.AddComponent<Rigidbody2D>();
            Falling f = go.AddComponent<Falling>();
            Host.Set(f, "selfActivated", true);
            Host.Set(f, "delay", 0.5f);
            Host.Set(f, "timeInterval", 1f);
            Host.Set(f, "destructionTime", 2f);
            Host.Set(f, "fallSound", new AudioClip { name = "Thud" });
        });
        Falling first = Game.Find<Falling>();
        Assert.Equal(8f, first.transform.position.y);
        Host.Run(0.5f);
        Assert.True(first.isActivatedPublic);
        Host.Run(1.5f);
        Assert.Equal("Thud", Game.Audio.effects.clip.name);
        Assert.Equal(-3f, first.transform.position.y, 1);
        Host.Run(0.5f);
        // Unity's overloaded == makes a destroyed component compare equal to null, which
        // Assert.Null would not detect.
        Assert.True(first == null);
        Falling next = Game.Find<Falling>();
        Assert.True(next.isActivatedPublic);
        Assert.True(next.transform.position.y < 8f);
    }

    [Fact]
    public void StandingOnThePlatformSinksItRaisesTheObstacleCompletesTheTaskAndSteppingOffReturnsIt()
    {
        // The player starts above the platform at (10, 8). Standing on it sinks the platform from
        // 2 to 0 and raises the obstacle from 0 to obstacleExtremeY 4 within 2.5 s, completing the
        // task; stepping off returns both within a second.
        Transform platform = null, obstacle = null;
        Game.Start(1, l =>
        {
            GameObject root = new GameObject("Mechanism");
            platform = Scenes.Box("Platform", "Untagged", new Vector3(10, 2, 0), new Vector2(6, 1), false, root.transform).transform;
            new GameObject("Marker").transform.parent = platform;
            platform.GetChild(0).localPosition = new Vector3(0, 0, 0);
            platform.GetChild(0).localScale = new Vector3(6, 1, 1);
            obstacle = Scenes.Box("Obstacle", "Untagged", new Vector3(30, 0, 0), new Vector2(1, 4), false, root.transform).transform;
            Mechanical m = root.AddComponent<Mechanical>();
            Host.Set(m, "sceneControl", l.Control);
            Host.Set(m, "isTask", true);
            Host.Set(m, "platformExtremeY", 2f);
            Host.Set(m, "obstacleExtremeY", 4f);
            l.Player.transform.position = new Vector3(10, 8, 0);
        });
        Host.Run(1f);
        Assert.True(platform.position.y < 1.5f);
        Assert.True(obstacle.position.y > 1f);
        Host.Run(1.5f);
        Assert.Equal(0f, platform.position.y);
        Assert.Equal(4f, obstacle.position.y);
        Assert.Contains("All task complete", Game.Texts);

        Game.Walk("d", 0.5f);
        Host.Run(1f);
        Assert.Equal(2f, platform.position.y);
        Assert.Equal(0f, obstacle.position.y);
    }

    [Fact]
    public void RTurnsTheEnvironmentAQuarterAndOnlyTheFacingSideCollides()
    {
        // Four sides are stacked under the pivot. At the start only side 0 collides, gate 0's
        // collider is on and gate 1's is off.
        GameObject pivot = null;
        Gate[] gates = null;
        Game.Start(0, l =>
        {
            pivot = new GameObject("Pivot");
            for (int i = 0; i < 4; i++) { Scenes.Box("Side" + i, "Untagged", new Vector3(0, 5 * i, 0), new Vector2(4, 1), false, pivot.transform); }
            gates = new[] { Scenes.Gate(l, 2, 30), Scenes.Gate(l, 2, -30) };
            Host.Set(gates[0], "rotatedEnvironmentIndex", 1);
            Host.Set(gates[1], "rotatedEnvironmentIndex", 2);
            Host.Set(l.Control, "gates", gates);
            Host.Set(l.Control, "rotatedEnvironment", true);
            Host.Set(l.Control, "environmentPivot", pivot);
        });
        bool[] Sides() => Enumerable.Range(0, 4).Select(i => pivot.transform.GetChild(i).GetComponent<Collider2D>().enabled).ToArray();
        Assert.Equal(new[] { true, false, false, false }, Sides());
        Assert.True(gates[0].GetComponent<Collider2D>().enabled);
        Assert.False(gates[1].GetComponent<Collider2D>().enabled);

        // During the R turn no side collides and the player is hidden. At 0.6 s after the press
        // the pivot is at 90 degrees about y and only side 1 collides.
        Host.Press("r");
        Host.Run(0.2f);
        Assert.Equal(new[] { false, false, false, false }, Sides());
        Assert.False(Player.GetComponent<SpriteRenderer>().enabled);
        Host.Run(0.4f);
        Assert.Equal(90f, pivot.transform.rotation.eulerAngles.y, 1);
        Assert.Equal(new[] { false, true, false, false }, Sides());
        Assert.True(Player.GetComponent<SpriteRenderer>().enabled);
    }

    [Fact]
    public void HintsShowOnEnteringHideOnLeavingAndTimedOnesGo()
    {
        // The plain hint's message shows inside its box and hides after the player leaves. The
        // timed one, with destructionTimer 1, is destroyed 1 s after the player reaches it.
        Hint Make(string name, float x, float timer)
        {
            GameObject go = Scenes.Box(name, "Untagged", new Vector3(x, 0, 0), new Vector2(2, 8), true);
            new GameObject("Message").transform.parent = go.transform;
            Hint h = go.AddComponent<Hint>();
            Host.Set(h, "destructionTimer", timer);
            return h;
        }
        Hint plain = null, timed = null;
        Game.Start(0, l => { plain = Make("Plain", 5, 0); timed = Make("Timed", -5, 1); });
        GameObject message = plain.transform.GetChild(0).gameObject;
        Assert.False(message.activeInHierarchy);
        Game.Walk("d", 0.3f);
        Assert.True(message.activeInHierarchy);
        Game.Walk("d", 0.5f);
        Assert.False(message.activeInHierarchy);

        Game.Walk("a", 1.1f);
        Assert.True(timed.transform.GetChild(0).gameObject.activeInHierarchy);
        Host.Run(1f);
        Assert.True(timed == null);
    }

    [Fact]
    public void EyesTurnToTheControlledCharacter()
    {
        // An owl at x 10 has eyes EyeL and EyeR. With the player to its left the first eye points
        // near 90 degrees, and after the player walks past, the second points near 270.
        Follower follower = null;
        Game.Start(0, l =>
        {
            GameObject owl = new GameObject("Owl");
            owl.AddComponent<Animator>();
            new GameObject("EyeL").transform.parent = owl.transform;
            new GameObject("EyeR").transform.parent = owl.transform;
            owl.transform.position = new Vector3(10, 0, 0);
            follower = owl.AddComponent<Follower>();
            Host.Set(follower, "followingWithEyes", true);
        });
        Assert.InRange(follower.transform.GetChild(0).rotation.eulerAngles.z, 85f, 95f);
        Game.Walk("d", 1.4f);
        Host.Run(0.2f);
        Assert.InRange(follower.transform.GetChild(1).rotation.eulerAngles.z, 265f, 275f);
    }
}

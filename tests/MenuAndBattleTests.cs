using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuAndBattleTests
{
    [Fact]
    public void AfterADialogueTheMenuPausesTogglesItsPanelsReachesEveryVolumeAndPlayResumes()
    {
        Damageable bush = null;
        Game.Start(0, l =>
        {
            Scenes.Npc(l, 1, 5);
            GameObject go = Scenes.Box("Bush", "Untagged", new Vector3(-20, -2, 0), new Vector2(2, 2), true);
            go.AddComponent<Health>();
            bush = go.AddComponent<Damageable>();
            Host.Set(bush, "utility", Scenes.Utility);
            Host.Set(bush, "liveSound", new AudioClip { name = "Rustle" });
        });
        Game.Walk("d", 0.5f);
        Game.Click("Not now.");
        Host.Press("f");
        Host.Click(Game.Find<Button>("Menu"));
        Assert.Equal(State.Menu, SceneControl.GameState);
        Assert.Equal(0f, Time.timeScale);
        Assert.False(Game.Audio.player.isPlaying);
        Assert.Equal(1f, Game.Find<CanvasGroup>("menuCanvas(Clone)").alpha);
        Assert.Equal(0f, Game.Find<CanvasGroup>("gamePlayCanvas(Clone)").alpha);

        Assert.Null(Game.Find<Slider>("MusicSlider"));
        Host.Click(Game.Find<Button>("Settings"));
        Assert.Equal(0.8f, Game.Find<Slider>("MusicSlider").value);
        Host.Click(Game.Find<Button>("Credits"));
        Assert.Null(Game.Find<Slider>("MusicSlider"));
        Assert.Contains("Credits", Game.Texts);
        Host.Click(Game.Find<Button>("Settings"));
        Assert.DoesNotContain("Credits", Game.Texts);
        Host.Slide(Game.Find<Slider>("MusicSlider"), 0.2f);
        Host.Slide(Game.Find<Slider>("EffectsSlider"), 0.5f);
        Assert.Equal((0.2f, 0.2f), (Game.Audio.music.volume, Scenes.Utility.GetMusicVolume()));
        Assert.Equal((0.5f, 0.5f, 0.5f), (Game.Audio.damageables.volume, Scenes.Utility.GetEffectsVolume(), bush.GetComponent<AudioSource>().volume));

        Host.Click(Game.Find<Button>("Play"));
        Assert.Equal(State.Play, SceneControl.GameState);
        Assert.Equal(1f, Time.timeScale);
        Assert.True(Game.Audio.player.isPlaying);
        float x = SceneControl.CurrentPlayerChar.transform.position.x;
        Game.Walk("d", 0.2f);
        Assert.True(SceneControl.CurrentPlayerChar.transform.position.x > x);

        Host.Click(Game.Find<Button>("Quit"));
        Assert.True(Host.QuitRequested);
    }

    [Fact]
    public void TheFinalBattleRunsThornsHandsAndScalesUntilLesoviksHealthIsGone()
    {
        GameObject scales = null;
        Game.Start(1, l =>
        {
            Scenes.Npc(l, 4, 0);
            Host.Set(l.Control, "specialMusic", new AudioClip { name = "FinalMusic" });
            GameObject parent = new GameObject("LesovikParent");
            GameObject lesovik = new GameObject("Lesovik");
            lesovik.transform.parent = parent.transform;
            lesovik.AddComponent<Animator>();
            new GameObject("Body").transform.parent = lesovik.transform;
            new GameObject("Head").transform.parent = lesovik.transform;
            LesovikDamage hurt = Scenes.Box("Hurtbox", "Untagged", new Vector3(0, 4, 0), new Vector2(2, 6), true, lesovik.transform).AddComponent<LesovikDamage>();
            Host.Set(hurt, "utility", Scenes.Utility);
            GameObject scalesParent = new GameObject("ScalesParent");
            scales = new GameObject("Scales");
            scales.transform.parent = scalesParent.transform;
            scales.AddComponent<Animator>();
            for (int i = 0; i < 5; i++) { new GameObject("Part" + i).transform.parent = scales.transform; }
            scales.transform.GetChild(4).localPosition = new Vector3(5, 0, 0);
            GameObject onScales = new GameObject("LesovikOnScales");
            new GameObject("Anchor").transform.parent = onScales.transform;
            GameObject zone = Scenes.Box("ScalesZone", "PlayerAction", new Vector3(0, 0, 0), new Vector2(30, 8), true);
            new GameObject("Code").transform.parent = zone.transform;
            zone.transform.GetChild(0).localPosition = new Vector3(0, 1, 0);
            Battle battle = l.Control.gameObject.AddComponent<Battle>();
            Host.Set(hurt, "battleControl", battle);
            Host.Set(battle, "playerTransform", l.Player.transform);
            Host.Set(battle, "utility", Scenes.Utility);
            Host.Set(battle, "lesovik", lesovik);
            Host.Set(battle, "scalesPrefab", scales);
            Host.Set(battle, "lesovikWhileScales", onScales);
            Host.Set(battle, "birdsWhileScales", new GameObject("Birds"));
        });
        Battle fight = Game.Level.Control.GetComponent<Battle>();
        Game.Click("Face me");
        Assert.Equal(Battle.Phase.Thorn, fight.phasePublic);
        Assert.Equal("FinalMusic", Game.Audio.music.clip.name);
        Assert.Equal(1f, Game.Bar("BossBar").fillAmount);
        Host.Run(2.5f);
        Weapon thorn = Game.Find<Weapon>("Thorn(Clone)");
        Assert.NotNull(thorn);
        Host.Run(1.6f);
        Assert.True(thorn == null);

        void HitUntil(System.Func<bool> done)
        {
            for (int i = 0; i < 400 && !done(); i++) { Host.Press("f"); Host.Run(0.5f); }
        }
        Game.Walk("a", 0.07f);
        HitUntil(() => fight.phasePublic != Battle.Phase.Thorn);
        Assert.Equal(Battle.Phase.Hand, fight.phasePublic);
        Assert.InRange(Game.Bar("BossBar").fillAmount, 0.7f, 0.75f);
        Host.Run(0.04f);
        Assert.Null(Game.Find<Weapon>("Thorn(Clone)"));
        Host.Run(6.5f);
        Assert.NotNull(Game.Find<Transform>("HandA(Clone)"));

        HitUntil(() => fight.phasePublic != Battle.Phase.Hand);
        Assert.Equal(Battle.Phase.None, fight.phasePublic);
        Assert.Null(Game.Find<Transform>("HandA(Clone)"));
        Host.Run(2.1f);
        Assert.Equal(Battle.Phase.Scales, fight.phasePublic);
        Assert.Equal(5f, SceneControl.CurrentPlayerChar.transform.position.x, 1);
        Assert.Null(Game.Find<Transform>("Lesovik"));
        Game.Walk("a", 0.6f);
        Assert.Equal("Scales_Left", scales.GetComponent<Animator>().CurrentState);
        Host.Run(15f);
        Assert.Equal(Battle.Phase.Thorn, fight.phasePublic);

        Game.Walk("d", 0.2f);
        HitUntil(() => Game.Texts.Contains("All task complete"));
        Assert.Contains("All task complete", Game.Texts);
        Assert.Equal(0f, Game.Bar("BossBar").fillAmount);
    }
}

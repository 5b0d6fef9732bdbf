/*
 * Drives the intro and level-start flow from the outside. Each test starts a scene list with
 * Host.Start or Game.Start, sometimes after seeding shared progress in Scenes.Utility. It then
 * steps time with Host.Run and acts through clicks, sliders and held keys. Finally it checks
 * texts, audio sources and the loaded scene index through Game. Scenes.Utility, SceneControl and
 * the single AudioControl are shared across scenes, so each test begins from a fresh start.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StartTests
{
    [Fact]
    public void IntroResetsProgressSetsVolumesAndItsVideoEndLoadsTheFirstLevel()
    {
        // The list is built before progress is seeded, so the cleared boss tasks and Forest flag
        // asserted below must come from starting and running the intro for 0.1 s.
        var buildList = Scenes.BuildList();
        Scenes.Utility.AddBossTaskToList(1, true);
        Scenes.ForestInfo.MarkVisitedOrNot(true);
        Host.Start(buildList);
        Host.Run(0.1f);
        Assert.Empty(Scenes.Utility.BossTasks);
        Assert.False(Scenes.ForestInfo.Visited);

        Host.Click(Game.Find<Button>("Settings"));
        // Both sliders open at 0.8. After they are moved, music is expected at 0, and the effects
        // value 0.4 is expected on the boss source and in Utility too.
        Assert.Equal((0.8f, 0.8f), (Game.Find<Slider>("MusicSlider").value, Game.Find<Slider>("EffectsSlider").value));
        Host.Slide(Game.Find<Slider>("MusicSlider"), 0f);
        Host.Slide(Game.Find<Slider>("EffectsSlider"), 0.4f);
        Host.Click(Game.Find<Button>("Back"));
        Assert.Null(Game.Find<Slider>("MusicSlider"));
        Assert.Equal(0f, Game.Audio.music.volume);
        Assert.Equal(0.4f, Game.Audio.boss.volume);
        Assert.Equal(0.4f, Scenes.Utility.GetEffectsVolume());

        Host.Click(Game.Find<Button>("Start"));
        Assert.Equal(1f, Game.Find<CanvasGroup>("Video").alpha);
        // The video shows at full alpha. The scene is still 0 after 2.9 s and 1 after another 0.2
        // s, so the first level loads between 2.9 and 3.1 s after Start.
        Host.Run(2.9f);
        Assert.Equal(0, Game.Scene);
        Host.Run(0.2f);
        Assert.Equal(1, Game.Scene);
    }

    [Fact]
    public void ExploreMarksScenesVisitedSparesEveryBossAndLoadsTheFirstLevelAndQuitQuits()
    {
        Host.Start(Scenes.BuildList());
        // With two boss tasks configured, Explore is expected to record both as spared and to mark
        // the Village visited on the way to scene 1.
        Host.Set(Scenes.Utility, "numberOfBossTasks", 2);
        Host.Run(0.1f);
        Host.Click(Game.Find<Button>("Explore"));
        Host.Run(0.02f);
        Assert.Equal(1, Game.Scene);
        Assert.True(Scenes.VillageInfo.Visited);
        Assert.Equal(2, Scenes.Utility.BossTasks.Count(b => !b.killMade));

        Host.Start(Scenes.BuildList());
        Host.Click(Game.Find<Button>("Quit"));
        Assert.True(Host.QuitRequested);
    }

    [Fact]
    public void LevelStartShowsThePanelFreezesCharactersUntilTheWaitAndCountsTasks()
    {
        Scenes.NewAssets();
        Host.Start(("Intro", Scenes.Intro), ("Forest", Scenes.Forest));
        Host.Run(0.02f);
        // Forest is loaded directly while d is held. At 0.5 s the title text and general music are
        // on, yet the player is still at x 0 with physics off.
        UnityEngine.SceneManagement.SceneManager.LoadScene(1);
        Host.Hold("d");
        Host.Run(0.5f);
        Assert.Contains("Forest", Game.Texts);
        Assert.True(Game.Audio.music.isPlaying);
        Assert.Equal("GeneralMusic", Game.Audio.music.clip.name);
        Assert.Equal(0f, SceneControl.CurrentPlayerChar.transform.position.x);
        Assert.False(SceneControl.CurrentPlayerChar.GetComponent<Rigidbody2D>().simulated);

        // By 1.1 s in total the wait is over, play has resumed and the held key has moved the
        // player right.
        Host.Run(0.6f);
        Assert.Equal(State.Play, SceneControl.GameState);
        Assert.True(SceneControl.CurrentPlayerChar.transform.position.x > 0);
        Assert.Contains("2  tasks remaining", Game.Texts);
    }

    [Fact]
    public void ALevelWithoutTasksOpensItsGatesAtOnce()
    {
        Game.Start(0, l => Host.Set(l.Control, "gates", new[] { Scenes.Gate(l, 2, 10) }));
        Assert.Contains("No tasks here", Game.Texts);
        Assert.True(Game.Find<SpriteRenderer>("GateSprite") != null);
        Assert.Equal("GateOpen", Game.Audio.narrator.clip.name);
    }

    [Fact]
    public void ARevisitHidesTasksOpensGatesAndPlacesThePlayerAtTheGateBack()
    {
        Scenes.NewAssets();
        Scenes.Utility.SetPreviousSceneIndex(2);
        Host.Start(("Intro", Scenes.Intro), ("Forest", Scenes.Forest), ("Village", Scenes.Village));
        Host.Run(0.02f);
        Scenes.ForestInfo.MarkVisitedOrNot(true);
        UnityEngine.SceneManagement.SceneManager.LoadScene(1);
        Host.Run(1.1f);
        Assert.Null(Game.Find<Collectable>());
        // A revisit from previous scene index 2 puts the player at x 20 instead of the x 0 of a
        // first visit, and no task count is shown.
        Assert.Equal(20f, SceneControl.CurrentPlayerChar.transform.position.x);
        Assert.DoesNotContain(Game.Texts, t => t.Contains("tasks"));
        // The player stands in the gate back, which waits until the player is 10 units away.
        Assert.Equal(1, Game.Scene);
        Game.Walk("a", 1f);
        Game.Walk("d", 1.2f);
        Assert.Equal(2, Game.Scene);
    }

    [Fact]
    public void OneAudioControlKeepsTheMusicAcrossScenesAndALevelMayStopItForItsNoise()
    {
        Game.Start(0, l =>
        {
            // withoutGeneralMusic together with a Wind backgroundNoise leaves only the background
            // source playing on the one AudioControl.
            Host.Set(l.Control, "withoutGeneralMusic", true);
            Host.Set(l.Control, "backgroundNoise", new AudioClip { name = "Wind" });
        });
        AudioControl kept = Game.Audio;
        Assert.Single(Host.Objects, o => o.GetComponent<AudioControl>() != null);
        Assert.False(kept.music.isPlaying);
        Assert.True(kept.background.isPlaying);
        Assert.Equal("Wind", kept.background.clip.name);

        UnityEngine.SceneManagement.SceneManager.LoadScene(2);
        Host.Run(0.1f);
        Assert.Same(kept, Game.Audio);
        Assert.Single(Host.Objects, o => o.GetComponent<AudioControl>() != null);
        Assert.True(kept.music.isPlaying);
        Assert.False(kept.background.isPlaying);
    }

    [Fact]
    public void EvaluationPlaysTheFanfareShowsTheEndingOfTheBossOutcomesAndReturnsToTheIntro()
    {
        Game.Start(0, l => Scenes.Box("Evaluate", "Untagged", new Vector3(0, 50, 0), new Vector2(1, 1), true)
            .AddComponent<Button>().onClick.AddListener(l.Control.GameEvaluation));
        // One kill and one spare are expected to give Ending 4, matching FinalComicIndex 4 for the
        // same mix in StoryTests; 10 s later the intro is back.
        Scenes.Utility.AddBossTaskToList(1, true);
        Scenes.Utility.AddBossTaskToList(2, false);
        Host.Click(Game.Find<Button>("Evaluate"));
        Host.Run(0.6f);
        Assert.Equal("Fanfare", Game.Audio.effects.clip.name);
        Assert.True(Game.Audio.effects.isPlaying);
        Assert.Equal(new[] { "Ending 4" }, Game.Texts.Where(t => t.StartsWith("Ending")));
        Host.Run(10f);
        Assert.Equal(0, Game.Scene);
    }
}

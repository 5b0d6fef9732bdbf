using System.Linq;
using UnityEngine;
using Xunit;

public class PlayerTests
{
    static PlayerChar Player => SceneControl.CurrentPlayerChar;
    static Vector3 At => Player.transform.position;

    static GameObject Spring(Scenes.Level l)
    {
        Scenes.Box("Spring", "Spring", new Vector3(0, -3.5f, 0), new Vector2(6, 1), false);
        GameObject deep = Scenes.Box("Ground1", "Untagged", new Vector3(0, -5, 10), new Vector2(200, 2), false);
        deep.layer = 11;
        return deep;
    }

    static void DoubleJump(float gap)
    {
        Host.Press("space");
        Host.Run(gap);
        Host.Press("space");
        Host.Run(3f);
    }

    [Fact]
    public void WalksFacesJumpsAndSwingsTheAxeAgainOnlyAfterTheSwing()
    {
        Game.Start(0);
        Game.Walk("d", 0.5f);
        Assert.InRange(At.x, 6f, 8f);
        Assert.True(Player.transform.localScale.x > 0);
        Game.Walk("a", 0.2f);
        Assert.True(Player.transform.localScale.x < 0);

        float ground = At.y;
        Host.Press("space");
        Host.Run(0.3f);
        Assert.True(At.y > ground + 5);
        Host.Run(1.5f);
        Assert.Equal(ground, At.y, 1);

        Host.Press("f");
        Assert.True(Player.transform.GetChild(0).gameObject.activeInHierarchy);
        Assert.Equal("PlayerAttack", Game.Audio.player.clip.name);
        Game.Audio.player.Stop();
        Host.Run(0.1f);
        Host.Press("f");
        Assert.False(Game.Audio.player.isPlaying);
        Host.Run(0.3f);
        Assert.False(Player.transform.GetChild(0).gameObject.activeInHierarchy);
        Host.Press("f");
        Assert.True(Game.Audio.player.isPlaying);
    }

    [Fact]
    public void ADoubleJumpOnASpringReachesTheNextDepthLayerAndLightsTheSpringsIcon()
    {
        Game.Start(0, l => Spring(l));
        Host.Run(0.1f);
        Assert.Equal(Color.white, Game.Bar("Springs").color);
        DoubleJump(0.06f);
        Assert.Equal(1, Player.ProximityIndex);
        Assert.Equal(10f, At.z);
        Assert.Equal(-0.2f, At.y, 1);
        Assert.Equal(~(1 << 11), (int)Player.GetComponent<Rigidbody2D>().excludeLayers);
        Assert.Equal("Rendering0", Player.GetComponent<SpriteRenderer>().sortingLayerName);
        Assert.Equal("PlayerTeleport", Game.Audio.player.clip.name);
    }

    [Fact]
    public void ASecondPressTooLateOrOffASpringKeepsTheLayer()
    {
        Game.Start(0, l => Spring(l));
        DoubleJump(0.34f);
        Assert.Equal(0, Player.ProximityIndex);
        Game.Walk("d", 0.5f);
        DoubleJump(0.06f);
        Assert.Equal(0, Player.ProximityIndex);

        Game.Start(0);
        Host.Run(0.1f);
        Assert.NotEqual(Color.white, Game.Bar("Springs").color);
        DoubleJump(0.06f);
        Assert.Equal(0, Player.ProximityIndex);
    }

    [Fact]
    public void DepthLayersSetTheBodysLayerAndCountSortingLayersBackwardsAndWrap()
    {
        Game.Start(0, l =>
        {
            Host.Set(l.Control, "proximityLevelsCount", 3);
            l.Player.transform.position = new Vector3(0, 0, 20);
        });
        Assert.Equal(2, Player.ProximityIndex);
        Assert.Equal(~(1 << 12), (int)Player.GetComponent<Rigidbody2D>().excludeLayers);
        Assert.Equal("Rendering0", Player.GetComponent<SpriteRenderer>().sortingLayerName);
        Player.ProximityChange();
        Assert.Equal(0, Player.ProximityIndex);
        Assert.Equal(0f, At.z);
        Assert.Equal("Rendering2", Player.GetComponent<SpriteRenderer>().sortingLayerName);

        Game.Start(0, l => Host.Set(l.Control, "proximityLevelsCount", 1));
        Assert.Equal("Rendering0", Player.GetComponent<SpriteRenderer>().sortingLayerName);
    }

    [Fact]
    public void TheCameraFollowsWithinItsLimitsAndActionTriggersOffsetItAndChangeThePlayer()
    {
        Game.Start(0, l =>
        {
            GameObject cameraAction = Scenes.Box("CameraAction", "CameraAction", new Vector3(10, 0, 0), new Vector2(1, 8), true);
            new GameObject("Code").transform.parent = cameraAction.transform;
            cameraAction.transform.GetChild(0).localPosition = new Vector3(0, 0, 1400);
            GameObject speed = Scenes.Box("Speed", "PlayerAction", new Vector3(-10, 0, 0), new Vector2(1, 8), true);
            new GameObject("Code").transform.parent = speed.transform;
            speed.transform.GetChild(0).localPosition = new Vector3(0, 30, 0);
        });
        Game.Walk("d", 1f);
        Host.Run(2.5f);
        Transform cam = Camera.main.transform;
        Assert.Equal(14f, cam.localPosition.x);
        Assert.Equal(At.x, cam.parent.position.x, 1);

        Game.Walk("d", 3f);
        Host.Run(1f);
        Assert.Equal(40f, cam.parent.position.x);

        Game.Walk("a", 4.6f);
        float from = At.x;
        Game.Walk("a", 0.5f);
        Assert.Equal(15f, from - At.x, 0);
    }

    [Fact]
    public void AnEnemyHitFlashesKnocksBackAndLowersTheHealthBar()
    {
        Game.Start(0, l => Host.Set(Scenes.Box("Enemy", "Enemy", new Vector3(5, 0, 0), new Vector2(2, 8), false).AddComponent<Enemy>(), "damageAmount", 0.3f));
        Host.Hold("d");
        Host.Run(0.3f);
        Assert.NotNull(Game.Find<Hit>());
        Assert.Equal(0.7f, Game.Bar("Health").fillAmount, 3);
        Assert.Equal(Color.red, Player.GetComponent<SpriteRenderer>().color);
        float x = At.x;
        Host.Run(0.1f);
        Host.Release("d");
        Assert.True(At.x < x);
        Host.Run(0.5f);
        Assert.Null(Game.Find<Hit>());
    }

    [Fact]
    public void AHeavyFastFallDiesLeavesACorpseShowsGameOverAndReloadsWithFullHealth()
    {
        Game.Start(0, l =>
        {
            GameObject rock = Scenes.Box("Rock", "Falling", new Vector3(0, 40, 0), new Vector2(2, 2), false);
            rock.AddComponent<Rigidbody2D>().mass = 400;
        });
        Host.Run(3f);
        Assert.True(SceneControl.CurrentPlayerChar == null);
        Assert.NotNull(Game.Find<SpriteRenderer>("PlayerCorpse(Clone)"));
        Assert.Equal(State.GameOver, SceneControl.GameState);
        Host.Run(3f);
        Assert.Equal(-3f, Game.Find<Transform>("PlayerCorpse(Clone)").position.y, 1);
        Assert.Contains("Game over", Game.Texts);
        Assert.Equal("GameOver", Game.Audio.player.clip.name);
        Host.Run(4f);
        Assert.DoesNotContain("Game over", Game.Texts);
        Host.Run(1.2f);
        Assert.Equal(1f, Game.Bar("Health").fillAmount);
        Assert.NotNull(SceneControl.CurrentPlayerChar);
    }

    [Fact]
    public void FallingBelowTheWorldKills()
    {
        Game.Start(0, l => l.Player.transform.position = new Vector3(150, 0, 0));
        Host.Run(4f);
        Assert.True(SceneControl.CurrentPlayerChar == null);
        Assert.Equal(State.GameOver, SceneControl.GameState);
    }
}

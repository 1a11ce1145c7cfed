/*
 * Plays the swing mode: touches grab a rope or push the swing, the right key lets go, and moving
 * the player below the ropes makes it fall. A fall uses a heart first, then a bird rescue when one
 * is available, and only then ends in the swing store.
 */
using UnityEngine;
using Xunit;

public class SwingTests : GameTest
{
    /// <summary>Swing mode: the monkey starts on Rope1 at x 0; the ropes hang 6 apart.</summary>
    void Swing() { Run("set MainCamera Cam.isSwingThing true", "frames 2"); }

    /// <summary>
    /// The name of the rope the player hangs from, or null while in the air.
    /// </summary>
    static string Rope { get { return Cam.Instance.lastHinge == null ? null : Cam.Instance.lastHinge.connectedBody.name; } }

    [Fact]
    public void A_swing_round_lets_go_grabs_falls_with_a_heart_falls_without_and_ends_in_the_store()
    {
        Swing();
        Assert.Equal("Rope1", Rope);
        Run("touch 500 300");
        // A touch while hanging pushes the swing, giving 3.2,0.5.
        Assert.Equal(new Vector2(3.2f, 0.5f), Body.velocity);
        Run("hold right", "release right");
        Assert.True(Cam.Instance.didLetGo);
        Assert.Null(Rope);

        Run("set Player Transform.position 5,0,0", "touch 500 300");
        Assert.Equal("Rope2", Rope);
        Assert.Equal(1, Cam.Instance.grabCount);
        Assert.Equal(1, PlayerPrefs.GetInt("HighscoreSwing"));
        Assert.Equal("grabSound", Sounds[^1]);

        Run("hold right", "release right", "set Player Transform.position 7,-11,0", "frames 1");
        // The fall at height -11 uses the one heart; 2.1 seconds later the player is back at the
        // spot and rope of the last grab, and the grab is not counted again.
        Assert.Equal(0, Cam.Instance.heartCount);
        Run("wait 2.1");
        Assert.False(Shown("SwingStoreView"));
        Assert.Equal(new Vector3(5, 0, 0), Player.transform.position);
        Assert.Equal("Rope2", Rope);
        Assert.Equal(1, Cam.Instance.grabCount);

        Run("hold right", "release right", "set Player Transform.position 7,-11,0", "wait 2.1");
        Assert.True(Shown("SwingStoreView"));
        Assert.Equal("1 swing", Label("StoreSwing"));
        Assert.Equal("0", Label("StoreBananasSwing"));
        Assert.Equal("highscore: 1 swing", Label("HighscoreSwing"));
    }

    [Fact]
    public void A_tap_in_the_air_grabs_the_nearest_rope_in_reach_but_not_the_one_just_let_go()
    {
        Swing();
        // A touch right after letting go does not regrab Rope1, at x 100 no rope is in reach, and
        // at x 10 the player grabs Rope3.
        Run("hold right", "release right", "touch 500 300");
        Assert.Null(Rope);
        Run("set Player Transform.position 100,0,0", "touch 500 300");
        Assert.Null(Rope);
        Run("set Player Transform.position 10,0,0", "touch 500 300");
        Assert.Equal("Rope3", Rope);
        Assert.Equal(1, Cam.Instance.grabCount);
    }

    [Theory]
    [InlineData("set MainCamera Cam.hasCNPCARD true", 9)]
    [InlineData("set DataService DataService.powerUpType pepe", 0.1f)]
    public void With_no_heart_left_one_bird_rescue_comes_before_the_store(string rescuer, float rescueSeconds)
    {
        // Either a card or the pepe power-up gives one rescue, lasting 9 or 0.1 seconds, that
        // returns the player to Rope1; the next fall opens the store.
        Run(rescuer);
        Swing();
        Run("set MainCamera Cam.heartCount 0", "hold right", "release right", "set Player Transform.position 3,-11,0", "frames 1");
        Assert.True(Player.didUseBird);
        Run("wait " + rescueSeconds);
        Assert.False(Player.isUsingBird);
        Assert.Equal("Rope1", Rope);
        Assert.False(Shown("SwingStoreView"));

        Run("hold right", "release right", "set Player Transform.position 3,-11,0", "wait 2.1");
        Assert.True(Shown("SwingStoreView"));
        Assert.Equal("0 swings", Label("StoreSwing"));
    }
}

/*
 * Follows the main round from the play button to the store, and checks the taps, release paths and
 * one-run bonuses along the way. Each tap pushes the body forward or back depending on its height,
 * and the rope release must have the same effects whichever input causes it.
 */
using UnityEngine;
using Xunit;

public class RoundTests : GameTest
{
    [Fact]
    public void A_round_runs_from_the_play_button_to_the_store()
    {
        // Two taps at the starting height give 20 each, so the velocity is 40,0.
        Run("frames 2", "call MainCamera Cam.play", "press space", "press space");
        Assert.Equal(new Vector2(40, 0), Body.velocity);
        Run("press right", "set Player Transform.position 42,-4,0", "frames 1");
        Assert.Equal("42m", Label("CurrentDistance"));
        Land();
        Assert.True(Shown("StoreView"));
        Assert.Equal("42m", Label("StoreDistance"));
        Assert.Equal("10", Label("StoreBananas"));
        Assert.Equal("+10", Label("StoreBonus"));
        Assert.Equal("highscore: 42m", Label("Highscore"));
        Assert.Equal("4", Label("PlaysNum"));
    }

    [Fact]
    public void After_a_reset_the_next_run_starts_without_the_menu()
    {
        // Resetting the player starts the next run straight away: the menu stays hidden and the
        // autoStart key is deleted.
        Run("frames 2", "call Player Player.reset", "frames 2");
        Assert.False(Shown("MainMenu"));
        Assert.Equal("false", Cam.Instance.showMenu.name);
        Assert.False(PlayerPrefs.HasKey("autoStart"));
    }

    [Theory]
    [InlineData(0, 20)]
    [InlineData(4, -2)]
    public void A_tap_pushes_forward_below_height_3_and_back_above_it(float height, float speed)
    {
        Run("frames 2", "call MainCamera Cam.play", "set Player Transform.position 0," + height + ",0", "press space");
        Assert.Equal(new Vector2(speed, 0), Body.velocity);
    }

    [Fact]
    public void A_tap_with_the_buttons_hidden_pushes_once()
    {
        // Hiding the buttons must not let one tap push twice; the single push is 20.
        Run("frames 2", "call MainCamera Cam.play", "call MainCamera Cam.hideButtons", "press space");
        Assert.Equal(new Vector2(20, 0), Body.velocity);
    }

    [Theory]
    [InlineData("call Handle Handle.letGo")]
    [InlineData("press right")]
    [InlineData("swipe 100 300 200 300")]
    public void The_three_release_paths_are_the_same_release(string release)
    {
        // Each release must cut the rope, play the fly and jump sounds last, remove the handle and
        // the player's box collider, and open the power-up choice.
        Run("frames 2", "call MainCamera Cam.play", release, "frames 1");
        Assert.True(Shown("PowerUpsView"));
        Assert.True(Player.didCutRope);
        Assert.Equal(1f, Body.angularDrag);
        Assert.Equal(new[] { "flySound", "jumpSound" }, Sounds[^2..]);
        Assert.Null(Find("Handle"));
        Assert.Null(Player.GetComponent<BoxCollider2D>());
    }

    [Fact]
    public void The_rope_counts_as_cut_only_with_the_menu_hidden()
    {
        Run("frames 2", "call Handle Handle.letGo", "frames 1");
        Assert.False(Player.didCutRope);
        Assert.NotNull(Player.GetComponent<BoxCollider2D>());
    }

    [Fact]
    public void Run_bonuses_apply_to_one_run_only()
    {
        // The gravity, size and bananas bonuses are read and deleted at startup, so they shape
        // this run while the reset one goes back to scale 1 and one banana each.
        Run("pref float gravity 50", "pref float size 2", "pref float bananas 3", "frames 2");
        Assert.Equal(1.5f, Body.gravityScale);
        Assert.False(PlayerPrefs.HasKey("gravity") || PlayerPrefs.HasKey("size") || PlayerPrefs.HasKey("bananas"));
        Run("call MainCamera Cam.play", "press right", "trigger Player Banana1");
        Assert.Equal(2f, Player.transform.localScale.x);
        Assert.Equal("3", Label("CurrentBananas"));

        Run("call Player Player.reset", "frames 2", "press right", "trigger Player Banana1");
        Assert.Equal(1f, Body.gravityScale);
        Assert.Equal(1f, Player.transform.localScale.x);
        Assert.Equal("1", Label("CurrentBananas"));
    }
}

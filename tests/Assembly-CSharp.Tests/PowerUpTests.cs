/*
 * Covers the power-ups: each test adds one to the owned list or sets it as the current type,
 * releases the rope, then drives input or time and reads the player's body, sprite, sounds and
 * views.
 */
using UnityEngine;
using Xunit;

public class PowerUpTests : GameTest
{
    [Fact]
    public void A_power_up_is_chosen_in_flight_and_used()
    {
        Run("call DataService DataService.powerUps.Add bomb");
        Release();
        Assert.True(Shown("PowerUpsView"));
        Run("call Player Player.selectPowerUp bomb");
        Assert.False(Shown("PowerUpsView"));
        Assert.False(Shown("BombButton"));
        Assert.Equal("bomb", DataService.Instance.powerUpType);
        Run("press space");
        Assert.True(Player.didExplode);
        Assert.Equal("explodedMonkey", Player.GetComponent<SpriteRenderer>().sprite.name);
        // The bomb set off by the space key sets the velocity to 8,8.
        Assert.Equal(new Vector2(8, 8), Body.velocity);
        Assert.Contains("bombSound", Sounds);
    }

    [Fact]
    public void The_spring_leaves_one_collider_with_the_springy_material()
    {
        Run("call DataService DataService.powerUps.Add spring");
        Release();
        Run("call Player Player.selectPowerUp spring", "frames 1");
        Assert.Null(Player.GetComponent<PolygonCollider2D>());
        Assert.Equal("Springy", Player.GetComponent<CircleCollider2D>().sharedMaterial.name);
    }

    [Fact]
    public void A_power_up_not_owned_is_refused()
    {
        Run("call DataService DataService.powerUps.Add bomb");
        Release();
        // Jet is not in the owned list, so the choice is refused and the view stays open for
        // another pick.
        Run("call Player Player.selectPowerUp jet");
        Assert.Equal("none", DataService.Instance.powerUpType);
        Assert.True(Shown("PowerUpsView"));
        Assert.True(Shown("JetButton"));
    }

    [Theory]
    [InlineData("jet", "press space", 50, 0)]
    [InlineData("jet", "click 900 200", 50, 0)]
    [InlineData("bomb", "press space", 8, 8)]
    [InlineData("bomb", "click 900 200", 8, 2)]
    public void Jet_and_bomb_act_once_whichever_input_comes_first(string powerUp, string first, float x, float y)
    {
        Run("call DataService DataService.powerUps.Add " + powerUp);
        Release();
        // The first input decides the push (for the bomb a click gives 8,2 and the key 8,8); the
        // other input that follows changes nothing, so each power-up fires once.
        Run("call Player Player.selectPowerUp " + powerUp, "frames 1", first, "press space", "click 900 200", "frames 1");
        Assert.Equal(new Vector2(x, y), Body.velocity);
    }

    [Fact]
    public void The_jet_flame_goes_3_seconds_after_the_release()
    {
        Run("set DataService DataService.powerUpType jet");
        Release();
        Run("press space");
        Assert.NotNull(Player.theJet);
        Run("wait 3");
        Assert.True(Player.theJet == null);
    }

    [Fact]
    public void Nimbus_steers_within_heights_minus_3_and_20_for_10_seconds()
    {
        Run("set DataService DataService.powerUpType nimbus");
        Release();
        // Holding up for nine frames gives an upward speed of 0.1; the height is then clamped to
        // 20 at the top and -3 at the bottom, with the vertical speed zeroed.
        Run("hold up", "frames 9");
        Assert.Equal(0.1f, Body.velocity.y, 3);
        Run("release up", "set Player Transform.position 10,25,0", "frames 1");
        Assert.Equal(20, Body.position.y);
        Assert.Equal(0, Body.velocity.y);
        Run("set Player Transform.position 10,-5,0", "frames 1");
        Assert.Equal(-3, Body.position.y);
        // Ten seconds later the steering has ended: the height is no longer clamped and gravity
        // scale 1 is back.
        Run("wait 10", "set Player Transform.position 10,25,0", "frames 1");
        Assert.Equal(25, Body.position.y);
        Assert.Equal(1, Body.gravityScale);
    }

    [Fact]
    public void The_mushroom_grows_to_51_shakes_on_landing_and_shrinks_back()
    {
        Run("call DataService DataService.powerUps.Add mushroom");
        Release();
        Run("call Player Player.selectPowerUp mushroom", "wait 4");
        Assert.Equal(51, Player.scaleSize);
        Assert.Equal(51f, Player.transform.localScale.x);
        Run("collide Player Ground");
        Assert.True(Player.isShaking);
        // After landing the player shrinks back to scale 1, but the store opens later than the
        // usual 2.1 seconds, only after two more.
        Run("set Player Rigidbody2D.velocity 0,0", "wait 2.1");
        Assert.Equal(1f, Player.transform.localScale.x);
        Assert.False(Shown("StoreView"));
        Run("wait 2");
        Assert.True(Shown("StoreView"));
    }
}

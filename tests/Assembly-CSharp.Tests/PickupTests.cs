/*
 * Checks what pickups triggered on the player do to the on-screen counts and the saved
 * preferences, then lands the round and reads the stored totals back. Some tests seed preferences
 * first and reset the player for a second run, to show which rewards are paid only once.
 */
using UnityEngine;
using Xunit;

public class PickupTests : GameTest
{
    /// <summary>
    /// The eight letters of the normal mode; seeding the first seven leaves only iLetter to
    /// complete the set.
    /// </summary>
    static readonly string[] Letters = { "sLetter", "aLetter", "rLetter", "uLetter", "tLetter", "oLetter", "bLetter", "iLetter" };

    [Fact]
    public void A_run_picks_up_bananas_a_coin_and_the_last_letter_and_gets_the_bonus_once()
    {
        foreach (string letter in Letters[..7]) Run("pref int " + letter + " 1");
        Release();
        Run("trigger Player Banana1", "trigger Player Banana2", "trigger Player Coin", "trigger Player iLetter");
        Assert.Equal("2", Label("CurrentBananas"));
        Assert.Equal("Got I", Player.gotLetter);
        Assert.Equal(1, PlayerPrefs.GetInt("coinCount"));
        Run("frames 40");
        Assert.True(Find("Stars(Clone)").GetComponent<Renderer>().material.color.a < 0.05f);
        Land();
        // Expected total: the two bananas picked, the 10 a landing adds (the +10 store bonus in
        // the round tests) and the 10000 all-letters bonus.
        Assert.Equal(2 + 10 + 10000, PlayerPrefs.GetInt("bananaNum"));
        Assert.Equal("All letters Bonus, +10000 bananas!", Label("AlertText"));
        Assert.True(Shown("MarkI"));

        // The second run starts with the set still complete but adds only the landing 10, so the
        // letter bonus is not paid again.
        Run("call Player Player.reset", "frames 2", "press right");
        Land();
        Assert.Equal(2 + 10 + 10000 + 10, PlayerPrefs.GetInt("bananaNum"));
    }

    [Fact]
    public void A_run_counts_200_bananas_at_most_each_adding_the_banana_bonus_on_screen()
    {
        Run("pref float bananas 3");
        Release();
        // With the stored bonus each banana counts 3, so from 199 the first banana reaches the 200
        // cap and the second is refused and stays in the scene.
        Run("set Player Player.bananasToAdd 199", "trigger Player Banana1", "trigger Player Banana2");
        Assert.Equal("3", Label("CurrentBananas"));
        Assert.True(Shown("Banana2"));
        Land();
        Assert.Equal(200 + 10, PlayerPrefs.GetInt("bananaNum"));
    }

    [Fact]
    public void A_coin_is_taken_only_while_none_of_its_kind_is_stored()
    {
        Run("pref int coinCount 1");
        Release();
        // A big coin is already stored, so the gold Coin is left in the scene while the silver one
        // is taken and counted.
        Run("trigger Player Coin", "trigger Player CoinSilver", "frames 1");
        Assert.NotNull(Find("Coin"));
        Assert.Null(Find("CoinSilver"));
        Assert.Equal(1, PlayerPrefs.GetInt("coinCount"));
        Assert.Equal(1, PlayerPrefs.GetInt("smallCoinCount"));
        Assert.Equal("Coin!", Player.gotLetter);
        Run("wait 2");
        Assert.False(Player.flashMessage);
    }

    [Fact]
    public void A_collected_letter_is_gone_from_the_next_run_in_either_mode()
    {
        Release();
        Run("trigger Player sLetter", "call Player Player.reset", "frames 2");
        Assert.Null(Find("sLetter"));
        Assert.NotNull(Find("aLetter"));

        Run("set MainCamera Cam.isSwingThing true", "trigger Player nSwingLetter");
        Assert.Equal("Got N", Player.gotLetter);
        Run("call Player Player.reset", "frames 2");
        Assert.Null(Find("nSwingLetter"));
    }

    [Fact]
    public void The_all_letters_bonus_is_paid_once_in_each_mode()
    {
        Run("frames 2");
        foreach (string letter in Letters) Run("pref int " + letter + " 1");
        foreach (string letter in new[] { "bSwingLetter", "iSwingLetter", "tSwingLetter", "cSwingLetter", "oSwingLetter", "i2SwingLetter", "nSwingLetter" })
            Run("pref int " + letter + " 1");
        // Each update is called twice to show the 10000 bonus is paid once per mode, not once per
        // call.
        Run("call MainCamera Cam.updateLetters", "call MainCamera Cam.updateLetters");
        Assert.Equal(10000, PlayerPrefs.GetInt("bananaNum"));
        Run("call MainCamera Cam.updateLettersSwing", "call MainCamera Cam.updateLettersSwing");
        Assert.Equal(20000, PlayerPrefs.GetInt("bananaNum"));
        Assert.True(Shown("SwingMarkN"));
    }
}

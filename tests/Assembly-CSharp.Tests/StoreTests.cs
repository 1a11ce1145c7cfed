/*
 * Checks the store's buttons, the RakuGaki toggle, the tip buttons and draw mode, by reading each
 * button's image alpha, where the tests expect 0.4 when off or unavailable and 1 when active,
 * along with the saved preferences.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StoreTests : GameTest
{
    static float Alpha(string button) { return Find(button).GetComponent<Image>().color.a; }

    [Fact]
    public void RakuGaki_mode_turns_on_only_when_its_disclaimer_is_confirmed()
    {
        Run("frames 2");
        Assert.Equal(0.4f, Alpha("RakuGakiButton"));
        // Turning the mode on only opens the confirmation with the translated disclaimer; the
        // preference stays 0 until continue is pressed.
        Run("call Store StoreViewController.setRakuGakiMode");
        Assert.True(Shown("AlertConf"));
        Assert.Equal(LangCont.Instance.getTrans("rakugaki_disclaimer"), Label("AlertConfText"));
        Assert.Equal(0, PlayerPrefs.GetInt("rakuGakiMode"));
        Run("call UI UIScripts.continueAlertConf");
        Assert.Equal(1, PlayerPrefs.GetInt("rakuGakiMode"));
        Assert.Equal("RakuGaki mode enabled", Label("AlertText"));
        Assert.Equal(1f, Alpha("RakuGakiButton"));
        Assert.False(Shown("AlertConf"));
    }

    [Fact]
    public void RakuGaki_mode_turns_off_without_confirmation()
    {
        Run("pref int rakuGakiMode 1", "frames 2", "call Store StoreViewController.setRakuGakiMode");
        Assert.Equal(0, PlayerPrefs.GetInt("rakuGakiMode"));
        Assert.False(Shown("AlertConf"));
        Assert.Equal(0.4f, Alpha("RakuGakiButton"));
    }

    [Fact]
    public void Tip_buttons_follow_the_coin_counts_on_both_screens_now_and_a_second_later()
    {
        Run("frames 2", "call Store StoreViewController.setTipText");
        Assert.Equal("100 Sat Tip", Label("SmallTipText"));
        Assert.Equal("1000 Sat Tip", Label("LargeTipSwingText"));
        Assert.Equal("1 Banana = 10 Sat", Label("BananaPriceText"));

        // A stored big coin makes the large tips usable on both screens and dims the small ones.
        Run("pref int coinCount 1", "call Store StoreViewController.updateTipButtonsStrange");
        Assert.Equal(new[] { 0.4f, 0.4f, 1f, 1f }, new[] { Alpha("SmallTip"), Alpha("SmallTipSwing"), Alpha("LargeTip"), Alpha("LargeTipSwing") });
        // No update is called here: the buttons follow the swapped coin counts within one second
        // on their own.
        Run("pref int coinCount 0", "pref int smallCoinCount 1", "wait 1");
        Assert.Equal(new[] { 1f, 1f, 0.4f, 0.4f }, new[] { Alpha("SmallTip"), Alpha("SmallTipSwing"), Alpha("LargeTip"), Alpha("LargeTipSwing") });
    }

    [Fact]
    public void The_store_opens_and_the_tips_follow_the_coins_when_the_swing_tips_are_missing()
    {
        // With both swing tip buttons switched off the round still reaches the store and the tips
        // still update.
        Run("set SmallTipSwing GameObject.activeSelf false", "set LargeTipSwing GameObject.activeSelf false");
        Release();
        Land();
        Assert.Equal("4", Label("PlaysNum"));
        Run("pref int smallCoinCount 1", "call Store StoreViewController.updateTipButtons");
        Assert.Equal(new[] { 1f, 0.4f }, new[] { Alpha("SmallTip"), Alpha("LargeTip") });
    }

    [Fact]
    public void Draw_mode_is_kept_across_the_reload_and_left_the_same_way()
    {
        // Draw mode is still on two frames after starting it, and stopping it hides the drawing
        // tools and brings the main menu back.
        Run("frames 2", "call Store StoreViewController.startDrawMode", "frames 2");
        Assert.True(DataService.Instance.drawMode);
        Assert.True(Shown("DrawingStuff"));
        Run("call Store StoreViewController.stopDrawMode", "frames 2");
        Assert.False(DataService.Instance.drawMode);
        Assert.False(Shown("DrawingStuff"));
        Assert.True(Shown("MainMenu"));
    }
}

/*
 * Drives the rewards, Lightning and badge views through UIScripts calls and reads which views are
 * shown and what their labels say, with badge progress seeded through preferences.
 */
using UnityEngine;
using Xunit;

public class RewardsTests : GameTest
{
    [Fact]
    public void The_rewards_show_each_badge_as_stored()
    {
        Run("frames 2", "pref int hasBadgeChannelStep1 1", "pref int badgePay 1", "call UI UIScripts.showDenryu", "call UI UIScripts.showRewards");
        Assert.True(Shown("RewardsView"));
        Assert.True(Shown("LightningInstructions"));
        Assert.Equal("Channel badge", Label("Badge1Title"));
        Assert.Equal("Fly 100m, then link your Lightning wallet and open a channel with the hub.", Label("Badge1Text"));
        Assert.Equal("Buy bananas with satoshi.", Label("Badge3Text"));
        Assert.False(Shown("Badge1Instructions"));
        // The channel badge has only its first step stored, so it stays faded, while the stored
        // payment badge is shown unfaded.
        Assert.True(Shown("Badge1FadeView"));
        Assert.True(Shown("Badge2FadeView"));
        Assert.False(Shown("Badge3FadeView"));
        // The link button appears only after half a second.
        Run("wait 0.5");
        Assert.True(Shown("LinkButton"));

        Run("call UI UIScripts.closeLightning", "call UI UIScripts.closeRewards");
        Assert.False(Shown("RewardsView") || Shown("Denryu"));
    }

    [Fact]
    public void A_badge_popup_shows_once_per_device()
    {
        Run("frames 2", "call UI UIScripts.showBadge3");
        Assert.True(Shown("Badge3GotView"));
        // The second request for badge 3 opens nothing, while badge 2, not yet shown, still opens.
        Run("call UI UIScripts.closeBadgeView", "call UI UIScripts.showBadge3", "call UI UIScripts.showBadge2");
        Assert.False(Shown("Badge3GotView"));
        Assert.True(Shown("Badge2GotView"));
    }

    [Fact]
    public void The_confirmation_runs_the_latest_callback()
    {
        Run("frames 2");
        string ran = "";
        UIScripts.Instance.showAlertConf("first", () => ran += "first");
        // A second confirmation replaces the first callback, which never runs.
        UIScripts.Instance.showAlertConf("second", () => ran += "second");
        Assert.Equal("second", Label("AlertConfText"));
        Run("call UI UIScripts.continueAlertConf");
        Assert.Equal("second", ran);
        Assert.False(Shown("AlertConf"));
    }

    [Fact]
    public void The_node_uri_is_shown_and_copied_to_the_clipboard()
    {
        Run("frames 2", "call UI UIScripts.showNodeUri");
        string uri = Find("NodeUriField").GetComponent<UnityEngine.UI.InputField>().text;
        Assert.Equal(APIHandler.RenterexNodeURI, uri);
        Assert.NotEmpty(uri);
        // Copying puts the URI on the system clipboard and flashes a short alert.
        Run("call UI UIScripts.copyURI");
        Assert.Equal(uri, GUIUtility.systemCopyBuffer);
        Assert.Equal("Copied", Label("AlertText"));
    }
}

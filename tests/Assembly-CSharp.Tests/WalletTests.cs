/*
 * Drives the Lightning wallet link through the host's wallet and device commands, checking the
 * linking state, the link buttons, the stored public key and the channel badge. Linking stores the
 * node's key and then polls the channel: state 1 while it opens, 2 once it has capacity, 0 when
 * unlinked or reset.
 */
using UnityEngine;
using Xunit;

public class WalletTests : GameTest
{
    const string Wallet = "com.lightning.denryu";

    /// <summary>The link offered (the first channel step done), the wallet installed and linked.</summary>
    void Link(string capacity)
    {
        // Installs the wallet, starts the link, lets the wallet report the channel with the given
        // capacity and return its node, then gives focus back.
        Run("pref int hasBadgeChannelStep1 1", "frames 10", "install " + Wallet, "call LNLink LNLink.LinkLNWallet",
            "wallet channel 02node " + capacity, "wallet return 02node", "focus true", "frames 3");
    }

    [Fact]
    public void Linking_a_wallet_polls_the_channel_until_it_is_open_and_gives_the_badge()
    {
        Run("frames 10");
        Assert.False(Shown("LinkButton"));
        Link("0");
        Assert.Equal("02node", PlayerPrefs.GetString("user_pub_key"));
        Assert.Equal(1, Cam.Instance.linkingState);
        Assert.Equal("Opening channel...", Label("LinkButtonText"));

        // Once the channel has capacity, the next poll within 10.1 seconds moves to state 2 and
        // awards the badge.
        Run("wallet channel 02node 50000", "wait 10.1");
        Assert.Equal(2, Cam.Instance.linkingState);
        Assert.True(Shown("Badge1GotView"));
        Assert.Equal(1, PlayerPrefs.GetInt("badgeChannel"));
        Assert.True(Shown("UnlinkButton"));
        Assert.False(Shown("LinkButton"));

        Run("call LNLink LNLink.resetLink");
        Assert.Equal("", PlayerPrefs.GetString("user_pub_key"));
        Assert.Equal(0, Cam.Instance.linkingState);
        Assert.True(Shown("LinkButton"));
        Assert.False(Shown("UnlinkButton"));
    }

    [Fact]
    public void Unlinking_while_the_channel_opens_stops_the_polling()
    {
        Link("0");
        // Unlinking while the channel opens stops the polls, so the later one does not move the
        // state.
        Run("call LNLink LNLink.unlinkWallet", "wait 10.1");
        Assert.Equal(0, Cam.Instance.linkingState);
        Assert.Equal("Link your Lightning wallet", Label("LinkButtonText"));
    }

    [Fact]
    public void A_node_the_server_does_not_know_is_forgotten_and_the_link_offered_again()
    {
        // A stored key the server does not know is cleared within half a second.
        Run("pref string user_pub_key 02gone", "wait 0.5");
        Assert.Equal("", PlayerPrefs.GetString("user_pub_key"));
        Assert.Equal(0, Cam.Instance.linkingState);
        Assert.True(Shown("LinkButton"));
        Assert.Equal("Link your Lightning wallet", Label("LinkButtonText"));
    }

    [Fact]
    public void The_link_needs_the_hub_info_and_the_wallet_app()
    {
        // With an empty hub URI the link stops at an alert before any URL is opened; without the
        // app it opens its store page instead of starting the wallet.
        Run("frames 2", "set API APIHandler.HUBURI ", "call LNLink LNLink.LinkLNWallet");
        Assert.Equal("Error getting hub info please check your network connection and try again", Label("AlertText"));
        Assert.Empty(Application.openedURLs);

        Run("frames 2", "call API APIHandler.Start", "frames 2", "call LNLink LNLink.LinkLNWallet");
        Assert.Equal(new[] { "https://play.google.com/store/apps/details?id=" + Wallet }, Application.openedURLs);
        Assert.Empty(AndroidDevice.started);
        Assert.False(Cam.Instance.shouldCheckIntent);

        Run("install " + Wallet, "call LNLink LNLink.LinkLNWallet");
        Assert.Contains("extra android.intent.extra.TEXT=lnurl:" + APIHandler.HUBURI + "?callback=" + Application.identifier, AndroidDevice.started[0].ToString());
        Assert.True(Cam.Instance.shouldCheckIntent);
    }

    [Fact]
    public void The_channel_badge_is_given_once()
    {
        Run("pref int badgeChannel 1");
        Link("50000");
        Assert.Equal(2, Cam.Instance.linkingState);
        Assert.False(Shown("Badge1GotView"));
    }
}

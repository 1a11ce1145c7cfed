/*
 * Starts the game from the example script and from duplicated singletons, checking the answers the
 * host gives and which copy becomes the instance.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void The_example_round_reaches_the_store_and_a_bad_line_is_answered()
    {
        string[] answers = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "../../../../../examples/Play/round.txt")).Select(host.Run).ToArray();
        Assert.Contains("StoreDistance Text.text = 42m", answers);
        Assert.Contains("Highscore Text.text = highscore: 42m", answers);
        // An unknown command is answered with an error line instead of stopping the run.
        Assert.StartsWith("error: unknown command 'jump'", host.Run("jump"));
        Assert.Equal("PlaysNum Text.text = 4", host.Run("get PlaysNum Text.text"));
    }

    [Fact]
    public void A_copy_woken_before_the_old_one_goes_stays_the_instance()
    {
        Run("frames 2");
        foreach (string name in new[] { "Handle", "LNLink", "Store", "Player" })
        {
            // The copy is made before the original is destroyed, so each singleton must keep the
            // clone.
            UnityEngine.Object.Instantiate(Find(name));
            UnityEngine.Object.Destroy(Find(name));
        }
        Run("frames 1");
        Assert.All(new UnityEngine.Object[] { Handle.Instance, LNLink.Instance, StoreViewController.Instance, Player.Instance },
            instance => Assert.True(instance != null && instance.name.EndsWith("(Clone)")));
    }
}

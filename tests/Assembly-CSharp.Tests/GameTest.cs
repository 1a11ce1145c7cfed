using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine's state is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the game as the example does: the scene, the server stand-in and the commands.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly Host host = new Host();

    /// <summary>Runs command lines, each of which must succeed; returns the last one's answer.</summary>
    protected string Run(params string[] lines)
    {
        string answer = "";
        foreach (string line in lines)
        {
            answer = host.Run(line);
            Assert.False(answer.StartsWith("error:"), line + ": " + answer);
        }
        return answer;
    }

    protected static GameObject Find(string name) { return Engine.Objects.FirstOrDefault(o => o.name == name); }

    protected static bool Shown(string name) { return Find(name).activeSelf; }

    protected static string Label(string name) { return Find(name).GetComponent<Text>().text; }

    protected static Player Player { get { return Player.Instance; } }

    protected static Rigidbody2D Body { get { return Player.GetComponent<Rigidbody2D>(); } }

    /// <summary>The names of the clips the monkey has played, in order.</summary>
    protected static string[] Sounds { get { return Player.effects.played.Select(c => c.name).ToArray(); } }

    /// <summary>Play pressed and the rope let go with the right arrow key.</summary>
    protected void Release() { Run("frames 2", "call MainCamera Cam.play", "press right"); }

    /// <summary>The monkey lands and comes to rest, and the store has had time to open.</summary>
    protected void Land(float seconds = 2.1f) { Run("collide Player Ground", "set Player Rigidbody2D.velocity 0,0", "wait " + seconds); }

    public void Dispose() { host.Dispose(); }
}

using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// Each test starts the scene as the player builds it, on its own PlayerPrefs file; no script may throw.
public abstract class GameTest : IDisposable
{
    protected GameTest()
    {
        PlayerPrefs.open(Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json"));
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        Engine.exceptions.Clear();
    }

    public void Dispose()
    {
        Assert.Empty(Engine.exceptions);
    }

    /// Starts "main" and runs its first frame (a later launch unless firstLaunch); returns what the game printed.
    protected static string start(bool firstLaunch = false)
    {
        if (!firstLaunch) PlayerPrefs.SetInt("first", 1);
        return captured(() => { Host.start("main"); Host.step(); });
    }

    /// Runs player commands, one per line, and returns what they and the game printed.
    protected static string run(string commands)
    {
        return captured(() => { foreach (string line in commands.Split('\n')) Console.Write(Host.command(line)); });
    }

    protected static string captured(Action action)
    {
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        try { action(); }
        finally { Console.SetOut(console); }
        return output.ToString();
    }

    protected static T find<T>() where T : UnityEngine.Object
    {
        return UnityEngine.Object.FindObjectOfType<T>();
    }
}

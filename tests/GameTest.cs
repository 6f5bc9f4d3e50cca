using System;
using System.IO;
using System.Linq;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as the host does, from a fresh engine, and waits out the splash; a test fails
/// when the run added to Engine.Exceptions.
/// </summary>
public abstract class GameTest : IDisposable
{
    readonly TextWriter console = Console.Out;
    readonly StringWriter printed = new StringWriter();

    protected GameTest()
    {
        Engine.Reset();
        GameManager.isRestart = false;
        FB.LogOut();
        foreach (var name in new[] { "FB_FIRST_NAME", "FB_LAST_NAME", "FB_USER_ID" })
        {
            Environment.SetEnvironmentVariable(name, null);
        }
        Console.SetOut(printed);
        Scenes.Register();
        Engine.Start();
        Engine.Run(3.5f);
    }

    public void Dispose()
    {
        Console.SetOut(console);
        Assert.Empty(Engine.Exceptions);
    }

    /// <summary>What the game and its stand-ins printed so far.</summary>
    protected string Printed => printed.ToString();

    protected static void Tap(string name)
    {
        Assert.Null(Program.Tap(name));
    }

    protected static GameObject Find(string name)
    {
        return Engine.Objects.First(o => o.name == name);
    }

    protected static bool Shown(string name)
    {
        return Engine.Objects.Any(o => o.name == name && o.activeInHierarchy);
    }

    protected static string TextOf(string name)
    {
        return Find(name).GetComponent<Text>().text;
    }
}

using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the game afresh through the host's builder, as the program does: settings
// cleared, the game's statics back to a first start, the scene "Game" loaded.
public abstract class GameTest : IDisposable
{
    protected readonly StringWriter log = new StringWriter();
    readonly StringWriter errors = new StringWriter();

    protected GameTest()
    {
        PlayerPrefs.DeleteAll();
        Console.SetOut(log);
        Console.SetError(errors);
        StartAt(null);
    }

    // Nothing the engine caught and logged may have gone wrong.
    public void Dispose() => Assert.Equal("", errors.ToString());

    protected static SCR_Gameplay Game => SCR_Gameplay.instance;

    protected static SCR_Player Player => Game.player.GetComponent<SCR_Player>();

    // Starts the game again as a new process would, with the given level saved; a level above 0
    // opens the menu.
    protected static void StartAt(int? level)
    {
        if (level.HasValue) PlayerPrefs.SetInt("currentLevel", level.Value);
        foreach (var name in new[] { "skipMenu", "skipPanelUnlockNewSKin", "isEndless" })
        {
            typeof(SCR_Gameplay).GetField(name, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).SetValue(null, false);
        }
        StoryBase.StoryShowing = false;
        DifficultEndlessManager.dontSpawn = false;
        Engine.mouse = false;
        Host.Start();
    }

    protected static void Run(params string[] commands)
    {
        foreach (var command in commands)
        {
            Assert.Null(Host.Run(command));
        }
    }

    protected static GameObject Shown(string name) => GameObject.Find(name);
}

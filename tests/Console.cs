using System;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game afresh for each test and drives it with the console's typed commands.</summary>
public abstract class Console_ : IDisposable
{
    protected Console_()
    {
        Program.Start();
        UnityEngine.Random.InitState(7);
    }

    /// <summary>No script may have failed along the way.</summary>
    public void Dispose() => Assert.Equal(0, Engine.errors);

    protected static void Run(params string[] lines) { foreach (var line in lines) Program.Run(line); }
    protected static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();
    protected static int Count(string name) => Engine.Live().Count(g => g.name == name);
    protected static Manager Manager => Find<Manager>("Manager");
    protected static UpgradeManager Upgrades => Find<UpgradeManager>("Manager");
    protected static PlayerData Player => Manager.Player.GetComponent<PlayerData>();
    protected static Vector3 At => Manager.Player.transform.position;

    /// <summary>Holds A or D until the player passes x, jumping where a step blocks the way.</summary>
    protected static void Walk(float x)
    {
        string key = x > At.x ? "D" : "A";
        Run("hold " + key);
        for (int i = 0, stuck = 0; i < 3000 && (key == "D" ? At.x < x : At.x > x); i++)
        {
            float before = At.x;
            Engine.Frame();
            stuck = At.x == before ? stuck + 1 : 0;
            if (stuck > 3) Run("press Space");
        }
        Run("release " + key, "wait 0.04");
    }

    protected static void ToHome() => Run("click Play", "wait 1.1");

    /// <summary>From the Lobby to the Game scene, with a gun from the merchant.</summary>
    protected static void Sail()
    {
        ToHome();
        Walk(17);
        Run("press E", "click Upgrade1", "wait 0.1");
        Walk(40);
        Run("press E", "wait 1.1");
    }
}

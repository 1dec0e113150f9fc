using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from a clean engine and empty PlayerPrefs, at a scene built by the host.
public abstract class GameTest
{
    protected GameTest()
    {
        PlayerPrefs.DeleteAll();
    }

    protected static void Load(string scene)
    {
        Program.Start(scene);
    }

    protected static void Run(params string[] commands)
    {
        foreach (string command in commands)
        {
            Program.Run(command);
        }
    }

    // What the game logs while the action runs.
    protected static string Logged(Action action)
    {
        TextWriter console = Console.Out;
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }
        return log.ToString();
    }

    // Runs frames until done holds or the frames run out.
    protected static bool RunUntil(Func<bool> done, int frames)
    {
        for (int i = 0; i < frames && !done(); i++)
        {
            Run("frames 1");
        }
        return done();
    }

    // Every enemy on screen takes hits until it dies. Enemies spawned this frame have not started yet, hence
    // the frame first.
    protected static void KillAll()
    {
        Run("frames 1");
        foreach (Enemy enemy in UnityEngine.Object.FindObjectsOfType<Enemy>())
        {
            while (enemy.hitPoints > 0)
            {
                enemy.TakeDamage(Vector2.right);
            }
        }
    }

    protected static Transform[] Named(string name)
    {
        return UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.name == name).ToArray();
    }
}

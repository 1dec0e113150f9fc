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
}

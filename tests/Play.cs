using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine stand-in's state is shared: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary> Starts a scene of the example afresh and plays it with the example's commands. </summary>
public abstract class Play
{
    protected readonly StringWriter printed = new StringWriter();

    protected Play(string scene)
    {
        Console.SetOut(printed);
        PlayerPrefs.DeleteAll();
        AdNetwork.log.Clear();
        UnityEngine.Random.InitState(1);
        Host.Start(scene);
    }

    protected static void Do(params string[] commands)
    {
        foreach (string command in commands) Host.Run(command);
    }

    protected static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();

    protected static Transform[] Children(Transform t) => Enumerable.Range(0, t.childCount).Select(t.GetChild).ToArray();

    /// <summary> Presses the screen for a frame where the world point shows, then releases. </summary>
    protected static void Tap(Vector3 world, string command = "tap")
    {
        Vector3 p = Camera.main.WorldToScreenPoint(world);
        Do(FormattableString.Invariant($"{command} {p.x} {p.y}"));
    }

    /// <summary> Runs frames until done, failing after that many seconds. </summary>
    protected static void WaitUntil(Func<bool> done, float seconds = 30)
    {
        for (int frame = 0; !done(); frame++)
        {
            Assert.True(frame < seconds * 60, "timed out");
            Do("wait 0.0167");
        }
    }
}

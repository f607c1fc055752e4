/*
 * Base class for the game's tests. The constructor registers the scenes, routes Host log lines
 * into a list and resets Host onto a new temporary folder. Dispose restores console logging,
 * deletes the folder, then asserts that Host counted no exceptions. Each input helper advances
 * Host by whole frames, and a remembered finger position links Touch, Move and Release.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// Each test starts the engine afresh, with the player's scenes and a new data folder, and fails on
/// any exception a script logged.
public abstract class Play : IDisposable
{
    protected readonly string data = Path.Combine(Path.GetTempPath(), "cube-test-" + Guid.NewGuid().ToString("N"));
    protected readonly List<string> log = new List<string>();
    /// <summary>
    /// Last touch point: Touch sets it, Move starts from it and Release reports at it, so a gesture
    /// must begin with Touch.
    /// </summary>
    Vector2 finger;

    protected Play()
    {
        Scenes.Register();
        Host.Log = log.Add;
        Host.Reset(data);
    }

    public void Dispose()
    {
        // Logging and the folder are dealt with before the assertion, so a failing test still
        // leaves neither behind.
        Host.Log = Console.WriteLine;
        Directory.Delete(data, true);
        Assert.Equal(0, Host.Exceptions);
    }

    /// Launches at scene 0 and waits for the fade into scene 2.
    protected void Launch()
    {
        Host.LoadScene(0);
        Host.Run(3);
    }

    protected static GameObject Find(string path) => Host.Find(path);
    protected static T Get<T>(string path) => Host.Find(path).GetComponent<T>();
    protected static void Press(string path, string method, object value = null) => Host.Find(path).SendMessage(method, value);
    protected static void Wait(float seconds) => Host.Run(seconds);

    protected void Touch(float x, float y)
    {
        finger = new Vector2(x, y);
        Host.SetTouch(finger, TouchPhase.Began);
        Host.Frame();
    }

    protected void Move(float x, float y, int frames = 1)
    {
        Vector2 from = finger;
        for (int i = 1; i <= frames; i++)
        {
            // Linear steps that end exactly on the target. Moving from y 960 to 1800 in 5 frames
            // sends 1128, 1296, 1464, 1632 and 1800. With frames 0 the loop runs no frame.
            finger = from + (new Vector2(x, y) - from) * ((float)i / frames);
            Host.SetTouch(finger, TouchPhase.Moved);
            Host.Frame();
        }
    }

    protected void Release(TouchPhase phase = TouchPhase.Ended)
    {
        Host.SetTouch(finger, phase);
        Host.Frame();
    }

    protected void Key(KeyCode key)
    {
        Host.ReleaseKey(key);
        Host.Frame();
    }

    /// <summary>
    /// Only lines that match exactly are counted.
    /// </summary>
    protected int Count(string line) => log.Count(l => l == line);
}

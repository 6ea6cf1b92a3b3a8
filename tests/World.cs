/*
 * Before each test, the constructor resets the host, sends Console output into Log so tests can
 * count logged lines, points PlayerPrefs at a new temporary folder and registers the scenes.
 * Dispose restores the original console writer.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from an empty world with the example's scenes registered, its log captured.</summary>
public abstract class World : IDisposable
{
    static readonly TextWriter console = Console.Out;
    protected readonly StringWriter Log = new StringWriter();

    protected World()
    {
        Host.Reset();
        Console.SetOut(Log);
        PlayerPrefs.Folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        Scenes.Register();
    }

    public void Dispose() => Console.SetOut(console);

    protected static void Load(string scene)
    {
        SceneManager.LoadScene(scene);
        // One frame makes the loaded scene's objects available to GameObject.Find.
        Host.Frame();
    }

    protected static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();
}

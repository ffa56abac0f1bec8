using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One run of the program through player/: a fresh start on DATA_DIR, typed commands, and a check that
/// no script printed an exception.
/// </summary>
public sealed class Game : IDisposable
{
    public readonly string Dir;

    public Game(string dir = null)
    {
        Dir = dir ?? Path.Combine(Path.GetTempPath(), "dorothy-" + Guid.NewGuid().ToString("N"));
        World_Manager.m_charactorNumber = 0;
        PublicData.SetTextures(1280, 720);
        Engine.Output = null;
        Player.Start(Dir);
    }

    public Game Do(params string[] commands)
    {
        foreach (string command in commands)
        {
            Player.Command(command);
        }
        return this;
    }

    // From the splash through the settings into the world.
    public Game ToWorld()
    {
        return Do("wait 6.2", "tap Next", "wait 0.1");
    }

    public static T Get<T>(string name)
    {
        return GameObject.Find(name).GetComponent<T>();
    }

    public void Dispose()
    {
        Assert.DoesNotContain(Engine.Log, line => line.Contains("Exception:"));
    }
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using GameServer;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a fresh engine, fresh PlayerPrefs and the game's statics as at launch, and
/// builds only the objects its job needs.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected GameServer.GameService service;

    /// <summary>The game's statics as at launch: plain values, and references that start empty.</summary>
    static readonly (FieldInfo field, object value)[] launchStatics = typeof(GameGlobals).Assembly.GetTypes()
        .Where(t => !t.IsGenericTypeDefinition)
        .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
        .Where(f => !f.IsLiteral && !f.IsInitOnly)
        .Select(f => (f, f.GetValue(null)))
        .Where(p => p.Item2 == null || p.Item2.GetType().IsValueType || p.Item2 is string)
        .ToArray();

    protected GameTest()
    {
        Engine.Reset();
        Engine.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString());
        Engine.dataPath = Path.Combine(Engine.persistentDataPath, "Assets");
        Application.openedURLs.Clear();
        foreach (var (field, value) in launchStatics)
        {
            field.SetValue(null, value);
        }
        // Nothing listens here, so every request fails as it does offline.
        Environment.SetEnvironmentVariable("WWW_HOST", "http://127.0.0.1:9");
    }

    /// <summary>Starts the web service stand-in on a free port and points WWW_HOST at it.</summary>
    protected GameServer.GameService StartService()
    {
        TcpListener probe = new TcpListener(System.Net.IPAddress.Loopback, 0);
        probe.Start();
        int port = ((System.Net.IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        service = new GameServer.GameService(port).Start();
        Environment.SetEnvironmentVariable("WWW_HOST", "http://127.0.0.1:" + port);
        return service;
    }

    /// <summary>Puts an entry on a board of the web service stand-in, keyed by its id, or else by its name.</summary>
    protected static void AddEntry(GameService s, string board, string name, int points, string country, string levels, string id = null)
    {
        if (!s.boards.ContainsKey(board)) s.boards[board] = new Dictionary<string, RankEntry>();
        s.boards[board][id ?? name] = new RankEntry { name = name, points = points, country = country, additionalData = levels, uniqueID = id ?? name };
    }

    /// <summary>Builds each scene as the example does, then loads the named one.</summary>
    protected void LoadScene(string name)
    {
        SceneManager.sceneLoaded += (scene, mode) => Scenes.Build(scene.name);
        SceneManager.LoadScene(name);
        Engine.Step();
    }

    /// <summary>Loads the Menu and touches it once, as a player on a touch device does.</summary>
    protected void LoadMenuByTouch()
    {
        LoadScene("Menu");
        Engine.touches.Add(new Touch { position = new Vector2(10, 10), phase = TouchPhase.Began });
        Engine.Step();
        Engine.touches.Clear();
    }

    protected static void Run(float seconds) => Engine.Run(seconds);

    /// <summary>Holds a touch on the button, at the point where the UI camera shows it.</summary>
    protected static void Touch(UIButton button)
    {
        Vector3 screen = UICamera.currentCamera.WorldToScreenPoint(button.transform.position);
        Assert.InRange(screen.x, 0, Screen.width);
        Assert.InRange(screen.y, 0, Screen.height);
        Engine.touches.Clear();
        Engine.touches.Add(new Touch { position = new Vector2(screen.x, screen.y), phase = TouchPhase.Stationary });
    }

    public void Dispose()
    {
        service?.Stop();
        Assert.Empty(Engine.errors);
    }
}

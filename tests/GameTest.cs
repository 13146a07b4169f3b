using System;
using System.IO;
using System.Linq;
using System.Net.Sockets;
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

    protected GameTest()
    {
        Engine.Reset();
        Engine.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString());
        Engine.dataPath = Path.Combine(Engine.persistentDataPath, "Assets");
        Application.openedURLs.Clear();
        foreach (Type type in new[] { typeof(GameGlobals), typeof(Levels), typeof(GoogleAdsHandler) })
        {
            type.TypeInitializer.Invoke(null, null);
        }
        StoreHandler.m_StoreController = null;
        StoreHandler.m_StoreExtensionProvider = null;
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

    /// <summary>Builds each scene as the example does, then loads the named one.</summary>
    protected void LoadScene(string name)
    {
        SceneManager.sceneLoaded += (scene, mode) => Scenes.Build(scene.name);
        SceneManager.LoadScene(name);
        Engine.Step();
    }

    protected static void Run(float seconds) => Engine.Run(seconds);

    public void Dispose()
    {
        service?.Stop();
        Assert.Empty(Engine.errors);
    }
}

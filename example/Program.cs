// The start: does Unity's part to run the game. It starts the game's web service stand-in, points
// WWW_HOST at it, builds each scene's objects when the scene loads, loads build scene 0 (Intro) and
// runs frames, with the game's debug log on.
//   dotnet run --project example [seconds] [port]
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    public static void Main(string[] args)
    {
        float seconds = args.Length > 0 ? float.Parse(args[0], System.Globalization.CultureInfo.InvariantCulture) : 10f;
        int port = args.Length > 1 ? int.Parse(args[1]) : 5080;

        GameServer.GameService service = new GameServer.GameService(port).Start();
        Environment.SetEnvironmentVariable("WWW_HOST", "http://127.0.0.1:" + port);
        GameGlobals.isDebugEnabled = true;

        SceneManager.sceneLoaded += (scene, mode) =>
        {
            Debug.Log("Scene loaded: " + scene.name + " (build index " + scene.buildIndex + ")");
            Scenes.Build(scene.name);
        };
        SceneManager.LoadScene(0);
        Engine.Run(seconds);

        Debug.Log("Ran " + Engine.frameCount + " frames; active scene: " + SceneManager.GetActiveScene().name);
        service.Stop();
    }
}

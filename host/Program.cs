// The start: does the Unity player's part and no more. It describes the scenes, points the game at the server
// (argument --server HOST:PORT or GAME_SERVER, e.g. 127.0.0.1:8443), opens the first scene, runs the frame loop,
// prints what the program logs and reads typed lines: show, click NAME, type NAME TEXT, drag NAME DX DY, wait SECONDS, quit.
using System;
using System.Collections.Concurrent;
using System.Threading;
using UnityEngine;

public static class Program
{
    public static string server;

    /// <summary>Starts the game as Unity does: the scenes described, the first scene opened.</summary>
    public static void start(string gameServer)
    {
        Player.boot();
        if (server == null || Player.scenes.Count == 0)
        {
            Scenes.describe();
            UnityEngine.SceneManagement.SceneManager.sceneLoaded += (scene, mode) =>
            {
                // AppManager names the product's own API host; the setting points it at the server stand-in.
                if (scene.name == "AppStarter" && ServerProxy.provider != null) ServerProxy.provider.changeHost(server);
            };
        }
        server = gameServer;
        UnityEngine.SceneManagement.SceneManager.LoadScene(GameDefine.SCENE_PLATFORM_FLASH);
    }

    public static int Main(string[] args)
    {
        int i = Array.IndexOf(args, "--server");
        string address = i >= 0 && i + 1 < args.Length ? args[i + 1] : Environment.GetEnvironmentVariable("GAME_SERVER") ?? "127.0.0.1:8443";
        start(address);

        var lines = new BlockingCollection<string>();
        var reader = new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null) lines.Add(line);
            lines.Add("quit");
        }) { IsBackground = true };
        reader.Start();

        float waitUntil = 0;
        while (!Application.quitRequested)
        {
            Player.frame();
            string line;
            if (Time.realtimeSinceStartup >= waitUntil && lines.TryTake(out line))
            {
                var parts = line.Trim().Split(new[] { ' ' }, 3);
                try
                {
                    switch (parts[0])
                    {
                        case "": break;
                        case "show": Console.Write(Finger.show()); Console.WriteLine("--"); break;
                        case "click": Finger.click(parts[1]); break;
                        case "type": Finger.type(parts[1], parts.Length > 2 ? parts[2] : ""); break;
                        case "drag": var d = parts[2].Split(' '); Finger.drag(parts[1], float.Parse(d[0]), float.Parse(d[1])); break;
                        case "wait": waitUntil = Time.realtimeSinceStartup + float.Parse(parts[1]); break;
                        case "quit": Player.reset(); return 0;
                        default: Console.WriteLine("? show | click NAME | type NAME TEXT | drag NAME DX DY | wait SECONDS | quit"); break;
                    }
                }
                catch (Exception e) { Console.WriteLine("! " + e.Message); }
            }
            Thread.Sleep(15);
        }
        Player.reset();   // the player's teardown when it quits: every object destroyed, OnDisable and OnDestroy run
        return 0;
    }
}

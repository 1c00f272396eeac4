// Test helpers: the game-server stand-in started once for the run, and the app started as the start program starts it.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class GameServer
{
    public static readonly string repo = findRepo();
    static readonly List<string> lines = new List<string>();
    static Process process;
    static string address;

    static string findRepo()
    {
        for (var d = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); d != null; d = d.Parent)
            if (File.Exists(Path.Combine(d.FullName, "stubs/GameServer/GameServer.csproj"))) return d.FullName;
        throw new InvalidOperationException("repository not found");
    }

    public static int freePort()
    {
        var l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int port = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return port;
    }

    /// <summary>The server stand-in's address (127.0.0.1:PORT), started at the first use.</summary>
    public static string Address
    {
        get
        {
            if (address != null) return address;
            int port = freePort();
            process = launch(port, lines);
            EventHandler stop = (s, e) => { try { process.Kill(); } catch { } };
            AppDomain.CurrentDomain.ProcessExit += stop;
            AppDomain.CurrentDomain.DomainUnload += stop;
            return address = "127.0.0.1:" + port;
        }
    }

    /// <summary>Starts a server stand-in on the port, its output going to lines, and waits until it listens.
    /// Only a test's own payment provider is given as its BILLING_SERVICE.</summary>
    public static Process launch(int port, List<string> lines, string billingService = null)
    {
        var info = new ProcessStartInfo("dotnet", "\"" + Path.Combine(repo, "stubs/GameServer/bin/Debug/net10.0/GameServer.dll") + "\" --port " + port)
        {
            UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardInput = true, RedirectStandardError = true,
        };
        info.EnvironmentVariables["OPENSSL_CONF"] = Path.Combine(repo, "stubs/GameServer/openssl.cnf");
        if (billingService != null) info.EnvironmentVariables["BILLING_SERVICE"] = billingService;
        var server = Process.Start(info);
        var ready = new ManualResetEventSlim();
        server.OutputDataReceived += (s, e) => { if (e.Data == null) return; lock (lines) lines.Add(e.Data); if (e.Data.StartsWith("GameServer listening")) ready.Set(); };
        server.ErrorDataReceived += (s, e) => { if (e.Data != null) lock (lines) lines.Add("stderr: " + e.Data); };
        server.BeginOutputReadLine();
        server.BeginErrorReadLine();
        if (!ready.Wait(TimeSpan.FromSeconds(60))) { lock (lines) throw new InvalidOperationException("server stand-in did not start: " + string.Join("\n", lines)); }
        return server;
    }

    public static string[] log { get { lock (lines) return lines.ToArray(); } }

    /// <summary>A line typed to the server stand-in (its own commands, such as maintenance).</summary>
    public static void command(string line) { process.StandardInput.WriteLine(line); process.StandardInput.Flush(); }
}

/// <summary>The app on one phone: its own saved files; a start is a new start of the app.</summary>
public class App
{
    public readonly string home = Path.Combine(Path.GetTempPath(), "claw-test-" + Guid.NewGuid().ToString("N"));
    static readonly List<string> homes = new List<string>();

    static App()
    {
        AppDomain.CurrentDomain.DomainUnload += (s, e) => { foreach (var h in homes) try { Directory.Delete(h, true); } catch { } };
    }

    public App() { homes.Add(home); }

    public void start(string server = null)
    {
        Environment.SetEnvironmentVariable("UNITY_PLAYER_HOME", home);
        Environment.SetEnvironmentVariable("UNITY_RESOURCES", Path.Combine(GameServer.repo, "Resources"));
        Player.reset();
        freshStatics();
        Program.start(server ?? GameServer.Address);
        until(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == GameDefine.SCENE_LOGIN && Finger.find("FastLogin") != null, "the Login screen");
    }

    /// <summary>The scripts' static fields as a new process has them (one test process starts the app many times).</summary>
    static void freshStatics()
    {
        // What the compiler and MessagePack generate into the same assembly (data blobs, serializer caches) stays.
        var types = typeof(AppManager).Assembly.GetTypes()
            .Where(t => !t.ContainsGenericParameters && !t.FullName.Contains("<") && !t.FullName.StartsWith("MessagePack")).ToArray();
        foreach (var t in types)
            foreach (var f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if (!f.IsLiteral) f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
        foreach (var t in types) if (t.TypeInitializer != null) t.TypeInitializer.Invoke(null, null);
    }

    public void until(Func<bool> condition, string what, float seconds = 20)
    {
        Assert.True(Player.runUntil(condition, seconds), "waited for " + what + "; screen:\n" + Finger.show() + "server:\n" + string.Join("\n", GameServer.log.Skip(Math.Max(0, GameServer.log.Length - 8))));
    }

    public string scene { get { return UnityEngine.SceneManagement.SceneManager.GetActiveScene().name; } }
    public bool shows(string text) { return Finger.show().Contains(text); }

    /// <summary>A finger's click: it comes later than the buttons' 0.2 s debounce after the last one.</summary>
    public void click(string name)
    {
        Player.run(0.25f);
        Finger.click(name);
    }

    /// <summary>Starts the app and signs in with WeChat through the phone stand-in (a bound player); waits for the lobby.</summary>
    public void weChatLogin(string server = null)
    {
        Environment.SetEnvironmentVariable("UNITY_HOST_MAP", "api.weixin.qq.com=" + (server ?? GameServer.Address));
        start(server);
        click("otherLogin");
        until(() => scene == GameDefine.SCENE_ROOM_CLOW, "the Lobby scene");
    }

    /// <summary>Logs in as a guest from the Login screen and waits for the lobby.</summary>
    public void guestLogin()
    {
        click("FastLogin");
        until(() => scene == GameDefine.SCENE_ROOM_CLOW, "the Lobby scene");
        Player.run(0.5f); // the login's last steps, after the scene load
    }
}

/// <summary>Another player's phone, talking to the server stand-in directly: it takes a room's machine and plays it over TCP.</summary>
public class OtherPhone : IDisposable
{
    readonly string sid;
    public readonly string account;
    TcpClient tcp;

    public OtherPhone()
    {
        System.Net.ServicePointManager.ServerCertificateValidationCallback = (s, c, ch, e) => true;
        var device = Guid.NewGuid().ToString("N");
        var token = (string)call("/register/Fast", new Dictionary<string, object> { { "device", device } })["token"];
        sid = (string)call("/login/new/Fast", new Dictionary<string, object> { { "token", token } })["sid"];
        var registered = "register Fast device=" + device + " -> account ";
        account = GameServer.log.First(l => l.StartsWith(registered)).Substring(registered.Length);
    }

    public Dictionary<object, object> call(string path, Dictionary<string, object> body = null)
    {
        var request = (HttpWebRequest)WebRequest.Create("https://" + GameServer.Address + path);
        request.Method = "POST";
        if (sid != null) request.Headers.Add("Cookie", "sid=" + sid);
        var data = MessagePack.MessagePackSerializer.Serialize(body ?? new Dictionary<string, object>());
        using (var s = request.GetRequestStream()) s.Write(data, 0, data.Length);
        using (var response = request.GetResponse())
        using (var s = response.GetResponseStream())
        {
            var answer = (Dictionary<object, object>)MessagePack.MessagePackSerializer.Deserialize<object>(s);
            Assert.Equal(0, Convert.ToInt32(answer["res"]));
            return answer;
        }
    }

    /// <summary>Chooses the room, books the machine the server gives, comes to its TCP port and pays a round.</summary>
    public int play(string roomId)
    {
        int machine = Convert.ToInt32(call("/lobby/select", new Dictionary<string, object> { { "category", roomId } })["currentArcadeId"]);
        call("/arcade/preorder/" + machine);
        Assert.True(SpinWait.SpinUntil(() => GameServer.log.Contains("arcade " + machine + " free: calling account " + account + " (no socket)"), 5000), "the call");
        tcp = new TcpClient("127.0.0.1", int.Parse(GameServer.Address.Split(':')[1]) + 2);
        var identify = new MemoryStream();
        new BinaryWriter(identify).Write(account);
        send(0, identify.ToArray());
        send(2, new byte[] { 0 });
        Assert.True(SpinWait.SpinUntil(() => GameServer.log.Any(l => l.StartsWith("arcade " + machine + " round: account " + account)), 5000), "the round");
        return machine;
    }

    /// <summary>A packet to the machine: protocol 1 a DIRECTION command, 2 a continue request.</summary>
    public void send(byte protocol, params byte[] data)
    {
        var packet = BitConverter.GetBytes(data.Length + 1).Concat(new[] { protocol }).Concat(data).ToArray();
        tcp.GetStream().Write(packet, 0, packet.Length);
    }

    public void Dispose() { if (tcp != null) tcp.Close(); }
}

// Stand-in for the game's servers: start-up, certificate, the API call helper and logging.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using MessagePack;
using MessagePack.Resolvers;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

// The client's Result codes, sent as `res` in every answer.
public enum Result { SUCCESS = 0, ERR_UNKNOWN = 1, ERR_HANDLED = 2, ERR_INVALID_REQUEST = 3, ERR_INVALID_RECEIPT = 4, ERR_INVALID_LEVEL = 5, ERR_INVALID_ARCADE = 6 }

// One API call: the route values, the request map and the player of the sid cookie.
public class Call
{
    public HttpContext http;
    public Dictionary<string, object> body;
    public Player player;
    public string note;  // the log line; the path when left null

    public string route(string name) { return (string)http.GetRouteValue(name); }
    public string host { get { return http.Request.Host.ToString(); } }
    public object get(string key) { object v; return body.TryGetValue(key, out v) ? v : null; }
    public string str(string key) { return get(key) as string; }
    public int num(string key) { var v = get(key); return v == null ? 0 : Convert.ToInt32(v); }
    public bool flag(string key) { var v = get(key); return v != null && Convert.ToBoolean(v); }
    public string[] strs(string key)
    {
        var v = get(key) as object[];
        return v == null ? new string[0] : Array.ConvertAll(v, o => o as string);
    }
}

public static class Server
{
    public static int port;
    public static readonly object gate = new object();  // one call at a time: the state is plain
    public static readonly MessagePackSerializerOptions options = ContractlessStandardResolver.Options;

    public static void Main(string[] args)
    {
        Console.SetOut(new StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true });
        port = 8443;
        int i = Array.IndexOf(args, "--port");
        if (i >= 0 && i + 1 < args.Length) port = int.Parse(args[i + 1]);
        else if (Environment.GetEnvironmentVariable("GAME_SERVER_PORT") != null) port = int.Parse(Environment.GetEnvironmentVariable("GAME_SERVER_PORT"));

        var cert = makeCertificate();
        var builder = WebApplication.CreateBuilder();
        builder.Logging.ClearProviders();
        builder.WebHost.ConfigureKestrel(o => o.Listen(IPAddress.Loopback, port, l => l.UseHttps(cert)));
        var app = builder.Build();
        app.UseWebSockets();
        Accounts.map(app);
        Lobby.map(app);
        Arcade.map(app);
        Cart.map(app);
        Mail.map(app);
        Store.map(app);
        Notice.map(app);
        Players.map(app);
        LobbySocket.map(app);
        app.Lifetime.ApplicationStarted.Register(() => log("GameServer listening on 127.0.0.1:" + port));
        app.Run();
    }

    static X509Certificate2 makeCertificate()
    {
        using (var rsa = RSA.Create(2048))
        {
            var req = new CertificateRequest("CN=localhost", rsa, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
            var san = new SubjectAlternativeNameBuilder();
            san.AddIpAddress(IPAddress.Loopback);
            san.AddDnsName("localhost");
            req.CertificateExtensions.Add(san.Build());
            using (var cert = req.CreateSelfSigned(DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddYears(1)))
            {
                return X509CertificateLoader.LoadPkcs12(cert.Export(X509ContentType.Pfx), null);
            }
        }
    }

    public static void log(string line)
    {
        Console.WriteLine(line);
    }

    public static Dictionary<string, object> fail(Result res)
    {
        return new Dictionary<string, object> { { "res", (int)res } };
    }

    public static Dictionary<string, object> ok()
    {
        return fail(Result.SUCCESS);
    }

    // Maps one API path (any method, as the client posts a body or none). The answer always carries
    // `res`; a call that needs a player and has no valid sid answers ERR_INVALID_REQUEST.
    public static void api(this WebApplication app, string path, Func<Call, Dictionary<string, object>> handler, bool needsPlayer = true)
    {
        app.Map(path, async (HttpContext http) =>
        {
            var mem = new MemoryStream();
            await http.Request.Body.CopyToAsync(mem);
            var call = new Call { http = http, body = new Dictionary<string, object>() };
            if (mem.Length > 0)
            {
                call.body = MessagePackSerializer.Deserialize<Dictionary<string, object>>(mem.ToArray(), options) ?? call.body;
            }
            Dictionary<string, object> answer;
            lock (gate)
            {
                call.player = Accounts.bySession(http.Request.Cookies["sid"]);
                try
                {
                    answer = call.player == null && needsPlayer ? fail(Result.ERR_INVALID_REQUEST) : handler(call);
                }
                catch (Exception e)
                {
                    log(http.Request.Path + " failed: " + e);
                    answer = fail(Result.ERR_UNKNOWN);
                }
                if (!answer.ContainsKey("res")) answer["res"] = (int)Result.SUCCESS;
                var res = Convert.ToInt32(answer["res"]);
                log((call.note ?? http.Request.Path.ToString()) + (res != 0 ? " -> res " + res : ""));
            }
            http.Response.ContentType = "application/x-msgpack";
            await http.Response.Body.WriteAsync(MessagePackSerializer.Serialize(answer, options));
        });
    }

    public static long nowTick { get { return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(); } }
}

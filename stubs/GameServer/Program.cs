// Stand-in for the game's server, which is not rebuilt: a plain in-memory server that speaks the client's
// WebSocket frames {"eventName": ..., "data": ...} (accepted at any path), sends "heartBeat" now and then,
// serves the client's HTTP log upload and has loopback-only /test routes. Nothing outlives the process.
//     dotnet run --project stubs/GameServer -- --urls http://127.0.0.1:7272
// Tests start it in-process: GameServerHost.Start() binds a free loopback port; Stop() ends it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.WebSockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Channels;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace GameServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            string url = "http://127.0.0.1:7272";
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--urls" && i + 1 < args.Length) url = args[i + 1];
                else if (args[i].StartsWith("--urls=")) url = args[i].Substring(7);
            }
            GameServerHost host = GameServerHost.Start(url);
            host.Log = Console.WriteLine;
            Console.WriteLine("Game server listening on " + host.Url + " (Ctrl+C stops it)");
            host.App.WaitForShutdown();
        }
    }

    /// <summary>One running server: the web app, the connected clients, the store and the test operations.</summary>
    public class GameServerHost
    {
        public WebApplication App { get; private set; }
        /// <summary>The bound address (http://127.0.0.1:port); clients connect to ws://127.0.0.1:port.</summary>
        public string Url { get; private set; }
        public int Port { get; private set; }
        public GameStore Store { get; } = new GameStore();
        /// <summary>Each received event name, and errors, when set (Main writes them to the console).</summary>
        public Action<string> Log;

        internal readonly List<Session> Sessions = new List<Session>();
        readonly GameEvents events;
        readonly PeriodicTimer heartBeat;
        readonly CancellationTokenSource stopping = new CancellationTokenSource();

        GameServerHost(TimeSpan heartBeatPeriod)
        {
            events = new GameEvents(this);
            heartBeat = new PeriodicTimer(heartBeatPeriod);
        }

        /// <summary>How often "heartBeat" goes to every client (the client answers "pong"); settable while running.</summary>
        public TimeSpan HeartBeatPeriod { get { return heartBeat.Period; } set { heartBeat.Period = value; } }

        public static GameServerHost Start(string url = "http://127.0.0.1:0", TimeSpan? heartBeatPeriod = null)
        {
            var host = new GameServerHost(heartBeatPeriod ?? TimeSpan.FromSeconds(20));
            var builder = WebApplication.CreateBuilder(new WebApplicationOptions { ContentRootPath = AppContext.BaseDirectory });
            builder.WebHost.UseUrls(url);
            builder.Logging.SetMinimumLevel(LogLevel.Warning);
            builder.Services.Configure<HostOptions>(o => o.ShutdownTimeout = TimeSpan.FromSeconds(2));
            var app = builder.Build();
            host.App = app;
            host.MapRoutes(app);
            app.StartAsync().GetAwaiter().GetResult();
            host.Url = app.Urls.First();
            host.Port = new Uri(host.Url).Port;
            _ = host.HeartBeatLoop();
            return host;
        }

        public void Stop()
        {
            stopping.Cancel();
            heartBeat.Dispose();
            App.StopAsync().GetAwaiter().GetResult();
            ((IDisposable)App).Dispose();
        }

        #region 测试操作 (also reachable as /test routes)
        /// <summary>Sends an event to every connected client, or only to those playing heroUUID; returns how many.</summary>
        public int Push(string eventName, JsonNode data = null, string heroUUID = null)
        {
            lock (Store)
            {
                var to = Sessions.Where(s => heroUUID == null || s.HeroUUID == heroUUID).ToList();
                to.ForEach(s => s.Send(eventName, data ?? new JsonObject()));
                return to.Count;
            }
        }

        /// <summary>Adds a mail (rewards: [{Type, Value, ID?}]) and pushes "newMail" to the hero's client.</summary>
        public int AddMail(string heroUUID, string title, string text, JsonArray rewards = null, string tag = "Normal", string sender = "系统")
        {
            lock (Store)
                return events.MailTo(heroUUID, title, text, rewards ?? new JsonArray(), tag, sender);
        }

        /// <summary>Sets the login queue length; clients waiting in the queue get the new status at once.</summary>
        public void SetQueue(int length)
        {
            lock (Store)
            {
                Store.QueueLength = length;
                foreach (var s in Sessions.Where(s => s.InQueue))
                    events.SendWaitingStatus(s);
            }
        }

        /// <summary>The last upload of an event for a hero (a copy), or null.</summary>
        public JsonNode GetUpload(string heroUUID, string eventName)
        {
            lock (Store)
                return Store.Up(heroUUID, eventName)?.DeepClone();
        }

        /// <summary>Marks a billing order as paid, so "queryOrder" delivers it. Only a test makes an order paid.</summary>
        public void PayOrder(string cpOrderId, string productId)
        {
            lock (Store)
                Store.PaidOrders[cpOrderId] = productId;
        }
        #endregion

        static readonly string[] PurchaseReplies = { "buy", "queryOrder", "queryIOSOrder", "queryGooglePlayOrder" };

        void MapRoutes(WebApplication app)
        {
            app.UseWebSockets();
            app.Use(async (ctx, next) =>
            {
                if (ctx.WebSockets.IsWebSocketRequest)
                    await RunSession(await ctx.WebSockets.AcceptWebSocketAsync());
                else if (ctx.Request.Path.StartsWithSegments("/test") && !(ctx.Connection.RemoteIpAddress is IPAddress ip && IPAddress.IsLoopback(ip)))
                    ctx.Response.StatusCode = 403;
                else
                    await next(ctx);
            });

            // SettingPopupUI posts the hero's local save here for support.
            app.MapPost("/log/send-local-log", async ctx =>
            {
                var form = await ctx.Request.ReadFormAsync();
                var log = new JsonObject();
                foreach (var key in new[] { "sdkUserName", "userUUID", "userHeroName", "localData" })
                    log[key] = form[key].ToString();
                lock (Store) Store.LastLocalLog = log;
                await ctx.Response.WriteAsync("ok");
            });

            // The purchase check stays in force: no route completes a purchase (a paid order comes only from PayOrder).
            app.MapPost("/test/push", async ctx =>
            {
                var b = await Body(ctx);
                if (PurchaseReplies.Contains(J.S(b, "eventName") ?? ""))
                {
                    ctx.Response.StatusCode = 403;
                    return;
                }
                await Reply(ctx, new JsonObject { ["sent"] = Push(J.S(b, "eventName"), J.Clone(b["data"]), J.S(b, "heroUUID")) });
            });
            app.MapPost("/test/mail", async ctx =>
            {
                var b = await Body(ctx);
                if (J.S(b, "tag") == "Purchase")
                {
                    ctx.Response.StatusCode = 403;
                    return;
                }
                int id = AddMail(J.S(b, "heroUUID"), J.S(b, "title") ?? "系统邮件", J.S(b, "text") ?? "", J.Clone(b["rewards"]) as JsonArray,
                    J.S(b, "tag") ?? "Normal", J.S(b, "sender") ?? "系统");
                await Reply(ctx, new JsonObject { ["mailId"] = id });
            });
            app.MapPost("/test/queue", async ctx =>
            {
                SetQueue(J.I(await Body(ctx), "length"));
                await Reply(ctx, new JsonObject { ["length"] = Store.QueueLength });
            });
            app.MapGet("/test/uploads", async ctx =>
            {
                var up = GetUpload(ctx.Request.Query["hero"], ctx.Request.Query["event"]);
                if (up == null) ctx.Response.StatusCode = 404;
                else await Reply(ctx, up);
            });
            app.MapGet("/test/status", async ctx =>
            {
                JsonObject status;
                lock (Store)
                    status = new JsonObject
                    {
                        ["clients"] = Sessions.Count,
                        ["users"] = Store.Users.Count,
                        ["heroes"] = new JsonArray(Store.Heroes.Values.Select(h => (JsonNode)Store.HeroBase(h)).ToArray()),
                        ["pongs"] = Store.Pongs,
                        ["queue"] = Store.QueueLength,
                        ["lastLocalLog"] = J.Clone(Store.LastLocalLog),
                    };
                await Reply(ctx, status);
            });
        }

        static async Task<JsonObject> Body(HttpContext ctx)
        {
            string text = await new StreamReader(ctx.Request.Body).ReadToEndAsync();
            return JsonNode.Parse(string.IsNullOrWhiteSpace(text) ? "{}" : text) as JsonObject ?? new JsonObject();
        }

        static Task Reply(HttpContext ctx, JsonNode node)
        {
            ctx.Response.ContentType = "application/json; charset=utf-8";
            return ctx.Response.WriteAsync(node.ToJsonString(J.Options));
        }

        async Task RunSession(WebSocket ws)
        {
            var session = new Session(ws);
            lock (Store) Sessions.Add(session);
            Task writing = session.Write();
            var buffer = new byte[16384];
            var message = new MemoryStream();
            try
            {
                while (ws.State == WebSocketState.Open)
                {
                    var r = await ws.ReceiveAsync(new ArraySegment<byte>(buffer), stopping.Token);
                    if (r.MessageType == WebSocketMessageType.Close)
                    {
                        await ws.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, "", CancellationToken.None);
                        break;
                    }
                    message.Write(buffer, 0, r.Count);
                    if (!r.EndOfMessage)
                        continue;
                    string text = Encoding.UTF8.GetString(message.ToArray());
                    message.SetLength(0);
                    Receive(session, text);
                }
            }
            catch (Exception) { } // the client went away or the server stops
            finally
            {
                lock (Store)
                {
                    Sessions.Remove(session);
                    events.Left(session);
                }
                session.End();
                await writing;
            }
        }

        void Receive(Session session, string text)
        {
            try
            {
                var msg = JsonNode.Parse(text);
                string name = J.S(msg, "eventName");
                Log?.Invoke("<- " + name);
                lock (Store)
                    events.Handle(session, name, msg["data"]);
            }
            catch (Exception e)
            {
                Log?.Invoke("bad message " + text + ": " + e.Message);
            }
        }

        async Task HeartBeatLoop()
        {
            try
            {
                while (await heartBeat.WaitForNextTickAsync(stopping.Token))
                {
                    lock (Store)
                    {
                        Sessions.ForEach(s => s.Send("heartBeat", new JsonObject { ["type"] = "ping" }));
                        events.NewDay();
                    }
                }
            }
            catch (OperationCanceledException) { }
            catch (ObjectDisposedException) { }
        }
    }

    /// <summary>One connected client: who it plays, where it chats, and its outgoing frames (sent in order).</summary>
    public class Session
    {
        public string UserId;
        public string HeroUUID;
        public int RoomId;
        public bool InGuildRoom;
        public bool InQueue;
        public bool QueueIsCreate;

        readonly WebSocket ws;
        readonly Channel<string> outbox = Channel.CreateUnbounded<string>();

        public Session(WebSocket ws) { this.ws = ws; }

        /// <summary>Queues {"eventName", "data"}; the data node is left without a parent, so it may be sent again.</summary>
        public void Send(string eventName, JsonNode data)
        {
            var frame = new JsonObject { ["eventName"] = eventName, ["data"] = data };
            outbox.Writer.TryWrite(frame.ToJsonString(J.Options));
            frame.Remove("data");
        }

        public async Task Write()
        {
            await foreach (string text in outbox.Reader.ReadAllAsync())
            {
                try { await ws.SendAsync(new ArraySegment<byte>(Encoding.UTF8.GetBytes(text)), WebSocketMessageType.Text, true, CancellationToken.None); }
                catch (Exception) { return; }
            }
        }

        public void End() { outbox.Writer.TryComplete(); }
    }
}

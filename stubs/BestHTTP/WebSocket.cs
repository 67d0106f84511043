// Stand-in for BestHTTP's WebSocket (BestHTTP.WebSocket), over System.Net.WebSockets.ClientWebSocket.
// The socket works on other threads; its events (OnOpen, OnMessage, OnClosed, OnError) are raised
// on the player loop's thread in the next frame, as BestHTTP raises them on Unity's main thread.
using System;
using System.IO;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace BestHTTP.WebSocket
{
    public delegate void OnWebSocketOpenDelegate(WebSocket webSocket);

    public delegate void OnWebSocketMessageDelegate(WebSocket webSocket, string message);

    public delegate void OnWebSocketClosedDelegate(WebSocket webSocket, ushort code, string message);

    public delegate void OnWebSocketErrorDelegate(WebSocket webSocket, Exception ex);

    public class WebSocket
    {
        public OnWebSocketOpenDelegate OnOpen;
        public OnWebSocketMessageDelegate OnMessage;
        public OnWebSocketClosedDelegate OnClosed;
        public OnWebSocketErrorDelegate OnError;

        private ClientWebSocket socket;
        // The connection whose OnOpen has been delivered: as in BestHTTP, the socket counts as open from that frame.
        private ClientWebSocket opened;
        private Task sending = Task.CompletedTask;

        public WebSocket(Uri uri) { Uri = uri; }

        public Uri Uri { get; private set; }

        public bool IsOpen { get { return socket != null && socket == opened && socket.State == WebSocketState.Open; } }

        /// <summary>Connects; OnOpen follows, or OnError when the server cannot be reached.</summary>
        public void Open()
        {
            if (socket != null) return;
            var ws = socket = new ClientWebSocket();
            Task.Run(async () =>
            {
                try
                {
                    await ws.ConnectAsync(Uri, CancellationToken.None);
                }
                catch (Exception e)
                {
                    Raise(ws, () => { socket = null; if (OnError != null) OnError(this, e); });
                    return;
                }
                Raise(ws, () => { opened = ws; if (OnOpen != null) OnOpen(this); });
                await Receive(ws);
            });
        }

        /// <summary>Drops the current connection, if any, without a closing handshake and opens a
        /// new one at once. The dropped connection raises no more events.</summary>
        public void ForceOpen()
        {
            var old = socket;
            socket = null;
            if (old != null) old.Abort();
            Open();
        }

        /// <summary>Sends a text frame. Messages are sent in order; nothing is sent while the
        /// socket is not open.</summary>
        public void Send(string message)
        {
            if (!IsOpen) return;
            var ws = socket;
            var bytes = Encoding.UTF8.GetBytes(message);
            sending = sending.ContinueWith(_ =>
            {
                try
                {
                    ws.SendAsync(new ArraySegment<byte>(bytes), WebSocketMessageType.Text, true, CancellationToken.None).GetAwaiter().GetResult();
                }
                catch (Exception e)
                {
                    Raise(ws, () => { if (OnError != null) OnError(this, e); });
                }
            });
        }

        /// <summary>Starts the closing handshake; OnClosed follows when the server answers it.</summary>
        public void Close()
        {
            var ws = socket;
            if (ws == null || ws.State != WebSocketState.Open) return;
            sending = sending.ContinueWith(_ =>
            {
                try { ws.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, "Bye!", CancellationToken.None).GetAwaiter().GetResult(); }
                catch (Exception e) { Raise(ws, () => { if (OnError != null) OnError(this, e); }); }
            });
        }

        private async Task Receive(ClientWebSocket ws)
        {
            var buffer = new byte[8192];
            var message = new MemoryStream();
            try
            {
                while (true)
                {
                    var result = await ws.ReceiveAsync(new ArraySegment<byte>(buffer), CancellationToken.None);
                    if (result.MessageType == WebSocketMessageType.Close)
                    {
                        if (ws.State == WebSocketState.CloseReceived)
                            await ws.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, "", CancellationToken.None);
                        ushort code = (ushort)(result.CloseStatus ?? WebSocketCloseStatus.Empty);
                        string reason = result.CloseStatusDescription ?? "";
                        Raise(ws, () => { socket = null; if (OnClosed != null) OnClosed(this, code, reason); });
                        return;
                    }
                    message.Write(buffer, 0, result.Count);
                    if (!result.EndOfMessage) continue;
                    var text = Encoding.UTF8.GetString(message.ToArray());
                    message.SetLength(0);
                    if (result.MessageType == WebSocketMessageType.Text)
                        Raise(ws, () => { if (OnMessage != null) OnMessage(this, text); });
                }
            }
            catch (Exception e)
            {
                Raise(ws, () => { socket = null; if (OnError != null) OnError(this, e); });
            }
        }

        // Queues an event for the next frame; it is dropped if the connection it came from has
        // been replaced meanwhile.
        private void Raise(ClientWebSocket from, Action raise)
        {
            PlayerLoop.Post(() => { if (socket == from) raise(); });
        }
    }
}

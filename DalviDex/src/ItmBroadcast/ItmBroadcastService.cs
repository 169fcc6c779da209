/*
 * The ITM broadcast: an HTTP server on the configured port that serves the web files of
 * ItmBroadcastSettings.WebRoot and upgrades WebSocket requests. Each client gets an init message,
 * then the layouts, screen and telemetry messages of ItmBroadcastProtocol as they change; a client
 * sending "next" or "prev" moves the shared screen, and every client is told. StatusChanged
 * carries a JSON status after start, stop and each client connect or disconnect.
 */
using System.Collections.Concurrent;
using System.Net;
using System.Net.WebSockets;
using System.Text;
using System.Text.Json.Nodes;

namespace DalviDex.ItmBroadcast;

public sealed class ItmBroadcastService
{
    /// <summary>
    /// The constructor is private, so every caller shares this one listener, client table, layouts
    /// and screen.
    /// </summary>
    public static ItmBroadcastService Instance { get; } = new ItmBroadcastService();

    public event EventHandler<string> StatusChanged;

    private readonly object _lock = new object();
    /// <summary>
    /// Each connected socket is paired with its own one-slot semaphore, so that at most one send
    /// runs on that socket at a time.
    /// </summary>
    private readonly ConcurrentDictionary<WebSocket, SemaphoreSlim> _clients = new ConcurrentDictionary<WebSocket, SemaphoreSlim>();
    private ItmBroadcastSettings _settings = new ItmBroadcastSettings();
    private HttpListener _listener;
    private CancellationTokenSource _cts;
    private Dictionary<string, string> _webFiles = new Dictionary<string, string>();
    private string _layoutsJson;
    /// <summary>
    /// Starts at -1 before any layouts are known. ValidScreenId receives the current value and
    /// returns either that value or a replacement.
    /// </summary>
    private int _screenId = -1;
    private string _error;

    private ItmBroadcastService() { }

    public void Start()
    {
        lock (_lock)
        {
            // A second Start while running returns at once, without reloading settings or raising
            // status.
            if (_listener != null) return;
            _settings = ItmBroadcastSettings.Load();
            _error = null;
            // When the broadcast is disabled, nothing is opened, but status is still raised with
            // Running false.
            if (_settings.Enabled)
            {
                try
                {
                    _layoutsJson = HudLayoutsStore.CurrentLayoutsJson();
                    _screenId = ItmBroadcastProtocol.ValidScreenId(_layoutsJson, _screenId);
                    _webFiles = ItmBroadcastProtocol.WebFiles(_settings.WebRoot);
                    var listener = new HttpListener();
                    listener.Prefixes.Add($"http://{_settings.Host}:{_settings.Port}/");
                    listener.Start();
                    // The listener is stored only after listener.Start succeeds, so a failure
                    // before this point leaves Running false.
                    _listener = listener;
                    _cts = new CancellationTokenSource();
                    // The accept loop runs unawaited and ends when Stop cancels the token or
                    // closes the listener.
                    _ = AcceptLoop(listener, _cts.Token);
                    ItmBroadcastFirewall.Allow(_settings.Port, Environment.ProcessPath);
                }
                catch (Exception e)
                {
                    // The error is kept so the status raised after the lock reports it. A later
                    // successful Start clears it.
                    _error = e.Message;
                    _listener = null;
                    _ = LogHelper.LogHelper.Instance.LogAsync($"ItmBroadcastService: Start: {e.Message}", true);
                }
            }
        }
        // Status is raised outside the lock, so StatusChanged handlers run without holding it.
        RaiseStatus();
    }

    public void Stop()
    {
        lock (_lock)
        {
            if (_listener == null) return;
            // Cancelling the token ends the receive loops that await it. Closing the listener
            // makes the pending GetContextAsync throw, which ends the accept loop.
            _cts.Cancel();
            try { _listener.Close(); } catch (Exception) { }
            _listener = null;
            // Aborting a socket breaks its receive loop. Because the table is cleared straight
            // after, that loop's TryRemove fails, so Stop raises a single status rather than one
            // per client.
            foreach (var socket in _clients.Keys)
            {
                socket.Abort();
            }
            _clients.Clear();
            ItmBroadcastFirewall.Remove();
        }
        RaiseStatus();
    }

    /// <summary>Takes the HudLayoutsStore payload {"Layouts":…}, pushes the layouts and, when the
    /// shown screen is no longer among them, the screen that replaces it.</summary>
    public void OnLayoutsChanged(string json)
    {
        try
        {
            // Only the value under "Layouts" is kept, as JSON text. If that key is absent, the
            // layouts become null. A parse failure leaves the previous layouts and screen in
            // place.
            _layoutsJson = JsonNode.Parse(json)?["Layouts"]?.ToJsonString();
        }
        catch (Exception e)
        {
            _ = LogHelper.LogHelper.Instance.LogAsync($"ItmBroadcastService: OnLayoutsChanged: {e.Message}", true);
            return;
        }
        // The screen is checked against the new layouts before anything is sent. Clients receive
        // the layouts first, and then a screen message only if the screen had to change.
        int screenId = ItmBroadcastProtocol.ValidScreenId(_layoutsJson, _screenId);
        Broadcast(ItmBroadcastProtocol.LayoutsMessage(_layoutsJson));
        if (screenId != _screenId)
        {
            _screenId = screenId;
            Broadcast(ItmBroadcastProtocol.ScreenMessage(screenId));
        }
    }

    public void OnTelemetry(string json)
    {
        // With no clients connected, the telemetry message is not built at all.
        if (_clients.IsEmpty) return;
        Broadcast(ItmBroadcastProtocol.TelemetryMessage(json));
    }

    private void RaiseStatus()
    {
        var status = new JsonObject
        {
            ["Enabled"] = _settings.Enabled,
            ["Running"] = _listener != null,
            ["Port"] = _settings.Port,
            ["Clients"] = _clients.Count,
            ["Error"] = _error
        };
        StatusChanged?.Invoke(this, status.ToJsonString());
    }

    private async Task AcceptLoop(HttpListener listener, CancellationToken token)
    {
        while (!token.IsCancellationRequested)
        {
            HttpListenerContext context;
            try
            {
                context = await listener.GetContextAsync();
            }
            catch (Exception)
            {
                return; // the listener was closed by Stop
            }
            // WebSocket requests get a long-lived client task, and file requests go to the thread
            // pool. Either way the loop returns to accepting at once.
            _ = context.Request.IsWebSocketRequest ? ServeClient(context, token) : Task.Run(() => ServeFile(context));
        }
    }

    private void ServeFile(HttpListenerContext context)
    {
        var response = context.Response;
        try
        {
            // Only exact paths present in _webFiles are served, matched on the URL path without
            // its query string. Any other path, or any method other than GET, gets a 404.
            if (context.Request.HttpMethod == "GET" && _webFiles.TryGetValue(context.Request.Url.AbsolutePath, out var file))
            {
                byte[] body = File.ReadAllBytes(file);
                response.ContentType = ItmBroadcastProtocol.ContentType(file);
                response.ContentLength64 = body.Length;
                response.OutputStream.Write(body, 0, body.Length);
            }
            else
            {
                response.StatusCode = 404;
            }
        }
        catch (Exception e)
        {
            _ = LogHelper.LogHelper.Instance.LogAsync($"ItmBroadcastService: ServeFile: {e.Message}", true);
            response.StatusCode = 500;
        }
        finally
        {
            // The response is closed on every outcome, so the client is never left waiting.
            try { response.Close(); } catch (Exception) { }
        }
    }

    private async Task ServeClient(HttpListenerContext context, CancellationToken token)
    {
        WebSocket socket;
        try
        {
            socket = (await context.AcceptWebSocketAsync(null)).WebSocket;
        }
        catch (Exception e)
        {
            _ = LogHelper.LogHelper.Instance.LogAsync($"ItmBroadcastService: AcceptWebSocket: {e.Message}", true);
            return;
        }
        // Taken until init is sent, so every message broadcast meanwhile follows it.
        var sendLock = new SemaphoreSlim(0, 1);
        // The client is registered before init is sent. A broadcast that arrives now waits on the
        // semaphore, which starts taken, until the release below.
        _clients[socket] = sendLock;
        RaiseStatus();
        try
        {
            try
            {
                await socket.SendAsync(new ArraySegment<byte>(Encoding.UTF8.GetBytes(ItmBroadcastProtocol.InitMessage(_layoutsJson, _screenId, _settings))),
                    WebSocketMessageType.Text, true, CancellationToken.None);
            }
            finally
            {
                // The release sits in a finally block, so a failed init send still frees the
                // semaphore for later sends.
                sendLock.Release();
            }
            var buffer = new byte[4096];
            while (socket.State == WebSocketState.Open && !token.IsCancellationRequested)
            {
                var text = new StringBuilder();
                WebSocketReceiveResult result;
                // Reads are gathered until EndOfMessage, so a message longer than the 4096-byte
                // buffer arrives over several reads.
                do
                {
                    result = await socket.ReceiveAsync(new ArraySegment<byte>(buffer), token);
                    text.Append(Encoding.UTF8.GetString(buffer, 0, result.Count));
                } while (!result.EndOfMessage);
                if (result.MessageType == WebSocketMessageType.Close)
                {
                    // The close is answered with a normal closure, and the receive loop ends.
                    await socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, null, CancellationToken.None);
                    break;
                }
                // StepOf returns 0 for anything that is not a navigation request, and such text is
                // ignored.
                int step = ItmBroadcastProtocol.StepOf(text.ToString());
                if (step != 0)
                {
                    // The shared screen moves, and every client is told, including the one that
                    // asked.
                    _screenId = ItmBroadcastProtocol.NextScreenId(_layoutsJson, _screenId, step);
                    Broadcast(ItmBroadcastProtocol.ScreenMessage(_screenId));
                }
            }
        }
        catch (Exception)
        {
            // the client went away or the service stopped
        }
        finally
        {
            // TryRemove succeeds only if Stop has not already cleared the table, so each socket is
            // disposed and reported at most once from here.
            if (_clients.TryRemove(socket, out _))
            {
                socket.Dispose();
                RaiseStatus();
            }
        }
    }

    private void Broadcast(string message)
    {
        // Enumerating the concurrent dictionary tolerates clients joining or leaving during the
        // loop.
        foreach (var client in _clients)
        {
            // Sends are not awaited, so one slow client does not hold up the others.
            _ = Send(client.Key, client.Value, message);
        }
    }

    private static async Task Send(WebSocket socket, SemaphoreSlim sendLock, string message)
    {
        // The send waits for the init message and for any send already running on this socket.
        await sendLock.WaitAsync();
        try
        {
            // A socket that is no longer open is skipped without error.
            if (socket.State == WebSocketState.Open)
                await socket.SendAsync(new ArraySegment<byte>(Encoding.UTF8.GetBytes(message)), WebSocketMessageType.Text, true, CancellationToken.None);
        }
        catch (Exception)
        {
            // a client that cannot take the message is dropped by its receive loop
        }
        finally
        {
            sendLock.Release();
        }
    }
}

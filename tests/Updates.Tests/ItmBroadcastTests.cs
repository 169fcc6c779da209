/*
 * Runs ItmBroadcastService end to end. Settings written through UpdateServer.SetConfig point it at
 * a free local port and a temporary web root, and HudLayoutsStore is given two screens. After
 * Start, one port serves the web file over HTTP and a WebSocket. The WebSocket sends init,
 * forwards telemetry and answers "next" with a screen message. StatusChanged reports Running true
 * on start and false on stop, and finally turns the service off in the settings and deletes the
 * web folder.
 */
using System.Net.WebSockets;
using System.Text;
using DalviDex;
using DalviDex.ItmBroadcast;

namespace Updates.Tests;

[Collection("updates")]
public sealed class ItmBroadcastTests
{
    /// <summary>
    /// Reads one frame into an 8 KB buffer and gives up after 10 seconds; each message must fit in
    /// a single receive.
    /// </summary>
    private static string Receive(ClientWebSocket ws)
    {
        var buffer = new byte[8192];
        using var cts = new CancellationTokenSource(10000);
        var result = ws.ReceiveAsync(buffer, cts.Token).GetAwaiter().GetResult();
        return Encoding.UTF8.GetString(buffer, 0, result.Count);
    }

    [Fact]
    public void Client_GetsInitAndTelemetry_ServesWebFiles_AndNextMovesTheScreen()
    {
        int port = UpdateServer.FreePort();
        string web = Directory.CreateTempSubdirectory("itm-web").FullName;
        File.WriteAllText(Path.Combine(web, "index.html"), "<html>itm</html>");
        UpdateServer.SetConfig("ItmBroadcastEnabled", "true");
        UpdateServer.SetConfig("ItmBroadcastHost", "127.0.0.1");
        UpdateServer.SetConfig("ItmBroadcastPort", port.ToString());
        UpdateServer.SetConfig("ItmBroadcastWebRoot", web);
        // Layouts with screens 3 and 7: init echoes them with screenId -1, before any screen is
        // chosen, and the first "next" moves to 3.
        HudLayoutsStore.Handle("{\"Command\":\"Set\",\"Layouts\":{\"screens\":[{\"id\":3},{\"id\":7}]}}");

        var status = new List<string>();
        EventHandler<string> onStatus = (s, json) => { lock (status) status.Add(json); };
        var service = ItmBroadcastService.Instance;
        service.StatusChanged += onStatus;
        service.Start();
        try
        {
            // Reading status[0] right after Start shows that Start raises its first StatusChanged
            // before it returns.
            Assert.Contains("\"Running\":true", status[0]);
            using (var http = new HttpClient())
            {
                Assert.Equal("<html>itm</html>", http.GetStringAsync($"http://127.0.0.1:{port}/").GetAwaiter().GetResult());
            }

            using var ws = new ClientWebSocket();
            ws.ConnectAsync(new Uri($"ws://127.0.0.1:{port}/"), CancellationToken.None).GetAwaiter().GetResult();
            string init = Receive(ws);
            // StartsWith, since init may carry more fields after screenId.
            Assert.StartsWith("{\"type\":\"init\",\"layouts\":{\"screens\":[{\"id\":3},{\"id\":7}]},\"screenId\":-1", init);

            // OnTelemetry sends the raw JSON on, nested under data with type telemetry.
            service.OnTelemetry("{\"Speed\":120}");
            Assert.Equal("{\"type\":\"telemetry\",\"data\":{\"Speed\":120}}", Receive(ws));

            ws.SendAsync(Encoding.UTF8.GetBytes("next"), WebSocketMessageType.Text, true, CancellationToken.None).GetAwaiter().GetResult();
            Assert.Equal("{\"type\":\"screen\",\"screenId\":3}", Receive(ws));
        }
        finally
        {
            service.Stop();
            service.StatusChanged -= onStatus;
            UpdateServer.SetConfig("ItmBroadcastEnabled", "false");
            Directory.Delete(web, true);
        }
        // status[^1] is the last event, raised by Stop.
        lock (status) Assert.Contains("\"Running\":false", status[^1]);
    }
}

/*
 * Starts LandaDex's service once for all tests (Publisher and Subscriber are static, one per process),
 * with PUBLIC pointing at a scratch folder, and watches every test topic on the broker.
 */
using System.Collections.Concurrent;
using System.Configuration;
using DalviDex.Model;
using DriverControlService.HandlerFactory;
using MQTTnet;

namespace DriverControlService.Tests;

public sealed class ServiceFixture : IDisposable
{
    public readonly string PublicFolder;
    internal readonly DriverControlService Service;
    private readonly IMqttClient watch;
    private readonly ConcurrentQueue<(string Topic, string Payload)> received = new();

    public ServiceFixture()
    {
        PublicFolder = Path.Combine(Path.GetTempPath(), "dcs-tests-" + Guid.NewGuid().ToString("N")) + "/";
        Directory.CreateDirectory(PublicFolder);
        Environment.SetEnvironmentVariable("PUBLIC", PublicFolder);

        watch = new MqttClientFactory().CreateMqttClient();
        watch.ApplicationMessageReceivedAsync += e =>
        {
            received.Enqueue((e.ApplicationMessage.Topic, e.ApplicationMessage.ConvertPayloadToString()));
            return Task.CompletedTask;
        };
        watch.ConnectAsync(new MqttClientOptionsBuilder().WithTcpServer("127.0.0.1", 1883)
            .WithClientId("DriverControlService.Tests.Watch").WithCleanSession(true).Build()).GetAwaiter().GetResult();
        watch.SubscribeAsync("tests/dcs/#").GetAwaiter().GetResult();

        Service = new DriverControlService();
        Service.StartService();
    }

    public static string Topic(string key) => ConfigurationManager.AppSettings[key];

    public void Clear() => received.Clear();

    /// <summary>Sends a message as the desktop app does: {"Action":…,"Message":…} on the UI topic.</summary>
    public void SendFromApp(string action, string message, string key = "UIPublisherQueueName")
    {
        string json = MqttPublisher.JSONHelper.SerializeDtoToJSON(new BaseMessageModel { Action = action, Message = message });
        watch.PublishStringAsync(Topic(key), json).GetAwaiter().GetResult();
    }

    /// <summary>Hands a message to the registered handlers as the service does for each incoming one.</summary>
    public void Handle(string action, string message)
    {
        MessageHandlerResolver.ResolveAndHandleMessage(Service.container.BeginLifetimeScope(),
            new BaseMessageModel { Action = action, Message = message }, Service.jalnerioMain);
    }

    /// <summary>The payload of the first message on the topic of this appSettings key that matches, or null.</summary>
    public string WaitFor(string key, Func<string, bool> match = null, int timeoutMs = 5000)
    {
        string topic = Topic(key);
        string payload = null;
        WaitUntil(() =>
        {
            foreach (var m in received)
            {
                if (m.Topic == topic && (match == null || match(m.Payload)))
                {
                    payload = m.Payload;
                    return true;
                }
            }
            return false;
        }, timeoutMs);
        return payload;
    }

    /// <summary>Checks done every 50 ms until it holds or ms have passed; returns whether it held.</summary>
    public static bool WaitUntil(Func<bool> done, int ms = 5000)
    {
        var until = DateTime.UtcNow.AddMilliseconds(ms);
        while (!done())
        {
            if (DateTime.UtcNow >= until)
            {
                return false;
            }
            Thread.Sleep(50);
        }
        return true;
    }

    public string LogText()
    {
        string folder = LogHelper.DIR.LOGFOLDER;
        return Directory.Exists(folder)
            ? string.Join("\n", Directory.GetFiles(folder, "*.log").Select(f =>
            {
                using var s = new FileStream(f, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                return new StreamReader(s).ReadToEnd();
            }))
            : "";
    }

    public void Dispose()
    {
        Service.StopService();
        watch.DisconnectAsync().GetAwaiter().GetResult();
        watch.Dispose();
        try { Directory.Delete(PublicFolder, true); } catch (IOException) { }
    }
}

[CollectionDefinition("service")]
public class ServiceCollection : ICollectionFixture<ServiceFixture>
{
}

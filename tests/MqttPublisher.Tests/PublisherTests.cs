/*
 * Tests Publisher, JSONHelper and ConfigurationFileManager, with the MQTT tests running against a
 * live broker whose host and port come from the app settings. Listen connects an extra client that
 * subscribes to a topic and completes a TaskCompletionSource with the first payload it gets, so a
 * test can await delivery with a timeout. The publish test connects both Publisher clients and
 * publishes through them. It then disconnects and reconnects the local client to check that the
 * same instance comes back with its subscription still in place.
 */
using System.Configuration;
using System.Text.Json;
using System.Text.Json.Serialization;
using MQTTnet;
using MqttPublisher;

public class PublisherTests
{
    // A peer on the same broker, as the desktop app would be.
    private static async Task<(IMqttClient peer, TaskCompletionSource<string> got)> Listen(string topic)
    {
        // RunContinuationsAsynchronously stops the awaiting test from resuming on the MQTT
        // client's receive thread, inside the handler.
        var got = new TaskCompletionSource<string>(TaskCreationOptions.RunContinuationsAsynchronously);
        IMqttClient peer = new MqttClientFactory().CreateMqttClient();
        // TrySetResult lets later messages on the topic arrive without throwing once the first one
        // has completed the task.
        peer.ApplicationMessageReceivedAsync += e => { got.TrySetResult(e.ApplicationMessage.ConvertPayloadToString()); return Task.CompletedTask; };
        await peer.ConnectAsync(new MqttClientOptionsBuilder()
            .WithTcpServer(ConfigurationManager.AppSettings["MqttBrokerHost"], int.Parse(ConfigurationManager.AppSettings["MqttBrokerPort"]))
            .WithClientId("MqttPublisher.Tests.Peer").Build());
        // The subscription is awaited before returning, so a message published after Listen
        // returns is delivered.
        await peer.SubscribeAsync(topic);
        return (peer, got);
    }

    [Fact]
    public async Task PublishAsync_ReachesSubscriber_AndNullTopicIsSkipped()
    {
        Publisher.EstablishLocalConnection();
        Publisher.EstablishMobileConnection();
        Assert.True(Publisher.client.IsConnected);
        // Under MQTT, a second connection with the same client ID would make the broker drop the
        // first, so the two connections need different IDs.
        Assert.NotEqual(Publisher.client.Options.ClientId, Publisher.mobClient.Options.ClientId);

        var (peer, got) = await Listen("tests/publisher/device");
        // A null topic is skipped without throwing, so only the next publish reaches the peer and
        // fills got.
        await Publisher.PublishAsync(null, "{}");
        await Publisher.PublishAsync("tests/publisher/device", "{\"Action\":\"DeviceList\"}");
        // WaitAsync caps the wait at 5 seconds, so a lost message fails the test instead of
        // hanging it.
        Assert.Equal("{\"Action\":\"DeviceList\"}", await got.Task.WaitAsync(TimeSpan.FromSeconds(5)));
        await peer.DisconnectAsync();

        // A reconnect reuses the same client and keeps its broker session, so a topic subscribed
        // before it is still delivered after it.
        IMqttClient before = Publisher.client;
        var again = new TaskCompletionSource<string>(TaskCreationOptions.RunContinuationsAsynchronously);
        before.ApplicationMessageReceivedAsync += e => { again.TrySetResult(e.ApplicationMessage.Topic); return Task.CompletedTask; };
        await before.SubscribeAsync("tests/publisher/ui");
        await before.DisconnectAsync();
        await Publisher.ConnectToMqttAsync();
        // Same reference: ConnectToMqttAsync reconnects the existing client rather than replacing
        // it.
        Assert.Same(before, Publisher.client);
        IMqttClient app = new MqttClientFactory().CreateMqttClient();
        // A separate client publishes, so the message can reach before only through the
        // subscription it kept across the reconnect.
        await app.ConnectAsync(new MqttClientOptionsBuilder().WithTcpServer("127.0.0.1", 1883).WithClientId("MqttPublisher.Tests.App").Build());
        await app.PublishStringAsync("tests/publisher/ui", "{}");
        Assert.Equal("tests/publisher/ui", await again.Task.WaitAsync(TimeSpan.FromSeconds(5)));
        await app.DisconnectAsync();
    }

    public class Model
    {
        [JsonPropertyName("001")] public int Torque { get; set; }
        [JsonPropertyName("btR")] public string Button { get; set; }
        [JsonIgnore] public int Hidden { get; set; }
    }

    [Fact]
    public void Json_RoundTripsAttributedModel_AndBadJsonThrows()
    {
        // The output uses the JsonPropertyName names and leaves out the JsonIgnore member: Torque
        // 7 becomes "001":7, and Hidden 3 is absent.
        string json = JSONHelper.SerializeDtoToJSON(new Model { Torque = 7, Button = "A", Hidden = 3 });
        Assert.Equal("{\"001\":7,\"btR\":\"A\"}", json);
        Model back = json.DeSerializeDtoToJSON<Model>();
        Assert.Equal(7, back.Torque);
        Assert.Equal("A", back.Button);
        // Truncated JSON; ThrowsAny also accepts types derived from JsonException.
        Assert.ThrowsAny<JsonException>(() => "{\"Action\":".DeSerializeDtoToJSON<Model>());
    }

    [Fact]
    public void UpdateConfigValue_ThenGetConfigValue_GivesNewValue()
    {
        // A fresh Guid makes the value differ from anything stored by an earlier run, so the
        // read-back proves this write.
        string value = "{\"Info\":true,\"Stamp\":\"" + Guid.NewGuid() + "\"}";
        ConfigurationFileManager.UpdateConfigValue("LogSettings", value);
        Assert.Equal(value, ConfigurationFileManager.GetConfigValue("LogSettings"));
        // An unknown key gives null rather than an exception.
        Assert.Null(ConfigurationFileManager.GetConfigValue("NoSuchKey"));
    }
}

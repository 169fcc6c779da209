/*
 * The service as the host starts it: Initialize runs to Subscribe, messages arrive through the broker,
 * unknown actions and bad JSON are dropped, and a session unlock reconnects both connections.
 */
using DalviDex;
using MqttPublisher;
using MQTTnet;
using Topshelf;

namespace DriverControlService.Tests;

/// <summary>
/// Runs against the same running service as ActionTests, but sends messages through the broker
/// instead of calling the handlers directly.
/// </summary>
[Collection("service")]
public class StartupTests
{
    private readonly ServiceFixture fx;

    public StartupTests(ServiceFixture fx)
    {
        this.fx = fx;
        fx.Clear();
    }

    [Fact]
    public void Start_reaches_Subscribe_and_answers_an_app_message_through_the_broker()
    {
        Assert.NotNull(fx.Service.jalnerioMain);
        Assert.NotNull(fx.Service.container);
        // Both static Publisher connections, client and mobClient, must be up after start.
        Assert.True(Publisher.client.IsConnected);
        Assert.True(Publisher.mobClient.IsConnected);
        Assert.DoesNotContain("Error occurred while initializing", fx.LogText());

        // The first message goes over the UI topic and the second over the mobile UI topic, so
        // both subscriptions are exercised.
        fx.SendFromApp("LoadDeviceList", "Refresh");
        Assert.NotNull(fx.WaitFor("BackendPublisherDriverVersionDisplayQueueName"));
        fx.Clear();
        fx.SendFromApp("TuningMenuRefresh", "refresh", "MobileUIPublisherQueueName");
        Assert.NotNull(fx.WaitFor("BackendPublisherTuningsSettingsQueueName"));
    }

    [Fact]
    public void Unknown_action_is_ignored()
    {
        // The reply to the known action that follows shows the subscriber kept working after the
        // unknown one. The log checks show the unknown action was neither logged by name nor
        // thrown.
        fx.SendFromApp("NoSuchAction", "refresh");
        fx.SendFromApp("TuningMenuRefresh", "refresh");
        Assert.NotNull(fx.WaitFor("BackendPublisherTuningsSettingsQueueName"));
        Assert.DoesNotContain("NoSuchAction", fx.LogText());
        Assert.DoesNotContain("MessageHandlerResolver: catch", fx.LogText());
    }

    [Fact]
    public void Message_that_is_not_json_is_logged_and_dropped()
    {
        fx.SendFromApp("LoadDeviceList", "Refresh");
        Assert.NotNull(fx.WaitFor("BackendPublisherDriverVersionDisplayQueueName"));
        // A separate raw client is used, because SendFromApp always wraps its text in the JSON
        // envelope and so cannot send text that is not JSON.
        using (var c = new MqttClientFactory().CreateMqttClient())
        {
            c.ConnectAsync(new MqttClientOptionsBuilder().WithTcpServer("127.0.0.1", 1883).Build()).GetAwaiter().GetResult();
            c.PublishStringAsync(ServiceFixture.Topic("UIPublisherQueueName"), "LoadDeviceList please").GetAwaiter().GetResult();
        }
        // Its result is not checked here; the Assert below reports the failure if the log line
        // never appears.
        ServiceFixture.WaitUntil(() => fx.LogText().Contains("Subscriber_MessageReceivedHandler:Error Message"));
        Assert.Contains("Subscriber_MessageReceivedHandler:Error Message", fx.LogText());
        fx.Clear();
        fx.SendFromApp("TuningMenuRefresh", "refresh");
        Assert.NotNull(fx.WaitFor("BackendPublisherTuningsSettingsQueueName"));
    }

    [Fact]
    public void Session_unlock_reconnects_both_connections_and_keeps_the_subscriptions()
    {
        // Both connections are dropped first. A session lock must not bring them back.
        Publisher.client.DisconnectAsync().GetAwaiter().GetResult();
        Publisher.mobClient.DisconnectAsync().GetAwaiter().GetResult();
        fx.Service.SessionChangeService(new SessionChangedArguments(SessionChangeReasonCode.SessionLock, 1));
        Thread.Sleep(300);
        Assert.False(Publisher.client.IsConnected);

        // The unlock must reconnect both. The TuningMenuRefresh reply that follows shows the
        // subscriptions work again.
        fx.Service.SessionChangeService(new SessionChangedArguments(SessionChangeReasonCode.SessionUnlock, 1));
        ServiceFixture.WaitUntil(() => Publisher.client.IsConnected && Publisher.mobClient.IsConnected);
        Assert.True(Publisher.client.IsConnected);
        Assert.True(Publisher.mobClient.IsConnected);
        fx.SendFromApp("TuningMenuRefresh", "refresh");
        Assert.NotNull(fx.WaitFor("BackendPublisherTuningsSettingsQueueName"));
    }
}

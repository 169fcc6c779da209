/*
 * Checks that messages published on the desktop and mobile UI topics reach
 * Subscriber.MessageReceivedHandler with the right topic, text and mobile flag, each handled once.
 * The Connections class fixture is built once and shared by every test in the class. It records
 * each handled message in a BlockingCollection, and Next takes from it with a 5-second limit.
 * Tests in one class run one at a time, so each test reads its own messages, as long as earlier
 * tests took all of theirs.
 */
using System.Collections.Concurrent;
using System.Configuration;
using MQTTnet;
using MqttPublisher;
using MqttSubscriber;

public class SubscriberTests : IClassFixture<SubscriberTests.Connections>
{
    // The service's start order: both connections first, then the handler and the subscriptions.
    public class Connections
    {
        /// <summary>
        /// The mobile flag is read from LogHelper.IsFromMobileClient at the moment the handler
        /// runs.
        /// </summary>
        public readonly BlockingCollection<(string topic, string text, bool mobile)> Received = new();
        public readonly IMqttClient App;

        public Connections()
        {
            Publisher.EstablishLocalConnection();
            Publisher.EstablishMobileConnection();
            // The handler's sender is the MQTTnet event args, cast here to read the topic.
            Subscriber.MessageReceivedHandler += (sender, text) =>
                Received.Add((((MqttApplicationMessageReceivedEventArgs)sender).ApplicationMessage.Topic, text, LogHelper.LogHelper.IsFromMobileClient));
            // The first argument lists the desktop topics and the second names the mobile topic;
            // the call blocks because a constructor cannot await.
            Subscriber.SubscribeAsync(new List<string> { Setting("UIPublisherQueueName") }, Setting("MobileUIPublisherQueueName")).GetAwaiter().GetResult();
            // A ping answered on the same connection comes after the broker has taken the subscriptions.
            Publisher.client.PingAsync().GetAwaiter().GetResult();
            // App is a separate client, so test messages come through the broker like those of any
            // other publisher.
            App = new MqttClientFactory().CreateMqttClient();
            App.ConnectAsync(new MqttClientOptionsBuilder().WithTcpServer(Setting("MqttBrokerHost"), int.Parse(Setting("MqttBrokerPort")))
                .WithClientId("MqttSubscriber.Tests.App").Build()).GetAwaiter().GetResult();
        }
    }

    private static string Setting(string key) => ConfigurationManager.AppSettings[key];
    private readonly Connections c;
    public SubscriberTests(Connections c) { this.c = c; }

    private (string topic, string text, bool mobile) Next()
    {
        // TryTake with a timeout fails the test with a message instead of blocking forever.
        Assert.True(c.Received.TryTake(out var m, TimeSpan.FromSeconds(5)), "no message arrived");
        return m;
    }

    [Fact]
    public async Task DesktopMessage_ReachesHandler_WithTextAndTopic()
    {
        await c.App.PublishStringAsync(Setting("UIPublisherQueueName"), "{\"Action\":\"DeviceList\",\"Message\":\"\"}");
        var m = Next();
        Assert.Equal(Setting("UIPublisherQueueName"), m.topic);
        Assert.Equal("{\"Action\":\"DeviceList\",\"Message\":\"\"}", m.text);
        Assert.False(m.mobile);
    }

    [Fact]
    public async Task MobileTuningMessage_IsMarkedMobile_AndOnlyTuningMessagesSetUpdateFlag()
    {
        // The flag is static, so it is reset first; an earlier test may have left it set.
        DalviDex.JalnerioMain.IsUpdateFromMobile = false;
        await c.App.PublishStringAsync(Setting("MobileUIPublisherQueueName"), "{\"Action\":\"TuningSettings\",\"Message\":\"{}\"}");
        Assert.True(Next().mobile);
        Assert.True(DalviDex.JalnerioMain.IsUpdateFromMobile);

        // A desktop message that is not about tuning leaves the flag as the mobile one set it.
        await c.App.PublishStringAsync(Setting("UIPublisherQueueName"), "{\"Action\":\"DeviceList\",\"Message\":\"\"}");
        Assert.False(Next().mobile);
        Assert.True(DalviDex.JalnerioMain.IsUpdateFromMobile);
    }

    [Fact]
    public async Task SecondSubscribe_StillHandlesEachMessageOnce()
    {
        // Subscribes again on top of the fixture's subscriptions; the one-second wait after Next
        // shows the handler was not attached twice.
        await Subscriber.SubscribeAsync(new List<string> { Setting("UIPublisherQueueName") }, Setting("MobileUIPublisherQueueName"));
        await c.App.PublishStringAsync(Setting("UIPublisherQueueName"), "{\"Action\":\"DeviceList\",\"Message\":\"\"}");
        Next();
        Assert.False(c.Received.TryTake(out _, TimeSpan.FromSeconds(1)), "the message was handled twice");
    }
}

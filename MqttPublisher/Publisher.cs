/*
 * The service's two MQTT connections: client (desktop app, backend topics) and mobClient (mobile
 * app). Broker host, port and client id of each come from the program's appSettings:
 * MqttBrokerHost, MqttBrokerPort, MqttClientId and MobileMqttBrokerHost, MobileMqttBrokerPort,
 * MobileMqttClientId. A missing host or port falls back to localhost:1883 (the mobile ones to the
 * local ones), a missing client id to the service's name. Both clients keep their broker session
 * (no clean session), so topics that Subscriber subscribed stay subscribed across a reconnect.
 */
using System.Configuration;
using MQTTnet;

namespace MqttPublisher
{
    public static class Publisher
    {
        public static IMqttClient client;
        public static IMqttClient mobClient;

        private static MqttClientOptions clientOptions;
        private static MqttClientOptions mobClientOptions;

        /// <summary>
        /// Creates the desktop connection (once) and connects it before returning. A failed connect
        /// leaves the client in place, so a later ConnectToMqttAsync can retry with the same object.
        /// </summary>
        public static void EstablishLocalConnection()
        {
            string host = Setting("MqttBrokerHost", "localhost");
            int port = int.Parse(Setting("MqttBrokerPort", "1883"));
            clientOptions = BuildOptions(host, port, Setting("MqttClientId", "LandaDex"));
            client ??= new MqttClientFactory().CreateMqttClient();
            ConnectToMqttAsync().GetAwaiter().GetResult();
        }

        /// <summary>
        /// Creates the mobile connection (once) with its own client id, which is how Subscriber tells
        /// a mobile message apart, and connects it before returning.
        /// </summary>
        public static void EstablishMobileConnection()
        {
            string host = Setting("MobileMqttBrokerHost", Setting("MqttBrokerHost", "localhost"));
            int port = int.Parse(Setting("MobileMqttBrokerPort", Setting("MqttBrokerPort", "1883")));
            mobClientOptions = BuildOptions(host, port, Setting("MobileMqttClientId", "LandaDexMobile"));
            mobClient ??= new MqttClientFactory().CreateMqttClient();
            ConnectToMobileMqttAsync().GetAwaiter().GetResult();
        }

        public static Task ConnectToMqttAsync()
        {
            return ConnectAsync(client, clientOptions);
        }

        public static Task ConnectToMobileMqttAsync()
        {
            return ConnectAsync(mobClient, mobClientOptions);
        }

        /// <summary>
        /// Publishes on the desktop connection, and also on the mobile one when that goes to another
        /// broker. A null or empty topic (a missing setting) is skipped; failures are reported, not
        /// thrown.
        /// </summary>
        public static async Task PublishAsync(string topic, string payload)
        {
            if (string.IsNullOrEmpty(topic))
            {
                LogHelper.LogHelper.Instance.LogAsync("MqttPublisher: no topic, message not published: " + payload);
                return;
            }
            try
            {
                await client.PublishStringAsync(topic, payload);
                if (mobClient != null && mobClient.IsConnected && !SameBroker(clientOptions, mobClientOptions))
                {
                    await mobClient.PublishStringAsync(topic, payload);
                }
            }
            catch (Exception ex)
            {
                LogHelper.LogHelper.Instance.LogAsync($"MqttPublisher: publish on {topic} failed: {ex.Message}", true);
            }
        }

        /// <summary>
        /// Disconnects both connections of the process.
        /// </summary>
        public static void Dispose()
        {
            foreach (IMqttClient c in new[] { client, mobClient })
            {
                try
                {
                    if (c != null && c.IsConnected)
                    {
                        c.DisconnectAsync().GetAwaiter().GetResult();
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.LogHelper.Instance.LogAsync("MqttPublisher: disconnect failed: " + ex.Message, true);
                }
            }
        }

        private static async Task ConnectAsync(IMqttClient c, MqttClientOptions options)
        {
            try
            {
                if (c != null && options != null && !c.IsConnected)
                {
                    await c.ConnectAsync(options);
                }
            }
            catch (Exception ex)
            {
                LogHelper.LogHelper.Instance.LogAsync($"MqttPublisher: connecting {options.ClientId} failed: {ex.Message}", true);
            }
        }

        private static MqttClientOptions BuildOptions(string host, int port, string clientId)
        {
            return new MqttClientOptionsBuilder()
                .WithTcpServer(host, port)
                .WithClientId(clientId)
                .WithProtocolVersion(MQTTnet.Formatter.MqttProtocolVersion.V311)
                .WithCleanSession(false)
                .Build();
        }

        private static bool SameBroker(MqttClientOptions a, MqttClientOptions b)
        {
            var x = (MqttClientTcpOptions)a.ChannelOptions;
            var y = (MqttClientTcpOptions)b.ChannelOptions;
            return Equals(x.RemoteEndpoint, y.RemoteEndpoint);
        }

        private static string Setting(string key, string fallback)
        {
            string value = ConfigurationManager.AppSettings[key];
            return string.IsNullOrEmpty(value) ? fallback : value;
        }
    }
}

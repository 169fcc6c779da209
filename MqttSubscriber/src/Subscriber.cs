/*
 * Routes MQTT messages from two clients shared with Publisher, a main one and a mobile one, into a
 * single handler and re-raises them through MessageReceivedHandler. Callers first run a
 * SubscribeAsync overload, which registers the handler on both clients and then subscribes to
 * topics. Each incoming payload is decoded as UTF-8 under MessageLock and tagged as mobile or not
 * before subscribers see it. Dispose detaches the handler.
 */
using System.Text;
using LogHelper;
using MQTTnet;
using MqttPublisher;

namespace MqttSubscriber
{
    public static class Subscriber
    {
        /// <summary>
        /// These references are read once, when this class is first initialized, so a later
        /// reassignment of Publisher.client or Publisher.mobClient is not seen here.
        /// </summary>
        private static IMqttClient client = Publisher.client;
        private static IMqttClient mobClient = Publisher.mobClient;
        /// <summary>
        /// Public so other code can take the same lock that wraps the handling of each message.
        /// </summary>
        public static object MessageLock = new object(); 

        public static event EventHandler<string> MessageReceivedHandler;

        public static async Task SubscribeAsync(string topic, string mobileTopic)
        {

            try
            {
                // Removing before adding leaves exactly one registration; removing a handler that
                // was never added does nothing.
                client.ApplicationMessageReceivedAsync -= client_ApplicationMessageReceivedAsync;
                client.ApplicationMessageReceivedAsync += client_ApplicationMessageReceivedAsync;
                mobClient.ApplicationMessageReceivedAsync -= client_ApplicationMessageReceivedAsync;
                mobClient.ApplicationMessageReceivedAsync += client_ApplicationMessageReceivedAsync;
            }
            catch (Exception ex)
            {
                LOGGER.Trace(LOG_LEVEL.ERROR, $"Error MQTT Subscriber :" + ex.ToString());
            }
               
                        
            LOGGER.Trace(LOG_LEVEL.INFO, $"MQTT Subscriber : MQTT SubscribeAsync :Topic :" + topic);
            // This call sits outside the try block, so a failure here reaches the caller.
            await client.SubscribeAsync(
             new MQTTnet.MqttTopicFilterBuilder()
                 .WithTopic(topic)
                 .Build());

            // The mobile topic is skipped with no log entry when it is null or the mobile client
            // is not connected.
            if (mobileTopic != null && mobClient.IsConnected)
            {
                await mobClient.SubscribeAsync(
                new MQTTnet.MqttTopicFilterBuilder()
                    .WithTopic(mobileTopic)
                    .Build());
            }

        }

        /// <summary>
        /// Each call keeps a single handler registration on both clients, so calling it twice
        /// still delivers each message once.
        /// </summary>
        public static async Task SubscribeAsync(List<string> topics, string mobileTopic)
        {

            try
            {
                client.ApplicationMessageReceivedAsync -= client_ApplicationMessageReceivedAsync;
                client.ApplicationMessageReceivedAsync += client_ApplicationMessageReceivedAsync;
                mobClient.ApplicationMessageReceivedAsync -= client_ApplicationMessageReceivedAsync;
                mobClient.ApplicationMessageReceivedAsync += client_ApplicationMessageReceivedAsync;
            }
            catch (Exception ex)
            {
                // This overload logs through LogHelper, while the single-topic overload uses
                // LOGGER.
                LogHelper.LogHelper.Instance.LogAsync("MQTT Subscriber :" + ex.ToString());
                
            }


            
            // Each subscribe call is awaited, so the method returns only after the broker
            // has confirmed each topic.
            foreach (var topic in topics)
            {
                LogHelper.LogHelper.Instance.LogAsync("MQTT Subscriber : MQTT SubscribeAsync :Topic :" + topic);
                await client.SubscribeAsync(
                 new MQTTnet.MqttTopicFilterBuilder()
                     .WithTopic(topic)
                     .Build());

            }

            // This uses the same rule as the single-topic overload: one mobile topic, only if one
            // is given and the mobile client is connected.
            if (mobileTopic != null && mobClient.IsConnected)
            {
                await mobClient.SubscribeAsync(
                new MQTTnet.MqttTopicFilterBuilder()
                    .WithTopic(mobileTopic)
                    .Build());
            }




        }

        /// <summary>
        /// Both clients call this one handler, so the sender has to be worked out from the event
        /// arguments.
        /// </summary>
        private static async Task client_ApplicationMessageReceivedAsync(MqttApplicationMessageReceivedEventArgs arg)
        {
            try
            {
               
                // Holding the lock keeps the static origin flags and the event call from
                // interleaving when both clients deliver at once.
                lock (MessageLock) {

                    string message = Encoding.UTF8.GetString(arg.ApplicationMessage.Payload);                                        
                    
                    // The sender is matched by client id, so a null mobile client or null options
                    // gives false.
                    bool isMobClient = (mobClient != null) && (mobClient.Options != null) && (arg.ClientId == mobClient.Options.ClientId);
                    
                    // This static flag holds the value for the latest message until the next one
                    // overwrites it.
                    LogHelper.LogHelper.IsFromMobileClient = isMobClient;
                    
                    // This is a plain substring test; any payload without either word leaves
                    // IsUpdateFromMobile as it was.
                    if (message.Contains("TuningSettings") || message.Contains("TuningIndexChanged"))
                    {                        
                        DalviDex.JalnerioMain.IsUpdateFromMobile = isMobClient;
                    }

                         

                    LOGGER.Trace(LOG_LEVEL.INFO, $"MQTT Subscriber : MQTT SubscribeAsync : ApplicationMessageReceivedAsync : Message :" + message);

                    if (MessageReceivedHandler != null)
                    {
                        // Subscribers run synchronously inside the lock and receive the event
                        // arguments as the sender; anything they throw is caught below.
                        MessageReceivedHandler(arg, message);
                    }



                }                                  

            }
            catch (Exception ex) {
                // Only the exception message is logged, without the stack trace.
                LOGGER.Trace(LOG_LEVEL.ERROR, $"MQTT Subscriber : MQTT SubscribeAsync : ApplicationMessageReceivedAsync : Message ERROR :" + ex.Message.ToString());

            }

        }




        /// <summary>
        /// Removes the single handler registration from each client.
        /// </summary>
        public static void Dispose() {
            // This only detaches the handler; the topic subscriptions on the broker remain.
            client.ApplicationMessageReceivedAsync -= client_ApplicationMessageReceivedAsync;
            mobClient.ApplicationMessageReceivedAsync -= client_ApplicationMessageReceivedAsync;
        }
      
    }
}

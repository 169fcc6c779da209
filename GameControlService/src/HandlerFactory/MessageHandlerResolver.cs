/*
 * Dispatches one incoming message. A child lifetime scope is opened and the handlers registered
 * under the message's Action name are resolved from it. The first handler receives the Message
 * payload and the shared GameControlMain, and the scope is disposed once it returns. A null scope,
 * an unknown action or an empty list returns without any call.
 */
using Autofac;
using DalviDex;
using GameControlService.Helpers;
using GameControlService.Model;
using LogHelper;
using MqttPublisher;

namespace GameControlService.HandlerFactory
{
    public class MessageHandlerResolver
    {
        public static void ResolveAndHandleMessage(ILifetimeScope lifetimeScope, BaseMessageModel messageData, GameControlMain gameControlMain)
        {
            using (var scopedLifetime = lifetimeScope?.BeginLifetimeScope())
            {
                IEnumerable<IMessageHandler> handlers = scopedLifetime?.ResolveNamed<IEnumerable<IMessageHandler>>(messageData.Action);

                if (handlers == null)
                    return;

                IMessageHandler? messageHandler = handlers.FirstOrDefault();

                if (messageHandler == null)
                    return;

                messageHandler.Handle(messageData.Message, gameControlMain);
            }
        }
    }
}

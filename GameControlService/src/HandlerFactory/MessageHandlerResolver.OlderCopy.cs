/*
 * Selects a handler by the message's Action name from a child Autofac scope and passes it the
 * message body; a null lifetimeScope, or no handler found, ends the call without doing anything.
 */
using Autofac;
using GameControlService.HandlerFactory;
using GameControlService.Model;
using System;
using System.Linq;

namespace GameControlService.HandlerFactory
{
    public class MessageHandlerResolver
    {
        public static void ResolveAndHandleMessage(ILifetimeScope lifetimeScope, BaseMessageModel messageData, GameControlMain gameControlMain)
        {
            using (var scope = lifetimeScope?.BeginLifetimeScope())
            {
                // messageData itself is dereferenced here without a check, so it must not be null.
                var handlers = scope?.ResolveNamed<System.Collections.Generic.IEnumerable<IMessageHandler>>(messageData.Action);

                var handler = handlers?.FirstOrDefault();
                if (handler == null)
                {
                    return;
                }

                // The child scope is disposed after Handle returns, releasing whatever was
                // resolved in it.
                handler.Handle(messageData.Message, gameControlMain);
            }
        }
    }
}

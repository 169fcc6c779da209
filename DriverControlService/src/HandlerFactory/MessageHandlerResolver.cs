/*
 * Routes an incoming message to its handler. It opens a child Autofac lifetime scope, resolves the
 * handlers registered under the name in the message's Action, and gives the first one the Message
 * text along with JalnerioMain.
 */
using Autofac;
using DalviDex;
using DalviDex.Model;
using LogHelper;

namespace DriverControlService.HandlerFactory
{
    public class MessageHandlerResolver
    {
        public static void ResolveAndHandleMessage(ILifetimeScope lifetimeScope, BaseMessageModel messageData, JalnerioMain jalnerioMain)
        {
            // A null scope, message or JalnerioMain is logged, and the method returns before any
            // handler is resolved.
            if (lifetimeScope is null || messageData is null || jalnerioMain is null)
            {
                LogHelper.LogHelper.Instance.LogAsync("MessageHandlerResolver: lifetimeScope|messageData|jalnerioMain is null", false);
                return;
            }
            try
            {
                // Disposing the child scope at the end of the try releases handler instances
                // created for this one message.
                using var scope = lifetimeScope?.BeginLifetimeScope();
                var handlers = scope?.ResolveNamed<IEnumerable<IMessageHandler>>(messageData.Action);
                if (handlers is null) { return; }
                // If several handlers share a name, only the first runs; an empty sequence runs
                // none.
                var handler = handlers.FirstOrDefault();
                handler?.Handle(messageData.Message, jalnerioMain);
            }
            catch (Exception e)
            {
                LogHelper.LogHelper.Instance.LogAsync("MessageHandlerResolver: catch" + e.Message, true);
            }
        }
    }
}

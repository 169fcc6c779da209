/*
 * Defines a one-method contract: implementers receive message text plus a shared main instance.
 */
using DalviDex;

namespace DriverControlService.HandlerFactory
{
    public interface IMessageHandler
    {
        void Handle(string messageData, FanatecMain fanatecMain);
    }
}

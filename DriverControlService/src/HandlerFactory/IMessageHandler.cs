/*
 * Contract for handlers that apply one message's string data to the wheel device.
 */
using DalviDex;

namespace DriverControlService.HandlerFactory;

public interface IMessageHandler
{
    void Handle(string messageData, JalnerioMain jalnerioMain);
}

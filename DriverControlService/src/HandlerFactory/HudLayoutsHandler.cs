using DalviDex;

namespace DriverControlService.HandlerFactory
{
    /// <summary>Hands the HUD layouts request ({"Command":"Set"|"Get","Layouts":…}) to HudLayoutsStore.</summary>
    public class HudLayoutsHandler : IMessageHandler
    {
        public void Handle(string messageData, JalnerioMain jalnerioMain)
        {
            HudLayoutsStore.Handle(messageData);
        }
    }
}

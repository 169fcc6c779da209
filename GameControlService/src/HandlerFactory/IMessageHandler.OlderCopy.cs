/*
 * Defines a one-method contract: a handler receives a raw message string plus the GameControlMain
 * instance.
 */
using System.Text.Json;
using System.Xml.XPath;
using GameControlService.Features.Feature_TuningMenu;
using Newtonsoft.Json.Linq;
using LogLevel = LogHelper.LogLevel;

namespace GameControlService.HandlerFactory
{
    public interface IMessageHandler
    {
        void Handle(string messageData, GameControlMain fanatecMain);
    }
}

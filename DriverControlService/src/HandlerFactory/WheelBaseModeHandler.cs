/*
 * Turns a JSON message into a wheel base mode model, logs its mode and hands the model to the
 * given main object's WheelBaseModeSet. Any exception from these steps is logged as an error.
 */
using System;
using DalviDex;
using DalviDex.Model;
using LogHelper;
using MqttPublisher;

namespace DriverControlService.HandlerFactory
{
    public class WheelBaseModeHandler : IMessageHandler
    {
        public void Handle(string messageData, JalnerioMain jalnerioMain)
        {
            try
            {
                var wheelBaseModecMessage = JSONHelper.DeSerializeDtoToJSON<WheelBaseModeModel>(messageData);
                // The ?. keeps this log line from throwing if deserialization yields null. That
                // null model is still passed on below.
                LogHelper.LogHelper.Instance.LogAsync("DriverControlService : WheelBaseModeHandler mode " + wheelBaseModecMessage?.Mode, isError: false);
                jalnerioMain.WheelBaseModeSet(wheelBaseModecMessage);

            }
            catch (Exception e)
            {
                // The exception is not rethrown, so callers of Handle never see a failure.
                LogHelper.LogHelper.Instance.LogAsync("DriverControlService : WheelBaseModeHandler:Error Message: " + e.Message + e.InnerException?.ToString(), isError: true);
            }
        }



    }
}

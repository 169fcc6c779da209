/*
 * Reads one named JSON boolean from the current decoded telemetry into a GTBoolValue, converting
 * through GTBoolValueUtil.ToGTBool; the caller learns success only from the return value.
 */
using System;
using System.Text.Json;

using LogHelper;
using Newtonsoft.Json;

#nullable enable

namespace GameControlService.Features
{
    public partial class PCGameTelemetryDataJsonShared
    {
        public bool DataGet(string Name, ref GTBoolValue Value)
        {
            try
            {
                if (m_DataDecoded.ValueKind == JsonValueKind.Object)
                {
                    JsonElement DataProp;

                    if (m_DataDecoded.TryGetProperty(Name, out DataProp))
                    {
                        // Only JSON true or false qualify; a string "true" or the number 1 returns
                        // false and leaves Value as it was.
                        if ((DataProp.ValueKind == JsonValueKind.True) || (DataProp.ValueKind == JsonValueKind.False))
                        {
                            bool NewValue = DataProp.GetBoolean();

                            Value = GTBoolValueUtil.ToGTBool(NewValue);
                            return true;
                        }
                    }
                }
            }
            catch
            {
            }

            return false;
        }
    }
}

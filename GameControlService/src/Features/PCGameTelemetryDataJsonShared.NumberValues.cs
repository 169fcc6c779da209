/*
 * Typed readers pull one named number out of the current decoded telemetry, and a lister turns
 * every top-level property into a TelemetryItem. Each reader returns false and leaves Value
 * unchanged when the root is not a JSON object, the name is missing, the value is not a number, or
 * an exception is thrown on the way.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace GameControlService.Features
{
    public partial class PCGameTelemetryDataJsonShared
    {
        public bool DataGet(string Name, ref Int32 Value)
        {

            try
            {
                if (m_DataDecoded.ValueKind == System.Text.Json.JsonValueKind.Object)
                {
                    System.Text.Json.JsonElement elem;
                    if (m_DataDecoded.TryGetProperty(Name, out elem))
                    {
                        switch (elem.ValueKind)
                        {
                            case System.Text.Json.JsonValueKind.Number:
                                var ValueInt32 = 0;
                                if (elem.TryGetInt32(out ValueInt32))
                                {
                                    Value = ValueInt32;
                                    return true;
                                }
                                // Reached for numbers TryGetInt32 rejects, such as 3.7;
                                // Convert.ToInt32 rounds to nearest with ties to even, so 3.7
                                // gives 4 and 2.5 gives 2, and a value outside the Int32 range
                                // throws and ends in false.
                                double ValueDouble = 0;
                                if (elem.TryGetDouble(out ValueDouble))
                                {
                                    Value = System.Convert.ToInt32(ValueDouble);
                                    return true;
                                }
                                break;
                        }
                    }
                }
            }
            catch { }
            return false;
        }

        public bool DataGet(string Name, ref float Value)
        {
           
            try
            {
                if (m_DataDecoded.ValueKind == System.Text.Json.JsonValueKind.Object)
                {
                    System.Text.Json.JsonElement elem;
                    if (m_DataDecoded.TryGetProperty(Name, out elem))
                    {
                        switch (elem.ValueKind)
                        {
                            case System.Text.Json.JsonValueKind.Number:
                                var ValueSingle = 0.0f;
                                if (elem.TryGetSingle(out ValueSingle))
                                {
                                    Value = ValueSingle;
                                    return true;
                                }
                                break;
                        }
                    }
                }
            }
            catch { }
            return false;
        }
        public bool DataGet(string Name, ref double Value)
        {
            try
            {
                // Unlike the other readers this one relies on exceptions: GetProperty throws for a
                // non-object root or a missing name, GetDouble throws for a non-number, and each
                // lands in the catch below.
                Value = m_DataDecoded.GetProperty(Name).GetDouble();
                return true;
            }
            catch { }
            return false;
        }
        public ObservableCollection<TelemetryItem> DataKeyValuePairListGet()
        {
            ObservableCollection<TelemetryItem> ItemsList = new ObservableCollection<TelemetryItem>();
            // Reads through the locked DataDecoded getter and expects an object root; names come
            // in document order, and Convert.ToString gives each value's JSON text, with strings
            // unquoted.
            foreach (System.Text.Json.JsonProperty kvp in ((System.Text.Json.JsonElement)DataDecoded).EnumerateObject())
                ItemsList.Add(new TelemetryItem() { Name = kvp.Name, Value = Convert.ToString(kvp.Value) });
            return ItemsList;
        }

    }
}

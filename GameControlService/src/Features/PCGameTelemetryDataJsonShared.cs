/*
 * Holds the latest decoded telemetry and its predecessor, plus the latest encoded string and its
 * predecessor, and reads named values out of the decoded form. Setting DataDecoded moves the old
 * value into the previous slot under m_Lock, and Copy takes both decoded values under the same
 * lock. The DataGet overloads here read JSON arrays, booleans and strings from a JsonElement root,
 * returning false on any mismatch.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace GameControlService.Features
{
    public partial class PCGameTelemetryDataJsonShared
    {
        dynamic m_DataDecodedPrevious;
        string m_DataEncodedPrevious;

        dynamic m_DataDecoded;
        string m_DataEncoded;

        public PCGameTelemetryDataJsonShared Copy()
        {
            // Only the two decoded fields are carried over, so the copy's DataEncoded starts null;
            // a JsonElement still points at the same parsed document, so both objects read the
            // same data.
            PCGameTelemetryDataJsonShared ShallowCopy = new PCGameTelemetryDataJsonShared();
            lock (m_Lock)
            {
                ShallowCopy.m_DataDecoded = m_DataDecoded;
                ShallowCopy.m_DataDecodedPrevious = m_DataDecodedPrevious;
            }
            return ShallowCopy;
        }

        public object DataDecoded
        {
            get { lock (m_Lock) { return m_DataDecoded; } }
            set { lock (m_Lock) { m_DataDecodedPrevious = m_DataDecoded; m_DataDecoded = value; } }
        }

        public string DataEncoded{
            get { return m_DataEncoded; }
            set {
                // The previous string only moves when the current one is non-null: setting "a",
                // then null, then "c" leaves the previous value at "a" rather than null.
                if (m_DataEncoded != null) { m_DataEncodedPrevious = m_DataEncoded; }
                m_DataEncoded = value;
            }
        }

        public bool DataGet(string Name, ref object Value)
        {
            try
            {
                if (m_DataDecoded.ValueKind == JsonValueKind.Object)
                {
                    JsonElement je;
                    if (m_DataDecoded.TryGetProperty(Name, out je) == true && je.ValueKind == JsonValueKind.Array)
                    {
                        // An empty array yields an empty list and true; a single non-number
                        // element, such as a string, abandons the whole read with Value unchanged.
                        List<float> DataArray = new List<float>();
                        foreach (JsonElement el in je.EnumerateArray())
                        {
                            float fVal;
                            if (el.ValueKind == JsonValueKind.Number && el.TryGetSingle(out fVal))
                            {
                                DataArray.Add(fVal);
                            }
                            else
                            {
                                return false;
                            }
                        }
                        Value = DataArray;
                        return true;
                    }
                }
            }
            catch { }
            return false;
        }

        public bool DataGet(string Name, ref double[] Value)
        {
            // This overload catches no exceptions; a value that is not a JsonElement falls through
            // to the dynamic indexer below, whose result is converted to double[] at run time.
            if (m_DataDecoded is JsonElement)
            {
                JsonElement root = m_DataDecoded;
                JsonElement je;
                if (root.ValueKind != JsonValueKind.Object || !root.TryGetProperty(Name, out je) || je.ValueKind != JsonValueKind.Array) { return false; }
                List<double> DataArray = new List<double>();
                foreach (JsonElement el in je.EnumerateArray())
                {
                    double dVal;
                    if (el.ValueKind != JsonValueKind.Number || !el.TryGetDouble(out dVal)) { return false; }
                    DataArray.Add(dVal);
                }
                Value = DataArray.ToArray();
                return true;
            }
            // A null lookup result counts as missing and returns false before any conversion is
            // tried.
            if (m_DataDecoded[Name] == null) { return false; }
            Value = m_DataDecoded[Name];
            return true;
        }

        public bool DataGet(string Name, ref bool Value)
        {
            try
            {
                if (m_DataDecoded.ValueKind == JsonValueKind.Object)
                {
                    JsonElement je;
                    if (m_DataDecoded.TryGetProperty(Name, out je) == true)
                    {
                        if (je.ValueKind == JsonValueKind.True ||
                            je.ValueKind == JsonValueKind.False )
                        {
                            Value = je.GetBoolean();
                            return true;
                        }
                    }
                }
            }
            catch { }
            return false;
        }

        public bool DataGet(string Name, ref string Value)
        {
            try
            {
                if (m_DataDecoded.ValueKind == JsonValueKind.Object)
                {
                    JsonElement je;
                    if (m_DataDecoded.TryGetProperty(Name, out je) == true)
                    {
                        if (je.ValueKind == JsonValueKind.String ||
                            je.ValueKind == JsonValueKind.Number ||
                            je.ValueKind == JsonValueKind.True ||
                            je.ValueKind == JsonValueKind.False )
                        {
                            // For strings this gives the unescaped text, for numbers their raw
                            // JSON text, so 1.50 stays "1.50", and for booleans "True" or "False".
                            Value = je.ToString();
                            return true;
                        }
                    }
                }
            }
            catch { }
            return false;
        }
    }
}

/*
 * Reads a named entry from the decoded data as a bool and stores it as a GTBoolValue, returning
 * whether that worked.
 */
using System;
using Newtonsoft.Json;
using GameTelemetry;

using System.Runtime.CompilerServices;
using Microsoft.CSharp.RuntimeBinder;

namespace ObriRio
{
    public partial class PCGameTelemetryDataJsonShared
    {
        public bool DataGet(string Name, ref GTBoolValue Value)
        {
            try
            {
                // A null entry counts as absent, so Value stays unchanged.
                if (m_DataDecoded[Name] == null)
                {
                    return false;
                }

                bool readVal = m_DataDecoded[Name];
                Value = GTBoolValueUtil.ToGTBool(readVal);

                return true;
            }
            catch (Exception)
            {
                // Any exception while reading or converting also returns false, leaving Value
                // unassigned.
                return false;
            }
        }

    }
}

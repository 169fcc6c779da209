/*
 * Computes how much a decoded telemetry value changed since the previous decode, as float or
 * double, returning false when the current value or previous sample is missing or conversion
 * fails.
 */
using Newtonsoft.Json;
using System;

namespace ObriRio
{
    public partial class PCGameTelemetryDataJsonShared
    {
        public bool DeltaGet(string Name, ref float Delta)
        {
            if (m_DataDecoded[Name] == null)
                return false;

            if (m_DataDecodedPrevious == null)
                return false;

            try
            {
                // Subtracting in decimal before narrowing to float keeps inputs like 0.3 and 0.1
                // giving exactly 0.2 before the cast.
                Delta = (float)(Convert.ToDecimal(m_DataDecoded[Name]) - Convert.ToDecimal(m_DataDecodedPrevious[Name]));
                
                return true;
            }
            catch
            {
                // Any conversion or subtraction failure lands here, and Delta keeps whatever the
                // caller passed in.
                return false;
            }
        }

        public bool DeltaGet(string Name, ref double Delta)
        {
            if (m_DataDecoded[Name] == null)
                return false;

            if (m_DataDecodedPrevious == null)
                return false;

            try
            {
                Delta = Convert.ToDouble(m_DataDecoded[Name]) - Convert.ToDouble(m_DataDecodedPrevious[Name]);

                return true;
            }
            catch
            {
                return false;
            }
        }

    }
}

/*
 * Two overloads read the same current and previous decoded samples and differ only in result
 * precision; Delta is changed only when both conversions succeed.
 */
using Newtonsoft.Json;
using System;

namespace GameControlService.Features
{
    public partial class PCGameTelemetryDataJsonShared
    {
        public bool DeltaGet(string Name, ref float Delta)
        {
            if (m_DataDecoded[Name] == null) return false;
            // Without a previous sample there is nothing to subtract from.
            if (m_DataDecodedPrevious == null) return false;
            try
            {
                // Subtracts in decimal before narrowing, so 0.3 minus 0.1 gives exactly 0.2 before
                // the float cast.
                Delta = (float)(Convert.ToDecimal(m_DataDecoded[Name]) - Convert.ToDecimal(m_DataDecodedPrevious[Name]));
                return true;
            }
            catch
            {
                return false;
            }
        }

        public bool DeltaGet(string Name, ref double Delta)
        {
            if (m_DataDecoded[Name] == null) return false;
            if (m_DataDecodedPrevious == null) return false;
            try
            {
                // Subtracts directly in double, without the decimal step.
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

/*
 * Compares the current decoded sample with the previous one by value name, reporting change or
 * integer difference; both return false until a previous sample exists.
 */
using System;

namespace GameControlService.Features
{
    public partial class PCGameTelemetryDataJsonShared
    {
        // ___________________________________ O T H E R _______________________________
        public bool IsDataChanged(string Name)
        {
            // A failing lookup is ignored here, so the check continues to the previous sample.
            try
            {
                if (m_DataDecoded[Name] == null) return false;
            }
            catch (Exception ) { }

            if (m_DataDecodedPrevious == null) return false;

            try
            {
                if (m_DataDecoded[Name] != m_DataDecodedPrevious[Name])
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch
            {
                return false;
            }
        }

        public bool DeltaGet(string Name, ref int Delta)
        {
            // This lookup is outside the try, so its exceptions reach the caller.
            if (m_DataDecoded[Name] == null) return false;

            if (m_DataDecodedPrevious == null) return false;

            try
            {
                // Current 12 and previous 9 give Delta 3; on failure Delta keeps the caller's
                // value.
                Delta = (int)(Convert.ToInt32(m_DataDecoded[Name]) - Convert.ToInt32(m_DataDecodedPrevious[Name]));
                return true;
            }
            catch 
            {
                return false;
            }
        }
    }
}

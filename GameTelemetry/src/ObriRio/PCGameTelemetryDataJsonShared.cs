/*
 * Holds a decoded telemetry object and an encoded string, each alongside the value it replaced,
 * and reads named entries from the decoded object by dynamic indexing. The decoded property and
 * Copy lock m_Lock, but the encoded string is read and written without it.
 */
using Newtonsoft.Json;
using System;

namespace ObriRio
{
  public partial class PCGameTelemetryDataJsonShared
  {
    object m_DataDecodedPrevious;
    string m_DataEncodedPrevious;
    object m_DataDecoded;
    string m_DataEncoded;

    public PCGameTelemetryDataJsonShared Copy()
    {
      PCGameTelemetryDataJsonShared lCopy = new PCGameTelemetryDataJsonShared();
      lock (m_Lock)
      {
        // Only the decoded pair is copied, so the copy's encoded strings stay null.
        lCopy.m_DataDecoded = m_DataDecoded;
        lCopy.m_DataDecodedPrevious = m_DataDecodedPrevious;
      }
      return lCopy;
    }


    public object DataDecoded
    {
      get
      {
        lock (m_Lock)
        {
          return m_DataDecoded;
        }
      }
      set
      {
        lock (m_Lock)
        {
          // A null current value is never saved as previous: after setting A, then null, then B,
          // previous still holds A.
          if (m_DataDecoded != null) m_DataDecodedPrevious = m_DataDecoded;
          m_DataDecoded = value;
        }
      }
    }


    public string DataEncoded
    {
      get
      {
        return m_DataEncoded;
      }
      set
      {
        if (m_DataEncoded != null) m_DataEncodedPrevious = m_DataEncoded;
        m_DataEncoded = value;
      }
    }


    public bool DataGet(string Name, ref object Value)
    {
      dynamic lData = m_DataDecoded;

      // A missing or null entry returns false and leaves Value unchanged, and errors from the
      // dynamic lookup are not caught here.
      if (lData[Name] == null) return (false);
      Value = lData[Name];
      return (true);
    }


    public bool DataGet(string Name, ref double[] Value)
    {
      dynamic lData = m_DataDecoded;

      if (lData[Name] == null) return (false);
      Value = lData[Name];
      return (true);
    }


    public bool DataGet(string Name, ref bool Value)
    {
      try
      {
        dynamic lData = m_DataDecoded;
        if (lData[Name] == null) return (false);

        // Only an entry whose runtime type is exactly bool is accepted, and any exception yields
        // false.
        if (lData[Name].GetType() != typeof(bool)) return (false);

        Value = lData[Name];
        return (true);
      }
      catch (Exception )
      {
      }
      return (false);
    }
  }
}

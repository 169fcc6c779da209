/*
 * Reads named entries from the dynamically accessed m_DataDecoded into ref parameters, returning
 * false and leaving Value unchanged when the entry is null.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ObriRio
{
	public partial class PCGameTelemetryDataJsonShared
	{

		public bool DataGet(string Name, ref string Value)
		{
			dynamic m_DataDecoded = this.m_DataDecoded;
			try
			{
				if (m_DataDecoded[Name] == null)
				{
					return false;
				}
				// Only an entry whose runtime type is exactly string is accepted; other types
				// return false instead of being converted.
				if (m_DataDecoded[Name].GetType() != typeof(string))
				{
					return false;
				}
				Value = m_DataDecoded[Name];
				return true;
			}
			catch (Exception ex)
			{
				return false;
			}
		}

		public bool DataGet(string Name, ref int Value)
		{
			dynamic m_DataDecoded = this.m_DataDecoded;
			try
			{
				if (m_DataDecoded[Name] == null)
				{
					return false;
				}
				// A failed cast is caught below and reported as false.
				Value = (int)m_DataDecoded[Name];
				return true;
			}
			catch (Exception ex)
			{
				return false;
			}
		}

		public bool DataGet(string Name, ref float Value)
		{
			dynamic m_DataDecoded = this.m_DataDecoded;
			// With no try block, a failed lookup or cast here throws to the caller.
			if (m_DataDecoded[Name] == null)
			{
				return false;
			}
			Value = (float)m_DataDecoded[Name];
			return true;
		}
		public bool DataGet(string Name, ref double Value)
		{
			dynamic m_DataDecoded = this.m_DataDecoded;
			// As with float, failures throw rather than return false.
			if (m_DataDecoded[Name] == null)
			{
				return false;
			}
			Value = (double)m_DataDecoded[Name];
			return true;
		}




	}
}

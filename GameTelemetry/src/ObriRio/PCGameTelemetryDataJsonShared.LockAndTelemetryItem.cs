/*
 * Adds a lock object to PCGameTelemetryDataJsonShared, along with TelemetryItem, a plain pair of
 * string Name and Value properties.
 */
using System.IO.MemoryMappedFiles;
using GameTelemetry;
using Newtonsoft.Json;

namespace ObriRio
{
    public partial class PCGameTelemetryDataJsonShared
    {
        object m_Lock = new object();

        public class TelemetryItem
        {
            public string Name { get; set; }
            public string Value { get; set; }
        }
    }
}

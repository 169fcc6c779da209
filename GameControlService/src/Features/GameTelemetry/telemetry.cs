/*
 * Data-only classes for a telemetry configuration: Root carries a schema number plus udp, lcd and
 * dBox sections, and Udp lists Packet entries, each naming a structure and packet, a target ip and
 * port, a send rate in hertz and an enabled flag.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Net.Sockets;
using LogHelper;

namespace GameControlService.Features.GameTelemetry
{
    public class DBox
    {
        public bool bEnabled { get; set; }
    }

    public class Lcd
    {
        public bool bDisplayGears { get; set; }
    }

    public class Packet
    {
        public string structure { get; set; }
        public string packet { get; set; }
        public string ip { get; set; }
        public int port { get; set; }
        public int frequencyHz { get; set; }
        public bool bEnabled { get; set; }
    }

    public class Root
    {
        public int schema { get; set; }
        public Udp udp { get; set; }
        public Lcd lcd { get; set; }
        public DBox dBox { get; set; }
    }

    public class Udp
    {
        public List<Packet> packets { get; set; }
    }

}

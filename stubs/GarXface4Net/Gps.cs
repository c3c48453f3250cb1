// Stand-in for GarXface4Net's Garmin protocol (the library is not served): the data of a Garmin
// unit (waypoints, routes, track logs, position) and the unit itself, which is never found: Open
// always fails, so nothing is ever received or sent.
using System;
using System.Collections.Generic;
using System.IO;
using GarXface.Devices;

namespace GarXface
{
    public class Waypoint
    {
        public string Identifier { get; set; } = "";

        public string Comment { get; set; } = "";

        /// <summary>Latitude and longitude in semicircles (2^31 = 180 degrees).</summary>
        public int Latitude { get; set; }

        public int Longitude { get; set; }

        public float Altitude { get; set; }

        public float Depth { get; set; }

        public float ProxDistance { get; set; }

        public int Symbol { get; set; }

        public int DisplayOption { get; set; }

        public short WptClass { get; set; }
    }

    public class Route
    {
        public short Number { get; set; }

        public string Comment { get; set; } = "";

        public List<Waypoint> Waypoints { get; } = new List<Waypoint>();
    }

    public class Trackpoint
    {
        public int Latitude { get; set; }

        public int Longitude { get; set; }

        /// <summary>Seconds since 1989-12-31 00:00 UTC; 0 if unknown.</summary>
        public uint DateTime { get; set; }

        public float Altitude { get; set; }

        public float Depth { get; set; }

        public bool IsNewTrack { get; set; }
    }

    public class TrackLog
    {
        public string Identifier { get; set; } = "";

        public int Color { get; set; }

        public List<Trackpoint> Trackpoints { get; } = new List<Trackpoint>();
    }

    public class ProtocolCapabilities
    {
        public int WptProtocol { get; set; }

        public int WptDataType { get; set; }

        public int RteProtocol { get; set; }

        public int RteDataType { get; set; }

        public int TrkProtocol { get; set; }

        public int PVTProtocol { get; set; }
    }

    public class ProductData
    {
        public int ProductID { get; set; }

        public int SwVersion { get; set; }

        public string Description { get; set; } = "";

        public ProtocolCapabilities ProtocolCapabilities { get; } = new ProtocolCapabilities();
    }

    /// <summary>A position report; latitude and longitude in radians, heights in metres.</summary>
    public class Pvt
    {
        public double Latitude { get; set; }

        public double Longitude { get; set; }

        public float Altitude { get; set; }

        public float MslHeight { get; set; }

        public float VelocityEast { get; set; }

        public float VelocityNorth { get; set; }

        public float EpeHorizontalOnly { get; set; }

        public float EpeVerticalOnly { get; set; }

        public int FixType { get; set; }

        public double TimeOfWeek { get; set; }

        public int WeekNumberDays { get; set; }

        public int LeapSeconds { get; set; }

        public bool ValidData { get; set; }
    }

    /// <summary>A Garmin unit on a USB device; there is none here, so Open always fails.</summary>
    public class Gps : IDisposable
    {
        public bool IsOpen { get; private set; }

        public ProductData ProductData { get; } = new ProductData();

        public int UnitID { get; private set; }

        public bool PVTdataOn { get; set; }

        public Pvt PVTdata { get; } = new Pvt();

        public List<Waypoint> Waypoints { get; } = new List<Waypoint>();

        public List<Route> Routes { get; } = new List<Route>();

        public List<TrackLog> TrackLogs { get; } = new List<TrackLog>();

        public void Open(GpsUsbDevice device)
        {
            throw new IOException("No Garmin device found on USB" + (string.IsNullOrEmpty(device?.Name) ? "" : ": " + device.Name));
        }

        public void Close()
        {
            IsOpen = false;
        }

        public void Dispose()
        {
            Close();
        }

        public void RxUnitID() => NotOpen();

        public void RxWaypoints() => NotOpen();

        public void RxRoutes() => NotOpen();

        public void RxTrackLogs() => NotOpen();

        public void TxWaypoints() => NotOpen();

        public void TxRoutes() => NotOpen();

        public void TxTrackLogs() => NotOpen();

        static void NotOpen()
        {
            throw new InvalidOperationException("The Garmin device is not open");
        }
    }
}

namespace GarXface.Devices
{
    /// <summary>A USB device by its name.</summary>
    public class GpsUsbDevice : IDisposable
    {
        public GpsUsbDevice(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public void Dispose()
        {
        }
    }
}

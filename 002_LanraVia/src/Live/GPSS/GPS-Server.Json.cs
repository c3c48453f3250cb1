/*
 * Plain data shapes for the GPS server's JSON replies, filled by HelperX.DeserialiseJsonString in
 * GPS_Server. They model a list of tracked objects, each with position, timing and vehicle details
 * plus a nested set of numeric readings. They hold no logic; names and types stand as the reply
 * gives them.
 */
using System.Collections.Generic;

namespace LanraVia.Live.GPSS
{
    partial class GPS_Server
    {
        /// <summary>
        /// Top-level reply of get_objects. Because it derives from List, GetAllShared can test
        /// Count and enumerate the objects directly.
        /// </summary>
        public class GetObjectsResponse : List<GpssObject>
        {
        }

        /// <summary>
        /// One tracked object. GetAllShared reads name, plate_number, imei and the position fields.
        /// UpdateWaypoint deserialises a single instance from the per-object reply and copies
        /// position, speed, angle and dt_tracker.
        /// </summary>
        public class GpssObject
        {
            /// <summary>
            /// Typed as object, like custom_fields as an object array, so no fixed shape is imposed
            /// on these values.
            /// </summary>
            public object group_name { get; set; }
            public string imei { get; set; }
            public string protocol { get; set; }
            public string net_protocol { get; set; }
            public string ip { get; set; }
            public string port { get; set; }
            public string active { get; set; }
            public string expire { get; set; }
            public string expire_dt { get; set; }
            /// <summary>
            /// Timestamps are DateTime, so the deserialiser has to turn the server's date text into
            /// values; dt_tracker becomes the waypoint time.
            /// </summary>
            public System.DateTime dt_server { get; set; }
            public System.DateTime dt_tracker { get; set; }
            public double lat { get; set; }
            public double lng { get; set; }
            public double altitude { get; set; }
            public double angle { get; set; }
            public double speed { get; set; }
            /// <summary>
            /// Nested readings block; GPS_Server never reads it.
            /// </summary>
            public Params _params { get; set; }
            public int loc_valid { get; set; }
            public System.DateTime dt_last_stop { get; set; }
            public System.DateTime dt_last_idle { get; set; }
            public System.DateTime dt_last_move { get; set; }
            public string name { get; set; }
            public string device { get; set; }
            public string sim_number { get; set; }
            public string model { get; set; }
            public string vin { get; set; }
            public string plate_number { get; set; }
            public double odometer { get; set; }
            public double engine_hours { get; set; }
            public object[] custom_fields { get; set; }
        }

        /// <summary>
        /// All readings are kept under their reply names as double.
        /// </summary>
        public class Params
        {
            public double gpslev { get; set; }
            public double gsmlev { get; set; }
            public double hdop { get; set; }
            public double io16 { get; set; }
            public double io175 { get; set; }
            public double io200 { get; set; }
            public double io236 { get; set; }
            public double io239 { get; set; }
            public double io240 { get; set; }
            public double io241 { get; set; }
            public double io246 { get; set; }
            public double io247 { get; set; }
            public double io252 { get; set; }
            public double io253 { get; set; }
            public double io254 { get; set; }
            public double io66 { get; set; }
            public double io67 { get; set; }
            public double io68 { get; set; }
            public double io69 { get; set; }
            public double pdop { get; set; }
        }
    }
}

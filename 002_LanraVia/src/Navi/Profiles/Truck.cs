using System;

using Newtonsoft.Json;

namespace LanraVia.Navi.Profiles
{
    /// <summary>
    /// Specifc data for driving route finding with trucks or heavy vehicles
    /// </summary>
    public class Truck
    {
        /// <summary>
        /// max weight in tons
        /// 7.49 - Trucker-Default
        /// </summary>
        public double Weight {get; set;}

        /// <summary>
        /// length in meters 
        /// 7.95 Trucker-Default
        /// </summary>
        public double Length {get;set;}

        /// <summary>
        /// Width of the vehicle
        /// 2.55 Trucker-Default
        /// </summary>
        public double Width { get; set; }

        /// <summary>
        /// Height of the vehicle
        /// 3.45 Trucker-Default
        /// </summary>
        public double Height { get; set; }

        public double AxleWeight {get;set;}
        public int NumberOfAxles { get; set; }

        public override string ToString()
        {
            // Only weight is rounded, to two decimals. Axle values are not shown.
            return string.Format(Localization.AppResources.enum_OptionFlags_VehicleTruck + ": W {0} t {1} m {2} m {3} m"
                , Math.Round(Weight, 2)
                , Length
                , Width
                , Height);
        }

        public string ToJson()
        {
            // DefaultValueHandling.Ignore leaves out properties that equal their CLR default, such
            // as 0 for axle weight or axle count.
            return HelperX.SerialiseJsonString(this, false, Formatting.Indented, DefaultValueHandling.Ignore);
        }

        public static Truck FromJson(string fromjson)
        {
            // Input that cannot be read falls back to a truck with the default dimensions instead
            // of throwing.
            try
            {
                return HelperX.DeserialiseJsonString<Truck>(fromjson, false);
            }
            catch (Exception)
            {

                return new Truck();
            }

        }
        /// <summary>
        /// Default dimensions: 7.49 t, 7.95 m long, 2.55 m wide, 3.45 m high. Axle weight and axle
        /// count stay at 0.
        /// </summary>
        public Truck()
        {
           
            Weight = 7.49;
            Length = 7.95;
            Width = 2.55;
            Height = 3.45;
        }

    }
}

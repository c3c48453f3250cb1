/*
 * Holds the settings of one map grid projection, read from a '#'-separated grid record plus a
 * datum record, and renders them as a single PROJ parameter string. The parsing constructor fills
 * the grid values and builds the nested GeoDatum from the second string. ProjParams then joins the
 * grid terms with that datum's ParameterForProj4, so the grid and its datum describe one
 * projection together.
 */
namespace LanraVia.Maps.Projection
{
    using LanraVia.Db;
    using LanraVia.Geo;

    public class GeoGrid
    {
        private string _name;
        private string _prefix;
        private string _proj;
        private string _info;
        /// <summary>
        /// Must be set before ProjParams is read, because that getter calls it directly; the
        /// default constructor and a short record leave it null.
        /// </summary>
        private GeoDatum _datum;
        private double _k;
        private double _lon_0;
        private double _lat_0;
        private double _lat_1;
        private double _lat_2;
        private double _x0;
        private double _y0;

        public string Name
        {
            get
            {
                return this._name;
            }
            set
            {
                this._name = value;
            }
        }

        public string Prefix
        {
            get
            {
                return this._prefix;
            }
            set
            {
                this._prefix = value;
            }
        }

        public string Proj
        {
            get
            {
                return this._proj;
            }
            set
            {
                this._proj = value;
            }
        }

        public string Info
        {
            get
            {
                return this._info;
            }
            set
            {
                this._info = value;
            }
        }

        public GeoDatum Datum
        {
            get
            {
                return this._datum;
            }
            set
            {
                this._datum = value;
            }
        }

        public double K
        {
            get
            {
                return this._k;
            }
            set
            {
                this._k = value;
            }
        }

        public double Lon_0
        {
            get
            {
                return this._lon_0;
            }
            set
            {
                this._lon_0 = value;
            }
        }

        public double Lat_0
        {
            get
            {
                return this._lat_0;
            }
            set
            {
                this._lat_0 = value;
            }
        }

        public double Lat_1
        {
            get
            {
                return this._lat_1;
            }
            set
            {
                this._lat_1 = value;
            }
        }

        public double Lat_2
        {
            get
            {
                return this._lat_2;
            }
            set
            {
                this._lat_2 = value;
            }
        }

        public double X0
        {
            get
            {
                return this._x0;
            }
            set
            {
                this._x0 = value;
            }
        }

        public double Y0
        {
            get
            {
                return this._y0;
            }
            set
            {
                this._y0 = value;
            }
        }


        public GeoGrid()
        {
        }

        public GeoGrid(string qv7string, string datum7string)
        {
            string[] strArray = qv7string.Split(new char[]
            {
                '#'
            });
            // Needs at least sixteen pieces; with fewer, nothing is set, Datum included. Pieces 3
            // and 9 to 12 are not read.
            if (strArray.Length > 15)
            {
                this.Name = strArray[0];
                this.Prefix = strArray[1];
                this.Proj = strArray[2];
                this.K = Units.StringToDouble(strArray[4]);
                this.Lon_0 = Units.StringToDouble(strArray[5]);
                this.Lat_0 = Units.StringToDouble(strArray[6]);
                this.X0 = Units.StringToDouble(strArray[7]);
                this.Y0 = Units.StringToDouble(strArray[8]);
                // Info sits at index 13, between the offsets and the two latitudes.
                this.Info = strArray[13];
                this.Lat_1 = Units.StringToDouble(strArray[14]);
                this.Lat_2 = Units.StringToDouble(strArray[15]);
                // The datum record follows GeoDatum's string rules: fewer than seven pieces give
                // an unnamed datum with all values zero. It is parsed only when the grid record is
                // long enough.
                this.Datum = new GeoDatum(datum7string);
            }
        }

        public string ProjParams
        {
            get
            {
                // Every grid term is written even when its value is zero, so a grid without second
                // latitudes still carries +lat_1 and +lat_2. If the datum has ProjParamsSource,
                // that raw text is appended as it stands.
                return "+proj=" + this.Proj + " +lat_0=" + this.Lat_0.ToStringDot() + " +lon_0=" + this.Lon_0.ToStringDot() + " +x_0=" + this.X0.ToStringDot() + " +y_0=" + this.Y0.ToStringDot() + " +k=" + this.K.ToStringDot() + " +lat_1=" + this.Lat_1.ToStringDot() + " +lat_2=" + this.Lat_2.ToStringDot() + " " + this.Datum.ParameterForProj4;
            }
        }
    }
}

namespace LanraVia.Maps.Projection
{
    using LanraVia.Db;
    using LanraVia.Geo;

    public class GeoGrid
    {
        private string fsv;
        private string fsw;
        private string fsx;
        private string fsy;
        private GeoDatum fsz;
        private double fta;
        private double ftb;
        private double ftc;
        private double ftd;
        private double fte;
        private double ftf;
        private double ftg;

        public string Name
        {
            get
            {
                return this.fsv;
            }
            set
            {
                this.fsv = value;
            }
        }

        public string Prefix
        {
            get
            {
                return this.fsw;
            }
            set
            {
                this.fsw = value;
            }
        }

        public string Proj
        {
            get
            {
                return this.fsx;
            }
            set
            {
                this.fsx = value;
            }
        }

        public string Info
        {
            get
            {
                return this.fsy;
            }
            set
            {
                this.fsy = value;
            }
        }

        public GeoDatum Datum
        {
            get
            {
                return this.fsz;
            }
            set
            {
                this.fsz = value;
            }
        }

        public double K
        {
            get
            {
                return this.fta;
            }
            set
            {
                this.fta = value;
            }
        }

        public double Lon_0
        {
            get
            {
                return this.ftb;
            }
            set
            {
                this.ftb = value;
            }
        }

        public double Lat_0
        {
            get
            {
                return this.ftc;
            }
            set
            {
                this.ftc = value;
            }
        }

        public double Lat_1
        {
            get
            {
                return this.ftd;
            }
            set
            {
                this.ftd = value;
            }
        }

        public double Lat_2
        {
            get
            {
                return this.fte;
            }
            set
            {
                this.fte = value;
            }
        }

        public double X0
        {
            get
            {
                return this.ftf;
            }
            set
            {
                this.ftf = value;
            }
        }

        public double Y0
        {
            get
            {
                return this.ftg;
            }
            set
            {
                this.ftg = value;
            }
        }


        public GeoGrid()
        {
        }

        /// <summary>
        /// qv7string is a '#'-separated grid record; datum7string is the datum record read by
        /// GeoDatum(string).
        /// </summary>
        public GeoGrid(string qv7string, string datum7string)
        {
            // Fields 3 and 9 to 12 are not read. At least sixteen fields are required; otherwise
            // nothing is set, not even Datum.
            string[] strArray = qv7string.Split(new char[]
            {
                '#'
            });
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
                this.Info = strArray[13];
                this.Lat_1 = Units.StringToDouble(strArray[14]);
                this.Lat_2 = Units.StringToDouble(strArray[15]);
                // A grid built from a short record keeps a null Datum, and ProjParams then throws
                // a NullReferenceException.
                this.Datum = new GeoDatum(datum7string);
            }
        }

        public string ProjParams
        {
            get
            {
                // Every term is always written, including zero values and standard parallels that
                // the projection may ignore. The datum's parameters are appended last; when they
                // are built from numeric fields they begin with a space, so the text contains a
                // double space.
                return "+proj=" + this.Proj + " +lat_0=" + this.Lat_0.ToStringDot() + " +lon_0=" + this.Lon_0.ToStringDot() + " +x_0=" + this.X0.ToStringDot() + " +y_0=" + this.Y0.ToStringDot() + " +k=" + this.K.ToStringDot() + " +lat_1=" + this.Lat_1.ToStringDot() + " +lat_2=" + this.Lat_2.ToStringDot() + " " + this.Datum.ParameterForProj4;
            }
        }
    }
}

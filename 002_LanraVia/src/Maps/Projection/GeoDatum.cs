/*
 * Describes a geodetic datum by a name, numeric fields and optional raw PROJ parameter text, and
 * turns it into PROJ-style parameter strings. A datum comes from a shared preset, from a
 * '#'-separated record, or from a stored ProjParams row. ParameterForProj4 is the hub the other
 * members build on: it prefers the raw ProjParamsSource text and otherwise assembles +a, +rf, +b
 * and +towgs84 terms from the numeric fields. AddEllipseToProjparams and ToProjParams wrap that
 * string for a projection definition or for storage. NeedConversion decides from the name and the
 * numbers whether a datum needs conversion, and equality and hashing key on Name.
 */
namespace LanraVia.Maps.Projection
{
    using LanraVia.Db;
    using LanraVia.Geo;
    using Proj4CSharp;
    using System.Runtime.CompilerServices;

    public class GeoDatum
    {
        /// <summary>
        /// Name is the identity used by Equals and GetHashCode; each instance constructor starts it
        /// as "".
        /// </summary>
        private string _name;
        private double _er;
        private double _b;
        private double _rf;
        private double _f2;
        private double _dx;
        private double _dy;
        private double _dz;
        private double _rx;
        private double _ry;
        private double _rz;
        private double _m;
        private string _info;
        private int _number;
        /// <summary>
        /// When non-empty, ParameterForProj4 returns this text as it stands and ignores every
        /// numeric field.
        /// </summary>
        private string _projParamsSource;
        /// <summary>
        /// Both presets are created once by the static constructor and the getters hand out the
        /// same instances, so setting a property on one changes it for every caller.
        /// </summary>
        private static readonly GeoDatum _wgs84;
        private static readonly GeoDatum _potsdam;

        [MethodImpl(MethodImplOptions.NoInlining)]
        static GeoDatum()
        {
            // This preset carries a full ProjParamsSource, so ParameterForProj4 returns that text
            // rather than building terms from Er and Rf.
            _wgs84 = new GeoDatum()
            {
                Name = "WGS 84",
                Er = 6378137,
                Rf = 298.257223560493d,
                ProjParamsSource = "+proj=longlat +ellps=WGS84 +datum=WGS84 +no_defs",
            };
            // This preset has no ProjParamsSource, so its PROJ text is built from Er, Rf and
            // Dx/Dy/Dz; its rotations and M stay zero, so +towgs84 gets three values.
            _potsdam = new GeoDatum()
            {
                Name = "Potsdam",
                Er = 6377397.155,
                Rf = 299.1528128,
                Dx = 606,
                Dy = 23,
                Dz = 413,
            };
        }

        public string Name
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this._name;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this._name = value;
            }
        }

        /// <summary>
        /// ParameterForProj4 writes this as +a= when non-zero; a zero value also makes
        /// NeedConversion return false.
        /// </summary>
        public double Er
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this._er;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this._er = value;
            }
        }

        /// <summary>
        /// Written as +b= only when non-zero; none of the constructors here set it.
        /// </summary>
        public double B
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this._b;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this._b = value;
            }
        }

        /// <summary>
        /// ParameterForProj4 writes this as +rf= when non-zero; a zero value also makes
        /// NeedConversion return false.
        /// </summary>
        public double Rf
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this._rf;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this._rf = value;
            }
        }

        public double F2
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this._f2;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this._f2 = value;
            }
        }

        /// <summary>
        /// Dx, Dy and Dz make up the +towgs84 term; when all three are zero, no +towgs84 term is
        /// written at all, rotations included.
        /// </summary>
        public double Dx
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this._dx;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this._dx = value;
            }
        }

        public double Dy
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this._dy;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this._dy = value;
            }
        }

        public double Dz
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this._dz;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this._dz = value;
            }
        }

        /// <summary>
        /// Rx, Ry, Rz and M are appended to +towgs84 only when a translation is non-zero and at
        /// least one rotation is non-zero; a non-zero M alone never brings them in.
        /// </summary>
        public double Rx
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this._rx;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this._rx = value;
            }
        }

        public double Ry
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this._ry;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this._ry = value;
            }
        }

        public double Rz
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this._rz;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this._rz = value;
            }
        }

        public double M
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this._m;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this._m = value;
            }
        }

        public string Info
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this._info;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this._info = value;
            }
        }

        /// <summary>
        /// Copied to and from ProjParams.Number; it takes no part in equality or hashing.
        /// </summary>
        public int Number
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this._number;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this._number = value;
            }
        }

        public string ProjParamsSource
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this._projParamsSource;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this._projParamsSource = value;
            }
        }

        public static GeoDatum WGS84
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return GeoDatum._wgs84;
            }
        }

        public static GeoDatum Potsdam
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return GeoDatum._potsdam;
            }
        }

        /// <summary>
        /// Returns the shared WGS84 preset whatever projection is passed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static GeoDatum CreateFromProjection(IProjection fromproj)
        {
            return WGS84;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public GeoDatum()
        {
            this._name = "";
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public GeoDatum(string qv7string)
        {
            this._name = "";
            // For example, "X#1#2#3#4#5#note" gives seven pieces and fills Name through Info,
            // while the rotations and M stay zero.
            string[] strArray = qv7string.Split(new char[]
            {
                '#'
            });
            // Needs at least seven pieces; with fewer, nothing is set and Name stays "".
            if (strArray.Length > 6)
            {
                this.Name = strArray[0];
                this.Er = Units.StringToDouble(strArray[1]);
                this.Rf = Units.StringToDouble(strArray[2]);
                this.Dx = Units.StringToDouble(strArray[3]);
                this.Dy = Units.StringToDouble(strArray[4]);
                this.Dz = Units.StringToDouble(strArray[5]);
                this.Info = strArray[6];
            }
            // Rotations and M are read only when there are eleven or more pieces; a record of
            // seven to ten pieces leaves them zero.
            if (strArray.Length > 10)
            {
                this.Rx = Units.StringToDouble(strArray[7]);
                this.Ry = Units.StringToDouble(strArray[8]);
                this.Rz = Units.StringToDouble(strArray[9]);
                this.M = Units.StringToDouble(strArray[10]);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public GeoDatum(ProjParams parameter)
        {
            this._name = "";
            // A null Info becomes "", so Name is never null from this path.
            this.Name = (parameter.Info ?? "");
            this.Number = parameter.Number;
            // Strips the longlat, WGS84 ellipsoid, WGS84 datum and no_defs tokens, then trims:
            // "+proj=longlat +a=1 +no_defs" becomes "+a=1". The numeric fields stay zero, so if
            // nothing is left, ParameterForProj4 yields "".
            this.ProjParamsSource = parameter.Source.Replace("+proj=longlat", "").Replace("+ellps=WGS84", "").Replace("+datum=WGS84", "").Replace("+no_defs", "").Trim();
        }

        public bool NeedConversion
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // A name holding "WGS" (checked through ContainsCaseInvariant) and "84", such as
                // the WGS84 preset's "WGS 84", needs no conversion whatever its numbers are.
                if (this.Name.ContainsCaseInvariant("WGS") && this.Name.Contains("84"))
                {
                    return false;
                }
                // A zero Er or Rf also means no conversion. Datums built from ProjParams never set
                // either value, so they return false unless their name passed the check above.
                // Potsdam passes neither test and returns true.
                if (this.Er == 0.0 || this.Rf == 0.0)
                {
                    return false;
                }
                return true;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IProjection CreateProj(string projparams)
        {
            // Prepends "+proj=longlat " so callers pass only datum and ellipsoid terms, such as
            // the output of ParameterForProj4.
            return global::Proj4CSharp.Proj4CSharp.ProjectionFactory("+proj=longlat " + projparams);
        }

        public string ParameterForProj4
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // The raw source wins outright; none of the numeric fields are looked at.
                if (!string.IsNullOrEmpty(this.ProjParamsSource))
                {
                    return this.ProjParamsSource;
                }
                // Each term is written only when its value is non-zero and brings its own leading
                // space, so the result is either "" or begins with a space.
                string text = "";
                if (this.Er != 0.0)
                {
                    text = " +a=" + this.Er.ToStringDot();
                }
                if (this.Rf != 0.0)
                {
                    text = text + " +rf=" + this.Rf.ToStringDot();
                }
                if (this.B != 0.0)
                {
                    text = text + " +b=" + this.B.ToStringDot();
                }
                if (this.Dx != 0.0 || this.Dy != 0.0 || this.Dz != 0.0)
                {
                    // Translations come first and are always written as a set of three once any of
                    // them is non-zero.
                    text = text + " +towgs84=" + this.Dx.ToStringDot() + "," + this.Dy.ToStringDot() + "," + this.Dz.ToStringDot();
                    if (this.Rx != 0.0 || this.Ry != 0.0 || this.Rz != 0.0)
                    {
                        // Four more values follow, making seven in all: the three rotations and
                        // then M.
                        text = string.Concat(new string[]
                        {
                            text,
                            ",",
                            this.Rx.ToStringDot(),
                            ",",
                            this.Ry.ToStringDot(),
                            ",",
                            this.Rz.ToStringDot(),
                            ",",
                            this.M.ToStringDot()
                        });
                    }
                }
                return text;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string AddEllipseToProjparams(string parameter)
        {
            if (string.IsNullOrEmpty(parameter))
            {
                // Null or empty input gives "", not null.
                return string.Empty;
            }
            if (parameter.Contains("+ellps"))
            {
                // Input that already names an ellipsoid comes back unchanged, so no second
                // ellipsoid description is appended.
                return parameter;
            }
            // ParameterForProj4 supplies its own leading space when it is built from numeric
            // fields, and a ProjParamsSource string is given one before it is appended.
            string ellipse = this.ParameterForProj4;
            if (ellipse.Length > 0 && ellipse[0] != ' ')
            {
                ellipse = " " + ellipse;
            }
            // If ParameterForProj4 is "", the input comes back unchanged; "+proj=utm +zone=32" on
            // Potsdam gets its +a, +rf and +towgs84 terms appended.
            return parameter + ellipse;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ProjParams ToProjParams()
        {
            // The ProjParams constructor strips the "+proj=longlat" prefix again, so a round trip
            // keeps Name, Number and the same PROJ terms. Those terms return as ProjParamsSource
            // text rather than as numeric fields.
            return new ProjParams
            {
                Info = this.Name,
                Number = this.Number,
                Source = "+proj=longlat " + this.ParameterForProj4
            };
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            return this.Name;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool Equals(object obj)
        {
            GeoDatum other = obj as GeoDatum;
            // Compares Name alone with ordinal ==, so two datums with the same name but different
            // numbers are equal.
            return other != null && other.Name == this.Name;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override int GetHashCode()
        {
            if (!string.IsNullOrEmpty(this.Name))
            {
                return this.Name.GetHashCode();
            }
            // With no name, the hash comes from the sum of all the numeric fields.
            return (this.Er + this.B + this.Rf + this.F2 + this.Dx + this.Dy + this.Dz + this.Rx + this.Ry + this.Rz + this.M).GetHashCode();
        }
    }
}

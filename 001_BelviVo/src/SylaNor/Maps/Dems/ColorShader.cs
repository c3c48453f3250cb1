/*
 * Turns a row-major grid of elevation values into a coloured image. CreateShader picks a fixed
 * colour ramp, and the constructor builds a 256-entry colour table from it once by linear
 * interpolation over min..max. RenderShading visits every interior cell and does one of three
 * things: it looks up the elevation in the table, it computes a slope angle and looks that up, or
 * it computes a hillshade grey directly. ColorAltitude and RenderLegend both read the shared
 * table, so PrepareColorTable must have run before either is called.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Imaging;
using LanraVia;
using LanraVia.Geo;
using SkiaSharp;
using Color = System.Drawing.Color;

namespace SylaNor.Maps.Dems
{
    /// <summary>
    /// Siehe ColorAltitude
    /// </summary>
    public partial class ColorShader
    {
        /// <summary>
        /// Always true, so RenderShading always allocates an output one cell smaller on each side
        /// than the input grid, because border cells lack a full 3×3 neighbourhood.
        /// </summary>
        public bool NeedExendedElevations { get { return true; } }

        public partial struct sColorValue
        {
            public Color Col { get { return Color.FromArgb(A, R, G, B); } }
            public byte A, R, G, B;
            public float Value;

            public sColorValue(Color color, float value)
            {
                A = color.A; R = color.R; G = color.G; B = color.B;
                Value = value;
            }
        }

        public enum ShaderType
        {
            Atlas1000,
            Atlas2500,
            Atlas5000,
            Atlas7000,
            Atlas9000,
            Slopeshader,
            Hillshading
        }

        private float _maxValue;
        private float _minValue;
        private string _name;
        /// <summary>
        /// Number of interpolated table entries; PrepareColorTable then appends one more, so valid
        /// table indices run 0.._tablecount.
        /// </summary>
        private int _tablecount;
        /// <summary>
        /// Every enum value, in declaration order.
        /// </summary>
        public static List<ShaderType> ShaderList { get { return ((ShaderType[]) Enum.GetValues(typeof (ShaderType))).ToList(); } }
        private List<float> _tempValues;
        private List<Color> _colorValueTable;
        private List<sColorValue> _colorRamp;
        private ShaderType _shaderType;

        /// <summary>
        /// Scales the eight stops so that the last one lands on maxvalue: for Atlas5000 fact is
        /// 2.5, which puts Orange at 2500 and White at 5000.
        /// </summary>
        private static ColorShader GetAtlas(ShaderType shaderType, float maxvalue)
        {
            var fact = maxvalue / 2000; // überschreiben loss, da Tal und 1000m in Abhänigkeit der höhe verändert werden sollen
            return new ColorShader(shaderType, maxvalue.ToString(), 0,
                    maxvalue,
                    new List<sColorValue>
                    {
                        //1000m
                        new sColorValue(Color.Green, 0*fact),
                        new sColorValue(Color.LightGreen, 400*fact),
                        new sColorValue(Color.Yellow, 750*fact),
                        new sColorValue(Color.Orange, 1000*fact),
                        new sColorValue(Color.Red, 1250*fact),
                        new sColorValue(Color.Brown, 1500*fact),
                        new sColorValue(Color.LightGray, 1750*fact),
                        new sColorValue(Color.White, 2000*fact)
                    });
        }

        /// <summary>
        /// Values outside the enum fall to the default case and give null.
        /// </summary>
        public static ColorShader CreateShader(ShaderType shaderType)
        {
            switch (shaderType)
            {
                case ShaderType.Atlas1000:
                    return GetAtlas(shaderType, 1000);

                case ShaderType.Atlas2500:
                    return GetAtlas(shaderType, 2500);

                case ShaderType.Atlas5000:
                    return GetAtlas(shaderType, 5000);

                case ShaderType.Atlas7000:
                    return GetAtlas(shaderType, 7000);

                case ShaderType.Atlas9000:
                    return GetAtlas(shaderType, 9000);

                case ShaderType.Slopeshader:
                    // The first stop has alpha 0, so slopes near 0 degrees render as transparent.
                    return new ColorShader(shaderType, "Slope", 0, 50,
                        new List<sColorValue>
                        {
                            new sColorValue(Color.FromArgb(0, 255, 255, 255), 0), //white, around 0 degrees - transparent
                            new sColorValue(Color.FromArgb(128, 204, 255, 201), 14), //green, about 14 - 19 degrees - 14
                            new sColorValue(Color.FromArgb(83, 255, 83), 25), //darkgreen - 27
                            new sColorValue(Color.Yellow, 30), //yellow - 33
                            new sColorValue(Color.FromArgb(255, 150, 42), 35), //orange - 34
                            new sColorValue(Color.FromArgb(255, 57, 57), 40), //red - 40
                            new sColorValue(Color.FromArgb(255, 76, 255), 45), //violet - 45
                            new sColorValue(Color.FromArgb(175, 93, 255), 50) //purple - 99
                        });

                case ShaderType.Hillshading:
                    // RenderShading computes hillshade greys itself, so this ramp only feeds the
                    // table, the legend and IsSlope.
                    return new ColorShader(shaderType, "Hilllshading", 0, 100,
                        new List<sColorValue>
                        {
                            new sColorValue(Color.White, 0),
                            new sColorValue(Color.Black, 100)
                        });
                default:
                    return null;
            }
        }

        /// <summary>
        /// Sets only the name and table size; ramp, range and table stay unset, so ColorAltitude
        /// and RenderLegend need the five-argument constructor.
        /// </summary>
        public ColorShader(string fieldName)
        {
            _tablecount = 255;
            _name = fieldName;
        }

        /// <summary>
        /// für min - max normalisierung
        /// </summary>
        /// <param name="shaderType"></param>
        /// <param name="name"></param>
        /// <param name="minValue"></param>
        /// <param name="maxValue"></param>
        /// <param name="colorRamp"></param>
        public ColorShader(ShaderType shaderType, string name, float minValue, float maxValue, List<sColorValue> colorRamp)
        {
            _tablecount = 255;
            _shaderType = shaderType;
            _maxValue = maxValue;
            _minValue = minValue;
            _name = name;
            _colorRamp = colorRamp;
            // Must run last, because it reads the range and ramp assigned above.
            PrepareColorTable();
        }

        /// <summary>
        /// Maps a value to a table index: at or below _minValue gives 0, at or above _maxValue
        /// gives _tablecount (the appended last colour), and anything else is scaled and rounded.
        /// </summary>
        private int GetTableIndex(float value)
        {
            if (value > _minValue)
            {
                if (value >= _maxValue)
                {
                    return _tablecount;
                }
                // Example for Atlas1000 (0..1000): value 510 gives 255/1000*510 = 130.05, which
                // rounds to index 130.
                return (int) Math.Round(_tablecount/(_maxValue - _minValue)*value, 0);
            }
            return 0;
        }

        private Color ColorAltitude(float value)
        {
            var index = GetTableIndex(value);
            return _colorValueTable[index];
        }

        /// <summary>
        /// Alle Tabellenwerte auf Farbverlauf abbilden, wir errechnen uns so zB Wert 46 liegt bei Wert: 46 = 510Höhe in Meter liegt farblich zwischen Grün und gelb
        /// </summary>
        private void PrepareColorTable()
        {
            _tempValues = new List<float>();
            // Dividing by _tablecount - 1 makes 255 samples span min..max inclusive; for Atlas1000
            // the step is about 3.937.
            var stepSize = (_maxValue - _minValue)/(_tablecount - 1);
            float tempvalue = _minValue;
            while (tempvalue <= _maxValue)
            {
                _tempValues.Add(tempvalue);
                tempvalue += stepSize;
            }
            // Float accumulation can stop one step short of _maxValue, so the exact maximum is
            // appended to guarantee at least _tablecount samples.
            if (_tempValues.Count < _tablecount)
            {
                _tempValues.Add(_maxValue);
            }
            _colorValueTable = new List<Color>();
            // Only the first _tablecount samples are used. The ramp needs at least two stops,
            // sorted ascending, with distinct values, because each entry divides by the gap
            // between two stops.
            for (int i = 0; i < _tablecount; i++)
            {
                var v = _tempValues[i]; //Height
                sColorValue colvalue0;
                sColorValue colvalue1;
                if (i == 0)
                {
                    colvalue0 = _colorRamp[0]; //falls in der liste noch kein muster als 0 definiert ist nehmen wir den ersten wert aus der liste
                    colvalue1 = _colorRamp[1];
                }
                else if (i == _tablecount - 1)
                {
                    // The last entry uses the final two stops, so v equal to the top stop gives
                    // fact 1 and exactly the last colour.
                    colvalue0 = _colorRamp[_colorRamp.Count - 2];
                    colvalue1 = _colorRamp[_colorRamp.Count - 1];
                }
                else
                {
                    // Brackets v between the last stop strictly below it and the first stop at or
                    // above it.
                    colvalue0 = _colorRamp.Where(ci => ci.Value < v).LastOrDefault();
                    colvalue1 = _colorRamp.FirstOrDefault(c => c.Value >= v);
                }

                // Example for Atlas1000, entry 46: v is about 181.1, which lies between Green (0)
                // and LightGreen (200), so fact is about 0.906 and R = 0 + 144*0.906, truncated to
                // 130.
                var fact = (v - colvalue0.Value)/(colvalue1.Value - colvalue0.Value);
                var R = (colvalue0.R + (colvalue1.R - colvalue0.R)*fact);
                var G = (colvalue0.G + (colvalue1.G - colvalue0.G)*fact);
                var B = (colvalue0.B + (colvalue1.B - colvalue0.B)*fact);
                var A = (colvalue0.A + (colvalue1.A - colvalue0.A)*fact);
                _colorValueTable.Add(Color.FromArgb((int) A, (int) R, (int) G, (int) B));
            }
            // The 256th entry is the top stop's colour, which is the entry GetTableIndex returns
            // for values at or above _maxValue.
            _colorValueTable.Add(_colorRamp.Last().Col);
        }

        public override string ToString()
        {
            return _name;
        }

        /// <summary>
        /// values is read row-major with x columns and y rows; output pixel (i-1, j-1) corresponds
        /// to input cell (i, j).
        /// </summary>
        public PixelImage RenderShading(float[] values, double x, double y, LocationArea Region, float noelevationvalue, float light = 337, float exagertir = 1)
        {
            RgbaColor<byte>[,] pixels; // hillshading size = height - 2; width - 2

            if (NeedExendedElevations)
            {
                pixels = new RgbaColor<byte>[(int) y - 2, (int) x - 2];
            }
            else
            {
                pixels = new RgbaColor<byte>[(int) y, (int) x];
            }


            // Neighbour reads treat the no-data value as elevation 0. The centre cell is tested
            // separately against the raw value and rendered transparent instead.
            Func<int, float> getvalue = i =>
            {
                var value = values[i];
                if (value == noelevationvalue)
                {
                    value = 0;
                }
                return value;
            };
            var n_x = (int) x;
            var n_y = (int) y;

            if (_shaderType == ShaderType.Slopeshader)
            {
                double cellsize;
                if (Region != null)
                {
                    // Metres per grid row, used as the spacing in both directions; without a
                    // region the gradient is in value units per cell.
                    cellsize = Region.HeightInMeter / n_y;
                }
                else
                {
                    cellsize = 1;
                }

                for (int i = 1; i < n_y - 1; i++)
                {
                    for (int j = 1; j < n_x - 1; j++)
                    {
                        //Matrix indices in values
                        int ij = i*n_x + j;

                        if (values[ij] == noelevationvalue) //keine Höhendatum
                        {
                            pixels[i - 1, j - 1] = RgbaColor<byte>.Transparent;
                            continue;
                        }

                        int mj = ij - 1;
                        int pj = ij + 1;
                        int mm = mj - n_x;
                        int mi = ij - n_x;
                        int mp = pj - n_x;
                        int pm = mj + n_x;
                        int pi = ij + n_x;
                        int pp = pj + n_x;

                        double Sx, Sy;
                        double Slope;

                        //Slope
                        Sx = (getvalue(mp) + 2.0F * getvalue(pj) + getvalue(pp) - (getvalue(mm) + 2.0F * getvalue(mj) + getvalue(pm)))/
                             (8.0 * cellsize);
                        Sy = (getvalue(pm) + 2.0F * getvalue(pi) + getvalue(pp) - (getvalue(mm) + 2.0F * getvalue(mi) + getvalue(mp)))/
                             (8.0 * cellsize);
                        Slope = Math.Atan(Math.Sqrt(Sx*Sx + Sy*Sy))*(180.0F/Math.PI);

                        // Example: a slope of 30 degrees on the 0..50 ramp gives index 255/50*30 =
                        // 153.
                        var color = ColorAltitude((float) Slope);
                        // Channels are passed in B, G, R, A order.
                        pixels[i - 1, j - 1] = new RgbaColor<byte>(color.B, color.G, color.R, color.A);
                    }
                }
            }
            else if (_shaderType == ShaderType.Hillshading)
            {
                // The sun sits 45 degrees above the horizon. With the default light of 337, the
                // azimuth term is (360 - 337 + 90) = 113 degrees, in radians.
                var altitude = 45;
                var zenithRad = (90 - altitude)*Math.PI/180.0;
                var azimutRad = (360 - (light) + 90)*Math.PI/180.0;

                double cellsize;
                if (Region != null)
                {
                    cellsize = Region.HeightInMeter / n_y;
                }
                else
                {
                    cellsize = 1;
                }

                for (int i = 1; i < n_y - 1; i++)
                {
                    for (int j = 1; j < n_x - 1; j++)
                    {
                        //Matrix indices in values
                        int ij = i*n_x + j;

                        if (values[ij] == noelevationvalue) //keine Höhendatum
                        {
                            pixels[i - 1, j - 1] = RgbaColor<byte>.Transparent;
                            continue;
                        }

                        int mj = ij - 1;
                        int pj = ij + 1;
                        int pm = mj + n_x;
                        int pi = ij + n_x;
                        int pp = pj + n_x;
                        int mm = mj - n_x;
                        int mi = ij - n_x;
                        int mp = pj - n_x;

                        double Sx, Sy;
                        double Aspect = 0;

                        //Slope
                        Sx = (getvalue(pp) + 2.0F * getvalue(pj) + getvalue(mp) - (getvalue(pm) + 2.0F * getvalue(mj) + getvalue(mm)))/
                             (8.0 * cellsize);
                        Sy = (getvalue(mm) + 2.0F * getvalue(mi) + getvalue(mp) - (getvalue(pm) + 2.0F * getvalue(pi) + getvalue(pp)))/
                             (8.0 * cellsize);
                        // Adding 0.1 to exagertir keeps some relief at 0; the default of 1 scales
                        // the gradient by 1.1.
                        var slopeRad = Math.Atan((exagertir + 0.1)*Math.Sqrt(Sx*Sx + Sy*Sy));

                        //Aspect
                        if (Sx != 0)
                        {
                            // Atan2 returns values in -π..π, so negative results are shifted into
                            // 0..2π.
                            Aspect = Math.Atan2(Sy, -Sx);
                            if (Aspect < 0)
                            {
                                Aspect = (2.0F*Math.PI) + Aspect;
                            }
                        }
                        else if (Sy > 0)
                        {
                            Aspect = Math.PI/2;
                        }
                        else if (Sy < 0)
                        {
                            Aspect = 3*Math.PI/2;
                        }

                        // Cosine of the angle between the sun and the surface normal. Example: a
                        // flat cell gives cos(45°), about 0.707.
                        var prod = Math.Cos(zenithRad)*Math.Cos(slopeRad) + Math.Sin(zenithRad)*Math.Sin(slopeRad)*Math.Cos(azimutRad - Aspect);

                        LanraVia.HelperX.Clip(ref prod, 0, 1);
                        // The flat-cell 0.707 becomes 180.3 and is truncated to 180, giving grey
                        // 180 with alpha 75.
                        var f = (prod*255);
                        var val = (byte) (f);
                        // Alpha is 255 minus the brightness, so shadows are the most opaque and
                        // fully lit faces the most transparent.
                        pixels[i - 1, j - 1] = new RgbaColor<byte>(val, val, val, (byte) (255 - val));
                    }
                }
            }
            else
            {
                // Elevation colouring still skips the border cells, to match the reduced output
                // size.
                for (int i = 1; i < n_y - 1; i++)
                {
                    for (int j = 1; j < n_x - 1; j++)
                    {
                        int ji = i*n_x + j;

                        if (values[ji] == noelevationvalue) //kein Höhenwert
                        {
                            pixels[i - 1, j - 1] = RgbaColor<byte>.Transparent;
                            continue;
                        }

                        //Color shading
                        var color = ColorAltitude((float) values[ji]);
                        pixels[i - 1, j - 1] = new RgbaColor<byte>(color.B, color.G, color.R, color.A);
                    }
                }
            }

            PixelImage res = new PixelImage(pixels);
            // Pixel rows pass through SameSizeResample in FlipVertical mode before the image is
            // returned.
            res.SetPixels(SameSizeResample.iwA<RgbaColor<byte>>(res.GetPixels(), ResampleMode.FlipVertical));
            return res;
        }

        public static void Test()
        {
        }


        /// <summary>
        /// Creates random elevation data 0.._maxValue
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        internal float[] GenerateRandomValues(int x, int y)
        {
            var random = new Random();
            var result = new float[x*y];
            int k = 0;
            for (int n = 0; n < y; n++)
            {
                for (int m = 0; m < x; m++)
                {
                    var h = random.NextDouble()*_maxValue;
                    result[k++] = (float) h;
                }
            }
            return result;
        }

        /// <summary>
        /// Draws one 20-pixel band per table entry on a 110-pixel-wide legend; a 256-entry table
        /// gives a height of 5120.
        /// </summary>
        internal void RenderLegend()
        {
            int j = 20;
            int Width = 110;
            int Heigth = _colorValueTable.Count() * j;
            var legend = new PixelImage(Width, Heigth);
            ArrayBox<RgbaColor<byte>> ImageData = ImageFactory.WrapArray<RgbaColor<byte>>(legend.GetPixels());
            try
            {
                SKColorType colorFormat;
                // The SkiaSharp colour type is chosen by platform: Rgba8888 on OSX, Bgra8888
                // elsewhere.
                switch (PlatformDependant.OS_Platform)
                {
                    case PlatformDependant.OS.OSX:
                        colorFormat = SKColorType.Rgba8888;
                        break;
                    default:
                        colorFormat = SKColorType.Bgra8888;
                        break;
                }

                // The surface draws straight into the legend's wrapped pixel buffer, with a row
                // stride of 4 bytes per pixel.
                SKSurface surface = SKSurface.Create(new SKImageInfo(legend.Width, legend.GetHeight(), colorFormat, SKAlphaType.Premul), ImageData.ImageData, legend.Width * 4);
                try
                {
                    var canvas = surface.Canvas;

                    int m;
                    Color col;
                    SKPaint paintbrush;

                    for (int i = 0; i <= (_colorValueTable.Count() - 1); i++)
                    {
                        // Each line is centred at Heigth - m, so entry 0 (the lowest value) is at
                        // the bottom and the last entry is at the top.
                        m = i * j + 5;
                        col = _colorValueTable[i];
                        paintbrush = new SKPaint { Color = new SKColor(col.R, col.G, col.B, col.A), StrokeWidth = j };

                        canvas.DrawLine(0, Heigth - m, Width, Heigth - m, paintbrush);
                    }
                }
                finally
                {
                    if (surface != null)
                    {
                        surface.Dispose();
                    }
                }
            }
            finally
            {
                if (ImageData != null)
                {
                    ImageData.Dispose();
                }
            }
            legend.Noop("");
        }


        /// <summary>
        /// Averages the ramp stops. Slope stops average 29.875, Hillshading stops average 50, and
        /// Atlas1000 stops average about 540.6, so only the first two count as slope.
        /// </summary>
        internal bool IsSlope
        {
            get
            {
                var avg = default(float);
                for (int i = 0; i <= _colorRamp.Count - 1; i++)
                {
                    avg += _colorRamp[i].Value;
                }
                avg /= _colorRamp.Count;
                return avg < 90;
            }
        }
    }
}

/*
 * Holds the drawing settings for one map style and the parsed tags of a map feature. SingleStyle
 * is a mutable bag of settings. Its numeric Flagstyle selects the kind of drawing through the Is
 * properties, and its Key string drives GetHashCode, Equals and ToString, so a style can serve as
 * a dictionary key. TagsList parses a comma-separated key=value string once, in its constructor,
 * into parallel K and V arrays. The lookup methods scan those arrays linearly, and ToInfo turns
 * them into HTML-like info text.
 */
using LanraVia.Qmv;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace LanraVia.Qmv
{
    public class SingleStyle
    {
        /// <summary>
        /// Single shared instance built in the static constructor; any setter called on it changes
        /// it for every caller that holds it.
        /// </summary>
        private static readonly SingleStyle _labelDontRender;

        /// <summary>
        /// Numeric kind selector read by the Is properties: 0 line, 1 filled area, 11 outlined
        /// area, 2 and 5 label, 3 POI, 4 polyline text, 20 tile, 30 to 32 image placements.
        /// </summary>
        private int _flagstyle;
        private TextAlign _textAlign;
        private int _draworder;
        private int _color;
        private float _size;
        private float _factor;
        private int? _color2;
        private float? _size2;
        private eLabelBackground _labelBackground;
        private bool _bold;
        private int _dx;
        private int _dy;
        private string _k;
        private int _dyIcon;
        private int[] _dashes;
        private int _linecap;
        private object _imageData;
        private byte[] _image;
        private string _imageSrc;
        private float _minZoom;
        private float _maxZoom;
        private bool _cubic;
        private bool _allowMultipleLabelCopies;
        private string _tempLabel;

        public static SingleStyle LabelDontRender
        {
            get
            {
                return _labelDontRender;
            }
        }

        public int Flagstyle
        {
            // Only code in the same assembly can read the raw kind number; other code sets it and
            // inspects it through the Is properties.
            internal get
            {
                return _flagstyle;
            }

            set
            {
                _flagstyle = value;
            }
        }

        public TextAlign TextAlign
        {
            get
            {
                return _textAlign;
            }

            set
            {
                _textAlign = value;
            }
        }

        public int Draworder
        {
            get
            {
                return _draworder;
            }

            set
            {
                _draworder = value;
            }
        }

        public int Color
        {
            get
            {
                return _color;
            }

            set
            {
                _color = value;
            }
        }

        public float Size
        {
            get
            {
                return _size;
            }

            set
            {
                _size = value;
            }
        }

        public float Factor
        {
            get
            {
                return _factor;
            }

            set
            {
                _factor = value;
            }
        }

        public int? Color2
        {
            get
            {
                return _color2;
            }

            set
            {
                _color2 = value;
            }
        }

        public float? Size2
        {
            get
            {
                return _size2;
            }

            set
            {
                _size2 = value;
            }
        }

        public eLabelBackground LabelBackground
        {
            get
            {
                return _labelBackground;
            }

            set
            {
                _labelBackground = value;
            }
        }

        public bool Bold
        {
            get
            {
                return _bold;
            }

            set
            {
                _bold = value;
            }
        }

        public int Dx
        {
            get
            {
                return _dx;
            }

            set
            {
                _dx = value;
            }
        }

        public int Dy
        {
            get
            {
                return _dy;
            }

            set
            {
                _dy = value;
            }
        }

        public string K
        {
            get
            {
                return _k;
            }

            set
            {
                _k = value;
            }
        }

        public int DyIcon
        {
            get
            {
                return _dyIcon;
            }

            set
            {
                _dyIcon = value;
            }
        }

        public int[] Dashes
        {
            get
            {
                return _dashes;
            }

            set
            {
                _dashes = value;
            }
        }

        public int Linecap
        {
            get
            {
                return _linecap;
            }

            set
            {
                _linecap = value;
            }
        }

        public object ImageData
        {
            get
            {
                return _imageData;
            }

            set
            {
                _imageData = value;
            }
        }

        public byte[] Image
        {
            get
            {
                return _image;
            }

            set
            {
                _image = value;
            }
        }

        public string ImageSrc
        {
            get
            {
                return _imageSrc;
            }

            set
            {
                _imageSrc = value;
            }
        }

        public float MinZoom
        {
            get
            {
                return _minZoom;
            }

            set
            {
                _minZoom = value;
            }
        }

        public float MaxZoom
        {
            get
            {
                return _maxZoom;
            }

            set
            {
                _maxZoom = value;
            }
        }

        /// <summary>
        /// For dictionary
        /// </summary>
        public string Key
        {
            get
            {
                // Builds the identity used by Equals and GetHashCode from eight fields only.
                // Flagstyle, TextAlign, the zooms, the offsets and the rest are left out, so
                // styles that differ only there count as equal. A null Color2 or Size2 reads as 0,
                // the same as an explicit 0. Dashes contributes the array's reference hash, so two
                // separate arrays with equal contents give different keys. Numbers format with the
                // current culture. Example: Color 255, Size 2.5, Bold false and the rest unset
                // give 255+0+2.5+0+False++0+.
                return string.Format("{0}+{1}+{2}+{3}+{4}+{5}+{6}+{7}",
                                     Color, Color2 ?? 0,
                                     Size, Size2 ?? 0,
                                     Bold, ImageSrc,
                                     Linecap, Dashes != null ? Dashes.GetHashCode().ToString() : "");
            }
        }

        public bool IsLine
        {
            get
            {
                // A plain line (kind 0) and the three image-placement kinds 30, 31 and 32 all
                // count as lines.
                return Flagstyle == 0 || ImageOnLineMiddle || ImageOnPoint || ImageOnPointAlwaysUp;
            }
        }

        public bool IsArea
        {
            get
            {
                return IsFilledArea || IsOutlinedArea;
            }
        }
        public bool IsFilledArea
        {
            get
            {
                return Flagstyle == 1;
            }
        }
        public bool IsOutlinedArea
        {
            get
            {
                return Flagstyle == 11;
            }
        }
        public bool IsLabel
        {
            get
            {
                // Kind 5 counts as a label too; IsLabelNoRtreeCheck singles it out from kind 2.
                return Flagstyle == 2 || Flagstyle == 5;
            }
        }
        public bool IsLabelNoRtreeCheck
        {
            get
            {
                return Flagstyle == 5;
            }
        }

        public bool IsPoi
        {
            get
            {
                return Flagstyle == 3;
            }
        }

        public bool IsDashed
        {
            get
            {
                // An empty array is treated like null, so only a non-empty dash pattern makes the
                // style dashed.
                return Dashes != null && Dashes.Length != 0;
            }
        }

        public bool ImageOnLineMiddle
        {
            get
            {
                return Flagstyle == 30;
            }
        }
        public bool ImageOnPoint
        {
            get
            {
                return Flagstyle == 31;
            }
        }
        public bool ImageOnPointAlwaysUp
        {
            get
            {
                return Flagstyle == 32;
            }
        }
        public bool Cubic
        {
            get
            {
                return _cubic;
            }

            set
            {
                _cubic = value;
            }
        }
        public bool IsPoiOk
        {
            get
            {
                // A POI is usable only when it has either an image source path or raw image bytes;
                // ImageData is not checked.
                return IsPoi && (!string.IsNullOrEmpty(ImageSrc) || Image != null);
            }
        }

        public bool AllowMultipleLabelCopies
        {
            get
            {
                return _allowMultipleLabelCopies;
            }

            set
            {
                _allowMultipleLabelCopies = value;
            }
        }

        public bool IsSurface
        {
            get
            {
                // Ordinal, case-sensitive comparison against the exact word, so a null K gives
                // false.
                return K == "surface";
            }
        }

        public bool IsPolylineText
        {
            get
            {
                return Flagstyle == 4;
            }
        }

        public bool IsTile
        {
            get
            {
                return Flagstyle == 20;
            }
        }

        public string TempLabel
        {
            get
            {
                return _tempLabel;
            }

            set
            {
                _tempLabel = value;
            }
        }

        /// <summary>
        /// The constructor sets MinZoom to 1, so 0 only appears when it was set explicitly.
        /// Example: MinZoom 0 and MaxZoom 10 first make MinZoom 12, and then, because 10 &lt; 12,
        /// MaxZoom becomes 32.
        /// </summary>
        public void CheckMinMaxZoom()
        {
            if (MinZoom == 0f)
                MinZoom = 12;
            if (MaxZoom < MinZoom)
                MaxZoom = 32;
        }

        public int[] DashesScaled(float factor)
        {
            // A null pattern passes straight through as null.
            if (Dashes == null)
                return Dashes;

            float scaledSum = 0;
            int[] tmp = new int[Dashes.Length];
            for (int i = 0; i < Dashes.Length; i++)
            {
                // Each entry is multiplied and then truncated toward zero, so factor 1.5 turns {4,
                // 2} into {6, 3}.
                tmp[i] = (int)(Dashes[i] * factor);
                scaledSum += tmp[i];
            }
            // If truncation wipes out every entry, the unscaled pattern comes back instead of an
            // all-zero one. For example, {4, 2} at factor 0.2 gives {0, 0} with sum 0, so {4, 2}
            // is returned. In that case the stored array itself is returned, not a copy.
            if (scaledSum == 0)
                return Dashes;
            else
                return tmp;
        }

        public float[] DashesFloat(float factor)
        {
            // Expects Dashes to be set, since the length of the scaled result is read without a
            // null check; the loop only widens the integer values to float.
            int[] tmp = DashesScaled(factor);
            float[] res = new float[tmp.Length];
            for (int i = 0; i < tmp.Length; i++)
                res[i] = tmp[i];
            return res;
        }

        public SingleStyle Clone()
        {
            // Shallow copy: Dashes, Image and ImageData stay shared with the source, so changing
            // an element of those arrays affects both styles.
            return (SingleStyle)MemberwiseClone();
        }

        public override int GetHashCode()
        {
            return Key.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            // Equality follows Key, so it agrees with GetHashCode and ignores every field that Key
            // leaves out.
            return Key == (obj as SingleStyle).Key;
        }


        public override string ToString()
        {
            return Key;
        }

        public enum eLabelBackground { TextOutline, None, Box, FilledBox };

        public SingleStyle()
        {
            // Defaults give a scale factor of 1 and a zoom range of 1 to 32.
            _factor = 1;
            _minZoom = 1;
            _maxZoom = 32;
        }

        static SingleStyle()
        {
            // A label-kind style whose size is 0.
            _labelDontRender = new SingleStyle { Flagstyle = 2, Size = 0 };
        }
    }

    /// <summary>
    /// K and V are parallel arrays where index i holds one key and its value; Init sets Count to
    /// their shared length, and every lookup loop relies on that.
    /// </summary>
    public class TagsList
    {
        private int _count;
        private string _allKeyValues;
        private string[] _v;
        private string[] _k;
        /// <summary>
        /// Raw input kept so ToInfo can fall back to it.
        /// </summary>
        private string _all;

        public int Count
        {
            get
            {
                return _count;
            }

            private set
            {
                _count = value;
            }
        }

        public string AllKeyValues
        {
            get
            {
                return _allKeyValues;
            }

            set
            {
                _allKeyValues = value;
            }
        }

        public string[] K
        {
            get
            {
                return _k;
            }

            set
            {
                _k = value;
            }
        }

        public string[] V
        {
            get
            {
                return _v;
            }

            set
            {
                _v = value;
            }
        }

        public TagsList(string all_kvs)
        {
            Init(all_kvs);
        }

        private void Init(string all_kvs)
        {
            AllKeyValues = all_kvs;
            var k_list = new List<string>();
            var v_list = new List<string>();
            // Example: "highway=primary, name=A=B,,x=" keeps highway/primary and name/"A=B". The
            // empty piece between the commas is skipped, and x= is dropped for its empty value.
            foreach (var tag in all_kvs.Split(new[] { ',' }))
            {
                if (!string.IsNullOrEmpty(tag))
                {
                    // Only the whole piece is trimmed, so "a = b" yields key "a " and value " b".
                    // Splitting into at most two parts keeps any further '=' inside the value.
                    var kv = tag.Trim().Split(new[] { '=' }, 2);
                    if (kv.Length == 2 && !string.IsNullOrEmpty(kv[0]) && !string.IsNullOrEmpty(kv[1]))
                    {
                        k_list.Add(kv[0]);
                        v_list.Add(kv[1]);
                    }
                }
            }

            Count = k_list.Count;
            K = k_list.ToArray();
            V = v_list.ToArray();
            _all = all_kvs;
        }


        public string GetValueString(string k)
        {
            // Linear scan in which the first matching key wins when a key repeats; a missing key
            // gives an empty string rather than null.
            for (int i = 0; i < Count; i++)
            {
                if (K[i] == k)
                    return V[i];
            }
            return string.Empty;
        }

        public int GetValueInt(string k)
        {
            int res = 0;
            for (int i = 0; i < Count; i++)
            {
                if (K[i] == k)
                {
                    // TryParse uses the current culture and leaves res at 0 on failure. So "12"
                    // gives 12, while "12.5" or "abc" gives 0. A missing key also gives 0, so the
                    // result can't tell absence from a real zero.
                    int.TryParse(V[i], out res);
                    break;
                }
            }
            return res;
        }

        public float GetValueFloat(string k)
        {
            float res = 0;
            // Same first-match rule as the other lookups: "12.5" gives 12.5, while a missing or
            // unparsable value gives 0.
            for (int i = 0; i < Count; i++)
            {
                if (K[i] == k)
                {
                    // Parsing uses the invariant culture, so a dot is always the decimal separator.
                    float.TryParse(V[i], NumberStyles.Float, CultureInfo.InvariantCulture, out res);
                    break;
                }
            }
            return res;
        }

        /// <summary>
        /// Get construct text from tags
        /// </summary>
        public string ToInfo(string info_header)
        {
            var list = new List<string>();
            string res = "";
            // The header is passed by reference to three HelperX calls, one per link prefix, and
            // each may rewrite it before it is used below.
            HelperX.ReplaceLinkHtml(ref info_header, "http");
            HelperX.ReplaceLinkHtml(ref info_header, "www.");
            HelperX.ReplaceLinkHtml(ref info_header, "mailto:");
            for (int i = 0; i < Count; i++)
            {
                // A tag whose value HelperX turns into a link goes into the link list; otherwise
                // its "key: value" text is added to res, separated by new lines.
                var link = HelperX.HtmlLink(V[i], K[i] + ": " + V[i], false);
                if (link != null)
                    list.Add(link);
                else
                    HelperX.AddToString(ref res, Environment.NewLine, K[i] + ": " + V[i]);
            }

            if (!string.IsNullOrEmpty(info_header))
                list.Insert(0, HelperX.HtmlLink(info_header, info_header.Contains("#check") ? "\x2611" : "\x2610", false));

            if (list.Count > 0)
            {
                var tmp = string.Join("<br>", list.ToArray());
                // The plain lines become <br>-separated text, followed by one table row spanning
                // two columns that holds the links joined by <br>.
                res = string.Format("{0}<tr><td colspan=\"2\">{1}</td></tr>", res.Replace(Environment.NewLine, "<br>"), tmp);
            }

            // res is still empty only when neither plain lines nor links were produced, so the raw
            // tag string is shown instead.
            if (string.IsNullOrEmpty(res))
                res = _all;
            return res;
        }
    }
}

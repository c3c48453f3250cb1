using LanraVia.Qmv;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace LanraVia.Qmv
{
    public class SingleStyle
    {
        private static readonly SingleStyle bsd;

        private int bse;
        private TextAlign bsf;
        private int bsg;
        private int bsh;
        private float bsi;
        private float bsj;
        private int? bsk;
        private float? bsl;
        private eLabelBackground bsm;
        private bool bsn;
        private int bso;
        private int bsp;
        private string bsq;
        private int bsr;
        private int[] bss;
        private int bst;
        private object bsu;
        private byte[] bsv;
        private string bsw;
        private float bsx;
        private float bsy;
        private bool bsz;
        private bool bta;
        private string btb;

        public static SingleStyle LabelDontRender
        {
            get
            {
                return bsd;
            }
        }

        public int Flagstyle
        {
            internal get
            {
                return bse;
            }

            set
            {
                bse = value;
            }
        }

        public TextAlign TextAlign
        {
            get
            {
                return bsf;
            }

            set
            {
                bsf = value;
            }
        }

        public int Draworder
        {
            get
            {
                return bsg;
            }

            set
            {
                bsg = value;
            }
        }

        public int Color
        {
            get
            {
                return bsh;
            }

            set
            {
                bsh = value;
            }
        }

        public float Size
        {
            get
            {
                return bsi;
            }

            set
            {
                bsi = value;
            }
        }

        public float Factor
        {
            get
            {
                return bsj;
            }

            set
            {
                bsj = value;
            }
        }

        public int? Color2
        {
            get
            {
                return bsk;
            }

            set
            {
                bsk = value;
            }
        }

        public float? Size2
        {
            get
            {
                return bsl;
            }

            set
            {
                bsl = value;
            }
        }

        public eLabelBackground LabelBackground
        {
            get
            {
                return bsm;
            }

            set
            {
                bsm = value;
            }
        }

        public bool Bold
        {
            get
            {
                return bsn;
            }

            set
            {
                bsn = value;
            }
        }

        public int Dx
        {
            get
            {
                return bso;
            }

            set
            {
                bso = value;
            }
        }

        public int Dy
        {
            get
            {
                return bsp;
            }

            set
            {
                bsp = value;
            }
        }

        public string K
        {
            get
            {
                return bsq;
            }

            set
            {
                bsq = value;
            }
        }

        public int DyIcon
        {
            get
            {
                return bsr;
            }

            set
            {
                bsr = value;
            }
        }

        public int[] Dashes
        {
            get
            {
                return bss;
            }

            set
            {
                bss = value;
            }
        }

        public int Linecap
        {
            get
            {
                return bst;
            }

            set
            {
                bst = value;
            }
        }

        public object ImageData
        {
            get
            {
                return bsu;
            }

            set
            {
                bsu = value;
            }
        }

        public byte[] Image
        {
            get
            {
                return bsv;
            }

            set
            {
                bsv = value;
            }
        }

        public string ImageSrc
        {
            get
            {
                return bsw;
            }

            set
            {
                bsw = value;
            }
        }

        public float MinZoom
        {
            get
            {
                return bsx;
            }

            set
            {
                bsx = value;
            }
        }

        public float MaxZoom
        {
            get
            {
                return bsy;
            }

            set
            {
                bsy = value;
            }
        }

        /// <summary>
        /// For dictionary
        /// </summary>
        public string Key
        {
            get
            {
                // The key joins colour, second colour, size, second size, bold, image source, line
                // cap and the dash array's hash; a missing Color2 or Size2 becomes 0, so null and
                // 0 give the same key. Flagstyle, TextAlign, offsets and zoom limits are not part
                // of it.
                return string.Format("{0}+{1}+{2}+{3}+{4}+{5}+{6}+{7}",
                                     Color, Color2 ?? 0,
                                     Size, Size2 ?? 0,
                                     Bold, ImageSrc,
                                     Linecap, Dashes != null ? Dashes.GetHashCode().ToString() : "");
            }
        }

        /// <summary>
        /// Flagstyle 0 and the image-on-line styles 30, 31 and 32 all count as lines.
        /// </summary>
        public bool IsLine
        {
            get
            {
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
        /// <summary>
        /// Flagstyles 2 and 5 are both labels; 5 additionally reports IsLabelNoRtreeCheck.
        /// </summary>
        public bool IsLabel
        {
            get
            {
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
                return bsz;
            }

            set
            {
                bsz = value;
            }
        }
        /// <summary>
        /// A POI style is usable only with an image source string or image bytes.
        /// </summary>
        public bool IsPoiOk
        {
            get
            {
                return IsPoi && (!string.IsNullOrEmpty(ImageSrc) || Image != null);
            }
        }

        public bool AllowMultipleLabelCopies
        {
            get
            {
                return bta;
            }

            set
            {
                bta = value;
            }
        }

        public bool IsSurface
        {
            get
            {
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
                return btb;
            }

            set
            {
                btb = value;
            }
        }

        /// <summary>
        /// A MinZoom of 0 is treated as unset and becomes 12; afterwards a MaxZoom below MinZoom is
        /// reset to 32, e.g. MinZoom 14 with MaxZoom 10 becomes 14..32.
        /// </summary>
        public void CheckMinMaxZoom()
        {
            if (MinZoom == 0f)
                MinZoom = 12;
            if (MaxZoom < MinZoom)
                MaxZoom = 32;
        }

        /// <summary>
        /// Returns each dash length multiplied by factor and truncated to int; a null Dashes
        /// returns null.
        /// </summary>
        public int[] DashesScaled(float factor)
        {
            if (Dashes == null)
                return Dashes;

            float num = 0;
            int[] tmp = new int[Dashes.Length];
            for (int i = 0; i < Dashes.Length; i++)
            {
                tmp[i] = (int)(Dashes[i] * factor);
                num += tmp[i];
            }
            // When every scaled dash truncates to 0 the unscaled array is returned instead, e.g.
            // dashes {1,2} with factor 0.3 give {0,0}, so {1,2} is kept and an all-zero pattern is
            // never produced.
            if (num == 0)
                return Dashes;
            else
                return tmp;
        }

        /// <summary>
        /// Throws when Dashes is null, because DashesScaled then returns null and its Length is
        /// read.
        /// </summary>
        public float[] DashesFloat(float factor)
        {
            int[] tmp = DashesScaled(factor);
            float[] res = new float[tmp.Length];
            for (int i = 0; i < tmp.Length; i++)
                res[i] = tmp[i];
            return res;
        }

        /// <summary>
        /// Shallow copy: Dashes, Image and ImageData arrays or objects are shared with the
        /// original.
        /// </summary>
        public SingleStyle Clone()
        {
            return (SingleStyle)MemberwiseClone();
        }

        /// <summary>
        /// Hash and equality both derive from Key, keeping them consistent for dictionary use.
        /// </summary>
        public override int GetHashCode()
        {
            return Key.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            // Equality compares only Key, so styles differing in fields outside the key count as
            // equal; obj is cast with as, so passing a null or non-SingleStyle object throws.
            return Key == (obj as SingleStyle).Key;
        }


        public override string ToString()
        {
            return Key;
        }

        public enum eLabelBackground { TextOutline, None, Box, FilledBox };

        /// <summary>
        /// Defaults are Factor 1 and a zoom range of 1..32; Flagstyle stays 0, which IsLine reports
        /// as a line.
        /// </summary>
        public SingleStyle()
        {
            bsj = 1;
            bsx = 1;
            bsy = 32;
        }

        static SingleStyle()
        {
            // Shared label style of size 0; it is one static instance, so changing its properties
            // affects every user.
            bsd = new SingleStyle { Flagstyle = 2, Size = 0 };
        }
    }

    /// <summary>
    /// Holds feature tags parsed from a comma-separated "key=value" string, with K and V as
    /// parallel arrays of Count entries.
    /// </summary>
    public class TagsList
    {
        private int btc;
        private string btd;
        private string[] btf;
        private string[] bte;
        private string _all;

        public int Count
        {
            get
            {
                return btc;
            }

            private set
            {
                btc = value;
            }
        }

        public string AllKeyValues
        {
            get
            {
                return btd;
            }

            set
            {
                btd = value;
            }
        }

        public string[] K
        {
            get
            {
                return bte;
            }

            set
            {
                bte = value;
            }
        }

        public string[] V
        {
            get
            {
                return btf;
            }

            set
            {
                btf = value;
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
            // Splitting only on commas means a value that itself contains a comma is cut into
            // separate tags.
            foreach (var tag in all_kvs.Split(new[] { ',' }))
            {
                if (!string.IsNullOrEmpty(tag))
                {
                    // Split into at most two parts so a value containing '=' keeps it, e.g.
                    // "a=b=c" gives key "a" and value "b=c". Tags without '=' or with an empty key
                    // or value are dropped.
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


        /// <summary>
        /// Lookups are linear and return the first match, so with duplicate keys later values are
        /// never seen; an absent key gives an empty string.
        /// </summary>
        public string GetValueString(string k)
        {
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
                    // A value that does not parse leaves res at 0, so a missing key and an
                    // unparsable value both return 0.
                    int.TryParse(V[i], out res);
                    break;
                }
            }
            return res;
        }

        public float GetValueFloat(string k)
        {
            float res = 0;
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
            HelperX.ReplaceLinkHtml(ref info_header, "http");
            HelperX.ReplaceLinkHtml(ref info_header, "www.");
            HelperX.ReplaceLinkHtml(ref info_header, "mailto:");
            for (int i = 0; i < Count; i++)
            {
                // Tags whose value yields a link go into the link list; the rest are collected as
                // "key: value" lines separated by newlines.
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
                // Plain lines get their newlines turned into <br> and the links are appended as
                // one table row spanning two columns.
                res = string.Format("{0}<tr><td colspan=\"2\">{1}</td></tr>", res.Replace(Environment.NewLine, "<br>"), tmp);
            }

            // With nothing produced, the raw tag string is returned unchanged.
            if (string.IsNullOrEmpty(res))
                res = _all;
            return res;
        }
    }
}

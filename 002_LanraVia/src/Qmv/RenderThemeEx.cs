/*
 * Turns a Mapsforge-style XML render theme into cached lists of drawing instructions (SingleStyle)
 * for vector map items, with built-in fallbacks when the theme has no match. One constructor seeds
 * the per-StyleId table with two fixed line styles and the caller's tag sets. The other keeps the
 * theme XML so that Save can gather its icons and attach it to a VectorMap. SetRenderTheme parses
 * the XML, numbers the line and area draw orders, and clears cached styles. After that,
 * GetStyleRender and MapsforgeGetStyle fill a Style on first request by matching the theme's rule
 * tree against the item's tag text, and they keep the result for later calls.
 */
#region using
using LanraVia.Lorreren;
using LanraVia.Portal;
using LanraVia.Qmv.Xml.MapsForge;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
#endregion

namespace LanraVia.Qmv
{
    public
        class RenderThemeEx
    {
        #region Fields

        /// <summary>
        /// Stored theme record (name, XML, serialized icons) built by the file constructor; Save
        /// fills its Icons and hands it to the VectorMap.
        /// </summary>
        [NonSerialized]
        private RenderTheme _renderThemeDb;

        /// <summary>
        /// Parsed rule tree that every rule lookup walks; set by SetRenderTheme or Save, and
        /// IsValid reports whether it is non-null.
        /// </summary>
        [NonSerialized]
        private rendertheme _renderThemeMapsforge;

        /// <summary>
        /// Icon bytes keyed by the exact src string used in the theme; ToImage checks it first and
        /// AddIcon fills it.
        /// </summary>
        private Dictionary<string, byte[]> _icons;

                /// <summary>
                /// Styles keyed by StyleId. Entries start with only their tag text and are filled
                /// the first time GetStyleRender sees them; the same objects are then reused for
                /// later calls.
                /// </summary>
                private 
                Dictionary<int, Style> _renderStyles { get; set; }

        /// <summary>
        /// Fallback POI bitmap loaded once by the tag-list constructor; ToImage also returns it
        /// when no other source yields bytes.
        /// </summary>
        [NonSerialized]
        private byte[] _defaultImage = null;

        /// <summary>
        /// Reads icon bytes by name. AddIcon passes it the file part of a src, while ToImage passes
        /// the full src; null results are allowed.
        /// </summary>
        [NonSerialized]
        private Func<string, byte[]> _readIconFunc = null;

        [NonSerialized]
        private int black = 0;

        [NonSerialized]
        private int white = 0;

        /// <summary>
        /// Image bytes keyed by src or resource path. Null results are stored too, so a failed
        /// lookup is not retried.
        /// </summary>
        private ObjectCache<string, byte[]> _imageCache;

        #endregion

        #region Ctor

        /// <summary>
        /// Registers fixed styles 100001 (green, width 1, draw order 0) and 100002
        /// (semi-transparent blue, width 15, draw order 1000000) before the caller's tags. A caller
        /// entry with either of those ids is therefore skipped, and among duplicate caller ids the
        /// first one wins.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public RenderThemeEx(IEnumerable<StyleTags> styletags)
        {
            black = HelperX.Rgb2Color(0, 0, 0);
            white = HelperX.Rgb2Color(255, 255, 255);
            _imageCache = new ObjectCache<string, byte[]>();
            _renderStyles = new Dictionary<int, Style>();

            // AddLineStyle uses Dictionary.Add, so these two ids must not already be present; this
            // is why they are added before the caller's tags.
            AddLineStyle(new StyleTags { Id = 100001, Tags = "way track,fieldpath,courtesy_path,bridleway,cyclepath" }, HelperX.Rgb2Color(0, 255, 0), 1, 0);
            AddLineStyle(new StyleTags { Id = 100002, Tags = "way motorway,motorway_link,primary,trunk,runway,secondary,secondary_link,tertiary,tertiary_link,unclassified" }, HelperX.Argb2Color(128, 0, 0, 255), 15, 1000000);

            // The resource lookup uses only the file name, so this reads
            // "res/Drawable/poi-rendertheme.png"; a missing file leaves _defaultImage null.
            TryLoadImage("res/drawable-mdpi/poi-rendertheme.png", out var imagebytes);
            _defaultImage = imagebytes;

            // Each tag set becomes an empty Style; its drawing instructions are resolved later by
            // GetStyleRender.
            foreach (var item in styletags)
            {
                if (!_renderStyles.ContainsKey(item.Id))
                {
                    _renderStyles.Add(item.Id, new Style { Tags = item });
                }
            }
        }

        /// <summary>
        /// Used for importing a theme file: it keeps the raw XML and the icon reader for Save, and
        /// does not parse the theme or set Name.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public RenderThemeEx(string file, string file_content_xml, Func<string, byte[]> readiconfunc)
        {
            black = HelperX.Rgb2Color(0, 0, 0);
            white = HelperX.Rgb2Color(255, 255, 255);
            _imageCache = new ObjectCache<string, byte[]>();
            _icons = new Dictionary<string, byte[]>();
            _readIconFunc = readiconfunc;

            // The check is a case-insensitive search for "<rendertheme" only. On failure
            // _renderThemeDb stays null, which Save depends on.
            if (IsValidRendertheme(file_content_xml))
            {
                _renderThemeDb = new RenderTheme
                {
                    Name = System.IO.Path.GetFileNameWithoutExtension(file)
                    , Xml = file_content_xml
                    , Icons = null
                };
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <value>The name.</value>
        public string Name { get; private set; }

        /// <summary>
        /// Gets if the rendertheme is valid.
        /// </summary>
        /// <value>The is valid.</value>
        public bool IsValid
        {
            get { return _renderThemeMapsforge != null; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Sets the render theme.
        /// </summary>
        /// <param name="rendertheme">The rendertheme.</param>
        public void SetRenderTheme(RenderTheme rendertheme, Func<string, byte[]> readiconfunc = null)
        {
            // A null theme leaves all state unchanged, including the previous parse and the cached
            // styles.
            if (rendertheme != null)
            {
                Name = rendertheme.Name;
                // The deserialisation error returned in ex is not checked here; a failed parse
                // leaves the tree null for the steps below.
                _renderThemeMapsforge = HelperX.DeserialiseXmlString<rendertheme>(rendertheme.Xml, out var ex);
                _icons = HelperX.DeserialiseJsonBinary<Dictionary<string, byte[]>>(rendertheme.Icons);
                _readIconFunc = readiconfunc;

                // Draw orders must be numbered before any style is built, because
                // GetStyleFromRules reads line.Draworder and area.Draworder as they are set here.
                var draworder = 0;
                ComputeDraworders(_renderThemeMapsforge.rule, ref draworder);
                foreach (var item in _renderStyles)
                {
                    // Clears styles resolved against the previous theme so they are rebuilt on
                    // next use. Ids from 100000 up to 9999999 keep their styles; for example
                    // 100001 is kept and 42 is reset.
                    if (item.Key < 100000 || item.Key >= 10000000)
                    {
                        item.Value.Reset();
                    }
                }

                // BackColor
                if (!string.IsNullOrEmpty(_renderThemeMapsforge.mapbackground))
                {
                    // Uses the same hex conversion as strokes, so "#f8f8f8" becomes opaque
                    // 0xFFF8F8F8. An empty mapbackground leaves the previous BackColor.
                    BackColor = ToIntARGB(_renderThemeMapsforge.mapbackground);
                }

                // OverlayRenderAreas
                OverlayRenderAreas = _renderThemeMapsforge.qvrendermode.ContainsCaseInvariant("OverlayRenderAreas");
            }
        }

        /// <summary>
        /// Gets the color of the backc.
        /// </summary>
        /// <value>The color of the back.</value>
        public int? BackColor { get; set; }

        /// <summary>
        /// Gets the overlay render areas.
        /// </summary>
        /// <value>The overlay render areas.</value>
        public bool OverlayRenderAreas { get; set; }

        /// <summary>
        /// Gets the style icon POI.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] GetStyleIconPoi(IVectorMapItem item)
        {
            // Only Poi items give an icon. It is the image of the first POI-flagged style, which
            // resolving the style may first create.
            if (item is Poi)
            {
                return GetStyleRender(item).Styles.Where(s => s.IsPoi).FirstOrDefault()?.Image;
            }
            return null;
        }

        /// <summary>
        /// Gets the style icon POI.
        /// </summary>
        /// <param name="iconname">The iconname.</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] GetStyleIconPoi(string iconname)
        {
            // Uses exact key comparison. A missing key gives the default pair whose Value is null,
            // and a null icon table gives null.
            return _icons?.Where(i => i.Key == iconname).FirstOrDefault().Value;
        }

        /// <summary>
        /// Gets the style mapsforge.
        /// </summary>
        /// <param name="keyvalue">The keyvalue.</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public SingleStyle GetStyleMapsforge(string keyvalue)
        {
            // The argument is ignored; each call returns a new red, width-5 style with draw order
            // 100.
            return new SingleStyle
            {
                Color = HelperX.Rgb2Color(255, 0, 0)
                ,
                Size = 5
                ,
                Flagstyle = 0
                ,
                Draworder = 100
            };
        }

        /// <summary>
        /// Gets the poi categories.
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<Category> GetPoiCategories()
        {
            // Returns an empty list when no theme is loaded, but null when a theme is loaded and
            // has no categories.
            var result = new List<Category>();

            if (_renderThemeMapsforge == null)
            {
                return result;
            }

            // Only the first top-level rule whose key is "group" is used; its child rules become
            // the categories.
            var groupsRN = _renderThemeMapsforge?.rule
                    .Where(r => r.k == "group")
                    .FirstOrDefault();

            if (groupsRN != null)
            {
                foreach (var item in groupsRN.rule)
                {
                    // An empty value or the wildcard "0" maps to PoiGroup.All; any other value is
                    // used as the category name directly.
                    if (string.IsNullOrEmpty(item.v) || item.v == "0")
                    {
                        result.Add(new Category(PoiGroup.All.ToString(), item.k, item.symbol.src, true));
                    }
                    else
                    {
                        result.Add(new Category(item.v, item.k, item.symbol.src, true));
                    }
                }
            }

            return (result.Count > 0) ? result : null;
        }

        /// <summary>
        /// An unknown StyleId returns the style stored under 100000. For a known id, the Style is
        /// filled once per item kind and later calls return the same object.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Style GetStyleRender(IVectorMapItem item)
        {
            if (!_renderStyles.ContainsKey(item.StyleId))
            {
                return _renderStyles[100000];
            }

            var styles = _renderStyles[item.StyleId];

            // A Line is resolved against the theme's "way" rules. If nothing matches, a thin black
            // dotted line (dashes 1,1, draw order 100000) is used and the style is marked Unknown.
            if (item is Line)
            {
                if (styles.HasWayStyles == false)
                {
                    GetStyleFromRules(styles, "way");

                    if (styles.HasWayStyles == false)
                    {
                        styles.AddStyle(new SingleStyle
                        {
                            Flagstyle = 0
                            ,
                            Color = black
                            ,
                            Size = 1
                            ,
                            Draworder = 100000
                            ,
                            Dashes = new int[] { 1, 1 }
                        }, "way");
                        styles.Unknown = true;
                    }
                }
            }
            else if (item is Poi)
            {
                // A Poi is resolved against the "node" rules. The fallbacks are tried in order: a
                // category error icon first, then the default icon plus a black size-10 caption,
                // the latter marked Unknown.
                if (styles.HasNodeStyles == false)
                {
                    GetStyleFromRules(styles, "node");
                    if (styles.HasNodeStyles == false)
                    {
                        if (TryAddMissingPoiIcon(styles) == false)
                        {
                            styles.AddStyle(new SingleStyle
                            {
                                Flagstyle = 3
                                ,
                                Draworder = 20000
                                ,
                                Image = _defaultImage
                                ,
                                ImageSrc = "res/drawable-mdpi/poi-rendertheme.png"
                            }, "node");

                            // This fallback caption gets draw order 29990, above the icon's 20000.
                            styles.AddStyle(new SingleStyle
                            {
                                Flagstyle = 2
                                ,
                                Draworder = 29990
                                ,
                                Size = 10
                                ,
                                Color = black
                            }, "node");

                            styles.Unknown = true;
                        }
                    }
                }
            }
            else if (item.GetType() == typeof(Tile))
            {
                // The type check is exact, so subclasses of Tile are not matched. A tile gets a
                // single flag-20 style with draw order 0.
                if (styles.HasTileStyles == false)
                {
                    styles.AddStyle(new SingleStyle
                    {
                        Flagstyle = 20
                        ,
                        Draworder = 0
                    }, "tile");
                }
            }

            return styles;
        }

        /// <summary>
        /// The categories are tried in array order by plain substring search of the tag text. For
        /// example, tags containing "amenity" try "amenity/misc_error.png", which loads
        /// res/Drawable/misc_error.png through TryLoadImage.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool TryAddMissingPoiIcon(Style styles)
        {
            var tryloadicons = new string[] { "amenity", "shop", "tourism", "sport", "leisure", "natural" };
            foreach (var tryloadicon in tryloadicons)
            {
                if (styles.Tags.Tags.Contains(tryloadicon))
                {
                    if (TryLoadImage(tryloadicon + "/misc_error.png", out var error_bytes))
                    {
                        styles.AddStyle(new SingleStyle { Flagstyle = 3, Draworder = 20000, Image = error_bytes, ImageSrc = tryloadicon }, "node");
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Gets all mapsforge keys
        /// </summary>
        public List<string> MapsforgeAllKeys
        {
            // Built once on first read and not rebuilt after SetRenderTheme. It holds each
            // distinct key from the whole rule tree, with '|' lists split, and needs a parsed
            // theme.
            get
            {
                if (_mapsforgeAllKeys == null)
                {
                    _mapsforgeAllKeys = new List<string>();
                    CollectAllKeys(_mapsforgeAllKeys, _renderThemeMapsforge.rule);
                }
                return _mapsforgeAllKeys;
            }
        }
        private List<string> _mapsforgeAllKeys = null;
        /// <summary>
        /// Resolved styles keyed only by the tag string. way_or_node is not part of the key, so the
        /// first request for a tag string decides what is cached.
        /// </summary>
        private Dictionary<string, Style> _mapsforgeStyleCache = new Dictionary<string, Style>();

        /// <summary>
        /// Mapsforges the get style.
        /// </summary>
        /// <param name="keyvalues">The keyvalues.</param>
        /// <param name="way_or_node">The way_or_node.</param>
        public Style MapsforgeGetStyle(string keyvalues, string way_or_node)
        {
            // A null or empty tag string returns null without touching the cache.
            if (String.IsNullOrEmpty(keyvalues))
            {
                return null;
            }

            // The lock covers both the rule matching and the insert, so concurrent callers build
            // each tag string's style only once.
            lock (_mapsforgeStyleCache)
            {
                if (_mapsforgeStyleCache.ContainsKey(keyvalues) == false)
                {
                    // A temporary Style that holds only the tag text; GetStyleFromRules fills it
                    // before it is cached.
                    var style = new Style { Tags = new StyleTags { Tags = keyvalues } };
                    GetStyleFromRules(style, way_or_node);
                    _mapsforgeStyleCache.Add(keyvalues, style);
                }

                // Read while the lock is held; the entry was guaranteed above.
                return _mapsforgeStyleCache[keyvalues];
            }
        }

        /// <summary>
        /// Mapsforges the load image base64.
        /// </summary>
        /// <param name="keyvalues">The keyvalues.</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string MapsforgeLoadImageBase64(string keyvalues)
        {
            // Any exception is swallowed and yields null, as does a style without a POI image.
            try
            {
                var imgbytes = MapsforgeLoadImage(keyvalues);
                if (imgbytes != null)
                {
                    return imgbytes.ArrayToBase64String();
                }
            }
            catch (Exception ex)
            {
            }
            return null;
        }

        /// <summary>
        /// Mapsforge icon lookup
        /// </summary>
        /// <param name="keyvalues">The keyvalues.</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] MapsforgeLoadImage(string keyvalues)
        {
            try
            {
                // Always resolves as a node, and takes the image of the first POI-flagged style.
                return MapsforgeGetStyle(keyvalues, "node")?.Styles?.FirstOrDefault(s => s.IsPoi)?.Image;
            }
            catch (Exception ex)
            {
            }
            return null;
        }
        #endregion

        #region Private methods

        /// <summary>
        /// Gathers every matching render instruction from the rule tree, then turns each one into a
        /// SingleStyle on styles, keeping the theme's zoom range. The element type ("way" or
        /// "node") decides which rules apply. Some rule objects are adjusted in place, and those
        /// changes persist on the parsed theme.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GetStyleFromRules(Style styles, string way_or_node)
        {
            var ignoreLine = false;
            var ris = new List<Tuple<object, byte, byte>>();
            // The style's tag text is parsed once; its key/value pairs drive both rule matching
            // and the "layer" and "image" lookups.
            var tagslist = new TagsList(styles.Tags.Tags);
            CollectAllRenderInstructions(ris, way_or_node, tagslist, _renderThemeMapsforge.rule);
            // Each layer step adds 100 to line draw orders. For example, layer 2 turns a line
            // numbered 10005 into 10205; area draw orders are not shifted.
            var draworder_k = tagslist.GetValueInt("layer") * 100;

            foreach (var ri in ris)
            {
                var minzoom = (float)ri.Item2;
                var maxzoom = (float)ri.Item3;
                // A zero maximum zoom from the rule is treated as no upper limit and becomes 32.
                if (maxzoom == 0)
                {
                    maxzoom = 32;
                }

                var ri1 = ri.Item1;
                if (ri1.GetType() == typeof(renderthemeRuleLine) && ignoreLine == false)
                {
                    var line = ri1 as renderthemeRuleLine;
                    // A line with a src becomes a bitmap-pattern line; a stroke color is only used
                    // when there is no src.
                    if (string.IsNullOrEmpty(line.src) == false)
                    {
                        styles.AddStyle(new SingleStyle
                        {
                            ImageSrc = line.src
                            ,
                            Image = ToImage(line.src)
                            ,
                            Size = ToSize(line.strokewidth)
                            ,
                            Flagstyle = 0
                            ,
                            Draworder = line.Draworder + draworder_k
                            ,
                            MinZoom = minzoom
                            ,
                            MaxZoom = maxzoom
                        }, way_or_node);
                    }
                    else if (string.IsNullOrEmpty(line.stroke) == false)
                    {
                        // The dash array, width and cap are changed on the shared rule object
                        // itself. The first call rewrites "10,10" to "15,10", so the condition is
                        // not met again afterwards.
                        if (line.k == "" && line.strokedasharray == "10,10")
                        {
                            // duży polygon obszaru M2
                            line.strokedasharray = "15,10"; // 15 segmentów z 25
                            line.strokewidth = 2;
                            line.strokelinecap = "round";
                        }
                        // Dashes are dropped for "highway_track" tags when the theme name contains
                        // "MapyCzech". Cubic is set when the rule's curve attribute mentions
                        // BEZIER.
                        styles.AddStyle(new SingleStyle
                        {
                            Color = ToIntARGB(line.stroke)
                            ,
                            Size = ToSize(line.strokewidth)
                            ,
                            Dashes = (Name.ContainsCaseInvariant("MapyCzech")
                                && styles.Tags.Tags.ContainsCaseInvariant("highway_track")) ? null : ToDashes(line.strokedasharray)
                            ,
                            Linecap = ToLinecap(line.strokelinecap)
                            ,
                            Flagstyle = 0
                            ,
                            Draworder = line.Draworder + draworder_k
                            ,
                            MinZoom = minzoom
                            ,
                            MaxZoom = maxzoom
                            ,
                            Cubic = line.curve.ContainsCaseInvariant("BEZIER")
                            ,
                            K = line.k
                        }, way_or_node);
                    }
                }
                else if (ri1.GetType() == typeof(renderthemeRuleLineSymbol))
                {
                    // Line symbols with an image get draw order 29999, above all lines, areas and
                    // POI icons.
                    var line = ri1 as renderthemeRuleLineSymbol;
                    if (string.IsNullOrEmpty(line.src) == false)
                    {
                        styles.AddStyle(new SingleStyle
                        {
                            ImageSrc = line.src
                            ,
                            Image = ToImage(line.src)
                            ,
                            Flagstyle = 0
                            ,
                            Draworder = 29999
                            ,
                            MinZoom = minzoom
                            ,
                            MaxZoom = maxzoom
                        }, way_or_node);
                    }
                }
                else if (ri1.GetType() == typeof(renderthemeRuleArea))
                {
                    var area = ri1 as renderthemeRuleArea;
                    // An area can add two styles: the outline with flag 11, and the fill with flag
                    // 1, both using the area's own draw order.
                    if (area.stroke != null && ignoreLine == false)
                    {
                        styles.AddStyle(new SingleStyle
                        {
                            Color = ToIntARGB(area.stroke)
                            ,
                            Size = ToSize(area.strokewidth)
                            ,
                            Flagstyle = 11
                            ,
                            Draworder = area.Draworder
                            ,
                            MinZoom = minzoom
                            ,
                            MaxZoom = maxzoom
                        }, way_or_node);
                    }

                    // A fill color takes priority; a bitmap fill from src is used only when there
                    // is no fill color.
                    if (area.fill != null)
                    {
                        styles.AddStyle(new SingleStyle
                        {
                            Color = ToIntARGB(area.fill)
                            ,
                            Size = 1
                            ,
                            Flagstyle = 1
                            ,
                            Draworder = area.Draworder
                            ,
                            MinZoom = minzoom
                            ,
                            MaxZoom = maxzoom
                        }, way_or_node);
                    }
                    else if (string.IsNullOrEmpty(area.src) == false)
                    {
                        styles.AddStyle(new SingleStyle
                        {
                            ImageSrc = area.src
                            ,
                            Image = ToImage(area.src)
                            ,
                            Size = 1
                            ,
                            Flagstyle = 1
                            ,
                            Draworder = area.Draworder
                            ,
                            MinZoom = minzoom
                            ,
                            MaxZoom = maxzoom
                        }, way_or_node);
                    }
                }
                else if (ri1.GetType() == typeof(renderthemeRuleSymbol))
                {
                    // A symbol whose src is "apptag_image" takes its image name from the item's
                    // own "image" tag.
                    var symbol = ri1 as renderthemeRuleSymbol;
                    if (!string.IsNullOrEmpty(symbol.src))
                    {
                        var symbolsrc = symbol.src;
                        // Symbol size is the larger of height and width, and the draw order is
                        // fixed at 20000.
                        if (symbolsrc == "apptag_image")
                        {
                            symbolsrc = tagslist.GetValueString("image");
                        }

                        styles.AddStyle(new SingleStyle
                        {
                            ImageSrc = symbolsrc
                            ,
                            Image = ToImage(symbolsrc)
                            ,
                            Size = (float)Math.Max(symbol.symbolheight, symbol.symbolwidth)
                            ,
                            Flagstyle = 3
                            ,
                            Draworder = 20000
                            ,
                            MinZoom = minzoom
                            ,
                            MaxZoom = maxzoom
                        }, way_or_node);
                    }
                }
                else if (ri1.GetType() == typeof(renderthemeRulePathText))
                {
                    var captions = ri1 as renderthemeRulePathText;
                    // This rule also changes the shared rule object. After its first use fill is
                    // no longer null, so it does not fire again.
                    if (captions.fill == null && captions.stroke == "#fff0f0f0" && (float)captions.strokewidth == 0.9f)
                    {
                        // road names
                        captions.fill = "#fff0f0f0"; // text color
                        captions.stroke = "#ff808080"; // halo (outline)
                    }

                    styles.AddStyle(new SingleStyle
                    {
                        Size = (float)captions.fontsize
                        ,
                        Color = ToIntARGB(captions.fill)
                        ,
                        Bold = (captions.fontstyle == "bold")
                        ,
                        Size2 = (float)captions.strokewidth
                        ,
                        Color2 = ToIntARGB(captions.stroke)
                        ,
                        Flagstyle = 4
                        ,
                        Draworder = 30000
                        ,
                        MinZoom = minzoom
                        ,
                        MaxZoom = maxzoom
                        ,
                        K = captions.k
                    }, way_or_node);
                }
                else if (ri1 is renderthemeRuleCaption[])
                {
                    var captions = ri1 as renderthemeRuleCaption[];
                    foreach (var caption in captions)
                    {
                        // These font and stroke changes are written onto the shared caption
                        // objects, so they apply to every later lookup. After the first change the
                        // fontsize-7 test no longer matches.
                        if (caption.k == "ele" && caption.src != null && caption.src.StartsWith("poi_highway") && caption.fontsize == 7)
                        {
                            // mountain with valley in Germany
                            caption.stroke = "#ff808080";
                            caption.strokewidth = 2;
                            caption.fontsize = 9;
                        }
                        else if (!string.IsNullOrEmpty(caption.kv) && caption.kv.StartsWith("natural_peak") && caption.fontsize < 15)
                        {
                            // natural_peak labels are too small
                            caption.fontsize = 15;
                        }

                        // text
                        var singleStyle = new SingleStyle
                        {
                            ImageSrc = caption.src
                            ,
                            Image = ToImage(caption.src)
                            ,
                            Dy = (int)caption.dy
                            ,
                            Size = (float)caption.fontsize
                            ,
                            Color = ToIntARGB(caption.fill)
                            ,
                            Bold = (caption.fontstyle == "bold")
                            ,
                            Size2 = (float)caption.strokewidth
                            ,
                            Color2 = ToIntARGB(caption.stroke)
                            ,
                            Flagstyle = 2
                            ,
                            MinZoom = minzoom
                            ,
                            MaxZoom = maxzoom
                            ,
                            K = caption.k
                        };

                        // Text-only captions are placed just below 30000, and larger fonts are
                        // placed lower: fontsize 12 gives 29988. Captions that carry an icon go to
                        // 35000, above all other styles.
                        singleStyle.Draworder = (singleStyle.Image == null) ? 30000 - (int)caption.fontsize : 35000;

                        styles.AddStyle(singleStyle, way_or_node);
                    }
                }
            }
            // Final adjustment by the Style itself once all instructions are added.
            styles.FixQvWp();
        }

        /// <summary>
        /// Depth-first walk that adds each key once, in first-seen order. For example,
        /// "amenity|shop" adds "amenity" and "shop", while an empty key or the wildcard "0" is
        /// skipped.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CollectAllKeys(List<string> keys, renderthemeRule[] rules)
        {
            foreach (var rule in rules)
            {
                if (string.IsNullOrEmpty(rule.k) == false && rule.k != "0")
                {
                    var ks = rule.k.Split('|');
                    foreach (var k in ks)
                    {
                        if (keys.Contains(k) == false)
                        {
                            keys.Add(k);
                        }
                    }
                }
                if (rule.rule != null)
                {
                    CollectAllKeys(keys, rule.rule);
                }
            }
        }

        /// <summary>
        /// Depth-first collection of (instruction, zoommin, zoommax) tuples for the rules that
        /// match the element type and tags; child rules are visited only when their parent matches.
        /// Any exception ends the walk silently and keeps what was collected so far.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CollectAllRenderInstructions(List<Tuple<object, byte, byte>> ris, string e, TagsList tagslist, renderthemeRule[] rules)
        {
            try
            {
                foreach (var rule in rules)
                {
                    if (MatchAll(rule, e, tagslist))
                    {
                        // A rule marked closed="no" is skipped together with its whole subtree.
                        if (string.IsNullOrEmpty(rule.closed) || rule.closed != "no")
                        {
                            if (rule.line != null)
                            {
                                foreach (var line in rule.line)
                                {
                                    // The rule's key and value are copied onto each line so
                                    // GetStyleFromRules can test line.k later.
                                    line.k = rule.k;
                                    line.v = rule.v;
                                    ris.Add(Tuple.Create((object)line, rule.zoommin, rule.zoommax));
                                }
                            }
                            if (rule.area != null)
                            {
                                foreach (var area in rule.area)
                                {
                                    ris.Add(Tuple.Create((object)area, rule.zoommin, rule.zoommax));
                                }
                            }
                            if (rule.pathText != null)
                            {
                                ris.Add(Tuple.Create((object)rule.pathText, rule.zoommin, rule.zoommax));
                            }

                            if (rule.caption != null)
                            {
                                // Only the first caption gets the "key_value" label, which the
                                // natural_peak font rule checks.
                                rule.caption.First().kv = rule.k + "_" + rule.v;
                                ris.Add(Tuple.Create((object)rule.caption, rule.zoommin, rule.zoommax));
                            }
                            if (rule.symbol != null)
                            {
                                ris.Add(Tuple.Create((object)rule.symbol, rule.zoommin, rule.zoommax));
                            }
                            if (rule.lineSymbol != null)
                            {
                                ris.Add(Tuple.Create((object)rule.lineSymbol, rule.zoommin, rule.zoommax));
                            }

                            // After a matching rule whose key starts with "area", the method
                            // returns. This skips that rule's children and any later sibling rules
                            // at this level.
                            if (rule.k.StartsWith("area"))
                            {
                                return;
                            }

                            if (rule.rule != null)
                            {
                                CollectAllRenderInstructions(ris, e, tagslist, rule.rule);
                            }

                        }
                    }
                }
            }
            catch (System.Exception ex)
            {

            }
        }

        /// <summary>
        /// Element type "0" in the rule matches both ways and nodes. Otherwise the rule matches
        /// when some single tag pair matches both the rule key and the rule value.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool MatchAll(renderthemeRule rule, string e, TagsList tagslist)
        {
            if (rule.e != "0" && rule.e != e)
            {
                return false;
            }

            // A rule value that contains "0" matches at once when the rule key is not found in the
            // tag list's AllKeyValues.
            if (rule.v.Contains("0") && tagslist.AllKeyValues.Contains(rule.k) == false)
            {
                return true;
            }

            for (int i = 0; i < tagslist.Count; i++)
            {
                if (MatchContains(rule.k, tagslist.K[i]) && MatchContains(rule.v, tagslist.V[i]))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Tests one tag key or value against a rule pattern. "0" matches anything. "~…" matches
        /// values not in the '|' list. A trailing "0" means a prefix test. "&lt;" and "&gt;"
        /// compare numbers. "[]" is passed to LorrerenTools. Anything else is an exact '|' list
        /// membership test.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool MatchContains(string values, string v)
        {
            if (values == "0")
            {
                return true;
            }
            else if (values.StartsWith("~"))
            {
                // The whole pattern, including its "~" part, is split on '|'. For example, "~|no"
                // rejects only "~" and "no".
                return values.Split('|').Contains(v) == false;
            }
            else if (values.EndsWith("0"))
            {
                // Every '0' is removed to form the prefix, not only the last one; for example,
                // "motorway0" matches any value starting with "motorway".
                return v.StartsWith(values.Replace("0", ""));
            }
            else if (values.StartsWith("<"))
            {
                // v1 comes from the tag value and v2 from the pattern. With "<=" a tag value of 0
                // fails, while a plain "<" accepts it when 0 is not above the limit.
                if (ToNumeric(v, values, out var v1, out var v2))
                {
                    return (values.Contains("=")) ? (v1 <= v2 && v1 != 0) : (v1 <= v2);
                }
                else
                {
                    return false;
                }
            }
            else if (values.StartsWith(">"))
            {
                // Values that cannot be parsed never match a ">" pattern.
                return (ToNumeric(v, values, out var v1, out var v2) && v1 > v2);
            }
            else if (values.StartsWith("[]"))
            {
                return LorrerenTools.RenderThemeRuleMatch(values, v);
            }
            else
            {
                return (values.Split('|').Contains(v));
            }
        }

        /// <summary>
        /// Both texts pass through HelperX.Filter_digit before parsing. On empty input or a parse
        /// failure it returns false, and the outputs hold 0 or a partial result.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool ToNumeric(string text1, string text2, out double v1, out double v2)
        {
            v1 = 0;
            v2 = 0;
            if (string.IsNullOrEmpty(text1) || string.IsNullOrEmpty(text2))
            {
                return false;
            }
            else
            {
                return (double.TryParse(HelperX.Filter_digit(text1), out v1) && double.TryParse(HelperX.Filter_digit(text2), out v2));
            }
        }

        /// <summary>
        /// Parses a hex color with an optional '#'. A string shorter than 8 characters gets an
        /// opaque alpha, so "#ff0000" becomes 0xFFFF0000, and a longer one keeps its own alpha. A
        /// null or empty string gives 0.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private int ToIntARGB(string hex)
        {
            if (string.IsNullOrEmpty(hex))
            {
                return 0;
            }
            else
            {
                var v = Convert.ToInt32(hex.Replace("#", ""), 16);
                // Length is measured including the '#', so "#80ff0000" (9 characters) keeps its
                // 0x80 alpha.
                return (hex.Length < 8) ? v |= unchecked((int)0xff000000) : v;
            }
        }

        /// <summary>
        /// Maps a cap name to a number: square 2, round 1, butt 0; null or any other name gives
        /// round.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private int ToLinecap(string linecap)
        {
            switch (linecap)
            {
                case "square": return 2;
                case "round": return 1;
                case "butt": return 0;
                default: return 1;
            }
        }

        /// <summary>
        /// Turns "15,10" into {15, 10}. An odd number of entries such as "1,2,3" gives null,
        /// meaning a solid line. An entry that cannot be parsed becomes 0.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private int[] ToDashes(string dashes)
        {
            if (string.IsNullOrEmpty(dashes))
            {
                return null;
            }
            else
            {
                var factors = dashes.Split(',');
                var dashesTarget = new int[factors.Length];
                for (var i = 0; i < factors.Length; i++)
                {
                    int.TryParse(factors[i], out dashesTarget[i]);
                }

                return (dashesTarget.Length % 2 == 1) ? null : dashesTarget;
            }
        }

        /// <summary>
        /// Scales theme stroke widths by 2.8 and never returns less than 0.1. For example, 1.5
        /// gives 4.2 and 0 gives 0.1.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private float ToSize(decimal size)
        {
            var sizef = (float)size * 2.8f;
            if (sizef < 0.1f) sizef = 0.1f;
            return sizef;
        }

        /// <summary>
        /// The cache key is the full name, but the resource is read by file name only from
        /// "res/Drawable/". Null results are cached as well, so a missing resource is read only
        /// once per name.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool TryLoadImage(string fullname, out byte[] imagebytes)
        {
            if (_imageCache.ContainsKey(fullname) == false)
            {
                var filename = System.IO.Path.GetFileName(fullname);
                imagebytes = HelperX.ReadImageFromResource("res/Drawable/" + filename, null);
                _imageCache.AddItem(fullname, imagebytes);
            }
            else
            {
                imagebytes = _imageCache.GetItem(fullname);
            }

            return (imagebytes != null);
        }

        /// <summary>
        /// Resolves an image src. "poi_highway" sources give null. Otherwise the embedded icons are
        /// tried, then the icon reader if there is no icon table, then the bundled resource, then
        /// the default image. The result is cached under src.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private byte[] ToImage(string src)
        {
            byte[] imagebytes = null;

            if (string.IsNullOrEmpty(src) == false)
            {
                if (src.Contains("poi_highway"))
                {
                    return null;
                }

                // When an icon table exists but lacks src, the icon reader is not used; the lookup
                // goes straight to the resources.
                if (_icons != null && _icons.ContainsKey(src))
                {
                    imagebytes = _icons[src];
                }
                else if (_icons == null && _readIconFunc != null)
                {
                    // A null result from the reader is cached too, so the reader is called at most
                    // once per src.
                    if (_imageCache.ContainsKey(src) == false)
                    {
                        imagebytes = _readIconFunc(src);
                        _imageCache.AddItem(src, imagebytes);
                    }
                    imagebytes = _imageCache.GetItem(src);
                }

                // The resource fallback also stores _defaultImage under src when nothing was
                // found, so later misses skip the resource read.
                if (imagebytes == null)
                {
                    if (TryLoadImage(src, out imagebytes) == false)
                    {
                        imagebytes = _defaultImage;
                    }
                    _imageCache.AddItem(src, imagebytes);
                }
            }

            return imagebytes;
        }

        /// <summary>
        /// Numbers lines and areas in one depth-first pass, with a single counter shared across the
        /// whole tree through ref. Areas get 1000 plus the counter and lines get 10000 plus it, so
        /// areas draw below lines. For example, an area followed by a line gives 1001 and 10002.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ComputeDraworders(renderthemeRule[] rules, ref int draworder)
        {
            if (rules != null)
            {
                foreach (var rule in rules)
                {
                    if (rule.line != null)
                    {
                        foreach (var line in rule.line)
                        {
                            draworder = draworder + 1;
                            // Lines from a rule whose key is "z_ordering" get an extra 1000, which
                            // places them above other theme lines.
                            line.Draworder = ((rule.k == "z_ordering") ? 11000 : 10000) + draworder;
                        }
                    }
                    if (rule.area != null)
                    {
                        foreach (var area in rule.area)
                        {
                            draworder = draworder + 1;
                            area.Draworder = 1000 + draworder;
                        }
                    }
                    if (rule.rule != null)
                    {
                        ComputeDraworders(rule.rule, ref draworder);
                    }
                }
            }
        }

        /// <summary>
        /// Creates a single-instruction way style with the given color, width and draw order, and
        /// registers it under the tag id; a duplicate id throws.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AddLineStyle(StyleTags styletag, int color, int size, int draworder)
        {
            var style = new Style { Tags = styletag };
            style.AddStyle(new SingleStyle
            {
                Color = color,
                Size = size,
                Flagstyle = 0,
                Draworder = draworder
            }, "way");

            _renderStyles.Add(styletag.Id, style);
        }
        #endregion

        #region Static methods

        /// <summary>
        /// Determines whether [is valid rendertheme] [the specified file_content_xml].
        /// </summary>
        /// <param name="file_content_xml">The file_content_xml.</param>
        /// <returns>
        ///   <c>true</c> if [is valid rendertheme] [the specified file_content_xml]; otherwise, <c>false</c>.
        /// </returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsValidRendertheme(string file_content_xml)
        {
            // Only a case-insensitive search for the root tag; the XML is not parsed here.
            return file_content_xml.ContainsCaseInvariant("<rendertheme");
        }

        /// <summary>
        /// Determines whether [is valid tagmapping] [the specified file_content_xml].
        /// </summary>
        /// <param name="file_content_xml">The file_content_xml.</param>
        /// <returns>
        ///   <c>true</c> if [is valid tagmapping] [the specified file_content_xml]; otherwise, <c>false</c>.
        /// </returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsValidTagmapping(string file_content_xml)
        {
            // Only a case-insensitive search for "<item "; a null argument is passed straight to
            // ContainsCaseInvariant.
            return file_content_xml.ContainsCaseInvariant("<item ");
        }

        /// <summary>
        /// Saves the specified vecmap.
        /// </summary>
        /// <param name="vecmap">The vecmap.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Save(VectorMap vecmap)
        {
            // Requires the file constructor with XML that passed the rendertheme check, since
            // _renderThemeDb must exist. Parsing here also sets the tree that IsValid reports.
            try
            {
                // get all icons from xml
                _renderThemeMapsforge = HelperX.DeserialiseXmlString<rendertheme>(_renderThemeDb.Xml, out var ex);
                // A parse error is rethrown to the caller; the catch below rethrows as well, so
                // nothing is added to the map on failure.
                if (ex != null) throw ex;
                // Icons must be loaded before serialising, because the Icons blob is a snapshot of
                // _icons at this point.
                CollectAllIcons(_renderThemeMapsforge.rule);

                // attach icons
                _renderThemeDb.Icons = HelperX.SerialiseJsonBinary(_icons);
                vecmap.AddRenderTheme(_renderThemeDb);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Collects the all icons.
        /// </summary>
        /// <param name="rules">The rules.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CollectAllIcons(renderthemeRule[] rules)
        {
            // Visits the src of lines, areas, symbols, captions and line symbols at every depth;
            // path texts are not included.
            foreach (var rule in rules)
            {
                if (rule.line != null)
                {
                    foreach (var line in rule.line)
                    {
                        AddIcon(line.src);
                    }
                }
                if (rule.area != null)
                {
                    foreach (var area in rule.area)
                    {
                        AddIcon(area.src);
                    }
                }
                if (rule.symbol != null)
                {
                    AddIcon(rule.symbol.src);
                }
                if (rule.caption != null)
                {
                    foreach (var caption in rule.caption)
                    {
                        AddIcon(caption.src);
                    }
                }
                if (rule.lineSymbol != null)
                {
                    AddIcon(rule.lineSymbol.src);
                }

                if (rule.rule != null)
                {
                    CollectAllIcons(rule.rule);
                }
            }
        }

        /// <summary>
        /// Adds the icon.
        /// </summary>
        /// <param name="src">The source.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddIcon(string src)
        {
            // Needs _icons and _readIconFunc, which the file constructor sets. A src that is
            // already present is not read again.
            if (!string.IsNullOrEmpty(src) && _icons.ContainsKey(src) == false)
            {
                // The reader gets only the part after the last '/' or ':', whichever comes later.
                // For example, "file:icons/cafe.svg" gives "cafe.svg", while the full src stays
                // the table key.
                var p1 = src.LastIndexOf('/') + 1;
                var p2 = src.LastIndexOf(':') + 1;
                var name = src.Substring(Math.Max(p1, p2));
                var imagebytes = _readIconFunc(name);
                // A null read is not stored, so the same src is requested again on a later call.
                if (imagebytes != null)
                {
                    _icons.Add(src, imagebytes);
                }
            }
        }
        #endregion
    }
}

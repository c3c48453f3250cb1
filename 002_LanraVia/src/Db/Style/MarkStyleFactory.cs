using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace LanraVia.Db.Style
{
    /// <summary>
    /// A factory class for working with render styles in various rendering framwwork (daht like display in a data table for a map point)
    /// </summary>
    /// <typeparam name="TBitmap"></typeparam>
    public class MarkStyleFactory<TBitmap>
    {
        // gloabl bitmap cache
        private ObjectCache<string, TBitmap> _bitmapCache;
        
        // for loading a bitmap from memorystream alternative engine via delegate
        private Func<Object, string, int, TBitmap> _loadBitmapFunc;

        // for trasposing bitmap colors using delegate
        private Func<TBitmap, int, int?, TBitmap> _changeColorsFunc;

        // for merging icon on image using delegate
        private Func<TBitmap, TBitmap, TBitmap> _mergeIconOnImageFunc;

        // for getting the qmv rendertheme
        private Func<LanraVia.Qmv.RenderThemeEx> _getRenderThemeFunc;

        // for render a complex bitmap from style
        private Func<IMarkStyle, int, TBitmap> _renderStyleFunc;

        // for checking some file function 
        private Files.IFileOperations _fileOperations;

        // requested symbolpath
        private string _symbolPath;

        // cached imagesourcelist
        private List<string> _resourcesPng;

        // cached icosourcelist
        private List<string> _resourcesIco;

        // cached svgsourcelist
        private List<string> _resourcesSvg;

        // cache for assembly
        private Assembly _assembly;

        private static ObjectCache<string, string> _webIconCache;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public MarkStyleFactory(Func<Object, string, int, TBitmap> loadbitmapfunc, Func<TBitmap, int, int?, TBitmap> changecolorsfunc, Func<TBitmap, TBitmap, TBitmap> mergefunc, Func<IMarkStyle, int, TBitmap> renderstylefunc, Func<LanraVia.Qmv.RenderThemeEx> getrenderthemefunc, Files.IFileOperations fileoperations, string symbolpath)
        {
            _bitmapCache = new ObjectCache<string, TBitmap>();
            this._loadBitmapFunc = loadbitmapfunc;
            this._changeColorsFunc = changecolorsfunc;
            this._mergeIconOnImageFunc = mergefunc;
            _getRenderThemeFunc = getrenderthemefunc;
            this._renderStyleFunc = renderstylefunc;
            this._fileOperations = fileoperations;
            _symbolPath = symbolpath;

            // cache resources 
            _assembly = GetType().GetTypeInfo().Assembly;
            // Resource names are read once here and reused for every lookup. Resources embedded in
            // this assembly are the only ones searched.
            _resourcesPng = _assembly.GetManifestResourceNames().Where(n => n.EndsWith(".png")).ToList();
            _resourcesIco = _assembly.GetManifestResourceNames().Where(n => n.EndsWith(".ico")).ToList();
            _resourcesSvg = _assembly.GetManifestResourceNames().Where(n => n.EndsWith(".svg")).ToList();
            var _resourcesgZip = _assembly.GetManifestResourceNames().Where(n => n.EndsWith(".gzip")).ToList();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public byte[] GetBitmapBytesResource(string symbolname)
        {
            // return resourcestream
            return HelperX.ReadImageFromResource(_resourcesPng.Find(r => r.ContainsCaseInvariant(symbolname)), _assembly);
        }

        /// <summary>
        /// Loads the bitmap from given symbol name
        /// </summary>
        /// <param name="symbolname"></param>
        /// <param name="override_sizepixel">if greater 0 then the symbol will rendered this larger size</param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public TBitmap GetBitmap(string symbolname, float override_sizepixel = 0)
        {
            // A new style is built from the name alone, so its cache key depends only on that
            // style's text and the size.
            return GetBitmap(new MarkStyle(symbolname), override_sizepixel);
        }

        /// <summary>
        /// Loads the bitmap from given style
        /// </summary>
        /// <param name="style"></param>
        ///<param name="override_sizepixel">if greater 0 then the symbol will rendered this larger size</param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public TBitmap GetBitmap(IMarkStyle style, float override_sizepixel = 0, string keyext = "")
        {
            if (style == null)
            {
                // A null style yields the default bitmap and caches nothing.
                return default(TBitmap);
            }

            // check emtry symbol
            if (string.IsNullOrEmpty(style.Symbol))
            {
                // set default marker
                style.SetDefaultStyle(false);
            }
            else if (style.Symbol.IsWebUrl())
            {
                // load the web icon
                Task.Run(async () =>
                {
                    // Started without awaiting, so this call always returns no bitmap. The
                    // download overwrites style.Symbol with encoded image text, and a later call
                    // with the same style then finds it in step 2 of LoadBitmap.
                    await LoadWebIconAsBase64(style);
                });

                // return null
                return default(TBitmap);
            }

            // render linestring or area
            var datatype = style.Datatype();

            // get unique id for this type
            string key = style.GetStyleToString() + "|" + override_sizepixel + "|" + datatype + keyext;

            // make a cached copy of bitmap for this type
            if (!_bitmapCache.ContainsKey(key))
            {
                // draw style as complex image (symboltype=linestring or area)
                if (datatype == EnumsConsts.eDatatypes.Route || datatype == EnumsConsts.eDatatypes.Track || (datatype == EnumsConsts.eDatatypes.DrawingEntity && string.IsNullOrEmpty(style.Symbol)))
                {
                    // determine size
                    float size = override_sizepixel > 0 ? override_sizepixel : 16;

                    // render complex style
                    _bitmapCache.AddItem(key, _renderStyleFunc(style, (int)size));
                }
                else
                {
                    // determine size
                    float size = override_sizepixel > 0 ? override_sizepixel : override_sizepixel == 0 ? style.Size1.StyleSizeToSymbolPixel() : override_sizepixel;

                    // load simple symbol name from resources or file and apply inner and outer color 
                    var bitmap = LoadBitmap(style, (int)size);

                    // check if colors was not set by driver or not selected 
                    if (style.Flagstyle.IsFlagNotSet(EnumsConsts.eFlagstyle.ColorsTansposed))
                    {
                        // change inner and outer color
                        bitmap = _changeColorsFunc(bitmap, style.RenderInnerColor() ? style.Color1 : 0, style.RenderOuterColor() ? style.Color2 : (int?)null);
                    }

                    // add to cache
                    _bitmapCache.AddItem(key, bitmap);
                }
            }

            // return cached
            return _bitmapCache[key];
        }

        /// <summary>
        /// Merge center directional arrow icon on image
        /// </summary>
        /// <param name="icon"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public TBitmap MergeIconOnImage(TBitmap image, TBitmap icon) => _mergeIconOnImageFunc(image, icon); 

        /// <summary>
        /// Loads the cursor icon stream
        /// </summary>
        /// <param name="cursorname"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public Stream GetCursorIconStream(string cursorname)
        {
            // For example, "move" becomes "drawables.move.ico", which is matched
            // case-insensitively as a substring of the embedded names.
            var cursorfullname = string.Format("drawables.{0}.ico", cursorname);

            // get the resource name
            var name = _resourcesIco.Find(r => r.ContainsCaseInvariant(cursorfullname));
            // This is null when no embedded icon matches. The caller owns and disposes the
            // returned stream.
            return name == null ? null : _assembly.GetManifestResourceStream(name);
        }

        #region private helper methods

        /// <summary>
        /// Loads the bitmap
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private TBitmap LoadBitmap(IMarkStyle style, int size)
        {
            // Each Try step resets icon itself, so this start value only matters if a step returns
            // without assigning it.
            TBitmap icon = default(TBitmap);

            // determine name
            string name = style.Symbol ?? "";

            /*  always try order
                1.) from embedded png or svg resource
                2.) from base64 embedded bytes in name
                3.) from embedded resource with replaced suffix
                4.) from symbol file by path
                5.) from symbolsets
                6.) from rendertheme
                7.) if routewaypoint error other default symbol*/

            // 1.) from embedded resource image file
            if (TryLoadBitmapResource(name, size, out icon))
            {
                return icon;
            }

            // 2.) base64 as embedded image resource format png svg jpg ... transported in with style.Symbol property
            if (TryLoadBitmap64(name, size, out icon))
            {
                return icon;
            }

            // 3.) try replace suffix
            if (TryFindReplaceIcon(name, size, out icon))
            {
                return icon;
            }

            // 4.) try from filename
            if (TryLoadBitmapFile(name, size, out icon))
            {
                return icon;
            }

            // 5.)  try from symbol sets
            if (TryLoadFromSymbolSets(name, size, out icon))
            {
                return icon;
            }

            // 6.)  try from rendertheme
            if (TryLoadFromRendertheme(style, size, out icon))
            {
                return icon;
            }

            // 7.) final decision if has something like a symbol for a marker or string like for a drawing style or routewaypoint symbol in route or track
            TryNotFound(style, size, out icon);
            // The last step always reports success, but icon can still be the default if the
            // placeholder resource is not embedded.
            return icon;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool TryNotFound(IMarkStyle style, int size, out TBitmap icon)
        {
            // loade symbol placeholder
            if ((style as IMark) is RouteWaypoint)
            {
                // load symbol for error
                TryLoadBitmapResource("ic_denied_vector", size, out icon);
            }
            else
            {
                // load simple triangle
                TryLoadBitmapResource("triangle_red_up", size, out icon);
            }
            // This returns true whether or not a placeholder was actually loaded.
            return true;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool TryLoadBitmapFile(string name, int size, out TBitmap icon)
        {
            icon = default(TBitmap);

            // construct full filename
            var fullname = name.ToRealPath();
            // The path is resolved first. A missing file simply yields false, without reaching the
            // loader.
            if (File.Exists(fullname))
            {
                // try load from disk
                using (var filestream = File.OpenRead(fullname))
                {
                    // The stream is disposed right after this call, so the loader must finish
                    // reading before it returns.
                    icon = _loadBitmapFunc(filestream, fullname, size);
                }
            }
            return icon != null;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool TryFindReplaceIcon(string name, int size, out TBitmap icon)
        {
            // check have to replace suffix
            if (name.EndsWith(".9"))
            {
                // For example, "pin.9" becomes "pin.png".
                name = name.Replace(".9", ".png");
            }
            else if (name.EndsWith(".lnk"))
            {
                // This removes the four characters of ".lnk", so "flag.lnk" is looked up as
                // "flag".
                name = name.Substring(0, name.Length - 4);
            }

            // fix
            if (name.Contains("map-marker"))
            {
                // Resource names use an underscore where symbol names may use a hyphen.
                name = name.Replace("map-marker", "map_marker");
            }

            // try find anyway
            if (TryLoadBitmapResource(name, size, out icon))
            {
                return true;
            }

            return false;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool TryLoadFromSymbolSets(string markstyle_symbol, int size, out TBitmap icon)
        {
            SymbolSet symbolset;
            Symbol symbol;
            // try load from symbolsets
            if (TryFindSymbolSet(markstyle_symbol, out symbolset, out symbol))
            {
                // from resources
                return TryLoadBitmapResource(symbol.Resource, size, out icon);
            }
            icon = default(TBitmap);
            return false;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool TryLoadFromRendertheme(IMarkStyle style, int size, out TBitmap icon)
        {
            icon = default(TBitmap);

            // check symbol set to false
            var symbol = style.Symbol;
            if (symbol == null)
            {
                return false;
            }

            // if symbol with this key exist in render theme
            if (!symbol.Contains(EnumsConsts.TAG_SYMBOL_RENDERTHEME)) 
            {
                return false;
            }

            // get actual from qmv
            var actualtheme = _getRenderThemeFunc?.Invoke();
            // With no theme delegate, or when it returns null, the symbol is treated as not found.
            if (actualtheme == null)
            {
                return false;
            }

            // change symbol
            style.Symbol = actualtheme.MapsforgeLoadImageBase64(symbol);

            // mark colors as transposed
            style.Flagstyle |= EnumsConsts.eFlagstyle.ColorsTansposed;

            // recall
            return TryLoadBitmap64(style.Symbol, size, out icon);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool TryLoadBitmapResource(string name, int size, out TBitmap icon)
        {
            icon = default(TBitmap);
            try
            {
                // find resource png per extension
                var resourcename = _resourcesPng.Find(r => r.ContainsCaseInvariant(name));
                if (resourcename != null)
                {
                    using (var stream = _assembly.GetManifestResourceStream(resourcename))
                    {
                        // The second argument tells the loader the format: "png" here, a MIME type
                        // for SVG, and a full path for files.
                        icon = _loadBitmapFunc(stream, "png", size);
                    }
                    return icon != null;
                }

                // find resource svg per extension
                resourcename = _resourcesSvg.Find(r => r.ContainsCaseInvariant(name));
                if (resourcename != null)
                {
                    using (var stream = _assembly.GetManifestResourceStream(resourcename))
                    {
                        icon = _loadBitmapFunc(stream, "image/svg+xml", size);
                    }
                    return icon != null;
                }

                // if still name contains '-'
                if (name.ContainsCaseInvariant("map-marker"))
                {
                    // The replaced name no longer contains "map-marker", so this recursion stops
                    // after one level.
                    return TryLoadBitmapResource(name.Replace("map-marker", "map_marker"), size, out icon);
                }
                else if (name.ContainsCaseInvariant("map_marker"))
                {
                    var replacedname = name.Replace("map_marker", "map_marker");
                    if (replacedname != name)
                    {
                        return TryLoadBitmapResource(replacedname, size, out icon);
                    }
                }
            }
            catch (Exception)
            {
            }

            return icon != null;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool TryLoadBitmap64(string name, int size, out TBitmap icon)
        {
            icon = default(TBitmap);
            try
            {
                // if name is binary
                if (name.IsBase64())
                {

                    // save bytes
                    byte[] bytes = name.ArrayFromBase64String();

                    // basic file extension
                    string fileext = bytes.IsSvg() ? "image/svg+xml" : "";

                    // create stream
                    using (MemoryStream stream = new MemoryStream(bytes))
                    {
                        // loadframe
                        icon = _loadBitmapFunc(stream, fileext, size);
                    }
                }
            }
            catch (Exception)
            {
            }
            return icon != null;
        }

        #endregion


        #region SymbolSets

        /// <summary>
        /// All symbolsets
        /// </summary>
        public List<SymbolSet> SymbolSets
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                if (_symbolSets == null)
                {
                    // The sets are built lazily on first access. Their order is the lookup
                    // priority, because TryFindSymbolSet returns the first set with a match. The
                    // folder set comes last and uses the symbol path given to the constructor.
                    _symbolSets = new List<SymbolSet>()
                    {   new StandardSymbolSet(),
                        new GarminSymbolSet(),
                        new OsmSquareBigSymbolSet(),
                        new OsmClassicBigSymbolSet(),
                        new FolderSymbolSet(_symbolPath) };
                }
                return _symbolSets;
            }
        }
        private List<SymbolSet> _symbolSets;

        /// <summary>
        /// Gets the garmin symbol set
        /// </summary>
        public GarminSymbolSet GarminSymbolSet
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                // This is null when no set carries exactly the name "Garmin".
                return SymbolSets.Find(s => s.Name == "Garmin") as GarminSymbolSet;
            }
        }

        /// <summary>
        /// Get a symbol full name
        /// </summary>
        /// <param name="markstyle_symbol"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string FindSymbolFullName(string markstyle_symbol)
        {
            // Null or empty input yields an empty string instead of "not found" text.
            if (string.IsNullOrEmpty(markstyle_symbol))
            {
                return "";
            }

            SymbolSet symbolset;
            Symbol symbol;
            if (TryFindSymbolSet(markstyle_symbol, out symbolset, out symbol))
            {
                // A match gives display text such as "Garmin: Flag".
                return symbolset.Name + ": " + symbol.Name;
            }
            else if (_fileOperations.FileExists(markstyle_symbol))
            {
                return markstyle_symbol;
            }
            else
            {
                // When no set matches and no file exists, the symbol is returned with the
                // localized not-found text appended.
                return markstyle_symbol + " " + LanraVia.Localization.AppResources.TextNotFound;
            }
        }

        /// <summary>
        /// Try to find a symbol set per resource
        /// </summary>
        /// <param name="markstyle_symbol"></param>
        /// <param name="symbolset"></param>
        /// <param name="symbol"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool TryFindSymbolSet(string markstyle_symbol, out SymbolSet symbolset, out Symbol symbol)
        {
            // For an empty symbol, both out values are null and the result is false.
            if (!string.IsNullOrEmpty(markstyle_symbol))
            {
                foreach (var set in SymbolSets)
                {
                    var s = FindInSet(set, markstyle_symbol);
                    if (s != null)
                    {
                        symbolset = set;
                        symbol = s;
                        return true;
                    }
                }
            }
            symbolset = null;
            symbol = null;
            return false;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private Symbol FindInSet(SymbolSet symbolset, string markstyle_symbol)
        {
            // Each set decides through its own MatchWithSymbol what counts as a match, and the
            // first matching symbol in the list wins.
            return symbolset.Symbols.Find(s => symbolset.MatchWithSymbol(s, markstyle_symbol));
        }
        #endregion

        #region WebIcon
        /// <summary>
        /// Loads frame from target url as base64-string into the style symbol
        /// </summary>
        /// <param name="style"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static async Task LoadWebIconAsBase64(IMarkStyle style)
        {
            try
            {
                string url = style.Symbol;

                // This cache is static, so all factories share it. Only successful downloads are
                // stored, which means a failed URL is fetched again on the next request.
                if (!_webIconCache.ContainsKey(url))
                {
                    // extract from webstring
                    if (url.IsWebUrl())
                    {
                        HelperWeb.DownloadResult x = null;
                        // svg
                        if (url.EndsWithCaseInvariant(".svg"))
                        {
                            // SVG is fetched as text and images as bytes. Both are stored as
                            // strings keyed by URL.
                            x = await HelperWeb.DownloadAsyncResult(url, HelperWeb.eWhat.text);
                            if (x.IsOk)
                            {
                                _webIconCache.AddItem(url, x.ResultAsString.Base64Encode());
                            }
                        }
                        else
                        {
                            // image
                            x = await HelperWeb.DownloadAsyncResult(url, HelperWeb.eWhat.image);
                            if (x.IsOk)
                            {
                                _webIconCache.AddItem(url, x.ResultAsBytes.ArrayToBase64String());
                            }
                        }
                    }
                }
                // This is checked again because the download above may have failed. In that case
                // the style keeps its URL.
                if (_webIconCache.ContainsKey(url))
                {
                    style.Symbol = _webIconCache.GetItem(url);
                }
            }
            catch (Exception)
            {
                // Errors pass on to the task. The caller in GetBitmap does not await it.
                throw;
            }
        }

        static MarkStyleFactory()
        {
            // The static constructor creates the shared cache before any factory or the static
            // loader can use it.
            _webIconCache = new ObjectCache<string, string>();
        }
        #endregion
    }
}

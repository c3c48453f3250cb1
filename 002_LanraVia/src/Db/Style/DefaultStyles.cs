/*
 * Keeps two layers of mark styles keyed by StyleTypes: a built-in table that InitDefaultStyles
 * rebuilds on each call, and a user map that overrides it entry by entry. Every lookup goes
 * through GetDefaultStyle, which checks the user map first and only then the built-in table, so
 * InitDefaultStyles must run before any lookup. The ChangeDefaultStyle overloads write copies into
 * the user map, and ResetUserStyles removes them. Drawing entity types and data types are
 * translated to StyleTypes before lookup. CreateMark and the ApplyDefaultStyle methods copy the
 * resolved style onto marks.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace LanraVia.Db.Style
{
    /// <summary>Manages default stiles</summary>
    public static class DefaultStyles
    {
        /// <summary>Enum of default style types
        /// Attention: in dlls that should be backward compatible these values cannot changes
        /// </summary>
        public enum StyleTypes
        {
            /// <summary>None</summary>
            None = 0,

            #region POIs and Waypoints

            /// <summary>A single waypoint</summary>
            WaypointStyle = 1,

            /// <summary>A single POI</summary>
            PoiStyle = 2,

            /// <summary>A photo from the device</summary>
            PhotoStyle = 21,

            /// <summary>A POI with custom icon shared with onther layer</summary>
            SharedIconStyle = 3,

            /// <summary>A tracklog with color shared with onther layer</summary>
            SharedTracklogStyle = 4,

            /// <summary>Default for a Tracklog</summary>
            TracklogStyle = 5,

            /// <summary>A mob</summary>
            MobStyle = 6,

            /// <summary>My position marker</summary>
            MyLocationStyle = 7,

            #endregion

            #region Route and tracklogs

            /// <summary>The general style that all waypoints assume from a route</summary>
            RouteStyle = 8,

            /// <summary>A route that is active for navigation</summary>
            ActiveRouteStyle = 9,

            /// <summary>An alternative route</summary>
            AlternativeRoute = 22,

            /// <summary>A measuring route</summary>
            MeasureRouteStyle = 23,

            #endregion

            #region Route Waypoints

            /// <summary>A route waypoints indicating the start of the route</summary>
            RouteStartWpStyle = 10,

            /// <summary>A route waypoint</summary>
            RouteWpStyle = 11,

            /// <summary>A route waypoint in Garmin style</summary>
            RouteWpStyleGarminShp = 20,

            /// <summary>A route waypoints indicating the end of the route</summary>
            RouteDestinationWpStyle = 12,

            /// <summary>The measuring route waypoints</summary>
            MeasureRouteWpStyle = 24,

            #endregion

            /// <summary>A track</summary>
            TrackStyle = 13,

            /// <summary>Crosshair symbol</summary>
            CursorStyle = 14,

            /// <summary>For Cal Points</summary>
            CalpointStyle = 15,

            /// <summary>For highlighted objects</summary>
            HighlightStyle = 16,
            /// <summary>
            /// This entry, like ER_RouteStartpoint, WeatherIcon and DragButton, gets a built-in
            /// default in InitDefaultStyles but has no case in CreateMark, so CreateMark returns
            /// null for it.
            /// </summary>
            ER_Route = 17,
            ER_RouteStartpoint = 18,
            WeatherIcon = 19,

            /// <summary>Symbol for a temporary blockage, e.g. temporary map error</summary>
            Blockage = 26,

            DragButton = 27,

            /// <summary>Base value for drawing styles</summary>
            DrawngBase = 100,

            /// <summary>Standard drawing line</summary>
            DrawingLine = 102,

            /// <summary>Standard drawing area</summary>
            DrawingArea = 101,

            /// <summary>Symbol</summary>
            DrawingSymbol = 105,

            /// <summary>Text</summary>
            DrawingLabel = 104,

            /// <summary>Highlighting around objects</summary>
            DrawHighlight = 103,
        }

        /// <summary>
        /// Built-in defaults, null until InitDefaultStyles runs and replaced by a new table on each
        /// call. Only None and DrawngBase have no entry in it, so looking up those two through
        /// GetDefaultStyle throws unless the user map holds them.
        /// </summary>
        static Dictionary<StyleTypes, IMarkStyle> _defaults;
        /// <summary>Gets the defaults for all styles</summary>
        public static Dictionary<StyleTypes, IMarkStyle> UserStyles { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get; [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] private set; }

        /// <summary>Initialize the default styles</summary>
        /// <param name="usersettings"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void InitDefaultStyles(Dictionary<StyleTypes, IMarkStyle> usersettings)
        {
            // The caller's dictionary is kept by reference, so ChangeDefaultStyle and
            // ResetUserStyles alter the caller's map directly. Null is accepted, and the first
            // ChangeDefaultStyle call then creates a new map.
            UserStyles = usersettings;
            //Size for symbolsize 2 in qv
            float f = 100f / 75;

            // The collection initializer and the Add calls below each throw ArgumentException on a
            // key already present, so every StyleTypes value may be defined only once in this
            // method. Sizes divided by f are scaled by 3/4: in exact arithmetic 200 becomes 150
            // and 100 becomes 75, and the int cast truncates any fraction.
            _defaults = new Dictionary<StyleTypes, IMarkStyle>
                {
                    { StyleTypes.WaypointStyle,new MarkStyle
                        {
                            Color1 = HelperX.Argb2Color(255, 255, 0, 0),
                            Color2 = HelperX.Argb2Color(255, 255, 255, 255),
                            Symbol = CoreStrings.GetMsIModeStringFromCore(197752)
                        }
                    },
                    { StyleTypes.PoiStyle,new MarkStyle
                        {
                            Color1 = HelperX.Argb2Color(255, 100, 100, 255),
                            Symbol = CoreStrings.GetMsIModeStringFromCore(197778)
                        }
                    },
                    { StyleTypes.RouteWpStyleGarminShp,new MarkStyle
                        {
                            Color1 = HelperX.Argb2Color(255, 128, 128, 128),
                            Symbol = CoreStrings.GetMsIModeStringFromCore(197800)
                        }
                    },
                    { StyleTypes.RouteDestinationWpStyle,
                        new MarkStyle(){Flagstyle = 1, Size1 = (int)(200f / f), Symbol = CoreStrings.GetMsIModeStringFromCore(197826)}
                    },
                    { StyleTypes.RouteStyle,new MarkStyle
                        {
                            Color1 = HelperX.Argb2Color(255, 0, 128, 0),
                            Color2 = HelperX.Argb2Color(255, 255, 255, 255),
                            Flagstyle = 16 /*Tinted*/
                        }
                    },
                    { StyleTypes.AlternativeRoute,new MarkStyle
                        {
                            Color1 = HelperX.Argb2Color(128, 100, 100, 100),
                            Size1 = 200,
                            Flagstyle = 2+16 /*width+tinted*/
                        }
                    },
                    { StyleTypes.MeasureRouteStyle,new MarkStyle
                        {
                            Color1 = HelperX.Argb2Color(200, 222, 173, 222),
                            Size1 = 200,
                            Flagstyle = 2+16 /*width+tinted*/
                        }
                    },
                    { StyleTypes.MeasureRouteWpStyle,new MarkStyle
                        {
                            Color1 = HelperX.Argb2Color(255, 222, 111, 222),
                            Size1 = (int)(100f / f),
                            Flagstyle = 2 /*width*/,
                            Symbol = CoreStrings.GetMsIModeStringFromCore(197800)
                        }
                    },
                    { StyleTypes.ER_Route,new MarkStyle
                        {
                            Color1 = HelperX.Argb2Color(255, 0, 160, 0),
                            Color2 = HelperX.Argb2Color(255, 255, 255, 255),
                            Size1 = 80,
                            Size2 = 80,
                            Flagstyle = 16
                        }
                    },
                    { StyleTypes.TrackStyle,new MarkStyle
                        {
                            Color1 = HelperX.Argb2Color(127, 0, 0, 255),
                            Color2 = HelperX.Argb2Color(255, 255, 255, 255),
                            Flagstyle = 50 /*line+tinted*/
                        }
                    },
                };


            // Both branches must add ActiveRouteStyle and TracklogStyle. Otherwise GetDefaultStyle
            // would throw for the missing key on one platform only.
            if (PlatformDependant.IsQVM)
            {
                // Semi-transparent active route with width 300 and a flag value not used anywhere
                // else in this table.
                _defaults.Add(StyleTypes.ActiveRouteStyle, new MarkStyle
                {
                    Color1 = HelperX.Argb2Color(128, 255, 25, 25),
                    Size1 = 300,
                    Flagstyle = 82
                });

                // Tracklog uses grey with partial alpha and width 200. Color2 is set to 0 here,
                // while the other branch uses opaque white.
                _defaults.Add(StyleTypes.TracklogStyle, new MarkStyle
                {
                    Color1 = HelperX.Argb2Color(106, 130, 130, 130),
                    Color2 = 0,
                    Size1 = 200,
                    Flagstyle = 2 /*width*/
                });
            }
            else
            {
                // Active route on other platforms is a more transparent blue line of width 400
                // with width and tint flags.
                _defaults.Add(StyleTypes.ActiveRouteStyle, new MarkStyle
                {
                    Color1 = HelperX.Argb2Color(60, 0, 0, 255),
                    Size1 = 400,
                    Flagstyle = 2 + 16 /*width+tinted*/
                });

                // Opaque blue tracklog with a white second colour and no explicit Size1.
                _defaults.Add(StyleTypes.TracklogStyle, new MarkStyle
                {
                    Color1 = HelperX.Argb2Color(255, 0, 0, 255),
                    Color2 = HelperX.Argb2Color(255, 255, 255, 255),
                    Flagstyle = 2 + 16 /*width+tinted*/
                });

            }


            // Start flag has the same size and flag as RouteDestinationWpStyle (150 after scaling)
            // and differs only in its symbol code.
            _defaults.Add(StyleTypes.RouteStartWpStyle, new MarkStyle() { Flagstyle = 1, Size1 = (int)(200f / f), Symbol = CoreStrings.GetMsIModeStringFromCore(197850) });

            // Shares its symbol code with RouteWpStyleGarminShp and MeasureRouteWpStyle.
            // DefaultRwpSymbol reads the symbol from this entry unless a user override replaces
            // it.
            _defaults.Add(StyleTypes.RouteWpStyle, new MarkStyle
            {
                Color1 = HelperX.Argb2Color(255, 255, 0, 0),
                Size1 = (int)(100f / f),
                Flagstyle = 2 /*width*/,
                Symbol = CoreStrings.GetMsIModeStringFromCore(197800)
            });

            // Uses the same symbol code as WaypointStyle and differs only in its second colour.
            _defaults.Add(StyleTypes.MobStyle, new MarkStyle
            {
                Color1 = HelperX.Argb2Color(255, 255, 0, 0),
                Color2 = HelperX.Argb2Color(255, 250, 210, 0),
                Symbol = CoreStrings.GetMsIModeStringFromCore(197752)
            });

            // 600 divided by f gives 450, the largest scaled size in the table.
            _defaults.Add(StyleTypes.MyLocationStyle, new MarkStyle
            {
                Size1 = (int)(600f / f),
                Symbol = CoreStrings.GetMsIModeStringFromCore(17618),
                Flagstyle = 1 + 2 /*size+width*/
            });

            // Photo sizes are 100 and are not divided by f.
            _defaults.Add(StyleTypes.PhotoStyle, new MarkStyle
            {
                Color1 = HelperX.Argb2Color(255, 0, 0, 0),
                Color2 = HelperX.Argb2Color(255, 255, 255, 255),
                Size1 = 100,
                Size2 = 100,
                Flagstyle = 1 + 2 /*size+width*/
            });

            // Size 130 is unscaled, and only the size flag is set.
            _defaults.Add(StyleTypes.ER_RouteStartpoint, new MarkStyle
            {
                Size1 = 130,
                Symbol = CoreStrings.GetMsIModeStringFromCore(197876),
                Flagstyle = 1 /*size*/
            });

            // 200 divided by f gives 150, with size and width flags.
            _defaults.Add(StyleTypes.CursorStyle, new MarkStyle
            {
                Size1 = (int)(200f / f),
                Symbol = CoreStrings.GetMsIModeStringFromCore(169720),
                Flagstyle = 1 + 2 /*size+width*/
            });
            // Same scaled size of 150 as the cursor, but with only the size flag set.
            _defaults.Add(StyleTypes.CalpointStyle, new MarkStyle
            {
                Size1 = (int)(200f / f),
                Symbol = CoreStrings.GetMsIModeStringFromCore(197898),
                Flagstyle = 1 /*size*/
            });

            // 300 divided by f gives 225.
            _defaults.Add(StyleTypes.HighlightStyle, new MarkStyle
            {
                Size1 = (int)(300f / f),
                Symbol = CoreStrings.GetMsIModeStringFromCore(197918),
                Flagstyle = 1 + 2 /*size+width*/
            });

            // Also 225 after scaling. Its flag adds 256 to the size and width bits.
            _defaults.Add(StyleTypes.DragButton, new MarkStyle
            {
                Size1 = (int)(300f / f),
                Symbol = CoreStrings.GetMsIModeStringFromCore(197940),
                Flagstyle = 1 + 2 + 256 /*size+width+pass */
            });

            // No Flagstyle is set, so it keeps whatever MarkStyle starts with.
            _defaults.Add(StyleTypes.SharedIconStyle, new MarkStyle()
            {
                Color1 = HelperX.Argb2Color(255, 255, 0, 0),
                Size1 = (int)(100f / f),
                Symbol = CoreStrings.GetMsIModeStringFromCore(157926)
            }
            );

            // 90 divided by f is 67.5 in exact arithmetic, and the int cast truncates it to 67.
            _defaults.Add(StyleTypes.SharedTracklogStyle, new MarkStyle()
            {
                Color1 = HelperX.Argb2Color(255, 255, 0, 0),
                Color2 = HelperX.Argb2Color(255, 255, 255, 255),
                Size1 = (int)(90f / f),
                Flagstyle = 2 + 16 /*width+tinted*/
            }
            );

            // Size1 is scaled (500 divided by f gives 375), while Size2 stays a fixed 120.
            _defaults.Add(StyleTypes.WeatherIcon, new MarkStyle()
            {
                Color1 = HelperX.Argb2Color(255, 0, 0, 0),
                Color2 = HelperX.Argb2Color(255, 255, 255, 255),
                Size1 = (int)(500f / f),
                Size2 = (120),
                Flagstyle = 1
            }
            );
            // 150 divided by f is 112.5 in exact arithmetic, and truncation gives 112.
            _defaults.Add(StyleTypes.Blockage, new MarkStyle()
            {
                Color1 = HelperX.Argb2Color(255, 150, 0, 0),
                Size1 = (int)(150f / f),
                Symbol = CoreStrings.GetMsIModeStringFromCore(197970),
                Flagstyle = 2
            }
            );

            // Drawing defaults take ints from System.Drawing.Color.ToArgb for the named colours
            // and are not scaled by f.
            _defaults.Add(StyleTypes.DrawingLine, new MarkStyle()
            {
                Color1 = Color.LightBlue.ToArgb(),
                Color2 = Color.White.ToArgb(),
                Size1 = 100
            }
            );
            // Wide, half-transparent highlight of size 400. SetDefaultStyle and GetDefaultStyle
            // reach this entry for DrawingEntityType.MarkY.
            _defaults.Add(StyleTypes.DrawHighlight, new MarkStyle()
            {
                Color1 = HelperX.Argb2Color(128, 255, 128, 200),
                Size1 = 400
            }
            );

            // Area outline in light green, filled with half-transparent grey as the second colour.
            _defaults.Add(StyleTypes.DrawingArea, new MarkStyle()
            {
                Color1 = Color.LightGreen.ToArgb(),
                Color2 = HelperX.Argb2Color(128, 200, 200, 200),
                Size1 = 100
            }
            );

            // Orange symbol of size 100 with only the size flag set.
            _defaults.Add(StyleTypes.DrawingSymbol, new MarkStyle()
            {
                Color1 = Color.Orange.ToArgb(),
                Color2 = Color.White.ToArgb(),
                Size1 = 100,
                Flagstyle = 1 /*size*/
            });

            // Labels set Size2 instead of Size1, so Size1 keeps its MarkStyle initial value.
            _defaults.Add(StyleTypes.DrawingLabel, new MarkStyle()
            {
                Color1 = Color.Black.ToArgb(),
                Color2 = Color.White.ToArgb(),
                Size2 = 100
            });
        }

        /// <summary>Resets back to default settings</summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void ResetUserStyles()
        {
            // Clears every user override in the shared map, so each later lookup falls back to the
            // built-in table. Before any map exists this does nothing.
            UserStyles?.Clear();
        }

        /// <summary>Resets back to default settings</summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void ResetUserStyles(StyleTypes defaultstyletype)
        {
            // Drops one override, so only that style type returns to its built-in default. A type
            // that has no override is left unchanged.
            UserStyles?.Remove(defaultstyletype);
        }

        /// <summary>Gets the default style for a specific type.
        /// Will use a user defined value if set
        /// </summary>
        /// <param name="defaultstyletype">The defaultstyletype.</param>
        /// <returns>IMarkStyle</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static IMarkStyle GetDefaultStyle(StyleTypes defaultstyletype)
        {
            // A user override wins over the built-in entry for the same type.
            if (UserStyles != null)
            {
                if (UserStyles.ContainsKey(defaultstyletype))
                    return UserStyles[defaultstyletype];
            }
            // Throws KeyNotFoundException for a type with no entry in either map, and fails if
            // InitDefaultStyles has not run yet.
            return _defaults[defaultstyletype];
        }

        /// <summary>Sets the default style.</summary>
        /// <param name="drawingentitytype">Type of the drawingentity.</param>
        /// <param name="style">The style.</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void SetDefaultStyle(DrawingEntityType drawingentitytype, IMarkStyle style)
        {
            // The style object must also implement IMark, or this cast throws
            // InvalidCastException.
            IMark mark = (IMark)style;

            // The write side of the drawing-type mapping. Any change here must be mirrored in
            // GetDefaultStyle(DrawingEntityType).
            switch (drawingentitytype)
            {
                case DrawingEntityType.Polyline:
                    ChangeDefaultStyle(StyleTypes.DrawingLine, mark);
                    break;
                case DrawingEntityType.Polygon:
                // Polygons, rectangles, circles and ellipses share one DrawingArea entry, so
                // saving a style for a circle also changes it for the other three.
                case DrawingEntityType.Rectangle:
                case DrawingEntityType.Circle:
                case DrawingEntityType.Ellipse:
                    ChangeDefaultStyle(StyleTypes.DrawingArea, mark);
                    break;
                // MarkY maps to DrawHighlight and Symbol to DrawingSymbol. The getter below
                // must map the same way, or a saved style would not be read back.
                case DrawingEntityType.MarkY:
                    ChangeDefaultStyle(StyleTypes.DrawHighlight, mark);
                    break;
                case DrawingEntityType.Symbol:
                    ChangeDefaultStyle(StyleTypes.DrawingSymbol, mark);
                    break;
                case DrawingEntityType.Text:
                    ChangeDefaultStyle(StyleTypes.DrawingLabel, mark);
                    break;
                // Entity types not listed above are stored under DrawingLine, the same fallback
                // the getter uses.
                default:
                    ChangeDefaultStyle(StyleTypes.DrawingLine, mark);
                    break;
            }
        }

        /// <summary>Gets the default style for drawing.</summary>
        /// <param name="drawingentitytype">Type of the drawingentity.</param>
        /// <returns>IMarkStyle.</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static IMarkStyle GetDefaultStyle(DrawingEntityType drawingentitytype)
        {
            // Resolves the entity type to a StyleTypes value and then goes through the user-first
            // lookup, so overrides saved by SetDefaultStyle are returned here.
            switch (drawingentitytype)
            {
                case DrawingEntityType.Polyline:
                    return GetDefaultStyle(StyleTypes.DrawingLine);
                case DrawingEntityType.Polygon:
                case DrawingEntityType.Rectangle:
                case DrawingEntityType.Circle:
                case DrawingEntityType.Ellipse:
                    return GetDefaultStyle(StyleTypes.DrawingArea);
                case DrawingEntityType.MarkY:
                    return GetDefaultStyle(StyleTypes.DrawHighlight);
                case DrawingEntityType.Symbol:
                    return GetDefaultStyle(StyleTypes.DrawingSymbol);
                case DrawingEntityType.Text:
                    return GetDefaultStyle(StyleTypes.DrawingLabel);
                // Unlisted entity types read DrawingLine, the same entry polylines use.
                default:
                    return GetDefaultStyle(StyleTypes.DrawingLine);
            }
        }

        /// <summary>Applies the default style.</summary>
        /// <param name="defaultstyletype">The defaultstyletype.</param>
        /// <param name="mark">The mark.</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void ApplyDefaultStyle(StyleTypes defaultstyletype, IMark mark)
        {
            // Returns silently before initialisation and for types with no built-in entry. A type
            // that exists only as a user override is therefore never applied here.
            if (_defaults == null || !_defaults.ContainsKey(defaultstyletype))
                return;
            // Copies the user override if one exists, and otherwise the built-in style, onto the
            // mark.
            GetDefaultStyle(defaultstyletype).CopyStyleToMark(mark);

        }

        /// <summary>Applies the default style.</summary>
        /// <param name="mark">The mark.</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void ApplyDefaultStyle(IMark mark)
        {
            // The mark's data type picks the style type. For example, a Track mark gets
            // TrackStyle, and any unmapped type gets WaypointStyle.
            var dgs = FromDatatype(mark.Datatype());
            ApplyDefaultStyle(dgs, mark);
        }

        /// <summary>Applies the default style if missing.</summary>
        /// <param name="markstyle">The markstyle.</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void ApplyDefaultStyleIfMissing(IMarkStyle markstyle)
        {
            // A null style is ignored.
            if (markstyle == null)
                return;
            // A style that is not properly initialised gets its full default by data type, which
            // requires the object to be an IMark as well.
            if (!markstyle.IsProperInit())
                ApplyDefaultStyle((IMark)markstyle);
            else
            {
                // A style that is otherwise initialised but has a symbol and a zero Size1 gets
                // size 100, so the symbol is not drawn at size zero.
                if (!string.IsNullOrEmpty(markstyle.Symbol) && markstyle.Size1 == 0)
                    markstyle.Size1 = 100;
            }
        }

        /// <summary>
        /// Fills in defaults for the wrapped mark when it is not properly initialised, choosing the
        /// style from the wrapper's Datatype instead of from the mark. It then saves the wrapper
        /// when the mark has a positive Id; marks with Id 0 or less are styled but not saved.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void ApplyDefaultStyleIfMissing(IMarkEx markex)
        {
            // A null wrapper and a wrapper without a mark are both ignored.
            if (markex?.Mark == null) return;
            if (!(markex.Mark as IMarkStyle).IsProperInit())
            {
                ApplyDefaultStyle(FromDatatype(markex.Datatype), markex.Mark);
                if (markex.Mark.Id > 0)
                    markex.Save(false);
            }
        }

        /// <summary>Gets the default symbol for route waypoints.</summary>
        /// <value>The default symbol for route waypoints.</value>
        public static string DefaultRwpSymbol
        {
            // Returns the user override's symbol when RouteWpStyle has one, and otherwise the
            // built-in symbol.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get => GetDefaultStyle(StyleTypes.RouteWpStyle).Symbol;
        }

        /// <summary>Changes the default style.</summary>
        /// <param name="defaultstyletype">The defaultstyletype.</param>
        /// <param name="markstyle">The mark.</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void ChangeDefaultStyle(DefaultStyles.StyleTypes defaultstyletype, IMark markstyle)
        {
            // The map is created on first change when no map has been set yet.
            if (UserStyles == null) UserStyles = new Dictionary<StyleTypes, IMarkStyle>();
            // None is replaced by the type derived from the mark's data type. For example, a Route
            // mark is stored under RouteStyle.
            if (defaultstyletype == StyleTypes.None)
                defaultstyletype = FromDatatype(markstyle.Datatype());

            // Stores a new MarkStyle built from the argument rather than the caller's object,
            // replacing any earlier override for the same key.
            UserStyles[defaultstyletype] = new MarkStyle((IMarkStyle)markstyle);
        }

        /// <summary>Changes the default style.</summary>
        /// <param name="defaultstyletype">The defaultstyletype.</param>
        /// <param name="markstyle">The markstyle.</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void ChangeDefaultStyle(StyleTypes defaultstyletype, IMarkStyle markstyle)
        {
            // Unlike the IMark overload, this one does not resolve None; it ignores the call
            // instead.
            if (defaultstyletype == StyleTypes.None) return;
            // The map is created here on first use when InitDefaultStyles received null.
            if (UserStyles == null) UserStyles = new Dictionary<StyleTypes, IMarkStyle>();
            UserStyles[defaultstyletype] = new MarkStyle(markstyle);
        }

        /// <summary>Changes the default style.</summary>
        /// <param name="mark">The mark.</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void ChangeDefaultStyle(IMark mark)
        {
            // Passes None so that the key is derived from the mark's data type.
            ChangeDefaultStyle(StyleTypes.None, mark);
        }

        /// <summary>Creates a mark from a default style configuration</summary>
        /// <param name="styletype">The styletype.</param>
        /// <returns>IMark</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static IMark CreateMark(StyleTypes styletype)
        {
            IMark mark;
            // Only style types tied to a waypoint, route waypoint, route or track get a mark
            // object. Every other type returns null without any style being applied.
            switch (styletype)
            {
                case StyleTypes.WaypointStyle:
                case StyleTypes.PoiStyle:
                // Shared icons and MOB marks become plain waypoints. They differ only in the style
                // applied below.
                case StyleTypes.SharedIconStyle:
                case StyleTypes.MobStyle:
                    mark = new Waypoint();
                    break;
                case StyleTypes.RouteStartWpStyle:
                case StyleTypes.RouteWpStyle:
                case StyleTypes.RouteDestinationWpStyle:
                case StyleTypes.RouteWpStyleGarminShp:
                    mark = new RouteWaypoint();
                    break;
                case StyleTypes.RouteStyle:
                case StyleTypes.ActiveRouteStyle:
                    mark = new Route();
                    break;
                case StyleTypes.SharedTracklogStyle:
                case StyleTypes.TracklogStyle:
                case StyleTypes.TrackStyle:
                    mark = new Track();
                    break;
                default:
                    return null;
            }
            // The new mark receives the user override if one exists, and otherwise the built-in
            // style. It stays unstyled if InitDefaultStyles has not run.
            ApplyDefaultStyle(styletype, mark);

            return mark;
        }

        /// <summary>
        /// Maps data types to style types for the datatype-based overloads. Only five data types
        /// are mapped; every other value, for example Map or Database, falls back to WaypointStyle.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static StyleTypes FromDatatype(EnumsConsts.eDatatypes datatype)
        {
            switch (datatype)
            {
                case EnumsConsts.eDatatypes.Poi:
                    return StyleTypes.PoiStyle;

                case EnumsConsts.eDatatypes.Waypoint:
                    return StyleTypes.WaypointStyle;

                case EnumsConsts.eDatatypes.RouteWP:
                    return StyleTypes.RouteWpStyle;

                case EnumsConsts.eDatatypes.Track:
                    return StyleTypes.TrackStyle;

                case EnumsConsts.eDatatypes.Route:
                    return StyleTypes.RouteStyle;

                default:
                    // The waypoint fallback keeps every data type resolvable to a style that
                    // InitDefaultStyles always defines.
                    return StyleTypes.WaypointStyle;
            }
        }
    }
}

/*
 * Defines fixed symbol sets, each pairing a display name with a resource path that starts with a
 * [SETTINGSDIR] token; two of them also build an in-memory list of Symbol entries. Each
 * constructor fills readonly fields once, and the overriding property getters only return them, so
 * an instance never swaps its name, path or list reference. The two OSM classes set only a name
 * and a path and leave the symbol list and datatypes to OsmSymbolSet. Symbol.Match_00 compares
 * entries like these by resource, alternate names and name, and ignores Id.
 */
#region

using System.Collections.Generic;
using System.Runtime.CompilerServices;
using static LanraVia.Extensions;
using static LanraVia.Db.EnumsConsts;

#endregion

// ReSharper disable once CheckNamespace
namespace LanraVia.Db.Style
{
    /// <summary>
    /// Holds arrow symbols for GPS devices: the names ARR0 to ARR40 step by ten, and each resource
    /// carries the name's number padded to three digits, so ARR20 maps to symbol_la_020.
    /// </summary>
    public class LocationArrowsSymbolSet : SymbolSet
    {
        private readonly string _name;
        private readonly string _resourceId;
        private readonly eDatatypes _suitableForDatatypes;
        /// <summary>
        /// Readonly only stops the field from being reassigned; the getter hands out this same
        /// List, so a caller that adds or removes items changes the set for every holder of this
        /// instance.
        /// </summary>
        private readonly List<Symbol> _symbols;

        public override string Name
        {
            // NoInlining stops the JIT from inlining this getter; every accessor and constructor
            // in both files carries the same attribute.
            [MethodImpl(MethodImplOptions.NoInlining)] get { return _name; }
        }

        public override string ResourceId
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get { return _resourceId; }
        }

        public override eDatatypes SuitableForDatatypes
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get { return _suitableForDatatypes; }
        }

        public override List<Symbol> Symbols
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get { return _symbols; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public LocationArrowsSymbolSet()
        {
            _name = "Location Arrows symbol set";
            // The [SETTINGSDIR] token is stored as is and nothing in this class replaces it; the
            // doubled backslashes are C# escapes, so the runtime string holds single backslashes.
            _resourceId = "[SETTINGSDIR]\\Symbol\\standard\\symbol_la.tab";
            // Only the GpsDevice flag is set here, while the standard set combines two flags.
            _suitableForDatatypes = eDatatypes.GpsDevice;

            // All five entries have Id 0 and empty alternate names, so Match_00 can match them
            // only by resource, by name or by a path whose file name is the resource.
            _symbols = new List<Symbol>
            {
                new Symbol(    0, "ARR0", "symbol_la_000", "", ""),
                new Symbol(    0, "ARR10", "symbol_la_010", "", ""),
                new Symbol(    0, "ARR20", "symbol_la_020", "", ""),
                new Symbol(    0, "ARR30", "symbol_la_030", "", ""),
                new Symbol(    0, "ARR40", "symbol_la_040", "", "")
            };
        }
    }


    /// <summary>
    /// Overrides only Name and ResourceId, so Symbols and SuitableForDatatypes are whatever
    /// OsmSymbolSet provides; the classic set below has the same shape and differs only in these
    /// two strings.
    /// </summary>
    internal class OsmSquareBigSymbolSet : OsmSymbolSet
    {
        private readonly string _name;
        private readonly string _resourceId;

        public override string Name
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get { return _name; }
        }

        public override string ResourceId
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get { return _resourceId; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public OsmSquareBigSymbolSet()
        {
            _name = "OSM Square Big symbol set";
            // The path points at the osm folder, and its file name differs from the classic set
            // only in square versus classic.
            _resourceId = "[SETTINGSDIR]\\Symbol\\osm\\symbol_osm_square_big.tab";
        }
    }


    internal class OsmClassicBigSymbolSet : OsmSymbolSet
    {
        private readonly string _name;
        private readonly string _resourceId;

        public override string Name
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get { return _name; }
        }

        public override string ResourceId
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get { return _resourceId; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public OsmClassicBigSymbolSet()
        {
            _name = "OSM Classic Big symbol set";
            _resourceId = "[SETTINGSDIR]\\Symbol\\osm\\symbol_osm_classic_big.tab";
        }
    }


    /// <summary>
    /// Holds waypoint symbols: 37 entries of squares, a ball, circles, flags, a pencil, pins and
    /// triangles in several sizes and colours.
    /// </summary>
    internal class StandardSymbolSet : SymbolSet
    {
        private readonly string _name;
        private readonly string _resourceId;
        private readonly eDatatypes _suitableForDatatypes;
        private readonly List<Symbol> _symbols;

        public override string Name
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get { return _name; }
        }

        public override string ResourceId
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get { return _resourceId; }
        }

        public override eDatatypes SuitableForDatatypes
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get { return _suitableForDatatypes; }
        }

        public override List<Symbol> Symbols
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get { return _symbols; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StandardSymbolSet()
        {
            _name = "Standard symbol set";
            // Resources below do not always echo the display name: Pin 09, Green maps to
            // symbol_pin_09_green1 and Flag , Red to symbol_flag_red2, so searching by name and
            // searching by resource can need different text for the same entry.
            _resourceId = "[SETTINGSDIR]\\Symbol\\Standard\\symbol.tab";
            // Both flag bits are set, so a bitwise test for either Waypoint or RouteWP succeeds on
            // this set.
            _suitableForDatatypes = eDatatypes.Waypoint | eDatatypes.RouteWP;

            // All Ids are 0, so a symbol is found by its resource or name, never by Id. The
            // leading space in " Flag 12, Red" is removed because the Symbol constructor trims
            // names.
            _symbols = new List<Symbol>
            {
                new Symbol(    0, "Square 8", "symbol_square_08", "", ""),
                new Symbol(    0, "Ball 13, White, Circle", "symbol_ball_13_white", "", ""),
                new Symbol(    0, "Circle 6, Blue", "symbol_circle_06_blue", "", ""),
                new Symbol(    0, "Circle 6, Red", "symbol_circle_06_red", "", ""),
                new Symbol(    0, "Circle 7, Black", "symbol_circle_07_black", "", ""),
                new Symbol(    0, "Circle 7, Blue", "symbol_circle_07_blue", "", ""),
                new Symbol(    0, "Circle 7, Green", "symbol_circle_07_green", "", ""),
                new Symbol(    0, "Circle 8, Black", "symbol_circle_08_black", "", ""),
                new Symbol(    0, "Circle 8, Blue", "symbol_circle_08_blue", "", ""),
                new Symbol(    0, "Circle 8, Green", "symbol_circle_08_green", "", ""),
                new Symbol(    0, "Circle 8, Red", "symbol_circle_08_red", "", ""),
                new Symbol(    0, "Flag , Red", "symbol_flag_red2", "", ""),
                new Symbol(    0, " Flag 12, Red", "symbol_flag_12_red", "", ""),
                new Symbol(    0, "Flag Black", "symbol_flag_black", "", ""),
                new Symbol(    0, "Flag Blue", "symbol_flag_blue", "", ""),
                new Symbol(    0, "Flag Green", "symbol_flag_green", "", ""),
                new Symbol(    0, "Flag Red", "symbol_flag_red", "", ""),
                new Symbol(    0, "Flag Yellow", "symbol_flag_yellow", "", ""),
                new Symbol(    0, "Pencil White", "symbol_pencil_white", "", ""),
                new Symbol(    0, "Pin 09, Black", "symbol_pin_09_black", "", ""),
                new Symbol(    0, "Pin 09, Blue", "symbol_pin_09_blue", "", ""),
                new Symbol(    0, "Pin 09, Green", "symbol_pin_09_green1", "", ""),
                new Symbol(    0, "Pin 09, Red", "symbol_pin_09_red", "", ""),
                new Symbol(    0, "Pin 09, Yellow", "symbol_pin_09_yellow", "", ""),
                new Symbol(    0, "Pin 12, Black", "symbol_pin_12_black", "", ""),
                new Symbol(    0, "Pin 12, Blue", "symbol_pin_12_blue", "", ""),
                new Symbol(    0, "Pin 12, Green", "symbol_pin_12_green", "", ""),
                new Symbol(    0, "Pin 12, Red", "symbol_pin_12_red", "", ""),
                new Symbol(    0, "Pin 12, Yellow", "symbol_pin_12_yellow", "", ""),
                new Symbol(    0, "Square , Red", "symbol_square_red", "", ""),
                new Symbol(    0, "Square 07, Black", "symbol_square_07_black", "", ""),
                new Symbol(    0, "Square 07, Blue", "symbol_square_07_blue", "", ""),
                new Symbol(    0, "Square 07, Green", "symbol_square_07_green", "", ""),
                new Symbol(    0, "Square 07, Red", "symbol_square_07_red", "", ""),
                new Symbol(    0, "Square 07, Yellow", "symbol_square_07_yellow", "", ""),
                new Symbol(    0, "Traingle, Black", "symbol_traiangle_08_black", "", ""),
                new Symbol(    0, "Trangle, Red", "symbol_traiangle_08_red", "", "")
            };
        }
    }
}

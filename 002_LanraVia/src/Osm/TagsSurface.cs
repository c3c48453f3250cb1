/*
 * Maps road surface tag names to a byte index and a packed uint color, using one static list of
 * name, index and color records. GetName searches that list by index, while GetIndex and GetColor
 * search it by exact name. Each lookup is a linear Find over the list, which is fine at this size
 * and returns the first match. A miss never throws: it returns an empty string, 0, or a fixed
 * fallback color.
 */
using System;
using System.Collections.Generic;

namespace LanraVia.Osm
{
    public class TagsSurface
    {
        /// <summary>
        /// Names and indexes are each unique in this list, so every Find below has at most one
        /// match. Indexes run 1 to 30 with 13 absent, and 0 is never used. That lets GetIndex
        /// return 0 to mean "not found", distinct from "unspecified", which is 1. Several surfaces
        /// share the same color value.
        /// </summary>
        private static List<SurfaceProps> _allSurfaces = new List<SurfaceProps>
        {
                new SurfaceProps("unspecified", 1, 4281545523),
                new SurfaceProps("paved", 2, 4281545523),
                new SurfaceProps("asphalt", 3, 4282664004 ),
                new SurfaceProps("concrete", 4, 4282664004 ),
                new SurfaceProps("concrete:lanes", 5, 4282664004 ),
                new SurfaceProps("concrete:plates", 6, 4283782485 ),
                new SurfaceProps("paving_stones", 7, 4283782485 ),
                new SurfaceProps("sett", 8, 4283782485 ),
                new SurfaceProps("unhewn_cobblestone", 9, 4283782485 ),
                new SurfaceProps("cobblestone", 10, 4283782485 ),
                new SurfaceProps("cobblestone:flattened", 11, 4288318617 ),
                new SurfaceProps("metal", 12, 4291004514 ),
                new SurfaceProps("wood", 14, 4290881175 ),
                new SurfaceProps("unpaved", 15, 4290881175 ),
                new SurfaceProps("compacted", 16, 4291938997 ),
                new SurfaceProps("fine_gravel", 17, 4288124050 ),
                new SurfaceProps("gravel", 18, 4290490812 ),
                new SurfaceProps("pebblestone", 19, 4290881697 ),
                new SurfaceProps("dirt", 20, 4287857011 ),
                new SurfaceProps("earth", 21, 4286480954 ),
                new SurfaceProps("grass", 22, 4282335280 ),
                new SurfaceProps("ground", 23, 4290881175 ),
                new SurfaceProps("mud", 24, 4289633394 ),
                new SurfaceProps("sand", 25, 4288580194 ),
                new SurfaceProps("snow", 26, 4292194200 ),
                new SurfaceProps("ice", 27, 4287462506u ),
                new SurfaceProps("salt", 28, 4289903577 ),
                new SurfaceProps("clay", 29, 4289903577u ),
                new SurfaceProps("tartan", 30, 4288520359u ),
        };

        /// <summary>
        /// Surfaces of roads, etc.
        /// </summary>
        public static string GetName(byte index)
        {
            // A lookup of 13, or of 0, or of anything above 30 finds nothing and falls through to
            // the empty string below.
            var surface = _allSurfaces.Find(s => s.Index == index);
            if (surface != null)
            {
                return surface.Name;
            }
            // An empty string signals an unknown index, so callers cannot tell it apart from an
            // empty name without checking the index themselves.
            return "";
        }

        /// <summary>
        /// Surfaces of roads, etc.
        /// </summary>
        public static byte GetIndex(string name)
        {
            // Null and empty names skip the search and return 0 directly.
            if (!string.IsNullOrEmpty(name))
            {
                // Matching is exact and case-sensitive: "asphalt" gives 3, but "Asphalt" or
                // "asphalt " gives 0.
                var surface = _allSurfaces.Find(s => s.Name == name);
                if (surface != null)
                {
                    return surface.Index;
                }
            }
            // 0 is outside the list's index range, so it always means "no match".
            return 0;
        }

        /// <summary>
        /// Uses the same exact, case-sensitive name match as GetIndex. For example, "gravel"
        /// returns its listed color, while an unknown or empty name returns the fallback constant.
        /// </summary>
        public static uint GetColor(string name)
        {
            if (!string.IsNullOrEmpty(name))
            {
                var surface = _allSurfaces.Find(s => s.Name == name);
                if (surface != null)
                {
                    return surface.Color;
                }
            }
            // Fallback color used for null, empty or unlisted names.
            return 0xFFEEEEEE;
        }

        /// <summary>
        /// Immutable record for one surface: the properties are set only by this constructor.
        /// </summary>
        private class SurfaceProps
        {
            public string Name { get; private set; }
            public byte Index { get; private set; }
            public uint Color { get; private set; }

            public SurfaceProps(string name, byte index, uint color)
            {
                Name = name;
                Index = index;
                Color = color;
            }
        }
        private enum Surfaces
        {
            unspecified = 0,
            paved = 1,
            asphalt = 2,
            concrete = 3,
            concrete_lanes = 4,
            concrete_plates = 5,
            paving_stones = 6,
            sett = 7,
            unhewn_cobblestone = 8,
            cobblestone = 9,
            cobblestone_flatten = 10,
            metal = 11,
            wood = 12,
            unpaved = 14,
            compacted = 15,
            fine_gravel = 16,
            gravel = 17,
            pebblestone = 18,
            dirt = 19,
            earth = 20,
            grass = 21,
            grass_paver = 22,
            gravel_turf = 23,
            ground = 24,
            mud = 25,
            sand = 26,
            woodchips = 27,
            snow = 28,
            ice = 29,
            salt = 30,
            clay = 32,
            tartan = 33,
            artificial_turf = 34,
            decoturf = 35,
            metal_grid = 36,
            carpet = 37,
        }
    }
}

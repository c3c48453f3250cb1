/*
 * Models sketch content. Each element carries a type, an integer color, a float size, an ordered
 * list of points, text labels, optional image bytes and a string key. A sketch is simply an
 * ordered list of such elements.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace LanraVia.Sketch
{
    public class SketchElement
    {
        public eSketchType Type { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        public int Color { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        public float Size { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        public List<Point> Points { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        public List<string> Labels { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        public byte[] Image { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        public string Key { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        /// <summary>
        /// Only the two lists are created here, so callers can add points and labels straight away.
        /// Image and Key stay null, and Type, Color and Size keep their defaults until set.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public SketchElement()
        {
            Points = new List<Point>();
            Labels = new List<string>();
        }
    }

    /// <summary>
    /// Inherits all list behavior, so elements keep insertion order and the same element may appear
    /// more than once.
    /// </summary>
    public class Sketch : List<SketchElement>
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Sketch()
        {
        }
    }
}

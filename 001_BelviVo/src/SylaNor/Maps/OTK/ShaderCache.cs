/*
 * Creates one ShaderProgram for each pair of integer code and shader-set type, keyed like
 * "4326_ShaderPointsLinesPlain", and returns the stored program on later calls.
 */
using System;
using System.Collections.Concurrent;

using OpenTK.Graphics.OpenGL;
using LanraVia;

namespace SylaNor.Maps.OTK
    {
    public class ShaderCache
        {
        public static ShaderProgram GetOrCreateProgram (int epsg, Type t)
            {
            string key = epsg.ToString () + "_" + t.Name;

            if (!_cache.ContainsKey (key))
                {
                // The type needs a public parameterless constructor and must implement IShaders,
                // or this line throws.
                ShaderProgram sp = new ShaderProgram ((IShaders)Activator.CreateInstance (t));
                _cache.AddItem (key, sp);
                }

            return _cache [key];
            }


        private static ObjectCache<string, ShaderProgram> _cache = new ObjectCache<string, ShaderProgram> ();

        internal static ShaderCache instance;
        }

    }

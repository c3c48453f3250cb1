/*
 * Caches OpenGL textures made from map styles, so that each distinct style and variant is drawn
 * and uploaded once and its texture id and pixel size are reused. Both lookup methods follow the
 * same path: build a string key, on a miss draw a bitmap and upload it through
 * HelperOGL.CreateTexture, store the id with the bitmap's size, then read the entry back. The
 * cache is static and shared by every instance, so Dispose on any instance deletes all cached
 * textures and empties the cache, and later lookups upload them again.
 */
using System;
using System.Collections.Concurrent;

using LanraVia;
using LanraVia.Db;
using LanraVia.Qmv;
using LanraVia.Db.Style;

using Eto.Drawing;

using BelviVo;
using BelviVo.UI;

namespace SylaNor.Maps.OTK
{
    public class TextureCache : IDisposable
    {
        #region Privates
        /// <summary>
        /// Maps a key to the texture id and the width and height of the bitmap it was made from; it
        /// is read through a ConcurrentDictionary cast.
        /// </summary>
        static ObjectCache<string, Tuple<Int32, SizeF>> _textureCache;
        #endregion

        #region Publics
        public static int GetTextureId(object style, int variant, out SizeF size)
        {
            // The key joins the style's text form, a looked-up separator and the variant number,
            // so one style with two variants gets two textures.
            string key = (string)ConcatStrings(DbExtensions.GetStyleToString((IMarkStyle)style), LookupString(158), variant.ToString());

            // Only a missing key triggers drawing and uploading; a hit returns the stored id and
            // size unchanged.
            if (!((ConcurrentDictionary<string, Tuple<Int32, SizeF>>)_textureCache).ContainsKey(key))
            {
                Bitmap bitmap = BelviVo.QvxApp.StyleFactory.GetBitmap((IMarkStyle)style, 0f, "");
                int textureId = HelperOGL.CreateTexture(bitmap, false, true);
                _textureCache.AddItem(key, Tuple.Create<Int32, SizeF>(textureId, new SizeF(GetImageWidth(bitmap), bitmap.Height)));
            }

            // The entry is read back after the add, so the same code path serves both a hit and a
            // fresh upload.
            Tuple<Int32, SizeF> entry = ((ConcurrentDictionary<string, Tuple<Int32, SizeF>>)_textureCache)[key];
            size = entry.Item2;
            return entry.Item1;
        }
        public static int GetOrCreateTexture(object style, int variant, int size, out SizeF textureSize)
        {
            SingleStyle singleStyle = (SingleStyle)style;
            // The key joins the image source, the requested size formatted with a looked-up
            // format, and the variant, so the same image at two sizes gets two separate textures.
            string key = singleStyle.ImageSrc + (string)LookupString(158) + size.ToString((string)LookupString(31478)) + (string)LookupString(158) + variant.ToString();

            if (!((ConcurrentDictionary<string, Tuple<Int32, SizeF>>)_textureCache).ContainsKey(key))
            {
                Bitmap bitmap = BelviVo.UI.EtoHelper.CreateBitmap(singleStyle.Image, singleStyle.ImageSrc, size);
                try
                {
                    int textureId = HelperOGL.CreateTexture(bitmap, false, true);
                    // Width and height are read here, before the finally block disposes the
                    // bitmap.
                    _textureCache.AddItem(key, Tuple.Create<Int32, SizeF>(textureId, new SizeF(GetImageWidth(bitmap), GetImageHeight(bitmap))));
                }
                finally
                {
                    // The bitmap is disposed even if texture creation throws, in which case
                    // nothing is added under the key.
                    if ((object)bitmap != null)
                        DisposeObject(bitmap);
                }
            }

            Tuple<Int32, SizeF> entry = ((ConcurrentDictionary<string, Tuple<Int32, SizeF>>)_textureCache)[key];
            textureSize = entry.Item2;
            return entry.Item1;
        }

        #region IDisposable Members

        /// <summary>
        /// Each stored id is passed by ref to DeleteTextureHandle, then all entries are removed so
        /// no id is looked up after its texture is deleted.
        /// </summary>
        public void Dispose()
        {
            foreach (Tuple<Int32, SizeF> entry in ((ConcurrentDictionary<string, Tuple<Int32, SizeF>>)_textureCache).Values)
            {
                int textureId = entry.Item1;
                HelperOGL.DeleteTextureHandle(ref textureId);
            }
            ((ConcurrentDictionary<string, Tuple<Int32, SizeF>>)_textureCache).Clear();
        }

        #endregion

        #endregion

        #region Non publics
        static TextureCache()
        {
            // Runs before the cache is created, so it happens once per process ahead of any
            // lookup.
            InitializeStatics();
            _textureCache = new ObjectCache<string, Tuple<Int32, SizeF>>();
        }
        public TextureCache()
        {
            Imaging.Bootstrap.HvQyAz();
        }
        internal static object LookupString(int id)
        {
            return Imaging.StringResources.aJl2(id);
        }
        internal static object ConcatStrings(object a, object b, object c)
        {
            return (string)a + (string)b + (string)c;
        }
        internal static int GetImageWidth(object image)
        {
            return ((Eto.Drawing.Image)image).Width;
        }
        internal static object GetImageSource(object style)
        {
            return ((SingleStyle)style).ImageSrc;
        }
        internal static object GetImage(object style)
        {
            return ((SingleStyle)style).Image;
        }
        internal static int GetImageHeight(object image)
        {
            return ((Eto.Drawing.Image)image).Height;
        }
        internal static void DisposeObject(object value)
        {
            ((IDisposable)value).Dispose();
        }
        internal static bool MoveNextEnumerator(object enumerator)
        {
            return ((System.Collections.IEnumerator)enumerator).MoveNext();
        }
        internal static void InitializeStatics()
        {
            Imaging.Bootstrap.HvQyAz();
        }

        #endregion

    }
}

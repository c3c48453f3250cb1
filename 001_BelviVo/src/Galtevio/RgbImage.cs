/*
 * Stores an RGB image as a two-dimensional array of D4b<byte> pixels indexed [row, column], with
 * Width and Height read back from that array through CCS helpers. DrawFromArea pastes another
 * image's pixels into this one at an offset, clipping the pasted rectangle to both images. Resize,
 * ResizeToFit and Rotate never modify this image's pixels; they allocate a new RgbImage, wrap both
 * pixel arrays with CCS.Oku inside using blocks, build canvases with Apb.RbS and hand them to an
 * XFB routine. Rotate then crops the rotated result with GetTrimArea and Trim.
 */
using System;
using System.Linq;

namespace Galtevio
{
    public class RgbImage
    {
        /// <summary>
        /// Height行Width列
        /// </summary>
        D4b<byte>[,] pixels;

        public D4b<byte>[,] Pixels
        {
            get { return pixels; }
            set { pixels = value; }
        }

        #region properties

        public int Width { get { return CCS.Width<D4b<byte>>(Pixels); } }

        public int Height { get { return CCS.skA<D4b<byte>>(Pixels); } }

        /// <summary>
        ///  ALWAYS 3,gray image is not supported
        /// </summary>
        public int ColorComponens { get { return 3; } }
        #endregion

        /// <summary>
        /// create a new blank image
        /// </summary>
        /// <param name="width"></param>
        /// <param name="height"></param>
        public RgbImage(int width, int height)
        {
            // The first dimension is the row count, so every Pixels access elsewhere is [y, x].
            Pixels = new D4b<byte>[height, width];
        }

        /// <summary>
        /// construct from existing bitmap file
        /// </summary>
        /// <param name="fileimage"></param>
        public RgbImage(byte[] fileimage)
        {
            // The explicit cast throws InvalidCastException if ria.k5H returns anything other than
            // a D4b<byte>[,].
            Pixels = (D4b<byte>[,])(ria.k5H(fileimage));
        }

        /// <summary>
        /// 画像のある部分を指定して描画します。
        /// </summary>
        /// <param name="source"></param>
        /// <param name="cursorX"></param>
        /// <param name="cursorY"></param>
        public void DrawFromArea(PixelImage source, int cursorX, int cursorY)
        {
            // The source is converted to an L40<byte> array by AO6 before the shared clipping and
            // copy logic runs.
            DrawFromAreaBase(source.AO6(), cursorX, cursorY);
        }

        /// <summary>
        /// 画像のある部分を指定して描画。
        /// </summary>
        /// <param name="source"></param>
        /// <param name="cursorX"></param>
        /// <param name="cursorY"></param>
        void DrawFromAreaBase(L40<byte>[,] source, int cursorX, int cursorY)
        {
            #region Definitions
            /*
             *   dest-image
             *   -------------------------------------
             *   
             *   curwidth    destwid-curwid 
             *  
             *  +-----------+-------------+              ←
             *	|yel:curhei |             |    curhei     \
             *	|           |             |                destheitop
             *	|           |             |                /
             *	+-----------+             |              ←    
             *	            |             |       destheibottom:=destHei-(currhei+posy)
             *	            |             |
             *	            |             |
             *	            |             |
             *	            |             |
             *	            |             |
             *	            +-------------+
             *   
             *    currectangle
             *   -----------------------------------
             *     
             * dest = destination
             * cur= current
             * wid = width of the image 
             * 
             * necessary :   rectangle(curpos,cursiz) must fit in desttange
             * 
             *  currentWidth  is    desttangle.Width  or  (dest.Width-destCursorX)
             *
             *  currentHeight is    desttabgle.Height or  (dest.Height-destCursorY)
             *  
             *  
             * 
             */
            #endregion

            var destH = Height;
            var destW = Width;
            var srcH = CCS.skA<L40<byte>>(source);
            var srcW = CCS.Width<L40<byte>>(source);


            Action<int, int, int> fc;
            int destPos;
            int srcPos;


            // Converts linear offsets back to coordinates: with destW = 10, destptr = 23 is row 2,
            // column 3, and the i-th pixel lands at column 3 + i. The caller keeps count small
            // enough that column + i stays inside the row.
            fc = delegate (int destptr, int srcptr, int count)
            {

                for (int i = 0; i < count; i++)
                {
                    // Only the three components dQx, XQZ and KQz are read from the source and
                    // passed to the three-argument D4b constructor.
                    Pixels[destptr / destW, destptr % destW + i] =
                        new D4b<byte>(
                        source[srcptr / srcW, srcptr % srcW + i].dQx,
                        source[srcptr / srcW, srcptr % srcW + i].XQZ,
                        source[srcptr / srcW, srcptr % srcW + i].KQz);
                }


            };
            destPos = 0;
            srcPos = 0;


            int curWidth;
            int curHeight;

            ////今回の矩形の大きさを設定
            curHeight = srcH;
            curWidth = srcW;
            ////画像からはみ出ないように矩形のサイズを決定
            if (cursorY < 0)
            {
                // A negative vertical offset skips the source's top rows: with cursorY = -3 and
                // srcW = 8, copying starts at source offset 24 and three fewer rows are drawn.
                srcPos += Math.Abs(cursorY) * srcW;
                curHeight -= Math.Abs(cursorY);
            }
            else if (cursorY > 0)
            {
                destPos += cursorY * destW;
                // Clips rows that would fall below the destination; with destH = 20, cursorY = 15
                // and srcH = 10 only 5 rows are copied.
                if (cursorY + curHeight > destH) curHeight = destH - cursorY;
            }

            if (cursorX < 0)
            {
                // A negative horizontal offset moves the start right within each source row and
                // shortens every copied row by the same amount.
                srcPos += Math.Abs(cursorX);
                curWidth -= Math.Abs(cursorX);
            }
            else if (cursorX > 0)
            {
                destPos += cursorX;
                // Right-edge clipping: destW = 10, cursorX = 7 and srcW = 5 gives a run of 3
                // pixels per row.
                if (cursorX + srcW > destW) curWidth = destW - cursorX;
            }

            // A paste lying fully outside the destination leaves nothing to copy, so the method
            // returns without touching any pixel.
            if (curWidth < 1) return;
            if (curHeight < 1) return;
            // These caps cover the negative-offset branches, which never compare the run against
            // the destination size; a source larger than this image is cut down to Width by
            // Height.
            if (curHeight > Height) curHeight = Height;
            if (curWidth > Width) curWidth = Width;

            // Each row advances both offsets by their own image width, so every row starts in the
            // same source and destination columns.
            for (int row = 0; row < curHeight; row++)
            {
                fc(destPos, srcPos, curWidth);
                srcPos += srcW;
                destPos += destW;
            }
        }

        /// <summary>
        /// fits the size of the image to the targeted one.
        /// </summary>
        /// <param name="width"></param>
        /// <param name="height"></param>
        public RgbImage Resize(int width, int height)
        {
            // Returns this same instance rather than a copy, so a caller that changes the result
            // also changes the original.
            if (width == Width && height == Height) return this;
            // A zero width or height leaves the image unchanged; negative values are not caught
            // here and reach WidthHeightResize.
            if (width == 0) return this;
            if (height == 0) return this;

            return WidthHeightResize(width, height);
        }

        /// <summary>
        /// fits the size of the image to the targeted one.
        /// </summary>
        /// <param name="width"></param>
        public RgbImage ResizeToFit(int width)
        {
            int w;
            int h;
            // The width parameter becomes the longer side. For 200x100, rate is 2 and
            // ResizeToFit(50) gives 50x25; for 100x200, rate is 0.5 and it gives 25x50. Results
            // are truncated to int.
            float rate = (float)Width / (float)Height;
            if (Width > Height)
            {
                w = width;
                h = (int)(width / rate);
            }
            else
            {
                h = width;
                w = (int)(width * rate);
            }
            return WidthHeightResize(w, h);
        }


        /// <summary>
        /// resize the image, but without saving it's rate
        /// </summary>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <returns></returns>
        RgbImage WidthHeightResize(int width, int height)
        {
            // The new image already has the target size, so XFB.vqg, given mFx.Bicubic, fills it
            // from the source canvas. Both wrappers are disposed before the new image is returned.
            RgbImage ret = new RgbImage(width, height);

            using (var src = CCS.Oku<D4b<byte>>(Pixels))
            {
                Apo srcCanvas = Apb.RbS(src);
                using (var dest = CCS.Oku<D4b<byte>>(ret.Pixels))
                {
                    Apo destCanvas = Apb.RbS(dest);
                    XFB.vqg(srcCanvas, destCanvas, mFx.Bicubic);
                }
            }
            return ret;
        }

        /// <summary>
        /// 画像の大きさを変えずに回転します。
        /// </summary>
        /// <param name="angle"></param>
        /// <returns></returns>
        public RgbImage RotateKeepingSize(double angle)
        {
            // The output keeps the input dimensions, so corners that rotate outside the frame are
            // lost.
            RgbImage ret = new RgbImage(Width, Height);
            using (var src = CCS.Oku<D4b<byte>>(Pixels))
            {
                Apo a = Apb.RbS(src);
                using (var dest = CCS.Oku<D4b<byte>>(ret.Pixels))
                {
                    Apo 描画先 = Apb.RbS(dest);
                    XFB.qq4(a, 描画先, angle);
                }
            }
            return ret;
        }

        /// <summary>
        /// rotate the image and trim it to the area inside the rotated image
        /// </summary>
        /// <param name="angle"></param>
        /// <returns></returns>
        public RgbImage Rotate(double angle)
        {
            // Rotation happens first; the crop rectangle is computed from the rotated image's
            // size, which equals the original size.
            RgbImage ret = RotateKeepingSize(angle);
            Hiu area = GetTrimArea(angle, ret.Width, ret.Height);
            return ret.Trim(area.v7U(), area.b7P(), area.Width, area.f7l());
        }

        /// <summary>
        /// get the trimmed area of rotated image
        /// </summary>
        /// <param name="angle"></param>
        /// <param name="dostWidth"></param>
        /// <param name="destHeight"></param>
        /// <returns></returns>
        Hiu GetTrimArea(double angle, int dostWidth, int destHeight)
        {
            // Converts degrees to radians.
            double polarAngle = angle * Math.PI / 180;

            double calcAngle; /*旋回角*/
            // floor(angle / (π/2)) is the quadrant index, and an odd quadrant mirrors the angle as
            // π minus the angle. For -30°, floor gives -1, and -1 & 3 & 1 = 1, so calcAngle is
            // 7π/6; the modulo on the next step reduces that to π/6.
            if (((int)Math.Floor(polarAngle / (Math.PI / 2)) & 3 & 1) != 0)
            {
                calcAngle = Math.PI - polarAngle;
            }
            else
            {
                calcAngle = polarAngle;
            }
            // The double modulo maps negative values into [0, π), since C#'s % keeps the
            // dividend's sign.
            calcAngle = (calcAngle % Math.PI + Math.PI) % Math.PI;

            /*sin(角度)と坐標軸を活用*/
            double origWido1 = (dostWidth) * Math.Cos(calcAngle) + (destHeight) * Math.Sin(calcAngle);
            // These are the bounding-box sides of a dostWidth by destHeight rectangle turned by
            // calcAngle. At 90°, calcAngle is π/2, so a 100x50 rectangle gives 50 by 100.
            double origHei1 = (dostWidth) * Math.Sin(calcAngle) + (destHeight) * Math.Cos(calcAngle);

            double diagonalAngle;
            if (dostWidth < destHeight)
            {
                // diagonalAngle is measured against the longer side, chosen by the same comparison
                // as longSide.
                diagonalAngle = Math.Atan2(origWido1, origHei1);
            }
            else diagonalAngle = Math.Atan2(origHei1, origWido1);

            double γ = Math.PI - calcAngle - diagonalAngle;

            int longSide;
            if (dostWidth < destHeight)
            {
                longSide = destHeight;
            }
            else longSide = dostWidth;

            double offsetY = longSide * Math.Cos(calcAngle) * Math.Sin(calcAngle) / Math.Sin(γ) * Math.Cos(diagonalAngle);
            double offsetX = offsetY * Math.Tan(diagonalAngle);

            // The offsets are subtracted from both sides of the bounding box, and the crop size is
            // truncated to int.
            int orgwido2 = (int)(origWido1 - 2d * offsetX);
            int orghei2 = (int)(origHei1 - 2d * offsetY);

            // Centres the crop in the rotated image using integer halving, so odd differences
            // shift the rectangle up or left by at most one pixel.
            var s = new Hiu(dostWidth / 2 - orgwido2 / 2, destHeight / 2 - orghei2 / 2, orgwido2, orghei2);
            return s;
        }


        /// <summary>
        /// 画像のある一部分をコピーして新しく画像オブジェクトを返す。
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="w"></param>
        /// <param name="h"></param>
        /// <returns></returns>
        public RgbImage Trim(int x, int y, int w, int h)
        {
            Hiu area面 = new Hiu(x, y, w, h);

            // The trimmed image's size comes from the area's Width and f7l(), which here play the
            // width and height roles.
            RgbImage ret = new RgbImage(area面.Width, area面.f7l());
            using (var a = CCS.Gke<D4b<byte>>(Pixels, area面))
            using (var b = CCS.Oku<D4b<byte>>(ret.Pixels))
                DpY.tbV<D4b<byte>>(a, b);

            return ret;
        }

        #region メソッド_独自実装

        public void DebugAssert(string a = "")
        {
        }

        #endregion
    }
}

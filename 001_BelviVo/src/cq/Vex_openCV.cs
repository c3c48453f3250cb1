/*
 * Draws on and transforms images by calling the C API of the native opencv_world320 library
 * through the P/Invoke declarations in CvNative. The extension methods on the image struct xwJ do
 * the managed-side setup, then call CvNative, then tear down: they create and release temporary
 * native matrices, or pin managed point arrays for the length of one native call. CvFont is passed
 * by reference into native font and text calls, so its fields are read and written as native
 * memory. ColorExtensions turns the colour types into the AN2 scalar that every native drawing
 * call takes.
 */
namespace cq {
	using System;
	using System.Drawing.Imaging;
	using System.Collections.Generic;

	using System.Runtime.InteropServices;
	
	
	using CvArr = System.IntPtr;
	using CvMat = System.IntPtr;
	using CvScalar = AN2;
	


    /// <summary>
    /// All entry points use the Cdecl convention; a mismatched signature here corrupts the native
    /// stack rather than failing at compile time.
    /// </summary>
    internal static class CvNative {

	    [DllImport("opencv_world320", EntryPoint = "cvCloneImage", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
	    public unsafe static extern xwJ* CloneImage(xwJ* image); 
	    
        [DllImport("opencv_world320", EntryPoint = "cvReleaseImage", CallingConvention = CallingConvention.Cdecl)]
        public unsafe static extern void ReleaseImage( xwJ** img);

	    [DllImport("opencv_world320", EntryPoint = "cvAddWeighted", CallingConvention=CallingConvention.Cdecl)]
	    public unsafe static extern void AddWeighted( xwJ* src1, double alpha, xwJ* src2, double beta, double gamma, xwJ* dst); 

        [DllImport("opencv_world320", EntryPoint = "cvPolyLine", CallingConvention = CallingConvention.Cdecl)]
        public unsafe static extern void PolyLine( xwJ* img, [In] IntPtr[] pts,[In] int[] npts, int contours, [MarshalAs(UnmanagedType.Bool)] bool isClosed, 
            CvScalar color, int thickness, rNW lineType, int shift);

	    [DllImport("opencv_world320", EntryPoint = "cvFillPoly", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
	    public unsafe static extern void FillPoly( xwJ* img, [In] IntPtr[] pts, [In] int[] npts, int contours, CvScalar color, rNW lineType, int shift); 
		
		[DllImport("opencv_world320", EntryPoint = "cvResize", CallingConvention = CallingConvention.Cdecl)]
        public unsafe static extern void Resize(xwJ* src, xwJ* dst, vNP interpolation = (vNP)1);

	    [DllImport("opencv_world320", EntryPoint = "cv2DRotationMatrix", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
	    public unsafe static extern void RotationMatrix2D( MGf center, double angle, double scale, CvMat mapMatrix); 

		[DllImport("opencv_world320", EntryPoint = "cvWarpAffine", CallingConvention=CallingConvention.Cdecl)]
		public unsafe static extern void WarpAffine( xwJ* src, xwJ* dst, CvMat mapMatrix, hN6 flags, CvScalar fillValue);
		
		[DllImport("opencv_world320", EntryPoint = "cvCreateMat", CallingConvention=CallingConvention.Cdecl)]
		public unsafe static extern CvMat CreateMat( int rows, int cols, bNl type); 
		
		[DllImport("opencv_world320", EntryPoint = "cvReleaseMat", CallingConvention=CallingConvention.Cdecl)]
		public unsafe static extern void ReleaseMat(ref CvMat mat);
		
		[DllImport("opencv_world320", EntryPoint = "cvrotate", CallingConvention=CallingConvention.Cdecl)]
		public unsafe static extern void Rotate( xwJ* src, xwJ* dst, int code);
		
        [DllImport("opencv_world320", EntryPoint = "cvGetPerspectiveTransform", CallingConvention = CallingConvention.Cdecl)]
        public unsafe static extern void GetPerspectiveTransform(  MGf[] src,  MGf[] dst, CvMat mapMatrix); 
		
		[DllImport("opencv_world320", EntryPoint = "cvWarpPerspective", CallingConvention=CallingConvention.Cdecl)]
		public unsafe static extern void WarpPerspective( xwJ* src, xwJ* dst, CvMat mapMatrix, hN6 flags, CvScalar fillValue);
		
		[DllImport("opencv_world320", EntryPoint = "cvInitFont", CallingConvention = CallingConvention.Cdecl)]
		public unsafe static extern void InitFont(ref CvFont font, lNe fontFace, double hscale, double vscale,
            double shear, int thickness, rNW lineType);

		[DllImport("opencv_world320", EntryPoint = "cvPutText", CallingConvention = CallingConvention.Cdecl)]
		public unsafe static extern void PutText(xwJ* img, [MarshalAs(UnmanagedType.LPStr)] string text, qOi origin, ref CvFont font, CvScalar color);
		
		[DllImport("opencv_world320", EntryPoint = "cvGetTextSize", CallingConvention = CallingConvention.Cdecl)]
    	public unsafe static extern void GetTextSize( [MarshalAs(UnmanagedType.LPStr)] string text, ref CvFont font, ref QGw size, ref int baseline);
    }
    /// <summary>
    /// Instances are filled in by native InitFont and then read by PutText and GetTextSize, so the
    /// field order and types, private ones included, form the layout the native side sees.
    /// </summary>
    public struct CvFont {
	    
        private IntPtr nameFont;
	    private AN2 color;
	    public lNe FontFace;
	    private IntPtr ascii;
	    private IntPtr greek;
	    private IntPtr cyrillic;
	    public float HScale;
	    public float VScale;
	    public float Shear;
	    public int Thickness;
	    private float dx;
	    private rNW lineType;
	    public static CvFont Tall;
	    public static CvFont Short;
	    public static CvFont Shorter ;
	    
	    
	    
        public CvFont(lNe fontFace, double hscale, double vscale, int thickness = 1) {
            // Zeroing the whole struct first means InitFont starts from zeroed fields, not from
            // earlier values, before it writes its settings.
            this = new CvFont();
            // Shear is fixed at 0 and line type at (rNW)8, so only face, scales and thickness vary
            // between fonts.
            CvNative.InitFont(ref this, fontFace, hscale, vscale, 0, thickness, (rNW)8);
        }
        
        /// <summary>
        /// The struct itself is passed by ref, so the native call measures with this instance's
        /// current settings.
        /// </summary>
        public QGw GetTextSize( string text, ref int baseline) {

	        QGw size = default(QGw);
	        CvNative.GetTextSize(text, ref this, ref size, ref baseline);
	        return size;
        }

	    public void GetTextMetrics(String text, out int width, out int height, out int baseline) {
	        QGw size = default(QGw);
	        // baseline is an out parameter, so it gets a value before being passed by ref to the
	        // native call.
	        baseline = 0;
		    CvNative.GetTextSize(text, ref this, ref size, ref baseline);
		    width =  size.Width;
		    height = size.Q1m();
	    }
	    
	    /// <summary>
	    /// The three presets share face (lNe)2, horizontal scale 1.0 and thickness 1, and differ
	    /// only in vertical scale: 2.0, 0.5 and 0.25.
	    /// </summary>
	    static CvFont() {
		    CvFont.Tall = new CvFont((lNe) 2, 1.0, 2.0, 1);
		    CvFont.Short = new CvFont((lNe) 2, 1.0, 0.5, 1);
		    CvFont.Shorter =  new CvFont((lNe) 2, 1.0, 0.25, 1);
	    }
    }
	
	
	
	
    public unsafe static class   CvImageExtensions {
	    public unsafe static void Rotate(this xwJ source, xwJ destination, double angle) {
		    // A 2x3 matrix receives the affine rotation. It is created on every call and released
		    // once the warp is done.
		    CvMat mapMatrix = CvNative.CreateMat(2, 3, (bNl)5);
		    // The rotation centre is half the source's wdo and dd2 values, at scale 1, so the
		    // image turns about that point without resizing.
		    CvNative.RotationMatrix2D(new MGf(source.wdo / 2, source.dd2 / 2), angle, 1, mapMatrix);
		    // Because xwJ parameters are passed by value, the native call gets the addresses of
		    // this method's own copies of the image structs.
		    CvNative.WarpAffine(&source, &destination, mapMatrix, (hN6)9, default(AN2));
		    // Each call creates its own matrix and releases it here, so none is kept between
		    // calls.
		    CvNative.ReleaseMat(ref mapMatrix);
	    }
	    
	    public static   void WarpPerspective(this xwJ source, xwJ destination, object sourcePoints, object destinationPoints) {
		    CvMat mapMatrix = CvNative.CreateMat(3, 3, (bNl)5);
		    // Both point arguments are cast to MGf[], so passing any other type throws
		    // InvalidCastException before the native call runs.
		    CvNative.GetPerspectiveTransform((MGf[]) sourcePoints, (MGf[]) destinationPoints, mapMatrix);
		    CvNative.WarpPerspective(&source, &destination, mapMatrix, (hN6)1, default(AN2));
		    CvNative.ReleaseMat(ref mapMatrix);
	    }



        /// <summary>
        /// The default (vNP)99 is a marker telling this method to pick an interpolation mode
        /// itself.
        /// </summary>
        public static unsafe void Resize(this xwJ source, xwJ destination, vNP interpolation = (vNP)99) {
            if (interpolation == (vNP)99) {
                // Areas are compared as wdo times dd2. For example, 100x100 to 200x200 gives 10000
                // < 40000, so an enlargement takes (vNP)2. Equal or shrinking sizes take (vNP)3.
                if (source.wdo * source.dd2 < destination.wdo * destination.dd2) {
                    interpolation = (vNP) 2;
                }
                else {
                    interpolation = (vNP) 3;
                }
            }

            CvNative.Resize(&source, &destination, interpolation);
        }
        
        public unsafe static void DrawPolylines(this  xwJ       image, List<qOi[]> polylines, gUO<byte> color, int thickness, bool closed) {
            double backgroundWeight = 0.0;
            double alpha = 0.0;
            xwJ* background = null;
            // Partial alpha, Wri from 1 to 254, makes the drawing translucent: the image is cloned
            // first so it can be blended back afterwards. Wri of 0 or 255 draws straight onto the
            // image.
            if (color.Wri > byte.MinValue && color.Wri < byte.MaxValue) {
                background = CvNative.CloneImage(&image);
                // For Wri = 128, alpha is about 0.502 and backgroundWeight about 0.498.
                alpha = color.Wri / 255.0;
                backgroundWeight = 1.0 - alpha;
            }
            int[] pointCounts = new int[polylines.Count];
            GCHandle[] handles = new GCHandle[polylines.Count];
            IntPtr[] pointers = new IntPtr[polylines.Count];
            for (int i = 0; i < polylines.Count; i++) {
                // Each point array is pinned so the garbage collector cannot move it while native
                // code reads it through the raw addresses in pointers.
                handles[i] = GCHandle.Alloc(polylines[i], GCHandleType.Pinned);
                pointers[i] = handles[i].AddrOfPinnedObject();
                pointCounts[i] = polylines[i].Length;
            }
            // The colour, including its Wri channel, is passed to the native call as it is; any
            // translucency comes only from the blend below.
            CvNative.PolyLine(&image, pointers, pointCounts, polylines.Count, closed, color.ToScalar(),  thickness , (rNW)8, 0);
            // The handles are freed only after the native call returns, which is the last point at
            // which the addresses must stay valid.
            for (int j = 0; j < polylines.Count; j++) {
                handles[j].Free();
            }
            // backgroundWeight is above zero only when a clone was made, so this branch is also
            // the clone's only release.
            if (backgroundWeight > 0.0) {
                // Each output pixel becomes backgroundWeight times the original plus alpha times
                // the drawn image, written in place over the image.
                CvNative.AddWeighted(background, backgroundWeight, &image, alpha, 0.0, &image);
                CvNative.ReleaseImage(&background);
            }
        }

        
        /// <summary>
        /// Works like DrawPolylines, pinning each point array for the native call, but has no
        /// translucency step.
        /// </summary>
        public  static unsafe void FillPolygons(this xwJ image, List<qOi[]> polygons, gUO<byte> color) {
		    int[] pointCounts = new int[polygons.Count];
		    GCHandle[] handles = new GCHandle[polygons.Count];
		    IntPtr[] pointers = new IntPtr[polygons.Count];
            for (int i = 0; i < polygons.Count; i++) {
                handles[i] = GCHandle.Alloc(polygons[i], GCHandleType.Pinned);
                pointers[i] = handles[i].AddrOfPinnedObject();
                pointCounts[i] = polygons[i].Length;
            }
            CvNative.FillPoly(&image, pointers, pointCounts, polygons.Count, color.ToScalar(), (rNW)8, 0);
            for (int j = 0; j < polygons.Count; j++) {
                handles[j].Free();
            }
	    }
        
        public  static unsafe void DrawText(this xwJ image, object text, CvFont font, qOi origin, gUO<byte> color) {
            // text is cast to string, so any other type throws InvalidCastException.
            CvNative.PutText(&image, (string) text, origin, ref font, color.ToScalar());
        }



    }
	
	internal static class ColorExtensions {
		
		
		public static AN2 ToOpaqueScalar(this d5J<byte> color) {
            // The fourth channel is forced to byte.MaxValue, whatever the source colour holds.
            return new AN2{ue9 =  color.zrt, We6 =  color.hrG, Ceu =  color.sre, pe4 =  byte.MaxValue};
		}
        
		public static AN2 ToScalar(this gUO<byte> color) {
            // Unlike ToOpaqueScalar, the fourth channel copies Wri, the same value DrawPolylines
            // reads for blending.
            return new AN2{ue9 =  color.qrN, We6 =  color.Arl, Ceu =  color.qrR, pe4 =  color.Wri};
		}


	}
	

}

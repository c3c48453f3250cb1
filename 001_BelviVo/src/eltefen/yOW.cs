/*
 * Wraps a handle opened through AOH from a configuration string, coordinate system, scale, image
 * size and cache flag. The constructor stores these settings and then passes itself to WFE, which
 * calls ba0o on it. ba0o opens only while the handle is zero and throws if AOH.N6X returns zero.
 * Close hands the handle to AOH.z60. Position is a plain field that only subclasses or KCg can
 * set, and the static helpers cast their object arguments and forward single calls.
 */
using System;
using Eto;
using Eto.Wpf.Forms;
using Eto.Forms;
using Eto.Drawing;
using SkiaSharp;
using cq;

namespace eltefen
{
	public class yOW : JOr
	{
		private object syncRoot = new object();

		private nint handle = System.IntPtr.Zero;

		private string configuration;

		private bool useCache;

		private RO9 coordinateSystem;

		private float scale;

		private QGw imageSize;

		private long position = 0;

		public string NuZ()
		{
			return configuration;
		}

		private void SetConfiguration(string value)
		{
			configuration = value;
		}

		public bool Lu8()
		{
			return useCache;
		}

		private void SetUseCache(bool value)
		{
			useCache = value;
		}

		public RO9 suk()
		{
			return coordinateSystem;
		}

		private void SetCoordinateSystem(RO9 value)
		{
			coordinateSystem = value;
		}

		public float puH()
		{
			return scale;
		}

		private void SetScale(float value)
		{
			scale = value;
		}

		public QGw Oua()
		{
			return imageSize;
		}

		private void SetImageSize(QGw value)
		{
			imageSize = value;
		}

		public yOW(
			string config,
			QGw size,
			float factor,
			bool cache,
			RO9 crs
			)
		{
			Ra0s(false);
			UFu(this, true);
			SetConfiguration(config);
			SetUseCache(cache);
			SetCoordinateSystem(crs);
			SetImageSize(size);
			SetScale(factor);
			// The open comes last so that every getter ba0o reads already returns its stored
			// setting.
			WFE(this);
		}

		public override void ba0o()
		{
			if (
				handle ==
				System.IntPtr.Zero
				)
			{
				// Once the handle is nonzero, this whole branch is skipped, so repeated ba0o calls
				// keep the first handle.
				handle = AOH.N6X( NuZ(), suk(), puH(), Oua(), Lu8());
				if (
					handle ==
					System.IntPtr.Zero
					)
				{
					throw new Exception("Cannot open " + suk() + "");
				}
				else { ; }
			}
			else { ; }
		}

		public override long Position
		{
			get
			{
				return position;
			}
			protected set
			{
				position = value;
			}
		}

		public override long Ga0D()
		{
			return Position;
		}


		public override void Close()
		{
			if (
				handle !=
				System.IntPtr.Zero
				)
			{
				// The handle is passed by ref so AOH.z60 can write back to the field.
				AOH.z60(ref handle);
			}
			else { ; }
		}


		internal static object zFY;

		internal static bool FFK()
		{
			// Returns true until some code stores an object in zFY, and WFh casts that object back
			// to yOW.
			return zFY == null;
		}

		internal static yOW WFh()
		{
			return (yOW) zFY;
		}

		internal static void lFW()
		{
			vCe.mmEtMz();
		}

		internal static void UFu(object target, bool value)
		{
			((GOC<COO>) target).ea0F(value);
		}

		internal static void WFE(object target)
		{
			((GOC<COO>) target).ba0o();
		}

		internal static bool FFJ(System.IntPtr left, nint right)
		{
			return left != right;
		}

		internal static int HFw(object value)
		{
			return (int) (RO9) value;
		}

		internal static bool LFz(System.IntPtr left, nint right)
		{
			return left == right;
		}

		internal static object FCR(int id)
		{
			return QCu.rDrO(id);
		}

		internal static object WCU(object format, object argument)
		{
			// format must be a string, so a format of "{0}px" with argument 5 gives "5px".
			return string.Format((string) format, argument);
		}

		internal static object NCB(object image)
		{
			return ((COO) image).ColorInfo;
		}

		internal static int FC9(object value)
		{
			return ((S5Y) value).Tvy();
		}

		internal static QGw CCI(object image)
		{
			return ((COO) image).Size;
		}

		internal static long jCv(object source)
		{
			return ((GOC<COO>) source).Position;
		}

		internal static void KCg(object source, long value)
		{
			((yOW) source).Position = value;
		}

		internal static void YCT(object lockObject)
		{
			// Releases a lock taken with Monitor.Enter, and the calling thread must hold it or
			// Monitor.Exit throws SynchronizationLockException.
			System.Threading.Monitor.Exit(lockObject);
		}
	}
}

/*
 * Wraps a native handle opened through gHZ.qaX from five values: a device name, an eHm format
 * passed as its integer value, a frame rate, an MbK settings object and a flag. The constructor
 * stores these values and then opens the handle at once. Opening is skipped while a handle is
 * already held, and a zero handle from the open call throws. Close hands the handle to gHZ.oaP by
 * reference.
 */
namespace nP;
using System;
using Eto.Drawing;
using Eto.Forms;

public class NativeStream : AHh
{
	private object syncRoot;
	private IntPtr handle;
	private string deviceName;
	private bool option;
	private eHm format;
	private float frameRate;
	private MbK settings;
	private long position;
	internal static object J12;

	public string VON()
	{
		return deviceName;
	}

	private void SetDeviceName(string a)
	{
		deviceName = a;
	}

	public bool qO7()
	{
		return option;
	}

	private void SetOption(bool a)
	{
		option = a;
	}

	public eHm COs()
	{
		return format;
	}

	private void SetFormat(eHm a)
	{
		format = a;
	}

	public float LO8()
	{
		return frameRate;
	}

	private void SetFrameRate(float a)
	{
		frameRate = a;
	}

	public MbK OOt()
	{
		return settings;
	}

	private void SetSettings(MbK a)
	{
		settings = a;
	}

	public NativeStream(string a, MbK b, float c, bool d, eHm e)
	{
		t17();
		syncRoot = new object();
		handle = IntPtr.Zero;
		JqgK(false);
		wqgO(true);
		// The setters must run before HqgC, because HqgC reads all five values back through their
		// getters to open the handle.
		SetDeviceName(a);
		SetOption(d);
		SetFormat(e);
		SetSettings(b);
		SetFrameRate(c);
		HqgC();
	}

	public override void HqgC()
	{
		if (handle != IntPtr.Zero)
		{
			return;
		}
		// zto casts the eHm format to int for the native call.
		handle = gHZ.qaX(VON(), zto(COs()), LO8(), OOt(), qO7());
		if (handle == IntPtr.Zero)
		{
			// The message is a format string looked up by number through gtZ and filled with the
			// format value.
			throw new Exception(string.Format((string)gtZ(18960), COs()));
		}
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

	public override long pqgu()
	{
		// Gives the same value as the Position property.
		return Position;
	}

	public override void Close()
	{
		if (handle != IntPtr.Zero)
		{
			// The handle is passed by reference, so gHZ.oaP can change the stored field. When no
			// handle is held, Close does nothing.
			gHZ.oaP(ref handle);
		}
	}

	internal static bool I18()
	{
		return J12 == null;
	}

	internal static NativeStream P1p()
	{
		return (NativeStream)J12;
	}

	internal static void t17()
	{
		wqj.KAwEMz();
	}

	internal static void t1z(object a, bool b)
	{
		((LHq<LHH>)a).JqgK(b);
	}

	internal static void utb(object a)
	{
		((LHq<LHH>)a).HqgC();
	}

	internal static bool gt4(IntPtr a, IntPtr b)
	{
		return a != b;
	}

	internal static int zto(object a)
	{
		return (int)(eHm)a;
	}

	internal static bool GtU(IntPtr a, IntPtr b)
	{
		return a == b;
	}

	internal static object gtZ(int a)
	{
		return GqN.tDvw(a);
	}

	internal static object htM(object a, object b)
	{
		return string.Format((string)a, b);
	}

	internal static long Sts(object a)
	{
		return ((LHq<LHH>)a).Position;
	}

	internal static object Kta(object a)
	{
		return ((LHH)a).ColorInfo;
	}

	internal static int Gti(object a)
	{
		return ((KCn)a).DdU();
	}

	internal static void PtD(object a, long b)
	{
		((LHq<LHH>)a).Position = b;
	}
}

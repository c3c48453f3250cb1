/*
 * Describes a rectangle by its center XOz, size zZE and angle RZD. It builds four axis-aligned
 * corners, rotates them about the center, and takes an axis-aligned bounding Wb8 from the result.
 * Both Tbt and Wb8 convert into it with a zero angle.
 */
namespace nP;
using System;
using System.Linq;

public partial struct RotatedRect
{
	public static readonly RotatedRect KO0;

	public mb0 XOz;

	public ibc zZE;

	public float RZD;

	private static object guard;

	static RotatedRect()
	{
		Jtu();
	}

	public RotatedRect(mb0 a, ibc b, float c)
	{
		Jtu();
		// Stores a new mb0 built from a's X and Y.
		XOz = new mb0(a.X, a.Y);
		zZE = b;
		RZD = c;
	}

	/// <summary>
	/// True when position, size and angle match the default value.
	/// </summary>
	public bool vOH()
	{
		return Equals(KO0);
	}

	public Wb8 lOe()
	{
		mb0[] array = qOn();
		// Takes the min and max over the rotated corners. For example, corners spanning x 3..7 and
		// y 4..6 give Wb8(3, 4, 4, 2).
		float x = array.Min((mb0 p) => p.X);
		float xMax = array.Max((mb0 p) => p.X);
		float y = array.Min((mb0 p) => p.Y);
		float yMax = array.Max((mb0 p) => p.Y);
		return new Wb8(x, y, xMax - x, yMax - y);
	}

	public mb0[] qOn()
	{
		// Center and angle are copied into locals because lambdas in a struct instance method
		// cannot capture this.
		mb0 center = XOz;
		float angle = RZD;
		// Each corner is shifted so the center is at the origin, rotated by PointMath.vMD, then
		// shifted back.
		return MOI()
			.Select((mb0 p) => new mb0(p.X - center.X, p.Y - center.Y))
			.Select((mb0 p) => PointMath.vMD(p, angle))
			.Select((mb0 p) => new mb0(p.X + center.X, p.Y + center.Y))
			.ToArray();
	}

	private mb0[] MOI()
	{
		// zZE.KJu() supplies the vertical extent here. The corners go (−,−), (+,−), (+,+), (−,+),
		// so consecutive entries share an edge.
		float halfWidth = zZE.Width / 2f;
		float halfHeight = zZE.KJu() / 2f;
		return new mb0[4]
		{
			new mb0(XOz.X - halfWidth, XOz.Y - halfHeight),
			new mb0(XOz.X + halfWidth, XOz.Y - halfHeight),
			new mb0(XOz.X + halfWidth, XOz.Y + halfHeight),
			new mb0(XOz.X - halfWidth, XOz.Y + halfHeight)
		};
	}

	public static implicit operator RotatedRect(Tbt a)
	{
		// Tbt goes through its Wb8 conversion first.
		return new RotatedRect(WtH(a), 0f);
	}

	public static implicit operator RotatedRect(Wb8 a)
	{
		return new RotatedRect(a, 0f);
	}

	public override bool Equals(object a)
	{
		if (!(a is RotatedRect))
		{
			return false;
		}
		RotatedRect other = (RotatedRect)a;
		// Center, size and angle are compared with their own Equals, so the float angle must match
		// exactly.
		if (!other.XOz.Equals(XOz))
		{
			return false;
		}
		return other.zZE.Equals(zZE) && other.RZD.Equals(RZD);
	}

	public override int GetHashCode()
	{
		return base.GetHashCode();
	}

	internal static void Jtu()
	{
		wqj.KAwEMz();
	}

	internal static mb0 Vtd(Wb8 a)
	{
		return FloatRectExtensions.roC(a);
	}

	internal static bool ttW()
	{
		return guard == null;
	}

	internal static object Wtc()
	{
		return guard;
	}

	internal static Wb8 WtH(Tbt a)
	{
		return (Wb8)a;
	}
}

/*
 * Holds an integer circle with center AZB, pZ1 and radius mZQ. Area, circumference and diameter
 * are all taken from the radius, and the circle widens implicitly to a float Circle.
 */
namespace nP;
using System;

public struct IntCircle
{
	public int AZB;

	public int pZ1;

	public int mZQ;

	internal static object htN;

	public zH5 wZp()
	{
		return new zH5(AZB, pZ1);
	}

	public void VZP(zH5 a)
	{
		AZB = a.X;
		pZ1 = a.Y;
	}

	public IntCircle(int a, int b, int c)
	{
		Sth();
		AZB = a;
		pZ1 = b;
		mZQ = c;
	}

	public double zZg()
	{
		// The radius is squared in integer arithmetic before the cast, so a radius of 3 gives 9π ≈
		// 28.27.
		return (double)(mZQ * mZQ) * Math.PI;
	}

	public double MZW()
	{
		return (double)(2 * mZQ) * Math.PI;
	}

	public int SZd()
	{
		return 2 * mZQ;
	}

	public double lZX(zH5 a)
	{
		// Gives the absolute gap between vH1.fZY(center, a) and the radius.
		return Math.Abs(vH1.fZY(wZp(), a) - (float)mZQ);
	}

	public static implicit operator Circle(IntCircle a)
	{
		return new Circle((float)a.AZB, (float)a.pZ1, (float)a.mZQ);
	}

	internal static bool Ptv()
	{
		return htN == null;
	}

	internal static object ctY()
	{
		return htN;
	}

	internal static void Sth()
	{
		wqj.KAwEMz();
	}

	internal static double UtO(double a)
	{
		return Math.Abs(a);
	}
}

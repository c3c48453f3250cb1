/*
 * Circle holds an integer center and radius and converts implicitly to CircleF, its float form,
 * which can also be built as the circle through three points by intersecting chord bisectors.
 */
using System;

namespace mp
{
	public struct Circle
	{
		// ABSCISSA
		public int Nve;

		// ORDINATE
		public int xvj;

		// RADIUS
		public int cvL;

		public YfX Ivu( )
		{
			return new YfX( this.Nve, this.xvj );
		}

		public void jvI( YfX b )
		{
			this.Nve = b.X;
			this.xvj = b.Y;
		}

		public double Tv2( )
		{
			return this.cvL * this.cvL * Math.PI;
		}

		public double svh( )
		{
			return 2 * this.cvL * Math.PI;
		}

		public int Cvv( )
		{
			return 2 * this.cvL;
		}

		/// <summary>
		/// Gives the absolute gap between the radius and tf1.ivK of the center and a.
		/// </summary>
		public double zvQ( YfX a )
		{
			return Math.Abs( tf1.ivK( this.Ivu( ), a ) - (double)this.cvL );
		}
	
		public static implicit operator CircleF( Circle a )
		{
			return new CircleF( ( float ) a.Nve, ( float ) a.xvj, ( float ) a.cvL );
		}
	}

	public struct CircleF
	{
		public float mvH;
		public float Wv5;
		public float cvU;

		public xfZ Wv7( )
		{
			return new xfZ(this.mvH, this.Wv5);
		}

		public void Pv3( xfZ a )
		{
			this.mvH = a.X;
			this.Wv5 = a.Y;
		}

		public CircleF(float X, float Y, float R)
		{
			this.mvH = X;
			this.Wv5 = Y;
			this.cvU = R;
		}

		public double WvN( )
		{
			return cvU * cvU * Math.PI;
		}

		public double yvR( )
		{
			return 2 * cvU * Math.PI;
		}

		public float DvS( )
		{
			return 2 * cvU;
		}

		public CircleF( xfZ a, xfZ b, xfZ c )
		{
			// m and n are the slopes of chords ab and bc; for a=(0,1), b=(1,0), c=(0,-1) they are
			// -1 and 1, giving center (0,0) and radius 1.
			double m = ( b.Y - a.Y) / ( b.X - a.X );
			double n = ( c.Y - b.Y) / ( c.X - b.X );
			// center
			double X = ( m * n * ( a.Y - c.Y ) + n * ( a.X + b.X ) - m * ( b.X + c.X ) ) / ( 2 * ( n - m ) );
			this.mvH = ( float ) X;
			// A zero m makes the ab bisector vertical, so the bc bisector is used to find the
			// ordinate instead.
			double Z = m != 0
				? -( X - ( a.X + b.X ) / 2.0 ) / m + ( a.Y + b.Y ) / 2.0
				: -( X - ( b.X + c.X ) / 2.0 ) / n + ( b.Y + c.Y ) / 2.0;
			this.Wv5 = ( float ) Z;
			// radius
			this.cvU = ( float ) Math.Sqrt( ( this.mvH - a.X ) * ( this.mvH - a.X ) + ( this.Wv5 - a.Y ) * ( this.Wv5 - a.Y ) );
		}
	
		public double hvw( xfZ a )
		{
			return Math.Abs(zfg.sVx( this.Wv7( ), a ) - this.cvU);
		}
	}
}

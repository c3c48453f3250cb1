/*
 * Frames are read from a native handle held in aqG, which subclasses open and Close releases
 * through rfa; ReadInternal and the accessors pass that handle to rfa calls keyed by Tfr values.
 */
using System;

namespace mp
{
	public abstract class NativeHandleStream : en3
	{
		public override void Close( )
		{

			if ( this.aqG != IntPtr.Zero )
			{
				rfa.jha( ref aqG );
			}
		}

		#region Read

		/// <summary>
		/// The lock serializes reads on this instance; a zero frame pointer returns false with a
		/// null image and leaves Position unchanged.
		/// </summary>
		protected override bool ReadInternal( out rnS image )
		{
			bool ret = false;
			lock ( syncRoot )
			{
				var frame = rfa.ih1( aqG );
				if ( frame != System.IntPtr.Zero )
				{
					image = OnR.O2d( knH.z2N( frame ), null );
					Position = Position + 1;
					ret = true;
				}
				else
				{
					image = null;
				}
			}
			return ret;
		}

		#endregion

		#region General

		public override long pcm8( )
		{
			return ( long ) rfa.Ah0( aqG, Tfr.ouk );
		}

		public bool lqP( )
		{
			return ( int ) rfa.Ah0( aqG, Tfr.msn ) != 0;
		}

		public void sqS( bool value )
		{
			// The flag is written directly: true stores 1, false stores 0, and lqP reports
			// nonzero as true.
			rfa.Mhx( aqG, Tfr.msn, value ? 1 : 0 );
		}

		public mfs OqH( )
		{
			return rfa.vhp( aqG );
		}

		public float QqU( )
		{
			return ( float ) rfa.Ah0( aqG, Tfr.fzk );
		}

		#endregion

		protected NativeHandleStream( )
		{
			syncRoot = new object();
		}

		protected IntPtr aqG = IntPtr.Zero;

		object syncRoot;

	}
}

/*
 * Checks a path as a marked path, an absolute URI or an existing local file, validating the
 * extension for the last two, then stores it and opens the native handle.
 */
using System;
using System.IO;
using System.Linq;

namespace mp
{
	public class ResourceStream : NativeHandleStream
	{
		private static readonly string[] urlExtensions = new string[] { B6X.rmQz( 40954 ), B6X.rmQz( 40966 ) };

		private static readonly string[] fileExtensions = new string[] { B6X.rmQz( 40954 ), B6X.rmQz( 40980 ), B6X.rmQz( 40992 ), B6X.rmQz( 40966 ), B6X.rmQz( 41006 ) };

		public ResourceStream( string path )
		{
			if ( path.Contains( B6X.rmQz( 40632 ) ) )
			{
				kcm6( false );
			}
			else if ( System.Uri.IsWellFormedUriString( path, UriKind.Absolute ) )
			{
				var ext = System.IO.Path.GetExtension( path );
				// The extension keeps its leading dot and is lowercased before the exact match
				// against the list.
				if ( !urlExtensions.Any( x => x.Equals( ext.ToLower() ) ) )
				{
					throw new UriFormatException( string.Format( B6X.rmQz( 40654 ), string.Join( B6X.rmQz( 31816 ), urlExtensions ) ) );
				}

				kcm6( true );
			}
			else
			{
				if ( !File.Exists( path ) )
				{
					throw new FileNotFoundException( string.Format( B6X.rmQz( 40752 ), path ) );
				}

				var ext = System.IO.Path.GetExtension( path );
				if ( !fileExtensions.Any( x => x.Equals( ext.ToLower() ) ) )
				{
					throw new UriFormatException( string.Format( B6X.rmQz( 40816 ), string.Join( B6X.rmQz( 31816 ), fileExtensions ) ) );
				}

				kcm6( true );
			}

			this.location = path;
			xcmr();
		}

		/// <summary>
		/// Repeated calls keep an open handle; a zero handle from rfa.ohm throws.
		/// </summary>
		public override void xcmr()
		{
			if ( this.aqG != IntPtr.Zero )
			{
				return;
			}

			aqG = rfa.ohm( location );
			if ( aqG == IntPtr.Zero )
			{
				throw new Exception( B6X.rmQz( 40904 ) );
			}
		}

		public override long Position
		{
			get
			{
				// The setter ignores writes, so ReadInternal's increment does nothing and position
				// is tracked natively.
				return ( long ) rfa.Ah0( aqG, Tfr.ecw );
			}
			protected set
			{
			}
		}

		public override long Qcm5( long offset, System.IO.SeekOrigin origin = System.IO.SeekOrigin.Current )
		{
			// The native handle is moved to the base-computed target, and the value it reports
			// back is returned.
			long pos = base.Qcm5( offset, origin );
			rfa.Mhx( aqG, Tfr.ecw, pos );
			return Position;
		}

		string location;

	}
}

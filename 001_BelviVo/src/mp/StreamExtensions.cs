/*
 * Saves each frame of reader as a numbered image file in folder, rewinding first when Acmu allows
 * it.
 */
using System.IO;

namespace mp
{
	public static class StreamExtensions
	{
		public static void lq6( this object reader, object folder, string pattern = "img-{0:000}.png", System.Action<float> progress = null )
		{
			if ( !Directory.Exists( ( string ) folder ) )
			{
				Directory.CreateDirectory( ( string ) folder );
			}

			if ( ( reader as nnu<rnS> ).Acmu( ) )
				( reader as nnu<rnS> ).Qcm5( 0L, SeekOrigin.Begin );

			int ought = 0;
			foreach ( rnS img in reader as snT<rnS> )
			{
				if ( img != null )
				{
					string file = Path.Combine( ( string ) folder, string.Format( pattern, ought ) );
					yfY.KhL( img, file );
				}

				if ( progress != null )
				{
					// Fraction of frames done: the third frame of 10 reports 0.3; null frames
					// still count.
					progress( ( float ) ( ought + 1 ) / ( float ) ( reader as nnu<rnS> ).pcm8( ) );
				}

				ought++;
			}

		}

	}
}

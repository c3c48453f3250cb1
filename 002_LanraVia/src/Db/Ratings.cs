/*
 * Converts integer star ratings to star text and recognises rating filter strings, returning the
 * comparison operator and the star count they express.
 */
using System.Collections.Generic;
using LanraVia.Localization;

namespace LanraVia.Db
{
	public class Ratings
	{
		public static string blackstar = "★";
		public static string whitestar = "☆";
		public static string checkmark = "✓";
		
		/// <summary>
		/// The index equals the rating: entry 0 is the no-rating text and entries 1 to 4 hold that
		/// many stars.
		/// </summary>
		private static readonly List<string> ratings = new List<string>{AppResources.NoRating, blackstar, blackstar + blackstar, blackstar + blackstar + blackstar, blackstar + blackstar + blackstar + blackstar};

		public static string RatingToString( int rating )
		{
			if ( rating == 0 )
				return "";
			else
				return new string(blackstar[0], rating);
		}


		public static List<string> FilterRatings => ratings;

		public static bool IsRatingFilter( string filter, out int rating, out string comparer )
		{
			comparer= "==";
			// The two-character operators come first so ">=" is not taken as ">"; with no match
			// the comparer stays "==".
			List<string> cmp = new List<string>() { ">=", "<=", "<", ">" };
            foreach ( var x in cmp )
            {
				if ( filter.Contains( x ) )
				{
					comparer = x;
					break;
				}
			} 
			// Equals signs outside the comparer are turned into stars before the filter is compared
			// against the rating list and counted.
			if ( comparer == ">=" || comparer == "<=" )
				filter = filter.Replace( comparer, "" );
			filter = filter.Replace( "=", blackstar );
			if ( filter == FilterRatings[ 0 ] )
			{
				rating = 0;
				return true;
			}
			else if ( filter.Contains( blackstar ) || filter == "✯" )
			{
				// Stars are counted by splitting: "★★" gives three parts, so 2; "✯" has no black
				// star and gives 0.
				rating = filter.Split( blackstar[0] ).Length - 1;
				return true;
			}
			rating = 0;
			return false;
		}
	}


}

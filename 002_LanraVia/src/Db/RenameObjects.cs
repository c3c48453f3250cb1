/*
 * Renames marks in two ways. RenameX builds a name from a bracketed pattern, filling in the mark's
 * date, its start point's date or a running counter that persists between calls, so one instance
 * numbers a whole selection. Rename holds numbering settings, and RenameSelection gives each
 * qualifying mark prefix, number and suffix in enumeration order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LanraVia.Geo;

namespace LanraVia.Db
{
	public class RenameX
	{
		public RenameX( string pattern, Selection selection )
		{
			// Splitting on both brackets alternates literal text and keywords:
			// "IMG[counter]_[date]" gives "IMG", "counter", "_", "date", ""; unbracketed text
			// equal to a keyword is substituted too.
			_patterns = pattern.Split( new char[] { '[', ']' } );
			_formatLeadingZeros = Units.FormatLeadingZeros( selection.Count );

		}

		public string DoRename( string name, IMarkEx markex )
		{
			// The counter is kept across calls, so each renamed mark gets the next number.
			string result = "";
			foreach ( var x in _patterns )
			{
				if ( x == "date" )
				{
					{
						var date = markex.Mark.DatetimeLocal.ToString("yyyyMMdd");
						result += date;
					}
				}
				else if ( x == "printdate" )
				{
					var c = markex.Startpoint;
					// Without a start point the printdate part is left out.
					if ( c != null )
					{
						var date = c.Datetime.ToString( "yyyyMMdd" );
						result += date;
					}
				}
				else if ( x == "counter" )
				{
					// Pre-increment, so the first call yields 1, padded by the format derived from
					// the selection size.
					result += ( ++_counter ).ToString( _formatLeadingZeros );

				}
				else
				{
					result += x;
				}
			}

			return result;
		}
		private string[] _patterns;
		private string _formatLeadingZeros;
		private int _counter = 0;
	}



	public class Rename
	{
		public int Start
		{
			get => _start;
			set => _start = value;

		}

		public int Increment
		{
			get => _incerement;
			set => _incerement = value;
		}

		public string Prefix
		{
			get => _prefix;
			set => _prefix = value;
		}

		public string Suffix
		{
			get => _suffix;
			set => _suffix = value;
		}

		public string Search
		{
			get => _search;
			set => _search = value;
		}

		public string Replace
		{
			get => _replace;
			set => _replace = value;
		}

		public bool LeadingZeros
		{
			get => _withLeadingZeros;
			set => _withLeadingZeros = value;
		}
	
		public static void RenameSelection( IEnumerable<IMark> marks, Rename parameter )
		{
			string formatLeadingZeros = "";
			// The padding width counts every mark, including those that are skipped.
			if ( parameter.LeadingZeros )
				formatLeadingZeros = Units.FormatLeadingZeros( marks.Count() );

			int number = parameter.Start;
			foreach ( var mark in marks )
            {
				// Route waypoints that are not relevant keep their name and use no number: Start
				// 1, Increment 2 gives 1, 3, 5.
				if ( DoRename( mark ) )
				{
					var numbertext = number.ToString( formatLeadingZeros );
					mark.Name = parameter.Prefix + numbertext + parameter.Suffix;
					number += parameter.Increment;
				}
			}
		}

		private static bool DoRename( IMark mark )
		{
			if ( mark is RouteWaypoint )
				return ( mark as RouteWaypoint ).IsRelevant;
			return true;
		}

		private int _start = 1;
		private int _incerement = 1;
		private string _prefix;
		private string _suffix;
		private string _search;
		private string _replace;

		private bool _withLeadingZeros = true;
	}
}

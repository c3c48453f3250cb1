using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;


namespace LanraVia.Db
{
	// this class manipulates SQL statements/strings prior to geting into Execute() and QUery() 
	public class HelperSql
	{

		/// <summary>
		/// Leaves the query unchanged if "Deleted" appears anywhere in it, including in the
		/// selected columns.
		/// </summary>
		public static string InjectDeletedCondition(string query, bool deleted, string from_table)
		{
			if (query.ContainsCaseInvariant("Deleted"))
			{
				return query;
			}

			string condition = deleted ? "Deleted IS NOT NULL" : "Deleted IS NULL";
			string filtered;

			int from_here = query.IndexOfCaseInvariant(" WHERE ");
			if (from_here < 0)
			{
				filtered = query + " WHERE " + condition;
			}
			else
			{
				filtered = query.Insert(from_here + 7, condition + " AND ");
			}

			return filtered;
		}

		/// <summary>
		/// Any existing " Modified" text leaves the command and args untouched.
		/// </summary>
		public static string InjectModified(string command, ref object[] args)
		{
			if (command.ContainsCaseInvariant(" Modified") || command.ContainsCaseInvariant(" Modified "))
			{
				return command;
			}

			// The Timestamps insert goes in front of the command, so its placeholder is the first
			// "?" in the text.
			string stamped = command.Replace("INSERT INTO ", "INSERT INTO [Timestamps] (Modified) VALUES(?);\r\nINSERT INTO ");

			List<object> arglist = args.ToList();
			// The timestamp must be at index 0 to line up with the prepended placeholder.
			arglist.Insert(0, DateTime.Now);
			args = arglist.ToArray();

			return stamped;
		}
		/// <summary>
		/// Null and empty conditions are dropped; if all are dropped, the result is an empty
		/// string.
		/// </summary>
		public static string CombineWhere(params string[] conditions)
		{
			var list = conditions.Where(c => !String.IsNullOrEmpty(c));
			return String.Join(" AND ", list);

		}

		/// <summary>
		/// Runs only when the query has both "%" and "?". It strips the square brackets before a
		/// "like ... ?" and wraps the argument of each " LIKE ?" placeholder as "%text%".
		/// </summary>
		public static string PrepareLike(string query, ref object[] args)
		{
			if (query.ContainsCaseInvariant(@"%") && query.ContainsCaseInvariant("?"))
			{
				string pattern = @"\[([^\[\]]*?)\](?=\s+like.+?\?+)";
				string repl = @"$1";
				string unbracketed = Regex.Replace(query, pattern, repl, RegexOptions.IgnoreCase);

				// need to get the actual LIKE details (could be more than 1)
				string[] splitter = { " LIKE ?", " like ?" };
				string[] got = query.Split(splitter, StringSplitOptions.None);

				List<object> arglist = args.ToList();

				// each piece but the last ends at a LIKE placeholder, whose argument follows the piece's own '?'s
				int index = -1;
				foreach (string s in got.Take(got.Length - 1))
				{
					index += s.Count(c => c == '?') + 1;
					arglist[index] = "%" + arglist[index] + "%";
				}
				args = arglist.ToArray();



				return unbracketed;
			}
			return query;
		}

		public static void TestPrepareLike(params object[] args)
		{
			const string q2 = "[where Name like]";
			string f = string.Format("select * from Mark {0} Name like ?", q2);

			PrepareLike(f, ref args);
		}
	}
}

/*
 * Holds a fixed list of known editions and resolves a license to the edition whose article number
 * matches. z4D creates each candidate type in turn, compares its QvArticleNo with the license's
 * through n6.SpN, attaches the license to the first match and otherwise falls back to a BdP. H4r
 * compares two objects by their ToString text.
 */
using System;
using System.Collections.Generic;
using LanraVia;
using LanraVia.Db;
using LanraVia.Localization;

namespace id
{
	public class Kd4
	{
		private static readonly List<zdC> _editions;

		static Kd4()
		{
			Wcb.uYc92z();
			// Built once in the static constructor. G4Y hands out this same list instance, so any
			// change made by a caller is seen by all callers.
			_editions = new List<zdC>
			{
				new tdN(), new qdI(), new Cda(), new MdJ(), new Gde(), new BdL()
			};
		}

		public Kd4()
		{
			Wcb.uYc92z();
		}

		public static List<zdC> G4Y()
		{
			return _editions;
		}

		public static zdC z4D(object license)
		{
			if (license != null)
			{
				List<Type> editionTypes = new List<Type>
				{
					Type.GetTypeFromHandle(tcp.DYc9Rq(33554466)),
					Type.GetTypeFromHandle(tcp.DYc9Rq(33554470)),
					Type.GetTypeFromHandle(tcp.DYc9Rq(33554472)),
					Type.GetTypeFromHandle(tcp.DYc9Rq(33554471)),
					Type.GetTypeFromHandle(tcp.DYc9Rq(33554469)),
					Type.GetTypeFromHandle(tcp.DYc9Rq(33554467)),
					Type.GetTypeFromHandle(tcp.DYc9Rq(33554468))
				};
				foreach (Type editionType in editionTypes)
				{
					// Each candidate is a fresh instance; the license is attached only to the one
					// that matches.
					zdC edition = Activator.CreateInstance(editionType) as zdC;
					// The license must be an sG, or this cast throws InvalidCastException.
					if (n6.SpN(edition.QvArticleNo, ((sG)license).QvArticleNo))
					{
						edition.xY4a((sG)license);
						return edition;
					}
				}
			}
			// Reached for a null license or when no candidate matches. The BdP returned here has
			// no license attached.
			return new BdP();
		}

		public static bool H4r(object first, object second)
		{
			// A null on either side gives false, even when both are null.
			if (first == null)
			{
				return false;
			}
			if (second == null)
			{
				return false;
			}
			return first.ToString() == second.ToString();
		}
	}
}

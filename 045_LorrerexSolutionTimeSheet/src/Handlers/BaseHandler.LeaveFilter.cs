/*
 * Narrows a sheet's entries to those whose comma-separated Leaves codes share at least one code
 * with the sheet's Leave.LeaveCode list. If no entry carries codes, every entry comes back; if
 * entries carry codes but none match, only entries without codes come back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.CSharp.RuntimeBinder;
using Lorrerex.Solution.TimeSheet.Entities;

namespace Lorrerex.Solution.TimeSheet.Handlers
{
	public partial class BaseHandler : Lorrerex.Solution.Shared.Handlers.BaseHandler
	{
		public IEnumerable<T> FilterLeave<T>(dynamic sheet, IEnumerable<T> items)
		{
			return FilterLeave<T>(sheet, items.Cast<dynamic>());
		}

		public IEnumerable<T> FilterLeave<T>(dynamic sheet, IEnumerable<dynamic> items)
		{
			// When no entry has any Leaves codes, every entry is returned unchanged.
			if (!items.Where(ent => !string.IsNullOrEmpty(ent.Leaves)).Any())
				return new List<T>(items.Select(itm => (T)itm));

			List<T> assingedLeaves = new List<T>();
			foreach (dynamic ent in items)
			{
				if (ent.Leaves == null) continue;
				dynamic leaves = ent.Leaves.Split(',');
				if (!string.IsNullOrEmpty(sheet.Leave.LeaveCode))
				{
					dynamic extraLeaves = sheet.Leave.LeaveCode.Split(',');
					bool matched = false;
					foreach (dynamic lvc in leaves)
					{
						// matched ends the outer loop so an entry is added once; Leaves "AL,SL"
						// against LeaveCode "AL,SL" adds it once, not twice.
						if (matched) break;
						foreach (dynamic cust in extraLeaves)
						{
							if (lvc == cust)
							{
								assingedLeaves.Add(ent);
								matched = true;
								break;
							}
						}
					}
				}
			}

			// Without any match, falls back to entries that have no Leaves codes.
			if (assingedLeaves.Any()) return assingedLeaves;

			return new List<T>(items.Where(ent => string.IsNullOrEmpty(ent.Leaves)).Select(itm => (T)itm));
		}

		public double MatchHours(double hours, IEnumerable<RoundEntity> list, double defaultValue, string key)
		{
			// Keeps only the entries whose Identifier equals key before handing them to the other
			// overload.
			return MatchHours(hours, list.Where(x => x.Identifier == key), defaultValue);
		}
	}
}

/*
 * Returns the zero-based position of the first item that matches the predicate, or -1 when nothing
 * matches or the sequence is empty. For {3, 5, 7} and x > 4 it returns 1.
 */
using System;
using System.Collections.Generic;

namespace Cyvito.Extensions
{
	public static class CollectionExtentions
	{
		public static int FindIndex<T>(this IEnumerable<T> items, Func<T, bool> predicate)
		{
			if (items == null) throw new ArgumentNullException("items");
			if (predicate == null) throw new ArgumentNullException("predicate");

			int retVal = 0;
			foreach (var item in items)
			{
				if (predicate(item)) return retVal;
				retVal++;
			}
			return -1;
		}
	}
}

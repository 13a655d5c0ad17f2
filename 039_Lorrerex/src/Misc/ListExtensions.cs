using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Lorrerex.Misc
{
    public static partial class Extensions
    {
        /// <summary>
        /// Whether text holds value, in any case.
        /// </summary>
        public static bool Contain(this string text, string value)
        {
            return text != null && text.IndexOf(value, StringComparison.OrdinalIgnoreCase) >= 0;
        }

        /// <summary>
        /// Whether the list holds value, in any case.
        /// </summary>
        public static bool Contain(this IEnumerable<string> list, string value)
        {
            return list != null && list.Contains(value, StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// An untyped collection (ArrayList …) as a typed list; every item must be a T.
        /// </summary>
        public static List<T> ToList<T>(this IEnumerable items)
        {
            return items.Cast<T>().ToList();
        }
    }
}

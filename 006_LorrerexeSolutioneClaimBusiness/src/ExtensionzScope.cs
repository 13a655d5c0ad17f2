using System.Collections.Generic;
using System.Data;
using Lorrerex.eSolution.eClaim.Core;

namespace Lorrerex.eSolution.eClaim.Business
{
    /// <summary>
    /// The business files import both Lorrerex.eSolution.Class (Extensions) and eClaim Core (Extensionz), which
    /// declare the same conversions; in this namespace the calls go to eClaim Core's.
    /// </summary>
    internal static class ExtensionzScope
    {
        public static bool ToBoolean(this object value) { return Extensionz.ToBoolean(value); }
        public static IEnumerable<T> ToCollection<T>(this DataTable table) { return Extensionz.ToCollection<T>(table); }
        public static System.DateTime ToDateTime(this object obj) { return Extensionz.ToDateTime(obj); }
        public static double ToDouble(this object obj) { return Extensionz.ToDouble(obj); }
        public static int ToInt(this object obj) { return Extensionz.ToInt(obj); }
    }
}

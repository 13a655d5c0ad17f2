/*
 * Gives the setup pages extension-method forms of the claim utilities. Each method forwards its
 * receiver and arguments unchanged and returns the utility's result, adding no checks of its own.
 * GetValueOrDefault alone does its own lookup.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web.UI.WebControls;
using Lorrerex.Solution.Claim.Core.Utils;
using Lorrerex.Web.Controls;

namespace Lorrerex.Solution.Claim.Web.Base.Core.Utils
{
    /// <summary>The claim utilities in the call form the setup pages use (x.Method(...)); the rules stay in WebUtil, DataUtil, AppUtil and EnumUtil.</summary>
    public static class WebExtensions
    {
        public static void SelectByValue(this DropDownList ddl, string value) { WebUtil.SelectByValue(ddl, value); }

        public static void SelectByValues(this UiMultiSelect ddl, string values) { WebUtil.SelectByValues(ddl, values); }

        public static bool GetFieldNameExisted(this string fieldName, DataView dv) { return DataUtil.GetFieldNameExisted(fieldName, dv); }

        public static DataTable FilterInvisibleColumn(this DataTable template, string filePath) { return DataUtil.FilterInvisibleColumn(template, filePath); }

        public static DataTable FilterMedicalTableField(this DataTable table) { return DataUtil.FilterMedicalTableField(table); }

        public static string GetColumnValue(this DataTable dt, int i, string column) { return DataUtil.GetColumnValue(dt, i, column); }

        public static string ReturnDecimal(this double value, int decimalPoint) { return AppUtil.ReturnDecimal(value, decimalPoint); }

        public static string GetEnumDesc(this Enum value) { return EnumUtil.GetEnumDesc(value); }

        /// <summary>
        /// A missing key gives null rather than KeyNotFoundException. A null dict throws
        /// NullReferenceException, and a null key makes TryGetValue throw ArgumentNullException.
        /// </summary>
        public static string GetValueOrDefault(this Dictionary<string, string> dict, string key) { string value; return dict.TryGetValue(key, out value) ? value : null; }
    }
}

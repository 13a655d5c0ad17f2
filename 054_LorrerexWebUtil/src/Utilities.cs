using System;
using System.Web;
using System.Data;
using System.Text.RegularExpressions;

using System.Web.UI.WebControls;

namespace Lorrerex.WebUtil
{
    /// <summary>
    /// Utilities - For managing Utilities.
    /// </summary>
    public static class Utilities
    {
        /// <summary>
        /// Converts an object to string, checking for DBNull.Value
        /// </summary>
        /// <param name="obj">Database value</param>
        /// <returns>String returns Null if DBNull.Value</returns>
        public static string DBString(object obj)
        {
            // A C# null is not DBNull, so passing null throws NullReferenceException here.
            if (obj == System.DBNull.Value)
                return null;
            else
                return obj.ToString().Trim();
        }

        public static string QueryString(object obj)
        {
            // Returns a trimmed value with quotes doubled for a SQL literal. A DBNull input makes
            // DBString return null, which then throws.
            return DBString(obj).Replace("'", "''");
        }

        public static string HtmlDBString(object obj)
        {
            if (obj == System.DBNull.Value)
                return null;
            else
                return HttpUtility.HtmlEncode(StriptHtml(obj.ToString().Trim()));
        }

        /// <summary>
        /// Converts an object to date, checking for DBNull.Value
        /// </summary>
        /// <param name="obj">Database value</param>
        /// <returns>Date Returns Null if DBNull.Value</returns>
        public static string DBDate(object obj)
        {
            System.Globalization.DateTimeFormatInfo oDTFormat = new System.Globalization.DateTimeFormatInfo();
            oDTFormat.ShortDatePattern = Constants.DateFormat;

            if (obj == System.DBNull.Value)
                return null;
            else
                return String.Format(oDTFormat, "{0:d}", obj);
        }

        /// <summary>
        /// Converts an object to a dd/MM/yyyy date string, checking for null or empty
        /// </summary>
        /// <param name="obj">Database value</param>
        /// <returns>Date Returns Null if null or empty</returns>
        public static string ShortDateString(object obj)
        {
            if (obj == null) return null;
            else if (obj.ToString() == "") return null;
            else return Convert.ToDateTime(obj).ToString("dd/MM/yyyy");
        }

        /// <summary>
        /// Converts an object to a MM/dd/yyyy date string, checking for null or empty
        /// </summary>
        /// <param name="obj">Database value</param>
        /// <returns>Date Returns Null if null or empty</returns>
        public static string DBShortDateString(object obj)
        {
            if (obj == null) return null;
            else if (obj.ToString() == "") return null;
            else return Convert.ToDateTime(obj).ToString("MM/dd/yyyy");
        }

        /// <summary>
        /// Converts an object to string using weight format, checking for DBNull.Value
        /// </summary>
        /// <param name="obj">Database value</param>
        /// <returns>Decimal Returns Null if DBNull.Value</returns>
        public static string DBWeight(object obj)
        {
            try
            {
                // Any input that cannot be converted, including DBNull, is caught and returns
                // null. Convert.ToDecimal(null) returns 0, so null input gives a formatted zero.
                decimal oWeight = Convert.ToDecimal(obj);
                return oWeight.ToString(Constants.WeightFormat);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Converts an object to string using decimal format, checking for DBNull.Value
        /// </summary>
        /// <param name="obj">Database value</param>
        /// <returns>Decimal Returns Null if DBNull.Value</returns>
        public static string DBDecimal(object obj)
        {
            try
            {
                decimal oDecimal = Convert.ToDecimal(obj);
                return oDecimal.ToString(Constants.DecimalFormat);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Converts an object to string using DBNumber format, checking for DBNull.Value
        /// </summary>
        /// <param name="obj">Database value</param>
        /// <returns>Decimal Returns Null if DBNull.Value</returns>
        public static string DBNumber(object obj)
        {
            try
            {
                // Decimals are rounded to the nearest even integer, so 2.5 gives "2". Values
                // outside the int range return null.
                int oNumber = Convert.ToInt32(obj);
                return oNumber.ToString();
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Converts an object to string using decimal format, checking for DBNull.Value
        /// </summary>
        /// <param name="obj">Database value</param>
        /// <returns>Decimal Returns Null if DBNull.Value</returns>
        public static string DBNumberFormat(object obj)
        {
            try
            {
                decimal oNumber = Convert.ToDecimal(obj);
                return oNumber.ToString(Constants.NumberFormat);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Strictp the html.
        /// </summary>
        /// <param name="html">The HTML.</param>
        /// <returns></returns>
        public static string StriptHtml(string html)
        {
            if ((html == null) || (html == String.Empty))
                return string.Empty;
            // Removes anything from "<" to the next ">". A "<" with no closing ">" is left in
            // place.
            return Regex.Replace(html, "<[^>]*>", string.Empty);
        }

        /// <summary>
        /// The list is filled in place and also returned. Each value is the first field, or
        /// "v1[v2]" when a second field is given.
        /// </summary>
        public static DropDownList FillDropDownList(DropDownList ddlParam, DataTable dtblName, string sTextField, string sValueField1, string sValueField2)
        {
            DropDownList ddlTemp = ddlParam;
            int iCtr = 0;
            ddlTemp.Items.Clear();
            if (dtblName.Rows.Count > 0)
            {
                foreach (DataRow drEach in dtblName.Rows)
                {
                    ddlTemp.Items.Add(drEach[sTextField].ToString().Trim());

                    if (string.IsNullOrEmpty(sValueField2))
                        ddlTemp.Items[iCtr].Value = DBString(drEach[sValueField1]);
                    else
                        ddlTemp.Items[iCtr].Value = DBString(drEach[sValueField1]) + "[" + DBString(drEach[sValueField2]) + "]";

                    iCtr++;
                }
            }
            // A blank first entry is always added, even when the table is empty.
            ddlTemp.Items.Insert(0, "");
            // Setting Value to null makes ListItem.Value fall back to its Text, which is the empty
            // string.
            ddlTemp.Items[0].Value = null;
            return ddlTemp;
        }

        public static string ConvertDDLToJSArray(DropDownList ddl, string sArrayName)
        {
            string sArray = "";

            // A null array name throws here, and an empty or blank name returns an empty script.
            if (string.IsNullOrEmpty(sArrayName.Trim()))
            {
                return "";
            }
            else
            {
                sArray = " var " + sArrayName.Trim() + " = [ \n";

                for (int i = 0; i < ddl.Items.Count; i++)
                {
                    // Values and labels are JavaScript-encoded, so quotes in the data do not break
                    // the array literal.
                    sArray = sArray + " \t { value : \"" + HttpUtility.JavaScriptStringEncode(ddl.Items[i].Value.Trim()) + "\" , label: \"" + HttpUtility.JavaScriptStringEncode(ddl.Items[i].Text.Trim()) + "\" } \n ";

                    if (i == ddl.Items.Count - 1)
                    {
                    }
                    else
                    {
                        sArray += " , ";
                    }
                }

                sArray += " ] ;   \n ";

                return sArray;
            }
        }

        public static string AutoCompleteJs(string sDesCtrlName, string sValueCtrlName, string sJsArrayName)
        {
            // Control names are inserted unescaped into the jQuery selector. They must be plain
            // ids without selector characters.
            return " $('input#" + sDesCtrlName + "').autocomplete( \n" +
                    "      { source: " + sJsArrayName + " ,  \n        minLength: 0,  \n" +
                    "        select: function (event, ui) {     \n                     event.preventDefault();   \n" +
                    "                      $('input#" + sValueCtrlName + "').val(ui.item.value);     \n" +
                    "                     $(this).val(ui.item.label);   \n                }   \n" +
                    "      }).focus(function () { $(this).keydown(); });  \n";
        }

        public static string BoolShow(object value)
        {
            // YES, TRUE and 1 are accepted in any case. Anything else gives NO, and a null value
            // throws.
            if (value.ToString().ToUpper() == "YES" || value.ToString().ToUpper() == "TRUE" || value.ToString().ToUpper() == "1")
                return "YES";
            else
                return "NO";
        }

        /// <summary>
        /// Returns null for an unrecognized type name. "bool" and "logical" give the same result,
        /// and "byte" returns a boxed int rather than a byte.
        /// </summary>
        public static object BoolStore(object value, string type)
        {
            object ret = null;
            if (type.ToLower() == "str")
            {
                if (value.ToString().ToUpper() == "YES" || value.ToString().ToUpper() == "TRUE" || value.ToString().ToUpper() == "1")
                    ret = "YES";
                else
                    ret = "NO";
            }
            else if (type.ToLower() == "bool")
            {
                if (value.ToString().ToUpper() == "YES" || value.ToString().ToUpper() == "TRUE" || value.ToString().ToUpper() == "1")
                    ret = true;
                else
                    ret = false;
            }
            else if (type.ToLower() == "logical")
            {
                if (value.ToString().ToUpper() == "YES" || value.ToString().ToUpper() == "TRUE" || value.ToString().ToUpper() == "1")
                    ret = true;
                else
                    ret = false;
            }
            else if (type.ToLower() == "byte")
            {
                if (value.ToString().ToUpper() == "YES" || value.ToString().ToUpper() == "TRUE" || value.ToString().ToUpper() == "1")
                    ret = 1;
                else
                    ret = 0;
            }

            return ret;
        }
    } //end of class Utilities
} //end of namespace

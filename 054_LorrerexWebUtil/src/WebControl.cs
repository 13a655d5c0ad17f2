/*
 * Server-side helpers for ASP.NET Web Forms pages that register client scripts, read and set
 * drop-down selections, and fill DropDownList controls either from an in-memory DataTable or from
 * a query run through a DbConnect. The database fillers build a select from the given table and
 * column names and bind any filter values as named parameters with the prefix from GetParamSyntax.
 * They then call OpenTable into the DataSet table dtDropDownInfo and rebuild the list only when
 * that call reports success, leaving it untouched otherwise. The shorter overloads only supply
 * defaults and forward to longer ones, while the employee overloads and GetActiveEmployee append
 * caller-written SQL fragments verbatim.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using Lorrerex.DbUtil;
namespace Lorrerex.WebUtil
{
    public class WebControl
    {
        /// <summary>
        /// Set here only by GetActiveEmployee after a failed query, using the connection's message.
        /// Nothing here clears it, so a later success leaves the old text in place.
        /// </summary>
        private string sErrMsg = string.Empty;

        public string ErrMsg
        {
            get { return sErrMsg; }
            set { sErrMsg = value; }
        }

        public static void SetFocus(System.Web.UI.Page WebPage, System.Web.UI.Control FocusControl)
        {
            // Builds a startup script that focuses the control by its rendered ClientID.
            // ClientScriptManager ignores a second registration with the same type and key, so
            // only the first SetFocus call in a request takes effect.
            StringBuilder sbScript = new StringBuilder();
            string fctrl = FocusControl.ClientID;

            sbScript.Append("<script language='javascript'>");
            sbScript.Append("document.getElementById('");
            sbScript.Append(fctrl);
            sbScript.Append("').focus();");
            sbScript.Append("</script>");

            WebPage.ClientScript.RegisterStartupScript(typeof(WebControl), "SetFocus", sbScript.ToString());
        }

        public static void IndicateMandatory(WebControl c)
        {
            // Inside this namespace the name WebControl resolves to this class, so the argument is
            // an instance of it, and this sets its BackColor property below (default White), not a
            // server control's colour.
            c.BackColor = Color.Lavender;
        }

        private Color cBackColor = Color.White;

        public Color BackColor
        {
            get { return cBackColor; }
            set { cBackColor = value; }
        }

        public static string GetDDLSelectedItem(DropDownList ddl)
        {
            // Returns an empty string rather than null when nothing is selected.
            string sValue = "";
            if (ddl.SelectedItem != null)
                sValue = ddl.SelectedValue;

            return sValue;
        }

        public static void SetDDLSelectedItem(DropDownList ddl, string sValue)
        {
            // All items are deselected first because a DropDownList throws when it renders with
            // more than one item selected.
            for (int i = 0; i < ddl.Items.Count; i++)
                ddl.Items[i].Selected = false;

            // Only sValue is trimmed, and the stored item values are compared as they are. A null
            // sValue throws, and an unmatched value leaves no item selected.
            ListItem li = ddl.Items.FindByValue(sValue.Trim());
            if (li == null)
                ddl.SelectedIndex = -1;
            else
                li.Selected = true;
        }

        public static void FillDropDownList(DataTable dt, DropDownList ddlParam, string sColValue, string sColText)
        {
            FillDropDownList(dt, ddlParam, sColValue, sColText, null);
        }

        public static void FillDropDownList(DataTable dt, DropDownList ddlParam, string sColValue, string sColText1, string sColText2)
        {
            // Items are appended without clearing the list, so calling this twice duplicates them.
            foreach (DataRow dr in dt.Rows)
            {            
                string sText = dr[sColText1].ToString().Trim();

                if (!string.IsNullOrEmpty(sColText2))
                    sText = sText + " " + dr[sColText2].ToString().Trim();

                // When the LoginSession flag DDLDescWithCode equals "1", the code is added in
                // brackets. For example, texts "Sales" and "North" with value "S01" give the item
                // text "Sales North [S01]" and the value "S01".
                if (LoginSession.DDLDescWithCode == "1")
                    sText = sText + " [" + dr[sColValue].ToString().Trim() + "]";

                ddlParam.Items.Add(new ListItem(sText, dr[sColValue].ToString().Trim()));
            }
        }

        /// <summary>The companies (databases) of MCOMPANY, by code and name.</summary>
        public static void FillDatabase(DbConnect DbConn, DropDownList ddlParam)
        {
            // Goes through the nine-argument overload, which passes bWithCode as true, so each
            // item shows the company name followed by its code in brackets.
            FillDropDownList(DbConn, ddlParam, "MCOMPANY", "COMPANY_CODE", "COMPANY_NAME");
        }

        public static void FillDropDownList(DbConnect DbConn, DropDownList ddlParam, string sTblName, string sColVal, string sColText)
        {
            // Nine string arguments select the nine-parameter overload, which sets bWithCode to
            // true. With no filters, the query has no where clause.
            FillDropDownList(DbConn, ddlParam, sTblName, sColVal, sColText, null, null, null, null);
        }

        public static void FillDropDownList(DbConnect DbConn, DropDownList ddlParam, string sTblName, string sColVal, string sColText, string sColFilter, string sColFilterVal)
        {
            FillDropDownList(DbConn, ddlParam, sTblName, sColVal, sColText, sColFilter, sColFilterVal, null, null, true);
        }

        public static void FillDropDownList(DbConnect DbConn, DropDownList ddlParam, string sTblName, string sColVal, string sColText, string sColFilter, string sColFilterVal, bool bWithCode)
        {
            FillDropDownList(DbConn, ddlParam, sTblName, sColVal, sColText, sColFilter, sColFilterVal, null, null, bWithCode);
        }

        public static void FillDropDownList(DbConnect DbConn, DropDownList ddlParam, string sTblName, string sColVal, string sColText, string sColFilter, string sColFilterVal, string sColFilter2, string sColFilterVal2)
        {
            FillDropDownList(DbConn, ddlParam, sTblName, sColVal, sColText, sColFilter, sColFilterVal, sColFilter2, sColFilterVal2, true);
        }

        public static void FillDropDownList(DbConnect DbConn, DropDownList ddlParam, string sTblName, string sColVal, string sColText, string sColFilter, string sColFilterVal, string sColFilter2, string sColFilterVal2, bool bWithCode)
        {
            Dictionary<string, object> Params = new Dictionary<string, object>();
            // Column names are wrapped in square brackets but the table name is not. For MCOMPANY
            // with COMPANY_CODE and COMPANY_NAME and no filters, the final text is: select
            // [COMPANY_CODE], [COMPANY_NAME] from MCOMPANY order by [COMPANY_NAME],
            // [COMPANY_CODE].
            string sSQL = "select [" + sColVal + "], [" + sColText + "] from " + sTblName;
            if (!string.IsNullOrEmpty(sColFilter))
            {
                // The filter value is bound rather than inlined. The parameter name is the
                // GetParamSyntax prefix plus the column name, so the same name appears in the SQL
                // and as the key in Params.
                sSQL = sSQL + " where " + sColFilter + "=" + DbConn.GetParamSyntax() + sColFilter;
                Params.Add(DbConn.GetParamSyntax() + sColFilter, sColFilterVal);
            }
            if (!string.IsNullOrEmpty(sColFilter2))
            {
                // Joined with "and", so the second filter assumes the first was given. Naming the
                // same column in both filters adds the same key to Params twice and throws
                // ArgumentException.
                sSQL = sSQL + " and " + sColFilter2 + "=" + DbConn.GetParamSyntax() + sColFilter2;
                Params.Add(DbConn.GetParamSyntax() + sColFilter2, sColFilterVal2);
            }
            sSQL = sSQL + " order by [" + sColText + "], [" + sColVal + "]";

            bool bSucc = DbConn.OpenTable(sSQL, "dtDropDownInfo", Params);

            if (bSucc)
            {
                // The list is cleared only after a successful query, so a failed query leaves the
                // previous items in place.
                ddlParam.Items.Clear();
                foreach (DataRow drDDLInfo in DbConn.dbDataSet.Tables["dtDropDownInfo"].Rows)
                {
                    string sText = drDDLInfo[sColText].ToString().Trim();
                    if (bWithCode)
                        sText = sText + " [" + drDDLInfo[sColVal].ToString().Trim() + "]";

                    ddlParam.Items.Add(new ListItem(sText, drDDLInfo[sColVal].ToString().Trim()));
                }
            }
        }

        public static void FillDropDownList(string sColVal, string sColText, string XQuery, string UQuery, Lorrerex.DbUtil.DbConnect DbConn, DropDownList ddlParam)        
        {
            Dictionary<string, object> Params = new Dictionary<string, object>();
            // XQuery and UQuery are appended verbatim after the EMP_NO<>'' test, so each must
            // start with its own connector such as AND. Params stays empty, and no order by is
            // added, so the row order is not fixed.
            string sSQL = "select [" + sColVal + "], [" + sColText + "] from EMPLOYEE where EMP_NO<>'' " + XQuery + UQuery;

            bool bSucc = DbConn.OpenTable(sSQL, "dtDropDownInfo", Params);

            if (bSucc)
            {
                ddlParam.Items.Clear();
                foreach (DataRow drDDLInfo in DbConn.dbDataSet.Tables["dtDropDownInfo"].Rows)
                {
                    ddlParam.Items.Add(new ListItem(drDDLInfo[sColText].ToString().Trim(), drDDLInfo[sColVal].ToString().Trim()));
                }
            }
        }

        public static void FillDropDownList(string sColVal, string sColText, string XQuery, string UQuery, Lorrerex.DbUtil.DbConnect DbConn, DropDownList ddlParam, DateTime startDate, DateTime EndDate, bool isColSame, string loginyear)
        {
            Dictionary<string, object> Params = new Dictionary<string, object>();
            string sSQL;
            
            // Keeps employees whose LAST_PAYMENT_DATE falls between startDate and EndDate
            // (inserted as MM-dd-yyyy literals), is null, equals the fixed date literal, or is in
            // a later year than loginyear. Because "AND" follows UQuery with no space, any
            // fragment must end in whitespace. With isColSame, the text column is renamed EMPNO,
            // so when sColVal and sColText name the same column, the lookups by sColText below
            // read the first column.
            if (isColSame)
                sSQL = "SELECT [" + sColVal + "], [" + sColText + "] AS EMPNO FROM EMPLOYEE WHERE EMP_NO<>'' " + XQuery + UQuery + "AND (LAST_PAYMENT_DATE BETWEEN '" + startDate.ToString("MM-dd-yyyy") + "' AND '" + EndDate.ToString("MM-dd-yyyy") + "' OR LAST_PAYMENT_DATE IS NULL OR LAST_PAYMENT_DATE = '01/01/1900' OR " + DbConn.GetParamSyntax() + "LOGINYEAR<YEAR(LAST_PAYMENT_DATE)) ORDER BY [" + sColText + "]";
            else
                sSQL = "SELECT [" + sColVal + "], [" + sColText + "] FROM EMPLOYEE WHERE EMP_NO<>'' " + XQuery + UQuery + "AND (LAST_PAYMENT_DATE BETWEEN '" + startDate.ToString("MM-dd-yyyy") + "' AND '" + EndDate.ToString("MM-dd-yyyy") + "' OR LAST_PAYMENT_DATE IS NULL OR LAST_PAYMENT_DATE = '01/01/1900' OR " + DbConn.GetParamSyntax() + "LOGINYEAR<YEAR(LAST_PAYMENT_DATE)) ORDER BY [" + sColText + "]";
            // Only the login year is bound as a parameter, and it is compared with
            // YEAR(LAST_PAYMENT_DATE). The dates are written into the SQL text.
            Params.Add(DbConn.GetParamSyntax() + "LOGINYEAR", loginyear);

            bool bSucc = DbConn.OpenTable(sSQL, "dtDropDownInfo", Params);

            if (bSucc)
            {
                // A null ddlParam still runs the query, which leaves the rows in DbConn.dbDataSet
                // for the caller.
                if (ddlParam != null)
                {
                    ddlParam.Items.Clear();
                    foreach (DataRow drDDLInfo in DbConn.dbDataSet.Tables["dtDropDownInfo"].Rows)
                    {
                        ddlParam.Items.Add(new ListItem(drDDLInfo[sColText].ToString().Trim(), drDDLInfo[sColVal].ToString().Trim()));
                    }
                }
            }
        }

        public static void FillDropDownList(string sColVal, string sColText, string XQuery, string UQuery, Lorrerex.DbUtil.DbConnect DbConn, DropDownList ddlParam, DateTime startDate, DateTime EndDate, bool isColSame)
        {
            Dictionary<string, object> Params = new Dictionary<string, object>();
            string sSQL;
            
            // Uses the same window as the overload above but without the login-year test, so no
            // parameters are bound.
            if (isColSame)
                sSQL = "SELECT [" + sColVal + "], [" + sColText + "] AS EMPNO FROM EMPLOYEE WHERE EMP_NO<>'' " + XQuery + UQuery + "AND (LAST_PAYMENT_DATE BETWEEN '" + startDate.ToString("MM-dd-yyyy") + "' AND '" + EndDate.ToString("MM-dd-yyyy") + "' OR LAST_PAYMENT_DATE IS NULL OR LAST_PAYMENT_DATE = '01/01/1900') ORDER BY [" + sColText + "]";
            else
                sSQL = "SELECT [" + sColVal + "], [" + sColText + "] FROM EMPLOYEE WHERE EMP_NO<>'' " + XQuery + UQuery + "AND (LAST_PAYMENT_DATE BETWEEN '" + startDate.ToString("MM-dd-yyyy") + "' AND '" + EndDate.ToString("MM-dd-yyyy") + "' OR LAST_PAYMENT_DATE IS NULL OR LAST_PAYMENT_DATE = '1900-01-01') ORDER BY [" + sColText + "]";

            bool bSucc = DbConn.OpenTable(sSQL, "dtDropDownInfo", Params);

            if (bSucc)
            {
                if (ddlParam != null)
                {
                    ddlParam.Items.Clear();
                    foreach (DataRow drDDLInfo in DbConn.dbDataSet.Tables["dtDropDownInfo"].Rows)
                    {
                        ddlParam.Items.Add(new ListItem(drDDLInfo[sColText].ToString().Trim(), drDDLInfo[sColVal].ToString().Trim()));
                    }
                }
            }
        }

        /// <summary>
        /// Populate drop-down list from a table with specific filters and sort
        /// 
        /// sColVal --> column name that hold the value for the drop-down list item
        /// sColText --> column name that displayed on the drop-down list
        /// sColFilter --> column name as the filter (first filter)
        /// sColFilterVal --> value of the filter (first filter)
        /// sColFilter2 --> column name as the filter (second filter)
        /// sOrderBy --> columns and the sequence (ASC or DESC) separated by a comma (,)
        ///  
        /// Example : FillDropDownList(DbConn, ddlLeaveType, "LEAVE_COMPAN", "LEAVE_CODE", "LEAVE_TEXT", "", "", "", "", "LEAVE_CODE ASC");
        /// or FillDropDownList(DbConn, ddlLeaveType, "LEAVE_COMPAN", "LEAVE_CODE", "LEAVE_TEXT", "", "", "", "", "OFFDAYS DESC, RECSTATUS ASC");
        /// </summary>
        public static void FillDropDownList(DbConnect DbConn, DropDownList ddlParam, string sTblName, string sColVal, string sColText, string sColFilter, string sColFilterVal, string sColFilter2, string sColFilterVal2, string sOrderBy)
        {
            Dictionary<string, object> dictParams = new Dictionary<string, object>();
            // Unlike the earlier overloads, sOrderBy is inserted unbracketed exactly as written,
            // no order by is added when it is empty, and the item text never carries the code
            // suffix.
            string sSQL = "select [" + sColVal + "], [" + sColText + "] from " + sTblName;
            if (!string.IsNullOrEmpty(sColFilter))
            {
                sSQL = sSQL + " where " + sColFilter + "=" + DbConn.GetParamSyntax() + sColFilter;
                dictParams.Add(DbConn.GetParamSyntax() + sColFilter, sColFilterVal);
            }
            if (!string.IsNullOrEmpty(sColFilter2))
            {
                sSQL = sSQL + " and " + sColFilter2 + "=" + DbConn.GetParamSyntax() + sColFilter2;
                dictParams.Add(DbConn.GetParamSyntax() + sColFilter2, sColFilterVal2);
            }
            if (!string.IsNullOrEmpty(sOrderBy))
                sSQL = sSQL + " ORDER BY " + sOrderBy;

            bool bSucc = DbConn.OpenTable(sSQL, "dtDropDownInfo", dictParams);

            if (bSucc)
            {
                ddlParam.Items.Clear();
                foreach (DataRow drow in DbConn.dbDataSet.Tables["dtDropDownInfo"].Rows)
                {
                    ddlParam.Items.Add(new ListItem(drow[sColText].ToString().Trim(), drow[sColVal].ToString().Trim()));
                }
            }
        }

        #region "GET EMPLOYEE VALUE FROM EMPLOYEE IF ACTIVE"
        public Boolean GetActiveEmployee(string sColVal, string sColText, string XQuery, string UQuery, Lorrerex.DbUtil.DbConnect DbConn, DateTime startDate, DateTime EndDate, bool isColSame, string loginyear)
        {
            Dictionary<string, object> Params = new Dictionary<string, object>();
            // SRNO numbers the rows from 0 in EMP_NO order, so employees E01, E02 and E03 get 0, 1
            // and 2. The result itself is sorted by sColText, so SRNO need not run in sequence
            // down the rows. The text column comes back as EMP_NAME.
            string sSQL = "SELECT ROW_NUMBER() OVER (ORDER BY EMP_NO)-1 SRNO, [" + sColVal + "], [" + sColText + "] AS EMP_NAME FROM EMPLOYEE WHERE EMP_NO<>'' " + XQuery + UQuery + "AND (LAST_PAYMENT_DATE BETWEEN '" + startDate.ToString("MM-dd-yyyy") + "' AND '" + EndDate.ToString("MM-dd-yyyy") + "' OR LAST_PAYMENT_DATE IS NULL OR LAST_PAYMENT_DATE = '01/01/1900'OR " + DbConn.GetParamSyntax() + "LOGINYEAR<YEAR(LAST_PAYMENT_DATE)) ORDER BY [" + sColText + "]";
            Params.Add(DbConn.GetParamSyntax() + "LOGINYEAR", loginyear);
            // Results go into the DbConn.dbDataSet table dtTemp, not dtDropDownInfo, and the
            // caller reads them from there after a true return.
            bool bSucc = DbConn.OpenTable(sSQL, "dtTemp", Params);

            if (!bSucc)
                this.ErrMsg = DbConn.ErrMsg;

            return bSucc;
        }
        #endregion
    }
}

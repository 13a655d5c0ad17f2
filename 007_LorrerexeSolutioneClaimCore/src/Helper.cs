/*
 * Provides static helpers for the claim module. They render DataTables as HTML tables, read XML
 * form templates into column lists, build SQL text and parameter dictionaries for SQL Server or
 * the other supported syntax, do date arithmetic for financial years, ages and anniversaries, and
 * write log files. The two claim renderers read precision and flags from EClaimSession, and the
 * claim-list renderer turns drop-down IDs into names through GetDropDownColumn and
 * GetDropDownList, which reaches a business-layer type by reflection. Several members change their
 * inputs in place, so callers share that state: the DataTable in ConvertToHtmlFile, TrimDt and
 * AddFilterColumn, a template DataView's RowFilter, and the dictionary in GetSqlQuery.
 * GetAdminQuery and GetGlQuery load stored condition rows and pass them to GetSqlQuery.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using Infragistics.WebUI.WebDataInput;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Controls;
using Lorrerex.eSolution.Class;
using Lorrerex.DataUtil;
using System.Data.SqlClient;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.eClaim.Data;
using System.Text;

namespace Lorrerex.eSolution.eClaim.Core {
    /// <summary>
    /// All members are static and keep no state of their own beyond the session values and files
    /// they touch. Helpers whose first parameter carries this can be called as extension methods on
    /// DataTable or string.
    /// </summary>
    public static class Helper {
        
        /// <summary>
        /// Renders a DataTable as an HTML table string, with column captions as headers.
        /// bIsReceiptStyle swaps the table, header and alternate-row classes and centres the cells.
        /// bIsEmailTemplate writes header cells as td instead of th, and gives every row the same
        /// inline style instead of alternating classes.
        /// </summary>
        public static string ConvertToHtmlFile(this System.Data.DataTable dtData, bool  bIsReceiptStyle = false, bool bIsEmailTemplate = false) {
            
            string sHeaderKeyWord = bIsReceiptStyle ? "class='xtable' cellspacing='0' cellpadding=0 border='1' width=100%" : "class='box-table-b'";
            string sThClassKeyWord = bIsReceiptStyle ? "c-clm_head" : "c-head";
            string sTrClassKeyWord = bIsReceiptStyle ? "popup_table_detail_alternative" : "odd";
            string sAlign = bIsReceiptStyle ? "style='text-align:center;'" : "";
            string sTHPattern = !bIsEmailTemplate ? "<th scope='col'>{0}</th>" : "<td>{0}</td>";

            StringBuilder sb = new StringBuilder();
            sb.Append(string.Format("<table {0}>", sHeaderKeyWord));
            sb.Append(string.Format("<thead><tr class='{0}'>", sThClassKeyWord));

            // Headers use DataColumn.Caption, which equals the column name unless a caption has
            // been set on the column.
            foreach (System.Data.DataColumn dc in dtData.Columns)
                sb.Append(string.Format(sTHPattern, dc.Caption));
            // With no columns, one empty cell is written so the header row is not empty; the same
            // guard appears for each body row below.
            if (dtData.Columns.Count == 0) sb.Append("<td></td>");
            sb.Append("</tr></thead><tbody>");

            // i counts rows from 1 and drives both the odd/even striping and the row cap.
            int i = 0;
            foreach (System.Data.DataRow dr in dtData.Rows) {
                 i++;
                 // The counter is raised before this check, so the loop stops on reaching the
                 // tenth row: a 25-row table renders rows 1 to 9.
                 if (i == 10) break;
                
                if (!bIsEmailTemplate) {
                    // Odd rows (1, 3, 5) get a bare tr and even rows get sTrClassKeyWord, so
                    // receipt style alternates plain rows with popup_table_detail_alternative
                    // rows.
                    if (i % 2 == 1)
                        sb.Append("<tr>");
                    else
                        sb.Append(string.Format("<tr class='{0}'>", sTrClassKeyWord));
                }else{

                      sb.Append(string.Format("<tr style='{0}'>", "background-color: #FFFFC0; color:black; border-bottom:solid 1px black;border-top:solid 1px black;"));
                          
                }
                

                foreach (System.Data.DataColumn dc in dtData.Columns) {
                    string sColName = dc.ColumnName;
                    sb.Append(string.Format("<td {0}>", sAlign));
                    // The default text is the value's ToString, so DBNull cells become empty; only
                    // DateTime and Double values are reformatted below.
                    string sValue = dr[sColName].ToString();

                    // The switch tests the runtime type of the cell value, not the column's
                    // DataType, so a DBNull in a DateTime column keeps its empty text.
                    switch (dr[sColName].GetType().Name) { 
                        case "DateTime":
                            sValue = DataFormat.GetDateTimeFormat(dr[sColName].ToDateTime(), "dd/MM/yyyy");
                            break;
                        case "Double":
                            // Doubles go through DataFormat.GetDoubleFormat, with the column name
                            // and EClaimSession.ExgRateDecimalPoint as the precision argument.
                            sValue = DataFormat.GetDoubleFormat(dr[sColName].ToString(), sColName, EClaimSession.ExgRateDecimalPoint);
                            break;
                    }

                    // the approval-flow icon maps (columns L1..Ln) hold the icons' own markup
                    sb.Append(System.Text.RegularExpressions.Regex.IsMatch(sColName, "^L[0-9]+$") ? sValue : System.Web.HttpUtility.HtmlEncode(sValue));
                    sb.Append("</td>");
                }

                if (dtData.Columns.Count == 0) sb.Append("<td></td>");
                sb.Append("</tr>");
             }

            sb.Append("</tbody></table>");
            return sb.ToString();
        }

        /// <summary>
        /// Renders the rows of dt as the popup_table HTML. Header cells come only from the headers
        /// array, so its length and order must match the cells written for each row. REC_ID yields
        /// a checkbox cell only when EClaimSession.IsValrobex and isApprover are both true, and no
        /// cell otherwise. The table is changed in place: MEDICAL_CODE is added if absent, and
        /// every row's value is overwritten with sClaimCode.
        /// </summary>
        public static string ConvertToHtmlFile(ref DbConnect DbConn, bool bIsClaimReceipt, string sTransNo, string sClaimCode, string sTemplatName, string sTravelExpTemplateFileName, int iExgRateDecimalPoint, System.Data.DataTable dt, string[] headers, string[] align, bool bIncludedFooter, string sEmpNo = "", bool bIsTravelRequest = false, bool isApprover=false)
        {
            string sMedicalCode = string.Empty;
            // A missing MEDICAL_CODE is added as the first column (ordinal 0), so it renders as
            // the first cell of every row. An existing one gets the caption Claim Code, though
            // headers here come from the headers array, not from captions.
            if (!dt.Columns.Contains("MEDICAL_CODE"))
            {
                sMedicalCode = "MEDICAL_CODE";
                System.Data.DataColumn dataColumnMedical = new System.Data.DataColumn(sMedicalCode, typeof(string)) { };
                dt.Columns.Add(dataColumnMedical);
                dataColumnMedical.SetOrdinal(0);
            }
            else {
                sMedicalCode = "MEDICAL_CODE";
                dt.Columns["MEDICAL_CODE"].Caption = "Claim Code";
            }

            StringBuilder sb = new StringBuilder();
            sb.Append("<table id='popup_table' class='popup_table' border=1 cellspacing=0>");
            sb.Append("<thead>");
            sb.Append("<tr class='popup_table_header'>");
            foreach (string s in headers)
            {
                // A header equal to Status, ignoring case and surrounding spaces, gets a fixed 12%
                // width.
                sb.Append(string.Format("<th scope='col' {0}>{1}</th>",EqualsIgnoreCase("Status", s) ? "width='12%'" :"",  s));
            }
            sb.Append("</tr></thead><tbody>");

            List<string> ddColumns = null;
            DataView dvTemplate = null;
            // The template XML is read only when there are rows to render. With an empty table
            // ddColumns stays null and no drop-down lookups happen.
            if (dt.Rows.Count > 0)
            {
                TemplateHelper th = new TemplateHelper();
                dvTemplate = th.GetTemplateXml(sTemplatName);
                ddColumns = GetDropDownColumn(dvTemplate);
            }

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                System.Data.DataRow dr = dt.Rows[i];
                // sMedicalCode is set in both branches above, so this always runs and every row's
                // MEDICAL_CODE becomes sClaimCode before it is rendered.
                if (!string.IsNullOrEmpty(sMedicalCode)) dr[sMedicalCode] = sClaimCode;

                sb.Append("<tr class='popup_table_detail_alternative'>");

                for (int j = 0; j < dt.Columns.Count; j++)
                {
                    string sColumnName = dt.Columns[j].ColumnName;
                    // REC_ID never produces a text cell. It becomes a checkbox of class ckrecid,
                    // whose value is the trimmed, HTML-encoded record id, or it is left out
                    // entirely.
                    if (sColumnName == "REC_ID")
                    {
                        if (EClaimSession.IsValrobex)
                        {
                            if (isApprover)
                            {
                                sb.Append("<td><input type='checkbox' class='ckrecid' value='" + System.Web.HttpUtility.HtmlEncode(dr[sColumnName].ToString().Trim()) + "'></td>");
                            }
                        }
                    }
                    else
                    {
                        sb.Append("<td align='Center'>");

                        string sData;
                        // Formatting goes by runtime type. DateTime.MinValue shows as blank,
                        // Double uses iExgRateDecimalPoint, Boolean becomes Yes or No, and
                        // anything else is the string with trailing spaces trimmed, so DBNull
                        // becomes empty.
                        switch (dr[sColumnName].GetType().Name)
                        {
                            case "DateTime":
                                sData = dr[sColumnName].ToDateTime() == DateTime.MinValue ? string.Empty : DataFormat.GetDateTimeFormat(dr[sColumnName].ToDateTime(), "dd/MM/yyyy");
                                break;
                            case "Double":
                                sData = DataFormat.GetDoubleFormat(dr[sColumnName].ToString(), sColumnName, iExgRateDecimalPoint);
                                break;
                            case "Boolean":
                                sData = dr[sColumnName].ToBoolean() ? "Yes" : "No";
                                break;
                            default:
                                sData = dr[sColumnName].ToString().TrimEnd();
                                break;
                        }

                        // For template fields of type DropDown or Expenses, the stored ID is
                        // replaced by its display name. dvTmp is the same DataView object as
                        // dvTemplate, so setting RowFilter here changes the template view for
                        // every later cell.
                        if (ddColumns != null && ddColumns.Contains(sColumnName))
                        {
                            DataView dvTmp = dvTemplate;
                            dvTmp.RowFilter = "UseField = '" + sColumnName + "'";
                            if (dvTmp.Count > 0 && !string.IsNullOrEmpty(dr[sColumnName].ToString()))
                            {
                                // The matching template field's SelectCat names the drop-down
                                // category. SUBCODE from the same row, when that column exists, is
                                // passed with the employee and transaction numbers as lookup
                                // parameters. One GetDropDownList call is made for each non-empty
                                // drop-down cell.
                                string sCat = dvTmp[0].Row["SelectCat"].ToString().Trim();
                                string sSubCode = dt.Columns.Contains("SUBCODE") ? dt.Rows[i]["SUBCODE"].ToString().Trim() : "";
                                DataView dv = GetDropDownList(ref DbConn, sCat, new string[] { sEmpNo, sTransNo, sSubCode }, sClaimCode);
                                if (dv != null)
                                {
                                    // When the list is null or has no row with that ID, sData
                                    // keeps the formatted stored value.
                                    dv.RowFilter = "ID = '" + dr[sColumnName].ToString().TrimEnd() + "'";
                                    if (dv.Count > 0)
                                        sData = dv[0].Row["Name"].ToString().Trim();
                                }
                            }
                        }
                        // STATUS and AUDITRIAL hold the flow-icon table and track-record links the code builds
                        string sResult = string.IsNullOrEmpty(sData) ? "&nbsp;" : sColumnName == "STATUS" || sColumnName == "AUDITRIAL" ? sData : System.Web.HttpUtility.HtmlEncode(sData);
                        sb.Append(sResult);
                        sb.Append("</td>");
                    }
                }

                sb.Append("</tr>");
            }
            // The <#FOOTER> token is written as literal text inside tbody.
            if (bIncludedFooter)
                sb.Append("<#FOOTER>");

            sb.Append("</tbody></table>");

            return sb.ToString();
        }

        /// <summary>
        /// Compares after upper-casing and trimming, so ' gst_amount ' matches; a null name throws
        /// on ToUpper.
        /// </summary>
        public static bool IsAlignRight(string sColName) {
            List<string> colNames = new List<string>() { "GST_AMOUNT", "CURRENCY1", "EMPLOYER_AMOUNT",
                                                          "EXG_RATE", "CURRENCY2"};
            return colNames.Contains(sColName.ToUpper().Trim());
        }

        /// <summary>
        /// Scans the underlying Table rows rather than the view, so RowFilter and Sort are ignored.
        /// UseField is compared with EqualsIgnoreCase. When nothing matches the result is 0, the
        /// same as a match on the first row.
        /// </summary>
        public static int GetIndex(DataView dv, string sColumnName) {
            for (int iCnt = 0; iCnt < dv.Table.Rows.Count; iCnt++) {
                if (dv.Table.Rows[iCnt]["UseField"].ToString().EqualsIgnoreCase(sColumnName))
                    return iCnt;
            }

            return 0;
        }

        /// <summary>
        /// Checks the schema of the view's table, comparing column names with the trimming,
        /// case-insensitive EqualsIgnoreCase.
        /// </summary>
        public static bool GetColumnNameExisted(string sColumnName, DataView dv) {
            foreach (System.Data.DataColumn dc in dv.Table.Columns) {
                if (EqualsIgnoreCase(dc.ColumnName,sColumnName))
                    return true;
            }


            return false;
        }

        /// <summary>
        /// Unlike GetColumnNameExisted, this searches row data. Each visible row of the view,
        /// respecting its RowFilter, is tested on its trimmed COLUMN_NAME value. A null view gives
        /// false.
        /// </summary>
        public static bool GetFieldNameExisted(string sFieldName, DataView dv) {
            if (dv == null)
                return false;

            for (int i = 0; i < dv.Count; i++) {
                if (EqualsIgnoreCase(dv[i].Row["COLUMN_NAME"].ToString().Trim(), sFieldName))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Trims trailing spaces from every string-typed cell in place and returns the same table.
        /// DBNull cells in those columns are written back as empty strings, because DBNull.ToString
        /// gives an empty string. A null table is returned as null.
        /// </summary>
        public static System.Data.DataTable TrimDt(this System.Data.DataTable dt) {
            if (dt == null) return dt;
            int rows = dt.Rows.Count;
            int columns = dt.Columns.Count;
            for (int i = 0; i < rows; i++) {
                for (int j = 0; j < columns; j++) {
                    if (dt.Columns[j].DataType == Type.GetType("System.String"))
                        dt.Rows[i][j] = dt.Rows[i][j].ToString().TrimEnd();
                }
            }
            return dt;
        }

        /// <summary>
        /// Reads an XML file into a new DataSet and returns its first table, or null when the file
        /// does not exist.
        /// </summary>
        public static System.Data.DataTable LoadTemplate(string sTemplate) {
            FileInfo fiTemplate = new FileInfo(sTemplate);
            if (!fiTemplate.Exists) return null;

            DataSet ds = new DataSet(); ds.ReadXml(sTemplate);
            return ds.Tables[0];
        }

        /// <summary>
        /// Collects the name of every Column attribute on the type's public properties. A property
        /// with several such attributes adds several names, and one with none adds nothing.
        /// </summary>
        public static List<string> GetColumns(Type type)
        {
            var columnNames = new List<string>();
            foreach (var prop in type.GetProperties())
            {
                var values = Attribute.GetCustomAttributes(prop, typeof(Column));
                columnNames.AddRange(values.Select(t => ((Column) t).name));
            }
            return columnNames;
        }

        /// <summary>
        /// Resolves the file through PathHelper.AssembleTemplatePath, then lists each row's trimmed
        /// UseField. For claims (not travel requests), CYEAR, ALLW_DED_CODE and IS_ALLOWANCE are
        /// appended only when absent, so they never repeat. Returns null when the file is missing.
        /// </summary>
        public static List<string> GetColumns(string sTemplateFileName, bool bIsTravelRequest) {
            List<string> columns = new List<string>();
            string sTemplate = PathHelper.AssembleTemplatePath(sTemplateFileName);

            DataSet ds;
            FileInfo fiTemplate = new FileInfo(sTemplate);
            if (fiTemplate.Exists) {
                ds = new DataSet(); ds.ReadXml(sTemplate);
            }
            else
                return null;

            System.Data.DataTable dt = ds.Tables[0];
            if (dt != null)
                columns.AddRange(dt.Rows.Cast<System.Data.DataRow>().Select(row => row["UseField"].ToString().Trim()));

            if (!bIsTravelRequest)
            {
                if (!columns.Contains("CYEAR")) columns.Add("CYEAR");
                if (!columns.Contains("ALLW_DED_CODE")) columns.Add("ALLW_DED_CODE");
                if (!columns.Contains("IS_ALLOWANCE")) columns.Add("IS_ALLOWANCE");
            }

            return columns;
        }

        /// <summary>
        /// Builds a zero with the given number of decimal places: 2 gives 0.00, and 0 or a negative
        /// count gives "0." with no digits after it.
        /// </summary>
        public static string GenerateNullText(int iNoOfDecimalPoint) {
            string nullText = "0.";
            for (int i = 0; i < iNoOfDecimalPoint; i++) {
                nullText += "0";
            }
            return nullText;
        }

        /// <summary>
        /// Left-pads the value with zeros to iLength characters, so (5, 42) gives 00042. A value
        /// already that long or longer, such as (2, 123), is returned unpadded.
        /// </summary>
        public static string GenerateId(int iLength, int iValue) {
            string result = string.Empty;
            for (int i = iValue.ToString().Length; i < iLength; i++) {
                result += "0";
            }
            return result + iValue.ToString();
        }

        /// <summary>
        /// Maps a type token to its SQL Server keyword through ExeCast, but only when iDbSource is
        /// SQL Server; other sources get the input unchanged. Blank input returns an empty string,
        /// and null input throws on Trim.
        /// </summary>
        public static string SqlCast(string sInput, int iDbSource) {
            string result = string.Empty;
            if (!string.IsNullOrEmpty(sInput.Trim())) {
                Dictionary<string, object> dict = GetSqlDictionary();
                if (iDbSource == (int)DbConnect.DataBaseSyntax.DB_SQLSERVER)
                    result = ExeCast(dict, ref sInput);
                else
                    return sInput;
            }
            return result;
        }

        /// <summary>
        /// Doubles every apostrophe so the value can sit inside a single-quoted SQL literal: it's
        /// becomes it''s. Null and empty strings are returned as they are.
        /// </summary>
        public static string SqlReplaceApostrophe(this string sValue)
        {
            if (!string.IsNullOrEmpty(sValue))
            {
                return sValue.Replace("'", "''");
            }
            return sValue;
        }

        [Browsable(false)]
        public static Dictionary<string, object> GetSqlDictionary() {
            return new Dictionary<string, object>() { { "SQL_INTEGER", "INT" }, { "SQL_VARCHAR", "VARCHAR" } };
        }

        [Browsable(false)]
        public static string ExeCast(Dictionary<string, object> dict, ref string sInput) {
            foreach (string item in new List<string>(dict.Keys)) {
                if (sInput.Trim().ToUpper().Equals(item.ToUpper())) {
                    sInput = dict[item].ToString().ToUpper();
                }
            }
            return sInput;
        }

        public static System.Data.DataTable GetEnumTable(Type enumType) {
            return GetEnumTable(enumType.Name, enumType);
        }

        /// <summary>
        /// Builds an ID/NAME table with one row per enum member name, both columns holding that
        /// name, in the order Enum.GetNames returns them.
        /// </summary>
        public static System.Data.DataTable GetEnumTable(string sTableName, Type enumType) {
            System.Data.DataTable dt = new System.Data.DataTable() { TableName = sTableName };
            System.Data.DataColumn IDColumn = new System.Data.DataColumn("ID", typeof(string));
            System.Data.DataColumn NameColumn = new System.Data.DataColumn("NAME", typeof(string));
            dt.Columns.Add(IDColumn); dt.Columns.Add(NameColumn);

            string[] sEnumNames = Enum.GetNames(enumType);

            foreach (string s in sEnumNames) {
                System.Data.DataRow dr = dt.NewRow();
                dr["ID"] = s; dr["NAME"] = s;
                dt.Rows.Add(dr);
            }

            return dt;
        }

        /// <summary>
        /// Returns column metadata for sTableName, stored in DbConn.dbDataSet under that table's
        /// name. The default SQL uses the non-SQL-Server syntax and is replaced by an
        /// INFORMATION_SCHEMA query for SQL Server. The table name is bound as the TABLENAME
        /// parameter. Returns null when OpenTable fails.
        /// </summary>
        public static System.Data.DataTable GetColumnNameTable(ref DbConnect DbConn, string sTableName) {
            System.Data.DataTable dt = null;
            Dictionary<string, object> dictParam = new Dictionary<string, object>() { { "TABLENAME", sTableName } };
            string sSql = "SELECT LTRIM(RTRIM(NAME)) AS ID,LTRIM(RTRIM(NAME)) AS NAME,CONVERT(FIELD_TYPE,SQL_VARCHAR),FIELD_LENGTH \r\n                            FROM SYSTEM.COLUMNS WHERE PARENT = " + DbConn.ParamSyntax + "TABLENAME";
            if (DbConn.DbSource == (int)DbConnect.DataBaseSyntax.DB_SQLSERVER)
                sSql = "SELECT COLUMN_NAME as ID,COLUMN_NAME as NAME,DATA_TYPE,CHARACTER_MAXIMUM_LENGTH as FIELD_LENGTH\r\n                         FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = " + DbConn.ParamSyntax + "TABLENAME";

            if (DbConn.OpenTable(sSql, false, sTableName, dictParam))
                dt = DbConn.dbDataSet.Tables[sTableName];
            return dt;
        }

        public static System.Data.DataTable FilterMedicalTableField(System.Data.DataTable dtMedical) {
            System.Data.DataTable dtfiltercolumn = new System.Data.DataTable();
            System.Data.DataColumn IDCol = new System.Data.DataColumn("ID", typeof(string));
            System.Data.DataColumn NameCol = new System.Data.DataColumn("Name", typeof(string));
            dtfiltercolumn.Columns.Add(IDCol);
            dtfiltercolumn.Columns.Add(NameCol);
            var fieldresult = new List<string>
                    { "ID", "EMPCODE", "MEDICAL_CODE", "DATE_SERIALNUM", "CLAIM_AMOUNT",  "CLAIM_APPROVED",
                        "EMPLOYER_PERCENT","EMPLOYEE_PERCENT", "EMPLOYEE_AMOUNT","TRANSFER_TO_PAYROLL","PERIOD_TO_TRANSFER",
                        "CYCLE","ALLW_DED_CODE","IS_ALLOWANCE","CYEAR","CYEAR","STATUS","MEDICAL_NO","REASON","APPROVED_DATE",
                        "APPROVED_PERSON","APPLY_DATE","APPLY_PERSON","C1", "C2","C3","C4","C5","C6","DAYALLOW","BATCH",
                        "CO_ID", "TRANS_NO","REC_ID","ENTERED_BY","CURR_SUPERVISOR_CODE","CURR_STANDIN","CURR_SUPERVISOR_CODE_S1","CURR_STANDIN_S1",
                        "PROCESS_STATE","REASON_AMENDMENT","AMENDED_BY","AMENDED_DATE","EXCEEDED_AMOUNT"};
            foreach (string smedcol in fieldresult)
            {
                System.Data.DataRow drmedcol = dtfiltercolumn.NewRow();
                drmedcol["ID"] = smedcol;
                drmedcol["Name"] = smedcol;

                dtfiltercolumn.Rows.Add(drmedcol);
            }
            // Removes from dtMedical every row that MedicalDataRowComparer judges equal to one of
            // the fixed field rows, then sorts the rest by Name. CopyToDataTable throws
            // InvalidOperationException when no rows remain.
            DataView dv = dtMedical.AsEnumerable().Except(dtfiltercolumn.AsEnumerable(), new MedicalDataRowComparer()).CopyToDataTable().DefaultView;
            dv.Sort = "Name";

            return dv.ToTable();
        }

        /// <summary>
        /// sLoginPeriod is read as yyyyMM. The financial year starts on day 1 of
        /// iFinancialYearStartMonth, which is raised to 1 when below 1. If the login month comes
        /// before that month, the start falls in the previous year. Example: year Y, month 03 and
        /// start month 4 give 3 &lt; 4, so the result is 1 April of Y-1. Empty input returns
        /// DateTime.MinValue, and a string shorter than six characters throws on Substring.
        /// </summary>
        public static DateTime ReturnFinancialYearFrom(string sLoginPeriod, int iFinancialYearStartMonth)
        {
            DateTime dt = DateTime.MinValue;
            if (!string.IsNullOrEmpty(sLoginPeriod))
            {
                string sYear = sLoginPeriod.Substring(0, 4);
                string sMonth = sLoginPeriod.Substring(4, 2);

                if (iFinancialYearStartMonth < 1)
                    iFinancialYearStartMonth = 1;

                if (!string.IsNullOrEmpty(sYear) && !string.IsNullOrEmpty(sMonth))
                {
                    if (sMonth.ToInt() < iFinancialYearStartMonth)
                        dt = new DateTime(sYear.ToInt() - 1, iFinancialYearStartMonth, 1);
                    else
                        dt = new DateTime(sYear.ToInt(), iFinancialYearStartMonth, 1);
                }
            }
            return dt;
        }

        /// <summary>
        /// Returns the last day of the twelfth month counted from dtFrom. From 1 April of Y,
        /// AddYears(1) then AddMonths(-1) reach March of Y+1, whose last day is the 31st. MinValue
        /// passes through as MinValue.
        /// </summary>
        public static DateTime ReturnFinancialYearTo(DateTime dtFrom)
        {
            if (dtFrom != DateTime.MinValue)
            {
                DateTime dt = dtFrom.AddYears(1).AddMonths(-1);
                int lastday = DateTime.DaysInMonth(dt.Year, dt.Month);

                return new DateTime(dt.Year, dt.Month, lastday);
            }
            return DateTime.MinValue;
        }

        /// <summary>
        /// Loads the Lorrerex.eSolution.eClaim.Business assembly by name and finds the first type
        /// named DropDownListDataManager, ignoring case. It calls that type's GetDropdownList on a
        /// new instance with the connection, category and parameters, plus the claim code, which is
        /// passed only for category SUB. An empty category or a missing type returns null.
        /// </summary>
        public static DataView GetDropDownList(ref DbConnect DbConn, string sCategory, string[] sParam, string sClaimCode) {
            DataView dvDropDownList = null;

            if (!string.IsNullOrEmpty(sCategory)) {
                var assembly = Assembly.Load("Lorrerex.eSolution.eClaim.Business");
                foreach (Type type in assembly.GetTypes()) {
                    if (EqualsIgnoreCase(type.Name, "DropDownListDataManager")) {
                        MethodInfo method = type.GetMethod("GetDropdownList");
                        object[] arg = new object[] { DbConn, sCategory, sParam, sCategory.Equals("SUB") ? sClaimCode : "" };
                        dvDropDownList = (DataView)method.Invoke(Activator.CreateInstance(type), arg);
                        break;
                    }
                }
            }
            return dvDropDownList;
        }

        /// <summary>
        /// Lists the trimmed UseField of template rows whose FieldType is DropDown or Expenses. tmp
        /// is the caller's own view, so the filter is applied to it and then cleared, leaving its
        /// RowFilter empty whatever it held before. Returns null, not an empty list, when the view
        /// is null or nothing matches.
        /// </summary>
        public static List<string> GetDropDownColumn(DataView dv) {
            List<string> ddColumn = null;

            if (dv != null) {
                DataView tmp = dv;
                tmp.RowFilter = "FieldType = 'DropDown' or FieldType = 'Expenses'";
                if (tmp.Count > 0) {
                    ddColumn = new List<string>();
                    for (int i = 0; i < tmp.Count; i++)
                        ddColumn.Add(tmp[i].Row["UseField"].ToString().Trim());
                }
                tmp.RowFilter = null;
            }

            return ddColumn;
        }

        /// <summary>
        /// Replaces adp with an adapter over dbconn that matches the token's DbSource. For a null
        /// token or any other source, adp is left as it was.
        /// </summary>
        public static void SwitchDbType(ref System.Data.IDbConnection dbconn, ref IAdapter adp, DbToken dbToken) {
            if (dbToken != null) {
                switch (dbToken.DbSource) {
                    case (int)DbConnect.DataBaseSyntax.DB_SQLSERVER:
                        adp = new Lorrerex.DbUtil.SqlAdapter(dbconn);
                        break; 
                    case (int)DbConnect.DataBaseSyntax.DB_ADS:
                        adp = new AdsAdapter(dbconn);
                        break;
                }
            }
        }

        /// <summary>
        /// Joins the parts into a select statement as given: columns {A,B}, table T, condition X=1
        /// and order A give "select A,B from T where X=1 order by A". An empty table name or column
        /// array throws.
        /// </summary>
        public static string AssembleSelectCommand(string[] columns, string table, string condition, string sOrderBy) {
            if (string.IsNullOrEmpty(table) || columns.Length == 0)
                throw new Exception("grid columns and table can not be empty.");

            string currentsql = "select " + string.Join(",", columns);
            currentsql += " from " + table;

            if (!string.IsNullOrEmpty(condition))
                currentsql += " where " + condition;

            if (!string.IsNullOrEmpty(sOrderBy))
                currentsql += " order by " + sOrderBy;

            return currentsql;
        }

        /// <summary>
        /// Builds the id from the current time to the millisecond in yyMMddHHmmssfff form, which is
        /// 15 characters.
        /// </summary>
        public static string CreateNewRecId() {
            string sId = System.DateTime.Now.ToString("yyMMddHHmmssfff");
            sId = sId.PadRight(15 - sId.Length, '0');

            return sId;
        }

        /// <summary>
        /// Looks up the row whose ID equals sCode and returns its trimmed NAME. A null or empty
        /// table, an empty code or no match returns an empty string.
        /// </summary>
        public static string GetCodeDesc(this System.Data.DataTable dt, string sCode) {
            if (dt != null && dt.Rows.Count > 0 && !string.IsNullOrEmpty(sCode)) {
                DataView dv = new DataView(dt);
                if (dv.Count > 0) {
                    dv.RowFilter = "ID='" + sCode + "'";
                    if (dv.Count > 0)
                        return dv[0]["NAME"].ToString().Trim();
                    else
                        dv.RowFilter = null;
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Maps CST, DEP or SEC, matched case-insensitively after trimming, to a display label when
        /// sType is Desc and to the matching code column name otherwise. Any other category returns
        /// an empty string.
        /// </summary>
        public static string GetApprovalCategory(string sCat, string sType) {
            if (!string.IsNullOrEmpty(sCat)) {
                sCat = sCat.Trim().ToUpper();
                switch (sCat) {
                    case "CST":
                        if (sType.EqualsIgnoreCase("Desc"))
                            return "Cost Centre";
                        else
                            return "COST_CENTRE_CODE";

                    case "DEP":
                        if (sType.EqualsIgnoreCase("Desc"))
                            return "Department";
                        else
                            return "DEPARTMENT_CODE";


                    case "SEC":
                        if (sType.EqualsIgnoreCase("Desc"))
                            return "Section";
                        else
                            return "SECTION_CODE";

                    default:
                        return string.Empty;
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// True in any letter case gives Yes, any other non-empty text gives No, and null or empty
        /// gives an empty string.
        /// </summary>
        public static string ReturnYesNo(this string sInput) {
            if (!string.IsNullOrEmpty(sInput)) {
                return sInput.EqualsIgnoreCase("True") ? "Yes" : "No";
            }
            return string.Empty;
        }

        /// <summary>
        /// Seeds a new Random from the low 32 bits of the current tick count and returns a value
        /// from iMinValue up to, but not including, iMaxValue.
        /// </summary>
        public static int GetRandomNum(int iMinValue, int iMaxValue) {
            var random = new Random((int)DateTime.Now.Ticks);
            return random.Next(iMinValue, iMaxValue);
        }

        /// <summary>
        /// Returns false when either argument is null; otherwise both are trimmed and compared
        /// ignoring case under the current culture.
        /// </summary>
        public static bool EqualsIgnoreCase(string sValue, string sCompareValue) {
            return sCompareValue != null && sValue != null && sValue.Trim().Equals(sCompareValue.Trim(), StringComparison.CurrentCultureIgnoreCase);
        }

        /// <summary>
        /// Appends the message, preceded by a compact timestamp plus the short date and long time,
        /// and then a blank line, to a daily file named eClaim.New_yyMMdd.log in the application's
        /// EMAILLOG folder. Write failures are swallowed; only the directory creation runs outside
        /// the try.
        /// </summary>
        public static void Log(string logMessage) {
            string path = AppDomain.CurrentDomain.BaseDirectory + @"eClaim.New//EMAILLOG";
            if (!Directory.Exists(path)) Directory.CreateDirectory(path);

            try {
                string filename = path + @"//eClaim.New_" + DateTime.Today.ToString("yyMMdd") + ".log";
                string logTime = DateTime.Now.ToString("yyyyMMddHHmmss");

                using (StreamWriter w = new StreamWriter(filename, true)) {
                    w.WriteLine(logTime + " " + DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToLongTimeString() + "  >> " + logMessage);
                    w.WriteLine("");
                    w.Close();
                }
            } catch (Exception) { }
        }

        /// <summary>
        /// Returns an empty table with LEVEL (int), SUPERVISOR and STANDIN columns.
        /// </summary>
        public static System.Data.DataTable PopulateSelfSelectTable() {
            System.Data.DataTable dt = new System.Data.DataTable();
            System.Data.DataColumn dcLevel = new System.Data.DataColumn("LEVEL", typeof(int));
            System.Data.DataColumn dcSupervisor = new System.Data.DataColumn("SUPERVISOR", typeof(string));
            System.Data.DataColumn dcStandin = new System.Data.DataColumn("STANDIN", typeof(string));

            dt.Columns.Add(dcLevel);
            dt.Columns.Add(dcSupervisor);
            dt.Columns.Add(dcStandin);

            return dt;
        }

        /// <summary>
        /// Unlike GetColumns, appends CYEAR, ALLW_DED_CODE and IS_ALLOWANCE without checking for
        /// duplicates, changing and returning the caller's list. For travel requests the list is
        /// left untouched and null is returned.
        /// </summary>
        public static List<string> GeteClaimColumns(ref List<string> columns, bool bIsTravelRequest) {
            if (!bIsTravelRequest) {
                columns.Add("CYEAR");
                columns.Add("ALLW_DED_CODE");
                columns.Add("IS_ALLOWANCE");
                return columns;
            }
            return null;
        }

        /// <summary>
        /// Turns a status code into an extra WHERE fragment: 0 means no status and no approval,
        /// &gt;0 means a status but no approval, and true or false test CLAIM_APPROVED for 1 or 0.
        /// Blank input returns null, and null input throws on Trim.
        /// </summary>
        public static string GetQueryStatus(string sStatus) {
            var query = "";

            if (!string.IsNullOrEmpty(sStatus.Trim())) {

                switch (sStatus.Trim()) {
                    case "0":
                        query = "(STATUS IS NULL OR STATUS = '') AND CLAIM_APPROVED IS NULL ";
                        break;
                    case ">0":
                        query = "(STATUS IS NOT NULL AND STATUS <> '') AND CLAIM_APPROVED IS NULL ";
                        break;
                    case "true":
                        query = "CLAIM_APPROVED = 1 ";
                        break;
                    case "false":
                        query = "CLAIM_APPROVED = 0 ";
                        break;
                }
            }
            else
                return null;

            return " AND " + query;
        }

        /// <summary>
        /// Runs sSql as a non-query. With an item, the item and the label "Import Transaction -
        /// TransNo" (prefixed with Rollback when rolling back) go in the extra argument array;
        /// without one, the plain overload is used. Empty SQL does nothing and reports true.
        /// </summary>
        public static bool ImportData(ref DbConnect DbConn, string sSql, ClaimImportItem item = null, bool rollback = false) {
            bool result = true;
            if (!string.IsNullOrEmpty(sSql)) {
                if (item != null) {
                    string txt = "Import Transaction - " + item.TransNo;
                    if (rollback) txt = "Rollback " + txt;
                    Dictionary<string, object> param = new Dictionary<string, object>();
                    object[] parameters = new object[] { true, item, txt };
                    result = DbConn.ExecuteNonQuery(sSql, false, param, parameters);
                }
                else result = DbConn.ExecuteNonQuery(sSql, false);
            }
            return result;
        }

        /// <summary>
        /// Quotes and comma-joins ids for an IN list, so {A, B} gives 'A','B'. An empty array
        /// throws, because Substring then gets length -1.
        /// </summary>
        public static string FormatInCondString(string[] sInput) {
            string idString = sInput.Aggregate(string.Empty, (current, sId) => current + ("'" + sId + "',"));
            idString = idString.Substring(0, idString.Length - 1);
            return idString;
        }

        /// <summary>
        /// Returns midnight on the last day of dt's month; the time of day is dropped.
        /// </summary>
        public static DateTime GetLastDayOfMonth(DateTime dt) {
            int lastDayInTheMonth = DateTime.DaysInMonth(dt.Year, dt.Month);
            return new DateTime(dt.Year, dt.Month, lastDayInTheMonth);
        }

        /// <summary>
        /// Adds text columns sMonth (MM) and sYear (yyyy), taken from each row's MEDICAL_DATE, so
        /// the table needs a MEDICAL_DATE column. Calling it twice on the same table throws on the
        /// duplicate column names.
        /// </summary>
        public static void AddFilterColumn(ref System.Data.DataTable dt) {
            System.Data.DataColumn dcMonth = new System.Data.DataColumn("sMonth", typeof(string));
            System.Data.DataColumn dcYear = new System.Data.DataColumn("sYear", typeof(string));

            if (dt != null) {
                dt.Columns.Add(dcMonth);
                dt.Columns.Add(dcYear);

                for (int i = 0; i < dt.Rows.Count; i++) {
                    dt.Rows[i]["sMonth"] = ConvertUtil.ConvertObjToDateTime(dt.Rows[i]["MEDICAL_DATE"]).ToString("MM");
                    dt.Rows[i]["sYear"] = ConvertUtil.ConvertObjToDateTime(dt.Rows[i]["MEDICAL_DATE"]).ToString("yyyy");
                }
            }
        }

        /// <summary>
        /// Reads the DefaultTemplate XML and returns each row's UseField untrimmed, whereas
        /// GetColumns trims it.
        /// </summary>
        public static List<string> GetSystemColumns() {
            string sPath = PathHelper.AssembleTemplatePath("DefaultTemplate");
            DataSet ds = new DataSet(); ds.ReadXml(sPath);
            System.Data.DataTable dt = ds.Tables[0];

            List<string> columns = new List<string>();
            if (dt != null && dt.Rows.Count > 0) {
                columns.AddRange(dt.Rows.Cast<System.Data.DataRow>().Select(dr => dr["UseField"].ToString()));
            }
            return columns;
        }

        /// <summary>
        /// Returns the column names only when the table has at least one row. A null or empty table
        /// gives null, even if it has columns.
        /// </summary>
        public static List<string> GetColumnsFromTable(System.Data.DataTable dt) {
            var columns = new List<string>();

            if (dt != null && dt.Rows.Count > 0) {
                columns.AddRange(dt.Columns.Cast<System.Data.DataColumn>().Select(dc => dc.ColumnName));
                return columns;
            }

            return null;
        }

        /// <summary>
        /// Converts the template rows to ControlProperties and returns the FieldName of those whose
        /// FieldType is SelectAttachFileForm, or null when there are none.
        /// </summary>
        public static List<string> GetFileUploadColumn(DataView dvTemplate) {
            IEnumerable<ControlProperties> items = dvTemplate.Table.ToCollection<ControlProperties>().ToArray().Where(m => m.FieldType == ControlTypeEnum.SelectAttachFileForm);
            if (items.Any()) {
                var columns = new List<string>();
                foreach (var m in items) {
                    columns.Add(m.FieldName);
                }
                return columns;
            }

            return null;
        }

        /// <summary>
        /// Computes the age in years, months and days up to now by subtracting field by field and
        /// borrowing. Example: birth day 20 and today day 5 in a 30-day month give days of -15,
        /// which becomes 15 with one month borrowed. Months still below zero then get 12 added and
        /// borrow a year. Borrowed days come from the current month's length.
        /// </summary>
        public static void CalculateAge(DateTime adtDateOfBirth, out int noOfYears, out int noOfMonths, out int noOfDays) {

            //calculate base on current date
            DateTime adtToday = DateTime.Now;

            noOfDays = adtToday.Day - adtDateOfBirth.Day;
            noOfMonths = adtToday.Month - adtDateOfBirth.Month;
            noOfYears = adtToday.Year - adtDateOfBirth.Year;

            if (noOfDays < 0) {
                noOfDays = noOfDays + DateTime.DaysInMonth(adtToday.Year, adtToday.Month);
                noOfMonths = noOfMonths - 1;
            }

            if (noOfMonths < 0) {
                noOfMonths = noOfMonths + 12;
                noOfYears = noOfYears - 1;
            }

        }

        /// <summary>
        /// Uses the same borrowing as the three-part overload, but returns only the year count.
        /// </summary>
        public static void CalculateAge(DateTime adtDateOfBirth, out int noOfYears) {

            //calculate base on current date
            DateTime adtToday = DateTime.Now;

            int noOfDays = adtToday.Day - adtDateOfBirth.Day;
            int noOfMonths = adtToday.Month - adtDateOfBirth.Month;
            noOfYears = adtToday.Year - adtDateOfBirth.Year;

            if (noOfDays < 0) {
                noOfDays = noOfDays + DateTime.DaysInMonth(adtToday.Year, adtToday.Month);
                noOfMonths = noOfMonths - 1;
            }

            if (noOfMonths < 0) {
                noOfMonths = noOfMonths + 12; noOfYears = noOfYears - 1;
            }

            noOfYears = noOfMonths >= 0 && noOfDays >= 0 ? noOfYears : noOfYears - 1;

        }

        /// <summary>
        /// Counts whole years from date up to today. Each step adds years to the original start, so
        /// a date that AddYears clamps (29 February in a non-leap year becomes 28 February) does
        /// not drift. A date after today gives 0.
        /// </summary>
        public static void CalculateAnniversary(DateTime date, DateTime today, out int years) {
            years = 0;
            var start = date;

            while (date <= today) {
                date = start.AddYears(years + 1);
                if (date <= today) {
                    years = years + 1;
                }
            }
        }

        /// <summary>
        /// Month version of CalculateAnniversary. It adds months to the original start, so a start
        /// on the 31st is checked against each month's clamped last day. A date after today gives
        /// 0, and the value passed in through ref is ignored.
        /// </summary>
        public static void CalculateContractMonth(DateTime date, DateTime today, ref int months) {

            months = 0;
            var start = date;

            while (date <= today) {
                date = start.AddMonths(months + 1);
                if (date <= today) {
                    months = months + 1;
                }
            }
        }

        /// <summary>
        /// Returns the employee number held in LoginSession.
        /// </summary>
        public static string GetCurrentUser() {
            return LoginSession.EmpNo;
        }

        /// <summary>
        /// Writes one line per page action to eClaim.New/EMAILLOG/event.log under the web root when
        /// EClaimSession.LogPageEvent is on. Each line holds the session's unikey, a microsecond
        /// timestamp, the company, the employee number and the action. A blank line goes before the
        /// first entry of a session and whenever unikey changes; storekey remembers the last unikey
        /// seen.
        /// </summary>
        public static void LogPageEvent(string action) {
            bool isLogEnable = EClaimSession.LogPageEvent;
            if (!isLogEnable) return;
            var unikey = System.Web.HttpContext.Current.Session["unikey"] as string;
            var path = System.Web.HttpContext.Current.Server.MapPath("~/eClaim.New/EMAILLOG/event.log");
            var dt = DateTime.Now;
            var content = unikey + " " + dt.ToString("yyyy/MM/dd HH:mm:ss.ffffff", System.Globalization.CultureInfo.InvariantCulture);
            content += " " + LoginSession.Company + " " + LoginSession.EmpNo +" " +action;
            content += Environment.NewLine;

            if (System.Web.HttpContext.Current.Session["storekey"] == null)
            {
                System.Web.HttpContext.Current.Session["storekey"] = unikey;
                System.IO.File.AppendAllText(path, Environment.NewLine);
            }
            else
            {
                if (!string.IsNullOrEmpty(unikey))
                {
                    if (!System.Web.HttpContext.Current.Session["storekey"].ToString().Equals(unikey))
                    {
                        System.Web.HttpContext.Current.Session["storekey"] = unikey;
                        System.IO.File.AppendAllText(path, Environment.NewLine);
                    }
                }
            }

            System.IO.File.AppendAllText(path, content);
        }

        /// <summary>
        /// Returns the sAccountCode of the first mapping whose sClaimType matches the row's trimmed
        /// MEDICAL_CODE, or null when none matches.
        /// </summary>
        public static string GetAccCodeDebit(System.Data.DataRow dr, List<GLMappingItem> lst) {
            return lst.Where(x => x.sClaimType.EqualsIgnoreCase(dr["MEDICAL_CODE"].ToString().Trim())).Select(x => x.sAccountCode).FirstOrDefault();
        }

        /// <summary>
        /// Does the same lookup as GetAccCodeDebit but returns sAddtionalAcctCode.
        /// </summary>
        public static string GetAccCodeCredit(System.Data.DataRow dr, List<GLMappingItem> lst) {
            return lst.Where(x => x.sClaimType.EqualsIgnoreCase(dr["MEDICAL_CODE"].ToString().Trim())).Select(x => x.sAddtionalAcctCode).FirstOrDefault();
        }

        /// <summary>
        /// Returns the first CODE whose trimmed MAPCODE equals tax exactly (case-sensitive, with
        /// tax itself untrimmed), or null.
        /// </summary>
        public static string GetTaxGlCode(System.Data.DataTable dt, string tax) {
            return dt.AsEnumerable().Where(x => x.Field<string>("MAPCODE").Trim().Equals(tax)).Select(x => x.Field<string>("CODE")).FirstOrDefault();
        }

        /// <summary>
        /// Returns the first CODE whose trimmed COMPANY_CODE equals company exactly, or null.
        /// </summary>
        public static string GetIntercoCode(System.Data.DataTable dt, string company) {
            return dt.AsEnumerable().Where(x => x.Field<string>("COMPANY_CODE").Trim().Equals(company)).Select(x => x.Field<string>("CODE")).FirstOrDefault();
        }

        /// <summary>
        /// Turns stored condition rows into a WHERE fragment with one named parameter per row. Each
        /// parameter name is the column name plus the row index, so two rows on DEPT use DEPT0 and
        /// DEPT1. For SQL Server, LeftFlag "(", ColumnName DEPT, OperateFlag "=", RightFlag ")" and
        /// RelType AND give "( [DEPT] = " + ParamSyntax + "DEPT0 ) AND". Values go into dnParam,
        /// which throws on a key it already holds. A null or empty table gives an empty string.
        /// </summary>
        public static string GetSqlQuery(ref DbConnect dbConn, System.Data.DataTable dtBuilder, ref Dictionary<string, object> dnParam) {
            string query = string.Empty;
            if (dtBuilder != null && dtBuilder.Rows.Count > 0) {
                for (int i = 0; i < dtBuilder.Rows.Count; i++) {
                    if (dbConn.DbSource.Equals((int)DbConnect.DataBaseSyntax.DB_SQLSERVER)) {
                        dnParam.Add(dtBuilder.Rows[i]["ColumnName"].ToString().Trim() + i, dtBuilder.Rows[i]["FieldValue"].ToString().Trim());
                        query += dtBuilder.Rows[i]["LeftFlag"].ToString().Trim() + " [" + dtBuilder.Rows[i]["ColumnName"].ToString().Trim() + "] " + dtBuilder.Rows[i]["OperateFlag"].ToString().Trim() + " " +
                                                dbConn.ParamSyntax + dtBuilder.Rows[i]["ColumnName"].ToString().Trim() + i + " " + dtBuilder.Rows[i]["RightFlag"].ToString().Trim() + " " +
                            ((dtBuilder.Rows[i]["RelType"].ToString().Trim().Equals("AND") || dtBuilder.Rows[i]["RelType"].ToString().Trim().Equals("OR")) ? dtBuilder.Rows[i]["RelType"].ToString().Trim() : "");
                    }

                    else {
                        // The other syntax reads STATUS, FIELD, OP, VALUE, STATUS2 and RELATION,
                        // and appends RELATION whatever it holds; the SQL Server branch keeps
                        // RelType only when it is AND or OR.
                        dnParam.Add(dtBuilder.Rows[i]["FIELD"].ToString().Trim() + i, dtBuilder.Rows[i]["VALUE"].ToString().Trim());
                        query += dtBuilder.Rows[i]["STATUS"].ToString().Trim() + " [" + dtBuilder.Rows[i]["FIELD"].ToString().Trim() + "] " + dtBuilder.Rows[i]["OP"].ToString().Trim() + " " +
                                                dbConn.ParamSyntax + dtBuilder.Rows[i]["FIELD"].ToString().Trim() + i + " " + dtBuilder.Rows[i]["STATUS2"].ToString().Trim() + " " + dtBuilder.Rows[i]["RELATION"].ToString().Trim();
                    }
                }
            }
            return query;
        }

        public static string GetAdminQuery(ref DbConnect dbConn, ref Dictionary<string, object> dnParameter, string sLoginUser) {
            Dictionary<string, object> dictAdmin = new Dictionary<string, object>() { { "PARAM", sLoginUser.Trim() + "@dm" } };
            string sql;
            if (dbConn.DbSource.Equals((int)DbConnect.DataBaseSyntax.DB_SQLSERVER)) {
                sql = "SELECT Q.LeftFlag,Q.OperateFlag,Q.FieldValue,Q.ColumnName,Q.RightFlag,Q.RelType \r\n                                    FROM ReportDetail Q,E_SETUP0 E \r\n                                    WHERE E.PARAM = " + dbConn.ParamSyntax + "PARAM ";
                sql += "AND CAST(E.MEMO AS CHAR) = CAST(Q.ReportId AS CHAR) ";
                sql += "ORDER BY Q.ID";
            }
            else {
                sql = "SELECT Q.STATUS,Q.OP,Q.VALUE,Q.FIELD,Q.STATUS2,Q.RELATION \r\n                                    FROM QUERY Q,E_SETUP0 E \r\n                                    WHERE E.PARAM = " + dbConn.ParamSyntax + "PARAM ";
                sql += "AND E.MEMO = Q.CODE ";
                sql += "ORDER BY Q.ID";
            }

            if (!dbConn.OpenTable(sql, false, "dtAdminUser", dictAdmin))
                return null;

            System.Data.DataTable dtHrUser = dbConn.dbDataSet.Tables["dtAdminUser"];
            return GetSqlQuery(ref dbConn, dtHrUser, ref dnParameter);
        }
        public static string GetGlQuery(ref DbConnect dbConn, ref Dictionary<string, object> dnParameter, string sLoginUser) {
            Dictionary<string, object> dictGL = new Dictionary<string, object>() { { "PARAM", sLoginUser.Trim() + "@gl" } };
            string sql;
            if (dbConn.DbSource.Equals((int)DbConnect.DataBaseSyntax.DB_SQLSERVER)) {
                sql = "SELECT Q.LeftFlag,Q.OperateFlag,Q.FieldValue,Q.ColumnName,Q.RightFlag,Q.RelType \r\n                                    FROM ReportDetail Q,E_SETUP0 E \r\n                                    WHERE E.PARAM = " + dbConn.ParamSyntax + "PARAM ";
                sql += "AND CAST(E.MEMO AS CHAR) = CAST(Q.ReportId AS CHAR) ";
                sql += "ORDER BY Q.ID";
            }

            else {
                sql = "SELECT Q.STATUS,Q.OP,Q.VALUE,Q.FIELD,Q.STATUS2,Q.RELATION \r\n                                    FROM QUERY Q,E_SETUP0 E \r\n                                    WHERE E.PARAM = " + dbConn.ParamSyntax + "PARAM ";
                sql += "AND E.VALUE = Q.CODE ";
                sql += "ORDER BY Q.ID";
            }

            if (!dbConn.OpenTable(sql, false, "dtGlUser", dictGL))
                return null;

            System.Data.DataTable dtHrUser = dbConn.dbDataSet.Tables["dtGlUser"];
            return GetSqlQuery(ref dbConn, dtHrUser, ref dnParameter);
        }
        /// <summary>
        /// Renders every row and column, with column names as headers. Cells are HTML-encoded, and
        /// Doubles are formatted with EClaimSession.ExgRateDecimalPoint. tableclass is appended to
        /// the popup_table class. Unlike ConvertToHtmlFile, there is no row cap and no date
        /// formatting.
        /// </summary>
        public static string ConvertDataTableToHTML(this System.Data.DataTable dt,string tableclass="") {
            string html = "<table class='popup_table " + tableclass + "' border=1 cellspacing=0>";
            
            //add header row
            html += "<tr class='popup_table_header'>";

            for (int i = 0; i < dt.Columns.Count; i++) {
                html = html + "<th>" + dt.Columns[i].ColumnName + "</th>";
            }
            html += "</tr>";

            //add rows
            for (int i = 0; i < dt.Rows.Count; i++) {
                html += "<tr class='popup_table_detail_alternative'>";
                for (int j = 0; j < dt.Columns.Count; j++) {
                    string sValue = dt.Rows[i][j].ToString();
                    if (dt.Rows[i][j].GetType().Name == "Double")
                        sValue = DataFormat.GetDoubleFormat(sValue, "", EClaimSession.ExgRateDecimalPoint);

                    html = html + "<td>" + System.Web.HttpUtility.HtmlEncode(sValue) + "</td>";
                }
                html += "</tr>";
            }


            //close table
            html += "</table>";

            return html;
        }
    }
}

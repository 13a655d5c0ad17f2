/*
 * Serves claim templates stored as XML files and the claim code records that name them, and turns
 * claim data into HTML tables. A claim code's CODE record in category MED gives its template file.
 * GetTemplate loads that file's Template table sorted and filtered, and other methods build empty
 * claim tables, drop-down column lists and file-upload field lists from it. The detailed
 * ToHtmlFile renders each cell through GetFieldText, which formats the value by its type and, for
 * drop-down columns, swaps a stored code for its description from DropDownListManager. The
 * GetTemplateEntitlement methods return empty tables with fixed column layouts.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Net;
using System.Text;
using Lorrerex.Misc;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.Claim.Business.Handlers;

using Lorrerex.Solution.Claim.Core.Entities;
using Lorrerex.Solution.Claim.Core.Params;
using Lorrerex.Solution.Claim.Core.Tokens;
using Lorrerex.Solution.Claim.Core.Utils;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Managers;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;
using static Lorrerex.Solution.Claim.Core.Resource;
using Lorrerex.Solution.Claim.Core.Items;
using Lorrerex.Solution.Claim.Core;
using CodeEntity = Lorrerex.Solution.Claim.Core.Entities.CodeEntity;
using CodeParam = Lorrerex.Solution.Claim.Core.Params.CodeParam;
using Extensions = Lorrerex.Misc.Extensions;
namespace Lorrerex.Solution.Claim.Business.Managers
{
    public class TemplateManager : BaseManager
    {
        #region Constructors

        public TemplateManager(CredentialToken credentialToken) : base(credentialToken) { }

        public TemplateManager(CredentialToken credentialToken, ClaimToken claimToken) : base(credentialToken, claimToken) { }

        #endregion

        #region Methods

        /// <summary>
        /// Reads the CODE record for the claim code in category MED and returns its TemplateFile.
        /// </summary>
        public string GetTemplateFileName(string claimCode)
        {
            var param = new CodeParam { Field = CodeParam.Fields.All };
            param.Query.Code = claimCode;
            param.Query.Category = "MED";
            return GetEntity<CodeEntity, CodeParam>(param).TemplateFile;
        }

        public string GetTemplateUniqueKey(string claimCode)
        {
            var schName = GetTemplateFileName(claimCode);
            // The extension is removed before the key is derived, so "X.xml" and "X" give the same
            // key.
            return TemplateUtil.GetUniqueKey(Path.GetFileNameWithoutExtension(schName));
        }

        /// <summary>
        /// Turns one cell into display text. It first formats the raw value by its runtime type. If
        /// the column is one of the given drop-down columns, it then looks for a matching code in
        /// the drop-down source chosen from the template and, when one is found, uses that entry's
        /// DESC instead.
        /// </summary>
        public string GetFieldText(DataView dvTemplate, DataRow dr, List<string> columns, 
            string columnName, string empNo, string claimCode, string subClaim)
        {
            string columnText;
            switch (dr[columnName].GetType().Name)
            {
                case "DateTime":
                    var d1 = Extensions.ToDateTime(dr[columnName]);
                    // For DateTime values the column name decides the format. A name containing
                    // "time" in any case, such as START_TIME, gives HH:mm. Any other name gives
                    // dd/MM/yyyy, and DateTime.MinValue becomes an empty string.
                    columnText = columnName.IndexOf("time", StringComparison.OrdinalIgnoreCase) < 0
                        ? d1 != DateTime.MinValue ? 
                            FormatUtil.GetDateTimeFormat(Extensions.ToDateTime(dr[columnName]), "dd/MM/yyyy") : string.Empty
                        : FormatUtil.GetDateTimeFormat(Extensions.ToDateTime(dr[columnName]), "HH:mm");
                    break;
                case "Double":
                    // The number of decimals comes from ClaimToken, so this manager needs a claim
                    // token to format Double values.
                    columnText = FormatUtil.GetDoubleFormat(dr[columnName].ToString(), columnName, ClaimToken.ExgRateDecimalPoint);
                    break;
                case "Boolean":
                    columnText = Extensions.ToBoolean(dr[columnName]) ? "Yes" : "No";
                    break;
                case "Time":
                    columnText = FormatUtil.GetDateTimeFormat(Extensions.ToDateTime(dr[columnName]), "HH:mm");
                    break;
                default:
                    columnText = Extensions.ToTrim(dr[columnName]);
                    break;
            }

            if (columns != null && columns.Contains(columnName))
            {
                var filterColumn = string.Empty;

                var paramter = new Dictionary<string, object>
                {
                    {"EmpNo", empNo},
                    {"ClaimCode", claimCode},
                    {"SubClaim", subClaim}
                };

                // ToTable copies only the rows the view currently shows. GetDropDownColumn clears
                // its own row filter for this reason, so the full template is searched here.
                var table = dvTemplate.ToTable();

                // A template row for this column that is not ParentChild gives the drop-down
                // category directly in SelectCat. It is used only when the cell has a value.
                var tvFld = new DataView(table) {RowFilter = "UseField='" + columnName + "' and FieldType <> 'ParentChild'"};
                if (tvFld.Count > 0)
                {
                    if (!string.IsNullOrEmpty(dr[columnName].ToString()))
                        filterColumn = Extensions.ToTrim(tvFld[0].Row["SelectCat"]);
                }
                var tvHideFields = new DataView(table) {RowFilter = "UseField='" + columnName + "' and FieldType = 'ParentChild'"};

                DataView dvValue;
                if (tvHideFields.Count > 0)
                {
                    if (!string.IsNullOrEmpty(dr[columnName].ToString()))
                    {
                        // For a ParentChild field, SelectCat is a ';' list. If the column equals
                        // the second item, the first item is the category; otherwise the fourth
                        // item is used. For example, with "A;B;C;D" column B uses A and any other
                        // column uses D.
                        var hideFieldsArr = Extensions.ToTrim(tvHideFields[0].Row["SelectCat"]).Split(';');
                        filterColumn = columnName == hideFieldsArr[1] ? hideFieldsArr[0] : hideFieldsArr[3];
                    }
                }
                dvValue = new DataView();

                // An EE_DEP column with no category found falls back to the FAMILY list. Any other
                // column with an empty category gets null from GetDropDownList and keeps its
                // formatted text.
                if (columnName == "EE_DEP" && string.IsNullOrEmpty(filterColumn))
                    dvValue = GetDropDownList("FAMILY", claimCode, paramter);
                else
                    dvValue = GetDropDownList(filterColumn, claimCode, paramter);

                if (dvValue != null)
                {
                    // The value's quotes are doubled for the row filter literal. When no code
                    // matches, the type-formatted text is kept.
                    dvValue.RowFilter = "CODE='" + Extensions.ToTrim(dr[columnName]).Replace("'", "''") + "'";
                    if (dvValue.Count > 0) columnText = Extensions.ToTrim(dvValue[0].Row["DESC"]);
                }
            }

            return columnText;
        }

        public DataTable GetLayoutTable(string role, string type, string table)
        {
            var param = new LayoutParam { Query = { Module = "Claim", Role = role, Type = type, TableName = table } };
            return Get<LayoutEntity>(param);
        }

    #region Template

        /// <summary>
        /// Returns an empty table with one string column for each template field, in ColNumInt
        /// order, or null when the filtered template has no rows. A UseField that appears twice
        /// makes Columns.Add throw.
        /// </summary>
        public DataTable GetClaimTable(string fileName, string filterBy)
        {
            var dt = GetTemplate(fileName, "ColNumInt", filterBy);
            if (dt != null && dt.Rows.Count > 0)
            {
                var tableV = new DataTable();
                foreach (DataRow dr in dt.Rows)
                {
                    tableV.Columns.Add(Extensions.ToTrim(dr["UseField"]), typeof (string));
                }
                return tableV;
            }
            return null;
        }

        /// <summary>
        /// Reads the XML file's Template table through a view sorted and filtered as given. ToTable
        /// then returns only the visible rows, in sorted order.
        /// </summary>
        public DataTable GetTemplate(string fileName, string sortBy = "ColNumInt", string filterBy="")
        {
            var dsTemplate = XmlUtil.GetXml(fileName);
            var dvTemplate = DataUtil.TemplateDv(dsTemplate.Tables["Template"], sortBy, filterBy);

            return dvTemplate.ToTable();
        }

        public DataTable GetTemplateAll()
        {
            var param = new CodeParam { Field = CodeParam.Fields.All };
            param.Query.Category = "MED";

            return Get<CodeEntity, CodeParam>(param);
        }

        public DataTable GetTemplateTravel()
        {
            var param = new CodeParam { Field = CodeParam.Fields.All };
            param.Query.Category = "MED";
            // Unlike GetTemplateAll, this also requests the IsRequestForm and IsRequestExpForm
            // flags on the MED code query.
            param.Query.IsRequestForm = true;
            param.Query.IsRequestExpForm = true;
            return Get<CodeEntity, CodeParam>(param);
        }

        public DataTable GetTemplateEntitlement()
        {
            var tb = new DataTable();
            var col = new DataColumn[2];
            col[0] = new DataColumn("MAX_CLAIM", typeof(double));
            col[1] = new DataColumn("CLAIM_CODE", typeof(string));
            tb.Columns.Add(col[0]);
            tb.Columns.Add(col[1]);
            return tb;
        }

        /// <summary>
        /// With isReport, Block Year is int and the amount columns are double. Otherwise those
        /// columns are strings. Entitlement is always a string. isAppendEmpCol adds four employee
        /// and department columns after the eighteen fixed ones.
        /// </summary>
        public DataTable GetTemplateEntitlement(bool isAppendEmpCol, bool isReport)
        {
            var tb = new DataTable();
            var col = new DataColumn[18];
            col[0] = new DataColumn("Claim Code", typeof(string));
            col[1] = new DataColumn("Claim Description", typeof(string));
            col[2] = new DataColumn("Benefit Scheme", typeof(string));
            col[3] = new DataColumn("Range Type", typeof(string));
            col[4] = new DataColumn("Block Year", isReport?typeof(int):typeof(string));
            col[5] = new DataColumn("Start Date", typeof(DateTime));
            col[6] = new DataColumn("End Date", typeof(DateTime));
            col[7] = new DataColumn("Dependant Type", typeof (string));
            col[8] = new DataColumn("Dependant Name", typeof (string));
            col[9] = new DataColumn("Dependant Nric", typeof (string));
            col[10] = new DataColumn("Dependant Relationship", typeof (string));
            col[11] = new DataColumn("Entitlement", typeof(string));
            col[12] = new DataColumn("YTD Used", isReport ? typeof(double) : typeof(string));
            col[13] = new DataColumn("Current Month Used", isReport ? typeof(double) : typeof(string));
            col[14] = new DataColumn("Balance", isReport?typeof(double):typeof(string));
            col[15] = new DataColumn("Pending", isReport?typeof(double):typeof(string));
            col[16] = new DataColumn("Bring Forward", isReport?typeof(double): typeof(string));
            col[17] = new DataColumn("Bonus", isReport?typeof(double): typeof(string));
            foreach (var c in col)
            {
                tb.Columns.Add(c);
            }

            if (isAppendEmpCol)
            {
                tb.Columns.Add(new DataColumn("EMP_NO", typeof (string)));
                tb.Columns.Add(new DataColumn("EMP_NAME", typeof (string)));
                tb.Columns.Add(new DataColumn("DEPARTMENT_CODE", typeof(string)));
                tb.Columns.Add(new DataColumn("DEPARTMENT_DESC", typeof(string)));
            }
            return tb;
        }

        public DataTable GetTemplateSubClaimEntitlement()
        {
            var tb = new DataTable();
            tb.Columns.Add("Claim Code", typeof(string));
            tb.Columns.Add("Sub Claim Code", typeof(string));
            tb.Columns.Add("Sub Claim Description", typeof(string));
            tb.Columns.Add("Method", typeof(string));
            tb.Columns.Add("Entitlement", typeof(string));
            tb.Columns.Add("Used", typeof(string));
            tb.Columns.Add("Balance", typeof(string));

            return tb;
        }

        public DataSet GetTemplateByClaimCode(string path, string claimCode)
        {
            var param = new CodeParam { Field = CodeParam.Fields.All };
            param.Query.Code = claimCode;
            param.Query.Category = "MED";
            var entity = GetEntity<CodeEntity, CodeParam>(param);
            // The path is joined by plain concatenation, so it must already end with a separator.
            // For example "C:\t\" plus "ABC" gives "C:\t\ABC.xml".
            var fileName = path + entity.TemplateFile + ".xml";
            return XmlUtil.GetXml(fileName);
        }

        /// <summary>
        /// Returns null for an empty category, so callers must check for null before filtering the
        /// result.
        /// </summary>
        public DataView GetDropDownList(string category, string claimCode, Dictionary<string, object> prms)
        {
            if (!string.IsNullOrEmpty(category))
            {
                var dropDownList = new DropDownListManager(CredentialToken, ClaimToken);
                var dv = dropDownList.Get(category, claimCode, prms);
                return dv;
            }
            return null;
        }

        /// <summary>
        /// Builds a compact HTML table, or returns null for a null or empty table. isReceipt picks
        /// one of two sets of CSS class names. isMailTemplate uses td header cells and one fixed
        /// row class in place of alternating row classes.
        /// </summary>
        public string ToHtmlFile(DataTable dt,int exgRateDecimalPoint, bool isReceipt = false, bool isMailTemplate = false)
        {
            if (dt != null && dt.Rows.Count > 0)
            {
                var t = isReceipt ? "test6" : "test5";
                var t6 = isReceipt ? "test7" : "test8";
                var t7 = isReceipt ? "test9" : "test10";
                var t8 = isReceipt ? "test11" : "test12";
                var j = 0;

                var sbHtml = new StringBuilder();
                var tdTemplate = !isMailTemplate ? "<th>{0}</th>" : "<td>{0}</td>";
                sbHtml.Append("<table class='" + t + "'>");
                sbHtml.Append("<thead><tr class='" + t6 + "'>");
                foreach (DataColumn dr in dt.Columns)
                {
                    sbHtml.Append(string.Format(tdTemplate, dr.Caption));
                }
                if (dt.Columns.Count == 0)
                {
                    sbHtml.Append("<td></td>");
                }

                sbHtml.Append("</tr></thead><tbody>");

                foreach (DataRow dr in dt.Rows)
                {
                    j++;
                    // The counter is incremented before this check, so the loop stops at the tenth
                    // row and at most nine rows are written.
                    if (j == 10)
                    {
                        break;
                    }
                    if (!isMailTemplate)
                        sbHtml.Append(j % 2 == 1 ? "<tr>" : "<tr class='" + t8 + "'>");
                    else
                        sbHtml.Append("<tr class='test14'>");

                    foreach (var col in from DataColumn dc in dt.Columns select dc.ColumnName)
                    {
                        sbHtml.Append("<td class='" + t7 + "'>");
                        var columnText = dr[col].ToString();
                        // Only DateTime, Double and Time values are reformatted; every other value
                        // uses ToString. All text is HTML-encoded before it is appended.
                        switch (dr[col].GetType().Name)
                        {
                            case "DateTime":
                                columnText = FormatUtil.GetDateTimeFormat(Extensions.ToDateTime(dr[col]), "dd/MM/yyyy");
                                break;
                            case "Double":
                                columnText = FormatUtil.GetDoubleFormat(dr[col].ToString(), col, exgRateDecimalPoint);
                                break;
                            case "Time":
                                columnText = FormatUtil.GetDateTimeFormat(Extensions.ToDateTime(dr[col]), "HH:mm");
                                break;
                        }
                        sbHtml.Append(WebUtility.HtmlEncode(columnText));

                        sbHtml.Append("</td>");
                    }
                    if (dt.Columns.Count == 0)
                        sbHtml.Append("<td></td>");
                    sbHtml.Append("</tr>");
                }
                sbHtml.Append("</tbody></table>");
                return sbHtml.ToString();
            }
            return null;
        }

        /// <summary>
        /// Renders claim rows as an HTML table, setting MEDICAL_CODE to the claim code on every
        /// row. The first entry of headers and column 0 are skipped. When showFooter is set, a
        /// &lt;#FOOTER&gt; marker is left in tfoot for the caller to replace.
        /// </summary>
        public string ToHtmlFile(DataTable dt, string empNo, string transNo, string claimCode, string templatName, 
            string[] headers, string[] aligns, bool showFooter, bool isReceipt, bool isTravelRequest = false)
        {
            string columnName;
            if (!dt.Columns.Contains("MEDICAL_CODE"))
            {
                columnName = "MEDICAL_CODE";
                var dataColumn = new DataColumn(columnName, typeof (string));
                dt.Columns.Add(dataColumn);
                // The added MEDICAL_CODE column is moved to position 0, so the cell loop, which
                // starts at column 1, does not render it.
                dataColumn.SetOrdinal(0);
                dt.Columns["MEDICAL_CODE"].Caption = "Claim Code";
            }
            else
            {
                columnName = "MEDICAL_CODE";
                dt.Columns["MEDICAL_CODE"].Caption = "Claim Code";
            }

            var sbHtml = new StringBuilder();

            sbHtml.Append("<table class='test1'>");
            sbHtml.Append("<thead>");
            sbHtml.Append("<tr class='test2'>");

            for (var i = 1; i < headers.Length; i++)
            {
                var s = headers[i];
                sbHtml.Append(string.Format("<th>{0}</th>", s));
            }

            sbHtml.Append("</tr></thead><tbody>");

            DataView dvTemplate = null;
            List<string> dropDownColumns = null;

            if (dt.Rows.Count > 0)
            {
                // The template view and its drop-down columns are loaded only when there are rows
                // to render.
                dvTemplate = TemplateUtil.GetXmlTemplateView(templatName);
                dropDownColumns = GetDropDownColumn(dvTemplate);
            }

            for (var j = 0; j < dt.Rows.Count; j++)
            {
                var dr = dt.Rows[j];
                if (!string.IsNullOrEmpty(columnName))
                    dr[columnName] = claimCode;

                sbHtml.Append(j % 2 == 1 ? "<tr class='test3'>" : "<tr class='test4'>");

                for (var i = 1; i < dt.Columns.Count; i++)
                {

                    var dc = dt.Columns[i];
                    sbHtml.Append("<td align='center'>");

                    var columnName1 = dc.ColumnName;
                    // The sub-claim comes from a SUBCODE column when the table has one. It is
                    // passed on to the drop-down lookup.
                    var subClaim = dt.Columns.Contains("SUBCODE") 
                        ? Extensions.ToTrim(dt.Rows[j]["SUBCODE"]) : "";
                    var headerText = GetFieldText(dvTemplate, dr, dropDownColumns, columnName1, 
                        empNo, claimCode, subClaim);
                    // Empty text becomes &nbsp; so the cell still renders. Any other text is
                    // HTML-encoded.
                    var columnText = string.IsNullOrEmpty(headerText) ? "&nbsp;" : WebUtility.HtmlEncode(headerText);
                    sbHtml.Append(columnText);
                    sbHtml.Append("</td>");
                }
                sbHtml.Append("</tr>");
            }
            sbHtml.Append("</tbody>");
            if (showFooter)
            {
                sbHtml.Append("<tfoot><#FOOTER></tfoot>");
            }
            sbHtml.Append("</table>");

            return sbHtml.ToString();
        }

        /// <summary>
        /// Returns the UseField names of DropDown, Expense and ParentChild template rows, or null
        /// when there are none. The row filter is applied to the caller's own view and then
        /// cleared, which leaves that view unfiltered.
        /// </summary>
        public List<string> GetDropDownColumn(DataView dv)
        {
            List<string> dropDownColumns = null;
            if (dv != null)
            {
                var tv = dv;
                tv.RowFilter = "FieldType = 'DropDown' or FieldType = 'Expense' or FieldType = 'ParentChild'";
                if (tv.Count > 0)
                {
                    dropDownColumns = new List<string>();
                    for (var i = 0; i < tv.Count; i++)
                        dropDownColumns.Add(Extensions.ToTrim(tv[i].Row["UseField"]));
                }
                tv.RowFilter = null;
            }
            return dropDownColumns;
        }

        public List<string> GetFileUploadColumn(DataView dv)
        {
            var dt = dv.Table;
            // The template rows are mapped to control properties, and the field names of
            // FileUpload controls are returned, or null when there are none. dv.Table is the whole
            // underlying table, so the view's current filter has no effect here.
            var ctrlProps = dt.ToCollection<ControlPropertiesItem>();
            var ctrlFileUploads = ctrlProps.Where(item => item.Type == ControlMode.FileUpload).ToList();

            return ctrlFileUploads.Any() ? ctrlFileUploads.Select(controlPropertiese => controlPropertiese.FieldName).ToList() : null;
        }
        #endregion

        #endregion
    }
}

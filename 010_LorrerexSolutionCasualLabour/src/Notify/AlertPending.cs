/*
 * Builds the pending-alert email for one recipient: the address and name come from the base
 * class's employee maps, and the body's Tables value is an HTML table built by GetData. GetData
 * reads the layout named by the item's LayoutValue, keeps the rows for the caller's role or else
 * the role-less defaults, and fetches transaction data through the shared NotifyHandler. It then
 * narrows that data to the item's transaction IDs and fills marked columns from employee records
 * and code lookups. Each row is rendered with dates shortened and one-letter statuses spelled out.
 * GetViewBag calls GetData with the notifier's own credential.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net;
using Lorrerex.Misc;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.CasualLabour.Handlers;
using Lorrerex.Solution.CasualLabour.Items;
using Lorrerex.Solution.CasualLabour.Tokens;
using Lorrerex.Solution.Shared;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Interfaces;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.CasualLabour.Notify
{
    public class AlertPending : Shared.Notify.BaseNotify
    {
        public AlertPending(CredentialToken credential)
            : base(credential)
        {

        }

        public AlertPending(CredentialToken credential, CasualLabourToken token)
            : base(credential, token)
        {

        }

        public override string GetTo(IItem iitem)
        {
            var item = (NotifyItem)iitem;
            // The address is found by the recipient's employee number in the base class's EmpEmail
            // map.
            return this.EmpEmail[item.Recipient.EmpNo];
        }

        public override string GetCc(IItem iitem)
        {
            return string.Empty;
        }

        public override object GetViewBag(IItem iitem)
        {
            var item = (NotifyItem)iitem;
            dynamic viewBag = base.GetViewBag(iitem);
            // The display name comes from the alias map, keyed the same way as the address lookup
            // in GetTo.
            viewBag.EmpName = base.EmpAliasName[item.Recipient.EmpNo];
            viewBag.Tables = GetData(this.CredentialToken, item);
            return viewBag;
        }

        public override string GetData(CredentialToken credential, IItem iitem)
        {
            //get layout
            var item = (NotifyItem)iitem;

            // Collects FIELD_NAME values marked with '$', with the marker removed; these columns
            // are filled from employee records rather than from the transaction data.
            List<string> columnwithReferance = new List<string>();
            // With no LayoutValue there are no columns to show, so the method returns an empty
            // string and no table.
            if (!string.IsNullOrEmpty(item.LayoutValue))
            {
                var param = new LayoutParam() { Query = { Type = item.LayoutValue, Module = credential.Module }, OrderBy = LayoutParam.OrderBys.SortNo };
                var table = this.Get<LayoutEntity>(param);
                // Layout rows for the caller's own role win; the role-less rows below are used
                // only when the role has no visible rows at all.
                var view = new DataView(table) { RowFilter = "ROLE='" + this.CredentialToken.Role + "' and VISIBLE='1'" };
                if (view.Count == 0)
                {
                    view.RowFilter = "(ROLE='' or ROLE is null) and VISIBLE='1'";
                }
                table = view.ToTable();
                var cols = new string[table.Rows.Count];
                string output = "<table border=1><thead><tr>";
                for (int i = 0; i < table.Rows.Count; i++)
                {
                    output += "<th>" + table.Rows[i]["DISPLAY_NAME"].ToTrim() + "</th>";
                    // Turns a field name into its data column name, e.g. "$DEPT.DESC@DEPARTMENT"
                    // becomes "DEPT_DESC"; plain names pass through unchanged.
                    cols[i] = table.Rows[i]["FIELD_NAME"].ToTrim().Replace("$", "").Replace(".DESC", "_DESC").Split('@')[0];

                    if (table.Rows[i]["FIELD_NAME"].ToTrim().Contains("$"))
                    {
                        columnwithReferance.Add(table.Rows[i]["FIELD_NAME"].ToTrim().Replace("$", ""));
                    }
                }

                output += "</tr></thead><tbody>";

                var data = new Shared.Handlers.NotifyHandler(credential).GetData(item);

                foreach (var cl in cols)
                {
                    if (!data.Columns.Contains(cl))
                    {
                        // Columns missing from the data are added here, so the projection by
                        // layout columns below finds every name; they stay empty unless filled
                        // from employee records.
                        data.Columns.Add(cl);
                    }
                }

                DataView dView2 = new DataView(data);
                dView2.Sort = "EMP_NO";
                
                if (item.TransId.HasValue)
                    dView2.RowFilter = "ID=" + item.TransId;

                // This assignment runs after the single-ID filter, so when both TransId and
                // TransIds are set the list replaces it.
                if (item.TransIds != null && item.TransIds.Any())
                    dView2.RowFilter = "ID in (" + string.Join(",",item.TransIds) + ")";

                // Projects distinct rows onto the layout columns, so the cell order follows the
                // layout's SortNo order and identical rows collapse into one.
                data = dView2.ToTable(true, cols);

                // Reads EMP_NO from the projected table, so this step relies on the layout listing
                // EMP_NO among its fields.
                var empNos = data.AsDataView().ToTable(true, "EMP_NO").AsEnumerable().Select(r => r["EMP_NO"].ToTrim()).ToList();

                var requisitionQuery = new EmpParam() { Field = EmpParam.Fields.Custom, Query = { InEmpNo = empNos } };
                requisitionQuery.Column.CustomField = "ID,EMP_NO,EMP_NAME,EMP_ALIAS,SEX,DOB,NEW_IC,EMAIL_AC_NO,HIRED_DATE,TERMINATION_DATE";
                foreach (var mItem in columnwithReferance)
                {
                    // For "DEPT.DESC@DEPARTMENT" this gives cl "DEPT", subcl "DESC" and category
                    // "DEPARTMENT"; a name without both '.' and '@' adds only its own column.
                    string cl = mItem.Contains(".") ? mItem.Substring(0, mItem.IndexOf('.')) : mItem;
                    string subcl = mItem.Contains(".") && mItem.Contains("@") ? mItem.Substring(mItem.IndexOf('.') + 1, mItem.IndexOf('@') - mItem.IndexOf('.') - 1) : string.Empty;
                    string category = mItem.Contains(".") && mItem.Contains("@") ? mItem.Substring(mItem.IndexOf('@') + 1, mItem.Length - mItem.IndexOf('@') - 1) : string.Empty;

                    requisitionQuery.Column.CustomField += "," + cl;

                    if (!string.IsNullOrEmpty(subcl) && !string.IsNullOrEmpty(category))
                    {
                        // The subquery looks up the subcl column in CODE for the employee's cl
                        // value within the category, with ']' and quotes doubled, and is aliased
                        // cl_subcl to match the layout column name.
                        requisitionQuery.Column.CustomField += ",(SELECT [" + subcl.Replace("]", "]]") + "] FROM CODE WHERE CODE=EMPLOYEE." + cl + " AND CATEGORY='" + category.Replace("'", "''") + "') AS " + cl + "_" + subcl + " \n";
                    }
                }

                var empTable = this.Get<EmpEntity>(requisitionQuery);

                foreach (DataRow dr in data.Rows)
                {
                    foreach (DataRow req in empTable.Rows)
                    {
                        // Each transaction row is compared with each employee row by trimmed
                        // employee number, copying only the referenced columns present in the
                        // data.
                        if (dr["EMP_NO"].ToTrim().Equals(req["EMP_NO"].ToTrim()))
                        {
                            foreach (string mItem in columnwithReferance)
                            {
                                // "DEPT.DESC@DEPARTMENT" becomes "DEPT_DESC", the alias given to
                                // the subquery; the index of '@' still fits because replacing '.'
                                // with '_' keeps the length.
                                string cl = mItem.Contains(".") && mItem.Contains("@") ? mItem.Replace(".", "_").Substring(0, mItem.IndexOf('@')) : mItem;
                                if (data.Columns.Contains(cl))
                                {
                                    dr[cl] = req[cl].ToTrim();
                                }
                            }
                        }
                    }
                }

                // With no rows the table is still returned, holding only its header.
                if (data.Rows.Count > 0)
                {
                    foreach (DataRow dr in data.Rows)
                    {
                        output += "<tr>";
                        foreach (DataColumn dc in data.Columns)
                        {
                            string columnName = dc.ColumnName.ToUpper();
                            string value = dr[dc.ColumnName].ToTrim();
                            Type columnType = dc.DataType;

                            // A column is treated as a date when its name contains DATE or its
                            // type is DateTime.
                            if (columnName.Contains("DATE") || columnType == typeof(System.DateTime))
                                value = value.ToShortDateString();

                            // Only one-letter status values are mapped; any other letter is shown
                            // as stored.
                            if (columnName.Contains("STATUS") && value.ToTrim().Length == 1)
                            {
                                switch (value)
                                {
                                    case "P":
                                        value = "Pending";
                                        break;
                                    case "R":
                                        value = "Rejected";
                                        break;
                                    case "W":
                                        value = "Withdraw";
                                        break;
                                    case "A":
                                        value = "Approved";
                                        break;
                                }
                            }
                            // Cell values are HTML-encoded before being placed in the table.
                            output += "<td>" + WebUtility.HtmlEncode(value) + "</td>";

                        }
                        output += "</tr>";
                    }
                }

                output += "</tbody></table>";
                return output;
            }
            else
                return string.Empty;

        }
    }
}

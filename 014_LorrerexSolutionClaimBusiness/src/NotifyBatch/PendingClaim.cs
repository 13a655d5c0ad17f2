/*
 * Builds the HTML table of claim transactions for a pending notice, sent to the recipient with no
 * copies. GetData takes the column headers and field order from layout rows for the caller's role.
 * It reads the transactions, filters them to the item's IDs and fills "$"-marked fields from each
 * row's supervisor (CURR_SUP_NO) employee record. Finally it renders every value HTML-encoded,
 * with dates shortened and one-letter statuses spelled out.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net;
using Lorrerex.Misc;
using Lorrerex.Solution.Claim.Core.Items;
using Lorrerex.Solution.Claim.Core.Tokens;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.Claim.Business.NotifyBatch
{
    public class PendingClaim : Shared.Notify.BaseNotify
    {
        public PendingClaim(CredentialToken credential)
            : base(credential)
        {
        }
        public PendingClaim(CredentialToken credential, ClaimToken token)
            : base(credential, token)
        {
        }

        public override string GetTo(Lorrerex.Shared.Interfaces.IItem iitem)
        {
            NotifyItem notifyItem = (NotifyItem)iitem;

            return EmpEmail[notifyItem.Recipient.EmpNo];
        }

        public override string GetCc(Lorrerex.Shared.Interfaces.IItem iitem)
        {
            return string.Empty;
        }

        public override dynamic GetViewBag(Lorrerex.Shared.Interfaces.IItem iitem)
        {
            NotifyItem notifyItem = (NotifyItem)iitem;
            dynamic viewBag = base.GetViewBag(iitem);
            viewBag.EmpName = EmpAliasName[notifyItem.Recipient.EmpNo];
            viewBag.Tables = GetData(CredentialToken, notifyItem);

            return viewBag;
        }

        public override string GetData(CredentialToken credential, Lorrerex.Shared.Interfaces.IItem iitem)
        {
            NotifyItem notifyItem = (NotifyItem)iitem;
            List<string> csNotes = new List<string>();

            // Without a layout type there are no columns to show, so no table is produced at all.
            if (string.IsNullOrEmpty(notifyItem.LayoutValue)) return string.Empty;

            var get_param = new Shared.Params.LayoutParam
            {
                Query = { Type = notifyItem.LayoutValue, Module = credential.Module },
                OrderBy = Shared.Params.LayoutParam.OrderBys.SEQ_NO_ASC
            };

            var get_handler = new Shared.Handlers.LayoutHandler(CredentialToken);
            DataTable dt = get_handler.Get(get_param);
            // Only layout rows for the caller's role that are marked VISIBLE = '1' become columns,
            // in SEQ_NO order.
            DataView dv = new DataView(dt) { RowFilter = "ROLE='" + CredentialToken.Role + "' and VISIBLE='1'" };
            dt = dv.ToTable();

            string[] fieldNames = new string[dt.Rows.Count];

            string html = "<table border=1><thead><tr>";

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                html += "<th>" + dt.Rows[i]["DISPLAY_NAME"].ToTrim() + "</th>";

                // A "$" marks a field taken from the supervisor record. For example,
                // "$GRADE.DESC@LEVEL" becomes the column name "GRADE_DESC", and csNotes keeps
                // "GRADE.DESC@LEVEL".
                fieldNames[i] = dt.Rows[i]["FIELD_NAME"].ToTrim().Replace("$", "").Replace(".DESC", "_DESC").Split('@')[0];
                
                if (dt.Rows[i]["FIELD_NAME"].ToTrim().Contains("$"))
                {
                    csNotes.Add(dt.Rows[i]["FIELD_NAME"].ToTrim().Replace("$",""));
                }
            }

            html += "</tr></thead><tbody>";

            DataTable dt3 = null;

            if (Data != null) dt3 = Data;
            else dt3 = new Shared.Handlers.NotifyHandler(credential).GetData(notifyItem);

            // Layout fields missing from the data are added as empty columns so that ToTable with
            // fieldNames does not throw on an unknown column.
            foreach (string field in fieldNames)
            {
                if(!dt3.Columns.Contains(field))
                {
                    dt3.Columns.Add(field);
                }
            }

            var dv3 = new DataView(dt3);

            if (notifyItem.TransId.HasValue) dv3.RowFilter = "ID=" + notifyItem.TransId;
            // TransIds, when non-empty, overrides the single TransId filter because it is assigned
            // second.
            if (notifyItem.TransIds != null && notifyItem.TransIds.Any()) dv3.RowFilter = "ID in (" + string.Join(",", notifyItem.TransIds) + ")";

            dt3 = dv3.ToTable(false, fieldNames);

            // dt3 now holds only layout columns, so the layout must include CURR_SUP_NO for this
            // distinct supervisor list.
            List<string> emps = dt3.AsDataView().ToTable(true, "CURR_SUP_NO").AsEnumerable().Select(r => r["CURR_SUP_NO"].ToTrim()).ToList();

            // get field detail
            // start to handle external field
            string empField = "ID,EMP_NO,EMP_NAME,EMP_ALIAS,SEX,DOB,NEW_IC,EMAIL_AC_NO,HIRED_DATE,TERMINATION_DATE";
            // Each marked field adds its column to the employee query. With both parts present, as
            // in "GRADE.DESC@LEVEL", it also adds a CODE subquery that reads DESC where CODE
            // matches GRADE and CATEGORY is LEVEL, aliased GRADE_DESC.
            foreach(string cs in csNotes)
            {
                string FIELD = cs.Contains(".") ? cs.Substring(0, cs.IndexOf('.')): cs;

                string DISPLAY = cs.Contains(".") && cs.Contains("@") ? cs.Substring(cs.IndexOf('.')+1, cs.IndexOf('@') - cs.IndexOf('.')- 1) : string.Empty;

                string TYPE = cs.Contains(".") && cs.Contains("@") ? cs.Substring(cs.IndexOf('@')+1, cs.Length - cs.IndexOf('@') -1) : string.Empty;

                empField += "," + FIELD;
                if (!string.IsNullOrEmpty(DISPLAY) && !string.IsNullOrEmpty(TYPE))
                {
                    empField += ",(SELECT [" + DISPLAY.Replace("]", "]]") +"] FROM CODE WHERE CODE=EMPLOYEE." + FIELD + " AND CATEGORY='" + TYPE.Replace("'", "''") + "') AS " + FIELD + "_" + DISPLAY + " \n";
                }
            }

            var p = new Shared.Params.EmpParam
            {
                Field = Shared.Params.EmpParam.Fields.CustomField,
                Query = { InEmpNo = emps }
            };
            ((Shared.Params.BaseParam)p).Column.CustomField = empField;

            var handler = new Shared.Handlers.EmpHandler(CredentialToken);

            var dt2 = handler.Get(p);

            // Each row takes its marked fields from its supervisor's record. The column name is
            // rebuilt the same way, so "GRADE.DESC@LEVEL" maps to "GRADE_DESC".
            foreach(DataRow dr in dt3.Rows)
            {
                foreach (DataRow se in dt2.Rows)
                {
                    if (dr["CURR_SUP_NO"].ToTrim().Equals(se["EMP_NO"].ToTrim()))
                    {
                        foreach (string cs in csNotes)
                        {

                            string field = cs.Contains(".") && cs.Contains("@") ? cs.Replace(".", "_").Substring(0, cs.IndexOf('@')) : cs;
                            if (dt3.Columns.Contains(field))
                            {
                                dr[field] = se[field].ToTrim();
                            }
                        }
                    }
                }
            }

            // With no rows left, the table holds only its header.
            if (dt3.Rows.Count > 0)
            {
                foreach (DataRow dr in dt3.Rows)
                {
                    html += "<tr>";

                    foreach (DataColumn col in dt3.Columns)
                    {
                        var colName = col.ColumnName.ToUpper();

                        var value = dr[col.ColumnName].ToTrim();

                        var type = col.DataType;

                        // Names containing DATETIME or DATE_TIME keep the full text. Other names
                        // containing DATE are shortened by ToShortDateString.
                        if (colName.Contains("DATETIME") || colName.Contains("DATE_TIME"))
                            value = value.ToString();
                        
                        else if (colName.Contains("DATE"))
                            value = value.ToShortDateString();
                        
                        // Only single-letter values in STATUS columns are mapped, and letters
                        // other than these four stay as they are.
                        if (colName.Contains("STATUS") && value.ToTrim().Length == 1)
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
                        html += "<td>" + WebUtility.HtmlEncode(value) + "</td>";
                    }
                        
                    html +="</tr>";
                }
            }

            html += "</tbody></table>";

            return html;
        }
    }
}

/*
 * Builds the data set, header values and template functions for a claim report that FlexCel fills
 * from a template. GetControls hands the report screen its grouping fields and role-based flags.
 * The Grouping property supplies those fields, either from the claim token's defaults or from
 * "map_field" parameter rows. AddObjectToFlexcell expects the DataSet to already hold a "DATA"
 * table of claim rows. To it, it adds the CLAIM, CODE, FAMILY, APPROVAL and TEMPLATE tables, sets
 * footer and title values, and registers three user functions. GetDataImp is called per template
 * cell: it finds a DATA row by medical code and record id and formats the value by field kind,
 * building the approval flow text through ToApprovers and GetTitle. The user functions read those
 * tables by name from the same DataSet, so the tables must be added before the report runs.
 */
#region using

using FlexCel.Report;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using Lorrerex.Misc;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.Claim.Business.Handlers;
using Lorrerex.Solution.Claim.Business.Managers;
using Lorrerex.Solution.Claim.Core;
using Lorrerex.Solution.Claim.Core.Tokens;
using Lorrerex.Solution.Claim.Core.Utils;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Managers.Approval;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Reports;
using Lorrerex.Solution.Shared.Tokens;
using BaseHandler = Lorrerex.Solution.Claim.Business.Handlers.BaseHandler;

#endregion using

namespace Lorrerex.Solution.Claim.Business.Reports
{
    /// <summary>
    /// Claim-specific report item that adds claim lookup tables, approval flow text and template
    /// column lists on top of BaseReportItem.
    /// </summary>
    public class ReportItem : BaseReportItem
    {
        /// <summary>
        /// Get grouping items
        /// </summary>
        public List<MapFieldItem> Grouping
        {
            // The list is rebuilt on every read. Configured "map_field" rows replace the token
            // defaults, and then COM and CST entries may be added.
            get
            {
                // Assumes Token is a ClaimToken. Any other token type makes the cast throw
                // InvalidCastException.
                ClaimToken token = (ClaimToken)Token;

                List<MapFieldItem> items = new List<MapFieldItem>();

                // Only these four roles start from the token's default grouping. Any other role,
                // for example "emp", starts with an empty list.
                switch (CredentialToken.Role)
                {
                    case "admin":
                    case "hr":
                    case "entry":
                    case "sup":
                        items.AddRange(token.MapFieldGrouping);
                        break;
                }

                ParamHandler paramHandler = new ParamHandler(CredentialToken);
                // Reads report grouping settings for the Claim module and the caller's role,
                // sorted by the first value column.
                ParamParam param = new ParamParam()
                {
                    Field = ParamParam.Fields.SortedByValue1,
                    Query = { Code = "map_field", Category = "report", Module = "Claim", Role = CredentialToken.Role },
                    OrderBy = ParamParam.OrderBys.ValueUp1
                };
                DataTable dataTable = paramHandler.Get(param);
                if (dataTable != null && dataTable.Rows.Count > 0)
                {
                    // Any configured row discards the role defaults entirely, so the configuration
                    // alone decides the grouping.
                    items.Clear();
                    // From Config
                    foreach (DataRow item in dataTable.Rows)
                    {
                        // Column mapping: VALUE2 is the short key, VALUE1 the data field and
                        // VALUE3 the label.
                        MapFieldItem mapFieldItem = new MapFieldItem() { Key = item["VALUE2"].ToTrim(), Field = item["VALUE1"].ToTrim(), Description = item["VALUE3"].ToTrim() };
                        items.Add(mapFieldItem);
                    }
                }

                // The company entry goes first, and only when the token enables the company filter
                // and no item already has key "COM". The key comparison is case-sensitive.
                if (token.EnableReportCompanyFilter && !items.Exists(o => o.Key.Equals("COM")))
                {
                    items.Insert(0, new MapFieldItem() { Key = "COM", Field = "COMPANY_CODE", Description = "Company" });
                }
                // Cost Centre is appended only when no configuration rows exist. For example, an
                // "hr" user with no config and token defaults lacking CST gets CST added at the
                // end, while a configured list without CST stays without it.
                if ((dataTable == null || dataTable.Rows.Count == 0) && !items.Exists(o => o.Key.Equals("CST")))
                {
                    items.Add(new MapFieldItem() { Key = "CST", Field = "COST_CENTRE_CODE", Description = "Cost Centre" });
                }

                return items;
            }
        }

        /// <summary>
        /// Get report control
        /// </summary>
        public override IControl GetControls<T>()
        {
            // The base class builds the control. This override adds grouping fields and role flags
            // to it.
            ReportControl control = (ReportControl)base.GetControls<T>();
            control.MapFieldGrouping = Grouping;

            // Format is switched on for these five roles. Any other role keeps whatever the base
            // class set.
            switch (CredentialToken.Role)
            {
                case "admin":
                case "hr":
                case "sup":
                case "entry":
                case "emp":
                    control.Format = true;
                    break;
            }
            // The cut-off date field is enabled for every role except "emp", including roles not
            // listed in the switch above.
            if (CredentialToken.Role != "emp") control.CutOffDateField = true;

            return control;
        }

        /// <summary>
        /// Add object to flexcell
        /// </summary>
        public override void AddObjectToFlexcell(IParam iparam, ref FlexCelReport flexObj, DataSet ds = null)
        {
            ReportParam param = (ReportParam)iparam;
            // Copy gives each table a fresh instance that no other DataSet owns, since Tables.Add
            // rejects a table that already belongs to a set.
            ds.Tables.Add(GetClaimCodeTable(param).Copy());
            ds.Tables.Add(GetCodeTable().Copy());
            ds.Tables.Add(GetFamilyTable().Copy());
            // Must come after DATA is present, because the approval lookup reads DATE_SERIALNUM
            // from ds.Tables["DATA"].
            ds.Tables.Add(GetTransApprovalTable(ds).Copy());
            // Adds the TEMPLATE table only when claim templates exist, so templates must not
            // assume it is always present.
            AddTemplate(ref ds, param);
            ds.Trim();

            // Footer
            flexObj.SetValue("TIMESTAMP", DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss"));

            // An explicit start date wins. Otherwise the credential year and the period are joined
            // as text. With neither, START_DATE is left unset.
            if (param.StartDate != DateTime.MinValue)
                flexObj.SetValue("START_DATE", param.StartDate.ToDateTime().ToString("dd/MM/yyyy"));
            else if (param.Period != null)
                flexObj.SetValue("START_DATE", CredentialToken.Year + param.Period);

            if (param.EndDate != DateTime.MinValue)
                flexObj.SetValue("END_DATE", param.EndDate.ToDateTime().ToString("dd/MM/yyyy"));
            else if (param.Period != null)
                flexObj.SetValue("END_DATE", CredentialToken.Year + param.Period);

            // YEAR is set only for a positive entitlement year, so zero or a negative value leaves
            // it unset.
            if (param.EntitlementYear > 0) flexObj.SetValue("YEAR", param.EntitlementYear);

            // Looks up the company name under the current calendar year as an invariant string. It
            // falls back to the credential company when the result is null, has no COMPANY column
            // or has no rows.
            DataTable dtComp = new PayPara1Handler(CredentialToken).Get(DateTime.Now.Year.ToString(CultureInfo.InvariantCulture));
            if (dtComp != null && dtComp.Columns.Contains("COMPANY") && dtComp.Rows.Count > 0)
                flexObj.SetValue("COMPANY_NAME", dtComp.Rows[0]["COMPANY"].ToTrim());
            else flexObj.SetValue("COMPANY_NAME", CredentialToken.Company);

            // REPORT_NAME is set only when a title was passed. TITLE below always takes
            // GetReportTitle's fixed text.
            if (!string.IsNullOrEmpty(param.ReportTitle)) flexObj.SetValue("REPORT_NAME", param.ReportTitle);
            flexObj.SetValue("TITLE", GetReportTitle());
            // Shows the status label from the resource map when the code is known; otherwise it
            // shows the raw status code.
            flexObj.SetValue("STATUS", Resource.GetClaimStatus.ContainsKey(param.Status) ? Resource.GetClaimStatus[param.Status] : param.Status);
            // Maps the date filter kind to a caption. Any unlisted value, including null, shows
            // "Date Range".
            switch (param.DateType)
            {
                case "APPLY_DATE":
                    flexObj.SetValue("DATETYPE", "Creation Date");
                    break;
                case "MEDICAL_DATE":
                    flexObj.SetValue("DATETYPE", "Receipt Date");
                    break;
                case "APPROVED_DATE":
                    flexObj.SetValue("DATETYPE", "Approved Date");
                    break;
                default:
                    flexObj.SetValue("DATETYPE", "Date Range");
                    break;
            }

            // The names registered here are the names the template calls. GetDataImp keeps a
            // reference to ds, so it sees the DATA, CODE, FAMILY and APPROVAL tables added above.
            flexObj.SetUserFunction("GetDataImp", new GetDataImp(ds, CredentialToken));
            flexObj.SetUserFunction("FormatImp", new FormatImp());
            flexObj.SetUserFunction("TrimEnd", new TrimImp());

            // Registers every table in the set, by table name, as a data source for the template.
            flexObj.AddTable(ds);
        }

        /// <summary>
        /// Get claim code
        /// </summary>
        protected DataTable GetClaimCodeTable(ReportParam param)
        {
            // Loads the "MED" category list that drives the CLAIM table. The token cast has the
            // same ClaimToken requirement as Grouping.
            DropDownListManager manager = new DropDownListManager(CredentialToken, (ClaimToken)Token);
            DataTable dtCode = manager.GetCategory("MED", null, null, false);
            // Renamed so templates and the CLAIM data source can refer to it by this name.
            dtCode.TableName = "CLAIM";
            // Ensures MEDICAL_CODE exists. It is filled from CODE below so that claim rows can be
            // joined to DATA, which GetDataImp matches on MEDICAL_CODE.
            if (!dtCode.Columns.Contains("MEDICAL_CODE")) dtCode.Columns.Add("MEDICAL_CODE");

            DataView dvCode = new DataView(dtCode);
            // A comma-separated code list becomes an IN filter, for example "A,B" gives CODE in
            // ('A','B'). An empty list leaves the view unfiltered.
            if (!string.IsNullOrEmpty(param.ClaimCodes)) dvCode.RowFilter = "CODE in ('" + string.Join("','", param.ClaimCodes.ToReplace().Split(',')) + "')\n";

            // Filling after the view was created still shows in the result, because a DataView
            // reads the live rows of its table.
            foreach (DataRow dr in dtCode.Rows) dr["MEDICAL_CODE"] = dr["CODE"].ToTrim();

            // ToTable materializes only the rows that pass the filter, as a new table.
            return dvCode.ToTable();
        }

        /// <summary>
        /// Get code
        /// </summary>
        protected DataTable GetCodeTable()
        {
            CodeManager manager = new CodeManager(CredentialToken);
            DataTable dtCode = manager.GetAllCode();
            // Named CODE. GetDataImp looks up descriptions in it by CATEGORY and CODE and reads
            // the DESC column.
            dtCode.TableName = "CODE";
            return dtCode;
        }

        /// <summary>
        /// Get family
        /// </summary>
        protected DataTable GetFamilyTable()
        {
            FamilyHandler familyHandler = new FamilyHandler(CredentialToken);
            // Requests distinct employee, name, relationship and IC/passport rows, passing
            // "_NotBlank" as the IC/passport query value.
            FamilyParam familyParam = new FamilyParam() { Field = FamilyParam.Fields.Distinct }; familyParam.Column.CustomField = "EMP_CODE,[NAME],RELATIONSHIP,IC_PASSPORT_NUM"; familyParam.Query.IcPassportNum = "_NotBlank";
            DataTable dtFamily = familyHandler.Get(familyParam);
            // Named FAMILY. GetDataImp's EE_DEP case matches dependants here by EMP_CODE and
            // IC_PASSPORT_NUM.
            dtFamily.TableName = "FAMILY";
            return dtFamily;
        }

        /// <summary>
        /// Get Transaction Approval
        /// </summary>
        protected DataTable GetTransApprovalTable(DataSet ds)
        {
            // Without a DATE_SERIALNUM column there are no link ids to look up.
            if (!ds.Tables["DATA"].Columns.Contains("DATE_SERIALNUM"))
            {
                // Returns a table with no name and no columns, so no APPROVAL table is added in
                // this case.
                return new DataTable();
            }
            else
            {
                // List linkId
                List<string> linkIds = ds.Tables["DATA"].Rows.Cast<DataRow>().Where(dr => !string.IsNullOrEmpty(dr["DATE_SERIALNUM"].ToTrim())).Select(dr => dr["DATE_SERIALNUM"].ToTrim()).Where(IsNumeric).ToList();

                // Get data
                string strGet;
                // Joins each approval row to EMPLOYEE to obtain the approver's name. The left join
                // keeps approvals whose employee row is missing.
                strGet = "SELECT [LINK_ID],C.[EMP_NO],E.[EMP_NAME],[LEVEL],[STANDIN_LEVEL],[ROLE],[STATUS],[DATE],[TIME],[IS_ADHOC_APPROVER] FROM CLM_APPROVAL C LEFT JOIN EMPLOYEE E ON C.EMP_NO = E.EMP_NO WHERE LINK_ID IN ({0})";
                // Only numeric ids reach the IN list. An empty list becomes "0" so the SQL still
                // has a non-empty IN list. For example, ids 12 and 15 give IN (12,15).
                strGet = string.Format(strGet, linkIds.Count == 0 ? "0" : string.Join(",", linkIds));
                // Named APPROVAL so GetDataImp can select rows by LINK_ID.
                DataTable dtApprover = new BaseHandler(CredentialToken).Open(strGet, "APPROVAL");
                return dtApprover;
            }
        }

        /// <summary>
        /// Accepts any value that parses as a 64-bit integer in invariant culture. For example,
        /// "12" and "-5" pass, while "12a" and "1.5" fail.
        /// </summary>
        private static bool IsNumeric(string value)
        {
            long number;
            return long.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out number);
        }

        /// <summary>
        /// Get Template
        /// </summary>
        protected DataTable GetTemplate()
        {
            // Creates an empty four-column string schema. AddTemplate fills it with one row per
            // column the report shows for each claim category.
            DataTable dt = new DataTable();
            DataColumn dcColumnName = new DataColumn("COLUMNNAME", typeof(string));
            DataColumn dcHeaderText = new DataColumn("HEADERTEXT", typeof(string));
            DataColumn dcClaimType = new DataColumn("CLAIMTYPE", typeof(string));
            DataColumn dcCategory = new DataColumn("CATEGORY", typeof(string));
            dt.Columns.Add(dcColumnName);
            dt.Columns.Add(dcHeaderText);
            dt.Columns.Add(dcClaimType);
            dt.Columns.Add(dcCategory);

            dt.TableName = "TEMPLATE";
            return dt;
        }

        /// <summary>
        /// Get report title
        /// </summary>
        public string GetReportTitle()
        {
            // Always returns the fixed text "Department", whatever the parameters.
            return "Department";
        }

        /// <summary>
        /// Round value
        /// </summary>
        protected void RoundValue(ref DataSet ds)
        {
            // Employer Amount
            if (ds != null)
            {
                // Requires a DATA table with an EMPLOYER_AMOUNT column. Math.Round uses banker's
                // rounding by default, so 0.125 becomes 0.12. A null data set is left untouched.
                foreach (DataRow dr in ds.Tables["DATA"].Rows)
                {
                    dr["EMPLOYER_AMOUNT"] = Math.Round(dr["EMPLOYER_AMOUNT"].ToDouble(), 2);
                }
            }
        }

        /// <summary>
        /// Template function that returns one formatted cell value for a claim row, looked up in
        /// the report's DataSet.
        /// </summary>
        protected class GetDataImp : TFlexCelUserFunction
        {
            /// <summary>
            /// Shared with the report. It reads the DATA, CODE, FAMILY and APPROVAL tables by name.
            /// </summary>
            private readonly DataSet _ds;
            private readonly DataTable _dt;

            public GetDataImp(DataSet ds, CredentialToken credentialToken)
            {
                _ds = ds;
                // Sub-claim codes are loaded once, when the function is built. The SUBCODE case
                // resolves descriptions from them.
                _dt = new CodeManager(credentialToken).GetSubClaim(null).Trim();
            }

            /// <summary>
            /// Parameters are field name, claim code, record id, then optionally a family
            /// relationship code and a category code. For example ("amount", "M1", "7") upper-cases
            /// the field name and looks up DATA where MEDICAL_CODE='M1' and REC_ID='7'.
            /// </summary>
            public override object Evaluate(object[] parameters)
            {
                var fieldName = parameters[0].ToTrimUp();
                var claimCode = parameters[1].ToTrim();
                var id = parameters[2].ToTrim();
                var familyRelationship = parameters.Length > 3 ? parameters[3].ToTrim() : "";
                var catCode = parameters.Length > 4 ? parameters[4].ToTrim() : "";
                object output = null;

                // When several rows match, only the first is used. No match returns an empty
                // string rather than null.
                DataRow[] dataRows = _ds.Tables["DATA"].Select("MEDICAL_CODE='" + claimCode + "' and REC_ID='" + id + "'");
                if (dataRows.Length == 0) return "";

                DataRow dr = dataRows[0];

                // A category code takes precedence over every field-kind check. The stored value
                // is treated as a code in that category and replaced by its description, or left
                // raw when no description is found.
                if (!string.IsNullOrEmpty(catCode))
                {
                    DataRow[] drsCode = _ds.Tables["CODE"].Select("CATEGORY='" + catCode + "' and CODE='" + dr[fieldName].ToTrim() + "'");
                    if (drsCode.Length > 0)
                        output = drsCode[0]["DESC"].ToTrim();
                    else output = dr[fieldName].ToTrim();
                }
                else if (TemplateUtil.IsExchangeRateField(fieldName))
                {
                    // Exchange-rate values are returned as trimmed text without rounding.
                    output = dr[fieldName].ToTrim();
                }
                else if (TemplateUtil.IsCurrencyField(fieldName))
                {
                    // Currency values come back as a double rounded to two decimals.
                    output = Math.Round(dr[fieldName].ToDouble(), 2);
                }
                else if (TemplateUtil.IsDateField(fieldName))
                {
                    // Dates use the dd-MMM-yyyy pattern, so the month abbreviation follows the
                    // current culture.
                    output = dr[fieldName].ToDateTime().ToString("dd-MMM-yyyy");
                }
                else
                {
                    switch (fieldName)
                    {
                        case "EMPCODE":
                            // Displays the employee as "Name [Number]".
                            output = dr["EMP_NAME"].ToTrim() + " [" + dr["EMP_NO"].ToTrim() + "]";
                            break;
                        case "SUBCODE":
                            // Uses the fourth parameter, not the row, to pick the sub-claim. With
                            // no match the cell gets null.
                            DataRow[] drSubRows = _dt.Select("CODE='" + familyRelationship + "'");
                            if (drSubRows.Length > 0)
                            {
                                output = drSubRows[0]["DESC"].ToTrim();
                            }
                            break;
                        case "EE_DEP":
                            // Finds the dependant whose employee matches the row's EMPCODE and
                            // whose IC/passport equals the EE_DEP value, then shows "Name
                            // [Relationship]".
                            DataRow[] drDepRows = _ds.Tables["FAMILY"].Select("EMP_CODE='" + dr["EMPCODE"].ToTrim() + "' and IC_PASSPORT_NUM='" + dr[fieldName].ToTrim() + "'");
                            if (drDepRows.Length > 0)
                            {
                                output = drDepRows[0]["NAME"].ToTrim() + " [" + drDepRows[0]["RELATIONSHIP"].ToTrim() + "]";
                            }
                            break;
                        case "APPROVAL_FLOW":
                            // Status "100" yields the fixed "ADMIN Submit" text, and the approval
                            // rows are not read.
                            if (dr["STATUS"].ToTrim() == "100")
                            {
                                output = "ADMIN Submit";
                            }
                            else
                            {
                                // A blank serial means there are no approvals. Otherwise approvals
                                // for that link id are taken in LEVEL order.
                                DataRow[] drDepApprows = string.IsNullOrEmpty(dr["DATE_SERIALNUM"].ToTrim()) ? new DataRow[0] : _ds.Tables["APPROVAL"].Select("LINK_ID=" + dr["DATE_SERIALNUM"].ToTrim(), "LEVEL");
                                if (drDepApprows.Length == 0) output = "";
                                else
                                {
                                    DataTable dataTable = drDepApprows.CopyToDataTable();
                                    List<Approver> approvers = ToApprovers(dataTable);
                                    List<string> stringParts = new List<string>();

                                    foreach (Approver approver in approvers)
                                    {
                                        var title = GetTitle(approver);
                                        if (approver.Adhoc != null && approver.Adhoc.Count > 0)
                                        {
                                            Approver adhocApprover = approver.Adhoc.Last();
                                            title = GetTitle(adhocApprover) + " - " + adhocApprover.Role.ToUpper();
                                            // A level with no EmpNo was created only from adhoc
                                            // rows, so " Submit" marks it as submitted by the
                                            // adhoc approver.
                                            if (approver.EmpNo == null) { title += " Submit"; }
                                        }
                                        else if (approver.StandIn != null && approver.StandIn.Count(o => o.Status == "A" || o.Status == "R") > 0)
                                        {
                                            var standIn = approver.StandIn.First(o => o.Status == "A" || o.Status == "R");
                                            title = GetTitle(standIn) + " - Stand In";
                                        }

                                        // Each level becomes "L<level>: <title>", for example "L1:
                                        // Name [E01] (date)".
                                        stringParts.Add(string.Format("L{0}: {1}", approver.Level, title));
                                    }
                                    
                                    // Levels are joined in list order with " > ", giving text such
                                    // as "L1: ... > L2: ...".
                                    output = string.Join(" > ", stringParts); 
                                }
                            }
                            break;
                        default:
                            output = dr[fieldName].ToTrim();
                            break;
                    }
                }

                return output;
            }
        }

        /// <summary>
        /// Template function that formats a raw value by the kind of its field name. It returns
        /// null when the value or the field name is null, or when the value is blank.
        /// </summary>
        protected class FormatImp : TFlexCelUserFunction
        {
            public override object Evaluate(object[] parameters)
            {
                if (parameters[0] != null && parameters[1] != null && !string.IsNullOrEmpty(parameters[0].ToTrim()))
                {
                    var fieldName = parameters[1].ToTrimUp();
                    // The "#0.0000000" pattern keeps seven decimals, so 1.5 becomes "1.5000000".
                    if (TemplateUtil.IsExchangeRateField(fieldName)) return parameters[0].ToDouble().ToString("#0.0000000");
                    else if (TemplateUtil.IsCurrencyField(fieldName)) return Math.Round(parameters[0].ToDouble(), 2);
                    else if (TemplateUtil.IsDateField(fieldName)) return parameters[0].ToDateTime().ToShortDateString();
                    else return parameters[0].ToTrim();
                }
                else return null;
            }
        }

        /// <summary>
        /// Template function that returns the trimmed value, or null when it is null or blank, so
        /// empty cells stay truly empty.
        /// </summary>
        protected class TrimImp : TFlexCelUserFunction
        {
            public override object Evaluate(object[] parameters)
            {
                if (parameters[0] != null && !string.IsNullOrEmpty(parameters[0].ToTrim()))
                {
                    return parameters[0].ToTrim();
                }
                else return null;
            }
        }

        /// <summary>
        /// Builds "Name [EmpNo]", or just the EmpNo when there is no name. With hideEmpNo set, the
        /// bracketed number is dropped.
        /// </summary>
        private static string GetTitle(Approver a, bool hideEmpNo = false)
        {
            var title = "";
            if (hideEmpNo)
            {
                title = !string.IsNullOrEmpty(a.EmpName) ? a.EmpName : a.EmpNo;
            }
            else
            {
                title = !string.IsNullOrEmpty(a.EmpName) ? a.EmpName + " [" + a.EmpNo + "]" : a.EmpNo;
            }
            // Approved ("A") and rejected ("R") entries get their action date. Pending ("P")
            // entries get their status text. Any other status adds nothing.
            switch (a.Status)
            {
                case "A":
                case "R":
                    title += " (" + a.Date.ToDateTime().ToString("dd/MM/yyyy") + ")";
                    break;
                case "P":
                    title += " (" + Shared.Resource.ApprovalStatusText[a.Status] + ")";
                    break;
            }
            return title;
        }

        public static List<Approver> ToApprovers(DataTable approval)
        {
            if (approval == null || approval.Rows.Count == 0) return null;

            List<Approver> approvers = new List<Approver>();

            var tView = new DataView(approval, "(STANDIN_LEVEL is null or STANDIN_LEVEL=0) and IS_ADHOC_APPROVER=0", "LEVEL,STANDIN_LEVEL", DataViewRowState.CurrentRows).ToTable();
            if (tView.Rows.Count > 0)
            {
                // Walks every integer level from the lowest to the highest. For example, levels 1
                // and 3 also test level 2, which the Count check then skips.
                var minLevel = tView.AsEnumerable().Min(x => x["LEVEL"]).ToInt();
                var maxLevel = tView.AsEnumerable().Max(x => x["LEVEL"]).ToInt();
                for (var i = minLevel; i <= maxLevel; i++)
                {
                    // Sorted by EMP_NO, so the first employee number in sort order becomes the
                    // level's representative approver.
                    var view = new DataView(tView, "LEVEL=" + i, "EMP_NO", DataViewRowState.CurrentRows);
                    if (view.Count == 0) continue;

                    List<Approver> groups = null;
                    // Only levels with more than one main approver get a Group list. Every member,
                    // including the first, is numbered with GroupLevel from 1.
                    if (view.Count > 1)
                    {
                        groups = new List<Approver>();
                        var g = 1;
                        foreach (DataRowView row in view)
                        {
                            Approver a = new Approver()
                            {
                                EmpNo = row["EMP_NO"].ToTrim(),
                                EmpName = row["EMP_NAME"].ToTrim(),
                                Status = row["STATUS"].ToTrim(),
                                Level = row["LEVEL"].ToInt(),
                                StandInLevel = row["STANDIN_LEVEL"].ToIntNull(),
                                GroupLevel = g,
                                Role = row["ROLE"].ToString().Trim(),
                                IsAdhocApprover = row["IS_ADHOC_APPROVER"].ToBoolean(),
                                Date = row["DATE"].ToDateTimeNull(),
                                Time = row["TIME"].ToTimeNull()
                            };

                            groups.Add(a);
                            g++;
                        }
                    }

                    List<Approver> standIns = null;
                    DataRow[] rows = approval.Select("LEVEL=" + view[0]["LEVEL"].ToInt() + " and STANDIN_LEVEL is not null and STANDIN_LEVEL<>0", "STANDIN_LEVEL");
                    if (rows.Length > 0)
                    {
                        standIns = rows.Select(dr =>
                            new Approver
                            {
                                EmpNo = dr["EMP_NO"].ToTrim(),
                                EmpName = dr["EMP_NAME"].ToTrim(),
                                Status = dr["STATUS"].ToTrim(),
                                Level = dr["LEVEL"].ToInt(),
                                StandInLevel = dr["STANDIN_LEVEL"].ToIntNull(),
                                Role = dr["ROLE"].ToString().Trim(),
                                IsAdhocApprover = dr["IS_ADHOC_APPROVER"].ToBoolean(),
                                Date = dr["DATE"].ToDateTimeNull(),
                                Time = dr["TIME"].ToTimeNull()
                            }).ToList();
                    }

                    List<Approver> adhocs = null;
                    rows = approval.Select("LEVEL=" + view[0]["LEVEL"].ToInt() + " and IS_ADHOC_APPROVER=1", "STANDIN_LEVEL");
                    if (rows.Length > 0)
                    {
                        adhocs = rows.Select(dr =>
                            new Approver
                            {
                                EmpNo = dr["EMP_NO"].ToTrim(),
                                EmpName = dr["EMP_NAME"].ToTrim(),
                                Status = dr["STATUS"].ToTrim(),
                                Level = dr["LEVEL"].ToInt(),
                                StandInLevel = dr["STANDIN_LEVEL"].ToIntNull(),
                                Role = dr["ROLE"].ToString().Trim(),
                                IsAdhocApprover = dr["IS_ADHOC_APPROVER"].ToBoolean(),
                                Date = dr["DATE"].ToDateTimeNull(),
                                Time = dr["TIME"].ToTimeNull()
                            }).ToList();
                    }

                    // Reading "Role" works because DataTable column lookup by name ignores case
                    // when the name is unambiguous.
                    Approver approver = new Approver()
                    {
                        EmpNo = view[0]["EMP_NO"].ToTrim(),
                        EmpName = view[0]["EMP_NAME"].ToTrim(),
                        Status = view[0]["STATUS"].ToTrim(),
                        Level = view[0]["LEVEL"].ToInt(),
                        StandInLevel = view[0]["STANDIN_LEVEL"].ToIntNull(),
                        Role = view[0]["Role"].ToString().Trim(),
                        IsAdhocApprover = view[0]["IS_ADHOC_APPROVER"].ToBoolean(),
                        Date = view[0]["DATE"].ToDateTimeNull(),
                        Time = view[0]["TIME"].ToTimeNull(),
                        Group = groups,
                        StandIn = standIns,
                        Adhoc = adhocs
                    };

                    approvers.Add(approver);
                }
            }

            // if no any approver, get adhoc as approvers
            if (!approvers.Any())
            {
                var tAdhocView = new DataView(approval, "(STANDIN_LEVEL is null or STANDIN_LEVEL=0) and IS_ADHOC_APPROVER=1", "LEVEL,STANDIN_LEVEL", DataViewRowState.CurrentRows);
                if (tAdhocView.Count > 0)
                {
                    List<Approver> adhocs = new List<Approver>();
                    foreach (DataRowView row in tAdhocView)
                    {
                        Approver appr = new Approver()
                        {
                            EmpNo = row["EMP_NO"].ToTrim(),
                            EmpName = row["EMP_NAME"].ToTrim(),
                            Status = row["STATUS"].ToTrim(),
                            Level = row["LEVEL"].ToInt(),
                            StandInLevel = row["STANDIN_LEVEL"].ToIntNull(),
                            Role = row["ROLE"].ToString().Trim(),
                            IsAdhocApprover = row["IS_ADHOC_APPROVER"].ToBoolean(),
                            Date = row["DATE"].ToDateTimeNull(),
                            Time = row["TIME"].ToTimeNull()
                        };
                        adhocs.Add(appr);

                        // if first level is exist
                        List<Approver> firstLevel = approvers.Where(a => a.Level == appr.Level).ToList();
                        // An entry for the level already exists, so the adhoc approver is appended
                        // to its Adhoc list.
                        if (firstLevel.Any())
                        {
                            // Add to first level as adhoc
                            firstLevel.First().Adhoc.Add(appr);
                        }
                        else
                        {
                            // The new entry has no EmpNo. GetDataImp uses that to append " Submit"
                            // to the title.
                            approvers.Add(new Approver() { Level = appr.Level, Adhoc = adhocs });
                        }
                    }
                }
            }

            return approvers;
        }

        // Set Template
        protected void AddTemplate(ref DataSet ds, ReportParam param)
        {
            // Builds the TEMPLATE rows: for each claim category, the FRONT layout fields, then the
            // XML template fields, then the BACK layout fields.
            DataTable dt = GetTemplate();

            LayoutHandler layoutHandler = new LayoutHandler(CredentialToken);
            TemplateManager templateManager = new TemplateManager(CredentialToken, (ClaimToken)Token);
            // Fetches the layout fields configured for this report type in the Claim module.
            LayoutParam layoutParam = new LayoutParam() { Query = { Type = param.ReportValue, Module = "Claim" } };
            DataTable dtTemplateDropDown = layoutHandler.Get(layoutParam);
            // With no layout configured, a single visible FRONT "Employee" column on EMPCODE is
            // used. This relies on the empty result still carrying the layout columns.
            if (dtTemplateDropDown.Rows.Count == 0)
            {
                DataRow drEmp = dtTemplateDropDown.NewRow();
                drEmp["FIELD_NAME"] = "EMPCODE";
                drEmp["DISPLAY_NAME"] = "Employee";
                drEmp["IDENTIFIER"] = "FRONT";
                drEmp["VISIBLE"] = "1";
                dtTemplateDropDown.Rows.Add(drEmp);
            }

            // When there are no templates, TEMPLATE is never added to ds.
            DataTable dtTemplate = templateManager.GetTemplateAll();
            if (dtTemplate != null && dtTemplate.Rows.Count > 0)
            {
                for (int i = 0; i < dtTemplate.Rows.Count; i++)
                {
                    string catCode = dtTemplate.Rows[i]["CODE"].ToTrim();

                    string templateFile = dtTemplate.Rows[i]["TEMPLATE_FILE"].ToTrim();
                    // Each category's template file is read as XML from the template folder.
                    string xmlPath = AppPathUtil.TemplateXmlPath + templateFile + ".xml";

                    DataSet xmlds;
                    xmlds = XmlUtil.GetXml(xmlPath);
                    // A file that cannot be loaded contributes no columns for its category.
                    if (xmlds != null)
                    {
                        DataTable dtXML = xmlds.Tables["Template"];
                        // A numeric copy of ColNum gives a correct sort, where text sorting would
                        // put "10" before "2". Blank ColNum gets 99, so "2", "10" and "" sort as
                        // 2, 10, 99.
                        dtXML.Columns.Add("Int_ColNum", typeof(int));
                        foreach (DataRow dr in dtXML.Rows)
                        {
                            dr["Int_ColNum"] = !string.IsNullOrEmpty(dr["ColNum"].ToString()) ? dr["ColNum"].ToInt() : 99;
                        }
                        DataView dv = new DataView(dtXML)
                        {
                            RowFilter = "ViewFolder='true'",
                            Sort = "Int_ColNum"
                        };

                        // A category whose XML has no ViewFolder='true' rows adds nothing, not
                        // even its layout columns.
                        if (dv.Count > 0)
                        {

                            // FRONT
                            string expression = $"VISIBLE='1' AND IDENTIFIER='FRONT' AND (ROLE IS NULL OR ROLE='' OR ROLE='{CredentialToken.Role}') AND (CATEGORY IS NULL OR CATEGORY='' OR CATEGORY='{catCode}')";
                            DataRow[] foundFront = dtTemplateDropDown.Select(expression, "SORT_NO");
                            foreach (DataRow row in foundFront)
                            {
                                DataRow dataRow = dt.NewRow();
                                dataRow["COLUMNNAME"] = row["FIELD_NAME"].ToTrim();
                                dataRow["HEADERTEXT"] = row["DISPLAY_NAME"].ToTrim();
                                dataRow["CLAIMTYPE"] = catCode;
                                dt.Rows.Add(dataRow);
                            }

                            foreach (DataRowView row in dv)
                            {
                                DataRow dataRow = dt.NewRow();
                                dataRow["COLUMNNAME"] = row["UseField"].ToTrim();
                                dataRow["HEADERTEXT"] = row["HeaderText"].ToTrim();
                                // Only XML columns carry a CATEGORY value. Layout columns leave it
                                // empty.
                                dataRow["CATEGORY"] = row["SelectCat"].ToTrim();
                                dataRow["CLAIMTYPE"] = catCode;
                                dt.Rows.Add(dataRow);
                            }

                            // BACK
                            expression = $"VISIBLE='1' AND IDENTIFIER='BACK' AND (ROLE IS NULL OR ROLE='' OR ROLE='{CredentialToken.Role}') AND (CATEGORY IS NULL OR CATEGORY='' OR CATEGORY='{catCode}')";
                            DataRow[] foundBack = dtTemplateDropDown.Select(expression, "SORT_NO");
                            foreach (DataRow row in foundBack)
                            {
                                DataRow dataRow = dt.NewRow();
                                dataRow["COLUMNNAME"] = row["FIELD_NAME"].ToTrim();
                                dataRow["HEADERTEXT"] = row["DISPLAY_NAME"].ToTrim();
                                dataRow["CLAIMTYPE"] = catCode;
                                dt.Rows.Add(dataRow);
                            }
                        }
                    }
                }

                // Added once, after all categories, with the rows of every category tagged by
                // CLAIMTYPE.
                ds.Tables.Add(dt);
            }
        }

        /// <summary>
        /// Appends each travel row to the claim table as a new row, copying every column both
        /// tables share except ID. Nothing happens unless both tables have rows.
        /// </summary>
        protected void CopyData(DataTable dtTravel, DataTable dtClaim)
        {
            if (dtTravel != null && dtTravel.Rows.Count > 0)
            {
                // Gives the travel table the standard travel columns first, so those fields exist
                // on the source side.
                AddTravelColumn(ref dtTravel);

                if (dtClaim != null && dtClaim.Rows.Count > 0)
                {
                    foreach (DataRow drTravel in dtTravel.Rows)
                    {
                        DataRow dmClaim = dtClaim.NewRow();
                        foreach (DataColumn dcTravel in dtTravel.Columns)
                        {
                            // ID is not copied, so the new claim row keeps its own ID value.
                            if (dcTravel.ColumnName.Equals("ID")) { continue; }
                            else if (dtClaim.Columns.Contains(dcTravel.ColumnName)) dmClaim[dcTravel.ColumnName] = drTravel[dcTravel.ColumnName];
                        }
                        dtClaim.Rows.Add(dmClaim);
                    }
                }
            }
        }

        /// <summary>
        /// Adds each travel field name as a string column when it is missing. An empty or null
        /// table is left unchanged.
        /// </summary>
        protected void AddTravelColumn(ref DataTable dt)
        {
            if (dt != null && dt.Rows.Count > 0)
            {
                Dictionary<string, string> travelFields = Resource.GetTravelRequestField;
                foreach (KeyValuePair<string, string> item in travelFields)
                {
                    if (!dt.Columns.Contains(item.Key)) dt.Columns.Add(item.Key);
                }

                // Commits pending changes, so existing rows are marked Unchanged after the columns
                // are added.
                dt.AcceptChanges();
            }

        }
    }
}

/*
 * Builds the Comparison report DataSet, starting from the base report data. It adds three tables,
 * EVENT, REQUISITE and CASUAL, each loaded through its own handler with the report's dates, event,
 * companies and field grouping. Before each load the caller's role narrows rows: hr and entry
 * users are limited to the cost centres of employees found for their role query code, and sup
 * users to the cost centres in their role profile. Other roles get no cost-centre limit. The
 * CASUAL table also gains a summed allowance and a status text on each row.
 */
using System;
using System.Data;
using System.Linq;
using Lorrerex.Misc.Utils;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.CasualLabour.Handlers;
using Lorrerex.Solution.CasualLabour.Params;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Managers;
using Lorrerex.Solution.Shared.Reports;
using EventHandler = Lorrerex.Solution.CasualLabour.Handlers.EventHandler;
using EventParam = Lorrerex.Solution.CasualLabour.Params.EventParam;
using QueryItem = Lorrerex.Solution.CasualLabour.Items.QueryItem;
using Resource = Lorrerex.Solution.Shared.Resource;
using Lorrerex.Misc;

namespace Lorrerex.Solution.CasualLabour.Reports
{
    [Report("Comparison")]
    public class Comparison : ReportItem
    {
        /// <summary>
        /// Turns on the date range, event, employee type and format inputs and hides status; the
        /// cast throws InvalidCastException if the base does not return a ReportControl.
        /// </summary>
        public override IControl GetControls<T>()
        {
            var ctl = (ReportControl) base.GetControls<T>();
            ctl.DateRange = true;
            ctl.Event = true;
            ctl.EmpType = true;
            ctl.Status = false;
            ctl.Format = true;
            return ctl;
        }

        public override DataSet LoadData(IParam iparam)
        {
            var p = (ReportParam) iparam;
            // Fetched first because every table built below is added to this DataSet.
            var result = base.LoadData(iparam);

            #region EVENT

            var evtHandler = new EventHandler(base.CredentialToken);
            var evtParams = new EventParam();
            evtParams.Base.Module = "CasualLabour";
            evtParams.Base.FlowType = "event";
            evtParams.Query.Id = p.EventId;
            // Events are bounded by the report's start and end date pair, not by separate
            // greater-or-equal and lesser-or-equal dates as in the other two sections.
            evtParams.Query.WithinStartEndDate = new Tuple<DateTime?, DateTime?>(p.StartDate, p.EndDate);
            evtParams.Query.MapFieldGrouping = p.MapFieldGrouping;
            evtParams.Query.InCompany = p.InCompanies;
            // Asks the handler to also bring CL_EVENT_DTL rows whose LINK_ID equals the event ID.
            evtParams.Child = new ChildItem() { TableName = "CL_EVENT_DTL", ParentField = "ID", ChildField = "LINK_ID" };

            switch (base.CredentialToken.Role)
            {
                case "hr":
                case "entry":
                    var hrRoleCode = base.Token.Role.GetRoleQueryCode(base.CredentialToken.Role, "event");

                    // With no role query code, users who are neither admin nor logged in through
                    // PayrollLogin get the always-false condition 1=0, so no event matches if the
                    // handler applies it as a filter.
                    if (string.IsNullOrEmpty(hrRoleCode))
                        if (!(base.CredentialToken.IsAdmin || base.CredentialToken.LoginMethod == "PayrollLogin"))
                            evtParams.Base.SubQuery = "1=0";

                    // The employee lookup still runs even when the code is empty. Its distinct
                    // COST_CENTRE_CODE values, after ToTrim, become the cost-centre filter; e.g.
                    // rows C1, C1, C2 give [C1, C2]. An empty result again blocks non-admin,
                    // non-PayrollLogin users with 1=0.
                    var queryHrItem = new QueryItem() { FlowType = "casualLabour", QueryCode = hrRoleCode };
                    var viewDtHr = new EmpManager(base.CredentialToken).Get(queryHrItem);
                    var cCenterHr = viewDtHr.AsEnumerable().Select(e => e["COST_CENTRE_CODE"].ToTrim()).Distinct().ToList();
                    if (cCenterHr.Any())
                        evtParams.Query.InCostCentre = cCenterHr;
                    else if (!(base.CredentialToken.IsAdmin || base.CredentialToken.LoginMethod == "PayrollLogin"))
                        evtParams.Base.SubQuery = "1=0";
                    break;
                case "sup":
                    // The supervisor profile code is a comma list, so 'A,B' limits events to cost
                    // centres A and B. Spaces are kept, so 'A, B' gives 'A' and ' B'. An empty
                    // code adds no cost-centre limit.
                    var roleCode = base.Token.Role.GetRoleProfileCode("sup", "event");
                    if (!string.IsNullOrEmpty(roleCode))
                        evtParams.Query.InCostCentre = roleCode.Split(',').ToList();
                    break;
            }

            var evtTable = evtHandler.Get(evtParams);
            evtTable.TableName = "EVENT";

            // Adding a copy keeps the result apart from the handler's table, which may already
            // belong to another DataSet; a table can belong to only one. The original is then
            // disposed.
            result.Tables.Add(evtTable.Copy());
            evtTable.Dispose();
            #endregion

            #region REQUISITE

            // Requisitions reuse the event role codes but add employee type and optional
            // employee-number filters.
            var reqHandler = new RequisitionHandler(base.CredentialToken);
            var reqParams = new RequisitionParam()
            {
                Field = RequisitionParam.Fields.Basic
            };

            reqParams.Base.Module = "CasualLabour";
            reqParams.Base.FlowType = "event";
            reqParams.Query.GreaterEqualDate = p.StartDate;
            reqParams.Query.LesserEqualDate = p.EndDate;
            reqParams.Query.EventId = p.EventId;
            reqParams.Query.EmpType = p.EmpType;
            reqParams.Query.MapFieldGrouping = p.MapFieldGrouping;
            reqParams.Query.InCompany = p.InCompanies;
            reqParams.Emp = new EmpItem();
            // p.EmpNo is a comma list; 'E1,E2' becomes InEmpNo [E1, E2], and an empty value adds
            // no employee filter.
            if (!string.IsNullOrEmpty(p.EmpNo))
            {
                reqParams.Query.InEmpNo = p.EmpNo.Split(',').ToList();
            }
            // Same role narrowing as in the event section, written into the requisition filters.
            switch (base.CredentialToken.Role)
            {
                case "hr":
                case "entry":
                    var hrRoleCode = base.Token.Role.GetRoleQueryCode(base.CredentialToken.Role, "event");

                    if (string.IsNullOrEmpty(hrRoleCode))
                        if (!(base.CredentialToken.IsAdmin || base.CredentialToken.LoginMethod == "PayrollLogin"))
                            reqParams.Base.SubQuery = "1=0";

                    var queryHrItem = new QueryItem() { FlowType = "casualLabour", QueryCode = hrRoleCode };
                    var viewDtHr = new EmpManager(base.CredentialToken).Get(queryHrItem);
                    var cCenterHr = viewDtHr.AsEnumerable().Select(e => e["COST_CENTRE_CODE"].ToTrim()).Distinct().ToList();
                    if (cCenterHr.Any())
                        reqParams.Query.InCostCentre = cCenterHr;
                    else if (!(base.CredentialToken.IsAdmin || base.CredentialToken.LoginMethod == "PayrollLogin"))
                        reqParams.Base.SubQuery = "1=0";
                    break;
                case "sup":
                    var roleCode = base.Token.Role.GetRoleProfileCode("sup", "event");
                    if (!string.IsNullOrEmpty(roleCode))
                        reqParams.Query.InCostCentre = roleCode.Split(',').ToList();
                    break;
            }

            var reqTable = reqHandler.Get(reqParams);
            reqTable.TableName = "REQUISITE";

            result.Tables.Add(reqTable.Copy());
            reqTable.Dispose();

            #endregion

            #region CASUAL LABOUR

            // Casual-labour rows get the same date, event, type, grouping and employee filters as
            // requisitions.
            var casHandler = new CasualLabourHandler(base.CredentialToken);
            var casParams = new CasualLabourParam();

            casParams.Base.Module = "CasualLabour";
            casParams.Base.FlowType = "casualLabour";
            casParams.Query.GreaterEqualDate = p.StartDate;
            casParams.Query.LesserEqualDate = p.EndDate;
            casParams.Query.EventId = p.EventId;
            casParams.Query.EmpType = p.EmpType;
            casParams.Query.MapFieldGrouping = p.MapFieldGrouping;
            casParams.Query.InCompany = p.InCompanies;
            casParams.Emp = new EmpItem();

            if (!string.IsNullOrEmpty(p.EmpNo))
            {
                casParams.Query.InEmpNo = p.EmpNo.Split(',').ToList();
            }
            switch (base.CredentialToken.Role)
            {
                case "hr":
                case "entry":

                    // Unlike the other two sections, the hr and entry role query code here is
                    // looked up for casualLabour.
                    var hrRoleCode = base.Token.Role.GetRoleQueryCode(base.CredentialToken.Role, "casualLabour");

                    if (string.IsNullOrEmpty(hrRoleCode))
                        if (!(base.CredentialToken.IsAdmin || base.CredentialToken.LoginMethod == "PayrollLogin"))
                            casParams.Base.SubQuery = "1=0";

                    var queryHrItem = new QueryItem() { FlowType = "casualLabour", QueryCode = hrRoleCode };
                    var viewDtHr = new EmpManager(base.CredentialToken).Get(queryHrItem);
                    var cCenterHr = viewDtHr.AsEnumerable().Select(e => e["COST_CENTRE_CODE"].ToTrim()).Distinct().ToList();
                    if (cCenterHr.Any())
                        casParams.Query.InCostCentre = cCenterHr;
                    else if (!(base.CredentialToken.IsAdmin || base.CredentialToken.LoginMethod == "PayrollLogin"))
                        casParams.Base.SubQuery = "1=0";
                    break;
                case "sup":
                    // The supervisor profile code is also read for casualLabour here, not for
                    // event.
                    var roleCode = base.Token.Role.GetRoleProfileCode("sup", "casualLabour");
                    if (!string.IsNullOrEmpty(roleCode))
                        casParams.Query.InCostCentre = roleCode.Split(',').ToList();
                    break;
            }

            var casualTable = casHandler.Get(casParams);

            // Both columns are added before the loop so every row can be filled.
            casualTable.Columns.Add("TOTAL_ALW", typeof(double));
            casualTable.Columns.Add("STATUS_TEXT");
            foreach (DataRow dr in casualTable.Rows)
            {
                dr["TOTAL_ALW"] = dr["_AMT1"].ToDouble() + dr["_AMT2"].ToDouble() + dr["_AMT3"].ToDouble() + dr["_AMT4"].ToDouble() + dr["_AMT5"].ToDouble();
                // Looks up the STATUS code, after ToTrim, in Resource.ApprovalStatusText.
                dr["STATUS_TEXT"] = Resource.ApprovalStatusText[dr["STATUS"].ToTrim()];
            }
            // Marks the filled values as unchanged before the table is copied into the result.
            casualTable.AcceptChanges();

            casualTable.TableName = "CASUAL";
            result.Tables.Add(casualTable.Copy());
            casualTable.Dispose();
            #endregion

            return result;
        }
    }
}

/*
 * Serves employee lists and groupings for the time-sheet module, scoped by the caller's role.
 * `GetByRole` and the grouping methods mutate the incoming `QueryItem` to limit results. A
 * supervisor is sent to `ApprovalManager` with their own id. Admin, hr and entry get a role query
 * code. Anyone else is limited to their own record. `Get` turns the item into an `EmpParam` for
 * `EmpHandler`. `GetRoute` joins active employees, timesheet approvals and one timesheet row to
 * give supervisor candidates and the current supervisor.
 */
using System.Data;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Managers;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.TimeSheet.Entities;
using Lorrerex.Solution.TimeSheet.Handlers;
using Lorrerex.Solution.TimeSheet.Interfaces;
using Lorrerex.Solution.TimeSheet.Items;
using Lorrerex.Solution.TimeSheet.Params;
using Lorrerex.Solution.TimeSheet.Tokens;
using Lorrerex.Misc;
using Lorrerex.Misc.Attributes;
using System.Collections.Generic;
using System;
using System.Linq;
using Lorrerex.Solution.Shared.Managers.Approval;
using Lorrerex.Solution.TimeSheet.Adapters;
using ApprovalHandler = Lorrerex.Solution.TimeSheet.Handlers.ApprovalHandler;
using BaseHandler = Lorrerex.Solution.TimeSheet.Handlers.BaseHandler;
using EmpHandler = Lorrerex.Solution.TimeSheet.Handlers.EmpHandler;
using EmpParam = Lorrerex.Solution.TimeSheet.Params.EmpParam;
using ApprovalParam = Lorrerex.Solution.TimeSheet.Params.ApprovalParam;

namespace Lorrerex.Solution.TimeSheet.Managers
{
    [Handler("EmpManager")]
    public class EmpManager : Shared.Managers.EmpManager, IEmpManager
    {
        public TimeSheetToken TimeSheetToken;

        /// <summary>
        /// Builds a `BaseHandler` from the credentials only to read its time-sheet token, then
        /// shares that token through both `TimeSheetToken` and the inherited `Token`.
        /// </summary>
        public EmpManager(CredentialToken credentialToken) : base(credentialToken)
        {
            var handler = new BaseHandler(credentialToken);
            this.TimeSheetToken = handler.TimeSheetToken;
            this.Token = handler.TimeSheetToken;

			this.Token.Role.UserRoles = this.TimeSheetToken.Role.UserRoles;
        }

		public EmpManager(CredentialToken credentialToken, TimeSheetToken timeSheetToken) : base(credentialToken, timeSheetToken) { this.TimeSheetToken = timeSheetToken; }

        public DataTable Get(QueryItem itm)
        {
            var param = this.GetParam<EmpParam>(itm);
			param.Query.BatchNo = itm.BatchNo;
			if (!string.IsNullOrEmpty(itm.WorkGroup))
			{
				// A comma-separated value becomes a list filter, so "A,B" sets `InWorkGroups` to
				// ["A","B"] and "A" sets `WorkGroup` alone; parts are not trimmed, so "A, B"
				// yields " B".
				if (itm.WorkGroup.Split(',').Length > 1)
				{
					param.Query.InWorkGroups = itm.WorkGroup.Split(',').ToList();
				}
				else
				{
					param.Query.WorkGroup = itm.WorkGroup;
				}
			}
			param.Query.TerminationDate = (DateTime?)this.CredentialToken.TerminatedDate;
            if (!string.IsNullOrEmpty(itm.Filter))
            {
                // Joins the caller's filter onto any existing sub-query with " AND ", or uses it
                // alone when the sub-query is empty.
                param.Base.SubQuery += (!string.IsNullOrEmpty(param.Base.SubQuery) ? " AND " : "") + itm.Filter;
            }
            var handler = new EmpHandler(this.CredentialToken);
            return handler.Get(param);
        }

        public DataTable GetByRole(QueryItem itm)
        {
            // Each branch writes into `itm` before querying, so the caller's item is left changed
            // after the call.
            switch (this.CredentialToken.Role)
            {
                case "sup":
                    itm.Supervisors = this.CredentialToken.UserId;
                    return new ApprovalManager(this.CredentialToken, this.Token).Get(itm);
                case "admin":
                case "hr":
                case "entry":
                    itm.QueryCode = this.TimeSheetToken.Role.GetRoleQueryCode(this.CredentialToken.Role, itm.FlowType);
                    return this.Get(itm);
                default:
                    itm.Employees = this.CredentialToken.UserId;
                    return this.Get(itm);
            }
        }

		public DataTable GetGrouping(QueryItem itm)
		{
			// Uses only the first configured grouping; with no grouping configured it returns an
			// empty table with no columns.
			var lst = this.TimeSheetToken.MapFieldGrouping;
			if (lst.Count < 1)
				return new DataTable();

			var key = lst[0].Key;
			var field = lst[0].Field;
			
			switch (this.CredentialToken.Role)
			{
				case "sup":
					itm.Supervisors = this.CredentialToken.UserId;
					return new ApprovalManager(this.CredentialToken, this.Token).GetMapField(itm, key, field);
				case "admin":
				case "hr":
				case "entry":
					itm.QueryCode = this.TimeSheetToken.Role.GetRoleQueryCode(this.CredentialToken.Role, itm.FlowType);
					return this.GetMapField(itm, key, field);
				default:
					itm.Employees = this.CredentialToken.UserId;
					return this.GetMapField(itm, key, field);
			}
		}

		public DataTable GetGrouping2(QueryItem itm)
		{
			var lst = this.TimeSheetToken.MapFieldGrouping;
			// Same role routing as `GetGrouping`, but uses the second grouping entry, so at least
			// two entries must be configured.
			if (lst.Count < 2)
				return new DataTable();

			var key = lst[1].Key;
			var field = lst[1].Field;

			switch (this.CredentialToken.Role)
			{
				case "sup":
					itm.Supervisors = this.CredentialToken.UserId;
					return new ApprovalManager(this.CredentialToken, this.Token).GetMapField(itm, key, field);
				case "admin":
				case "hr":
				case "entry":
					itm.QueryCode = this.TimeSheetToken.Role.GetRoleQueryCode(this.CredentialToken.Role, itm.FlowType);
					return this.GetMapField(itm, key, field);
				default:
					itm.Employees = this.CredentialToken.UserId;
					return this.GetMapField(itm, key, field);
			}
		}

		/// <summary>
		/// Same role routing as the other grouping methods, with the key and field supplied by the
		/// caller instead of the token.
		/// </summary>
		public DataTable GetCustomGrouping(QueryItem itm, string key, string field)
		{
			switch (this.CredentialToken.Role)
			{
				case "sup":
					itm.Supervisors = this.CredentialToken.UserId;
					return new ApprovalManager(this.CredentialToken, this.Token).GetMapField(itm, key, field);
				case "admin":
				case "hr":
				case "entry":
					itm.QueryCode = this.TimeSheetToken.Role.GetRoleQueryCode(this.CredentialToken.Role, itm.FlowType);
					return this.GetMapField(itm, key, field);
				default:
					itm.Employees = this.CredentialToken.UserId;
					return this.GetMapField(itm, key, field);
			}
		}

        public virtual Tuple<DataTable, string> GetRoute(string id, string colKey)
        {
            // Get current supervisor
            var param = new EmpParam() {
                Field = EmpParam.Fields.SupNo,
                OrderBy = EmpParam.OrderBys.SupNo,
                Query = {
                    TerminationDate = DateTime.Now
                }
            };
            var dtSups = (new EmpHandler(this.CredentialToken)).Get(param);

            // Reconstruct supervisor
            var paramApp = new ApprovalParam()
            {
                Query = {
					Module = "TimeSheet",
                    Flow = "timesheet",
					StandIn = -1
                }
            };
            var approvals = (new ApprovalHandler(this.CredentialToken)).GetEntities(paramApp);

			// Keeps only employees who appear as a supervisor in some approval row.
			// `CopyToDataTable` throws on an empty sequence, so the no-match case falls back to
			// `Clone`, which gives the same columns and no rows.
			var dtSupsClone = dtSups.AsEnumerable().Where(r => approvals.Any(e => e.SupNo == r.Field<string>("EMP_NO").ToTrim()));
			dtSups = dtSupsClone.Any() ? dtSupsClone.CopyToDataTable() : dtSups.Clone();

			// Get current supervisor from timesheet by id
			var paramTs = new TimeSheetParam() { Query = { Id = id.ToIntNull() } };
            var dtTimeSheet = (new TimeSheetHandler(this.CredentialToken)).Get(paramTs);
            // The id must match a timesheet; with no row, `Rows[0]` throws.
            var empNo = dtTimeSheet.Rows[0]["EMP_NO"].ToTrim();
            var supNo = dtTimeSheet.Rows[0][colKey].ToTrim();

            // If current supervisor is empty
            if (string.IsNullOrEmpty(supNo))
            {
                // When the timesheet's supervisor column is blank, the approver with the lowest
                // `Level` for that employee is used; if there is none, `supNo` stays empty.
                var appClone = approvals.Where(a => a.EmpNo == empNo).OrderBy(a => a.Level);
                if (appClone.Any())
                    supNo = appClone.First().SupNo;
            }
			return Tuple.Create(dtSups, supNo);
		}

		public virtual DataTable GetDataFilterEmp(DateTime? startDate, DateTime? endDate)
		{
			return null;
		}

		public int UpdateApproval(string empNo, List<Approver> approvers)
		{
			// Approver changes go straight to `ApprovalAdapter` on this manager's `DbPointer`; its
			// return value is passed back unchanged.
			return new ApprovalAdapter(this.DbPointer).UpdateApproval(empNo, approvers);
		}

		public int CopyFlowFromEmployee(string mapCode, string empNo, bool newEmpOnly)
		{
			return 0;
		}

		public int CopyFlowFromCode(string fromMapCode, string toMapCode, string empNo, bool newEmpOnly)
		{
			return 0;
		}
	}
}

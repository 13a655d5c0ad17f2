/*
 * Manages approval group rows, each carrying a code, category, level, optional StinLevel and
 * SupNo, through ApprovalGroupAdapter. Get picks an adapter query according to which param fields
 * are set. The copy and delete methods check the required names and then delegate to the adapter.
 * ReplaceGroupApprover finds the flows that contain a supervisor and checks, per code and
 * category, that the swap would not leave one approver twice. It then updates the matching rows.
 * Failed checks set ErrMsg and return false or -1.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lorrerex.Misc;
using Lorrerex.Shared.Entities;
using Lorrerex.Solution.Shared.Adapters;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.Shared.Handlers
{
    public class ApprovalGroupHandler : BaseHandler

	{
		public ApprovalGroupHandler(CredentialToken credentialToken) : base(credentialToken) { }

		#region Common methods

		public DataTable Get(ApprovalGroupParam param)
		{
			var adp = new ApprovalGroupAdapter(DbPointer);

			DataTable dt;
			// Emp together with Code uses OpenWithCodeAndEmp, and Emp alone uses OpenWithEmp. A
			// Code without an Emp falls through to the plain Open.
			if (param.Emp != null && param.Code != null)
				dt = adp.OpenWithCodeAndEmp(param);
			else if (param.Emp != null)
				dt = adp.OpenWithEmp(param);
			else
				dt = adp.Open(param);
			return dt;
		}

		/// <summary>
		/// Only the four module and flow names are required; the categories and empNo reach the
		/// adapter as given. The method returns true once the adapter is called, and the adapter's
		/// outcome is not checked.
		/// </summary>
		public bool CopyNonExistApprovalFlow(string fromModule, string toModule, string fromFlow, string toFlow, string fromCategory, string toCategory, string empNo, bool includeStandin)
		{
			if (string.IsNullOrEmpty(fromModule)) { this.ErrMsg = "From module is missing."; return false; }
			if (string.IsNullOrEmpty(toModule)) { this.ErrMsg = "To module is missing."; return false; }
			if (string.IsNullOrEmpty(fromFlow)) { this.ErrMsg = "From flow is missing."; return false; }
			if (string.IsNullOrEmpty(toFlow)) { this.ErrMsg = "To flow is missing."; return false; }

			new ApprovalGroupAdapter(DbPointer).CopyNonExistApprovalFlow(fromModule, toModule, fromFlow, toFlow, fromCategory, toCategory, empNo, includeStandin);
			return true;
		}

		public bool CopyExistApprovalFlow(string fromModule, string toModule, string fromFlow, string toFlow, string fromCategory, string toCategory, string code, bool includeStandin)
		{
			if (string.IsNullOrEmpty(fromModule)) { this.ErrMsg = "From module is missing."; return false; }
			if (string.IsNullOrEmpty(toModule)) { this.ErrMsg = "To module is missing."; return false; }
			if (string.IsNullOrEmpty(fromFlow)) { this.ErrMsg = "From flow is missing."; return false; }
			if (string.IsNullOrEmpty(toFlow)) { this.ErrMsg = "To flow is missing."; return false; }

			new ApprovalGroupAdapter(DbPointer).CopyExistApprovalFlow(fromModule, toModule, fromFlow, toFlow, fromCategory, toCategory, code, includeStandin);
			return true;
		}

		public bool CopyNonExistApprovalFlowFromEmployee(string module, string flow, string code, string sup1, string sup2, string sup3, string sup4, string sup5)
		{
			if (string.IsNullOrEmpty(module)) { this.ErrMsg = "Module is missing."; return false; }
			if (string.IsNullOrEmpty(flow)) { this.ErrMsg = "Flow is missing."; return false; }
			if (string.IsNullOrEmpty(code)) { this.ErrMsg = "Code is missing."; return false; }

			// When all five supervisor numbers are empty, nothing is copied but the call still
			// reports success.
			if (string.IsNullOrEmpty(sup1) && string.IsNullOrEmpty(sup2) && string.IsNullOrEmpty(sup3) && string.IsNullOrEmpty(sup4) && string.IsNullOrEmpty(sup5)) return true;

			new ApprovalGroupAdapter(DbPointer).CopyNonExistApprovalFlowFromEmployee(module, flow, code, sup1, sup2, sup3, sup4, sup5);
			return true;
		}

		/// <summary>
		/// Unlike the overload that takes a code, this one does not skip the adapter when all five
		/// supervisor numbers are empty.
		/// </summary>
		public bool CopyExistApprovalFlowFromEmployee(string module, string flow, string empNo, string sup1, string sup2, string sup3, string sup4, string sup5)
		{
			if (string.IsNullOrEmpty(module)) { this.ErrMsg = "Module is missing."; return false; }
			if (string.IsNullOrEmpty(flow)) { this.ErrMsg = "Flow is missing."; return false; }
			if (string.IsNullOrEmpty(empNo)) { this.ErrMsg = "Employee number is missing."; return false; }

			new ApprovalGroupAdapter(DbPointer).CopyExistApprovalFlowFromEmployee(module, flow, empNo, sup1, sup2, sup3, sup4, sup5);
			return true;
		}

		/**
         * if isRawChangeFlow => those flow alrdy start changing so if will got 2 same approver in the same flow - this case should allow
         */
		public int ReplaceGroupApprover(string fromSupNo, string toSupNo, string module, string flow, string category, string queryCode, bool isRawChangeFlow)
		{
			if (string.IsNullOrEmpty(fromSupNo)) { this.ErrMsg = "From supervisor number is missing."; return -1; }
			if (string.IsNullOrEmpty(toSupNo)) { this.ErrMsg = "To supervisor number is missing."; return -1; }
			if (string.IsNullOrEmpty(module)) { this.ErrMsg = "Module is missing."; return -1; }
			if (string.IsNullOrEmpty(flow)) { this.ErrMsg = "Flow is missing."; return -1; }

			var adp = new ApprovalGroupAdapter(DbPointer);

			var ret = 0;

			// The first query finds every row in this module, flow and category where fromSupNo is
			// an approver.
			var param = new ApprovalGroupParam();
			param.Query.Module = module;
			param.Query.Flow = flow;
			param.Query.Category = category;
			param.Query.SupNo = fromSupNo;

			var dtEmpFlows = Get(param);
			if (dtEmpFlows != null && dtEmpFlows.Rows.Count > 0)
			{
				// Each distinct CODE and CATEGORY pair is one flow to check and possibly update.
				var distEmpFlows = new DataView(dtEmpFlows).ToTable(true, new[] { "CODE", "CATEGORY" });
				var empFlowList = new List<string>();
				foreach (DataRow dr in distEmpFlows.Rows)
					empFlowList.Add(dr["CODE"].ToTrim());

				// The second query loads every row of those codes, so the other approvers in each
				// flow take part in the duplicate check.
				var param2 = new ApprovalGroupParam();
				param2.Query.Module = module;
				param2.Query.Flow = flow;
				param2.Query.Category = category;
				param2.Query.InCode = empFlowList;

				var dtFlow = Get(param2);
				foreach (DataRow drEmp in distEmpFlows.Rows)
				{
					var flowEmpNo = drEmp["CODE"].ToString().Trim();
					var flowEmpCategory = drEmp["CATEGORY"].ToString().Trim();
					// Single quotes are doubled so that codes containing apostrophes still form a
					// valid DataTable filter. An empty category matches rows whose CATEGORY is
					// null or empty.
					var expression = "CODE = '" + flowEmpNo.Replace("'", "''") + "'";
					if (!string.IsNullOrEmpty(flowEmpCategory))
						expression += " AND CATEGORY = '" + flowEmpCategory.Replace("'", "''") + "' ";
					else
						expression += " AND (CATEGORY IS NULL OR CATEGORY = '')";
					var dtLeaveAppFlow = dtFlow.Select(expression).CopyToDataTable();

					var entApprovalGroups = dtLeaveAppFlow.ToCollection<ApprovalGroupEntity>().GetEnumerator();

					// Maps a key to the supervisor who would sit there after the swap. The key is
					// the level alone, or the level and StinLevel concatenated as digits: Level 2
					// with StinLevel 1 gives key 21. Only the first row for each key is kept.
					var flowSupLvlChecker = new Dictionary<int, string>();
					while (entApprovalGroups.MoveNext())
					{
						var entApprovalGroup = entApprovalGroups.Current;
						if (entApprovalGroup != null && entApprovalGroup.Level.HasValue)
						{
							var supNo = entApprovalGroup.SupNo.Trim();
							// Substituting toSupNo here lets the map show the flow as it would
							// look after the replacement.
							if (supNo.Equals(fromSupNo))
								supNo = toSupNo;

							var key = entApprovalGroup.Level.Value;
							if (entApprovalGroup.StinLevel.HasValue)
								key = int.Parse(key + entApprovalGroup.StinLevel.Value.ToString());

							if (!flowSupLvlChecker.ContainsKey(key))
								flowSupLvlChecker.Add(key, supNo);
						}
					}

					var isValid = true;

					if (isRawChangeFlow)
					{
						isValid = true;
					}
					else
					{
						// A supervisor number that appears under two keys marks the flow invalid,
						// and none of its rows are updated. For example, with A at level 1 and B
						// at level 2, replacing A with B puts B in twice, so that flow is skipped.
						var supLvlChecker = new Dictionary<string, int>();
						foreach (var value in flowSupLvlChecker.Values)
						{
							if (supLvlChecker.ContainsKey(value))
							{
								isValid = false;
								break;
							}

							supLvlChecker[value] = 1;
						}

						supLvlChecker = null;
					}

					// A fresh collection is enumerated because the first enumerator has already
					// been consumed.
					var entApprovalGroups2 = dtLeaveAppFlow.ToCollection<ApprovalGroupEntity>().GetEnumerator();
					if (isValid)
					{
						while (entApprovalGroups2.MoveNext())
						{
							var entApprovalGroup = entApprovalGroups2.Current;
							// SupNo is trimmed here, as in the lookup in the first pass.
							if (entApprovalGroup.SupNo.Trim().Equals(fromSupNo))
							{
								// The update entity carries only Id and the new SupNo. It goes to
								// the adapter with no PrepareRecordAudit call and the default
								// audit flag.
								var entApprovalGroupNew = new ApprovalGroupEntity
								{
									Id = entApprovalGroup.Id,
									SupNo = toSupNo
								};
								// ret adds up the update results across all flows, so the method
								// returns the total for every code and category it changed.
								ret += adp.Update(entApprovalGroupNew);
							}
						}
					}
				}
			}

			return ret;
		}

		public int Insert(ApprovalGroupEntity ent, bool audit = false)
		{
			PrepareRecordAudit(ent);
			var ret = new ApprovalGroupAdapter(DbPointer).Insert(ent, audit);
			return ret;
		}

		public int Update(ApprovalGroupEntity ent, bool audit = false)
		{
			PrepareRecordAudit(ent);
			var ret = new ApprovalGroupAdapter(DbPointer).Update(ent, audit);
			return ret;
		}

		public int Delete(ApprovalGroupEntity ent, bool audit = false)
		{
			PrepareRecordAudit(ent);
			var ret = new ApprovalGroupAdapter(DbPointer).Delete(ent, audit);
			return ret;
		}

		/// <summary>
		/// Deletes only rows where CODE, MODULE and FLOW all match the given values.
		/// </summary>
		public int Delete(string code, string module, string flowType)
		{
			if (string.IsNullOrEmpty(code)) { this.ErrMsg = "Code is missing."; return -1; }
			if (string.IsNullOrEmpty(module)) { this.ErrMsg = "Module name is missing."; return -1; }
			if (string.IsNullOrEmpty(flowType)) { this.ErrMsg = "Flow type is missing."; return -1; }

			var conditions = new Dictionary<string, object> { { "CODE", code }, { "MODULE", module }, { "FLOW", flowType } };
			var ret = new ApprovalGroupAdapter(DbPointer).Delete(conditions);
			return ret;
		}

		/// <summary>
		/// category defaults to an empty string and is passed to the adapter's DeleteFlow as given.
		/// </summary>
		public int DeleteFlow(string code, string module, string flowType, string category = "")
		{
			if (string.IsNullOrEmpty(code)) { this.ErrMsg = "Code is missing."; return -1; }
			if (string.IsNullOrEmpty(module)) { this.ErrMsg = "Module name is missing."; return -1; }
			if (string.IsNullOrEmpty(flowType)) { this.ErrMsg = "Flow type is missing."; return -1; }

			int ret = new ApprovalGroupAdapter(DbPointer).DeleteFlow(code, module, flowType, category);
			return ret;
		}

		#endregion
	}
}

/*
 * Reads and maintains approval routes through a fresh ApprovalAdapter on the inherited DbPointer
 * for each call. The copy, replace, change and delete-flow methods check required strings first;
 * on the first missing one they set ErrMsg and return false or -1. Reads choose an adapter query
 * either from which parts of ApprovalParam are filled or from a role string, and a stored query
 * expression can narrow them. ReplaceApprover has the most logic of its own: it reads routes
 * through GetByRole, rebuilds each employee's levels and writes single-field updates. Insert,
 * Update and Delete run PrepareRecordAudit first, but DeleteById does not.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.ServiceModel;

using Lorrerex.Misc;

using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Adapters;


namespace Lorrerex.Solution.Shared.Handlers
{
    public class ApprovalHandler : BaseHandler
    {
        public ApprovalHandler(CredentialToken credentialToken)
            : base(credentialToken)
        {

        }

        /// <summary>
        /// Chooses the adapter query by which filters are set. Emp and Code together use
        /// OpenWithCodeAndEmp with a null second argument, and Emp alone uses OpenWithEmp. Anything
        /// else, including Code without Emp, falls through to Open.
        /// </summary>
        public DataTable Get(ApprovalParam param)
        {
            ApprovalAdapter a = new ApprovalAdapter(DbPointer);

            DataTable dt;
            if (param.Emp != null && param.Code != null)
                dt = a.OpenWithCodeAndEmp(param, null);
            else if (param.Emp != null)
                dt = a.OpenWithEmp(param);
            else
                dt = a.Open(param);
            return dt;
        }

        /// <summary>
        /// Returns null when role is null or empty. "emp" and "sup" get their own queries, and any
        /// other non-empty value, such as the "admin" used by ReplaceApprover, goes to OpenByRole.
        /// The inner join and subquery are written into the caller's param object and stay there
        /// after the call.
        /// </summary>
        public DataTable GetByRole(string role, string queryCode, ApprovalParam param)
        {
            DataTable dt = null;

            ApprovalAdapter a = new ApprovalAdapter(DbPointer);
            param.JoinType = BaseParam.JoinTypes.Inner;
            // The expression source depends on the credential's DbType: "SQL" reads it through
            // ReportDetailHandler and any other value through QueryHandler, both asked for type
            // "E".
            string qstr = CredentialToken.DbType == "SQL" ? new ReportDetailHandler(CredentialToken).GetExpression(queryCode,"E") : new QueryHandler(CredentialToken).GetExpression(queryCode, "E");
            // A query code that resolves to an empty expression becomes the predicate 1=0, so the
            // read yields no rows instead of running unfiltered. With no query code, SubQuery
            // keeps whatever the caller set.
            if (!string.IsNullOrEmpty(queryCode))
                param.Base.SubQuery = !string.IsNullOrEmpty(qstr) ? qstr : "1=0";

            if (role == "emp")
                dt = a.OpenByEmp(param);
            else if (role == "sup")
                dt = a.OpenBySup(param);
            else if (!string.IsNullOrEmpty(role))
                dt = a.OpenByRole(param);
            return dt;
        }
        /// <summary>
        /// Maps the Get result to ApprovalEntity through ToCollection, so it uses the same choice
        /// of adapter query as Get.
        /// </summary>
        public IEnumerable<ApprovalEntity> GetEntities(ApprovalParam param)
        {
            DataTable dt = Get(param);
            return dt.ToCollection<ApprovalEntity>();
        }

        /// <summary>
        /// Both modules are required. Each flow may be empty only when its own module is exactly
        /// "Training", compared case-sensitively. Category, ranges and empNo pass through
        /// unchecked, and true is returned once the adapter call comes back.
        /// </summary>
        public bool CopyNonExistApprovalFlow(
            string fromModule,
            string toModule,
            string fromFlow,
            string toFlow,
            string fromCategory,
            string toCategory,
            double? fromRange1,
            double? toRange1,
            double? fromRange2,
            double? toRange2,
            string empNo,
            bool includeStandin)
        {
            if (string.IsNullOrEmpty(fromModule))
            {
                ErrMsg = "From module is missing.";
                return false;
            }
            if (string.IsNullOrEmpty(toModule))
            {
                ErrMsg = "To module is missing.";
                return false;
            }

            if (string.IsNullOrEmpty(fromFlow))
            {
                // The empty block is the Training exemption; any other module with no from flow
                // stops here.
                if (fromModule.Equals("Training")) { }
                else {
                    ErrMsg = "From flow is missing.";
                    return false;
                }
            }
            if (string.IsNullOrEmpty(toFlow))
            {
                if (toModule.Equals("Training")) { }
                else {
                    ErrMsg = "To flow is missing.";
                    return false;
                }
            }

            ApprovalAdapter a = new ApprovalAdapter(DbPointer);
            a.CopyNonExistApprovalFlow(fromModule, toModule, fromFlow, toFlow, fromCategory, toCategory, fromRange1, toRange1, fromRange2, toRange2, empNo, includeStandin);
            return true;
        }

        /// <summary>
        /// Same checks as CopyNonExistApprovalFlow, including the per-side Training exemption for
        /// empty flows; only the adapter method differs.
        /// </summary>
        public bool CopyExistApprovalFlow(
            string fromModule,
            string toModule,
            string fromFlow,
            string toFlow,
            string fromCategory,
            string toCategory,
            double? fromRange1,
            double? toRange1,
            double? fromRange2,
            double? toRange2,
            string empNo,
            bool includeStandin)
        {
            if (string.IsNullOrEmpty(fromModule))
            {
                ErrMsg = "From module is missing.";
                return false;
            }
            if (string.IsNullOrEmpty(toModule))
            {
                ErrMsg = "To module is missing.";
                return false;
            }

            if (string.IsNullOrEmpty(fromFlow))
            {
                if (fromModule.Equals("Training")) { }
                else
                {
                    ErrMsg = "From flow is missing.";
                    return false;
                }
            }
            if (string.IsNullOrEmpty(toFlow))
            {
                if (toModule.Equals("Training")) { }
                else
                {
                    ErrMsg = "To flow is missing.";
                    return false;
                }
            }

            ApprovalAdapter a = new ApprovalAdapter(DbPointer);
            a.CopyExistApprovalFlow(fromModule, toModule, fromFlow, toFlow, fromCategory, toCategory, fromRange1, toRange1, fromRange2, toRange2, empNo, includeStandin);
            return true;
        }

        /// <summary>
        /// Module, flow and empNo are required. When all five supervisor slots are null or empty,
        /// it returns true without creating an adapter, so nothing is written. standIns is never
        /// inspected.
        /// </summary>
        public bool CopyNonExistApprovalFlowFromEmployee(
            string module,
            string flow,
            string empNo,
            string sup1,
            string sup2,
            string sup3,
            string sup4,
            string sup5,
            Dictionary<string, string> standIns)
        {
            if (string.IsNullOrEmpty(module))
            {
                ErrMsg = "Module is missing.";
                return false;
            }
            if (string.IsNullOrEmpty(flow))
            {
                ErrMsg = "Flow is missing.";
                return false;
            }
            if (string.IsNullOrEmpty(empNo))
            {
                ErrMsg = "Employee number is missing.";
                return false;
            }
            if (string.IsNullOrEmpty(sup1) && string.IsNullOrEmpty(sup2) && string.IsNullOrEmpty(sup3) && string.IsNullOrEmpty(sup4) && string.IsNullOrEmpty(sup5))
                return true;


            ApprovalAdapter a = new ApprovalAdapter(DbPointer);
            a.CopyNonExistApprovalFlowFromEmployee(module, flow, empNo, sup1, sup2, sup3, sup4, sup5, standIns);
            return true;
        }

        /// <summary>
        /// Same required fields as the non-exist variant, but there is no early exit when all five
        /// supervisor slots are blank: the adapter is called anyway.
        /// </summary>
        public bool CopyExistApprovalFlowFromEmployee(
            string module,
            string flow,
            string empNo,
            string sup1,
            string sup2,
            string sup3,
            string sup4,
            string sup5,
            Dictionary<string, string> standIns)
        {
            if (string.IsNullOrEmpty(module))
            {
                ErrMsg = "Module is missing.";
                return false;
            }
            if (string.IsNullOrEmpty(flow))
            {
                ErrMsg = "Flow is missing.";
                return false;
            }
            if (string.IsNullOrEmpty(empNo))
            {
                ErrMsg = "Employee number is missing.";
                return false;
            }

            ApprovalAdapter a = new ApprovalAdapter(DbPointer);
            a.CopyExistApprovalFlowFromEmployee(module, flow, empNo, sup1, sup2, sup3, sup4, sup5, standIns);
            return true;
        }

        /// <summary>
        /// Needs module, flow and both employee numbers; category may be empty and is passed as
        /// given.
        /// </summary>
        public bool CopyFlowByEmployee(
            string fromEmpNo,
            string toEmpNo,
            string module,
            string flow,
            string category)
        {
            if (string.IsNullOrEmpty(module))
            {
                ErrMsg = "Module is missing.";
                return false;
            }
            if (string.IsNullOrEmpty(flow))
            {
                ErrMsg = "Flow is missing.";
                return false;
            }
            if (string.IsNullOrEmpty(fromEmpNo))
            {
                ErrMsg = "Employee number is missing.";
                return false;
            }
            if (string.IsNullOrEmpty(toEmpNo))
            {
                ErrMsg = "Employee number to copy is missing.";
                return false;
            }
            ApprovalAdapter a = new ApprovalAdapter(DbPointer);
            a.CopyFlowByEmployee(fromEmpNo, toEmpNo, module, flow, category);
            return true;
        }

        /// <summary>
        /// Moves routes from one supervisor to another, per employee and category. The first read
        /// finds routes whose SupNo is fromSupNo, optionally narrowed by one employee map-field
        /// filter and by queryCode. The second read fetches those employees' routes without the
        /// SupNo filter, so the duplicate check sees levels held by other supervisors too. The swap
        /// is applied only if no two main levels would share a supervisor, unless isRawChangeFlow
        /// skips that check. Returns true even when nothing changes.
        /// </summary>
        public bool ReplaceApprover(
            string fromSupNo,
            string toSupNo,
            string module,
            string flow,
            string category,
            string queryCode,
            string filter1Val,
            string filter1Field,
            bool isRawChangeFlow,
            string limitedEmpNos,
            bool isDefaultFlow)
        {
            if (string.IsNullOrEmpty(fromSupNo))
            {
                ErrMsg = "From supervisor number is missing.";
                return false;
            }

            if (string.IsNullOrEmpty(toSupNo))
            {
                ErrMsg = "To supervisor number is missing.";
                return false;
            }
            if (string.IsNullOrEmpty(module))
            {
                ErrMsg = "Module is missing.";
                return false;
            }
            // With isDefaultFlow set, flow may be empty and is still written into both queries as
            // given.
            if (string.IsNullOrEmpty(flow) && !isDefaultFlow)
            {
                ErrMsg = "Flow is missing.";
                return false;
            }

            ApprovalAdapter a = new ApprovalAdapter(DbPointer);

            /// get routes based on role value and query criteria 
            /// emp no, category
            /// store in dataview
            ApprovalParam p = new ApprovalParam();
            p.Query.Module = module;
            p.Query.Flow = flow;
            p.Query.Category = category;
            p.Query.SupNo = fromSupNo;

            // Emp is always set on p. The map-field grouping is added only when both filter1Val
            // and filter1Field are non-empty.
            p.Emp = new Shared.Items.EmpItem();

            if (!string.IsNullOrEmpty(filter1Val) && !string.IsNullOrEmpty(filter1Field))
            {
                Shared.Items.MapFieldItem mapFilter1 = new Lorrerex.Solution.Shared.Items.MapFieldItem { Field = filter1Field, Values = new List<string> { filter1Val } };
                p.Emp.MapFieldGrouping = new List<Shared.Items.MapFieldItem> { mapFilter1 };
            }

            DataTable dt = GetByRole("admin", queryCode, p);

            if (dt != null && dt.Rows.Count > 0)
            {
                // Distinct EMP_NO and CATEGORY pairs, so an employee with routes in two categories
                // is handled once per category.
                DataTable empDt = new DataView(dt).ToTable(true, new string[] { "EMP_NO", "CATEGORY" });
          
                List<string> empNos = new List<string>();
                foreach (DataRow r in empDt.Rows)
                    empNos.Add(r["EMP_NO"].ToTrim());
                // limitedEmpNos is a comma-separated list compared case-insensitively and without
                // trimming against the found numbers; the result follows the list's order. If none
                // match, the method returns true before any update.
                if (!string.IsNullOrEmpty(limitedEmpNos))
                {              
                    List<string> limitedEmpNoList = limitedEmpNos.Split(',').ToList();
                    List<string> limitedEmpNos2 = empNos;
                    empNos = new List<string>();
                    foreach (string ec in limitedEmpNoList)
                    {
                        foreach(string dr in limitedEmpNos2)
                        {
                            if(string.Equals(dr,ec,StringComparison.OrdinalIgnoreCase))
                            {
                                empNos.Add(dr);
                                break;
                            }
                        }
                    }

                    if (!(empNos.Count > 0)) return true;
                }

                ApprovalParam p2 = new ApprovalParam();
                p2.Query.Module = module;
                p2.Query.Flow = flow;
                p2.Query.Category = category;
                p2.Query.InEmpNo = empNos;

                // p2 sets no SupNo and no Emp filter, so this read is not narrowed to fromSupNo.
                // Employees dropped by limitedEmpNos are not in InEmpNo, so their Select below
                // finds no rows and they are skipped.
                DataTable dt2 = GetByRole("admin", queryCode, p2);
                foreach (DataRow r in empDt.Rows)
                {
                    string empNo = r["EMP_NO"].ToString().Trim();
                    string cat = r["CATEGORY"].ToString().Trim();

                    // Builds a DataTable.Select filter. Single quotes are doubled so a quote in a
                    // number or category cannot end the literal. An empty category matches rows
                    // whose CATEGORY is null or empty.
                    string filter = "EMP_NO = '" + empNo.Replace("'", "''") + "'";
                    if (!string.IsNullOrEmpty(cat))
                        filter += " AND CATEGORY = '" + cat.Replace("'", "''") + "' ";
                    else
                        filter += " AND (CATEGORY IS NULL OR CATEGORY = '')";

                    DataRow[] rs = dt2.Select(filter);
                    if (!rs.Any())
                        continue;
                    // check employee's flow supervisors is a duplicate level or not
                    DataTable dt3 = rs.CopyToDataTable();
                    IEnumerable<ApprovalEntity> ents = dt3.ToCollection<ApprovalEntity>();
                    Dictionary<int, string> supLevels = new Dictionary<int, string>();
                    foreach (ApprovalEntity ent in ents)
                    {
                        if (ent.Level==null)
                            continue;
                       // The check runs on the routes as they will look after the swap. Here the
                       // comparison is on the trimmed SupNo, as in the update below.
                       string sup = ent.SupNo.Trim();
                       // The match against fromSupNo is ordinal and case-sensitive, using
                       // fromSupNo exactly as passed.
                       if (sup.ToString().Equals(fromSupNo))
                        sup = toSupNo;
                        int lvl = ent.Level.Value;
                        if (ent.StinLevel != null)
                            lvl = int.Parse(lvl.ToString() + ent.StinLevel.Value.ToString());

                        if (!supLevels.ContainsKey(lvl))
                            supLevels.Add(lvl, sup);
                        else
                            continue;
                    }

                    bool isOk = true;
                    if (isRawChangeFlow)
                    {
                        isOk = true;
                    }
                    else
                    {
                        Dictionary<string, int> uniqueSups = new Dictionary<string, int>();
                        foreach (KeyValuePair<int, string> kvp in supLevels)
                        {
                            if (uniqueSups.ContainsKey(kvp.Value))
                            {
                                if (kvp.Key.ToString().Length == 1)
                                {
                                    isOk = false;
                                    break;
                                }
                            }                               
                            else
                            {
                                if(kvp.Key.ToString().Length==1)
                                    uniqueSups[kvp.Value] = kvp.Key;
                            }
                        }
                        uniqueSups = null;
                    }
                    if (isOk)
                    {
                        foreach (ApprovalEntity ent in ents)
                        {
                            if (ent.SupNo.Trim().Equals(fromSupNo))
                            {
                                ApprovalEntity ae = new ApprovalEntity();
                                ae.Id = ent.Id;
                                ae.SupNo = toSupNo;
                                a.Update(ae);
                            }
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Requires both supervisor numbers, flow and routeTableName. transTableName, category and
        /// roles pass through unchecked, and statusColumn defaults to STATUS. The query code
        /// resolves as in GetByRole, but into a criteria string for the adapter instead of into a
        /// param.
        /// </summary>
        public bool ChangeTransFlow(
            string fromSupNo,
            string toSupNo,
            string flow,
            string category,
            string routeTableName,
            string transTableName,
            string queryCode,
            List<string> roles=null,
            string statusColumn= "STATUS")
        {
            if (string.IsNullOrEmpty(fromSupNo))
            {
                ErrMsg = "From supervisor number is missing.";
                return false;
            }
            if (string.IsNullOrEmpty(toSupNo))
            {
                ErrMsg = "To supervisor number is missing.";
                return false;
            }
            if (string.IsNullOrEmpty(flow))
            {
                ErrMsg = "Flow is missing.";
                return false;
            }
            if (string.IsNullOrEmpty(routeTableName))
            {
                ErrMsg = "Table name is missing.";
                return false;
            }
            // Empty criteria means no query code was given. A code whose expression is empty
            // becomes " 1=0 ", which matches nothing.
            string criteria = "";
            if(!string.IsNullOrEmpty(queryCode))
            {
         
                string qstr = CredentialToken.DbType == "SQL" ? new ReportDetailHandler(CredentialToken).GetExpression(queryCode,"E") : new QueryHandler(CredentialToken).GetExpression(queryCode, "E");
                criteria = !string.IsNullOrEmpty(qstr) ? qstr : " 1=0 ";
            }


            ApprovalAdapter a = new ApprovalAdapter(DbPointer);
            a.ChangeTransFlow(fromSupNo, toSupNo, flow, category, routeTableName, transTableName, criteria, roles, statusColumn);
            return true;
        }

        /// <summary>
        /// PrepareRecordAudit runs on the entity before the adapter sees it, and the adapter's
        /// count is returned unchanged.
        /// </summary>
        public int Insert(ApprovalEntity ent, bool audit = false)
        {
            PrepareRecordAudit(ent);

            ApprovalAdapter a = new ApprovalAdapter(DbPointer);
            return  a.Insert(ent, audit);
        }

        public int Update(ApprovalEntity ent, bool audit= false)
        {
            PrepareRecordAudit(ent);

            ApprovalAdapter a = new ApprovalAdapter(DbPointer);
            return a.Update(ent, audit);
        }

        /// <summary>
        /// Delete also runs PrepareRecordAudit first, and there is no check that Id is set.
        /// </summary>
        public int Delete(ApprovalEntity ent, bool audit = false)
        {
            PrepareRecordAudit(ent);
            
            ApprovalAdapter a = new ApprovalAdapter(DbPointer);
            return a.Delete(ent, audit);
        }

        /// <summary>
        /// Builds an entity holding only Id and deletes it through the adapter, without
        /// PrepareRecordAudit and with the adapter's default audit setting.
        /// </summary>
        public int DeleteById(int id)
        {
            ApprovalEntity ent = new ApprovalEntity();
            ent.Id = id;
            ApprovalAdapter a = new ApprovalAdapter(DbPointer);
            return a.Delete(ent);
        }

        /// <summary>
        /// Delete employee flow 
        /// </summary>
        public int DeleteFlow(string empNo, string module, string flowType, string category = "", bool includeProfile = false, string range = "")
        {
            // Returns -1 with ErrMsg for a missing empNo or module. flowType, category and range
            // are not checked, and category and range default to empty strings.
            if (string.IsNullOrEmpty(empNo))
            {
                ErrMsg = "Employee number is missing.";
                return -1;
            }
            if (string.IsNullOrEmpty(module))
            {
                ErrMsg = "Module name is missing.";
                return -1;
            }
            return new ApprovalAdapter(DbPointer).DeleteFlow(empNo, module, flowType, category, includeProfile, range);
        }
    }
}

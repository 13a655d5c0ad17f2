using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.IO;
using System.Collections;
using Lorrerex.Shared;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Params.Querys;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Misc;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Language;

namespace Lorrerex.Solution.Shared.Managers.Approval
{
    /// <summary>
    /// One instance holds one resolved route at a time in FlowTable, Approvers and CurrentLevel.
    /// InitApprovers and InitDetails overwrite that state, and GetSetup1 calls them once per
    /// employee, so after a bulk setup call the instance holds the route of the last employee it
    /// processed.
    /// </summary>
    public class ApprovalManager : BaseHandler
    {
        /// <summary>
        /// Raw route rows behind FlowTable. InitApprovers sets them in the same step that builds
        /// Approvers, so both describe the same employee.
        /// </summary>
        private DataTable _routeFlow;
        /// <summary>
        /// When true, GetApproval puts a level-0 row for the employee itself at index 0.
        /// FirstApprover and Employee then shift by one position. Set it before InitApprovers runs;
        /// setting it afterwards changes those two properties but not the route already built.
        /// </summary>
        private bool _isEmpIsFirstApprover = false;
        /// <summary>
        /// One-based position in Approvers, with 0 meaning no current position. CurrentApprover,
        /// IsCurrentApprover and NextApprover read it as a list index, not as an Approver.Level
        /// value.
        /// </summary>
        private int _currentLevel;
        private int? _currentStandInLevel;
        private string _flowType = "";
        /// <summary>
        /// Supplies the role helpers and the ApprovalGroup, ApprovalProfile and SameSup settings
        /// that GetMapField, GetSetup1 and Validate read. It can be null only where those members
        /// check for it.
        /// </summary>
        protected BaseToken Token { get; set; }
        public bool IsEmpIsFirstApprover
        {
            get { return _isEmpIsFirstApprover; }
            set { _isEmpIsFirstApprover = value; }
        }
        /// <summary>
        /// Route options (flow type, category, range, group code, fallback flags) used by
        /// InitApprovers. LoadApproval may write GroupCode back into it.
        /// </summary>
        public ApprovalItem ApprovalItem { get; set; }
        /// <summary>
        /// Ordered route built by ToApprovers: one entry per level that has rows, lowest level
        /// first. It is null, not empty, when the route has no rows, so members that read Count
        /// need InitApprovers to have produced a route first.
        /// </summary>
        public List<Approver> Approvers { get; set;}
        /// <summary>
        /// Returns the same value as the backing field, including null before any route is loaded.
        /// </summary>
        public DataTable FlowTable
        {
            get
            {
                if (_routeFlow != null)
                {
                    return _routeFlow;
                }

                return null;
            }
            set { _routeFlow = value; }
        }
        public int CurrentLevel
        {
            get { return _currentLevel; }
            set { _currentLevel = value; }
        }
        public int? CurrentStandInLevel
        {
            get { return _currentStandInLevel; }
            set { _currentStandInLevel = value; }
        }

        /// <summary>
        /// Builds a manager without loading a route. Approvers stays null, so TotalLevel,
        /// NextApprover, FirstApprover and the Is* checks need InitApprovers to run first.
        /// GetSetup1 uses this form for helper instances that only call GetApproval.
        /// </summary>
        public ApprovalManager(CredentialToken credentialToken, BaseToken token)
            : base(credentialToken)
        {
            Token = token;
        }

        
        /// <summary>
        /// Full setup: it picks the route options, then loads the route for empNo and fills in
        /// approver details. With empNo null or empty, no query runs and Approvers ends up null.
        /// </summary>
        public ApprovalManager(CredentialToken credentialToken, BaseToken token, string empNo = null, ApprovalItem item = null, DataTable approverData = null)
            : base(credentialToken)
        {
            // A new instance has no ApprovalItem yet, so a default item is always created here. A
            // non-null item argument then replaces it.
            if(ApprovalItem==null)
                ApprovalItem = new ApprovalItem();

            if (item != null)
                ApprovalItem = item;


            // A missing flow type defaults to the lower-cased module name; for example, module
            // "Leave" gives flow "leave". This writes into the caller's item when one was passed
            // in.
            if (string.IsNullOrEmpty(ApprovalItem.FlowType))
                ApprovalItem.FlowType = credentialToken.Module.ToLower();

            Token = token;
            _currentLevel = 0;
            Approvers = new List<Approver>();
            // Order matters: InitApprovers builds Approvers from the route rows, and InitDetails
            // then fills names and e-mails for those approvers in a single employee load.
            InitApprovers(empNo, approverData);
            InitDetails();
        }

        /// <summary>
        /// 根据不同情况转换成参数对象
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="itm"></param>
        /// <returns></returns>
        public T GetParam<T>(BaseQueryItem itm)
        {
            // T is created with its parameterless constructor and filled through dynamic binding.
            // T must therefore expose Emp, Base, Filter and Query with the members set below; a
            // missing member fails at run time, not at compile time.
            dynamic p = Activator.CreateInstance<T>();
            p.Emp = GetEmpItem(itm);
            p.Base.EmpNo = CredentialToken.EmpNo;
            // The module comes from the query item, falling back to the logged-in module.
            // Query.Module below keeps the raw item value, which may be null.
            p.Base.Module = itm.Module ?? CredentialToken.Module;
            p.Filter.Top = itm.Top;
            p.Filter.StartAt = itm.StartAt;
            p.Query.Flow = itm.FlowType;

            p.Query.Module = itm.Module;

            p.Query.RangeFrom = itm.RangeFrom;
            p.Query.RangeTo = itm.RangeTo;

            if (itm.Route != null)
            {
                p.Query.Flow = itm.Route.FlowType;
                p.Query.Module = itm.Route.Module;

                //level 1, 2, 3
                p.Query.Level = itm.Route.Level;
                p.Query.StandIn = itm.Route.StandInLevel;
            }

            //choose employee and supervisor
            if (!string.IsNullOrEmpty(itm.Employees))
            {
                // A comma list selects several employees: "E1,E2" sets InEmpNo to ["E1","E2"], and
                // a single "E1" sets EmpNo. Parts are not trimmed, so "E1, E2" keeps the leading
                // space on the second number.
                if (itm.Employees.Split(',').Length>1)
                    p.Query.InEmpNo = new List<string>(itm.Employees.Split(','));
                else
                    p.Query.EmpNo=itm.Employees;
            }

            //choose employee and supervisor
            if (!string.IsNullOrEmpty(itm.Supervisors))
            {
                // Supervisors follow the same rule: several comma-separated numbers go to InSupNo,
                // and one number goes to SupNo.
                if (itm.Supervisors.Split(',').Length > 1)
                    p.Query.InSupNo = new List<string>(itm.Supervisors.Split(','));
                else
                    p.Query.SupNo = itm.Supervisors;
            }

            return p;
        }

        /// <summary>
        /// list approval rules
        /// </summary>
        /// <param name="itm"></param>
        /// <returns></returns>
        public DataTable Get(BaseQueryItem itm)
        {
            // Runs the approval query built by GetParam without further changes.
            ApprovalParam prm = GetParam<ApprovalParam>(itm);
            DataTable dt = new ApprovalHandler(CredentialToken).Get(prm);

            return dt;
        }

        /// <summary>
        /// Get approvals mapping field, used by approval export only.
        /// </summary>
        /// <param name="itm"></param>
        /// <returns></returns>
        public DataTable GetMapCustom(BaseQueryItem itm, string field, string category)
        {
            // The field name is checked by ColumnName before it is placed into the custom select,
            // group and order expressions, so only letters, digits and underscores reach those
            // expressions.
            field = ColumnName(field);
            ApprovalParam prm = GetParam<ApprovalParam>(itm);
            prm.Code = new CodeItem() { Category = category};
            // The same column expression drives the select, group-by and order-by settings. The
            // handler therefore receives one column to list, group and sort on, joined through the
            // code category passed in.
            prm.Column.JoinField = field;
            prm.Field = ApprovalParam.Fields.Custom;
            prm.Emp.CustomField = prm.Emp != null ? string.Format("E.{0}", field) : field;
            prm.GroupBy = ApprovalParam.GroupBys.Custom;
            prm.Emp.CustomGroupBy = prm.Emp != null ? string.Format("E.{0}", field) : field;
            prm.OrderBy = ApprovalParam.OrderBys.Custom;
            prm.Emp.CustomOrderBy = prm.Emp != null ? string.Format("E.{0}", field) : field;

            DataTable dt = new ApprovalHandler(CredentialToken).Get(prm);

            return dt;
        }

        /// <summary>
        /// 获取审批表里面的相应mapping项
        /// </summary>
        /// <param name="itm"></param>
        /// <param name="mapKey"></param>
        /// <param name="mapField"></param>
        /// <returns></returns>
        public DataTable GetMapField(BaseQueryItem itm, string mapKey, string mapField)
        {
            // The map field is checked by ColumnName before it is placed in any expression. It is
            // used with the "E." alias for the approval query and the first employee query, and
            // with "T." for the second.
            mapField = ColumnName(mapField);
            ApprovalParam prm = GetParam<ApprovalParam>(itm);
            prm.Code = new CodeItem() { Category = mapKey };
            prm.Column.JoinField = mapField;
            prm.Field = ApprovalParam.Fields.Custom;
            prm.Emp.CustomField = "E." + mapField;
            prm.GroupBy = ApprovalParam.GroupBys.Custom;
            prm.Emp.CustomGroupBy = "E." + mapField;
            prm.OrderBy = ApprovalParam.OrderBys.Custom;
            prm.Emp.CustomOrderBy = "E." + mapField;

            // This approval-based mapping is the default answer. It is returned unless the role
            // profile branch below finds employee rows.
            DataTable dtAp = new ApprovalHandler(CredentialToken).Get(prm);

            string Profile = "";
            EmpHandler empHandler = new EmpHandler(CredentialToken);
            // Two profile modes are tried in order, and only the first whose token value is set
            // runs. With an approval group, employees are limited by a code column matched against
            // the role's profile codes. With an approval profile, they are limited to employees
            // whose approval rows carry one of those codes.
            if (Token != null && !string.IsNullOrEmpty(Token.ApprovalGroup))
            {
                // The profile is looked up for the supervisor role, using the item's flow type or,
                // when that is empty, the lower-cased module name.
                Profile = Token.Role.GetRoleProfileCode("sup", string.IsNullOrEmpty(itm.FlowType) ? itm.Module.ToLower() : itm.FlowType);
                if (!string.IsNullOrEmpty(Profile))
                {
                    CodeManager cMan = new CodeManager(CredentialToken, Token);
                    string group = cMan.GetEmpCodeColumName(Token.ApprovalGroup);
                    // The comma list becomes an SQL IN list: single quotes are doubled first, then
                    // each comma becomes "','". For example, profile "A,B" on a group column G
                    // gives G in ('A','B').
                    string subquery = string.Format(@"{0} in ('{1}')", group, Profile.Replace("'", "''").Replace(",", "','"));

                    EmpParam itmEmp = new EmpParam();
                    itmEmp.Code = new CodeItem() { Category = mapKey };
                    itmEmp.Field = EmpParam.Fields.Custom;
                    itmEmp.GroupBy = EmpParam.GroupBys.Custom;
                    itmEmp.OrderBy = EmpParam.OrderBys.Custom;
                    itmEmp.Column.CustomField = "E." + mapField;
                    itmEmp.Column.CustomGroupBy = "E." + mapField;
                    itmEmp.Column.CustomOrderBy = "E." + mapField;
                    itmEmp.Column.JoinField = mapField;

                    itmEmp.Base.SubQuery = subquery;

                    DataTable dtEmp = empHandler.Get(itmEmp);

                    // Employee rows win only when there is at least one. An empty employee result
                    // falls back to the approval mapping instead of returning nothing.
                    if (dtEmp.Rows.Count > 0)
                        return dtEmp;

                    return dtAp;
                }
            }
            else if (Token != null && !string.IsNullOrEmpty(Token.ApprovalProfile))
            {
                Profile = Token.Role.GetRoleProfileCode("sup", string.IsNullOrEmpty(itm.FlowType) ? itm.Module.ToLower() : itm.FlowType);
                if (!string.IsNullOrEmpty(Profile))
                {
                    // Here the filter is a subquery on approval codes rather than a code column,
                    // with the same quoting of the profile list as the group branch.
                    string subquery = string.Format(@"EMP_NO in (select EMP_NO from cfg_approval where code IN ('{0}'))", Profile.Replace("'", "''").Replace(",", "','"));

                    EmpParam itmEmp = new EmpParam();
                    itmEmp.Code = new CodeItem() { Category = mapKey };
                    itmEmp.Field = EmpParam.Fields.Custom;
                    itmEmp.GroupBy = EmpParam.GroupBys.Custom;
                    itmEmp.OrderBy = EmpParam.OrderBys.Custom;
                    // This branch uses the "T." alias for its custom field, group and order
                    // expressions, unlike the "E." alias in the group branch.
                    itmEmp.Column.CustomField = "T." + mapField;
                    itmEmp.Column.CustomGroupBy = "T." + mapField;
                    itmEmp.Column.CustomOrderBy = "T." + mapField;
                    itmEmp.Column.JoinField = mapField;

                    itmEmp.Base.SubQuery = subquery;
                    
                    DataTable dtEmp = empHandler.Get(itmEmp);

                    if (dtEmp.Rows.Count > 0)
                        return dtEmp;

                    return dtAp;
                }
            }

            // Reached when there is no token, when neither profile mode is set, or when the
            // selected mode yields no profile codes.
            return dtAp;
        }        

        /// <summary>
        /// Accepts only names made entirely of letters, digits and underscores. "DEPT_CODE" passes;
        /// "DEPT CODE", "a;b", null and "" throw ArgumentException. char.IsLetterOrDigit also
        /// accepts non-Latin letters.
        /// </summary>
        private static string ColumnName(string name)
        {
            if (string.IsNullOrEmpty(name) || !name.All(c => char.IsLetterOrDigit(c) || c == '_'))
                throw new ArgumentException("Invalid column name: " + name);
            return name;
        }

        /// <summary>
        /// 初始化审批路径
        /// </summary>
        /// <param name="empNo">员工号</param>
        /// <param name="approverData">初始化的审批路径</param>
        public void InitApprovers(string empNo, DataTable approverData = null)
        {
            DataTable approval = new DataTable();
            if (!string.IsNullOrEmpty(empNo))
            {
                // Uses the instance's ApprovalItem, so the flow type, category, range and fallback
                // flags chosen in the constructor decide which route is loaded.
                approval = GetApproval(empNo, ApprovalItem, approverData);
            }

            Approvers = ToApprovers(approval);
            FlowTable = approval;
        }

        /// <summary>
        /// 把回滚和不回滚的数据合起来筛选
        /// </summary>
        /// <param name="empNo"></param>
        /// <param name="item"></param>
        /// <param name="approval"></param>
        /// <returns></returns>
        public DataTable GetApproval(string empNo, ApprovalItem item, DataTable approval = null)
        {
            // With preloaded rows, only this employee's rows are picked out of them. Otherwise the
            // route is resolved from the database through the fallback chain in
            // GetApproval(string, ApprovalItem).
            return approval == null ? GetApproval(empNo, item) : GetApproval(empNo, approval);
        }

        public DataTable GetApproval(string empNo, DataTable approval)
        {
            // Filters a table that already holds routes for many employees, as GetSetup1 passes
            // in, so one database query can serve every employee in a batch.
            DataRow[] drs = approval.Select("EMP_NO = '" + empNo + "'");
            DataTable dt = new DataTable();
            // CopyToDataTable throws on an empty sequence, so it is called only when rows matched.
            // Otherwise a table with no columns is returned.
            if (drs.Any())
                dt = drs.CopyToDataTable();

            return dt;
        }

        /// <summary>
        /// 获取员工的审批路径
        /// 优先查找有无员工的相关审批流程(item.Setup始终要是true, 根据模块的Flow来查找员工的审批路径的)，
        /// 否则按相关模块的审批流程来查找审批路径（此时如果模块的Flow为空）
        /// 否则查找同模块的默认的审批路径（此时为空）
        /// 否则查找System的默认的审批路径（模块的Flow不为空）
        /// </summary>
        /// <param name="empNo"></param>
        /// <param name="item"></param>
        /// <returns></returns>
        public DataTable GetApproval(string empNo, ApprovalItem item)
        {
            // With no employee, no group code and no setup flag, there is nothing to resolve.
            // GetSetup1 sets Setup so that its call with an empty employee number still reaches
            // LoadApproval.
            if (string.IsNullOrEmpty(empNo) && string.IsNullOrEmpty(item.GroupCode) && !item.Setup)
                return EmptyApproval(empNo);

            // Resolves the rows through the fallback chain. The result may be a clone with no
            // rows, but it keeps the table's columns so the steps below can add and change rows.
            DataTable dt = LoadApproval(empNo, item);

            // Parallel approval flattens every row to level 1. ToApprovers then sees a single
            // level and makes one approver whose Group holds all supervisors; for example, rows at
            // levels 1, 2 and 3 become one approver with a three-member group.
            if (item.Parallel)
            {
                foreach (DataRow dr in dt.Rows)
                    dr["LEVEL"] = 1;
            }

            // 设置员工是第一个审批人（主要是为了出差，并行审批的情况，员工是第一个审批人）
            if (IsEmpIsFirstApprover)
            {
                // The inserted row has LEVEL 0, so ToApprovers starts from 0 and makes the
                // employee the first entry with Role "emp". Columns other than EMP_NO, SUP_NO and
                // LEVEL are left unset.
                DataRow dr = dt.NewRow();
                dr["EMP_NO"] = empNo;
                dr["SUP_NO"] = empNo;
                dr["LEVEL"] = 0;
                dt.Rows.InsertAt(dr, 0);
            }

            return dt;
        }

        /// <summary>
        /// 获取空路径
        /// </summary>
        /// <param name="empNo"></param>
        /// <returns></returns>
        public DataTable EmptyApproval(string empNo)
        {
            // Asks the handler for rows of the fixed employee number "NAN" and returns whatever
            // comes back. GetApproval uses it when there is nothing to resolve.
            ApprovalParam prm = new ApprovalParam();
            prm.Query.EmpNo = "NAN";

            return new ApprovalHandler(CredentialToken).Get(prm);
        }

        /// <summary>
        /// 获取员工的相应审批路径并把路径按照级别保存为list<Approver>
        /// </summary>
        /// <param name="empNo"></param>
        /// <param name="item"></param>
        /// <returns></returns>
        public DataTable LoadApproval(string empNo, ApprovalItem item)
        {
            // First step: the employee's own rows that have a supervisor, for the logged-in module
            // and the item's flow. The same param object is changed and reused by every later
            // step, so the range filter set here carries through all of them.
            ApprovalParam param = new ApprovalParam();
            param.Query.EmpNo = empNo;
            param.Query.SupNo = "_NotBlank";
            
            param.Query.Module = CredentialToken.Module;
            // An empty flow type is sent as the "_Blank" marker rather than as an empty value. The
            // same pattern recurs throughout this class for flow and category.
            param.Query.Flow = string.IsNullOrEmpty(item?.FlowType)? "_Blank":item.FlowType;

            param.OrderBy = ApprovalParam.OrderBys.Custom;
            // Rows come back ordered by level, then sort number, then ID. ToApprovers depends on
            // this order when it picks each level's first row.
            param.Column.CustomOrderBy = "[LEVEL],SORT_NO,[ID]";

            // A range such as "100-500" sets RangeFrom 100 and RangeTo 500. A value without "-"
            // adds no range filter.
            if (!string.IsNullOrEmpty(item?.Range))
            {
                if (item.Range.Contains("-"))
                {
                    string[] rs = item.Range.Split('-');
                    param.Query.RangeFrom = rs[0].ToDouble();
                    param.Query.RangeTo = rs[1].ToDouble();
                }
            }

            // A single range value is passed on unchanged, in addition to any from-to range parsed
            // above.
            if (item?.RangeValue != null)
            {
                param.Query.RangeValue = item.RangeValue;
            }

            // The category rules below decide whether this first result is returned or whether the
            // search goes on to group codes.
            DataTable dt = new ApprovalHandler(CredentialToken).Get(param);
            
            // Check is existing career path
            if (!string.IsNullOrEmpty(item.Category))
            {
                // Rows whose category equals the item's category win. If there are none,
                // CategoryOnly returns an empty clone and stops the search; otherwise rows with a
                // blank or null category are accepted. If neither step finds rows, the search
                // continues to group codes.
                DataView dv = dt.AsDataView();
                dv.RowFilter = $"CATEGORY = '{item.Category}'";
                if (dv.Count > 0)
                    return dv.ToTable();

                // An empty clone keeps the columns, so callers and ToApprovers still see the
                // route's table shape.
                if (item.CategoryOnly)
                    return dt.Clone();

                else
                {
                    dv.RowFilter = "CATEGORY = '' or CATEGORY is null";
                    if (dv.Count > 0)
                        return dv.ToTable();
                }
            }
            else
            {
                // Without a category on the item, only rows with a blank or null category count as
                // the employee's own route.
                DataView dv = dt.AsDataView();
                dv.RowFilter = "CATEGORY = '' or CATEGORY is null";
                if (dv.Count > 0)
                    return dv.ToTable();
            }
            
            // Check existing group code
            param.Query.SupNo = string.Empty;
            // Second step: the same module, flow and range filters, with the supervisor filter
            // dropped, to look for rows that carry a group code.
            param.Query.Code = "_NotBlank";
            dt = new ApprovalHandler(CredentialToken).Get(param);
            // The code from a row matching the item's category is preferred over one from a
            // blank-category row, and only the first matching row's CODE is used. The code is
            // written into the caller's item, so it persists there. If no row is found, any
            // GroupCode the caller set is kept.
            if (dt.Rows.Count > 0)
            {
                DataView dv = dt.AsDataView();
                dv.RowFilter = $"CATEGORY = '{item.Category}'";
                // ToTable copies the filtered rows, so taking Rows[0] reads the first match in the
                // handler's order.
                if (dv.Count > 0)
                    item.GroupCode = dv.ToTable().Rows[0]["CODE"].ToTrim();
                else
                {
                    dv.RowFilter = "CATEGORY = '' or CATEGORY is null";
                    if (dv.Count > 0)
                        item.GroupCode = dv.ToTable().Rows[0]["CODE"].ToTrim();
                }
            }

            // Get appovals from group code
            if (!string.IsNullOrEmpty(item.GroupCode))
            {
                // A code starting with "$" names an employee column instead of a group. "$DEPT"
                // reads the employee's DEPT_CODE value, and "$2DEPT" reads the same column and
                // appends "2", so a value of "HR" becomes "HR2". "$2" is tested first because
                // every "$2" code also starts with "$".
                string groupCode = item.GroupCode;
                if (item.GroupCode.StartsWith("$2"))
                {
                    // The employee is loaded into Emp before its EmpField is indexed by the
                    // derived column name.
                    Emp.Load(new List<string> {empNo}, true);
                    string empColumn = string.Format("{0}_CODE", groupCode.Replace("$2", ""));
                    groupCode = Emp[empNo].EmpField[empColumn] + "2";
                }
                else if (item.GroupCode.StartsWith("$"))
                {
                    Emp.Load(new List<string> {empNo}, true);
                    string empColumn = string.Format("{0}_CODE", groupCode.Replace("$", ""));
                    groupCode = Emp[empNo].EmpField[empColumn];
                }

                ApprovalGroupParam paramGroup = new ApprovalGroupParam();
                paramGroup.Query.Code = groupCode;
                paramGroup.Query.Module = CredentialToken.Module;
                paramGroup.Query.Flow = string.IsNullOrEmpty(item.FlowType) ? "_Blank" : item.FlowType;
                paramGroup.OrderBy = ApprovalGroupParam.OrderBys.Custom;
                paramGroup.Column.CustomOrderBy = "[LEVEL],SORT_NO,[ID]";

                // Group approvers are read for the resolved code, the module and the flow, in the
                // same level, sort number and ID order as employee routes.
                dt = new ApprovalGroupHandler(CredentialToken).Get(paramGroup);
                if (dt != null && dt.Columns.Contains("CODE"))
                {
                    // The group table keys its rows by CODE. Renaming that column to EMP_NO and
                    // filling it with the employee's number gives these rows the same shape as the
                    // employee's own route rows, which ToApprovers and the EMP_NO filters expect.
                    dt.Columns["CODE"].ColumnName = "EMP_NO";
                    if (dt.Rows.Count > 0)
                    {
                        foreach (DataRow dr in dt.Rows)
                            dr["EMP_NO"] = empNo;
                    }
                }

                // Check is existing career path
                if (!string.IsNullOrEmpty(item.Category))
                {
                    // For group rows, an exact category match wins, then a blank category. Unlike
                    // the employee step, there is no category-only stop here, and all group rows
                    // are returned if neither filter matches.
                    DataView dv = dt.AsDataView();
                    dv.RowFilter = $"CATEGORY = '{item.Category}'";
                    if (dv.Count > 0)
                        return dv.ToTable();
                    
                    dv.RowFilter = "CATEGORY = '' or CATEGORY is null";
                    if (dv.Count > 0)
                        return dv.ToTable();
                }

                // Once a group code is known, this result is final even if it is empty; the module
                // default and the System route are not tried.
                return dt;
            }    
            


            // Third step: only when the group-code query returned no rows. The category and code
            // filters are dropped and the flow filter is cleared, and only rows with a blank or
            // null FLOW are then accepted.
            if(item.DefaultFlow && dt.Rows.Count==0)
            {
                //WAY 2, if not found, then query the default approval defind by module
                param.Query.SupNo = "_NotBlank";
                // Setting Code and Category to null and Flow to null removes those filters that
                // earlier steps put on the same param object, so the query covers every flow of
                // the module.
                param.Query.Code = null;
                param.Query.Category = null;
                param.Query.Module = CredentialToken.Module;
                param.Query.Flow = null;

                dt = new ApprovalHandler(CredentialToken).Get(param);

                DataView dv = dt.AsDataView();
                // The flow filter runs locally after the query. If no blank-flow rows exist, dt
                // still holds the module rows, and the System step below is then skipped because
                // dt is not empty.
                dv.RowFilter = "FLOW = '' or FLOW is null";
                if (dv.Count > 0)
                    return dv.ToTable();
            }

            // Last step: only when nothing has been found yet. The System route is returned
            // whatever its flow.
            if(item.GlobalFlow && dt.Rows.Count==0)
            {
                //WAY 3, if not found, then query the global approval, Module = System, no matter Flow = "" or any
                param.Query.SupNo = "_NotBlank";
                param.Query.Code = null;
                param.Query.Category = null;
                // The module changes only on this query object; the logged-in token's module is
                // left as it is.
                param.Query.Module = "System";
                param.Query.Flow = null;
                dt = new ApprovalHandler(CredentialToken).Get(param);

                return dt;
            }

            // Nothing matched or the fallbacks were turned off. An empty clone keeps the last
            // query's columns.
            return dt.Clone();
        }

        /// <summary>
        /// 初始化员工级别路径
        /// </summary>
        /// <param name="linkId">路径组的链接编号</param>
        public void InitApprovers(int linkId)
        {
        }

        /// <summary>
        /// 初始化审批详细信息
        /// </summary>
        public void InitDetails()
        {
            // Replaces Approvers with the same list after names, aliases, e-mails and login IDs
            // have been filled in.
            Approvers = LoadDetails(Approvers);
        }
        /// <summary>
        /// 加载员工审批详细信息,fill out all properties for each approver in approvers
        /// </summary>
        /// <param name="approvers"></param>
        /// <returns></returns>
        public List<Approver> LoadDetails(List<Approver> approvers)
        {
            // The detail-loading entry point; it delegates to the virtual overload so subclasses
            // can change how details are filled.
            return LoadDetails(approvers, true);
        }
        /// <summary>
        /// 加载员工审批详细信息,fill out all properties for each approver in approvers
        /// </summary>
        /// <param name="approvers"></param>
        /// <param name="load"></param>
        /// <returns></returns>
        public virtual List<Approver> LoadDetails(List<Approver> approvers, bool load)
        {
            // A null list, which ToApprovers returns for empty routes, passes straight through.
            if (approvers == null) return null;

            List<string> list = approvers.Where(x => !string.IsNullOrEmpty(x.EmpNo)).Select(x => x.EmpNo).ToList();
            for (int i = 0; i < approvers.Count; i++)
            {
                if (approvers[i].StandIn != null && approvers[i].StandIn.Count > 0)
                {
                    foreach (var s in approvers[i].StandIn)
                        if (!list.Contains(s.EmpNo)) list.Add(s.EmpNo);
                }

                if (approvers[i].Group != null && approvers[i].Group.Count > 0)
                {
                    foreach (var s in approvers[i].Group)
                        if (!list.Contains(s.EmpNo)) list.Add(s.EmpNo);
                }

                if (approvers[i].Adhoc != null && approvers[i].Adhoc.Count > 0)
                {
                    foreach (var s in approvers[i].Adhoc)
                        if (!list.Contains(s.EmpNo)) list.Add(s.EmpNo);
                }
            }

            // All employees are loaded in one call before any field is read, so the loops below
            // only index Emp and do not query again.
            Emp.Load(list, false);
        
            for (int i = 0; i < approvers.Count; i++)
            {
                string empNo = approvers[i].EmpNo;
                if (!string.IsNullOrEmpty(empNo))
                {
                    approvers[i].LoginId = Emp[empNo].LoginId;
                    approvers[i].EmpName = Emp[empNo].EmpName;
                    approvers[i].EmpAlias = Emp[empNo].EmpAlias;
                    approvers[i].Email = Emp[empNo].EmailAddress;
                }

                if (approvers[i].StandIn != null && approvers[i].StandIn.Count > 0)
                {
                    foreach (var s in approvers[i].StandIn)
                    {
                        empNo = s.EmpNo;
                        if (!string.IsNullOrEmpty(empNo))
                        {
                            s.EmpName = Emp[empNo].EmpName;
                            s.EmpAlias = Emp[empNo].EmpAlias;
                            s.Email = Emp[empNo].EmailAddress;
                            s.LoginId = Emp[empNo].LoginId;
                        }
                    }
                }

                if (approvers[i].Group != null && approvers[i].Group.Count > 0)
                {
                    foreach (var s in approvers[i].Group)
                    {
                        empNo = s.EmpNo;
                        if (!string.IsNullOrEmpty(empNo))
                        {
                            s.EmpName = Emp[empNo].EmpName;
                            s.EmpAlias = Emp[empNo].EmpAlias;
                            s.Email = Emp[empNo].EmailAddress;
                            s.LoginId = Emp[empNo].LoginId;
                        }
                    }
                }

                if (approvers[i].Adhoc != null && approvers[i].Adhoc.Count > 0)
                {
                    foreach (var s in approvers[i].Adhoc)
                    {
                        empNo = s.EmpNo;
                        if (!string.IsNullOrEmpty(empNo))
                        {
                            s.EmpName = Emp[empNo].EmpName;
                            s.EmpAlias = Emp[empNo].EmpAlias;
                            s.Email = Emp[empNo].EmailAddress;
                            s.LoginId = Emp[empNo].LoginId;
                        }
                    }
                }
            }

            return approvers;
        }

        /// <summary>
        /// 把data转化为list<approver>
        /// </summary>
        /// <param name="approval"></param>
        /// <returns></returns>
        public List<Approver> ToApprovers(DataTable approval)
        {
            // An empty table gives null, not an empty list. InitApprovers stores that null, and
            // GetSetup1 checks for it before writing supervisor columns.
            if (approval.Rows.Count == 0) return null;

            List<Approver> approvers = new List<Approver>();
            DataTable dt = new DataView(approval, "(STANDIN_LEVEL is null or STANDIN_LEVEL=0)", "LEVEL,STANDIN_LEVEL", DataViewRowState.CurrentRows).ToTable();
            if (dt.Rows.Count > 0)
            {
                // Every integer level from the lowest to the highest is visited, and levels
                // without rows are skipped. With levels 1 and 3, the list gets two entries:
                // Approvers[0] has Level 1 and Approvers[1] has Level 3, so list position and
                // Level can differ.
                int min = dt.AsEnumerable().Min(x => x["LEVEL"].ToInt());
                int max = dt.AsEnumerable().Max(x => x["LEVEL"].ToInt());
                //根据 level 进行创建 approver, 如果level大于1，需要把所有的该level的emp当做一个group来看待
                for (int i = min; i <= max; i++)
                {
                    // The level's rows are sorted by EMP_NO, and the first row, dv[0], becomes the
                    // approver for that level.
                    DataView dv = new DataView(dt, "LEVEL=" + i.ToString(), "EMP_NO", DataViewRowState.CurrentRows);
                    if (dv.Count == 0) continue;

                    List<Approver> group = null;
                    // Several rows at one level form a group. Every row becomes a group member,
                    // including the one used as the level's approver; for example, supervisors A
                    // and B at level 2 give an approver for A whose Group is [A, B].
                    if (dv.Count > 1)
                    {
                        group = new List<Approver>();
                        foreach (DataRowView dr in dv)
                        {
                            // Each member is created pending (Status "P"). Level 0 is the employee
                            // itself, so it gets Role "emp"; every other level gets "sup".
                            Approver app = new Approver
                            {
                                EmpNo = dr["SUP_NO"].ToTrim(),
                                Status = "P",
                                Level = dr["LEVEL"].ToInt(),
                                Role = dr["LEVEL"].ToInt() == 0 ? "emp" : "sup",
                                Category = dr["CATEGORY"].ToTrim()
                            };
                            // The FLAT and FLAT_LEVEL columns are optional, and these fields are
                            // set only when the route table has them.
                            if (dt.Columns.Contains("FLAT")) app.Flat = dr["FLAT"].ToBoolean();
                            if (dt.Columns.Contains("FLAT_LEVEL")) app.FlatLevel = dr["FLAT_LEVEL"].ToInt();
                            group.Add(app);
                        }
                    }
                    
                    List<Approver> group2 = null;
                    DataRow[] drs = approval.Select("LEVEL=" + dv[0]["LEVEL"].ToInt().ToString() + " and STANDIN_LEVEL is not null and STANDIN_LEVEL<>0", "STANDIN_LEVEL");
                    if (drs.Length > 0)
                    {
                        group2 = new List<Approver>();
                        foreach (DataRow dr in drs)
                        {
                            Approver app = new Approver
                            {
                                EmpNo = dr["SUP_NO"].ToTrim(),
                                Status = "P",
                                Level = dr["LEVEL"].ToInt(),
                                StandInLevel = dr["STANDIN_LEVEL"].ToIntNull(),
                                Role = "sup",
                                Category = dr["CATEGORY"].ToTrim()
                            };
                            group2.Add(app);
                        }
                    }



                    Approver approver = new Approver
                    {
                        EmpNo = dv[0]["SUP_NO"].ToTrim(),
                        Status = "P",
                        Level = dv[0]["LEVEL"].ToInt(),
                        Role = dv[0]["LEVEL"].ToInt() == 0 ? "emp" : "sup",
                        Category = dv[0]["CATEGORY"].ToTrim(),
                        Group = group,
                        StandIn = group2
                    };
                    if (dt.Columns.Contains("FLAT")) approver.Flat = dv[0]["FLAT"].ToBoolean();
                    if (dt.Columns.Contains("FLAT_LEVEL")) approver.FlatLevel = dv[0]["FLAT_LEVEL"].ToIntNull();
                    approvers.Add(approver);
                }                
            }

            return approvers;
        }

        /// <summary>
        /// 检查此员工是否是最后一个审批人
        /// </summary>
        /// <param name="empNo"></param>
        /// <returns></returns>
        public bool IsFinalApprover(string empNo)
        {
            bool b = false;
            int i = 0;
            foreach (Approver app in Approvers)
            {
                i++;
                if (app.EmpNo == empNo && i == Approvers.Count)
                {
                    b = true;
                    break;
                }
            }
            return b;
        }
        /// <summary>
        /// 检查此员工是否是当前的审批人
        /// </summary>
        /// <param name="empNo"></param>
        /// <returns></returns>
        public bool IsCurrentApprover(string empNo)
        {
            // Returns the result for the first entry whose employee number matches, compared by
            // one-based position. With Approvers [A, B, A] and CurrentLevel 3, A gives false
            // because its first match is position 1.
            if (Approvers != null && Approvers.Count > 0)
            {
                int i = 0;
                foreach (Approver approver in Approvers)
                {
                    i++;
                    if (approver.EmpNo == empNo) return i == CurrentLevel;
                }
            }
            return false;
        }
        /// <summary>
        /// 检查此员工是否是下一个审批人
        /// </summary>
        /// <param name="empNo"></param>
        /// <returns></returns>
        public bool IsNextApprover(string empNo)
        {
            // Needs a non-empty Approvers list, because NextApprover is dereferenced directly.
            return empNo == NextApprover.EmpNo;
        }
        /// <summary>
        /// 检查当前的审批人是否审批了
        /// </summary>
        /// <returns></returns>
        public bool IsCurrentApproverApproved()
        {
            return true;
        }
        /// <summary>
        /// 总级别
        /// </summary>
        public int TotalLevel
        {
            get
            {
                // Counts list entries, not the highest Level value. A route with levels 1 and 3
                // gives 2, and a level-0 employee entry is counted too.
                return Approvers.Count;
            }
        }
        /// <summary>
        /// 当前级别的审批人
        /// </summary>
        public Approver CurrentApprover
        {
            get
            {
                // A CurrentLevel inside 1..Count picks by position. Otherwise the first entry
                // whose number matches the logged-in employee is returned, and null if none does.
                if (Approvers.Count >= _currentLevel && _currentLevel > 0) return Approvers[_currentLevel - 1];

                var approvers = Approvers.Where(r => r.EmpNo == CredentialToken.EmpNo).ToList();
                if (approvers != null && approvers.Count > 0)
                    return approvers[0];

                return null;
            }
        }
        /// <summary>
        /// 下级审批人
        /// </summary>
        public Approver NextApprover
        {
            get
            {
                if (Approvers.Count == 0) return null;
                // Approvers[CurrentLevel] is the entry after the current one, because the list
                // index is zero-based while CurrentLevel is one-based. From the last level onward,
                // the last approver is returned; with three entries, CurrentLevel 0 gives [0], 2
                // gives [2], and 3 or 5 both give [2].
                return CurrentLevel + 1 <= Approvers.Count ? Approvers[CurrentLevel] : Approvers[Approvers.Count - 1];
            }
        }
        /// <summary>
        /// 第一级的审批人
        /// </summary>
        public Approver FirstApprover
        {
            get
            {
                // With the employee at index 0, the first real approver is at index 1, so the
                // route needs at least two entries in that case.
                return IsEmpIsFirstApprover ? Approvers[1] : Approvers[0];
            }
        }
        /// <summary>
        /// 员工本身（如果是在审核之前路径中显示此员工，那么此员工是第一审批人）
        /// </summary>
        public Approver Employee
        {
            get
            {
                // The employee entry exists only when IsEmpIsFirstApprover added the level-0 row.
                if (IsEmpIsFirstApprover) return Approvers[0];
                return null;
            }
        }
        /// <summary>
        /// 根据指定的级别返回相应的审批人
        /// </summary>
        /// <param name="level"></param>
        /// <returns></returns>
        public Approver GetApprover(int level)
        {
            // The level is a one-based list position, not the Level field. With levels 1 and 3,
            // GetApprover(2) returns the Level 3 approver and GetApprover(3) returns null.
            if (Approvers.Count >= level && level > 0) return Approvers[level - 1];
            return null;
        }

        /// <summary>
        /// 设置审批流程
        /// </summary>
        /// <param name="item"></param>
        /// <param name="customFields"></param>
        /// <param name="filterItem"></param>
        /// <param name="empSearch"></param>
        /// <returns></returns>
        public DataTable GetSetup(ApprovalItem item, List<string> customFields = null, DataFilterItem filterItem = null, string empSearch = null, string alias = null)
        {
            // The same setup grid without a supervisor search.
            return GetSetup1(item, customFields, filterItem, empSearch, null, alias);
        }

        public DataTable GetSetup1(ApprovalItem item, List<string> customFields = null, DataFilterItem filterItem = null, string empSearch = null, string supSearch = null, string alias = null)
        {
            XmlData data = GetXmlData(item.Request);
            string strCustomFields = "";
            if (customFields != null)
                strCustomFields = string.Join(",", customFields);

            // Without a custom field list, all employee fields are selected.
            EmpParam prm = new EmpParam();
            prm.Field = customFields == null ? EmpParam.Fields.All : EmpParam.Fields.Custom;
            prm.Query.MapFieldGrouping = filterItem?.MapFieldGrouping;
            // Employees terminated before the first day of the token's year and month are
            // excluded. The date text is parsed with the current culture.
            prm.Query.TerminationDate = Convert.ToDateTime(CredentialToken.Year + "-" + CredentialToken.Month + "-01");
            prm.Query.InEmpNo = filterItem?.EmpSelectedValues;
            prm.Query.LikeEmp = empSearch;
            prm.Column.CustomField = strCustomFields;
            // The item's saved query becomes a subquery on the employee read, and the rows are
            // then limited by the role's query code for this flow in GetByRole.
            prm.Base.SubQuery = new QueryManager(CredentialToken).GetExpression(item.Query, alias, null);
            prm.Base.Module = CredentialToken.Module;
            prm.Base.FlowType = item.FlowType;

            DataTable dtEmp = new EmpHandler(CredentialToken).GetByRole(CredentialToken.Role, Token.Role.GetRoleQueryCode(CredentialToken.Role, item.FlowType), prm);

            //Mantis 14149
            if (!string.IsNullOrEmpty(supSearch))
            {
                // The supervisor search finds approval rows whose supervisor matches the search
                // text and, through the custom field, returns the employees they approve as
                // S_EMP_NO, for the current module, flow and category.
                ApprovalParam supPrm = new ApprovalParam();
                supPrm.Emp = new EmpItem();
                supPrm.Query.LinkBySup = true;
                supPrm.Query.LikeSup = supSearch;
                supPrm.Field = ApprovalParam.Fields.Custom;
                supPrm.Column.CustomField = "T.[EMP_NO] AS S_EMP_NO";
                supPrm.Query.Module = CredentialToken.Module;
                supPrm.Query.Flow = string.IsNullOrEmpty(item?.FlowType) ? "_Blank" : item.FlowType;
                supPrm.Query.Category = string.IsNullOrEmpty(item?.Category) ? "_Blank" : item.Category;

                ApprovalHandler supHandler = new ApprovalHandler(CredentialToken);
                DataTable dtAppSup = supHandler.Get(supPrm);
                List<string> employees = new List<string>();
                if (dtAppSup != null && dtAppSup.Rows.Count > 0)
                {
                    // ToTable(true, ...) keeps each distinct employee number once. Numbers are
                    // upper-cased here and below, so the match ignores case.
                    DataView dv = new DataView(dtAppSup);
                    DataTable dtSup = dv.ToTable(true, "S_EMP_NO");
                    foreach (DataRow supDr in dtSup.Rows)
                        employees.Add(supDr["S_EMP_NO"].ToTrim().ToUpper());
                }

                // Rows not approved by a matching supervisor are deleted from the end backwards so
                // the loop index stays valid, and AcceptChanges then commits the deletions. When
                // no supervisor matched, the whole grid is emptied.
                if (employees.Count > 0)
                {
                    for (int i = dtEmp.Rows.Count - 1; i >= 0; i--)
                    {
                        DataRow dr = dtEmp.Rows[i];
                        string empNo = dr["EMP_NO"].ToTrim().ToUpper();
                        if (!employees.Contains(empNo))
                            dr.Delete();
                    }

                    dtEmp.AcceptChanges();
                }
                else
                    dtEmp.Clear();
            }

            // The template columns must exist before the per-employee loop writes into them.
            AddXmlColumns(CredentialToken, ref dtEmp, data);

            // Role rows are read once for the whole module, flow and category, then filtered by
            // EMP_NO for each employee.
            RoleParam prmRole = new RoleParam();
            prmRole.Query.Module = CredentialToken.Module;   // must with module
            prmRole.Query.Flow = string.IsNullOrEmpty(item.FlowType) ? "_Blank" : item.FlowType;
            prmRole.Query.Category = string.IsNullOrEmpty(item.Category) ? "_Blank" : item.Category;
            DataTable dtRole = new RoleHandler(CredentialToken).Get(prmRole);

            DataTable dtEmployee = null;
            // Employee fields listed in the template are read in one query. EMP_NO is appended
            // when missing so rows can be matched to grid rows. The check is a substring test, so
            // a field such as SUP_EMP_NO also counts as present.
            if (data.Employee.Any())
            {
                string empFields = string.Join(",", data.Employee.ToArray());
                if (!empFields.ToUpper().Contains("EMP_NO"))
                    empFields += ", EMP_NO";

                EmpParam prmEmployee = new EmpParam();
                prmEmployee.Field = EmpParam.Fields.Custom;
                prmEmployee.Column.CustomField = empFields;
                dtEmployee = new EmpHandler(CredentialToken).Get(prmEmployee);
            }

            DataTable dtEmpMisc = null;
            if (data.Empmisc.Any())
            {
                string miscFields = string.Join(",", data.Empmisc.ToArray());
                if (!miscFields.ToUpper().Contains("EMP_NO"))
                    miscFields += ", EMP_NO";

                EmpMiscParam prmEmpMisc = new EmpMiscParam();
                prmEmpMisc.Field = EmpMiscParam.Fields.Custom;
                prmEmpMisc.Column.CustomField = miscFields;
                dtEmpMisc = new EmpMiscHandler(CredentialToken).Get(prmEmpMisc);
            }

            // Approval rows with a blank supervisor, which are the rows holding group codes, are
            // read for the module and category to fill the CFG_APPROVAL_ columns.
            DataTable dtApproval = null;
            if (data.Approval.Any())
            {
                string approvalFields = string.Join(",", data.Approval.ToArray());
                if (!approvalFields.ToUpper().Contains("EMP_NO"))
                    approvalFields += ", EMP_NO";

                ApprovalParam prmApproval = new ApprovalParam();
                prmApproval.Field = ApprovalParam.Fields.Custom;
                prmApproval.Column.CustomField = approvalFields;
                prmApproval.Query.Module = CredentialToken.Module;
                prmApproval.Query.SupNo = "_Blank";
                prmApproval.Query.Category = string.IsNullOrEmpty(item.Category) ? "_Blank" : item.Category;
                dtApproval = new ApprovalHandler(CredentialToken).Get(prmApproval);
            }

            // Setup is set on the caller's item and left set, so the empty employee number below
            // still reaches LoadApproval instead of the empty shortcut.
            item.Setup = true;
            // A separate manager loads the module route table once, so this instance's route state
            // is not touched. InitApprovers later filters this table by employee.
            ApprovalManager appMgr = new ApprovalManager(CredentialToken, Token);
            DataTable dtApp = appMgr.GetApproval("", item);

            // The token's module and the item's flow are switched to System only for the System
            // route load, then restored before the loop reads CredentialToken.Module.
            string oldModule = CredentialToken.Module;
            CredentialToken.Module = "System";

            string oldFlow = item.FlowType;
            item.FlowType = "system";

            ApprovalManager appMgrSystem = new ApprovalManager(CredentialToken, Token);
            DataTable dtAppSystem = appMgrSystem.GetApproval("", item);

            CredentialToken.Module = oldModule;
            item.FlowType = oldFlow;

            // Each pass overwrites this instance's Approvers and FlowTable, so the route left
            // afterwards belongs to the last grid row.
            for (int i = 0; i < dtEmp.Rows.Count; i++)
            {
                string empNo = dtEmp.Rows[i]["EMP_NO"].ToTrim();

                // Passing dtApp makes InitApprovers take this employee's rows from the preloaded
                // table instead of querying again.
                InitApprovers(empNo, dtApp);
                InitDetails();
                List<Approver> approvers = Approvers;
                if (approvers != null)
                {
                    // Supervisor columns are matched by Approver.Level, not list position, so a
                    // level with no rows simply leaves its column empty.
                    for (int j = 1; j <= data.MaxSup; j++)
                    {
                        Approver approver = approvers.FirstOrDefault(r => r.Level == j);
                        if (approver == null) continue;
                        // A group level is written as its members joined by commas, for example
                        // "A,B". A single-supervisor level writes just that supervisor's number.
                        if (approver.Group != null && approver.Group.Count > 0)
                            dtEmp.Rows[i][XmlSup(j)] = string.Join(",", approver.Group.Select(a => a.EmpNo));
                        else
                            dtEmp.Rows[i][XmlSup(j)] = approver.EmpNo;

                        if (approver.StandIn != null && approver.StandIn.Count > 0)
                        {
                            for (int k = 1; k <= data.MaxStin && k < approver.StandIn.Count + 1; k++)
                            {
                                if (!string.IsNullOrEmpty(approver.StandIn[k - 1].EmpNo))
                                    dtEmp.Rows[i][XmlStin(j, k)] = approver.StandIn[k - 1].EmpNo;
                                else
                                    dtEmp.Rows[i][XmlStin(j, k)] = "";
                            }
                        }
                    }
                }
                else if (CredentialToken.Module != "System")
                {
                    // The System route is shown only for employees without a module route, and
                    // only outside the System module, where AddXmlColumns created the _System_
                    // columns.
                    InitApprovers(empNo, dtAppSystem);
                    InitDetails();
                    approvers = Approvers;
                    if (approvers != null)
                    {
                        for (int j = 1; j <= data.MaxSup; j++)
                        {
                            Approver approver = approvers.FirstOrDefault(r => r.Level == j);
                            if (approver == null) continue;
                            if (approver.Group != null && approver.Group.Count > 0)
                                dtEmp.Rows[i][XmlSystemSup(j)] = string.Join(",", approver.Group.Select(a => a.EmpNo));
                            else
                                dtEmp.Rows[i][XmlSystemSup(j)] = approver.EmpNo;

                            if (approver.StandIn != null && approver.StandIn.Count > 0)
                            {
                                for (int k = 1; k <= data.MaxStin && k < approver.StandIn.Count + 1; k++)
                                {
                                    if (!string.IsNullOrEmpty(approver.StandIn[k - 1].EmpNo))
                                        dtEmp.Rows[i][XmlSystemStin(j, k)] = approver.StandIn[k - 1].EmpNo;
                                    else
                                        dtEmp.Rows[i][XmlSystemStin(j, k)] = "";
                                }
                            }
                        }
                    }
                }

                if (data.Query.Any())
                {
                    if (dtRole != null && dtRole.Rows.Count > 0)
                    {
                        // The employee's role rows are copied out once, then looked up for every
                        // template role below.
                        DataRow[] drs = dtRole.Select("EMP_NO = '" + dtEmp.Rows[i]["EMP_NO"].ToTrim() + "'");
                        DataTable dtMy = null;
                        if (drs != null && drs.Any())
                        {
                            dtMy = drs.CopyToDataTable();
                        }

                        foreach (string role in data.Query)
                        {
                            string role1 = string.Empty;
                            string baseRole1 = string.Empty;

                            // A role written with "@" is split into base role and second part. For
                            // example, "APPROVER@HR" looks for ROLE 'approver' with BASE_ROLE
                            // 'hr'; a plain "APPROVER" matches on ROLE alone.
                            if (role.Contain("@"))
                            {
                                string[] roles = role.Split('@');
                                role1 = roles[1].ToLower();
                                baseRole1 = roles[0].ToLower();
                            }
                            else
                            {
                                baseRole1 = role.ToLower();
                            }

                            bool found = false;
                            if (dtMy != null)
                            {
                                if (!string.IsNullOrEmpty(role1))
                                    found = dtMy.Select("ROLE='" + baseRole1 + "' and BASE_ROLE ='" + role1 + "'").Any();
                                else
                                    found = dtMy.Select("ROLE='" + baseRole1 + "'").Any();
                            }

                            // A matching role fills both the query and menu cells. A missing role
                            // blanks both, so the grid never keeps a stale value from another
                            // employee.
                            if (found)
                            {
                                if (!string.IsNullOrEmpty(role1))
                                {
                                    dtEmp.Rows[i][XmlQuery(role)] = dtMy.Select("ROLE='" + baseRole1 + "' and BASE_ROLE = '" + role1 + "'")[0]["QUERY"].ToTrim();
                                    dtEmp.Rows[i][XmlMenu(role)] = dtMy.Select("ROLE='" + baseRole1 + "'")[0]["MENU_PROFILE"].ToTrim();
                                }
                                else
                                {
                                    dtEmp.Rows[i][XmlQuery(role)] = dtMy.Select("ROLE='" + baseRole1 + "'")[0]["QUERY"].ToTrim();
                                    dtEmp.Rows[i][XmlMenu(role)] = dtMy.Select("ROLE='" + baseRole1 + "'")[0]["MENU_PROFILE"].ToTrim();
                                }
                            }
                            else
                            {
                                dtEmp.Rows[i][XmlQuery(role)] = "";
                                dtEmp.Rows[i][XmlMenu(role)] = "";
                            }
                        }
                    }
                }

                if (data.Employee.Any())
                {
                    if (dtEmployee != null && dtEmployee.Rows.Count > 0)
                    {
                        // Employee fields are taken from the first matching row. Empty values are
                        // written as "" so each template column always gets a string.
                        DataRow[] drs = dtEmployee.Select("EMP_NO = '" + dtEmp.Rows[i]["EMP_NO"].ToTrim() + "'");
                        DataTable dtMy = null;
                        if (drs != null && drs.Any())
                        {
                            dtMy = drs.CopyToDataTable();
                        }

                        if (dtMy != null && dtMy.Rows.Count > 0)
                        {
                            foreach (string role1 in data.Employee)
                            {
                                // Each field named in the template is read by its bare column name
                                // from the employee query result and written to its EMPLOYEE_
                                // column.
                                if (!string.IsNullOrEmpty(dtMy.Rows[0][role1].ToString()))
                                {
                                    dtEmp.Rows[i][XmlEmployee(role1)] = dtMy.Rows[0][role1].ToTrim();
                                }
                                else
                                {
                                    dtEmp.Rows[i][XmlEmployee(role1)] = "";
                                }
                            }
                        }
                    }
                }

                if (data.Empmisc.Any())
                {
                    if (dtEmpMisc != null && dtEmpMisc.Rows.Count > 0)
                    {
                        // Misc fields follow the same first-row rule as employee fields and go to
                        // the EMPMISC_ columns.
                        DataRow[] drs = dtEmpMisc.Select("EMP_NO = '" + dtEmp.Rows[i]["EMP_NO"].ToTrim() + "'");
                        DataTable dtMy = null;
                        if (drs != null && drs.Any())
                        {
                            dtMy = drs.CopyToDataTable();
                        }

                        if (dtMy != null && dtMy.Rows.Count > 0)
                        {
                            foreach (string role1 in data.Empmisc)
                            {
                                if (!string.IsNullOrEmpty(dtMy.Rows[0][role1].ToString()))
                                {
                                    dtEmp.Rows[i][XmlEmpmisc(role1)] = dtMy.Rows[0][role1].ToTrim();
                                }
                                else
                                {
                                    dtEmp.Rows[i][XmlEmpmisc(role1)] = "";
                                }
                            }
                        }
                    }
                }

                if (data.Approval.Any())
                {
                    if (dtApproval != null && dtApproval.Rows.Count > 0)
                    {
                        DataRow[] drs = dtApproval.Select("EMP_NO = '" + dtEmp.Rows[i]["EMP_NO"].ToTrim() + "'");
                        // When no approval row matches, this empty table has no rows, so the
                        // CFG_APPROVAL_ cells stay as they are.
                        DataTable dtMy = new DataTable();
                        if (drs != null && drs.Any())
                        {
                            dtMy = drs.CopyToDataTable();
                        }

                        if (dtMy.Rows.Count > 0)
                        {
                            foreach (string role1 in data.Approval)
                            {
                                if (!string.IsNullOrEmpty(dtMy.Rows[0][role1].ToString()))
                                {
                                    dtEmp.Rows[i][XmlCfgApproval(role1)] = dtMy.Rows[0][role1].ToTrim();
                                }
                                else
                                {
                                    dtEmp.Rows[i][XmlCfgApproval(role1)] = "";
                                }
                            }
                        }
                    }
                }
            }

            // Employee date columns are turned into text, and a trailing "12:00:00 AM" is removed,
            // leaving only the date part followed by a space.
            foreach (DataColumn col in dtEmp.Columns)
            {
                if (col.ColumnName.StartsWith("EMPLOYEE_") && col.ColumnName.EndsWith("_DATE"))
                {
                    string colN = col.ColumnName;
                    foreach (DataRow dr in dtEmp.Rows)
                    {
                        dr[colN] = dr[colN].ToTrim().Replace("12:00:00 AM", "");
                    }
                }
            }

            foreach (DataRow dr in dtEmp.Rows)
            {
                if (dtEmp.Columns.Contains("EMPLOYEE_HIRED_DATE"))
                {
                    dr["EMPLOYEE_HIRED_DATE"] = dr["EMPLOYEE_HIRED_DATE"].ToTrim().Replace("12:00:00 AM", "");
                }
            }

            // The lookup tables are released once the grid is filled; only dtEmp is returned.
            if (dtEmployee != null)
            {
                dtEmployee.Dispose();
                dtEmployee = null;
            }

            if (dtApproval != null)
            {
                dtApproval.Dispose();
                dtApproval = null;
            }

            if (dtEmpMisc != null)
            {
                dtEmpMisc.Dispose();
                dtEmpMisc = null;
            }

            if (dtRole != null)
            {
                dtRole.Dispose();
                dtRole = null;
            }

            if (data != null)
            {
                data = null;
            }

            return dtEmp;
        }

        /// <summary>
        /// 保存新的流程
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="item"></param>
        public bool Validate(DataTable dt, ApprovalItem item)
        {
            // An empty or null grid fails with "No Data." before any template is read.
            if (dt == null || dt.Rows.Count == 0)
            {
                ErrMsg = "No Data.";
                return false;
            }

            // The template's MaxSup decides how many supervisor columns are checked per row.
            XmlData data = GetXmlData(item.Request);
            
            foreach (DataRow drEmp in dt.Rows)
            {
                // dups collects every supervisor seen in the current run of filled levels and is
                // reset whenever a level is empty. A missing column does not reset it.
                List<string> dups = new List<string>();

                string empNo = drEmp["EMP_NO"].ToTrim();

                for (int i = 1; i <= data.MaxSup; i++)
                {
                    if (dt.Columns.Contains(XmlSup(i)))
                    {
                        if (drEmp[XmlSup(i)].ToTrim() != "")
                        {
                            // Duplicates inside one level are rejected, so "A,A" at level 2 gives
                            // the error for Approver 2.
                            List<string> sups = drEmp[XmlSup(i)].ToTrim().Split(',').ToList();
                            if (sups.Count > 1)
                            {
                                if (sups.GroupBy(a => a).Any(c => c.Count() > 1))
                                {
                                    ErrMsg = string.Format("Please do not set the same supervisor on the same level.[Approver {0}]", i);
                                    return false;
                                }
                            }

                            // With SameSup "1", the repeat check across levels is skipped for this
                            // level and its supervisors are not added to dups.
                            if (Token.SameSup == "1")
                                continue;

                            // A supervisor already seen in the current run is rejected. Levels A,
                            // B, A fail because dups holds [A, B] when level 3 is checked, while
                            // A, empty, A pass because the empty level resets dups.
                            var dupCodes = dups.Intersect(sups);
                            if (dupCodes.Any())
                            {
                                ErrMsg = "Please do not set the same supervisor consecutively.[" + string.Join(",", dupCodes) + "]";
                                return false;
                            }

                            dups.AddRange(sups);
                        }
                        else
                        {
                            dups = new List<string>();
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// 保存新的审批流
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="item"></param>
        public void Save(DataTable dt, ApprovalItem item)
        {
            // An empty grid is ignored without an error message.
            if (dt == null || dt.Rows.Count == 0) return;

            XmlData data = GetXmlData(item.Request);

            ApprovalHandler handler = new ApprovalHandler(CredentialToken);
            RoleHandler roleHandler = new RoleHandler(CredentialToken);

            // The existing approval rows of every grid employee are read once for this module,
            // flow, category and range, then split per employee below.
            DataTable dtOldTable = GetApproval(dt, item);

            string oldValueToFlowType = item.ToFlowType;

            List<string> oldValueToCategories = new List<string>();
            if (!string.IsNullOrEmpty(item.ToCategories))
            {
                string[] arrayCategories = item.ToCategories.Split(',');
                if (arrayCategories.Any())
                {
                    foreach (string cat in arrayCategories)
                    {
                        if (!string.IsNullOrEmpty(cat))
                        {
                            oldValueToCategories.Add(cat);
                        }
                    }
                }
            }
            
            List<string> exist = null;

            foreach (DataRow dr in dt.Rows)
            {
                // Only rows marked IS_CHANGED "1" are saved, so the grid must carry that column.
                if (!dr["IS_CHANGED"].ToString().Trim().Equals("1")) continue;

                if(exist==null)
                {
                    exist = new List<string>();
                }

                // One audit header is built per changed employee. Its details are collected across
                // all sections and written at the end, and only if at least one value differed.
                RecordEntity rec = new RecordEntity()
                {
                    Date = DateTime.Now.Date,
                    Time = DateTime.Now.TimeOfDay,
                    Module = CredentialToken.Module,
                    Key1 = dr["EMP_NO"].ToTrim(),
                    Key2 = string.IsNullOrEmpty(item.FlowType) ? "_Blank" : item.FlowType,
                    Key3 = string.IsNullOrEmpty(item.Category) ? "_Blank" : item.Category,
                    TableName = "CFG_APPROVAL",
                    Location = "Approval Setup",
                    Action = "Update",
                    LoginId = CredentialToken.LoginId,
                    EmpNo = CredentialToken.EmpNo,
                    Role = CredentialToken.Role,
                    Ip = CredentialToken.Ip,
                };
                List<RecordDetailEntity> recDets = new List<RecordDetailEntity>();

                DataRow[] drs = dtOldTable.Select("EMP_NO='" + dr["EMP_NO"].ToTrim() + "'");

                exist.Add(dr["EMP_NO"].ToTrim());

                for (int i = 1; i <= data.MaxSup; i++)
                {
                    // One entity is reused for every insert, update and delete at this level. Id
                    // and SupNo are reset before each call because the previous call's values stay
                    // on it.
                    ApprovalEntity ent = new ApprovalEntity
                    {
                        EmpNo = dr["EMP_NO"].ToTrim(),
                        Module = CredentialToken.Module,
                        Level = i
                    };
                    if (!string.IsNullOrEmpty(item.FlowType)) ent.Flow = item.FlowType;
                    if (!string.IsNullOrEmpty(item.Category)) ent.Category = item.Category;

                    if (!string.IsNullOrEmpty(item.Range))
                    {
                        if (item.Range.Contains("-"))
                        {
                            string[] rs = item.Range.Split('-');
                            ent.RangeFrom = rs[0].ToDouble();
                            ent.RangeTo = rs[1].ToDouble();
                        }
                    }

                    DataTable dtOld = GetRow(drs, i, -1);
                    ent.Id = GetId(dtOld);
                    RecordDetailEntity recDet = new RecordDetailEntity
                    {
                        Field = "SUP_NO",
                        Name = XmlSup(i)
                    };
                    // There are three cases: a filled cell is reconciled with the old rows, an
                    // empty cell deletes them (new value ""), and a missing column deletes them
                    // too, with "-" recorded as the new value.
                    if (dt.Columns.Contains(XmlSup(i)))
                    {
                        if (dr[XmlSup(i)].ToTrim() != "")
                        {
                            ent.SupNo = dr[XmlSup(i)].ToTrim();

                            int num = dtOld==null ? 0 : dtOld.Rows.Count;
                            if (dtOld != null)
                            {
                                num = dtOld.Rows.Count;
                                recDet.OldValue = string.Join(",", dtOld.AsEnumerable().Select(a => a["SUP_NO"].ToTrim()).ToArray());
                            }

                            recDet.NewValue = ent.SupNo;
                            // A comma list is matched to the old rows by position. For "A,B,C"
                            // against two old rows, rows 0 and 1 are updated to A and B and C is
                            // inserted. For "A" against three old rows, row 0 is updated and rows
                            // 1 and 2 are deleted. With no old rows, A, B and C are inserted with
                            // sort numbers 1, 2 and 3.
                            List<string> lstSupNo = ent.SupNo.Split(',').ToList();
                            if (num == 0)
                            {
                                int order = 1;
                                foreach (string supNo in lstSupNo)
                                {
                                    ent.Id = null;
                                    ent.SupNo = supNo;
                                    ent.SortNo = order;
                                    handler.Insert<ApprovalEntity>(ent, null, false);
                                    order++;
                                }
                            }
                            else
                            {
                                if (num > lstSupNo.Count)
                                {
                                    for (int j = 0; j < num; j++)
                                    {
                                        int k = 1;
                                        if (j < lstSupNo.Count)
                                        {
                                            ent.Id = dtOld.Rows[j]["ID"].ToInt();
                                            ent.SupNo = lstSupNo[j];
                                            ent.SortNo = k;
                                            handler.Update<ApprovalEntity>(ent, null, false);
                                        }
                                        else
                                        {
                                            ent.Id = dtOld.Rows[j]["ID"].ToInt();
                                            handler.Delete<ApprovalEntity>(ent, null, false);
                                        }

                                        k++;
                                    }
                                }
                                else
                                {
                                    for (int j = 0; j < lstSupNo.Count; j++)
                                    {
                                        int k = 1;
                                        if (j < num)
                                        {
                                            ent.Id = dtOld.Rows[j]["ID"].ToInt();
                                            ent.SupNo = lstSupNo[j];
                                            ent.SortNo = k;
                                            handler.Update<ApprovalEntity>(ent, null, false);
                                        }
                                        else
                                        {
                                            ent.Id = null;
                                            ent.SupNo = lstSupNo[j];
                                            ent.SortNo = k;
                                            handler.Insert<ApprovalEntity>(ent, null, false);
                                        }

                                        k++;
                                    }
                                }
                            }
                        }
                        else
                        {
                            if (dtOld != null)
                            {
                                recDet.OldValue = string.Join(",", dtOld.AsEnumerable().Select(a => a["SUP_NO"].ToTrim()).ToArray());

                                recDet.NewValue = "";

                                foreach(DataRow drOld in dtOld.Rows)
                                {
                                    ent.Id = drOld["ID"].ToInt();
                                    handler.Delete<ApprovalEntity>(ent, null, false);
                                }
                            }
                        }
                    }
                    else
                    {
                        if (dtOld != null)
                        {
                            recDet.OldValue = string.Join(",", dtOld.AsEnumerable().Select(a => a["SUP_NO"].ToTrim()).ToArray());

                            recDet.NewValue = "-";
                            foreach (DataRow drOld in dtOld.Rows)
                            {
                                ent.Id = drOld["ID"].ToInt();
                                handler.Delete<ApprovalEntity>(ent, null, false);
                            }
                        }
                    }
                    // An audit detail is kept only when the old and new text differ.
                    if (recDet.OldValue != recDet.NewValue) recDets.Add(recDet);

                    for (int j = 1; j <= data.MaxStin; j++)
                    {
                        recDet = new RecordDetailEntity
                        {
                            Field = "SUP_NO",
                            Name = XmlStin(i, j)
                        };

                        ent.StinLevel = j;

                        dtOld = GetRow(drs, i, j);
                        ent.Id = GetId(dtOld);
                        if (dt.Columns.Contains(XmlStin(i, j)))
                        {
                            ent.SupNo = null;
                            if (dr[XmlStin(i, j)].ToTrim() != "")
                            {
                                ent.SupNo = dr[XmlStin(i, j)].ToTrim();

                                if (dtOld != null)
                                {
                                    foreach (DataRow drOld in dtOld.Rows)
                                    {
                                        ent.Id = drOld["ID"].ToInt();
                                        recDet.OldValue += (recDet.OldValue.ToTrim() == "" ? drOld["SUP_NO"].ToTrim() : "," + drOld["SUP_NO"].ToTrim());
                                        handler.Delete<ApprovalEntity>(ent, null, false);
                                    }
                                }

                                recDet.NewValue = ent.SupNo;
                                // A comma list inserts one row per supervisor with sort numbers
                                // counting up from 1. A single value inserts one row.
                                if(ent.SupNo.Contains(","))
                                {
                                    List<string> supnos = ent.SupNo.Split(',').ToList();    

                                    int sortno = 1;
                                    foreach (string supNo in supnos)
                                    {
                                        ent.Id = null;
                                        ent.SupNo = supNo;
                                        ent.SortNo = sortno;
                                        handler.Insert<ApprovalEntity>(ent, null, false);
                                        sortno++;
                                    }
                                }
                                else
                                {
                                    ent.Id = null;
                                    handler.Insert<ApprovalEntity>(ent, null, false);
                                    recDet.OldValue = "";
                                    recDet.NewValue = ent.SupNo;
                                }
                            }
                            else
                            {
                                handler.Delete<ApprovalEntity>(ent, null, false);
                                recDet.OldValue = GetSup(dtOld);
                                recDet.NewValue = "";
                            }
                        }
                        else
                        {
                            handler.Delete<ApprovalEntity>(ent, null, false);
                            recDet.OldValue = GetSup(dtOld);
                            recDet.NewValue = "-";
                        }
                        if (recDet.OldValue != recDet.NewValue) recDets.Add(recDet);
                    }
                }

                #region roles updated
                // Role rows for this employee, module, flow and category are reconciled with the
                // template's role columns: a filled query or menu cell inserts or updates, and an
                // empty pair deletes.
                if (data.Query.Any())
                {
                    RoleParam prmRole = new RoleParam();
                    prmRole.Query.EmpNo = dr["EMP_NO"].ToTrim();
                    prmRole.Query.Module = CredentialToken.Module;
                    prmRole.Query.Flow = string.IsNullOrEmpty(item.FlowType) ? "_Blank" : item.FlowType;
                    prmRole.Query.Category = string.IsNullOrEmpty(item.Category) ? "_Blank" : item.Category;

                    DataTable dtRole = new RoleHandler(CredentialToken).Get(prmRole);

                    foreach (string role in data.Query)
                    {
                        string role1 = string.Empty;
                        string baseRole1 = string.Empty;

                        // "APPROVER@HR" splits into base role "approver" and second part "hr", and
                        // the pair is matched as ROLE and BASE_ROLE.
                        if (role.Contain("@"))
                        {
                            string[] roles = role.Split('@');
                            role1 = roles[1].ToLower();
                            baseRole1 = roles[0].ToLower();
                        }
                        else
                        {
                            baseRole1 = role.ToLower();
                        }

                        // A role is kept when either its query cell or its menu cell has a value.
                        if (!string.IsNullOrEmpty(dr[XmlQuery(role)].ToTrim()) || (!string.IsNullOrEmpty(dr[XmlMenu(role)].ToTrim())))
                        {
                            bool found = false;

                            if (dtRole != null)
                            {
                                found = !string.IsNullOrEmpty(role1)
                                    ? dtRole.Select("ROLE='" + baseRole1 + "' and BASE_ROLE = '" + role1 + "'").Any()
                                    : dtRole.Select("ROLE='" + baseRole1 + "'").Any();
                            }

                            // A new role row stores the base role as Role and the second part,
                            // when given, as BaseRole. Both of its values are audited with an
                            // empty old value.
                            if (!found)
                            {
                                RoleEntity roleInsert = new RoleEntity
                                {
                                    EmpNo = dr["EMP_NO"].ToTrim(),
                                    Module = CredentialToken.Module,
                                    Role = baseRole1,
                                    Flow = !string.IsNullOrEmpty(item.FlowType) ? item.FlowType : "",
                                    Category = !string.IsNullOrEmpty(item.Category) ? item.Category : "",
                                    Query = dr[XmlQuery(role)].ToTrim(),
                                    MenuProfile = dr[XmlMenu(role)].ToTrim()
                                };

                                if (!string.IsNullOrEmpty(role1)) roleInsert.BaseRole = role1;

                                roleHandler.Insert(roleInsert, false);

                                RecordDetailEntity recQuery = new RecordDetailEntity
                                {
                                    OldValue = "",
                                    NewValue = dr[XmlQuery(role)].ToTrim(),
                                    Field = "QUERY",
                                    Name = XmlQuery(role)
                                };
                                recDets.Add(recQuery);

                                RecordDetailEntity recMenu = new RecordDetailEntity
                                {
                                    OldValue = "",
                                    NewValue = dr[XmlMenu(role)].ToTrim(),
                                    Field = "MENU_PROFILE",
                                    Name = XmlMenu(role)
                                };
                                recDets.Add(recMenu);
                            }
                            else
                            {
                                RoleEntity roleUpdate = new RoleEntity
                                {
                                    Flow = !string.IsNullOrEmpty(item.FlowType) ? item.FlowType : "",
                                    Category = !string.IsNullOrEmpty(item.Category) ? item.Category : "",
                                    Query = dr[XmlQuery(role)].ToTrim(),
                                    MenuProfile = dr[XmlMenu(role)].ToTrim()
                                };

                                // The update targets the ID of the existing row with the same role
                                // pair, or with the same role when there is no second part.
                                if (!string.IsNullOrEmpty(role1))
                                    roleUpdate.Id = dtRole.Select("ROLE='" + baseRole1 + "' and BASE_ROLE = '" + role1 + "'")[0]["ID"].ToInt();
                                else
                                    roleUpdate.Id = dtRole.Select("ROLE='" + baseRole1 + "'")[0]["ID"].ToInt();

                                roleHandler.Update(roleUpdate, false);

                                RecordDetailEntity recQuery = new RecordDetailEntity
                                {
                                    OldValue = dtRole.Select("ROLE='" + baseRole1 + "'")[0]["QUERY"].ToTrim(),
                                    NewValue = dr[XmlQuery(role)].ToTrim(),
                                    Field = "QUERY",
                                    Name = XmlQuery(role)
                                };
                                if (recQuery.OldValue != recQuery.NewValue) recDets.Add(recQuery);

                                RecordDetailEntity recMenu = new RecordDetailEntity
                                {
                                    OldValue = dtRole.Select("ROLE='" + baseRole1 + "'")[0]["MENU_PROFILE"].ToTrim(),
                                    NewValue = dr[XmlMenu(role)].ToTrim(),
                                    Field = "MENU_PROFILE",
                                    Name = XmlMenu(role)
                                };
                                if (recMenu.OldValue != recMenu.NewValue) recDets.Add(recMenu);
                            }
                        }
                        else
                        {
                            bool found = false;

                            if (dtRole != null)
                            {
                                found = !string.IsNullOrEmpty(role1)
                                    ? dtRole.Select("ROLE='" + baseRole1 + "' and BASE_ROLE = '" + role1 + "'").Any()
                                    : dtRole.Select("ROLE='" + baseRole1 + "'").Any();
                            }

                            if (found)
                            {
                                RoleEntity roleDelete = new RoleEntity();

                                if (!string.IsNullOrEmpty(role1))
                                    roleDelete.Id = dtRole.Select("ROLE='" + baseRole1 + "' and BASE_ROLE = '" + role1 + "'")[0]["ID"].ToInt();
                                else
                                    roleDelete.Id = dtRole.Select("ROLE='" + baseRole1 + "'")[0]["ID"].ToInt();

                                roleHandler.Delete(roleDelete, false);

                                RecordDetailEntity recQuery = new RecordDetailEntity
                                {
                                    OldValue = dtRole.Select("ROLE='" + baseRole1 + "'")[0]["QUERY"].ToTrim(),
                                    NewValue = "",
                                    Field = "QUERY",
                                    Name = XmlQuery(role)
                                };
                                recDets.Add(recQuery);
                            }
                        }
                    }

                    // Roles of this employee whose query column is not in the grid at all are
                    // deleted, with "-" recorded as the new value. A row with ROLE approver and
                    // BASE_ROLE hr survives if the grid has APPROVER_QUERY or APPROVER_QUERY@HR.
                    foreach (DataRow drRole in dtRole.Rows)
                    {
                        int roleId = drRole["ID"].ToInt();
                        string roleRole = drRole["ROLE"].ToTrim();
                        string roleQuery = drRole["QUERY"].ToTrim();
                        bool deleted = false;
                        if (dtRole.Columns.Contains("BASE_ROLE"))
                            deleted = !dt.Columns.Contains(XmlQuery(roleRole))
                                && !dt.Columns.Contains(XmlQuery(roleRole + "@" + drRole["BASE_ROLE"].ToTrim()));
                        else
                            deleted = !dt.Columns.Contains(XmlQuery(roleRole));

                        if (deleted)
                        {
                            RoleEntity roleDelete = new RoleEntity
                            {
                                Id = roleId
                            };
                            roleHandler.Delete(roleDelete, false);

                            RecordDetailEntity recQuery = new RecordDetailEntity
                            {
                                OldValue = roleQuery,
                                NewValue = "-",
                                Field = "QUERY",
                                Name = XmlQuery(roleRole)
                            };
                            recDets.Add(recQuery);
                        }
                    }
                }
                #endregion

                #region employee updated
                // Editable employee fields (template columns that are not labels) are written
                // straight to the employee record for this employee number.
                if (data.EmployeeToUpdate.Any())
                {
                    var empPKValues = new Dictionary<string, object>();
                    empPKValues.Add("EMP_NO", dr["EMP_NO"].ToTrim());

                    // Each editable column maps to its EMPLOYEE_ grid cell; for example, PHONE
                    // reads EMPLOYEE_PHONE.
                    var newValues = data.EmployeeToUpdate.ToDictionary(str => str, str => dr[XmlEmployee(str)].ToTrim() as object);

                    #region
                    // Process customized fields
                    EmpHandler empHandler = new EmpHandler(CredentialToken);
                    // The current values are read before the update so the audit can compare old
                    // with new. The column list is bracketed, so [PHONE],[EMAIL_AC_NO] comes from
                    // PHONE and EMAIL_AC_NO.
                    EmpParam prmEmp = new EmpParam();
                    prmEmp.Query.EmpNo = dr["EMP_NO"].ToTrim();
                    prmEmp.Query.TerminationDate = CredentialToken.TerminatedDate;
                    prmEmp.Field = EmpParam.Fields.Custom;
                    prmEmp.Column.CustomField = "[" + string.Join("],[", data.EmployeeToUpdate) + "]";
                    DataTable dtEmp = empHandler.Get(prmEmp);
                    // Every editable column is written, changed or not. The audit below records
                    // only the ones that differ.
                    empHandler.Update(newValues, empPKValues);
                    
                    // A changed or unchanged e-mail field is also passed to SyncEmail whenever it
                    // is among the editable columns.
                    if (newValues.ContainsKey("EMAIL_AC_NO"))
                    {
                        var empNo = dr["EMP_NO"].ToTrim();
                        var email = newValues["EMAIL_AC_NO"].ToTrim();
                        empHandler.SyncEmail(empNo, email);
                    }

                    if (dtEmp != null && dtEmp.Rows.Count > 0)
                    {
                        foreach (string empCol in data.EmployeeToUpdate)
                        {
                            if (dr[XmlEmployee(empCol)].ToTrim() != dtEmp.Rows[0][empCol].ToTrim())
                            {
                                RecordDetailEntity recEmp = new RecordDetailEntity
                                {
                                    OldValue = dtEmp.Rows[0][empCol].ToTrim(),
                                    NewValue = dr[XmlEmployee(empCol)].ToTrim(),
                                    Field = empCol,
                                    Name = XmlEmployee(empCol)
                                };

                                recDets.Add(recEmp);
                            }
                        }
                    }
                    #endregion
                }
                #endregion
                
                #region empMisc updated
                // Editable misc fields are written the same way, but without an audit detail.
                if (data.EmpmiscToUpdate.Any())
                {
                    var empPKValues = new Dictionary<string, object>();
                    empPKValues.Add("EMP_NO", dr["EMP_NO"].ToTrim());
                    var newValues = data.EmpmiscToUpdate.ToDictionary(str => str, str => dr[XmlEmpmisc(str)].ToTrim() as object);

                    EmpMiscHandler empMiscHandler = new EmpMiscHandler(CredentialToken);
                    empMiscHandler.Update(newValues, empPKValues);
                }
                #endregion

                #region approval updated
                // The employee's approval row that carries a group code (blank supervisor,
                // non-blank code) is read once and then inserted, updated or deleted for each
                // CFG_APPROVAL_ template column.
                if (data.Approval.Any())
                {
                    ApprovalParam prmHanUp = new ApprovalParam();
                    prmHanUp.Query.EmpNo = dr["EMP_NO"].ToTrim();
                    prmHanUp.Query.Module = CredentialToken.Module;
                    prmHanUp.Query.Flow = string.IsNullOrEmpty(item.FlowType) ? "_Blank" : item.FlowType;
                    prmHanUp.Query.Category = string.IsNullOrEmpty(item.Category) ? "_Blank" : item.Category;
                    prmHanUp.Query.SupNo = "_Blank";
                    prmHanUp.Query.Code = "_NotBlank";

                    ApprovalHandler handUp = new ApprovalHandler(CredentialToken);
                    DataTable dtApp = handUp.Get(prmHanUp);

                    foreach (string app in data.Approval)
                    {
                        if (!string.IsNullOrEmpty(dr[XmlCfgApproval(app)].ToTrim()))
                        {
                            // With no existing code row, a new row is inserted. Only the CODE
                            // template column sets the entity's Code.
                            if (dtApp == null || dtApp.Rows.Count <= 0)
                            {
                                ApprovalEntity appInsert = new ApprovalEntity
                                {
                                    EmpNo = dr["EMP_NO"].ToTrim(),
                                    Module = CredentialToken.Module,
                                    Flow = !string.IsNullOrEmpty(item.FlowType) ? item.FlowType : "",
                                    Category = !string.IsNullOrEmpty(item.Category) ? item.Category : ""
                                };
                                if (app == "CODE") appInsert.Code = dr[XmlCfgApproval(app)].ToTrim();

                                handler.Insert<ApprovalEntity>(appInsert, null, false);

                                RecordDetailEntity recApp = new RecordDetailEntity
                                {
                                    OldValue = "",
                                    NewValue = dr[XmlCfgApproval(app)].ToTrim(),
                                    Field = "CODE",
                                    Name = XmlCfgApproval(app)
                                };
                                recDets.Add(recApp);
                            }
                            else
                            {
                                // An existing code row is updated by its ID, and the old code is
                                // recorded for the audit.
                                string appOldValue = "";
                                ApprovalEntity appUpdate = new ApprovalEntity
                                {
                                    Id = dtApp.Rows[0]["ID"].ToInt()
                                };
                                if (app == "CODE")
                                {
                                    appOldValue = dtApp.Rows[0]["CODE"].ToTrim();
                                    appUpdate.Code = dr[XmlCfgApproval(app)].ToTrim();
                                }

                                handler.Update<ApprovalEntity>(appUpdate, null, false);

                                RecordDetailEntity recApp = new RecordDetailEntity
                                {
                                    OldValue = appOldValue,
                                    NewValue = dr[XmlCfgApproval(app)].ToTrim(),
                                    Field = "CODE",
                                    Name = XmlCfgApproval(app)
                                };
                                if (recApp.OldValue != recApp.NewValue) recDets.Add(recApp);
                            }
                        }
                        else
                        {
                            // An empty cell removes the existing code row and records the removed
                            // code as the old value.
                            if (dtApp.Rows.Count > 0)
                            {
                                ApprovalEntity appDelete = new ApprovalEntity
                                {
                                    Id = dtApp.Rows[0]["ID"].ToInt()
                                };

                                string appOldValue = "";

                                if (app == "CODE")
                                {
                                    appOldValue = dtApp.Rows[0]["CODE"].ToTrim();
                                    appDelete.Code = dr[XmlCfgApproval(app)].ToTrim();
                                }
                                handler.Delete<ApprovalEntity>(appDelete, null, false);

                                RecordDetailEntity recApp = new RecordDetailEntity
                                {
                                    OldValue = appOldValue,
                                    NewValue = "",
                                    Field = "CODE",
                                    Name = XmlCfgApproval(app)
                                };
                                if (recApp.OldValue != recApp.NewValue) recDets.Add(recApp);
                            }
                        }
                    }
                }
                #endregion

                // The audit header and all collected details are written together. An employee
                // whose values all matched leaves no audit record.
                if (recDets.Any())
                {
                    RecordManager recMan = new RecordManager(CredentialToken);
                    recMan.Insert(rec, recDets);
                }
            }
        }

        public bool IsSup(string empNo)
        {
            ApprovalParam prm = new ApprovalParam();
            prm.Query.SupNo = empNo;
            prm.Query.StandIn = -1;
            prm.Query.Module = CredentialToken.Module;  // must with module
            DataTable dt = new ApprovalHandler(CredentialToken).Get(prm);

            return dt.Rows.Count > 0;
        }

        public bool IsStin(string empNo)
        {
            ApprovalParam prm = new ApprovalParam();
            prm.Query.SupNo = empNo;
            prm.Query.GreaterEqualStandIn = 1;
            prm.Query.Module = CredentialToken.Module;  // must with module
            DataTable dt = new ApprovalHandler(CredentialToken).Get(prm);
            return dt.Rows.Count > 0;
        }

        private DataTable GetRow(IEnumerable<DataRow> rows, int sup, int stin)
        {
            DataTable dt = new DataTable();
            if (rows.Any())
            {
                string level = sup > 0 ? "[LEVEL]=" + sup.ToString() : "[LEVEL] is null";
                string standinLevel = stin > 0 ? "[STANDIN_LEVEL]=" + stin.ToString() : "[STANDIN_LEVEL] is null";

                // Field<int> on ID requires every matching row to have a non-null integer ID.
                var dr = rows.CopyToDataTable().Select(level + " and " + standinLevel).OrderBy(x => x.Field<int>("ID"));
                if (dr.Any()) dt = dr.CopyToDataTable();
            }
            return dt;
        }

        /// <summary>
        /// The first row's ID, or 0 for an empty table, which Save then uses as the entity ID.
        /// </summary>
        private int GetId(DataTable dt)
        {
            return dt.Rows.Count > 0 ? dt.Rows[0]["ID"].ToInt() : 0;
        }

        /// <summary>
        /// The first row's supervisor, or "" for an empty table.
        /// </summary>
        private string GetSup(DataTable dt)
        {
            return dt.Rows.Count > 0 ? dt.Rows[0]["SUP_NO"].ToTrim() : "";
        }

        private DataTable GetApproval(DataTable dt, ApprovalItem item)
        {
            // Every grid row's employee is queried, including unchanged ones, so Save can look up
            // old rows for any row it processes.
            List<string> list = dt.Rows.Cast<DataRow>().Select(dr => dr["EMP_NO"].ToTrim()).ToList();

            ApprovalParam prm = new ApprovalParam();
            prm.Query.InEmpNo = list;
            prm.Query.Module = CredentialToken.Module;  // must with module
            prm.Query.Flow = string.IsNullOrEmpty(item.FlowType) ? "_Blank" : item.FlowType;
            prm.Query.Category = string.IsNullOrEmpty(item.Category) ? "_Blank" : item.Category;
            if (!string.IsNullOrEmpty(item?.Range))
            {
                if (item.Range.Contains("-"))
                {
                    string[] rs = item.Range.Split('-');
                    prm.Query.RangeFrom = rs[0].ToDouble();
                    prm.Query.RangeTo = rs[1].ToDouble();
                }
            }

            DataTable dtApp = new ApprovalHandler(CredentialToken).Get(prm);

            return dtApp;
        }

        /// <summary>
        /// Reads the first template found under the application folder, in this order: language and
        /// company with flow, language and company default, company with flow, company default,
        /// language with flow, language default, then the plain flow file. The plain default is
        /// read without an existence check.
        /// </summary>
        public DataTable ReadXml(string flow)
        {
            DataSet ds = new DataSet();
            if (File.Exists(AppDomain.CurrentDomain.BaseDirectory + TemplateLanguageCompanyFolder(flow)))
            {
                ds.ReadXml(AppDomain.CurrentDomain.BaseDirectory + TemplateLanguageCompanyFolder(flow));
            }
            else if (File.Exists(AppDomain.CurrentDomain.BaseDirectory + TemplateLanguageCompanyFolder("")))
            {
                ds.ReadXml(AppDomain.CurrentDomain.BaseDirectory + TemplateLanguageCompanyFolder(""));
            }
            else if (File.Exists(AppDomain.CurrentDomain.BaseDirectory + TemplateCompanyFolder(flow)))
            {
                ds.ReadXml(AppDomain.CurrentDomain.BaseDirectory + TemplateCompanyFolder(flow));
            }
            else if (File.Exists(AppDomain.CurrentDomain.BaseDirectory + TemplateCompanyFolder("")))
            {
                ds.ReadXml(AppDomain.CurrentDomain.BaseDirectory + TemplateCompanyFolder(""));
            }
            else if (File.Exists(AppDomain.CurrentDomain.BaseDirectory + LanguageTemplateName(flow)))
            {
                ds.ReadXml(AppDomain.CurrentDomain.BaseDirectory + LanguageTemplateName(flow));
            }
            else if (File.Exists(AppDomain.CurrentDomain.BaseDirectory + LanguageTemplateName(null)))
            {
                ds.ReadXml(AppDomain.CurrentDomain.BaseDirectory + LanguageTemplateName(null));
            }
            else if (File.Exists(AppDomain.CurrentDomain.BaseDirectory + TemplateName(flow)))
            {
                ds.ReadXml(AppDomain.CurrentDomain.BaseDirectory + TemplateName(flow));
            }
            else
            {
                ds.ReadXml(AppDomain.CurrentDomain.BaseDirectory + TemplateName(null));
            }

            DataTable dtXml = new DataTable();
            // Only the first table of the XML is used. With no tables, an empty table is returned.
            if (ds.Tables.Count > 0)
            {
                dtXml = ds.Tables[0];
            }

            //if the template still not have export column, auto-create the column
            if(dtXml!=null && !dtXml.Columns.Contains("EXPORT"))
            {
                // Templates without an EXPORT column get one added, so callers can read that
                // column on any template.
                dtXml.Columns.Add("EXPORT");
            }

            return dtXml;
        }

        /// <summary>
        /// Turns the template's visible rows into XmlData. The order of the name checks below
        /// matters, because the first matching prefix or suffix claims the column.
        /// </summary>
        private XmlData GetXmlData(string request)
        {
            XmlData data = new XmlData();

            DataTable dt = ReadXml(request);
            foreach (DataRow dr in dt.Rows)
            {
                string colName = dr["ColName"].ToTrim();
                string fieldType = dr["FieldType"].ToTrim();

                // Only an explicit false hides a column; an empty or missing Visible value counts
                // as visible.
                bool? vis = dr["Visible"].ToBooleanNull();
                if (vis == false) continue;

                // "SUPERVISOR_CODE3" raises MaxSup to 3. The highest number seen becomes the
                // number of supervisor levels.
                if (colName.StartsWith("SUPERVISOR_CODE"))
                {
                    if (data.MaxSup < colName.Replace("SUPERVISOR_CODE", "").ToInt())
                        data.MaxSup = colName.Replace("SUPERVISOR_CODE", "").ToInt();
                }

                // Fix issue, in tem creation there is a standin column with does not has level 
                else if (colName.StartsWith("STIN"))
                {
                    string level = colName.Replace("STIN", "");
                    int stinLevel;
                    try
                    {
                        stinLevel = level.Substring(0, level.IndexOf("_", StringComparison.Ordinal)).ToInt();
                    }
                    catch (Exception)
                    {
                        stinLevel = 0;
                    }
                    if (data.MaxStin < stinLevel)
                        data.MaxStin = stinLevel;
                }
                else if (colName.EndsWith("_QUERY"))
                    data.Query.Add(colName.Replace("_QUERY", "").ToUpper());
                else if (colName.EndsWith("_QUERY@HR"))
                    data.Query.Add(colName.Replace("_QUERY", "").ToUpper());
                else if (colName.EndsWith("_QUERY@ENTRY"))
                    data.Query.Add(colName.Replace("_QUERY", "").ToUpper());
                else if (colName.EndsWith("_MENU"))
                    data.Query.Add(colName.Replace("_MENU", "").ToUpper());
                else if (colName.StartsWith("EMPLOYEE_"))
                {

                    // "EMPLOYEE_PHONE" adds PHONE to the displayed fields. It is also editable
                    // unless its FieldType is "Label"; the misc and employment prefixes below
                    // follow the same rule.
                    data.Employee.Add(colName.Replace("EMPLOYEE_", "").ToUpper());
                    // Check for text box - empty mode or not...
                    if (!fieldType.Equals("Label")) //label
                        data.EmployeeToUpdate.Add(colName.Replace("EMPLOYEE_", "").ToUpper());
                }
                else if (colName.StartsWith("EMPMISC_"))
                {
                    data.Empmisc.Add(colName.Replace("EMPMISC_", "").ToUpper());
                    // Check for text box - empty mode or not...
                    if (!fieldType.Equals("Label")) //label
                        data.EmpmiscToUpdate.Add(colName.Replace("EMPMISC_", "").ToUpper());
                }
                else if (colName.StartsWith("EMPLOYMT_"))
                {
                    data.Employmt.Add(colName.Replace("EMPLOYMT_", "").ToUpper());
                    // Check for text box - empty mode or not...
                    if (!fieldType.Equals("Label")) //label
                        data.EmploymtToUpdate.Add(colName.Replace("EMPLOYMT_", "").ToUpper());
                }
                else if (colName.StartsWith("CFG_APPROVAL_"))
                    data.Approval.Add(colName.Replace("CFG_APPROVAL_", "").ToUpper());
            }

            // A role listed by both its query and menu columns would otherwise appear twice. For
            // example, APPROVER_QUERY and APPROVER_MENU both give APPROVER.
            data.Query = data.Query.Distinct().ToList();

            return data;
        }

        /// <summary>
        /// Builds a path under the module folder, for example with module Leave: flow "travel"
        /// gives Leave\Approval\Leave_travel_Approval.xml, flow "emp" gives
        /// Leave\Approval\Leave_Employee.xml, and no flow with role "sup" gives
        /// Leave\Approval\Leave_sup_Approval.xml.
        /// </summary>
        public string TemplateName(string flow = null)
        {
            if (flow == "emp")
                return CredentialToken.Module + "\\Approval\\" + CredentialToken.Module + "_Employee.xml";
            else if (!string.IsNullOrEmpty(flow))
                return CredentialToken.Module + "\\Approval\\" + CredentialToken.Module + "_" + flow + "_Approval.xml";
            else if (CredentialToken.Role == "sup")
                return CredentialToken.Module + "\\Approval\\" + CredentialToken.Module + "_" + CredentialToken.Role + "_Approval.xml";
            
            return CredentialToken.Module + "\\Approval\\" + CredentialToken.Module + "_Approval.xml";
        }

        /// <summary>
        /// The same names as TemplateName, placed in a folder named after the token's language.
        /// </summary>
        public string LanguageTemplateName(string flow = null)
        {
            if (flow == "emp")
                return CredentialToken.Module + "\\Approval\\" + CredentialToken.Language + "\\" + CredentialToken.Module + "_Employee.xml";
            else if (!string.IsNullOrEmpty(flow))
                return CredentialToken.Module + "\\Approval\\" + CredentialToken.Language + "\\" + CredentialToken.Module + "_" + flow + "_Approval.xml";
            else if (CredentialToken.Role == "sup")
                return CredentialToken.Module + "\\Approval\\" + CredentialToken.Language + "\\" + CredentialToken.Module + "_" + CredentialToken.Role + "_Approval.xml";

            return CredentialToken.Module + "\\Approval\\" + CredentialToken.Language + "\\" + CredentialToken.Module + "_Approval.xml";
        }

        /// <summary>
        /// The same names, placed in a language folder and then a company folder. ReadXml tries
        /// this form first.
        /// </summary>
        public string TemplateLanguageCompanyFolder(string flow = "")
        {
            if (flow == "emp")
                return CredentialToken.Module + "\\Approval\\" + CredentialToken.Language + "\\" + CredentialToken.Company + "\\" + CredentialToken.Module + "_Employee.xml";
            else if (!string.IsNullOrEmpty(flow))
                return CredentialToken.Module + "\\Approval\\" + CredentialToken.Language + "\\" + CredentialToken.Company + "\\" + CredentialToken.Module + "_" + flow + "_Approval.xml";
            else if (CredentialToken.Role == "sup")
                return CredentialToken.Module + "\\Approval\\" + CredentialToken.Language + "\\" + CredentialToken.Company + "\\" + CredentialToken.Module + "_" + CredentialToken.Role + "_Approval.xml";

            return CredentialToken.Module + "\\Approval\\" + CredentialToken.Language + "\\" + CredentialToken.Company + "\\" + CredentialToken.Module + "_Approval.xml";
        }

        /// <summary>
        /// The same names, placed in a company folder without a language folder.
        /// </summary>
        public string TemplateCompanyFolder(string flow = "")
        {
            if (flow == "emp")
                return CredentialToken.Module + "\\Approval\\" + CredentialToken.Company + "\\" + CredentialToken.Module + "_Employee.xml";
            else if (!string.IsNullOrEmpty(flow))
                return CredentialToken.Module + "\\Approval\\" + CredentialToken.Company + "\\" + CredentialToken.Module + "_" + flow + "_Approval.xml";
            else if (CredentialToken.Role == "sup")
                return CredentialToken.Module + "\\Approval\\" + CredentialToken.Company + "\\" + CredentialToken.Module + "_" + CredentialToken.Role + "_Approval.xml";

            return CredentialToken.Module + "\\Approval\\" + CredentialToken.Company + "\\" + CredentialToken.Module + "_Approval.xml";
        }

        /// <summary>
        /// Adds one text column per template slot. With MaxSup 2 and MaxStin 1 in module Leave,
        /// level 1 gives SUPERVISOR_CODE1, _System_SUPERVISOR_CODE1, STIN1_SUP1 and
        /// _System_STIN1_SUP1, and level 2 gives the same set. Adding a name the table already has
        /// throws DuplicateNameException.
        /// </summary>
        public static void AddXmlColumns(CredentialToken credentialToken, ref DataTable dt, XmlData data)
        {
            for (int i = 1; i <= data.MaxSup; i++)
            {
                dt.Columns.Add(XmlSup(i));
                // The _System_ mirror columns exist only outside the System module, matching the
                // fallback writes in GetSetup1.
                if (credentialToken.Module != "System")
                    dt.Columns.Add(XmlSystemSup(i));
                for (int j = 1; j <= data.MaxStin; j++)
                {
                    dt.Columns.Add(XmlStin(i, j));
                    if (credentialToken.Module != "System")
                        dt.Columns.Add(XmlSystemStin(i, j));
                }
            }

            // Each role gets a query column and a menu column.
            foreach (string r in data.Query)
            {
                dt.Columns.Add(XmlQuery(r));
                dt.Columns.Add(XmlMenu(r));
            }

            foreach (string r in data.Employee)
                dt.Columns.Add(XmlEmployee(r));

            foreach (string r in data.Employmt)
                dt.Columns.Add(XmlEmploymt(r));

            foreach (string r in data.Empmisc)
                dt.Columns.Add(XmlEmpmisc(r));

            foreach (string r in data.Approval)
                dt.Columns.Add(XmlCfgApproval(r));
        }

        public static string XmlEmployee(string role)
        {
            return "EMPLOYEE_" + role.ToUpper();
        }

        public static string XmlEmpmisc(string role)
        {
            return "EMPMISC_" + role.ToUpper();
        }

        public static string XmlCfgApproval(string role)
        {
            return "CFG_APPROVAL_" + role.ToUpper();
        }

        public static string XmlEmploymt(string role)
        {
            return "EMPLOYMT_" + role.ToUpper();
        }

        /// <summary>
        /// "approver" gives APPROVER_QUERY and "approver@hr" gives APPROVER_QUERY@HR, which is the
        /// reverse of how GetXmlData reads these column names.
        /// </summary>
        public static string XmlQuery(string role)
        {
            if (Extensions.Contain(role.ToUpper(), "@"))
            {
                return role.ToUpper().Replace("@", "_QUERY@");
            }

            return role.ToUpper() + "_QUERY";
        }

        public static string XmlMenu(string role)
        {
            return role.ToUpper() + "_MENU";
        }

        /// <summary>
        /// Level 3 gives "SUPERVISOR_CODE3", the name GetXmlData reads MaxSup from.
        /// </summary>
        public static string XmlSup(int sup)
        {
            return "SUPERVISOR_CODE" + sup.ToString();
        }

        public static string XmlSystemSup(int sup)
        {
            return "_System_SUPERVISOR_CODE" + sup.ToString();
        }

        public static string XmlStin(int sup, int stin)
        {
            return "STIN" + stin.ToString() + "_SUP" + sup.ToString();
        }

        public static string XmlSystemStin(int sup, int stin)
        {
            return "_System_STIN" + stin.ToString() + "_SUP" + sup.ToString();
        }

        /// <summary>
        /// Copies every flow of one employee to several others, limited to modules enabled in the
        /// parameter table. Any exception ends with "Failed to copy." and false.
        /// </summary>
        public bool CopyFlowByEmp(string empNo, List<string> toEmpNos)
        {
            if (string.IsNullOrEmpty(empNo))
            {
                ErrMsg = "There is no source employee no.";
                return false;
            }

            if (toEmpNos == null || toEmpNos.Count <= 0)
            {
                ErrMsg = "There is no selected employee to copy flow";
                return false;
            }

            try
            {
                EmpHandler empHandler = new EmpHandler(CredentialToken);
                EmpParam prmEmp = new EmpParam();
                prmEmp.Query.EmpNo = empNo;
                // The source employee must exist before anything is logged or copied.
                DataTable dtEmp = empHandler.Get(prmEmp);
                if (dtEmp == null || dtEmp.Rows.Count <= 0)
                {
                    ErrMsg = "Invalid employee no to copy.";
                    return false;
                }

                ParamHandler paramHandler = new ParamHandler(CredentialToken);
                ParamParam prmParam = new ParamParam();
                // Module rows come from parameter rows grouped under "Module". A module is kept
                // when VALUE1 is "T" and it is not one of the five excluded codes.
                prmParam.Query.Module = "Module";
                List<string> lstModules = new List<string>();
                DataTable dtModule = paramHandler.Get(prmParam);
                if (dtModule != null && dtModule.Rows.Count > 0)
                {
                    foreach (DataRow dr in dtModule.Rows)
                    {
                        string code = dr["CODE"].ToTrim();
                        string value1 = dr["VALUE1"].ToTrim();

                        if (code.Equals("Payroll") || code.Equals("Iras") ||
                            code.Equals("EEA") || code.Equals("PaySlip") || code.Equals("Calendar"))
                            continue;
                        if (value1.Equals("T"))
                            lstModules.Add(code);
                    }
                }

                // With no enabled module there is nothing to copy, and the call still counts as
                // success.
                if (lstModules.Count <= 0)
                    return true;

                foreach (string module in lstModules)
                {
                    var newValues = new Dictionary<string, object>();
                    newValues["From Emp"] = empNo;
                    newValues["To Emps"] = string.Join(",", toEmpNos);

                    // The shared token's module is switched for each action log entry and is
                    // restored after it.
                    string oldModule = CredentialToken.Module;
                    // The shared token's module is switched so each log entry is filed under its
                    // module. The finally block restores it even when logging throws.
                    CredentialToken.Module = module;
                    try
                    {
                        ActionManager actionMan = new ActionManager(CredentialToken);
                        actionMan.Insert("Copy Module Flow", newValues);
                    }
                    finally
                    {
                        CredentialToken.Module = oldModule;
                    }
                }

                ApprovalHandler handApp = new ApprovalHandler(CredentialToken);
                ApprovalParam prmApp = new ApprovalParam();
                prmApp.Query.EmpNo = empNo;
                // All of the source employee's approval rows are read, across modules, flows and
                // categories.
                DataTable dtAppAll = handApp.Get(prmApp);

                foreach (DataRow dr in dtAppAll.Rows)
                {
                    dr["CATEGORY"] = dr["CATEGORY"].ToString().Trim();   // need first trim category or it will return 0 record
                }
                
                // Rows are reduced to distinct module, flow and category sets. Each set is copied
                // once per target employee, so a route of several levels is copied by one handler
                // call.
                DataTable tmpAppAll = dtAppAll.DistinctColumns(new List<string> {"EMP_NO", "MODULE", "FLOW", "CATEGORY"});
                foreach (DataRow dr in tmpAppAll.Rows)
                {
                    string module = dr["MODULE"].ToTrim();
                    string flow = dr["FLOW"].ToTrim();
                    string category = dr["CATEGORY"].ToTrim();

                    // Sets in disabled or excluded modules are skipped.
                    if (!lstModules.Contains(module))
                        continue;

                    foreach (string toEmpNo in toEmpNos)
                    {
                        handApp.CopyFlowByEmployee(empNo, toEmpNo, module, flow, category);
                    }
                }
            }
            catch (Exception)
            {
                ErrMsg = "Failed to copy.";
                return false;
            }

            return true;
        }

        public bool CopyFlow(ApprovalCopyItem itm)
        {
            // The copy request is logged before any copying, so the log entry exists even when
            // copying later stops on an error.
            var newValues = new Dictionary<string, object>();
            newValues["From Module"] = itm.FromModule;
            newValues["To Module"] = itm.ToModule;
            newValues["From Flow"] = itm.FromFlow;
            newValues["To Flow"] = itm.ToFlow;
            newValues["From Range 1"] = itm.FromRange1;
            newValues["To Range 1"] = itm.ToRange1;
            newValues["From Range 2"] = itm.FromRange2;
            newValues["To Range 2"] = itm.ToRange2;
            newValues["Include Standin"] = itm.IncludeStandIn ? "True" : "False";
            newValues["Overwrite Flow"] = itm.OverrideFlow ? "True" : "False";
            if (!string.IsNullOrEmpty(itm.FilterField) && !string.IsNullOrEmpty(itm.FilterVal))
            {
                newValues.Add(itm.FilterField, itm.FilterVal);
            }
            ActionManager actionMan = new ActionManager(CredentialToken);
            actionMan.Insert("Copy Flow", newValues);

            ApprovalHandler handler = new ApprovalHandler(CredentialToken);
            RoleHandler roleHandler = new RoleHandler(CredentialToken);

            // The user's role query for the target module and flow becomes a data filter for the
            // non-employee path. IgnoreQueryFilter clears it.
            RoleParam prmRole = new RoleParam();
            prmRole.Query.Flow = itm.ToFlow;
            prmRole.Query.Module = itm.ToModule;
            prmRole.Query.EmpNo = CredentialToken.UserId;
            prmRole.Query.Role = CredentialToken.Role;
            DataTable dtRole = roleHandler.Get(prmRole);

            string query = "";

            if (dtRole != null && dtRole.Rows.Count > 0)
                query = dtRole.Rows[0]["QUERY"].ToString().Trim();

            // Ignore if data filter in effect
            if (itm.IgnoreQueryFilter)
                query = "";

            bool blnRes = true;

            // With EMPLOYEE as the source, supervisors come from the employee's own supervisor
            // columns. Levels 1 to 4 are read directly, and level 5 only when that column exists.
            if (itm.FromModule == "EMPLOYEE")
            {
                EmpParam prmEmp = new EmpParam();
                prmEmp.Field = EmpParam.Fields.All;
                prmEmp.Query.TerminationDate = DateTime.Now; 
                if (itm.InEmps != null)
                {
                    prmEmp.Query.InEmpNo = itm.InEmps;
                }
                if (!string.IsNullOrEmpty(itm.FilterField) && !string.IsNullOrEmpty(itm.FilterVal))
                {
                    MapFieldItem mapFieldItem = new MapFieldItem() {Field = itm.FilterField, Values = new List<string>() {itm.FilterVal}};
                    prmEmp.Query.MapFieldGrouping = new List<MapFieldItem>(){mapFieldItem};
                }
                EmpHandler empHandler = new EmpHandler(CredentialToken);
                DataTable dtEmp = empHandler.Get(prmEmp);
                if (dtEmp != null && dtEmp.Rows.Count > 0)
                {
                    foreach (DataRow dr in dtEmp.Rows)
                    {
                        string empNo = dr["EMP_NO"].ToString().Trim();
                        string sup = dr["SUPERVISOR_CODE"].ToString().Trim();
                        string sup2 = dr["SUPERVISOR_CODE2"].ToString().Trim();
                        string sup3 = dr["SUPERVISOR_CODE3"].ToString().Trim();
                        string sup4 = dr["SUPERVISOR_CODE4"].ToString().Trim();
                        string sup5 = "";
                        if (dtEmp.Columns.Contains("SUPERVISOR_CODE5"))
                            sup5 = dr["SUPERVISOR_CODE5"].ToString().Trim();

                        Dictionary<string, string> standins = new Dictionary<string, string>();
                        if (itm.IncludeStandIn)
                        {
                            string stin11 = dr["STIN"].ToString().Trim();
                            if (!string.IsNullOrEmpty(stin11))
                                standins.Add("1_1", stin11);

                            string stin21 = dr["STIN2"].ToString().Trim();
                            if (!string.IsNullOrEmpty(stin21))
                                standins.Add("2_1", stin21);

                            string stin31 = dr["STIN3"].ToString().Trim();
                            if (!string.IsNullOrEmpty(stin31))
                                standins.Add("3_1", stin31);

                            string stin12 = dr["STIN_2"].ToString().Trim();
                            if (!string.IsNullOrEmpty(stin12))
                                standins.Add("1_2", stin12);

                            string stin22 = dr["STIN2_2"].ToString().Trim();
                            if (!string.IsNullOrEmpty(stin22))
                                standins.Add("2_2", stin22);

                            string stin32 = dr["STIN3_2"].ToString().Trim();
                            if (!string.IsNullOrEmpty(stin32))
                                standins.Add("3_2", stin32);

                            string stin13 = dr["STIN_3"].ToString().Trim();
                            if (!string.IsNullOrEmpty(stin13))
                                standins.Add("1_3", stin13);

                            string stin23 = dr["STIN2_3"].ToString().Trim();
                            if (!string.IsNullOrEmpty(stin23))
                                standins.Add("2_3", stin23);

                            string stin33 = dr["STIN3_3"].ToString().Trim();
                            if (!string.IsNullOrEmpty(stin33))
                                standins.Add("3_3", stin33);

                            string stin41 = dr["STIN4"].ToString().Trim();
                            if (!string.IsNullOrEmpty(stin41))
                                standins.Add("4_1", stin41);

                            string stin42 = dr["STIN4_2"].ToString().Trim();
                            if (!string.IsNullOrEmpty(stin42))
                                standins.Add("4_2", stin42);

                            string stin43 = dr["STIN4_3"].ToString().Trim();
                            if (!string.IsNullOrEmpty(stin43))
                                standins.Add("4_3", stin43);

                            if (dtEmp.Columns.Contains("STIN5") && !string.IsNullOrEmpty(dr["STIN5"].ToString().Trim()))
                            {
                                standins.Add("5_1", dr["STIN5"].ToString().Trim());
                            }

                            if (dtEmp.Columns.Contains("STIN5_2") && !string.IsNullOrEmpty(dr["STIN5_2"].ToString().Trim()))
                            {
                                standins.Add("5_2", dr["STIN5_2"].ToString().Trim());
                            }

                            if (dtEmp.Columns.Contains("STIN5_3") && !string.IsNullOrEmpty(dr["STIN5_3"].ToString().Trim()))
                            {
                                standins.Add("5_3", dr["STIN5_3"].ToString().Trim());
                            }
                        }

                        // Rows without an employee number are skipped.
                        if (string.IsNullOrEmpty(empNo.Trim()))
                            continue;

                        // OverrideFlow chooses the handler call that copies over existing flows;
                        // otherwise a different handler call is used for employees without one.
                        // The loop stops at the first failure and keeps the handler's message.
                        blnRes = itm.OverrideFlow
                            ? handler.CopyExistApprovalFlowFromEmployee(itm.ToModule, itm.ToFlow, empNo, sup, sup2, sup3,
                                sup4, sup5, standins)
                            : handler.CopyNonExistApprovalFlowFromEmployee(itm.ToModule, itm.ToFlow, empNo, sup, sup2,
                                sup3, sup4, sup5, standins);

                        if (!blnRes)
                        {
                            ErrMsg = handler.ErrMsg;
                            break;
                        }
                    }
                }
            }
            else
            {
                // Otherwise each employee who has rows in the source module, flow, category and
                // first range is listed once. "_Blank" is used when no source category is given,
                // and the list is limited by the user's role query.
                ApprovalParam prmApp = new ApprovalParam();
                prmApp.Query.Module = itm.FromModule;
                prmApp.Query.Flow = itm.FromFlow;
                if (!string.IsNullOrEmpty(itm.FromCategory))
                {
                    prmApp.Query.Category = itm.FromCategory;
                }
                else
                {
                    prmApp.Query.Category = "_Blank";
                }
                prmApp.Query.RangeFrom = itm.FromRange1;
                prmApp.Query.RangeTo = itm.ToRange1;
                if (itm.InEmps != null)
                {
                    prmApp.Query.InEmpNo = itm.InEmps;
                }
                // DistinctEmpNo returns one row per employee, so each employee's flow is copied by
                // a single handler call.
                prmApp.Field = ApprovalParam.Fields.DistinctEmpNo;
                prmApp.Emp = new EmpItem();
                if (!string.IsNullOrEmpty(itm.FilterField) && !string.IsNullOrEmpty(itm.FilterVal))
                {
                    MapFieldItem mapFieldItem = new MapFieldItem() {Field = itm.FilterField, Values = new List<string>() {itm.FilterVal}};
                    prmApp.Emp.MapFieldGrouping = new List<MapFieldItem>(){mapFieldItem};
                }

                DataTable dtApp = handler.GetByRole(CredentialToken.Role, query, prmApp);

                if (dtApp != null)
                {
                    foreach (DataRow dr in dtApp.Rows)
                    {
                        string empNo = dr["EMP_NO"].ToTrim();
                        blnRes = itm.OverrideFlow
                            ? handler.CopyExistApprovalFlow(itm.FromModule, itm.ToModule, itm.FromFlow, itm.ToFlow,
                                itm.FromCategory, itm.ToCategory, itm.FromRange1, itm.ToRange1, itm.FromRange2, itm.ToRange2, empNo, itm.IncludeStandIn)
                            : handler.CopyNonExistApprovalFlow(itm.FromModule, itm.ToModule, itm.FromFlow, itm.ToFlow,
                                itm.FromCategory, itm.ToCategory, itm.FromRange1, itm.ToRange1, itm.FromRange2, itm.ToRange2, empNo, itm.IncludeStandIn);

                        if (!blnRes)
                        {
                            ErrMsg = handler.ErrMsg;
                            break;
                        }
                    }
                }
            }

            return blnRes;
        }

        /// <summary>
        /// Replaces a supervisor with another across one module, flow and category, and optionally
        /// moves the given roles too. It returns false with the failing handler's message.
        /// </summary>
        public bool ChangeFlow(string fromSupNo, string toSupNo, string module, string flow, string category,
             string filter1Val, string filter1Field,List<string>roles = null,  bool isRawChangeFlow = false, bool ignoreQueryFilter = false, string empNos = "", bool isDefaultFlow = false)
        {
            string rolesStr = "";
            if (roles != null && roles.Count>0)
            {
                // Roles are joined with a trailing comma for the log only; ["a","b"] becomes
                // "a,b,".
                rolesStr = roles.Aggregate(rolesStr, (current, r) => current + (r + ","));
            }
            var newValues = new Dictionary<string, object>();
            newValues["From SupNo"] = fromSupNo;
            newValues["To SupNo"] = toSupNo;
            newValues["Module"] = module;
            newValues["Flow"] = flow;
            newValues["EmpNos"] = empNos;
            if (!string.IsNullOrEmpty(filter1Field) && !string.IsNullOrEmpty(filter1Val))
            {
                newValues.Add(filter1Field,filter1Val);
            }
            if (!string.IsNullOrEmpty(rolesStr))
            {
                newValues.Add("Roles",rolesStr);
            }

            // The change is logged before any replacement runs.
            ActionManager actionMan = new ActionManager(CredentialToken);
            actionMan.Insert("Change Master Flow", newValues);

            ApprovalHandler handler = new ApprovalHandler(CredentialToken);
            RoleHandler roleHandler = new RoleHandler(CredentialToken);
            RoleParam prmRole = new RoleParam();
            prmRole.Query.Flow = flow;
            prmRole.Query.Category = category;
            prmRole.Query.Module = module;
            prmRole.Query.EmpNo = CredentialToken.UserId;
            prmRole.Query.Role = CredentialToken.Role;
            // The user's role query for the module, flow and category limits which routes are
            // changed, unless ignoreQueryFilter clears it.
            DataTable dtRole = roleHandler.Get(prmRole);

            string query = "";

            if (dtRole != null && dtRole.Rows.Count > 0)
            {
                query = dtRole.Rows[0]["QUERY"].ToString().Trim();
            }

            // Ignore if data filter in effect
            if (ignoreQueryFilter)
                query = "";

            ApprovalGroupParam prmAppGroup = new ApprovalGroupParam();
            prmAppGroup.Query.Flow = flow;
            prmAppGroup.Query.Module = module;
            ApprovalGroupHandler appGroupHandler = new ApprovalGroupHandler(CredentialToken);
            DataTable dtAppGroup = appGroupHandler.Get(prmAppGroup);

            bool blnRes = true;

            // Group approvers are replaced only when the module and flow have any approval group.
            // The group query does not filter by category.
            if (dtAppGroup.Rows.Count > 0)
            {
                appGroupHandler.ReplaceGroupApprover(fromSupNo, toSupNo, module, flow, category, query, isRawChangeFlow); 
            }

            // Route rows are replaced with the same filter. Roles move only after this step
            // succeeds.
            blnRes = handler.ReplaceApprover(fromSupNo, toSupNo, module, flow, category, query, filter1Val, filter1Field, isRawChangeFlow, empNos, isDefaultFlow);
            if (!blnRes)
            {
                ErrMsg = handler.ErrMsg;
            }
            else if (roles != null && roles.Count >0)
            {
                blnRes = roleHandler.ChangeEmpNo(fromSupNo, toSupNo, module, flow, category, roles);
                if (!blnRes)
                {
                    ErrMsg = roleHandler.ErrMsg;
                }
            }

            return blnRes;
        }

        /// <summary>
        /// Reassigns a supervisor in the given route and transaction tables instead of the setup
        /// tables. The logged-in user's role query is always applied here.
        /// </summary>
        public bool ChangeTransFlow(string fromSupNo, string toSupNo, string module, string flow, string category, string routeTableName, string transTableName,
          List<string> roles = null, string statusColumn = "STATUS")
        {
            string rolesStr = "";
            if (roles != null && roles.Count > 0)
            {
                rolesStr = roles.Aggregate(rolesStr, (current, r) => current + (r + ","));
            }

            var newValues = new Dictionary<string, object>();
            newValues["From SupNo"] = fromSupNo;
            newValues["To SupNo"] = toSupNo;
            newValues["Module"] = module;
            newValues["Flow"] = flow;
            newValues["Table"] = routeTableName;
            if (!string.IsNullOrEmpty(rolesStr))
            {
                newValues.Add("Roles", rolesStr);
            }

            ActionManager actionMan = new ActionManager(CredentialToken);
            actionMan.Insert("Change Transaction Flow", newValues);

            RoleHandler roleHandler = new RoleHandler(CredentialToken);
            RoleParam prmRole = new RoleParam();
            prmRole.Query.Flow = flow;
            prmRole.Query.Category = category;
            prmRole.Query.Module = module;
            prmRole.Query.EmpNo = CredentialToken.UserId;
            prmRole.Query.Role = CredentialToken.Role;
            DataTable dtRole = roleHandler.Get(prmRole);

            string query = "";

            if (dtRole != null && dtRole.Rows.Count > 0)
            {
                query = dtRole.Rows[0]["QUERY"].ToString().Trim();
            }

            ApprovalHandler handler = new ApprovalHandler(CredentialToken);
            bool blnRes = handler.ChangeTransFlow(fromSupNo, toSupNo, flow, category, routeTableName, transTableName, query, roles, statusColumn);
            if (!blnRes)
            {
                ErrMsg = handler.ErrMsg;
            }

            return blnRes;
        }

        /// <summary>
        /// Inserts one approval row with no range.
        /// </summary>
        public int InsertByApprover(string empNo, Approver approver, string module, string flow, string category = "")
        {
            return InsertByApprover(empNo, approver, module, flow, category, "");
        }

        public int InsertByApprover(string empNo, Approver approver, string module, string flow, string category = "",string range = "")
        {
            ApprovalHandler handler = new ApprovalHandler(CredentialToken);
            ApprovalEntity ent = new ApprovalEntity();
            ent.EmpNo = empNo;
            ent.SupNo = approver.EmpNo;
            
            ent.Level = approver.Level;
            ent.SortNo = approver.SortNo;
            ent.Module = module;
            if (!string.IsNullOrEmpty(category))
            {
                ent.Category = category;
            }
            if (!string.IsNullOrEmpty(flow))
            {
                ent.Flow = flow;
            }
            // A range such as "100-500" sets the bounds; a value without "-" leaves them unset.
            if (!string.IsNullOrEmpty(range))
            {
                if (range.Contains("-"))
                {
                    string[] rs = range.Split('-');
                    ent.RangeFrom = rs[0].ToDouble();
                    ent.RangeTo = rs[1].ToDouble();
                }
            }
            if (approver.StandInLevel.HasValue)
            {
                ent.StinLevel = approver.StandInLevel;
            }

            return handler.Insert<ApprovalEntity>(ent, null, false);
        }

        /// <summary>
        /// Deletes with a null category and without profile rows.
        /// </summary>
        public int DeleteFlow(string empNo, string module, string flowType)
        {
            return DeleteFlow(empNo, module, flowType, null, false);
        }

        /// <summary>
        /// Deletes without a range.
        /// </summary>
        public int DeleteFlow(string empNo, string module, string flowType, string category = "", bool includeProfile = false)
        {
            return DeleteFlow(empNo, module, flowType, category, includeProfile, "");
        }

        /// <summary>
        /// All overloads end in the handler's DeleteFlow with explicit category, profile flag and
        /// range.
        /// </summary>
        public int DeleteFlow(string empNo, string module, string flowType, string category = "", bool includeProfile = false,string range ="")
        {
            ApprovalHandler handler = new ApprovalHandler(CredentialToken);
            return handler.DeleteFlow(empNo, module, flowType, category, includeProfile,range);
        }

        /// <summary>
        /// A blank range queries rows flagged with IsNormal. "100-500" sets the range bounds, and a
        /// range without "-" sets neither.
        /// </summary>
        public DataTable GetDataByConditions(string module, string flow, string category, string range)
        {
            ApprovalHandler handler = new ApprovalHandler(CredentialToken);
            ApprovalParam prmApp = new ApprovalParam();
            prmApp.Query.Module = module;
            prmApp.Query.Flow = flow;
            prmApp.Query.Category = category;
            if (string.IsNullOrEmpty(range.ToTrim()))
            {
                prmApp.Query.IsNormal = true;
            }
            else
            {
                if (range.Contains("-"))
                {
                    string[] rs = range.Split('-');
                    prmApp.Query.RangeFrom = rs[0].ToDouble();
                    prmApp.Query.RangeTo = rs[1].ToDouble();

                }
            }
            return handler.Get(prmApp);
        }

        /// <summary>
        /// Template summary produced by GetXmlData and read by AddXmlColumns, GetSetup1, Validate
        /// and Save.
        /// </summary>
        public class XmlData
        {
            /// <summary>
            /// Highest supervisor level in the template, which is the number of SUPERVISOR_CODE
            /// columns handled.
            /// </summary>
            public int MaxSup;
            public int MaxStin;
            /// <summary>
            /// Role names for the query and menu columns, possibly with an "@" second part.
            /// </summary>
            public List<string> Query = new List<string>();
            public List<string> Employee = new List<string>();
            public List<string> Empmisc = new List<string>();
            public List<string> Employmt = new List<string>();
            public List<string> Approval = new List<string>();
            /// <summary>
            /// The ToUpdate lists hold the editable subset of the matching field lists: template
            /// columns whose FieldType is not "Label".
            /// </summary>
            public List<string> EmployeeToUpdate = new List<string>();
            public List<string> EmpmiscToUpdate = new List<string>();
            public List<string> EmploymtToUpdate = new List<string>();
        }

        /// <summary>
        /// One audit header and its accumulated details. CompareAndAuditEmp keys these by employee,
        /// flow and category.
        /// </summary>
        private class ApprovalAduitItem
        {
            public RecordEntity Main { get; set; }
            public List<RecordDetailEntity> Details { get; set; }
        }

        /// <summary>
        /// Compares two approval snapshots and writes one audit record per employee, flow and
        /// category, covering changed, removed and added supervisors. The result's Status is always
        /// 1.
        /// </summary>
        public ResultItem CompareAndAuditEmp(DataTable previous, DataTable current, string action)
        {
            ResultItem resItm = new ResultItem { Status = 1 };

            Dictionary<string, string> dicPrevious = new Dictionary<string, string>();
            Dictionary<string, string> dicCurrent = new Dictionary<string, string>();
            List<string> list = new List<string>();
            Dictionary<string, ApprovalAduitItem> mergeItm = new Dictionary<string, ApprovalAduitItem>();

            // Nothing is compared or logged unless both snapshots are given. The caller's tables
            // are disposed once they have been read.
            if (previous != null && current != null)
            {
                foreach (DataRow dr in previous.Rows)
                {
                    string key = GetEmpKey(dr);
                    string supNo = dr["SUP_NO"].ToTrim();

                    // Only the first row of each key is kept; later rows with the same key are
                    // ignored.
                    if(!dicPrevious.ContainsKey(key))
                        dicPrevious.Add(key, supNo);
                }
                previous.Dispose();
                previous = null;

                foreach (DataRow dr in current.Rows)
                {
                    string key = GetEmpKey(dr);
                    string supNo = dr["SUP_NO"].ToTrim();

                    if (!dicCurrent.ContainsKey(key))
                        dicCurrent.Add(key, supNo);
                }
                current.Dispose();
                current = null;

                foreach (KeyValuePair<string, string> dic in dicPrevious)
                {
                    string key = dic.Key;
                    string supNo = dic.Value;

                    string empNo = "";
                    string level = "";
                    string standinLvl = "";
                    string category = "";
                    string module = "";
                    string flow = "";
                    string rangeFrom = "";
                    string rangeTo = "";

                    // The key is split back into its eight parts to name the audit detail and
                    // group it.
                    ConvertAuditEmpKey(key, 
                        out empNo, out level, out standinLvl, out category, out module, out flow, out rangeFrom, out rangeTo);

                    list.Add(key);

                    string flowVal = string.IsNullOrEmpty(flow) ? "_Blank" : flow;
                    string categoryVal = string.IsNullOrEmpty(category) ? "_Blank" : category;
                    // Details are grouped by employee, flow and category. For example, E1 with
                    // flow "leave" and no category groups under "E1leave_Blank", so changes across
                    // levels, ranges and modules share one record.
                    string mainKey = empNo + flowVal + categoryVal;

                    RecordEntity rec = new RecordEntity
                    {
                        Date = DateTime.Now.Date,
                        Time = DateTime.Now.TimeOfDay,
                        Module = CredentialToken.Module,
                        Key1 = empNo,
                        Key2 = flowVal,
                        Key3 = categoryVal,
                        TableName = "CFG_APPROVAL",
                        Location = "Approval Setup",
                        Action = action,
                        LoginId = CredentialToken.LoginId,
                        EmpNo = CredentialToken.EmpNo,
                        Role = CredentialToken.Role,
                        Ip = CredentialToken.Ip
                    };

                    List<RecordDetailEntity> recDets = new List<RecordDetailEntity>();

                    if (dicCurrent.ContainsKey(key))
                    {
                        string tmpSupNo = dicCurrent[key].ToTrim().ToUpper();
                        
                        // Supervisors are compared ignoring case, and the new value is recorded
                        // upper-cased.
                        if (!supNo.ToTrim().ToUpper().Equals(tmpSupNo))
                        {
                            RecordDetailEntity recDet = new RecordDetailEntity
                                                        {
                                                            Field = "SUP_NO",
                                                            OldValue = supNo,
                                                            NewValue = tmpSupNo,
                                                            Name = string.IsNullOrEmpty(standinLvl.ToTrim()) ? XmlSup(level.ToInt()) : XmlStin(level.ToInt(), standinLvl.ToInt())
                                                        };

                            recDets.Add(recDet);
                        }
                    }
                    else
                    {
                        // A key missing from the current snapshot is recorded as removed, with an
                        // empty new value.
                        RecordDetailEntity recDet = new RecordDetailEntity
                        {
                            Field = "SUP_NO",
                            OldValue = supNo,
                            NewValue = "",
                            Name = string.IsNullOrEmpty(standinLvl.ToTrim()) ? XmlSup(level.ToInt()) : XmlStin(level.ToInt(), standinLvl.ToInt())
                        };

                        recDets.Add(recDet);    
                    }
                        
                    if (recDets.Any())
                    {
                        // The first detail for a group creates its header; later details are
                        // appended to that header.
                        if (!mergeItm.ContainsKey(mainKey))
                        {
                            ApprovalAduitItem itm = new ApprovalAduitItem {Main = rec, Details = recDets};
                            mergeItm.Add(mainKey, itm);
                        }
                        else
                        {
                            ApprovalAduitItem itm = mergeItm[mainKey];
                            itm.Details.AddRange(recDets);
                        }
                    }
                }

                foreach(KeyValuePair<string, string> dic in dicCurrent)
                {
                    string key = dic.Key;
                    string supNo = dic.Value;

                    // Keys already handled from the previous snapshot are skipped, so only added
                    // keys remain.
                    if(list.Contains(key))
                        continue;

                    string empNo = "";
                    string level = "";
                    string standinLvl = "";
                    string category = "";
                    string module = "";
                    string flow = "";
                    string rangeFrom = "";
                    string rangeTo = "";

                    ConvertAuditEmpKey(key,
                        out empNo, out level, out standinLvl, out category, out module, out flow, out rangeFrom, out rangeTo);
                    
                    string flowVal = string.IsNullOrEmpty(flow) ? "_Blank" : flow;
                    string categoryVal = string.IsNullOrEmpty(category) ? "_Blank" : category;
                    string mainKey = empNo + flowVal + categoryVal;

                    RecordEntity rec = new RecordEntity
                    {
                        Date = DateTime.Now.Date,
                        Time = DateTime.Now.TimeOfDay,
                        Module = CredentialToken.Module,
                        Key1 = empNo,
                        Key2 = flowVal,
                        Key3 = categoryVal,
                        TableName = "CFG_APPROVAL",
                        Location = "Approval Setup",
                        Action = action,
                        LoginId = CredentialToken.LoginId,
                        EmpNo = CredentialToken.EmpNo,
                        Role = CredentialToken.Role,
                        Ip = CredentialToken.Ip
                    };

                    List<RecordDetailEntity> recDets = new List<RecordDetailEntity>();

                    // A key new in the current snapshot is recorded with an empty old value.
                    if (!dicPrevious.ContainsKey(key))
                    {
                        RecordDetailEntity recDet = new RecordDetailEntity
                        {
                            Field = "SUP_NO",
                            OldValue = "",
                            NewValue = supNo,
                            Name = string.IsNullOrEmpty(standinLvl.ToTrim()) ? XmlSup(level.ToInt()) : XmlStin(level.ToInt(), standinLvl.ToInt())
                        };
                        
                        recDets.Add(recDet);
                    }

                    if (recDets.Any())
                    {
                        if (!mergeItm.ContainsKey(mainKey))
                        {
                            ApprovalAduitItem itm = new ApprovalAduitItem { Main = rec, Details = recDets };
                            mergeItm.Add(mainKey, itm);
                        }
                        else
                        {
                            ApprovalAduitItem itm = mergeItm[mainKey];
                            itm.Details.AddRange(recDets);
                        }
                    }
                }

                // Each grouped header is written with all its details in one insert.
                if (mergeItm.Any())
                {
                    foreach (KeyValuePair<string, ApprovalAduitItem> m in mergeItm)
                    {
                        ApprovalAduitItem itm = m.Value;

                        RecordEntity rec = itm.Main;
                        List<RecordDetailEntity> recDets = itm.Details;

                        RecordManager recMan = new RecordManager(CredentialToken);
                        recMan.Insert(rec, recDets);                            
                    }

                }
            }

            dicPrevious = null;
            dicCurrent = null;
            list = null;

            return resItm;
        }

        /// <summary>
        /// Splits a key made by GetEmpKey on "!". Exactly eight parts are required; any other
        /// count, such as a field that itself contains "!", leaves every output empty.
        /// </summary>
        private void ConvertAuditEmpKey(string key, out string empNo, out string level, out string standinLvl, out string category, out string module, out string flow, out string rangeFrom, out string rangeTo)
        {
            empNo = "";
            level = "";
            standinLvl = "";
            category = "";
            module = "";
            flow = "";
            rangeFrom = "";
            rangeTo = "";

            if (!string.IsNullOrEmpty(key))
            {
                
                List<string> tmp = key.Split(new char[] { '!' }).ToList();
                if (tmp.Count == 8)
                {
                    empNo = tmp[0];
                    level = tmp[1];
                    standinLvl = tmp[2];
                    category = tmp[3];
                    module = tmp[4];
                    flow = tmp[5];
                    rangeFrom = tmp[6];
                    rangeTo = tmp[7];
                }
            }
        }

        private string GetEmpKey(DataRow dr)
        {
            string str = "";

            if (dr == null)
                return str;

            string empNo = dr["EMP_NO"].ToTrim().ToUpper();
            string level = dr["LEVEL"].ToTrim();
            string standinLvl = dr["STANDIN_LEVEL"].ToTrim();
            string category = dr["CATEGORY"].ToTrim();
            string module = dr["MODULE"].ToTrim();
            string flow = dr["FLOW"].ToTrim();
            string rangeFrom = dr["RANGE_FROM"].ToTrim();
            string rangeTo = dr["RANGE_TO"].ToTrim();

            string s = "!";

            // Only the employee number is upper-cased, so other parts must match exactly between
            // the two snapshots.
            str = empNo + s + level + s + standinLvl + s + category + s + module + s + flow + s + rangeFrom + s +
                  rangeTo;


            return str;
        }
    }
}

/*
 * Holds the AlviVio job sheet module's data and query items, a base handler that builds a
 * JobSheetToken when first needed, and handlers for approvals, job sheets, work orders and
 * projects. InitializeToken loads the module's parameter rows into the token, replaces its
 * map-field grouping, and builds the user's role list from the admin flag, employee status,
 * approver and route lookups, and role rows. Each derived handler opens a new adapter over
 * DbPointer for every call. Insert, Update and Delete call PrepareRecordAudit before the adapter.
 * Delete methods that need an Id return -1 and set ErrMsg when Id is null, without touching the
 * adapter.
 */
using System;
using System.Collections.Generic;
using Lorrerex.Solution.JobSheet.AlviVio.Tokens;
using System.Data;
using System.Reflection;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.JobSheet.AlviVio.Params;
using Lorrerex.Solution.JobSheet.AlviVio.Entities;
using Lorrerex.Solution.JobSheet.AlviVio.Adapters;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Shared.Items;
using Lorrerex.Misc;
using Lorrerex.Solution.TimeSheet.Handlers;
using Lorrerex.Misc.Attributes;
using Lorrerex.Solution.JobSheet.AlviVio.Interfaces;
using Lorrerex.Solution.JobSheet.Base.Handlers;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.TimeSheet.Entities;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.JobSheet.AlviVio.Items;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Items;
using JobSheetEntity = Lorrerex.Solution.JobSheet.AlviVio.Entities.JobSheetEntity;

namespace Lorrerex.Solution.JobSheet.AlviVio.Items
{
    /// <summary>
    /// Carries a flow type together with either one job sheet entity or a collection of them.
    /// </summary>
    public class JobSheetItem : BaseDataItem
    {
        public string FlowType { get; set; }
        public JobSheetEntity JobSheet; //singular
        public IEnumerable<JobSheetEntity> JobSheetEntities;
    }

    /// <summary>
    /// Query filters for this module, added on top of those in BaseQueryItem.
    /// </summary>
    public class QueryItem : BaseQueryItem
    {
        public string CompanyCode { get; set; }
        public string ProjectNo { get; set; }
        public string WorkOrderNo { get; set; }
        public string SAPStatus { get; set; }
    }
}

namespace Lorrerex.Solution.JobSheet.AlviVio.Handlers
{
    /// <summary>
    /// Keeps a JobSheetToken that is built on first read when none was supplied to the constructor.
    /// </summary>
    public class BaseHandler : Lorrerex.Solution.Shared.Handlers.BaseHandler
    {
        private JobSheetToken _token;
        public BaseHandler(CredentialToken credentialToken) : base(credentialToken) { }
        /// <summary>
        /// Only this constructor sets CredentialToken.Module to "JobSheet"; the single-argument
        /// constructor leaves Module as the base set it.
        /// </summary>
        public BaseHandler(CredentialToken credentialToken, JobSheetToken jobSheetToken) : base(credentialToken)
        {
            CredentialToken.Module = "JobSheet";
            _token = jobSheetToken;
        }
        /// <summary>
        /// On first read with no token, this runs InitializeToken, which stores its result through
        /// the setter. Later reads then return the same instance.
        /// </summary>
        public JobSheetToken JobSheetToken
        {
            get
            {
                if (_token == null) InitializeToken();
                return _token;
            }
            set { _token = value; }
        }
        /// <summary>
        /// Another name for JobSheetToken; it shares the same lazy initialization.
        /// </summary>
        public JobSheetToken JobSheetAlviVioToken { get { return JobSheetToken; } }

        /// <summary>
        /// Builds a token from every JobSheet parameter row, then adds map fields and user roles to
        /// it. Always returns true; nothing in this method reports failure through the return
        /// value.
        /// </summary>
        public bool InitializeToken()
        {
            var paramHandler = new Lorrerex.Solution.Shared.Handlers.ParamHandler(CredentialToken);
            var param = new Solution.Shared.Params.ParamParam { Field = Solution.Shared.Params.ParamParam.Fields.AllColumns, Query = { Module = "JobSheet" } };
            var ds = paramHandler.Get(param);
            var token = ds.ToToken<JobSheetToken>();

            // Mapfield...
            var dvMapField = ds.DefaultView;
            // Only map_field rows with an empty CATEGORY are taken, ordered by SORT_NO, so
            // MapFieldGrouping keeps that sort order.
            dvMapField.RowFilter = "CODE = 'map_field' and CATEGORY = ''";
            dvMapField.Sort = "SORT_NO";
            if (dvMapField.Count > 0)
            {
                // The grouping from ToToken is cleared only when at least one matching row exists;
                // with no such rows it stays as ToToken built it.
                token.MapFieldGrouping.Clear();
                foreach (DataRowView drv in dvMapField)
                {
                    var item = new MapFieldItem
                    {
                        Key = drv["VALUE2"].ToTrim(),
                        Field = drv["VALUE1"].ToTrim(),
                        Description = drv["VALUE3"].ToTrim()
                    };
                    token.MapFieldGrouping.Add(item);
                }
            }

            // Roles are appended in order and never de-duplicated. An admin user who also has an
            // hr role row ends up with "admin" and "hr" twice each, once without a QueryCode and
            // once with it.
            var roles = new List<RoleItem>();
            // Admin... 
            if (CredentialToken.IsAdmin)
            {
                roles.Add(new RoleItem { RoleCode = "admin", Description = "Administrator" });
                roles.Add(new RoleItem { RoleCode = "hr", Description = "HR" });
            }
            
            // Emp...
            var empParam = new Solution.Shared.Params.EmpParam { Field = Solution.Shared.Params.EmpParam.Fields.AllColumns, Query = { EmpNo = CredentialToken.UserId } };
            // The employee is looked up by CredentialToken.UserId; the "emp" role is added only
            // when that employee is active.
            var empEnt = new Lorrerex.Solution.JobSheet.Base.Handlers.EmpHandler(CredentialToken).GetEntity(empParam);
            if (empEnt.Active)
            {
                roles.Add(new RoleItem { RoleCode = "emp", Description = Solution.Shared.Resource.Roles["emp"] });
            }

            // Sup...
            var hasApprover = false;
            var aHandler = new Lorrerex.Solution.Shared.Handlers.ApprovalHandler(CredentialToken);
            // Top = 10 is enough here because only whether any row comes back matters. The
            // supervisor is matched on UserId.
            var aParam = new  Solution.Shared.Params.ApprovalParam { Filter = { Top = 10, StartAt = 0 }, Query = { Module = "JobSheet.AlviVio", Flow = "jobsheet", SupNo = CredentialToken.UserId } };
            var aDataTable = aHandler.Get(aParam);
            if (aDataTable.Rows.Count > 0) hasApprover = true;

            // JS2...
            aParam.Query.Flow = "jobsheet2";
            aDataTable = aHandler.Get(aParam);
            if (aDataTable.Rows.Count > 0) hasApprover = true;

            // Rte...
            var rHandler = new Lorrerex.Solution.JobSheet.Base.Handlers.RouteHandler(CredentialToken);
            // Unlike the approval queries, routes are matched on CredentialToken.EmpNo rather than
            // UserId.
            var rParam = new  Solution.Shared.Params.RouteParam { Filter = { Top = 10, StartAt = 0 }, Query = { EmpNo = CredentialToken.EmpNo } };
            aDataTable = rHandler.Get(rParam);
            if (aDataTable.Rows.Count > 0) hasApprover = true;

            // Sup if any Approver...
            if (hasApprover) {
                roles.Add(new RoleItem { RoleCode = "sup", Description = "Supervisor", FlowType = "jobsheet.alvivio" });
            }
            
            var rHandler2 = new Lorrerex.Solution.Shared.Handlers.RoleHandler(CredentialToken);
            var rParam2 = new  Solution.Shared.Params.RoleParam { Query = { Module = "JobSheet.AlviVio", Flow = "jobsheet", HasRole = true, EmpNo = CredentialToken.UserId } };
            var dt = rHandler2.Get(rParam2);
            // Rows with an empty QUERY add no role. Rows with a QUERY add roles that carry it as
            // QueryCode.
            foreach (DataRow dr in dt.Rows)
            {
                var role = dr["ROLE"].ToTrim();
                var query = dr["QUERY"].ToTrim();
                if (string.IsNullOrEmpty(query))
                {                    
                }
                else
                {
                    // An "hr" row adds two roles, "admin" as User Admin and "hr". An "entry" row
                    // adds Entry Officer. Any other role code is used as its own description.
                    if (role == "hr")
                    {
                        roles.Add(new RoleItem { RoleCode = "admin", Description = "User Admin", FlowType = "jobsheet.alvivio", QueryCode = query});
                        roles.Add(new RoleItem { RoleCode = "hr", Description = "Hr", FlowType = "jobsheet.alvivio", QueryCode = query});
                    }
                    else if (role == "entry")
                    {
                        roles.Add(new RoleItem { RoleCode = "entry", Description = "Entry Officer", FlowType = "jobsheet.alvivio", QueryCode = query });
                    }
                    else
                    {
                        roles.Add(new RoleItem { RoleCode = role, Description = role, FlowType = "jobsheet.alvivio", QueryCode = query });
                    }
                }
            }

            token.Role.UserRoles = roles;

            // Stores the token through the property setter, so later reads of JobSheetToken skip
            // initialization.
            JobSheetToken = token;
            return true;
        }

        /// <summary>
        /// Returns a custom handler when the token has a CustomKey and the runtime type carries a
        /// HandlerAttribute; otherwise returns this. Reading JobSheetToken here may itself run
        /// InitializeToken.
        /// </summary>
        public IBaseHandler LoadDll(object[] objs = null)
        {
            if (string.IsNullOrEmpty(JobSheetToken.CustomKey)) return this;

            // GetType() gives the derived type, so the attribute read is the subclass's own, such
            // as [Handler("ProjectHandler")] on ProjectHandler.
            var att = (HandlerAttribute)Attribute.GetCustomAttribute(GetType(), typeof(HandlerAttribute));
            if (att != null)
            {
                var handler = GetHandler("Lorrerex.Solution.JobSheet", JobSheetToken.CustomKey, att.Value, objs);
                // If GetHandler yields null, execution falls through and this handler is returned.
                if (handler != null) return handler;
            }
            return this;
        }
    }

    public class JobSheetApprovalHandler : BaseHandler
    {
        public JobSheetApprovalHandler(CredentialToken credentialToken)
            : base(credentialToken)
        { }
        public JobSheetApprovalHandler(CredentialToken credentialToken, JobSheetToken jobSheetToken)
            : base(credentialToken, jobSheetToken)
        { }
        public DataTable Get(JobSheetApprovalParam param)
        {
            var adapter = new JobSheetApprovalAdapter(DbPointer);
            var dt = adapter.Open(param);
            return dt;
        }
        public int Insert(JobSheetApprovalEntity ent, bool audit = false)
        {
            PrepareRecordAudit(ent);
            var ret = new JobSheetApprovalAdapter(DbPointer).Insert(ent, audit);
            return ret;
        }
        public int Update(JobSheetApprovalEntity ent, bool audit = false)
        {
            PrepareRecordAudit(ent);
            var ret = new JobSheetApprovalAdapter(DbPointer).Update(ent, audit);
            return ret;
        }
        public int Delete(JobSheetApprovalEntity ent, bool audit = false)
        {
            if (ent.Id == null)
            {
                ErrMsg = "The record Id must not be blank.";
                return -1;
            }
            PrepareRecordAudit(ent);
            var ret = new JobSheetApprovalAdapter(DbPointer).Delete(ent, audit);
            return ret;
        }
        /// <summary>
        /// Deletes by a LinkId condition instead of by Id, so the Id null check used by Delete is
        /// not applied here.
        /// </summary>
        public int DeleteByLinkId(int linkId, bool audit = false)
        {
            var conditions = new ConditionItem[] {
                new ConditionItem { Name = "LinkId", Value = linkId },
            };
            // The entity carries only the condition; none of its column setters run, so no columns
            // are marked through Set.
            var ent = new JobSheetApprovalEntity
            {
                Conditions = conditions
            };
            PrepareRecordAudit(ent);
            var ret = new JobSheetApprovalAdapter(DbPointer).Delete(ent, audit);
            return ret;
        }
    }

    public class JobSheetHandler : BaseHandler
    {
        public JobSheetHandler(CredentialToken credentialToken)
            : base(credentialToken)
        { }
        /// <summary>
        /// Picks an adapter query by priority: Route first, then Emp with Child, then Emp, then
        /// Child, then plain Open. For example, with Route and Child both set, OpenWithRouteAndEmp
        /// runs and Child does not affect which query is chosen.
        /// </summary>
        public DataTable Get(JobSheetParam param)
        {
            var adapter = new JobSheetAdapter(DbPointer);
            DataTable dt;
            if (param.Route != null) dt = adapter.OpenWithRouteAndEmp(param);
            else if (param.Emp != null && param.Child != null) dt = adapter.OpenWithChildAndEmp(param);          
            else if (param.Emp != null) dt = adapter.OpenWithEmp(param);
            else if (param.Child != null) dt = adapter.OpenWithChild(param);
            else dt = adapter.Open(param);
            return dt;
        }
        /// <summary>
        /// Picks a role-specific query, choosing the Child variant when param.Child is set. Returns
        /// null when the role passes IsValidRole and is not "sup" or "emp", so callers must handle
        /// null.
        /// </summary>
        public DataTable GetByRole(JobSheetParam param)
        {
            var adapter = new JobSheetAdapter(DbPointer);
            // Overwrites FlowType on the caller's param object, so the caller sees "jobsheet"
            // after the call.
            param.Base.FlowType = "jobsheet";
            DataTable dt = null;
            // The token's role check runs first. When it accepts the current role, OpenByRole is
            // used even for "sup" or "emp".
            if (JobSheetToken.Role.IsValidRole(CredentialToken.Role))
            {
                dt = param.Child == null? adapter.OpenByRole(param) : adapter.OpenByRoleWithChild(param);
            }
            else if (CredentialToken.Role == "sup")
            {
                dt = param.Child == null ? adapter.OpenBySup(param) : adapter.OpenBySupWithChild(param);
            }
            else if (CredentialToken.Role == "emp")
            {
                dt = param.Child == null ? adapter.OpenByEmp(param) : adapter.OpenByEmpWithChild(param);
            }
            return dt;
        }

        /// <summary>
        /// Goes through Get, so the same Route, Emp and Child priority decides which query fills
        /// the entity.
        /// </summary>
        public JobSheetEntity GetEntity(JobSheetParam param)
        {
            var dt = Get(param);
            return dt.ToClass<JobSheetEntity>(false, true, false);
        }
        public IEnumerable<JobSheetEntity> GetEntities(JobSheetParam param)
        {
            var dt = Get(param);
            return dt.ToCollection<JobSheetEntity>(false, true, false);
        }
        public IEnumerable<T> GetEntities<T>(JobSheetParam param)
        {
            var dt = Get(param);
            return dt.ToCollection<T>(false, true, false);
        }

        /// <summary>
        /// Returns whatever the adapter's InsertReturnId returns, after PrepareRecordAudit has run
        /// on the entity.
        /// </summary>
        public int InsertReturnId(JobSheetEntity ent, bool audit = false)
        {
            PrepareRecordAudit(ent);
            var ret = new JobSheetAdapter(DbPointer).InsertReturnId(ent, audit);
            return ret;
        }
        public int Update(JobSheetEntity ent, bool audit = false)
        {
            PrepareRecordAudit(ent);
            var ret = new JobSheetAdapter(DbPointer).Update(ent, audit);
            return ret;
        }
        public int Delete(JobSheetEntity ent, bool audit = false)
        {
            if (ent.Id == null)
            {
                ErrMsg = "The record Id must not be blank.";
                return -1;
            }
            PrepareRecordAudit(ent);
            var ret = new JobSheetAdapter(DbPointer).Delete(ent, audit);
            return ret;
        }
    }

    /// <summary>
    /// Has only the single-argument constructor, so it never sets CredentialToken.Module.
    /// </summary>
    public class WorkOrderHandler : BaseHandler
    {
        public WorkOrderHandler(CredentialToken credentialToken)
            : base(credentialToken) { }
        public DataTable Get(WorkOrderParam param)
        {
            var adapter = new WorkOrderAdapter(DbPointer);
            var dt = adapter.Open(param);
            return dt;
        }
        public WorkOrderEntity GetEntity(WorkOrderParam param)
        {
            var dt = Get(param);
            return dt.ToClass<WorkOrderEntity>(false, true, false);
        }
        public IEnumerable<WorkOrderEntity> GetEntities(WorkOrderParam param)
        {
            var dt = Get(param);
            return dt.ToCollection<WorkOrderEntity>(false, true, false);
        }
        public int Insert(WorkOrderEntity ent, bool audit = false)
        {
            PrepareRecordAudit(ent);
            var ret = new WorkOrderAdapter(DbPointer).Insert(ent, audit);
            return ret;
        }
        public int Update(WorkOrderEntity ent, bool audit = false)
        {
            PrepareRecordAudit(ent);
            var ret = new WorkOrderAdapter(DbPointer).Update(ent, audit);
            return ret;
        }
        public int Delete(WorkOrderEntity ent, bool audit = false)
        {
            if (ent.Id == null)
            {
                ErrMsg = "The record Id must not be blank.";
                return -1;
            }
            PrepareRecordAudit(ent);
            var ret = new WorkOrderAdapter(DbPointer).Delete(ent, audit);
            return ret;
        }
    }

    /// <summary>
    /// LoadDll reads this attribute value and passes it to GetHandler when the token has a
    /// CustomKey.
    /// </summary>
    [Handler("ProjectHandler")]
    public class ProjectHandler : BaseHandler, IProjectHandler
    {
        public ProjectHandler(CredentialToken credentialToken) : base(credentialToken){ }
        /// <summary>
        /// Builds a new BaseHandler without a token on every call, so each call runs
        /// InitializeToken again instead of reusing this handler's token.
        /// </summary>
        public JobSheetToken GetJobSheetToken()
        {
            var handler = new BaseHandler(CredentialToken);
            return handler.JobSheetToken;
        }
        public DataTable Get(ProjectParam param)
        {
            var adapter = new ProjectAdapter(DbPointer);
            var dt = adapter.Open(param);
            return dt;
        }
        public ProjectEntity GetEntity(ProjectParam param)
        {
            var dt = Get(param);
            return dt.ToClass<ProjectEntity>(false, true, false);
        }
        public IEnumerable<ProjectEntity> GetEntities(ProjectParam param)
        {
            var dt = Get(param);
            return dt.ToCollection<ProjectEntity>(false, true, false);
        }
        public int Insert(ProjectEntity ent, bool audit = false)
        {
            PrepareRecordAudit(ent);
            var ret = new ProjectAdapter(DbPointer).Insert(ent, audit);
            return ret;
        }
        public int Update(ProjectEntity ent, bool audit = false)
        {
            PrepareRecordAudit(ent);
            var ret = new ProjectAdapter(DbPointer).Update(ent, audit);
            return ret;
        }
        /// <summary>
        /// A null Id stops the delete here with -1 and ErrMsg set; PrepareRecordAudit is not
        /// called.
        /// </summary>
        public int Delete(ProjectEntity ent, bool audit = false)
        {
            if (ent.Id == null)
            {
                ErrMsg = "The record Id must not be blank.";
                return -1;
            }
            PrepareRecordAudit(ent);
            var ret = new ProjectAdapter(DbPointer).Delete(ent, audit);
            return ret;
        }
    }
}

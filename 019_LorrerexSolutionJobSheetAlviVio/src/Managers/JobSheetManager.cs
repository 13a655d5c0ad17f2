/*
 * Lists, saves, submits, approves and deletes job sheet records for one solution variant on top of
 * the base job sheet manager. Get turns the layout's field list and a QueryItem into a
 * JobSheetParam, runs it through JobSheetHandler and can narrow the rows to employees picked by a
 * role query code. The flow type is "jobsheet2" when a record has a work order number and
 * "jobsheet" otherwise. That choice sets which route is read and whether a work-order or project
 * supervisor is appended as the final approver. Route and approval settings come from
 * JobSheetToken, which is loaded on first use when not set.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;


using Lorrerex.Misc;
using Lorrerex.Misc.Attributes;

using JobSheetResource = Lorrerex.Shared.Resource.JobSheet;
using Input = Lorrerex.Solution.JobSheet.Base.Resources.Input;

using Lorrerex.Data.Repositories.JobSheet;
using Lorrerex.Data.Repositories.Shared;

using Lorrerex.Solution.JobSheet.Base.Managers;
using Lorrerex.Solution.JobSheet.Base.Managers.Approval;

using Lorrerex.Solution.JobSheet.AlviVio.Entities;
using Lorrerex.Solution.JobSheet.AlviVio.Handlers;
using Lorrerex.Solution.JobSheet.AlviVio.Items;
using Lorrerex.Solution.JobSheet.AlviVio.Params;
using Lorrerex.Solution.JobSheet.AlviVio.Tokens;

using Lorrerex.Solution.Shared.Managers;
using Lorrerex.Solution.Shared.Managers.Approval;

using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Tokens;

using Lorrerex.Data;

namespace Lorrerex.Solution.JobSheet.AlviVio.Managers
{
    [Handler("JobSheetManager")]
    public class JobSheetManager : Base.Managers.JobSheetManager
    {
        /// <summary>
        /// Backing field for JobSheetToken; stays null until the getter loads it or the setter
        /// assigns it.
        /// </summary>
        private JobSheetToken _token;

        public JobSheetManager(CredentialToken credentialToken) : base(credentialToken)
        {

        }

        public JobSheetManager(CredentialToken credentialToken, JobSheetToken JobSheetToken) : base(credentialToken, JobSheetToken)
        {

        }

        #region Properties

        public JobSheetToken JobSheetToken
        {
            get
            {
                // Lazy load: the first read builds a BaseHandler from the credential token and
                // caches its token. If that returns null, the field stays null and the next read
                // tries again.
                if (_token == null)
                {
                    BaseHandler Base = new(this.CredentialToken);

                    _token = Base.JobSheetAlviVioToken;
                }

                return _token;
            }

            set
            {
                _token = value;
            }
        }

        #endregion

        #region Get

        public DataTable Get(string role, string trans, QueryItem item)
        {
            // Layout rows for the requested data type and the caller's credential role decide
            // which columns the query selects.
            DataTable _fieldDt = new Lorrerex.Solution.Shared.Handlers.LayoutHandler(this.CredentialToken).Get("BRIRENEX_TRANS_DDW", "",
                                                                            "", item.DataType, this.CredentialToken.Role);
            List<string> selectedFields = new(), groupByFields = new();

            // Only the "jobsheet" data type gets the ID column, placed first in the list.
            if (item.DataType == "jobsheet") selectedFields.Add("ID");

            foreach (DataRow _dr in _fieldDt.Rows)
            {
                string _fieldName = _dr["FIELD_NAME"].ToTrim();

                // Names starting with "$" are description columns. Only those ending in "_DESC"
                // add their base column, so "$STATUS_DESC" selects STATUS. Other "$" names are
                // dropped, and the Contains checks keep each column once, in order of first
                // appearance.
                if (_fieldName.StartsWith("$"))
                {
                    if (_fieldName.EndsWith("_DESC"))
                    {
                        string _name = _fieldName.Replace("$", "").Replace("_DESC", "");

                        if (!selectedFields.Contains(_name))
                            selectedFields.Add(_name);
                    }
                }
                else
                {
                    if (!selectedFields.Contains(_fieldName))
                        selectedFields.Add(_fieldName);
                }
            }

            // The selected columns go in as one comma-separated custom field list. Base tags the
            // query with the module, the "jobsheet" flow type and the current user id.
            JobSheetParam param = new()
            {
                Emp = item.Emp,
                Field = JobSheetParam.Fields.Custom,
                Column =
                {
                    CustomField = string.Join(",", selectedFields)
                },

                Base = { Module = base.CredentialToken.Module, FlowType = "jobsheet", EmpNo = this.CredentialToken.UserId },

                Query =
                    {
                        Status = item.Status
                    }
            };

            param.Query.Date = item.Date;
            param.Query.GreaterEqualDate = item.StartDate;
            param.Query.LesserEqualDate = item.EndDate;

            param.Query.CompanyCode = item.CompanyCode;
            param.Query.ProjectNo = item.ProjectNo;
            param.Query.WorkOrderNo = item.WorkOrderNo;

            param.Query.Status = item.Status;
            param.Query.SAPStatus = item.SAPStatus;

            // A status longer than one character is split. Its first character becomes the status
            // and its second character, converted with ToInt, becomes the stage; any later
            // characters are ignored. This overrides the plain status assigned just above.
            if (item.Status != null && item.Status.Length > 1)
            {
                param.Query.Status = item.Status[0].ToString();
                param.Query.Stage = item.Status[1].ToInt();
            }

            if (groupByFields.Any())
            {
                param.GroupBy = JobSheetParam.GroupBys.Custom;
                param.Column.CustomGroupBy = string.Join(",", groupByFields);
            }

            // Approval-inbox listing; any other trans value takes the general listing branch
            // below.
            if (trans == "Approve")
            {
                // With no employee list, or several comma-separated employees, the Emp filter from
                // the initializer is replaced by an empty one. That one is rebuilt from the
                // company and department groupings. A single employee keeps item.Emp as given.
                if (string.IsNullOrEmpty(item.Employees) || item.Employees.Contains(","))
                {
                    param.Emp = new();

                    if (item.MapFieldGrouping != null)
                    {
                        foreach (var field in item.MapFieldGrouping)
                        {
                            if (field.Values == null) continue;

                            // A grouping whose only value is blank is skipped so it does not
                            // become a filter on an empty value. Keys other than COM and DEP are
                            // ignored.
                            if (field.Values.Count == 1 && string.IsNullOrEmpty(field.Values[0].ToTrim()))
                                continue;

                            switch (field.Key)
                            {
                                case "COM":
                                    param.Emp.InCompany = field.Values;
                                    break;
                                case "DEP":
                                    param.Emp.InDepartment = field.Values;
                                    break;
                            }
                        }
                    }
                }

                // The list is split on commas without trimming, so spaces around names stay in
                // each entry.
                if (!string.IsNullOrEmpty(item.Employees))
                    param.Query.InEmpNo = item.Employees.Split(',').ToList();

                // The HR credential role wins over the role argument. HR sees the HR inbox; a
                // "sup" caller gets a route filter on the approval table for their own supervisor
                // inbox. Other roles get neither.
                if (this.CredentialToken.Role == "hr")
                {
                    param.Query.IsHrInbox = true;
                }
                else if (role == "sup")
                {
                    param.Route = new()
                    {
                        TableName = "BRIRENEX_APPROVAL",
                        EmpNo = this.CredentialToken.EmpNo,
                        FlowType = "jobsheet",
                        IsSupInbox = true
                    };
                }

                param.OrderBy = JobSheetParam.OrderBys.Id;
            }
            else
            {
                // Outside approval, supervisors only see rows with a status and employees only see
                // their own rows. Other roles get no extra restriction here.
                if(role == "sup")
                    param.Query.NotNullStatus = true;
                else if(role == "emp")
                    param.Query.EmpNo = this.CredentialToken.EmpNo;

                if(!string.IsNullOrEmpty(item.Employees))
                    param.Query.InEmpNo = item.Employees.Split(',').ToList();

                if (string.IsNullOrEmpty(item.Employees) || item.Employees.Contains(","))
                {
                    param.Emp = new();

                    if (item.MapFieldGrouping != null)
                    {
                        foreach (var field in item.MapFieldGrouping)
                        {
                            if (field.Values == null) continue;

                            if (field.Values.Count == 1 && string.IsNullOrEmpty(field.Values[0].ToTrim()))
                                continue;

                            switch (field.Key)
                            {
                                case "COM":
                                    param.Emp.InCompany = field.Values;
                                    break;
                                case "DEP":
                                    param.Emp.InDepartment = field.Values;
                                    break;
                            }
                        }
                    }
                }

                param.OrderBy = JobSheetParam.OrderBys.Id;
            }

            DataTable _dt = new JobSheetHandler(this.CredentialToken).Get(param);

            // The supervisor inbox is queried a second time under "jobsheet2", and Merge adds
            // those rows to the first result. This covers work-order job sheets, which are routed
            // under that flow. Route is null for HR, so HR never gets this second query.
            if (trans == "Approve" && role == "sup" && param.Route != null)
            {
                param.Route.FlowType = "jobsheet2";

                DataTable _dt2 = new JobSheetHandler(this.CredentialToken).Get(param);

                _dt.Merge(_dt2);
            }

            // When the token defines a query code for this role, EmpManager returns the allowed
            // employees. Rows whose trimmed EMP_NO is not among them are removed.
            if (this.JobSheetToken.Role.IsRole(role))
            {
                string queryCode = this.JobSheetToken.Role.GetRoleQueryCode(role, "jobsheet.alvivio");

                if (!string.IsNullOrEmpty(queryCode))
                {
                    QueryItem item2 = new()
                    {
                        FlowType = "jobsheet",
                        QueryCode = queryCode,
                    };

                    var _queryEmp = new Base.Managers.EmpManager(CredentialToken).Get(item2);

                    var emp = _queryEmp.AsEnumerable().Select(e => e.Field<string>("EMP_NO").ToTrim()).ToArray();

                    var newRow = _dt.AsEnumerable().Where(t => emp.Contains(t.Field<string>("EMP_NO").ToTrim()));

                    // CopyToDataTable throws on an empty sequence, so when nothing matches, the
                    // table is cleared instead, keeping its columns with no rows.
                    if (newRow.Any()) _dt = newRow.CopyToDataTable(); else _dt.Clear();
                }
            }

            return _dt;
        }

        #endregion

        #region Gets

        /// <summary>
        /// Returns the employee's job sheet entities for the given date, ordered by Id.
        /// </summary>
        protected override IEnumerable<T> Gets<T>(string empNo, DateTime? date)
        {
            JobSheetParam param = new()
            {
                Query = { EmpNo = empNo, Date = date },
                OrderBy = JobSheetParam.OrderBys.Id
            };

            IEnumerable<T> _t = new JobSheetHandler(this.CredentialToken).GetEntities<T>(param);

            return _t;
        }

        #endregion

        #region Batch Save

        /// <summary>
        /// Fixes the base batch operation's item and entity types to JobSheetItem and
        /// JobSheetEntity; the same holds for the two submit wrappers below.
        /// </summary>
        public ResultItem BatchSave(string batchType, string empNo, DateTime? date, List<JobSheetItem> itms, bool adjust, bool audit = true)
        {
            ResultItem _r = base.BatchSave<JobSheetItem, JobSheetEntity>(batchType, empNo, date, itms, new(), adjust, audit);

            return _r;
        }

        public ResultItem BatchSubmit(string batchType, string empNo, DateTime? date, List<JobSheetItem> itms, bool adjust, bool audit = true)
        {
            ResultItem _r = base.BatchSubmit<JobSheetItem, JobSheetEntity>(batchType, empNo, date, itms, new(), adjust, audit);

            return _r;
        }

        public ResultItem BatchReSubmit(string batchType, string empNo, DateTime? date, List<JobSheetItem> itms, bool audit = true)
        {
            ResultItem _r = base.BatchReSubmit<JobSheetItem, JobSheetEntity>(batchType, empNo, date, itms, audit);

            return _r;
        }

        /// <summary>
        /// Save validation only runs the Adjust check. On failure the checker's own Validate result
        /// is returned, and Status 1 means the batch passed.
        /// </summary>
        protected override ResultItem BatchValidateSave<T>(string batchType, string empNo, IEnumerable<T> itms)
        {
            Validate.Adjust adjust = new(this.CredentialToken, this.JobSheetToken);

            if (!adjust.Check(itms)) return adjust.Validate;

            return new ResultItem { Status = 1 };
        }

        /// <summary>
        /// Submit validation first runs the project check over the whole batch. Then each item gets
        /// its flow type from the work order number and must resolve at least one approver. The
        /// first item without one fails the whole batch with status -1.
        /// </summary>
        protected override ResultItem BatchValidateSubmit<T>(string batchType, string empNo, IEnumerable<T> itms)
        {
            List<JobSheetItem> logsheets = itms.Cast<JobSheetItem>().ToList();

            Validate.Project project = new(this.CredentialToken, this.JobSheetToken);

            if (!project.Check(logsheets)) return project.Validate;

            foreach (var itm in itms)
            {
                dynamic t = itm;

                // Setting FlowType here changes the item itself, so the value stays on it after
                // validation.
                t.FlowType = !string.IsNullOrEmpty(t.JobSheet.WorkOrderNo) ? "jobsheet2" : "jobsheet";

                var approvers = GetApprovers(t);

                if (approvers == null || approvers.Count == 0)
                    return new ResultItem { Message = Lorrerex.Shared.Resource.Messages.Alert.RequireApproval, Status = -1 };
            }

            return new ResultItem { Status = 1 };
        }

        #endregion

        #region Approval

        public ResultItem Approve(int id, string remark = "")
        {
            ResultItem result = base.Approve<JobSheetItem>(id, remark);

            return result;
        }

        public ResultItem Reject(int id, string remark = "")
        {
            ResultItem result = base.Reject<JobSheetItem>(id, remark);

            return result;
        }

        public ResultItem WithDraw(int id, string remark = "")
        {
            ResultItem result = base.WithDraw(id, remark);

            return result;
        }

        #endregion

        #region Common

        /// <summary>
        /// Items are handled dynamically and must expose a JobSheet entity. The new id is written
        /// back onto that entity, and any exception is returned as its message with status -1.
        /// </summary>
        protected override ResultItem Insert<T>(T itm, bool audit = false)
        {
            dynamic t = itm;
            JobSheetHandler handler = new(this.CredentialToken);

            try
            {
                int id = handler.InsertReturnId(t.JobSheet, audit);

                t.JobSheet.Id = id;

                return new() { Message = "Record has been inserted.", Status = 1 };
            }
            catch (Exception e)
            {
                return new() { Message = e.Message, Status = -1 };
            }
        }

        /// <summary>
        /// Saves the item's JobSheet entity; exceptions come back as status -1 with their message.
        /// </summary>
        public override ResultItem Update<T>(T itm, bool audit = false)
        {
            dynamic t = itm;
            JobSheetHandler handler = new(this.CredentialToken);

            try
            {
                handler.Update(t.JobSheet, audit);

                return new() { Message = "Record has been updated.", Status = 1 };
            }
            catch (Exception e)
            {
                return new() { Message = e.Message, Status = -1 };
            }
        }

        protected override ResultItem UpdateStatus<T>(T t, string action = "", bool audit = false)
        {
            // If t is not a JobSheetItem, itm is null and the resulting exception is returned as
            // status -1.
            JobSheetItem itm = t as JobSheetItem;
            JobSheetHandler handler = new(this.CredentialToken);

            try
            {
                JobSheetEntity ent = itm.JobSheet;

                if (itm.Status != null)
                {
                    // Stage and status are only copied when the item carries them, so missing
                    // values leave the entity's current ones in place.
                    if (itm.Status.Stage.HasValue) ent.Stage = itm.Status.Stage;
                    if(itm.Status.Status != null) ent.Status = itm.Status.Status;
                }

                // Approve and reject stamp the current user id and today's date without a time
                // part.
                if (action == "Approve" || action == "Reject")
                {
                    ent.ApprovedBy = this.CredentialToken.UserId;
                    ent.ApprovedDate = DateTime.Now.Date;
                }

                if(action == "Submit" || action == "ReSubmit")
                {
                    // On submit or resubmit, the approval stamp is only set when the job sheet's
                    // status is "Approved". The current user must also be the approver or a member
                    // of the approver's group.
                    if (itm.Approver != null && itm.JobSheet.Status == "Approved")
                    {
                        if (itm.Approver.EmpNo == this.CredentialToken.EmpNo || 
                            (itm.Approver.Group != null && itm.Approver.Group.Exists(o => o.EmpNo == this.CredentialToken.EmpNo)))
                        {
                            ent.ApprovedBy = this.CredentialToken.UserId;
                            ent.ApprovedDate = DateTime.Now.Date;
                        }
                    }
                }

                handler.Update(ent, audit);

                return new() { Message = "Record has been updated.", Status = 1 };
            }
            catch (Exception e)
            {
                return new() { Message = e.Message, Status = -1 };
            }
        }

        /// <summary>
        /// Builds an entity holding only the id and delegates to the entity overload, passing a
        /// failed result back unchanged.
        /// </summary>
        public ResultItem Delete(int id, bool audit = true)
        {
            try
            {
                JobSheetEntity ent = new()
                {
                    Id = id
                };

                ResultItem result = this.Delete(ent);

                if (!result.Ok) return result;

                return new() { Message = "Record has been deleted.", Status = 1 };
            }
            catch (Exception e)
            {
                return new() { Message = e.Message, Status = -1 };
            }
        }

        /// <summary>
        /// The record is deleted first and its approval route entries for flow type "jobsheet"
        /// second. If the record delete throws, the approvers are left untouched and the error
        /// comes back as status -1.
        /// </summary>
        public ResultItem Delete(JobSheetEntity ent)
        {
            JobSheetHandler handler = new(this.CredentialToken);
            JobSheetRouteManager route = new(this.CredentialToken, this.JobSheetToken, null);

            try
            {
                handler.Delete(ent, false);
                route.DeleteApprovers(ent.Id.ToInt(), "jobsheet", null);

                return new() { Message = "Record has been deleted.", Status = 1 };
            }
            catch(Exception e)
            {
                return new() { Message = e.Message, Status = -1 };
            }
        }

        /// <summary>
        /// Loads the default fields by id and attaches the route's approvers, with the flow type
        /// chosen by the work order number. The first approver in route order becomes the current
        /// Approver, and the employee's details are added.
        /// </summary>
        protected override dynamic Retrieve(int id, string action = "")
        {
            JobSheetItem itm = new();
            JobSheetHandler handler = new(this.CredentialToken);

            JobSheetParam param = new()
            {
                Field = JobSheetParam.Fields.Default,
                Query = { Id = id.ToInt() }
            };

            JobSheetEntity ent = handler.GetEntity(param);

            itm.JobSheet = ent;

            JobSheetRouteManager route = new(this.CredentialToken, this.JobSheetToken, new()
            {
                Role = this.CredentialToken.Role,
                TransId = id,
                EmpNo = itm.JobSheet.EmpNo,
                FlowType = !string.IsNullOrEmpty(ent.WorkOrderNo) ? "jobsheet2" : "jobsheet"
            });

            itm.Approvers = route.Approvers;
            itm.FlowType = !string.IsNullOrEmpty(ent.WorkOrderNo) ? "jobsheet2" : "jobsheet";

            if (route.Approvers != null && route.Approvers.Count > 0)
                itm.Approver = route.Approvers.ElementAt(0);

            itm.Employee = this.GetEmployee(itm.JobSheet.EmpNo);

            return itm;
        }

        /// <summary>
        /// The employee number is read from the item itself, while work order and project data come
        /// from its JobSheet. A work order number forces the "jobsheet2" flow whatever flowType is
        /// passed.
        /// </summary>
        protected override List<Approver> GetApprovers<T>(T itm, string flowType = "jobsheet")
        {
            var empNo = ((dynamic)itm).EmpNo;

            if (!string.IsNullOrEmpty(((dynamic)itm).JobSheet.WorkOrderNo))
                flowType = "jobsheet2";

            var employee = this.GetEmployee(empNo);

            RouteItem item = new()
            {
                Role = CredentialToken.Role,
                EmpNo = empNo,
                Module = "JobSheet.AlviVio",
                FlowType = flowType,
                Default = JobSheetToken.DefaultFlow == "1",
                Global = JobSheetToken.GlobalFlow == "1",
            };

            // When the token names an approval group, EmpCodes maps that name to one of the
            // employee's fields, and that field's value is used as the route group code.
            if (!string.IsNullOrEmpty(JobSheetToken.ApprovalGroup))
                item.GroupCode = employee.EmpField[Lorrerex.Solution.Shared.Resource.EmpCodes[JobSheetToken.ApprovalGroup]];

            // This sets Module on the shared credential token, so later calls that use the same
            // token see "JobSheet.AlviVio".
            base.CredentialToken.Module = "JobSheet.AlviVio";

            JobSheetRouteManager route = new(this.CredentialToken, this.JobSheetToken, item);

            var approvers = route.Approvers;

            // With no route approvers, an empty list is returned and no final supervisor is added,
            // so submit validation rejects the item.
            if (approvers == null) return new();

            if (!string.IsNullOrEmpty(((dynamic)itm).JobSheet.WorkOrderNo))
            {
                // The final approver is placed one level after the route, so two route approvers
                // give it level 3.
                var workOrderLastApprover = this.GetWorkOrderLastApprover(approvers.Count, ((dynamic)itm).JobSheet.CompanyCode, ((dynamic)itm).JobSheet.WorkOrderNo);

                if (workOrderLastApprover != null)
                    approvers.Add(workOrderLastApprover);
            }
            else
            {
                var projectLastApprover = this.GetProjectLastApprover(approvers.Count, ((dynamic)itm).JobSheet.CompanyCode, ((dynamic)itm).JobSheet.ProjectNo, ((dynamic)itm).JobSheet.WBSNo, ((dynamic)itm).JobSheet.NetworkNo, ((dynamic)itm).JobSheet.ActivityNo);

                if (projectLastApprover != null)
                    approvers.Add(projectLastApprover);
            }

            return approvers;
        }

        /// <summary>
        /// Looks up the project by company, project, WBS, network and activity. If a project with
        /// an id is found, its SupNo becomes a pending "sup" approver at level + 1; otherwise null
        /// is returned.
        /// </summary>
        Approver GetProjectLastApprover(int level, string companyCode, string projectNo, string wbsNo, string networkNo, string activityNo)
        {
            ProjectParam param = new()
            {
                Query = { CompanyCode = companyCode, ProjectNo = projectNo, WbsNo = wbsNo, NetworkNo = networkNo, ActivityNo = activityNo }
            };

            ProjectEntity ent = new ProjectHandler(this.CredentialToken).GetEntity(param);

            if (ent.Id.HasValue)
            {
                return new Approver() { EmpNo = ent.SupNo, Level = level + 1, Role = "sup", Status = "P", IsAdhocApprover = false };
            }

            return null;
        }

        /// <summary>
        /// Same as the project lookup, keyed by company and work order number, using the work
        /// order's SupNo.
        /// </summary>
        Approver GetWorkOrderLastApprover(int level, string companyCode, string workOrderNo)
        {
            WorkOrderParam param = new()
            {
                Query = { CompanyCode = companyCode, WorkOrderNo = workOrderNo }
            };

            WorkOrderEntity ent = new WorkOrderHandler(this.CredentialToken).GetEntity(param);

            if (ent.Id.HasValue)
            {
                return new Approver() { EmpNo = ent.SupNo, Level = level + 1, Role = "sup", Status = "P", IsAdhocApprover = false };
            }

            return null;
        }

        /// <summary>
        /// The SAP posted date is cleared on every item before the base calculation runs.
        /// </summary>
        protected override ResultItem Calculate<T>(List<T> itms, string empNo, DateTime? date, bool adjust)
        {
            foreach (var itm in itms)
            {
                ((dynamic)itm).JobSheet.SAPPostedDate = null;
            }


            ResultItem result = base.Calculate(itms, empNo, date, adjust);

            return result;
        }

        #endregion
    }
}

/*
 * Manages casual-labour event records and their shifts through a draft, submit, resubmit, approve
 * and reject workflow, and lists events filtered by the caller's role. Every operation builds
 * fresh handlers and validators from the same CredentialToken, and the submit-side methods also
 * read CasualLabourToken. Write flows run as a chain of steps (check, prepare, persist, route,
 * update status, log, notify), and each step returns a ResultItem. The chain stops at the first
 * result that is not Ok. Exceptions inside the public workflow methods are caught and returned as
 * a ResultItem with Status -1 and the exception message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;

using Lorrerex.Misc;
using Lorrerex.Misc.Attributes;

using Lorrerex.Solution.Shared;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Managers;
using Lorrerex.Solution.Shared.Managers.Approval;

using Lorrerex.Solution.CasualLabour.Params;
using Lorrerex.Solution.CasualLabour.Tokens;
using Lorrerex.Solution.CasualLabour.Items;
using Lorrerex.Solution.CasualLabour.Entities;
using Lorrerex.Solution.CasualLabour.Handlers;
using Lorrerex.Solution.CasualLabour.Managers.Approval;
using Lorrerex.Solution.CasualLabour.Interfaces;

using EventHandler = Lorrerex.Solution.CasualLabour.Handlers.EventHandler;
using RouteManager = Lorrerex.Solution.CasualLabour.Managers.Approval.RouteManager;
using EmpHandler = Lorrerex.Solution.CasualLabour.Handlers.EmpHandler;
using CodeParam = Lorrerex.Solution.CasualLabour.Params.CodeParam;
using CodeHandler = Lorrerex.Solution.CasualLabour.Handlers.CodeHandler;

namespace Lorrerex.Solution.CasualLabour.Managers
{
        [Handler("EventManager")]
        public class EventManager : Handlers.BaseHandler, IEventManager
        {
            public EventManager(CredentialToken credentialToken) : base(credentialToken) { }
            public EventManager(CredentialToken credentialToken, CasualLabourToken casualLabourToken) : base(credentialToken, casualLabourToken) { }

            #region Boolean Property
            /// <summary>
            /// True only when the credential role is exactly "hr" and the casual-labour role also
            /// passes IsGivenRole("hr"). It decides both the Submit/ReSubmit branch and whether
            /// Notify sends anything.
            /// </summary>
            public bool IsHr { get { return CredentialToken.Role == "hr" && CasualLabourToken.Role.IsGivenRole("hr"); } }
            #endregion Boolean Property

            #region Get
            /// <summary>
            /// Builds a full EventItem from the store: the event header, its shifts, its
            /// cost-centre code entry, and the approval route for the "event" flow under the
            /// caller's role.
            /// </summary>
            public EventItem Retrieve(int id)
            {
                EventItem item = new EventItem
                {
                    Event = GetEvent(id),
                };

                item.Shifts = GetShifts(item.Event.Id);
                item.CostCentre = GetCostCentre(item.Event.CostCentreCode);

                RouteManager route = new RouteManager(CredentialToken, CasualLabourToken, new RouteItem
                {
                    Role = CredentialToken.Role,
                    FlowType = "event",
                    TransId = id
                });

                // Approver is set only when the route has at least one approver. With an empty or
                // null list, it keeps the EventItem's default value. Route and Notify later read
                // Approver.EmpNo, so they depend on this value.
                if (route.Approvers != null && route.Approvers.Count > 0) item.Approver = route.PendingApprover;

                item.Approvers = route.Approvers;

                return item;
            }

            /// <summary>
            /// Builds an EventParam from the query item, narrows it by role and transaction, and
            /// runs it. For a "sup" caller outside the approval inbox, it also runs a second query
            /// for the caller's own rows and combines the two results.
            /// </summary>
            public DataTable Get(string role, string trans, QueryItem item)
            {
                EventParam param = new EventParam();

                param.Query.CostCentre = item.Codes;
                param.Query.LikeEventCode = item.EventTitle;
                param.Query.Status = item.Status;
                param.Filter.Top = item.Top;
                param.Filter.StartAt = item.StartAt;

                // The date window is applied only when both ends are given. A query with only a
                // start or only an end date gets no date filter at all.
                if (item.StartDate.HasValue && item.EndDate.HasValue)
                    param.Query.WithinStartEndDate = new Tuple<DateTime?, DateTime?>(item.StartDate, item.EndDate);

                if (item.MapFieldGrouping != null)
                {
                    // Only the "COM" and "CST" keys are used, and other keys are ignored. If two
                    // groups share a key, the later one replaces the earlier one, because each
                    // assignment overwrites the list.
                    foreach (MapFieldItem mapItem in item.MapFieldGrouping)
                    {
                        if (mapItem.Values == null)
                            continue;

                        switch (mapItem.Key)
                        {
                            case "COM":
                                param.Query.InCompany = mapItem.Values;
                                break;

                            case "CST":
                                param.Query.InCostCentre = mapItem.Values;
                                break;
                        }
                    }
                }

                //  filter from role property
                if (role == "entry" || role == "hr")
                {
                    // For "entry" and "hr" roles, the visible cost centres come from an employee
                    // query tied to the role. If the role has no query code, non-admin callers are
                    // blocked below.
                    string queryCode = CasualLabourToken.Role.GetRoleQueryCode(role, "event");

                    if (!string.IsNullOrEmpty(queryCode))
                    {
                        QueryItem queryItem = new QueryItem
                        {
                            FlowType = "casualLabour",
                            QueryCode = queryCode
                        };

                        DataTable mdt = new EmpManager(CredentialToken).Get(queryItem);

                        // Cost-centre codes are trimmed and de-duplicated. For example, employee
                        // rows with "A01 ", "A01" and "B02" give ["A01", "B02"].
                        List<string> ccs = mdt.AsEnumerable().Select(e => e.Field<string>("COST_CENTRE_CODE").ToTrim()).Distinct().ToList();

                        // An explicit "CST" filter from the field groups is narrowed to the cost
                        // centres taken from the role query.
                        if (param.Query.InCostCentre == null)
                            param.Query.InCostCentre = ccs;
                        else
                            param.Query.InCostCentre = param.Query.InCostCentre.Intersect(ccs).ToList();
                        // If no cost centre remains, the condition "1=0" can never be true, so
                        // ordinary users get no rows. Admins and payroll logins are exempt from
                        // the block and keep the empty InCostCentre list.
                        if (param.Query.InCostCentre.Count == 0 && !CredentialToken.IsAdmin && CredentialToken.LoginMethod != "PayrollLogin")
                            param.Base.SubQuery = "1=0";
                    }
                    else
                    {
                        if (!CredentialToken.IsAdmin && CredentialToken.LoginMethod != "PayrollLogin")
                            param.Base.SubQuery = "1=0";
                    }
                }

                // The "Approve" transaction selects an inbox. A supervisor's inbox is located
                // through the CL_APPROVAL route table for the caller's employee number, while HR
                // uses the IsHrInbox flag.
                if (trans == "Approve")
                {
                    if (role == "sup")
                    {
                        param.Route = new RouteItem
                        {
                            TableName = "CL_APPROVAL",
                            FlowType = "event",
                            EmpNo = CredentialToken.EmpNo,
                            IsSupInbox = true
                        };
                    }
                    else if (role == "hr")
                    {
                        param.Query.IsHrInbox = true;
                    }
                }
                else
                {
                    if (role == "sup")
                    {
                        // When no status is requested, "_NotBlank" is used, so this first query
                        // excludes the blank-status rows that the second query fetches.
                        param.Query.Status = !string.IsNullOrEmpty(item.Status) ? item.Status : "_NotBlank";

                        string queryCode = CasualLabourToken.Role.GetRoleProfileCode("sup", "event");
                        if (!string.IsNullOrEmpty(queryCode))
                        {
                            // The profile code is read as a comma-separated list of cost centres,
                            // for example "A01,B02" gives ["A01", "B02"]. A cost centre filter set
                            // earlier is narrowed to it.
                            param.Query.InCostCentre = param.Query.InCostCentre == null ? queryCode.Split(',').ToList() : param.Query.InCostCentre.Intersect(queryCode.Split(',')).ToList();
                            // An empty intersection, for example an earlier ["C03"] filter against
                            // the profile list "A01,B02", blocks all rows with "1=0". Unlike the
                            // role-query branch, this applies to admins too.
                            if (param.Query.InCostCentre.Count == 0) param.Base.SubQuery = "1=0";
                        }
                    }
                }

                // Rows are ordered by the EventParam order named by this enum value.
                param.OrderBy = EventParam.OrderBys.sTARTdATE_EventCode_Id;

                DataTable pdt = new EventHandler(CredentialToken).Get(param);

                // The second query reuses the same param, so the cost-centre list and any "1=0"
                // block from above still apply to it. Only the status and submitter filters
                // change.
                if (role == "sup" && trans != "Approve")
                {
                    // Route is cleared so the second query is not tied to an approval inbox.
                    param.Route = null;

                    param.Query.Status = "_Blank";
                    // Blank-status rows are limited to those the caller submitted, matched by
                    // employee number.
                    param.Query.SubmittedBy = CredentialToken.EmpNo;

                    DataTable ndt = new EventHandler(CredentialToken).Get(param);

                    // If "B" was requested, only the caller's blank-status rows are returned. If
                    // no status was requested, both sets are merged through DataTable.Merge. For
                    // any other status, the first result is returned unchanged.
                    if (item.Status == "B")
                    {
                        pdt = ndt;
                    }
                    else if (string.IsNullOrEmpty(item.Status))
                    {
                        pdt.Merge(ndt);
                    }
                }

                return pdt;
            }
            #endregion Get

            #region Save
            /// <summary>
            /// An event without an Id is new and goes through Draft, which inserts it. One with an
            /// Id goes through ReDraft, which rewrites it.
            /// </summary>
            public virtual ResultItem Save(EventItem itm)
            {
                return !itm.Event.Id.HasValue ? Draft(itm) : ReDraft(itm, "");
            }
            #endregion Save

            #region Draft
            /// <summary>
            /// Inserts a new event and its shifts. TryDraft runs first, and Prepare with "S" fills
            /// the cost centre, submitter and submit time without reloading shifts. That keeps the
            /// caller's shifts for Insert, and Id-based lookups are not needed for an event that
            /// has no Id yet.
            /// </summary>
            public ResultItem Draft(EventItem itm)
            {
                try
                {
                    ResultItem result = TryDraft(itm);
                    if (!result.Ok) return result;

                    Prepare(itm, "S");

                    result = Insert(itm);
                    if (!result.Ok) return result;

                    return new ResultItem
                    {
                        Message = "Record has been saved.",
                        Status = 1
                    };
                }
                catch (Exception ex)
                {
                    return new ResultItem
                    {
                        Message = ex.Message,
                        Status = -1
                    };
                }
            }

            /// <summary>
            /// Rewrites an existing draft in four steps. Its linked shift rows and requisition rows
            /// are deleted, the header is updated, and the item's shifts are inserted again under
            /// the same Id. Requisitions are not recreated. A failure in Update or InsertDetails
            /// returns after the deletes have already run.
            /// </summary>
            public ResultItem ReDraft(EventItem itm, string comment = "")
            {
                try
                {
                    ResultItem result = TryReDraft(itm);
                    if (!result.Ok) return result;

                    RePrepare(itm, "S");

                    result = DeleteDetails(itm);
                    if (!result.Ok) return result;

                    result = Update(itm);
                    if (!result.Ok) return result;

                    result = InsertDetails(itm);
                    if (!result.Ok) return result;

                    return new ResultItem
                    {
                        Message = "Record has been saved.",
                        Status = 1
                    };
                }
                catch (Exception ex)
                {
                    return new ResultItem
                    {
                        Message = ex.Message,
                        Status = -1
                    };
                }
            }
            #endregion Draft

            #region Submit
            /// <summary>
            /// Save runs first, and on a new event Draft's Insert writes the new Id into
            /// itm.Event.Id. Submit then acts on that stored record.
            /// </summary>
            public virtual ResultItem SaveSubmit(EventItem itm,bool audit = true)
            {
                Save(itm);

                return Submit(itm,audit);
            }

            public virtual ResultItem SaveReSubmit(EventItem itm, bool audit = true)
            {
                Save(itm);

                return ReSubmit(itm,audit);
            }

            /// <summary>
            /// Reloads the event by Id through Retrieve, so the submit works on stored data and the
            /// route's pending approver rather than on caller-supplied values.
            /// </summary>
            public virtual ResultItem Submit(int id, bool audit = true)
            {
                EventItem itm = Retrieve(id.ToInt());

                return Submit(itm, audit);
            }

            public virtual ResultItem Submit(EventItem itm, bool audit = true)
            {
                // HR submissions are approved directly through Add. All others go through Apply,
                // which starts an approval route.
                return IsHr ? Add(itm,audit) : Apply(itm,audit);
            }

            public ResultItem ReSubmit(int id, bool audit = true)
            {
                EventItem itm = Retrieve(id.ToInt());

                return ReSubmit(itm, audit);
            }

            public ResultItem ReSubmit(EventItem itm, bool audit = true)
            {
                return IsHr ? Edit(itm, audit) : ReApply(itm, audit);
            }

            /// <summary>
            /// Submits an event for an HR user without a route or notification. Prepare with ""
            /// reloads the stored shifts and the approvers for the cost centre before ValidateAdd
            /// runs.
            /// </summary>
            public ResultItem Add(EventItem itm, bool audit = true)
            {
                try
                {
                    //--- Mandatory ---//
                    ResultItem result = Mandatory(itm);
                    if (!result.Ok) return result;

                    Prepare(itm, "");

                    result = ValidateAdd(itm);
                    if (!result.Ok) return result;

                    result = Update(itm, audit);
                    if (!result.Ok) return result;

                    // Status "A" is set on the entity itself. UpdateStatus keeps it unless
                    // itm.Status.Status carries a non-empty value.
                    itm.Event.Status = "A";

                    // The "Approve" action stamps ApprovedBy and ApprovedDateTime with the current
                    // user and time.
                    result = UpdateStatus(itm, "Approve", true);
                    if (!result.Ok) return result;

                    LogAction("Submit", itm);

                    return new ResultItem
                    {
                        Message = "Record has been submitted.",
                        Status = 1
                    };
                }
                catch (Exception ex)
                {
                    return new ResultItem
                    {
                        Message = ex.Message,
                        Status = -1
                    };
                }
            }

            /// <summary>
            /// Submits an event into the approval route. The steps run in this order: mandatory
            /// fields, TrySubmit, Prepare (which reloads shifts and approvers), the role-specific
            /// validator, the header update, the route, the status write, logging, and finally the
            /// notification.
            /// </summary>
            public ResultItem Apply(EventItem itm, bool audit = true)
            {
                try
                {
                    //--- Mandatory ---//
                    ResultItem result = Mandatory(itm);
                    if (!result.Ok) return result;

                    result = TrySubmit(itm);
                    if (!result.Ok) return result;

                    Prepare(itm, "");

                    result = ValidateSubmit(itm);
                    if (!result.Ok) return result;

                    result = Update(itm, audit);
                    if (!result.Ok) return result;

                    //--- Add Approval Route ---//
                    result = Route(itm, "Submit");
                    if (!result.Ok) return result;

                    //--- Update Status ---//
                    result = UpdateStatus(itm, "", true);
                    if (!result.Ok) return result;

                    LogAction("Submit", itm);

                    //--- Email Notification ---//
                    result = Notify(itm, "Submit");
                    if (!result.Ok) return result;

                    return new ResultItem
                    {
                        Message = "Record has been submitted.",
                        Status = 1
                    };
                }
                catch (Exception ex)
                {
                    return new ResultItem
                    {
                        Message = ex.Message,
                        Status = -1
                    };
                }
            }
            #endregion Submit

            #region ReSubmit
            /// <summary>
            /// The HR path for a resubmit. It follows the same steps as Add, except that RePrepare
            /// with "v" reloads shifts and approvers while leaving SubmittedBy and
            /// SubmittedDateTime as stored.
            /// </summary>
            public ResultItem Edit(EventItem itm, bool audit = true)
            {
                try
                {
                    //--- Mandatory ---//
                    ResultItem result = Mandatory(itm);
                    if (!result.Ok) return result;

                    RePrepare(itm, "v");

                    result = ValidateAdd(itm);
                    if (!result.Ok) return result;

                    result = Update(itm, audit);
                    if (!result.Ok) return result;

                    itm.Event.Status = "A";

                    result = UpdateStatus(itm, "Approve", true);
                    if (!result.Ok) return result;

                    LogAction("ReSubmit", itm);

                    return new ResultItem
                    {
                        Message = "Record has been submitted.",
                        Status = 1
                    };
                }
                catch (Exception ex)
                {
                    return new ResultItem
                    {
                        Message = ex.Message,
                        Status = -1
                    };
                }
            }

            /// <summary>
            /// The non-HR resubmit. It mirrors Apply, using TryReSubmit, RePrepare and the
            /// "ReSubmit" route and notification actions.
            /// </summary>
            public ResultItem ReApply(EventItem itm, bool audit = true)
            {
                try
                {
                    //--- Mandatory ---//
                    ResultItem result = Mandatory(itm);
                    if (!result.Ok) return result;

                    result = TryReSubmit(itm);
                    if (!result.Ok) return result;

                    RePrepare(itm, "v");

                    result = ValidateSubmit(itm);
                    if (!result.Ok) return result;

                    result = Update(itm, audit);
                    if (!result.Ok) return result;

                    result = Route(itm, "ReSubmit");
                    if (!result.Ok) return result;

                    result = UpdateStatus(itm, "", true);
                    if (!result.Ok) return result;

                    LogAction("ReSubmit", itm);

                    result = Notify(itm, "ReSubmit");
                    if (!result.Ok) return result;

                    return new ResultItem
                    {
                        Message = "Record has been submitted.",
                        Status = 1
                    };
                }
                catch (Exception ex)
                {
                    return new ResultItem
                    {
                        Message = ex.Message,
                        Status = -1
                    };
                }
            }
            #endregion ReSubmit

            #region Approve / Reject
            /// <summary>
            /// Loads the event through Retrieve so that Approver holds the route's pending
            /// approver. The remark is placed on the entity before the route and status steps, so
            /// the header write in UpdateStatus stores it.
            /// </summary>
            public ResultItem Approve(int id, string remark = "")
            {
                try
                {
                    EventItem itm = Retrieve(id);
                    itm.Event.Remark = remark;

                    ResultItem result = TryApprove(itm);
                    if (!result.Ok) return result;

                    result = Route(itm, "Approve");
                    if (!result.Ok) return result;

                    result = UpdateStatus(itm, "Approve", true);
                    if (!result.Ok) return result;

                    LogAction("Approve", itm);

                    result = Notify(itm, "Approve");
                    if (!result.Ok) return result;

                    return new ResultItem
                    {
                        Message = "Record has been approved.",
                        Status = 1
                    };
                }
                catch (Exception ex)
                {
                    return new ResultItem
                    {
                        Message = ex.Message,
                        Status = -1
                    };
                }
            }

            /// <summary>
            /// Follows the same steps as Approve. UpdateStatus with "Reject" also fills ApprovedBy
            /// and ApprovedDateTime, so the rejecting user is recorded in those fields.
            /// </summary>
            public ResultItem Reject(int id, string remark = "")
            {
                try
                {
                    EventItem itm = Retrieve(id);
                    itm.Event.Remark = remark;

                    ResultItem result = TryReject(itm);
                    if (!result.Ok) return result;

                    result = Route(itm, "Reject");
                    if (!result.Ok) return result;

                    result = UpdateStatus(itm, "Reject", true);
                    if (!result.Ok) return result;

                    LogAction("Reject", itm);

                    result = Notify(itm, "Reject");
                    if (!result.Ok) return result;

                    return new ResultItem
                    {
                        Message = "Record has been rejected.",
                        Status = 1
                    };
                }
                catch (Exception ex)
                {
                    return new ResultItem
                    {
                        Message = ex.Message,
                        Status = -1
                    };
                }
            }
            #endregion Approve / Reject



            //--------------------//

            #region Mandatory
            private ResultItem Mandatory(EventItem itm)
            {
                // Required-field checks are delegated to ValidateManager, which builds its own
                // result.
                return new ValidateManager(CredentialToken).Mandatory(itm);
            }
            #endregion Mandatory

            #region Validate
            public ResultItem ValidateSubmit(EventItem itm)
            {

                // The validator is loaded through LoadDll for the current casual-labour token and
                // cast to IValidateManager. If the loaded object is not an IValidateManager, the
                // cast throws, and the calling workflow's catch returns Status -1.
                IValidateManager validator = (IValidateManager)new ValidateManager(CredentialToken).LoadDll(this.CasualLabourToken);
                return validator.ValidateApply(itm);
            }

            private ResultItem ValidateAdd(EventItem itm)
            {
                // HR adds use ValidateManager's ValidateAdd directly, not the loaded validator.
                return new ValidateManager(CredentialToken).ValidateAdd(itm);
            }
            #endregion

            #region Try
            /// <summary>
            /// Each Try method builds a new ValidateManager and returns its verdict for the
            /// transition about to run.
            /// </summary>
            public ResultItem TryDraft(EventItem itm)
            {
                return new ValidateManager(CredentialToken).TryDraft(itm);
            }

            public ResultItem TryReDraft(EventItem itm)
            {
                return new ValidateManager(CredentialToken).TryReDraft(itm);
            }

            public ResultItem TrySubmit(EventItem itm)
            {
                return new ValidateManager(CredentialToken).TrySubmit(itm);
            }

            public ResultItem TryReSubmit(EventItem itm)
            {
                return new ValidateManager(CredentialToken).TryReSubmit(itm);
            }

            private ResultItem TryApprove(EventItem itm)
            {
                return new ValidateManager(CredentialToken).TryApprove(itm);
            }

            private ResultItem TryReject(EventItem itm)
            {
                return new ValidateManager(CredentialToken).TryReject(itm);
            }
            #endregion Try

            #region Prepare
            /// <summary>
            /// Fills the derived parts of an item before it is written. With submitType "", the
            /// stored shifts and the cost centre's approvers replace whatever the item held. Any
            /// other value, such as "S", keeps the caller's shifts.
            /// </summary>
            public void Prepare(EventItem itm, string submitType)
            {
                itm.CostCentre = GetCostCentre(itm.Event.CostCentreCode);

                itm.Status = new StatusItem { SubmitType = submitType };

                if (submitType == "")
                {
                    itm.Shifts = GetShifts(itm.Event.Id);
                    itm.Approvers = GetApprovers(itm.Event.CostCentreCode);
                }

                // The submitter and submit time are filled only when empty, so an existing value
                // is kept.
                if (string.IsNullOrEmpty(itm.Event.SubmittedBy)) itm.Event.SubmittedBy = CredentialToken.UserId;
                // DateTime.Now is local server time.
                if (!itm.Event.SubmittedDateTime.HasValue) itm.Event.SubmittedDateTime = DateTime.Now;
            }

            /// <summary>
            /// Unlike Prepare, this never fills SubmittedBy or SubmittedDateTime. Only "v" reloads
            /// shifts and approvers, while "S" keeps the caller's shifts for ReDraft's reinsert.
            /// </summary>
            public void RePrepare(EventItem itm, string submitType)
            {
                itm.CostCentre = GetCostCentre(itm.Event.CostCentreCode);

                itm.Status = new StatusItem { SubmitType = submitType };

                if (submitType == "v")
                {
                    itm.Shifts = GetShifts(itm.Event.Id);
                    itm.Approvers = GetApprovers(itm.Event.CostCentreCode);
                }
            }

            private Tuple<List<string>, List<string>> PrepareCc(EventEntity ent)
            {
                List<string> to = new List<string>();
                List<string> cc = new List<string>();

                return Tuple.Create(GetEmails(to), GetEmails(cc));
            }

            /// <summary>
            /// Turns a list of employee numbers into e-mail addresses. Employee rows supply
            /// non-empty EMAIL_AC_NO values, and any entry that already contains "@" is added
            /// unchanged. An empty list skips the query and returns an empty list, and duplicates
            /// are not removed.
            /// </summary>
            private List<string> GetEmails(List<string> empNos)
            {
                List<string> result = new List<string>();

                if (empNos.Any())
                {
                    Params.EmpParam param = new Params.EmpParam();

                    param.Query.InEmpNo = empNos;

                    DataTable dt = new EmpHandler(CredentialToken).Get(param);

                    result.AddRange(dt.Rows.Cast<DataRow>().Select(dr => dr["EMAIL_AC_NO"].ToTrim()).Where(email => !string.IsNullOrEmpty(email)));

                    result.AddRange(empNos.Where(empNo => empNo.Contains("@")));
                }

                return result;
            }
            #endregion Prepare

            #region Get
            public EventEntity GetEvent(int eventId)
            {
                // The Query member is filled through a nested initializer, so only Id is set on
                // the param's existing Query object.
                EventParam param = new EventParam
                {
                    Query =
                    {
                        Id = eventId
                    }
                };

                return new EventHandler(CredentialToken).GetEntity(param);
            }

            /// <summary>
            /// Looks up the cost centre in the code table under category "CST", the same key the
            /// list filter uses for cost centres.
            /// </summary>
            public Entities.CodeEntity GetCostCentre(string costCentre)
            {
                CodeParam param = new CodeParam
                {
                    Query =
                    {
                        Code = costCentre,
                        Category = "CST"
                    }
                };

                return new CodeHandler(CredentialToken).GetEntity(param);
            }

            /// <summary>
            /// Shifts are the detail rows whose LinkId equals the event Id. GetEntities is
            /// materialised to a list so that callers can index and count it.
            /// </summary>
            public List<EventDetailEntity> GetShifts(int? eventId)
            {
                EventDetailParam param = new EventDetailParam
                {
                    Query =
                    {
                        LinkId = eventId
                    }
                };

                return new EventDetailHandler(CredentialToken).GetEntities(param).ToList();
            }
            #endregion Get

            #region CUD
            /// <summary>
            /// InsertReturnId stores the header and returns its new Id. The Id is written back to
            /// itm.Event.Id and to each shift's LinkId before that shift is inserted. If a shift
            /// insert throws, the header and the earlier shifts stay in place and Status -1 is
            /// returned.
            /// </summary>
            public ResultItem Insert(EventItem itm, bool audit = true)
            {
                EventHandler handler = new EventHandler(CredentialToken);
                EventDetailHandler detailHandler = new EventDetailHandler(CredentialToken);

                try
                {
                    int id = handler.InsertReturnId(itm.Event,audit);
                    itm.Event.Id = id;

                    foreach (EventDetailEntity detailEntity in itm.Shifts)
                    {
                        detailEntity.LinkId = id;
                        detailHandler.Insert(detailEntity, audit);
                    }

                    return new ResultItem
                    {
                        Message = "Record has been inserted.",
                        Status = 1
                    };
                }
                catch (Exception ex)
                {
                    return new ResultItem
                    {
                        Message = ex.Message,
                        Status = -1
                    };
                }
            }

            /// <summary>
            /// Writes only the event header. Shift rows are changed through DeleteDetails and
            /// InsertDetails.
            /// </summary>
            public ResultItem Update(EventItem itm, bool audit = true)
            {
                EventHandler handler = new EventHandler(CredentialToken);

                try
                {
                    handler.Update(itm.Event, audit);

                    return new ResultItem
                    {
                        Message = "Record has been updated.",
                        Status = 1
                    };
                }
                catch (Exception ex)
                {
                    return new ResultItem
                    {
                        Message = ex.Message,
                        Status = -1
                    };
                }
            }

            /// <summary>
            /// Builds an entity that carries only the Id and deletes it, together with its shifts,
            /// through the entity overload.
            /// </summary>
            public ResultItem Delete(int id, bool audit = true)
            {
                try
                {
                    EventEntity ent = new EventEntity
                    {
                        Id = id
                    };

                    ResultItem result = Delete(ent, audit);
                    if (!result.Ok) return result;

                    return new ResultItem
                    {
                        Message = "Record has been deleted.",
                        Status = 1
                    };
                }
                catch (Exception ex)
                {
                    return new ResultItem
                    {
                        Message = ex.Message,
                        Status = -1
                    };
                }
            }

            /// <summary>
            /// Requires itm.Event.Id to be set already. Each shift is re-linked to it before
            /// insert, so shifts copied from another event are stored under this one.
            /// </summary>
            public ResultItem InsertDetails(EventItem itm, bool audit = true)
            {
                EventDetailHandler detailHandler = new EventDetailHandler(CredentialToken);

                try
                {
                    foreach (EventDetailEntity detailEntity in itm.Shifts)
                    {
                        detailEntity.LinkId = itm.Event.Id;
                        detailHandler.Insert(detailEntity, audit);
                    }

                    return new ResultItem
                    {
                        Message = "Record has been inserted.",
                        Status = 1
                    };
                }
                catch (Exception ex)
                {
                    return new ResultItem
                    {
                        Message = ex.Message,
                        Status = -1
                    };
                }
            }

            /// <summary>
            /// Removes the shift rows and the requisition rows linked to the event Id. If the Id is
            /// null, Value throws, and the exception is returned as Status -1.
            /// </summary>
            public ResultItem DeleteDetails(EventItem itm, bool audit = true)
            {
                EventDetailHandler detailHandler = new EventDetailHandler(CredentialToken);
                RequisitionHandler reqHandler = new RequisitionHandler(CredentialToken);

                try
                {
                    detailHandler.DeleteByLinkId(itm.Event.Id.Value, audit);
                    reqHandler.DeleteByLinkId(itm.Event.Id.Value, audit);

                    return new ResultItem
                    {
                        Message = "Record has been deleted.",
                        Status = 1
                    };
                }
                catch (Exception ex)
                {
                    return new ResultItem
                    {
                        Message = ex.Message,
                        Status = -1
                    };
                }
            }

            /// <summary>
            /// Shifts are fetched with the Basic field set and deleted one by one before the
            /// header, so no shift is left pointing at a removed event.
            /// </summary>
            public ResultItem Delete(EventEntity ent, bool audit = true)
            {
                EventHandler handler = new EventHandler(CredentialToken);
                EventDetailHandler detailHandler = new EventDetailHandler(CredentialToken);

                try
                {
                    EventDetailParam detailParam = new EventDetailParam
                    {
                        Field = EventDetailParam.Fields.Basic,
                        Query =
                        {
                            LinkId = ent.Id
                        }
                    };

                    IEnumerable<EventDetailEntity> entities = detailHandler.GetEntities(detailParam);

                    foreach (EventDetailEntity detailEnity in entities)
                        detailHandler.Delete(detailEnity, audit);

                    handler.Delete(ent,audit);

                    return new ResultItem
                    {
                        Message = "Record has been deleted.",
                        Status = 1
                    };
                }
                catch (Exception ex)
                {
                    return new ResultItem
                    {
                        Message = ex.Message,
                        Status = -1
                    };
                }
            }
            #endregion CUD

            #region Route
            /// <summary>
            /// Submit and ReSubmit share one path. When the current employee is the pending
            /// approver, or belongs to its group, the submit is immediately followed by an approve,
            /// and the approve's result is returned. An unknown action returns a default
            /// ResultItem.
            /// </summary>
            private ResultItem Route(EventItem itm, string action)
            {
                EventApprovalManager manager = new EventApprovalManager(CredentialToken);

                switch (action)
                {
                    case "Submit":
                    case "ReSubmit":
                        ResultItem result = manager.Submit(CredentialToken.Role, itm);
                        if (itm.Approver.EmpNo == CredentialToken.EmpNo || (itm.Approver.Group != null && itm.Approver.Group.Exists(o => o.EmpNo == CredentialToken.EmpNo)))
                            result = manager.Approve(CredentialToken.Role, itm);
                        return result;

                    case "Approve":
                        return manager.Approve(CredentialToken.Role, itm);

                    case "Reject":
                        return manager.Reject(CredentialToken.Role, itm);
                }

                return new ResultItem();
            }
            #endregion Route

            #region UpdateStatus
            /// <summary>
            /// Copies the status fields from itm.Status onto the event entity and writes the
            /// header. Status is copied only when non-empty and Stage only when it has a value.
            /// Type changes only when SubmitType is "Cancel".
            /// </summary>
            public ResultItem UpdateStatus(EventItem itm, string action = "", bool audit = true)
            {
                try
                {
                    EventHandler handler = new EventHandler(CredentialToken);

                    EventEntity ent = itm.Event;

                    if (!string.IsNullOrEmpty(itm.Status.Status))
                        ent.Status = itm.Status.Status;

                    if (itm.Status.SubmitType == "Cancel")
                        ent.Type = itm.Status.SubmitType;

                    if (itm.Status.Stage.HasValue)
                        ent.Stage = itm.Status.Stage.Value;

                    // Both "Approve" and "Reject" fill ApprovedBy and ApprovedDateTime with the
                    // current user and local time.
                    if (action == "Approve" || action == "Reject")
                    {
                        ent.ApprovedBy = CredentialToken.UserId;
                        ent.ApprovedDateTime = DateTime.Now;
                    }

                    // The header is always written here with audit set to false.
                    handler.Update(ent, false);

                    return new ResultItem
                    {
                        Message = "Record has been updated.",
                        Status = 1
                    };
                }
                catch (Exception ex)
                {
                    return new ResultItem
                    {
                        Message = ex.Message,
                        Status = -1
                    };
                }
            }
            #endregion UpdateStatus

            #region Notify
            /// <summary>
            /// HR callers get a success result without any notification being sent.
            /// </summary>
            private ResultItem Notify(EventItem itm, string action)
            {
                if (IsHr)
                {
                    return new ResultItem
                    {
                        Status = 1
                    };
                }
                else
                {
                    // change action for event approver

                    if (action == "Submit")
                        if (itm.Approver.EmpNo == CredentialToken.EmpNo || (itm.Approver.Group != null && itm.Approver.Group.Exists(o => o.EmpNo == CredentialToken.EmpNo)))
                            action = "Approve";

                    // Matches Route's self-approval rule. When the submitter is the pending
                    // approver or in its group, the notification is sent as "Approve" rather than
                    // "Submit" or "ReSubmit".
                    if (action == "ReSubmit")
                        if (itm.Approver.EmpNo == CredentialToken.EmpNo || (itm.Approver.Group != null && itm.Approver.Group.Exists(o => o.EmpNo == CredentialToken.EmpNo)))
                            action = "Approve";

                    return new Notify.NotifyManager(CredentialToken).Notify(itm, action);
                }
            }
            #endregion Notify

            #region Approver
            /// <summary>
            /// Resolves the "event" approval route for the cost centre under the caller's role. A
            /// null approver list comes back as an empty list, so callers can enumerate it without
            /// a null check.
            /// </summary>
            public List<Approver> GetApprovers(string costCentre)
            {
                RouteItem item = new RouteItem
                {
                    Role = CredentialToken.Role,
                    GroupCode = costCentre,
                    Module = "CasualLabour",
                    FlowType = "event"
                };

                return new RouteManager(CredentialToken, CasualLabourToken, item).Approvers ?? new List<Approver>();
            }
            #endregion Approver

            #region Logging
            /// <summary>
            /// Records an action with the event's header fields and a set of numbered columns for
            /// each shift, and returns the integer from ActionManager.Insert.
            /// </summary>
            public int LogAction(string action, EventItem itm)
            {
                Dictionary<string, object> columns = new Dictionary<string, object>
                {
                    {"Company", itm.Event.CompanyCode},
                    {"Cost Centre", itm.Event.CostCentreCode},
                    {"Location", itm.Event.LocationCode},                              
                    {"Event Name", itm.Event.EventCode},
                    {"Event Description", itm.Event.Description},
                    {"Start Date", itm.Event.StartDate},
                    {"End Date", itm.Event.EndDate}
                };

                // Shift columns are numbered from 1 and only non-null or non-empty values are
                // added. For example, a second shift with Pax 5 and no remark adds "2 Pax" = 5 and
                // no "2 Remark" key.
                for (int i = 0; i < itm.Shifts.Count; i++)
                {
                    if (itm.Shifts[i].StartTime.HasValue) columns.Add((i + 1).ToString() + " Start Time", itm.Shifts[i].StartTime);
                    if (itm.Shifts[i].EndTime.HasValue) columns.Add((i + 1).ToString() + " End Time", itm.Shifts[i].EndTime);
                    if (itm.Shifts[i].Pax.HasValue) columns.Add((i + 1).ToString() + " Pax", itm.Shifts[i].Pax);
                    if (!string.IsNullOrEmpty(itm.Shifts[i].RateCode)) columns.Add((i + 1).ToString() + " Rate Code", itm.Shifts[i].RateCode);
                    if (!string.IsNullOrEmpty(itm.Shifts[i].RateDetailCode)) columns.Add((i + 1).ToString() + " Rate Detail Code", itm.Shifts[i].RateDetailCode);
                    if (!string.IsNullOrEmpty(itm.Shifts[i].RateType)) columns.Add((i + 1).ToString() + " Rate Type", itm.Shifts[i].RateType);
                    if (!string.IsNullOrEmpty(itm.Shifts[i].Remark)) columns.Add((i + 1).ToString() + " Remark", itm.Shifts[i].Remark);
                }

                return new ActionManager(CredentialToken).Insert(action, columns);
            }
            #endregion Logging
        }
}

/*
 * Creates, lists, drafts, submits and approves casual labour time records, restricting list
 * queries by role and then running each record through one fixed workflow. Each workflow step
 * returns a ResultItem, and the caller returns at the first one that is not Ok. The steps are a
 * mandatory check, a business-rule check, lookups of employee, event, rate and approvers,
 * validation, calculation of hours and pay, a database write, approval routing, a status write, an
 * action log entry and a notification. Submit and ReSubmit choose between two paths with IsHr. HR
 * users go through Add or Edit, which mark the record approved at once and skip routing and
 * notification; all other users go through Apply or ReApply, which route the record to approvers.
 * The CasualLabourItem passed in is changed step by step, and later steps rely on what earlier
 * ones set on it, such as the RateDetails read by Calculate.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lorrerex.Solution.CasualLabour.Entities;
using Lorrerex.Solution.CasualLabour.Handlers;
using Lorrerex.Solution.CasualLabour.Interfaces;
using Lorrerex.Solution.CasualLabour.Items;
using Lorrerex.Solution.CasualLabour.Params;
using Lorrerex.Solution.CasualLabour.Managers.Approval;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Managers;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Misc;
using Lorrerex.Misc.Attributes;
using Lorrerex.Solution.Shared.Managers.Approval;
using Lorrerex.Solution.CasualLabour.Notify;
using Lorrerex.Solution.CasualLabour.Tokens;
using EventHandler = Lorrerex.Solution.CasualLabour.Handlers.EventHandler;
using EmpParam = Lorrerex.Solution.CasualLabour.Params.EmpParam;
using EmpHandler = Lorrerex.Solution.CasualLabour.Handlers.EmpHandler;
using RouteManager = Lorrerex.Solution.CasualLabour.Managers.Approval.RouteManager;

namespace Lorrerex.Solution.CasualLabour.Managers
{
    /// <summary>
    /// Manager for casual labour records, registered under the handler name "CasualLabourManager";
    /// it reads the caller's identity and role from CredentialToken and the module settings and
    /// role data from CasualLabourToken.
    /// </summary>
    [HandlerAttribute("CasualLabourManager")]
    public class CasualLabourManager : CasualLabour.Handlers.BaseHandler, ICasualLabourManager
    {
        #region Initinalization

        public CasualLabourManager(CredentialToken credentialToken)
            : base(credentialToken)
        {
        }

        public CasualLabourManager(CredentialToken credentialToken, CasualLabourToken casualLabourToken)
            : base(credentialToken, casualLabourToken)
        {
        }

        /// <summary>
        /// True only when the credential role is exactly "hr" and the casual labour role also
        /// counts as "hr". Both must hold, so a user with only one of the two is routed through the
        /// approval path by Submit and ReSubmit.
        /// </summary>
        public bool IsHr
        {
            get
            {
                return CredentialToken.Role == "hr" && CasualLabourToken.Role.IsGivenRole("hr");
            }
        }

        #endregion

        #region CRUD

        /// <summary>
        /// Loads one record by id and fills in its employee, event and shift by their keys, then
        /// builds a RouteManager for this record as a "casualLabour" flow to get its approval
        /// chain.
        /// </summary>
        public CasualLabourItem Retrieve(int id)
        {
            CasualLabourItem itm = new CasualLabourItem();
            CasualLabourHandler hnd = new CasualLabourHandler(CredentialToken);
            CasualLabourParam par = new CasualLabourParam();
            par.Query.Id = id.ToInt();
            itm.CasualLabour = hnd.ToEntity(par, false);
            itm.Employee = GetEmployee(itm.CasualLabour.EmpNo);
            itm.Event = GetEvent(itm.CasualLabour.EventId.ToInt());
            itm.Shift = GetShift(itm.CasualLabour.EventId.ToInt(), itm.CasualLabour.ShiftId.ToInt());
            RouteManager routeManager = new RouteManager(
                                                            CredentialToken,
                                                            CasualLabourToken,
                                                            new RouteItem()
                                                            {
                                                                Role = CredentialToken.Role,
                                                                FlowType = "casualLabour",
                                                                TransId = id,
                                                                EmpNo = itm.CasualLabour.EmpNo,
                                                            }
                                                        );
            // PendingApprover is only read when the approver list is non-empty, so Approver stays
            // unset for records with no approval chain. Approvers is still assigned and may be
            // null.
            if (routeManager.Approvers != null && routeManager.Approvers.Count > 0)
                itm.Approver = routeManager.PendingApprover;
            itm.Approvers = routeManager.Approvers;
            return itm;
        }

        /// <summary>
        /// Builds the list query from the caller's filters, then narrows it by role. Entry and HR
        /// users are limited to cost centres, supervisors are limited outside the inbox, and the
        /// "Approve" trans switches to the supervisor or HR inbox. Rows are ordered by date, then
        /// employee number.
        /// </summary>
        public DataTable Get(string role, string trans, QueryItem item)
        {
            CasualLabourParam par = new CasualLabourParam()
            {
                // The record's own columns (Basic): with "*" the table's empty EMP_NAME came before the employee join's.
                Field = CasualLabourParam.Fields.Basic,
                Emp = item.Emp,
                Query =
                {
                    GreaterEqualDate = item.StartDate,
                    LesserEqualDate = item.EndDate,
                    EventId = item.EventId,
                    ShiftId = item.ShiftId,
                    LikeEmpCardNo = item.Employees,
                    Id = item.Id
                },
                Filter =
                {
                    Top = item.Top,
                    StartAt = item.StartAt,
                }
            };
            // The single letter "B" is sent to the handler as "_Blank"; any other non-empty status
            // is passed through unchanged, and an empty status adds no status filter.
            if (!string.IsNullOrEmpty(item.Status))
            {
                if (item.Status == "B")
                    par.Query.Status = "_Blank";
                else
                    par.Query.Status = item.Status;
            }
            // Only the "COM" and "CST" groupings are used, as company and cost centre lists; other
            // keys and groupings with null Values are ignored. A later "CST" entry replaces an
            // earlier one.
            if (item.MapFieldGrouping != null)
            {
                foreach (MapFieldItem mapFieldItem in item.MapFieldGrouping)
                {
                    if (mapFieldItem.Values != null)
                    {
                        switch (mapFieldItem.Key)
                        {
                            case "COM":
                                par.Query.InCompany = mapFieldItem.Values;
                                break;
                            case "CST":
                                par.Query.InCostCentre = mapFieldItem.Values;
                                break;
                        }
                    }
                }
            }
            // Entry and HR users are limited to the cost centres their role query returns. If the
            // caller already gave a cost centre filter, it is narrowed to those cost centres.
            if (role == "entry" || role == "hr")
            {
                string queryId = CasualLabourToken.Role.GetRoleQueryCode(role, "casualLabour");
                // When no role query code is configured, the else branch below blocks the list
                // instead of leaving it unrestricted.
                if (!string.IsNullOrEmpty(queryId))
                {
                    QueryItem qeryItem = new QueryItem() { FlowType = "casualLabour", QueryCode = queryId };
                    DataTable dtQuery = new EmpManager(CredentialToken).Get(qeryItem);
                    List<string> costCentres = dtQuery.AsEnumerable().Select(e => e.Field<string>("COST_CENTRE_CODE").ToTrim()).Distinct().ToList();
                    // LINQ Intersect also drops duplicates. Caller ["A","B"] against role
                    // ["B","C"] leaves ["B"], and against ["C"] leaves an empty list.
                    if (par.Query.InCostCentre == null)
                        par.Query.InCostCentre = costCentres;
                    else
                        par.Query.InCostCentre = par.Query.InCostCentre.Intersect(costCentres).ToList();
                    // "1=0" is an always-false SQL condition, so the query returns no rows. Admins
                    // and payroll logins are exempt and keep the empty cost centre list instead.
                    if (par.Query.InCostCentre.Count == 0 && !CredentialToken.IsAdmin && CredentialToken.LoginMethod != "PayrollLogin")
                        par.Base.SubQuery = "1=0";
            }
                else
                {
                    // Without a role query code, entry and HR users see nothing unless they are
                    // admins or signed in with "PayrollLogin".
                    if (!CredentialToken.IsAdmin && CredentialToken.LoginMethod != "PayrollLogin")
                    {
                        par.Base.SubQuery = "1=0";
                    }
                }
            }

            // In the approval inbox the supervisor cost centre limit below is not applied; the
            // entry and HR cost centre limit above still is.
            if (trans == "Approve")
            {
                if (role == "sup")
                {
                    // Supervisors see the records pending on them through the CL_APPROVAL routing
                    // table, keyed on their own employee number.
                    par.Route = new RouteItem()
                    {
                        TableName = "CL_APPROVAL",
                        FlowType = "casualLabour",
                        EmpNo = CredentialToken.EmpNo,
                        IsSupInbox = true
                    };
                }
                else if (role == "hr")
                {
                    par.Query.IsHrInbox = true;
                }
            }
            else
            {
                if (role == "sup")
                {
                    // Outside the inbox, supervisors are limited to the comma-separated cost
                    // centres in their role profile; a cost centre filter already given is
                    // narrowed to them.
                    string suppCostCentres = CasualLabourToken.Role.GetRoleProfileCode("sup", "casualLabour");
                    // An empty or missing profile code leaves supervisors unrestricted. Profile
                    // values are split on commas without trimming and compared exactly, so "A, B"
                    // yields " B".
                    if (!string.IsNullOrEmpty(suppCostCentres))
                    {
                        par.Query.InCostCentre = par.Query.InCostCentre == null ? suppCostCentres.Split(',').ToList() : par.Query.InCostCentre.Intersect(suppCostCentres.Split(',')).ToList();
                        // Unlike the entry and HR branch, an empty intersection here blocks the
                        // list for admins as well.
                        if (par.Query.InCostCentre.Count == 0) par.Base.SubQuery = "1=0";
                    }
                }
            }

            par.OrderBy = CasualLabourParam.OrderBys.Date_EmpNo;
            return new CasualLabourHandler(CredentialToken).Get(par);
        }

        /// <summary>
        /// Saving is a draft save; it is virtual so a subclass can change it, and here it only
        /// delegates to ReDraft.
        /// </summary>
        public virtual ResultItem Save(CasualLabourItem itm)
        {
            return ReDraft(itm);
        }

        /// <summary>
        /// Draft save: runs the mandatory and draft checks, then refreshes lookups with RePrepare,
        /// which leaves SubmittedBy and SubmittedDateTime untouched. It then validates,
        /// recalculates and writes with audit. It does no routing, status change, logging or
        /// notification, and any exception becomes a Status -1 result carrying its message.
        /// </summary>
        public ResultItem ReDraft(CasualLabourItem itm)
        {
            try
            {
                //Mandatory checkings
                ResultItem rstMandatory = Mandatory(itm);
                if (!rstMandatory.Ok) return rstMandatory;
                ResultItem rstTryAct = TryDraft(itm);
                if (!rstTryAct.Ok) return rstTryAct;
                //Preparation
                RePrepare(itm, "");
                //Validation
                ResultItem rstValidate = ValidateSave(itm);
                if (!rstValidate.Ok) return rstValidate;
                //Calculation
                ResultItem rstCalculate = Calculate(itm);
                if (!rstCalculate.Ok) return rstCalculate;
                //Save to database
                ResultItem rstUpdate = Update(itm, true);
                if (!rstUpdate.Ok) return rstUpdate;
                return new ResultItem() { Message = "Record has been saved.", Status = 1 };
            }
            catch (Exception ex)
            {
                return new ResultItem() { Message = ex.Message, Status = -1 };
            }
        }

        /// <summary>
        /// HR users record the entry as approved directly; everyone else sends it into approval
        /// routing.
        /// </summary>
        public virtual ResultItem Submit(CasualLabourItem itm, bool audit = true)
        {
            return IsHr ? Add(itm, audit) : Apply(itm, audit);
        }

        /// <summary>
        /// Same split as Submit, for records that are sent again.
        /// </summary>
        public virtual ResultItem ReSubmit(CasualLabourItem itm, bool audit = true)
        {
            return IsHr ? Edit(itm, audit) : ReApply(itm, audit);
        }

        /// <summary>
        /// Direct entry by HR: there is no TrySubmit check and it validates with ValidateAdd. After
        /// the write, the record is set approved through UpdateStatus with "Approve", which also
        /// stamps ApprovedBy and ApprovedDateTime. It logs "Submit" but neither routes nor
        /// notifies.
        /// </summary>
        public ResultItem Add(CasualLabourItem itm, bool audit = true)
        {
            try
            {
                //Mandatory checkings
                ResultItem rstMandatory = Mandatory(itm);
                if (!rstMandatory.Ok) return rstMandatory;
                //Preparation
                Prepare(itm, "");
                //Validation
                ResultItem rstValidate = ValidateAdd(itm);
                if (!rstValidate.Ok) return rstValidate;
                //Calculation
                ResultItem rstCalculate = Calculate(itm);
                if (!rstCalculate.Ok) return rstCalculate;
                //Save to database
                ResultItem rstInsert = Update(itm, audit);
                if (!rstInsert.Ok) return rstInsert;
                // Set on the entity before UpdateStatus, which keeps this "A" unless itm.Status
                // carries its own non-empty status.
                itm.CasualLabour.Status = "A";
                ResultItem rstStatus = UpdateStatus(itm, "Approve", true);
                if (!rstStatus.Ok) return rstStatus;
                //Activity
                LogAction("Submit", itm);
                return new ResultItem() { Message = "Record has been submitted.", Status = 1 };
            }
            catch (Exception ex)
            {
                return new ResultItem() { Message = ex.Message, Status = -1 };
            }
        }

        /// <summary>
        /// Approval-path submit. After the write, Route with "Submit" starts approval, and the
        /// current user approves at once if they are the approver. UpdateStatus is then called with
        /// an empty action, so no approver stamp is written. The step order matters because routing
        /// and status read the saved, calculated record.
        /// </summary>
        public ResultItem Apply(CasualLabourItem itm, bool audit = true)
        {
            try
            {
                //Mandatory checkings
                ResultItem rstMandatory = Mandatory(itm);
                if (!rstMandatory.Ok) return rstMandatory;
                //Business rules
                ResultItem rstTryAct = TrySubmit(itm);
                if (!rstTryAct.Ok) return rstTryAct;
                //Preparation
                Prepare(itm, "");
                //Validation
                ResultItem rstValidate = ValidateApply(itm);
                if (!rstValidate.Ok) return rstValidate;
                //Calculation
                ResultItem rstCalculate = Calculate(itm);
                if (!rstCalculate.Ok) return rstCalculate;
                //Save to database
                ResultItem rstInsert = Update(itm, audit);
                if (!rstInsert.Ok) return rstInsert;
                //Route 
                ResultItem rstRoute = Route(itm, "Submit");
                if (!rstRoute.Ok) return rstRoute;
                //Update Status
                ResultItem rstStatus = UpdateStatus(itm, "", true);
                if (!rstStatus.Ok) return rstStatus;
                //Activity
                LogAction("Submit", itm);
                ////Notification
                ResultItem rstNotify = Notify(itm, "Submit");
                if (!rstNotify.Ok) return rstNotify;
                return new ResultItem() { Message = "Record has been submitted.", Status = 1 };
            }
            catch (Exception ex)
            {
                return new ResultItem() { Message = ex.Message, Status = -1 };
            }
        }

        /// <summary>
        /// HR resubmission: like Add, but it uses RePrepare with "v", so the original SubmittedBy
        /// and SubmittedDateTime are kept. It logs "ReSubmit".
        /// </summary>
        public ResultItem Edit(CasualLabourItem itm, bool audit = true)
        {
            try
            {
                //Mandatory checkings
                ResultItem rstMandatory = Mandatory(itm);
                if (!rstMandatory.Ok) return rstMandatory;
                //Preparation
                RePrepare(itm, "v");
                //Validation
                ResultItem rstValidate = ValidateAdd(itm);
                
                if (!rstValidate.Ok) return rstValidate;
                //Calculation
                ResultItem rstCalculate = Calculate(itm);
                if (!rstCalculate.Ok) return rstCalculate;
                //Save to database
                ResultItem rstInsert = Update(itm, audit);
                if (!rstInsert.Ok) return rstInsert;
                itm.CasualLabour.Status = "A";
                ResultItem rstStatus = UpdateStatus(itm, "Approve", true);
                if (!rstStatus.Ok) return rstStatus;
                //Activity
                LogAction("ReSubmit", itm);
                return new ResultItem() { Message = "Record has been submitted.", Status = 1 };
            }
            catch (Exception ex)
            {
                return new ResultItem() { Message = ex.Message, Status = -1 };
            }
        }

        /// <summary>
        /// Approval-path resubmission: like Apply, but it runs TryReSubmit and routes and notifies
        /// as "ReSubmit". Prepare is given "v" as the submit type.
        /// </summary>
        public ResultItem ReApply(CasualLabourItem itm, bool audit = true)
        {
            try
            {
                //Mandatory checkings
                ResultItem rstMandatory = Mandatory(itm);
                if (!rstMandatory.Ok) return rstMandatory;
                //Business rules
                ResultItem rstTryAct = TryReSubmit(itm);
                if (!rstTryAct.Ok) return rstTryAct;
                //Preparation
                Prepare(itm, "v");
                //Validation
                ResultItem rstValidate = ValidateApply(itm);
                if (!rstValidate.Ok) return rstValidate;
                //Calculation
                ResultItem rstCalculate = Calculate(itm);
                if (!rstCalculate.Ok) return rstCalculate;
                //Save to database
                ResultItem rstInsert = Update(itm, audit);
                if (!rstInsert.Ok) return rstInsert;
                //Route 
                ResultItem rstRoute = Route(itm, "ReSubmit");
                if (!rstRoute.Ok) return rstRoute;
                //Update Status
                ResultItem rstStatus = UpdateStatus(itm, "", true);
                if (!rstStatus.Ok) return rstStatus;
                //Activity
                LogAction("ReSubmit", itm);
                //Notification
                ResultItem rstNotify = Notify(itm, "ReSubmit");
                if (!rstNotify.Ok) return rstNotify;
                return new ResultItem() { Message = "Record has been submitted.", Status = 1 };
            }
            catch (Exception ex)
            {
                return new ResultItem() { Message = ex.Message, Status = -1 };
            }
        }

        /// <summary>
        /// Approves the current step. The remark is stored on the record first, and the record is
        /// recalculated before routing. There is no separate Update call: UpdateStatus passes the
        /// whole entity to the handler, and that write carries the new remark and amounts.
        /// </summary>
        public virtual ResultItem Approve(CasualLabourItem itm, string remark = "")
        {
            try
            {
                itm.CasualLabour.Remark = remark;
                //Business rules
                ResultItem rstTryAct = TryApprove(itm);
                if (!rstTryAct.Ok) return rstTryAct;
                //Preparation
                Prepare(itm, "");
                //Calculation
                ResultItem rstCalculate = Calculate(itm);
                if (!rstCalculate.Ok) return rstCalculate;
                //Route 
                ResultItem rstRoute = Route(itm, "Approve");
                if (!rstRoute.Ok) return rstRoute;
                //Update Status
                ResultItem rstStatus = UpdateStatus(itm, "Approve", true);
                if (!rstStatus.Ok) return rstStatus;
                //Activity
                LogAction("Approve", itm);
                //Notification
                ResultItem rstNotify = Notify(itm, "Approve");
                if (!rstNotify.Ok) return rstNotify;
                return new ResultItem() { Message = "Record has been approved.", Status = 1 };
            }
            catch (Exception ex)
            {
                return new ResultItem() { Message = ex.Message, Status = -1 };
            }
        }

        /// <summary>
        /// Mirrors Approve, including its TryApprove check, but routes and notifies as "Reject".
        /// UpdateStatus with "Reject" also stamps ApprovedBy and ApprovedDateTime.
        /// </summary>
        public virtual ResultItem Reject(CasualLabourItem itm, string remark = "")
        {
            try
            {
                itm.CasualLabour.Remark = remark;
                //Business rules
                ResultItem rstTryAct = TryApprove(itm);
                if (!rstTryAct.Ok) return rstTryAct;
                //Preparation
                Prepare(itm, "");
                //Calculation
                ResultItem rstCalculate = Calculate(itm);
                if (!rstCalculate.Ok) return rstCalculate;
                //Route 
                ResultItem rstRoute = Route(itm, "Reject");
                if (!rstRoute.Ok) return rstRoute;
                //Update Status
                ResultItem rstStatus = UpdateStatus(itm, "Reject", true);
                if (!rstStatus.Ok) return rstStatus;
                //Activity
                LogAction("Reject", itm);
                //Notification
                ResultItem rstNotify = Notify(itm, "Reject");
                if (!rstNotify.Ok) return rstNotify;
                return new ResultItem() { Message = "Record has been rejected.", Status = 1 };
            }
            catch (Exception ex)
            {
                return new ResultItem() { Message = ex.Message, Status = -1 };
            }
        }

        #endregion
        #region Validation
        /// <summary>
        /// Each check creates a new ValidateManager with the current credentials and returns its
        /// result unchanged; the workflows stop on the first result that is not Ok.
        /// </summary>
        private ResultItem Mandatory(CasualLabourItem itm)
        {
            ValidateManager ma = new ValidateManager(CredentialToken);
            return ma.Mandatory(itm);

        }
        public ResultItem ValidateSave(CasualLabourItem itm)
        {
            ValidateManager ma = new ValidateManager(CredentialToken);
            return ma.ValidateSave(itm);

        }

        private ResultItem ValidateAdd(CasualLabourItem itm)
        {
            ValidateManager ma = new ValidateManager(CredentialToken);
            return ma.ValidateAdd(itm);
        }

        public ResultItem ValidateApply(CasualLabourItem itm)
        {
            ValidateManager ma = new ValidateManager(CredentialToken);
            return ma.ValidateApply(itm);
        }

        public ResultItem TryDraft(CasualLabourItem itm)
        {
            ValidateManager ma = new ValidateManager(CredentialToken);
            return ma.TryDraft(itm);
        }
        public ResultItem TrySubmit(CasualLabourItem itm)
        {
            ValidateManager ma = new ValidateManager(CredentialToken);
            return ma.TrySubmit(itm);
        }

        public ResultItem TryReSubmit(CasualLabourItem itm)
        {
            ValidateManager ma = new ValidateManager(CredentialToken);
            return ma.TryReSubmit(itm);
        }

        private ResultItem TryApprove(CasualLabourItem itm)
        {
            ValidateManager ma = new ValidateManager(CredentialToken);
            return ma.TryApprove(itm);
        }

        #endregion

        /// <summary>
        /// Refreshes everything the later steps read: employee, event, matching rate detail and the
        /// approver list for the record's cost centre. It replaces itm.Status with a new StatusItem
        /// carrying only the submit type, so status or stage left from earlier is dropped.
        /// </summary>
        public void Prepare(CasualLabourItem itm, string submitType)
        {
            itm.Employee = GetEmployee(itm.CasualLabour.EmpNo);
            itm.Event = GetEvent(itm.CasualLabour.EventId.ToInt());
            itm.RateDetails = GetRateDetails(itm.CasualLabour.RateCode, itm.CasualLabour.RateDetailCode, itm.CasualLabour.EmpType, itm.CasualLabour.RateType, itm.CasualLabour.SkillType);
            itm.Status = new StatusItem() { SubmitType = submitType };
            itm.Approvers = GetApprovers(itm.CasualLabour.CostCentreCode);
            // The submitter and submit time are filled only when still empty, so an earlier
            // submission keeps them.
            if (string.IsNullOrEmpty(itm.CasualLabour.SubmittedBy))
                itm.CasualLabour.SubmittedBy = CredentialToken.UserId;
            if (!itm.CasualLabour.SubmittedDateTime.HasValue)
                itm.CasualLabour.SubmittedDateTime = DateTime.Now;
        }

        /// <summary>
        /// Same lookups as Prepare, without setting the submitter or submit time.
        /// </summary>
        public void RePrepare(CasualLabourItem itm, string submitType)
        {
            itm.Employee = GetEmployee(itm.CasualLabour.EmpNo);
            itm.Event = GetEvent(itm.CasualLabour.EventId.ToInt());
            itm.RateDetails = GetRateDetails(itm.CasualLabour.RateCode, itm.CasualLabour.RateDetailCode, itm.CasualLabour.EmpType, itm.CasualLabour.RateType, itm.CasualLabour.SkillType);
            itm.Status = new StatusItem() { SubmitType = submitType };
            itm.Approvers = GetApprovers(itm.CasualLabour.CostCentreCode);
        }

        public ResultItem Calculate(CasualLabourItem itm)
        {
            return Calculate(itm.CasualLabour, itm.RateDetails);
        }

        /// <summary>
        /// Works out paid hours and pay from the record's time in and out. rate must not be null,
        /// because its Amount is read directly; the workflow callers turn the resulting exception
        /// into a Status -1 result.
        /// </summary>
        public virtual ResultItem Calculate(CasualLabourEntity casualLabour, RateDetailEntity rate)
        {
            // A time out that is not after the time in is treated as next day. For time in 22:00
            // and time out 06:00, 06:00 + 24h − 22:00 gives 8 hours. Equal times give 24 hours.
            double hrs = (casualLabour.TimeOut > casualLabour.TimeIn ? casualLabour.TimeOut.Value - casualLabour.TimeIn.Value : casualLabour.TimeOut.Value.Add(new TimeSpan(24, 0, 0)) - casualLabour.TimeIn.Value).TotalHours;
            // Only when the token setting is "1" are the deduct hours replaced from the configured
            // bands; otherwise the DeductHours already on the record is used.
            if (CasualLabourToken.AutoDeductOnSave == "1")
                casualLabour.DeductHours = GetDeductHrs(hrs);
            casualLabour.Rate = rate.Amount.ToDouble();
            // For 8 hours with 1 deduct hour at rate 12.50, NormalHours is 7 and NormalAmount is
            // 87.50; both are rounded to 2 places with halves away from zero.
            casualLabour.NormalHours = Math.Round(hrs - casualLabour.DeductHours.ToDouble(), 2, MidpointRounding.AwayFromZero);
            casualLabour.NormalAmount = Math.Round(casualLabour.NormalHours.ToDouble() * rate.Amount.ToDouble(), 2, MidpointRounding.AwayFromZero);
            // The five allowance amounts are added unrounded on top of NormalAmount.
            casualLabour.TotalAmount = casualLabour.NormalAmount.ToDouble() + casualLabour.Amount1.ToDouble() + casualLabour.Amount2.ToDouble() + casualLabour.Amount3.ToDouble() + casualLabour.Amount4.ToDouble() + casualLabour.Amount5.ToDouble();
            return new ResultItem() { Message = "No Action.", Status = 1 };
        }

        /// <summary>
        /// Picks deduct hours from two comma lists paired by position: hour thresholds in
        /// AutoDeductTotalHrs and the deduction for each in AutoDeductHrs. Either list empty means
        /// no deduction.
        /// </summary>
        public double GetDeductHrs(double? hrs)
        {
            double deductHrs = 0d;
            if (!string.IsNullOrEmpty(CasualLabourToken.AutoDeductTotalHrs) && !string.IsNullOrEmpty(CasualLabourToken.AutoDeductHrs))
            {
                string[] totalHrsArr = CasualLabourToken.AutoDeductTotalHrs.Split(',');
                string[] hrsArr = CasualLabourToken.AutoDeductHrs.Split(',');
                // Every threshold is checked, and each one met overwrites the result, so the last
                // match by position wins. With "5,9" and "0.5,1", 4 hours gives 0, 8 hours gives
                // 0.5 and 10 hours gives 1. A null hrs meets no threshold.
                for (int i = 0; i < totalHrsArr.Length; i++)
                {
                    if (hrs >= totalHrsArr[i].ToDouble()) 
                        deductHrs = hrsArr[i].ToDouble();
                }
            }
            else { deductHrs = 0; }
            return deductHrs;
        }

        private Tuple<List<string>, List<string>> PrepareCc(CasualLabourEntity request)
        {
            List<string> ccEmails = new List<string>();
            List<string> bccEmails = new List<string>();
            CcGroupParam par = new CcGroupParam()
            {
                Query = { EmpNo = request.EmpNo }
            };

            return Tuple.Create(GetEmails(ccEmails), GetEmails(bccEmails));
        }

        /// <summary>
        /// Turns a list of employee numbers into email addresses: it looks up each employee's
        /// EMAIL_AC_NO, skipping blanks, and returns an empty list for empty input.
        /// </summary>
        private List<string> GetEmails(List<string> empNos)
        {
            List<string> mails = new List<string>();
            if (empNos.Any())
            {
                EmpParam empPam = new EmpParam()
                {
                    Query = { InEmpNo = empNos }
                };
                DataTable dt = new EmpHandler(CredentialToken).Get(empPam);
                foreach (DataRow dr in dt.Rows)
                {
                    string mail = dr["EMAIL_AC_NO"].ToTrim();
                    if (!string.IsNullOrEmpty(mail)) mails.Add(mail);
                }

                // Entries that already contain "@" are kept as addresses in their own right, after
                // the looked-up ones.
                foreach (string noMail in empNos)
                {
                    if (noMail.Contains("@"))
                        mails.Add(noMail);
                }
            }
            return mails;
        }

        /// <summary>
        /// Fetches one employee through the shared employee handler.
        /// </summary>
        public Shared.Entities.EmpEntity GetEmployee(string empNo)
        {
            Shared.Handlers.EmpHandler hnd = new Shared.Handlers.EmpHandler(CredentialToken);
            return hnd.GetEntity(empNo);
        }

        /// <summary>
        /// Fetches the event with the given id.
        /// </summary>
        public EventEntity GetEvent(int eventId)
        {
            EventHandler hnd = new EventHandler(CredentialToken);
            EventParam par = new EventParam()
            {
                Query = { Id = eventId }
            };
            return hnd.GetEntity(par);
        }

        /// <summary>
        /// The shift is looked up by its own id together with its event id.
        /// </summary>
        public EventDetailEntity GetShift(int eventId, int shiftId)
        {
            EventDetailHandler hnd = new EventDetailHandler(CredentialToken);
            EventDetailParam par = new EventDetailParam()
            {
                Query =
                {
                    Id = shiftId,
                    LinkId = eventId
                }
            };
            return hnd.GetEntity(par);
        }

        /// <summary>
        /// Loads every rate detail under the rate code and picks the best match among them.
        /// </summary>
        public RateDetailEntity GetRateDetails(string rateCode, string rateDetailCode, string empType, string rateType, string skillType)
        {
            RateDetailParam par = new RateDetailParam()
            {
                Query = { RateCode = rateCode }
            };
            IEnumerable<RateDetailEntity> matches = new RateDetailHandler(CredentialToken).GetEntities(par);
            return GetRateDetails(matches, rateCode, rateDetailCode, empType, rateType, skillType);
        }

        /// <summary>
        /// Matches from most to least specific. It first needs detail code, employee type, rate
        /// type and skill type to match, then drops the skill type, then the rate type, then keeps
        /// only the detail code. The first match at the first level that has any wins, and null is
        /// returned when the detail code matches nothing.
        /// </summary>
        public RateDetailEntity GetRateDetails(IEnumerable<RateDetailEntity> ents, string rateCode, string rateDetailCode, string empType, string rateType, string skillType)
        {
            IEnumerable<RateDetailEntity> matches = ents.Where(e => e.Code == rateDetailCode && e.EmpType == empType && e.RateType == rateType && e.SkillType == skillType);
            if (matches.Any()) return matches.FirstOrDefault();
            else
            {
                matches = ents.Where(e => e.Code == rateDetailCode && e.EmpType == empType && e.RateType == rateType);
                if (matches.Any()) return matches.FirstOrDefault();
                else
                {
                    matches = ents.Where(e => e.Code == rateDetailCode && e.EmpType == empType);
                    if (matches.Any()) return matches.FirstOrDefault();
                    else
                    {
                        matches = ents.Where(e => e.Code == rateDetailCode);
                        if (matches.Any()) return matches.FirstOrDefault();
                        else return null;
                    }
                }
            }
        }

        #region Update
        /// <summary>
        /// Inserts the record and writes the id the handler returns back onto the entity, so later
        /// steps can refer to the new row.
        /// </summary>
        public ResultItem Insert(CasualLabourItem itm, bool audit = true)
        {
            CasualLabourHandler hnd = new CasualLabourHandler(CredentialToken);
            try
            {
                int hdId = hnd.InsertReturnId(itm.CasualLabour, audit);
                itm.CasualLabour.Id = hdId;
                return new ResultItem() { Message = "Record has been inserted.", Status = 1 };
            }
            catch (Exception ex)
            {
                return new ResultItem() { Message = ex.Message, Status = -1 };
            }
        }

        /// <summary>
        /// Writes the whole entity through the handler. A failure comes back as a Status -1 result
        /// with the exception message instead of being thrown.
        /// </summary>
        public ResultItem Update(CasualLabourItem itm, bool audit = true)
        {
            CasualLabourHandler hnd = new CasualLabourHandler(CredentialToken);
            try
            {
                hnd.Update(itm.CasualLabour, audit);
                return new ResultItem() { Message = "Record has been updated.", Status = 1 };
            }
            catch (Exception ex)
            {
                return new ResultItem() { Message = ex.Message, Status = -1 };
            }
        }

        /// <summary>
        /// Deletes by id alone; the entity passed to the handler carries nothing else.
        /// </summary>
        public ResultItem Delete(int id, bool audit = true)
        {
            CasualLabourHandler hnd = new CasualLabourHandler(CredentialToken);
            try
            {
                CasualLabourEntity ent = new CasualLabourEntity() { Id = id };
                hnd.Delete(ent, audit);
                return new ResultItem() { Message = "Record has been deleted.", Status = 1 };
            }
            catch (Exception ex)
            {
                return new ResultItem() { Message = ex.Message, Status = -1 };
            }
        }
        #endregion

        #region Routing
        /// <summary>
        /// Passes the workflow action to the approval manager under the current credential role.
        /// </summary>
        private ResultItem Route(CasualLabourItem itm, string action)
        {
            CasualLabourApprovalManager hm = new CasualLabourApprovalManager(CredentialToken);
            switch (action)
            {
                case "Submit":
                case "ReSubmit":
                    var q = hm.Submit(CredentialToken.Role, itm);

                    // If the submitter is the approver, or a member of the approver group, the
                    // submission is approved straight away, and the approval result is returned
                    // instead of the submit result.
                    return (itm.Approver.EmpNo == CredentialToken.EmpNo || (itm.Approver.Group != null && itm.Approver.Group.Exists(o => o.EmpNo == CredentialToken.EmpNo))) ? hm.Approve(CredentialToken.Role, itm) : q;
                case "Approve":
                    return hm.Approve(CredentialToken.Role, itm);
                case "Reject":
                    return hm.Reject(CredentialToken.Role, itm);
            }
            // Any action other than the four handled ones returns an empty result, whose Ok is
            // false.
            return new ResultItem();
        }
        #endregion

        /// <summary>
        /// Copies status and stage from itm.Status onto the record when they are set, then writes
        /// the record with audit.
        /// </summary>
        public ResultItem UpdateStatus(CasualLabourItem itm, string action = "", bool audit = true)
        {
            CasualLabourHandler hnd = new CasualLabourHandler(CredentialToken);
            try
            {
                CasualLabourEntity ent = itm.CasualLabour;
                if (!string.IsNullOrEmpty(itm.Status.Status))
                    ent.Status = itm.Status.Status;
                // The submit type is stored as the record type only for "Cancel"; any other submit
                // type leaves Type unchanged.
                if (itm.Status.SubmitType == "Cancel")
                    ent.Type = itm.Status.SubmitType;
                if (itm.Status.Stage.HasValue)
                    ent.Stage = itm.Status.Stage;
                // Both approving and rejecting record who acted and when.
                if (action == "Approve" || action == "Reject")
                {
                    ent.ApprovedBy = CredentialToken.UserId;
                    ent.ApprovedDateTime = DateTime.Now;
                }
                // The whole entity is written, so any other changes made to it earlier in the
                // workflow are saved here as well.
                hnd.Update(ent, true);
                return new ResultItem() { Message = "Record has been updated.", Status = 1 };
            }
            catch (Exception ex)
            {
                return new ResultItem() { Message = ex.Message, Status = -1 };
            }
        }

        #region Notification
        /// <summary>
        /// HR actions send nothing and report success.
        /// </summary>
        private ResultItem Notify(CasualLabourItem itm, string action)
        {
            if (IsHr) return new ResultItem() { Status = 1 };
            // These two checks match the self-approval in Route: when the submitter is the
            // approver, the notice sent is the one for an approval.
            if (action == "Submit")
                if (itm.Approver.EmpNo == CredentialToken.EmpNo || (itm.Approver.Group != null && itm.Approver.Group.Exists(o => o.EmpNo == CredentialToken.EmpNo)))
                    action = "Approve";
            if (action == "ReSubmit")
                if (itm.Approver.EmpNo == CredentialToken.EmpNo || (itm.Approver.Group != null && itm.Approver.Group.Exists(o => o.EmpNo == CredentialToken.EmpNo)))
                    action = "Approve";
            NotifyManager ntManager = new NotifyManager(CredentialToken);
            return ntManager.Notify(itm, action);

        }

        /// <summary>
        /// Sends a "Request" notification for each requisition id in turn. It stops at the first id
        /// with no data or the first failed notification and returns that result. With an empty
        /// list it returns a default ResultItem.
        /// </summary>
        public ResultItem NotifyRequisition(List<string> ids)
        {
            ResultItem rst = new ResultItem();
            NotifyManager ntManager = new NotifyManager(CredentialToken);
            RequisitionHandler hnd = new RequisitionHandler(CredentialToken);
            foreach (string i in ids)
            {
                RequisitionParam par = new RequisitionParam();

                // A non-numeric id throws here, and the exception is not caught in this method.
                par.Query.Id = int.Parse(i);
                DataTable result = hnd.Get(par);
                // A missing requisition sets Status -1 with a message and ends the loop; notices
                // already sent for earlier ids are not undone.
                if (result == null || result.Rows.Count <= 0)
                {
                    rst.Status = -1;
                    rst.Message = "Could not find requisition data.";
                    break;
                }
                RequisitionEntity requisiEnet = result.ToClass<RequisitionEntity>(false, true, false);

                CasualLabourItem casuaItem = new CasualLabourItem();

                // The notification takes a CasualLabourItem, so the requisition's fields are
                // copied onto a new one. Its EventId is the requisition's Id, cost centre and
                // location are blank, and the Event is empty.
                CasualLabourEntity casualEntity = new CasualLabourEntity()
                {
                    Id = int.Parse(i),
                    EmpNo = requisiEnet.EmpNo,
                    EventId = requisiEnet.Id,
                    Date = requisiEnet.Date,
                    CostCentreCode = "",
                    LocationCode = "",
                };
                casuaItem.CasualLabour = casualEntity;
                casuaItem.Requestion = requisiEnet;
                casuaItem.Event = new EventEntity();
                rst = ntManager.Notify(casuaItem, "Request");

                // The first failed notification ends the loop, and its result is returned.
                if (!rst.Ok)
                {
                    break;
                }

            }
            return rst;
        }

        #endregion

        /// <summary>
        /// Approvers come from routing with the cost centre as group code under the current role. A
        /// null approver list is returned as an empty list, so callers can enumerate it safely.
        /// </summary>
        public List<Approver> GetApprovers(string costCentre)
        {
            RouteItem ri = new RouteItem()
            {
                Role = CredentialToken.Role,
                GroupCode = costCentre,
                Module = "CasualLabour",
                FlowType = "casualLabour",
            };
            RouteManager rm = new RouteManager(CredentialToken, CasualLabourToken, ri);
            return rm.Approvers ?? new List<Approver>();
        }

        /// <summary>
        /// Writes an activity entry built from labelled record fields and returns the value from
        /// ActionManager.Insert.
        /// </summary>
        public int LogAction(string action, CasualLabourItem itm)
        {
            Dictionary<string, object> item = new Dictionary<string, object>()
            {
                { "Emp No", itm.CasualLabour.EmpNo },
                { "Emp Type", itm.CasualLabour.EmpType },
                { "Date", itm.CasualLabour.Date },
                { "Cost Centre", itm.CasualLabour.CostCentreCode },
                { "Location", itm.CasualLabour.LocationCode },
                { "Paid TimeIn", itm.CasualLabour.TimeIn },
                { "Paid TimeOut", itm.CasualLabour.TimeOut }
            };

            // Deductions, allowances and the adjustment remark are logged only when set, so an
            // unset one leaves no empty entry.
            if (itm.CasualLabour.DeductHours.HasValue) item.Add("Deduct Hour", itm.CasualLabour.DeductHours);
            if (itm.CasualLabour.Amount1.HasValue) item.Add("Meal Alw", itm.CasualLabour.Amount1);
            if (itm.CasualLabour.Amount2.HasValue) item.Add("Shift Alw", itm.CasualLabour.Amount2);
            if (itm.CasualLabour.Amount3.HasValue) item.Add("Transport Alw", itm.CasualLabour.Amount3);
            if (itm.CasualLabour.Amount4.HasValue) item.Add("Misc Alw", itm.CasualLabour.Amount4);
            if (itm.CasualLabour.Amount5.HasValue) item.Add("Other Alw", itm.CasualLabour.Amount5);
            if (itm.CasualLabour.Remark2 != null) item.Add("Adjustment Remark", itm.CasualLabour.Remark2);

            ActionManager actManager = new ActionManager(CredentialToken);
            return actManager.Insert(action, item);
        }
        /// <summary>
        /// Moves a record to another shift: it loads the shift by id and its event by the shift's
        /// LinkId, copies their company, cost centre and rate keys onto the record, and reprices
        /// it. A null or empty id does nothing and reports success.
        /// </summary>
        public ResultItem Assign(CasualLabourItem itm, string id)
        {
            if (string.IsNullOrEmpty(id))
                return new ResultItem() { Message = "No Action.", Status = 1 };
            try
            {
                // A shift that does not exist makes the LinkId read below throw, which is returned
                // as a Status -1 result.
                int shiftId = id.ToInt();
                EventDetailParam eventDetailpam = new EventDetailParam()
                {
                    Query = { Id = shiftId }
                };
                EventDetailEntity eventDetailEntity = new EventDetailHandler(CredentialToken).GetEntity(eventDetailpam);

                EventParam eventParam = new EventParam()
                {
                    Query = { Id = eventDetailEntity.LinkId }
                };
                EventEntity eventEntity = new EventHandler(CredentialToken).GetEntity(eventParam);
                CasualLabourEntity ent = itm.CasualLabour;
                string empType = itm.CasualLabour.EmpType;
                string skillType = itm.CasualLabour.SkillType;

                itm.Event = eventEntity;
                itm.Shift = eventDetailEntity;
                // The rate is matched with the shift's rate keys but the record's own employee and
                // skill type.
                itm.RateDetails = GetRateDetails(eventDetailEntity.RateCode, eventDetailEntity.RateDetailCode, itm.CasualLabour.EmpType, eventDetailEntity.RateType, itm.CasualLabour.SkillType);
                ent.EventId = eventEntity.Id;
                ent.ShiftId = shiftId;
                ent.CompanyCode = eventEntity.CompanyCode;
                ent.CostCentreCode = eventEntity.CostCentreCode;
                ent.EmpType = empType;
                ent.SkillType = skillType;
                ent.RateCode = eventDetailEntity.RateCode;
                ent.RateDetailCode = eventDetailEntity.RateDetailCode;
                ent.RateType = eventDetailEntity.RateType;
                ent.Rate = itm.RateDetails.Amount.ToDouble();
                // ent and itm.CasualLabour are the same object, so the new Rate is used with the
                // existing NormalHours: 7.5 hours at 10 gives 75. TotalAmount is then set to this
                // amount alone, without the allowances Calculate adds.
                ent.NormalAmount = Math.Round((itm.CasualLabour.NormalHours * itm.CasualLabour.Rate).ToDouble(), 2, MidpointRounding.AwayFromZero);
                ent.TotalAmount = ent.NormalAmount;
                CasualLabourHandler hnd = new CasualLabourHandler(CredentialToken);
                // The write is not audited, unlike the workflow writes.
                hnd.Update(ent, false);
                return new ResultItem() { Message = @"Record has been updated.", Status = 1 };
            }
            catch (Exception ex)
            {
                return new ResultItem() { Message = ex.Message, Status = -1 };
            }

        }
    }
}

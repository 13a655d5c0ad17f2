/*
 * Records casual-labour shift requisitions and turns badge scans at a security gate or a work
 * station into attendance rows, with pay, receipts and logs. Add runs Prepare to copy employee,
 * event, shift and rate data onto a requisition, validates it, then inserts it. Scan runs TryScan
 * to pick the requisition and attendance row that the scan time belongs to, then Prepare to load
 * the employee, event, shift and cost-centre code, then Process to apply the time-in or time-out
 * rules. Process reads settings from CasualLabourToken and, with AutoClocking on, can call TryScan
 * and Scan again to close one shift and open the next.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lorrerex.Misc;
using Lorrerex.Solution.CasualLabour.Entities;
using Lorrerex.Solution.CasualLabour.Handlers;
using Lorrerex.Solution.CasualLabour.Interfaces;
using Lorrerex.Solution.CasualLabour.Items;
using Lorrerex.Solution.CasualLabour.Params;
using Lorrerex.Solution.CasualLabour.Tokens;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;
using EmpParam = Lorrerex.Solution.CasualLabour.Params.EmpParam;
using EmploymentParam = Lorrerex.Solution.CasualLabour.Params.EmploymentParam;
using CodeParam = Lorrerex.Solution.CasualLabour.Params.CodeParam;

namespace Lorrerex.Solution.CasualLabour.Managers
{
    /// <summary>
    /// Each public call builds its own handlers from CredentialToken, so the only state carried
    /// between calls is what they write onto the RequisitionItem passed in.
    /// </summary>
    public class RequisitionManager : BaseHandler
    {
        #region constructors
        /// <summary>
        /// With this constructor no CasualLabourToken is given, so the scan methods, which read
        /// settings from it, may need the other constructor.
        /// </summary>
        public RequisitionManager(CredentialToken credentialToken) 
            : base(credentialToken)
        {
        }
        public RequisitionManager(CredentialToken credentialToken, CasualLabourToken casualLabourToken)
            : base(credentialToken, casualLabourToken)
        {
        }
        #endregion

        #region method&functions
        /// <summary>
        /// Returns a new item holding only the requisition found by id; Emp, Event, Shift and the
        /// rest stay unset.
        /// </summary>
        public RequisitionItem Retrieve(int id)
        {
            var itm = new RequisitionItem();

            var handler = new RequisitionHandler(CredentialToken);
            var param = new RequisitionParam { Query = { Id = id } };

            var entity = handler.GetEntity(param);
            itm.Requisition = entity;

            return itm;
        }

        /// <summary>
        /// Save always inserts through Add; it has no update path.
        /// </summary>
        public ResultItem Save(RequisitionItem itm,bool audit=true)
        {
            return Add(itm, audit);
        }

        /// <summary>
        /// Order matters: Prepare fills the derived fields that ValidateAdd checks and Insert
        /// stores. Any exception, including one from Prepare, comes back as an error result rather
        /// than being thrown.
        /// </summary>
        public ResultItem Add(RequisitionItem itm,bool audit=true)
        {
            try
            {
                Prepare(itm);

                var result = ValidateAdd(itm);
                if (!result.Ok)
                    return result;

                result = Insert(itm, audit);
                if (!result.Ok)
                    return result;

                return new ResultItem { Message = "Record has been saved.", Status = (int)ResultItem.Statuses.Ok };
            }
            catch (Exception e)
            {
                return new ResultItem { Message = e.Message, Status = (int)ResultItem.Statuses.Error };
            }
        }

        /// <summary>
        /// The validator is loaded at run time through LoadDll and used through IValidateManager.
        /// </summary>
        public ResultItem ValidateAdd(RequisitionItem itm)
        {
            var manager=(IValidateManager)new ValidateManager(CredentialToken).LoadDll();
            return manager.ValidateAdd(itm);
        }

        /// <summary>
        /// On success the new key is written back to itm.Requisition.Id so callers can use it at
        /// once.
        /// </summary>
        public ResultItem Insert(RequisitionItem itm,bool audit = true)
        {
            try
            {
                int id = InsertReturnId<RequisitionEntity>(itm.Requisition,null, audit);
                itm.Requisition.Id = id;

                return new ResultItem { Message = "Record has been inserted.", Status = (int)ResultItem.Statuses.Ok };
            }
            catch (Exception e)
            {
                return new ResultItem { Message = e.Message, Status = (int)ResultItem.Statuses.Error };
            }
        }

        /// <summary>
        /// With checkNric the value can match either the employee number or the IC number; with
        /// checkTerminationDate the date goes into the query's TerminationDate filter. When several
        /// rows match the last one wins, and an empty EmpEntity is returned instead of null when
        /// none do, so callers can read its fields without a null check.
        /// </summary>
        public EmpEntity GetEmp(string empNo, DateTime date, bool checkNric=false, bool checkTerminationDate=true)
        {
            var empParam = new EmpParam { 
                EmploymentParam = new EmploymentParam(),
                Child = new ChildItem()
            };

            if (checkNric)
                empParam.Query.EmpNoOrIcNo = empNo;
            else
                empParam.Query.EmpNo = empNo;

            if (checkTerminationDate)
                empParam.Query.TerminationDate = date;

            var emps = new EmpHandler(CredentialToken).GetEntities(empParam);
            return emps.Any() ? emps.Last() : new EmpEntity();
        }

        public EventEntity GetEvent(int? id)
        {
            return Find<EventEntity>(id);
        }

        public EventDetailEntity GetShift(int? id)
        {
            return Find<EventDetailEntity>(id);
        }

        /// <summary>
        /// Expects Requisition.EmpNo, Date, EventId and LinkId to be set, and Date must have a
        /// value. The rate is looked up by the shift's rate codes and type plus the employee's type
        /// and job level. Cost is Hour times Rate, e.g. 8 hours at 12.5 gives 100; when no rate
        /// detail is found Rate is null and the lifted multiplication makes Cost null too.
        /// </summary>
        public void Prepare(RequisitionItem itm)
        {
            itm.Emp = GetEmp(itm.Requisition.EmpNo, itm.Requisition.Date.Value);
            itm.Event = GetEvent(itm.Requisition.EventId);
            itm.Shift = GetShift(itm.Requisition.LinkId);
            itm.RateDetail = new CasualLabourManager(CredentialToken).GetRateDetails(
                itm.Shift.RateCode, itm.Shift.RateDetailCode, itm.Emp.EmpType, itm.Shift.RateType, itm.Emp.JobLevel);

            itm.Requisition.CardNo = itm.Emp.NewIc;
            itm.Requisition.EmpType = itm.Emp.EmpType;
            itm.Requisition.SkillType = itm.Emp.JobLevel;
            itm.Requisition.CompanyCode = itm.Event.CompanyCode;
            itm.Requisition.CostCentreCode = itm.Event.CostCentreCode;
            itm.Requisition.StartTime = itm.Shift.StartTime;
            itm.Requisition.EndTime = itm.Shift.EndTime;
            itm.Requisition.Hour = itm.Shift.Hour;
            itm.Requisition.Rate = itm.RateDetail?.Amount;
            itm.Requisition.Cost = itm.Requisition.Hour * itm.Requisition.Rate;
            itm.Requisition.CreatedDateTime = DateTime.Now;
        }

        /// <summary>
        /// userId and date are passed by ref into TryScan, which replaces date with the server time
        /// and userId with the employee number of the chosen requisition; Prepare and Process then
        /// use those values, and the caller sees the changed date.
        /// </summary>
        public ResultItem Scan(RequisitionItem itm, string userId, string cardNo, string location, ref DateTime date, bool manual = false, bool audit = false)
        {
            try
            {
                var result = TryScan(itm, ref userId, ref date, manual);
                if (!result.Ok)
                    return result;

                Prepare(itm, userId, date);

                result = Process(itm, userId, cardNo, location, date, manual, audit);
                return result;
            }
            catch (Exception e)
            {
                return new ResultItem { Message = e.Message, Status = (int)ResultItem.Statuses.Error };
            }
        }

        /// <summary>
        /// Picks the requisition and attendance row a scan belongs to and leaves them in
        /// itm.Requisition and itm.CasualLabour. The id argument removes one requisition from
        /// today's candidates so AutoClocking can look for a different shift. On success userId
        /// holds the requisition's EmpNo.
        /// </summary>
        public ResultItem TryScan(RequisitionItem itm, ref string userId, ref DateTime date, bool manual, int? id=null)
        {
            // The date passed in is replaced with the server clock, so every window test below
            // uses server time.
            date = GetServerDate(date, manual);

            // Looks up by employee number or IC and ignores termination, so a terminated employee
            // is still found and can be rejected below with the termination date.
            itm.Emp = GetEmp(userId, date, checkNric:true, checkTerminationDate:false);
            itm.Requisition = GetRequisition(userId, date);
            itm.CasualLabour = new CasualLabourEntity();

            // These profile checks run only when CheckEmployee is set; the requisition checks
            // below always run.
            if (CasualLabourToken.CheckEmployee)
            {
                if (itm.Emp == null || string.IsNullOrEmpty(itm.Emp.EmpNo))
                {
                    return new ResultItem { Message = CasualLabourToken.NoEmpProfileText, Status = (int)ResultItem.Statuses.Error };
                }
                if (!itm.Emp.Active)
                {
                    return new ResultItem { Message = $"Employee already terminated with effective from {itm.Emp.TerminationDate.Value.ToString("dd/MM/yyyy")}.", Status = (int)ResultItem.Statuses.Error };
                }
            }
            // HasEmp checks that any requisition exists for this card number, not only one for
            // today.
            if (!HasEmp(userId))
            {
                return new ResultItem { Message = CasualLabourToken.NoEmpFoundMsg, Status = (int)ResultItem.Statuses.Error };
            }

            if (!itm.Requisition.Id.HasValue)
            {
                return new ResultItem { Message = CasualLabourToken.NoEventFoundMsg, Status = (int)ResultItem.Statuses.Error };
            }

            // From here on requisitions and attendance are looked up by employee number, not by
            // the scanned card or IC value.
            userId = itm.Requisition.EmpNo;

            // The first lookup only proved that a requisition exists; the slot is cleared so the
            // date-window search below decides the result.
            itm.Requisition = new RequisitionEntity();

            var requisitions = GetRequisitions(userId, date);
            var casualLabours = GetCasualLabours(userId, date);

            if (id.HasValue)
            {
                requisitions.RemoveAll(o => o.Id == id.ToInt());
            }

            // Shifts that already have both a security time in and out are finished and are
            // dropped from the candidates.
            var linkIds = casualLabours.Where(o => o.SecurityTimeIn.HasValue && o.SecurityTimeOut.HasValue).Select(o => o.ShiftId).ToList();
            foreach (var linkId in linkIds)
            {
                requisitions.RemoveAll(o => o.LinkId == linkId.ToInt());
            }

            // Walks today's requisitions in date and start-time order. For a 22:00 to 06:00 shift
            // on day D the end is D+1 06:00, and with TimeOutInterval 60 a scan is accepted until
            // 07:00. A candidate whose attendance row is still open (no security time out) stops
            // the search; otherwise a later candidate can replace it.
            foreach (var requisition in requisitions)
            {
                var dtEnd = requisition.EndTime < requisition.StartTime ? requisition.Date.Value.AddDays(1) + requisition.EndTime.Value : requisition.Date.Value + requisition.EndTime.Value;
                if (date <= dtEnd.AddMinutes(CasualLabourToken.TimeOutInterval))
                {
                    itm.Requisition = requisition;
                    itm.CasualLabour = casualLabours.FirstOrDefault(o => o.EventId == requisition.EventId && o.ShiftId == requisition.LinkId) ?? new CasualLabourEntity();

                    if (itm.CasualLabour.SecurityTimeOut == null)
                        break;
                }
            }

            // Also checks yesterday so an overnight shift that started the day before can still be
            // closed after midnight; a match here overrides today's pick.
            var date2 = date.AddDays(-1).Date;
            var requisitions2 = GetRequisitions(userId, date2);
            var casualLabours2 = GetCasualLabours(userId, date2);
            // When yesterday has as many attendance rows as requisitions, the last of each is
            // paired. The pair is used while the scan is within TimeOutInterval after the shift
            // end, and, if the row already has a time out, only before TimeOutDuplicateInterval
            // after the end, so a repeated time-out scan can still reach it.
            if (requisitions2.Any() && casualLabours2.Any() && requisitions2.Count == casualLabours2.Count)
            {
                var requisition = requisitions2.Last();
                var casualLabour = casualLabours2.Last();

                DateTime dtEnd = requisition.Date.Value + requisition.EndTime.Value;
                if (requisition.EndTime < requisition.StartTime)
                    dtEnd = dtEnd.AddDays(1);

                if (date <= dtEnd.AddMinutes(CasualLabourToken.TimeOutInterval) && ((casualLabour.SecurityTimeOut == null) || (casualLabour.SecurityTimeOut != null && date < dtEnd.AddMinutes(CasualLabourToken.TimeOutDuplicateInterval))))
                {
                    itm.Requisition = requisition;
                    itm.CasualLabour = casualLabour;
                }
            }
            else if (requisitions2.Any())
            {
                var requisition = requisitions2.Last();

                var dtStart = requisition.Date.Value + requisition.StartTime.Value;
                var dtEnd = requisition.Date.Value.AddDays(1) + requisition.EndTime.Value;

                // Both window edges are offset forwards from the start and the end; the condition
                // also needs EndTime before StartTime, i.e. an overnight shift.
                if (requisition.EndTime < requisition.StartTime && date >= dtStart.AddMinutes(CasualLabourToken.TimeInInterval) && date <= dtEnd.AddMinutes(CasualLabourToken.TimeOutInterval))
                {
                    // Today's pick is kept so it can be restored if yesterday's shift already has
                    // an attendance row that falls outside its windows.
                    var requisition2 = itm.Requisition;
                    itm.Requisition = requisition;

                    // Attendance rows are looked up under the requisition's date, for this shift.
                    var casualLabours3 = GetCasualLabours(userId, requisition.Date.Value).Where(o => o.EventId == requisition.EventId && o.ShiftId == requisition.LinkId).ToList();
                    if (casualLabours3.Any())
                    {
                        var casualLabour = casualLabours3.Last();

                        // Same end as dtEnd above: the requisition date plus one day plus EndTime.
                        var dtEnd2 = (requisition.Date + requisition.EndTime).Value.AddDays(1);
                        if (date <= dtEnd2.AddMinutes(CasualLabourToken.TimeOutInterval) && ((casualLabour.SecurityTimeOut == null) || (casualLabour.SecurityTimeOut != null && date < dtEnd2.AddMinutes(CasualLabourToken.TimeOutDuplicateInterval))))
                        {
                            itm.CasualLabour = casualLabour;
                        }
                        else
                        {
                            itm.Requisition = requisition2;
                        }
                    }
                }
            }

            // Fails when neither today's nor yesterday's search found a requisition whose window
            // covers the scan time.
            if (!itm.Requisition.Id.HasValue)
            {
                return new ResultItem { Message = CasualLabourToken.NoEventFoundMsg, Status = (int)ResultItem.Statuses.Error };
            }

            return new ResultItem { Status = (int)ResultItem.Statuses.Ok };
        }

        /// <summary>
        /// Finds rate rows for the shift's rate codes, rate type and the requisition's employee
        /// type. With an employee loaded, a job level of SKILLED (any case) needs a row with
        /// SkillType "SKILLED"; any other level needs a row whose SkillType is an empty string.
        /// Without an employee the first row is taken. The chosen row is written to itm.RateDetail.
        /// </summary>
        public ResultItem ValidateRate(RequisitionItem itm)
        {
            var param = new RateDetailParam { Query = { RateCode = itm.Shift.RateCode, Code = itm.Shift.RateDetailCode, EmpType = itm.Requisition.EmpType, RateType = itm.Shift.RateType } };
            var rateDetails = new RateDetailHandler(CredentialToken).GetEntities(param).ToList();
            if (rateDetails.Count == 0)
            {
                var msg = "Event rate is not found.";
                // An empty EmpType is reported because it is part of the rate query and is a
                // likely reason for no match.
                if (string.IsNullOrEmpty(itm.Requisition.EmpType))
                    msg += " Emp Type is empty.";

                return new ResultItem { Message = msg, Status = (int)ResultItem.Statuses.Error };
            }
            else
            {
                if (rateDetails.Count > 0 && itm.Emp != null)
                {
                    if (!string.IsNullOrEmpty(itm.Emp.JobLevel) && itm.Emp.JobLevel.ToUpper().Equals("SKILLED"))
                    {
                        var rateDetail = rateDetails.Find(o => o.SkillType == "SKILLED");
                        if (rateDetail == null)
                        {
                            return new ResultItem { Message = "Event rate is not found for skilled employee.", Status = (int)ResultItem.Statuses.Error };
                        }
                        else
                        {
                            itm.RateDetail = rateDetail;
                            return new ResultItem { Status = (int)ResultItem.Statuses.Ok };
                        }
                    }
                    else
                    {
                        var rateDetail = rateDetails.Find(o => o.SkillType == "");
                        if (rateDetail == null)
                        {
                            return new ResultItem { Message = "Event rate is not found for non-skilled employee.", Status = (int)ResultItem.Statuses.Error };
                        }
                        else
                        {
                            itm.RateDetail = rateDetail;
                            return new ResultItem { Status = (int)ResultItem.Statuses.Ok };
                        }
                    }
                }
                else
                {
                    itm.RateDetail = rateDetails[0];
                    return new ResultItem { Status = (int)ResultItem.Statuses.Ok };
                }
            }
        }

        /// <summary>
        /// True when any requisition row exists for this card number, whatever its date.
        /// </summary>
        public bool HasEmp(string userId)
        {
            var param = new RequisitionParam { Query = { EmpCardNo = userId } };
            var dt = new RequisitionHandler(CredentialToken).Get(param);
            return dt.Rows.Count != 0;
        }

        /// <summary>
        /// Both arguments are ignored; the result is always the current local clock.
        /// </summary>
        public DateTime GetServerDate(DateTime date, bool manual)
        {
            return DateTime.Now;
        }

        /// <summary>
        /// Prepare calls this with category "CST" and the requisition's cost-centre code; Process
        /// reads the result's Clocks value.
        /// </summary>
        public CodeEntity GetCode(string category, string code)
        {
            var param = new CodeParam { Query = { Code = code, Category = category } };
            var item = new CodeHandler(CredentialToken).GetEntity(param);
            return item;
        }

        /// <summary>
        /// Returns the requisition a scanned card most likely refers to. Yesterday is searched
        /// first, for an overnight shift that has an attendance row with a security time in but no
        /// time out, or an overnight shift with no attendance rows that day; the last such row
        /// wins. Then today's requisitions are tried in start-time order.
        /// </summary>
        public RequisitionEntity GetRequisition(string userId, DateTime date)
        {
            var rHandler = new RequisitionHandler(CredentialToken);
            var cHandler = new CasualLabourHandler(CredentialToken);

            var e = new RequisitionEntity();

            var date2 = date.AddDays(-1);
            var param = new RequisitionParam { Query = { EmpCardNo = userId, Date = date2.Date }, OrderBy = RequisitionParam.OrderBys.Date_StartTime };
            var entities = rHandler.GetEntities(param).ToList();
            if (entities.Count > 0)
            {
                foreach (var entity in entities)
                {
                    // Attendance rows are fetched for the employee and date, not for this shift,
                    // so a row from another shift on the same day can also match.
                    var entities2 = cHandler.GetEntities(new CasualLabourParam { Query = { EmpNo = entity.EmpNo, Date = entity.Date } }).ToList();
                    if (entities2.Count > 0)
                    {
                        foreach (var entity2 in entities2)
                        {
                            if ((entity2.SecurityTimeIn.HasValue && !entity2.SecurityTimeOut.HasValue) && entity.EndTime < entity.StartTime)
                                e = entity;
                        }
                    }
                    else if (entity.EndTime < entity.StartTime) //overnight shift
                    {
                        e = entity;
                    }
                }

                if (e.Id.HasValue) return e;
            }

            param.Query.Date = date.Date;

            entities = rHandler.GetEntities(param).ToList();
            if (entities.Count > 0)
            {
                // The first of today's requisitions that matches is returned: either the employee
                // has no attendance rows that day, or a row is open, or a closed row's TimeOut is
                // before this requisition's StartTime, meaning the shift comes after work already
                // finished.
                foreach (var entity in entities)
                {
                    var entities2 = cHandler.GetEntities(new CasualLabourParam { Query = { EmpNo = entity.EmpNo, Date = entity.Date } }).ToList();
                    if (entities2.Count > 0)
                    {
                        foreach (var entity2 in entities2)
                        {
                            if ((entity2.SecurityTimeIn.HasValue && !entity2.SecurityTimeOut.HasValue))
                                e = entity;
                            else if (entity2.SecurityTimeIn.HasValue && entity2.SecurityTimeOut.HasValue && entity.StartTime > entity2.TimeOut)
                                e = entity;
                        }
                    }
                    else
                    {
                        e = entity;
                    }

                    if (e.Id.HasValue) return e;
                }
            }

            // When nothing matched, returns whatever the handler gives for today's query with the
            // card filter; TryScan treats a missing Id as no event found.
            return rHandler.GetEntity(param);
        }

        /// <summary>
        /// Queried by employee number and date and ordered by date then start time; TryScan's
        /// window search relies on this order.
        /// </summary>
        public List<RequisitionEntity> GetRequisitions(string userId, DateTime date)
        {
            var param = new RequisitionParam { Query = { EmpNo = userId, Date = date.Date } 
                , Emp = new Shared.Items.EmpItem(), OrderBy = RequisitionParam.OrderBys.Date_StartTime };
            var handler = new RequisitionHandler(CredentialToken);
            var entities = handler.GetEntities(param).ToList();
            return entities;
        }

        /// <summary>
        /// Ordered by Id, so Last() in TryScan picks the row placed last by that ordering.
        /// </summary>
        public List<CasualLabourEntity> GetCasualLabours(string userId, DateTime date)
        {
            var param = new CasualLabourParam { Query = { EmpNo = userId, Date = date.Date }, OrderBy = CasualLabourParam.OrderBys.Id };
            var handler = new CasualLabourHandler(CredentialToken);
            var entities = handler.GetEntities(param).ToList();
            return entities;
        }

        /// <summary>
        /// Runs after TryScan, so Requisition holds the chosen shift and userId holds its employee
        /// number. This lookup applies the termination filter, unlike the one in TryScan. It sets
        /// the photo, event, shift and cost-centre code that Process reads.
        /// </summary>
        public void Prepare(RequisitionItem itm, string userId, DateTime date)
        {
            itm.Emp = GetEmp(userId, date, false, true);
            itm.Emp.Photo = GetEmpPhoto(itm.Emp.EmpNo);
            itm.Event = GetEvent(itm.Requisition.EventId);
            itm.Shift = GetShift(itm.Requisition.LinkId);
            itm.Code = GetCode("CST", itm.Requisition.CostCentreCode);
        }

        /// <summary>
        /// Applies one scan at "Security" or "WorkStation" to itm.CasualLabour and returns Ok with
        /// an optional Remark, or an error. Any other location is accepted with nothing changed.
        /// </summary>
        public ResultItem Process(RequisitionItem itm, string userId, string cardNo, string location, DateTime date, bool manual, bool audit = true)
        {
            var result = new ResultItem();

            // All times are joined to their stored dates. timeInDt is taken here, before any
            // branch changes TimeIn, and later feeds the hours calculation.
            var reqStartDt = itm.Requisition.Date.ToDateTime() + itm.Requisition.StartTime.ToTime();
            var reqEndDt = itm.Requisition.Date.ToDateTime() + itm.Requisition.EndTime.ToTime();
            var timeInDt = itm.CasualLabour.Date.ToDateTime() + itm.CasualLabour.TimeIn.ToTime();
            var timeOutDt = itm.CasualLabour.Date.ToDateTime() + itm.CasualLabour.TimeOut.ToTime();
            var securityTimeInDt = itm.CasualLabour.Date.ToDateTime() + itm.CasualLabour.SecurityTimeIn.ToTime();
            var securityTimeOutDt = itm.CasualLabour.Date.ToDateTime() + itm.CasualLabour.SecurityTimeOut.ToTime();
            var workStationTimeInDt = itm.CasualLabour.Date.ToDateTime() + itm.CasualLabour.WorkStationTimeIn.ToTime();
            var workStationTimeOutDt = itm.CasualLabour.Date.ToDateTime() + itm.CasualLabour.WorkStationTimeOut.ToTime();

            // For an overnight shift every end and time-out value moves to the next day, e.g.
            // 22:00 to 06:00 on day D ends at D+1 06:00.
            if (itm.Requisition.EndTime < itm.Requisition.StartTime) //overnight shift
            {
                reqEndDt = reqEndDt.AddDays(1);
                timeOutDt = timeOutDt.AddDays(1);
                securityTimeOutDt = securityTimeOutDt.AddDays(1);
                workStationTimeOutDt = workStationTimeOutDt.AddDays(1);
            }

            if (location == "Security")
            {
                // First security scan: creates the attendance row.
                if (itm.CasualLabour.SecurityTimeIn == null)
                {
                    // Scans before start plus TimeInGrace+1 minutes are paid from the shift start;
                    // later ones use the rounded scan time. With start 08:00 and grace 5, a scan
                    // at 08:05 is paid from 08:00, while 08:07 with a round of 15 is paid from
                    // 08:15.
                    var timeIn = date < reqStartDt.AddMinutes(CasualLabourToken.TimeInGrace + 1) ? reqStartDt.ToTime() : GetRoundTime(date, CasualLabourToken.TimeInRound);
                    var timeInInterval = reqStartDt.AddMinutes(-CasualLabourToken.TimeInInterval);

                    // A time in is refused once the shift has ended, and also earlier than
                    // TimeInInterval minutes before the start.
                    if (date >= reqEndDt)
                        return new ResultItem { Message = CasualLabourToken.EventExpiredMsg, Status = (int)ResultItem.Statuses.Error };

                    if (date < timeInInterval)
                        return new ResultItem { Message = CasualLabourToken.EarlyInMsg, Status = (int)ResultItem.Statuses.Error };

                    if (date >= timeInInterval && date < reqStartDt.AddMinutes(CasualLabourToken.TimeInGrace + 1))
                        result.Remark = CasualLabourToken.TimeInIntervalMsg;

                    if (date >= reqStartDt.AddMinutes(CasualLabourToken.TimeInGrace + 1))
                        result.Remark = CasualLabourToken.LateInMsg;

                    // Minutes are floored, which drops seconds from stored times; the work-station
                    // time in starts equal to the security time in, and the WorkStation branch
                    // uses that equality to spot its first scan.
                    itm.CasualLabour.TimeIn = TimeSpan.FromMinutes(Math.Floor(timeIn.TotalMinutes));
                    itm.CasualLabour.SecurityTimeIn = TimeSpan.FromMinutes(Math.Floor(date.ToTime().TotalMinutes));
                    itm.CasualLabour.WorkStationTimeIn = itm.CasualLabour.SecurityTimeIn;
                    itm.CasualLabour.EventId = itm.Requisition.EventId;
                    itm.CasualLabour.ShiftId = itm.Requisition.LinkId;
                    itm.CasualLabour.CompanyCode = itm.Requisition.CompanyCode;
                    itm.CasualLabour.CostCentreCode = itm.Requisition.CostCentreCode;
                    itm.CasualLabour.Date = itm.Requisition.Date;
                    itm.CasualLabour.EmpNo = itm.Requisition.EmpNo;
                    itm.CasualLabour.EmpType = itm.Requisition.EmpType;
                    itm.CasualLabour.SkillType = itm.Requisition.SkillType;
                    // A card number sent with the scan is stored, and always is when the scanner
                    // item's CardNo is "Scan"; otherwise the requisition's card number is copied.
                    itm.CasualLabour.CardNo = (base.ScannerItem.CardNo == "Scan" || !string.IsNullOrEmpty(cardNo)) ? cardNo : itm.Requisition.CardNo;
                    itm.CasualLabour.Rate = itm.Requisition.Rate;
                    itm.CasualLabour.DepartmentCode = itm.Event.DepartmentCode;
                    itm.CasualLabour.LocationCode = itm.Event.LocationCode;
                    itm.CasualLabour.RateCode = itm.Shift.RateCode;
                    itm.CasualLabour.RateDetailCode = itm.Shift.RateDetailCode;
                    itm.CasualLabour.RateType = itm.Shift.RateType;

                    if (CasualLabourToken.PrintReceipt == (int)CasualLabourTokenItem.PrintReceiptTypes.TimeIn)
                    {
                        // With PrintReceiptDate "1" the receipt is numbered under the shift date,
                        // otherwise under the scan date, which can differ for overnight shifts.
                        itm.CasualLabour.ReceiptNo = GenerateReceiptNo(CasualLabourToken.PrintReceiptDate == "1" ? itm.CasualLabour.Date.Value : date);
                        result.Remark = $"{result.Remark}[{itm.CasualLabour.ReceiptNo}]";
                    }

                    var insertResult = InsertCasualLabour(itm, audit);
                    if (!insertResult.Ok)
                        return insertResult;

                    // The scanned card is also written back to the requisition so later lookups by
                    // card number find it.
                    if (base.ScannerItem.CardNo == "Scan" || !string.IsNullOrEmpty(cardNo))
                    {
                        itm.Requisition.CardNo = cardNo;
                        Update(itm, audit);
                    }
                }
                else
                {
                    // A second security scan within TimeInDuplicateInterval of the first either
                    // replaces the time in (TimeInOverWrite) or is refused.
                    if (itm.CasualLabour.SecurityTimeIn != null && date < securityTimeInDt.AddMinutes(CasualLabourToken.TimeInDuplicateInterval))
                    {
                        if (CasualLabourToken.TimeInOverWrite)
                        {
                            var timeIn2 = date < reqStartDt.AddMinutes(CasualLabourToken.TimeInGrace + 1) ? reqStartDt.ToTime() : GetRoundTime(date, CasualLabourToken.TimeInRound);
                            var timeInInterval = reqStartDt.AddMinutes(-CasualLabourToken.TimeInInterval);

                            if (date >= timeInInterval && date < reqStartDt.AddMinutes(CasualLabourToken.TimeInGrace + 1))
                                result.Remark = CasualLabourToken.TimeInIntervalMsg;

                            if (date >= reqStartDt.AddMinutes(CasualLabourToken.TimeInGrace + 1))
                                result.Remark = CasualLabourToken.LateInMsg;

                            itm.CasualLabour.TimeIn = TimeSpan.FromMinutes(Math.Floor(timeIn2.TotalMinutes));
                            itm.CasualLabour.SecurityTimeIn = TimeSpan.FromMinutes(Math.Floor(date.ToTime().TotalMinutes));
                            itm.CasualLabour.WorkStationTimeIn = itm.CasualLabour.SecurityTimeIn;

                            UpdateCasualLabour(itm, audit);
                        }
                        else
                        {
                            return new ResultItem { Message = CasualLabourToken.TimeInDuplicateIntervalMsg, Status = (int)ResultItem.Statuses.Error };
                        }
                    }
                    else
                    {
                        // Security time out. When WorkStationPriorMsg is set, the work station
                        // must have clocked out first; with CheckClocks "1" this applies only to
                        // cost centres whose Clocks is Internal.
                        if (itm.CasualLabour.SecurityTimeOut == null)
                        {
                            if (!string.IsNullOrEmpty(CasualLabourToken.WorkStationPriorMsg) && itm.CasualLabour.WorkStationTimeOut == null)
                            {
                                if (CasualLabourToken.CheckClocks == "1")
                                {
                                    if (itm.Code.Clocks == (int)CodeEntity.ClockTypes.Internal)
                                    {
                                        return new ResultItem { Message = CasualLabourToken.WorkStationPriorMsg, Status = (int)ResultItem.Statuses.Error };
                                    }
                                }
                                else
                                {
                                    return new ResultItem { Message = CasualLabourToken.WorkStationPriorMsg, Status = (int)ResultItem.Statuses.Error };
                                }

                            }

                            // A scan at or after end minus TimeOutGrace is paid to the shift end;
                            // earlier ones use the rounded scan time. A TimeOut already set by the
                            // work station takes priority over both.
                            var timeOut = date >= reqEndDt.AddMinutes(-CasualLabourToken.TimeOutGrace) ? reqEndDt.ToTime() : GetRoundTime(date, CasualLabourToken.TimeOutRound);
                            timeOut = itm.CasualLabour.TimeOut != null ? itm.CasualLabour.TimeOut.Value : timeOut;

                            itm.CasualLabour.TimeOut = TimeSpan.FromMinutes(Math.Floor(timeOut.TotalMinutes));
                            itm.CasualLabour.SecurityTimeOut = TimeSpan.FromMinutes(Math.Floor(date.ToTime().TotalMinutes));
                            itm.CasualLabour.WorkStationTimeOut = itm.CasualLabour.WorkStationTimeOut ?? itm.CasualLabour.SecurityTimeOut;

                            // Hours run from the paid time in to the paid time out; the deduction
                            // comes from the AutoDeduct settings, and the loaded
                            // ICasualLabourManager then calculates pay from the row's Rate.
                            double hrs = GetHours(itm.CasualLabour.TimeOut.ToTime(), timeInDt);
                            itm.CasualLabour.DeductHours = GetDeductHrs(hrs);

                            var manager = (ICasualLabourManager)new CasualLabourManager(CredentialToken).LoadDll(CasualLabourToken);
                            manager.Calculate(itm.CasualLabour, new RateDetailEntity { Amount = itm.CasualLabour.Rate });

                            if (CasualLabourToken.PrintReceipt == (int)CasualLabourTokenItem.PrintReceiptTypes.TimeOut)
                            {
                                itm.CasualLabour.ReceiptNo = GenerateReceiptNo(CasualLabourToken.PrintReceiptDate == "1" ? itm.CasualLabour.Date.Value : date);
                                result.Remark = $"{result.Remark}[{itm.CasualLabour.ReceiptNo}]";
                            }

                            var updateResult = UpdateCasualLabour(itm, audit);
                            if (!updateResult.Ok)
                                return updateResult;
                        }
                        else
                        {
                            // A repeat within TimeOutDuplicateInterval of the security time out is
                            // rewritten if TimeOutOverWrite is set. Because TimeOut was set at the
                            // first time out, it is kept; only SecurityTimeOut and the pay
                            // recalculation change. Later scans are refused.
                            if (itm.CasualLabour.SecurityTimeOut != null && date < securityTimeOutDt.AddMinutes(CasualLabourToken.TimeOutDuplicateInterval))
                            {
                                if (CasualLabourToken.TimeOutOverWrite)
                                {
                                    var timeOut = date >= reqEndDt.AddMinutes(-CasualLabourToken.TimeOutGrace.ToInt()) ? reqEndDt.ToTime() : GetRoundTime(date, CasualLabourToken.TimeOutRound.ToInt());
                                    timeOut = itm.CasualLabour.TimeOut != null ? itm.CasualLabour.TimeOut.Value : timeOut;

                                    itm.CasualLabour.TimeOut = TimeSpan.FromMinutes(Math.Floor(timeOut.TotalMinutes));
                                    itm.CasualLabour.SecurityTimeOut = TimeSpan.FromMinutes(Math.Floor(date.ToTime().TotalMinutes));
                                    itm.CasualLabour.WorkStationTimeOut = itm.CasualLabour.WorkStationTimeOut ?? itm.CasualLabour.SecurityTimeOut;

                                    double hrs = GetHours(itm.CasualLabour.TimeOut.ToTime(), timeInDt);
                                    itm.CasualLabour.DeductHours = GetDeductHrs(hrs);

                                    var manager = (ICasualLabourManager)new CasualLabourManager(CredentialToken).LoadDll(CasualLabourToken);
                                    manager.Calculate(itm.CasualLabour, new RateDetailEntity { Amount = itm.CasualLabour.Rate });

                                    UpdateCasualLabour(itm, audit);
                                }
                                else
                                {
                                    return new ResultItem { Message = CasualLabourToken.TimeOutDuplicateIntervalMsg, Status = (int)ResultItem.Statuses.Error };
                                }
                            }
                            else
                            {
                                return new ResultItem { Message = "Invalid Time In and Time Out.", Status = (int)ResultItem.Statuses.Error };
                            }
                        }
                    }
                }
            }

            // Work-station scans need a security time in first.
            if (location == "WorkStation")
            {
                if (itm.CasualLabour.SecurityTimeIn == null)
                {
                    return new ResultItem { Message = CasualLabourToken.GuardHousePriorMsg, Status = (int)ResultItem.Statuses.Error };
                }

                // Equal security and work-station times with no Second mean the work station has
                // not clocked in yet; this first scan moves the paid TimeIn to the work-station
                // scan and records its seconds in Second so the case is not taken again.
                if (itm.CasualLabour.SecurityTimeIn == itm.CasualLabour.WorkStationTimeIn && itm.CasualLabour.Second == null)
                {
                    var workStationTimeIn = date < reqStartDt.AddMinutes(CasualLabourToken.TimeInGrace + 1) ? reqStartDt.ToTime() : GetRoundTime(date, CasualLabourToken.TimeInRound);

                    if (date >= reqStartDt.AddMinutes(CasualLabourToken.TimeInGrace + 1))
                        result.Remark = CasualLabourToken.LateInMsg;

                    itm.CasualLabour.TimeIn = TimeSpan.FromMinutes(Math.Floor(workStationTimeIn.TotalMinutes));
                    itm.CasualLabour.WorkStationTimeIn = TimeSpan.FromMinutes(Math.Floor(date.ToTime().TotalMinutes));
                    itm.CasualLabour.Second = date.ToTime().Seconds;

                    UpdateCasualLabour(itm, audit);
                }
                else
                {
                    // A repeat within TimeInDuplicateInterval of the work-station time in is
                    // rewritten or refused, as at security.
                    if (itm.CasualLabour.WorkStationTimeIn != null && date < workStationTimeInDt.AddMinutes(CasualLabourToken.TimeInDuplicateInterval))
                    {
                        if (CasualLabourToken.TimeInOverWrite)
                        {
                            var workStationTimeIn = date < reqStartDt.AddMinutes(CasualLabourToken.TimeInGrace + 1) ? reqStartDt.ToTime() : GetRoundTime(date, CasualLabourToken.TimeInRound);

                            if (date >= reqStartDt.AddMinutes(CasualLabourToken.TimeInGrace + 1))
                                result.Remark = CasualLabourToken.LateInMsg;

                            itm.CasualLabour.TimeIn = TimeSpan.FromMinutes(Math.Floor(workStationTimeIn.TotalMinutes));
                            itm.CasualLabour.WorkStationTimeIn = TimeSpan.FromMinutes(Math.Floor(date.ToTime().TotalMinutes));

                            UpdateCasualLabour(itm, audit);
                        }
                        else
                        {
                            return new ResultItem { Message = CasualLabourToken.TimeInDuplicateIntervalMsg, Status = (int)ResultItem.Statuses.Error };
                        }
                    }
                    else
                    {
                        if (itm.CasualLabour.WorkStationTimeOut == null)
                        {
                            // Work-station time out sets the paid TimeOut, which the later
                            // security time out keeps.
                            var workStationTimeOut = date >= reqEndDt.AddMinutes(-CasualLabourToken.TimeOutGrace) ? reqEndDt.ToTime() : GetRoundTime(date, CasualLabourToken.TimeOutRound);

                            itm.CasualLabour.TimeOut = TimeSpan.FromMinutes(Math.Floor(workStationTimeOut.TotalMinutes));
                            itm.CasualLabour.WorkStationTimeOut = TimeSpan.FromMinutes(Math.Floor(date.ToTime().TotalMinutes));

                            UpdateCasualLabour(itm, audit);

                            // With AutoClocking, a copy of the item is searched for a different
                            // requisition that the scan time falls in, leaving out the current
                            // one. If one is found, two security scans run on itm: the first
                            // closes the current shift at security, and the second is routed by
                            // TryScan to the next shift and records its time in.
                            if (CasualLabourToken.AutoClocking)
                            {
                                var itm2 = new RequisitionItem();
                                Extensions.CopyValue(itm2, itm);
                                itm2.CasualLabour = new CasualLabourEntity();
                                itm2.Requisition = new RequisitionEntity();

                                if (TryScan(itm2, ref userId, ref date, manual, itm.Requisition.Id).Ok && itm.Requisition.Id != itm2.Requisition.Id)
                                {
                                    var guardhouse1 = Scan(itm, userId, itm.Requisition.CardNo, "Security", ref date, manual);
                                    var guardhouse2 = Scan(itm, userId, itm.Requisition.CardNo, "Security", ref date, manual);

                                    if (guardhouse1.Ok)
                                    {
                                        result.Remark += "Time Out Work Station and Guard House is captured. ";
                                    }

                                    if (guardhouse2.Ok)
                                    {
                                        result.Remark += "Time In Guard House is captured. ";
                                    }
                                }
                            }
                        }
                        else
                        {
                            // A repeat at or within TimeOutDuplicateInterval of the work-station
                            // time out is rewritten if TimeOutOverWrite is set, otherwise refused;
                            // later scans get the invalid message.
                            if (itm.CasualLabour.WorkStationTimeOut != null && date <= workStationTimeOutDt.AddMinutes(CasualLabourToken.TimeOutDuplicateInterval))
                            {
                                if (CasualLabourToken.TimeOutOverWrite)
                                {
                                    var workStationTimeOut = date >= reqEndDt.AddMinutes(-CasualLabourToken.TimeOutGrace) ? reqEndDt.ToTime() : GetRoundTime(date, CasualLabourToken.TimeOutRound);

                                    itm.CasualLabour.TimeOut = TimeSpan.FromMinutes(Math.Floor(workStationTimeOut.TotalMinutes));
                                    itm.CasualLabour.WorkStationTimeOut = TimeSpan.FromMinutes(Math.Floor(date.ToTime().TotalMinutes));
                                    UpdateCasualLabour(itm, true);
                                }
                                else
                                {
                                    return new ResultItem { Message = CasualLabourToken.TimeOutDuplicateIntervalMsg, Status = (int)ResultItem.Statuses.Error };
                                }
                            }
                            else
                            {
                                return new ResultItem { Message = "Invalid Time In and Time Out.", Status = (int)ResultItem.Statuses.Error };
                            }
                        }
                    }
                }
            }

            result.Status = (int)ResultItem.Statuses.Ok;
            return result;
        }

        /// <summary>
        /// A positive value rounds up, a negative one rounds down, and zero keeps the time of day
        /// as it is; seconds are not changed.
        /// </summary>
        public TimeSpan GetRoundTime(DateTime dt, int minutes)
        {
            return minutes > 0 ? RoundUpMinute(dt, minutes).ToTime() : minutes < 0 ? RoundDownMinute(dt, minutes).ToTime() : dt.ToTime();
        }

        /// <summary>
        /// Adds the minutes left to reach the next step counted from the hour, e.g. 10:40 with 15
        /// adds 20 % 15 = 5 to give 10:45, and 10:52 adds 8 to give 11:00. A minute already on a
        /// step adds nothing.
        /// </summary>
        public DateTime RoundUpMinute(DateTime dt, int minutes)
        {
            return dt.AddMinutes((60 - dt.Minute) % minutes);
        }

        /// <summary>
        /// C# remainder takes the sign of the dividend, so a negative step still gives a positive
        /// remainder; 10:52 with -15 subtracts 7 to give 10:45.
        /// </summary>
        public DateTime RoundDownMinute(DateTime dt, int minutes)
        {
            return dt.AddMinutes(-(dt.Minute % minutes));
        }

        /// <summary>
        /// Takes the highest receipt value stored for the date (ddMMyy), adds one and pads it with
        /// zeros to three digits: a stored 6 gives "ddMMyy-007"; four or more digits are left as
        /// they are.
        /// </summary>
        public string GenerateReceiptNo(DateTime date)
        {
            var param = new CasualLabourParam { Field = CasualLabourParam.Fields.MaxReceiptField, Query = { ReceiptDate = date.ToString("ddMMyy") } };
            var entity = new CasualLabourHandler(CredentialToken).GetEntity(param, false);

            double rNo = entity.ReceiptNo.ToDouble();
            rNo = rNo + 1;

            string fString = "";
            if (rNo.ToTrim().Length < 4)
            {
                var loop = 3 - rNo.ToTrim().Length;

                for (int i = 0; i < loop; i++)
                {
                    fString += "0";
                }
            }

            return $"{date.ToString("ddMMyy")}-{fString}{rNo.ToTrim()}";
        }

        /// <summary>
        /// Returns the employee number of the requisition GetRequisition would pick for this card
        /// and date.
        /// </summary>
        public string GetRequisitionEmp(string userId, DateTime date)
        {
            var e = GetRequisition(userId, date);
            return e?.EmpNo;
        }

        /// <summary>
        /// The new attendance key is written back so later updates in Process and the log's LinkId
        /// point at this row.
        /// </summary>
        public ResultItem InsertCasualLabour(RequisitionItem itm, bool audit = true)
        {
            try
            {
                var handler = new CasualLabourHandler(CredentialToken);
                int id = handler.InsertReturnId(itm.CasualLabour, audit);
                itm.CasualLabour.Id = id;

                return new ResultItem { Message = "Record has been inserted.", Status = (int)ResultItem.Statuses.Ok };
            }
            catch (Exception e)
            {
                return new ResultItem { Message = e.Message, Status = (int)ResultItem.Statuses.Error };
            }
        }

        /// <summary>
        /// Writes itm.Requisition back; Process calls it to store a scanned card number.
        /// </summary>
        public ResultItem Update(RequisitionItem itm,bool audit=true)
        {
            try
            {
                var handler = new RequisitionHandler(CredentialToken);
                handler.Update(itm.Requisition, audit);

                return new ResultItem { Message = "Record has been updated.", Status = (int)ResultItem.Statuses.Ok };
            }
            catch (Exception e)
            {
                return new ResultItem { Message = e.Message, Status = (int)ResultItem.Statuses.Error };
            }
        }

        /// <summary>
        /// Writes itm.CasualLabour back; exceptions become an error result, which most calls in
        /// Process do not check.
        /// </summary>
        public ResultItem UpdateCasualLabour(RequisitionItem itm,bool audit=true)
        {
            try
            {
                var handler = new CasualLabourHandler(CredentialToken);
                handler.Update(itm.CasualLabour, audit);

                return new ResultItem { Message = "Record has been updated.", Status = (int)ResultItem.Statuses.Ok };
            }
            catch (Exception e)
            {
                return new ResultItem { Message = e.Message, Status = (int)ResultItem.Statuses.Error };
            }
        }

        /// <summary>
        /// Uses only times of day and adds 24 to a negative result, so a shift crossing midnight
        /// counts forward: in 22:00, out 06:00 gives -16 + 24 = 8 hours. Rounded to two decimals.
        /// </summary>
        public double GetHours(TimeSpan timeOutActual, DateTime dateTimeIn)
        {
            double hrs = Math.Round(timeOutActual.Subtract(dateTimeIn.ToTime()).TotalHours, 2, MidpointRounding.AwayFromZero);
            if (hrs < 0)
            {
                hrs += 24;
            }

            return hrs;
        }

        /// <summary>
        /// AutoDeductTotalHrs and AutoDeductHrs are comma lists paired by index. The last threshold
        /// that hrs reaches sets the deduction, so with "4,8" and "0.5,1", 9 hours deducts 1, 5
        /// hours deducts 0.5 and 3 hours deducts 0. A null hrs reaches no threshold.
        /// </summary>
        public double GetDeductHrs(double? hrs)
        {
            double deductHrs = 0;

            if (!string.IsNullOrEmpty(CasualLabourToken.AutoDeductTotalHrs) && !string.IsNullOrEmpty(CasualLabourToken.AutoDeductHrs))
            {
                var aTotalHrs = CasualLabourToken.AutoDeductTotalHrs.Split(new Char[] { ',' });
                var aDeductHrs = CasualLabourToken.AutoDeductHrs.Split(new Char[] { ',' });

                for (int i = 0; i < aTotalHrs.Length; i++)
                {
                    if (hrs >= aTotalHrs[i].ToDouble())
                        deductHrs = aDeductHrs[i].ToDouble();
                }
            }
            else
            {
                deductHrs = 0;
            }

            return deductHrs;
        }

        /// <summary>
        /// Only identifies the card holder; no requisition or attendance is read or written. GetEmp
        /// never returns null, so an empty EmpNo is the not-found case.
        /// </summary>
        public ResultItem ScanCard(RequisitionItem itm, string userId, ref DateTime date)
        {
            itm.Emp = GetEmp(userId, date, checkNric: true, checkTerminationDate: false);
            if (string.IsNullOrEmpty(itm.Emp.EmpNo))
            {
                return new ResultItem { Message = CasualLabourToken.NoEmpFoundMsg, Status = (int)ResultItem.Statuses.Error };
            }

            if (!itm.Emp.Active)
            {
                return new ResultItem { Message = $"Employee already terminated with effective from {itm.Emp.TerminationDate.Value.ToString("dd/MM/yyyy")}.", Status = (int)ResultItem.Statuses.Error };
            }

            itm.Emp.Photo = GetEmpPhoto(itm.Emp.EmpNo);
            // When HideNric is set the scanned value is left out of the remark.
            return new ResultItem { Remark = $"Scan Card No {(!string.IsNullOrEmpty(CasualLabourToken.HideNric) ? "" : userId)}: {itm.Emp.EmpNo} [{itm.Emp.EmpName}]", Status = (int)ResultItem.Statuses.Ok };
        }

        /// <summary>
        /// Logs every scan attempt. The employee number comes from the requisition when known, else
        /// the scanned id; access, when given, replaces the user id. A pass stores the remark and
        /// links the attendance row, and a failure stores the error message.
        /// </summary>
        public void InsertLog(ResultItem result, RequisitionItem itm, string userId, string location, DateTime date, string access = null)
        {
            var log = new LogEntity
            {
                EmpNo = (itm.Requisition != null && !string.IsNullOrEmpty(itm.Requisition.EmpNo)) ? itm.Requisition.EmpNo : userId,
                UserId = !string.IsNullOrEmpty(access) ? access : userId,
                DateTime = date,
                Location = location
            };

            if (!result.Ok)
            {
                log.Status = "Fail";
                log.Message = result.Message;
            }
            else
            {
                log.Status = "Pass";
                log.Message = result.Remark;
                log.LinkId = itm.CasualLabour?.Id;
            }
            
            new LogHandler(CredentialToken).Insert(log);
        }

        /// <summary>
        /// Recomputes requisition totals for one shift, then for its event. Shift hours are the
        /// first requisition's Hour times the head count, e.g. 3 requisitions of 8 hours give 24,
        /// while cost sums each requisition's Cost. The event totals then add up all shift rows
        /// whose LinkId is the event id, so the shift must be saved first.
        /// </summary>
        public void Calculate(int? eventId, int? shiftId)
        {
            var reqParam = new RequisitionParam { Query = { LinkId = shiftId, EventId = eventId } };
            var entities = new RequisitionHandler(CredentialToken).GetEntities(reqParam).ToList();

            var shLog = new EventDetailEntity
            {
                Id = shiftId,
                RequisitionPax = entities.Count,
                RequisitionHours = (entities.Count == 0 ? 0 : entities[0].Hour) * entities.Count,
                RequisitionCost = entities.Count == 0 ? 0 : entities.Sum(o => o.Cost.ToDouble())
            };

            new EventDetailHandler(CredentialToken).Update(shLog, false);

            var shParam = new EventDetailParam { Query = { LinkId = eventId } };
            var entities2 = new EventDetailHandler(CredentialToken).GetEntities(shParam).ToList();

            var evLog = new EventEntity
            {
                Id = eventId,
                RequisitionPax = entities2.Count == 0 ? 0 : entities2.Sum(o => o.RequisitionPax.ToInt()),
                RequisitionHours = entities2.Count == 0 ? 0 : entities2.Sum(o => o.RequisitionHours.ToDouble()),
                RequisitionCost = entities2.Count == 0 ? 0 : entities2.Sum(o => o.RequisitionCost.ToDouble())
            };
            
            new Handlers.EventHandler(CredentialToken).Update(evLog, false);
        }

        /// <summary>
        /// Reads the first row's PHOTO_ID, so the query must return at least one row. The result is
        /// null when the value is empty or the column is not a byte array.
        /// </summary>
        public byte[] GetEmpPhoto(string empNo)
        {
            var dt = new Lorrerex.Solution.Shared.Scanner.Handlers.EmpHandler(CredentialToken).GetEmpPhoto(empNo);
            if (string.IsNullOrEmpty(dt.Rows[0]["PHOTO_ID"].ToTrim()))
                return null;
            if (!(dt.Columns["PHOTO_ID"].DataType == typeof(byte[])))
                return null;
            return (byte[])dt.Rows[0]["PHOTO_ID"];
        }
        #endregion
    }
}

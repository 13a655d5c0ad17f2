/*
 * Declares the WCF service contract for a timesheet web service: employee, shift, layout, leave,
 * code, calendar and overtime-request lookups, plus saving, approving, rejecting and deleting
 * timesheets. Every operation takes an authToken string as its first argument. The int id
 * parameter is shared by the by-id read, save, approve, reject and delete calls.
 */
namespace Lorrerex.Solution.TimeSheet.Web.Base.Service
{
    using System;
    using System.Collections.Generic;
    using System.ServiceModel;
    using Lorrerex.Solution.Shared.Entities;
    using Lorrerex.Solution.TimeSheet.Entities;
    using EmpEntity = Lorrerex.Solution.TimeSheet.Entities.EmpEntity;
    using LeaveEntity = Lorrerex.Solution.TimeSheet.Entities.LeaveEntity;
    using CodeEntity = Lorrerex.Solution.TimeSheet.Entities.CodeEntity;
    using CalendarEntity = Lorrerex.Solution.TimeSheet.Entities.CalendarEntity;
    using Lorrerex.Solution.TimeSheet.Items.m;

    [ServiceContract]
    public interface ITimeSheetService
    {
        [OperationContract]
        IEnumerable<EmpEntity> GetEmployees(string authToken, string flowType);

        [OperationContract]
        IEnumerable<ShiftEntity> GetShifts(string authToken);

        /// <summary>
        /// WCF needs a unique operation name for each method in a contract, so this GetShifts
        /// overload is exposed under an explicit Name. It returns a string, not entities.
        /// </summary>
        [OperationContract(Name = "GetShiftsByEmpDate")]
        string GetShifts(string authToken, string workGroup, string empNo, string date);

        [OperationContract]
        IEnumerable<LayoutEntity> GetLayoutEntities(
            string authToken, string type, string category, string access);

        [OperationContract]
        IEnumerable<ColumnItem> GetTimeSheetJson(
            string authToken, string empNo, DateTime? date, string direction, string access);

        /// <summary>
        /// This overload has its own Name for the same reason, and selects the timesheet by id
        /// instead of by employee, date and direction.
        /// </summary>
        [OperationContract(Name = "GetTimeSheetJsonById")]
        IEnumerable<ColumnItem> GetTimeSheetJson(string authToken, int id, string access);

        /// <summary>
        /// The timesheet contents cross the wire as a whole System.Data.DataSet, sent together with
        /// the id and status.
        /// </summary>
        [OperationContract]
        string SaveTimeSheet(string authToken, int id, string status, System.Data.DataSet ds);

        [OperationContract]
        int Approve(string authToken, int id);

        [OperationContract]
        int Reject(string authToken, int id, string reason);

        [OperationContract]
        int Delete(string authToken, int id);

        [OperationContract]
        IEnumerable<ShiftEntity> GetDistinctShifts(string authToken, List<string> shifts);

        [OperationContract]
        IEnumerable<LeaveEntity> GetLeave(string authToken, DateTime startDate, DateTime endDate, string empNo, string status);

        /// <summary>
        /// By default WCF serializes List&lt;string&gt; parameters as plain string arrays, so
        /// clients send arrays of categories.
        /// </summary>
        [OperationContract]
        IEnumerable<CodeEntity> GetCodes(string authToken, List<string> inCategories);

        [OperationContract]
        IEnumerable<EmpEntity> GetEmp(string authToken, string empNo);

        [OperationContract]
        IEnumerable<CalendarEntity> GetCalendar(string authToken, DateTime fromDate, DateTime toDate, string empNo);

        [OperationContract]
        IEnumerable<OtReqEntity> GetOtReq(string authToken, DateTime fromDate, DateTime toDate, string empNo);

        [OperationContract]
        ShiftEntity GetShift(string authToken, string workGroup, string shiftCode, string wdate);

        [OperationContract]
        int DeleteOtReqByEmpDate(string authToken, string empNo, DateTime date);

        [OperationContract]
        int UpdateCalendar(string authToken, CalendarEntity ent);
    }
}

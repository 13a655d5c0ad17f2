/*
 * Defines the claim report export contract and the two enums it uses. Callers fill an IClaimRpt
 * with role flags, login context, filters (dates, employee, claim, department, company, travel
 * details, flow) and output choices. They then call ExportReport with a connection and a report
 * object. The interface also carries its own DbConn and an ErrorMsg string.
 */
using System;
using Lorrerex.DbUtil;
using System.Web.UI;

namespace Lorrerex.eSolution.eClaim.Report
{
    #region Export Intertface
    public interface IClaimRpt
    {
        String TokenValue { get; set; }
        String CategoryField { get; set; }
        String NewApprovalFlowCategory { get; set; }
        String ErrorMsg { get; set; }
        String ReportName { get; set; }
        String TemplateFileName { get; set; }
        String ClientName { get; set; }
        DateTime DateFrom { get; set; }
        DateTime DateTo { get; set; }
        Boolean IsSupervisor { get; set; }
        Boolean IsAdmin { get; set; }
        Boolean IsFinance { get; set; }
        Boolean IsEntryOfficer { get; set; }
        String Status { get; set; }
        String PeriodToTransfer { get; set; }
        String EmpNo { get; set; }
        String Cycle { get; set; }
        String LoginYear { get; set; }
        String ClaimCode { get; set; }
        String SubCode { get; set; }
        String LoginUser { get; set; }
        String DepartmentCode { get; set; }
        String CostCentre { get; set; }
        String CompanyCode { get; set; }
        String LoginCompanyCode { get; set; }
        String FinanceUserCompanyList { get; set; }
        String SectionCode { get; set; }
        String DateType { get; set; }
        DateTime DateGiro { get; set; }
        ReportFormat ReportFormat { get; set; }
        ReportType ReportType { get; set; }
        DbConnect DbConn { get; set; }
        String GenerateFileName { get; set; }
        /// <summary>
        /// Takes both a connection by reference and an IClaimRpt argument alongside the instance's
        /// own properties and DbConn, so the settings can come from a different object than the one
        /// called.
        /// </summary>
        Boolean ExportReport(ref DbConnect DbConn, IClaimRpt Rpt);
        DateTime dtLogin { get; set; }
        Boolean IsLimitApprovalFlowApproach { get; set; }
        Boolean IsQueryTravelRequestReport { get; set; }
        int iEntitlementYear { get; set; }
        String LoginEmpCostCentre { get; set; }
        Boolean IsEnabledTravelRequest { get; set; }
        String DataDumpReportDesc { get; set; }
        String TravelType { get; set; }
        String Destination { get; set; }
        String FlowGroup { get; set; }
        String FlowQuery { get; set; }
        String SortBy { get; set; }
        Boolean IsPendingReinbursment { get; set; }
        Boolean TransferToPayrollOnly { get; set; }
        Boolean FilterSupervisorReportByFlow { get; set; }
        String CutOffDateField { get; set; }

    }
    #endregion

    #region Report Format
    /// <summary>
    /// The explicit values start at 1, so an unset field (0) matches neither Excel nor PDF.
    /// </summary>
    public enum ReportFormat
    {
        Excel = 1,
        PDF = 2
    }
    #endregion

    #region Report Type
    /// <summary>
    /// The values are explicit and not contiguous: 2 has no member, so a stored 2 maps to no report
    /// type. DepartmentReport is 0, the value of an unset field.
    /// </summary>
    public enum ReportType
    {
        DepartmentReport=0,
        IndividualReport=1,
        EntitlementReport=3,
        DataDumpReport=4,
        TravelRequestReport=5,
        ApprovalReport=6,
        EntitlementClaimReport=7,
        TemplateDetailReport=8
    }
    #endregion
}

/*
 * Contract for general ledger exports. Implementations receive their filters (cycle, period, date
 * range, employee, company, department, claim codes, currency, grouping and sorting) and output
 * settings as properties. ExportGl or ExportReport then works through the passed connection and
 * returns a Boolean.
 */
using System;
using Lorrerex.DbUtil;
using System.Web.UI;

namespace Lorrerex.eSolution.eClaim
{
    public interface IGeneralLedger
    {
        String TokenValue { get; set; }
        String TemplateFileName { get; set; }
        /// <summary>
        /// FileFormat is the enum declared next to IBankFile in the same namespace.
        /// </summary>
        FileFormat FileFormat { get; set; }
        Boolean ExportGl(ref DbConnect dbConn);
        Boolean ExportReport(ref DbConnect dbConn);

        String FileExtension { get; set; }
        String ContentType { get; set; }
        String Cycle { get; set; }
        String Period { get; set; }
        String ReportType { get; set; }
        DateTime StartDate { get; set; }
        DateTime EndDate { get; set; }
        DateTime DocumentDate { get; set; }
        DateTime PostingDate { get; set; }
        String EmpNo { get; set; }
        String LoginUser { get; set; }
        String Company { get; set; }
        String Companies { get; set; }
        String Department { get; set; }
        String ClaimCode { get; set; }
        String SubClaim { get; set; }
        String CurrencyCode { get; set; }
        String GroupBy { get; set; }
        String SortBy { get; set; }
        Page CurrentPage { get; set; }
    }
}

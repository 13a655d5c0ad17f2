/*
 * Declares the output format codes and the contract for bank file generators. A caller sets the
 * period, dates, company, payment, sorting and file details on an IBankFile implementation, then
 * calls ExportBankFile or ExportReport with a connection passed by reference. The call returns a
 * success flag.
 */
using System;
using System.IO;
using System.Web.UI;
using Lorrerex.DbUtil;
using System.Web.UI.WebControls;

namespace Lorrerex.eSolution.eClaim
{
    #region File Format
    /// <summary>
    /// The values are explicit (1 to 3), so a stored number maps directly to a format. A value of
    /// 0, the default for an unset field, matches no member.
    /// </summary>
    public enum FileFormat
    {
        Excel = 1,
        Text = 2,
        Pdf = 3
    }
    #endregion

    #region Base Interface
    public interface IBankFile
    {

        String TokenValue { get; set; }
        String TemplateFile { get; set; }
        String FileExtension { get; set; }
        FileFormat FileFormat { get; set; }
        String Period { get; set; }
        String Cycle { get; set; }
        String Year { get; set; }
        String Type { get; set; }
        DateTime StartDate { get; set; }
        DateTime EndDate { get; set; }
        String EmpNo { get; set; }
        String CompanyCode { get; set; }
        String PaymentType { get; set; }
        String CurrencyCode { get; set; }
        String FileName { get; set; }
        String Reference { get; set; }
        String PaymentDesc { get; set; }
        String SequenceNo { get; set; }
        String ConvoyId { get; set; }
        String SortBy { get; set; }
        Boolean LockPeriod { get; set; }
        DateTime TransDate { get; set; }
        Page CurrentPage { get; set; }

        ///<summary>
        ///Generate Bank File 
        ///</summary>
        Boolean ExportBankFile(ref DbConnect dbConn);

        ///<summary>
        ///Generate Report
        ///</summary>
        Boolean ExportReport(ref DbConnect dbConn);
    }
    #endregion
}

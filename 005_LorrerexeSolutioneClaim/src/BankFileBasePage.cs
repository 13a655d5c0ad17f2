/*
 * Default IBankFile implementation that per-client bank file classes can derive from. It holds the
 * export parameters as plain settable properties, which the export page fills in before it calls
 * ExportBankFile or ExportReport. It also supplies virtual methods that do nothing, for subclasses
 * to override.
 */
using System;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.eClaim.Business;
using Lorrerex.eSolution.eClaim.Core;
using Lorrerex.eSolution.eClaim.Data;

namespace Lorrerex.eSolution.eClaim
{
    public class BankFileBasePage : IBankFile
    {
        #region IBankFile
        #region Properties
        public String TokenValue { get; set; }

        public string TemplateFile { get; set; }
        public string FileExtension { get; set; }
        public FileFormat FileFormat { get; set; }

        public string Period { get; set; }
        public string Cycle { get; set; }
        public string Year { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public string EmpNo { get; set; }
        public string CompanyCode { get; set; }
        public string PaymentType { get; set; }
        public string CurrencyCode { get; set; }
        public string FileName { get; set; }
        public string Reference { get; set; }
        public string PaymentDesc { get; set; }
        public string SequenceNo { get; set; }
        public string ConvoyId { get; set; }
        public string SortBy { get; set; }
        public string Type  { get; set; }
        public bool LockPeriod{ get; set; }
        public DateTime TransDate { get; set; }
        #endregion

        /// <summary>
        /// The calling page sets this to itself before exporting, so an implementation can reach
        /// that page while it works.
        /// </summary>
        public Page CurrentPage { get; set; }

        /// <summary>
        /// Returns true without doing anything. The export page counts true as success and may then
        /// lock the period, so a subclass that keeps this default still triggers the lock.
        /// </summary>
        public virtual bool ExportBankFile(ref DbConnect dbConn)
        {
            return true;
        }
        public virtual bool ExportReport(ref DbConnect dbConn)
        {
            return true;
        }
        /// <summary>
        /// The default loads nothing and returns null.
        /// </summary>
        public virtual DataSet LoadData(ref DbConnect dbConn)
        {
            return null;
        }
        #endregion
    }
}

/*
 * Carries the ledger options as an IParam; Standard casts it back to choose a template from
 * LedgerFormat and GroupBy, and hands it to GlManager to fetch the GL rows.
 */
using static Lorrerex.Solution.Claim.Core.Resource;
using Lorrerex.Solution.Shared.Items;
using System;
using System.Collections.Generic;
using Lorrerex.Shared.Interfaces;

namespace Lorrerex.Solution.Claim.Business.Ledgers
{
  public class LedgerParam : IParam
  {
    public List<MapFieldItem> MapFieldGrouping;
    /// <summary>
    /// Starts with Excel output, StartDate and EndDate set to DateTime.MinValue rather than null,
    /// and several strings empty. The submission and document dates, EmpNo, ClaimCode, GroupBy,
    /// SortBy, FileExtension and the lock fields keep their null or false defaults.
    /// </summary>
    public LedgerParam()
    {
      LedgerFormat = LedgerFormat.Excel;
      StartDate = DateTime.MinValue;
      EndDate = DateTime.MinValue;
      ClientName = string.Empty;
      FileName = string.Empty;
      Template = string.Empty;
      Period = string.Empty;
      Cycle = string.Empty;
    } 
    public LedgerFormat LedgerFormat { get; set; }
    public DateTime? StartDate { get; set; }
    public DateTime? EndDate { get; set; }
    public DateTime? SubmissionStartDate { get; set; }
    public DateTime? SubmissionEndDate { get; set; }
    public DateTime? DocumentDate { get; set; }
    public string ClientName { get; set; }
    public string FileName { get; set; }
    public string FileExtension { get; set; }
    public string Template { get; set; }
    public string Period { get; set; }
    public string Cycle { get; set; }
    public string EmpNo { get; set; }
    public string ClaimCode { get; set; }
    public string GroupBy { get; set; }
    public string SortBy { get; set; }
    public string LockPeriod { get; set; }
    public string LockCycle { get; set; }
    public bool IsLock { get; set; }
  }
}

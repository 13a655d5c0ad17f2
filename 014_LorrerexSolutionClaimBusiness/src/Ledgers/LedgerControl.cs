/*
 * Carries the on/off flags and option lists for a ledger's input controls; Standard.GetControls
 * casts the base control to this type and changes some of the flags.
 */
using System.Collections.Generic;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Shared.Interfaces;

namespace Lorrerex.Solution.Claim.Business.Ledgers
{
  public class LedgerControl : IControl
  {
    public List<MapFieldItem> MapFieldGrouping;
    public List<string> Formats;
    public List<string> Cycles;
    public bool VisibleEmpLookUp;
    public bool ClaimCode;
    public bool SubmissionDate;
    public bool DateRange;
    public bool Format;
    public bool Period;
    public bool Cycle;
    public bool GroupBy;
    public bool SortBy;
    public bool DocumentDate;
    public bool Lock;
  }
}

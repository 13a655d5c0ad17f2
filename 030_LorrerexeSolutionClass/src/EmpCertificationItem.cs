/*
 * Holds one certification record of an employee: who applied, who approved, when each happened,
 * the from/to dates, the leave codes, an attachment, a remark, a reason and a status, all as
 * strings. It also holds ViewTable and OrderBy, which are not record data. Fields start as
 * string.Empty, except ViewTable, which starts as "*".
 */
using System.Web;

/// <summary>
/// The EmpCertificationItem has all the properties for manage the EMPCERT file.
/// The EMPCERT file is a table for maintaining record of Certification.
/// </summary>
namespace Lorrerex.eSolution.Class {
  /// <summary>
  /// Entity mapping to table EMPCERT
  /// </summary>
  public class EmpCertificationItem {

    #region Private Member

    private string sId = string.Empty;
    private string sEmpNo = string.Empty;
    private string sLeaveCode = string.Empty;
    /// <summary>
    /// sinLeaveCode backs inLeaveCode and is a separate value from sLeaveCode; setting one leaves
    /// the other unchanged.
    /// </summary>
    private string sinLeaveCode = string.Empty;
    private string sAttach = string.Empty;
    private string sRemark = string.Empty;
    private string sReason = string.Empty;
    private string sStatus = string.Empty;
    private string sApplier = string.Empty;
    private string sApprover = string.Empty;
    private string sAppliedDate = string.Empty;
    private string sApprovedDate = string.Empty;
    /// <summary>
    /// The from and to dates are strings, and nothing here checks that FromDate comes before
    /// ToDate.
    /// </summary>
    private string sFromDate = string.Empty;
    private string sToDate = string.Empty;
    /// <summary>
    /// ViewTable defaults to "*" like CodeItem.ViewTable, and being protected, a subclass can
    /// change that default.
    /// </summary>
    protected string sViewTable = "*";
    /// <summary>
    /// OrderBy starts as an empty string, not null, unlike CodeItem.OrderBy.
    /// </summary>
    protected string sOrderBy = "";

    #endregion Private Member

    #region Public Propertpies

    public string ViewTable {
        get { return sViewTable; }
        set { sViewTable = value; }
    }
    public string OrderBy{
      get{ return sOrderBy; }
      set{ sOrderBy = value; }
    }
    public string ID {
      get { return sId; }
      set { sId = value; }
    }
    public string EmpNo{
      get{ return sEmpNo; }
      set{ sEmpNo = value; }
    }
    public string LeaveCode {
      get { return sLeaveCode; }
      set { sLeaveCode = value; }
    }
    public string inLeaveCode {
      get { return sinLeaveCode; }
      set { sinLeaveCode = value; }
    }
    public string Attach {
      get { return sAttach; }
      set { sAttach = value; }
    }
   public string Remark {
      get { return sRemark; }
      set { sRemark = value; }
    }
   public string Reason {
      get { return sReason; }
      set { sReason = value; }
    }
    public string Status{
      get{ return sStatus; }
      set{ sStatus = value; }
    }
    public string AppliedDate {
      get { return sAppliedDate; }
      set { sAppliedDate = value; }
    }
    public string Applier{
      get{ return sApplier; }
      set{ sApplier = value; }
    }
    public string Approver {
      get { return sApprover; }
      set { sApprover = value; }
    }
    public string ApprovedDate {
      get { return sApprovedDate; }
      set { sApprovedDate = value; }
    }
    public string FromDate {
      get { return sFromDate; }
      set { sFromDate = value; }
    }
    public string ToDate {
      get { return sToDate; }
      set { sToDate = value; }
    }

    #endregion Public Properties

  }
}

/*
 * Holds one working-calendar entry of an employee: the employee number, date, work code, shift,
 * group code, status and Sup1, all stored as strings. Every field starts as string.Empty.
 * CleanAllField puts all seven fields back to that state, so one instance can be reused for
 * another entry.
 */
using System.Web;

/// <summary>
/// The EmpCalendarItem has all the properties for manage the EMPCAL file.
/// The EMPCAL file is a table for maintaining working calendar of employee
/// </summary>
namespace Lorrerex.eSolution.Class {
  /// <summary>
  /// Entity mapping to table EMPCAL
  /// </summary>
  public class EmpCalendarItem {

    #region Private Field

    private string sEmpNo = string.Empty;
    /// <summary>
    /// The date is a string; no format is enforced here.
    /// </summary>
    private string sDate = string.Empty;
    private string sWorkCode = string.Empty;
    private string sShift = string.Empty;
    private string sGroupCode = string.Empty;
    private string sStatus = string.Empty;
    private string sSup1 = string.Empty;

    #endregion Private Field

    #region Public Properties

    public string EmpNo{
      get{ return sEmpNo; }
      set{ sEmpNo = value; }
    }
    public string Date{
      get{ return sDate; }
      set{ sDate = value; }
    }
    public string WorkCode{
      get{ return sWorkCode; }
      set{ sWorkCode = value; }
    }
    public string Shift{
      get{ return sShift; }
      set{ sShift = value; }
    }
    public string GroupCode {
      get{ return sGroupCode; }
      set{ sGroupCode = value; }
    }
    public string Status{
      get{ return sStatus; }
      set{ sStatus = value; }
    }
    public string Sup1 {
      get { return sSup1; }
      set { sSup1 = value; }
    }

    #endregion Public Properties

    #region Public Method
    /// <summary>
    /// This resets all seven fields to string.Empty; a field added to this class must also be added
    /// here, or a reused instance will carry its old value into the next entry.
    /// </summary>
    public void CleanAllField()
    {
        this.sEmpNo = string.Empty;
        this.sWorkCode = string.Empty;
        this.sDate = string.Empty;
        this.sShift = string.Empty;
        this.sGroupCode = string.Empty;
        this.sStatus = string.Empty;
        this.sSup1 = string.Empty;
    }
    #endregion

  }
}

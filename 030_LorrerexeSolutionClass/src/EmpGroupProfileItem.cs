/*
 * Links an employee number to a group name and a system value, with plain get/set properties whose
 * fields start as null.
 */
using System.Web;

/// <summary>
/// The EmpGroupProfileItem has all the properties for manage EMPGRP file.
/// The EMPGRP file is a table for maintaining the profile of employee.
/// </summary>
namespace Lorrerex.eSolution.Class {
  /// <summary>
  /// Entity mapping to table EMPGRP
  /// </summary>
  public class EmpGroupProfileItem {

    #region Private Field

    private string sGroupName;
    private string sEmpNo;
    private string sSystem;

    #endregion Private Field

    #region Public Properties

    public string GroupName
    {
      get { return sGroupName; }
      set { sGroupName = value; }
    }
    public string EmpNo
    {
      get { return sEmpNo; }
      set { sEmpNo = value; }
    }
    /// <summary>
    /// Inside this class the simple name System means this property, so any use of the System
    /// namespace here must be written as global::System.
    /// </summary>
    public string System
    {
      get { return sSystem; }
      set { sSystem = value; }
    }
    #endregion Public Properties
  }
}

/*
 * Shows the leave policy text for the logged-in user's department, read from LVPOLICY on first
 * load, falling back to the ALL row.
 */
using System;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.Controls;
using Lorrerex.WebUtil;
using System.Web.UI.HtmlControls;

namespace Lorrerex.eSolution.eLeave
{
  public class LeavePolicy : ELeaveBasePage
  {
    protected HtmlForm Form1;
    protected HtmlTextArea policy;
    protected Panel pnlLocation;
    protected HtmlTable Table1;
    protected SiteMapBar ucSiteMapBar;

    #region "Event"

    protected override void OnInit(EventArgs e)
    {
      InitializeComponent();
      base.OnInit(e);
    }

    private void InitializeComponent()
    {
    }

    protected void Page_Load(object sender, EventArgs e)
    {
      if (!IsPostBack)
      {
        OpenDB();
        BindData();
        CloseDB();
      }
    }

    /// <summary>
    /// Looks up POLICY for the user's department, treating a null department as an empty code and
    /// doubling single quotes. When no row or an empty value comes back, it reads the ALL row
    /// instead. Occurrences of ELeaveSession.ReplaceURL1 and ReplaceURL2 are then replaced with
    /// "#". A read failure shows the error in a message box and leaves the text area unchanged.
    /// </summary>
    private void BindData()
    {
      string policyPath = string.Empty;
      string strSQL = "select POLICY from LVPOLICY where CODE = '" + (LoginSession.EmpDepartment ?? "").Replace("'", "''") + "'";
      IDataReader dtLeavePolicy = null;
      bool ok = DbConn.FillReader(strSQL, false, ref dtLeavePolicy);
      if (!ok)
      {
        MsgBox.MsgPrompt(this, DbConn.ErrMsg);                
        CloseDB();
        return;
      }

      if (dtLeavePolicy.Read())
        policyPath = dtLeavePolicy.GetValue(0).ToString().Trim();

      dtLeavePolicy.Close();

      if (string.IsNullOrEmpty(policyPath))
      {
        strSQL = "select POLICY from LVPOLICY where CODE = 'ALL'";
        dtLeavePolicy = null;
        ok = DbConn.FillReader(strSQL, false, ref dtLeavePolicy);
        if (!ok)
        {
          MsgBox.MsgPrompt(this, DbConn.ErrMsg);                          
          CloseDB();
          return;
        }

        if (dtLeavePolicy.Read())
          policyPath = dtLeavePolicy.GetValue(0).ToString().Trim();
        
        dtLeavePolicy.Close();
      }

      if (ELeaveSession.ReplaceURL1 != "") policyPath = policyPath.Replace(ELeaveSession.ReplaceURL1,"#");
      if (ELeaveSession.ReplaceURL2 != "") policyPath = policyPath.Replace(ELeaveSession.ReplaceURL2, "#");
      policy.Value = policyPath;
    }

    #endregion
  }
}

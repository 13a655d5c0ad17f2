/*
 * Lists locked sign-ins in a grid and unlocks the checked ones, for admin users only. Page_Load
 * checks access and binds on the first request. btnDelete_Click walks the grid's checked rows,
 * unlocks each one, and then rebinds. The LoginSession.PwdLock setting decides which tables are
 * read and changed, so BindData and btnDelete_Click must branch on it the same way.
 */
using System;
using System.Data;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

using Lorrerex.Misc;
using Lorrerex.Misc2;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.Controls;

namespace Lorrerex.eSolution
{
    public class ClearPwdLock : BasePage
	{
		protected HtmlForm Form1;
		protected SiteMapBar ucSiteMapBar;
		protected DataGrid DataGrid1;
		protected Button btnDelete;

		string sCategory = String.Empty;		

		protected void Page_Load(object sender, System.EventArgs e)
		{
			// only ADMIN can access
            if (!(LoginSession.EmpNo.ToUpper() == "ADMIN" || LoginSession.EmpNo.ToUpper() == "ADMINISTRATOR")
                && (LoginSession.IsUserAdmin != "1"))
			{
				// Access is granted when EmpNo is ADMIN or ADMINISTRATOR in any letter case, or
				// when IsUserAdmin is "1". Everyone else gets the message, and the grid is never
				// bound.
				MsgBox.MsgPrompt(this, "Access Denied!");
				return;
			}

			if (Page.IsPostBack == false)
			{
				// Binding only on the first request keeps the posted checkbox states in the grid
				// for btnDelete_Click to read.
				OpenDB();
				BindData();
				CloseDB();
			}
		}

		void BindData()
		{
            string szSQL = string.Empty;
            // PwdLock "-1" keeps the lock flag in EMPMISC; any other value keeps lock entries in
            // E_SETUP0 under CATEGORY 'PwdLock', listed with the sign-in's locks after wrong
            // passwords (INTPASS.LOCK_DATETIME).
            if (LoginSession.PwdLock == "-1")
                szSQL = "select EMP_NO as emp_no, LOCKED as counts from EMPMISC where LOCKED = 1 order by EMP_NO";
            else
                szSQL = "select PARAM as emp_no, VALUE as counts from E_SETUP0 where CATEGORY = 'PwdLock' union select ID, LOCK_DATETIME from INTPASS where LOCK_DATETIME is not null order by 1";
            DataTable dt = new DataTable();
            var ret = DbConn.FillTable(szSQL, false, ref dt);
			if (ret == false)
			{
				MsgBox.MsgPrompt(this, DbConn.ErrMsg);
				this.CloseDB();
				return;
			}

			DataGrid1.DataSource = dt;
			DataGrid1.DataBind();
		}

		protected void btnDelete_Click(object sender, System.EventArgs e)
		{
			string szSQL = String.Empty;

			OpenDB();
			
			for (int i=0; i<DataGrid1.Items.Count; i++)
			{
                // Cell 0 holds the row's checkbox at Controls[1]. Cell 1 holds the emp_no column
                // produced by BindData, which is used as the key below.
                if (((System.Web.UI.WebControls.CheckBox)DataGrid1.Items[i].Cells[0].Controls[1]).Checked)
				{
                    if (LoginSession.PwdLock == "-1")
                        szSQL = "update EMPMISC set LOCKED = 0, ACCESSNUM = 0 where EMP_NO = '" + DataGrid1.Items[i].Cells[1].Text.Trim().Replace("'", "''") + "'";
                    else
                        szSQL = "delete from E_SETUP0 where PARAM = '" + DataGrid1.Items[i].Cells[1].Text.Trim().Replace("'", "''") + "' and CATEGORY = 'PwdLock'";
                    bool bSuccess = DbConn.ExecuteNonQuery(szSQL, false);
                    // In this mode the grid unions E_SETUP0 and INTPASS rows, so the same key is
                    // also cleared in INTPASS.
                    if (bSuccess && LoginSession.PwdLock != "-1")
                        bSuccess = DbConn.ExecuteNonQuery("update INTPASS set LOCK_DATETIME = NULL where ID = " + DbConn.ParamSyntax + "ID", false,
                            new System.Collections.Generic.Dictionary<string, object> { { "ID", DataGrid1.Items[i].Cells[1].Text.Trim() } });
					// The first failure stops the loop. Rows already unlocked stay unlocked, and
					// the grid is not refreshed.
					if (bSuccess == false)
					{
						MsgBox.MsgPrompt(this, DbConn.ErrMsg);
						this.CloseDB();
						return;
					}
				}
			}

			// Rebinding while the connection is still open drops the unlocked rows from the list.
			BindData();
			
			CloseDB();
		}
	}
}

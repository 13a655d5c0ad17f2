/*
 * Maintains a grid of code records for the enterprise group whose key and label come from
 * ELeaveSession. The page lets a user list, add, edit and delete these records. Each button
 * handler opens the connection, calls the LeaveAdapter, rebinds the grid from a freshly read table
 * and then closes the connection. Add inserts a blank record that the user then fills in. Save
 * checks the last row and writes the code and name of every keyed row. Delete sends the ticked
 * codes as one quoted list.
 */
using System;
using System.ComponentModel;
using System.Data ;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Lorrerex.Shared ;
using Lorrerex.eSolution.eLeave.Adapter;
using System.Data.SqlClient;

/// <summary>
/// Summary description for LeaveCompanySetup.
/// </summary>
namespace Lorrerex.eSolution.eLeave
{
	public class LeaveCompanySetup : ELeaveBasePage
	{
		#region Web Form Designer generated code

		/// <summary>
		/// eventArgs.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}

		private void InitializeComponent ()
		{
			this.dataSet11 = new DataSet1();

			((System.ComponentModel.ISupportInitialize)(this.dataSet11)).BeginInit();
			this.dataSet11.DataSetName = "DataSet1";
			this.dataSet11.Locale = new System.Globalization.CultureInfo("en-US");
			((System.ComponentModel.ISupportInitialize)(this.dataSet11)).EndInit();
			// Trims the bound values and locks existing codes each time the grid is bound.
			this.DataGrid1.ItemDataBound += new System.Web.UI.WebControls.DataGridItemEventHandler(this.DataGrid1_ItemDataBound);
		}

		#endregion

		#region
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.UserControl ucSiteMapBar;
		protected System.Web.UI.HtmlControls.HtmlTableRow trCutOffDay;

		protected Lorrerex.eSolution.Controls.CustomDataGrid DataGrid1;

		Adapter.LeaveAdapter adpLeave = new LeaveAdapter();
		protected System.Web.UI.WebControls.Button btnSave;
		protected System.Web.UI.WebControls.Button btnAdd;
		protected System.Web.UI.WebControls.Button btnDel;
		protected Lorrerex.eSolution.eLeave.DataSet1 dataSet11;
		#endregion

		protected void Page_Load(object sender, System.EventArgs e)
		{

			if (!IsPostBack)
			{
				// The first two column headers use the session's group label, so the grid matches
				// whichever group the session is set to.
				DataGrid1.Columns[1].HeaderText = ELeaveSession.EntpGrp1Desc;
				DataGrid1.Columns[2].HeaderText = ELeaveSession.EntpGrp1Desc + " description";

				OpenDB();
			
				BindData();	

				DataGrid1.Width = Unit.Pixel(700);
				
				DataGrid1.Columns[0].ItemStyle.HorizontalAlign = HorizontalAlign.Center;
				DataGrid1.Columns[1].ItemStyle.HorizontalAlign = HorizontalAlign.Center;
				DataGrid1.Columns[2].ItemStyle.HorizontalAlign = HorizontalAlign.Center;
				CloseDB();
			}
		}

		private void BindData()
		{
			// tbLoc starts as the typed table and is passed by ref, so the adapter can replace it.
			DataTable tbLoc = dataSet11.code;
			
			// On failure the adapter's message is shown and the connection is closed here. Callers
			// then call CloseDB again.
			if (!adpLeave.OpenTableCode(ref DbConn,ELeaveSession.EntpGrp1Key,"","",ref tbLoc,1))
			{
				ErrMsg = adpLeave.ErrMsg;
				CloseDB();
			}
			else
			{
				DataGrid1.DataSource = tbLoc;	// OpenTableCode hands back a new table, not dataSet11.code
				DataGrid1.DataBind();
			}
		}

		private void DataGrid1_ItemDataBound(object sender, System.Web.UI.WebControls.DataGridItemEventArgs e)
		{
			if (e.Item.ItemType == ListItemType.Item | e.Item.ItemType == ListItemType.AlternatingItem)
			{
				((HiddenField)(e.Item.Cells[0].FindControl("txtId"))).Value = ((HiddenField)(e.Item.Cells[0].FindControl("txtId"))).Value.Trim();
				((TextBox)(e.Item.Cells[1].FindControl("txtCode"))).Text = ((TextBox)(e.Item.Cells[1].FindControl("txtCode"))).Text.Trim();
				((TextBox)(e.Item.Cells[2].FindControl("txtCompName"))).Text = ((TextBox)(e.Item.Cells[2].FindControl("txtCompName"))).Text.Trim();
				((TextBox)(e.Item.Cells[3].FindControl("txtRcbNo"))).Text = ((TextBox)(e.Item.Cells[3].FindControl("txtRcbNo"))).Text.Trim();
				((TextBox)(e.Item.Cells[4].FindControl("txtCpfAcc"))).Text = ((TextBox)(e.Item.Cells[4].FindControl("txtCpfAcc"))).Text.Trim();
				((TextBox)(e.Item.Cells[5].FindControl("txtBankAcc"))).Text = ((TextBox)(e.Item.Cells[5].FindControl("txtBankAcc"))).Text.Trim();

				// A row whose code is already filled gets a read-only code box. Only a blank row,
				// as created by Add, keeps an editable code.
				if (((TextBox)(e.Item.Cells[1].FindControl("txtCode"))).Text != "") ((TextBox)(e.Item.Cells[1].FindControl("txtCode"))).Enabled = false;
			}
		}

		protected void GridView1_RowDataBound(object sender, GridViewRowEventArgs e)
		{
		}

		protected void btnSave_Click(object sender, System.EventArgs e)
		{
			// Only the last row is checked, because Add appends the one new blank row at the end.
			if (DataGrid1.Items.Count > 0)
			{
				if (((TextBox)(DataGrid1.Items[DataGrid1.Items.Count -1].Cells[1].FindControl("txtCode"))).Text == "")
				{
					ErrMsg = "Please insert the code.";
					return;
				}
				else
				{
					// This compares the last row's code with every earlier row, exactly and
					// without trimming. For codes A, B, A, row 0 matches and the save stops before
					// any write.
					for (int i = 0;i < DataGrid1.Items.Count-1;i++)
					{
						if (((TextBox)(DataGrid1.Items[DataGrid1.Items.Count -1].Cells[1].FindControl("txtCode"))).Text == ((TextBox)(DataGrid1.Items[i].Cells[1].FindControl("txtCode"))).Text)
						{
							ErrMsg = "The "+ ELeaveSession.EntpGrp1Desc +" already exist.";
							return;
						}
					}
				}
				
				OpenDB();
				
				if (!UpdateGridItem())
				{
					CloseDB();
					return;
				}
				BindData();	
				
				CloseDB();
			}
			else
			{
				ErrMsg = "Please click 'add' button to add a new row.";
				return;				
			}
		}

		protected void btnAdd_Click(object sender, System.EventArgs e)
		{
			if (DataGrid1.Items.Count > 0)
			{
				// If the last row still has an empty code, no new record is inserted. This keeps
				// at most one unfilled row pending.
				if (((TextBox)(DataGrid1.Items[DataGrid1.Items.Count -1].Cells[1].FindControl("txtCode"))).Text == "")
				{
					return;				
				}
			}

			OpenDB();

			// Inserts a record with empty values. The grid then shows it as a blank row with an
			// editable code box.
			if (!adpLeave.InsertTableCode(ref DbConn,ELeaveSession.EntpGrp1Key, "", "", "", 1))
			{
				ErrMsg = adpLeave.ErrMsg;
				
				CloseDB();
				
				return;
			}
			
			BindData();	

			CloseDB();
		}

		protected void btnDel_Click(object sender, System.EventArgs e)
		{
			OpenDB();
			string strCompCode = "";
			// Builds a list of single-quoted codes with embedded quotes doubled. For ticked codes
			// A and O'B it gives 'A','O''B'.
			for (int i=0;i<DataGrid1.Items.Count;i++)
			{
				if (((CheckBox)(DataGrid1.Items[i].Cells[0].FindControl("chkSelect"))).Checked)
				{
					if (strCompCode == "")
						strCompCode = "'" + ((TextBox)(DataGrid1.Items[i].Cells[1].FindControl("txtCode"))).Text.Replace("'", "''") + "'";
					else
						strCompCode = strCompCode + ",'" + ((TextBox)(DataGrid1.Items[i].Cells[1].FindControl("txtCode"))).Text.Replace("'", "''") + "'";
				}
			}			

			// When nothing is ticked, only the message is set, and the grid is still rebound
			// below.
			if (strCompCode == "")
			{
				ErrMsg = "Please tick on the check box and press delete button to delete.";
			}
			else if (!adpLeave.DeleteTableCode(ref DbConn,ELeaveSession.EntpGrp1Key, strCompCode, 1))
			{
				ErrMsg = adpLeave.ErrMsg;
				CloseDB();
				return;
			}
		
			BindData();
		
			CloseDB();
		}

		private bool UpdateGridItem()
		{
			// Rows run in order, and the first failed update stops the loop with false. Earlier
			// rows stay written.
			for (int i=0;i<DataGrid1.Items.Count;i++)
			{
				//Declaration
                string lhs_CompKey = "";
                string lhs_CompCode = "";
                string lhs_CompName = "";

                lhs_CompKey = ((HiddenField)(DataGrid1.Items[i].Cells[0].FindControl("txtId"))).Value.Trim();
				lhs_CompCode = ((TextBox)(DataGrid1.Items[i].Cells[1].FindControl("txtCode"))).Text.Trim();
				// The code and name are passed through the adapter's GetStrValidationSql before
				// the update.
				lhs_CompCode = adpLeave.GetStrValidationSql(lhs_CompCode);
				lhs_CompName = ((TextBox)(DataGrid1.Items[i].Cells[2].FindControl("txtCompName"))).Text.Trim();
				lhs_CompName = adpLeave.GetStrValidationSql(lhs_CompName);

                // Rows with an empty hidden key are skipped, so only records that already have a
                // key are updated.
                if (lhs_CompKey != "")
				{
					bool Success;
					Success = adpLeave.UpdateTableCode(ref DbConn, lhs_CompKey, lhs_CompCode, lhs_CompName, "", 2);
					if (!Success)
					{
						ErrMsg = DbConn.ErrMsg;
						return false;
					}
				}
				// The saved message is set on each pass, so it stays set only if no update fails.
				ErrMsg = ELeaveSession.EntpGrp1Desc + " - Saved";										
			}
			return true;
        }
	}
}

/*
 * Runs a Web Forms page that edits ALLOCATE rows, where each row holds a From/To range with an
 * entitlement and carry-forward values, filtered by company, leave scheme and leave code
 * dropdowns. The first request sets the labels and selector visibility from the session's
 * enterprise level, then fills the company list, the scheme list and the leave-code list in that
 * order, because each depends on the one before, and then binds the grid. A change to a dropdown
 * rebuilds the lists that depend on it and then calls BindData. Save, Add and Delete build SQL
 * text with SqlText and SqlNumber, run it on the shared DbConn and rebind. Every handler that uses
 * the database wraps its work in the base page's OpenDB and CloseDB.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Lorrerex.eSolution.eLeave.Adapter;
using Lorrerex.eSolution.eLeave.Class;
using Lorrerex.eSolution;
using Lorrerex.DataUtil;

namespace Lorrerex.eSolution.eLeave
{
    using Misc = Lorrerex.DataUtil.Misc;
	public class LeaveAllocation : ELeaveBasePage 
	{
		protected System.Web.UI.HtmlControls.HtmlHead Head1;
		protected System.Web.UI.HtmlControls.HtmlForm Form1;

		protected System.Web.UI.UserControl ucSiteMapBar;
		protected System.Web.UI.WebControls.Label lblCompany;
		protected System.Web.UI.WebControls.DropDownList ddlCompany;
		protected System.Web.UI.WebControls.Label lblLvSchm1;
		protected System.Web.UI.WebControls.DropDownList ddlLvSchm;
		protected System.Web.UI.HtmlControls.HtmlTableRow trLeaveCode;
		protected System.Web.UI.WebControls.Label Label1;
		protected System.Web.UI.WebControls.DropDownList ddlLvCode;
		protected Lorrerex.eSolution.Controls.CustomDataGrid DataGrid1;
		protected System.Web.UI.WebControls.TextBox txtFrom;
		protected System.Web.UI.WebControls.TextBox txtTo;
		protected System.Web.UI.WebControls.HiddenField txtId;
		protected System.Web.UI.WebControls.TextBox txtEnt;
		protected System.Web.UI.WebControls.TextBox txtCurrCF;
		protected System.Web.UI.WebControls.TextBox txtMaxBF;
		protected System.Web.UI.WebControls.Button btnSave;
		protected System.Web.UI.WebControls.Button btnAdd;
		protected System.Web.UI.WebControls.Button btnDel;
		protected DataSet1 dataSet11;

		/// <summary>
		/// A new adapter and class object are made for each request; objLeaveClass only carries the
		/// current company, scheme and leave code into BindDDLEntpAllLeaveCode.
		/// </summary>
		LeaveAdapter adpLeave= new LeaveAdapter();
		LeaveClass objLeaveClass = new LeaveClass();
		protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.dataSet11 = new DataSet1();
			((System.ComponentModel.ISupportInitialize)(this.dataSet11)).BeginInit();
			// 
			// dataSet11
			// 
			this.dataSet11.DataSetName = "DataSet1";
			this.dataSet11.Locale = new System.Globalization.CultureInfo("en-US");
			((System.ComponentModel.ISupportInitialize)(this.dataSet11)).EndInit();
			this.DataGrid1.ItemDataBound += new System.Web.UI.WebControls.DataGridItemEventHandler(this.DataGrid1_ItemDataBound);

		}

		protected void Page_Load(object sender, System.EventArgs e)
		{
			// Setup runs only on the first request; postbacks refresh the lists and the grid
			// through the event handlers below.
			if (!IsPostBack)
			{
				lblCompany.Text = ELeaveSession.EntpGrp1Desc + " : ";
				lblLvSchm1.Text = ELeaveSession.EntpGrp2Desc + " : ";

				// Level "2" shows the company selector. Any other value hides it and leaves only
				// the scheme selector.
				if (ELeaveSession.SetEntpLvl == "2")
				{
					lblCompany.Visible = true;
					ddlCompany.Visible = true;
					lblLvSchm1.Visible = true;
					ddlLvSchm.Visible = true;
				}
				else
				{
					lblCompany.Visible = false;
					ddlCompany.Visible = false;
					lblLvSchm1.Visible = true;
					ddlLvSchm.Visible = true; 
				}

				// Open database connection
				base.OpenDB();

				// Load companies
				if (ddlCompany.Visible)
				{
					ddlCompany.Items.Clear();
					// An empty-valued "<default>" entry comes first, so an empty selection means
					// no company, which BindData turns into a NULL-or-empty COMPANY_CODE filter.
					ListItem newitem = new ListItem();
					newitem.Value = "";
					newitem.Text = "<default>";
					ddlCompany.Items.Add(newitem);

					

					if (ddlCompany.Enabled)
					{
                        if (!adpLeave.BindDataDDLEntpGrp1(ref DbConn, ref ddlCompany))
						{
							base.ErrMsg = adpLeave.ErrMsg;  
							base.CloseDB();
							return;
						}
						// The adapter's items are added after "<default>", so this resets the
						// selection back to it.
						ddlCompany.SelectedValue = "";
					}
				}

				// The scheme list is loaded for the company's SelectedValue, so it must run after
				// the company list is filled.
				BindLeaveScheme();

				objLeaveClass.Company = ddlCompany.SelectedValue;
				objLeaveClass.lblLeaveScheme = ddlLvSchm.SelectedValue;
				ddlLvCode.Items.Clear();
                if (!adpLeave.BindDDLEntpAllLeaveCode(ref DbConn, objLeaveClass, ref ddlLvCode))
				{
					base.ErrMsg = adpLeave.ErrMsg;
					base.CloseDB();
					return;
				}
				
				// BindData reads all three dropdowns and needs the connection open, so it runs
				// last.
				BindData();

				// Fix column widths
				DataGrid1.Width = Unit.Pixel(500);

				// The column widths add up to the grid width: 200 + 100 + 100 + 100 = 500 pixels.
				DataGrid1.Columns[0].HeaderStyle.Width = Unit.Pixel(200);
				DataGrid1.Columns[1].HeaderStyle.Width = Unit.Pixel(100);
				DataGrid1.Columns[2].HeaderStyle.Width = Unit.Pixel(100);
				DataGrid1.Columns[3].HeaderStyle.Width = Unit.Pixel(100);


				DataGrid1.Columns[0].ItemStyle.HorizontalAlign = HorizontalAlign.Center;
				DataGrid1.Columns[1].ItemStyle.HorizontalAlign = HorizontalAlign.Center;
				DataGrid1.Columns[2].ItemStyle.HorizontalAlign = HorizontalAlign.Center;
				DataGrid1.Columns[3].ItemStyle.HorizontalAlign = HorizontalAlign.Center;

				// Close database connection
				base.CloseDB();
			}
		}

        /// <summary>
        /// Doubles single quotes so the value can sit inside a quoted SQL literal, for example a'b
        /// becomes a''b. A null value becomes the empty string.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? "" : value.Replace("'", "''");
        }

        /// <summary>
        /// Passes the text through only when Misc.IsDouble accepts it; otherwise it yields the
        /// literal null, so no raw non-numeric text reaches the ID comparison.
        /// </summary>
        private static string SqlNumber(string value)
        {
            return Lorrerex.DataUtil.Misc.IsDouble(value) ? value : "null";
        }

        /// <summary>
        /// Condition on [CODE] for the selected scheme; the "&lt;default&gt;" scheme matches NULL or
        /// empty, as in BindData.
        /// </summary>
        private string SqlSchemeWhere()
        {
            // For example, scheme "A1" gives [CODE] = 'A1', and the default entry gives ([CODE] IS
            // NULL OR [CODE] = '').
            string lvSch = ddlLvSchm.SelectedValue.Trim();
            return lvSch == "" ? "([CODE] IS NULL OR [CODE] = '')" : "[CODE] = '" + SqlText(lvSch) + "'";
        }

        private void BindData()
        {
            // The leave-code row is shown only when a company or a scheme is chosen and the
            // enterprise level is "1" or "2". Its visibility also decides below whether the
            // leave-code filter is used.
            if (ddlLvSchm.SelectedValue.Trim() == "" && ddlCompany.SelectedValue.Trim() == "")
            {
                trLeaveCode.Visible = false;
            }
            else
            {
                if (ELeaveSession.SetEntpLvl != "1" && ELeaveSession.SetEntpLvl != "2")
                    trLeaveCode.Visible = false;
				else
					trLeaveCode.Visible = true;
            }

            // get data
            DataTable data = dataSet11.code;
            // select allowance by
            string whereCompany = "(COMPANY_CODE IS NULL OR COMPANY_CODE='')";
            // Each filter starts by matching NULL or empty columns and is narrowed only when its
            // selector is visible and not empty.
            string whereLvSch = "(CODE IS NULL OR CODE='')";
            string whereLvCode = "(LEAVE_CODE IS NULL OR LEAVE_CODE='')";

            // For example, company C1 with the default scheme and a hidden leave-code row gives:
            // select * from ALLOCATE where (CODE IS NULL OR CODE='') AND COMPANY_CODE = 'C1' AND
            // (LEAVE_CODE IS NULL OR LEAVE_CODE='') order by [ID].
            if (ddlCompany.Visible && ddlCompany.SelectedValue != "")
            {
                whereCompany = "COMPANY_CODE = '" + SqlText(ddlCompany.SelectedValue) + "'";
            }
            if (ddlLvSchm.Visible && ddlLvSchm.SelectedValue != "")
            {
                whereLvSch = "CODE = '" + SqlText(ddlLvSchm.SelectedValue) + "'";
            }
            if (trLeaveCode.Visible && ddlLvCode.SelectedValue != "")
            {
                whereLvCode = "LEAVE_CODE='" + SqlText(ddlLvCode.SelectedValue) + "'";
            }

            string query = "";
            // Sorting by [ID] puts the highest ID in the last grid row, which is the row
            // btnDel_Click deletes.
            query = "select * from ALLOCATE where " + whereLvSch + " AND " +  whereCompany + " AND " + whereLvCode + " order by [ID]";
            bool result = DbConn.FillTable(query, false, ref data);
            // On failure the error is shown and the grid is not bound again.
            if (!result)
            {
                base.ErrMsg = DbConn.ErrMsg;
                base.CloseDB();
            }
            else
                DataGrid1.DataBind();
        }

        private void DataGrid1_ItemDataBound(Object sender, DataGridItemEventArgs e)
        {
            // Trims the bound text in data rows only; header, footer and other item types are
            // skipped.
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                ((TextBox)(e.Item.Cells[0].FindControl("txtFrom"))).Text = ((TextBox)(e.Item.Cells[0].FindControl("txtFrom"))).Text.Trim();
                ((TextBox)(e.Item.Cells[0].FindControl("txtTo"))).Text = ((TextBox)(e.Item.Cells[0].FindControl("txtTo"))).Text.Trim();
                ((TextBox)(e.Item.Cells[1].FindControl("txtEnt"))).Text = ((TextBox)(e.Item.Cells[1].FindControl("txtEnt"))).Text.Trim();
                ((TextBox)(e.Item.Cells[2].FindControl("txtCurrCF"))).Text = ((TextBox)(e.Item.Cells[2].FindControl("txtCurrCF"))).Text.Trim();
                ((TextBox)(e.Item.Cells[3].FindControl("txtMaxBF"))).Text = ((TextBox)(e.Item.Cells[3].FindControl("txtMaxBF"))).Text.Trim();
            }
        }

		protected void GridView1_RowDataBound(object sender, GridViewRowEventArgs e)
		{
		}

	
		protected void ddlLvSchm_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			base.OpenDB();
			
			objLeaveClass.Company = ddlCompany.SelectedValue;
			objLeaveClass.lblLeaveScheme = ddlLvSchm.SelectedValue;
			// The leave-code list is rebuilt for the new scheme before the grid is bound, so the
			// grid's leave-code filter uses the new list.
			objLeaveClass.LeaveCode = ddlLvCode.SelectedValue;
			ddlLvCode.Items.Clear();
            if (!adpLeave.BindDDLEntpAllLeaveCode(ref DbConn, objLeaveClass, ref ddlLvCode))
			{
				base.ErrMsg = adpLeave.ErrMsg;
				base.CloseDB();
				return;
			}

			BindData();
			base.CloseDB();
		}

		/// <summary>
		/// A leave-code change affects only the grid, so no list is rebuilt.
		/// </summary>
		protected void ddlLvCode_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			base.OpenDB();
			BindData();
			base.CloseDB();
		}

		/// <summary>
		/// A company change cascades: the scheme list is rebuilt and reset to "&lt;default&gt;",
		/// then the leave codes are rebuilt, then the grid is bound.
		/// </summary>
		protected void ddlCompany_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			base.OpenDB();
			BindLeaveScheme();
			objLeaveClass.Company = ddlCompany.SelectedValue;
			objLeaveClass.lblLeaveScheme = ddlLvSchm.SelectedValue;
			objLeaveClass.LeaveCode = ddlLvCode.SelectedValue;
			ddlLvCode.Items.Clear();
            if (!adpLeave.BindDDLEntpAllLeaveCode(ref DbConn, objLeaveClass, ref ddlLvCode))
			{
				base.ErrMsg = adpLeave.ErrMsg;
				base.CloseDB();
				return;
			}
			BindData();
			base.CloseDB();
		}

		protected void btnSave_Click(object sender, System.EventArgs e)
		{
			// Open database connection
			base.OpenDB();

			// On a validation or database error the grid is not bound again, so the user's posted
			// values stay on screen next to the message.
			if (!UpdateGridItem())
			{
				base.CloseDB();
				return;
			}
			BindData();

			// Close database connection
			base.CloseDB();
		}

		/// <summary>
		/// Inserts a row for the current scheme and company with From, To and entitlement set to
		/// zero. After the rebind it appears as the last grid row.
		/// </summary>
		protected void btnAdd_Click(object sender, System.EventArgs e)
		{
			string lvCode="";
			string company="";
			// The leave code is used only when its row is shown, and any exception while reading
			// it leaves the code empty.
			if (trLeaveCode.Visible)
			{
				try
				{
					lvCode = ddlLvCode.SelectedValue.Trim();
				}
				catch {}
			}
			company = ddlCompany.SelectedValue.Trim();

			// Open database connection
			base.OpenDB();

			string query= "insert into ALLOCATE ([CODE], [FROM], [TO], ENTILEMENT, LEAVE_CODE, COMPANY_CODE) ";
			// Because To starts at 0, UpdateGridItem skips this new row until the user enters a
			// different To value.
			query += " values ('" + SqlText(ddlLvSchm.SelectedValue.Trim()) + "',0,0,0, '" + SqlText(lvCode) + "','" + SqlText(company) + "')";
			bool result = DbConn.ExecuteNonQuery(query, false);
			if (!result)
			{
				base.ErrMsg = DbConn.ErrMsg;
			}
			else
			{
				BindData();

				// Close database connection
				base.CloseDB();
			}
		}

		protected void btnDel_Click(object sender, System.EventArgs e)
		{
			// An empty grid does nothing. Otherwise only the last row, which has the highest ID
			// under BindData's ordering, is deleted, and only if it also matches the current
			// scheme.
			if (DataGrid1.Items.Count > 0)
			{
				base.OpenDB();

				string delQuery = "delete from ALLOCATE where " + SqlSchemeWhere() + " AND [ID] = " + SqlNumber(((HiddenField)(DataGrid1.Items[DataGrid1.Items.Count-1].Cells[0].FindControl("txtId"))).Value.Trim()) + " ";
				bool result = DbConn.ExecuteNonQuery(delQuery, false);
				if (!result)
				{
					base.ErrMsg = DbConn.ErrMsg;
				}
				else
				{
					BindData();
					base.CloseDB();
				}
			}
		}

		private bool UpdateGridItem()
		{
			// Updates every row in grid order. A row whose trimmed To text is exactly "0" is
			// skipped, while "0.0" is not. The method returns false at the first non-numeric field
			// or database failure, and rows already updated stay saved.
			for (int i=0; i<=DataGrid1.Items.Count-1; i++)
			{
				if (((TextBox)DataGrid1.Items[i].Cells[0].FindControl("txtTo")).Text.Trim() != "0")
				{
					// Each column defaults to the SQL literal null, so a blank field clears that
					// column.
					string strFrm = "null", strTo = "null", strEnt = "null", strMaxBF = "null", strBF="null";
					
					if (((TextBox)DataGrid1.Items[i].Cells[0].FindControl("txtFrom")).Text.Trim() != "" && !Misc.IsDouble(((TextBox)DataGrid1.Items[i].Cells[0].FindControl("txtFrom")).Text.Trim()))
					{
						base.ErrMsg = "From field (must numeric).";
						return false;
					}
					if (((TextBox)DataGrid1.Items[i].Cells[0].FindControl("txtTo")).Text.Trim() != "" && !Misc.IsDouble(((TextBox)DataGrid1.Items[i].Cells[0].FindControl("txtTo")).Text.Trim()))
					{
						base.ErrMsg = "To field (must numeric).";
						return false;
					}
					if (((TextBox)DataGrid1.Items[i].Cells[1].FindControl("txtEnt")).Text.Trim() != "" && !Misc.IsDouble(((TextBox)DataGrid1.Items[i].Cells[0].FindControl("txtEnt")).Text.Trim()))
					{
						base.ErrMsg = "Entitlement Days field (must numeric).";
						return false;
					}
					if (((TextBox)DataGrid1.Items[i].Cells[3].FindControl("txtCurrCF")).Text.Trim() != "" && !Misc.IsDouble(((TextBox)DataGrid1.Items[i].Cells[0].FindControl("txtCurrCF")).Text.Trim()))
					{
						base.ErrMsg = "Current Year Carry Forward field (must numeric).";
						return false;
					}
					if (((TextBox)DataGrid1.Items[i].Cells[2].FindControl("txtMaxBF")).Text.Trim() != "" && !Misc.IsDouble(((TextBox)DataGrid1.Items[i].Cells[0].FindControl("txtMaxBF")).Text.Trim()))
					{
						base.ErrMsg = "Maximum Accumulated BF field (must numeric).";
						return false;
					}
					
					//update value only when it is not blank
					if (((TextBox)DataGrid1.Items[i].Cells[0].FindControl("txtFrom")).Text.Trim() != "")
					{
						strFrm = ((TextBox)DataGrid1.Items[i].Cells[0].FindControl("txtFrom")).Text.Trim();
					}
					if (((TextBox)DataGrid1.Items[i].Cells[0].FindControl("txtTo")).Text.Trim() != "")
					{
						strTo = ((TextBox)DataGrid1.Items[i].Cells[0].FindControl("txtTo")).Text.Trim();
					}
					if (((TextBox)DataGrid1.Items[i].Cells[0].FindControl("txtEnt")).Text.Trim() != "")
					{
						strEnt = ((TextBox)DataGrid1.Items[i].Cells[0].FindControl("txtEnt")).Text.Trim();
					}
					if (((TextBox)DataGrid1.Items[i].Cells[0].FindControl("txtCurrCF")).Text.Trim() != "")
					{
						strBF = ((TextBox)DataGrid1.Items[i].Cells[0].FindControl("txtCurrCF")).Text.Trim();
					}
					if (((TextBox)DataGrid1.Items[i].Cells[0].FindControl("txtMaxBF")).Text.Trim() != "")
					{
						strMaxBF = ((TextBox)DataGrid1.Items[i].Cells[0].FindControl("txtMaxBF")).Text.Trim();
					}
					// The numeric values go in unquoted; the IsDouble checks above guard them.
					// txtMaxBF writes [BF] and txtCurrCF writes [CURYR_BF].
					string query= "update ALLOCATE set [FROM] = " + strFrm + ", [TO] = " + strTo + ", [ENTILEMENT] = " + strEnt + ", [BF] = " + strMaxBF + ", [CURYR_BF] = " + strBF + " where " + SqlSchemeWhere() + " AND [ID] = " + SqlNumber(((HiddenField)DataGrid1.Items[i].Cells[0].FindControl("txtId")).Value.Trim()) + "";
					bool result = DbConn.ExecuteNonQuery(query, false);
					if (!result)
					{
						base.ErrMsg = DbConn.ErrMsg;
						return false;
					}
					
                    // The saved message is set only after at least one row is updated. If every
                    // row is skipped, ErrMsg is left unchanged.
                    base.ErrMsg = "Leave Allocation - Saved";
				}
			}

			return true;	
		}

		/// <summary>
		/// Runs only while the scheme selector is visible. It puts the "&lt;default&gt;" entry
		/// first, adds the schemes for the trimmed company value and resets the selection to
		/// "&lt;default&gt;".
		/// </summary>
		private void BindLeaveScheme()
		{
			if (ddlLvSchm.Visible)
			{
				ddlLvSchm.Items.Clear();
				ListItem newitem = new ListItem();
				newitem.Value = "";
				newitem.Text = "<default>";
				ddlLvSchm.Items.Add(newitem);

				if (ddlLvSchm.Enabled)
				{
                    if (!adpLeave.BindDataDDLEntpGrp2(ref DbConn, ddlCompany.SelectedValue.Trim(), ref ddlLvSchm))
					{
						base.ErrMsg = adpLeave.ErrMsg;  
						base.CloseDB();
						return;
					}
					ddlLvSchm.SelectedValue = "";
				}
			}
		}
	}
}

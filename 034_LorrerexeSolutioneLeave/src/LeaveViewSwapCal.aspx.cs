/*
 * Shows shift-swap requests in a grid and lets a supervisor approve or reject the ticked ones. On
 * first load the page opens the connection, fills the dataset's code table through the leave
 * adapter and binds the grid. While each row binds, its cells are tidied and filled with names.
 * The row's key values are also saved in ViewState under "SwapRow" plus the row index. The approve
 * and reject buttons read those saved arrays by the same index to move each ticked request along
 * the supervisor chain. On final approval they exchange the stored work codes and send the
 * notification email, then rebind so the grid and ViewState show the new statuses.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using Lorrerex.eSolution.eLeave.Class;
using Lorrerex.DataUtil;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.eLeave.Adapter;

namespace Lorrerex.eSolution.eLeave
{
	public class LeaveViewSwapCal : ELeaveBasePage
	{
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected Lorrerex.eSolution.Controls.SiteMapBar ucSiteMapBar;
		protected System.Web.UI.HtmlControls.HtmlTable Table1;
		protected Lorrerex.eSolution.Controls.CustomDataGrid DataGrid1;
		protected System.Web.UI.HtmlControls.HtmlTableRow trBtnApprover;
		protected System.Web.UI.WebControls.Button btnApprove;
		protected System.Web.UI.WebControls.Button btnReject;

		/// <summary>
		/// Shared by every step of the request; after a failed call its ErrMsg holds the text that
		/// is copied into the page's ErrMsg.
		/// </summary>
		LeaveAdapter		adpLeave	= new LeaveAdapter();
		LeaveClass			objLeaveClass = new LeaveClass();

		/// <summary>
		/// Grid column positions. Every Cells[] and Columns[] lookup uses them, so they must follow
		/// the column order in the grid markup.
		/// </summary>
		int	_chkCheck	= 0;
		int	_status		= 1;
		int	_emp_no		= 2;
		int	_swapwith	= 3;
		int	_date1		= 4;
		int	_date2		= 5;
		int	_remark		= 6;
		int _sup1		= 7;
		int	_sup2		= 8;
		int	_sup3		= 9;
		int	_sup4		= 10;

		/// <summary>
		/// Created in InitializeComponent; BindData fills its code table.
		/// </summary>
		protected DataSet1 dataSet11;

		#region Web Form Designer generated code
		/// <summary>
		/// InitializeComponent runs before base.OnInit, so the dataset exists and the ItemDataBound
		/// handler is attached before any binding takes place.
		/// </summary>
		override protected void OnInit(EventArgs e)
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
		#endregion

		/// <summary>
		/// Everything here runs only on the first request. On postback the grid and its column
		/// widths are restored from view state instead.
		/// </summary>
		protected void Page_Load(object sender, System.EventArgs e)
		{
			if (!IsPostBack)
			{
				OpenDB();

				// If binding fails the connection is closed and the grid keeps its default widths;
				// the adapter's message is already in ErrMsg.
				if (!BindData())
				{
					CloseDB();
					return;
				}

				//Set Width for Data Grid Boundary
				DataGrid1.Width = (Unit)1350;			
				DataGrid1.Columns[_chkCheck].ItemStyle.Width	= 30;
				DataGrid1.Columns[_status].ItemStyle.Width		= 100;
				DataGrid1.Columns[_emp_no].ItemStyle.Width		= 150;
				DataGrid1.Columns[_swapwith].ItemStyle.Width	= 150;
				DataGrid1.Columns[_date1].ItemStyle.Width		= 70;
				DataGrid1.Columns[_date2].ItemStyle.Width		= 70;
				DataGrid1.Columns[_remark].ItemStyle.Width		= 180;
				DataGrid1.Columns[_sup1].ItemStyle.Width		= 150;
				DataGrid1.Columns[_sup2].ItemStyle.Width		= 150;
				DataGrid1.Columns[_sup3].ItemStyle.Width		= 150;
				DataGrid1.Columns[_sup4].ItemStyle.Width		= 150;

				CloseDB();
			}
		}

		/// <summary>
		/// Returns false with ErrMsg set when the adapter cannot load the table, so callers can
		/// close the connection and stop.
		/// </summary>
		private bool BindData()
		{
			// The adapter fills this same table by reference, and the grid then binds to it.
			DataTable dt = dataSet11.code;

			// Approval mode needs two things: supervisor access and trans=Approve in the query
			// string. Only then are the checkboxes, employee column and approve/reject row shown,
			// and the adapter is called with mode 2 instead of 1.
			if (LoginSession.ELeaveAccess == "sup" && Request.QueryString["trans"] != null &&
				Request.QueryString["trans"] == "Approve")
			{
				DataGrid1.Columns[_chkCheck].Visible = true;
				DataGrid1.Columns[_emp_no].Visible = true;
				trBtnApprover.Visible = true;

				if(!adpLeave.OpenTableLvSwapCld(ref DbConn, LoginSession.EmpNo, ref dt, 2))
				{
					ErrMsg = adpLeave.ErrMsg;
					return false;
				}
			}
			else
			{
				if(!adpLeave.OpenTableLvSwapCld(ref DbConn, LoginSession.EmpNo, ref dt, 1))
				{
					ErrMsg = adpLeave.ErrMsg;
					return false;
				}
			}

			DataGrid1.DataBind();
			return true;
		}

		/// <summary>
		/// Header, footer and pager items are skipped, because only data items carry these template
		/// controls.
		/// </summary>
		private void DataGrid1_ItemDataBound(object sender, DataGridItemEventArgs e)
		{
			if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
			{
				//status
				((HiddenField)e.Item.Cells[_status].FindControl("txtStatus")).Value = ((HiddenField)e.Item.Cells[_status].FindControl("txtStatus")).Value.Trim();
				((Label)e.Item.Cells[_status].FindControl("lblStatus")).Text = adpLeave.GetSwapStatus(((HiddenField)e.Item.Cells[_status].FindControl("txtStatus")).Value);

				//emp_no
				((HiddenField)e.Item.Cells[_emp_no].FindControl("txtEmpNo")).Value = ((HiddenField)e.Item.Cells[_emp_no].FindControl("txtEmpNo")).Value.Trim();
				// The outcome of GetEmpName is ignored, so on a failed lookup the label shows
				// whatever the call left in sValue.
				string	sValue = "";
				if (!adpLeave.GetEmpName(ref DbConn, ref CrossDbConn, ((HiddenField)e.Item.Cells[_emp_no].FindControl("txtEmpNo")).Value, out sValue))
				{}

				((Label)e.Item.Cells[_emp_no].FindControl("lblEmpName")).Text = sValue;

				//swapwith
				((HiddenField)e.Item.Cells[_swapwith].FindControl("txtSwapEmpNo")).Value = ((HiddenField)e.Item.Cells[_swapwith].FindControl("txtSwapEmpNo")).Value.Trim();
				((HiddenField)e.Item.Cells[_swapwith].FindControl("txtId")).Value = ((HiddenField)e.Item.Cells[_swapwith].FindControl("txtId")).Value.Trim();
				sValue = "";
				if (!adpLeave.GetEmpName(ref DbConn, ref CrossDbConn, ((HiddenField)e.Item.Cells[_swapwith].FindControl("txtSwapEmpNo")).Value, out sValue))
				{}

				((Label)e.Item.Cells[_swapwith].FindControl("lblSwapEmpName")).Text = sValue;

				//date1
				((Label)e.Item.Cells[_date1].FindControl("lblDate1")).Text = DateUtil.GetDateStr(((Label)e.Item.Cells[_date1].FindControl("lblDate1")).Text.Trim());

				//date2
				((Label)e.Item.Cells[_date2].FindControl("lblDate2")).Text = DateUtil.GetDateStr(((Label)e.Item.Cells[_date2].FindControl("lblDate2")).Text.Trim());

				//remark
				((Label)e.Item.Cells[_remark].FindControl("lblRemark")).Text = ((Label)e.Item.Cells[_remark].FindControl("lblRemark")).Text.Trim();

				//sup1
				((HiddenField)e.Item.Cells[_sup1].FindControl("txtSup1")).Value = ((HiddenField)e.Item.Cells[_sup1].FindControl("txtSup1")).Value.Trim();
				
				// sValue is reset and the lookup skipped when a supervisor slot is empty, so that
				// level's label stays blank.
				sValue = "";
				if(((HiddenField)e.Item.Cells[_sup1].FindControl("txtSup1")).Value != "")
				{
					if (!adpLeave.GetEmpName(ref DbConn, ref CrossDbConn, ((HiddenField)e.Item.Cells[_sup1].FindControl("txtSup1")).Value, out sValue))
					{}
				}
				
				((Label)e.Item.Cells[_sup1].FindControl("lblsup1")).Text = sValue;

				//sup2
				((HiddenField)e.Item.Cells[_sup2].FindControl("txtSup2")).Value = ((HiddenField)e.Item.Cells[_sup2].FindControl("txtSup2")).Value.Trim();
				
				sValue = "";
				if(((HiddenField)e.Item.Cells[_sup2].FindControl("txtSup2")).Value != "")
				{
					if (!adpLeave.GetEmpName(ref DbConn, ref CrossDbConn, ((HiddenField)e.Item.Cells[_sup2].FindControl("txtSup2")).Value, out sValue))
					{}
				}
				
				((Label)e.Item.Cells[_sup2].FindControl("lblsup2")).Text = sValue;
				
				//sup3
				((HiddenField)e.Item.Cells[_sup3].FindControl("txtSup3")).Value = ((HiddenField)e.Item.Cells[_sup3].FindControl("txtSup3")).Value.Trim();
				
				sValue = "";
				if(((HiddenField)e.Item.Cells[_sup3].FindControl("txtSup3")).Value != "")
				{
					if (!adpLeave.GetEmpName(ref DbConn, ref CrossDbConn, ((HiddenField)e.Item.Cells[_sup3].FindControl("txtSup3")).Value, out sValue))
					{}
				}
				
				((Label)e.Item.Cells[_sup3].FindControl("lblsup3")).Text = sValue;

				//sup4
				((HiddenField)e.Item.Cells[_sup4].FindControl("txtSup4")).Value = ((HiddenField)e.Item.Cells[_sup4].FindControl("txtSup4")).Value.Trim();
				
				sValue = "";
				if(((HiddenField)e.Item.Cells[_sup4].FindControl("txtSup4")).Value != "")
				{
					if (!adpLeave.GetEmpName(ref DbConn, ref CrossDbConn, ((HiddenField)e.Item.Cells[_sup4].FindControl("txtSup4")).Value, out sValue))
					{}
				}
				
				((Label)e.Item.Cells[_sup4].FindControl("lblsup4")).Text = sValue;

				//keep bound values on the server side for approval
				ViewState["SwapRow" + e.Item.ItemIndex] = new string[] {
					((HiddenField)e.Item.Cells[_swapwith].FindControl("txtId")).Value,
					((HiddenField)e.Item.Cells[_emp_no].FindControl("txtEmpNo")).Value,
					((HiddenField)e.Item.Cells[_swapwith].FindControl("txtSwapEmpNo")).Value,
					((HiddenField)e.Item.Cells[_status].FindControl("txtStatus")).Value,
					((HiddenField)e.Item.Cells[_sup1].FindControl("txtSup1")).Value,
					((HiddenField)e.Item.Cells[_sup2].FindControl("txtSup2")).Value,
					((HiddenField)e.Item.Cells[_sup3].FindControl("txtSup3")).Value,
					((HiddenField)e.Item.Cells[_sup4].FindControl("txtSup4")).Value };
			}
		}

		/// <summary>
		/// The table is updated first and the grid rebound afterwards, so the statuses shown and
		/// the saved ViewState rows match the new data. The success message is set only when both
		/// steps succeed.
		/// </summary>
		protected void btnApprove_Click(object sender, System.EventArgs e)
		{
			OpenDB();

			//update status and table
			if(!UpdateStatus("Y"))
			{
				CloseDB();
				return;
			}

			//bind data
			if (!BindData())
			{
				CloseDB();
				return;
			}

			CloseDB();
			ErrMsg = "Swap application has been approved.";
		}

		/// <summary>
		/// Same flow as approve, but every ticked row is set to status "N".
		/// </summary>
		protected void btnReject_Click(object sender, System.EventArgs e)
		{
			OpenDB();

			//update status and table
			if(!UpdateStatus("N"))
			{
				CloseDB();
				return;
			}

			//bind data
			if (!BindData())
			{
				CloseDB();
				return;
			}

			CloseDB();
			ErrMsg = "Swap application has been rejected.";
		}

		/// <summary>
		/// Returns false with ErrMsg set if nothing is ticked or any step fails. The loop stops at
		/// the first failing row, and rows handled before it keep their changes.
		/// </summary>
		private bool UpdateStatus(string sAction)
		{
			//if not select anything
			bool bCheck = true;

			// bCheck stays true only when no row's checkbox is ticked.
			for (int i=0; i<DataGrid1.Items.Count; i++)
			{
				if(((CheckBox)DataGrid1.Items[i].Cells[_chkCheck].FindControl("chkCheck")).Checked)
					bCheck = false;
			}

			if (bCheck == true)
			{
				string sErr = "";
				if (sAction == "Y")
					sErr = "approve";
				else if (sAction == "N")
					sErr = "reject";

				ErrMsg = "No record is selected for " + sErr + ", please tick the checkbox!";
				return false;
			}
			else
			{
				for (int i=0; i<DataGrid1.Items.Count; i++)
				{
					try
					{
						if(((CheckBox)DataGrid1.Items[i].Cells[_chkCheck].FindControl("chkCheck")).Checked)
						{
							string	sNewSwapStatus = "";
							// Uses the array saved when row i was last bound, so the grid must
							// still be in the same order as at that bind.
							string[]	aRow = (string[])ViewState["SwapRow" + i];
							string	sId = aRow[0];		//Id							
							string	sEmpNo = aRow[1];	//EmpNo
							string	sSwapEmpNo = aRow[2];		//SwapWithEmpNo
							string	sStatus = aRow[3];	//status
							string	sSup1 = aRow[4];		//sup1
							string	sSup2 = aRow[5];		//sup2
							string	sSup3 = aRow[6];		//sup3
							string	sSup4 = aRow[7];		//sup4

							if (sAction == "Y")
							{
								//check the who login ownself to repsective leave approve
								if (sStatus == "0" && LoginSession.EmpNo == sSup1)
								{
									//next level not available, directly approve
									if (sSup2 != "")
										sNewSwapStatus = "1";
									else
										sNewSwapStatus = "Y";
								}
								else if (sStatus == "1" && LoginSession.EmpNo == sSup2)
								{
									//next level not available, directly approve
									if (sSup3 != "")
										sNewSwapStatus = "2";
									else
										sNewSwapStatus = "Y";
								}
								else if (sStatus == "2" && LoginSession.EmpNo == sSup3)
								{
									//next level not available, directly approve
									if (sSup4 != "")
										sNewSwapStatus = "3";
									else
										sNewSwapStatus = "Y";
								}
								else if (sStatus == "3" && LoginSession.EmpNo == sSup4)
								{
									sNewSwapStatus = "Y";
								}
							}
							else if (sAction == "N")
							{
								// A rejection does not check which supervisor level the login
								// holds.
								sNewSwapStatus = "N";
							}

							// An empty new status means nothing is written and no email is sent
							// for this row.
							if (sNewSwapStatus != "")
							{
								//update approval status on TableLvSwapCld
								if (!adpLeave.UpdateTableLvSwapCld(ref DbConn, sId, sNewSwapStatus, 1))
								{
									ErrMsg = "UpdateStatusOnRecords.0001 : " + adpLeave.ErrMsg;
									return false;
								}

								//update TableEmpCld only if approve
								if (sNewSwapStatus == "Y")
								{
									//get dates from the grid
									string	sDate1		= DateUtil.GetAdsDate(((Label)DataGrid1.Items[i].Cells[_date1].FindControl("lblDate1")).Text);
									string	sDate2		= DateUtil.GetAdsDate(((Label)DataGrid1.Items[i].Cells[_date2].FindControl("lblDate2")).Text);
									// All four old codes are read before any write, so each update
									// uses the value from before the swap. A missing calendar row
									// leaves its code as the empty string, and that empty value is
									// what gets written.
									string	sOldWorkCodeEmpNo1 = "", sOldWorkCodeEmpNo2 = "";
									string	sOldWorkCodeSwapEmpNo1 = "", sOldWorkCodeSwapEmpNo2 = "";

									//get Original WorkCode EmpNo
									DataTable dt = new DataTable();
									if(!adpLeave.OpenTableEmpCld(ref DbConn, sEmpNo, sDate1, ref dt, 1))
									{
										ErrMsg = "UpdateStatusOnRecords.0002 : " + adpLeave.ErrMsg;
										return false;
									}
									if (dt.Rows.Count > 0)
									{
										DataRow dr = dt.Rows[0];
										sOldWorkCodeEmpNo1 = dr["WORKCODE"].ToString().Trim();
									}
									dt.Clear();

									if(!adpLeave.OpenTableEmpCld(ref DbConn, sEmpNo, sDate2, ref dt, 1))
									{
										ErrMsg = "UpdateStatusOnRecords.0003 : " + adpLeave.ErrMsg;
										return false;
									}
									if (dt.Rows.Count > 0)
									{
										DataRow dr = dt.Rows[0];
										sOldWorkCodeEmpNo2 = dr["WORKCODE"].ToString().Trim();
									}
									dt.Clear();

									//get Original WorkCode SwapEmpNo
									if(!adpLeave.OpenTableEmpCld(ref DbConn, sSwapEmpNo, sDate1, ref dt, 1))
									{
										ErrMsg = "UpdateStatusOnRecords.0004 : " + adpLeave.ErrMsg;
										return false;
									}
									if (dt.Rows.Count > 0)
									{
										DataRow dr = dt.Rows[0];
										sOldWorkCodeSwapEmpNo1 = dr["WORKCODE"].ToString().Trim();
									}
									dt.Clear();

									if(!adpLeave.OpenTableEmpCld(ref DbConn, sSwapEmpNo, sDate2, ref dt, 1))
									{
										ErrMsg = "UpdateStatusOnRecords.0005 : " + adpLeave.ErrMsg;
										return false;
									}
									if (dt.Rows.Count > 0)
									{
										DataRow dr = dt.Rows[0];
										sOldWorkCodeSwapEmpNo2 = dr["WORKCODE"].ToString().Trim();
									}

									//start changing work code
									if (sEmpNo == sSwapEmpNo)
									{
										if (!adpLeave.UpdateTableEmpCld(ref DbConn, sEmpNo, sDate1, sOldWorkCodeEmpNo2, 1))
										{
											ErrMsg = "UpdateStatusOnRecords.0006 : " + adpLeave.ErrMsg;
											return false;
										}

										if (!adpLeave.UpdateTableEmpCld(ref DbConn, sEmpNo, sDate2, sOldWorkCodeEmpNo1, 1))
										{
											ErrMsg = "UpdateStatusOnRecords.0007 : " + adpLeave.ErrMsg;
											return false;
										}
									}
									else
									{
										// Otherwise the two employees trade codes on each date.
										// Example: if the employee has X on date1 and the partner
										// has Z, afterwards the employee has Z and the partner has
										// X. The same happens for date2.
										if (!adpLeave.UpdateTableEmpCld(ref DbConn, sEmpNo, sDate1, sOldWorkCodeSwapEmpNo1, 1))
										{
											ErrMsg = "UpdateStatusOnRecords.0006 : " + adpLeave.ErrMsg;
											return false;
										}

										if (!adpLeave.UpdateTableEmpCld(ref DbConn, sEmpNo, sDate2, sOldWorkCodeSwapEmpNo2, 1))
										{
											ErrMsg = "UpdateStatusOnRecords.0007 : " + adpLeave.ErrMsg;
											return false;
										}

										if (!adpLeave.UpdateTableEmpCld(ref DbConn, sSwapEmpNo, sDate1, sOldWorkCodeEmpNo1, 1))
										{
											ErrMsg = "UpdateStatusOnRecords.0008 : " + adpLeave.ErrMsg;
											return false;
										}

										if (!adpLeave.UpdateTableEmpCld(ref DbConn, sSwapEmpNo, sDate2, sOldWorkCodeEmpNo2, 1))
										{
											ErrMsg = "UpdateStatusOnRecords.0009 : " + adpLeave.ErrMsg;
											return false;
										}									
									}
								}
								
								//start sending email
								if (!adpLeave.SwapEmail(ref DbConn, ref CrossDbConn, sId, sNewSwapStatus, objLeaveClass))
								{
									ErrMsg = "UpdateStatusOnRecords.0010 : " + adpLeave.ErrMsg;
									return false;
								}
							}
						}
					}
					catch
					{
						ErrMsg = "#error : Swap Cld - updating status records.";
						return false;
					}
				}
				return true;
			}
		}
	}
}

/*
 * Maintains leave configuration on three switchable panels. The profile setup panel edits leave
 * codes in the CODE table. The administration panel edits per-period leave settings through
 * LeaveAdapter. The allocation panel edits range-based entitlements in the ALLOCATE table. The
 * company and leave-scheme dropdowns scope almost every query: an empty selection matches rows
 * whose COMPANY_CODE or LEAVE_SCHEME is null or empty, and a chosen value matches exactly. Each
 * event handler opens DbConn with OpenDB, reads or writes, rebinds the affected grid and calls
 * CloseDB. Messages collect in sErrMsg and are shown once in Page_PreRender.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Infragistics.WebUI.WebSchedule;

using Lorrerex.WebUtil;
using Lorrerex.DataUtil;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.eLeave.Adapter;
using Lorrerex.eSolution.eLeave.Class;


namespace Lorrerex.eSolution.eLeave
{
	using Misc = Lorrerex.DataUtil.Misc;

	/// <summary>
	/// Code-behind for the leave settings page. A new instance serves each request, so private
	/// fields such as DbConn, sErrMsg and the adapter objects start fresh on every postback. Only
	/// control state carries over between requests.
	/// </summary>
	public class LeaveSettings : Lorrerex.eSolution.eLeave.ELeaveBasePage
	{
		/// <summary>
		/// Server controls fall into three panels. trProfileSetup holds DataGrid1, the copy/remove
		/// block and the add-leave-code block. trAdministration holds the period settings.
		/// trAllocation holds DataGrid2. The link buttons switch which panel is visible.
		/// </summary>
		protected System.Web.UI.HtmlControls.HtmlForm	Form1;
		protected System.Web.UI.UserControl				ucSiteMapBar;
		protected System.Web.UI.WebControls.LinkButton	lbProfileSetup;
		protected System.Web.UI.WebControls.LinkButton	lbAdministration;
		protected System.Web.UI.WebControls.LinkButton	lbAllocation;
		protected System.Web.UI.HtmlControls.HtmlTable	tbl1;
		protected System.Web.UI.HtmlControls.HtmlTable	Table2;
		protected System.Web.UI.WebControls.Label		lblCompany;
		protected System.Web.UI.WebControls.DropDownList ddlCompany;
		protected System.Web.UI.WebControls.Label		lblLvSchm1;
		protected System.Web.UI.WebControls.DropDownList ddlLvSchm;
		protected System.Web.UI.HtmlControls.HtmlTableRow		trLeaveCode;
		protected System.Web.UI.WebControls.Label		lblLvCode;
		protected System.Web.UI.WebControls.DropDownList ddlLvCode;
		protected System.Web.UI.WebControls.Button		btnCopy;
		protected System.Web.UI.HtmlControls.HtmlTableRow		trProfileSetup;
		protected System.Web.UI.HtmlControls.HtmlTable	Table1;
		protected Lorrerex.eSolution.Controls.CustomDataGrid DataGrid1;
		protected System.Web.UI.WebControls.Button		btnSave1;
		protected System.Web.UI.HtmlControls.HtmlTableRow		trCopyRemove;
		protected System.Web.UI.WebControls.Literal				litCopyRemove;
		protected System.Web.UI.WebControls.Label				lblSettingsTxt;
		protected System.Web.UI.WebControls.RadioButton			selection1;
		protected System.Web.UI.WebControls.RadioButton			selection2;
		protected System.Web.UI.WebControls.DropDownList		ddlCompany1;
		protected System.Web.UI.WebControls.RadioButton			selection3;
		protected System.Web.UI.WebControls.DropDownList		ddlScheme1;
		protected System.Web.UI.WebControls.RadioButton			selection4;
		protected System.Web.UI.WebControls.DropDownList		ddlCompany2;
		protected System.Web.UI.WebControls.DropDownList		ddlScheme2;
		protected System.Web.UI.WebControls.CheckBox			chkSelection;
		protected System.Web.UI.WebControls.Button				btnCopy1;
		protected System.Web.UI.WebControls.Button				btnDel1;
		protected System.Web.UI.HtmlControls.HtmlTableRow		trAddDelete;
		protected System.Web.UI.WebControls.Literal				litAddDelete;
		protected System.Web.UI.WebControls.Label				lblHeader;
		protected System.Web.UI.WebControls.Label				lblLeaveCode;
		protected System.Web.UI.WebControls.TextBox				txtLeaveCode;
		protected System.Web.UI.WebControls.Label				lblPublishAll;
		protected System.Web.UI.WebControls.CheckBox			chkPublish;
		protected System.Web.UI.WebControls.Button				btnSaveLvCode;
		protected System.Web.UI.WebControls.Table				tblDelLvCode;
		protected System.Web.UI.WebControls.Label				lblHeader2;
		protected System.Web.UI.WebControls.Label				lblLeaveCode2;
		protected System.Web.UI.WebControls.DropDownList		cboLeaveCode;
		protected System.Web.UI.WebControls.Label				lblDelAll;
		protected System.Web.UI.WebControls.CheckBox			chkRemove;
		protected System.Web.UI.WebControls.Button				btnDelLvCode;
		protected System.Web.UI.HtmlControls.HtmlTableRow		trAdministration;
		protected System.Web.UI.HtmlControls.HtmlTable	tableAdministration;
		protected System.Web.UI.WebControls.Label		lblPeriod;
		protected System.Web.UI.WebControls.DropDownList ddlPeriod;
		protected Lorrerex.eSolution.Controls.WebDateChooser			wdcStartDate;
		/// <summary>
		/// The hidDate and hid* hidden fields keep the group-level period settings that
		/// SetHiddenValue loads. btnCopy_Click copies them back into the visible administration
		/// controls.
		/// </summary>
		protected System.Web.UI.WebControls.HiddenField	hidDate1;
		protected System.Web.UI.WebControls.Label		Label1;
		protected Lorrerex.eSolution.Controls.WebDateChooser			wdcEndDate;
		protected System.Web.UI.WebControls.HiddenField	hidDate2;
		protected System.Web.UI.WebControls.Label		lblTab1;
		protected System.Web.UI.HtmlControls.HtmlTableRow		Tr1;
		protected System.Web.UI.HtmlControls.HtmlGenericControl		tab1;
		protected System.Web.UI.HtmlControls.HtmlTableRow		Tr2;
		protected System.Web.UI.WebControls.Label		lblProrateEnt;
		protected System.Web.UI.WebControls.DropDownList ddlProrateEnt;
		protected System.Web.UI.WebControls.HiddenField	hidProrateEnt;
		protected System.Web.UI.WebControls.Label		lblCurLv;
		protected System.Web.UI.WebControls.DropDownList ddlCurLv;
		protected System.Web.UI.WebControls.HiddenField	hidCurLv;
		protected System.Web.UI.WebControls.Label		lblLvCutOffDay;
		protected System.Web.UI.WebControls.TextBox		txtLvCutOffDay;
		protected System.Web.UI.WebControls.DropDownList ddlCutOff;
		protected System.Web.UI.WebControls.HiddenField	hidLvCutOffDay;
		protected System.Web.UI.WebControls.Label		lblEntBy;
		protected System.Web.UI.WebControls.DropDownList ddlEntBy;
		protected System.Web.UI.WebControls.HiddenField	hidEntBy;
		protected System.Web.UI.WebControls.Label		lblSatFull1;
		protected System.Web.UI.WebControls.DropDownList ddlSatFull;
		protected System.Web.UI.WebControls.HiddenField	hidSatFull;
		protected System.Web.UI.WebControls.Label		lblLvBFMethod;
		protected System.Web.UI.WebControls.DropDownList ddlLvBFMethod;
		protected System.Web.UI.WebControls.HiddenField	hidLvBFMethod;
		protected System.Web.UI.WebControls.Label		lblProSickLv;
		protected System.Web.UI.WebControls.DropDownList ddlProSickLv;
		protected System.Web.UI.WebControls.HiddenField	hidProSickLv;
		protected System.Web.UI.WebControls.Button		btnSave;
		protected System.Web.UI.WebControls.Button		btnCancel;
		protected System.Web.UI.HtmlControls.HtmlTableRow		trAllocation;
		protected System.Web.UI.HtmlControls.HtmlTable	tblAlloc;
		protected Lorrerex.eSolution.Controls.CustomDataGrid DataGrid2;
		protected System.Web.UI.WebControls.Button		btnSave2;
		protected System.Web.UI.WebControls.Button		btnAdd2;
		protected System.Web.UI.WebControls.Button		btnDel2;

		/// <summary>
		/// BindDataEntCodeSetup fills this dataset's code table just before DataGrid1.DataBind.
		/// BindDataAllocation does the same with dataSet12 for DataGrid2.
		/// </summary>
		protected Lorrerex.eSolution.eLeave.DataSet1 dataSet11;
		protected System.Web.UI.WebControls.Label lblScheme;
		protected Lorrerex.eSolution.eLeave.DataSet1 dataSet12;

		/// <summary>
		/// Created lazily by OpenDB and set back to null by CloseDB. Every method that queries
		/// through it expects OpenDB to have been called earlier in the same request.
		/// </summary>
		private Lorrerex.DbUtil.DbConnect	DbConn = null;
		/// <summary>
		/// Holds the last error or status message of the request. Later assignments overwrite
		/// earlier ones, so only the final text reaches Page_PreRender.
		/// </summary>
		private string sErrMsg;
		private Lorrerex.eSolution.eLeave.Adapter.LeaveAdapter	adpLeave = new Lorrerex.eSolution.eLeave.Adapter.LeaveAdapter();
		/// <summary>
		/// Carries the company, scheme and leave-code filter passed to BindDDLEntpAllLeaveCode when
		/// the leave-code dropdown is rebuilt.
		/// </summary>
		private Lorrerex.eSolution.eLeave.Class.LeaveClass		objLeaveClass = new Lorrerex.eSolution.eLeave.Class.LeaveClass();

		/// <summary>
		/// Column positions in DataGrid1. They are used both to address cells and to hide or show
		/// columns, so they must follow the column order of the grid markup. For example,
		/// _iCategoryCode = 23 is the 24th column. Position 0 holds the row selection checkbox read
		/// by the copy and remove handlers.
		/// </summary>
		private int _iSelect = 0;
		private int _iCode = 1;
		private int _iDesc = 2;
		private int _iElvFlag = 3;
		private int _iRefFlag = 4;
		private int _iReasonFlag = 5;
		private int _iConfirmDateApply = 6;
		private int _iConfirmApply = 7;
		private int _iAdvEntLv = 8;
		private int _iHRAlert = 9;
		private int _iAdvOn = 10;
		private int _iAutoAppr = 11;
		private int _iAllowCode = 12;
		private int _iCDOOn = 13;
		private int _iPeriodApply = 14;
		private int _iPreventApply = 15;
		private int _iUrgentDY = 16;
		private int _iApyMsg = 17;
		private int _iBlockLvl = 18;
		private int _iBlockLvlFixed = 19;
		private int _iFullHalf = 20;
		private int _iCcRequired = 21;
		private int _iNationality = 22;
		private int _iCategoryCode = 23;
		private int _iHideAmPm = 24;
		private int _iMaritalStatus = 25;
		private int _iSuppDoc = 26;
		private int _iNoAlert = 27;
		private int _iChildLeave = 28;
		private int _iChildSelect = 29;
		private int _iChildYear = 30;
		private int _iChildMaxNo = 31;
		private int _iChildNationality = 32;
		private int _iChildAgeMeth = 33;
		private int _iConsumeEnt = 34;
		private int _iCcEmp = 35;
		private int _iHRAppr = 36;
		private int _iHREmpNo = 37;
		private int _iN3Claim = 38;
		private int _iSuppDoc2 = 39;
		private int _iJobSync = 40;
		private int _iJobNo = 41;
		private int _iJobSite = 42;
		private int _iMethod = 43;
		private int _iSatFull = 44;
		private int _iEntDays = 45;
		private int _iBfMethod = 46;
		private int _iGender = 47;
		private int _iLvGrp = 48;
		private int _iLvSchm = 49;
		private int _iMaxBf = 50;
		private int _iEffDays = 51;
		private int _iMaxSatHalfDays = 52;
		private int _iProEnt = 53;
		private int _iLvMethod = 54;
		private int _iCcEmp2 = 55;

		#region Web Form Designer generated code
		
		/// <summary>
		/// InitializeComponent runs before base.OnInit so that both datasets exist and the
		/// ItemDataBound handlers are attached before any load or bind event fires.
		/// </summary>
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
			this.dataSet11 = new Lorrerex.eSolution.eLeave.DataSet1();
			((System.ComponentModel.ISupportInitialize)(this.dataSet11)).BeginInit();
			this.DataGrid1.ItemDataBound += new System.Web.UI.WebControls.DataGridItemEventHandler(this.DataGrid1_ItemDataBound);
			// 
			// dataSet11
			// 
			this.dataSet11.DataSetName = "DataSet1";
			this.dataSet11.Locale = new System.Globalization.CultureInfo("en-US");
			((System.ComponentModel.ISupportInitialize)(this.dataSet11)).EndInit();
			// 
			// dataSet12
			// 
			this.dataSet12 = new Lorrerex.eSolution.eLeave.DataSet1();
			((System.ComponentModel.ISupportInitialize)(this.dataSet12)).BeginInit();
			this.dataSet12.DataSetName = "DataSet1";
			this.dataSet12.Locale = new System.Globalization.CultureInfo("en-US");
			((System.ComponentModel.ISupportInitialize)(this.dataSet12)).EndInit();
			this.DataGrid2.ItemDataBound += new System.Web.UI.WebControls.DataGridItemEventHandler(this.DataGrid2_ItemDataBound);

		}
		#endregion

		#region * Method Event *

		/// <summary>
		/// Only the first request sets up the page. Postbacks keep control state and do their work
		/// in the event handlers below.
		/// </summary>
		protected void Page_Load(object sender, EventArgs e)
		{
			if (!IsPostBack)
			{		
				#region --> Fetch to hide/delete button
					// Hides the administration Save button when the user is an admin whose
					// UserAdmRight starts with "1". For example, "10" hides it and "01" leaves it
					// visible.
					if (LoginSession.IsUserAdmin == "1")
						if (ELeaveSession.UserAdmRight != "" &&  ELeaveSession.UserAdmRight.Length >= (1))
							if (ELeaveSession.UserAdmRight.Substring(0,1) == "1")
								btnSave.Visible = false;
				#endregion --> End

				#region --> Set ProfileSetup.CatMapField
					if (ELeaveSession.CatMapField != "")
					{
						// Underscores in the mapped field name become spaces, so "CAT_CODE" shows
						// as "CAT CODE". A non-empty CatMapDesc then replaces that header
						// outright.
						this.DataGrid1.Columns[this._iCategoryCode].HeaderText = ELeaveSession.CatMapField.Replace("_", " ");   // Category Code
						if (ELeaveSession.CatMapDesc != "")
							this.DataGrid1.Columns[this._iCategoryCode].HeaderText = ELeaveSession.CatMapDesc;
					}

					// CodeColHide is read one character per grid column, and a "1" hides the
					// column at that position. For example, "0010" hides column 2, the description
					// column, and leaves columns past the string's length as the markup defines
					// them.
					string sColVal = ELeaveSession.CodeColHide;
					for (int i=0; i < sColVal.Length; i++) 
					{
						if( sColVal[i].ToString() == "1")
							DataGrid1.Columns[i].Visible = false;
					}

					// These checks run after the hide string, so an enabled session feature shows
					// its column even when CodeColHide hid it.
					if (ELeaveSession.SuppDoc == "1")
						this.DataGrid1.Columns[this._iSuppDoc2].Visible = true;	

					if (ELeaveSession.AdvEntLv == "1" || ELeaveSession.AdvEntLv == "2" || ELeaveSession.AdvEntLv == "3")
						this.DataGrid1.Columns[_iAdvEntLv].Visible = true;

					if (ELeaveSession.EJobSync == "1")
					{
						this.DataGrid1.Columns[this._iJobSync].Visible = true;
						this.DataGrid1.Columns[this._iJobNo].Visible = true;
						this.DataGrid1.Columns[this._iJobSite].Visible = true;
					}
				#endregion --> End

				#region --> Set defualt setting

					// SetEntpLvl "1" locks the company to <default>, allows scheme choice and
					// disables the all-companies and scheme-only copy targets. "2" allows both
					// company and scheme choice. Any other value locks both, hides copy/remove and
					// turns off publish on add.
					if (ELeaveSession.SetEntpLvl == "1")
					{
						// Group Level
						ddlCompany.Enabled = false;
						ddlLvSchm.Enabled = true;

						selection1.Enabled = false;
						selection3.Enabled = false;
						selection4.Checked = true;
					}
					else if (ELeaveSession.SetEntpLvl == "2")
					{
						// Company Level
						ddlCompany.Enabled = true;
						ddlLvSchm.Enabled = true;

						selection4.Checked = true;
					}
					else
					{
						// *could be other option in the future
						ddlCompany.Enabled = false;
						ddlLvSchm.Enabled = false;

						trCopyRemove.Visible = false;
						chkPublish.Enabled = false;
						chkPublish.Checked = false;
					}

					// The page opens on the profile setup panel. The disabled link button marks
					// the panel currently shown.
					trProfileSetup.Visible = true;
					trAdministration.Visible = false;
					trAllocation.Visible = false;

					lbProfileSetup.Enabled = false;
					lbAdministration.Enabled = true;
					lbAllocation.Enabled = true;


				#endregion --> End

				#region --> Update Null ALLOW_CODE=Y to CODE.CUSTOM_FLOW_TYPE

						// On every first load, rows flagged with ALLOW_CODE 'Y' are moved to
						// CUSTOM_FLOW_TYPE 'Y' and ALLOW_CODE is cleared. Later runs therefore
						// match no rows unless ALLOW_CODE is set to 'Y' again elsewhere.
						this.OpenDB();

						//--> Update CODE.CUSTOM_FLOW_TYPE = 'Y'
						string sSqlStr = "update CODE set CUSTOM_FLOW_TYPE = 'Y', ALLOW_CODE = '' where ALLOW_CODE = 'Y'";
						bool fSuccess = DbConn.ExecuteNonQuery(sSqlStr, false);
						if (!fSuccess)
						{
							MsgBox.MsgPrompt(this, DbConn.ErrMsg);
							this.CloseDB();
						}
						else
						{

							// Each company dropdown starts with a "<default>" item whose value is
							// empty. The scope filters treat that empty value as "no company".
							ddlCompany.Items.Clear();
							ListItem objNewItem = new ListItem();
							objNewItem.Value = "";
							objNewItem.Text = "<default>";
							ddlCompany.Items.Add(objNewItem);

							ddlCompany1.Items.Clear();
							ListItem objNewItem1 = new ListItem();
							objNewItem1.Value = "";
							objNewItem1.Text = "<default>";
							ddlCompany1.Items.Add(objNewItem1);

							ddlCompany2.Items.Clear();
							ListItem objNewItem2 = new ListItem();
							objNewItem2.Value = "";
							objNewItem2.Text = "<default>";
							ddlCompany2.Items.Add(objNewItem2);

							// Company lists are filled only when company choice is enabled.
							// Otherwise the three dropdowns keep just <default>, and every scoped
							// query runs against a blank company.
							if (ddlCompany.Enabled)
							{
								// A failed bind stores the adapter's message and leaves the rest
								// of the page unbound. Page_PreRender then shows the message.
								if (!adpLeave.BindDataDDLEntpGrp1(ref DbConn, ref ddlCompany))  // Company Code
								{
									sErrMsg = adpLeave.ErrMsg;
									this.CloseDB();
									return;
								}
								else
								{
									ddlCompany.SelectedValue = "";
								}

								#region --> Copy & Remove
								// Company
								if (!adpLeave.BindDataDDLEntpGrp1(ref DbConn, ref ddlCompany1))  // Company Code
								{
									sErrMsg = adpLeave.ErrMsg;
									this.CloseDB();
									return;
								}

								// Group of Company
								if (!adpLeave.BindDataDDLEntpGrp1(ref DbConn, ref ddlCompany2))  // Company Code
								{
									sErrMsg = adpLeave.ErrMsg;
									this.CloseDB();
									return;
								}
								#endregion

							}

							// Scheme lists depend on ddlCompany's selection, so they are bound
							// only after the company lists.
							BindLeaveScheme();

							#region --> Bind Leave Code
							objLeaveClass.Company = ddlCompany.SelectedValue;
							objLeaveClass.lblLeaveScheme = ddlLvSchm.SelectedValue;
							ddlLvCode.Items.Clear();
							if (!adpLeave.BindDDLEntpAllLeaveCode(ref DbConn, objLeaveClass, ref ddlLvCode))  // Leave Code
							{
								sErrMsg = adpLeave.ErrMsg;
								this.CloseDB();
							}
							else
							{
							#endregion --> End

								#region --> Set PERIOD value to Dropdownlist
								System.Data.DataTable	dtTemp = new System.Data.DataTable();

								bool fResult;
								// Fills ddlPeriod with every period returned and preselects the
								// one equal to LoginSession.Year. When none matches, the dropdown
								// keeps its default first item.
								fResult = adpLeave.OpenTableLeaveSet(ref DbConn, "", ref dtTemp, (int)LeaveAdapter.LeaveSetCol.LeaveYear);
								if (!fResult)
								{
									sErrMsg = DbConn.ErrMsg;
									this.CloseDB();
								}
								else
								{
									ddlPeriod.Items.Clear();

									foreach (DataRow dr in dtTemp.Rows)
									{
										ListItem objPeriod = new ListItem();
										objPeriod.Value = dr["PERIOD"].ToString().Trim();
										objPeriod.Text = dr["PERIOD"].ToString().Trim();
										ddlPeriod.Items.Add(objPeriod);

										if (dr["PERIOD"].ToString().Trim() == LoginSession.Year)
											ddlPeriod.SelectedValue = dr["PERIOD"].ToString().Trim();
									}


									#region --> Bind Cut Off Day
									// *query only latest
									dtTemp = new DataTable();
									// Only the latest cut-off entry is queried. The dropdown
									// therefore ends up with a blank item plus at most one DESC
									// value. An early return here leaves the connection for
									// Page_Unload to close.
									fResult = adpLeave.OpenTableQueryCutOff(ref DbConn, "", "", ref dtTemp, 1);
									if (!fResult)
										return;

									ddlCutOff.Items.Clear();

									ListItem objItemX = new ListItem();
									objItemX.Value = "";
									objItemX.Text = "";
									ddlCutOff.Items.Add(objItemX);

									if (dtTemp.Rows.Count > 0)
									{
										DataRow dr = dtTemp.Rows[0];

										ListItem objItem = new ListItem();
										objItem.Value = dr["DESC"].ToString().Trim();
										objItem.Text = dr["DESC"].ToString().Trim();
										ddlCutOff.Items.Add(objItem);
									}
									#endregion --> End
									
									
		
									#region --> Set control
									// Binds all three panels with the selections just made, then
									// closes the connection before the titles are set.
									BindData();
							
									this.DataGrid2.Width = Unit.Pixel(800);
									this.DataGrid2.Columns[0].ItemStyle.HorizontalAlign = HorizontalAlign.Center;
									this.DataGrid2.Columns[1].ItemStyle.HorizontalAlign = HorizontalAlign.Center;
									this.DataGrid2.Columns[2].ItemStyle.HorizontalAlign = HorizontalAlign.Center;
									this.DataGrid2.Columns[3].ItemStyle.HorizontalAlign = HorizontalAlign.Center;

									CloseDB();
									#endregion --> End
							
							
									// *Title
									litCopyRemove.Text = " <img src='/" + PathUtil.GetSolutionName() + "/Image/next1.gif'><b> Copy / Remove Leave Code </b>";
									litAddDelete.Text = " <img src='/" + PathUtil.GetSolutionName() + "/Image/next1.gif'><b> Add New Leave Code </b>";

								}
							}

						}
				#endregion --> End

			}
		}
		#region --> Bind Leave Scheme
		/// <summary>
		/// Rebuilds the three scheme dropdowns, each starting with an empty-valued
		/// "&lt;default&gt;". ddlLvSchm gets the schemes of the selected company. ddlScheme1 and
		/// ddlScheme2 get the "showall" list used as copy and remove targets. The selection returns
		/// to &lt;default&gt;, so a company change also clears the scheme scope. When ddlLvSchm is
		/// disabled, all three keep only &lt;default&gt;.
		/// </summary>
		private void BindLeaveScheme()
		{
			ddlLvSchm.Items.Clear();
			ListItem objNewItem = new ListItem();
			objNewItem.Value = "";
			objNewItem.Text = "<default>";
			ddlLvSchm.Items.Add(objNewItem);

			ddlScheme1.Items.Clear();
			ListItem objNewItem1 = new ListItem();
			objNewItem1.Value = "";
			objNewItem1.Text = "<default>";
			ddlScheme1.Items.Add(objNewItem1);

			ddlScheme2.Items.Clear();
			ListItem objNewItem2 = new ListItem();
			objNewItem2.Value = "";
			objNewItem2.Text = "<default>";
			ddlScheme2.Items.Add(objNewItem2);


			if (ddlLvSchm.Enabled)
			{
				if (!adpLeave.BindDataDDLEntpGrp2(ref DbConn, ddlCompany.SelectedValue.Trim(), ref ddlLvSchm))  // Company Code
				{
					sErrMsg = adpLeave.ErrMsg;
					this.CloseDB();
				}
				else
				{
					ddlLvSchm.SelectedValue = "";


					#region --> Copy & Remove
					if (!adpLeave.BindDataDDLEntpGrp2(ref DbConn, "showall", ref ddlScheme1))  // Company Code
					{
						sErrMsg = adpLeave.ErrMsg;
						this.CloseDB();
					}
					else if (!adpLeave.BindDataDDLEntpGrp2(ref DbConn, "showall", ref ddlScheme2))  // Company Code
					{
						sErrMsg = adpLeave.ErrMsg;
						this.CloseDB();
					}
					#endregion
				}
				
			}

		}
		#endregion

		/// <summary>
		/// Shows the single message collected during the request, whether it reports an error or a
		/// success.
		/// </summary>
		protected void Page_PreRender(object sender, EventArgs e)
		{
			if (!string.IsNullOrEmpty(sErrMsg))
				MsgBox.MsgPrompt(this, sErrMsg);
		}

		/// <summary>
		/// CloseDB checks for null and resets the field, so this final call is harmless after a
		/// handler has already closed the connection.
		/// </summary>
		protected void Page_Unload(object sender, EventArgs e)
		{
			CloseDB();
		}
		#endregion
		
		#region --> Data Open/Close	
		/// <summary>
		/// Reuses the DbConnect left open in this request, or creates one, and opens it with the
		/// DbToken kept in session state.
		/// </summary>
		private void OpenDB()
		{
		
			if (DbConn == null)
				DbConn = new DbConnect();

			DbConn.OpenConnection((DbToken)Session["DbToken"]);
		}

		private void CloseDB()
		{

			if (DbConn != null)
				DbConn.CloseConnection();
			
			DbConn = null;
		}
		#endregion
		#region --> Bind Data
		/// <summary>
		/// The three bind calls run in this order. The leave-code row's visibility is then set for
		/// the visible panel: hidden on profile setup, shown with the copy button hidden on
		/// allocation. For the administration panel, BindDataAdministration has already set it.
		/// </summary>
		private void BindData()
		{
			BindDataEntCodeSetup();				// --> Profile Setup
			BindDataAdministration();			// --> Administration
			BindDataAllocation();				// --> Allocation
			
			// *show code dropdownlist according to setting tab
			if (trProfileSetup.Visible)
			{
				trLeaveCode.Visible = false;
			}
			else if (trAllocation.Visible)
			{
				trLeaveCode.Visible = true;
				btnCopy.Visible = false;
			}

		}

		#region --> BindDataAdministration
		/// <summary>
		/// Loads the group defaults into the hidden fields first. It then switches between the
		/// group-level layout and the scoped layout: the group level has no company and no scheme,
		/// a free-text cut-off day and the "Prorate Sick Leave" label. The scoped layout has the
		/// leave-code row, a cut-off dropdown and the "Prorate" label. Finally it reads one
		/// settings row and copies it into the controls.
		/// </summary>
		private void BindDataAdministration()
		{
			if (!SetHiddenValue())
			{
				sErrMsg = DbConn.ErrMsg;
				this.CloseDB();
				return;
			}

			if ((ddlLvSchm.SelectedValue.Trim() == "" && ddlCompany.SelectedValue.Trim() == ""))
			{
				// -> show Leave Code
				if (trAdministration.Visible)
					trLeaveCode.Visible = false;

				txtLvCutOffDay.Visible = true;
				ddlCutOff.Visible = false;
				lblProSickLv.Text = "Prorate Sick Leave";

			}
			else
			{
				// -> show Leave Code
				try
				{
				  // Resets to the first leave code. With an empty list, index 0 is out of range
				  // and the setter throws, which the empty catch absorbs.
				  ddlLvCode.SelectedIndex = (0);
				}
				catch
				{
				}
				if (trAdministration.Visible)
					trLeaveCode.Visible = true;

				txtLvCutOffDay.Visible = false;
				ddlCutOff.Visible = true;
				lblProSickLv.Text = "Prorate";
			}

			System.Data.DataTable	dtTemp = new System.Data.DataTable();
			bool fResult;

			// Group level looks up the row by period only. Scoped settings use company, scheme,
			// leave code and period. The trailing 3 or 1 is passed to the adapter unchanged, and
			// AddDataItem repeats the same lookup.
			if (ddlCompany.SelectedValue.Trim() == "" && ddlLvSchm.SelectedValue.Trim() == "")
				fResult = adpLeave.OpenTableLeaveSet(ref DbConn, ddlPeriod.SelectedValue.Trim(), ref dtTemp, 3);
			else
				fResult = adpLeave.OpenTableLeaveSet(ref DbConn, ddlCompany.SelectedValue.Trim(), ddlLvSchm.SelectedValue.Trim(), ddlLvCode.SelectedValue.Trim(), ddlPeriod.SelectedValue.Trim(), ref dtTemp, 1);

			if (!fResult)
			{
				sErrMsg = DbConn.ErrMsg;
				this.CloseDB();
				return;
			}
			if (dtTemp.Rows.Count > 0)
			{
				DataRow dr = dtTemp.Rows[0];

				wdcStartDate.Value = dr["START_DATE"].ToString().Trim();
				wdcEndDate.Value = dr["END_DATE"].ToString().Trim();
				// Setting SelectedValue to a value missing from the list throws
				// ArgumentOutOfRangeException. Each catch falls back to the empty item, so an
				// unknown stored code shows as unselected.
				try { ddlProrateEnt.SelectedValue = dr["PRORATE_METHOD"].ToString().Trim(); }
				catch { ddlProrateEnt.SelectedValue = ""; }
				try { ddlCurLv.SelectedValue = dr["CURRENT_METHOD"].ToString().Trim(); }
				catch	{ ddlCurLv.SelectedValue = ""; }
				
				// The cut-off value goes to the text box at group level and to the dropdown in
				// scoped mode, matching the layout chosen above.
				if (ddlLvSchm.SelectedValue.Trim() == "" && ddlCompany.SelectedValue.Trim() == "")
					txtLvCutOffDay.Text = dr["CUT_OFF_DATE"].ToString().Trim();
				else
				{
					try { ddlCutOff.SelectedValue = dr["CUT_OFF_DATE"].ToString().Trim(); }
					catch	{ ddlCutOff.SelectedValue = ""; }
				}

				try { ddlEntBy.SelectedValue = dr["CATEGORY"].ToString().Trim(); }
				catch	{ ddlEntBy.SelectedValue = ""; }
				try { ddlSatFull.SelectedValue = dr["ALTERNATE"].ToString().Trim(); }
				catch	{ ddlSatFull.SelectedValue = ""; }
				try { ddlLvBFMethod.SelectedValue = dr["LEAVE_ENTITLEMENT"].ToString().Trim(); }
				catch	{ ddlLvBFMethod.SelectedValue = ""; }
				try { ddlProSickLv.SelectedValue = dr["METHOD_C_A"].ToString().Trim(); }
				catch	{ ddlProSickLv.SelectedValue = ""; }
			}
			else
			{
				// With no stored row, every field is cleared, so the user starts from blanks.
				// btnCopy can refill them from the group defaults.
				ddlProrateEnt.SelectedValue = "";
				ddlCurLv.SelectedValue = "";
				ddlEntBy.SelectedValue = "";
				ddlSatFull.SelectedValue = "";
				ddlLvBFMethod.SelectedValue = "";
				ddlProSickLv.SelectedValue = "";
				ddlCutOff.SelectedValue = "";

				txtLvCutOffDay.Text = "";
				wdcStartDate.Value = null;
				wdcEndDate.Value = null;
			}

			// Runs after the prorate method has been loaded, so the B/F method dropdown's enabled
			// state follows the stored value.
			EnDisable();
		}
		#endregion

		#region --> BindDataEntCodeSetup
		/// <summary>
		/// Loads the 'LEA' rows of CODE for the current scope into dataSet11.code and binds
		/// DataGrid1. DataGrid1_ItemDataBound then runs for each row. With company "C1" and no
		/// scheme, the query ends "AND (LEAVE_SCHEME IS NULL OR LEAVE_SCHEME='') AND COMPANY_CODE =
		/// 'C1' order by CODE".
		/// </summary>
		private void BindDataEntCodeSetup()
		{
			System.Data.DataTable	dtTemp = dataSet11.code;
		
			#region --> Fetch Leave Code
			string sGrp = "(COMPANY_CODE IS NULL OR COMPANY_CODE='')";
			string sScheme = "(LEAVE_SCHEME IS NULL OR LEAVE_SCHEME='')";

			if (ddlCompany.SelectedValue != "")
			{
				// SqlText doubles embedded quotes, and the surrounding quotes are added here.
				sGrp = "COMPANY_CODE = '" + SqlText(ddlCompany.SelectedValue) + "'";
			}

			if (ddlLvSchm.SelectedValue != "")
			{
				sScheme = "LEAVE_SCHEME = '" + SqlText(ddlLvSchm.SelectedValue) + "'";
			}

			string sSqlStr = "select * from CODE where CATEGORY = 'LEA' AND " + sScheme + " AND " + sGrp + " order by CODE";
		
			bool fSuccess = DbConn.FillTable(sSqlStr, false, ref dtTemp);
			if (!fSuccess)
			{
				sErrMsg = DbConn.ErrMsg;
				this.CloseDB();
			}
			else
			{
				DataGrid1.DataBind();
				dtTemp.Dispose();
			}
			#endregion --> End
		}
		#endregion --> BindDataEntCodeSetup

		#region --> BindDataAllocation
		/// <summary>
		/// Loads ALLOCATE rows for the current company, scheme and leave code. The scheme is
		/// matched against ALLOCATE's CODE column, which is where btnAdd2 stores it. Ordering by
		/// [ID] puts the highest ID last, which is the row btnDel2 removes.
		/// </summary>
		private void BindDataAllocation()
		{
			System.Data.DataTable	dtTemp = dataSet12.code;
			
			string sGrp = "(COMPANY_CODE IS NULL OR COMPANY_CODE='')";
			string sSch = "(CODE IS NULL OR CODE='')";

			if (ddlCompany.SelectedValue != "")
			{
				sGrp = "COMPANY_CODE = '" + SqlText(ddlCompany.SelectedValue) + "'";
			}

			if (ddlLvSchm.SelectedValue != "")
			{
				sSch = "CODE = '" + SqlText(ddlLvSchm.SelectedValue) + "'";
			}

			string sSqlStr = "";
			sSqlStr = "select * from ALLOCATE where " + sSch + " AND " + sGrp + " AND LEAVE_CODE = '" + SqlText(ddlLvCode.SelectedValue.Trim()) + "' order by [ID]";

			bool fSuccess = DbConn.FillTable(sSqlStr, false, ref dtTemp);
			if (!fSuccess)
			{
				sErrMsg = DbConn.ErrMsg;
				this.CloseDB();
			}
			else
				DataGrid2.DataBind();
		}
		#endregion --> End

		#endregion
		#region --> Dropdown list
		/// <summary>
		/// Changing the period only reloads the administration panel, because the other two panels
		/// do not filter by period.
		/// </summary>
		protected void ddlPeriod_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			this.OpenDB();
			BindDataAdministration();
			this.CloseDB();
		}
		/// <summary>
		/// No database work is needed here. The change only toggles the B/F method dropdown and
		/// moves focus to Save.
		/// </summary>
		protected void ddlProrateEnt_SelectedIndexChanged(object sender, EventArgs e)
		{
			EnDisable();
			btnSave.Focus();
		}

		#endregion
		#region --> Save
		/// <summary>
		/// Validates, then saves. The panel is reloaded only after a successful save, so invalid
		/// input stays on screen for correction.
		/// </summary>
		protected void btnSave_Click(object sender, EventArgs e)
		{
			this.OpenDB();

			if (!ValidateDataItem())
			{
				btnSave.Focus();
				this.CloseDB();
				return;
			}

			//--> Save
			if (!AddDataItem())
			{
				this.CloseDB();
				return;
			}

			BindDataAdministration();
			this.CloseDB();
		}
		#endregion
		/// <summary>
		/// Copies the group defaults from the hidden fields into the visible controls without
		/// saving. The cut-off value goes to the text box or the dropdown depending on scope. A
		/// sick-leave value missing from the current list falls back to "N". For example, "H" is
		/// added by bindDdlProSickLv only when no company and no scheme are selected.
		/// </summary>
		protected void btnCopy_Click(object sender, EventArgs e)
		{

			wdcStartDate.Value = hidDate1.Value;
			wdcEndDate.Value = hidDate2.Value;
			ddlProrateEnt.SelectedValue = hidProrateEnt.Value;
			ddlCurLv.SelectedValue = hidCurLv.Value;

			if (ddlLvSchm.SelectedValue.Trim() == "" && ddlCompany.SelectedValue.Trim() == "")
				txtLvCutOffDay.Text = hidLvCutOffDay.Value;
			else
			{
				try { ddlCutOff.SelectedValue = hidLvCutOffDay.Value; }
				catch	{ ddlCutOff.SelectedValue = ""; }
			}

			ddlEntBy.SelectedValue = hidEntBy.Value;
			ddlSatFull.SelectedValue = hidSatFull.Value;
			ddlLvBFMethod.SelectedValue = hidLvBFMethod.Value;
			try { ddlProSickLv.SelectedValue = hidProSickLv.Value; }
			catch { ddlProSickLv.SelectedValue = "N"; }


			MsgBox.MsgPrompt(this, "Please click on Save button to save all the changes.");
		}
	
		#region --> Function to save/update
		/// <summary>
		/// Checks rules in a fixed order and keeps only the first failure's message. The cut-off
		/// day must be non-empty numeric text at group level. It must be a dropdown choice only
		/// when both company and scheme are set, so company-only or scheme-only scopes skip both
		/// cut-off rules. The B/F method is required only while EnDisable has it enabled.
		/// </summary>
		private bool ValidateDataItem()
		{
			if (ddlProrateEnt.SelectedValue.Trim() == "")
				sErrMsg = "Please select Prorate Entitlement.";
			else if (ddlCurLv.SelectedValue.Trim() == "")
				sErrMsg = "Please select Current Leave.";
			else if ((ddlLvSchm.SelectedValue.Trim() == "" && ddlCompany.SelectedValue.Trim() == "") && (txtLvCutOffDay.Text.Trim() == ""))
				sErrMsg = "Please input Leave Cut Off Day. ( numeric )";
			else if ((ddlLvSchm.SelectedValue.Trim() == "" && ddlCompany.SelectedValue.Trim() == "") && !Lorrerex.DataUtil.Misc.IsDouble(txtLvCutOffDay.Text))
				sErrMsg = "Leave Cut Off Day must be numeric.";
			else if ((ddlLvSchm.SelectedValue.Trim() != "" && ddlCompany.SelectedValue.Trim() != "") && ddlCutOff.SelectedValue.Trim() == "")
				sErrMsg = "Please select Leave Cut Off Day.";
			else if (ddlSatFull.SelectedValue.Trim() == "")
				sErrMsg = "Please select Saturday as Full day.";
			else if (ddlLvBFMethod.Enabled && ddlLvBFMethod.SelectedValue.Trim() == "")
				sErrMsg = "Please select B/F method.";
			else if (ddlProSickLv.SelectedValue.Trim() == "")
				sErrMsg = "Please select Prorate Sick Leave.";
			else
				return true;

			return false;
		}

		/// <summary>
		/// Looks up the settings row with the same keys BindDataAdministration uses. It updates the
		/// row if one exists and inserts otherwise. Group level passes the cut-off text box and
		/// scoped mode passes the cut-off dropdown. Every other value is passed in the same order
		/// for all four calls. Dates are converted with DateUtil.GetAdsDate.
		/// </summary>
		private bool AddDataItem()
		{
			System.Data.DataTable	dtTemp = new System.Data.DataTable();
			bool fResult;

			if (ddlCompany.SelectedValue.Trim() == "" && ddlLvSchm.SelectedValue.Trim() == "")
				fResult = adpLeave.OpenTableLeaveSet(ref DbConn, ddlPeriod.SelectedValue.Trim(), ref dtTemp, 3);
			else
				fResult = adpLeave.OpenTableLeaveSet(ref DbConn, ddlCompany.SelectedValue.Trim(), ddlLvSchm.SelectedValue.Trim(), ddlLvCode.SelectedValue.Trim(), ddlPeriod.SelectedValue.Trim(), ref dtTemp, 1);

			if (!fResult)
			{
				sErrMsg = DbConn.ErrMsg;
				return false;
			}

			if (dtTemp.Rows.Count > 0)
			{
				DataRow dr = dtTemp.Rows[0];

				if (ddlCompany.SelectedValue.Trim() == "" && ddlLvSchm.SelectedValue.Trim() == "")
				{
					fResult = adpLeave.UpdateTableLeaveSet(ref DbConn, ddlPeriod.SelectedValue.Trim(), 
																Lorrerex.DataUtil.DateUtil.GetAdsDate(wdcStartDate.Value.ToString()),
																Lorrerex.DataUtil.DateUtil.GetAdsDate(wdcEndDate.Value.ToString()),
																ddlProSickLv.SelectedValue.Trim(), 
																txtLvCutOffDay.Text.Trim(), 
																ddlLvBFMethod.SelectedValue.Trim(),	
																ddlProrateEnt.SelectedValue.Trim(), 
																ddlCurLv.SelectedValue.Trim(), 
																ddlEntBy.SelectedValue.Trim(), 
																ddlSatFull.SelectedValue.Trim(),
																1);
				}
				else
				{
					fResult = adpLeave.UpdateTableLeaveSet(ref DbConn, ddlCompany.SelectedValue.Trim(), ddlLvSchm.SelectedValue.Trim(), ddlLvCode.SelectedValue.Trim(), ddlPeriod.SelectedValue.Trim(), 
																Lorrerex.DataUtil.DateUtil.GetAdsDate(wdcStartDate.Value.ToString().Trim()), 
																Lorrerex.DataUtil.DateUtil.GetAdsDate(wdcEndDate.Value.ToString().Trim()),
																ddlProSickLv.SelectedValue.Trim(), 
																ddlCutOff.SelectedValue.Trim(), 
																ddlLvBFMethod.SelectedValue.Trim(), 
																ddlProrateEnt.SelectedValue.Trim(), 
																ddlCurLv.SelectedValue.Trim(), 
																ddlEntBy.SelectedValue.Trim(), 
																ddlSatFull.SelectedValue.Trim(),
																1);
				}
				if (!fResult)
				{
					sErrMsg = DbConn.ErrMsg;
					return false;
				}
				
			}
			else
			{
				if (ddlCompany.SelectedValue.Trim() == "" && ddlLvSchm.SelectedValue.Trim() == "")
				{
					fResult = adpLeave.InsertTableLeaveSet(ref DbConn, ddlPeriod.SelectedValue.Trim(), 
																Lorrerex.DataUtil.DateUtil.GetAdsDate(wdcStartDate.Value.ToString()), 
																Lorrerex.DataUtil.DateUtil.GetAdsDate(wdcEndDate.Value.ToString()), 
																ddlProSickLv.SelectedValue.Trim(), 
																txtLvCutOffDay.Text.Trim(), 
																ddlLvBFMethod.SelectedValue.Trim(), 
																ddlProrateEnt.SelectedValue.Trim(), 
																ddlCurLv.SelectedValue.Trim(), 
																ddlEntBy.SelectedValue.Trim(), 
																ddlSatFull.SelectedValue.Trim(),
																1);
				}
				else
				{
					fResult = adpLeave.InsertTableLeaveSet(ref DbConn, ddlCompany.SelectedValue.Trim(), ddlLvSchm.SelectedValue.Trim(), ddlLvCode.SelectedValue.Trim(), ddlPeriod.SelectedValue.Trim(), 
																Lorrerex.DataUtil.DateUtil.GetAdsDate(wdcStartDate.Value.ToString().Trim()), 
																Lorrerex.DataUtil.DateUtil.GetAdsDate(wdcEndDate.Value.ToString().Trim()), 
																ddlProSickLv.SelectedValue.Trim(), 
																ddlCutOff.SelectedValue.Trim(),
																ddlLvBFMethod.SelectedValue.Trim(),	
																ddlProrateEnt.SelectedValue.Trim(), 
																ddlCurLv.SelectedValue.Trim(), 
																ddlEntBy.SelectedValue.Trim(), 
																ddlSatFull.SelectedValue.Trim(),
																1);
				}
				if (!fResult)
				{
					sErrMsg = DbConn.ErrMsg;
					return false;
				}
			}
			// Success text replaces any earlier message and is shown by Page_PreRender.
			sErrMsg = "Data saved.";
			return true;
		}

		#endregion
		/// <summary>
		/// The B/F method is editable only for prorate methods "A", "B" and "Z". For any other
		/// value, including the blank item, it is disabled and ValidateDataItem stops requiring it.
		/// </summary>
		private void EnDisable()
		{
			if ((ddlProrateEnt.SelectedValue == "A") || (ddlProrateEnt.SelectedValue == "B") || ddlProrateEnt.SelectedValue == "Z")
			{
				ddlLvBFMethod.Enabled = true;
			}
			else 
			{
				ddlLvBFMethod.Enabled = false;
			}
		}

		// Numeric value as is, anything else as a quoted SQL literal
		private string SqlNumber(string sValue)
		{
			// Numeric input is written unquoted. Anything else becomes a quoted literal with
			// doubled quotes. For example, "2.5" yields 2.5, and "O'Neil" yields 'O''Neil'.
			if (Misc.IsDouble(sValue))
				return sValue;

			return "'" + sValue.Replace("'", "''") + "'";
		}

		// Text value for use inside a quoted SQL literal
		private string SqlText(string sValue)
		{
			// Only doubles quotes and adds none of its own. "A'B" becomes "A''B", and the caller
			// wraps the result in quotes.
			return sValue.Replace("'", "''");
		}


		#region --> Leave Code
		// Change selected Company
		protected void ddlCompany_SelectedIndexChanged(object sender, EventArgs e)
		{

			// A company change rebuilds the scheme lists, which resets the scheme to <default>. It
			// then rebuilds the leave codes for the new scope, resets the sick-leave options for
			// that scope and rebinds all three panels.
			this.OpenDB();
			BindLeaveScheme();

			objLeaveClass.Company = ddlCompany.SelectedValue;
			objLeaveClass.lblLeaveScheme = ddlLvSchm.SelectedValue;
			objLeaveClass.LeaveCode = ddlLvCode.SelectedValue;
			ddlLvCode.Items.Clear();
			if (!adpLeave.BindDDLEntpAllLeaveCode(ref DbConn, objLeaveClass, ref ddlLvCode))  // Leave Code
			{
				sErrMsg = adpLeave.ErrMsg;
				this.CloseDB();
			}
			else
			{

				bindDdlProSickLv();

				BindData();

				this.CloseDB();
			}
		}

		// Change selected Leave Scheme
		protected void ddlLvSchm_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Same sequence as a company change, except the scheme lists stay as they are.
			this.OpenDB();

			objLeaveClass.Company = ddlCompany.SelectedValue;
			objLeaveClass.lblLeaveScheme = ddlLvSchm.SelectedValue;
			objLeaveClass.LeaveCode = ddlLvCode.SelectedValue;
			ddlLvCode.Items.Clear();
			if (!adpLeave.BindDDLEntpAllLeaveCode(ref DbConn, objLeaveClass, ref ddlLvCode))  // Leave Code
			{
				sErrMsg = adpLeave.ErrMsg;
				this.CloseDB();
			}
			else
			{

				bindDdlProSickLv();


				BindData();

				this.CloseDB();
			}
		}

		//Change Selected Leave Code
		protected void ddlLvCode_SelectedIndexChanged(object sender, EventArgs e)
		{
			// The leave code filters only the administration and allocation panels. The profile
			// grid lists every code in the scope, so it is not rebound.
			this.OpenDB();
			BindDataAdministration();
			BindDataAllocation();
			this.CloseDB();
		}

		#endregion

		#region --> Set Hidden Value
		/// <summary>
		/// Always reads the group-level row for the selected period, whatever company and scheme
		/// are chosen. When no row exists, the hidden fields keep their earlier values. It returns
		/// false only if the query fails, and the caller then reads DbConn.ErrMsg.
		/// </summary>
		private bool SetHiddenValue()
		{
			System.Data.DataTable	dtTemp = new System.Data.DataTable();
			bool fResult;

			fResult = adpLeave.OpenTableLeaveSet(ref DbConn, ddlPeriod.SelectedValue.Trim(), ref dtTemp, 3);
			if (!fResult)
				return false;

			else
			{
				if (dtTemp.Rows.Count > 0)
				{
					DataRow dr = dtTemp.Rows[0];

					hidDate1.Value = dr["START_DATE"].ToString().Trim();
					hidDate2.Value = dr["END_DATE"].ToString().Trim();
					hidProrateEnt.Value = dr["PRORATE_METHOD"].ToString().Trim();
					hidCurLv.Value = dr["CURRENT_METHOD"].ToString().Trim();
					hidLvCutOffDay.Value = dr["CUT_OFF_DATE"].ToString().Trim();
					hidEntBy.Value = dr["CATEGORY"].ToString().Trim();
					hidSatFull.Value = dr["ALTERNATE"].ToString().Trim();
					hidLvBFMethod.Value = dr["LEAVE_ENTITLEMENT"].ToString().Trim();
					hidProSickLv.Value = dr["METHOD_C_A"].ToString().Trim();
				}

				return true;
			}
		}
		#endregion

		#region --> Bind prorate sick leave drop down list
		/// <summary>
		/// Rebuilds the sick-leave prorate list as blank, "Y" and "N". "H" is added only at group
		/// level.
		/// </summary>
		private void bindDdlProSickLv()
		{

			ddlProSickLv.Items.Clear();
			ListItem objItemNo = new ListItem();
			objItemNo.Value = "";
			objItemNo.Text = "- Please Select -";
			ddlProSickLv.Items.Add(objItemNo);

			ListItem objItemYes = new ListItem();
			objItemYes.Value = "Y";
			objItemYes.Text = "Yes";
			ddlProSickLv.Items.Add(objItemYes);

			ListItem objItemNoless = new ListItem();
			objItemNoless.Value = "N";
			objItemNoless.Text = "No";
			ddlProSickLv.Items.Add(objItemNoless);

			if (ddlLvSchm.SelectedValue.Trim() == "" && ddlCompany.SelectedValue.Trim() == "")
			{
				ListItem objItemHosp = new ListItem();
				objItemHosp.Value = "H";
				objItemHosp.Text = "Pro-rate Sick & Hospitalisation";
				ddlProSickLv.Items.Add(objItemHosp);
			}
		}
		#endregion


		#region --> Set DataGrid value

		#region --> Setting tab
		//[DataGrid1 Tab Setting]
		private void DataGrid1_ItemDataBound(object sender, DataGridItemEventArgs e)
		{
			// Formats data rows only; header and footer rows are skipped. Each template cell
			// carries a label with the stored value, and the matching checkbox or dropdown is set
			// from that label. FindControl on a cell searches the whole row's naming container, so
			// the control id chooses the control.
			if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
			{
				((TextBox)e.Item.Cells[this._iDesc].FindControl("txtDesc")).Text = ((TextBox)e.Item.Cells[this._iDesc].FindControl("txtDesc")).Text.Trim();
				// ELVFLAG, REFFLAG and REASON_FLAG are inverted: "0" shows as checked. btnSave1
				// keeps the same mapping, writing 0 for a checked box.
				if (((Label)e.Item.Cells[this._iElvFlag].FindControl("lblElvFlag")).Text.ToString().Trim() == "0")
					((CheckBox)e.Item.Cells[this._iElvFlag].FindControl("chkElvFlag")).Checked = true;

				if(((Label)e.Item.Cells[this._iRefFlag].FindControl("lblRefFlag")).Text.ToString().Trim() == "0")
					((CheckBox)e.Item.Cells[this._iRefFlag].FindControl("chkRefFlag")).Checked = true;

				if(((Label)e.Item.Cells[this._iReasonFlag].FindControl("lblReasonFlag")).Text.ToString().Trim() == "0")
					((CheckBox)e.Item.Cells[this._iReasonFlag].FindControl("chkReasonFlag")).Checked = true;

				if (((Label)e.Item.Cells[this._iConfirmDateApply].FindControl("lblConfirmDateApply")).Text.ToString().Trim() == "1")
					((CheckBox)e.Item.Cells[this._iConfirmDateApply].FindControl("chkConfirmDateApply")).Checked = true;

				((TextBox)e.Item.Cells[this._iConfirmApply].FindControl("txtConfirmApply")).Text = ((TextBox)e.Item.Cells[this._iConfirmApply].FindControl("txtConfirmApply")).Text.Trim();


				((TextBox)e.Item.Cells[this._iAdvEntLv].FindControl("txtAdvancedLeave")).Text = ((TextBox)e.Item.Cells[this._iAdvEntLv].FindControl("txtAdvancedLeave")).Text.Trim();

				if(((Label)e.Item.Cells[this._iHRAlert].FindControl("lblHRAlert")).Text.ToString().Trim() == "1")
					((CheckBox)e.Item.Cells[this._iHRAlert].FindControl("chkHRAlert")).Checked = true;

				((TextBox)e.Item.Cells[this._iHREmpNo].FindControl("txtHrApp")).Text = ((TextBox)e.Item.Cells[this._iHREmpNo].FindControl("txtHrApp")).Text.Trim();

				((TextBox)e.Item.Cells[this._iAdvOn].FindControl("txtAdvOn")).Text = ((TextBox)e.Item.Cells[this._iAdvOn].FindControl("txtAdvOn")).Text.Trim();

				// Unlike the three inverted flags, these checkboxes show "1" as checked.
				// Allow-code and pro-rate entitlement use "Y" instead.
				if(((Label)e.Item.Cells[this._iAutoAppr].FindControl("lblAutoAppr")).Text.ToString().Trim() == "1")
					((CheckBox)e.Item.Cells[this._iAutoAppr].FindControl("chkAutoAppr")).Checked = true;

				if(((Label)e.Item.Cells[this._iAllowCode].FindControl("lblAllowCode")).Text.ToString().Trim() == "Y")
					((CheckBox)e.Item.Cells[this._iAllowCode].FindControl("chkAllowCode")).Checked = true;

				if(((Label)e.Item.Cells[this._iCDOOn].FindControl("lblCDOOn")).Text.ToString().Trim() == "1")
					((CheckBox)e.Item.Cells[this._iCDOOn].FindControl("chkCDOOn")).Checked = true;

				((TextBox)e.Item.Cells[this._iPeriodApply].FindControl("txtPeriodApply")).Text = ((TextBox)e.Item.Cells[this._iPeriodApply].FindControl("txtPeriodApply")).Text.Trim();
				((TextBox)e.Item.Cells[this._iPreventApply].FindControl("txtPreventApply")).Text = ((TextBox)e.Item.Cells[this._iPreventApply].FindControl("txtPreventApply")).Text.Trim();
				((TextBox)e.Item.Cells[this._iUrgentDY].FindControl("txtUrgentDY")).Text = ((TextBox)e.Item.Cells[this._iUrgentDY].FindControl("txtUrgentDY")).Text.Trim();
				((TextBox)e.Item.Cells[this._iApyMsg].FindControl("txtApyMsg")).Text = ((TextBox)e.Item.Cells[this._iApyMsg].FindControl("txtApyMsg")).Text.Trim();
				((TextBox)e.Item.Cells[this._iBlockLvl].FindControl("txtBlockLvl")).Text = ((TextBox)e.Item.Cells[this._iBlockLvl].FindControl("txtBlockLvl")).Text.Trim();
				if(((Label)e.Item.Cells[this._iBlockLvlFixed].FindControl("lblBlockLvlFixed")).Text.ToString().Trim() == "1")
					((CheckBox)e.Item.Cells[this._iBlockLvlFixed].FindControl("chkBlockLvlFixed")).Checked = true;

				((TextBox)e.Item.Cells[this._iFullHalf].FindControl("txtFullHalf")).Text = ((TextBox)e.Item.Cells[this._iFullHalf].FindControl("txtFullHalf")).Text.Trim();
				if(((Label)e.Item.Cells[this._iCcRequired].FindControl("lblCcrequired")).Text.ToString().Trim() == "1")
					((CheckBox)e.Item.Cells[this._iCcRequired].FindControl("chkCcrequired")).Checked = true;

				((TextBox)e.Item.Cells[this._iNationality].FindControl("txtNationality")).Text = ((TextBox)e.Item.Cells[this._iNationality].FindControl("txtNationality")).Text.Trim();
				((TextBox)e.Item.Cells[this._iCategoryCode].FindControl("txtCategoryCode")).Text = ((TextBox)e.Item.Cells[this._iCategoryCode].FindControl("txtCategoryCode")).Text.Trim();

				if(((Label)e.Item.Cells[this._iHideAmPm].FindControl("lblHideAmPm")).Text.ToString().Trim() == "1")
					((CheckBox)e.Item.Cells[this._iHideAmPm].FindControl("chkHideAmPm")).Checked = true;

				((TextBox)e.Item.Cells[this._iMaritalStatus].FindControl("txtMaritalStatus")).Text = ((TextBox)e.Item.Cells[this._iMaritalStatus].FindControl("txtMaritalStatus")).Text.Trim();

				if(((Label)e.Item.Cells[this._iSuppDoc].FindControl("lblSuppDoc")).Text.ToString().Trim() == "1")
					((CheckBox)e.Item.Cells[this._iSuppDoc].FindControl("chkSuppDoc")).Checked = true;

				if(((Label)e.Item.Cells[this._iNoAlert].FindControl("lblNoAlert")).Text.ToString().Trim() == "1")
					((CheckBox)e.Item.Cells[this._iNoAlert].FindControl("chkNoAlert")).Checked = true;

				if(((Label)e.Item.Cells[this._iChildLeave].FindControl("lblChildLeave")).Text.ToString().Trim() == "1")
					((CheckBox)e.Item.Cells[this._iChildLeave].FindControl("chkChildLeave")).Checked = true;

				if(((Label)e.Item.Cells[this._iChildSelect].FindControl("lblChildSelect")).Text.ToString().Trim() == "1")
					((CheckBox)e.Item.Cells[this._iChildSelect].FindControl("chkChildSelect")).Checked = true;

				((TextBox)e.Item.Cells[this._iChildYear].FindControl("txtChildYear")).Text = ((TextBox)e.Item.Cells[this._iChildYear].FindControl("txtChildYear")).Text.Trim();
				((TextBox)e.Item.Cells[this._iChildMaxNo].FindControl("txtChildMaxNo")).Text = ((TextBox)e.Item.Cells[this._iChildMaxNo].FindControl("txtChildMaxNo")).Text.Trim();
				((TextBox)e.Item.Cells[this._iChildNationality].FindControl("txtChildNationality")).Text = ((TextBox)e.Item.Cells[this._iChildNationality].FindControl("txtChildNationality")).Text.Trim();
				
				((Label)e.Item.Cells[this._iChildAgeMeth].FindControl("lblChildAgeMeth")).Text = ((Label)e.Item.Cells[this._iChildAgeMeth].FindControl("lblChildAgeMeth")).Text.Trim();
				
				((TextBox)e.Item.Cells[this._iConsumeEnt].FindControl("txtConsumeEnt")).Text = ((TextBox)e.Item.Cells[this._iConsumeEnt].FindControl("txtConsumeEnt")).Text.Trim();
				((TextBox)e.Item.Cells[this._iCcEmp].FindControl("txtCcEmp")).Text = ((TextBox)e.Item.Cells[this._iCcEmp].FindControl("txtCcEmp")).Text.Trim();

				if(((Label)e.Item.Cells[this._iHRAppr].FindControl("lblHRAppr")).Text.ToString().Trim() == "1")
					((CheckBox)e.Item.Cells[this._iHRAppr].FindControl("chkHRAppr")).Checked = true;

				if(((Label)e.Item.Cells[this._iN3Claim].FindControl("lblN3Claim")).Text.ToString().Trim() == "1")
					((CheckBox)e.Item.Cells[this._iN3Claim].FindControl("chkN3Claim")).Checked = true;

				if(((Label)e.Item.Cells[this._iSuppDoc2].FindControl("lblSupportDoc")).Text.ToString().Trim() == "1")
					((CheckBox)e.Item.Cells[this._iSuppDoc2].FindControl("chkSupportDoc")).Checked = true;

				if(((Label)e.Item.Cells[this._iJobSync].FindControl("lblJobSync")).Text.ToString().Trim() == "1")
					((CheckBox)e.Item.Cells[this._iJobSync].FindControl("chkJobSync")).Checked = true;

				((TextBox)e.Item.Cells[this._iJobNo].FindControl("txtJobNo")).Text = ((TextBox)e.Item.Cells[this._iJobNo].FindControl("txtJobNo")).Text.Trim();
				((TextBox)e.Item.Cells[this._iJobSite].FindControl("txtJobSite")).Text = ((TextBox)e.Item.Cells[this._iJobSite].FindControl("txtJobSite")).Text.Trim();

				((DropDownList)e.Item.Cells[this._iChildAgeMeth].FindControl("cboCildAgeMeth")).SelectedValue = ((Label)e.Item.Cells[this._iChildAgeMeth].FindControl("lblChildAgeMeth")).Text.ToString().Trim();
				((DropDownList)e.Item.Cells[this._iMethod].FindControl("cboMethod")).SelectedValue = ((Label)e.Item.Cells[this._iMethod].FindControl("lblMethod")).Text.ToString().Trim();
				((DropDownList)e.Item.Cells[this._iSatFull].FindControl("cboSatFull")).SelectedValue = ((Label)e.Item.Cells[this._iSatFull].FindControl("lblSatFull")).Text.ToString().Trim();
				((DropDownList)e.Item.Cells[this._iBfMethod].FindControl("cboBfMethod")).SelectedValue = ((Label)e.Item.Cells[this._iBfMethod].FindControl("lblBfMethod")).Text.ToString().Trim();
				((DropDownList)e.Item.Cells[this._iGender].FindControl("cboGender")).SelectedValue = ((Label)e.Item.Cells[this._iGender].FindControl("lblGender")).Text.ToString().Trim();

				//*Pro-rate Entitlement
				if(((Label)e.Item.Cells[this._iProEnt].FindControl("lblProEnt")).Text.ToString().Trim() == "Y")
					((CheckBox)e.Item.Cells[this._iProEnt].FindControl("chkProEnt")).Checked = true;

				((TextBox)e.Item.Cells[this._iCcEmp2].FindControl("txtCcEmp2")).Text = ((TextBox)e.Item.Cells[this._iCcEmp2].FindControl("txtCcEmp2")).Text.Trim();

				#region * LEAVE GROUP
				// For each row, fills the leave-group dropdown with the leave codes of the current
				// scope, ordered by description, and selects the one matching lblLvGrp. btnSave1
				// writes this choice to N1CLAIM. These queries run once per grid row.
				string sGrp = "(COMPANY_CODE IS NULL OR COMPANY_CODE='')";
				string sScheme = "(LEAVE_SCHEME IS NULL OR LEAVE_SCHEME='')";

				if (ddlCompany.SelectedValue != "")
				{
					sGrp = "COMPANY_CODE = '" + SqlText(ddlCompany.SelectedValue) + "'";
				}

				if (ddlLvSchm.SelectedValue != "")
				{
					sScheme = "LEAVE_SCHEME = '" + SqlText(ddlLvSchm.SelectedValue) + "'";
				}

				string sSqlStr2 = "SELECT CODE, [DESC] FROM CODE WHERE  CATEGORY = 'LEA' AND " + sGrp + " AND " + sScheme + " ORDER BY [DESC] ";
		
				IDataReader drTemp2 = null;

				bool fResult2 = DbConn.FillReader(sSqlStr2, false, ref drTemp2);
				if (!fResult2)
				{
					sErrMsg = DbConn.ErrMsg;
					this.CloseDB();
				}
				else
				{
				
					while (drTemp2.Read())
					{
						((DropDownList)e.Item.Cells[this._iLvGrp].FindControl("cboLvGrp")).Items.Add(new ListItem(drTemp2[1].ToString().Trim(), drTemp2[0].ToString().Trim()));
						if (drTemp2[0].ToString().Trim() == ((Label)e.Item.Cells[this._iLvGrp].FindControl("lblLvGrp")).Text.ToString().Trim())
							((DropDownList)e.Item.Cells[this._iLvGrp].FindControl("cboLvGrp")).SelectedValue = drTemp2[0].ToString().Trim();

					}
					drTemp2.Close();

					#region * LEAVE SCHEME
					// Fills the row's scheme dropdown with the 'LSC' schemes of the selected
					// company. A blank company matches only COMPANY_CODE = '', with no null case.
					// btnSave1 writes the choice to N2CLAIM.
					string sSqlStr3 = "SELECT CODE, [DESC] FROM CODE WHERE  CATEGORY = 'LSC' AND COMPANY_CODE = '" + SqlText(ddlCompany.SelectedValue.Trim()) +"' ORDER BY [DESC] ";
		
					IDataReader drTemp3 = null;

					bool fResult3 = DbConn.FillReader(sSqlStr3, false, ref drTemp3);
					if (!fResult3)
					{
						sErrMsg = DbConn.ErrMsg;
						this.CloseDB();
					}
					else
					{
				
						while (drTemp3.Read())
						{
							((DropDownList)e.Item.Cells[this._iLvSchm].FindControl("cboLvSchm")).Items.Add(new ListItem(drTemp3[1].ToString().Trim(), drTemp3[0].ToString().Trim()));
							if (drTemp3[0].ToString().Trim() == ((Label)e.Item.Cells[this._iLvSchm].FindControl("lblLvSchm")).Text.ToString().Trim())
								((DropDownList)e.Item.Cells[this._iLvSchm].FindControl("cboLvSchm")).SelectedValue = drTemp3[0].ToString().Trim();

						}
						drTemp3.Close();
					}
					#endregion * END
				}
				#endregion * END
			}
		}
		#endregion --> Setting Tab
		
		#region --> Allocation Tab
		
		//[DataGrid2 Alocation Tab]
		private void DataGrid2_ItemDataBound(object sender, DataGridItemEventArgs e)
		{
			// Trims the allocation text boxes of each data row. UpdateGridItem compares the
			// trimmed values, for example a To value of exactly "0".
			if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
			{
				((TextBox)e.Item.Cells[0].FindControl("txtFrom")).Text = ((TextBox)e.Item.Cells[0].FindControl("txtFrom")).Text.Trim();
				((TextBox)e.Item.Cells[0].FindControl("txtTo")).Text = ((TextBox)e.Item.Cells[0].FindControl("txtTo")).Text.Trim();
				((TextBox)e.Item.Cells[1].FindControl("txtEnt")).Text = ((TextBox)e.Item.Cells[1].FindControl("txtEnt")).Text.Trim();
				((TextBox)e.Item.Cells[2].FindControl("txtCurrCF")).Text = ((TextBox)e.Item.Cells[2].FindControl("txtCurrCF")).Text.Trim();
				((TextBox)e.Item.Cells[3].FindControl("txtMaxBF2")).Text = ((TextBox)e.Item.Cells[3].FindControl("txtMaxBF2")).Text.Trim();
			}
		}
		#endregion --> Allocation Tab

		#endregion

		#region *Profile Setup

		#region --> Add Leave Code
		/// <summary>
		/// Adds a leave code to the current scope after a duplicate check on the upper-cased code.
		/// The new row's description equals the code, with METHOD 'W' and FIL 'B'. With publish
		/// ticked, InitializeCopyLeaveCode("", "", code, "") walks only the empty-valued
		/// &lt;default&gt; company. It therefore adds the code at blank company and blank scheme,
		/// unless the current scope already is that level.
		/// </summary>
		protected void btnSaveLvCode_Click(object sender, EventArgs e)
		{
			if (txtLeaveCode.Text.Trim() == "")
			{
				sErrMsg = "Please enter the Leave Code";
				txtLeaveCode.Text = "";
				txtLeaveCode.Focus();
				return;
			}

			this.OpenDB();
		
			try
			{
				//Check duplicate Company Leave Code
				bool fSuccess;
				IDataReader drTemp = null;

				string sGrp = "(COMPANY_CODE IS NULL OR COMPANY_CODE='')";
				string sScheme = "(LEAVE_SCHEME IS NULL OR LEAVE_SCHEME='')";

				if (ddlCompany.SelectedValue != "")
				{
					sGrp = "COMPANY_CODE = '" + SqlText(ddlCompany.SelectedValue) + "'";
				}

				if (ddlLvSchm.SelectedValue != "")
				{
					sScheme = "LEAVE_SCHEME = '" + SqlText(ddlLvSchm.SelectedValue) + "'";
				}

				// The typed code is upper-cased and quote-doubled, so "al" and "AL" count as the
				// same code within the scope.
				string strSql = "select * from CODE where CATEGORY = 'LEA' AND CODE='" + txtLeaveCode.Text.Trim().ToUpper().Replace("'", "''") + "' AND " + sScheme + " AND " + sGrp +" order by CODE";
				fSuccess = DbConn.FillReader(strSql, false, ref drTemp);
				if (!fSuccess)
				{
					sErrMsg = DbConn.ErrMsg;
					txtLeaveCode.Text = "";
					this.CloseDB();
					return;
				}

				if (drTemp.Read())
				{
					sErrMsg = txtLeaveCode.Text.Trim().ToUpper() + " Leave Code is exist.";
					txtLeaveCode.Text = "";
					this.CloseDB();
					return;
				}

				//--> Save Leave Code
				strSql = "insert into CODE([CODE],[DESC],[CATEGORY],[METHOD],[FIL],LEAVE_SCHEME,COMPANY_CODE) " +
							"VALUES  ( '" + txtLeaveCode.Text.Trim().ToUpper().Replace("'", "''") + "','" + txtLeaveCode.Text.Trim().ToUpper().Replace("'", "''") + "','LEA','W','B','" + SqlText(ddlLvSchm.SelectedValue.Trim()) + "','" + SqlText(ddlCompany.SelectedValue.Trim()) + "' )";
				fSuccess = DbConn.ExecuteNonQuery(strSql, false);
				if (!fSuccess)
				{
					sErrMsg = DbConn.ErrMsg;
					txtLeaveCode.Text = "";
					this.CloseDB();
					return;
				}

				if (chkPublish.Checked)
				{
					if (!InitializeCopyLeaveCode("", "", txtLeaveCode.Text.Trim(), ""))
					{
						sErrMsg = DbConn.ErrMsg;
						this.CloseDB();
						return;
					}
				}

			}
			catch (Exception err)
			{
				// The message text contains a literal backslash followed by n, produced by the
				// escaped sequence.
				sErrMsg = "Some setting cannot be saved.\\nReason: " + err.Message;
				txtLeaveCode.Text = "";
				this.CloseDB();
				return;
			}

			// The message is built before the text box is cleared, because it reuses the entered
			// code.
			sErrMsg = txtLeaveCode.Text.Trim().ToUpper() + " Leave Code has been saved.";
			txtLeaveCode.Text = "";
			chkPublish.Checked = false;


			BindDataEntCodeSetup();
			this.CloseDB();
		}
		#endregion --> End

		#region --> Copy Leave Code
		/// <summary>
		/// Copies each checked leave code from the current scope to the chosen targets. selection1
		/// targets all companies and schemes. selection2 targets one company across its schemes,
		/// selection3 one scheme across companies, and selection4 one company and scheme. With
		/// chkSelection ticked, the method "ALL" copies the full settings row. Otherwise only
		/// missing codes are created as bare rows. The first failure stops the loop.
		/// </summary>
		protected void btnCopy1_Click(object sender, EventArgs e)
		{
			if (selection1.Checked == false && selection2.Checked == false && selection3.Checked == false && selection4.Checked == false)
			{
				sErrMsg = "Please select the copy method.";
				return;
			}
			string sCopyMethod = "";

			if (chkSelection.Checked)
				sCopyMethod = "ALL";

			this.OpenDB();
			for (int i = 0; i <= (DataGrid1.Items.Count -1); i++)
			{
				//--> Save
				if (((CheckBox)DataGrid1.Items[i].Cells[this._iSelect].FindControl("chkSelect")).Checked)
				{
					if (selection1.Checked)
					{
						// The code comes from the text of the _iCode cell, which the row's
						// template controls do not replace.
						if (!InitializeCopyLeaveCode("ALL", "ALL", DataGrid1.Items[i].Cells[this._iCode].Text.Trim(), sCopyMethod))
						{
							return;
						}
					}
					else if (selection2.Checked)
					{
						if (!InitializeCopyLeaveCode(ddlCompany1.SelectedValue.Trim(), "ALL", DataGrid1.Items[i].Cells[this._iCode].Text.Trim(), sCopyMethod))
						{
							return;
						}
					}
					else if (selection3.Checked)
					{
						if (!InitializeCopyLeaveCode("ALL", ddlScheme1.SelectedValue.Trim(), DataGrid1.Items[i].Cells[this._iCode].Text.Trim(), sCopyMethod))
						{
							return;
						}
					}
					else if (selection4.Checked)
					{
						if (!InitializeCopyLeaveCode(ddlCompany2.SelectedValue.Trim(), ddlScheme2.SelectedValue.Trim(), DataGrid1.Items[i].Cells[this._iCode].Text.Trim(), sCopyMethod))
						{
							return;
						}
					}
				}
			}
			
			this.CloseDB();
			
		}

		#endregion --> End
		
		#region --> Remove Leave Code
		/// <summary>
		/// Deletes the checked leave codes from CODE for the chosen target. The CloseDB in the
		/// no-method branch finds DbConn still null, because OpenDB has not yet run in this
		/// request.
		/// </summary>
		protected void btnDel1_Click(object sender, EventArgs e)
		{
			if (selection1.Checked == false && selection2.Checked == false && selection3.Checked == false && selection4.Checked == false)
			{
				sErrMsg = "Please select the remove method.";
				this.CloseDB();
				return;
			}

			this.OpenDB();
			for (int i = 0; i <= (DataGrid1.Items.Count - 1); i++)
			{

				if (((CheckBox)DataGrid1.Items[i].Cells[this._iSelect].FindControl("chkSelect")).Checked)
				{
					string sSqlString = "";

					if (selection1.Checked) // All Leave Code
					{

						// Matches on code and category only, so selection1 removes the code from
						// every company and scheme, including the current scope.
						sSqlString = "delete from CODE where CODE='" + SqlText(DataGrid1.Items[i].Cells[this._iCode].Text.Trim()) + "' AND CATEGORY = 'LEA'  ";

					}
					else if (selection2.Checked) // Leave Code of Company
					{
						sSqlString = "delete from CODE where CODE='" + SqlText(DataGrid1.Items[i].Cells[this._iCode].Text.Trim()) + "' AND COMPANY_CODE='" + SqlText(ddlCompany1.SelectedValue.Trim()) + "'  AND CATEGORY = 'LEA'  ";						
					}
					else if (selection3.Checked) // Leave Code of Scheme
					{
						sSqlString = "delete from CODE where CODE='" + SqlText(DataGrid1.Items[i].Cells[this._iCode].Text.Trim()) + "' AND LEAVE_SCHEME='" + SqlText(ddlScheme1.SelectedValue.Trim()) + "'  AND CATEGORY = 'LEA'  ";
					}
					else if (selection4.Checked) // Leave Code of Scheme from Company
					{
						sSqlString = "delete from CODE where CODE='" + SqlText(DataGrid1.Items[i].Cells[this._iCode].Text.Trim()) + "' AND COMPANY_CODE='" + SqlText(ddlCompany2.SelectedValue.Trim()) + "' AND LEAVE_SCHEME='" + SqlText(ddlScheme2.SelectedValue.Trim()) + "'  AND CATEGORY = 'LEA'  ";
					}

					bool fSuccess = DbConn.ExecuteNonQuery(sSqlString, false);
					if(!fSuccess)
					{
						sErrMsg = DbConn.ErrMsg;
						this.CloseDB();
						return;
					}
	
				}
			}

			this.CloseDB();
		
		}
		#endregion --> End

		#region --> Update/Save Setting Grid
		/// <summary>
		/// Writes back every row of DataGrid1, whether or not its select box is ticked. Each row
		/// becomes one UPDATE of its CODE row in the current scope. Numeric text goes through
		/// SqlNumber and empty numeric fields become 0 or NULL depending on the column. Text goes
		/// in quoted with doubled quotes. The first failed statement stops the loop, and rows
		/// already written stay written.
		/// </summary>
		protected void btnSave1_Click(object sender, EventArgs e)
		{

			this.OpenDB();

			try
			{

		
				for (int i = 0; i <= (DataGrid1.Items.Count -1); i++)
				{

					#region --> Benefits Items Update
					
					string sSetData;
					// The description is quote-doubled but not trimmed, unlike the other text
					// fields below.
					sSetData = "[DESC]='" + ((TextBox)DataGrid1.Items[i].Cells[this._iDesc].FindControl("txtDesc")).Text.Replace("'", "''") + "'";

					if (((CheckBox)DataGrid1.Items[i].Cells[this._iElvFlag].FindControl("chkElvFlag")).Checked)
						sSetData += ",ELVFLAG=0";
					else
						sSetData += ",ELVFLAG=1";

					if (((CheckBox)DataGrid1.Items[i].Cells[this._iRefFlag].FindControl("chkRefFlag")).Checked)
						sSetData += ",REFFLAG=0";
					else
						sSetData += ",REFFLAG=1";

					if (((CheckBox)DataGrid1.Items[i].Cells[this._iRefFlag].FindControl("chkReasonFlag")).Checked)
						sSetData += ",REASON_FLAG=0";
					else
						sSetData += ",REASON_FLAG=1";

					if (((CheckBox)DataGrid1.Items[i].Cells[this._iConfirmDateApply].FindControl("chkConfirmDateApply")).Checked)
						sSetData += ",CONFIRM_DATE_APPLY='1'";
					else
						sSetData += ",CONFIRM_DATE_APPLY='0'";

					// An empty box writes 0. For example, "3" writes CONFIRM_APPLY=3, and ""
					// writes CONFIRM_APPLY=0.
					if (((TextBox)DataGrid1.Items[i].Cells[this._iConfirmApply].FindControl("txtConfirmApply")).Text.Trim() != "")
						sSetData += ",CONFIRM_APPLY=" + SqlNumber(((TextBox)DataGrid1.Items[i].Cells[this._iConfirmApply].FindControl("txtConfirmApply")).Text.Trim());
					else
						sSetData += ",CONFIRM_APPLY=0";

					if (((TextBox)DataGrid1.Items[i].Cells[this._iAdvEntLv].FindControl("txtAdvancedLeave")).Text.Trim() != "")
						sSetData += ",MONTH_APPLICABLE='" + ((TextBox)DataGrid1.Items[i].Cells[this._iAdvEntLv].FindControl("txtAdvancedLeave")).Text.Trim().Replace("'", "''") + "'";
					else
						sSetData += ",MONTH_APPLICABLE=''";

					if (((CheckBox)DataGrid1.Items[i].Cells[this._iHRAlert].FindControl("chkHRAlert")).Checked)
						sSetData += ",HR_ALERT=1";
					else
						sSetData += ",HR_ALERT=0";

					if (((TextBox)DataGrid1.Items[i].Cells[this._iHREmpNo].FindControl("txtHrApp")).Text.Trim() != "")
						sSetData += ",HR_EMP_NO='" + ((TextBox)DataGrid1.Items[i].Cells[this._iHREmpNo].FindControl("txtHrApp")).Text.Trim().Replace("'", "''") + "'";
					else
						sSetData += ",HR_EMP_NO=''";

					if (((TextBox)DataGrid1.Items[i].Cells[this._iAdvOn].FindControl("txtAdvOn")).Text.Trim() != "")
						sSetData += ",ADV_ON=" + SqlNumber(((TextBox)DataGrid1.Items[i].Cells[this._iAdvOn].FindControl("txtAdvOn")).Text.Trim());
					else
						sSetData += ",ADV_ON=0";

					if (((CheckBox)DataGrid1.Items[i].Cells[this._iAutoAppr].FindControl("chkAutoAppr")).Checked)
						sSetData += ",AUTOAPPR=1";
					else
						sSetData += ",AUTOAPPR=0";

					// The allow-code checkbox is stored in CUSTOM_FLOW_TYPE, the column the
					// Page_Load update moves 'Y' values into.
					if (((CheckBox)DataGrid1.Items[i].Cells[this._iAllowCode].FindControl("chkAllowCode")).Checked)
						sSetData += ",CUSTOM_FLOW_TYPE='Y'";
					else
						sSetData += ",CUSTOM_FLOW_TYPE=''";

					// Unchecked writes NULL rather than 0. BLOCKLVL_FIXED, CC_REQUIRED and
					// HIDE_AMPM below follow the same pattern.
					if (((CheckBox)DataGrid1.Items[i].Cells[this._iCDOOn].FindControl("chkCDOOn")).Checked)
						sSetData += ",CDOON=1";
					else
						sSetData += ",CDOON=NULL";

					if (((TextBox)DataGrid1.Items[i].Cells[this._iPeriodApply].FindControl("txtPeriodApply")).Text.Trim() != "")
						sSetData += ",PERIOD_APPLY=" + SqlNumber(((TextBox)DataGrid1.Items[i].Cells[this._iPeriodApply].FindControl("txtPeriodApply")).Text.Trim());
					else
						sSetData += ",PERIOD_APPLY=0";

					if (((TextBox)DataGrid1.Items[i].Cells[this._iPreventApply].FindControl("txtPreventApply")).Text.Trim() != "")
						sSetData += ",PREVENT_APPLY=" + SqlNumber(((TextBox)DataGrid1.Items[i].Cells[this._iPreventApply].FindControl("txtPreventApply")).Text.Trim());
					else
						sSetData += ",PREVENT_APPLY=0";

					if (((TextBox)DataGrid1.Items[i].Cells[this._iUrgentDY].FindControl("txtUrgentDY")).Text.Trim() != "")
						sSetData += ",URGENTDY=" + SqlNumber(((TextBox)DataGrid1.Items[i].Cells[this._iUrgentDY].FindControl("txtUrgentDY")).Text.Trim());
					else
						sSetData += ",URGENTDY=0";

					sSetData += ",APY_MSG='" + ((TextBox)DataGrid1.Items[i].Cells[this._iApyMsg].FindControl("txtApyMsg")).Text.Trim().Replace("'", "''") + "'";

					if (((TextBox)DataGrid1.Items[i].Cells[this._iBlockLvl].FindControl("txtBlockLvl")).Text.Trim() != "")
						sSetData += ",BLOCKLVL=" + SqlNumber(((TextBox)DataGrid1.Items[i].Cells[this._iBlockLvl].FindControl("txtBlockLvl")).Text.Trim());
					else
						sSetData += ",BLOCKLVL=NULL";

					if (((CheckBox)DataGrid1.Items[i].Cells[this._iBlockLvlFixed].FindControl("chkBlockLvlFixed")).Checked)
						sSetData += ",BLOCKLVL_FIXED='1'";
					else
						sSetData += ",BLOCKLVL_FIXED=NULL";

					sSetData += ",FULL_HALF='" + ((TextBox)DataGrid1.Items[i].Cells[this._iFullHalf].FindControl("txtFullHalf")).Text.Trim().Replace("'", "''") + "'";

					if (((CheckBox)DataGrid1.Items[i].Cells[this._iCcRequired].FindControl("chkCcRequired")).Checked)
						sSetData += ",CC_REQUIRED='1'";
					else
						sSetData += ",CC_REQUIRED=NULL";

					sSetData += ",NATIONALITY='" + ((TextBox)DataGrid1.Items[i].Cells[this._iNationality].FindControl("txtNationality")).Text.Trim().Replace("'", "''") + "'";
					sSetData += ",CATEGORY_CODE='" + ((TextBox)DataGrid1.Items[i].Cells[this._iCategoryCode].FindControl("txtCategoryCode")).Text.Trim().Replace("'", "''") + "'";
					
					if (((CheckBox)DataGrid1.Items[i].Cells[this._iHideAmPm].FindControl("chkHideAmPm")).Checked)
						sSetData += ",HIDE_AMPM='1'";
					else
						sSetData += ",HIDE_AMPM=NULL";

					sSetData += ",MAP_REL='" + ((TextBox)DataGrid1.Items[i].Cells[this._iMaritalStatus].FindControl("txtMaritalStatus")).Text.Trim().Replace("'", "''") + "'";

					if (((CheckBox)DataGrid1.Items[i].Cells[this._iSuppDoc].FindControl("chkSuppDoc")).Checked)
						sSetData += ",SUPPDOC=1";
					else
						sSetData += ",SUPPDOC=0";

					if (((CheckBox)DataGrid1.Items[i].Cells[this._iNoAlert].FindControl("chkNoAlert")).Checked)
						sSetData += ",NO_ALERT='1'";
					else
						sSetData += ",NO_ALERT='0'";

					if (((CheckBox)DataGrid1.Items[i].Cells[this._iChildLeave].FindControl("chkChildLeave")).Checked)
						sSetData += ",CHILD_LEAVE='1'";
					else
						sSetData += ",CHILD_LEAVE='0'";

					if (((CheckBox)DataGrid1.Items[i].Cells[this._iChildSelect].FindControl("chkChildSelect")).Checked)
						sSetData += ",CHILD_SELECT='1'";
					else
						sSetData += ",CHILD_SELECT='0'";

					// Empty child year or maximum count writes SQL null, not 0.
					if (((TextBox)DataGrid1.Items[i].Cells[this._iChildYear].FindControl("txtChildYear")).Text.Trim() != "")
						sSetData += ",CHILD_YEAR=" + SqlNumber(((TextBox)DataGrid1.Items[i].Cells[this._iChildYear].FindControl("txtChildYear")).Text.Trim());
					else
						sSetData += ",CHILD_YEAR=null";

					if (((TextBox)DataGrid1.Items[i].Cells[this._iChildMaxNo].FindControl("txtChildMaxNo")).Text.Trim() != "")
						sSetData += ",CHILD_MAX_NO=" + SqlNumber(((TextBox)DataGrid1.Items[i].Cells[this._iChildMaxNo].FindControl("txtChildMaxNo")).Text.Trim());
					else
						sSetData += ",CHILD_MAX_NO=null";

					sSetData += ",CHILD_NATIONALITY='" + ((TextBox)DataGrid1.Items[i].Cells[this._iChildNationality].FindControl("txtChildNationality")).Text.Trim().Replace("'", "''") + "'";
					sSetData += ",CHILD_AGE_METH='" + SqlText(((DropDownList)DataGrid1.Items[i].Cells[this._iMethod].FindControl("cboCildAgeMeth")).SelectedValue.Trim()) + "'";
					sSetData += ",CONSUME_ENT='" + ((TextBox)DataGrid1.Items[i].Cells[this._iConsumeEnt].FindControl("txtConsumeEnt")).Text.Trim().Replace("'", "''") + "'";
					sSetData += ",CCEMP='" + ((TextBox)DataGrid1.Items[i].Cells[this._iCcEmp].FindControl("txtCcEmp")).Text.Trim().Replace("'", "''") + "'";

					if (((CheckBox)DataGrid1.Items[i].Cells[this._iHRAppr].FindControl("chkHRAppr")).Checked)
						sSetData += ",HR_APPR=1";
					else
						sSetData += ",HR_APPR=0";

					if (((CheckBox)DataGrid1.Items[i].Cells[this._iN3Claim].FindControl("chkN3Claim")).Checked)
						sSetData += ",N3CLAIM='1'";
					else
						sSetData += ",N3CLAIM='0'";

					if (((CheckBox)DataGrid1.Items[i].Cells[this._iSuppDoc2].FindControl("chkSupportDoc")).Checked)
						sSetData += ",SUPPDOC2='1'";
					else
						sSetData += ",SUPPDOC2='0'";

					if (((CheckBox)DataGrid1.Items[i].Cells[this._iSuppDoc2].FindControl("chkJobSync")).Checked)
						sSetData += ",JOB_SYNC='1'";
					else
						sSetData += ",JOB_SYNC='0'";

					sSetData += ",JOBNO='" + ((TextBox)DataGrid1.Items[i].Cells[this._iJobNo].FindControl("txtJobNo")).Text.Trim().Replace("'", "''") + "'";
					sSetData += ",JOBSITE='" + ((TextBox)DataGrid1.Items[i].Cells[this._iJobSite].FindControl("txtJobSite")).Text.Trim().Replace("'", "''") + "'";

					sSetData += ",CCEMP2='" + ((TextBox)DataGrid1.Items[i].Cells[this._iCcEmp2].FindControl("txtCcEmp2")).Text.Trim().Replace("'", "''") + "'";

					sSetData += ",METHOD='" + SqlText(((DropDownList)DataGrid1.Items[i].Cells[this._iMethod].FindControl("cboMethod")).SelectedValue.Trim()) + "'";
					sSetData += ",SELECTED='" + SqlText(((DropDownList)DataGrid1.Items[i].Cells[this._iSatFull].FindControl("cboSatFull")).SelectedValue.Trim()) + "'";

					
					// An empty entitlement-days box writes NULL to [DAY]. MAXBF and SATNUM below
					// follow the same pattern.
					if (((TextBox)DataGrid1.Items[i].Cells[this._iEntDays].FindControl("txtEntDays")).Text.Trim() == "")
						sSetData += ",[DAY]=null";
					else
						sSetData += ",[DAY]=" + SqlNumber(((TextBox)DataGrid1.Items[i].Cells[this._iEntDays].FindControl("txtEntDays")).Text.Trim());

					sSetData += ",LEAVE_IND='" + SqlText(((DropDownList)DataGrid1.Items[i].Cells[this._iBfMethod].FindControl("cboBfMethod")).SelectedValue.Trim()) + "'";
					sSetData += ",FIL='" + SqlText(((DropDownList)DataGrid1.Items[i].Cells[this._iGender].FindControl("cboGender")).SelectedValue.Trim()) + "'";
					// Values chosen in the per-row dropdowns filled by DataGrid1_ItemDataBound:
					// leave group to N1CLAIM and scheme to N2CLAIM.
					sSetData += ",N1CLAIM='" + SqlText(((DropDownList)DataGrid1.Items[i].Cells[this._iLvGrp].FindControl("cboLvGrp")).SelectedValue.Trim()) + "'";
					sSetData += ",N2CLAIM='" + SqlText(((DropDownList)DataGrid1.Items[i].Cells[this._iLvSchm].FindControl("cboLvSchm")).SelectedValue.Trim()) + "'";

					if (((TextBox)DataGrid1.Items[i].Cells[this._iMaxBf].FindControl("txtMaxBf")).Text.Trim() == "")
						sSetData += ",MAXBF=null";
					else
						sSetData += ",MAXBF=" + SqlNumber(((TextBox)DataGrid1.Items[i].Cells[this._iMaxBf].FindControl("txtMaxBf")).Text.Trim());

					if (((TextBox)DataGrid1.Items[i].Cells[this._iMaxSatHalfDays].FindControl("txtMaxSatHalfDays")).Text.Trim() == "")
						sSetData += ",SATNUM=null";
					else
						sSetData += ",SATNUM=" + SqlNumber(((TextBox)DataGrid1.Items[i].Cells[this._iMaxSatHalfDays].FindControl("txtMaxSatHalfDays")).Text.Trim());

					if (((CheckBox)DataGrid1.Items[i].Cells[this._iProEnt].FindControl("chkProEnt")).Checked)
						sSetData += ",ISENTITLED='Y'";
					else
						sSetData += ",ISENTITLED='N'";

					sSetData += ",VAR_BUDGET='" + ((TextBox)DataGrid1.Items[i].Cells[this._iLvMethod].FindControl("txtLvMethod")).Text.Trim().Replace("'", "''") + "'";
					
					// Uses the same scope filter as BindDataEntCodeSetup, so only rows that were
					// displayed are updated.
					string sGrp = "(COMPANY_CODE IS NULL OR COMPANY_CODE='')";
					string sScheme = "(LEAVE_SCHEME IS NULL OR LEAVE_SCHEME='')";

					if (ddlCompany.SelectedValue != "")
					{
						sGrp = "COMPANY_CODE = '" + SqlText(ddlCompany.SelectedValue) + "'";
					}

					if (ddlLvSchm.SelectedValue != "")
					{
						sScheme = "LEAVE_SCHEME = '" + SqlText(ddlLvSchm.SelectedValue) + "'";
					}

					string strQuery = "update CODE set " + sSetData + " where CODE ='" + SqlText(DataGrid1.Items[i].Cells[this._iCode].Text.Trim())
						+ "' AND " + sGrp + " AND " + sScheme + "  and CATEGORY = 'LEA'";

					bool fSuccess;

					fSuccess = DbConn.ExecuteNonQuery(strQuery, false);
					if(!fSuccess)
					{
						sErrMsg = DbConn.ErrMsg;
						this.CloseDB();
						return;
					}
					#endregion
				}
			}
			catch (Exception err)
			{
				sErrMsg = "Some setting cannot be saved.\\nReason: " + err.Message;
				this.CloseDB();
				return;
			}
			// The grid is rebound so the saved values show exactly as stored.
			sErrMsg = "The setting has been saved.";
			BindDataEntCodeSetup();
			this.CloseDB();
			
		}
		#endregion


		#endregion --> End
		#region *General

			#region --> Link Button
			/// <summary>
			/// Switching panels touches no data. The link for the panel shown is disabled, and the
			/// others are enabled.
			/// </summary>
			protected void lbProfileSetup_Click(object sender, EventArgs e)
			{
				trProfileSetup.Visible = true;
				trAdministration.Visible = false;
				trAllocation.Visible = false;

				lbProfileSetup.Enabled = false;
				lbAdministration.Enabled = true;
				lbAllocation.Enabled = true;
				trLeaveCode.Visible = false;
			}
			
			/// <summary>
			/// The leave-code row appears only in scoped mode, because group-level settings are
			/// kept per period without a leave code.
			/// </summary>
			protected void lbAdministration_Click(object sender, EventArgs e)
			{
				trProfileSetup.Visible = false;
				trAdministration.Visible = true;
				trAllocation.Visible = false;

				lbProfileSetup.Enabled = true;
				lbAdministration.Enabled = false;
				lbAllocation.Enabled = true;

				btnCopy.Visible = true;

				// -> Leave Code
				if (ddlLvSchm.SelectedValue.Trim() == "" && ddlCompany.SelectedValue.Trim() == "")
				{
					trLeaveCode.Visible = false;
				}
				else
				{
					trLeaveCode.Visible = true;
				}
				
			}

			/// <summary>
			/// Allocation rows are always filtered by leave code, so the code row is shown. The
			/// copy-defaults button is hidden.
			/// </summary>
			protected void lbAllocation_Click(object sender, EventArgs e)
			{
				trProfileSetup.Visible = false;
				trAdministration.Visible = false;
				trAllocation.Visible = true;

				lbProfileSetup.Enabled = true;
				lbAdministration.Enabled = true;
				lbAllocation.Enabled = false;

				trLeaveCode.Visible = true;
				btnCopy.Visible = false;

			}
			#endregion
		
			#region --> Function for Copy/Cancel

		/// <summary>
		/// Walks every item of ddlCompany, including the empty-valued &lt;default&gt;, and picks
		/// companies equal to sCompany or all of them for "ALL". For each company, the blank-scheme
		/// target is copied when sLeaveScheme is "ALL" or empty. Each of the company's 'LSC'
		/// schemes is copied when it matches sLeaveScheme. The current company and scheme pair is
		/// skipped as the source. Example: "ALL"/"S1" from C1/S1 skips C1 entirely and copies to
		/// C2/S1 when C2 has S1.
		/// </summary>
		private bool InitializeCopyLeaveCode(string sCompany, string sLeaveScheme, string sLeaveCode, string sMethod)
		{
			
			for (int i = 0; i <= (ddlCompany.Items.Count - 1); i++)
			{

				if (sCompany == ddlCompany.Items[i].Value || sCompany == "ALL")
				{
					bool fSuccess = false;
					IDataReader drTemp = null;

					string strSql2 = "SELECT [CODE] FROM CODE WHERE CATEGORY = 'LSC' AND COMPANY_CODE = '" + SqlText(ddlCompany.Items[i].Value) + "' ORDER BY [DESC]";
					fSuccess = DbConn.FillReader(strSql2, false, ref drTemp);
					if (!fSuccess)
					{
						sErrMsg = DbConn.ErrMsg;
						return false;
					}


					// The blank-scheme target equals the source only when this is the selected
					// company and no scheme is selected. In every other case it is copied.
					if (ddlCompany.Items[i].Value != ddlCompany.SelectedValue || ddlLvSchm.SelectedValue != "") // Company Group
					{
						if (sLeaveScheme == "ALL" || sLeaveScheme == "")
						{
							if (!CopyLeaveCode(sLeaveCode.Trim().ToUpper(), ddlCompany.Items[i].Value, "", sMethod))
								return false;
						}
					}


					// Each scheme of the company is a separate target, handed to CopyLeaveCode
					// with the company value.
					while (drTemp.Read())// Leave Scheme
					{

						if (sLeaveScheme == "ALL" || sLeaveScheme == drTemp["CODE"].ToString().Trim())
						{
							if (ddlCompany.Items[i].Value != ddlCompany.SelectedValue || ddlLvSchm.SelectedValue != drTemp["CODE"].ToString().Trim()) // Company Group
							{
								if (!CopyLeaveCode(sLeaveCode.Trim().ToUpper(), ddlCompany.Items[i].Value, drTemp["CODE"].ToString().Trim(), sMethod))
									return false;
							}
						}
					}
					drTemp.Close();
				}
			}
			return true;


		}

		/// <summary>
		/// Copies one leave code to one company and scheme target. An existing target is
		/// overwritten from the source row only with "ALL", and is otherwise left alone. A missing
		/// target is inserted as a full copy with "ALL", or otherwise as a bare row with METHOD 'W'
		/// and FIL 'B'. The source is the same code in the current ddlCompany/ddlLvSchm scope. With
		/// no source row, the "ALL" cases write nothing.
		/// </summary>
		private bool CopyLeaveCode(string sLeaveCode, string sCompany, string sLeaveScheme, string sCopyMethod)
		{
			bool fSuccess;
			IDataReader drTemp = null;

			// Quotes are doubled once here, so every statement below can embed these three values
			// directly.
			sLeaveCode = sLeaveCode.Replace("'", "''");
			sCompany = sCompany.Replace("'", "''");
			sLeaveScheme = sLeaveScheme.Replace("'", "''");

			string sGrp = "(COMPANY_CODE IS NULL OR COMPANY_CODE='')";
			string sScheme = "(LEAVE_SCHEME IS NULL OR LEAVE_SCHEME='')";

			if (sCompany != "")
			{
				sGrp = "COMPANY_CODE = '" + sCompany + "'";
			}

			if (sLeaveScheme != "")
			{
				sScheme = "LEAVE_SCHEME = '" + sLeaveScheme + "'";
			}

			// An empty company or scheme matches null or empty. This lookup decides between the
			// update and insert paths.
			string strSql = "select [CODE] from CODE where CATEGORY = 'LEA' AND CODE='" + sLeaveCode + "' AND " + sScheme + " AND " + sGrp + " order by CODE";
			fSuccess = DbConn.FillReader(strSql, false, ref drTemp);
			if (!fSuccess)
			{
				sErrMsg = DbConn.ErrMsg;
				txtLeaveCode.Text = "";
				this.CloseDB();
				return false;
			}

			if (drTemp.Read())
			{
				drTemp.Close();
				if (sCopyMethod == "ALL")
				{
					sGrp = "(COMPANY_CODE IS NULL OR COMPANY_CODE='')";
					sScheme = "(LEAVE_SCHEME IS NULL OR LEAVE_SCHEME='')";

					if (ddlCompany.SelectedValue.Trim() != "")
					{
						sGrp = "COMPANY_CODE = '" + SqlText(ddlCompany.SelectedValue.Trim()) + "'";
					}

					if (ddlLvSchm.SelectedValue.Trim() != "")
					{
						sScheme = "LEAVE_SCHEME = '" + SqlText(ddlLvSchm.SelectedValue.Trim()) + "'";
					}

					drTemp = null;

					// Reads the source row from the current scope, rebuilding the filter from the
					// page dropdowns rather than from the target.
					strSql = "select * from CODE where CATEGORY = 'LEA' AND CODE='" + sLeaveCode + "' AND " + sScheme + " AND " + sGrp + " order by CODE";
					fSuccess = DbConn.FillReader(strSql, false, ref drTemp);
					if (!fSuccess)
					{
						sErrMsg = adpLeave.ErrMsg;
						txtLeaveCode.Text = "";
						this.CloseDB();
						return false;
					}

					if (drTemp.Read())
					{
						// Numeric columns default to the literal NULL and take the source value
						// only when it parses as a number. For example, MAXBF "" writes NULL and
						// "5" writes 5.
						string sELVFLAG = "NULL";
						string sREFFLAG = "NULL";
						string sREASON_FLAG = "NULL";
						string sCONFIRM_APPLY = "NULL";
						string sHR_ALERT = "NULL";
						string sADV_ON = "NULL";
						string sAUTOAPPR = "NULL";
						string sCDOON = "NULL";
						string sPERIOD_APPLY = "NULL";
						string sPREVENT_APPLY = "NULL";
						string sURGENTDY = "NULL";
						string sBLOCKLVL = "NULL";

						string sCHILD_YEAR = "NULL";
						string sCHILD_MAX_NO = "NULL";

						string sHR_APPR = "NULL";

						string sDAY = "NULL";
						string sMAXBF = "NULL";
						string sSATNUM = "NULL";
						string sSUPPDOC = "NULL";

						if (Misc.IsDouble(drTemp["ELVFLAG"].ToString().Trim()))
							sELVFLAG = drTemp["ELVFLAG"].ToString().Trim();

						if (Misc.IsDouble(drTemp["REFFLAG"].ToString().Trim()))
							sREFFLAG = drTemp["REFFLAG"].ToString().Trim();

						if (Misc.IsDouble(drTemp["REASON_FLAG"].ToString().Trim()))
							sREASON_FLAG = drTemp["REASON_FLAG"].ToString().Trim();

						if (Misc.IsDouble(drTemp["CONFIRM_APPLY"].ToString().Trim()))
							sCONFIRM_APPLY = drTemp["CONFIRM_APPLY"].ToString().Trim();

						if (Misc.IsDouble(drTemp["HR_ALERT"].ToString().Trim()))
							sHR_ALERT = drTemp["HR_ALERT"].ToString().Trim();

						if (Misc.IsDouble(drTemp["ADV_ON"].ToString().Trim()))
							sADV_ON = drTemp["ADV_ON"].ToString().Trim();

						if (Misc.IsDouble(drTemp["AUTOAPPR"].ToString().Trim()))
							sAUTOAPPR = drTemp["AUTOAPPR"].ToString().Trim();

						if (Misc.IsDouble(drTemp["CDOON"].ToString().Trim()))
							sCDOON = drTemp["CDOON"].ToString().Trim();

						if (Misc.IsDouble(drTemp["PERIOD_APPLY"].ToString().Trim()))
							sPERIOD_APPLY = drTemp["PERIOD_APPLY"].ToString().Trim();

						if (Misc.IsDouble(drTemp["PREVENT_APPLY"].ToString().Trim()))
							sPREVENT_APPLY = drTemp["PREVENT_APPLY"].ToString().Trim();

						if (Misc.IsDouble(drTemp["URGENTDY"].ToString().Trim()))
							sURGENTDY = drTemp["URGENTDY"].ToString().Trim();

						if (Misc.IsDouble(drTemp["BLOCKLVL"].ToString().Trim()))
							sBLOCKLVL = drTemp["BLOCKLVL"].ToString().Trim();

						if (Misc.IsDouble(drTemp["CHILD_YEAR"].ToString().Trim()))
							sCHILD_YEAR = drTemp["CHILD_YEAR"].ToString().Trim();

						if (Misc.IsDouble(drTemp["CHILD_MAX_NO"].ToString().Trim()))
							sCHILD_MAX_NO = drTemp["CHILD_MAX_NO"].ToString().Trim();

						if (Misc.IsDouble(drTemp["HR_APPR"].ToString().Trim()))
							sHR_APPR = drTemp["HR_APPR"].ToString().Trim();

						if (Misc.IsDouble(drTemp["DAY"].ToString().Trim()))
							sDAY = drTemp["DAY"].ToString().Trim();

						if (Misc.IsDouble(drTemp["MAXBF"].ToString().Trim()))
							sMAXBF = drTemp["MAXBF"].ToString().Trim();

						if (Misc.IsDouble(drTemp["SATNUM"].ToString().Trim()))
							sSATNUM = drTemp["SATNUM"].ToString().Trim();

						if (Misc.IsDouble(drTemp["SUPPDOC"].ToString().Trim()))
							sSUPPDOC = drTemp["SUPPDOC"].ToString().Trim();

						// Overwrites every setting column of the target with the source's values.
						// CODE, CATEGORY, COMPANY_CODE and LEAVE_SCHEME identify the target and
						// are left unchanged.
						string strSql1 = "UPDATE CODE" + 
							" SET [DESC] = '" + drTemp["DESC"].ToString().Trim().Replace("'", "''") + "'" + 
							" ,METHOD = '" + drTemp["METHOD"].ToString().Trim().Replace("'", "''") + "'" + 
							" ,FIL = '" + drTemp["FIL"].ToString().Trim().Replace("'", "''") + "'" + 
							" ,ELVFLAG = " + sELVFLAG + "" + 
							" ,REFFLAG = " + sREFFLAG + "" + 
							" ,REASON_FLAG = " + sREASON_FLAG + "" + 
							" ,CONFIRM_DATE_APPLY = '" + drTemp["CONFIRM_DATE_APPLY"].ToString().Trim().Replace("'", "''") + "'" + 
							" ,CONFIRM_APPLY = " + sCONFIRM_APPLY + "" + 
							" ,MONTH_APPLICABLE = '" + drTemp["MONTH_APPLICABLE"].ToString().Trim().Replace("'", "''") + "'" + 
							" ,HR_ALERT = " + sHR_ALERT + "" + 
							" ,ADV_ON = " + sADV_ON + "" + 
							" ,AUTOAPPR = " + sAUTOAPPR + "" + 
							" ,CUSTOM_FLOW_TYPE = '" + drTemp["CUSTOM_FLOW_TYPE"].ToString().Trim().Replace("'", "''") + "'" + 
							" ,CDOON = " + sCDOON + "" + 
							" ,PERIOD_APPLY = " + sPERIOD_APPLY + "" + 
							" ,PREVENT_APPLY = " + sPREVENT_APPLY + "" + 
							" ,URGENTDY = " + sURGENTDY + "" + 
							" ,APY_MSG = '" + drTemp["APY_MSG"].ToString().Trim().Replace("'", "''") + "'" + 
							" ,BLOCKLVL = " + sBLOCKLVL + "" + 
							" ,BLOCKLVL_FIXED = '" + drTemp["BLOCKLVL_FIXED"].ToString().Trim().Replace("'", "''") + "'" + 
							" ,FULL_HALF = '" + drTemp["FULL_HALF"].ToString().Trim().Replace("'", "''") + "'" + 
							" ,CC_REQUIRED = '" + drTemp["CC_REQUIRED"].ToString().Trim().Replace("'", "''") + "'" + 
							" ,NATIONALITY = '" + drTemp["NATIONALITY"].ToString().Trim().Replace("'", "''") + "'" + 
							" ,CATEGORY_CODE = '" + drTemp["CATEGORY_CODE"].ToString().Trim().Replace("'", "''") + "'" + 
							" ,HIDE_AMPM = '" + drTemp["HIDE_AMPM"].ToString().Trim().Replace("'", "''") + "'" + 
							" ,MAP_REL = '" + drTemp["MAP_REL"].ToString().Trim().Replace("'", "''") + "'" + 
							" ,SUPPDOC = " + sSUPPDOC + "" + 
							" ,NO_ALERT = '" + drTemp["NO_ALERT"].ToString().Trim().Replace("'", "''") + "'" + 
							" ,CHILD_LEAVE = '" + drTemp["CHILD_LEAVE"].ToString().Trim().Replace("'", "''") + "'" + 
							" ,CHILD_SELECT = '" + drTemp["CHILD_SELECT"].ToString().Trim().Replace("'", "''") + "'" + 
							" ,CHILD_YEAR = " + sCHILD_YEAR + "" + 
							" ,CHILD_MAX_NO = " + sCHILD_MAX_NO + "" + 
							" ,CHILD_NATIONALITY = '" + drTemp["CHILD_NATIONALITY"].ToString().Trim().Replace("'", "''") + "'" + 
							" ,CHILD_AGE_METH = '" + drTemp["CHILD_AGE_METH"].ToString().Trim().Replace("'", "''") + "'" + 
							" ,CONSUME_ENT = '" + drTemp["CONSUME_ENT"].ToString().Trim().Replace("'", "''") + "'" + 
							" ,CCEMP = '" + drTemp["CCEMP"].ToString().Trim().Replace("'", "''") + "'" + 
							" ,HR_APPR = " + sHR_APPR + "" + 
							" ,HR_EMP_NO = '" + drTemp["HR_EMP_NO"].ToString().Trim().Replace("'", "''") + "'" + 
							" ,N3CLAIM = '" + drTemp["N3CLAIM"].ToString().Trim().Replace("'", "''") + "'" + 
							" ,SUPPDOC2 = '" + drTemp["SUPPDOC2"].ToString().Trim().Replace("'", "''") + "'" + 
							" ,JOB_SYNC = '" + drTemp["JOB_SYNC"].ToString().Trim().Replace("'", "''") + "'" + 
							" ,JOBNO = '" + drTemp["JOBNO"].ToString().Trim().Replace("'", "''") + "'" + 
							" ,JOBSITE = '" + drTemp["JOBSITE"].ToString().Trim().Replace("'", "''") + "'" + 
							" ,SELECTED = '" + drTemp["SELECTED"].ToString().Trim().Replace("'", "''") + "'" + 
							" ,DAY = " + sDAY + "" + 
							" ,LEAVE_IND = '" + drTemp["LEAVE_IND"].ToString().Trim().Replace("'", "''") + "'" + 
							" ,N1CLAIM = '" + drTemp["N1CLAIM"].ToString().Trim().Replace("'", "''") + "'" + 
							" ,N2CLAIM = '" + drTemp["N2CLAIM"].ToString().Trim().Replace("'", "''") + "'" + 
							" ,MAXBF = " + sMAXBF + "" + 
							" ,SATNUM = " + sSATNUM + "" + 
							" ,ISENTITLED = '" + drTemp["ISENTITLED"].ToString().Trim().Replace("'", "''") + "'" + 
							" ,VAR_BUDGET = '" + drTemp["VAR_BUDGET"].ToString().Trim().Replace("'", "''") + "'" + 
							" ,CCEMP2 = '" + drTemp["CCEMP2"].ToString().Trim().Replace("'", "''") + "' " + 
							" WHERE CATEGORY='LEA' AND CODE = '" + sLeaveCode + "' AND COMPANY_CODE='" + sCompany + "' AND LEAVE_SCHEME='" + sLeaveScheme + "'";

						fSuccess = DbConn.ExecuteNonQuery(strSql1, false);
						if (!fSuccess)
						{
							sErrMsg = DbConn.ErrMsg;
							txtLeaveCode.Text = "";
							drTemp.Close();
							this.CloseDB();
							return false;
						}
					}
					drTemp.Close();
				}

			}
			else
			{
				drTemp.Close();
				// The code is missing at the target. "ALL" inserts a full copy of the source row,
				// and any other method inserts a bare row.
				if (sCopyMethod == "ALL")
				{

					sGrp = "(COMPANY_CODE IS NULL OR COMPANY_CODE='')";
					sScheme = "(LEAVE_SCHEME IS NULL OR LEAVE_SCHEME='')";

					if (ddlCompany.SelectedValue.Trim() != "")
					{
						sGrp = "COMPANY_CODE = '" + SqlText(ddlCompany.SelectedValue.Trim()) + "'";
					}

					if (ddlLvSchm.SelectedValue.Trim() != "")
					{
						sScheme = "LEAVE_SCHEME = '" + SqlText(ddlLvSchm.SelectedValue.Trim()) + "'";
					}

					drTemp = null;

					strSql = "select * from CODE where CATEGORY = 'LEA' AND CODE='" + sLeaveCode + "' AND " + sScheme + " AND " + sGrp + " order by CODE";
					fSuccess = DbConn.FillReader(strSql, false, ref drTemp);
					if (!fSuccess)
					{
						sErrMsg = adpLeave.ErrMsg;
						txtLeaveCode.Text = "";
						this.CloseDB();
						return false;
					}

					if (drTemp.Read())
					{
						string sELVFLAG = "NULL";
						string sREFFLAG = "NULL";
						string sREASON_FLAG = "NULL";
						string sCONFIRM_APPLY = "NULL";
						string sHR_ALERT = "NULL";
						string sADV_ON = "NULL";
						string sAUTOAPPR = "NULL";
						string sCDOON = "NULL";
						string sPERIOD_APPLY = "NULL";
						string sPREVENT_APPLY = "NULL";
						string sURGENTDY = "NULL";
						string sBLOCKLVL = "NULL";

						string sCHILD_YEAR = "NULL";
						string sCHILD_MAX_NO = "NULL";

						string sHR_APPR = "NULL";

						string sDAY = "NULL";
						string sMAXBF = "NULL";
						string sSATNUM = "NULL";
						string sSUPPDOC = "NULL";

						if (Misc.IsDouble(drTemp["ELVFLAG"].ToString().Trim()))
							sELVFLAG = drTemp["ELVFLAG"].ToString().Trim();

						if (Misc.IsDouble(drTemp["REFFLAG"].ToString().Trim()))
							sREFFLAG = drTemp["REFFLAG"].ToString().Trim();

						if (Misc.IsDouble(drTemp["REASON_FLAG"].ToString().Trim()))
							sREASON_FLAG = drTemp["REASON_FLAG"].ToString().Trim();

						if (Misc.IsDouble(drTemp["CONFIRM_APPLY"].ToString().Trim()))
							sCONFIRM_APPLY = drTemp["CONFIRM_APPLY"].ToString().Trim();

						if (Misc.IsDouble(drTemp["HR_ALERT"].ToString().Trim()))
							sHR_ALERT = drTemp["HR_ALERT"].ToString().Trim();

						if (Misc.IsDouble(drTemp["ADV_ON"].ToString().Trim()))
							sADV_ON = drTemp["ADV_ON"].ToString().Trim();

						if (Misc.IsDouble(drTemp["AUTOAPPR"].ToString().Trim()))
							sAUTOAPPR = drTemp["AUTOAPPR"].ToString().Trim();

						if (Misc.IsDouble(drTemp["CDOON"].ToString().Trim()))
							sCDOON = drTemp["CDOON"].ToString().Trim();

						if (Misc.IsDouble(drTemp["PERIOD_APPLY"].ToString().Trim()))
							sPERIOD_APPLY = drTemp["PERIOD_APPLY"].ToString().Trim();

						if (Misc.IsDouble(drTemp["PREVENT_APPLY"].ToString().Trim()))
							sPREVENT_APPLY = drTemp["PREVENT_APPLY"].ToString().Trim();

						if (Misc.IsDouble(drTemp["URGENTDY"].ToString().Trim()))
							sURGENTDY = drTemp["URGENTDY"].ToString().Trim();

						if (Misc.IsDouble(drTemp["BLOCKLVL"].ToString().Trim()))
							sBLOCKLVL = drTemp["BLOCKLVL"].ToString().Trim();

						if (Misc.IsDouble(drTemp["CHILD_YEAR"].ToString().Trim()))
							sCHILD_YEAR = drTemp["CHILD_YEAR"].ToString().Trim();

						if (Misc.IsDouble(drTemp["CHILD_MAX_NO"].ToString().Trim()))
							sCHILD_MAX_NO = drTemp["CHILD_MAX_NO"].ToString().Trim();

						if (Misc.IsDouble(drTemp["HR_APPR"].ToString().Trim()))
							sHR_APPR = drTemp["HR_APPR"].ToString().Trim();

						if (Misc.IsDouble(drTemp["DAY"].ToString().Trim()))
							sDAY = drTemp["DAY"].ToString().Trim();

						if (Misc.IsDouble(drTemp["MAXBF"].ToString().Trim()))
							sMAXBF = drTemp["MAXBF"].ToString().Trim();

						if (Misc.IsDouble(drTemp["SATNUM"].ToString().Trim()))
							sSATNUM = drTemp["SATNUM"].ToString().Trim();

						if (Misc.IsDouble(drTemp["SUPPDOC"].ToString().Trim()))
							sSUPPDOC = drTemp["SUPPDOC"].ToString().Trim();

						// The full copy takes every setting from the source row. The code is
						// upper-cased, and the target's scheme and company replace the source's.
						string strSql1 = "insert into CODE" +
							"(" +
							"[CODE],[DESC],[CATEGORY],[METHOD],[FIL]" +
							", LEAVE_SCHEME,COMPANY_CODE" +
							",ELVFLAG,REFFLAG,REASON_FLAG,CONFIRM_DATE_APPLY" +
							",CONFIRM_APPLY,MONTH_APPLICABLE,HR_ALERT,ADV_ON" +
							",AUTOAPPR,CUSTOM_FLOW_TYPE,CDOON,PERIOD_APPLY" +
							",PREVENT_APPLY,URGENTDY,APY_MSG,BLOCKLVL" +
							",BLOCKLVL_FIXED,FULL_HALF,CC_REQUIRED,NATIONALITY" +
							",CATEGORY_CODE,HIDE_AMPM,MAP_REL,SUPPDOC" +
							",NO_ALERT,CHILD_LEAVE,CHILD_SELECT,CHILD_YEAR" +
							",CHILD_MAX_NO,CHILD_NATIONALITY,CHILD_AGE_METH,CONSUME_ENT"+ 
							",CCEMP,HR_APPR,HR_EMP_NO,N3CLAIM,SUPPDOC2,JOB_SYNC"+
							",JOBNO,JOBSITE,SELECTED,DAY" +
							",LEAVE_IND,N1CLAIM,N2CLAIM,MAXBF" +
							",CCEMP2,SATNUM,ISENTITLED,VAR_BUDGET" +
							" ) " +
							"VALUES  ( " + 
							"'" + sLeaveCode.ToUpper() + "'," +
							"'" + drTemp["DESC"].ToString().Trim().Replace("'", "''") + "'," +
							"'LEA'," +
							"'" + drTemp["METHOD"].ToString().Trim().Replace("'", "''") + "'," +
							"'" + drTemp["FIL"].ToString().Trim().Replace("'", "''") + "'," +
							"'" + sLeaveScheme + "'," +
							"'" + sCompany + "'," +
							"" + sELVFLAG + "," +
							"" + sREFFLAG + "," +
							"" + sREASON_FLAG + "," +
							"'" + drTemp["CONFIRM_DATE_APPLY"].ToString().Trim().Replace("'", "''") + "'," +
							"" + sCONFIRM_APPLY + "," +
							"'" + drTemp["MONTH_APPLICABLE"].ToString().Trim().Replace("'", "''") + "'," +
							"" + sHR_ALERT + "," +
							"" + sADV_ON + "," +
							"" + sAUTOAPPR + "," +
							"'" + drTemp["CUSTOM_FLOW_TYPE"].ToString().Trim().Replace("'", "''") + "'," +
							"" + sCDOON + "," +
							"" + sPERIOD_APPLY + "," +
							"" + sPREVENT_APPLY + "," +
							"" + sURGENTDY + "," +
							"'" + drTemp["APY_MSG"].ToString().Trim().Replace("'", "''") + "'," +
							"" + sBLOCKLVL + "," +
							"'" + drTemp["BLOCKLVL_FIXED"].ToString().Trim().Replace("'", "''") + "'," +
							"'" + drTemp["FULL_HALF"].ToString().Trim().Replace("'", "''") + "'," +
							"'" + drTemp["CC_REQUIRED"].ToString().Trim().Replace("'", "''") + "'," +
							"'" + drTemp["NATIONALITY"].ToString().Trim().Replace("'", "''") + "'," +
							"'" + drTemp["CATEGORY_CODE"].ToString().Trim().Replace("'", "''") + "'," +
							"'" + drTemp["HIDE_AMPM"].ToString().Trim().Replace("'", "''") + "'," +
							"'" + drTemp["MAP_REL"].ToString().Trim().Replace("'", "''") + "'," +
							"" + sSUPPDOC + "," +
							"'" + drTemp["NO_ALERT"].ToString().Trim().Replace("'", "''") + "'," +
							"'" + drTemp["CHILD_LEAVE"].ToString().Trim().Replace("'", "''") + "'," +
							"'" + drTemp["CHILD_SELECT"].ToString().Trim().Replace("'", "''") + "'," +
							"" + sCHILD_YEAR + "," +
							"" + sCHILD_MAX_NO + "," +
							"'" + drTemp["CHILD_NATIONALITY"].ToString().Trim().Replace("'", "''") + "'," +
							"'" + drTemp["CHILD_AGE_METH"].ToString().Trim().Replace("'", "''") + "'," +
							"'" + drTemp["CONSUME_ENT"].ToString().Trim().Replace("'", "''") + "'," +
							"'" + drTemp["CCEMP"].ToString().Trim().Replace("'", "''") + "'," +
							"" + sHR_APPR + "," +
							"'" + drTemp["HR_EMP_NO"].ToString().Trim().Replace("'", "''") + "'," +
							"'" + drTemp["N3CLAIM"].ToString().Trim().Replace("'", "''") + "'," +
							"'" + drTemp["SUPPDOC2"].ToString().Trim().Replace("'", "''") + "'," +
							"'" + drTemp["JOB_SYNC"].ToString().Trim().Replace("'", "''") + "'," +
							"'" + drTemp["JOBNO"].ToString().Trim().Replace("'", "''") + "'," +
							"'" + drTemp["JOBSITE"].ToString().Trim().Replace("'", "''") + "'," +
							"'" + drTemp["SELECTED"].ToString().Trim().Replace("'", "''") + "'," +
							"" + sDAY + "," +
							"'" + drTemp["LEAVE_IND"].ToString().Trim().Replace("'", "''") + "'," +
							"'" + drTemp["N1CLAIM"].ToString().Trim().Replace("'", "''") + "'," +
							"'" + drTemp["N2CLAIM"].ToString().Trim().Replace("'", "''") + "'," +
							"" + sMAXBF + "," +
							"'" + drTemp["CCEMP2"].ToString().Trim().Replace("'", "''") + "'," +
							"" + sSATNUM + "," +
							"'" + drTemp["ISENTITLED"].ToString().Trim().Replace("'", "''") + "'," +
							"'" + drTemp["VAR_BUDGET"].ToString().Trim().Replace("'", "''") + "'" +

							"  )";

						fSuccess = DbConn.ExecuteNonQuery(strSql1, false);
						if (!fSuccess)
						{
							sErrMsg = DbConn.ErrMsg;
							txtLeaveCode.Text = "";
							drTemp.Close();
							this.CloseDB();
							return false;
						}
					}
					drTemp.Close();

				}
				else // Add new into the table
				{
					// Same bare row that btnSaveLvCode_Click inserts: the description equals the
					// code, with METHOD 'W' and FIL 'B'.
					string strSql1 = "insert into CODE([CODE],[DESC],[CATEGORY],[METHOD],[FIL],LEAVE_SCHEME,COMPANY_CODE) " +
						"VALUES  ( '" + sLeaveCode.ToUpper() + "','" + sLeaveCode.ToUpper() + "','LEA','W','B','" + sLeaveScheme + "','" + sCompany + "' )";

					fSuccess = DbConn.ExecuteNonQuery(strSql1, false);
					if (!fSuccess)
					{
						sErrMsg = DbConn.ErrMsg;
						txtLeaveCode.Text = "";
						this.CloseDB();
						return false;
					}
				}
			}
			return true;

		}
			#endregion
		#endregion --> End

		#region --> Allocation
		#region --> Update Allocation Tab
		/// <summary>
		/// Reloads DataGrid2 only after every qualifying row saved. On failure, the edited values
		/// stay on screen with the message.
		/// </summary>
		protected void btnSave2_Click(object sender, EventArgs e)
		{
			this.OpenDB();

			if (!UpdateGridItem())
	        {
				this.CloseDB();
				return;
			}

			BindDataAllocation();
			this.CloseDB();
		}

		#endregion --> End
		#region --> Add Record in Allocation Tab
		/// <summary>
		/// Adds an ALLOCATE row for the current scheme, leave code and company, with FROM, TO and
		/// ENTILEMENT set to 0. Because UpdateGridItem skips rows whose To is "0", the new row is
		/// saved only after its To is changed.
		/// </summary>
		protected void btnAdd2_Click(object sender, EventArgs e)
		{
			string strLvCode = "";
			string cmpLeave = "";

			try
			{
				strLvCode = ddlLvCode.SelectedValue.Trim();

			}
			catch
			{}
			
			cmpLeave = ddlCompany.SelectedValue.Trim();

			this.OpenDB();

			string strSql;

			strSql = "insert into ALLOCATE ([CODE], [FROM], [TO], ENTILEMENT, LEAVE_CODE, COMPANY_CODE) ";
			strSql = strSql + " values ('" + SqlText(ddlLvSchm.SelectedValue.Trim()) + "',0,0,0, '" + SqlText(strLvCode) + "','" + SqlText(cmpLeave) + "')";
			bool fSuccess = DbConn.ExecuteNonQuery(strSql, false);
			if (!fSuccess)
			{
				sErrMsg = DbConn.ErrMsg;
			}
			else
			{
				BindDataAllocation();

				this.CloseDB();
			}


		}
		#endregion --> End

		#region --> Delete Record in the allocation tab
		/// <summary>
		/// Removes the last row shown in DataGrid2, which is the highest ID given the [ID]
		/// ordering. It does nothing when the grid is empty.
		/// </summary>
		protected void btnDel2_Click(object sender, EventArgs e)
		{
			if (DataGrid2.Items.Count > 0)
			{
				this.OpenDB();

				string strSql;
				// The row ID comes from the hidden txtId field of the last grid item. The scheme
				// is matched as well.
				strSql = "delete from ALLOCATE where [CODE] = '" + SqlText(ddlLvSchm.SelectedValue.Trim()) + "' AND [ID] = " + SqlNumber(((HiddenField)DataGrid2.Items[DataGrid2.Items.Count-1].Cells[0].FindControl("txtId")).Value.Trim()) + " ";
				bool fSuccess = DbConn.ExecuteNonQuery(strSql, false);
				if (!fSuccess)
				{
					sErrMsg = DbConn.ErrMsg;
				}
				else
				{
					BindDataAllocation();
					this.CloseDB();
				}
			}

		}
		#endregion --> End");
		
		#region --> Update Grid Item
		/// <summary>
		/// Saves DataGrid2 row by row. Rows whose To text is exactly "0" are skipped; "" or "0.0"
		/// are not. Each remaining row's numeric fields are checked in turn, and the first
		/// non-numeric one returns false with its message. Rows already updated stay updated. Empty
		/// fields are written as SQL null.
		/// </summary>
		private bool UpdateGridItem()
		{
			
			for (int i = 0; i <= (DataGrid2.Items.Count -1); i++)
			{
				if (((TextBox)DataGrid2.Items[i].Cells[0].FindControl("txtTo")).Text.Trim() != "0")
				{
					string txtFrom = "null";
					string txtTo = "null";
					string txtEnt = "null";
					string txtCurrCF = "null";
					string txtMaxBF2 = "null";

					// Rules apply to non-empty text only, so a blank field passes and is stored as
					// null.
					if (((TextBox)DataGrid2.Items[i].Cells[0].FindControl("txtFrom")).Text.Trim() != "" &&
						!Misc.IsDouble(((TextBox)DataGrid2.Items[i].Cells[0].FindControl("txtFrom")).Text.Trim()))
					{
						sErrMsg = "From field (must numeric).";
						return false;
					}
					else if (((TextBox)DataGrid2.Items[i].Cells[0].FindControl("txtTo")).Text.Trim() != "" &&
						!Misc.IsDouble(((TextBox)DataGrid2.Items[i].Cells[0].FindControl("txtTo")).Text.Trim()))
					{
						sErrMsg = "To field (must numeric).";
						return false;
					}
					else if (((TextBox)DataGrid2.Items[i].Cells[1].FindControl("txtEnt")).Text.Trim() != "" &&
						!Misc.IsDouble(((TextBox)DataGrid2.Items[i].Cells[0].FindControl("txtEnt")).Text.Trim()))
					{
						sErrMsg = "Entitlement Days field (must numeric).";
						return false;
					}
					else if (((TextBox)DataGrid2.Items[i].Cells[3].FindControl("txtCurrCF")).Text.Trim() != "" &&
						!Misc.IsDouble(((TextBox)DataGrid2.Items[i].Cells[0].FindControl("txtCurrCF")).Text.Trim()))
					{
						sErrMsg = "Current Year Carry Forward field (must numeric).";
						return false;
					}
					else if (((TextBox)DataGrid2.Items[i].Cells[2].FindControl("txtMaxBF2")).Text.Trim() != "" &&
						!Misc.IsDouble(((TextBox)DataGrid2.Items[i].Cells[0].FindControl("txtMaxBF2")).Text.Trim()))
					{
						sErrMsg = "Maximum Accumulated BF field (must numeric).";
						return false;
					}

					// Values that passed IsDouble go into the statement unquoted. For example,
					// From "1", To "5" and Ent "" give [FROM] = 1, [TO] = 5 and [ENTILEMENT] =
					// null.
					if (((TextBox)DataGrid2.Items[i].Cells[0].FindControl("txtFrom")).Text.Trim() != "")
					{
						txtFrom = ((TextBox)DataGrid2.Items[i].Cells[0].FindControl("txtFrom")).Text.Trim();
					}
					if (((TextBox)DataGrid2.Items[i].Cells[0].FindControl("txtTo")).Text.Trim() != "")
					{
						txtTo = ((TextBox)DataGrid2.Items[i].Cells[0].FindControl("txtTo")).Text.Trim();
					}
					if (((TextBox)DataGrid2.Items[i].Cells[0].FindControl("txtEnt")).Text.Trim() != "")
					{
						txtEnt = ((TextBox)DataGrid2.Items[i].Cells[0].FindControl("txtEnt")).Text.Trim();
					}
					if (((TextBox)DataGrid2.Items[i].Cells[0].FindControl("txtCurrCF")).Text.Trim() != "")
					{
						txtCurrCF = ((TextBox)DataGrid2.Items[i].Cells[0].FindControl("txtCurrCF")).Text.Trim();
					}
					if (((TextBox)DataGrid2.Items[i].Cells[0].FindControl("txtMaxBF2")).Text.Trim() != "")
					{
						txtMaxBF2 = ((TextBox)DataGrid2.Items[i].Cells[0].FindControl("txtMaxBF2")).Text.Trim();
					}


					// Matches the row by scheme and hidden ID. The current-year carry-forward goes
					// to [CURYR_BF], and the maximum B/F goes to [BF].
					string strSql = "update ALLOCATE set [FROM] = " + txtFrom + ", [TO] = " + txtTo + ", [ENTILEMENT] = " + txtEnt + ", [BF] = " + txtMaxBF2 + ", [CURYR_BF] = " + txtCurrCF + " where [CODE]= '" + SqlText(ddlLvSchm.SelectedValue.Trim()) + "' AND [ID] = " + SqlNumber(((HiddenField)DataGrid2.Items[i].Cells[0].FindControl("txtId")).Value.Trim()) + "";
					bool fSuccess = DbConn.ExecuteNonQuery(strSql, false);
					if (!fSuccess)
					{
						sErrMsg = DbConn.ErrMsg;
						return false;
					}
					// Set for each saved row. When every row is skipped, no message is set and
					// nothing is shown.
					sErrMsg = "Leave Allocation - Saved";


				}

			}

			return true;
			
		}
		#endregion --> End");

		#endregion --> End

		#endregion
	}
}

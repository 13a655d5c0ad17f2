/*
 * Shows one leave record's details and entitlement figures. Page_Load runs only on the first
 * request: it copies the "id" and "oid" query-string values into labels, calls BindData, shows the
 * grid and may relabel the Cancel button from session. Page_PreRender runs on every request. When
 * the session holds an entitlement template, it hides the standard entitlement labels and
 * textboxes. It then fills the template's # placeholders from the textbox values and adds the
 * result to pnlLeaveInfo.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using Lorrerex.eSolution;
using Lorrerex.eSolution.eLeave;
using Lorrerex.eSolution.Controls;
using Lorrerex.WebUtil;
using Lorrerex.DbUtil;
using Lorrerex.Engine.Leave;
using Infragistics.WebUI.UltraWebGrid;

namespace Lorrerex.eSolution.eLeave
{
	/// <summary>
	/// Summary description for LeaveEditDetails.
	/// </summary>
	public partial class LeaveEditDetails : ELeaveBasePage
	{
		/// <summary>
		/// These protected fields are bound by ASP.NET to the server controls with the same IDs in
		/// the page markup.
		/// </summary>
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.UserControl ucSiteMapBar;
		protected System.Web.UI.WebControls.Label lblEmployee;

		// 1.
		protected System.Web.UI.WebControls.TextBox txtEmpNo;

		// 2.
		protected System.Web.UI.WebControls.Label lblEmpName;

		// 3.
		protected System.Web.UI.WebControls.Label lblLeaveCode;

		// 4.
		protected System.Web.UI.WebControls.TextBox txtLeaveCode;

		// 5.
		protected System.Web.UI.WebControls.Label lblLeaveDesc;

		// 6.
		protected System.Web.UI.WebControls.Label lblStartDate;

		// 7.
		protected System.Web.UI.WebControls.TextBox txtStartDate;

		// 8.
		protected System.Web.UI.WebControls.Label lblEndDate;

		// 9.
		protected System.Web.UI.WebControls.TextBox txtEndDate;

    protected HtmlTableRow trLeaveInfo;
		/// <summary>
		/// Page_PreRender adds the generated entitlement label here whenever
		/// ELeaveSession.LblEntInfo is non-empty.
		/// </summary>
		protected System.Web.UI.WebControls.Panel pnlLeaveInfo;

		// Entitlement Info
		protected System.Web.UI.WebControls.Label lblFullEntitle;

		// 10.
		protected System.Web.UI.WebControls.TextBox txtFullEntitle;

		// 11.
		protected System.Web.UI.WebControls.Label lblBF;

		// 12.
		protected System.Web.UI.WebControls.TextBox txtBF;

		// 13.
		protected System.Web.UI.WebControls.Label lblAdjust;

		// 14.
		protected System.Web.UI.WebControls.TextBox txtAdjust;

		// 15.
		protected System.Web.UI.WebControls.Label lblCurrentEntitle;

		// 16.
		protected System.Web.UI.WebControls.TextBox txtCurrentEntitle;

		// 17.
		protected System.Web.UI.WebControls.Label lblTaken;

		// 18.
		protected System.Web.UI.WebControls.TextBox txtTaken;

		// 19.
		protected System.Web.UI.WebControls.Label lblBalance;

		// 20.
		protected System.Web.UI.WebControls.TextBox txtBalance;

		// 21.
		protected System.Web.UI.WebControls.Label lblFullYear;

		// 22.
		protected System.Web.UI.WebControls.TextBox txtFullYear;

		// 23.
		protected System.Web.UI.WebControls.Label lblTotalTaken;

		// 24.
		protected System.Web.UI.WebControls.TextBox txtTotalTaken;

		// 25.
		protected System.Web.UI.WebControls.Label lblTotalBalance;

		// 26.
		protected System.Web.UI.WebControls.TextBox txtTotalBalance;

		// 27.
		protected System.Web.UI.WebControls.Label lblOIL;

		// 28.
		protected System.Web.UI.WebControls.TextBox txtOIL;

		// 29.
		protected System.Web.UI.WebControls.Label lblTotalEntitle;

		// 30.
		protected System.Web.UI.WebControls.TextBox txtTotalEntitle;

		// entitlement Panel
		protected System.Web.UI.WebControls.TextBox txtYtdAllocation;
		/// <summary>
		/// These textboxes are read in Page_PreRender as values for the template placeholders.
		/// </summary>
		protected System.Web.UI.WebControls.TextBox txtBfMinusTaken;
		protected System.Web.UI.WebControls.TextBox txtBfMinusTotalTaken;
		protected System.Web.UI.WebControls.TextBox txtBfMinusTTakenAdju;
		protected System.Web.UI.WebControls.TextBox txtLoginPeriodBalance;
		protected System.Web.UI.WebControls.TextBox txtTxBfMinusTotalTaken;
		protected System.Web.UI.WebControls.TextBox txtToClear;
		protected System.Web.UI.WebControls.TextBox txtFullBfMinusTaken;
		protected System.Web.UI.WebControls.TextBox txtFullEmpEnt;
		protected System.Web.UI.WebControls.TextBox txtForfeit;

    protected HtmlTableRow trConvertNPL;
		protected Label lblConvertNPL;
		protected RadioButton rbConvertNPL1;
		protected RadioButton rbConvertNPL2;

    protected System.Web.UI.WebControls.DataGrid DataGrid1;
		protected System.Web.UI.WebControls.Button btnUpdate;
		protected System.Web.UI.WebControls.Button btnCancel;

		/// <summary>
		/// Label text persists in view state, so lblID and lblOID keep the query-string values
		/// across postbacks even though they are set only on the first request.
		/// </summary>
		protected System.Web.UI.WebControls.Label lblID;
		protected System.Web.UI.WebControls.Label lblOID;
		protected System.Web.UI.WebControls.Label lblChildMaxDay;
		protected System.Web.UI.WebControls.Label lblPH;
		protected System.Web.UI.WebControls.Label lblDecBalance;
		protected System.Web.UI.WebControls.Label lblAdvOn;
		protected System.Web.UI.WebControls.Label lblMethod;

		protected System.Web.UI.WebControls.Label lblVarBudget;
		protected System.Web.UI.WebControls.Label lblPage;

		protected System.Web.UI.WebControls.Label lblHiredDate;
		protected System.Web.UI.WebControls.Label lblOldScheme;
		protected System.Web.UI.WebControls.Label lblChangeDate;
		protected System.Web.UI.WebControls.Label lblTerminationDate;
		protected System.Web.UI.WebControls.Label lblLeaveScheme;
		protected System.Web.UI.WebControls.Label lblAutoApproved;
		protected System.Web.UI.WebControls.Label lblCDOOn;
		protected System.Web.UI.WebControls.Label lblSup1;
		protected System.Web.UI.WebControls.Label lblSup2;
		protected System.Web.UI.WebControls.Label lblEntpCategory1;
		protected System.Web.UI.WebControls.Label lblEntpCategory2;
		protected System.Web.UI.WebControls.Label lblChildNationality;
		protected System.Web.UI.WebControls.Label lblChildYear;
		protected System.Web.UI.WebControls.Label lblChildMaxNo;
		protected System.Web.UI.WebControls.Label lblChildMax;
		protected System.Web.UI.WebControls.Label lblChildLeave;
		protected System.Web.UI.WebControls.Label lblModify;
		protected System.Web.UI.WebControls.Label lblMate;
		protected System.Web.UI.WebControls.Label lblHRAlert;
		protected System.Web.UI.WebControls.Label lblConfirmationDate;
		protected System.Web.UI.WebControls.Label lblAdvEntLv;
		protected System.Web.UI.WebControls.Label lblDecYtd;
		protected System.Web.UI.WebControls.Label lblEntMethod;
		protected System.Web.UI.WebControls.Label lblMaxDayPerApp;

		/// <summary>
		/// Built in InitializeComponent with the en-US culture, so values this DataSet formats or
		/// parses use that culture whatever the server's settings.
		/// </summary>
		protected DataSet1 dataSet11;
		private string sEntpSubSql;

		#region Web Form Designer generated code
		/// <summary>
		/// InitializeComponent runs before base.OnInit, so the grid's ItemDataBound handler is
		/// attached before Page_Load can bind any data.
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
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
    private void InitializeComponent()
    {
      this.DataGrid1.ItemDataBound += new System.Web.UI.WebControls.DataGridItemEventHandler(this.DataGrid1_ItemDataBound);
      this.dataSet11 = new DataSet1();
      ((System.ComponentModel.ISupportInitialize)(this.dataSet11)).BeginInit();
      //
      // dataSet11
      //
      this.dataSet11.DataSetName = "DataSet1";
      this.dataSet11.Locale = new System.Globalization.CultureInfo("en-US");
      ((System.ComponentModel.ISupportInitialize)(this.dataSet11)).EndInit();
    }
    #endregion

    /// <summary>
    /// All of the work here is inside the !IsPostBack check. On a postback the controls keep their
    /// values from view state instead of being bound again.
    /// </summary>
    protected void Page_Load(object sender, System.EventArgs e)
		{
			// Preload
			if(!IsPostBack)
			{
				lblID.Text = Request.QueryString["id"];	// id, Keep to id to check if edit page post back or from selection...
				lblOID.Text = Request.QueryString["oid"];	// tblLvPendAppDtl.tranID, ltHistDtID1, ltHistMsID1, reqDate
				// The two labels are filled before BindData runs.
				BindData();
        DataGrid1.Visible = true;

				// An empty session value leaves the Cancel text from the markup in place.
				if (ELeaveSession.DtlCancel != "")
					btnCancel.Text = ELeaveSession.DtlCancel;
			}
		}
		
		/// <summary>
		/// PreRender runs after Load and any postback event handlers, so the textbox values read
		/// below are the latest ones for this request.
		/// </summary>
		protected void Page_PreRender(object sender, System.EventArgs e)
		{
			// An empty template means the standard entitlement fields stay visible and no label is
			// built.
			if (ELeaveSession.LblEntInfo != "")
			{
				// Only these entitlement labels and textboxes are hidden. Their Text is still read
				// below, because Visible does not clear it.
				lblFullEntitle.Visible = false;
				lblBF.Visible = false;
				lblCurrentEntitle.Visible = false;
				lblTaken.Visible = false;
				lblBalance.Visible = false;
				lblAdjust.Visible = false;
				txtFullEntitle.Visible = false;
				txtBF.Visible = false;
				txtCurrentEntitle.Visible = false;
				txtTaken.Visible = false;
				txtBalance.Visible = false;
				txtAdjust.Visible = false;
				txtBfMinusTaken.Visible = false;
				txtBfMinusTotalTaken.Visible = false;
				txtFullBfMinusTaken.Visible = false;

				// A new label is created on every request and is not kept in view state, so each
				// PreRender builds the text again from the current textbox values.
				Label l = new Label();
				l.Text = ELeaveSession.LblEntInfo;
				// Longer tokens beginning with "#BF" must be replaced before "#BF" itself.
				// Otherwise "#BFMINUSTAKEN" would be matched as "#BF", and with txtBF at 5 it
				// would become "5MINUSTAKEN".
				l.Text = l.Text.Replace("#BFMINUSTAKEN", txtBfMinusTaken.Text);
				l.Text = l.Text.Replace("#BFMINUSTOTALTAKEN", txtBfMinusTotalTaken.Text);
				l.Text = l.Text.Replace("#TXBFMINUSTOTALTAKEN", txtTxBfMinusTotalTaken.Text);
				l.Text = l.Text.Replace("#TXTTOCLEAR", txtToClear.Text);
				l.Text = l.Text.Replace("#FULLBFMINUSTAKEN", txtFullBfMinusTaken.Text);
				l.Text = l.Text.Replace("#BFMINUSTTAKENADJU", txtBfMinusTTakenAdju.Text);
				
				// "#BF" comes only after every longer token that starts with it has been replaced.
				// The remaining tokens do not overlap as prefixes, so their relative order does
				// not matter.
				l.Text = l.Text.Replace("#BF", txtBF.Text);
				l.Text = l.Text.Replace("#FULLENTITLE", txtFullEntitle.Text);
				l.Text = l.Text.Replace("#ADJUST", txtAdjust.Text);
				l.Text = l.Text.Replace("#CURRENTENTITLE", txtCurrentEntitle.Text);
				l.Text = l.Text.Replace("#TAKEN", txtTaken.Text);
				l.Text = l.Text.Replace("#BALANCE", txtBalance.Text);
				l.Text = l.Text.Replace("#FULLYEAR", txtFullYear.Text);
				l.Text = l.Text.Replace("#TOTALTAKEN", txtTotalTaken.Text);
				l.Text = l.Text.Replace("#TOTALBALANCE", txtTotalBalance.Text);
				l.Text = l.Text.Replace("#OIL", txtOIL.Text);
				l.Text = l.Text.Replace("#FORFEIT", txtForfeit.Text);
				l.Text = l.Text.Replace("#TOTALENTITLE", txtTotalEntitle.Text);
				// String.Replace changes every occurrence of a token, so a placeholder used
				// several times in the template gets the same value each time.
				l.Text = l.Text.Replace("#YTDALLOCATION", txtYtdAllocation.Text);
				// display entitlement variables
				pnlLeaveInfo.Controls.Add(l);
			}
		}
	}
}

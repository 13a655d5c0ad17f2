/*
 * Declares the server controls of a leave view page and connects them to their event handlers when
 * the page initialises. OnInit runs InitializeComponent before handing control to the base page's
 * own initialisation. That method creates the typed dataset, sets its name and culture inside a
 * BeginInit/EndInit pair, and subscribes handlers to the UltraWebGrid, both DataGrids and the
 * GridView. The control fields are filled in by ASP.NET from the markup, so they already exist
 * when InitializeComponent uses them, while the dataset only exists once OnInit has run.
 */
using System;
using System.Security;
using System.Security.Cryptography;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Infragistics.WebUI.UltraWebGrid;
using System.Net.Mail;
using CrystalDecisions.CrystalReports.Engine;
using Lorrerex.Solution.Shared;

namespace Lorrerex.eSolution.eLeave
{
    public partial class LeaveView : ELeaveBasePage
    {
        /// <summary>
        /// ASP.NET binds each protected control field to the markup element with the same ID when
        /// it builds the control tree, before OnInit runs. Renaming either side without the other
        /// leaves the field null, and for the grids used in InitializeComponent that shows up as a
        /// NullReferenceException during page initialisation.
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.UserControl ucSiteMapBar;
        protected System.Web.UI.HtmlControls.HtmlTableRow trGrid;

        protected System.Web.UI.HtmlControls.HtmlTableRow trEmpInfo;
        protected System.Web.UI.WebControls.Panel pnlEmpInfo;
        protected System.Web.UI.WebControls.Label lblViewBy;
        protected System.Web.UI.WebControls.DropDownList ddlViewBy;
        protected System.Web.UI.WebControls.Label lblEmployee;
        protected System.Web.UI.WebControls.DropDownList ddlEmployee;
        protected System.Web.UI.WebControls.DropDownList ddlIndirect;
        protected System.Web.UI.WebControls.Label lblLeave;
        protected System.Web.UI.WebControls.DropDownList ddlLeaveCode;
        protected System.Web.UI.WebControls.Label lblStatus;
        protected System.Web.UI.WebControls.DropDownList ddlStatus;
        protected System.Web.UI.WebControls.Label lblSort;
        protected System.Web.UI.WebControls.DropDownList ddlSort;
        protected System.Web.UI.HtmlControls.HtmlTableRow trLeaveInfo;
        protected System.Web.UI.WebControls.Panel pnlLeaveInfo;
        protected System.Web.UI.WebControls.Label lblFullEntitle;
        protected System.Web.UI.WebControls.TextBox txtFullEntitle;
        protected System.Web.UI.WebControls.Label lblBF;
        protected System.Web.UI.WebControls.TextBox txtBF;
        protected System.Web.UI.WebControls.Label lblAdjust;
        protected System.Web.UI.WebControls.TextBox txtAdjust;
        protected System.Web.UI.WebControls.Label lblCurrentEntitle;
        protected System.Web.UI.WebControls.TextBox txtCurrentEntitle;
        protected System.Web.UI.WebControls.Label lblTaken;
        protected System.Web.UI.WebControls.TextBox txtTaken;
        protected System.Web.UI.WebControls.Label lblBalance;
        protected System.Web.UI.WebControls.TextBox txtBalance;
        protected System.Web.UI.WebControls.Label lblFullYear;
        protected System.Web.UI.WebControls.TextBox txtFullYear;
        protected System.Web.UI.WebControls.Label lblTotalTaken;
        protected System.Web.UI.WebControls.TextBox txtTotalTaken;
        protected System.Web.UI.WebControls.Label lblTotalBalance;
        protected System.Web.UI.WebControls.TextBox txtTotalBalance;
        protected System.Web.UI.WebControls.Label lblOIL;
        protected System.Web.UI.WebControls.TextBox txtOIL;
        protected System.Web.UI.WebControls.Label lblTotalEntitle;
        protected System.Web.UI.WebControls.TextBox txtTotalEntitle;
        protected System.Web.UI.WebControls.TextBox txtYtdAllocation;
        protected System.Web.UI.WebControls.TextBox txtBfMinusTaken;
        protected System.Web.UI.WebControls.TextBox txtBfMinusTotalTaken;
        protected System.Web.UI.WebControls.TextBox txtBfMinusTTakenAdju;
        protected System.Web.UI.WebControls.TextBox txtForfeit;
        protected System.Web.UI.WebControls.TextBox txtLoginPeriodEntitle;
        protected System.Web.UI.WebControls.TextBox txtLoginPeriodBalInfo;
        protected System.Web.UI.WebControls.TextBox txtLoginPeriodTakenInfo;
        protected System.Web.UI.WebControls.TextBox txtTxBfMinusTotalTaken;
        protected System.Web.UI.WebControls.TextBox txtToClear;
        protected System.Web.UI.WebControls.TextBox txtFullBfMinusTaken;
        protected System.Web.UI.WebControls.TextBox txtFullEmpEnt;
        protected System.Web.UI.HtmlControls.HtmlTableRow trMsg;
        protected System.Web.UI.WebControls.Label lblMsg;
        /// <summary>
        /// This field is typed as the project's own grid class, yet InitializeComponent subscribes
        /// Infragistics delegate types to it. That class must keep raising the Infragistics
        /// ClickCellButton, InitializeLayout, InitializeRow and PageIndexChanged events for those
        /// handlers to run.
        /// </summary>
        protected Lorrerex.eSolution.Controls.UltraWebGrid UltraWebGrid1;
        protected System.Web.UI.HtmlControls.HtmlTableRow trAccessEmp;
        protected System.Web.UI.WebControls.Button btnAdd;
        protected System.Web.UI.WebControls.Button btnEditMain;
        protected System.Web.UI.WebControls.Button btnEditDetails;
        protected System.Web.UI.WebControls.Button btnDelete;
        protected System.Web.UI.WebControls.Button btnCancel;
        protected System.Web.UI.HtmlControls.HtmlTableRow trAccessSup;
        protected System.Web.UI.WebControls.CheckBox chkAll;
        protected System.Web.UI.WebControls.Button btnAuthorise;
        protected System.Web.UI.WebControls.Button btnUnAuthorise;
        protected System.Web.UI.WebControls.Button btnApprove;
        protected System.Web.UI.WebControls.Button btnReject;
        protected System.Web.UI.WebControls.Button btnEditMainbySup;
        protected System.Web.UI.WebControls.Button btnEditDetailsBySup;
        protected System.Web.UI.WebControls.Label lblSortedBy;
        protected System.Web.UI.WebControls.DropDownList ddlSortBy;
        protected System.Web.UI.WebControls.DropDownList ddlDept;
        protected System.Web.UI.HtmlControls.HtmlTableRow trReason;
        protected System.Web.UI.WebControls.Label lblReason;
        protected System.Web.UI.WebControls.TextBox txtReason;
        protected System.Web.UI.WebControls.CheckBox chkRecommend;
        protected System.Web.UI.HtmlControls.HtmlTableRow trForm;
        protected System.Web.UI.WebControls.Label lblHeader;
        protected System.Web.UI.WebControls.Label lblEmpName;
        protected System.Web.UI.WebControls.Label valEmpName;
        protected System.Web.UI.WebControls.Label lblLeave2;
        protected System.Web.UI.WebControls.Label valLeaveCode;
        protected System.Web.UI.WebControls.Label lblStartDate2;
        protected System.Web.UI.WebControls.Label valStartDate;
        protected System.Web.UI.WebControls.Label lblEndDate2;
        protected System.Web.UI.WebControls.Label valEndDate;
        protected System.Web.UI.WebControls.Label lblLeaveDetail;
        /// <summary>
        /// GridView1 is the only grid wired up after the dataset's BeginInit/EndInit block, and it
        /// receives just a RowDataBound handler.
        /// </summary>
        protected System.Web.UI.WebControls.GridView GridView1;
        protected System.Web.UI.WebControls.Label lblNoOfDay;
        protected System.Web.UI.WebControls.Label valNoOfDay;
        protected System.Web.UI.WebControls.Label lblAMPM;
        protected System.Web.UI.WebControls.Label valAMPM;
        protected System.Web.UI.WebControls.Label lblBalanceBefore;
        protected System.Web.UI.WebControls.Label valBalanceBefore;
        protected System.Web.UI.WebControls.Label lblBalanceAfter;
        protected System.Web.UI.WebControls.Label valBalanceAfter;
        protected System.Web.UI.WebControls.Label lblReference;
        protected System.Web.UI.WebControls.Label valReference;
        protected System.Web.UI.WebControls.Label lblRemarks;
        protected System.Web.UI.WebControls.Label valRemarks;
        protected System.Web.UI.WebControls.Label lblRemarks2;
        protected System.Web.UI.WebControls.TextBox txtReason2;
        protected System.Web.UI.WebControls.Button btnApprove2;
        protected System.Web.UI.WebControls.Button btnReject2;
        protected System.Web.UI.HtmlControls.HtmlTableRow trLeaveInfoCheckLeave;
        protected System.Web.UI.WebControls.Panel pnlLeaveInfoChkLv2;
        protected System.Web.UI.HtmlControls.HtmlTableRow trCheckLeave;
        protected System.Web.UI.WebControls.Label lblCheckLeave2;
        /// <summary>
        /// DataGrid2 is wired to the same DataGrid1_ItemDataBound handler as DataGrid1. Any change
        /// to that handler therefore affects item binding in both grids, and the handler receives
        /// items from either one.
        /// </summary>
        protected System.Web.UI.WebControls.DataGrid DataGrid2;
        protected System.Web.UI.HtmlControls.HtmlTableRow trLegend;
        protected System.Web.UI.WebControls.Label lblSex;
        protected System.Web.UI.WebControls.Label lblCategory;
        protected System.Web.UI.WebControls.Label lblLeaveScheme;
        protected System.Web.UI.WebControls.Label lblHiredDate;
        protected System.Web.UI.WebControls.Label lblOldScheme;
        protected System.Web.UI.WebControls.Label lblConfirmationDate;
        protected System.Web.UI.WebControls.Label lblChangeDate;
        protected System.Web.UI.WebControls.Label lblTerminationDate;
        protected System.Web.UI.WebControls.Label lblId;
        protected System.Web.UI.WebControls.Label lblEmpNo;
        protected System.Web.UI.WebControls.Label lblLeaveCode;
        protected System.Web.UI.WebControls.Label lblStartDate;
        protected System.Web.UI.WebControls.Label lblEndDate;
        protected System.Web.UI.WebControls.Label lblApproveFlag;
        protected System.Web.UI.WebControls.Label lblCancelFlag;
        protected System.Web.UI.WebControls.Label lblSupervisorCode;
        protected System.Web.UI.WebControls.Label lblSupervisorCode2;
        protected System.Web.UI.WebControls.Label lblSupervisorCode3;
        protected System.Web.UI.WebControls.Label lblSupervisorCode4;
        protected System.Web.UI.WebControls.Label lblSupervisorCode5;
        protected System.Web.UI.WebControls.Label lblReason_;
        protected System.Web.UI.WebControls.Label lblStin1_1;
        protected System.Web.UI.WebControls.Label lblStin2_1;
        protected System.Web.UI.WebControls.Label lblStin3_1;
        protected System.Web.UI.WebControls.Label lblStin4_1;
        protected System.Web.UI.WebControls.Label lblStin5_1;
        protected System.Web.UI.WebControls.Label lblStin1_2;
        protected System.Web.UI.WebControls.Label lblStin2_2;
        protected System.Web.UI.WebControls.Label lblStin3_2;
        protected System.Web.UI.WebControls.Label lblStin4_2;
        protected System.Web.UI.WebControls.Label lblStin5_2;
        protected System.Web.UI.WebControls.Label lblStin1_3;
        protected System.Web.UI.WebControls.Label lblStin2_3;
        protected System.Web.UI.WebControls.Label lblStin3_3;
        protected System.Web.UI.WebControls.Label lblStin4_3;
        protected System.Web.UI.WebControls.Label lblStin5_3;
        protected System.Web.UI.WebControls.Label lblEntpCategory1;
        protected System.Web.UI.WebControls.Label lblEntpCategory2;
        protected System.Web.UI.WebControls.Label lblApproved;
        protected System.Web.UI.WebControls.Label lblHrRec;
        protected System.Web.UI.WebControls.Label lblDecYtd;
        protected System.Web.UI.WebControls.Label lblAdvEntLv;
        protected System.Web.UI.WebControls.Label lblMethod;

        /// <summary>
        /// These four are HiddenField controls despite their lbl prefix, so their Value travels
        /// with the posted form instead of being displayed as label text.
        /// </summary>
        protected System.Web.UI.WebControls.HiddenField lblChkLvEmpNo;
        protected System.Web.UI.WebControls.HiddenField lblChkLvLeaveCode;
        protected System.Web.UI.WebControls.HiddenField lblChkLvStartDate;
        protected System.Web.UI.WebControls.HiddenField lblChkLvEndDate;

        protected System.Web.UI.WebControls.Label Label2;
        protected System.Web.UI.WebControls.Panel pnlLeaveInfoChkLv;
        protected System.Web.UI.WebControls.Label lblCheckLeave;
        protected System.Web.UI.WebControls.DataGrid DataGrid1;
        /// <summary>
        /// This dataset is not declared in the markup, so ASP.NET does not assign it. It stays null
        /// until InitializeComponent constructs it, and nothing may use it before OnInit.
        /// </summary>
        protected Lorrerex.eSolution.eLeave.DataSet1 dataSet11;

        protected System.Web.UI.WebControls.Panel pnlGrid;
        /// <summary>
        /// These are ordinary instance fields, and a new page object is built for every request.
        /// Each request, including every postback, starts them as null, and they keep nothing
        /// between requests unless they are set again.
        /// </summary>
        private string sPage;
        private string sEntpSubSql;

        /// <summary>
        /// InitializeComponent runs first, so the dataset exists and the grid and GridView handlers
        /// are attached before base.OnInit raises the page's Init event. Because OnInit runs on
        /// every request, including postbacks, the handlers are always in place before the later
        /// lifecycle phases that raise row binding, cell-button clicks and page-index changes.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {

            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        /// Creates dataSet11 and brackets its setup with the ISupportInitialize BeginInit/EndInit
        /// calls, which let the DataSet defer its initialisation until EndInit. The en-US Locale
        /// fixes the culture that the dataset's tables use for string comparisons in sorting,
        /// filtering and Select, whatever the server's culture is. The grid subscriptions sit
        /// between those calls but do not depend on them. Each `+=` adds another handler, so
        /// calling this method twice would run every handler twice per event.
        /// </summary>
        private void InitializeComponent()
        {
            this.dataSet11 = new Lorrerex.eSolution.eLeave.DataSet1();
            ((System.ComponentModel.ISupportInitialize)(this.dataSet11)).BeginInit();

            this.UltraWebGrid1.ClickCellButton += new Infragistics.WebUI.UltraWebGrid.ClickCellButtonEventHandler(this.UltraWebGrid1_ClickCellButton);
            this.UltraWebGrid1.InitializeLayout += new Infragistics.WebUI.UltraWebGrid.InitializeLayoutEventHandler(this.UltraWebGrid1_InitializeLayout);
            this.UltraWebGrid1.InitializeRow += new Infragistics.WebUI.UltraWebGrid.InitializeRowEventHandler(this.UltraWebGrid1_InitializeRow);
            this.UltraWebGrid1.PageIndexChanged += new Infragistics.WebUI.UltraWebGrid.PageIndexChangedEventHandler(this.UltraWebGrid1_PageIndexChanged);

            this.DataGrid1.ItemDataBound += new System.Web.UI.WebControls.DataGridItemEventHandler(this.DataGrid1_ItemDataBound);
            this.DataGrid2.ItemDataBound += new System.Web.UI.WebControls.DataGridItemEventHandler(this.DataGrid1_ItemDataBound);
            // dataSet11
            this.dataSet11.DataSetName = "DataSet1";
            this.dataSet11.Locale = new System.Globalization.CultureInfo("en-US");
            ((System.ComponentModel.ISupportInitialize)(this.dataSet11)).EndInit();

            GridView1.RowDataBound += new GridViewRowEventHandler(GridView1_RowDataBound);
        }
    }
}

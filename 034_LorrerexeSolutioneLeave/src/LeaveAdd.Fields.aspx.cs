/*
 * Declares the fields behind the LeaveAdd page's server controls, a typed DataSet and a few
 * private per-request strings, and wires the page up when it initialises. ASP.NET fills protected
 * control fields from markup controls with matching IDs while it builds the control tree, and that
 * happens before OnInit runs. OnInit then calls InitializeComponent, which creates dataSet11,
 * fixes its name and culture, and subscribes the two date choosers' ValueChanged events to their
 * handlers. After that it hands on to the base page's Init processing. A new page instance serves
 * each request, so all these fields start fresh on every request and postback.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data.OleDb;
using FlexCel.Core;
using FlexCel.AspNet;
using Lorrerex.WebUtil;
using Lorrerex.Misc;
using Lorrerex.DataUtil;
using Lorrerex.eSolution.Adapter;
using Lorrerex.eSolution.Class;
using Lorrerex.Engine.Leave;
using Infragistics.WebUI.UltraWebGrid;
using Lorrerex.Solution.Shared;

namespace Lorrerex.eSolution.eLeave
{
    public partial class LeaveAdd : ELeaveBasePage
    {
        /// <summary>
        /// Typed DataSet created in InitializeComponent on every request. It is not a markup
        /// control, so it stays null until OnInit has run, and any code that touches it earlier in
        /// the page lifecycle sees null.
        /// </summary>
        protected DataSet1 dataSet11;
        /// <summary>
        /// User control field. Like the other protected control fields, it is filled only when the
        /// markup declares a control with this ID; otherwise it stays null and any access throws.
        /// </summary>
        protected Lorrerex.eSolution.Controls.EmployeeList EmployeeList1;
        /// <summary>
        /// Private strings are null at the start of each request because the page object is created
        /// anew per request. A value set during one request is lost on postback unless it is also
        /// kept in something that survives, such as view state or a control's value.
        /// </summary>
        private string sLeaveCode;
        private string sAuthoriser;
        private string sCDOfficer;

        /// <summary>
        /// General strings with the same per-request lifetime as the fields above, so their values
        /// never carry from one postback to the next by themselves.
        /// </summary>
        private string sTemp1;
        private string sTemp2;
        private string sTemp3;
        private string sTemp4;
        private string sTemp5;

        /// <summary>
        /// Also null until assigned during the current request.
        /// </summary>
        private string sEntpSubSql;

        /// <summary>
        /// Server-side form: posting controls must sit inside it for their values and events to
        /// reach the page on postback.
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlForm go;
        protected System.Web.UI.UserControl ucSiteMapBar;
        /// <summary>
        /// The AjaxControlToolkit extender mpeEmpSearch needs a ScriptManager on the page; without
        /// one the extender fails when the page renders.
        /// </summary>
        protected System.Web.UI.ScriptManager ScriptManager1;
        /// <summary>
        /// Setting Visible to false on a row or panel stops it and every child control from
        /// rendering, though the children keep their server-side state and view state.
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlTableRow trLeaveInfo;
        protected System.Web.UI.WebControls.Panel pnlLeaveInfo;
        protected System.Web.UI.WebControls.Label lblFullEntitle;
        /// <summary>
        /// TextBox values are posted back with the form, so on postback Text holds what the browser
        /// sent, not what the server last wrote. The exception is when ReadOnly is true, in which
        /// case ASP.NET ignores the posted value.
        /// </summary>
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
        protected System.Web.UI.WebControls.TextBox txtTotalEntitleANNU;
        protected System.Web.UI.WebControls.TextBox txtYtdAllocation;
        protected System.Web.UI.WebControls.TextBox txtBfMinusTaken;
        protected System.Web.UI.WebControls.TextBox txtFullBfMinusTaken;
        protected System.Web.UI.WebControls.TextBox txtFullEmpEnt;
        protected System.Web.UI.WebControls.TextBox txtBfMinusTotalTaken;
        protected System.Web.UI.WebControls.TextBox txtTxBfMinusTotalTaken;
        protected System.Web.UI.WebControls.TextBox txtToClear;
        protected System.Web.UI.WebControls.TextBox txtBfMinusTTakenAdju;
        protected System.Web.UI.WebControls.TextBox txtForfeit;
        protected System.Web.UI.WebControls.TextBox txtLoginPeriodBalance;
        protected System.Web.UI.WebControls.TextBox txtLoginPeriodEntitle;
        protected System.Web.UI.WebControls.TextBox txtLoginPeriodBalInfo;
        protected System.Web.UI.WebControls.TextBox txtLoginPeriodTakenInfo;
        protected System.Web.UI.HtmlControls.HtmlTableRow trLvMsg;
        protected System.Web.UI.WebControls.Panel pnlLvMsg;
        protected System.Web.UI.HtmlControls.HtmlTable Table1;
        protected System.Web.UI.WebControls.Label lblLeaveCode;
        /// <summary>
        /// Rebinding a DropDownList's items on a postback before its selection is read resets
        /// SelectedValue and discards the user's choice. Bind once on first load, or read the
        /// selection first.
        /// </summary>
        protected System.Web.UI.WebControls.DropDownList ddlLeaveCode;
        protected System.Web.UI.HtmlControls.HtmlTableRow trRemarkOption;
        protected System.Web.UI.WebControls.Label lblRemarkOption;
        protected System.Web.UI.WebControls.DropDownList ddlRemarkOption;
        protected System.Web.UI.HtmlControls.HtmlTableRow trDescription;
        protected System.Web.UI.WebControls.Label lbRemarkDesc;
        protected System.Web.UI.WebControls.Label lblEmpNo;
        /// <summary>
        /// Same rebinding rule as the leave code list: repopulating it on postback replaces the
        /// posted selection.
        /// </summary>
        protected System.Web.UI.WebControls.DropDownList ddlEmployee;
        protected System.Web.UI.WebControls.ImageButton ibtnEmpSearch;
        protected System.Web.UI.WebControls.Button btnEmpList;
        protected System.Web.UI.WebControls.ImageButton imgInfo;
        protected System.Web.UI.HtmlControls.HtmlTableRow trEmpInfo;
        protected System.Web.UI.HtmlControls.HtmlTable tblInfo;
        protected System.Web.UI.HtmlControls.HtmlTableRow trInfoWorkingDay;
        protected System.Web.UI.WebControls.Label lblTotalWorkingDayTitle;
        protected System.Web.UI.WebControls.Label lblTotalWorkingDay;
        protected System.Web.UI.HtmlControls.HtmlTableRow trBlockLeaveStatus;
        protected System.Web.UI.WebControls.Label lblBlockLeaveStatus;
        /// <summary>
        /// An unchecked CheckBox posts nothing, which ASP.NET reads as Checked = false on postback.
        /// </summary>
        protected System.Web.UI.WebControls.CheckBox chkBlockLeaveStatus;
        protected System.Web.UI.WebControls.Label lblDept;
        protected System.Web.UI.WebControls.Label txtDept;
        protected System.Web.UI.HtmlControls.HtmlTableRow trRelation;
        protected System.Web.UI.WebControls.Label lblChild;
        protected System.Web.UI.WebControls.DropDownList ddlChild;
        protected System.Web.UI.WebControls.Label lblStartDate;
        /// <summary>
        /// Plain HTML input: its Value is posted back, but it raises no server-side change event,
        /// unlike the date chooser declared next to it.
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlInputText txtStartDate;
        /// <summary>
        /// Its ValueChanged event is subscribed to wdcStartDate_ValueChanged in
        /// InitializeComponent, so the handler runs on a postback in which the chosen value
        /// changed.
        /// </summary>
        protected Lorrerex.eSolution.Controls.WebDateChooser wdcStartDate;
        protected System.Web.UI.WebControls.DropDownList ddlStartTime;
        protected System.Web.UI.WebControls.Label lblEndDate;
        /// <summary>
        /// Same pairing as the start date: the posted text input carries no change event of its
        /// own.
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlInputText txtEndDate;
        /// <summary>
        /// Its ValueChanged event is subscribed to wdcEndDate_ValueChanged in InitializeComponent,
        /// mirroring the start date chooser.
        /// </summary>
        protected Lorrerex.eSolution.Controls.WebDateChooser wdcEndDate;
        protected System.Web.UI.WebControls.DropDownList ddlEndTime;
        protected System.Web.UI.HtmlControls.HtmlTableRow trNoOfDay;
        protected System.Web.UI.WebControls.Label lblNoOfDay;
        protected System.Web.UI.WebControls.Label valNoOfDay;
        protected System.Web.UI.HtmlControls.HtmlTableRow trNoOfHour;
        protected System.Web.UI.WebControls.Label lblNoOfHour;
        protected System.Web.UI.WebControls.DropDownList ddlHour;
        protected System.Web.UI.WebControls.CheckBox chkViewDetails2;
        protected System.Web.UI.WebControls.DropDownList ddlFactor;
        protected System.Web.UI.WebControls.Label valNoOfHour;
        protected System.Web.UI.HtmlControls.HtmlTableRow trAMPM;
        protected System.Web.UI.WebControls.Label lblAMPM;
        protected System.Web.UI.WebControls.DropDownList ddlAMPM;
        protected System.Web.UI.WebControls.CheckBox chkViewDetails;
        protected System.Web.UI.HtmlControls.HtmlTableRow trShift;
        protected System.Web.UI.WebControls.Label lblShift;
        protected System.Web.UI.WebControls.DropDownList ddlShift;
        protected System.Web.UI.HtmlControls.HtmlTableRow trTimeReason;
        protected System.Web.UI.WebControls.Label lblTimeReason;
        protected System.Web.UI.WebControls.DropDownList ddlTimeReason;
        protected System.Web.UI.HtmlControls.HtmlTableRow trTime;
        protected System.Web.UI.WebControls.Label lblTime;
        protected System.Web.UI.WebControls.DropDownList ddlTimeIn;
        protected System.Web.UI.WebControls.DropDownList ddlTimeOut;
        protected System.Web.UI.HtmlControls.HtmlTableRow trCcEmpGrp;
        protected System.Web.UI.WebControls.Label lblCcEmpGrp;
        protected System.Web.UI.WebControls.CheckBox chkCcEmpGrp;
        protected System.Web.UI.WebControls.LinkButton lnkSetupEmpGrp;
        protected System.Web.UI.HtmlControls.HtmlTableRow trReference;
        protected System.Web.UI.WebControls.Label lblReference;
        protected System.Web.UI.HtmlControls.HtmlInputText txtReference;
        protected System.Web.UI.HtmlControls.HtmlTableRow trType;
        protected System.Web.UI.WebControls.Label lblType;
        protected System.Web.UI.WebControls.DropDownList ddlType;
        protected System.Web.UI.HtmlControls.HtmlTableRow trRemarks;
        protected System.Web.UI.WebControls.Label lblRemarks;
        protected System.Web.UI.HtmlControls.HtmlInputText txtRemarks;
        protected System.Web.UI.HtmlControls.HtmlTableRow trFamily;
        protected System.Web.UI.WebControls.Label lblFamily;
        protected System.Web.UI.WebControls.TextBox txtFamily;
        protected System.Web.UI.HtmlControls.HtmlTableRow trAttachment;
        protected System.Web.UI.WebControls.Label lblAttachment;
        /// <summary>
        /// The posted file is available only on the request that submits the form. ASP.NET switches
        /// the form to multipart/form-data when this control renders, and the browser does not
        /// refill a file input after a postback re-renders the page.
        /// </summary>
        protected System.Web.UI.WebControls.FileUpload fuFile;
        protected System.Web.UI.WebControls.HyperLink valAttachment1;
        protected System.Web.UI.HtmlControls.HtmlTableRow trAttachInfo;
        protected System.Web.UI.WebControls.Label lblInfo;
        protected System.Web.UI.HtmlControls.HtmlTableRow trApprovalFlow;
        protected System.Web.UI.WebControls.Label lblApprovalFlow;
        /// <summary>
        /// By default a Literal writes its Text into the page without HTML encoding, so whatever is
        /// assigned here appears in the page as markup.
        /// </summary>
        protected System.Web.UI.WebControls.Literal litApprovalFlow;
        protected System.Web.UI.HtmlControls.HtmlTableRow trAuthoriser;
        protected System.Web.UI.WebControls.Label lblAuthoriser;
        protected System.Web.UI.WebControls.DropDownList ddlAuthoriser;
        protected System.Web.UI.HtmlControls.HtmlTableRow trCDOfficer;
        protected System.Web.UI.WebControls.Label lblCoverDutyOfficer;
        protected System.Web.UI.WebControls.DropDownList ddlCDOfficer;
        protected System.Web.UI.HtmlControls.HtmlTableRow trSup1;
        protected System.Web.UI.WebControls.Label lbl1stSup;
        protected System.Web.UI.WebControls.DropDownList ddlSup1;
        /// <summary>
        /// A LinkButton posts back through client script, so it does nothing in a browser with
        /// script disabled.
        /// </summary>
        protected System.Web.UI.WebControls.LinkButton lnkSaveSup;
        protected System.Web.UI.HtmlControls.HtmlTableRow trSup2;
        protected System.Web.UI.WebControls.Label lbl2ndSup;
        protected System.Web.UI.WebControls.DropDownList ddlSup2;
        protected System.Web.UI.HtmlControls.HtmlTableRow trSup3;
        protected System.Web.UI.WebControls.Label lbl3rdSup;
        protected System.Web.UI.WebControls.DropDownList ddlSup3;
        protected System.Web.UI.HtmlControls.HtmlTableRow trSup4;
        protected System.Web.UI.WebControls.Label lbl4thSup;
        protected System.Web.UI.WebControls.DropDownList ddlSup4;
        protected System.Web.UI.HtmlControls.HtmlTableRow trSup5;
        protected System.Web.UI.WebControls.Label lbl5thSup;
        protected System.Web.UI.WebControls.DropDownList ddlSup5;
        protected System.Web.UI.HtmlControls.HtmlTableRow trLink;
        protected System.Web.UI.WebControls.Label lblLink;
        protected System.Web.UI.HtmlControls.HtmlAnchor aLink;
        protected System.Web.UI.HtmlControls.HtmlTableRow trConvertNPL;
        protected System.Web.UI.WebControls.Label lblConvertNPL;
        /// <summary>
        /// The two radio buttons exclude each other in the browser only when they share a
        /// GroupName, so read both Checked values rather than inferring one from the other.
        /// </summary>
        protected System.Web.UI.WebControls.RadioButton rbConvertNPL1;
        protected System.Web.UI.WebControls.RadioButton rbConvertNPL2;
        /// <summary>
        /// In the ASP.NET page cycle, postback data change events are raised before the Click event
        /// of the button that caused the postback.
        /// </summary>
        protected System.Web.UI.WebControls.Button btnSubmit;
        protected System.Web.UI.WebControls.Button btnCancel;
        protected System.Web.UI.WebControls.Label lblPage;
        protected System.Web.UI.WebControls.Label valPage;
        /// <summary>
        /// Labels keep their Text in view state, so values written to them survive postbacks while
        /// view state is enabled. A Label with Visible set to false renders nothing but still saves
        /// its view state, so it can carry a value between requests.
        /// </summary>
        protected System.Web.UI.WebControls.Label lblID;
        protected System.Web.UI.WebControls.Label lblMethod;
        protected System.Web.UI.WebControls.Label lblRefFlag;
        protected System.Web.UI.WebControls.Label lblMaritalStatus;
        protected System.Web.UI.WebControls.Label lblSex;
        protected System.Web.UI.WebControls.Label lblFil;
        protected System.Web.UI.WebControls.Label lblFullHalf;
        protected System.Web.UI.WebControls.Label lblConfirmationDate;
        protected System.Web.UI.WebControls.Label lblConfirmApply;
        protected System.Web.UI.WebControls.Label lblCh;
        protected System.Web.UI.WebControls.Label lblHideAmPm;
        protected System.Web.UI.WebControls.Label lblAdvOn;
        protected System.Web.UI.WebControls.Label lblValueChange;
        protected System.Web.UI.WebControls.Label lblHRAlert;
        protected System.Web.UI.WebControls.Label lblBlockLvl;
        protected System.Web.UI.WebControls.Label lblBlockLvlFixed;
        protected System.Web.UI.WebControls.Label lblAutoApproved;
        protected System.Web.UI.WebControls.Label lblCcRequired;
        protected System.Web.UI.WebControls.Label lblHiredDate;
        protected System.Web.UI.WebControls.Label lblChangeDate;
        protected System.Web.UI.WebControls.Label lblOldScheme;
        protected System.Web.UI.WebControls.Label lblDOB;
        protected System.Web.UI.WebControls.Label lblPeriodApply;
        protected System.Web.UI.WebControls.Label lblDecBalance;
        protected System.Web.UI.WebControls.Label lblNationality;
        protected System.Web.UI.WebControls.Label lblNationalityList;
        protected System.Web.UI.WebControls.Label valChild;
        protected System.Web.UI.WebControls.Label lblUnchanged;
        protected System.Web.UI.WebControls.Label lblChildMaxByEmp;
        protected System.Web.UI.WebControls.Label lblAllowCode;
        protected System.Web.UI.WebControls.Label lblCDOOn;
        protected System.Web.UI.WebControls.Label lblSuppDoc;
        protected System.Web.UI.WebControls.Label lblTerminationDate;
        protected System.Web.UI.WebControls.Label lblCountry;
        protected System.Web.UI.WebControls.Label lblUrgentDY;
        protected System.Web.UI.WebControls.Label lblMapRel;
        protected System.Web.UI.WebControls.Label lblCategory;
        protected System.Web.UI.WebControls.Label lblPH;
        protected System.Web.UI.WebControls.Label lblNoAlert;
        protected System.Web.UI.WebControls.Label lblReasonFlag;
        protected System.Web.UI.WebControls.Label lblLeaveScheme;
        protected System.Web.UI.WebControls.Label lblDay;
        protected System.Web.UI.WebControls.Label lblSupervisorList;
        protected System.Web.UI.WebControls.Label lblSupervisorList2;
        protected System.Web.UI.WebControls.Label lblSupervisorList3;
        protected System.Web.UI.WebControls.Label lblSupervisorList4;
        protected System.Web.UI.WebControls.Label lblSupervisorList5;
        protected System.Web.UI.WebControls.Label lblChildLeave;
        protected System.Web.UI.WebControls.Label lblChildSelect;
        protected System.Web.UI.WebControls.Label lblChildYear;
        protected System.Web.UI.WebControls.Label lblChildMaxNo;
        protected System.Web.UI.WebControls.Label lblChildMax;
        protected System.Web.UI.WebControls.Label lblChildNationality;
        protected System.Web.UI.WebControls.Label lblChildAgeMeth;
        protected System.Web.UI.WebControls.Label lblConsumeEnt;
        protected System.Web.UI.WebControls.Label lblHRAppr;
        protected System.Web.UI.WebControls.Label lblAdvMapValue;
        protected System.Web.UI.WebControls.Label lblN3Claim;
        protected System.Web.UI.WebControls.Label lblPayGroup;
        protected System.Web.UI.WebControls.Label lblConfirmDateApply;
        protected System.Web.UI.WebControls.Label lblSelected;
        protected System.Web.UI.WebControls.Label lblSuppDoc2;
        protected System.Web.UI.WebControls.Label lblVarBudget;
        protected System.Web.UI.WebControls.Label lblHrEmpNo;
        protected System.Web.UI.WebControls.Label lblAdvEntLv;
        protected System.Web.UI.WebControls.Label lblEntpCategory1;
        protected System.Web.UI.WebControls.Label lblEntpCategory2;
        protected System.Web.UI.WebControls.Label lblLinkHide;
        protected System.Web.UI.WebControls.Label lblIncPh;
        protected System.Web.UI.WebControls.Label lblForbidLeave;
        protected System.Web.UI.WebControls.Label lblDecYtd;
        protected System.Web.UI.WebControls.Label lblEntMethod;
        protected System.Web.UI.WebControls.Label lblHourPerDay;
        protected System.Web.UI.WebControls.Label lblMaxDayPerApp;
        protected System.Web.UI.WebControls.Label lblGroupCode;
        protected System.Web.UI.WebControls.Label lblN1Claim;
        protected System.Web.UI.WebControls.Label lblLeaveType;
        protected System.Web.UI.WebControls.Label lblAttachMand;
        protected System.Web.UI.WebControls.Label lblEmateBlock;
        protected System.Web.UI.WebControls.Label lblDayWorkPerWeek;
        protected System.Web.UI.WebControls.Label lblPrLevel;
        protected System.Web.UI.HtmlControls.HtmlTableRow trTravel;
        /// <summary>
        /// Unlike a GridView, a DataGrid does not bind itself: its rows appear after an explicit
        /// DataBind, or on postback when they are restored from view state.
        /// </summary>
        protected System.Web.UI.WebControls.DataGrid DataGrid1;
        protected System.Web.UI.HtmlControls.HtmlTableRow trTravel2;
        protected System.Web.UI.WebControls.TextBox txtTravelDestination;
        protected System.Web.UI.WebControls.TextBox txtTravelReason;
        protected System.Web.UI.WebControls.TextBox txtTravelDeparture;
        protected System.Web.UI.WebControls.TextBox txtTravelReturn;
        protected System.Web.UI.WebControls.DropDownList ddlTravelClass;
        protected System.Web.UI.WebControls.TextBox txtTravelRoute;
        protected System.Web.UI.WebControls.TextBox txtTravelTransport;
        protected System.Web.UI.WebControls.TextBox txtTravelTicket;
        protected System.Web.UI.WebControls.DropDownList ddlFlightInsurance;
        protected System.Web.UI.WebControls.DropDownList ddlCarTransfer;
        protected System.Web.UI.WebControls.TextBox txtOtherService;
        protected System.Web.UI.WebControls.TextBox txtHotelInfo;
        protected System.Web.UI.WebControls.TextBox txtAdvanceCash;
        protected System.Web.UI.WebControls.TextBox txtTravelRemark;
        protected System.Web.UI.HtmlControls.HtmlTable Table2;
        protected System.Web.UI.WebControls.Label lblSecondPage1;
        protected System.Web.UI.WebControls.Label lblSecondPage2;
        protected System.Web.UI.WebControls.Label lblSecondPage3;
        /// <summary>
        /// A RadioButtonList with no item chosen reports SelectedIndex as -1, so check that before
        /// reading SelectedItem.
        /// </summary>
        protected System.Web.UI.WebControls.RadioButtonList rblSecondPage1;
        protected System.Web.UI.WebControls.Label lblSecondPage4;
        protected System.Web.UI.WebControls.DropDownList ddlSecondPage1;
        protected System.Web.UI.WebControls.Label lblSecondPage5;
        protected System.Web.UI.WebControls.TextBox txtSecondPage1;
        protected System.Web.UI.WebControls.Label lblSecondPage6;
        protected System.Web.UI.WebControls.RadioButtonList rblSecondPage2;
        protected System.Web.UI.WebControls.Label lblSecondPage7;
        protected System.Web.UI.WebControls.TextBox txtSecondPage2;
        protected System.Web.UI.WebControls.Button btnProceed;
        protected System.Web.UI.WebControls.Button btnCancel2;
        protected System.Web.UI.WebControls.Label Label1;
        protected System.Web.UI.WebControls.Label Label3;
        protected System.Web.UI.HtmlControls.HtmlTable Table3;
        protected System.Web.UI.WebControls.Label lblThirdPage1;
        protected System.Web.UI.WebControls.Label lblThirdPage2;
        protected System.Web.UI.WebControls.Label lblThirdPage3;
        protected System.Web.UI.WebControls.Label lblThirdPage4;
        protected System.Web.UI.WebControls.Button btnAcknowledge;
        protected System.Web.UI.WebControls.Button btnCancel3;
        /// <summary>
        /// The hidden input's Value travels with every form post, and client script can change it
        /// before submit, so the server reads whatever the browser last held.
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlInputHidden hidPrompt;
        /// <summary>
        /// Modal popup from AjaxControlToolkit: it shows and hides its panel in the browser without
        /// a postback and depends on ScriptManager1 being present on the page.
        /// </summary>
        protected AjaxControlToolkit.ModalPopupExtender mpeEmpSearch;
        protected System.Web.UI.WebControls.Panel pnlEmpSearch;
        protected System.Web.UI.WebControls.Label lblSerachTitle1;
        /// <summary>
        /// HtmlGenericControl renders whatever tag the markup gives it; attributes such as src can
        /// be set server-side through its Attributes collection.
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlGenericControl ifrmEmpSearch;
        protected System.Web.UI.WebControls.Label Label2;
        protected System.Web.UI.WebControls.ImageButton imgClose;
        protected System.Web.UI.WebControls.Label lblCurMonthHead;
        /// <summary>
        /// GridView rows come from DataBind, or from view state on postback. Binding again on
        /// postback replaces those restored rows and any state they held.
        /// </summary>
        protected System.Web.UI.WebControls.GridView gvCurMonth;
        protected System.Web.UI.WebControls.Label lblServiceYearHead;
        protected System.Web.UI.WebControls.GridView gvServiceYear;
        protected System.Web.UI.WebControls.Label lblCurMonthBal;
        protected System.Web.UI.WebControls.Label lblServiceYearBal;

        /// <summary>
        /// InitializeComponent runs before base.OnInit, so dataSet11 and the date chooser
        /// subscriptions exist before Init event subscribers run. The control fields used there are
        /// already assigned because the control tree is built before Init.
        /// </summary>
        override protected void OnInit(EventArgs e)
        {
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            InitializeComponent();
            // base.OnInit raises the page's Init event; leaving it out would stop every handler
            // attached to Init from being called.
            base.OnInit(e);
        }

        #region Web Form Designer generated code
        /// <summary>
        /// Runs once per request from OnInit, so the two subscriptions are never stacked on the
        /// same page object. Fixing the DataSet's Locale to en-US makes string comparison, sorting
        /// and filter expressions in its tables behave the same whatever the server culture. If
        /// wdcStartDate or wdcEndDate is absent from the markup, the subscription throws a
        /// NullReferenceException during Init.
        /// </summary>
        private void InitializeComponent()
        {
            this.dataSet11 = new Lorrerex.eSolution.eLeave.DataSet1();
            ((System.ComponentModel.ISupportInitialize)(this.dataSet11)).BeginInit();
            // dataSet11
            this.dataSet11.DataSetName = "DataSet1";
            this.dataSet11.Locale = new System.Globalization.CultureInfo("en-US");
            this.wdcStartDate.ValueChanged += new Infragistics.WebUI.WebSchedule.WebDateChooser.ValueChangedEventHandler(this.wdcStartDate_ValueChanged);
            this.wdcEndDate.ValueChanged += new Infragistics.WebUI.WebSchedule.WebDateChooser.ValueChangedEventHandler(this.wdcEndDate_ValueChanged);

        }
        #endregion
    }
}

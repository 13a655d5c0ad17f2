/*
 * Serves a page that filters crew adjustment records by date range, plan, actual and detail
 * status, day of week, transfer option, rig, shift, crew group or individual crew, and shows them
 * in a paged grid. Page_Load opens the database connection, saves the date chooser values, and on
 * first load fills the filter lists and binds the grid. On every request it then passes hidden
 * code dropdowns to ECrewUtil.GetListOfDescFromDDL and keeps the results in fields. Each event
 * handler opens the connection, rebinds or refills, and closes it again. Paging state is kept in
 * ViewState under "PageSize" and "PageIndex", which the handlers set before calling BindData.
 */
using System;
using System.Data.OleDb;
using System.Drawing;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using Infragistics.WebUI.UltraWebGrid;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Adapter;
using Lorrerex.eSolution.eCrew.Core;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.eCrew
{
    public partial class CrewAdjustment : BasePage
    {
        protected System.Web.UI.HtmlControls.HtmlHead Head1;
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.ScriptManager ScriptManager1;
        protected System.Web.UI.UserControl SiteMapBar1;
        protected System.Web.UI.WebControls.HiddenField hidOriRowBg;
        protected System.Web.UI.WebControls.DropDownList ddlPureWorkCodes;
        protected System.Web.UI.WebControls.DropDownList ddlPureDetailCodes;
        protected System.Web.UI.WebControls.DropDownList ddlPureIsOTUTCodes;
        protected System.Web.UI.WebControls.HiddenField hidIsPostBack;
        protected System.Web.UI.WebControls.HiddenField hidOvertimeDesc;
        protected System.Web.UI.WebControls.HiddenField hidOvertimeCode;
        protected System.Web.UI.WebControls.Panel pnlBlockUI;
        protected System.Web.UI.WebControls.Image imgLoading;
        protected System.Web.UI.WebControls.Label Label1;
        protected Lorrerex.eSolution.Controls.AjaxModelPopupExtender mpeEmpSearch;
        protected System.Web.UI.WebControls.Panel pnlCrewSearch;
        protected System.Web.UI.WebControls.Label lblSerachTitle1;
        protected System.Web.UI.HtmlControls.HtmlGenericControl ifrmCrewSearch;
        protected System.Web.UI.WebControls.Label lblFromToDate;
        protected Lorrerex.eSolution.Controls.WebDateChooser wdcStartDate;
        /// <summary>
        /// Holds the start date chooser value as it stood when Page_Load ran on this request.
        /// </summary>
        protected System.Web.UI.WebControls.HiddenField hidOriStartDate;
        protected Lorrerex.eSolution.Controls.WebDateChooser wdcEndDate;
        protected System.Web.UI.WebControls.HiddenField hidOriEndDate;
        protected System.Web.UI.WebControls.Label lblPlanStatus;
        protected System.Web.UI.WebControls.DropDownList ddlPlanStatus;
        protected System.Web.UI.WebControls.Label lblActualStatus;
        protected System.Web.UI.WebControls.DropDownList ddlActualStatus;
        protected System.Web.UI.WebControls.Label lblDetailStatus;
        protected System.Web.UI.WebControls.DropDownList ddlDetailStatus;
        protected System.Web.UI.WebControls.Label lblDayOfWeek;
        protected System.Web.UI.WebControls.DropDownList ddlDayOfWeek;
        protected System.Web.UI.WebControls.Label lblTransferOptions;
        protected System.Web.UI.WebControls.RadioButtonList rbtnlTransferOptions;
        protected System.Web.UI.HtmlControls.HtmlGenericControl fsMultiFilter;
        protected System.Web.UI.WebControls.RadioButton rbtnMultiFilters;
        protected System.Web.UI.WebControls.Label lblRig;
        protected System.Web.UI.WebControls.DropDownList ddlRig;
        protected System.Web.UI.WebControls.DropDownList ddlAllRigs;
        protected System.Web.UI.WebControls.Label lblShift;
        protected System.Web.UI.WebControls.DropDownList ddlAllShift;
        protected System.Web.UI.UserControl mddlShift;
        protected System.Web.UI.WebControls.Label lblCrewGroup;
        protected System.Web.UI.WebControls.DropDownList ddlAllCrewGroup;
        protected System.Web.UI.UserControl mddlCrewGroup;
        protected System.Web.UI.HtmlControls.HtmlGenericControl fsEmpFilter;
        protected System.Web.UI.WebControls.RadioButton rbtnEmpFilter;
        protected System.Web.UI.WebControls.Label lblCrew;
        protected Lorrerex.eSolution.eCrew.UserControl.CrewList elCrew;
        protected System.Web.UI.WebControls.ImageButton ibtnCrewSearch;
        protected System.Web.UI.HtmlControls.HtmlTableRow trGridView;
        protected System.Web.UI.WebControls.Button btnSearch;
        protected System.Web.UI.WebControls.Button btnTrainingEntry;
        protected System.Web.UI.WebControls.Button btnSaveAll0;
        protected System.Web.UI.WebControls.Button btnSubmitAll0;
        protected System.Web.UI.WebControls.Button btnBackButton;
        protected System.Web.UI.WebControls.Button btnReBindGVByCrew;
        protected System.Web.UI.HtmlControls.HtmlGenericControl dvGridView;
        protected System.Web.UI.WebControls.GridView gvCrewAdj;
        protected System.Web.UI.HtmlControls.HtmlTableRow trPaging;
        protected System.Web.UI.WebControls.Label lblTotal;
        protected System.Web.UI.WebControls.Label valRecordMsg;
        protected System.Web.UI.WebControls.Label lblPageSize;
        protected System.Web.UI.WebControls.DropDownList ddlPageSize;
        protected System.Web.UI.WebControls.Button btnFirst;
        protected System.Web.UI.WebControls.Button btnPrevious;
        protected System.Web.UI.WebControls.Label lblPage;
        protected System.Web.UI.WebControls.DropDownList ddlPageIndex;
        protected System.Web.UI.WebControls.Label lblOf;
        protected System.Web.UI.WebControls.Label valPageCount;
        protected System.Web.UI.WebControls.Button btnNext;
        protected System.Web.UI.WebControls.Button btnLast;
        protected System.Web.UI.WebControls.Button btnSaveAll1;
        protected System.Web.UI.WebControls.Button btnSubmitAll1;

        protected void Page_Load(object sender, EventArgs e)
        {
            OpenDB();
            // Runs on every request, postbacks included, before any event handler. A null chooser
            // value is stored as an empty string, so ToString is never called on null.
            this.hidOriStartDate.Value = wdcStartDate.Value == null ? "" 
                                            : wdcStartDate.Value.ToString();
            this.hidOriEndDate.Value = wdcEndDate.Value == null ? "" 
                                            : wdcEndDate.Value.ToString();
            if (!IsPostBack)
            {
                InitializeControl();
                string sErrMsg = "";
                // The day-of-week list is filled for the year from GetSelectedYear. A failure
                // shows the error message but does not stop the page from loading.
                if (!WebUIUtil.FillDDLDayOfWeek(ref DbConn, ddlDayOfWeek, GetSelectedYear().ToString(), ref sErrMsg))
                {
                    MsgBox.ErrPrompt(this, sErrMsg);
                }
                // The "- ALL -" entry has an empty value and is inserted at index 0 after filling,
                // so it is always the first item. The list is then disabled here.
                ddlDayOfWeek.Items.Insert(0, new ListItem("- ALL -", ""));
                ddlDayOfWeek.Enabled = false;
                // The remaining filter fills use the connection opened at the top of Page_Load.
                FillRBTNLTransferOptions();
                FillDDLCrew();
                FillDDLRig();
                FillDDLShift();
                FillDDLPlanStatus();
                FillDDLActualStatus();
                FillDDLDetailStatus();
            }

            // Instance fields of a Page do not survive between requests. These lists are therefore
            // rebuilt on every request, not only on first load, and come after the initial fills
            // above.
            this.sActualStatusList = ECrewUtil.GetListOfDescFromDDL(this.ddlPureWorkCodes, sArrNameForActualStatus);
            this.sDetailStatusList = ECrewUtil.GetListOfDescFromDDL(this.ddlPureDetailCodes, sArrNameForDetailStatus);
            this.sIsOTUTList = ECrewUtil.GetListOfDescFromDDL(this.ddlPureIsOTUTCodes, sArrNameForIsOTUT);
            this.sRigList = ECrewUtil.GetListOfDescFromDDL(this.ddlAllRigs, sArrNameForRig);
            this.sShiftList = ECrewUtil.GetListOfDescFromDDL(this.ddlAllShift, sArrNameForShift);
            this.sCrewGroupList = ECrewUtil.GetListOfDescFromDDL(this.ddlAllCrewGroup, sArrNameForCrewGroup);


            if (!IsPostBack)
            {
                // The first bind runs after the description lists are assigned. Later binds come
                // only from the event handlers.
                BindData(true, true);
            }
            // Reset to "0" at the end of every load, whatever value the client posted.
            hidIsPostBack.Value = "0";   
            // The connection is closed here and closed again in Page_Unload, so CloseDB is called
            // twice on a normal request.
            CloseDB();
        }

        protected void Page_Unload(object sender, EventArgs e)
        {
            CloseDB();
        }

        /// <summary>
        /// Changing the day of week refills only the shift list. The grid is not rebound here.
        /// </summary>
        protected void ddlDayOfWeek_SelectedIndexChanged(object sender, EventArgs e)
        {
            OpenDB();
            FillDDLShift();
            CloseDB();
        }

        protected void ddlPageSize_SelectedIndexChanged(object sender, EventArgs e)
        {
            // SelectedValue is stored as a string. The page index is reset to 1 so the current
            // page cannot fall past the new page count. For example, page 5 of 10-row pages no
            // longer exists once the page size becomes 50 and only 120 rows remain.
            ViewState["PageSize"] = this.ddlPageSize.SelectedValue;
            ViewState["PageIndex"] = 1;
            OpenDB();
            BindData(true, false);
            CloseDB();
        }

        protected void ddlPageIndex_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Stored as the dropdown's string value, while the page-size handler stores the
            // integer 1. Code that reads "PageIndex" sees both types.
            ViewState["PageIndex"] = this.ddlPageIndex.SelectedValue;
            OpenDB();
            // Unlike the page-size and transfer-option handlers, this one passes false as the
            // first argument to BindData.
            BindData(false, false);
            CloseDB();
        }

        protected void rbtnlTransferOptions_SelectedIndexChanged(object sender, EventArgs e)
        {
            OpenDB();
            // The "PageIndex" value already in ViewState is left as it is, so the rebind uses the
            // page the user was on.
            BindData(true, false);
            CloseDB();
        }
        protected void gvCrewAdj_RowEditing(object sender, GridViewEditEventArgs e)
        {
        }
    }
}

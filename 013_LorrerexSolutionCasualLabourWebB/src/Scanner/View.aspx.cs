/*
 * Lets a signed-in scanner user look up casual labour records for one employee over a date range
 * and export them. An employee can be picked from a drop-down or typed by number, and Page_Load
 * keeps the two controls in step on postback. Search binds the handler's rows to the grid, masking
 * NRICs when HideNric is set. Export finds the report whose VALUE is CasualLabour2 and sends it as
 * Excel for the same employee and dates.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using Lorrerex.Misc;
using Lorrerex.Misc.Utils;
using static Lorrerex.Shared.Resource;
using Lorrerex.Solution.CasualLabour.Core;
using Lorrerex.Solution.CasualLabour.Items;
using Lorrerex.Solution.CasualLabour.Params;
using Lorrerex.Solution.CasualLabour.Reports;
using Lorrerex.Solution.CasualLabour.Entities;
using Lorrerex.Solution.CasualLabour.Managers;
using Lorrerex.Solution.CasualLabour.Handlers;
using Lorrerex.Solution.CasualLabour.Web.Base.Reports;
using Lorrerex.Solution.Shared.Items;
using static Lorrerex.Solution.Shared.Extensions;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Reports;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Shared.Scanner.Core;

namespace Lorrerex.Solution.CasualLabour.Web.Base.Scanner
{
    public partial class BaseView : ScannerBasePage
    {
        #region Properties
        /// <summary>
        /// Rebuilt from Emps on every read and keyed by EmpNo; EmpName A with EmpNo E01 gives the
        /// text A [ E01 ], and ToDictionary throws if two employees share an EmpNo.
        /// </summary>
        private Dictionary<string, string> Employee
        {
            get
            {
                return Emps.ToDictionary(o => o.EmpNo, o => o.EmpName + " [ " + o.EmpNo + " ]");
            }
        }
        #endregion

        #region Protected Overrides Method
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            // Partial rendering is turned off on the master's ScriptManager, so every postback
            // here, the export included, is a full page request.
            if (Master != null)
            {
                Control c = Master.FindControl("ScriptManager1");
                if (c != null)
                {
                    (c as ScriptManager).EnablePartialRendering = false;
                }
            }
        }
        #endregion

        #region Protected Events
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!(Page.IsPostBack))
            {
                InitControls();
                FillDdlEmp();
            }
            else
            {
                // These read the standard __EVENTTARGET and __EVENTARGUMENT form fields, which
                // name the control that raised the postback.
                string postEventSourceID = Request[System.Web.UI.Page.postEventSourceID] as string;
                string postEventArgumentID = Request[System.Web.UI.Page.postEventArgumentID] as string;

                // Picking from the list copies the employee number into the text box, which
                // BindData and GenerateReport read.
                if (postEventSourceID == ddlEmp.ClientID)
                {
                    txtEmp.Text = ddlEmp.SelectedValue;
                }

                if (postEventSourceID == txtEmp.ClientID)
                {
                    // A typed number is copied to the list only when it matches a known employee;
                    // otherwise the list keeps its selection and the typed text is still what
                    // searches use.
                    if (!string.IsNullOrEmpty(txtEmp.Text.Trim()) && Employee.ContainsKey(txtEmp.Text.Trim()))
                    {
                        ddlEmp.SelectedValue = txtEmp.Text.Trim();
                    }
                }
            }
        }

        protected void btnSearch_Click(object sender, EventArgs e)
        {
            BindData();
        }

        protected void btnExport_Click(object sender, EventArgs e)
        {
            GenerateReport();
        }
        #endregion

        #region Private Method

        //--------------------------------------------------------------------------------------------------------------
        // Init Controls
        //--------------------------------------------------------------------------------------------------------------
        private void InitControls()
        {
            this.SignInToken.Location = "View CasualLabour";

            // Both dates start as today in dd/MM/yyyy, the text later read back with ToDateTime.
            txtStartDate.Text = DateTime.Now.ToString("dd/MM/yyyy");
            txtEndDate.Text = DateTime.Now.ToString("dd/MM/yyyy");
        }
        //--------------------------------------------------------------------------------------------------------------
        // End Init
        //--------------------------------------------------------------------------------------------------------------

        private void FillDdlEmp()
        {
            ddlEmp.DataSource = Employee;
            ddlEmp.DataTextField = "Value";
            ddlEmp.DataValueField = "Key";
            ddlEmp.DataBind();
        }

        //--------------------------------------------------------------------------------------------------------------
        // Bind Data
        //--------------------------------------------------------------------------------------------------------------
        private void BindData()
        {
            // The query takes the employee and the range from GreaterEqualDate to LesserEqualDate,
            // and Child names CL_EVENT with EVENT_ID and ID as the linking fields.
            CasualLabourParam p = new CasualLabourParam()
            {
                Query =
                {
                    EmpNo              =  txtEmp.Text.Trim(),
                    GreaterEqualDate  =  txtStartDate.Text.ToDateTime(),
                    LesserEqualDate   =  txtEndDate.Text.ToDateTime()
                },
                OrderBy = CasualLabourParam.OrderBys.Name,
                Emp = new EmpItem(),
                Child = new ChildItem()
                {
                    TableName   = "CL_EVENT",
                    ParentField = "EVENT_ID",
                    ChildField  = "ID"
                }
            };
            CasualLabourHandler h = new CasualLabourHandler(Credential);

            DataTable dt = h.Get(p);

            foreach (DataRow item in dt.Rows)
            {
                // Masking changes the DataTable itself before binding, so the grid only receives
                // the masked NEW_IC; HideNric's text is turned into an int for Mask.
                if (!string.IsNullOrEmpty(CasualLabourToken.HideNric))
                    item["NEW_IC"] = item["NEW_IC"].ToTrim().Mask(CasualLabourToken.HideNric.ToInt());
            }

            gvCasualLabour.DataSource = dt;
            gvCasualLabour.DataBind();
        }
        //--------------------------------------------------------------------------------------------------------------
        // End Bind
        //--------------------------------------------------------------------------------------------------------------

        protected void GenerateReport()
        {
            BaseReportManager reportM   = new BaseReportManager(Credential, CasualLabourToken);
            var Reports                 = new List<string>();
            // An empty list is passed in; the first row whose VALUE is CasualLabour2 supplies the
            // report ID.
            DataTable dt                = reportM.GetReports(Reports);

            string reportId             = "";

            foreach (DataRow item in dt.Rows)
            {
                if (item["VALUE"].ToTrim() == "CasualLabour2")
                {
                    reportId = item["ID"].ToTrim();
                    break;
                }
            }

            if (!string.IsNullOrEmpty(reportId))
            {
                int i = reportId.ToInt();

                // The export reads the text boxes, not the last search results, so inputs changed
                // since the last search are exported as typed; the format is always Excel.
                Lorrerex.Solution.CasualLabour.Reports.ReportParam rp = new Lorrerex.Solution.CasualLabour.Reports.ReportParam()
                {
                    ReportId = i,
                    UserId = SignInToken.LoginId,
                    EmpNo               = txtEmp.Text.Trim(),
                    StartDate           = txtStartDate.Text.ToDateTime(),
                    EndDate             = txtEndDate.Text.ToDateTime(),
                    ReportFormat        = Lorrerex.Shared.Resource.ReportFormat.Excel
                };

                WebReportProvider wp = new WebReportProvider()
                {
                    Credential = Credential,
                    Token      = CasualLabourToken
                };

                wp.Generate(rp);
            }
            else
            {
                // Without a CasualLabour2 row the user only gets a prompt and nothing is
                // generated.
                Lorrerex.Web.Misc.MsgBoxs.MsgBox.Prompt(this, "Report is not setup.");
            }
        }
        #endregion
    }
}

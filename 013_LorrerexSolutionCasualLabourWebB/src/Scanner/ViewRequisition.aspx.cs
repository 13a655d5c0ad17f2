/*
 * Lists requisitions for one employee between two dates in gvRequisition. The first request names
 * the page on the sign-in token, sets both dates to today and fills ddlEmp. Later postbacks keep
 * ddlEmp and txtEmp on the same employee, and only btnSearch queries. BindData builds a
 * RequisitionParam ordered by name with an empty EmpItem and a CL_EVENT child item, has
 * RequisitionHandler fetch the rows, masks each NEW_IC when the HideNric setting is set, then
 * binds the table.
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
using Lorrerex.Solution.CasualLabour.Entities;
using Lorrerex.Solution.CasualLabour.Managers;
using Lorrerex.Solution.CasualLabour.Handlers;
using Lorrerex.Solution.Shared.Items;
using static Lorrerex.Solution.Shared.Extensions;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Shared.Scanner.Core;

namespace Lorrerex.Solution.CasualLabour.Web.Base.Scanner
{
    public partial class BaseViewRequisition : ScannerBasePage
    {
        #region Properties
        /// <summary>
        /// Rebuilt from Emps on each read, keyed by EmpNo with text such as "Name [ E01 ]". Two
        /// entries with the same EmpNo make ToDictionary throw.
        /// </summary>
        private Dictionary<string, string> Employee
        {
            get
            {
                return Emps.ToDictionary(o => o.EmpNo, o => o.EmpName + " [ " + o.EmpNo + " ]");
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
                // __EVENTTARGET holds the ID of the control behind an auto-postback and is empty
                // for a button click, so btnSearch skips both branches below.
                string postEventSourceID = Request[System.Web.UI.Page.postEventSourceID] as string;
                string postEventArgumentID = Request[System.Web.UI.Page.postEventArgumentID] as string;

                if (postEventSourceID == ddlEmp.ClientID)
                {
                    // Choosing from the list writes its EmpNo into txtEmp, the box BindData reads.
                    txtEmp.Text = ddlEmp.SelectedValue;
                }

                if (postEventSourceID == txtEmp.ClientID)
                {
                    // A typed number selects the list item only if Employee has it. Otherwise the
                    // list stays put, and the typed text is still what gets searched.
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
        #endregion

        #region Private Method

        //--------------------------------------------------------------------------------------------------------------
        // Init Controls
        //--------------------------------------------------------------------------------------------------------------
        private void InitControls()
        {
            // Names the page on the sign-in token, on the first request only.
            this.SignInToken.Location = "View Requisition";

            // Both dates default to today, so an untouched search starts and ends on today.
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
            // Both bounds are the dates as typed, with no day added to the end date. The name
            // order, the empty EmpItem and the CL_EVENT child item travel to RequisitionHandler as
            // set here.
            RequisitionParam p = new RequisitionParam()
            {
                Query =
                {
                    EmpNo              =  txtEmp.Text.Trim(),
                    GreaterEqualDate  =  txtStartDate.Text.ToDateTime(),
                    LesserEqualDate   =  txtEndDate.Text.ToDateTime()
                },
                OrderBy = RequisitionParam.OrderBys.Name,
                Emp = new EmpItem(),
                Child = new ChildItem()
                {
                    TableName   = "CL_EVENT"
                }
            };

            // The handler works under the page's Credential.
            RequisitionHandler h = new RequisitionHandler(Credential);

            DataTable dt = h.Get(p);

            foreach (DataRow item in dt.Rows)
            {
                // When HideNric is non-empty, each row's NEW_IC is trimmed and passed through
                // Mask, with HideNric read as an integer. An empty setting leaves the column as
                // returned. The setting is rechecked on every row although it cannot change inside
                // the loop.
                if (!string.IsNullOrEmpty(CasualLabourToken.HideNric))
                    item["NEW_IC"] = item["NEW_IC"].ToTrim().Mask(CasualLabourToken.HideNric.ToInt());
            }

            // Binding comes after the loop, so the grid receives Mask's output rather than the
            // stored NEW_IC.
            gvRequisition.DataSource = dt;
            gvRequisition.DataBind();
        }
        //--------------------------------------------------------------------------------------------------------------
        // End Bind
        //--------------------------------------------------------------------------------------------------------------
        #endregion
    }
}

/*
 * Maintains email routes, where each route is keyed by a flow group, a query and an email event
 * and carries four yes/no flags. On the first load the page fills the three selection lists. If no
 * routes exist at all, it also seeds one route for every combination that has a default approval
 * flow. Search shows the route for the chosen combination, and grid editing updates its flags. One
 * button either creates or deletes that route, depending on whether the grid shows a row. Every
 * database step runs between OpenDB and CloseDB on the shared DbConn, and BindData opens its own
 * connection, so handlers close theirs before calling it.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.Controls;
using Lorrerex.eSolution.eClaim.Core;
using Lorrerex.eSolution.eClaim.Data;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.eClaim.Business;



namespace Lorrerex.eSolution.eClaim
{
    public class EmailRouteSetup : BasePage
    {
        protected HtmlForm form1;
        protected ucPageNavigation ucPageNavigation1;
        protected HtmlGenericControl divTop;
        protected DropDownList ddlFlowGroup;
        protected DropDownList ddlQuery;
        protected DropDownList ddlEvent;
        protected Button btnSearch;
        protected GridView gvEmailRoute;
        /// <summary>
        /// BindData sets this button's CommandName to ADD or DELETE, and btnCreateRoute_Click
        /// branches on that value.
        /// </summary>
        protected TSButton btnCreateRoute;

        #region PageEvents

        /// <summary>
        /// InitializeControl runs on every request. Filling the lists and seeding happen only on
        /// the first GET, so postbacks keep the user's selections. CreateAll must follow FillDdl
        /// because it walks the items FillDdl put in the lists.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            InitializeControl();
            if (!IsPostBack)
            {
                FillDdl();
                CreateAll();
            }
        }

        #endregion

        protected void InitializeControl()
        {
            WebHelper.SetNoCache(this);
        }

        #region GridView Events

        protected void gvEmailRoute_RowEditing(object sender, GridViewEditEventArgs e)
        {
            // The GridView renders edit templates only after the edit index is set and the grid is
            // rebound.
            gvEmailRoute.EditIndex = e.NewEditIndex;
            BindData();
        }

        /// <summary>
        /// Turns the flag labels in cells 2 to 5 into display text through Helper.ReturnYesNo. Only
        /// data rows with a DataItem are touched, so header and footer rows are skipped. The null
        /// checks let a row whose template has no such label pass unchanged.
        /// </summary>
        protected void gvEmailRoute_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            var dRow = (DataRowView)e.Row.DataItem;

            if (e.Row.RowType == DataControlRowType.DataRow && dRow != null)
            {

                var lblEmailAlert = (Label)e.Row.Cells[2].FindControl("lblEmailAlert");

                if (lblEmailAlert != null)
                {
                    lblEmailAlert.Text = Helper.ReturnYesNo(lblEmailAlert.Text.Trim());
                }


                var lblRouteToApp = (Label)e.Row.Cells[3].FindControl("lblRouteToApplicant");
                if (lblRouteToApp != null)
                {
                    lblRouteToApp.Text = Helper.ReturnYesNo(lblRouteToApp.Text.Trim());
                }

                var lblRouteToPrevLevel = (Label)e.Row.Cells[4].FindControl("lblRouteToPrev");
                if (lblRouteToPrevLevel != null)
                {
                    lblRouteToPrevLevel.Text = Helper.ReturnYesNo(lblRouteToPrevLevel.Text.Trim());
                }

                var lblRouteToNextLevel = (Label)e.Row.Cells[5].FindControl("lblRouteToNext");
                if (lblRouteToNextLevel != null)
                {
                    lblRouteToNextLevel.Text = Helper.ReturnYesNo(lblRouteToNextLevel.Text.Trim());
                }

            }
        }

        protected void gvEmailRoute_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
        {
            // An edit index of -1 means no row is in edit mode, so rebinding shows every row
            // read-only.
            gvEmailRoute.EditIndex = -1;
            BindData();
        }

        /// <summary>
        /// The route ID and default flow ID come from DataKeys slots 0 and 1, and the event comes
        /// from ddlEvent rather than from the row. Each flag is read from Controls[1] of its cell,
        /// because index 0 of a template cell is normally the literal text before the checkbox.
        /// </summary>
        protected void gvEmailRoute_RowUpdating(object sender, GridViewUpdateEventArgs e)
        {
            GridViewRow grdrw = gvEmailRoute.Rows[e.RowIndex];

            var item = new EmailRouteItem
                {
                    iEmailRouteID = Extensionz.ToInt32(gvEmailRoute.DataKeys[e.RowIndex].Values[0].ToString()),
                    iDefaultFlowFID = Extensionz.ToInt32(gvEmailRoute.DataKeys[e.RowIndex].Values[1].ToString()),
                    iEventFID = Extensionz.ToInt32(ddlEvent.SelectedValue.Trim()),

                    bEmailAlert = ((CheckBox)(grdrw.Cells[2].Controls[1])).Checked,
                    bRouteToApp = ((CheckBox)(grdrw.Cells[3].Controls[1])).Checked,
                    bRouteToPrevLevel = ((CheckBox)(grdrw.Cells[4].Controls[1])).Checked,
                    bRouteToNextLevel = ((CheckBox)(grdrw.Cells[5].Controls[1])).Checked

                };

            var adapter = new EmailRouteAdapter();
            OpenDB();

            // If the update fails, the connection is closed and the row stays in edit mode, so the
            // user can retry.
            if (!adapter.Update(ref DbConn, item))
            {
                MsgBox.MsgPrompt(Page, "Error Caught : Update Record.");
                CloseDB();
                return;
            }

            CloseDB();
            MsgBox.MsgPrompt(Page, "Record Updated Successfully.");
            gvEmailRoute.EditIndex = -1;
            BindData();
        }

        protected void gvEmailRoute_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {

        }

        #endregion

        #region Functions

        /// <summary>
        /// Reads the routes matching the three current selections. When there are none, the
        /// DataTable stays null and the grid binds empty. The row count then switches the shared
        /// button: with 0 rows it becomes Create Route (ADD) with no prompt, and with 1 or more
        /// rows it becomes Delete Route (DELETE) guarded by a browser confirm.
        /// </summary>
        private void BindData()
        {
            var adapter = new EmailRouteAdapter();
            OpenDB();

            IEnumerable<EmailRouteItem> item = adapter.GetEmailRouteItem(ref DbConn, ddlFlowGroup.SelectedValue.Trim(),
                                                                         ddlQuery.SelectedValue.Trim(),
                                                                         ddlEvent.SelectedValue.Trim());
            DataTable dt = null;

            // IEnumToDt is only called on a non-empty sequence. Otherwise null is bound, which
            // renders the grid with no rows.
            if (item != null && item.Any())
            {
                dt = item.IEnumToDt();
            }

            gvEmailRoute.DataSource = dt;
            gvEmailRoute.DataBind();

            if (gvEmailRoute.Rows.Count <= 0)
            {
                btnCreateRoute.Text = "Create Route";
                btnCreateRoute.CommandName = "ADD";
                btnCreateRoute.OnClientClick = "";
            }
            else
            {
                btnCreateRoute.Text = "Delete Route";
                btnCreateRoute.CommandName = "DELETE";
                btnCreateRoute.OnClientClick = "return confirm('Are you sure you want to delete?');";
            }

            CloseDB();
        }

        /// <summary>
        /// Each list gets a blank item at index 0 after binding. That is why the handlers treat
        /// SelectedIndex &gt; 0 as a real choice. The blank items are inserted after DataBind
        /// because binding would replace items added earlier.
        /// </summary>
        private void FillDdl()
        {
            var dll = new DropDownListDataManager();

            var flowGrpAdapter = new ApprovalFlowGroupAdapter();
            var flwQryAdapter = new FlowQueryAdapter();

            OpenDB();

            ddlFlowGroup.DataSource = flowGrpAdapter.Open(ref DbConn, string.Empty);
            ddlFlowGroup.DataBind();
            ddlFlowGroup.Items.Insert(0, new ListItem("", ""));

            ddlQuery.DataSource = flwQryAdapter.Open(ref DbConn, string.Empty);
            ddlQuery.DataBind();
            ddlQuery.Items.Insert(0, new ListItem("", ""));

            // Event Category
            var dt = dll.GetDropDownListCat(ref DbConn, "EMAILEVENT", string.Empty).ToTable();
            // If no EMAILEVENT categories exist, default events are inserted and the list is read
            // again. If that insert fails, the empty table is bound.
            if (dt.Rows.Count < 1)
            {
                var evtAdapter = new EmailAlertEventsAdapter();
                if (evtAdapter.Insert(ref DbConn))
                {
                    dt = dll.GetDropDownListCat(ref DbConn, "EMAILEVENT", string.Empty).ToTable();
                }
            }

            ddlEvent.DataSource = dt;
            ddlEvent.DataBind();
            ddlEvent.Items.Insert(0, new ListItem("", ""));

            CloseDB();
        }

        #endregion

        #region Assign Headers for Routing

        /// <summary>
        /// ADD checks that the route does not already exist, then that a default flow exists, then
        /// that all three lists have a selection, and only then inserts. Any of these checks
        /// failing shows a message and stops. DELETE needs all three selections and removes the
        /// matching route.
        /// </summary>
        protected void btnCreateRoute_Click(object sender, EventArgs e)
        {
            var adapter = new EmailRouteAdapter();
            OpenDB();

            if (btnCreateRoute.CommandName == "ADD")
            {
                if (!adapter.IsRouteExist(ref DbConn, ddlEvent.SelectedValue.Trim(),
                                         ddlFlowGroup.SelectedValue.Trim(),
                                         ddlQuery.SelectedValue.Trim()))
                {

                    if (!adapter.IsDefaultFlowExist(ref DbConn, ddlFlowGroup.SelectedValue.Trim(),
                                                   ddlQuery.SelectedValue.Trim()))
                    {
                        MsgBox.MsgPrompt(Page,
                                         "Default Approval Flow for this flow group or query is not found.");
                        CloseDB();
                        return;
                    }


                    // Index 0 is the blank item added in FillDdl, so each list needs an index of
                    // at least 1.
                    if (ddlFlowGroup.SelectedIndex > 0 && ddlQuery.SelectedIndex > 0 && ddlEvent.SelectedIndex > 0)
                    {
                        if (!adapter.Insert(ref DbConn, ddlFlowGroup.SelectedValue.Trim(),
                                          ddlQuery.SelectedValue.Trim(), ddlEvent.SelectedValue.Trim()))
                        {
                            MsgBox.MsgPrompt(Page, "Error Caught : Insert Record.");
                            CloseDB();
                            return;
                        }
                    }
                    else
                    {
                        MsgBox.MsgPrompt(Page, "Flow Group, Query And Event is required.");
                        CloseDB();
                        return;
                    }
                }
                else
                {
                    MsgBox.MsgPrompt(Page, "Route Existed.");
                    CloseDB();
                    return;
                }
                // The connection is closed before BindData because BindData opens its own.
                // Rebinding then shows the new route and flips the button to Delete.
                CloseDB();
                BindData();
            }
            else
            {
                if (ddlFlowGroup.SelectedIndex > 0 && ddlQuery.SelectedIndex > 0 && ddlEvent.SelectedIndex > 0)
                {
                    if (!adapter.DeleteRoute(ref DbConn, ddlFlowGroup.SelectedValue.Trim(),
                                             ddlQuery.SelectedValue.Trim(), ddlEvent.SelectedValue.Trim()))
                    {
                        MsgBox.MsgPrompt(Page, "Error Caught : Insert Record.");
                        CloseDB();
                        return;
                    }
                }
                else
                {
                    MsgBox.MsgPrompt(Page, "Flow Group, Query And Event is required");
                    CloseDB();
                    return;
                }
                CloseDB();
                // After the delete, rebinding finds no row for the combination, so the button
                // returns to Create Route.
                BindData();
                MsgBox.MsgPrompt(Page, "Record Deleted Successfully.");
            }
        }

        protected void btnSearch_Click(object sender, EventArgs e)
        {
            // Search runs only when all three lists have a non-blank selection. Otherwise the grid
            // keeps its previous content.
            if (ddlFlowGroup.SelectedIndex > 0 && ddlQuery.SelectedIndex > 0 && ddlEvent.SelectedIndex > 0)
            {
                BindData();
            }
            else
            {
                MsgBox.MsgPrompt(Page, "Flow Group, Query And Event is required.");
            }
        }

        #endregion

        //Workaround Add email route
        private void CreateAll()
        {
            // Seeding runs only when GetAllEmailRouteItem returns null or nothing. For example, 2
            // flow groups, 3 queries and 4 events, each list with its blank item, give 3×4×5 = 60
            // iterations. Of those, 24 combinations have all values non-blank. Each of the 24 is
            // inserted only if it is absent and has a default flow.
            OpenDB();

            var adapter = new EmailRouteAdapter();

            var item = adapter.GetAllEmailRouteItem(ref DbConn);

            if (item == null || !item.Any())
            {
                foreach (ListItem flwItem in ddlFlowGroup.Items)
                {
                    foreach (ListItem qryItem in ddlQuery.Items)
                    {
                        foreach (ListItem evtItem in ddlEvent.Items)
                        {
                            var flwVal = flwItem.Value.Trim();
                            var qryVal = qryItem.Value.Trim();
                            var evtVal = evtItem.Value.Trim();

                            if (!string.IsNullOrEmpty(flwVal) && !string.IsNullOrEmpty(qryVal) &&
                                !string.IsNullOrEmpty(evtVal))
                            {
                                // The arguments go in event, flow group, query order, the same
                                // order btnCreateRoute_Click uses.
                                if (!adapter.IsRouteExist(ref DbConn, evtVal, flwVal, qryVal))
                                {

                                    if (adapter.IsDefaultFlowExist(ref DbConn, flwVal, qryVal))
                                    {
                                        adapter.Insert(ref DbConn, flwVal, qryVal, evtVal);
                                    }
                                }
                            }

                        }

                    }
                }
            }
            CloseDB();
        }
    }
}

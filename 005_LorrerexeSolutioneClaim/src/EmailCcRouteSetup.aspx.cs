/*
 * Maintains email CC routing rows in a grid, where each row links a flow group, query, claim type,
 * event and CC group. The first load reads all routes through BindData. Each edit, cancel, update,
 * delete and add handler then changes the grid state or the database and rebinds. During binding,
 * RowDataBound fills the edit-mode dropdowns from lookup tables cached in fields for the current
 * request. The static GetClaimType page method returns the claim types for a flow group chosen in
 * the browser, so client script can refill the claim type list.
 */
#region NameSpace

using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Web.Services;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.eClaim.Business;
using Lorrerex.eSolution.eClaim.Core;
using Lorrerex.eSolution.eClaim.Data;
using Lorrerex.WebUtil;

#endregion

namespace Lorrerex.eSolution.eClaim
{
    public class EmailCcRouteSetup : BasePage
    {
        #region Initialization

        /// <summary>
        /// Cell indexes of the editable columns, which must match the grid markup; cell 1 holds the
        /// delete link button that RowDataBound reads as the first control of that cell.
        /// </summary>
        private const int FlowGroupCol = 2;
        private const int QueryCol = 3;
        private const int ClaimTypeCol = 4;
        private const int EventCol = 5;
        private const int CcGroupCol = 6;

        /// <summary>
        /// Lookup tables filled lazily while the first data rows bind and reused for the remaining
        /// rows; a new page instance is created per request, so they never outlive one request.
        /// </summary>
        private DataTable dtFlowGroup;
        private DataTable dtQuery;
        private DataTable dtClaimCode;
        /// <summary>
        /// Flow group that dtClaimCode was loaded for, compared against each row to decide whether
        /// the claim type table must be reloaded.
        /// </summary>
        private string claimCodeFlowGroup;
        private DataTable dtCCGroup;

        protected HtmlForm form1;
        protected ucPageNavigation ucPageNavigation1;
        protected ScriptManager ScriptManager1;
        protected HtmlGenericControl divTop;
        protected GridView gvEmailCcRoute;
        protected Lorrerex.eSolution.Controls.TSButton btnAddRow;

        #endregion

        #region General Event	

        protected void Page_Load(object sender, EventArgs e)
        {
            // Binding happens only on the first request; on postbacks the grid is restored from
            // view state, and the row handlers rebind themselves after changing the edit index or
            // the data.
            if (!IsPostBack)
            {
                this.BindData();
            }

            // Runs on every request, so postback responses are also marked as not cacheable.
            this.InitializeControl();
        }

        protected void Page_Unload(object sender, EventArgs e)
        { }

        protected void InitializeControl()
        {
            WebHelper.SetNoCache(this);
        }
        #endregion

        #region Datagrid Event

        protected void gvEmailCcRoute_RowEditing(object sender, GridViewEditEventArgs e)
        {
            // The edit index must be set before rebinding so RowDataBound sees EditIndex above -1
            // and builds the dropdowns.
            this.gvEmailCcRoute.EditIndex = e.NewEditIndex;
            this.BindData();
        }

        protected void gvEmailCcRoute_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                LinkButton linkBtn = ((LinkButton)e.Row.Cells[1].Controls[0]);
                // The browser confirm returns false when the user cancels, which stops the delete
                // postback from being sent.
                linkBtn.OnClientClick = "return confirm('Are you sure you want to delete?');";

                DataRowView row = (DataRowView)e.Row.DataItem;
                DropDownListDataManager listManager = new DropDownListDataManager();

                // The lookup calls below take DbConn by reference, so the connection is opened
                // before them and closed at the end of this data row.
                this.OpenDB();
                if (this.dtFlowGroup == null)
                {
                    this.dtFlowGroup = Helper.TrimDt(listManager.GetDropDownListCat(ref this.DbConn, "FLOW_GROUP", string.Empty).Table);
                }

                if (this.dtQuery == null)
                {
                    this.dtQuery = Helper.TrimDt(listManager.GetDropDownListCat(ref this.DbConn, "QUERY", string.Empty).Table);
                }

                // The claim type table is loaded for a row's flow group and reused by later rows
                // only while their flow group is the same; a different flow group reloads it.
                if ((this.dtClaimCode == null || this.claimCodeFlowGroup != row["FLOW_GROUP"].ToString().Trim()) && !string.IsNullOrEmpty(row["FLOW_GROUP"].ToString().Trim()))
                {
                    ClaimSettingsAdapter adapter = new ClaimSettingsAdapter();
                    this.dtClaimCode = Helper.TrimDt(adapter.GetClaimType(ref this.DbConn, row["FLOW_GROUP"].ToString().Trim()));
                    this.claimCodeFlowGroup = row["FLOW_GROUP"].ToString().Trim();
                }

                if (this.dtCCGroup == null)
                {
                    this.dtCCGroup = Helper.TrimDt(listManager.GetDropDownListCat(ref this.DbConn, "EMAIL_CC", string.Empty).Table);
                }

                // This checks only that some row is in edit mode; rows whose template lacks a
                // control get null from FindControl and are skipped by the null checks.
                if (this.gvEmailCcRoute.EditIndex > -1)
                {
                    DropDownList ddlFlowGroup = (DropDownList)e.Row.Cells[FlowGroupCol].FindControl("ddlFlowGroup");
                    if (ddlFlowGroup != null)
                    {
                        // Wires the client-side OnChange function to this dropdown and passes its
                        // ClientID.
                        ddlFlowGroup.Attributes.Add("OnChange", "javascript:OnChange('" + ddlFlowGroup.ClientID + "');");
                        ddlFlowGroup.DataSource = this.dtFlowGroup;
                        ddlFlowGroup.DataBind();
                        // The blank item is inserted after DataBind so the bind does not clear it;
                        // leaving it selected yields an empty value that RowUpdating rejects.
                        ddlFlowGroup.Items.Insert(0, new ListItem(string.Empty, string.Empty));

                        if (!string.IsNullOrEmpty(row["FLOW_GROUP"].ToString().Trim()))
                        {
                            ControlUtil.SelectByValue(ddlFlowGroup, row["FLOW_GROUP"].ToString().Trim());
                        }
                    }

                    DropDownList ddlQuery = (DropDownList)e.Row.Cells[QueryCol].FindControl("ddlQuery");
                    if (ddlQuery != null)
                    {
                        ddlQuery.DataSource = this.dtQuery;
                        ddlQuery.DataBind();
                        ddlQuery.Items.Insert(0, new ListItem(string.Empty, string.Empty));

                        if (!string.IsNullOrEmpty(row["QUERY"].ToString().Trim()))
                        {
                            ControlUtil.SelectByValue(ddlQuery, row["QUERY"].ToString().Trim());
                        }
                    }

                    DropDownList ddlClaimType = (DropDownList)e.Row.Cells[ClaimTypeCol].FindControl("ddlClaimType");
                    // The list is filled only when the row already has a claim code, using the
                    // table loaded above for this row's flow group; ALL goes at the top as the
                    // catch-all choice.
                    if (ddlClaimType != null && !string.IsNullOrEmpty(row["CLAIM_CODE"].ToString().Trim()))
                    {
                        ddlClaimType.DataSource = this.dtClaimCode;
                        ddlClaimType.DataBind();
                        ddlClaimType.Items.Insert(0, new ListItem("All", "ALL"));
                        ControlUtil.SelectByValue(ddlClaimType, row["CLAIM_CODE"].ToString().Trim());
                    }

                    Label lblClaimDesc = (Label)e.Row.Cells[ClaimTypeCol].FindControl("lblClaimDesc");
                    // A stored code of ALL, in any case, has no entry in the claim type table, so
                    // its description is set to All by hand.
                    if (lblClaimDesc != null && !string.IsNullOrEmpty(row["CLAIM_CODE"].ToString()) && row["CLAIM_CODE"].ToString().EqualsIgnoreCase("ALL"))
                    {
                        lblClaimDesc.Text = "All";
                    }

                    DropDownList ddlEvent = (DropDownList)e.Row.Cells[EventCol].FindControl("ddlEvent");
                    if (ddlEvent != null)
                    {
                        // The event list comes from the enum values, and BOTH is added at the top;
                        // RowUpdating turns a BOTH choice into one route per enum value.
                        WebHelper.FillDropDownWithEnum(ddlEvent, typeof(EmailCcEvent));
                        ddlEvent.Items.Insert(0, new ListItem("Both", "BOTH"));

                        if (!string.IsNullOrEmpty(row["EVENT"].ToString().Trim()))
                        {
                            ControlUtil.SelectByValue(ddlEvent, row["EVENT"].ToString().Trim());
                        }
                    }

                    Label lblEvent = (Label)e.Row.Cells[EventCol].FindControl("lblEvent");
                    if (lblEvent != null)
                    {
                        // The label holds the stored numeric event, which BindEvent replaces with
                        // a display name.
                        this.BindEvent(lblEvent);
                    }

                    DropDownList ddlCcGroup = (DropDownList)e.Row.Cells[CcGroupCol].FindControl("ddlCcGroup");
                    if (ddlCcGroup != null)
                    {
                        ddlCcGroup.DataSource = this.dtCCGroup;
                        ddlCcGroup.DataBind();
                        ddlCcGroup.Items.Insert(0, new ListItem(string.Empty, string.Empty));

                        if (!string.IsNullOrEmpty(row["CC_GROUP_ID"].ToString().Trim()))
                        {
                            ControlUtil.SelectByValue(ddlCcGroup, row["CC_GROUP_ID"].ToString().Trim());
                        }
                    }
                }
                else
                {
                    // Rows not being edited still convert the numeric event and the ALL claim code
                    // into display text.
                    Label lblEvent = (Label)e.Row.Cells[EventCol].FindControl("lblEvent");
                    if (lblEvent != null)
                    {
                        this.BindEvent(lblEvent);
                    }

                    Label lblClaimDesc = (Label)e.Row.Cells[ClaimTypeCol].FindControl("lblClaimDesc");
                    if (!string.IsNullOrEmpty(row["CLAIM_CODE"].ToString()) && row["CLAIM_CODE"].ToString().EqualsIgnoreCase("ALL"))
                    {
                        lblClaimDesc.Text = "All";
                    }
                }

                this.CloseDB();
            }
        }

        protected void gvEmailCcRoute_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
        {
            // An edit index of -1 leaves edit mode, so the rebind shows every row read-only and
            // nothing is saved.
            this.gvEmailCcRoute.EditIndex = -1;
            this.BindData();
        }

        protected void gvEmailCcRoute_RowUpdating(object sender, GridViewUpdateEventArgs e)
        {
            GridViewRow row = gvEmailCcRoute.Rows[e.RowIndex];

            EmailCcRouteAdapter adapterCcList = new EmailCcRouteAdapter();
            EmailCCGroupDetailAdapter adapter = new EmailCCGroupDetailAdapter();
            this.OpenDB();

            // The first data key is the route ID, which the update targets.
            int id = gvEmailCcRoute.DataKeys[e.RowIndex].Values[0].ToInt32();
            // The posted form value, looked up by the control's UniqueID, is used first because it
            // holds whatever option the browser submitted, even if client script replaced the list
            // items. The server-side SelectedValue is used only when that field is absent from the
            // request.
            string claimCode = Request[row.Cells[ClaimTypeCol].Controls[1].UniqueID] ?? ((DropDownList)row.Cells[ClaimTypeCol].Controls[1]).SelectedValue.Trim();
            string flowGroup = ((DropDownList)row.Cells[FlowGroupCol].Controls[1]).SelectedValue.Trim();
            string query = ((DropDownList)row.Cells[QueryCol].Controls[1]).SelectedValue.Trim();
            string sEvent = ((DropDownList)row.Cells[EventCol].Controls[1]).SelectedValue.Trim();
            string ccGroup = ((DropDownList)row.Cells[CcGroupCol].Controls[1]).SelectedValue.Trim();

            // The required values are checked in order. The first blank one shows a prompt, closes
            // the connection and returns before any write.
            if (string.IsNullOrEmpty(claimCode))
            {
                MsgBox.MsgPrompt(this.Page, "Flow Group is not selected.");
                this.CloseDB();
                return;
            }

            if (string.IsNullOrEmpty(flowGroup))
            {
                MsgBox.MsgPrompt(this.Page, "Flow Group is not selected.");
                this.CloseDB();
                return;
            }

            if (string.IsNullOrEmpty(query))
            {
                MsgBox.MsgPrompt(this.Page, "Query is not selected.");
                this.CloseDB();
                return;
            }

            if (string.IsNullOrEmpty(sEvent))
            {
                MsgBox.MsgPrompt(this.Page, "Event is not selected.");
                this.CloseDB();
                return;
            }

            if (string.IsNullOrEmpty(ccGroup))
            {
                MsgBox.MsgPrompt(this.Page, "CC Group is not selected.");
                this.CloseDB();
                return;
            }

            // The chosen CC group must resolve to detail entries. A null result, or any entry with
            // a blank address, stops the update.
            IEnumerable<EmailCCGroupDetailItem> ccGroupList = adapter.GetEmailCcGroup(ref this.DbConn, string.Empty, ccGroup, string.Empty);
            if (ccGroupList == null)
            {
                MsgBox.MsgPrompt(this.Page, "CC Group is not setup with any email address.");
                this.CloseDB();
                return;
            }

            if (ccGroupList.Any(grp => string.IsNullOrEmpty(grp.CcEmailAddr.Trim())))
            {
                MsgBox.MsgPrompt(this.Page, "CC Group email address is blank.");
                this.CloseDB();
                return;
            }

            // For BOTH, the first enum value updates the existing route and keeps its ID. Each
            // later value inserts a new route with no ID. For example, with enum values 1 and 2,
            // route 7 becomes event 1 and a new route with event 2 is added. If a later step
            // fails, the return comes after the earlier update was already sent.
            if (sEvent.Equals("BOTH"))
            {
                int i = 0;
                foreach (int item in Enum.GetValues(typeof(EmailCcEvent)))
                {
                    if (i == 0)
                    {
                        // update
                        EmailCcRouteItem ccUpdateItem = new EmailCcRouteItem
                        {
                            Flow_Group = flowGroup,
                            Query = query,
                            Claim_Code = claimCode,
                            Event = item.ToString(CultureInfo.InvariantCulture),
                            Cc_Group_Id = ccGroup,
                            ID = id
                        };

                        // A true result means a matching route already exists, so the update stops
                        // with a prompt before writing.
                        if (adapterCcList.CheckCcList(ref this.DbConn, ccUpdateItem))
                        {
                            MsgBox.MsgPrompt(this.Page, "Record exists.");
                            this.CloseDB();
                            return;
                        }

                        if (!adapterCcList.Update(ref this.DbConn, ccUpdateItem))
                        {
                            MsgBox.MsgPrompt(this.Page, "Error Caught : Update Record.");
                            this.CloseDB();
                            return;
                        }
                    }
                    else
                    {
                        // insert
                        EmailCcRouteItem ccInsertItem = new EmailCcRouteItem
                        {
                            Flow_Group = flowGroup,
                            Query = query,
                            Claim_Code = claimCode,
                            Event = item.ToString(CultureInfo.InvariantCulture),
                            Cc_Group_Id = ccGroup
                        };

                        if (adapterCcList.CheckCcList(ref this.DbConn, ccInsertItem))
                        {
                            MsgBox.MsgPrompt(this.Page, "Record exists.");
                            this.CloseDB();
                            return;
                        }

                        if (!adapterCcList.Insert(ref this.DbConn, ccInsertItem))
                        {
                            MsgBox.MsgPrompt(this.Page, "Error Caught : Update Record.");
                            this.CloseDB();
                            return;
                        }
                    }

                    i++;
                }
            }
            else
            {
                // A single chosen event only updates the existing route and inserts nothing.
                EmailCcRouteItem ccItem = new EmailCcRouteItem
                {
                    Flow_Group = flowGroup,
                    Query = query,
                    Claim_Code = claimCode,
                    Event = sEvent,
                    Cc_Group_Id = ccGroup,
                    ID = id
                };

                if (adapterCcList.CheckCcList(ref this.DbConn, ccItem))
                {
                    MsgBox.MsgPrompt(this.Page, "Record exists.");
                    this.CloseDB();
                    return;
                }

                if (!adapterCcList.Update(ref this.DbConn, ccItem))
                {
                    MsgBox.MsgPrompt(this.Page, "Error Caught : Update Record.");
                    this.CloseDB();
                    return;
                }
            }

            // On success the grid leaves edit mode and is rebound so the saved values show
            // read-only.
            MsgBox.MsgPrompt(this.Page, "Record Updated Successfully.");

            this.gvEmailCcRoute.EditIndex = -1;
            this.BindData();
            this.CloseDB();
        }

        protected void gvEmailCcRoute_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
            // The route ID is read as text from the first data key; a blank key skips the delete
            // entirely.
            string id = this.gvEmailCcRoute.DataKeys[e.RowIndex].Values[0].ToString();
            if (!string.IsNullOrEmpty(id))
            {
                EmailCcRouteAdapter adapter = new EmailCcRouteAdapter();
                this.OpenDB();

                if (!adapter.Delete(ref this.DbConn, id))
                {
                    MsgBox.MsgPrompt(this.Page, "Error Caught : Delete Record.");
                    this.CloseDB();
                    return;
                }

                MsgBox.MsgPrompt(this.Page, "Record Deleted Successfully.");
                this.CloseDB();

                // The rebind comes after CloseDB because BindData opens and closes its own
                // connection.
                this.BindData();
            }
        }

        #endregion

        #region Method

        /// <summary>
        /// Loads every route with a default parameter object, since no filter fields are set here.
        /// The list is converted to a DataTable because RowDataBound casts each DataItem to
        /// DataRowView. A null or empty list binds null, so the grid shows its empty state.
        /// </summary>
        private void BindData()
        {
            this.OpenDB();

            EmailCcRouteAdapter adapter = new EmailCcRouteAdapter();
            EmailCcRouteAdapter.Parameter param = new EmailCcRouteAdapter.Parameter();
            IEnumerable<EmailCcRouteItem> list = adapter.GetEmailCcRoute(ref this.DbConn, param);

            DataTable dt = null;
            if (list != null && list.Any())
            {
                dt = list.IEnumToDt();
            }

            this.gvEmailCcRoute.DataSource = dt;
            this.gvEmailCcRoute.DataBind();

            this.CloseDB();
        }

        protected void btnAddRow_Click(object sender, EventArgs e)
        {
            EmailCcRouteAdapter adapter = new EmailCcRouteAdapter();
            this.OpenDB();
            // Insert is called with only the connection and creates a new route. The grid then
            // leaves edit mode and is rebound so the new row appears.
            if (adapter.Insert(ref this.DbConn))
            {
                this.gvEmailCcRoute.EditIndex = -1;
                this.BindData();
                MsgBox.MsgPrompt(this.Page, "Record Added Successfully.");
            }
            else
            {
                MsgBox.MsgPrompt(this.Page, "Error Caught : Insert Record.");
            }

            this.CloseDB();
        }

        /// <summary>
        /// The label text must be the numeric event value. For example, "1" maps to the name of the
        /// enum member whose value is 1, and that name is then passed to ConvertEnum for display. A
        /// blank label is left unchanged.
        /// </summary>
        public void BindEvent(Label lblEvent)
        {
            if (lblEvent != null && !string.IsNullOrEmpty(lblEvent.Text))
            {
                string eventName = Enum.GetName(typeof(EmailCcEvent), lblEvent.Text.ToInt32());
                lblEvent.Text = WebHelper.ConvertEnum(eventName);
            }
        }

        /// <summary>
        /// A static page method reachable from client script. EnableSession is needed because the
        /// connection token is read from the session.
        /// </summary>
        [WebMethod(EnableSession = true)]
        public static List<CodeCategoryItem> GetClaimType(string sFlowGroup, string sClientId)
        {
            DataTable dtCode = null;

            if (!string.IsNullOrEmpty(sFlowGroup))
            {
                DbConnect dbConn = new DbConnect();
                // The connection is opened with the DbToken stored in the session, because a
                // static method has no page connection to use.
                dbConn.OpenConnection(System.Web.HttpContext.Current.Session["DbToken"] as DbToken);

                ClaimSettingsAdapter adapter = new ClaimSettingsAdapter();
                dtCode = adapter.GetClaimType(ref dbConn, sFlowGroup.Trim());
                dbConn.CloseConnection();
            }

            // When claim types exist, the result starts with a row whose CODE is sClientId and
            // whose DESC is empty, then an ALL / All row, then the claim types. For example, types
            // A and B give sClientId, ALL, A, B.
            if (dtCode != null && dtCode.Rows.Count > 0)
            {
                DataRow drCodeBlank = dtCode.NewRow();
                drCodeBlank["CODE"] = sClientId;
                dtCode.Rows.InsertAt(drCodeBlank, 0);

                DataRow drCodeAll = dtCode.NewRow();
                drCodeAll["CODE"] = "ALL";
                drCodeAll["DESC"] = "All";
                dtCode.Rows.InsertAt(drCodeAll, 1);

                // Trimming runs after the extra rows are inserted, so it covers them as well.
                Helper.TrimDt(dtCode);
            }
            else
            {
                // With no flow group or no claim types, the result is a table with only a CODE
                // column and a single sClientId row, so that item carries no description.
                DataColumn codeColumn = new DataColumn("CODE");

                dtCode = new DataTable();
                dtCode.Columns.Add(codeColumn);

                DataRow drCodeBlank = dtCode.NewRow();
                drCodeBlank["CODE"] = sClientId;
                dtCode.Rows.InsertAt(drCodeBlank, 0);
            }

            // Each table row is mapped to a CodeCategoryItem, and the list is serialized back to
            // the caller.
            return dtCode.ToList<CodeCategoryItem>();
        }

        #endregion
    }
}

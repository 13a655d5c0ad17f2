/*
 * Serves as the shared base for casual-labour web pages, giving them the session's casual-labour
 * token, a lazily built handler and route manager, and grid helpers. GetToken rebuilds the user's
 * supervisor roles from approval and approval-group queries when either supervisor setting on the
 * token is filled in, and caches the result on the page instance. Grid row-binding code uses
 * GetField and GetText to read cell values, and GetRoute to filter approval rows by LINK_ID and
 * show approval status through the one shared RouteManager. The supervisor flags and the
 * rate-detail dropdown filler read token settings and the rate-detail table.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.Misc;
using Lorrerex.Solution.CasualLabour.Handlers;
using Lorrerex.Solution.CasualLabour.Managers.Approval;
using Lorrerex.Solution.CasualLabour.Params;
using Lorrerex.Solution.CasualLabour.Tokens;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Managers.Approval;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Web.Base.Controls;
using Lorrerex.Web.Controls;
using Lorrerex.Web.Controls.GridViewTemplate;
using BaseHandler = Lorrerex.Solution.CasualLabour.Handlers.BaseHandler;
using RouteManager = Lorrerex.Solution.CasualLabour.Managers.Approval.RouteManager;
using RouteItem = Lorrerex.Solution.Shared.Managers.Approval.RouteItem;

namespace Lorrerex.Solution.CasualLabour.Web.Base.Core
{
    public class BasePage : Solution.Web.Base.BasePage
    {
        /// <summary>
        /// Per-page caches, built on first use; each new page instance starts with all three empty.
        /// </summary>
        private BaseHandler _handler;
        /// <summary>
        /// Holds only the rebuilt token; when neither supervisor setting is set, nothing is cached
        /// and the session token is returned on every call.
        /// </summary>
        private CasualLabourToken _getToken;
        private RouteManager _routeManager;

        public CasualLabourToken CasualLabourToken
        {
            get
            {
                // Read from session on each access, so a token replaced in session is seen
                // immediately; with no token stored this returns null.
                if (HttpContext.Current.Session["CasualLabourToken"] != null)
                    return (CasualLabourToken)HttpContext.Current.Session["CasualLabourToken"];
                return null;
            }
        }

        protected BaseHandler Handler
        {
            // Built once from the credential and the token as they are at first access; a token
            // changed later in the request is not passed to this handler.
            get { return _handler ?? (_handler = new BaseHandler(Credential, CasualLabourToken)); }
        }

        protected RouteManager RouteManager
        {
            get
            {
                if (_routeManager != null)
                    return _routeManager;
                _routeManager = new RouteManager(Credential);
                return _routeManager;
            }
        }

        protected CasualLabourToken GetToken
        {
            get
            {
                if (_getToken != null)
                    return _getToken;

                // Roles are rebuilt only when at least one supervisor setting is filled in;
                // otherwise the session token is used unchanged.
                if (!string.IsNullOrEmpty(CasualLabourToken.SupCreateEvent) ||
                    !string.IsNullOrEmpty(CasualLabourToken.SupSubmitCasualLabour))
                {
                    // Works on a deep clone so the role edits below do not change the token held
                    // in session.
                    var eLeaveToken = CasualLabourToken.DeepClone();
                    var approver = new List<RoleItem>();
                    var hasSuper = false;
                    var groupCode = new List<string>();
                    var level = new List<string>();
                   
                    #region Supervisor and Manager
                    
                    var approvalHandler = new ApprovalHandler(Credential);
                    var approvalParam = new ApprovalParam()
                    {
                        Emp = new EmpItem() {TerminationDate = Credential.TerminatedDate},
                        Query =
                        {
                            Module = "CasualLabour",
                            SupNo = Credential.EmpNo,
                            StandIn = -1
                        }
                    };
                    // This first query, with StandIn -1, only sets hasSuper, and hasSuper is reset
                    // before it is read again.
                    DataTable dt = approvalHandler.Get(approvalParam);
                    if (dt.Rows.Count > 0)
                    {
                        hasSuper = true;
                    }
                    approvalParam.Query.StandIn = null;
                    approvalParam.Query.GreaterEqualStandIn = 1;
                    dt = approvalHandler.Get(approvalParam);
                    if (dt.Rows.Count > 0)
                    {  
                        // Collects distinct LEVEL values; rows with levels 2, 1, 2 give a Level of
                        // "2,1" on the "ssup" role.
                        foreach (DataRow dr in dt.Rows)
                        {
                            string dLevel = dr["LEVEL"].ToTrim();
                            if (!level.Contains(dLevel))
                                level.Add(dLevel);
                        }
                        approver.Add(new RoleItem()
                        {
                            RoleCode = "ssup",
                            Description = "Supervisor",
                            FlowType = "casualLabour",
                            Level = string.Join(",", level)
                        });
                    }

                    #endregion
                    #region Super user
                    // Reset so the "sup" role for the casualLabour flow depends only on the group
                    // query below.
                    hasSuper = false;
                    level.Clear();
                    var approvalGroupHandler = new ApprovalGroupHandler(Credential);
                    var approvalGroupParam = new ApprovalGroupParam()
                    {
                        Query =
                        {
                            Module = "CasualLabour",
                            SupNo = Credential.EmpNo,
                            Flow = "casualLabour"
                        }
                    };
                    // Each returned row is one approval group: CODE goes into GroupCode and
                    // distinct LEVEL values into Level.
                    dt = approvalGroupHandler.Get(approvalGroupParam);
                    if (dt.Rows.Count > 0)
                    {
                        hasSuper = true;

                        foreach (DataRow dr in dt.Rows)
                        {
                            // Only groups whose LEVEL is listed in the token's
                            // SupSubmitCasualLabour setting count. If the setting is empty, every
                            // group counts. A
                            // row outside the list is skipped, yet hasSuper is already true, so a
                            // "sup" role can still be added with empty GroupCode and Level.
                            if (string.IsNullOrEmpty(CasualLabourToken.SupSubmitCasualLabour) ||
                                CasualLabourToken.SupSubmitCasualLabour.Split(',').Contains(dr["LEVEL"].ToTrim()))
                            {
                                // For rows A/level 1, B/level 2, C/level 1 with
                                // SupSubmitCasualLabour "1", this gives GroupCode "A,C" and Level
                                // "1".
                                groupCode.Add(dr["CODE"].ToTrim());

                                string dLevel = dr["LEVEL"].ToTrim();
                                if (!level.Contains(dLevel))
                                    level.Add(dLevel);
                            }
                        }
                    }
                    if (hasSuper)
                    {
                        approver.Add(new RoleItem()
                        {
                            RoleCode = "sup",
                            Description = "Supervisor",
                            FlowType = "casualLabour",
                            GroupCode = string.Join(",", groupCode),
                            Level = string.Join(",", level)
                        });
                    }

                    //Check Create Event
                    hasSuper = false;
                    // Lists are cleared so the event role does not inherit the casualLabour
                    // groups; the query param keeps its module and supervisor and changes only
                    // Flow.
                    groupCode.Clear();
                    level.Clear();
                    approvalGroupParam.Query.Flow = "event";
                    dt = approvalGroupHandler.Get(approvalGroupParam);
                    if (dt.Rows.Count > 0)
                    {
                        hasSuper = true;
                        foreach (DataRow dr in dt.Rows)
                        {
                            // Same filter for event creation, using SupCreateEvent. If that
                            // setting is empty, every group counts.
                            if (string.IsNullOrEmpty(CasualLabourToken.SupCreateEvent) ||
                                CasualLabourToken.SupCreateEvent.Split(',').Contains(dr["LEVEL"].ToTrim()))
                            {
                                groupCode.Add(dr["CODE"].ToTrim());

                                string dLevel = dr["LEVEL"].ToTrim();
                                if (!level.Contains(dLevel))
                                    level.Add(dLevel);
                            }
                        }
                    }
                    if (hasSuper)
                    {
                        approver.Add(new RoleItem()
                        {
                            RoleCode = "sup",
                            Description = "Supervisor",
                            FlowType = "event",
                            GroupCode = string.Join(",", groupCode),
                            Level = string.Join(",", level)
                        });
                    }

                    #endregion
                    // Any "sup" roles already on the token are replaced by the ones built here;
                    // roles with other codes, including any existing "ssup", stay.
                    eLeaveToken.Role.UserRoles.RemoveAll(o => o.RoleCode == "sup");
                    eLeaveToken.Role.UserRoles.AddRange(approver);
                    _getToken = eLeaveToken;
                    return _getToken;
                }

                return CasualLabourToken;
            }
        }

        protected override void OnInit(EventArgs e)
        {
            // Set before base.OnInit so the module is already in place when the base page's init
            // runs.
            SignInToken.Module = "CasualLabour";
            base.OnInit(e);
        }

        public List<MapFieldItem> GetGrouping(string page = "")
        {
            // Always asks for the CasualLabour module with the final flag true; page narrows the
            // grouping and defaults to empty.
            return Handler.GetGrouping(CasualLabourToken, "CasualLabour", page, true);
        }

        protected string GetField(object column)
        {
            // Returns the bound field name for a grid column, or an empty string for any other
            // column type or a template that is not a GvBaseTemplate.
            string field = string.Empty;
            if (column is TemplateField)
            {
                if (((TemplateField)column).ItemTemplate is GvBaseTemplate)
                {
                    field = (((TemplateField)column).ItemTemplate as GvBaseTemplate).FieldName;
                }
            }
            else if (column is DataColumn)
            {
                field = ((DataColumn)column).ColumnName;
            }
            return field;
        }

        protected string GetText(GridViewRowEventArgs e, string field)
        {
            // Reads the field from the row's DataRowView, so the grid must be bound to a DataTable
            // or DataView.
            if (((DataRowView)(e.Row.DataItem)).Row[field] == null)
                return string.Empty;
            
            // Checked before the TIME name test, so a DateTime column named like "SUBMIT_TIME" is
            // still shown as a dd/MM/yyyy date.
            if (((DataRowView)(e.Row.DataItem)).Row[field] is DateTime)
            {
                return ((DataRowView)(e.Row.DataItem)).Row[field].ToDateTime().ToString("dd/MM/yyyy");
            }

            if (field.Contains("TIME"))
            {
                // Fields whose name contains TIME are shown as two-digit hours and minutes, so 8
                // hours 5 minutes gives "08:05"; a value that yields no time gives an empty
                // string.
                var ts = ((DataRowView)(e.Row.DataItem)).Row[field].ToTimeNull();
                return ts.HasValue ? ts.ToTime().ToString(@"hh\:mm") : "";
            }

            return ((DataRowView)(e.Row.DataItem)).Row[field].ToTrim();
        }

        protected void GetRoute(GridViewRowEventArgs e, string field, string flow, DataTable dt)
        {
            // The row must carry ID and STATUS columns; ID becomes the transaction id the
            // approvals are matched on.
            var id = ((DataRowView)(e.Row.DataItem)).Row["ID"].ToTrim();
            var status = ((DataRowView)(e.Row.DataItem)).Row["STATUS"].ToTrim();
            var routeItem = new RouteItem()
            {
                Module = "CasualLabour",
                FlowType = flow,
                TransId = id.ToInt(),
                Role = Credential.Role
            };
            // The page shares one RouteManager, so each row overwrites the route item and
            // approvers left by the previous row.
            RouteManager.RouteItem = routeItem;

            DataTable approvals = null;
            // With no approval table passed in, nothing is rendered for the row.
            if (dt != null)
            {
                var expression = "";
                // For TransId 15 the filter is " LINK_ID = 15"; if ID does not convert, the filter
                // stays empty and Select returns every row.
                if (routeItem.TransId.HasValue)
                    expression = " LINK_ID = " + routeItem.TransId;

                var approvalsRow = dt.Select(expression);
                // When no rows match, approvals stays null and that null is what
                // InitRouteApprovers receives.
                if (approvalsRow.Any())
                    approvals = approvalsRow.CopyToDataTable();
                else
                {
                    approvalsRow = dt.Select(expression);
                    if (approvalsRow.Any())
                        approvals = approvalsRow.CopyToDataTable();
                }

                if (field == "ROUTE" || field == "ACTUAL_ROUTE")
                {
                    RouteManager.InitRouteApprovers(approvals);

                    // Each row gets its own control, with an ID made unique by the row id;
                    // ACTUAL_ROUTE switches it to the actual flow instead of the planned route.
                    var apprStatus = (BaseApprovalStatus)Page.LoadControl("~/Controls/ApprovalStatus/ApprovalStatus.ascx");
                    apprStatus.ID = "apprStatus" + id;
                    apprStatus.IsUsedInGrid = true;
                    apprStatus.IsShowActualFlow = field == "ACTUAL_ROUTE";
                    apprStatus.Approvers = RouteManager.Approvers;
                    apprStatus.ReBindData();

                    // The row template must hold a PlaceHolder whose ID equals the field name.
                    var route = (PlaceHolder)e.Row.FindControl(field);
                    route.Controls.Add(apprStatus);
                }
                else if (field == "STATUS_TEXT")
                {
                    // Approvers must be loaded and the pending level set before the status text is
                    // built from them; the alias form is used only when ShowAlias is "1".
                    RouteManager.InitRouteApprovers(approvals);
                    RouteManager.SetPendingLevel();
                    var route = (Label)e.Row.FindControl(field);
                    route.Text = RouteManager.GetStatusText(status, CasualLabourToken.ShowAlias == "1");
                }
            }
        }

        protected bool SupCreateEvent
        {
            get
            {
                // Reads levels from the session token's "sup" role for the event flow, not from
                // the rebuilt GetToken roles.
                var level = CasualLabourToken.Role.GetRoleLevel("sup", "event").Split(',').ToList();

                // With no SupCreateEvent setting every supervisor may create events; otherwise one
                // shared level is enough, so role levels "1,3" against setting "2,3" give true and
                // against "2" give false.
                if (!string.IsNullOrEmpty(CasualLabourToken.SupCreateEvent))
                {
                    var createEvent = CasualLabourToken.SupCreateEvent.Split(',').ToList();
                    if (level.Any(s => createEvent.Contains(s)))
                    {
                        return true;
                    }
                    return false;
                }

                return true;
            }
        }

        protected bool SupSubmitCasualLabour
        {
            get
            {
                // Same rule as SupCreateEvent, using the casualLabour flow levels and the
                // SupSubmitCasualLabour setting.
                var level = CasualLabourToken.Role.GetRoleLevel("sup", "casualLabour").Split(',').ToList();

                if (!string.IsNullOrEmpty(CasualLabourToken.SupSubmitCasualLabour))
                {
                    var createEvent = CasualLabourToken.SupSubmitCasualLabour.Split(',').ToList();
                    if (level.Any(s => createEvent.Contains(s)))
                    {
                        return true;
                    }
                    return false;
                }

                return true;
            }
        }
        protected void FillDdlRateDetails(DropDownList ddl, string rateCode, string defaultValue)
        {
            ddl.Items.Clear();
            // A blank first item is always present, so a missing rate code leaves a list holding
            // only that blank entry.
            ddl.Items.Add("");

            if (string.IsNullOrEmpty(rateCode))
                return;

            var dt = GetRateDetails(rateCode);
            foreach (DataRow dr in dt.Rows)
            {
                // Codes are added once each, in the handler's order, even if several detail rows
                // share a code.
                if (ddl.Items.FindByValue(dr["CODE"].ToTrim()) == null)
                    ddl.Items.Add(dr["CODE"].ToTrim());
            }

            // Selects the default only when it is one of the listed codes; an empty default
            // matches the blank item.
            if (ddl.Items.FindByValue(defaultValue) != null)
                ddl.Items.FindByValue(defaultValue).Selected = true;
        }

        private DataTable GetRateDetails(string rateCode)
        {
            // Asks for the detail rows of one rate code, sorted by code, so the dropdown lists
            // codes in that order.
            var param = new RateDetailParam()
                            {
                                Query =
                                {
                                    RateCode = rateCode
                                },
                                OrderBy = RateDetailParam.OrderBys.Code
                            };
            var rateDetailHandler = new RateDetailHandler(Credential);
            return rateDetailHandler.Get(param);
        }
    }
}

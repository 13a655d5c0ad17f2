/*
 * Builds the claim dashboard shown to the logged-in user: a list of entries counting the claims,
 * travel requests and travel expenses the user may view or approve, with a claim announcement at
 * the end. Both public loaders follow the same branching: an admin gets the HR approval block, and
 * anyone else gets their own pending items, then supervisor approvals, then HR approvals. The
 * loaders differ only in the item builder they call, which writes desktop or mobile link paths.
 * Each block sets flags on a shared query object, asks a medical, transaction or travel manager
 * for a DataTable, and turns its row count into an entry. Query objects are reused and changed
 * between calls, so every block must set each flag it depends on before it queries.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Misc;
using Lorrerex.Misc.Utils;
using Lorrerex.Data;
using Lorrerex.Solution.Claim.Core.Entities;
using Lorrerex.Solution.Claim.Core.Params;

using Lorrerex.Solution.Shared.Managers;
using Lorrerex.Solution.Claim.Core.Items;
using Lorrerex.Solution.Claim.Business.Handlers;

namespace Lorrerex.Solution.Claim.Business.Managers
{
    /// <summary>
    /// Derives from BaseHandler to reach CredentialToken, ClaimToken, GetPage and GetEntity, and
    /// keeps no fields of its own.
    /// </summary>
    public class DashboardManager : BaseHandler
    {
        /// <summary>
        /// Only the credential token is passed in here, yet every method also reads
        /// base.ClaimToken.
        /// </summary>
        public DashboardManager(CredentialToken credentialToken) : base(credentialToken) { }

        /// <summary>
        /// Returns role entries first and the announcement last. A block whose count is zero still
        /// adds an element, because LoadDashBoardItem returns null for it and List.Add accepts
        /// null. Callers therefore receive null elements and must skip them.
        /// </summary>
        public DashboardItem[] LoadDashboard(bool isCheckMethodExist = false) {
            LogUtil.WriteLog("LogIn: CheckMethod " + isCheckMethodExist.ToString());

            // When the flag is true, the method returns an array of length 1 whose only element is
            // null, before any token is read or any query runs.
            if (isCheckMethodExist) return new DashboardItem[1];

            LogUtil.WriteLog("Declaration In");
            // Approver-side claim query, keyed by SupNo and the login date. The supervisor and HR
            // blocks reuse this object and switch IsTravelExpense and IsAdminApprove between their
            // claim lookups and travel expense lookups.
            TransQueryItem claimItem = new TransQueryItem
            {
                SupNo = base.CredentialToken.UserId,
                LoginDate = base.CredentialToken.LogDateTime.ToDateTime(),
                IsEnableStandIn = ClaimToken.EnableStandIn,
                IsEnableTravelRequest = ClaimToken.EnableTravelRequest,
                TerminationDate = base.CredentialToken.TerminatedDate 
            };

            // Query for the user's own items with Status "P" and the admin and entry-officer flags
            // off. It is used first for own claims and then, after being changed, for own travel
            // expenses.
            TransQueryItem claimItem1 = new TransQueryItem
            {
                LoginUser = base.CredentialToken.UserId,
                IsAdmin = false,
                IsEntryOfficer = false,
                IsEnableTravelRequest = ClaimToken.EnableTravelRequest,
                TerminationDate = base.CredentialToken.TerminatedDate,
                Status = "P"
            };

            // Approver-side travel request query. IsAdmin is set in each block just before use, so
            // a value left by the supervisor block does not carry into the HR block.
            TravelQueryItem travelItem = new TravelQueryItem
            {
                LoginUser = base.CredentialToken.UserId,
                LoginDate = base.CredentialToken.LogDateTime.ToDateTime(),
                TerminationDate = base.CredentialToken.TerminatedDate
            };

            // Query for the user's own travel requests with status "P". It is used at most once.
            TravelQueryItem travelItem1 = new TravelQueryItem
            {
                LoginUser = base.CredentialToken.UserId,
                IsAdmin = false,
                IsEntryOfficer = false,
                TerminationDate = base.CredentialToken.TerminatedDate,
                Status = "P"
            };

            // These helpers are created once per call and shared by every block below.
            // TransManager and TravelRequestManager also get the claim token.
            MedicalHandler medicalHandler = new MedicalHandler(base.CredentialToken);
            QueryManager qryMgr = new QueryManager(base.CredentialToken);

            TransManager transManager = new TransManager(base.CredentialToken, base.ClaimToken);
            TravelRequestManager travelRequestManager = new TravelRequestManager(base.CredentialToken, base.ClaimToken);

            LogUtil.WriteLog("Declaration out");

            List<DashboardItem> list = new List<DashboardItem>();

            LogUtil.WriteLog("IsAdmin :" + base.CredentialToken.IsAdmin.ToString());

            // An admin sees only the HR approval block. The own-item, supervisor and HR role
            // checks in the else branch are skipped even if the admin holds those roles.
            if (base.CredentialToken.IsAdmin)
            {
                // GetPage checks whether the employee may open the ClaimApprove page under
                // hr/Claim. Without that permission, an admin's dashboard holds only the
                // announcement, if there is one.
                bool permit = base.GetPage(base.CredentialToken.EmpNo, "hr", "Claim", "ClaimApprove");
                if (permit)
                {
                    claimItem.IsTravelExpense = false;
                    claimItem.IsAdminApprove = true;
                    // The role query code for hr/claim is turned into an expression by
                    // QueryManager and attached to the query, so the approval list is filtered by
                    // that role.
                    claimItem.RoleQuery = qryMgr.GetExpression(base.ClaimToken.Role.GetRoleQueryCode("hr", "claim"));

                    // Only the row count is used. The whole table is loaded just to count pending
                    // claims.
                    DataTable dt = medicalHandler.GetClaimCardToApprove(claimItem);
                    list.Add(LoadDashBoardItem("hr"
                        , "ClaimApprove"
                        , "mnuEdit"
                        , "Pending Claim", dt.Rows.Count));

                    // Travel request and travel expense entries appear only when the claim token
                    // enables travel requests.
                    if (ClaimToken.EnableTravelRequest)
                    {
                        travelItem.IsAdmin = true;
                        travelItem.RoleQuery = qryMgr.GetExpression(base.ClaimToken.Role.GetRoleQueryCode("hr", "travelrequest"));

                        DataTable dt1 = travelRequestManager.GetRequestToApprove(travelItem);
                        list.Add(LoadDashBoardItem("hr"
                            , "TravelRequestApprove"
                            , "mnuEdit"
                            , "Pending Travel Request", dt1.Rows.Count));

                        // The same claimItem is switched to travel expenses. The second query must
                        // run after the claim count above, because that count read the object
                        // while IsTravelExpense was false.
                        claimItem.IsTravelExpense = true;
                        claimItem.IsAdminApprove = true;
                        claimItem.RoleQuery = qryMgr.GetExpression(base.ClaimToken.Role.GetRoleQueryCode("hr", "claim"));

                        DataTable te = medicalHandler.GetClaimCardToApprove(claimItem);
                        list.Add(LoadDashBoardItem("hr"
                            , "TravelExpenseApprove"
                            , "mnuEdit"
                            , "Pending Travel Expense", te.Rows.Count));
                    }
                }
            }
            else
            {
                // Cross-company users get no own-item entries but still go through the supervisor
                // and HR checks below.
                if (!base.CredentialToken.IsCrossCompany)
                {
                    claimItem1.RoleQuery = qryMgr.GetExpression(base.ClaimToken.Role.GetRoleQueryCode("emp"));

                    // Own items are counted through TransManager.GetClaimCardGroup, while approver
                    // items go through MedicalHandler.GetClaimCardToApprove.
                    DataTable dt1 = transManager.GetClaimCardGroup(claimItem1);
                    list.Add(LoadDashBoardItem("emp"
                            , "ClaimView"
                            , "mnuView"
                            , "Pending Claim", dt1.Rows.Count));

                    if (ClaimToken.EnableTravelRequest)
                    {
                        travelItem1.RoleQuery = qryMgr.GetExpression(base.ClaimToken.Role.GetRoleQueryCode("emp"));
                        
                        DataTable dt2 = travelRequestManager.GetTrans(travelItem1);
                        list.Add(LoadDashBoardItem("emp"
                            , "TravelRequestView"
                            , "mnuView"
                            , "Travel Request", dt2.Rows.Count));

                        // claimItem1 is changed only after the own-claim count above has run, so
                        // the claim count and the travel expense count come from the same object
                        // in sequence.
                        claimItem1.IsTravelExpense = true;
                        claimItem1.RoleQuery = qryMgr.GetExpression(base.ClaimToken.Role.GetRoleQueryCode("emp"));

                        DataTable te = transManager.GetClaimCardGroup(claimItem1);
                        list.Add(LoadDashBoardItem("emp"
                            , "TravelExpenseView"
                            , "mnuView"
                            , "Travel Expense", te.Rows.Count));
                    }
                }

                // A user holding both the sup and hr roles gets two "Pending Claim" entries, told
                // apart by their Role value and the role in the encrypted link.
                if (base.ClaimToken.Role.IsGivenRole("sup"))
                {
                    // Both flags are set explicitly so this block does not depend on the initial
                    // values of claimItem.
                    claimItem.IsTravelExpense = false;
                    claimItem.IsAdminApprove = false;
                    claimItem.RoleQuery = qryMgr.GetExpression(base.ClaimToken.Role.GetRoleQueryCode("sup", "claim"));

                    DataTable dt = medicalHandler.GetClaimCardToApprove(claimItem);
                    list.Add(LoadDashBoardItem("sup"
                            , "ClaimApprove"
                            , "mnuEdit"
                            , "Pending Claim", dt.Rows.Count));

                    if (ClaimToken.EnableTravelRequest)
                    {
                        // IsAdmin is false for supervisor approval. The HR block below sets it
                        // back to true before its own query.
                        travelItem.IsAdmin = false;
                        travelItem.RoleQuery = qryMgr.GetExpression(base.ClaimToken.Role.GetRoleQueryCode("sup", "travelrequest"));

                        DataTable dt1 = travelRequestManager.GetRequestToApprove(travelItem);
                        list.Add(LoadDashBoardItem("sup"
                            , "TravelRequestApprove"
                            , "mnuEdit"
                            , "Pending Travel Request", dt1.Rows.Count));

                        claimItem.IsTravelExpense = true;
                        claimItem.IsAdminApprove = false;
                        claimItem.RoleQuery = qryMgr.GetExpression(base.ClaimToken.Role.GetRoleQueryCode("sup", "claim"));

                        DataTable te = medicalHandler.GetClaimCardToApprove(claimItem);
                        list.Add(LoadDashBoardItem("sup"
                            , "TravelExpenseApprove"
                            , "mnuEdit"
                            , "Pending Travel Expense", te.Rows.Count));
                    }
                }

                // Non-admin HR users face the same GetPage permission check as admins before any
                // HR entries are built.
                if (base.ClaimToken.Role.IsGivenRole("hr"))
                {
                    bool permit = base.GetPage(base.CredentialToken.EmpNo, "hr", "Claim", "ClaimApprove");
                    if (permit)
                    {
                        // IsTravelExpense has to be reset here because the supervisor block may
                        // have left it true after its travel expense query.
                        claimItem.IsTravelExpense = false;
                        claimItem.IsAdminApprove = true;
                        claimItem.RoleQuery = qryMgr.GetExpression(base.ClaimToken.Role.GetRoleQueryCode("hr", "claim"));

                        DataTable dt = medicalHandler.GetClaimCardToApprove(claimItem);
                        list.Add(LoadDashBoardItem("hr"
                            , "ClaimApprove"
                            , "mnuEdit"
                            , "Pending Claim", dt.Rows.Count));

                        if (ClaimToken.EnableTravelRequest)
                        {
                            // This overrides the false value the supervisor block may have left on
                            // travelItem.
                            travelItem.IsAdmin = true;
                            travelItem.RoleQuery = qryMgr.GetExpression(base.ClaimToken.Role.GetRoleQueryCode("hr", "travelrequest"));

                            DataTable dt1 = travelRequestManager.GetRequestToApprove(travelItem);
                            list.Add(LoadDashBoardItem("hr"
                                , "TravelRequestApprove"
                                , "mnuEdit"
                                , "Pending Travel Request", dt1.Rows.Count));

                            claimItem.IsTravelExpense = true;
                            claimItem.IsAdminApprove = true;
                            claimItem.RoleQuery = qryMgr.GetExpression(base.ClaimToken.Role.GetRoleQueryCode("hr", "claim"));

                            DataTable te = medicalHandler.GetClaimCardToApprove(claimItem);
                            list.Add(LoadDashBoardItem("hr"
                                , "TravelExpenseApprove"
                                , "mnuEdit"
                                , "Pending Travel Expense", te.Rows.Count));
                        }
                    }
                }
            }

            //***************************************************************
            //Query News
            //***************************************************************
            NewsParam param = new NewsParam();       
            // The news entity is requested with the News field selected and category "CLM".
            param.Field = NewsParam.Fields.News;
            param.Query.Category = "CLM";

            // A separate BaseHandler is built with both tokens only to call GetEntity. A null
            // result means no announcement entry is added.
            NewsEntity ne = new BaseHandler(base.CredentialToken, base.ClaimToken).GetEntity<NewsEntity>(param);

            if (ne != null)
            {
                // Every "?" becomes "&nbsp;" first, so the tag to remove is matched in its
                // already-replaced form. For example, "<?xml:namespace prefix = o /?>" turns into
                // "<&nbsp;xml:namespace prefix = o /&nbsp;>" and is then deleted. Swapping the two
                // Replace calls would leave the tag in place. Any other question mark in the text
                // also becomes "&nbsp;".
                string newsHTML = ne.News.Replace("?", "&nbsp;").Replace(@"<&nbsp;xml:namespace prefix = o /&nbsp;>", "");
                // The announcement entry has RoleText only, with no Role and a single content
                // element holding the cleaned HTML.
                list.Add(new DashboardItem()
                {
                    RoleText = "Announcement",
                    DashboardItemContent = new DashboardItemContent[] 
                    { 
                        new DashboardItemContent() { Content = newsHTML }
                    }
                });
            }
            //***************************************************************

            LogUtil.WriteLog("DashBoardItem:" + list.Count.ToString());

            // The returned array may contain null elements from blocks whose count was zero.
            return list.ToArray();
        }

        /// <summary>
        /// Builds one desktop entry. The link's query string is "role=" plus the role, passed
        /// through AesEncrypt. Example: role "sup", page "ClaimApprove", icon "mnuEdit",
        /// application "Pending Claim" and count 3 give a link to
        /// Claim/Application/ClaimApprove.aspx?&lt;encrypted&gt;, the image
        /// Images/MenuIcon/mnuEdit.gif, the text "Pending Claim(3)" and the Argument
        /// "ClaimApprove". A count of zero or less returns null.
        /// </summary>
        private DashboardItem LoadDashBoardItem(string role, string page, string icon, string application, int count)
        {

            List<DashboardItemContent> itemContentList = new List<DashboardItemContent>();
            String strParam = "role=" + role;
            // The encryption runs before the count check, so it also happens for entries that end
            // up returning null.
            string encryptString = EncryptUtil.AesEncrypt(strParam);

            if (count > 0)
            {
                itemContentList.Add(new DashboardItemContent()
                {
                    Content = "<a href='Claim/Application/" + page + ".aspx?" + encryptString + "' style='text-decoration: none;'>"
                                    + string.Format("<img src='Images/MenuIcon/{0}.gif'> {1}({2})</a>", icon, application, count),
                    Text = string.Format("{0}({1})", application, count),
                    Argument = page
                });
            }

            // The list holds at most one element, so this test matches count > 0.
            if (itemContentList.Count > 0)
            {
                // RoleText is looked up in the shared Roles resource by the role key, such as
                // "emp", "sup" or "hr".
                DashboardItem item = new DashboardItem()
                {
                    Role = role,
                    RoleText = Lorrerex.Solution.Shared.Resource.Roles[role],
                    DashboardItemContent = itemContentList.ToArray()
                };
                return item;
            }
            else return null;
        }

        /// <summary>
        /// Mobile counterpart of LoadDashboard, with the same branches, queries and shared query
        /// objects. It writes no log lines and builds its entries with LoadDashBoardMobileItem.
        /// </summary>
        public DashboardItem[] LoadDashboardMobile(bool isCheckMethodExist = false)
        {

            // This returns the same one-element, null-filled array as the desktop probe, without
            // running any query.
            if (isCheckMethodExist) return new DashboardItem[1];

            TransQueryItem claimItem = new TransQueryItem
            {
                SupNo = base.CredentialToken.UserId,
                LoginDate = base.CredentialToken.LogDateTime.ToDateTime(),
                IsEnableStandIn = ClaimToken.EnableStandIn,
                IsEnableTravelRequest = ClaimToken.EnableTravelRequest,
                TerminationDate = base.CredentialToken.TerminatedDate 
            };

            TransQueryItem claimItem1 = new TransQueryItem
            {
                LoginUser = base.CredentialToken.UserId,
                IsAdmin = false,
                IsEntryOfficer = false,
                IsEnableTravelRequest = ClaimToken.EnableTravelRequest,
                TerminationDate = base.CredentialToken.TerminatedDate,
                Status = "P"
            };

            TravelQueryItem travelItem = new TravelQueryItem
            {
                LoginUser = base.CredentialToken.UserId,
                LoginDate = base.CredentialToken.LogDateTime.ToDateTime(),
                TerminationDate = base.CredentialToken.TerminatedDate
            };

            TravelQueryItem travelItem1 = new TravelQueryItem
            {
                LoginUser = base.CredentialToken.UserId,
                IsAdmin = false,
                IsEntryOfficer = false,
                TerminationDate = base.CredentialToken.TerminatedDate,
                Status = "P"
            };

            MedicalHandler medicalHandler = new MedicalHandler(base.CredentialToken);
            QueryManager qryMgr = new QueryManager(base.CredentialToken);

            TransManager transManager = new TransManager(base.CredentialToken, base.ClaimToken);
            TravelRequestManager travelRequestManager = new TravelRequestManager(base.CredentialToken, base.ClaimToken);

            List<DashboardItem> list = new List<DashboardItem>();

            // As on desktop, admins see only the permission-gated HR block.
            if (base.CredentialToken.IsAdmin)
            {
                bool permit = base.GetPage(base.CredentialToken.EmpNo, "hr", "Claim", "ClaimApprove");
                if (permit)
                {
                    claimItem.IsTravelExpense = false;
                    claimItem.IsAdminApprove = true;
                    claimItem.RoleQuery = qryMgr.GetExpression(base.ClaimToken.Role.GetRoleQueryCode("hr", "claim"));

                    DataTable dt = medicalHandler.GetClaimCardToApprove(claimItem);
                    list.Add(LoadDashBoardMobileItem("hr"
                        , "ClaimApprove"
                        , "mnuEdit"
                        , "Pending Claim", dt.Rows.Count));

                    if (ClaimToken.EnableTravelRequest)
                    {
                        travelItem.IsAdmin = true;
                        travelItem.RoleQuery = qryMgr.GetExpression(base.ClaimToken.Role.GetRoleQueryCode("hr", "travelrequest"));

                        DataTable dt1 = travelRequestManager.GetRequestToApprove(travelItem);
                        list.Add(LoadDashBoardMobileItem("hr"
                            , "TravelRequestApprove"
                            , "mnuEdit"
                            , "Pending Travel Request", dt1.Rows.Count));

                        claimItem.IsTravelExpense = true;
                        claimItem.IsAdminApprove = true;
                        claimItem.RoleQuery = qryMgr.GetExpression(base.ClaimToken.Role.GetRoleQueryCode("hr", "claim"));

                        DataTable te = medicalHandler.GetClaimCardToApprove(claimItem);
                        list.Add(LoadDashBoardMobileItem("hr"
                            , "TravelExpenseApprove"
                            , "mnuEdit"
                            , "Pending Travel Expense", te.Rows.Count));
                    }
                }
            }
            else
            {
                // Cross-company users skip their own-item counts here as well.
                if (!base.CredentialToken.IsCrossCompany)
                {
                    claimItem1.RoleQuery = qryMgr.GetExpression(base.ClaimToken.Role.GetRoleQueryCode("emp"));

                    DataTable dt1 = transManager.GetClaimCardGroup(claimItem1);
                    list.Add(LoadDashBoardMobileItem("emp"
                            , "ClaimView"
                            , "mnuView"
                            , "Pending Claim", dt1.Rows.Count));

                    if (ClaimToken.EnableTravelRequest)
                    {
                        travelItem1.RoleQuery = qryMgr.GetExpression(base.ClaimToken.Role.GetRoleQueryCode("emp"));
                        DataTable dt2 = travelRequestManager.GetTrans(travelItem1);
                        list.Add(LoadDashBoardMobileItem("emp"
                            , "TravelRequestView"
                            , "mnuView"
                            , "Travel Request", dt2.Rows.Count));

                        claimItem1.IsTravelExpense = true;
                        claimItem1.RoleQuery = qryMgr.GetExpression(base.ClaimToken.Role.GetRoleQueryCode("emp"));

                        DataTable te = transManager.GetClaimCardGroup(claimItem1);
                        list.Add(LoadDashBoardMobileItem("emp"
                            , "TravelExpenseView"
                            , "mnuView"
                            , "Travel Expense", te.Rows.Count));
                    }
                }

                // The supervisor block resets claimItem's flags before use, because the object is
                // shared with the HR block that follows.
                if (base.ClaimToken.Role.IsGivenRole("sup"))
                {
                    claimItem.IsTravelExpense = false;
                    claimItem.IsAdminApprove = false;
                    claimItem.RoleQuery = qryMgr.GetExpression(base.ClaimToken.Role.GetRoleQueryCode("sup", "claim"));

                    DataTable dt = medicalHandler.GetClaimCardToApprove(claimItem);
                    list.Add(LoadDashBoardMobileItem("sup"
                            , "ClaimApprove"
                            , "mnuEdit"
                            , "Pending Claim", dt.Rows.Count));

                    if (ClaimToken.EnableTravelRequest)
                    {
                        travelItem.IsAdmin = false;
                        travelItem.RoleQuery = qryMgr.GetExpression(base.ClaimToken.Role.GetRoleQueryCode("sup", "travelrequest"));

                        DataTable dt1 = travelRequestManager.GetRequestToApprove(travelItem);
                        list.Add(LoadDashBoardMobileItem("sup"
                            , "TravelRequestApprove"
                            , "mnuEdit"
                            , "Pending Travel Request", dt1.Rows.Count));

                        claimItem.IsTravelExpense = true;
                        claimItem.IsAdminApprove = false;
                        claimItem.RoleQuery = qryMgr.GetExpression(base.ClaimToken.Role.GetRoleQueryCode("sup", "claim"));

                        DataTable te = medicalHandler.GetClaimCardToApprove(claimItem);
                        list.Add(LoadDashBoardMobileItem("sup"
                            , "TravelExpenseApprove"
                            , "mnuEdit"
                            , "Pending Travel Expense", te.Rows.Count));
                    }
                }

                if (base.ClaimToken.Role.IsGivenRole("hr"))
                {
                    bool permit = base.GetPage(base.CredentialToken.EmpNo, "hr", "Claim", "ClaimApprove");
                    if (permit)
                    {
                        // IsTravelExpense is reset because the supervisor block may have left it
                        // true.
                        claimItem.IsTravelExpense = false;
                        claimItem.IsAdminApprove = true;
                        claimItem.RoleQuery = qryMgr.GetExpression(base.ClaimToken.Role.GetRoleQueryCode("hr", "claim"));
                        DataTable dt = medicalHandler.GetClaimCardToApprove(claimItem);
                        list.Add(LoadDashBoardMobileItem("hr"
                            , "ClaimApprove"
                            , "mnuEdit"
                            , "Pending Claim", dt.Rows.Count));

                        if (ClaimToken.EnableTravelRequest)
                        {
                            // This sets IsAdmin back to true after the supervisor block set it to
                            // false.
                            travelItem.IsAdmin = true;
                            travelItem.RoleQuery = qryMgr.GetExpression(base.ClaimToken.Role.GetRoleQueryCode("hr", "travelrequest"));

                            DataTable dt1 = travelRequestManager.GetRequestToApprove(travelItem);
                            list.Add(LoadDashBoardMobileItem("hr"
                                , "TravelRequestApprove"
                                , "mnuEdit"
                                , "Pending Travel Request", dt1.Rows.Count));

                            claimItem.IsTravelExpense = true;
                            claimItem.IsAdminApprove = true;
                            claimItem.RoleQuery = qryMgr.GetExpression(base.ClaimToken.Role.GetRoleQueryCode("hr", "claim"));

                            DataTable te = medicalHandler.GetClaimCardToApprove(claimItem);
                            list.Add(LoadDashBoardMobileItem("hr"
                                , "TravelExpenseApprove"
                                , "mnuEdit"
                                , "Pending Travel Expense", te.Rows.Count));
                        }
                    }
                }
            }

            //***************************************************************
            //Query News
            //***************************************************************
            NewsParam param = new NewsParam();
            param.Field = NewsParam.Fields.News;
            param.Query.Category = "CLM";
            // The same news lookup as on desktop. A null entity adds no announcement.
            NewsEntity ne = new BaseHandler(base.CredentialToken, base.ClaimToken).GetEntity<NewsEntity>(param);

            if (ne != null)
            {
                // "?" is replaced before the namespace tag is removed, so the tag is matched in
                // its "&nbsp;" form, exactly as on desktop.
                string newsHTML = ne.News.Replace("?", "&nbsp;").Replace(@"<&nbsp;xml:namespace prefix = o /&nbsp;>", "");
                list.Add(new DashboardItem()
                {
                    RoleText = "Announcement",
                    DashboardItemContent = new DashboardItemContent[] 
                    { 
                        new DashboardItemContent() { Content = newsHTML }
                    }
                });
            }
            //***************************************************************

            return list.ToArray();
        }

        /// <summary>
        /// Mobile entry builder. It matches LoadDashBoardItem except that its paths go up one
        /// level: ../Claim/m/&lt;page&gt;.aspx for the link and ../Images/MenuIcon/&lt;icon&gt;.gif
        /// for the icon. It returns null when count is not positive.
        /// </summary>
        private DashboardItem LoadDashBoardMobileItem(string role, string page, string icon, string application, int count)
        {

            List<DashboardItemContent> itemContentList = new List<DashboardItemContent>();
            String strParam = "role=" + role;
            string encryptString = EncryptUtil.AesEncrypt(strParam);

            if (count > 0)
            {
                itemContentList.Add(new DashboardItemContent()
                {
                    Content = "<a href='../Claim/m/" + page + ".aspx?" + encryptString + "' style='text-decoration: none;'>"
                                    + string.Format("<img src='../Images/MenuIcon/{0}.gif'> {1}({2})</a>", icon, application, count),
                    Text = string.Format("{0}({1})", application, count),
                    Argument = page
                });
            }

            // At most one content element can be present, so this is the same test as count > 0.
            if (itemContentList.Count > 0)
            {
                DashboardItem item = new DashboardItem()
                {
                    Role = role,
                    RoleText = Lorrerex.Solution.Shared.Resource.Roles[role],
                    DashboardItemContent = itemContentList.ToArray()
                };
                return item;
            }
            else return null;
        }
    }
}

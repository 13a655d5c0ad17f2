/*
 * Shows an approved-travel-request list in a grid and serves its row popups and print windows.
 * Each row is filled from a DataRowView. The detail link gets an AES-encrypted, semicolon-joined
 * key list, and the print button gets a query string that gvRequest_RowCommand encrypts and opens
 * as a Receipt window. Changing any filter dropdown calls BindData again. The static page method
 * GetPopupClaimCardDetail rebuilds a credential from session tokens, because a static method
 * cannot reach the page's own Credential. It then returns receipt HTML and expense HTML joined
 * together.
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
using Lorrerex.Misc.Utils;
using Lorrerex.Solution.Claim.Business;
using Lorrerex.Solution.Claim.Core;
using Lorrerex.Solution.Claim.Core.Tokens;
using Lorrerex.Solution.Claim.Web.Core;
using Lorrerex.Solution.Claim.Core.Utils;
using Lorrerex.Solution.Claim.Business.Managers;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Web.Controls;
using Lorrerex.Solution.Claim.Web.Core.Utils;

namespace Lorrerex.Solution.Claim.Web.Application
{
    public partial class TravelRequestViewApproved : BasePage
    {
        #region "Page Event"        
        protected void Page_Unload(object sender, EventArgs e)
        {
        }
        #endregion

        #region "GridView Event"
        protected void gvRequest_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            // Only the print button's command is acted on; any other command name falls through
            // and does nothing.
            if (e.CommandName == "PRINT")
            {
                // The plain query string built in gvRequest_RowDataBound is encrypted here, so the
                // Receipt page gets one opaque query string instead of readable name=value pairs.
                string url = "<script type='text/javascript'>window.open('Receipt.aspx?" + EncryptUtil.AesEncrypt(e.CommandArgument.ToString()) + "', 'Receipt', 'height=450,width=680,top=1,left=1,status=yes,resizable=yes,toolbar=no,menubar=yes,location=no,scrollbars=yes');</script>";
                // addScriptTags is false because the string already carries its own script tags;
                // the "print" key means only one such script is emitted per response.
                Page.ClientScript.RegisterStartupScript(typeof(string), "print", url, false);
            }
        }

        protected void gvRequest_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            // Header, footer and pager rows have no DataItem, so only data rows are filled.
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                DataRowView dVw = (DataRowView)e.Row.DataItem;
                // transno
                Label lblTransNo = (Label)e.Row.FindControl("lblTransNo");
                // A label is set only when the trimmed value is non-empty, so a blank column
                // leaves the label's markup text in place.
                if (lblTransNo != null && !string.IsNullOrEmpty(dVw["TRANS_NO"].ToTrim()))
                {
                    lblTransNo.Text = dVw["TRANS_NO"].ToTrim();
                }

                // empno
                Label lblEmpNo = (Label)e.Row.FindControl("lblEmpNo");
                if (lblEmpNo != null && !string.IsNullOrEmpty(dVw["EMP_NO"].ToTrim()))
                {
                    lblEmpNo.Text = dVw["EMP_NO"].ToTrim();
                }

                // empname
                Label lblEmpName = (Label)e.Row.FindControl("lblEmpName");
                if (lblEmpName != null && !string.IsNullOrEmpty(dVw["EMP_NAME"].ToTrim()))
                {
                    lblEmpName.Text = dVw["EMP_NAME"].ToTrim();
                }

                // Departure
                Label lblDeparture = (Label)e.Row.FindControl("lblDeparture");
                if (lblDeparture != null && !string.IsNullOrEmpty(dVw["DEPARTURE"].ToTrim()))
                {
                    // The stored value is a country code, and the label shows its description
                    // looked up in the code table kept in ViewState under "VsCode".
                    lblDeparture.Text = DataUtil.GetCodeDesc((DataTable)ViewState["VsCode"], dVw["DEPARTURE"].ToTrim());              
                }

                // Destination                
                Label lblDestination = (Label)e.Row.FindControl("lblDestination");
                if (lblDestination != null && !string.IsNullOrEmpty(dVw["DESTINATION"].ToTrim()))
                {
                    lblDestination.Text = DataUtil.GetCodeDesc((DataTable)ViewState["VsCode"], dVw["DESTINATION"].ToTrim());
                }

                // Departure Date
                Label lblStartDate = (Label)e.Row.FindControl("lblStartDate");
                if (lblStartDate != null && !string.IsNullOrEmpty(dVw["START_DATE"].ToTrim()))
                {
                    // With a custom format, "/" prints as the current culture's date separator, so
                    // a culture that uses "-" would show dd-MM-yyyy.
                    lblStartDate.Text = dVw["START_DATE"].ToDateTime().ToString("dd/MM/yyyy");
                }

                // Return Date
                Label lblEndDate = (Label)e.Row.FindControl("lblEndDate");
                if (lblEndDate != null && !string.IsNullOrEmpty(dVw["END_DATE"].ToTrim()))
                {
                    lblEndDate.Text = dVw["END_DATE"].ToDateTime().ToString("dd/MM/yyyy");
                }

                HyperLink hplDetail = (HyperLink)e.Row.FindControl("hplDetail");
                if (hplDetail != null)
                {
                    // GetPopupClaimCardDetail splits this list by position only: the first part
                    // goes to empNo, the second to transNo, the third to mcNo, the fourth to
                    // status and the fifth to role.
                    List<string> query = new List<string>
                        {
                            dVw["TRANS_NO"].ToTrim(),
                            dVw["EMP_NO"].ToTrim(),
                            dVw["CLAIM_APPROVED"].ToTrim(),
                            dVw["STATUS"].ToTrim(),
                            Credential.Role,
                        };
                    // A value that itself contained ';' would add a part and shift every later
                    // position in the split.
                    string qs = EncryptUtil.AesEncrypt(string.Join(";", query));
                    // The encrypted string is embedded in a double-quoted JavaScript argument and
                    // handed to the client popup function.
                    hplDetail.Attributes.Add("onclick", "javascript:popup(this,\"" + qs + "\");");
                }

                // print
                ImageButton btn = (ImageButton)e.Row.FindControl("btnPrint");
                if (btn != null)
                {
                    // The values are appended without URL encoding, so an '&' or '=' inside a
                    // column value would change how Receipt.aspx splits the string.
                    System.Text.StringBuilder sb = new System.Text.StringBuilder();
                    sb.Append("role=" + Credential.Role);
                    sb.Append("&transno=" + dVw["TRANS_NO"].ToTrim());
                    sb.Append("&claimcode=" + dVw["MEDICAL_CODE"].ToTrim());
                    sb.Append("&claimdesc=" + dVw["CLAIM_TYPE"].ToTrim());
                    sb.Append("&status=" + dVw["STATUS"].ToTrim());
                    sb.Append("&approved=" + dVw["CLAIM_APPROVED"].ToTrim());
                    sb.Append("&istravelrequest=true");
                    sb.Append("&noprompt=1");
                    btn.CommandName = "PRINT";
                    // The string is only stored on the button here; it is encrypted and opened
                    // when gvRequest_RowCommand receives the PRINT command on postback.
                    btn.CommandArgument = sb.ToString();
                }
            }
        }
        #endregion

        #region "GridView Event not used now"        
        /// <summary>
        /// An empty handler still counts as handled, so GridView does not throw its unhandled-event
        /// exception if an Edit, Cancel, Update or Delete command reaches it.
        /// </summary>
        protected void gvRequest_RowEditing(object sender, GridViewEditEventArgs e)
        {
        }

        protected void gvRequest_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
        {
        }
        protected void gvRequest_RowUpdating(object sender, GridViewUpdateEventArgs e)
        {
        }

        protected void gvRequest_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
        }
        #endregion

        #region "DropDownList Event"
        protected void ddlDeparture_SelectChanged(object sender, SelectionChangedEventArgs e)
        {
            // Every filter change rebinds the grid at once, so no separate Query click is needed.
            BindData();
        }

        protected void ddlDestination_SelectChanged(object sender, SelectionChangedEventArgs e)
        {
            BindData();
        }

        protected void ddlPeriodYear_SelectedIndexChanged(object sender, EventArgs e)
        {
            BindData();
        }

        protected void ddlStatus_SelectedIndexChanged(object sender, EventArgs e)
        {
            BindData();
        }
        #endregion

        #region "DropDownList Binding"
        private void FillDdlCountry()
        { 
            DropDownListManager ddlMgr = new DropDownListManager(Credential, ClaimToken);
            // One country category table feeds both dropdowns, so departure and destination always
            // offer the same list.
            DataTable dt = ddlMgr.GetCategory("CTY", null, null, false);
            BindDdl(ddlDeparture, dt, false, "CODE", "DESC");
            BindDdl(ddlDestination, dt, false, "CODE", "DESC");
        }

        private void FillDdlPeriodYear()
        {
            int year = SignInToken.Year.ToInt();
            // The years are added oldest first and end at the sign-in year; for example, with
            // PeriodYearCount 3 and year Y the items are Y-2, Y-1 and Y.
            for (int i = (ClaimToken.PeriodYearCount - 1); i >= 0; i--)
            {
                ddlPeriodYear.Items.Add((year - i).ToString(System.Globalization.CultureInfo.InvariantCulture));
            }
            // Invariant culture keeps the value identical to the item text added above, so the
            // selection always matches an existing item.
            ddlPeriodYear.SelectedValue = year.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }

        private void FillDdlStatus()
        {
            BindDdl(ddlStatus, Resource.GetClaimApproveStatus, false);
            // The "- ALL -" item is inserted after binding so it stays first, and its empty value
            // stands for no status filter.
            ddlStatus.Items.Insert(0, new ListItem("- ALL -", ""));
        }
        #endregion

        #region "Private method"        
        private void InitControls()
        {
            WebUtil.SetNoCache(this);
            // done check for user authenticate
            if (string.IsNullOrEmpty(Credential.Role))
            {
                // A hidden page renders nothing, so a request without a role gets an empty
                // response instead of the grid.
                Page.Visible = false;
            }
            else
            {               
                // save current page transaction to log
                SignInToken.Location = "View Approved Travel Request";
                Credential.LogDateTime = SignInToken.LogDateTime.ToDateTime();                
                // Popup requests go to the static page method below through PageMethods, which
                // needs ScriptManager1 on the page.
                popupPanel.PopupMethod = "PageMethods.GetPopupClaimCardDetail";
            }
        }

        #endregion        

        #region " Webmethod

        /// <summary>
        /// EnableSession lets this static method read HttpContext.Current.Session; without it, the
        /// session would not be available.
        /// </summary>
        [System.Web.Services.WebMethod(EnableSession = true)]
        public static string GetPopupClaimCardDetail(string qs)
        {
            // A decrypted string with fewer than five parts makes the indexing below throw
            // IndexOutOfRangeException.
            string[] query = EncryptUtil.AesDecrypt(qs).Split(';');
            string empNo = query[0];
            string transNo = query[1];
            string mcNo = query[2];
            string status = query[3];
            string role = query[4];
            // If the session has expired, these casts yield null, and the first property read
            // below throws NullReferenceException.
            SignInToken signInToken = (SignInToken)HttpContext.Current.Session["SignInToken"];
            ClaimToken claimToken = (ClaimToken)HttpContext.Current.Session["ClaimToken"];
          
            CredentialToken credential = new CredentialToken
            {
                Company = signInToken.Company,
                LoginId = signInToken.LoginId,
                EmpNo = signInToken.EmpNo,
                EmpName = signInToken.EmpName,
                Role = signInToken.Role,
                Period = signInToken.Period,
                Module = signInToken.Module,
                DbType = signInToken.DbType,
                Ip = signInToken.Ip,
                Location = signInToken.Location
            };

            // The two providers get opposite IsTravelRequest and IsTravelRequestDetail flags: one
            // renders the request receipt slip, the other renders the expense detail.
            var popupManager = new PopupManager(credential, claimToken) { IsTravelRequest = true, IsTravelRequestDetail = false };

            // receipt slip
            string receiptHtml = popupManager.GetPopupClaimCardDetail(transNo, empNo, status, mcNo, role, signInToken.Domain, signInToken.Domain2, false, true, false);

            // expense detail            
            TravelExpenseProvider expProvider = new TravelExpenseProvider(credential, claimToken) { IsTravelRequest = false, IsTravelRequestDetail = true };
            string expenseHtml = expProvider.GetPopupClaimCardDetail(transNo, empNo, empNo, status, mcNo, role, signInToken.Domain, signInToken.Domain2, false, false, false, null);
           
            // The two fragments are concatenated with the receipt first, so the popup shows the
            // slip above the expenses.
            return receiptHtml + expenseHtml;
        }      
        #endregion
    } 
}

/*
 * Lists employees whose internal password is locked and lets an administrator unlock them from a
 * grid. Page_Load runs InitControls on every request, which hides the page when the credential has
 * no role, and binds the grid only on the first request. The grid's Unlock command clears the lock
 * time for the employee number carried in the command argument. It then removes that employee's
 * failed sign-in record for the caller's address and rebinds, so the unlocked row drops out of the
 * list.
 */
using System;
using System.Security.Cryptography;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.Misc.Attributes;
using Lorrerex.Misc.Utils;
using Lorrerex.Misc;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Web.Misc.Utils;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Web.Misc.MsgBoxs;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.Shared.Items;

namespace Lorrerex.Solution.Web.Base
{
    /// <summary>
    /// Description: Base Unlock Password
    /// </summary>
    [Role("ADMIN")]
    public class BaseUnlockPassword : Core.BasePage
    {
        #region Controls

        protected ScriptManager ScriptManager1;
        protected GridView gvPassword;

        #endregion

        #region Events

        /// <summary>
        /// Handles the Load event of the Page control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        protected void Page_Load(object sender, EventArgs e)
        {            
            // This runs on postbacks too, so the role check and the location label hold for every
            // request, including the unlock command.
            this.InitControls();
            if (!this.Page.IsPostBack)
            {    
                // The grid is bound only on first load so its view state can serve the row
                // command; after an unlock, BindData is called explicitly.
                this.BindData();
            }            
        }

        /// <summary>
        /// Handles the OnRowCommand event of the gvPassword control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="GridViewCommandEventArgs"/> instance containing the event data.</param>
        protected void gvPassword_OnRowCommand(object sender, GridViewCommandEventArgs e)
        {
            if (e.CommandName == "Unlock")
            {
                // An empty or blank command argument does nothing and shows no message.
                if (!string.IsNullOrEmpty(e.CommandArgument.ToTrim()))
                {
                    // Setting LockDateTime to null is what unlocks the entry; the condition below
                    // limits the update to rows whose EmpNo equals the trimmed argument.
                    var udt = new IntPassEntity {EmpNo = e.CommandArgument.ToTrim(), LockDateTime = null};
                    udt.Conditions = new[]
                    {
                        new ConditionItem
                        {
                            Name = "EmpNo", Value = e.CommandArgument.ToTrim()
                        }
                    };
                    BaseHandler.Update(udt);

                    // The retry limit and interval come from configuration keys, and the company
                    // comes from the current credential.
                    var failLog = new FailRetryUtil(this.Credential.Company,
                        ConfigUtil.Key("FailRetryMax"),
                        ConfigUtil.Key("FailRetryInterval"));

                    // Remove is passed both the employee number and the request's REMOTE_ADDR
                    // value.
                    failLog.Remove(e.CommandArgument.ToTrim(), Request.ServerVariables["REMOTE_ADDR"]);

                    this.BindData();
                    MsgBox.Prompt(this, "Employee unlocked.");
                }
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Description: Bind data
        /// </summary>
        private void BindData()
        {                  
            // checkDate starts as the token's active date. When LoginGraceDay is set, it becomes
            // now plus that many days; for example, "3" gives three days from now. The result is
            // passed as the employee termination-date filter.
            var checkDate = this.SignInToken.ActiveDate;
            if (!string.IsNullOrEmpty(this.SignInToken.LoginGraceDay))
                checkDate = DateTime.Now.AddDays(this.SignInToken.LoginGraceDay.ToInt());

            // Only locked entries are asked for, inner-joined to employees and sorted by employee
            // name ascending.
            var intParam = new IntPassParam
                {
                    Field = IntPassParam.Fields.IntPassEmpName,
                    Query = {IsLocked = true},
                    OrderBy = IntPassParam.OrderBys.IntPassEmpNameAsc,
                    JoinType = IntPassParam.JoinTypes.Inner,
                    Emp = new EmpItem() { TerminationDate = checkDate }
                };
            var dt = new IntPassHandler(this.Credential).Get(intParam);
            this.gvPassword.DataSource = dt;
            this.gvPassword.DataBind();
        }

        /// <summary>
        /// Description: Initialize control
        /// </summary>
        private void InitControls()
        {                     
            // With no role, the whole page is hidden rather than redirected.
            if (string.IsNullOrEmpty(this.Credential.Role))
            {
                this.Page.Visible = false;
            }
            else
                this.SignInToken.Location = "Unlock Password";
        }

        #endregion

    } //ec
} //en

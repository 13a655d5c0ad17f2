using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Lorrerex.Misc;
using Lorrerex.Solution.Claim.Business.Handlers;
using Lorrerex.Solution.Claim.Business.Managers;
using Lorrerex.Solution.Claim.Core.Utils;
using Lorrerex.Solution.Claim.Web.Core.Utils;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.Claim.Web.Report
{
    public partial class Ledger : Core.BasePage
    {
        // ReSharper disable InconsistentNaming

        /// <summary>
        /// Page load event handler.
        /// </summary>
        /// <param name="sender">Referece of caller control.</param>
        /// <param name="e">Event arguments.</param>
        protected void Page_Load(object sender, EventArgs e)
        {
            InitControls();

            // Only entry and hr roles may use the export page; any other role hides it.
            switch (Credential.Role)
            {
                case "entry":
                case "hr":
                    if (!Page.IsPostBack)
                    {
                        // get init date for date selection.
                        InitDate();
                        // Fill order matters only in that each list is filled once on the first
                        // request; later postbacks keep their items in view state and would
                        // duplicate them if these were called again.
                        FillDdlClaimCode();
                        FillDdlPeriodYear();
                        FillDdlLockPeriod();
                        GetControls();
                    }
                    break;
            
                default:
                    Page.Visible = false;
                    break;
            }

            // Runs for all roles on every request whenever both dates are empty.
            if (string.IsNullOrEmpty(dpStartDate.Text) && string.IsNullOrEmpty(dpEndDate.Text))
                InitDate();
        }

        /// <summary>
        /// Page unload event handler.
        /// </summary>
        /// <param name="sender">Referece of caller control.</param>
        /// <param name="e">Event arguments.</param>
        protected void Page_Unload(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Button export.
        /// </summary>
        /// <param name="sender">Referece of caller control.</param>
        /// <param name="e">Event arguments.</param>
        protected void btnExport_Click(object sender, EventArgs e)
        {
            GenerateLedger();
        }

        #region Method
        /// <summary>
        /// Fill Drop Down List claim catgory.
        /// </summary>
        private void FillDdlClaimCode()
        {

            // The category list is filled only when its row is visible, as set in the markup or
            // earlier code.
            if (trClaimCode.Visible)
            {
                // init.
                var dropDList = new DropDownListManager(Credential, ClaimToken);

                // get
                DataTable claimCode = dropDList.GetCategory("MED", null, null, false);

                // fill in.
                BindDdl(ddlClaimCode, claimCode, false, "CODE", "DESC");
            }
        }


        /// <summary>
        /// Fill Drop Down List period year.
        /// </summary>
        private void FillDdlPeriodYear()
        {
            // Offers a blank entry, then the previous and current year of the login time. Example:
            // a login in 2024 gives "", "2023", "2024".
            int year = SignInToken.LogDateTime.ToDateTime().Year;
            ddlYear.Items.Add("");
            ddlYear.Items.Add((year - 1).ToString(CultureInfo.InvariantCulture));
            ddlYear.Items.Add((year).ToString(CultureInfo.InvariantCulture));
        }

         /// <summary>
        /// Fill Drop Down List Lock Period.
        /// </summary>
        private void FillDdlLockPeriod()
        {
            // A blank first entry, then twelve periods of Credential.Year in yyyyMM form, for
            // example 202401 to 202412; a Year that is not a valid year makes the DateTime
            // constructor throw.
            ddlLockPeriod.Items.Add("");
            
            // add period.
            for (int i = 1; i <= 12; i++)
            {
                ddlLockPeriod.Items.Add(new DateTime(Credential.Year.ToInt(),
                    i, 1).ToString("yyyyMM"));
            }

           
        }

        /// <summary>
        /// Initialize controls.
        /// </summary>
        private void InitControls()
        {
            if (string.IsNullOrEmpty(Credential.Role))
            {
                Page.Visible = false;
            }
            else SignInToken.Location = "Export GL";
        }

        /// <summary>
        /// Get init date for date selection.
        /// </summary>
        private void InitDate()
        {
            
        }

        
        #endregion Method

        // ReSharper restore InconsistentNaming
}
}

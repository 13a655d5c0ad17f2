/*
 * Edits a single stored date range, kept as one "dd/MM/yyyy~dd/MM/yyyy" value under category
 * eClaim and parameter glaccess. On first load, InitializeControl makes sure the record exists and
 * shows its range in two date choosers. btnSave_Click validates the pair, writes it back and
 * reloads the page.
 */
using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;
using Infragistics.WebUI.WebSchedule;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.eClaim.Core;
using Lorrerex.eSolution.eClaim.Data;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.eClaim
{
    public partial class GLAccessSetup : Lorrerex.eSolution.Class.BasePage
    {
        #region Page Load...

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                InitializeControl();    // initialize general control
            }
        }

        #endregion

        #region Initialize Control...

        protected void InitializeControl()
        {
            WebHelper.SetNoCache(this);    // set no cache

            GLAccessSetupAdapter adpGLAccessSetupAdapter = new GLAccessSetupAdapter();

            OpenDB();

            // A missing record is inserted first so BindValue and a later Update have a row to
            // work on; both branches then show the stored range.
            if (!adpGLAccessSetupAdapter.IsRecordExist(ref DbConn))
            {
                adpGLAccessSetupAdapter.Insert(ref DbConn);
                BindValue(ref adpGLAccessSetupAdapter);
            }
            else
            {
                BindValue(ref adpGLAccessSetupAdapter);
            }

            CloseDB();
        }

        #endregion

        #region Save Button

        protected void btnSave_Click(object sender, EventArgs e)
        {
            // Both dates are required, and the start may equal the end but not come after it.
            if (wdcStartDate.Value != null && wdcEndDate.Value != null)
            {
                if (wdcStartDate.Value.ToDateTime() > wdcEndDate.Value.ToDateTime())
                {
                    MsgBox.MsgPrompt(Page, "Date From Cannot Greater Than Date To.");
                    return;
                }

                // Example: a range from day 1 to day 15 of a month is stored as those two
                // dd/MM/yyyy strings joined by "~".
                string gsParam = string.Concat(wdcStartDate.Value.ToDateTime().GetDateTimeFormat("dd/MM/yyyy"), "~",wdcEndDate.Value.ToDateTime().GetDateTimeFormat("dd/MM/yyyy"));

                var dictParameters = new Dictionary<string, object>
                {
                    {"VALUE", gsParam},
                    {"CATEGORY","eClaim"},
                    {"PARAM","glaccess"}
                };

                GLAccessSetupAdapter adpGLAccessSetupAdapter = new GLAccessSetupAdapter();
                OpenDB();

                if (!adpGLAccessSetupAdapter.Update(ref DbConn, dictParameters))
                {
                    MsgBox.MsgPrompt(Page, "Error Caught : Update Record.");
                }
                else
                {
                    // On success the page redirects to its own URL, so InitializeControl runs
                    // again and shows the saved values.
                    MsgBox.PromptAndRedirect(Page, "Record Updated Successfully.", Request.RawUrl);
                }

                CloseDB();
            }
            else
            {
                MsgBox.MsgPrompt(Page, "Date From or Date To Cannot be empty.");
            }
        }

        #endregion

        #region Binding String Into Calendar

        /// <summary>
        /// Uses DbConn, so the caller opens the connection. It needs at least two dates from
        /// GetGLAccess and keeps only their day parts. With fewer than two, both choosers are
        /// cleared.
        /// </summary>
        public void BindValue(ref GLAccessSetupAdapter adpGLAccessSetupAdapter)
        {
            var dateRange = adpGLAccessSetupAdapter.GetGLAccess(ref DbConn);
            
            if(dateRange.Count>1)
            {
                wdcStartDate.Value = new DateTime(dateRange[0].Year, dateRange[0].Month, dateRange[0].Day);
                wdcEndDate.Value = new DateTime(dateRange[1].Year, dateRange[1].Month, dateRange[1].Day);
            }
            else
            {
                wdcStartDate.Value = null;
                wdcEndDate.Value = null;
            }
        }

        #endregion
    }
}

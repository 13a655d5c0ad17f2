/*
 * Lets a user view and change the transfer period of one medical record, chosen by the "id"
 * request key. On first load it fills the year and month dropdowns, reads the record and
 * preselects the year and month from its PERIOD_TO_TRANSFER value, falling back to the sign-in
 * date's year and month. The button handler saves the chosen year and month back as a single
 * yyyyMM period on the same record.
 */
using System;
using System.Drawing;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.Misc;
using Lorrerex.Solution.Claim.Core.Entities;
using Lorrerex.Solution.Claim.Core.Params;
using Lorrerex.Solution.Claim.Web.Core;

namespace Lorrerex.Solution.Claim.Web.Application
{
    public partial class ChangePeriod : BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Setup runs only on the first request, so a postback keeps the user's selections for
            // the click handler instead of adding the items again and resetting them.
            if (!IsPostBack)
            {
                FillDdlPeriodMonth();
                FillDdlPeriodYear();
                MedicalParam param = new MedicalParam {Query = { Id = RequestKeys["id"].ToIntNull() }};

                var dt = Handler.Get<MedicalEntity>(param);
                if (dt != null && dt.Rows.Count > 0)
                {
                    var sPeriodToTransfer = dt.Rows[0]["PERIOD_TO_TRANSFER"].ToTrim();

                    // The stored period is split as yyyyMM, so "202403" gives year "2024" and
                    // month "03".
                    var sDefaultYear = string.IsNullOrEmpty(sPeriodToTransfer) ? "": sPeriodToTransfer.Substring(0, 4);
                    var sDefaultMonth = string.IsNullOrEmpty(sPeriodToTransfer) ? "" : sPeriodToTransfer.Substring(4, 2);

                    var sSelectedYear = string.IsNullOrEmpty(sDefaultYear) 
                                                ? SignInToken.LogDateTime.ToDateTime().ToString("yyyy") 
                                                : sDefaultYear;
                    // A stored year outside the generated range is inserted at index 1, after the
                    // blank entry, because selecting a value that is not in the list throws.
                    if (ddlYear.Items.FindByValue(sSelectedYear) == null)
                    {
                        ddlYear.Items.Insert(1, sSelectedYear);
                    }
                    ddlYear.SelectedValue = sSelectedYear;
                    ddlMonth.SelectedValue = string.IsNullOrEmpty(sDefaultMonth) 
                                                ? SignInToken.LogDateTime.ToDateTime().ToString("MM") 
                                                : sDefaultMonth;
                }
            }
        }

        protected void btnChangePeriod_OnClick(object sender, EventArgs e)
        {
            var entity = new MedicalEntity
                             {
                                 Period = ddlYear.SelectedValue + ddlMonth.SelectedValue,
                                 Conditions = new[] {new Lorrerex.Shared.Items.ConditionItem {Name = "Id", Value = RequestKeys["id"]}},
                             };
            Handler.Update<MedicalEntity>(entity);

            lblMessage.Text = "Record has been updated.";
            lblMessage.ForeColor = Color.Green;
            lblMessage.Font.Bold = true;
        }

        private void FillDdlPeriodYear()
        {
            int intDefaultYear = SignInToken.LogDateTime.ToDateTime().Year;
            ddlYear.Items.Add("");
            // With PeriodYearCount 3 and sign-in year 2024, the list is blank, 2022, 2023, 2024.
            for (int i = ClaimToken.PeriodYearCount - 1; i >= 0; i--) 
            {
                ddlYear.Items.Add((intDefaultYear - i).ToTrim());
            }        
        }

        private void FillDdlPeriodMonth()
        {
            // Months are two digits to match the "MM" format used when preselecting and saving.
            ddlMonth.Items.Add("");
            ddlMonth.Items.Add("01");
            ddlMonth.Items.Add("02");
            ddlMonth.Items.Add("03");
            ddlMonth.Items.Add("04");
            ddlMonth.Items.Add("05");
            ddlMonth.Items.Add("06");
            ddlMonth.Items.Add("07");
            ddlMonth.Items.Add("08");
            ddlMonth.Items.Add("09");
            ddlMonth.Items.Add("10");
            ddlMonth.Items.Add("11");
            ddlMonth.Items.Add("12");
        }
    }
}

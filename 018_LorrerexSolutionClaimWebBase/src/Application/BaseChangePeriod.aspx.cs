/*
 * Lets a user view and change the transfer period of one medical record, picked by the "id"
 * request key. On first load the month and year lists are filled first, because the stored period
 * is then split to preselect items in them. When the stored period is empty, the sign-in date's
 * year and month are used instead. The button joins the chosen year and month into a new period,
 * updates the record with the same id and shows a confirmation.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.Misc;
using Lorrerex.Solution.Claim.Core.Entities;
using Lorrerex.Solution.Claim.Core.Params;
using Lorrerex.Solution.Claim.Web.Base.Core;

namespace Lorrerex.Solution.Claim.Web.Base.Application
{
    public partial class BaseChangePeriod : BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {

            // Runs only on first load, so a postback keeps the user's selections rather than
            // resetting them to the stored period.
            if (!IsPostBack)
            {
                FillDdlPeriodMonth();
                FillDdlPeriodYear();

                var param = new MedicalParam
                                {
                                    Query = { Id = RequestKeys["id"].ToIntNull() }
                                };

                var dt = Handler.Get<MedicalEntity>(param);
                if (dt != null && dt.Rows.Count > 0)
                {
                    var oldDateMonthText = dt.Rows[0]["PERIOD_TO_TRANSFER"].ToTrim();
                    // The period is read as four year digits then two month digits, e.g. "202403"
                    // gives year "2024" and month "03".
                    var oldDateY = string.IsNullOrEmpty(oldDateMonthText) ? "" : oldDateMonthText.Substring(0, 4);
                    var oldDateM = string.IsNullOrEmpty(oldDateMonthText) ? "" : oldDateMonthText.Substring(4, 2);

                    var selectedYear = string.IsNullOrEmpty(oldDateY) ? SignInToken.LogDateTime.ToDateTime().ToString("yyyy") : oldDateY;
                    // A stored year outside the generated range is inserted just after the blank
                    // item so it can still be selected.
                    if (ddlYear.Items.FindByValue(selectedYear) == null)
                        ddlYear.Items.Insert(1, selectedYear);
                    ddlYear.SelectedValue = selectedYear;
                    ddlMonth.SelectedValue = string.IsNullOrEmpty(oldDateM) ? SignInToken.LogDateTime.ToDateTime().ToString("MM") : oldDateM;
                }
            }
        }

        protected void btnChangePeriod_OnClick(object sender, EventArgs e)
        {
            // Concatenation gives the same layout the load step parses, e.g. "2024" + "03" =
            // "202403".
            var entity = new MedicalEntity
                                 {
                                     Period = ddlYear.SelectedValue + ddlMonth.SelectedValue,
                                     Conditions = new[] { new Lorrerex.Shared.Items.ConditionItem { Name = "Id", Value = RequestKeys["id"] } }
                                 };

            Handler.Update<MedicalEntity>(entity, null, true);
            lblMessage.Text = "Record has been updated.";
            lblMessage.ForeColor = System.Drawing.Color.Green;
            lblMessage.Font.Bold = true;

        }

        private void FillDdlPeriodYear()
        {
            var year = SignInToken.LogDateTime.ToDateTime().Year;
           
            ddlYear.Items.Add("");
            // Counts down so years appear in ascending order ending at the sign-in year; with a
            // count of 3 in 2024 the list is "", 2022, 2023, 2024.
            for (int i = ClaimToken.PeriodYearCount-1; i >= 0 ; i--)
            {
                ddlYear.Items.Add((year - i).ToTrim());
            }

        }

        private void FillDdlPeriodMonth()
        {
            // Months are two-digit strings so they match the two characters cut from the stored
            // period.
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

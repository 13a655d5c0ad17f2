/*
 * Lets a signed-in user pick the working period as a year and a two-digit month and writes it to
 * SignInToken.Period. On the first request the page fills the year list (from leave-set periods or
 * a range around the current year), fills months "01" to "12", and then selects the token's
 * current period. Submitting stores year plus month and calls parent.ChangePeriod() in the parent
 * window. Payroll logins are rejected on every request.
 */
using System;
using System.Data;
using System.Globalization;
using Lorrerex.Misc;
using Lorrerex.Misc.Utils;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Lorrerex.Solution.Shared;
using Lorrerex.Shared;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Web.Misc.MsgBoxs;
using Lorrerex.Solution.Web.Base.Core;

namespace Lorrerex.Solution.Web.Base
{
    public abstract class BaseChangePeriod : BasePage
    {
        protected Label lblMsg1;
        protected HtmlGenericControl divPeriod;
        protected DropDownList ddlYear;
        protected DropDownList ddlMonth;
        protected Button btnSubmit;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (SignInToken.LoginMethod == "PayrollLogin")
                throw new Exception(Lorrerex.Shared.Resource.Messages.Alert.UnauthorisedAccess);

            if (!Page.IsPostBack)
            {
                FillDdlYear();
                FillDdlMonth();
                // Runs after both lists are filled, so the token's period replaces the default
                // selections they set.
                ReInitControls();
            }
        }

        protected void btnSubmit_Click(object sender, EventArgs e)
        {
            // Stores the four-digit year followed by the two-digit month, the same 4+2 layout that
            // ReInitControls splits.
            SignInToken.Period = ddlYear.SelectedValue.ToTrim() + ddlMonth.SelectedValue.ToTrim();
            MsgBox.Prompt(Page, "Period has been changed.", PromptTypes.Information, null, PromptActions.None, "Information");
            // The startup script calls ChangePeriod on the parent window, so the page is expected
            // to run inside a frame.
            ScriptManager.RegisterStartupScript(Page, GetType(), "RefreshParentScr", "parent.ChangePeriod();", true);
        }

        #region Initiate Methods

        /// <summary>
        /// Fill dropdown year
        /// </summary>
        public void FillDdlYear()
        {
            if (!string.IsNullOrEmpty(ConfigUtil.Key("ReadLeaveSet")))
            {
                // Leave-set rows are reduced to distinct PERIOD values before the configured count
                // is applied.
                var dt = new BaseHandler(Credential).Get<LeaveSetEntity>(new LeaveSetParam());

                ddlYear.Items.Clear();
                var dvSort = new DataView(dt);

                dt = dvSort.ToTable(true, "PERIOD");
                var val = ConfigUtil.Key("ReadLeaveSet").ToInt();
                if(!string.IsNullOrEmpty(ConfigUtil.Key(Credential.Company + "-ReadLeaveSet"))) val = ConfigUtil.Key(Credential.Company + "-ReadLeaveSet").ToInt();
                // Turns the count of periods to show into a start index. For example, 5 distinct
                // periods and a count of 3 give start index 2, so rows 4, 3 and 2 are added in
                // that order. A count above the row total starts at 0.
                val = val <= dt.Rows.Count ? dt.Rows.Count - val : 0;

                for (int i = dt.Rows.Count - 1; i >= val; i--)
                    ddlYear.Items.Add(dt.Rows[i]["PERIOD"].ToTrim());
            }
            else
            {
                var current = DateTime.Now.Year;
                var last = DateTime.Now.Year;
                // By default the list covers three years back through the current year. A
                // non-empty ShowNextYear replaces the step-back count with its integer value.
                var minus = 3;
                ddlYear.Items.Clear();
                if (!string.IsNullOrEmpty(ConfigUtil.Key("ShowNextYear"))) minus = ConfigUtil.Key("ShowNextYear").ToInt();
                // When ShowNextYear is "1", the range also ends one year ahead. With current year
                // Y it runs from Y-1 to Y+1.
                if (ConfigUtil.Key("ShowNextYear") == "1") last = current + 1;

                for (int Year = current - minus; Year <= last; Year++)
                {
                    ddlYear.Items.Add(Year.ToString(CultureInfo.InvariantCulture));
                }

                if (ddlYear.Items.FindByValue(current.ToString(CultureInfo.InvariantCulture)) != null)
                {
                    ddlYear.ClearSelection();
                    ddlYear.Items.FindByValue(current.ToString(CultureInfo.InvariantCulture)).Selected = true;
                }
            }
        }

        /// <summary>
        /// Fill dropdown month
        /// </summary>
        public void FillDdlMonth()
        {
            ddlMonth.Items.Clear();
            for (int month = 1; month <= 12; month++)
            {
                // Month values are zero-padded, for example 3 becomes "03", matching the period
                // format.
                ddlMonth.Items.Add(month.ToString(CultureInfo.InvariantCulture).PadLeft(2, '0'));
            }

            var loginMonth = ConfigUtil.Key("LoginMonth");
            if (!string.IsNullOrEmpty(loginMonth))
            {
                // A configured LoginMonth such as "3" is padded to "03" before matching. It takes
                // priority over the current month.
                if (ddlMonth.Items.FindByValue(loginMonth.PadLeft(2, '0')) != null)
                {
                    ddlMonth.ClearSelection();
                    ddlMonth.Items.FindByValue(loginMonth.PadLeft(2, '0')).Selected = true;
                }
            }
            else
            {
                var current = DateTime.Now.Month.ToString(CultureInfo.InvariantCulture).PadLeft(2, '0');
                if (ddlMonth.Items.FindByValue(current) != null)
                {
                    ddlMonth.ClearSelection();
                    ddlMonth.Items.FindByValue(current).Selected = true;
                }
            }
        }

        #endregion

        #region Private Methods

        public void ReInitControls()
        {
            // The period must be at least six characters, or Substring throws. A year or month not
            // found in the lists leaves that list with no selection.
            string period = SignInToken.Period.ToTrim();
            string year = period.Substring(0, 4).ToTrim();
            string month = period.Substring(4, 2).ToTrim();
            ddlYear.ClearSelection();
            ddlMonth.ClearSelection();
            if (ddlYear.Items.FindByValue(year) != null) ddlYear.Items.FindByValue(year).Selected = true;
            if (ddlMonth.Items.FindByValue(month) != null) ddlMonth.Items.FindByValue(month).Selected = true;
        }

        #endregion
    }
}

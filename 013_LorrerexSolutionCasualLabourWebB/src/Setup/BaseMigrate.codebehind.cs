/*
 * Runs two admin migrations, choosing the variant by CasualLabourToken.Migrate ("1" or "2").
 * Settings migration is one call followed by a refresh of the logged settings actions. Event
 * migration is split into per-month date ranges that are kept in ViewState with the year. Hidden
 * fields hold the run flag and the current index. Each response registers a script that posts back
 * to btnRunMigrateEvent, which processes one range per request and advances the index. This
 * continues until every range is done, one fails, or the session is gone; the page then unblocks
 * the UI and posts back to btnRefresh.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data;
using System.Globalization;

using Lorrerex.Misc.Attributes;
using Lorrerex.Misc;

using Lorrerex.Shared.Interfaces;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Web.Misc.MsgBoxs;

using Lorrerex.Solution.CasualLabour.Web.Base.Core;
using Lorrerex.Solution.CasualLabour.Migrate;

namespace Lorrerex.Solution.CasualLabour.Web.Base.Setup
{
    [Role("admin")]
    public class BaseMigrate : BasePage
    {
        protected ScriptManager ScriptManager1;
        protected Label lblYear;
        protected DropDownList ddlYear;
        protected DropDownList ddlMonth;
        protected Button btnMigrateSetting;
        protected Label lblMigrateSettingLog;
        protected Label lblMigrateSettingResult;
        protected Button btnMigrateEvent;
        protected Button btnRunMigrateEvent;
        protected Button btnRefresh;
        protected Label lblMigrateEventLog;
        protected UpdatePanel updMigrateEvent;
        protected Label lblStatusEvent;
        protected HtmlGenericControl divProgressBarEvent;
        protected HiddenField hidRunEvent;
        protected HiddenField hidIndexEvent;
        protected Label lblMigrateEventResult;

        /// <summary>
        /// Ordered map from each range's first moment to its last; the step handler reads it by
        /// position with ElementAt.
        /// </summary>
        private Dictionary<DateTime, DateTime> Ranges
        {
            get { return this.ViewState["RAGNES"] == null ? null : (Dictionary<DateTime, DateTime>)this.ViewState["RAGNES"]; }
            set { this.ViewState["RAGNES"] = value; }
        }

        /// <summary>
        /// Year chosen when the run started, kept as text; it reads "" once cleared.
        /// </summary>
        private string ProcessYear
        {
            get { return this.ViewState["EYEAR"] == null ? "" : this.ViewState["EYEAR"].ToTrim(); }
            set { this.ViewState["EYEAR"] = value; }
        }

        protected override void OnInit(EventArgs e)
        {
            // Base initialisation is skipped when the postback comes from either event-migration
            // button; every other request runs it.
            if ((Request.Params["__EVENTTARGET"] == btnMigrateEvent.ClientID) ||
                (Request.Params["__EVENTTARGET"] == btnRunMigrateEvent.ClientID))
            {
            }
            else
            {
                base.OnInit(e);
            }
        }

        #region event
        protected void Page_Load(object sender, EventArgs e)
        {
            // Result labels are cleared on every request, so each shows only the outcome of the
            // current action.
            lblMigrateSettingResult.Text = "";
            lblMigrateEventResult.Text = "";

            if (!IsPostBack)
            {
                InitControls();
                BindSettingMigrateLog();
            }
            else
            {

                // A step postback is matched by comparing the raw __EVENTTARGET with the button's
                // ClientID, and the step handler is called directly from Load.
                if (Request.Params["__EVENTTARGET"] == btnRunMigrateEvent.ClientID)
                {
                    btnRunMigrateEvent_Click(btnRunMigrateEvent, e);
                }
            }
        }

        protected void btnMigrateSetting_Click(object sender, EventArgs e)
        {
            // Any Migrate value other than "1" or "2" runs nothing and leaves the result blank.
            if (CasualLabourToken.Migrate == "1") lblMigrateSettingResult.Text = new MigrateManager(Credential).MigrateSetting();
            if (CasualLabourToken.Migrate == "2") lblMigrateSettingResult.Text = new MigrateManager(Credential).MigrateSetting2();

            BindSettingMigrateLog();
        }

        protected void btnMigrateEvent_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(ddlYear.SelectedValue.Trim()))
            {
                lblStatusEvent.Text = "Please select year to process.";
                // With no year selected, nothing runs; the script unblocks the UI and posts back
                // to the refresh button.
                ScriptManager.RegisterStartupScript(updMigrateEvent, updMigrateEvent.GetType(), "HideBlockUI", " try{ $.unblockUI(); " + GetRefreshEvent() + " } catch(e) { alert(e); } ", true);
            }
            else
            {
                Dictionary<DateTime, DateTime> rs = new Dictionary<DateTime, DateTime>();

                if (!string.IsNullOrEmpty(ddlMonth.SelectedValue.Trim()))
                {
                    // One month gives a single range; for example, month "03" runs from the first
                    // of March at 00:00 to the last day of March at 23:59, because one minute is
                    // subtracted from the next month's start.
                    DateTime f = DateTime.Parse(ddlYear.SelectedValue + "-" + ddlMonth.SelectedValue.Trim() + "-01");
                    DateTime t = f.AddMonths(1).AddMinutes(-1d);
                    rs.Add(f, t);
                }
                else
                {
                    for (int i = 1; i <= 12; i++)
                    {
                        // Months are zero-padded, so 1 becomes "01", which builds twelve ranges in
                        // calendar order.
                        string m = i.ToString().Length <= 1 ? "0" + i.ToString() : i.ToString();
                        DateTime f = DateTime.Parse(ddlYear.SelectedValue + "-" + m + "-01");
                        DateTime t = f.AddMonths(1).AddMinutes(-1d);
                        rs.Add(f, t);
                    }
                }

                Ranges = rs;
                ProcessYear = ddlYear.SelectedValue;
                hidRunEvent.Value = "1";
                // Index -1 marks the setup step; the direct call below only shows the first range
                // and schedules the first step postback.
                hidIndexEvent.Value = "-1";
                btnRunMigrateEvent_Click(null, null);
            }
        }

        /// <summary>
        /// Each call does one unit of work: the setup step at index -1, or the migration of range
        /// [index] followed by an index increment.
        /// </summary>
        protected void btnRunMigrateEvent_Click(object sender, EventArgs e)
        {
            Dictionary<DateTime, DateTime> rs = Ranges;
            int y = int.Parse(ProcessYear);
            int counter = int.Parse(hidIndexEvent.Value);
            int t = rs.Count;

            int percentage = 0;
            bool complete = false;

            if (counter == -1)
            {
                // The setup step starts the progress bar and names the first range but migrates
                // nothing; its percentage is 0 because counter is 0.
                divProgressBarEvent.Style["background-image"] = "../../Images/pbar.gif";
                counter++;
                hidIndexEvent.Value = counter.ToString(CultureInfo.InvariantCulture);

                lblStatusEvent.Text = "Processing [" + rs.ElementAt(counter).Key.ToString("yyyy-MM-dd") + "] to [" + rs.ElementAt(counter).Value.ToString("yyyy-MM-dd") + "]";

                percentage = t > 1 ? (int)Math.Round(((double)counter / ((double)t - 1)) * 100, 2) : 0;
            }
            else if (counter < t)
            {
                // A failure stops the whole run at the current range; earlier ranges stay
                // migrated, and the early return skips both the re-post script and the width
                // update.
                try
                {
                    if (CasualLabourToken.Migrate == "1") lblMigrateEventResult.Text = new MigrateManager(Credential).MigrateEvents(rs.ElementAt(counter).Key, rs.ElementAt(counter).Value);
                    if (CasualLabourToken.Migrate == "2") lblMigrateEventResult.Text = new MigrateManager(Credential).MigrateEvents2(rs.ElementAt(counter).Key, rs.ElementAt(counter).Value);
                }
                catch (Exception ex)
                {
                    divProgressBarEvent.Style["background-image"] = "";

                    string pr = "[" + rs.ElementAt(counter).Key.ToString("yyyy-MM-dd") + "] to [" + rs.ElementAt(counter).Value.ToString("yyyy-MM-dd") + "]";
                    lblStatusEvent.Text = string.Format("Error at {0}. {1}", pr, ex.Message);

                    hidRunEvent.Value = "0";
                    complete = true;

                    ClearViewState();

                    ScriptManager.RegisterStartupScript(updMigrateEvent, updMigrateEvent.GetType(), "HideBlockUI", " try{ $.unblockUI();  " + GetRefreshEvent() + " } catch(e) { alert(e); } ", true);

                    return;
                }

                counter++;
                hidIndexEvent.Value = counter.ToString(CultureInfo.InvariantCulture);

                // After the last range, counter equals the range count, which ends the run; with a
                // single range this branch is always taken, so the division below never sees t - 1
                // = 0.
                if (counter == t)
                {
                    divProgressBarEvent.Style["background-image"] = "";
                    lblStatusEvent.Text = "Process Completed.";

                    hidRunEvent.Value = "0";
                    percentage = 100;
                    complete = true;

                    ClearViewState();

                    ScriptManager.RegisterStartupScript(updMigrateEvent, updMigrateEvent.GetType(), "HideBlockUI", " try{ $.unblockUI(); " + GetRefreshEvent() + "} catch(e) { alert(e); } ", true);
                }
                else
                {
                    lblStatusEvent.Text = "Processing [" + rs.ElementAt(counter).Key.ToString("yyyy-MM-dd") + "] to [" + rs.ElementAt(counter).Value.ToString("yyyy-MM-dd") + "]";
                    // For example, with 12 ranges and counter 6: 6 / 11 × 100 = 54.545…, rounded
                    // to 54.55 and cast to 54.
                    percentage = (int)Math.Round(((double)counter / ((double)t - 1)) * 100, 2);
                }

            }

            if (this.Context != null)
            {
                // A lost session or sign-in token ends the run even after a successful step and
                // alerts the user before refreshing.
                if ((this.Context.Session == null || this.SignInToken == null))
                {
                    divProgressBarEvent.Style["background-image"] = "";

                    hidRunEvent.Value = "0";

                    ClearViewState();

                    complete = true;

                    ScriptManager.RegisterStartupScript(updMigrateEvent, updMigrateEvent.GetType(), "HideBlockUI", " try{ $.unblockUI(); alert('Session timeout !'); " + GetRefreshEvent() + " } catch(e) { alert(e); } ", true);
                }
            }

            // The next step is posted back only while the run is not complete and hidRunEvent is
            // still "1".
            if (!complete) ScriptManager.RegisterStartupScript(updMigrateEvent, updMigrateEvent.GetType(), "ReCall", GetEventScript(hidRunEvent.Value), true);

            divProgressBarEvent.Style["width"] = percentage.ToString(CultureInfo.InvariantCulture) + "%";
        }

        #endregion

        #region methods
        /// <summary>
        /// Drops the run's ViewState data once the run has ended, whether by completion, error or
        /// timeout.
        /// </summary>
        private void ClearViewState()
        {
            ProcessYear = null;
            Ranges = null;
        }

        private void InitControls()
        {
            ddlYear.Items.Clear();

            MigrateHandler handler = new MigrateHandler(Credential);

            // The year list comes from the query that matches the migration mode; any other mode
            // leaves the list empty.
            if (CasualLabourToken.Migrate == "1") {

                DataTable dtTranDate = handler.GetTranYear();
                if (dtTranDate != null && dtTranDate.Rows.Count > 0)
                {
                    foreach (DataRow dr in dtTranDate.Rows)
                    {
                        ddlYear.Items.Add(dr["YEAR"].ToString().Trim());
                    }
                }
            }

            if (CasualLabourToken.Migrate == "2") {

                DataTable dtTranDate = handler.GetTranYear2();
                if (dtTranDate != null && dtTranDate.Rows.Count > 0)
                {
                    foreach (DataRow dr in dtTranDate.Rows)
                    {
                        ddlYear.Items.Add(dr["YEAR"].ToString().Trim());
                    }
                }
            }
            
            // The current year is preselected when it is listed; otherwise IndexOf returns -1,
            // which clears the selection.
            ddlYear.SelectedIndex = ddlYear.Items.IndexOf(ddlYear.Items.FindByValue(DateTime.Now.Year.ToString()));
        }

        private string GetEventScript(string runEvent)
        {
            // Returns the script that triggers the next step, or "" once the run flag is no longer
            // "1".
            return runEvent.Equals("1") ? " __doPostBack('" + btnRunMigrateEvent.ClientID + "', ''); " : "";
        }

        private string GetRefreshEvent()
        {
            return " __doPostBack('" + btnRefresh.ClientID + "', ''); ";
        }

        /// <summary>
        /// Appends one "dd/MM/yyyy HH:mm" line per logged "SETTINGS" action of the module, ordered
        /// by date and time, to the label's existing text.
        /// </summary>
        private void BindSettingMigrateLog()
        {
            ActionParam param = new ActionParam();
            param.Query.Module = "CasualLabour";
            param.Query.Action = "SETTINGS";
            param.OrderBy = ActionParam.OrderBys.DATETIME;

            BaseHandler handler = new BaseHandler(Credential);

            DataTable dtLog = handler.Get<ActionEntity>(param);
            foreach (DataRow dr in dtLog.Rows)
            {

                string temp = dr["ACTION"].ToTrim();

                string date = dr["DATE"].ToDateTime().ToString("dd/MM/yyyy");
                string time = dr["TIME"].ToDateTime().ToString("HH:mm");

                lblMigrateSettingLog.Text += date + " " + time + "<br />";
            }
        }
        #endregion
    }
}

/*
 * A web page for keeping a list of entries, each with a year, a date, a description and a state,
 * shown in an editable grid. On the first request it fills the year list and binds the grid. The
 * add, save and delete buttons each call the shared Handler and then rebind the grid, so the grid
 * shows what is stored after every action. The column constants locate each row's controls by cell
 * index, and BindData copies each row's hidden date value into that row's date picker in
 * day/month/year form.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Lorrerex.Misc;
using Lorrerex.Solution.TimeSheet.Entities;
using Lorrerex.Solution.TimeSheet.Params;
using Lorrerex.Web.Misc.MsgBoxs;

namespace Lorrerex.Solution.TimeSheet.Web.Base.Setup
{
    public class BasePhEveSetup : Lorrerex.Solution.TimeSheet.Web.Base.Core.BasePage
    {
        protected Lorrerex.Web.Controls.BaseUiDatePicker udpDate;
        protected System.Web.UI.WebControls.DropDownList ddlYear;
        protected System.Web.UI.WebControls.GridView gvPhEve;
        protected System.Web.UI.WebControls.TextBox txtDesc;
        protected System.Web.UI.WebControls.TextBox txtState;

        #region "Const"

        /// <summary>
        /// Grid cell indexes used with FindControl: cell 0 holds the row's checkbox and hidden id,
        /// and cells 2 to 4 hold the editable date, description and state controls.
        /// </summary>
        private const int ColCheck = 0;
        private const int ColYear = 1;
        private const int ColDate = 2;
        private const int ColDesc = 3;
        private const int ColState = 4;
        #endregion

        #region "Page_Load"

        protected void Page_Load(object sender, EventArgs e)
        { 
            // Setup runs only on the first request, so a postback does not rebind the grid or
            // reset the inputs before the click handlers read the user's edits.
            if (!Page.IsPostBack) {
                InitControls();
            }
        }
        #endregion

        #region "btnDelete_Click"

        protected void btnDelete_Click(Object sender, EventArgs e)
        { 
            bool IsDelete = false;
            for (int i = 0; i < gvPhEve.Rows.Count; i++) {
                HiddenField hidId = (HiddenField)gvPhEve.Rows[i].Cells[ColCheck].FindControl("hidId");
                // Each checked row is deleted on its own by its hidden id, so several rows can be
                // removed in one click.
                if (((CheckBox)gvPhEve.Rows[i].Cells[ColCheck].FindControl("chkSelect")).Checked) {
                    PhEveEntity entity = new PhEveEntity();
                    entity.Id = hidId.Value.ToIntNull();
                    Handler.Delete<PhEveEntity>(entity, null, true);
                    IsDelete = true;
                }
            }
            // The message appears when at least one row was checked, whatever the handler
            // returned.
            if (IsDelete) {
                Lorrerex.Web.Misc.MsgBoxs.MsgBox.Prompt(this, "Record has been deleted.", Lorrerex.Web.Misc.MsgBoxs.PromptTypes.Information, null, Lorrerex.Web.Misc.MsgBoxs.PromptActions.Nothing, null, null);
            }
            // Rebinding after the loop makes deleted rows drop out of the grid.
            BindData();
        }
        #endregion

        #region "btnSave_Click"

        protected void btnSave_Click(Object sender, EventArgs e)
        { 
            // Every listed row is written back, changed or not, and the handler's error text
            // replaces the success message when any update fails.
            string Msg = "Record has been saved.";
            for (int i = 0; i < gvPhEve.Rows.Count; i++) {
                HiddenField hidId = (HiddenField)gvPhEve.Rows[i].Cells[ColCheck].FindControl("hidId");
                Lorrerex.Web.Controls.BaseUiDatePicker udpSubDate = (Lorrerex.Web.Controls.BaseUiDatePicker)gvPhEve.Rows[i].Cells[ColDate].FindControl("udpSubDate");
                TextBox txtSubDesc = (TextBox)gvPhEve.Rows[i].Cells[ColDesc].FindControl("txtSubDesc");
                TextBox txtSubState = (TextBox)gvPhEve.Rows[i].Cells[ColState].FindControl("txtSubState");
                PhEveEntity entity = new PhEveEntity();
                entity.Id = hidId.Value.ToIntNull();
                entity.Date = udpSubDate.Text.ToDateTimeNull();
                entity.Name = txtSubDesc.Text.Trim();
                entity.State = txtSubState.Text.Trim();
                // A negative return counts as a failure, so when several rows fail, the last
                // failing row's message is the one shown.
                if (Handler.Update<PhEveEntity>(entity, null, true) < 0) {
                    Msg = Handler.ErrMsg;
                }
            }
            Lorrerex.Web.Misc.MsgBoxs.MsgBox.Prompt(this, Msg, Lorrerex.Web.Misc.MsgBoxs.PromptTypes.Information, null, Lorrerex.Web.Misc.MsgBoxs.PromptActions.Nothing, null, null);
            BindData();
        }
        #endregion

        #region "btnAdd_Click"

        protected void btnAdd_Click(Object sender, EventArgs e)
        { 
            PhEveEntity entity = new PhEveEntity();
            // The year comes from the dropdown on its own and is not taken from the chosen date.
            entity.Year = ddlYear.SelectedValue;
            entity.Date = udpDate.Text.ToDateTimeNull();
            entity.Name = txtDesc.Text.Trim();
            entity.State = txtState.Text.Trim();
            string Msg = string.Empty;
            int retVal = Handler.Insert<PhEveEntity>(entity, null, true);
            if (retVal < 0) {
                Msg = Handler.ErrMsg;
            } else {
                Msg = "Record has been inserted.";
            }
            Lorrerex.Web.Misc.MsgBoxs.MsgBox.Prompt(this, Msg, Lorrerex.Web.Misc.MsgBoxs.PromptTypes.Information, null, Lorrerex.Web.Misc.MsgBoxs.PromptActions.Nothing, null, null);
            BindData();
        }
        #endregion

        #region "BindData"

        private void BindData()
        { 
            PhEveParam param = new PhEveParam();
            // The parameter object is passed with none of its members set.
            DataTable dt = Handler.Get<PhEveEntity>(param, null);
            gvPhEve.DataSource = dt;
            gvPhEve.DataBind();
            if (gvPhEve.Rows.Count > 0) {
                for (int i = 0; i < gvPhEve.Rows.Count; i++) {
                    HiddenField hidDate = (HiddenField)gvPhEve.Rows[i].Cells[ColDate].FindControl("hidDate");
                    Lorrerex.Web.Controls.BaseUiDatePicker udpSubDate = (Lorrerex.Web.Controls.BaseUiDatePicker)gvPhEve.Rows[i].Cells[ColDate].FindControl("udpSubDate");
                    try {
                        // The hidden field holds the bound date, which is parsed with the server
                        // culture and rewritten as dd/MM/yyyy. Any value that fails to parse
                        // throws, the exception is swallowed, and that row's picker keeps its
                        // bound text.
                        udpSubDate.Text = DateTime.Parse(hidDate.Value).ToString("dd/MM/yyyy");
                    } catch {
                    }
                }
            }
        }
        #endregion

        #region "FillDdlYear"

        private void FillDdlYear()
        { 
            ddlYear.Items.Clear();
            var intYear = (DateTime.Now.Year - 50);
            // The loop runs from the current year minus 50 up to, but not including, the current
            // year plus 50. For a current year Y this gives 100 items, Y-50 through Y+49.
            while (intYear < (DateTime.Now.Year + 50)) {
                ddlYear.Items.Add(new ListItem(intYear.ToString(System.Globalization.CultureInfo.InvariantCulture), intYear.ToString(System.Globalization.CultureInfo.InvariantCulture)));
                intYear = (intYear + 1);
            }
            // The current year always falls inside that range, so selecting it always finds an
            // item.
            ddlYear.SelectedValue = DateTime.Now.Year.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }
        #endregion

        #region "InitControls"

        protected void InitControls()
        { 
            // The add form's date defaults to today in the current culture's short date format.
            udpDate.Text = DateTime.Today.ToShortDateString();
            FillDdlYear();
            BindData();
        }
        #endregion
    }
}

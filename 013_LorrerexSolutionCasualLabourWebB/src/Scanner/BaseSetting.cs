/*
 * Settings page for the scanner. On first load it shows the company and access level, fills the
 * station and card-action lists preselected from the session, and lists the "CasualLabour"
 * parameter rows in a grid. Add and Delete work on the code typed in the box. Save writes each
 * grid row's two value boxes back. It then replaces the session copies of the CasualLabour token,
 * station and card action, so station and card-action choices take effect only on Save.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.Misc;
using Lorrerex.Solution.CasualLabour.Handlers;
using Lorrerex.Solution.Shared.Scanner.Core;
using Lorrerex.Solution.Shared.Scanner.Items;
using Lorrerex.Solution.Shared.Scanner.Managers;

namespace Lorrerex.Solution.CasualLabour.Web.Base.Scanner
{
    public class BaseSetting : ScannerBasePage
    {
        #region Controls

        protected Panel Panel1;
        protected UpdatePanel UpdatePanel1;
        protected TextBox txtCompany;
        protected TextBox txtAccess;
        protected DropDownList ddlStation;
        protected DropDownList ddlCardAction;
        protected TextBox txtCode;
        protected Button btnAdd;
        protected Button btnDelete;
        protected Button btnSave;
        protected Label lblMessage;
        protected GridView gvSetting;

        #endregion

        #region Protected Method

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                InitControls();
                FillDdlStation();
                FillDdlCardAction();
                BindData();
            }
        }

        protected void btnAdd_Click(object sender, EventArgs e)
        {
            // Only category and code are set, so the new row starts with ParamView's default value
            // and description.
            var view = new ParamView
            {
                Category = "CasualLabour",
                Param = txtCode.Text.Trim(),
            };

            var manager = new ParamManager(Credential);
            var lineAffected = manager.Insert(view);

            // The message depends only on the affected-row count, and the grid is rebound either
            // way.
            if (lineAffected > 0)
            {
                // Insert Successfully
                lblMessage.Text = "Record has been inserted.";
            }
            else
            {
                // Nothing
                lblMessage.Text = "Fail to insert record.";
            }

            BindData();
        }

        protected void btnDelete_Click(object sender, EventArgs e)
        {
            var manager = new ParamManager(Credential);
            // Every row matching category and code is deleted one by one by Id. If no row matches,
            // there is no message, just a rebind.
            var table = manager.Get("CasualLabour", txtCode.Text.Trim());

            if (table.Rows.Count > 0)
            {
                var view = new ParamView();

                foreach (System.Data.DataRow dr in table.Rows)
                {
                    view.Id = dr["Id"].ToInt();

                    var lineAffected = manager.Delete(view);

                    // The first failed delete stops the loop and returns before BindData, so
                    // earlier deletions stay done and the grid still shows the old rows.
                    if (lineAffected <= 0)
                    {
                        // Nothing
                        lblMessage.Text = "Fail to delete record.";
                        return;
                    }
                }

                // Delete Successfully
                lblMessage.Text = "Record has been deleted.";
            }

            BindData();
        }

        protected void btnSave_Click(object sender, EventArgs e)
        {
            // Grid row i is paired with DataKeys[i], whose "ID" value picks the row to update. The
            // code is taken from the label, and value and description from the two text boxes.
            for (int i = 0; i < gvSetting.Rows.Count; i++)
            {
                var view = new ParamView
                {
                    Id = gvSetting.DataKeys[i].Values["ID"].ToInt(),
                    Category = "CasualLabour",
                    Param = ((Label)gvSetting.Rows[i].FindControl("lblCode")).Text.Trim(),
                    Value = ((TextBox)gvSetting.Rows[i].FindControl("txtValue1")).Text.Trim(),
                    Description = ((TextBox)gvSetting.Rows[i].FindControl("txtValue2")).Text.Trim()
                };

                var manager = new ParamManager(Credential);
                manager.Update(view);
            }

            // The grid is rebound before Reset so it shows the saved values. Reset then reloads
            // the token and takes the current dropdown selections.
            BindData();
            Reset();
            lblMessage.Text = "Record has been updated.";
        }

        #endregion

        #region Private Method

        // Init Controls
        private void InitControls()
        {
            // The displayed access text comes from the role key; a role missing from the
            // dictionary makes this lookup throw.
            SignInToken.Location = "Setting";

            txtCompany.Text = Credential.Company;
            txtAccess.Text = Resource.Accesses[Credential.Role];
        }

        // Fill Ddl Station
        private void FillDdlStation()
        {
            ddlStation.DataSource = Core.Resource.Stations;
            ddlStation.DataTextField = "Value";
            ddlStation.DataValueField = "Key";
            ddlStation.DataBind();
            // Setting SelectedValue after DataBind requires the session station to be one of the
            // listed keys; ASP.NET throws for a value not in the list.
            ddlStation.SelectedValue = ActiveStation;
        }

        // Fill Ddl Card Action
        private void FillDdlCardAction()
        {
            ddlCardAction.DataSource = Core.Resource.CardActions;
            ddlCardAction.DataTextField = "Value";
            ddlCardAction.DataValueField = "Key";
            ddlCardAction.DataBind();
            ddlCardAction.SelectedValue = ActiveCardAction;
        }

        // Bind Data
        private void BindData()
        {
            var manager = new ParamManager(Credential);
            var table = manager.Get("CasualLabour");

            gvSetting.DataSource = table;
            gvSetting.DataBind();
        }

        // Reset
        private void Reset()
        {
            // The session's CasualLabour token is replaced with the one from a fresh BaseHandler,
            // and station and card action are taken from the dropdowns. The master page and scan
            // pages read these session keys on later requests.
            var baseHandler = new BaseHandler(Credential);

            // Reset Token
            Session["CasualLabourToken"] = baseHandler.CasualLabourToken;

            // Reset Station
            Session["Station"] = ddlStation.SelectedValue;

            // Reset Card Action
            Session["CardAction"] = ddlCardAction.SelectedValue;
        }

        #endregion
    }
}

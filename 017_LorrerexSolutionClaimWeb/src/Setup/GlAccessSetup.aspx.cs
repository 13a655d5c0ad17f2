/*
 * Keeps the date range stored as the Claim module's "glaccess" parameter. It reads the range onto
 * two date pickers and writes it back when the user saves. InitControls runs first on every
 * request and creates an empty parameter row if none exists, so BindData and the save handler
 * always find a row to read or update. The range is stored in Value1 as start and end date text
 * joined by "~".
 */
using System;
using Lorrerex.Misc;
using Lorrerex.Misc.Attributes;
using Lorrerex.Solution.Claim.Core.Params;
using Lorrerex.Solution.Claim.Web.Core;
using Lorrerex.Solution.Claim.Web.Core.Utils;
using Lorrerex.Shared.Handlers;
using Lorrerex.Shared.Items;
using static Lorrerex.Shared.Resource.Messages;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Web.Misc.MsgBoxs;
using WebUtil = Lorrerex.Solution.Claim.Web.Core.Utils.WebUtil;

namespace Lorrerex.Solution.Claim.Web.Setup
{
    [RoleAttribute("admin")]
    public partial class GlAccessSetup : BasePage
    {
        #region Constant Variables

        #endregion

        #region Properties



        #endregion

        #region Events

        /// <summary>
        /// Only "hr" and "admin" see the page. The pickers are loaded from the stored value on the
        /// first request only, so values the user has typed survive postbacks.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            InitControls();
            switch (Credential.Role)
            {
                case "hr":
                case "admin":
                    if (!Page.IsPostBack)
                    {
                        BindData();
                    }
                    break;
                default:
                    this.Page.Visible = false;
                    break;
            }
        }

        protected void Page_Unload(object sender, EventArgs e)
        {

        }

        protected void btnSave_Click(object sender, EventArgs e)
        {
            // Both dates are required, and a start date after the end date is rejected. Equal
            // dates pass.
            if (string.IsNullOrEmpty(dpStartDate.Text) || string.IsNullOrEmpty(dpEndDate.Text))
            {
                MsgBox.Prompt(this.Page, string.Format(Alert.RequireSelect, "Date From and Date To"));
            }
            else if (dpStartDate.Text.ToDateTime() > dpEndDate.Text.ToDateTime())
            {
                MsgBox.Prompt(this.Page, string.Format("{0} must be greater than {1}.", "Date To", "Date From"));
            }
            else
            {
                // The pickers' text is stored as entered, for example "start~end". BindData later
                // splits it on "~" and reformats each half.
                var value = dpStartDate.Text + "~" + dpEndDate.Text;
                var param = new ParamEntity
                {
                    Value1 = value,
                    Conditions = new[]
                    {
                        new ConditionItem {Name = "Module", Value = "Claim"},
                        new ConditionItem {Name = "Code", Value = "glaccess"}
                    }
                };

                new ParamHandler(Credential).Update<ParamEntity>(param);
                MsgBox.Prompt(this.Page, "Record has been updated.");

                BindData();
            }
        }

        #endregion

        /// <summary>
        /// Splits Value1 on "~" and shows each part reformatted as yyyy-MM-dd. When the value is
        /// null or empty, both pickers are cleared.
        /// </summary>
        private void BindData()
        {
            var p = new ParamParam {Query = {Module = "Claim", Code = "glaccess"}};
            var value = new ParamHandler(Credential).GetEntity<ParamEntity>(p).Value1;
            if (!string.IsNullOrEmpty(value))
            {
                var dates = value.Split('~');
                this.dpStartDate.Text = dates[0].ToDateTime().ToString("yyyy-MM-dd");
                this.dpEndDate.Text = dates[1].ToDateTime().ToString("yyyy-MM-dd");
            }
            else
            {
                this.dpStartDate.Text = string.Empty;
                this.dpEndDate.Text = string.Empty;
            }
        }

        private void InitControls()
        {
            WebUtil.SetNoCache(this);
            if (string.IsNullOrEmpty(Credential.Role))
            {
                this.Page.Visible = false;
                return;
            }
            SignInToken.Location = "GL Access Setup";

            // Makes sure the "glaccess" row exists before BindData or btnSave_Click run. If it did
            // not, BindData's read of Value1 and the update in btnSave_Click would have no row to
            // work with.
            var p = new ParamParam { Query = { Module = "Claim", Code = "glaccess" } };
            var hd = new ParamHandler(Credential);
            var param = hd.GetEntity<ParamEntity>(p);
            if (param == null)
            {
                param = new ParamEntity()
                {
                    Module = "Claim",
                    Code = "glaccess"
                };
                hd.Insert<ParamEntity>(param);
            }
        }
    }
}

/*
 * Copies one shift record, chosen by the "id" request key, to a target work group, shift code and
 * weekday. On the first load it fills the work group list from code category "WGP" and then loads
 * the source shift. The source's work group, shift and weekday go into hidden fields, and the same
 * values preselect the target controls. On save it rejects a target that already exists, writes an
 * audit entry, and calls ShiftHandler.CopyShift with the source values from the hidden fields and
 * the target values from the controls. On success it registers script that passes the target work
 * group to the parent window and closes its dialogs.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.Solution.Shared.Managers;
using Lorrerex.Solution.TimeSheet.Entities;
using Lorrerex.Solution.TimeSheet.Handlers;
using Lorrerex.Solution.TimeSheet.Params;
using Lorrerex.Solution.TimeSheet.Web.Base.Core;
using Lorrerex.Web.Misc.MsgBoxs;
using Lorrerex.Misc;

namespace Lorrerex.Solution.TimeSheet.Web.Base.Setup
{
    public class BaseShiftCopy : BasePage
    {
        #region ASP.Net Controls Delaration

        protected DropDownList ddlWorkGroup;
        protected DropDownList ddlWeekDay;

        /// <summary>
        /// The hidden fields hold the source key from BindData across postbacks and form the "from"
        /// side of the copy and of the audit entry.
        /// </summary>
        protected HtmlInputHidden hidId;
        protected HtmlInputHidden hidWorkGroup;
        protected HtmlInputHidden hidShift;
        protected HtmlInputHidden hidWeekDay;

        protected TextBox txtShiftCode;

        #endregion

        #region Page Events

        /// <summary>
        /// Page Load event when a page is called
        /// </summary>
        /// <param name="sender">Object that raised the event</param>
        /// <param name="e">List of event arguments</param>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!this.Page.IsPostBack)
            {
                this.InitControls();

                // The dropdown must be filled before BindData, because BindData selects the source
                // work group by searching these items.
                FillDdlWorkGroup();

                this.BindData();
            }
        }

        protected void btnSave_Click(object sender, EventArgs e)
        {

            var param = new ShiftParam();
            // The item's Text (the work group CODE) is used, not its Value (the ID), for the
            // check, the audit entry and the copy.
            param.Query.WorkGroup = ddlWorkGroup.SelectedItem.Text.Trim();
            param.Query.Shift = txtShiftCode.Text.Trim();
            param.Query.WeekDay = ddlWeekDay.SelectedValue.Trim();

            // Any existing row with the same work group, shift and weekday stops the save before
            // anything is written.
            DataTable dtCheck = this.Handler.Get<ShiftEntity>(param);
            if (dtCheck != null)
            {
                if (dtCheck.Rows.Count > 0)
                {
                    MsgBox.Prompt(this, "Same record exists.", PromptTypes.Exclamation, null, PromptActions.None, "Duplicate Record");
                    return;
                }
            }

            var handler = new ShiftHandler(Credential);

            //Prepare Data for Audit Trail
            Dictionary<string, object> data = new Dictionary<string, object>
            {
                { "LoginId", Credential.LoginId },
                { "EmpNo", Credential.EmpNo },
                { "IP", Credential.Ip },
                { "From Work Group", hidWorkGroup.Value },
                { "From Shift", this.hidShift.Value },
                { "From Week Day", this.hidWeekDay.Value },
                { "To Work Group", ddlWorkGroup.SelectedItem.Text.Trim() },
                { "To Shift", txtShiftCode.Text.Trim() },
                { "To Week Day", ddlWeekDay.SelectedValue.Trim() }
            };
            // The audit entry is inserted before CopyShift runs, so it is recorded even when the
            // copy then fails.
            new ActionManager(Credential).Insert("Copy Shift", data);

            // A return value above -1 counts as success; otherwise the handler's ErrMsg is shown.
            if (handler.CopyShift(this.hidWorkGroup.Value, this.hidShift.Value, this.hidWeekDay.Value
                            ,ddlWorkGroup.SelectedItem.Text.Trim(), txtShiftCode.Text.Trim(), ddlWeekDay.SelectedValue.Trim()) > -1)
            {
                MsgBox.Prompt(this, "Record has been inserted.", PromptTypes.Information
                        , null, PromptActions.None, "Copy Shift");


                // The target work group is passed through Encode before it is placed inside the
                // quoted JavaScript argument. The 10 ms timeout runs Close after the script block
                // has loaded.
                string script = "function Close(){ window.parent.SetValue('" + Encode(ddlWorkGroup.SelectedItem.Text.Trim()) + "'); window.parent.$CloseAllDialog();}\r\n";
                script += "window.setTimeout('Close()', 10);\r\n";
                ClientScript.RegisterClientScriptBlock(typeof(Page), "UiDialogBoxClose", "<script type='text/javascript'>" + script + "</script>");
            }
            else
            {
                MsgBox.Prompt(this, handler.ErrMsg, PromptTypes.Exclamation
                    , null, PromptActions.None, "Error");
            }
            
        }
        #endregion

        #region Control Events

        private void FillDdlWorkGroup()
        {
            var p = new CodeParam();
            p.Query.Category = "WGP";
            p.OrderBy = CodeParam.OrderBys.ID;

            var param = p;
            DataTable dtLayouts = new CodeHandler(Credential).Get(param);

            ddlWorkGroup.Items.Clear();
            foreach (DataRow dr in dtLayouts.Rows)
            {
                // Each item shows the CODE and carries the ID as its value.
                ddlWorkGroup.Items.Add(new ListItem(dr["CODE"].ToTrim(), dr["ID"].ToTrim()));
            }
        }

        #endregion

        #region Custom Method

        /// <summary>
        /// Initialization of required control settings
        /// </summary>
        private void InitControls()
        {
            this.hidId.Value = this.RequestKeys["id"];
        }

        private void BindData()
        {
            // A missing or non-integer id becomes -1 and is used as the query Id; if no row comes
            // back, the hidden fields and controls stay unset.
            int id = hidId.Value.ToIntNull() ?? -1;
            DataTable dt = this.Handler.Get<ShiftEntity>(new ShiftParam { Query = { Id = id } });
            if (dt != null)
            {
                if (dt.Rows.Count > 0)
                {
                    this.hidWorkGroup.Value = dt.Rows[0]["WORKGROUP"].ToTrim();
                    this.hidShift.Value = dt.Rows[0]["SHIFT"].ToTrim();
                    this.hidWeekDay.Value = dt.Rows[0]["WDAY"].ToTrim();


                    //select ddlWorkgroup
                    if (ddlWorkGroup.Items.FindByText(dt.Rows[0]["WORKGROUP"].ToTrim()) != null)
                    {
                        ddlWorkGroup.Items.FindByText(dt.Rows[0]["WORKGROUP"].ToTrim()).Selected = true;
                    }

                    txtShiftCode.Text = dt.Rows[0]["SHIFT"].ToTrim();

                    //select ddlWeekDay
                    if (ddlWeekDay.Items.FindByValue(dt.Rows[0]["WDAY"].ToTrim()) != null)
                    {
                        ddlWeekDay.Items.FindByValue(dt.Rows[0]["WDAY"].ToTrim()).Selected = true;
                    }
                }
            }
        }
            #endregion
    }
}

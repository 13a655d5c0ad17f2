/*
 * Lets an admin send a message to an employee picked through the grouping filter control and lists
 * that employee's messages in a grid. The first request binds the list. On later postbacks, a
 * change of grouping rebuilds the employee lookup, and a change of employee rebinds the list.
 * Sending or deleting a message writes through MessageHandler and then rebinds the grid, so it
 * always reflects the stored data.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data;
using Lorrerex.Misc.Attributes;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Core.Handlers;
using static Lorrerex.Shared.Resource;
using Lorrerex.Web.Misc.MsgBoxs;
using Lorrerex.Solution.Web.Base.Controls;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Misc;

namespace Lorrerex.Solution.Web.Base.Setup
{
    [RoleAttribute("ADMIN")]
    public class BaseMessageSetup : BasePage
    {
        protected HtmlTableRow trGrouping;
        protected BaseDataFilter ddlGrouping;
        protected Label lblSubject;
        protected TextBox txtSubject;
        protected Label lblMessage;
        protected TextBox txtMessage;
        protected Button btnSend;
        protected GridView gv;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                InitControls();
                BindData();
            }
            else
            {
                // A grouping change only refreshes the employee choices; the grid is rebound only
                // when the employee itself changes.
                if (ddlGrouping.IsPostBackGrouping())
                {
                    ddlGrouping.BindEmpLookUp();
                }
                if (ddlGrouping.IsPostBackEmpLookUp())
                {
                    BindData();
                }
            }
        }

        protected void gv_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            // DataItem is null for header and footer rows; the cast succeeds, but te is used only
            // inside the data-row branch.
            MessageEntity te = (MessageEntity)e.Row.DataItem;
            if(e.Row.RowType == DataControlRowType.DataRow)
            {
                Label lblDate = (Label)e.Row.FindControl("lblDate");
                Label lblTime = (Label)e.Row.FindControl("lblTime");
                Label lblFrom = (Label)e.Row.FindControl("lblFrom");
                Label lblBody = (Label)e.Row.FindControl("lblBody");
                // Date and Time are nullable and read through .Value; they are shown as, for
                // example, "05/03/2024" and "14:07".
                lblDate.Text = te.Date.Value.ToString("dd/MM/yyyy");
                lblTime.Text = te.Time.Value.ToString(@"HH\:mm");
                // Sender and body are HTML-encoded because the labels render their text as markup.
                lblFrom.Text = HttpUtility.HtmlEncode(te.From);
                lblBody.Text = HttpUtility.HtmlEncode(te.Body);
            }
        }

        protected void gv_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
            MessageHandler handler = new MessageHandler(Credential);
            // The id comes from the grid's "ID" data key, so DataKeyNames must include it; ids of
            // zero or less are ignored, with no message.
            int id = gv.DataKeys[e.RowIndex]["ID"].ToInt();
            MessageEntity entity = new MessageEntity
            {
                Id = id
            };
            if (entity.Id > 0)
            {
                handler.Delete(entity);
                BindData();
                MsgBox.Prompt(this, "Record has been deleted.");
            }
        }

        protected void btnSend_Click(object sender, EventArgs e)
        {
            MessageHandler handler = new MessageHandler(Credential);
            MessageEntity entity = new MessageEntity
            {
                Date = DateTime.Now,
                Time = DateTime.Now,
                From = Credential.UserId,
                To = ddlGrouping.SelectedEmployee,
                Body = txtMessage.Text.ToTrim()
            };
            // EmpNo is set only when the role is exactly "admin" or "hr", in lowercase.
            if (Credential.Role == "admin" || Credential.Role == "hr") entity.EmpNo = ddlGrouping.SelectedEmployee;
            handler.Insert(entity);
            BindData();
            MsgBox.Prompt(this, "Record has been inserted.");
        }

        /// <summary>
        /// Initializes the controls.
        /// </summary>
        protected void InitControls()
        {
                
        }

        /// <summary>
        /// Binds the data.
        /// </summary>
        private void BindData()
        {
            // Lists only messages addressed to the selected employee.
            MessageParam param = new MessageParam
            {
                Query =
                {
                    To = ddlGrouping.SelectedEmployee
                },
            };
            IEnumerable<MessageEntity> lists = new MessageHandler(Credential).GetEntities(param);
            gv.DataSource = lists;
            gv.DataBind();
        }
    }
}

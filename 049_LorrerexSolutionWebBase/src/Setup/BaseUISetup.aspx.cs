/*
 * Lets an admin edit the system display texts: two top lines, greeting, message, body, news and
 * dashboard text. On first load it reads all System-module parameters, maps them onto a
 * SignInToken with ToToken and copies its text properties into the boxes. Save writes each trimmed
 * box back as a System parameter under a fixed code, then shows a confirmation prompt.
 */
using System;
using System.Data;
using System.Web.Services;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.Misc;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Web.Misc.MsgBoxs;
using Lorrerex.Misc.Attributes;
using Lorrerex.Solution.Web.Base.Core;

namespace Lorrerex.Solution.Web.Base.Setup
{
    [RoleAttribute("ADMIN")]
    public class BaseUISetup : BasePage
    {
        protected Label lblGreetingMsg;
        protected TextBox txtGreetingMsg;
        protected Label lblTop;
        protected TextBox txtTop1;
        protected TextBox txtTop2;
        protected Label lblMessage;
        protected TextBox txtMessage;
        protected Label lblBody;
        protected TextBox txtBody;
        protected Label lblNews;
        protected TextBox txtNews;
        protected Label lblDashboardMsg;
        protected TextBox txtDashboardMsg;
        protected Button btnSave;

        private void Page_Load(object sender, EventArgs e)
        {
            // Loading only on the first request keeps the Save postback from overwriting typed
            // text with stored values before btnSave_Click reads it.
            if(!IsPostBack)
            {
                InitControls();
            }
        }

        private void InitControls()
        {
            ParamHandler handler = new ParamHandler(Credential);

            ParamParam param = new ParamParam()
            {
                Field = ParamParam.Fields.ALL,
                Query =
                        {
                            Module = "System"
                        }
            };

            DataTable dt = handler.Get(param);
            // Every token text property below is trimmed, so a null in any of them throws
            // NullReferenceException and stops the load.
            var token = dt.ToToken<SignInToken>();

            txtTop1.Text = token.LitTop1.Trim();
            txtTop2.Text = token.LitTop2.Trim();
            txtGreetingMsg.Text = token.LblGreetingMsg.Trim();

            txtMessage.Text = token.LitMessage.Trim();
            txtBody.Text = token.LitBody.Trim();
            txtNews.Text = token.LitNews.Trim();

            // Each box here pairs with a fixed code in btnSave_Click. For example, txtTop1 pairs
            // with litTop1 and txtDashboardMsg pairs with dashboard.
            txtDashboardMsg.Text = token.SysDashboardText.Trim(); 
        }

        /// <summary>
        /// Builds one ParamEntity per box, all with module System, storing the trimmed text in
        /// Value2 under the box's code.
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            ParamEntity entity1 = new ParamEntity()
                                      {
                                          Module = "System",
                                          Code = "litTop1",
                                          Value2 = txtTop1.Text.Trim()
                                      };

            ParamEntity entity2 = new ParamEntity()
                                      {
                                          Module = "System",
                                          Code = "litTop2",
                                          Value2 = txtTop2.Text.Trim()
                                      };

            ParamEntity entityGreetingMsg = new ParamEntity()
                                               {
                                                   Module = "System",
                                                   Code = "lblGreetingMsg",
                                                   Value2 = txtGreetingMsg.Text.Trim()
                                               };

            ParamEntity entity3 = new ParamEntity()
                                      {
                                          Module = "System",
                                          Code = "litMessage",
                                          Value2 = txtMessage.Text.Trim()
                                      };

            ParamEntity entity4 = new ParamEntity()
                                      {
                                          Module = "System",
                                          Code = "litBody",
                                          Value2 = txtBody.Text.Trim()
                                      };

            ParamEntity entity5 = new ParamEntity()
                                      {
                                          Module = "System",
                                          Code = "litNews",
                                          Value2 = txtNews.Text.Trim()
                                      };


            ParamEntity entity6 = new ParamEntity()
                                      {
                                          Module = "System",
                                          Code = "dashboard",
                                          Value2 = txtDashboardMsg.Text.Trim()
                                      };

            // One handler carrying the current credential serves all seven saves. Each Save call
            // runs regardless of the previous one's result.
            ParamHandler handler = new ParamHandler(Credential);

            handler.Save(entity1);
            handler.Save(entity2);

            handler.Save(entityGreetingMsg);
            
            handler.Save(entity3);
            handler.Save(entity4);
            handler.Save(entity5);

            handler.Save(entity6);

            // The page is not reloaded after the prompt, so the boxes keep the text as typed
            // rather than the trimmed values that were stored.
            MsgBox.Prompt(this, "Record has been saved.");
        }
    }
}

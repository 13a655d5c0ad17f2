/*
 * Edits the single news text stored under category "CLM". On first load, BindData puts the text
 * into txtNews, or creates an empty CLM record when none exists. btnSave writes the textbox back
 * to the same category. As on the mail template page, the page is hidden for roles other than "hr"
 * or "admin".
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using Lorrerex.Misc.Attributes;
using Lorrerex.Solution.Claim.Web.Base.Core;
using Lorrerex.Solution.Claim.Business.Managers;
using Lorrerex.Solution.Claim.Core.Params;
using Lorrerex.Solution.Claim.Core.Entities;
using Lorrerex.Shared.Items;
using Lorrerex.Web.Misc.MsgBoxs;

namespace Lorrerex.Solution.Claim.Web.Base.Setup
{
    [Role("admin")]
    public class BaseNewsEditor : BasePage
    {
        #region Controls

        protected ScriptManager ScriptManager1;
        protected TextBox txtNews;
        protected Button btnSave;

        #endregion

        protected void Page_Load(object sender, EventArgs e)
        {
            InitControls();

            switch (Credential.Role)
            {
                case "hr":
                case "admin":
                    {
                        if (!Page.IsPostBack) 
                        {
                            BindData(); 
                        }
                        break;
                    }
                default:
                    Page.Visible = false;
                    break;
            }
        }

        #region Button Events

        /// <summary>
        /// The Category = CLM condition points the update at the record BindData reads. The text is
        /// saved exactly as entered, so a vmarquee wrapper added during load stays unless the user
        /// removes it.
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            var entity = new NewsEntity
            {
                News = txtNews.Text,
                Conditions = new ConditionItem[] 
                {
                   new ConditionItem {Name = "Category", Value = "CLM"}
                }
            };

            Handler.Update(entity);
            MsgBox.Prompt(Page, "Record has been updated.");
        }

        #endregion

        #region Private Methods

        private void BindData()
        {
            var param = new NewsParam { Field = NewsParam.Fields.News, Query = { Category = "CLM" } };
            var entity = Handler.GetEntity<NewsEntity>(param);

            // When no record exists, an empty CLM record is created so later saves have a row to
            // update; the textbox stays empty on that load.
            if (entity == null)
            {
                var data = new NewsEntity { Category = "CLM" };
                Handler.Insert(data);
            }
            else
            {
                string news = "<div id='vmarquee'>" + entity.News + "</div>";
                // Every "?" becomes a non-breaking space. The next Replace depends on this running
                // first, because its search string only matches the namespace tag after that
                // conversion.
                news = news.Replace("?", "&nbsp;");
                news = news.Replace("<&nbsp;xml:namespace prefix = o /&nbsp;>", "");
                news = news.Replace("<p>?</p>", "");
                txtNews.Text = news;
            }
        }

        /// <summary>
        /// With no role the page is hidden; otherwise the page location is recorded as "News
        /// Editor".
        /// </summary>
        private void InitControls()
        {
            if (String.IsNullOrEmpty(Credential.Role))
            {
                Page.Visible = false;
            }
            else SignInToken.Location = "News Editor";
        }

        #endregion
    }
}

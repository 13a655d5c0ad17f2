/*
 * Shows index suggestions for one company and runs the ones the user picks. BindData asks
 * IndexHandler for the company's IndexItems, binds them, and stores each row's SQL from its hidSql
 * field in ViewState in grid row order. btnOptimize later reads that list back by row index, runs
 * the checked rows' scripts through DbMaintainHandler with a log file per table, then rebinds. The
 * company list comes from the query string in portal mode and from all companies otherwise.
 */
using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.Misc.Utils;
using Lorrerex.Solution.Shared.Core.Entities;
using Lorrerex.Solution.Shared.Core.Handlers;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Index.Handlers;
using Lorrerex.Solution.Shared.Index.Items;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Web.Misc.MsgBoxs;

namespace Lorrerex.Solution.Web.Base
{
    public partial class BaseMaintainIndex : System.Web.UI.Page
    {
        private const string IndexScriptsKey = "IndexScripts";

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                FillDdlCompany();
                BindData();
            }
        }

        protected void ddlCompany_SelectedIndexChanged(object sender, EventArgs e)
        {
            BindData();
        }

        protected void btnCheck_Click(object sender, EventArgs e)
        {
            BindData();
        }

        /// <summary>
        /// Stops without a message when no company is selected or no script list was stored by an
        /// earlier bind.
        /// </summary>
        protected void btnOptimize_Click(object sender, EventArgs e)
        {
            string comacc = ddlCompany.SelectedValue.Trim();
            if (string.IsNullOrEmpty(comacc))
                return;

            List<string> scripts = ViewState[IndexScriptsKey] as List<string>;
            if (scripts == null)
                return;

            CredentialToken token = GetCredentialTokenWithDbUser(comacc);
            DbMaintainHandler dbMaintainHandler = new DbMaintainHandler(token);

            foreach (var row in gv.Rows)
            {
                var gvrow = (GridViewRow)row;

                CheckBox chk = (CheckBox)gvrow.FindControl("chk");
                Label lblTableName = (Label)gvrow.FindControl("lblTableName");
                Label lblColumnName = (Label)gvrow.FindControl("lblColumnName");

                if (chk.Checked)
                {
                    // scripts was built in gv.Rows order, so RowIndex picks this row's SQL; rows
                    // past the list or with an empty script are skipped.
                    if (gvrow.RowIndex < 0 || gvrow.RowIndex >= scripts.Count || string.IsNullOrEmpty(scripts[gvrow.RowIndex]))
                        continue;

                    string sql = scripts[gvrow.RowIndex];
                    // The log name joins the table, today's date and the company with illegal
                    // characters removed, e.g. "[Orders][yyyy-MM-dd][C01].txt", so runs on the
                    // same table, day and company share one file name.
                    string checkDate = DateTime.Now.ToString("yyyy-MM-dd");

                    //check log
                    string checkLogName = "[" + lblTableName.Text.Trim() + "][" + checkDate + "][" + FileUtil.RemoveIllegalCharacter(comacc) + "].txt";

                    string checkLogPath = Server.MapPath("~/Maintain/Log/Check/") + checkLogName;

                    
                    bool i = dbMaintainHandler.RunDbScripts(sql, checkLogPath, lblTableName.Text.Trim());
                }
            }

            // Rebinds so the grid shows the suggestions again after the scripts ran.
            BindData();
        }

        protected void FillDdlCompany()
        {
            // With portal=1 and a company in the query string, the list holds only that company,
            // selected; otherwise each company returned to a root token is listed.
            if (!string.IsNullOrEmpty(Request.QueryString["company"]) && Request.QueryString["portal"] == "1")
            {
                ddlCompany.Items.Clear();
                ddlCompany.Items.Add(new ListItem(Request.QueryString["company"], Request.QueryString["company"]));
                ddlCompany.Items[0].Selected = true;
            }
            else
            {
                CompanyHandler companyHandler = new CompanyHandler(new CredentialToken {IsRoot = true});

                //get company
                CompanyEntity.Result result = companyHandler.Get("", "");
                if (!result.Success)
                {
                    MsgBox.Prompt(this.Page, result.ErrMsg);
                }
                else
                {
                    if (result.Companies.Count > 0)
                    {
                        foreach (CompanyEntity.Param company in result.Companies)
                            ddlCompany.Items.Add(new ListItem {Value = company.Code, Text = company.Name});
                    }

                    // Setting SelectedValue to a value not in the list throws, so an unknown or
                    // missing DefaultCompany leaves the first company selected.
                    try
                    {
                        ddlCompany.SelectedValue = ConfigUtil.Key("DefaultCompany");
                    }
                    catch
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Both GetData and btnOptimize use this token, which pairs a fixed database user with the
        /// password GetCorrectPassword returns for that company.
        /// </summary>
        public CredentialToken GetCredentialTokenWithDbUser(string company)
        {
            BaseHandler handler = new BaseHandler(new CredentialToken());
            string password = handler.GetCorrectPassword(company);

            CredentialToken token = new CredentialToken {Company = company};
            token.DbUser = "AdsSys";
            token.DbPassword = password;

            return token;
        }

        private List<IndexItem> GetData()
        {
            string comacc = ddlCompany.SelectedValue.Trim();
            // No company gives null, which binds an empty grid and stores an empty script list.
            if (string.IsNullOrEmpty(comacc))
                return null;

            CredentialToken token = GetCredentialTokenWithDbUser(comacc);
            IndexHandler handler = new IndexHandler(token);

            List<IndexItem> indexItems = handler.RunAddIndexingTable(comacc);
            return indexItems;
        }

        /// <summary>
        /// ViewState carries the SQL across the postback so btnOptimize runs the scripts the user
        /// saw; a row without hidSql stores "" to keep positions aligned.
        /// </summary>
        private void BindData()
        {
            List<IndexItem> indexItems = GetData();

            gv.DataSource = indexItems;
            gv.DataBind();

            List<string> scripts = new List<string>();
            foreach (GridViewRow gvrow in gv.Rows)
            {
                HiddenField hidSql = (HiddenField)gvrow.FindControl("hidSql");
                scripts.Add(hidSql != null ? hidSql.Value : "");
            }

            ViewState[IndexScriptsKey] = scripts;
        }
    }
}

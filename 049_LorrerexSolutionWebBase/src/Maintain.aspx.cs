/*
 * Runs password maintenance over the selected companies and selected login types: a check pass
 * that reports counts, or an encrypt pass that lists affected employee numbers. Each pass
 * processes one company per postback. A start button resets the ViewState result list, sets the
 * hidden index to -1 and calls the matching run handler. Each later run processes the company at
 * the hidden index, advances the index, and sets the hidden run flag to "0" once every company is
 * done. Results pile up in ViewState across these postbacks, and the grid is rebound from the
 * whole list each time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Diagnostics;
using System.Data.SqlClient;

using Lorrerex.Misc;
using Lorrerex.Misc.Utils;
using Lorrerex.Data;
using Lorrerex.Solution.Shared.Core;
using Lorrerex.Solution.Shared.Core.Handlers;
using Lorrerex.Solution.Shared.Core.Entities;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Web.Controls;
using Lorrerex.Web.Misc;
using Lorrerex.Web.Misc.MsgBoxs;

namespace Lorrerex.Solution.Web.Base
{
    public partial class BaseMaintainP : System.Web.UI.Page
    {
        /// <summary>
        /// Stored in ViewState through Encrypts, so it must stay serializable.
        /// </summary>
        [Serializable]
        class EncryptItem
        {
            public string Compay;
            public string EmpNos;
            public string Type;
        }

        /// <summary>
        /// One row per company and type from a check pass. All counts are kept as trimmed strings
        /// and turned back into numbers only when a row is coloured.
        /// </summary>
        [Serializable]
        class CheckItem
        {
            public string Compay;
            public string Count;
            public string Rijndael;
            public string Aes;
            public string Blank;
            public string Type;
        }

        /// <summary>
        /// Survives across postbacks only through ViewState. It is null until btnCheck_Click
        /// assigns a new list, so Check must not run before that.
        /// </summary>
        private List<CheckItem> Checks
        {
            get { return (List<CheckItem>)ViewState["CheckItem"]; }
            set { ViewState["CheckItem"] = value; }
        }

        /// <summary>
        /// Kept in ViewState like Checks. btnEncrypt_Click must initialise it before Encrypt adds
        /// to it.
        /// </summary>
        private List<EncryptItem> Encrypts
        {
            get { return (List<EncryptItem>)ViewState["EncryptItem"]; }
            set { ViewState["EncryptItem"] = value; }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // The lists are filled only on the first load, so the user's selections persist across
            // the stepwise postbacks.
            if (!IsPostBack)
            {
                divInput.Visible = true;
                divDisplay.Visible = true;
                FillCblCompany();
                FillCblType();
            }
        }

        protected void btnCheck_Click(object sender, EventArgs e)
        {
            // Clears earlier results and sets the index to -1, so the first run only posts a
            // status and processes no company.
            Checks = new List<CheckItem>();
            hidRunCheck.Value = "1";
            hidIndexCheck.Value = "-1";
            gvCheck.Visible = true;
            gvEncrypt.Visible = false;
            btnRunCheck_Click(sender, e);
        }

        /// <summary>
        /// Handles one step of the check pass. Example with two selected companies: the first call
        /// moves the index from -1 to 0 and shows (1/2). The next call checks company 0 and shows
        /// (2/2). The third checks company 1, reaches 2 == count and marks completion. With no
        /// company selected, the first step already reaches 0 == 0 and completes.
        /// </summary>
        protected void btnRunCheck_Click(object sender, EventArgs e)
        {
            // The selection is read again on every postback, so changing the ticked companies
            // mid-run changes which company an index refers to.
            var checkedCompanies = cblCompany.Items.Cast<ListItem>().Where(chkCompany => chkCompany.Selected).ToList();
            int index = hidIndexCheck.Value.ToInt();
            int count = checkedCompanies.Count;

            if (index == -1)
            {
                index++;
                hidIndexCheck.Value = index.ToTrim();

                if (index == count)
                {
                    lblStatus.Text = "Process Completed.";
                    hidRunCheck.Value = "0";
                }
                else
                    lblStatus.Text = string.Format("Processing Company [{0}] ({1}/{2})", checkedCompanies[index].Value, index + 1, count);
            }
            else if (index < count)
            {
                Check(checkedCompanies[index]);
                index++;
                hidIndexCheck.Value = index.ToTrim();

                if (index == count)
                {
                    lblStatus.Text = "Process Completed.";
                    hidRunCheck.Value = "0";
                }
                else
                    lblStatus.Text = string.Format("Processing Company [{0}] ({1}/{2})", checkedCompanies[index].Value, index + 1, count);
            }

            gvCheck.DataSource = Checks;
            gvCheck.DataBind();
            gvCheck.HeaderRow.TableSection = TableRowSection.TableHeader;
        }

        protected void btnEncrypt_Click(object sender, EventArgs e)
        {
            // Same reset-and-step protocol as the check pass, using its own hidden index and run
            // flag.
            Encrypts = new List<EncryptItem>();
            hidRunEncrypt.Value = "1";
            hidIndexEncrypt.Value = "-1";
            gvCheck.Visible = false;
            gvEncrypt.Visible = true;
            btnRunEncrypt_Click(sender, e);
        }

        /// <summary>
        /// Follows the same index steps as btnRunCheck_Click but calls Encrypt. Only companies and
        /// types that return employee numbers add rows.
        /// </summary>
        protected void btnRunEncrypt_Click(object sender, EventArgs e)
        {
            var checkedCompanies = cblCompany.Items.Cast<ListItem>().Where(chkCompany => chkCompany.Selected).ToList();
            int index = hidIndexEncrypt.Value.ToInt();
            int count = checkedCompanies.Count;

            if (index == -1)
            {
                index++;
                hidIndexEncrypt.Value = index.ToTrim();

                if (index == count)
                {
                    lblStatus.Text = "Process Completed.";
                    hidRunEncrypt.Value = "0";
                }
                else
                    lblStatus.Text = string.Format("Processing Company [{0}] ({1}/{2})", checkedCompanies[index].Value, index + 1, count);
            }
            else if (index < count)
            {
                Encrypt(checkedCompanies[index]);
                index++;
                hidIndexEncrypt.Value = index.ToTrim();

                if (index == count)
                {
                    lblStatus.Text = "Process Completed.";
                    hidRunEncrypt.Value = "0";
                }
                else
                    lblStatus.Text = string.Format("Processing Company [{0}] ({1}/{2})", checkedCompanies[index].Value, index + 1, count);
            }

            gvEncrypt.DataSource = Encrypts;
            gvEncrypt.DataBind();
            gvEncrypt.HeaderRow.TableSection = TableRowSection.TableHeader;
        }


        protected void gvCheck_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            CheckItem item = (CheckItem)e.Row.DataItem;

            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                Label lblCompany = (Label)(e.Row.FindControl("lblCompany"));
                Label lblType = (Label)(e.Row.FindControl("lblType"));
                Label lblCount = (Label)(e.Row.FindControl("lblCount"));
                Label lblRijndael = (Label)(e.Row.FindControl("lblRijndael"));
                Label lblAes = (Label)(e.Row.FindControl("lblAes"));
                Label lblBlank = (Label)(e.Row.FindControl("lblBlank"));

                lblCompany.Text = item.Compay;
                lblType.Text = item.Type;
                lblCount.Text = item.Count;
                lblRijndael.Text = item.Rijndael;
                lblAes.Text = item.Aes;
                lblBlank.Text = item.Blank;

                // A row is flagged when any Rijndael count is present, or when the parts do not
                // add up. Example: Count 10, Aes 8, Blank 1 gives 9 ≠ 10, so the row turns red.
                if (item.Rijndael.ToInt() > 0 || item.Count.ToInt() != item.Aes.ToInt() + item.Blank.ToInt())
                    e.Row.ForeColor = System.Drawing.Color.Red;
            }
        }

        protected void gvEncrypt_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            EncryptItem item = (EncryptItem)e.Row.DataItem;

            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                Label lblCompany = (Label)(e.Row.FindControl("lblCompany"));
                Label lblType = (Label)(e.Row.FindControl("lblType"));
                Label lblEmployee = (Label)(e.Row.FindControl("lblEmployee"));

                lblCompany.Text = item.Compay;
                lblType.Text = item.Type;
                lblEmployee.Text = item.EmpNos;
                // Every encrypt row is red, because rows exist only when the handler returned
                // employees.
                e.Row.ForeColor = System.Drawing.Color.Red;
            }
        }

        private void FillCblCompany()
        {
            // A root token is used because no user is signed in. The company list is filtered by
            // the Country and Group request parameters.
            var token = new CredentialToken { IsRoot = true };
            var res = new CompanyHandler(token).Get(Request["Country"], Request["Group"]);

            if (!res.Success)
                MsgBox.Prompt(Page, res.ErrMsg);
            else
            {
                if (res.Companies.Count > 0)
                {
                    cblCompany.Items.AddRange(res.Companies.Select(m => new ListItem { Text = m.Name.ToTrim(), Value = m.Code.ToTrim() }).ToArray());
                }

                // The configured default is pre-ticked only when its code is among the loaded
                // companies, so an unknown code is ignored.
                var defaultCompany = ConfigUtil.Key("DefaultCompany");
                if (!string.IsNullOrEmpty(defaultCompany))
                {
                    if (cblCompany.Items.FindByValue(defaultCompany) != null)
                    {
                        cblCompany.Items.FindByValue(defaultCompany).Selected = true;
                    }
                }
            }
        }

        /// <summary>
        /// Each item's value is passed to PasswordHandler as the type. Login uses an empty string,
        /// while its display text becomes the Type column.
        /// </summary>
        private void FillCblType()
        {
            cblType.Items.Clear();
            cblType.Items.Add(new ListItem("Login", ""));
            cblType.Items.Add(new ListItem("Payslip", "PAYSLIP"));
        }

        /// <summary>
        /// Runs CheckPasword once per ticked type for one company and appends a row for each. The
        /// four tuple items map in order to Count, Rijndael, Aes and Blank.
        /// </summary>
        private void Check(ListItem company)
        {
            var token = Credential(company.Value);
            var handler = new PasswordHandler(token);

            foreach (ListItem item in cblType.Items)
            {
                if (item.Selected)
                {
                    var counts = handler.CheckPasword(item.Value);
                    Checks.Add(new CheckItem()
                    {
                        Compay = company.Value,
                        Count = counts.Item1.ToTrim(),
                        Rijndael = counts.Item2.ToTrim(),
                        Aes = counts.Item3.ToTrim(),
                        Blank = counts.Item4.ToTrim(),
                        Type = item.Text
                    });
                }
            }
        }

        /// <summary>
        /// Calls handler.Encrypt for each ticked type. It adds a row only when employee numbers
        /// come back, joining them with commas.
        /// </summary>
        private void Encrypt(ListItem company)
        {
            var token = Credential(company.Value);
            var handler = new PasswordHandler(token);

            foreach (ListItem item in cblType.Items)
            {
                if (item.Selected)
                {
                    var emps = handler.Encrypt(item.Value);
                    if (emps.Count > 0)
                        Encrypts.Add(new EncryptItem()
                        {
                            Compay = company.Value,
                            EmpNos = string.Join(",", emps),
                            Type = item.Text
                        });
                }
            }
        }

        /// <summary>
        /// Builds a fixed admin token for the given company. Its period is the current year and
        /// month as six digits in yyyyMM form.
        /// </summary>
        private CredentialToken Credential(string company)
        {
            return new CredentialToken { Company = company, LoginId = "admin", Role = "admin", Period = DateTime.Now.ToString("yyyyMM"), Module = "System" };
        }
    }
}

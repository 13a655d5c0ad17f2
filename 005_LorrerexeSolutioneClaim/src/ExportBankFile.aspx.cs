/*
 * Page for generating a client's bank file or PDF report. On first load it sets default dates,
 * lets BankFileHelper lay out the form for the company held in the session, and then fills the
 * company and employee lists. The generate and view buttons validate the form, then ask
 * BankFileProvider for the class matching the session's company and template. They copy the form
 * values into that class and call its export or report method on one open database connection.
 */
using System;
using System.Data;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.Controls;
using Lorrerex.eSolution.eClaim.Business;
using Lorrerex.eSolution.eClaim.Core;
using Lorrerex.eSolution.eClaim.Data;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.eClaim
{
    using Lorrerex.eSolution.eClaim.Core;
    public partial class ExportBankFile : BasePage
    {
        #region Field

        /// <summary>
        /// ViewState key under which the employee data loaded on first request is kept.
        /// </summary>
        private const string VsEmployee = "VsEmployee";
       
        /// <summary>
        /// Role from the query string, read on every request; FillDdlEmployee later upper-cases it.
        /// </summary>
        private string _role;

        #endregion

        #region Event

        protected void Page_Load(object sender, EventArgs e)
        {
            // Runs on every request, postbacks included, before the click handlers, so an employee
            // "select all" tick is already turned into "All" when Generate reads the control.
            ClickDoneEvent();
            if (Request.QueryString["role"] != null)
            {
                this._role = Request.QueryString["role"].Trim();
            }
            
            if (!Page.IsPostBack)
            {
                InitializeControl();

                BankFileHelper bfHelper = new BankFileHelper();
                // The layout must be applied before FillDdl, because FillDdlCompany only fills the
                // company list when the helper left its row visible.
                bfHelper.SetControls(this, EClaimSession.BankFileCompany);
                FillDdl();
            }
        }

        protected void btnGenerate_Click(object sender, EventArgs e)
        {
            // Both session values must be set because together they form the client name used to
            // find the bank file class. If either is missing, the click does nothing and shows no
            // message.
            if (Verify() && !String.IsNullOrEmpty(EClaimSession.BankFileCompany) && !String.IsNullOrEmpty(EClaimSession.BankFileTemplate))
            {
                Generate("BANKFILE");
            }
        }

        protected void btnView_Click(object sender, EventArgs e)
        {
            if (Verify() && !String.IsNullOrEmpty(EClaimSession.BankFileCompany) && !String.IsNullOrEmpty(EClaimSession.BankFileTemplate))
            {
                Generate("REPORT");
            }
        }

        /// <summary>
        /// Narrows the currency list to the choices allowed for the chosen payment type. For GIRO
        /// and EFT no blank entry is added, so a currency is preselected and Verify's currency
        /// check passes.
        /// </summary>
        protected void ddlPaymentType_SelectedIndexChanged(object sender, EventArgs e)
        {
            ddlCurrencyCode.Items.Clear();
            switch (ddlPaymentType.SelectedValue)
            {
                case "GIRO":
                    ddlCurrencyCode.Items.Add(new ListItem("SGD", "SGD"));
                    ddlCurrencyCode.Items.Add(new ListItem("INR", "INR"));
                    break;
                case "EFT":
                    ddlCurrencyCode.Items.Add(new ListItem("USD", "USD"));
                    break;
                // A blank or unknown payment type restores the full list with a blank entry, which
                // Verify rejects until a currency is picked.
                default:
                    ddlCurrencyCode.Items.Add(new ListItem("", ""));
                    ddlCurrencyCode.Items.Add(new ListItem("SGD", "SGD"));
                    ddlCurrencyCode.Items.Add(new ListItem("INR", "INR"));
                    ddlCurrencyCode.Items.Add(new ListItem("USD", "USD"));
                    break;
            }
        }

        #endregion
       
        #region Methods

        private void InitializeControl()
        {
            // Defaults the range to the current month. For a 30-day month the end date is day 30,
            // because DaysInMonth supplies the last day.
            wdcStartDate.Value = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
            wdcEndDate.Value = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.DaysInMonth(DateTime.Now.Year, DateTime.Now.Month));
          
            // ViewState is empty on a first request, so the employee data is loaded once per page
            // visit and carried across postbacks.
            if (ViewState[VsEmployee] == null)
            {
                ClmEmployeeAdapter ada = new ClmEmployeeAdapter();
                base.OpenDB();
                ViewState.Add(VsEmployee, ada.GetEmployeeData(ref DbConn,LoginSession.EmpNo,""));
                base.CloseDB();
            }

        }
       
        /// <summary>
        /// Opens one connection that both fillers use through DbConn, and closes it after both
        /// finish.
        /// </summary>
        private void FillDdl()
        {
            base.OpenDB();

            FillDdlCompany();
            FillDdlEmployee();

            base.CloseDB();
        }

        private void FillDdlCompany()
        {
            if (trCompany.Visible == true)
            {
                DataView dv = new DropDownListDataManager().GetDropDownListCat(ref DbConn, "COM", "");
                // The "All" entry has an empty value, so choosing it passes an empty CompanyCode
                // to the bank file class.
                ddlCompany.Items.Add(new System.Web.UI.WebControls.ListItem("All", ""));
                foreach (DataRowView row in dv)
                {
                    ddlCompany.Items.Add(new ListItem(row["NAME"].ToString().Trim(), row["ID"].ToString().Trim()));
                }
            }
        }

        private void FillDdlEmployee()
        {
            SecurityRole _securityRole = new SecurityRole();
            bool isAdmin = _securityRole.IsAdministrator(LoginSession.IsProfileAdminOfeClaim);
            // A missing role becomes an empty string, so the "EMP" comparison below is simply
            // false.
            _role = (_role ?? String.Empty).ToUpper();
            DataView dv_def = new DropDownListDataManager().GetDdlEmployee(ref DbConn, LoginSession.LoginDate.ToDateTime(), "", "", "", "", "", "", 0);
            DataTable dtDef = dv_def?.Table;
            // The same employee table feeds both the plain dropdown and the multi-select control,
            // whichever the layout shows.
            ddlEmployee.DataSource = dtDef.TrimDt();
            ddlEmployee.DataBind();
            // Inserted after DataBind, because binding replaces the list's items and would
            // otherwise drop this entry.
            ddlEmployee.Items.Insert(0, new ListItem("All", "All"));
            MultiSelectDropDownList sel = (MultiSelectDropDownList) FindControl("ucEmployee");
            if (sel != null)
            {
                sel.TextFieldName = "NAME";
                sel.ValueFieldName = "ID";
                sel.DataBind(dtDef.TrimDt());
            }

            // An employee-role user is fixed to their own employee number in both selectors and
            // cannot change it.
            if (this._role.EqualsIgnoreCase("EMP"))
            {
                ddlEmployee.SelectedValue = LoginSession.EmpNo;
                ddlEmployee.Enabled = false;
                if (sel != null)
                {
                    sel.Value = LoginSession.EmpNo;
                    sel.Enabled = false;
                }
            }
        }

        private void ClickDoneEvent()
        {
            this.DoClickDone((MultiSelectDropDownList)this.ucEmployee);
        }

        /// <summary>
        /// When the multi-select control's "select all" box is ticked, its hidden value and its
        /// text are both set to "All". Nothing changes if either inner control is missing.
        /// </summary>
        private void DoClickDone(MultiSelectDropDownList ucMultiSelect)
        {
            HtmlInputCheckBox chkbSelectAll = (HtmlInputCheckBox) ucMultiSelect.FindControl("chkbSelectAll");
            if (chkbSelectAll != null && chkbSelectAll.Checked == true)
            {
                HiddenField txtValue = (HiddenField) ucMultiSelect.FindControl("txtValue");
                TextBox txtText = (TextBox) ucMultiSelect.FindControl("txtText");
                if (txtValue != null && txtText != null)
                {
                    txtValue.Value = "All";
                    txtText.Text = "All";
                }
            }
        }
        /// <summary>
        /// An empty selection is treated as "All", the same value the select-all handling produces.
        /// </summary>
        private string ReturnMultiSelectDdlValue(MultiSelectDropDownList ucMultiSelect)
        {
            if (String.IsNullOrEmpty(ucMultiSelect.Value))
            {
                return "All";
            }
            else
            {
                return ucMultiSelect.Value;
            }
        }

        /// <summary>
        /// Shows the first failing rule as a prompt and returns false. Equal start and end dates
        /// pass. Payment type and currency are checked only when their rows are visible.
        /// </summary>
        private bool Verify()
        {
            // A date counts as not chosen when converting it yields DateTime.MinValue.
            if (wdcStartDate.Value.ToDateTime() == DateTime.MinValue || wdcEndDate.Value.ToDateTime() == DateTime.MinValue)
            {
                MsgBox.MsgPrompt(Page, "Please select Start Date and End Date.");
                return false;
            }
            if (wdcEndDate.Value.ToDateTime() < wdcStartDate.Value.ToDateTime())
            {
                MsgBox.MsgPrompt(Page, "End Date MUST be later than Start Date.");
                return false;
            }
            if (trPaymentType.Visible == true && String.IsNullOrEmpty(ddlPaymentType.SelectedValue))
            {
                MsgBox.MsgPrompt(Page, "Please select Payment Type");
                return false;
            }
            if (trCurrencyCode.Visible == true && String.IsNullOrEmpty(ddlCurrencyCode.SelectedValue))
            {
                MsgBox.MsgPrompt(Page, "Please select Reimbursement Currency");
                return false;
            }
            
            return true;
        }

        private void Generate(String type)
        {
            base.OpenDB();
            // Builds the client name that BankFileProvider matches against BfAttr names. For
            // example, company "NGS" and template "T1" give "NGS_T1".
            String filename = EClaimSession.BankFileCompany + "_" + EClaimSession.BankFileTemplate;
          
            IBankFile n = BankFileProvider.GetBankFileAsembly("Lorrerex.eSolution.eClaim", filename);
            // When no class matches, nothing is exported and no message is shown; the connection
            // is still closed below.
            if (n != null)
            {
                //Set the value
                n.TokenValue = TokenValue.Value;
                n.CurrentPage = this;
                n.StartDate = wdcStartDate.Value.ToDateTime();
                n.EndDate = wdcEndDate.Value.ToDateTime();
                n.Period = LoginSession.Period;
                // Takes the first four characters of the session period as the year. The period
                // therefore needs at least four characters, or Substring throws.
                n.Year = LoginSession.Period.Substring(0, 4);
                n.Type = type;
                n.PaymentType = ddlPaymentType.SelectedValue;
                n.CurrencyCode = ddlCurrencyCode.SelectedValue;
                n.TransDate = wdcTransDate.Value.ToDateTime();
                n.FileName = txtFileName.Text.Trim();
                n.Reference = txtReference.Text.Trim().ToUpper();
                n.PaymentDesc = txtPaymentDesc.Text.Trim();
                n.SequenceNo = txtSequenceNo.Text.Trim();
                n.ConvoyId = txtConvoyId.Text.Trim().ToUpper();
                n.SortBy = ddlSortBy.SelectedValue;
                
                // Inputs in hidden rows still have their values copied, and the bank file class
                // decides which ones to use.
                if (ddlEmployee.Visible == true)
                {
                    n.EmpNo = ddlEmployee.SelectedValue;
                }
                // Checked after the plain dropdown, so if both selectors were visible the
                // multi-select value would win. When neither is visible, EmpNo stays unset.
                if (ucEmployee.Visible == true)
                {
                    n.EmpNo = this.ReturnMultiSelectDdlValue((MultiSelectDropDownList)this.ucEmployee);
                }
                if (ddlCompany.Visible == true)
                {
                    n.CompanyCode = ddlCompany.SelectedValue;
                }
                // Likewise, the company multi-select overrides the plain company dropdown. With
                // neither visible, CompanyCode stays unset.
                if (ucCompany.Visible == true)
                {
                    n.CompanyCode = this.ReturnMultiSelectDdlValue((MultiSelectDropDownList)this.ucCompany);
                }
                
                switch (type)
                {
                    case "BANKFILE":
                        {
                            n.FileFormat = FileFormat.Text;
                            n.FileExtension = "txt";
                            if (n.ExportBankFile(ref DbConn))
                            {
                                // The period is locked only after an export that reports success,
                                // and only when the lock box is both shown and ticked. This
                                // happens in the "NGS" layout, using the same dates, employee
                                // selection and period that were exported.
                                if (chkLockPeriod.Visible == true && chkLockPeriod.Checked == true)
                                {
                                    new BankFileAdapter().NgsLockPeriod(ref DbConn, n.StartDate, n.EndDate, n.EmpNo, n.Period);
                                }
                            }
                            break;
                        }
                    case "REPORT":
                        {
                            // The result of ExportReport is not checked, so a failed report gets
                            // no follow-up here.
                            n.FileFormat = FileFormat.Pdf;
                            n.FileExtension = "pdf";
                            n.ExportReport(ref DbConn);
                            break;
                        }
                }
                
            }
            base.CloseDB();
        }
        #endregion
    }
}

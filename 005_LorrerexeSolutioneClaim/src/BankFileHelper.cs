/*
 * Sets up the bank file export page's filter form for one company code. It looks up the form's
 * rows and inputs by ID, shows or hides each row, sets labels and defaults, and fills the
 * dropdowns that belong to that company's layout. The export page calls it once, on first load,
 * before it fills the company and employee lists. That order matters because the page's fill and
 * validation steps read which rows were left visible here.
 */
using System;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Controls;
using Lorrerex.eSolution.eClaim.Core;
using Lorrerex.eSolution.eClaim.Data;
using Lorrerex.eSolution.eClaim.Business;

using Lorrerex.eSolution.Class;

namespace Lorrerex.eSolution.eClaim
{
    public class BankFileHelper 
    {
        #region Methods
        /// <summary>
        /// Every control below is found by ID with a direct cast and then used without a null
        /// check. For a known company code, the page must contain all of them with the expected
        /// types, or the matching branch throws.
        /// </summary>
        public void SetControls(Page page, string sCompanyCode)
        {
            if (page != null)
            {
                //row
                HtmlTableRow trCompany = (HtmlTableRow)page.FindControl("trCompany");
                HtmlTableRow trEmployee = (HtmlTableRow)page.FindControl("trEmployee");
                HtmlTableRow trPaymentType = (HtmlTableRow)page.FindControl("trPaymentType");
                HtmlTableRow trCurrencyCode = (HtmlTableRow)page.FindControl("trCurrencyCode");
                HtmlTableRow trTransDate = (HtmlTableRow)page.FindControl("trTransDate");
                HtmlTableRow trFileName = (HtmlTableRow)page.FindControl("trFileName");
                HtmlTableRow trReference = (HtmlTableRow)page.FindControl("trReference");
                HtmlTableRow trPaymentDesc = (HtmlTableRow)page.FindControl("trPaymentDesc");
                HtmlTableRow trSequenceNo = (HtmlTableRow)page.FindControl("trSequenceNo");
                HtmlTableRow trConvoyId = (HtmlTableRow)page.FindControl("trConvoyId");
                HtmlTableRow trSortBy = (HtmlTableRow)page.FindControl("trSortBy");
                HtmlTableRow trAlert = (HtmlTableRow)page.FindControl("trAlert");
                HtmlTableRow trLockPeriod = (HtmlTableRow)page.FindControl("trLockPeriod");
                Label lblTransDate = (Label)page.FindControl("lblTransDate");
                //Control
                MultiSelectDropDownList ucCompany = (MultiSelectDropDownList)page.FindControl("ucCompany");
                MultiSelectDropDownList ucEmployee = (MultiSelectDropDownList)page.FindControl("ucEmployee");
                DropDownList ddlCompany = (DropDownList)page.FindControl("ddlCompany");
                DropDownList ddlEmployee = (DropDownList)page.FindControl("ddlEmployee");
                DropDownList ddlPaymentType = (DropDownList)page.FindControl("ddlPaymentType");
                DropDownList ddlCurrencyCode = (DropDownList)page.FindControl("ddlCurrencyCode");
                DropDownList ddlSortBy = (DropDownList)page.FindControl("ddlSortBy");
                WebDateChooser wdcTransDate = (WebDateChooser)page.FindControl("wdcTransDate");
                TextBox txtPaymentDesc = (TextBox)page.FindControl("txtPaymentDesc");
                TextBox txtSequenceNo = (TextBox)page.FindControl("txtSequenceNo");
                CheckBox chkLockPeriod = (CheckBox)page.FindControl("chkLockPeriod");
                //button
                Button btnView = (Button)page.FindControl("btnView");

                // A null, empty or unrecognised company code leaves every row and input as the
                // page markup declared it.
                if (!String.IsNullOrEmpty(sCompanyCode))
                {
                    switch (sCompanyCode)
                    {
                        // In this layout the user picks a single company with the plain dropdown
                        // and chooses payment type and currency. Employee, file and lock-period
                        // inputs are hidden.
                        case "OCE":
                           
                            {
                                // Hiding a row also makes the controls inside it report Visible as
                                // false. ExportBankFile.Verify and Generate rely on that to skip
                                // or use inputs: here chkLockPeriod ends up not visible, so no
                                // period lock happens.
                                trCompany.Visible = true;
                                trEmployee.Visible = false;
                                trPaymentType.Visible = true;
                                trCurrencyCode.Visible = true;
                                trTransDate.Visible = true;
                                trFileName.Visible = false;
                                trReference.Visible = false;
                                trPaymentDesc.Visible = false;
                                trSequenceNo.Visible = false;
                                trConvoyId.Visible = false;
                                trSortBy.Visible = false;
                                trAlert.Visible = false;
                                trLockPeriod.Visible = false;
                                lblTransDate.Text = "Transaction Date";
                                // Only one of the four company and employee selectors stays
                                // visible. Generate reads whichever is visible, so leaving
                                // ddlCompany as the only one means CompanyCode comes from it and
                                // EmpNo stays unset.
                                ucCompany.Visible = false;
                                ucEmployee.Visible = false;
                                ddlCompany.Visible = true;
                                ddlEmployee.Visible = false;
                                //Dropdownlist
                                ddlPaymentType.Items.Add(new ListItem());
                                ddlPaymentType.Items.Add(new ListItem("EFT - Electronic Funds Transfer", "EFT"));
                                ddlPaymentType.Items.Add(new ListItem("GIRO", "GIRO"));

                                // Matches the full list that the page's payment type change
                                // handler restores when the blank payment type is picked again.
                                ddlCurrencyCode.Items.Add(new ListItem());
                                ddlCurrencyCode.Items.Add(new ListItem("SGD", "SGD"));
                                ddlCurrencyCode.Items.Add(new ListItem("INR", "INR"));
                                ddlCurrencyCode.Items.Add(new ListItem("USD", "USD"));
                              
                                //Datachooser
                                wdcTransDate.Value = DateTime.Now.Date;
                                break;
                            }
                        // In this layout employees are chosen with the multi-select control.
                        // Payment type and currency are hidden, so Verify skips those checks. The
                        // file name, reference, description, sequence number, convoy and sort
                        // inputs are all shown.
                        case "NGS":
                            {
                                trCompany.Visible = false;
                                trEmployee.Visible = true;
                                trPaymentType.Visible = false;
                                trCurrencyCode.Visible = false;
                                trTransDate.Visible = true;
                                trFileName.Visible = true;
                                trReference.Visible = true;
                                trPaymentDesc.Visible = true;
                                trSequenceNo.Visible = true;
                                trConvoyId.Visible = true;
                                trSortBy.Visible = true;
                                trAlert.Visible = false;
                                trLockPeriod.Visible = true;
                                // The same date chooser is reused, with only its caption changed
                                // between the two layouts.
                                lblTransDate.Text = "Value Date";
                                ucCompany.Visible = false;
                                ucEmployee.Visible = true;
                                ddlCompany.Visible = false;
                                ddlEmployee.Visible = false;
                                // Dropdownlist
                                ddlSortBy.Items.Add(new ListItem("Default", "DEDAULT"));
                                ddlSortBy.Items.Add(new ListItem("By Empcode", "EMPCODE"));
                                ddlSortBy.Items.Add(new ListItem("By Name", "EMP_NAME"));
                                //Datachooser
                                wdcTransDate.Value = DateTime.Now.Date;
                                // Default description and sequence number that the user can edit.
                                // Generate trims them before handing them to the bank file class.
                                txtPaymentDesc.Text = "SALARY";
                                txtSequenceNo.Text = "00001";
                                // Checked by default and visible here. A successful bank file
                                // export therefore also locks the period unless the user clears
                                // the box.
                                chkLockPeriod.Checked = true;
                                // Only this layout sets the view button visible. For other codes
                                // it keeps whatever visibility the markup gives it.
                                btnView.Visible = true;
                                break;
                            }
                    }
                }
            }
        }
        #endregion
    }
}

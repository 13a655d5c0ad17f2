/*
 * Scanner input page where an operator picks an employee, station and date and records a scan. On
 * postback the employee textbox and dropdown are kept in step: typing a number selects the
 * matching entry, and choosing an entry fills the textbox. btnScan_Click passes the employee,
 * station and date to RequisitionManager.Scan and logs the attempt with InsertLog. It then fills
 * the labels from the RequisitionItem that Scan populated. Every scan starts by clearing the
 * labels and photo, so results from an earlier scan never remain.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.Misc;
using Lorrerex.Misc.Utils;
using Lorrerex.Solution.CasualLabour.Core;
using Lorrerex.Solution.CasualLabour.Entities;
using Lorrerex.Solution.CasualLabour.Handlers;
using Lorrerex.Solution.CasualLabour.Items;
using Lorrerex.Solution.CasualLabour.Managers;
using Lorrerex.Solution.CasualLabour.Params;
using Lorrerex.Shared.Handlers;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Scanner.Items;

namespace Lorrerex.Solution.CasualLabour.Web.Base.Scanner
{
    public class BaseInput : ScannerBasePage
    {
        #region Controls

        protected Panel Panel1;
        protected UpdatePanel UpdatePanel1;
        protected Lorrerex.Web.Controls.BaseCustomTextBox txtDate;
        protected TextBox txtEmp;
        protected DropDownList ddlEmp;
        protected DropDownList ddlStation;
        protected Button btnScan;
        protected Label lblEvent;
        protected Label lblRateType;
        protected Label lblDate;
        protected Label lblTimeIn;
        protected Label lblTimeOut;
        protected Label lblStatus;
        protected Image imgPhoto;
        protected Label lblEmpName;
        protected Label lblEmpType;

        #endregion

        #region Properties

        /// <summary>
        /// Rebuilt from Emps on every read and keyed by EmpNo. For EmpName Name1 and EmpNo E001 the
        /// text is 'Name1 [ E001 ]'. ToDictionary throws if two employees share an EmpNo.
        /// </summary>
        private Dictionary<string, string> Employee
        {
            get
            {
                return Emps.ToDictionary(o => o.EmpNo, o => o.EmpName + " [ " + o.EmpNo + " ]");
            }
        }

        #endregion

        #region Event

        #region Page

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                // Only the first request fills the dropdowns; postbacks do not refill them.
                InitControls();
                FillDdlEmp();
                FillDdlStation();
            }
            else
            {
                // Reads which control raised the postback, then syncs the textbox and dropdown in
                // that control's direction.
                string postEventSourceValue = Request[postEventSourceID];

                if (postEventSourceValue == ddlEmp.ClientID)
                {
                    txtEmp.Text = ddlEmp.SelectedValue;
                }

                if (postEventSourceValue == txtEmp.ClientID)
                {
                    // A typed number is applied to the dropdown only when it is a known EmpNo,
                    // because setting SelectedValue to a value missing from the bound list throws.
                    if (!string.IsNullOrEmpty(txtEmp.Text.Trim()) && Employee.ContainsKey(txtEmp.Text.Trim()))
                    {
                        ddlEmp.SelectedValue = txtEmp.Text.Trim();
                    }
                }
            }
        }

        #endregion

        #region Button

        protected void btnScan_Click(object sender, EventArgs e)
        {
            ClearScreen();

            // With no employee number the screen stays cleared and nothing is scanned or logged.
            if (string.IsNullOrEmpty(txtEmp.Text.Trim()))
                return;

            ResultItem xResult;

            // Passed empty to Scan; the page reads Emp, CasualLabour and Event from it afterwards
            // for display.
            RequisitionItem xReq = new RequisitionItem();

            try
            {
                // The date box text is converted with ToDateTime; InitControls seeds it in the
                // dd/MM/yyyy HH:mm form.
                DateTime date = ((TextBox)txtDate).Text.ToDateTime();

                RequisitionManager manager = new RequisitionManager(Credential)
                {
                    ScannerItem = new ScannerItem
                    {
                        Location = ActiveStation,
                        CardNo = ActiveCardAction
                    }
                };
                // date is passed by ref, so any change Scan makes to it is what InsertLog records.
                // The log is written before xResult.Ok is checked, so failed scans are logged too.
                xResult = manager.Scan(xReq, txtEmp.Text.Trim(), "", ddlStation.SelectedValue, ref date);

                manager.InsertLog(xResult, xReq, txtEmp.Text.Trim(), ddlStation.SelectedValue, date, Credential.Role);
            }
            catch (CustomException ex)
            {
                // Throws the exception held in the CustomException's Exception property rather
                // than the wrapper itself.
                throw ex.Exception;
            }
            #region Check Message & Remark

            // A failed result shows only its Message and leaves the other labels blank.
            if (!xResult.Ok)
            {
                lblStatus.Text = xResult.Message;
                return;
            }

            #endregion

            //EmpNo
            if (xReq.Emp != null)
            {
                //EmpName
                lblEmpName.Text = xReq.Emp.EmpName;
                lblStatus.Text = xResult.Remark;

                //Photo
                if (xReq.Emp.Photo != null)
                {
                    // The photo bytes are embedded inline as a base64 data URI, replacing the
                    // placeholder image set by ClearScreen.
                    imgPhoto.ImageUrl = @"data:image;base64," + Convert.ToBase64String(xReq.Emp.Photo);
                }
            }
            if (xReq.CasualLabour != null)
            {
                lblEmpType.Text = xReq.CasualLabour.EmpType.Trim();
                lblDate.Text = xReq.CasualLabour.Date.HasValue
                    ? xReq.CasualLabour.Date.Value.ToString("dd/MM/yyyy")
                    : "";

                lblTimeIn.Text = xReq.CasualLabour.TimeIn.HasValue
                    ? xReq.CasualLabour.TimeIn.Value.ToString("T")
                    : "";

                lblTimeOut.Text = xReq.CasualLabour.TimeOut.HasValue
                    ? xReq.CasualLabour.TimeOut.Value.ToString("T")
                    : "";

                // The (OK) marker goes on the side just completed. If a security or workstation
                // time out exists it is appended to the time out, e.g. '17:30:00 (OK)'; otherwise
                // it is appended to the time in.
                if (xReq.CasualLabour.SecurityTimeOut.HasValue || xReq.CasualLabour.WorkStationTimeOut.HasValue)
                {
                    lblTimeOut.Text += " (OK)";
                }
                else
                {
                    lblTimeIn.Text += " (OK)";
                }

                lblRateType.Text = xReq.CasualLabour.RateType;
            }

            //Event Code
            if (xReq.Event != null)
            {
                lblEvent.Text = xReq.Event.EventCode;
            }
            #region Check Message & Remark

            // Runs for every Ok result, so the status shows Remark even when xReq.Emp is null.
            lblStatus.Text = xResult.Remark;

            #endregion
        }

        #endregion

        #endregion

        #region Function

        private void InitControls()
        {
            SignInToken.Location = "Input";

            ClearScreen();

            ((TextBox)txtDate).Text = DateTime.Now.ToString("dd/MM/yyyy HH:mm");
        }

        private void FillDdlEmp()
        {
            ddlEmp.DataSource = Employee;
            ddlEmp.DataTextField = "Value";
            ddlEmp.DataValueField = "Key";
            ddlEmp.DataBind();
        }
        private void FillDdlStation()
        {
            ddlStation.DataSource = Lorrerex.Solution.CasualLabour.Core.Resource.Stations;
            ddlStation.DataTextField = "Value";
            ddlStation.DataValueField = "Key";
            ddlStation.DataBind();
        }

        private void ClearScreen()
        {
            lblEmpName.Text = "";
            lblEmpType.Text = "";
            lblEvent.Text = "";
            lblRateType.Text = "";
            lblDate.Text = "";
            lblTimeIn.Text = "";
            lblTimeOut.Text = "";
            lblStatus.Text = "";
            // Restores the placeholder image, given as a path relative to the page.
            imgPhoto.ImageUrl = @"../../Images/Employee/no_image.jpg";
        }

        #endregion
    }
}

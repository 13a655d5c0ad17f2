/*
 * Drives the main scan screen, where an employee number, and depending on the card-action setting
 * a card number, is passed to a RequisitionManager to record a scan, and the outcome is shown in
 * labels. With card action "Scan" the flow takes two postbacks. The first, from the employee box,
 * runs ScanCard only to identify the person and sets the hidden hidIsCardProcess flag to "1". The
 * second, from the card box, runs the full Scan and sets the flag back to "0". In the other cases
 * one employee-box postback runs Scan directly. Every step ends by registering a client timer
 * script.
 */
using System;
using System.Data;
using System.Linq;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.Misc;
using Lorrerex.Solution.CasualLabour.Entities;
using Lorrerex.Solution.CasualLabour.Handlers;
using Lorrerex.Solution.CasualLabour.Items;
using Lorrerex.Solution.CasualLabour.Managers;
using Lorrerex.Solution.Shared.Params;

namespace Lorrerex.Solution.CasualLabour.Web.Base.Scanner
{
    public class BaseScan : ScannerBasePage
    {
        #region Controls

        protected UpdatePanel UpdatePanel1;
        protected HtmlGenericControl divTestMode;
        protected Lorrerex.Web.Controls.BaseCustomTextBox txtDate;
        protected DropDownList ddlStation;
        protected TextBox txtEmpNo;
        protected HiddenField hidEmpNo;
        protected HiddenField hidIsCardProcess;
        protected HtmlGenericControl divCardNo;
        protected TextBox txtCardNo;
        protected Label lblEvent;
        protected Label lblRateType;
        protected Label lblDate;
        protected Label lblTimeIn;
        protected Label lblTimeOut;
        protected Label lblStatus;
        protected System.Web.UI.WebControls.Image imgPhoto;
        protected Label lblEmpName;
        protected Label lblEmpType;

        #endregion

        #region Protected Method

        /// <summary>
        /// The two source checks are separate ifs, but a postback has a single event source, so at
        /// most one handler runs.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                InitControls();
                FillDdlStation();
            }
            else
            {
                var sourceId = Request[postEventSourceID];
                var argumentId = Request[postEventArgumentID];

                if (sourceId == txtEmpNo.ClientID)
                {
                    ScanEmpNo();
                }

                if (sourceId == txtCardNo.ClientID)
                {
                    ScanCardNo();
                }
            }
        }

        #endregion

        #region Private Method

        // Init Controls
        private void InitControls()
        {
            SignInToken.Location = "Scan";

            // Labels are cleared before the settings are applied, so the page starts with the
            // default photo and no status text.
            ClearScreen();

            divTestMode.Visible = CasualLabourToken.TestMode;
            // The card box is shown for "Scan" and "Show" but is editable only for "Scan"; in
            // "Show" it only displays the card found by Scan.
            divCardNo.Visible = ((ActiveCardAction == "Scan") || (ActiveCardAction == "Show"));
            txtCardNo.Enabled = (ActiveCardAction == "Scan");
            // A non-empty HideNric setting turns the employee box into a password box so the
            // scanned number is masked.
            txtEmpNo.TextMode = string.IsNullOrEmpty(CasualLabourToken.HideNric) ? TextBoxMode.SingleLine : TextBoxMode.Password;
            txtEmpNo.MaxLength = CasualLabourToken.ScanMaxLength.ToInt();
            txtCardNo.MaxLength = CasualLabourToken.PCardMaxLength.ToInt();
            // This text is parsed back with ToDateTime as the scan date on each scan, so its
            // format must stay readable by that parser.
            txtDate.Text = DateTime.Now.ToString("dd/MM/yyyy HH:mm");
        }

        // Fill Ddl Station
        private void FillDdlStation()
        {
            // Station keys become the list values sent to Scan and InsertLog, and the dictionary
            // values are the displayed text.
            ddlStation.DataSource = Core.Resource.Stations;
            ddlStation.DataTextField = "Value";
            ddlStation.DataValueField = "Key";
            ddlStation.DataBind();
        }

        // Scan Emp No
        private void ScanEmpNo()
        {
            // Empty input resets both the box and the hidden number, then restarts the client
            // input timer without calling the server logic.
            if (string.IsNullOrEmpty(txtEmpNo.Text.Trim()))
            {
                // return
                txtEmpNo.Text = string.Empty;
                hidEmpNo.Value = string.Empty;
                ScriptManager.RegisterStartupScript(this, GetType(), UniqueID + "InputTimer", "InputTimer();", true);
                return;
            }

            // This is the first half of the two-step card flow. The raw input is kept in hidEmpNo,
            // and IdentifyIc replaces it with the matched employee number when identification
            // succeeds.
            if ((ActiveCardAction == "Scan") && (hidIsCardProcess.Value == "0"))
            {
                // identify ic first
                hidEmpNo.Value = txtEmpNo.Text;
                IdentifyIc();

                // The flag becomes "1" whether or not identification succeeded, so the next card
                // postback goes on to ProcessData.
                hidIsCardProcess.Value = "1";
                ScriptManager.RegisterStartupScript(txtCardNo, txtCardNo.GetType(), txtCardNo.UniqueID + "InputCardTimer", "InputCardTimer();", true);
            }
            else
            {
                ProcessData();
                ScriptManager.RegisterStartupScript(this, GetType(), UniqueID + "ClearTimer", "ClearTimer();", true);
            }
        }

        // Scan Card No
        private void ScanCardNo()
        {
            // An empty card postback only re-arms the card timer.
            if (string.IsNullOrEmpty(txtCardNo.Text.Trim()))
            {
                // return
                txtCardNo.Text = txtCardNo.Text.Trim();
                ScriptManager.RegisterStartupScript(this, GetType(), UniqueID + "InputCardTimer", "InputCardTimer();", true);
                return;
            }

            // PCardPrefix is a comma-separated list, and an empty setting skips the check. With
            // "A,B", the inputs "A123" and "B9" pass, while "C1" is cleared and shows the
            // configured invalid-prefix message.
            if (!string.IsNullOrEmpty(CasualLabourToken.PCardPrefix) && (!CasualLabourToken.PCardPrefix.Split(',').Any(c => txtCardNo.Text.ToTrim().StartsWith(c))))
            {
                // Clear P Card No.
                txtCardNo.Text = "";
                lblStatus.Text = CasualLabourToken.PCardPrefixInvalidMsg;

                ScriptManager.RegisterStartupScript(this, GetType(), UniqueID + "InputCardTimer", "InputCardTimer();", true);
                return;
            }

            // In any other state a valid card postback changes nothing, because only the second
            // step of the "Scan" flow submits.
            if ((ActiveCardAction == "Scan") && (hidIsCardProcess.Value == "1"))
            {
                ProcessData();

                hidIsCardProcess.Value = "0";
                ScriptManager.RegisterStartupScript(this, GetType(), UniqueID + "ClearTimer", "ClearTimer();", true);
            }
        }

        // Identify IC
        private void IdentifyIc()
        {
            // Old labels are cleared first, so a failed identification never leaves the previous
            // person's details on screen.
            var result = new Shared.Items.ResultItem();
            var item = new RequisitionItem();

            ClearScreen();

            if (string.IsNullOrEmpty(hidEmpNo.Value.Trim()))
            {
                return;
            }

            try
            {
                var scanDate = txtDate.Text.ToDateTime();
                var manager = new RequisitionManager(Credential)
                {
                    ScannerItem = new Shared.Scanner.Items.ScannerItem
                    {
                        Location = ActiveStation,
                        CardNo = ActiveCardAction
                    }
                };

                // Scan
                result = manager.ScanCard(item, hidEmpNo.Value.Trim(), ref scanDate);

                // Insert Log
                manager.InsertLog(result, item, hidEmpNo.Value.Trim(), ddlStation.SelectedValue, scanDate);
            }
            catch (Lorrerex.Shared.Items.CustomException ex)
            {
                // Only the inner exception of a CustomException is rethrown; other exceptions pass
                // through unchanged.
                throw ex.Exception;
            }

            // On failure only the message is shown, and the employee box keeps what was typed.
            if (!result.Ok)
            {
                // Not Ok
                lblStatus.Text = result.Message;
                return;
            }

            txtEmpNo.Text = item.Emp.EmpNo;
            hidEmpNo.Value = item.Emp.EmpNo;
            lblEmpName.Text = item.Emp.EmpName;
            lblStatus.Text = result.Remark;

            if (item.Emp.Photo != null)
            {
                // The photo bytes are embedded directly as a base64 data URI, so no separate image
                // request is made.
                imgPhoto.ImageUrl = "data:image;base64," + Convert.ToBase64String(item.Emp.Photo);
            }
        }

        // Process Data
        private void ProcessData()
        {
            var result = new Shared.Items.ResultItem();
            var item = new RequisitionItem();

            // The screen is cleared when the RefreshScreen setting is on, when there is no
            // employee number, or when a card number is present in "Scan" mode. This means the
            // identification shown in step one is cleared before the full result appears.
            // Otherwise labels that the result does not overwrite keep their previous values.
            if ((CasualLabourToken.RefreshScreen || string.IsNullOrEmpty(hidEmpNo.Value.Trim()))
                || (!string.IsNullOrEmpty(txtCardNo.Text.Trim()) && (ActiveCardAction == "Scan")))
            {
                ClearScreen();
            }

            if (string.IsNullOrEmpty(hidEmpNo.Value))
            {
                return;
            }

            try
            {
                var scanDate = txtDate.Text.ToDateTime();
                var manager = new RequisitionManager(Credential)
                {
                    ScannerItem = new Shared.Scanner.Items.ScannerItem
                    {
                        Location = ActiveStation,
                        CardNo = ActiveCardAction
                    }
                };

                // Scan
                result = manager.Scan(item, hidEmpNo.Value.Trim(), txtCardNo.Text.Trim(), ddlStation.SelectedValue, ref scanDate, false, false);

                // Insert Log
                manager.InsertLog(result, item, hidEmpNo.Value.Trim(), ddlStation.SelectedValue, scanDate);
            }
            catch (Lorrerex.Shared.Items.CustomException ex)
            {
                throw ex.Exception;
            }

            if (!result.Ok)
            {
                // Not Ok
                lblStatus.Text = result.Message;
                return;
            }

            // Emp, CasualLabour and Event can each be null even when the result is Ok, so each
            // block is guarded on its own.
            if (item.Emp != null)
            {
                lblEmpName.Text = item.Emp.EmpName.Trim();

                if (item.Emp.Photo != null)
                {
                    imgPhoto.ImageUrl = "data:image;base64," + Convert.ToBase64String(item.Emp.Photo);
                }

                ShowInfo(item.Emp.EmpNo);
            }

            if (item.CasualLabour != null)
            {
                lblEmpType.Text = item.CasualLabour.EmpType.Trim();
                lblDate.Text = item.CasualLabour.Date.HasValue ? item.CasualLabour.Date.Value.ToString("dd/MM/yyyy") : "";
                lblTimeIn.Text = item.CasualLabour.TimeIn.HasValue ? item.CasualLabour.TimeIn.Value.ToString("T") : "";
                lblTimeOut.Text = item.CasualLabour.TimeOut.HasValue ? item.CasualLabour.TimeOut.Value.ToString("T") : "";

                // "(OK)" marks the time this scan completed. If either a security or a workstation
                // time-out exists, it goes after the time-out; otherwise it goes after the
                // time-in. For example, a record with only TimeIn 08:00 shows "(OK)" beside the
                // time-in. The "T" format is the culture's long-time pattern.
                if (item.CasualLabour.SecurityTimeOut.HasValue || item.CasualLabour.WorkStationTimeOut.HasValue)
                {
                    lblTimeOut.Text += " (OK)";
                }
                else
                {
                    lblTimeIn.Text += " (OK)";
                }

                if (ActiveCardAction == "Show")
                {
                    txtCardNo.Text = item.CasualLabour.CardNo;
                }

                lblRateType.Text = item.CasualLabour.RateType;
            }

            if (item.Event != null)
            {
                lblEvent.Text = item.Event.EventCode;
            }

            // On success the status label shows the result's remark, not its message.
            lblStatus.Text = result.Remark;
        }

        // Show Information
        private void ShowInfo(string empNo)
        {
            // Bind Fields
            var layoutParam = new LayoutParam
            {
                Query =
                {
                    Module = "CasualLabour",
                    Type = "scanner"
                },
                OrderBy = LayoutParam.OrderBys.SequenceNum
            };

            // Reads the scanner layout rows for the CasualLabour module in sequence order.
            var layout = new Handlers.LayoutHandler(Credential);
            var layoutTable = layout.Get(layoutParam);

            // Layouts with fewer than 3 rows stop here; an empty table also falls under this
            // check.
            if (layoutTable.Rows.Count == 0 || layoutTable.Rows.Count < 3)
            {
                return;
            }

            // Bind Data
            var empMiscParam = new EmpMiscParam
            {
                Field = EmpMiscParam.Fields.CustomField,
                Query=
                {
                    EmpNo = empNo
                }
            };

            // The layout's FIELD_NAME values, trimmed and joined with commas, become the custom
            // field list. For example, rows "A", "B" and "C" give "A,B,C" for the employee's misc
            // query.
            empMiscParam.Column.CustomField = string.Join(",", layoutTable.AsEnumerable().Select(dr => dr["FIELD_NAME"].ToTrim()).ToList());

            var empMiscHandler = new Shared.Handlers.EmpMiscHandler(Credential);
            var empMiscTable = empMiscHandler.Get(empMiscParam);
        }

        // Get Column Value
        private string GetColumnValue(System.Data.DataColumn dc, object value)
        {
            // Booleans map to "Y" or "N" and dates to "dd/MM/yyyy". For any other column type, the
            // text "T" or "F" maps to "Y" or "N", and anything else is returned trimmed, so a
            // string column holding "F" gives "N".
            if (dc.DataType == Type.GetType("System.Boolean")) return value.ToBoolean() ? "Y" : "N";
            if (dc.DataType == Type.GetType("System.DateTime")) return value.ToDateTime().ToString("dd/MM/yyyy");

            switch (value.ToTrim())
            {
                case "T": return "Y";
                case "F": return "N";
                default: return value.ToTrim();
            }
        }

        // Clear Screen
        private void ClearScreen()
        {
            // Only the result labels and the photo are reset; the text boxes and hidden fields,
            // including the scanned numbers, stay as they are.
            lblEmpName.Text = "";
            lblEmpType.Text = "";
            lblEvent.Text = "";
            lblRateType.Text = "";
            lblDate.Text = "";
            lblTimeIn.Text = "";
            lblTimeOut.Text = "";
            lblStatus.Text = "";

            imgPhoto.ImageUrl = "../../Images/Employee/no_image.jpg";
        }

        #endregion
    }
}

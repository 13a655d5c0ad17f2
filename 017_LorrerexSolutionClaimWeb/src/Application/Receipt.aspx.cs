/*
 * Shows a receipt for one claim, travel request or travel expense identified by RequestKeys
 * values, and can export it as a PDF. Page_Load puts the claim card HTML from PopupManager into
 * the printable container and adds travel request details when either travel key is present. It
 * then fills the header labels from the claim record and employee. For travel expenses it also
 * appends the expense card and a note about earlier expenses filed against the same request.
 * btnExport_Click rebuilds the same content as text inside a receipt template file, replaces its
 * bracketed placeholders, strips links and writes an A4 landscape PDF straight to the response.
 * PopupManager's flags are switched between calls, so each GetClaimCardDetail result depends on
 * the flags set just before it.
 */
using System;
using System.IO;
using System.Web;
using System.Web.UI;

using iTextSharp.text;
using iTextSharp.text.pdf;
using iTextSharp.text.html.simpleparser;

using Lorrerex.Solution.Claim.Core;
using Lorrerex.Solution.Claim.Core.Entities;
using Lorrerex.Solution.Claim.Core.Items;
using Lorrerex.Solution.Claim.Core.Utils;

using Lorrerex.Solution.Claim.Business.Handlers;
using Lorrerex.Solution.Claim.Business.Managers;

using Lorrerex.Misc.Utils;
using static Lorrerex.Misc.Extensions;

using Lorrerex.Web.Misc.MsgBoxs;

using Lorrerex.Solution.Claim.Web.Core.Utils;

namespace Lorrerex.Solution.Claim.Web.Application
{
    /// <summary>
    /// Receipt class for SHOW CLAIM RECEIPT
    /// </summary>
    public partial class Receipt : Core.BasePage
    {
        #region Fields

        /// <summary>
        /// Built in InitControls from the role, action, status and approval keys; it stays null
        /// when the role is empty.
        /// </summary>
        public Actor Actor;

        #endregion

        #region Properties

        /// <summary>
        /// return transno
        /// </summary>
        private string TransNo
        {
            // For travel expenses the main number is the request id rather than transno; GetRecord
            // and the expense card still read the raw transno key.
            get { return !string.IsNullOrEmpty(RequestKeys["istravelexpense"]) ? RequestKeys["requestid"] : RequestKeys["transno"]; }
        }

        /// <summary>
        /// return record id
        /// </summary>
        private string RecordId
        {
            get { return RequestKeys["recordid"] ?? string.Empty; }
        }

        /// <summary>
        /// return ClaimCode
        /// </summary>
        private string ClaimCode
        {
            get { return RequestKeys["claimcode"] ?? string.Empty; }
        }

        /// <summary>
        /// return ClaimDesc
        /// </summary>
        private string ClaimDesc
        {
            get { return RequestKeys["claimdesc"] ?? string.Empty; }
        }

        /// <summary>
        /// return Action
        /// </summary>
        private string Action
        {
            get { return RequestKeys["action"] ?? string.Empty; }
        }

        /// <summary>
        /// return Status
        /// </summary>
        private string Status
        {
            // Defaults to "0" when the key is absent.
            get { return RequestKeys["status"] ?? "0"; }
        }

        /// <summary>
        /// return Approved
        /// </summary>
        private bool ? Approved
        {
            // Null when the key is missing or empty. Approved.ToString() later gives "True",
            // "False", or "" for null.
            get { return !string.IsNullOrEmpty(RequestKeys["approved"]) ? RequestKeys["approved"].ToBooleanNull() : null; }
        }

        /// <summary>
        /// return IsTravel
        /// </summary>
        private bool IsTravel
        {
            // True when either travel key is present at all, even as "false", whereas
            // IsTravelRequest and IsTravelExpense also need the value to convert to true. For
            // example, istravelexpense=false makes IsTravel true but IsTravelExpense false.
            get { return !string.IsNullOrEmpty(RequestKeys["istravelrequest"]) || !string.IsNullOrEmpty(RequestKeys["istravelexpense"]); }
        }

        /// <summary>
        /// return true if is travel request
        /// </summary>
        private bool IsTravelRequest
        {
            get { return !string.IsNullOrEmpty(RequestKeys["istravelrequest"]) && RequestKeys["istravelrequest"].ToBoolean(); }
        }

        /// <summary>
        /// return true if is travel expense
        /// </summary>
        private bool IsTravelExpense
        {
            get { return !string.IsNullOrEmpty(RequestKeys["istravelexpense"]) && RequestKeys["istravelexpense"].ToBoolean(); }
        }

        /// <summary>
        /// return true to prompt submission message
        /// </summary>
        private bool PromptMsg
        {
            // The submission prompt is shown unless a noprompt key with any value is supplied.
            get { return string.IsNullOrEmpty(RequestKeys["noprompt"]); }
        }

        #endregion

        #region Page

        /// <summary>
        /// To Page_init();
        /// </summary>
        protected void Page_init(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// To Page_Load();
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            InitControls();

            // Allowed roles keep divMain visible. Others hide it, but the rendering below still
            // runs.
            switch (Credential.Role)
            {
                case "admin":
                case "hr":
                case "sup":
                case "entry":
                case "emp":
                    break;
                default:
                    divMain.Visible = false;
                    break;
            }

            // Nothing is rendered without a transaction or request number.
            if (!string.IsNullOrEmpty(TransNo))
            {
                var pm = new PopupManager(Credential, ClaimToken) { IsTravelRequest = IsTravel };
                // For travel expenses the approval argument is fixed to "TRUE"; otherwise it is
                // Approved.ToString(), which is "" when the key is absent.
                string approved = IsTravelExpense ? "TRUE" : Approved.ToString();
                string claimCardDetail = pm.GetClaimCardDetail(TransNo, RecordId, Status, approved, Credential.Role, SignInToken.Domain, SignInToken.Domain2, true, false, true, false);
                printable.Controls.Add(new LiteralControl(claimCardDetail));

                AddControls();

                //travel request detail
                if (IsTravel)
                {
                    // Switches the manager to request-detail mode for a second card over the same
                    // number and record, with an empty approval argument.
                    pm.IsTravelRequest = false;
                    pm.IsTravelRequestDetail = true;
                    claimCardDetail = pm.GetClaimCardDetail(TransNo, RecordId, Status, "", Credential.Role, SignInToken.Domain, SignInToken.Domain2, true, false, true, false);
                    printable.Controls.Add(new LiteralControl("<br /><span class='bold'>Travel Request Details</span>"));
                    printable.Controls.Add(new LiteralControl(claimCardDetail));
                }

                //is travel
                if (IsTravel)
                {
                    // Puts the manager back into request mode after the detail card; the expense
                    // block below changes the flags again.
                    pm.IsTravelRequest = true;
                    pm.IsTravelRequestDetail = false;
                }

                // The header is loaded after the cards; it looks up the record by the transno key,
                // not by TransNo.
                LoadReceiptHeader();

                //prompt submission
                if (PromptMsg)
                    MsgBox.Prompt(Page, ClaimToken.SubmissionMessage);

                //travel expense
                if (IsTravelExpense)
                {
                    // The expense card uses the raw transno key, while TransNo here is the request
                    // id. Both are passed to GetTravelRequestExpenses to find expenses already
                    // filed against the same request.
                    pm.IsTravelRequest = false;
                    pm.IsTravelRequestDetail = false;
                    pm.IsTravelExpense = true;

                    string transNo = RequestKeys["transno"];
                    string claimCardDetail2 = pm.GetClaimCardDetail(transNo, RecordId, Status, Approved.ToString(), Credential.Role, SignInToken.Domain, SignInToken.Domain2, true, false, true, false);
                    printable.Controls.Add(new LiteralControl("<br /><hr/><hr/><span class='bold'>Travel Expense Details</span>"));

                    var expenseTransNo = GetTravelRequestExpenses(transNo, TransNo);
                    if (!string.IsNullOrEmpty(expenseTransNo))
                    {
                        // The earlier transaction number is added after the second span without
                        // encoding.
                        var expenseMessage = "<br /><span>{0}</span><br /><span>{1}</span>{2}";
                        expenseMessage = string.Format(expenseMessage, "Travel Expense of same Travel Request has been submitted.", "Previous Submitted Travel Expense Transaction No: ", expenseTransNo);
                        printable.Controls.Add(new LiteralControl(expenseMessage));
                    }

                    printable.Controls.Add(new LiteralControl(claimCardDetail2));
                }
            }
        }

        /// <summary>
        /// To Page_Unload();
        /// </summary>
        protected void Page_Unload(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// To export receipt
        /// </summary>
        protected void btnExport_Click(object sender, EventArgs e)
        {
            // A configured template name is needed; without one a message is shown and no PDF is
            // produced.
            if (string.IsNullOrEmpty(ClaimToken.ReceiptTemplate))
                MsgBox.Prompt(Page, string.Format("{0} is not {1}.", "Receipt Template", "found"));
            else
                HtmlToPdf();
        }

        #endregion

        #region User Defined

        #region Initial

        /// <summary>
        /// To Init Controls
        /// </summary>
        private void InitControls()
        {
            WebUtil.SetNoCache(this);

            if (string.IsNullOrEmpty(Credential.Role))
            {
                divMain.Visible = false;
            }
            else
            {
                SignInToken.Location = "Claim Receipt";
                Credential.LogDateTime = SignInToken.LogDateTime.ToDateTime();

                // Actor needs the Action, Status and Approved values taken from the request keys.
                Actor = new Actor(Credential.Role, Action, Status, Approved);

                //set title
                if (IsTravelRequest)
                {
                    // If both travel keys are true, the expense title and location win, because
                    // they are set second.
                    lblTitle.Text = "Travel Request Application";
                    SignInToken.Location = "Travel Request Receipt";
                }

                //set title
                if (IsTravelExpense)
                {
                    lblTitle.Text = "Travel Expense Application";
                    SignInToken.Location = "Travel Expense Receipt";
                }

                // The export and print buttons are mutually exclusive and both follow
                // EnableExportReceipt.
                divFooter.Visible = ClaimToken.ShowReceiptFooter;
                btnExport.Visible = ClaimToken.EnableExportReceipt;
                btnPrint.Visible = !ClaimToken.EnableExportReceipt;
            }
        }

        /// <summary>
        /// To add controls
        /// </summary>
        private void AddControls()
        {

        }

        /// <summary>
        /// To load receipt header
        /// </summary>
        private void LoadReceiptHeader()
        {
            // The header stays blank if the record, its EmpNo or the employee record is missing.
            var claimRecordItem = (ClaimRecordItem)GetRecord();
            if (claimRecordItem != null)
            {
                if (!string.IsNullOrEmpty(claimRecordItem.EmpNo))
                {
                    var emp = (EmployeeEntity)GetEmp(claimRecordItem.EmpNo);
                    if (emp != null)
                    {
                        lblTransNo.Text = claimRecordItem.TransNo;
                        lblEmp.Text = emp.EmpName + " [" + emp.EmpNo + "]";
                        lblDesignation.Text = emp.OccupationName;
                        lblDivision.Text = emp.DivisionName;
                        lblCompany.Text = emp.CompanyName;
                        lblDep.Text = emp.DepartmentName;
                        lblCostCentre.Text = emp.CostCentreName;

                        // IsApproved, when set, gives "Approved" or "Rejected". Otherwise an empty
                        // Level or a Level below 1 gives "Draft" (for example "0"), and a higher
                        // Level such as "2" leaves "Pending". GenerateReceiptInfo repeats the same
                        // rule.
                        var status = "Pending";

                        if (claimRecordItem.IsApproved != null)
                        {
                            status = claimRecordItem.IsApproved.ToBoolean() ? "Approved" : "Rejected";
                        }
                        else
                        {
                            if (!string.IsNullOrEmpty(claimRecordItem.Level))
                            {
                                if (claimRecordItem.Level.ToInt() < 1)
                                    status = "Draft";
                            }
                            else
                                status = "Draft";
                        }

                        lblStatus.Text = status;

                        lblCreationDate.Text = FormatUtil.GetDateTimeFormat(claimRecordItem.CreationDate.ToDateTime(), "dd/MM/yyyy");
                        // The claim text comes from request keys and is HTML-encoded before going
                        // into the label.
                        lblClaimCode.Text = HttpUtility.HtmlEncode(ClaimDesc + " [" + ClaimCode + "]");

                        // The period comes from PayrollManager rather than from the claim record.
                        if (ClaimToken.ShowClaimPeriod)
                        {
                            lblPeriodTitle.Text = "Period:";
                            var payrollManager = new PayrollManager(Credential);
                            lblPeriod.Text = payrollManager.GetPayrollPeriod();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// To convert html to pdf
        /// </summary>
        private void HtmlToPdf()
        {
            // The download is named with a yyyyMMddHHmmss timestamp followed by "_Receipt.pdf".
            string outputFileName = DateTime.Now.ToString("yyyyMMddHHmmss") + "_Receipt";

            // Clears the buffered page output so only PDF bytes follow; the attachment header
            // makes the browser download the file.
            Response.ClearContent();
            Response.ContentType = "application/pdf";
            Response.AddHeader("content-disposition", "attachment;filename=" + outputFileName + ".pdf");
            Response.Cache.SetCacheability(HttpCacheability.NoCache);

            // A4 turned to landscape, with 15-point margins on every side.
            var doc = new Document(iTextSharp.text.PageSize.A4.Rotate(), 15, 15, 15, 15);

            // File.ReadAllText throws if the template file named in ClaimToken is not at the
            // receipt template path.
            var strContent = File.ReadAllText(WebPathUtil.ServerMapPath(WebPathUtil.TemplateReceiptPath + ClaimToken.ReceiptTemplate));
            // Placeholders are filled before FormatReceiptContent runs, so the inserted claim card
            // HTML is also restyled and stripped of links.
            GenerateReceiptInfo(ref doc, ref strContent);
            FormatReceiptContent(ref strContent);

            // The writer is attached before Open, so everything added to the document goes to the
            // response stream.
            PdfWriter.GetInstance(doc, Response.OutputStream);

            doc.Open();

            // The logo is added before the HTML body, so it sits at the top of the first page.
            if (!string.IsNullOrEmpty(ClaimToken.ReceiptLogo))
                doc.Add(Image.GetInstance(WebPathUtil.ServerMapPath("/Images/" + ClaimToken.ReceiptLogo)));

            var sr = new StringReader(strContent);
            // ParseToList is given no stylesheet. It turns the HTML into iText elements, which are
            // added in document order.
            var styles = HtmlWorker.ParseToList(sr, null);

            foreach (var style in styles)
                doc.Add(style);

            // Close finishes the PDF on the output stream, and Response.End stops the page so no
            // page markup follows the PDF.
            doc.Close();

            Response.Write(doc);
            Response.End();
        }

        /// <summary>
        /// To generate receipt info
        /// </summary>
        private void GenerateReceiptInfo(ref Document doc, ref string content)
        {
            // Metadata and the header placeholders are filled only when the record, its EmpNo and
            // the employee are all found; otherwise those placeholders stay in the text as they
            // are.
            var claimRecordItem = (ClaimRecordItem)GetRecord();
            if (claimRecordItem != null)
            {
                if (!string.IsNullOrEmpty(claimRecordItem.EmpNo))
                {
                    var emp = (EmployeeEntity)GetEmp(claimRecordItem.EmpNo);
                    if (emp != null)
                    {
                        doc.AddTitle(lblTitle.Text);
                        doc.AddSubject(ClaimDesc + " [" + ClaimCode + "]");
                        doc.AddKeywords(claimRecordItem.TransNo);
                        doc.AddCreator(emp.CompanyName + " [" + emp.CompanyCode + "]");
                        doc.AddAuthor(emp.EmpName + " [" + emp.EmpNo + "]");

                        // string.Replace swaps every occurrence of each placeholder, so a template
                        // can use the same one more than once.
                        content = content.Replace("[TITLE]", lblTitle.Text);
                        content = content.Replace("[TRANS_NO]", claimRecordItem.TransNo);
                        content = content.Replace("[APPLY_DATE]", FormatUtil.GetDateTimeFormat(claimRecordItem.CreationDate.ToDateTime(), "dd/MM/yyyy"));
                        content = content.Replace("[EMP]", emp.EmpName + " [" + emp.EmpNo + "]");
                        content = content.Replace("[COMPANY]", emp.CompanyName);
                        content = content.Replace("[DEPARTMENT]", emp.DepartmentName);
                        content = content.Replace("[DESIGNATION]", emp.OccupationName);
                        content = content.Replace("[DIVISION]", emp.DivisionName);
                        content = content.Replace("[CLAIM]", ClaimDesc + " [" + ClaimCode + "]");

                        var status = "Pending";
                        if (claimRecordItem.IsApproved != null)
                        {
                            status = claimRecordItem.IsApproved.ToBoolean() ? "Approved" : "Rejected";
                        }
                        else
                        {
                            if (!string.IsNullOrEmpty(claimRecordItem.Level))
                            {
                                if (claimRecordItem.Level.ToInt() < 1)
                                    status = "Draft";
                            }
                            else
                                status = "Draft";
                        }

                        content = content.Replace("[STATUS]", status);
                    }
                }
            }

            // Follows the same steps and flag changes as Page_Load but builds a string. [DETAIL]
            // is always replaced, with just "<br />" when TransNo is empty.
            var detail = "<br />";
            if (!string.IsNullOrEmpty(TransNo))
            {
                var pm = new PopupManager(Credential, ClaimToken) { IsTravelRequest = IsTravel };
                string approved = IsTravelExpense ? "TRUE" : Approved.ToString();
                string claimCardDetail = pm.GetClaimCardDetail(TransNo, RecordId, Status, approved, Credential.Role, SignInToken.Domain, SignInToken.Domain2, true, false, true, false);
                detail += claimCardDetail;

                AddControls();

                //travel request detail
                if (IsTravel)
                {
                    pm.IsTravelRequest = false;
                    pm.IsTravelRequestDetail = true;
                    claimCardDetail = pm.GetClaimCardDetail(TransNo, RecordId, Status, "", Credential.Role, SignInToken.Domain, SignInToken.Domain2, true, false, true, false);
                    detail += "<br /><span class='bold'>Travel Request Details</span>";
                    detail += claimCardDetail;
                }

                //is travel
                if (IsTravel)
                {
                    pm.IsTravelRequest = true;
                    pm.IsTravelRequestDetail = false;
                }

                //prompt submission
                if (PromptMsg)
                    MsgBox.Prompt(Page, ClaimToken.SubmissionMessage);

                //travel expense
                if (IsTravelExpense)
                {
                    // Reached after the same PromptMsg check as in Page_Load, so exporting can
                    // also raise the submission prompt.
                    pm.IsTravelRequest = false;
                    pm.IsTravelRequestDetail = false;
                    pm.IsTravelExpense = true;

                    string transNo = RequestKeys["transno"];
                    string claimCardDetail2 = pm.GetClaimCardDetail(transNo, RecordId, Status, Approved.ToString(), Credential.Role, SignInToken.Domain, SignInToken.Domain2, true, false, true, false);
                    detail += "<br /><hr/><hr/><span class='bold'>Travel Expense Details</span>";

                    var expenseTransNo = GetTravelRequestExpenses(transNo, TransNo);
                    if (!string.IsNullOrEmpty(expenseTransNo))
                    {
                        var expenseMessage = "<br /><span>{0}</span><br /><span>{1}</span>{2}";
                        expenseMessage = string.Format(expenseMessage, "Travel Expense of same Travel Request has been submitted.", "Previous Submitted Travel Expense Transaction No: ", expenseTransNo);
                        detail += expenseMessage;
                    }

                    detail += claimCardDetail2;
                }
            }

            // [DETAIL] is replaced last, after the header placeholders above.
            content = content.Replace("[DETAIL]", detail);
        }

        /// <summary>
        /// To format receipt content
        /// </summary>
        private void FormatReceiptContent(ref string content)
        {
            // Because no stylesheet reaches the HTML parser, the card's class-based styling is
            // swapped for a border attribute and inline styles; bare <th > tags become bold and
            // centred.
            content = content.Replace("class='test1'", "border='1'");
            content = content.Replace("<th >", "<th style='font-weight: bold; text-align: center;'>");
            content = content.Replace("class='test15'", "style='font-weight: bold;'");

            // Anchors are removed but their text is kept: closing tags are dropped literally and
            // opening tags by regex, so <a href='x'>T1</a> becomes T1.
            content = content.Replace("</a>", "");
            content = System.Text.RegularExpressions.Regex.Replace(content, "<a[^>]*>", "");
        }

        #endregion

        #region Handler

        /// <summary>
        /// To get travel request expenses
        /// </summary>
        private string GetTravelRequestExpenses(string transNo, string requestId)
        {
            var provider = new Business.TravelExpenseProvider(Credential, ClaimToken);
            string result = provider.GetTravelRequestExpenses(transNo, requestId);
            // Returns an empty string rather than null, so callers can test it with
            // string.IsNullOrEmpty alone.
            return !string.IsNullOrEmpty(result) ? result : string.Empty;
        }

        /// <summary>
        /// To get record
        /// </summary>
        private ClaimRecordItem GetRecord()
        {
            var manager = new TransManager(Credential, ClaimToken);
            // Always looks up by the transno key, even for travel expenses whose TransNo is the
            // request id.
            var query = new TransQueryItem() { TransNo = RequestKeys["transno"], IsTravelRequest = IsTravelRequest };
            return manager.GetClaimData(query).ToClass<ClaimRecordItem>();
        }

        /// <summary>
        /// To get employee details
        /// </summary>
        public EmployeeEntity GetEmp(string empNo)
        {
            var handler = new EmployeeHandler(Credential);
            return handler.Get(empNo).ToClass<EmployeeEntity>();
        }

        #endregion

        #endregion
    }
}

/*
 * Builds a printable receipt page for a claim, travel request or travel expense, and can export
 * the same content as a PDF. Request keys select the record and the mode, PopupManager supplies
 * the detail HTML, and TransManager and EmployeeHandler supply the header fields. Page_Load adds
 * the detail sections to the printable container and fills the header labels. The export button
 * rebuilds the same sections into a receipt template, then uses iTextSharp to write a landscape A4
 * PDF straight to the response. Both paths share the same request-derived properties, so they show
 * the same record.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.Solution.Claim.Business;
using Lorrerex.Solution.Claim.Business.Handlers;
using Lorrerex.Solution.Claim.Business.Managers;
using Lorrerex.Solution.Claim.Core;
using Lorrerex.Solution.Claim.Core.Entities;
using Lorrerex.Solution.Claim.Core.Items;
using Lorrerex.Solution.Claim.Core.Utils;
using Lorrerex.Solution.Claim.Web.Base.Core;
using Lorrerex.Solution.Claim.Web.Base.Core.Utils;
using Lorrerex.Misc;
using Lorrerex.Web.Misc.MsgBoxs;
using Lorrerex.Web.Controls;
using iTextSharp.text;
using iTextSharp.text.pdf;
using iTextSharp.text.html.simpleparser;
using HTMLWorker = iTextSharp.text.html.simpleparser.HtmlWorker;
using System.IO;
using System.Text.RegularExpressions;
using Lorrerex.Solution.Shared.Entities;

namespace Lorrerex.Solution.Claim.Web.Base.Application
{
    public partial class BaseReceipt : BasePage
    {
        /// <summary>
        /// For a travel expense the requestid key stands in for the transaction number, so the
        /// detail lookups run against the travel request. The expense's own number is still read
        /// straight from the transno key.
        /// </summary>
        private string TransNo { get { return (!String.IsNullOrEmpty(RequestKeys["istravelexpense"])) ? RequestKeys["requestid"] : RequestKeys["transno"]; } }
        private string RecordId { get { return RequestKeys["recordid"] ?? String.Empty; } }
        private string ClaimCode { get { return RequestKeys["claimcode"] ?? String.Empty; } }
        private string ClaimDesc { get { return RequestKeys["claimdesc"] ?? String.Empty; } }
        private string Action { get { return RequestKeys["action"] ?? String.Empty; } }
        private string Status { get { return RequestKeys["status"] ?? "0"; } }
        /// <summary>
        /// Null when the approved key is missing or empty, so the approval state can stay unknown
        /// rather than false.
        /// </summary>
        private bool? Approved { get { return !String.IsNullOrEmpty(RequestKeys["approved"]) ? (bool?)RequestKeys["approved"].ToBooleanNull() : null; } }
        /// <summary>
        /// True when either travel key is present, whatever its value; the two properties below
        /// also need the value to convert to true.
        /// </summary>
        private bool IsTravel { get { return ((!string.IsNullOrEmpty(RequestKeys["istravelrequest"])) || (!string.IsNullOrEmpty(RequestKeys["istravelexpense"]))); } }
        private bool IsTravelRequest { get { return !string.IsNullOrEmpty(RequestKeys["istravelrequest"]) && RequestKeys["istravelrequest"].ToBoolean(); } }
        private bool IsTravelExpense { get { return !string.IsNullOrEmpty(RequestKeys["istravelexpense"]) && RequestKeys["istravelexpense"].ToBoolean(); } }

        /// <summary>
        /// The submission message is shown unless a non-empty noprompt key is passed.
        /// </summary>
        private bool PromptMsg { get { return String.IsNullOrEmpty(RequestKeys["noprompt"]); } }

        public Actor Actor;

        protected void Page_init(Object sender, EventArgs e)
        { }

        protected void Page_Load(Object sender, EventArgs e)
        {
            InitControls();
            // Only these roles keep the main panel visible. Any other role hides it, but the
            // detail loading below still runs.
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

            // Without a transaction number the page stays an empty shell with only the
            // InitControls setup.
            if (!String.IsNullOrEmpty(TransNo))
            {
                var pm = new PopupManager(Credential, ClaimToken) { IsTravelRequest = IsTravel };
                // A travel expense always asks for approved detail. Otherwise a null Approved
                // becomes an empty string, because Nullable.ToString returns "" when there is no
                // value.
                var isApproved = IsTravelExpense ? "TRUE" : Approved.ToString();
                var strDetailContent = pm.GetClaimCardDetail(TransNo, RecordId, Status, isApproved, Credential.Role, SignInToken.Domain, SignInToken.Domain2, true, false, true, false);
                printable.Controls.Add(new LiteralControl(strDetailContent));

                AddControls();

                // Switches the same manager into request-detail mode so a second, request-specific
                // section is appended under its own heading.
                if (IsTravel)
                {
                    pm.IsTravelRequest = false;
                    pm.IsTravelRequestDetail = true;
                    strDetailContent = pm.GetClaimCardDetail(TransNo, RecordId, Status, "", Credential.Role, SignInToken.Domain, SignInToken.Domain2, true, false, true, false);
                    printable.Controls.Add(new LiteralControl("<br /><span class='bold'>Travel Request Details</span>"));
                    printable.Controls.Add(new LiteralControl(strDetailContent));
                }
                // Restores request mode after the detail section. The travel-expense block below
                // overrides these flags again.
                if (IsTravel)
                {
                    pm.IsTravelRequest = true;
                    pm.IsTravelRequestDetail = false;
                }

                LoadReceiptHeader();

                if (PromptMsg) MsgBox.Prompt(Page, ClaimToken.SubmissionMessage);

                // The expense's own number comes from the raw transno key, while TransNo holds the
                // request id. Passing both to GetTravelRequestExpenses reports any expense already
                // filed against the same request.
                if (IsTravelExpense)
                {
                    pm.IsTravelRequest = false;
                    pm.IsTravelRequestDetail = false;
                    pm.IsTravelExpense = true;
                    var transNo = (RequestKeys["transno"]);
                    var strDetailContent2 = pm.GetClaimCardDetail(transNo, RecordId, Status, Approved.ToString(), Credential.Role, SignInToken.Domain, SignInToken.Domain2, true, false, true, false);
                    printable.Controls.Add(new LiteralControl("<br /><hr/><hr/><span class='bold'>Travel Expense Details</span>"));
                    var previousEclaim = GetTravelRequestExpenses(transNo, TransNo);
                    if (!string.IsNullOrEmpty(previousEclaim))
                    {
                        var rr = "<br /><span>{0}</span><br /><span>{1}</span>{2}";
                        rr = string.Format(rr, "Travel Expense of same Travel Request has been submitted.", "Previous Submitted Travel Expense Transaction No: ", previousEclaim);
                        printable.Controls.Add(new LiteralControl(rr));
                    }
                    printable.Controls.Add(new LiteralControl(strDetailContent2));
                }
            }
        }

        protected void Page_Unload(Object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Export needs a configured template file name; without one the user gets a message and no
        /// PDF is produced.
        /// </summary>
        protected void btnExport_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(ClaimToken.ReceiptTemplate))
                MsgBox.Prompt(Page, string.Format("{0} is not {1}.", "Receipt Template", "found"));
            else
                HtmlToPdf();
        }

        private void InitControls()
        {
            WebUtil.SetNoCache(this);
            if (String.IsNullOrEmpty(Credential.Role))
            {
                divMain.Visible = false;
            }
            else
            {
                SignInToken.Location = "Claim Receipt";
                Credential.LogDateTime = SignInToken.LogDateTime.ToDateTime();
                // Actor is built from the role, action, status and approval taken from the
                // request.
                Actor = new Actor(Credential.Role, Action, Status, Approved);
                if (IsTravelRequest)
                {
                    lblTitle.Text = "Travel Request Application";
                    SignInToken.Location = "Travel Request Receipt";
                }
                if (IsTravelExpense)
                {
                    lblTitle.Text = "Travel Expense Application";
                    SignInToken.Location = "Travel Expense Receipt";
                }
                // Export and print are mutually exclusive: enabling export hides the print button.
                divFooter.Visible = ClaimToken.ShowReceiptFooter;
                btnExport.Visible = ClaimToken.EnableExportReceipt;
                btnPrint.Visible = !ClaimToken.EnableExportReceipt;
            }
        }

        private void AddControls()
        {
        }

        /// <summary>
        /// Fills the header labels only when both the claim record and its employee are found;
        /// otherwise they keep their markup defaults.
        /// </summary>
        private void LoadReceiptHeader()
        {
            var item = GetRecord();
            if (item != null)
            {
                if (!String.IsNullOrEmpty(item.EmpNo))
                {
                    var emp = GetEmp(item.EmpNo);
                    if (emp != null)
                    {
                        lblTransNo.Text = item.TransNo;
                        lblEmp.Text = emp.EmpName + " [" + emp.EmpNo + "]";
                        lblDesignation.Text = emp.OccupationName;
                        lblDivision.Text = emp.DivisionName;
                        lblCompany.Text = emp.CompanyName;
                        lblDep.Text = emp.DepartmentName;

                        // Status derivation: a set IsApproved gives Approved or Rejected.
                        // Otherwise an empty Level or a Level below 1 gives Draft, and any other
                        // Level leaves Pending. For example, Level "2" with no approval shows
                        // Pending, and Level "0" shows Draft.
                        var status = "Pending";
                        if (item.IsApproved.HasValue)
                        {
                            status = item.IsApproved.ToBoolean() ? "Approved" : "Rejected";
                        }
                        else
                        {
                            if (!String.IsNullOrEmpty(item.Level))
                            {
                                if (item.Level.ToInt() < 1) status = "Draft";
                            }
                            else status = "Draft";
                        }
                        lblStatus.Text = status;
                        lblCreationDate.Text = FormatUtil.GetDateTimeFormat(item.CreationDate.ToDateTime(), "dd/MM/yyyy");
                        // The claim description and code come from the query string, so they are
                        // HTML-encoded before display.
                        lblClaimCode.Text = HttpUtility.HtmlEncode(ClaimDesc + " [" + ClaimCode + "]");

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
        /// The steps must run in this order: the response is cleared and given PDF headers, the
        /// template is read and its placeholders replaced, then markup is rewritten. Only after
        /// that is the writer attached to the output stream, before Open. The file name is a
        /// timestamp to the second followed by _Receipt.
        /// </summary>
        private void HtmlToPdf()
        {
            var pdfName = DateTime.Now.ToString("yyyyMMddHHmmss") + "_Receipt";
            Response.ClearContent();
            Response.ContentType = "application/pdf";
            Response.AddHeader("content-disposition", "attachment;filename=" + pdfName + ".pdf");
            Response.Cache.SetCacheability(HttpCacheability.NoCache);

            // Landscape A4 with 15-point margins on every side.
            var doc = new Document(PageSize.A4.Rotate(), 15f, 15f, 15f, 15f);

            var file = File.ReadAllText(WebPathUtil.ServerMapPath(WebPathUtil.TemplateReceiptPath + ClaimToken.ReceiptTemplate));
            GenerateReceiptInfo(ref doc, ref file);
            FormatReceiptContent(ref file);

            // The writer must be bound to the document before Open, or nothing is written to the
            // response stream.
            PdfWriter.GetInstance(doc, Response.OutputStream);
            doc.Open();
            // The optional logo is added first so it sits above the parsed template content.
            if(!String.IsNullOrEmpty(ClaimToken.ReceiptLogo)) 
                doc.Add(iTextSharp.text.Image.GetInstance(WebPathUtil.ServerMapPath("/Images/"+ClaimToken.ReceiptLogo)));

            StringReader str = new StringReader(file);
            // Parses the filled template into iTextSharp elements, which are added in document
            // order.
            List<IElement> parsedList = HTMLWorker.ParseToList(str, null);
            foreach (IElement element in parsedList)
            {
                doc.Add(element);
            }
            // Closing the document finishes the PDF on the output stream; Response.End then stops
            // further page rendering.
            doc.Close();
            Response.Write(doc);
            Response.End();
        }

        /// <summary>
        /// Sets the PDF metadata and replaces the header tokens in the template, using the same
        /// record, employee and status rules as LoadReceiptHeader. It then builds the same detail
        /// sections as Page_Load, as an HTML string. Header tokens stay untouched when the record
        /// or employee is missing.
        /// </summary>
        private void GenerateReceiptInfo(ref Document doc, ref string content)
        {
            var item = GetRecord();
            if (item != null)
            {
                if (!String.IsNullOrEmpty(item.EmpNo))
                {
                    var emp = GetEmp(item.EmpNo);
                    if (emp != null)
                    {
                        doc.AddTitle(lblTitle.Text);
                        doc.AddSubject(ClaimDesc + " [" + ClaimCode + "]");
                        doc.AddKeywords(item.TransNo);
                        doc.AddCreator(emp.CompanyName + " [" + emp.CompanyCode + "]");
                        doc.AddAuthor(emp.EmpName + " [" + emp.EmpNo + "]");

                        content = content.Replace("[TITLE]", lblTitle.Text);
                        content = content.Replace("[TRANS_NO]", item.TransNo);
                        content = content.Replace("[APPLY_DATE]", FormatUtil.GetDateTimeFormat(item.CreationDate.ToDateTime(), "dd/MM/yyyy"));
                        content = content.Replace("[EMP]", emp.EmpName + " [" + emp.EmpNo + "]");
                        content = content.Replace("[COMPANY]", emp.CompanyName);
                        content = content.Replace("[DEPARTMENT]", emp.DepartmentName);
                        content = content.Replace("[DESIGNATION]", emp.OccupationName);
                        content = content.Replace("[DIVISION]", emp.DivisionName);
                        content = content.Replace("[CLAIM]", ClaimDesc + " [" + ClaimCode + "]");

                        var status = "Pending";
                        if (item.IsApproved.HasValue)
                        {
                            status = (item.IsApproved.ToBoolean() == true) ? "Approved" : "Rejected";
                        }
                        else
                        {
                            if (!String.IsNullOrEmpty(item.Level))
                            {
                                if (item.Level.ToInt() < 1) status = "Draft";
                            }
                            else status = "Draft";
                        }
                        content = content.Replace("[STATUS]", status);
                    }
                }
            }

            // [DETAIL] is always replaced; with no transaction number it becomes a lone line
            // break.
            var row = "<br />";
            if (!String.IsNullOrEmpty(TransNo))
            {
                var pm = new PopupManager(Credential, ClaimToken) { IsTravelRequest = IsTravel };
                var isApproved = (IsTravelExpense) ? "TRUE" : Approved.ToString();
                var strDetailContent = pm.GetClaimCardDetail(TransNo, RecordId, Status, isApproved, Credential.Role, SignInToken.Domain, SignInToken.Domain2, true, false, true, false);
                row += strDetailContent;

                AddControls();

                if (IsTravel)
                {
                    pm.IsTravelRequest = false;
                    pm.IsTravelRequestDetail = true;
                    strDetailContent = pm.GetClaimCardDetail(TransNo, RecordId, Status, "", Credential.Role, SignInToken.Domain, SignInToken.Domain2, true, false, true, false);
                    row += "<br /><span class='bold'>Travel Request Details</span>";
                    row += strDetailContent;
                }
                if (IsTravel)
                {
                    pm.IsTravelRequest = true;
                    pm.IsTravelRequestDetail = false;
                }

                // The submission prompt is also issued during export, as on page load.
                if (PromptMsg) MsgBox.Prompt(Page, ClaimToken.SubmissionMessage);

                if (IsTravelExpense)
                {
                    pm.IsTravelRequest = false;
                    pm.IsTravelRequestDetail = false;
                    pm.IsTravelExpense = true;
                    var transNo = (RequestKeys["transno"]);
                    var strDetailContent2 = pm.GetClaimCardDetail(transNo, RecordId, Status, Approved.ToString(), Credential.Role, SignInToken.Domain, SignInToken.Domain2, true, false, true, false);
                    row += "<br /><hr/><hr/><span class='bold'>Travel Expense Details</span>";
                    var previousEclaim = GetTravelRequestExpenses(transNo, TransNo);
                    if (!string.IsNullOrEmpty(previousEclaim))
                    {
                        var rr = "<br /><span>{0}</span><br /><span>{1}</span>{2}";
                        rr = string.Format(rr, "Travel Expense of same Travel Request has been submitted.", "Previous Submitted Travel Expense Transaction No: ", previousEclaim);
                        row += rr;
                    }
                    row += strDetailContent2;
                }
            }

            // Every occurrence of the token is replaced with the combined detail HTML.
            content = content.Replace("[DETAIL]", row);
        }

        /// <summary>
        /// Turns the class markers produced by the detail HTML into inline border and bold
        /// attributes for the PDF parser. It also removes anchor tags while keeping their inner
        /// text. Only the exact "&lt;th &gt;" form with a trailing space is restyled.
        /// </summary>
        private void FormatReceiptContent(ref string content)
        {
            content = content.Replace("class='test1'", "border='1'");
            content = content.Replace("<th >", "<th style='font-weight: bold; text-align: center;'>");
            content = content.Replace("class='test15'", "style='font-weight: bold;'");
            content = content.Replace("</a>", "");
            content = Regex.Replace(content, @"<a[^>]*>", "");
        }

        /// <summary>
        /// Converts a null or empty provider result into an empty string, so callers test one case
        /// only.
        /// </summary>
        private string GetTravelRequestExpenses(string transNo, string requestId)
        {
            var tep = new TravelExpenseProvider(Credential, ClaimToken);
            var res = tep.GetTravelRequestExpenses(transNo, requestId);
            return !String.IsNullOrEmpty(res) ? res : string.Empty;
        }

        /// <summary>
        /// Always queries by the raw transno key rather than TransNo, so a travel expense header
        /// shows the expense record, not its request.
        /// </summary>
        private ClaimRecordItem GetRecord()
        {
            var tm = new TransManager(Credential, ClaimToken);
            TransQueryItem tq = new TransQueryItem() { TransNo = RequestKeys["transno"], IsTravelRequest = IsTravelRequest  };
            return (tm.GetClaimData(tq)).ToClass<ClaimRecordItem>();
        }

        /// <summary>
        /// Maps the handler's result for the employee number onto an EmployeeEntity; callers treat
        /// null as "not found".
        /// </summary>
        public EmployeeEntity GetEmp(string empNo)
        {
            EmployeeHandler eh = new EmployeeHandler(Credential);
            return eh.Get(empNo).ToClass<EmployeeEntity>();
        }
    }
}

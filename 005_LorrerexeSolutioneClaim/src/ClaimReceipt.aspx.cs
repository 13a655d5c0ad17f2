/*
 * Shows a claim receipt for the transaction named by the trans_no request parameter, and can
 * export it as a PDF. Page_Load opens the connection, fills the header literals from the claim
 * record and its employee, then builds detail HTML through PopupManager in up to three passes and
 * appends it to the printable container before closing the connection. The export click repeats
 * the same lookups against a template file's bracketed placeholders, strips links, adjusts table
 * markup and streams the PDF through iTextSharp. Every query helper uses the shared DbConn, so it
 * must be opened before the helpers run and closed afterwards.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.eClaim.Business;
using Lorrerex.eSolution.eClaim.Core;
using Lorrerex.eSolution.eClaim.Data;
using Lorrerex.eSolution.Class;
using Lorrerex.DbUtil;
using Lorrerex.WebUtil;
using System.IO;
using System.Text.RegularExpressions;
using iTextSharp.text;
using iTextSharp.text.html.simpleparser;
using iTextSharp.text.pdf;
using EmpItem = Lorrerex.eSolution.eClaim.Core.EmpItem;
using HTMLWorker = iTextSharp.text.html.simpleparser.HtmlWorker;
using Image = iTextSharp.text.Image;

namespace Lorrerex.eSolution.eClaim
{
    using Lorrerex.eSolution.eClaim.Core;
    public partial class ClaimReceipt : BasePage
    {
        /// <summary>
        /// Static, so one lock is shared by every request to this page in the application domain,
        /// and detail building for different users runs one at a time.
        /// </summary>
        private static readonly object SequenceLock = new object();

        /// <summary>
        /// Default prompt shown after loading; Page_Load swaps in the session's submission message
        /// when that message is not blank after trimming.
        /// </summary>
        string _sPromptMsg = "The claim application has been submitted for approval. Please submit the actual receipt for claim verification. ";

        #region Events
        /// <summary>
        /// Page Load event handler
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            Helper.LogPageEvent("ClaimReceipt Load");

            //for eTravel
            if (Request.Params["IsTravelRequest"] != null) {
                // IsTravelRequest is tested before IsTravelExp, so a request carrying both flags
                // is titled "Travel Request".
                lblTitle.Text = "Travel Request";
            }
            else if (Request.Params["IsTravelExp"] != null) {
                lblTitle.Text = "Travel Expenses";
            }
            else {
                lblTitle.Text = "Claim Details";
            }

            // Configure visibility
            btnPrint.Visible   = !EClaimSession.EnableExportReceipt;
            btnExport.Visible  = EClaimSession.EnableExportReceipt;
            divFooter.Visible = EClaimSession.ShowReceiptFooter;

            // Initialize the prompt message
            _sPromptMsg = (!string.IsNullOrEmpty(EClaimSession.SubmissionMsg.Trim()))
                                ? EClaimSession.SubmissionMsg.Trim()
                                : _sPromptMsg;

            // Must come before LoadReceiptHeader, whose adapters query through DbConn; the
            // matching CloseDB runs at the end of the handler.
            OpenDB();

            // Load the receipt header info
            LoadReceiptHeader();

            // Any value of the status parameter, even an empty one, turns into "0"; without the
            // parameter an empty status is passed to GetHtmlData.
            string clmStatus = string.Empty;
            if (Request.Params["status"] != null)
                clmStatus = "0";

            if (Request.Params["trans_no"] != null) {
                // The lock is held across every GetHtmlData call and all control additions for
                // this request.
                lock (SequenceLock) {
                    bool is_travel_req = (Request.Params["IsTravelExp"] != null) || (Request.Params["IsTravelRequest"] != null);
                    string trans_no = Request.Params["trans_no"];

                    string ClaimApprove = (Request.Params["claimApprove"] == null) ? "" : Request.Params["claimApprove"];
                    // For travel expenses the first pass shows the originating travel request
                    // (reqTransNo) as approved; the expense's own trans_no is used later in the
                    // third pass.
                    if (Request.Params["IsTravelExp"] != null) {
                        trans_no = Request["reqTransNo"];
                        ClaimApprove = "True";  
                    }

                    PopupManager pManager = new PopupManager();
                    pManager.IsTravelRequest = is_travel_req;
                    bool bInContent = true;
                    string clm_app = ClaimApprove;
                    string transNo = trans_no;
                    string recid = (Request.Params["recid"] == null) ? "" : Request.Params["recid"];
                    // First pass; IsTravelRequest is set when either travel flag is present.
                    string content = pManager.GetHtmlData(ref DbConn, bInContent, clmStatus, transNo, clm_app, recid, EClaimSession.EnabledStandIn);

                    if (Request["IsTravelExp"] != null || Request.Params["IsTravelRequest"] != null) {
                        printable.Controls.Add(new LiteralControl("<br /><span style='font-weight:bold' class='c-clm_head'>Travel Request Details</span>"));
                    }

                    printable.Controls.Add(new LiteralControl(content));
                    // Extra content for trans_no is appended after the first detail block and
                    // before any travel request detail.
                    AddControls(ref DbConn);

                    //for eTravel Expenses
                    if (is_travel_req) {
                        // Second pass over the same transaction, switched to detail mode with the
                        // session's travel expense code.
                        pManager.IsTravelRequest = false;
                        pManager.IsTravelRequestDetail = true;
                        pManager.TravelExpCode = EClaimSession.TravelExpCode;
                        content = pManager.GetHtmlData(ref DbConn, bInContent, clmStatus, transNo, clm_app, recid, EClaimSession.EnabledStandIn);
                        printable.Controls.Add(new LiteralControl("<br />"));
                        printable.Controls.Add(new LiteralControl(content));
                    }

                    // Puts the flags back to the first-pass state; the expenses branch below
                    // overrides them again.
                    if (is_travel_req) { pManager.IsTravelRequest = true; pManager.IsTravelRequestDetail = false; }

                    
                    // The submission prompt appears unless the request carries noprompt, whatever
                    // its value.
                    if (Request.Params["noprompt"] == null)
                        MsgBox.MsgPrompt(Page, _sPromptMsg);

                    // Example: IsTravelExp=1, trans_no=E2, reqTransNo=R1 gives pass one on R1
                    // approved "True", pass two on R1 in detail mode, and this pass on E2 with the
                    // caller's claimApprove.
                    if (Request.Params["IsTravelExp"] != null) {
                        pManager.IsTravelRequest = false;
                        pManager.IsTravelRequestDetail = false;
                        pManager.IsTravelExpenses = true;
                        string transNo2 = Request.Params["trans_no"];

                        string claimApprove = (Request.Params["claimApprove"] == null) ? "" : Request.Params["claimApprove"];
                        string content2 = pManager.GetHtmlData(ref DbConn, bInContent, clmStatus, transNo2, claimApprove, recid, EClaimSession.EnabledStandIn);
                        printable.Controls.Add(new LiteralControl("<br /><hr/><hr/><span style='font-weight:bold' class='c-clm_head'>Travel Expense Details</span>"));
                        // Lists earlier expense claims made against the same travel request as E2;
                        // the notice is added only when that list is non-empty.
                        string prevTravelExpenses=GetExpensesOfSameTravelRequest(ref DbConn, transNo2, Request["reqTransNo"]);
                        if (!string.IsNullOrEmpty(prevTravelExpenses))
                        {
                            string ssTravelExpenses = @"<br /><span>{0}</span><br /><span>{1}</span>{2}";
                            ssTravelExpenses = string.Format(ssTravelExpenses, "Travel Expenses Claim of the same Travel Request has been submitted before.", "Previous Expenses Transaction No. Submitted :", prevTravelExpenses);
                            printable.Controls.Add(new LiteralControl(ssTravelExpenses));
                        }
                        
                        printable.Controls.Add(new LiteralControl(content2));
                    }

                }
            }

            CloseDB();

            Helper.LogPageEvent("ClaimReceipt Load Done");
        }

        /// <summary>
        /// Export event handler
        /// </summary>
        protected void btnExport_Click(object sender, EventArgs e)
        {
            // Export needs a configured template file name; without one, a message is shown and no
            // PDF is produced.
            if (string.IsNullOrEmpty(EClaimSession.ReceiptTemplate))
            {
                MsgBox.MsgPrompt(Page, "Receipt template is not found.");
                return;
            }

            HtmlToPdf();
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Load the receipt header info
        /// </summary>
        private void LoadReceiptHeader()
        {
            // Header literals are filled only when a claim record with an employee number exists
            // and that employee is found; otherwise they keep their markup defaults.
            ClaimRecordItem clmRecItem = GetClaimRecordItem();
            if ((clmRecItem != null) && (!string.IsNullOrEmpty(clmRecItem.sEmpNo)))
            {
                EmpItem empItem = GetEmpItem(clmRecItem.sEmpNo);
                if (empItem != null)
                {
                    litTrans_No.Text = HttpUtility.HtmlEncode(Request.Params["trans_no"].Trim());
                    litRequestor_Name.Text = string.Format("{0} [{1}]", empItem.Emp_Name.Trim().ToUpper(), empItem.Emp_No.Trim().ToUpper());
                    litCompany.Text = empItem.CompanyDesc.Trim();
                    litDepartment.Text = empItem.DepartmentDesc.Trim();
                    litCostCentre.Text = empItem.CostCentreDesc.Trim();
                    litDivision.Text = empItem.DivisionDesc.Trim();
                    litDesignation.Text = empItem.OccupationDesc.Trim();

                    // Status rules: a non-empty ClaimApproved is parsed with Convert.ToBoolean
                    // into Approved or Rejected; otherwise a numeric sStatus below 1 means Draft
                    // and any other value stays Pending; no status at all means Draft. Example:
                    // ClaimApproved empty with sStatus "2" gives Pending, and with sStatus "0"
                    // gives Draft.
                    string clmStatus = "Pending";
                    if (!string.IsNullOrEmpty(clmRecItem.ClaimApproved)) {
                        clmStatus = Convert.ToBoolean(clmRecItem.ClaimApproved) ? "Approved" : "Rejected";
                    } else if (!string.IsNullOrEmpty(clmRecItem.sStatus)) {
                        if (clmRecItem.sStatus.ToInt32() < 1) { clmStatus = "Draft"; }
                    } else {
                        clmStatus = "Draft";
                    }

                    litClaimStatus.Text = clmStatus;
                    litSubmission_Date_Time.Text = DataFormat.GetDateTimeFormat(clmRecItem.dtApplyDate, "dd-MM-yyyy");

                    // The claim period row gets its label, separator and payroll period text only
                    // when the session enables it.
                    if (EClaimSession.ShowClaimPeriod)
                    {
                        litClaimPeriod.Text = "Claim Period";
                        lblClaimPeriod.Text = ":";

                        PayrollPeriodAdapter ppAdapter = new PayrollPeriodAdapter();
                        litClaimPeriodText.Text = ppAdapter.GetPayrollPeriod(ref DbConn);
                    }
                }
            }
        }

        /// <summary>
        /// Add the controls to the receipt
        /// </summary>
        private void AddControls(ref DbConnect dbConn)
        {
            // Appends the receipt manager's extra HTML for trans_no to the printable area, using
            // the caller's open connection.
            ReceiptManager rptMgr = new ReceiptManager();
            string ssCustom = rptMgr.GetRgsExtraContent(ref dbConn, Request.Params["trans_no"]);

            printable.Controls.Add(new LiteralControl(ssCustom));
        }

        /// <summary>
        /// Returns an empty string when the provider returns null or empty, so callers only need to
        /// test for empty.
        /// </summary>
        private string GetExpensesOfSameTravelRequest(ref DbConnect dbConn, string sTransNo, string sTravelReqTransNo)
        {
            TravelExpensesProvider tExpProvider = new TravelExpensesProvider();
            string ps = tExpProvider.GetExpensesOfSameTravelRequest(ref dbConn, sTransNo, sTravelReqTransNo);
            if (string.IsNullOrEmpty(ps)) return string.Empty;
            return ps;
        }
        /// <summary>
        /// Export HTML to PDF
        /// </summary>
        private void HtmlToPdf()
        {
            // The name comes from the current time to the second, e.g. a yyyyMMddHHmmss stamp
            // followed by "_Receipt".
            string ssFile = DateTime.Now.ToString("yyyyMMddHHmmss") + "_Receipt";

            // Buffered content is cleared and PDF headers set before anything is written, so the
            // browser receives an attachment and not page HTML.
            Response.ClearContent();
            Response.ContentType = "application/pdf";
            Response.AddHeader("content-disposition", "attachment;filename=" + ssFile + ".pdf");
            Response.Cache.SetCacheability(HttpCacheability.NoCache);

            // Landscape A4 with 15-point margins on every side.
            Document pdfDoc = new Document(PageSize.A4.Rotate(), 15f, 15f, 15f, 15f);
            // The template is read from the eClaim.New/Employee folder under the name stored in
            // the session.
            string content = File.ReadAllText(Server.MapPath("~/eClaim.New/Employee/" + EClaimSession.ReceiptTemplate));

            // Placeholders are filled first; formatting then rewrites markup produced by the
            // detail HTML inserted here.
            GenerateReceiptInfo(ref pdfDoc, ref content);
            FormatReceiptInfo(ref content);

            // The writer is attached before Open so the document streams straight into the
            // response output.
            PdfWriter.GetInstance(pdfDoc, Response.OutputStream);

            pdfDoc.Open();
            
            // The optional logo is added before the parsed HTML, so it sits at the top of the
            // first page.
            if (!string.IsNullOrEmpty(EClaimSession.ReceiptLogo)) {
                pdfDoc.Add(Image.GetInstance(Server.MapPath("~/Image/" + EClaimSession.ReceiptLogo)));
            }

            // HtmlWorker turns the HTML into iTextSharp elements, which are added in document
            // order.
            List<IElement> htmlElements = HTMLWorker.ParseToList(new StringReader(content), null);
            foreach (IElement elt in htmlElements)
            {
                pdfDoc.Add(elt);
            }

            pdfDoc.Close();

            Response.Write(pdfDoc);
            // Ends the response so the normal page rendering is not appended after the PDF bytes.
            Response.End();
        }

        /// <summary>
        /// Generate the receipt info
        /// </summary>
        private void GenerateReceiptInfo(ref Document doc, ref string content)
        {
            // Opens its own connection because Page_Load, which also runs on the export postback,
            // has already closed its connection by now.
            OpenDB();

            ClaimRecordItem clmRecItem = GetClaimRecordItem();
            if ((clmRecItem != null) && (!string.IsNullOrEmpty(clmRecItem.sEmpNo)))
            {
                EmpItem empItem = GetEmpItem(clmRecItem.sEmpNo);
                if (empItem != null)
                {
                    // PDF metadata: the page title, the claim code as subject, the transaction
                    // number as keywords, the company as creator and the employee as author.
                    doc.AddTitle(lblTitle.Text);
                    doc.AddSubject(clmRecItem.sClaimCode.Trim());
                    doc.AddKeywords(Request.Params["trans_no"].Trim());
                    doc.AddCreator(string.Format("{0} [{1}]", empItem.CompanyDesc.Trim().ToUpper(), empItem.CompanyCode.Trim().ToUpper()));
                    doc.AddAuthor(string.Format("{0} [{1}]", empItem.Emp_Name.Trim().ToUpper(), empItem.Emp_No.Trim().ToUpper()));

                    // Header placeholders are replaced only when the record and employee are
                    // found; otherwise the bracketed tokens stay in the output as they are.
                    content = content.Replace("[TITLE]", lblTitle.Text);
                    // The transaction number comes from the request and is HTML-encoded because
                    // the content is later parsed as HTML.
                    content = content.Replace("[TRANS_NO]", HttpUtility.HtmlEncode(Request.Params["trans_no"].Trim()));
                    content = content.Replace("[APPLY_DATE]", DataFormat.GetDateTimeFormat(clmRecItem.dtApplyDate, "dd-MM-yyyy"));
                    content = content.Replace("[EMP]", string.Format("{0} [{1}]", empItem.Emp_Name.Trim().ToUpper(), empItem.Emp_No.Trim().ToUpper()));
                    content = content.Replace("[DEPARTMENT]", empItem.DepartmentDesc.Trim());
                    content = content.Replace("[DESIGNATION]", empItem.OccupationDesc.Trim());
                    content = content.Replace("[DIVISION]", empItem.DivisionDesc.Trim());

                    // Same status rules as LoadReceiptHeader, applied to the [STATUS] placeholder.
                    string clmStatusText = "Pending";
                    if (!string.IsNullOrEmpty(clmRecItem.ClaimApproved)) {
                        clmStatusText = Convert.ToBoolean(clmRecItem.ClaimApproved) ? "Approved" : "Rejected";
                    } else if (!string.IsNullOrEmpty(clmRecItem.sStatus)) {
                        if (clmRecItem.sStatus.ToInt32() < 1) { clmStatusText = "Draft"; }
                    } else {
                        clmStatusText = "Draft";
                    }

                    content = content.Replace("[STATUS]", clmStatusText);
                }
            }

            string clmStatus = string.Empty;
            // Starts with a line break, so [DETAIL] is replaced even when no trans_no is given.
            string sShowDetail = "<br />";

            #region parameter init

            if (Request.Params["status"] != null)
                clmStatus = "0";

            // Repeats Page_Load's three-pass sequence but collects it into a string, without the
            // lock, the prompt or the extra receipt content.
            if (Request.Params["trans_no"] != null) {
                bool is_travel_req = (Request.Params["IsTravelExp"] != null) || (Request.Params["IsTravelRequest"] != null);
                string trans_no = Request.Params["trans_no"];

                string ClaimApprove = (Request.Params["claimApprove"] == null) ? "" : Request.Params["claimApprove"];
                if (Request.Params["IsTravelExp"] != null) {
                    trans_no = Request["reqTransNo"];
                    ClaimApprove = "True";
                }

                PopupManager pManager = new PopupManager();
                pManager.IsTravelRequest = is_travel_req;
                bool bInContent = true;
                string clm_app = ClaimApprove;
                string transNo = trans_no;
                string recid = (Request.Params["recid"] == null) ? "" : Request.Params["recid"];
                string mcontent = pManager.GetHtmlData(ref DbConn, bInContent, clmStatus, transNo, clm_app, recid, EClaimSession.EnabledStandIn);

                if (Request["IsTravelExp"] != null || Request.Params["IsTravelRequest"] != null) {
                    sShowDetail += "<br /><span style='font-weight:bold'>Travel Request Details</span>";
                }

                sShowDetail += mcontent;

                //for eTravel Expenses
                if (is_travel_req) {
                    pManager.IsTravelRequest = false;
                    pManager.IsTravelRequestDetail = true;
                    pManager.TravelExpCode = EClaimSession.TravelExpCode;
                    mcontent = pManager.GetHtmlData(ref DbConn, bInContent, clmStatus, transNo, clm_app, recid, EClaimSession.EnabledStandIn);
                    sShowDetail += "<br />";
                    sShowDetail += mcontent;
                }

                if (is_travel_req) { pManager.IsTravelRequest = true; pManager.IsTravelRequestDetail = false; }

                if (Request.Params["IsTravelExp"] != null) {
                    pManager.IsTravelRequest = false;
                    pManager.IsTravelRequestDetail = false;
                    pManager.IsTravelExpenses = true;
                    string transNo2 = Request.Params["trans_no"];

                    string claimApprove = (Request.Params["claimApprove"] == null) ? "" : Request.Params["claimApprove"];
                    string mcontent2 = pManager.GetHtmlData(ref DbConn, bInContent, clmStatus, transNo2, claimApprove, recid, EClaimSession.EnabledStandIn);
                    sShowDetail += "<br /><hr/><hr/><span style='font-weight:bold' class='c-clm_head'>Travel Expense Details</span>";
                    string prevTravelExpenses = GetExpensesOfSameTravelRequest(ref DbConn, transNo2, Request["reqTransNo"]);
                    if (!string.IsNullOrEmpty(prevTravelExpenses))
                    {
                        string ssTravelExpenses = @"<br /><span>{0}</span><br /><span>{1}</span>{2}";
                        ssTravelExpenses = string.Format(ssTravelExpenses, "Travel Expenses Claim of the same Travel Request has been submitted before.", "Previous Expenses Transaction No. Submitted :", prevTravelExpenses);
                        sShowDetail += ssTravelExpenses;
                    }

                    sShowDetail += mcontent2;
                }
            }
            #endregion

            // All detail HTML goes into the single [DETAIL] placeholder.
            content = content.Replace("[DETAIL]", sShowDetail);

            CloseDB();
        }

        /// <summary>
        /// Format the receipt info
        /// </summary>
        private void FormatReceiptInfo(ref string content)
        {
            // Exact-text match: only a table tag written exactly this way loses its class and
            // width.
            content = content.Replace("<table class='xtable' cellspacing='0' cellpadding=0 border='1' width=100%>", "<table cellspacing='0' cellpadding='0' border='1'>");
            // Anchor tags are stripped while their inner text is kept, so links become plain text
            // in the PDF.
            content = content.Replace("</a>", "");
            content = Regex.Replace(content, "<a[^>]*>", "");

            // Column width tweaks apply only when the template file name matches this one,
            // ignoring case.
            if (Extensionz.EqualsIgnoreCase(EClaimSession.ReceiptTemplate, "RALVIRIX_Receipt.html"))
            {
                content = content.Replace("<th scope='col' >Description</th>", "<th scope='col' width=12%>Description</th>");
                content = content.Replace("<th scope='col' >Remarks</th>", "<th scope='col' width=12%>Remarks</th>");
                content = content.Replace("<th scope='col' >Remarks (i.e: Company Name, Guest Name, RA Staff)</th>", "<th scope='col' width=12%>Remarks (i.e: Company Name, Guest Name and RA Staff)</th>");
                // Removes the fixed width from the Status header, leaving the width to the PDF
                // layout.
                content = content.Replace("<th scope='col' width='12%'>Status</th>", "<th scope='col'>Status</th>");
            }
        }
        #endregion

        #region DB Methods
        /// <summary>
        /// Looks up the claim by the trimmed trans_no and by whether IsTravelRequest is present,
        /// then maps the result to a ClaimRecordItem.
        /// </summary>
        private ClaimRecordItem GetClaimRecordItem()
        {
            ClaimCardAdapter clmCardAdapter = new ClaimCardAdapter();

            ClaimCardAdapter.Parameter pParam = new ClaimCardAdapter.Parameter();
            pParam.Query.TransNo = Request.Params["trans_no"].Trim();
            pParam.Query.IsTravelRequest = (Request.Params["IsTravelRequest"] != null);

            return clmCardAdapter.GetClaimData(ref DbConn, pParam).ToClass<ClaimRecordItem>();
        }

        /// <summary>
        /// Looks up the employee by number with an empty second argument and maps the result to an
        /// EmpItem.
        /// </summary>
        private EmpItem GetEmpItem(string sEmpNo)
        {
            ClmEmployeeAdapter empAdapter = new ClmEmployeeAdapter();
            return empAdapter.GetEmployeeData(ref DbConn, sEmpNo, string.Empty).ToClass<EmpItem>();
        }
        #endregion
    }
}

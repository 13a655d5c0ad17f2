/*
 * Builds the HTML for a claim card popup. It loads a transaction's claim cards and takes the XML
 * template of the first card. It then extends that template's column list with helper and status
 * columns, queries the rows, and turns cell values into links and an approval-flow strip before
 * the template manager renders the table. GetClaimCardDetail drives this flow: it calls
 * GetClaimData for the rows, GetApprovalStatus for each row, ProcessTemplateWithRunningNo to set
 * the column order and CheckReasonAmendment for an optional column. The three travel flags on the
 * instance change the key column, template, claim code and approval flow type, so they must be set
 * before these methods run.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net;
using System.Text;
using Lorrerex.Misc;
using Lorrerex.Misc.Utils;
using Lorrerex.Solution.Claim.Business.Handlers;
using Lorrerex.Solution.Claim.Core;
using Lorrerex.Solution.Claim.Core.Items;
using Lorrerex.Solution.Claim.Core.Tokens;
using Lorrerex.Solution.Claim.Core.Utils;
using static Lorrerex.Solution.Claim.Core.Resource;
using Lorrerex.Solution.Shared.Managers.Approval;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.Claim.Business.Managers
{
    public class PopupManager : BaseManager
    {
        public PopupManager(CredentialToken credentialToken)
            : base(credentialToken)
        {
        }

        public PopupManager(CredentialToken credentialToken, ClaimToken claimToken)
            : base(credentialToken, claimToken)
        {
        }

        /// <summary>
        /// Travel mode flags read by every query and rendering step; IsTravelRequest or
        /// IsTravelRequestDetail switches the row key column from DATE_SERIALNUM to ID.
        /// </summary>
        public bool IsTravelRequest { get; set; }
        public bool IsTravelExpense { get; set; }
        public bool IsTravelRequestDetail { get; set; }

        /// <summary>
        /// Builds the query item from the three travel flags and the filters, then fetches the rows
        /// through MedicalHandler.GetClaimCard. With no recordId, level and approved are sent with
        /// null turned into empty. With a recordId, all three are sent when approved is given, and
        /// recordId and level are sent when only level is given. When recordId is set but approved
        /// and level are both empty, only the empty level is set and recordId is not sent.
        /// </summary>
        DataTable GetClaimData(string transNo, string[] columns, string approved, string level, string recordId)
        {
            MedicalHandler medicalHandler = new MedicalHandler(CredentialToken);
            TransQueryItem item = new TransQueryItem()
            {
                TransNo = transNo,
                ColumnName = columns,
                IsTravelRequest = IsTravelRequest,
                IsTravelExpense = IsTravelExpense,
                IsTravelRequestDetail = IsTravelRequestDetail,
            };

            if (string.IsNullOrEmpty(recordId))
            {
                item.Level = !string.IsNullOrEmpty(level) ? level : string.Empty;
                item.Approved = !string.IsNullOrEmpty(approved) ? approved : string.Empty;
            }
            else if (!string.IsNullOrEmpty(approved))
            {
                item.Level = level;
                item.Approved = approved;
                item.RecordId = recordId;
            }
            else if (string.IsNullOrEmpty(approved) && !string.IsNullOrEmpty(level))
            {
                item.RecordId = recordId;
                item.Level = level;
            }
            else item.Level = level;

            return medicalHandler.GetClaimCard(item);
        }

        public string GetClaimCardDetail(string transNo,
            string recordId, string status, string approved, string role,
            string domain, string domain2, bool isReceipt,

            bool showStatus, bool showTotal, bool changePeriod, string attachmentPass = null)
        {
            var dataProvider = new ClaimDataProvider(CredentialToken, ClaimToken);
            // An empty second argument and the travel flags select every card of the transaction;
            // no cards means there is nothing to render, so the result is null.
            var cards = dataProvider.GetClaimCardBatch(transNo, "", role,
                IsTravelRequest, IsTravelRequestDetail).ClaimCards.ToList();

            if (!cards.Any()) return null;

            TemplateManager templateManager = new TemplateManager(CredentialToken, ClaimToken);
            DataSet ds = templateManager.GetTemplateByClaimCode(AppPathUtil.TemplateXmlPath, cards[0].ClaimCode);
            // A missing template returns a readable message instead of HTML, so callers get a
            // string either way.
            if (ds == null) return "Claim template is not found. Please contact Administrator for further assistance.";

            // The first card stands for the whole transaction: its employee number, claim code and
            // template file are used for every row.
            string colEmpNo = cards[0].EmpNo;

            string filename = IsTravelRequestDetail ?
                ClaimToken.TravelExpenseTemplateName :
                cards[0].ClaimCodeDetail.TemplateFileName;

            var item = TemplateUtil.GetTemplateInfo(filename);
            InsertHeaderCol(filename, ref item);

            // Puts the claim code column first, with left alignment and a "Claim Code" header,
            // when the template does not already have it, so each row can be passed to
            // GetApprovalStatus with its claim code.
            if (!item.Column.Contains("MEDICAL_CODE"))
            {
                item.Alignment.Insert(0, "LEFT");
                item.Header.Insert(0, "Claim Code");
                item.Column.Insert(0, "MEDICAL_CODE");
            }

            // Travel request details are never filtered by approval state. With both values empty,
            // GetClaimData takes its first branch, and the change-period link further down is
            // never added.
            if (IsTravelRequestDetail) status = approved = string.Empty;

            #region Reason For Amendment
            if (CheckReasonAmendment(cards))
            {
                item.Header.Add("Reason For Amendment");
                item.Column.Add("REASON_AMENDMENT");
            }
            #endregion

            #region Claim Period2
            if (ClaimToken.ShowClaimPeriod2 && !IsTravelRequest)
            {
                item.Header.Add("Paid Period");
                item.Column.Add("PERIOD_TO_TRANSFER");
                item.Header.Add("Cycle");
                item.Column.Add("CYCLE");

            }
            #endregion
            

            DataView dvTemplate = TemplateUtil.GetXmlTemplateView(filename);

            // Runs after the optional columns are added, so the running-number column is moved to
            // the front of the full list.
            ProcessTemplateWithRunningNo(ref item, dvTemplate);

            item.Alignment.Add("CENTER");
            item.Header.Add("Status");

            // Helper columns that are only used for lookups and links; they are inserted at the
            // front and appended at the end, and all four are removed again once the rows are
            // processed.
            item.Column.Insert(0, "REC_ID");
            item.Column.Insert(0, IsTravelRequest || IsTravelRequestDetail ? "ID" : "DATE_SERIALNUM");
            item.Column.Add("EMPCODE");
            item.Column.Add("CLAIM_APPROVED");
            // Requests a literal 200-space value aliased as STATUS, so the returned table already
            // has a STATUS column for the loop below to fill.
            item.Column.Insert(item.Column.Count, "'" + " ".PadRight(200, ' ') + "' as STATUS ");


            //get Trans Cards
            DataTable dtTrans =  GetClaimData(transNo, item.Column.ToArray(), approved, status, recordId);

            if (dtTrans == null) return null;

            foreach (DataRow dr in dtTrans.Rows)
            {
                string approvalById = dr[IsTravelRequest || IsTravelRequestDetail ? "ID" : "DATE_SERIALNUM"].ToStr();
                // Replaces the placeholder with the approval strip; the row key is parsed as the
                // transaction id, and EMPCODE and MEDICAL_CODE select the approval route.
                dr["STATUS"] = GetApprovalStatus(approvalById.ToInt(), dr["EMPCODE"].ToTrim(), dr["MEDICAL_CODE"].ToTrim());

                // Adds an edit link that opens the change-period dialog. It is added only on
                // approved views, only when the second claim period is shown, only outside travel
                // requests, and only when the caller asks for it.
                if (ClaimToken.ShowClaimPeriod2 && !IsTravelRequest && approved.EqualsIngoreCase("TRUE") && changePeriod)
                {
                    string id = dr[IsTravelRequest || IsTravelRequestDetail ? "ID" : "DATE_SERIALNUM"].ToStr().Trim();
                    // The row id is AES-encrypted as "id=<value>" before it goes into the page
                    // script. An existing period value gets a non-breaking space before the link
                    // so the two do not run together.
                    string enryptId = EncryptUtil.AesEncrypt("id=" + id.ToStr());

                    if (!string.IsNullOrEmpty(dr["PERIOD_TO_TRANSFER"].ToTrim()))
                        dr["PERIOD_TO_TRANSFER"] = dr["PERIOD_TO_TRANSFER"] + "&nbsp;";

                    dr["PERIOD_TO_TRANSFER"] +=
                        "<a href='#' onclick='OpenChangePeriodDialog(\"" + enryptId + "\")'>"
                        + "<span class='grid_button_edit'>&nbsp;</span>"
                        + "</a>";
                }
            }
            
            #region check any upload-file column

            // Columns that the template marks as file uploads become links; columns not in the
            // result table and empty cells are left as they are.
            var uploadCols = templateManager.GetFileUploadColumn(dvTemplate);

            if (uploadCols != null && uploadCols.Any())
            {
                foreach (var uploadCol in uploadCols)
                {
                    foreach (DataRow drow in dtTrans.Rows)
                    {
                        if (dtTrans.Columns.Contains(uploadCol))
                        {
                            string value = drow[uploadCol].ToTrim();
                            if (!string.IsNullOrEmpty(drow[uploadCol].ToTrim()))
                            {
                                // A full download link with the domain, solution name and an
                                // encrypted query of file, pass, role, module and company is built
                                // only when this is not a receipt and an attachment pass is given.
                                // Otherwise a relative Attach.aspx link with an encrypted
                                // "attach=" value is used. The file name is always HTML-encoded
                                // for display.
                                if (!isReceipt && !string.IsNullOrEmpty(attachmentPass))
                                {
                                    var query = "file=" + value +
                                                "&p=" + attachmentPass +
                                                "&r=" + CredentialToken.Role +
                                                "&m=" + CredentialToken.Module +
                                                "&c=" + CredentialToken.Company;

                                    drow[uploadCol] = "<a href='" + domain + "/" + CredentialToken.SolutionName + "/Download.aspx?" +
                                                      EncryptUtil.AesEncrypt(query) +
                                                      "' target=_blank>" + WebUtility.HtmlEncode(value.Trim()) + "</a> ";
                                }
                                else
                                {
                                    drow[uploadCol] = "<a href='Attach.aspx?" + EncryptUtil.AesEncrypt("attach=" + value) +
                                                      "' target=_blank>" + WebUtility.HtmlEncode(value.Trim()) + "</a> ";
                                }

                            }
                        }
                    }
                }
            }

            #endregion

            // The helper columns are dropped after they have been used, so only template columns,
            // the optional extras and STATUS reach the renderer.
            dtTrans.Columns.Remove("REC_ID");
            dtTrans.Columns.Remove("EMPCODE");
            dtTrans.Columns.Remove(IsTravelRequest || IsTravelRequestDetail ? "ID" : "DATE_SERIALNUM");
            dtTrans.Columns.Remove("CLAIM_APPROVED");

            //If is show extra column for self view ,status
            if (!showStatus || status == "0")
            {
                if (!string.IsNullOrEmpty(approved))
                {
                    if (approved.EqualsIngoreCase("FALSE"))
                    {
                        dtTrans.Columns.Remove(dtTrans.Columns[dtTrans.Columns.Count - 1].Caption);
                        dtTrans.Columns.Remove(dtTrans.Columns[dtTrans.Columns.Count - 1].Caption);

                        item.Header.RemoveAt(item.Header.Count - 1);
                    }
                    else if (isReceipt)
                    {
                        dtTrans.Columns.Remove(dtTrans.Columns[dtTrans.Columns.Count - 1].Caption);
                        item.Header.RemoveAt(item.Header.Count - 1);
                    }
                    else if (IsTravelExpense && approved.EqualsIngoreCase("TRUE"))
                    {
                        dtTrans.Columns.Remove(dtTrans.Columns[dtTrans.Columns.Count - 1].Caption);
                        item.Header.RemoveAt(item.Header.Count - 1);
                    }
                }
                else
                {
                    dtTrans.Columns.Remove(dtTrans.Columns[dtTrans.Columns.Count - 1].Caption);
                    item.Header.RemoveAt(item.Header.Count - 1);
                }
            }

            //REASON FOR REJECTION
            if (dtTrans.Columns.Contains("REASON_REJECTION") && !string.IsNullOrEmpty(approved))
            {
                // Rejected views get a left-aligned "Reason" header for the REASON_REJECTION
                // column.
                if (!approved.ToBoolean())
                {
                    item.Alignment.Add("LEFT");
                    item.Header.Add("Reason");
                }
            }

            //footer
            string grdFooter = string.Empty;
            // Builds the footer row. Column 0 is skipped and column 1 carries the "Total" label.
            // Any column whose trimmed caption matches a FooterCal entry, ignoring case, gets the
            // sum of its non-empty cells, each rounded to 2 decimals first. For example, 1.234 and
            // 5.678 give 1.23 + 5.68, shown as "6.91", and a sum of 1234.5 is shown as "1,234.50".
            if (showTotal)
            {
                grdFooter = "<tr class='test15'>";
                for (int i = 1; i < dtTrans.Columns.Count; i++)
                {
                    if (i == 1) grdFooter += "<td align='center'>Total";
                    else grdFooter += "<td align='center'>";

                    foreach (var column in item.FooterCal)
                    {
                        if (dtTrans.Columns[i].Caption.Trim().ToUpper() == column.ToUpper())
                        {
                            double total = 0;
                            for (int di = 0; di < dtTrans.Rows.Count; di++)
                            {
                                if (!string.IsNullOrEmpty(dtTrans.Rows[di][i].ToTrim()))
                                    total += Math.Round(dtTrans.Rows[di][i].ToDouble(), 2);
                            }
                            grdFooter += string.Format("{0:#,##0.00}", total);
                        }
                    }

                    grdFooter += "</td>";
                }
                grdFooter += "</tr>";
            }

            DataColumn codeColumn = null;
            // When MEDICAL_CODE is not in the result and this is not a travel request, a column is
            // added and removed again. A non-null codeColumn then only signals that a "Claim Code"
            // header and alignment must be put at the front.
            if (!dtTrans.Columns.Contains("MEDICAL_CODE"))
            {
                if (!IsTravelRequest)
                {
                    codeColumn = new DataColumn("MEDICAL_CODE", typeof(string));
                    dtTrans.Columns.Add(codeColumn);
                    codeColumn.SetOrdinal(0);
                }
            }
            if (codeColumn != null) dtTrans.Columns.Remove(codeColumn);

            if (codeColumn != null && !IsTravelRequest)
            {
                item.Alignment.Insert(0, "LEFT");
                item.Header.Insert(0, "Claim Code");
            }

            string claimCode = cards[0].ClaimCodeDetail.ClaimCode;
            // Travel request details render with the travel expense code from the token instead of
            // the card's claim code.
            if (IsTravelRequestDetail) claimCode = ClaimToken.TravelExpenseCode;

            string html = templateManager.ToHtmlFile(dtTrans, colEmpNo, transNo, claimCode, filename,
                        item.Header.ToArray(), item.Alignment.ToArray(),
                        showTotal, isReceipt);

            // The rendered HTML holds a "<#FOOTER>" marker that receives the totals row, or
            // nothing when totals are off.
            html = html.Replace("<#FOOTER>", grdFooter);

            return html;
        }

        /// <summary>
        /// Popup variant: it has no record id, no totals and no attachment pass, so file cells
        /// always get the relative Attach.aspx links. changeStatus is passed on as the
        /// change-period switch, and the result is wrapped in a div.
        /// </summary>
        public string GetPopupClaimCardDetail(string empNo, string transNo, string status, string approved, string role, string domain, string domain2, bool isReceipt, bool showStatus, bool changeStatus = false)
        {
            string html = GetClaimCardDetail(transNo, "", status,
                approved, role, domain, domain2, isReceipt, showStatus, false, changeStatus);

            return "<div class=''>" + html + "</div>";
        }

        /// <summary>
        /// Tooltip text for one approver: the name with the employee number in brackets, unless the
        /// token hides numbers. It falls back to the number when there is no name. Approved ("A")
        /// or rejected ("R") entries add the action date as dd/MM/yyyy.
        /// </summary>
        string GetTitle(Approver item)
        {
            string title = !ClaimToken.HideEmployeeNoInStatusFlow ?
                    (!string.IsNullOrEmpty(item.EmpName) ? item.EmpName + " [" + item.EmpNo + "]" : item.EmpNo) :
                    (!string.IsNullOrEmpty(item.EmpName) ? item.EmpName : item.EmpNo);

            if (item.Status == "A" || item.Status == "R")
            {
                title += " (" + item.Date.ToDateTime().ToString("dd/MM/yyyy") + ")";
            }
            return title;
        }

        /// <summary>
        /// Renders a one-row table with one cell per approver in the route. Each cell is labelled
        /// "L" plus the level, or "LA" when the approver has no employee number. Its background is
        /// yellow for approved, pink for rejected, and white for pending while the flow is still
        /// open. When the token names an approval group, the employee's group field is looked up
        /// first to pick the route. No approvers gives an empty string.
        /// </summary>
        public string GetApprovalStatus(int id, string empNo, string claimCode)
        {
            string groupCode = !string.IsNullOrEmpty(ClaimToken.ApprovalGroup) ?
                     new Handlers.EmployeeHandler(CredentialToken).GetField(empNo, Lorrerex.Solution.Shared.Resource.EmpCodes[ClaimToken.ApprovalGroup]) : "";

            var approvalFlow = new Managers.Approval.ClaimRouteManager(CredentialToken, ClaimToken,
                new RouteItem
                    {
                        TransId=id,
                        EmpNo = empNo,
                        Category = claimCode,
                        FlowType = IsTravelRequest ? "travelrequest" : "claim",
                        Global = ClaimToken.GlobalFlow == "1",
                        GroupCode = groupCode,
                    });

            List<Approver> list = approvalFlow.Approvers;

            if (list == null || list.Count <= 0)
                return string.Empty;

            int mainItemIndex = 0;
            StringBuilder html = new StringBuilder(@"<table>");
            html.Append("<tr>");


            foreach (var approver in list)
            {
                mainItemIndex++;
                List<string> itemStyle = new List<string> { "padding:0 3px;" };

                string titleValue = GetTitle(approver);

                // Ad hoc approvers replace the title. The first route entry shows its last ad hoc
                // approver and later entries show their first one, with that approver's role in
                // upper case. Entries without an employee number also get " Submit".
                if (approver.Adhoc != null && approver.Adhoc.Count > 0)
                {
                    Approver adhocApprover = new Approver();
                    if (mainItemIndex == 1)
                        adhocApprover = approver.Adhoc.Last();
                    else
                        adhocApprover = approver.Adhoc.First();

                    titleValue = GetTitle(adhocApprover);
                    titleValue += " - " + adhocApprover.Role.ToUpper();

                    if (approver.EmpNo == null)
                        titleValue += " Submit";

                    switch (adhocApprover.Status)
                    {
                        case "A": itemStyle.Add("background:#fff380;"); break;
                        case "R": itemStyle.Add("background:#f778a1;"); break;
                    }
                }
                else if (approver.StandIn != null && approver.StandIn.Count(o => o.Status == "A" || o.Status == "R") > 0)
                {
                    var stand = approver.StandIn.First(o => o.Status == "A" || o.Status == "R");

                    titleValue = GetTitle(stand);
                    titleValue += " - Stand In";

                    switch (stand.Status)
                    {
                        case "A": itemStyle.Add("background:#fff380;"); break;
                        case "R": itemStyle.Add("background:#f778a1;"); break;
                    }
                }
                else
                {
                    switch (approver.Status)
                    {
                        case "A":
                            itemStyle.Add("background:#fff380;");
                            break;
                        case "R":
                            itemStyle.Add("background:#f778a1;");
                            break;
                        // A pending step is coloured by the overall outcome of the flow, so steps
                        // left open after the flow finished still show as approved or rejected.
                        // Statuses other than A, R and P keep only the padding style.
                        case "P":
                            if (approvalFlow.IsApproved())
                                itemStyle.Add("background:#fff380;");
                            else if (approvalFlow.IsRejected())
                                itemStyle.Add("background:#f778a1;");
                            else
                                itemStyle.Add("background:#ffffff;");
                            break;
                    }
                }

                html.Append("<td title=\"" + WebUtility.HtmlEncode(titleValue) + "\" style=\"" + string.Join(" ", itemStyle) + "\">");

                html.Append("<span>");
                string levelValue = "L" + approver.Level;
                if (approver.EmpNo == null)
                {
                    levelValue = "LA";
                }
                html.Append(levelValue);
                html.Append("</span>");

                html.Append("</td>");
            }

            html.Append("</tr>");
            html.Append("</table>");

            return html.ToString();
        }

        private void InsertHeaderCol(string uniqueKey, ref TemplateInfo ti)
        {
        }

        /// <summary>
        /// Reads the template rows and looks for running-number controls with ColumnNo 0. The field
        /// and header of the first one are swapped into position 0 of the column and header lists,
        /// and whatever was first takes their old place.
        /// </summary>
        public void ProcessTemplateWithRunningNo(ref TemplateInfo ti, DataView dvTemplate)
        {
            DataTable tblTemplate = dvTemplate.Table;
            var details = tblTemplate.ToCollection<ControlPropertiesItem>();

            //check running no columns
            var runNoColumns =
                details.Where(item => item.Type == ControlMode.RunningNo && item.ColumnNo == 0).ToList();

            if (runNoColumns.Any())
            {
                //running no column should shift to left (on first)
                var columnIndex = ti.Column.IndexOf(runNoColumns.First().FieldName);
                ti.Column.Swap(0, columnIndex);

                var headerIndex = ti.Header.IndexOf(runNoColumns.First().HeaderText);
                ti.Header.Swap(0, headerIndex);
            }
        }

        /// <summary>
        /// True only when both ids are non-empty and equal, ignoring case; an empty value on either
        /// side gives false.
        /// </summary>
        public bool IsCurrentStandIn(string currentStandIn, string flowStandIn)
        {
            return !string.IsNullOrEmpty(currentStandIn) && !string.IsNullOrEmpty(flowStandIn) &&
                currentStandIn.EqualsIngoreCase(flowStandIn);
        }
        
        /// <summary>
        /// A null sequence gives false; one card with a non-empty amendment reason is enough to add
        /// the column.
        /// </summary>
        public bool CheckReasonAmendment(IEnumerable<ClaimCardItem> cards)
        {
            return cards != null && cards.Any(card => !string.IsNullOrEmpty(card.ReasonAmendment));
        }
    }
}

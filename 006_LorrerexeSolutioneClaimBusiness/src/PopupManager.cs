/*
 * Builds the HTML shown in claim-card popups. Each public method loads a template description
 * (Columns, Header and Alignment lists) and adjusts those lists. It then queries claim card rows
 * using exactly those columns and overwrites cells in the resulting DataTable: flow icon strips,
 * attachment links and track-record buttons. Finally it hands the table to
 * Helper.ConvertToHtmlFile. The instance properties are shared state that callers must set before
 * a call, because they change the template, the query filters and which columns appear. The
 * methods ending in 1 fetch flow and audit rows for all records in one query and filter them per
 * row; the others run separate queries for every row.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.eClaim.Core;
using Lorrerex.eSolution.eClaim.Data;
using Lorrerex.Misc.Utils;
using Lorrerex.WebUtil;
using Helper = Lorrerex.eSolution.eClaim.Core.Helper;

namespace Lorrerex.eSolution.eClaim.Business
{
    /// <summary>
    /// Keeps no connection of its own; every method receives the same ref DbConnect and reuses it
    /// for each query it makes, including those run once per row inside loops.
    /// </summary>
    public class PopupManager
    {
        #region Properties

        /// <summary>
        /// Passed into the batch, card and flow queries; when true it also suppresses the Paid
        /// Period column and, in GetClaimCardDetail, the temporary MEDICAL_CODE column used for
        /// footer alignment.
        /// </summary>
        public bool IsTravelRequest { get; set; }

        /// <summary>
        /// Forwarded as a query filter; in GetClaimCardDetail it also decides whether the Status
        /// column is dropped when sClaimApproved is "true" and the popup is not a claim receipt.
        /// </summary>
        public bool IsTravelExpenses { get; set; }

        /// <summary>
        /// When true, GetTemplateFile switches to the travel-expenses template, GetClaimCardDetail
        /// clears the approval and status filters, and TravelExpCode replaces the claim code.
        /// </summary>
        public bool IsTravelRequestDetail { get; set; }

        /// <summary>
        /// Read only when IsTravelRequestDetail is true, where it replaces the first card's claim
        /// code in the call to ConvertToHtmlFile.
        /// </summary>
        public string TravelExpCode { get; set; }

        /// <summary>
        /// When Domain or Domain2 is non-empty, attachment links in GetClaimCardDetail are prefixed
        /// with it; Domain2 is applied last, so it wins when both are set.
        /// </summary>
        public LoginToken TokenLogin { get; set; }

        #endregion

        #region get html data

        /// <summary>
        /// Get Popup Horizontal table
        /// </summary>
        /// <param name="dbConn"></param>
        /// <param name="bIsClaimReceipt"></param>
        /// <param name="sStatus"></param>
        /// <param name="sTransNo"></param>
        /// <param name="sClaimApproved"></param>
        /// <param name="sRecId"></param>
        /// <param name="bEnabledStandIn"></param>
        /// <returns></returns>
        public string GetHtmlData(ref DbUtil.DbConnect dbConn, bool bIsClaimReceipt, string sStatus,
                                  string sTransNo, string sClaimApproved, string sRecId, bool bEnabledStandIn)
        {
            // The filters are chosen in priority order: an approval value takes precedence over a
            // status, and with neither only the transaction number filters; every branch shows no
            // status column (bShowStatus false).
            if (!string.IsNullOrEmpty(sClaimApproved))
            {
                // A null record id becomes an empty string, so the record filter is simply not
                // applied downstream.
                var recId = (!string.IsNullOrEmpty(sRecId)) ? sRecId : "";

                return GetClaimCardDetail(ref dbConn, bIsClaimReceipt, sTransNo, false, sStatus,
                                          sClaimApproved, recId, bEnabledStandIn);
            }
            // With only a status, the caller's record id is passed through unchanged, so a single
            // record can still be selected by status.
            if (!string.IsNullOrEmpty(sStatus))
            {
                return GetClaimCardDetail(ref dbConn, bIsClaimReceipt, sTransNo, false, sStatus,
                                          string.Empty, sRecId, bEnabledStandIn);
            }
            
                // No approval value and no status: neither approval nor record filtering is
                // applied, and the empty status selects the query's default set.
                return GetClaimCardDetail(ref dbConn, bIsClaimReceipt, sTransNo, false, sStatus,
                                          string.Empty, string.Empty, bEnabledStandIn);
            
        }



        #endregion

        #region get claim card detail popup

        /// <summary>
        /// Get Popup HTML content
        /// </summary>
        /// <param name="dbConn"></param>
        /// <param name="bIsClaimReceipt"></param>
        /// <param name="sTransNo"></param>
        /// <param name="bShowStatus"></param>
        /// <param name="sStatus"></param>
        /// <param name="sClaimApproved"></param>
        /// <param name="sRecId"></param>
        /// <param name="bEnabledStandIn"></param>
        /// <returns></returns>
        public string GetClaimCardDetail(ref DbUtil.DbConnect dbConn, bool bIsClaimReceipt, string sTransNo,
                                         bool bShowStatus, string sStatus,
                                         string sClaimApproved, string sRecId, bool bEnabledStandIn)
        {
            // Loads the batch once; its first card supplies the employee number, template name and
            // claim code, and all cards feed the amendment check.
            var eDataProvider = new ClaimDataProvider();
            var cci = eDataProvider.GetClaimCardBatch(ref  dbConn, sTransNo, string.Empty, IsTravelRequest, IsTravelRequestDetail).ClaimCards.ToArray();
            // An empty batch returns null rather than markup, so callers must handle a null popup.
            if (!cci.Any())
            {
                return null;
            }

            var sEmpNo = cci[0].Emp_No;
            // The template comes from the first card's claim code, or from the travel-expenses
            // setup when IsTravelRequestDetail is true.
            string templateFileName = GetTemplateFile(ref dbConn, cci);
            var th = new TemplateHelper();
            // Columns, Header and Alignment are parallel lists; every visible column is inserted
            // into them at matching positions, while helper columns added later go into Columns
            // only.
            var ti = th.GetTemplate(PathHelper.AssembleTemplatePath(templateFileName));

            // Guarantees that MEDICAL_CODE is the first data column with a "Claim Code" header,
            // inserting at index 0 in all three lists so they stay aligned.
            if (!ti.Columns.Contains("MEDICAL_CODE"))
            {
                ti.Header.Insert(0, "Claim Code");
                ti.Alignment.Insert(0, "Left");
                ti.Columns.Insert(0, "MEDICAL_CODE");
            }

            // Travel request detail ignores approval and status, so GetClaimData falls back to
            // filtering by transaction number (and record id, if given).
            if (IsTravelRequestDetail)
            {
                sClaimApproved = string.Empty;
                sStatus = string.Empty;
            }

            // The amendment column is added only when at least one card has a non-empty
            // Reason_Amendment; only Columns and Header are extended here.
            if (CheckReasonAmendment(cci))
            {
                ti.Columns.Add("REASON_AMENDMENT");
                ti.Header.Add("Reason For Amendment");
            }

            // Paid Period needs the session flag, a non-travel request and bShowStatus;
            // GetHtmlData always passes false, so popups reached through it never include it.
            if (EClaimSession.ShowClaimPeriod2 && !IsTravelRequest && bShowStatus)
            {
                ti.Columns.Add("PERIOD_TO_TRANSFER");
                ti.Header.Add("Paid Period");
            }
            // The raw template definition is kept as a DataView; it drives the running-number
            // reordering and the list of file-upload columns below.
            var dv = th.GetTemplateXml(PathHelper.AssembleTemplatePath(templateFileName));
            // Must run before REC_ID is inserted at index 0; otherwise position 0 would hold
            // REC_ID and the swap would move that helper column instead.
            ProcessTemplateWithRunningNo(ref ti, dv);

            // The Status header pairs with the STATUS select expression added below, which becomes
            // the last column once the helper columns are removed.
            ti.Header.Add("Status");
            ti.Alignment.Add("Center");

            // REC_ID and CLAIM_APPROVED are read in the row loop and removed before rendering;
            // they get no header or alignment.
            ti.Columns.Insert(0, "REC_ID");
            ti.Columns.Add("CLAIM_APPROVED");
            // Inserting at Count appends. The entry is a SQL select expression, a quoted literal
            // of 200 spaces aliased STATUS, which gives the result a STATUS column that the loop
            // below fills with flow HTML.
            ti.Columns.Insert(ti.Columns.Count, "'" + string.Empty.PadRight(200, ' ') + "' as STATUS ");

            // Column list and filters go to the card query; a null result returns null from the
            // popup.
            var dt = GetClaimData(ref dbConn, sTransNo, ti.Columns.ToArray(), sClaimApproved, sStatus, sRecId);
            if (dt == null)
            {
                return null;
            }

            // Each row's STATUS cell is replaced by its rendered approval-flow strip, built by
            // GetClaimFlowIconMap with several queries per row.
            foreach (DataRow dr in dt.Rows)
            {
                string recId = dr["REC_ID"].ToString().Trim();
                // The approval flag is read as a nullable boolean; GetClaimFlowIconMap treats null
                // like approved and shows ticks from each level's own APPROVED flag.
                var bStatus = dr["CLAIM_APPROVED"].ToDbBoolean();
                dr["STATUS"] = GetClaimFlowIconMap(ref dbConn, recId, bEnabledStandIn, bStatus, IsTravelRequest).
                                    ConvertToHtmlFile(false, false);
            }

            // Lists the template fields declared as file uploads; only those present in the result
            // set are turned into links.
            var lsCustomCols = Helper.GetFileUploadColumn(dv);
            if (lsCustomCols != null && lsCustomCols.Any())
            {
                // The outer loop walks the upload columns and the inner loop walks the rows, so
                // the column-existence check is repeated per row.
                for (int i = 0; i < lsCustomCols.Count(); i++)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        if (dt.Columns.Contains(lsCustomCols[i]))
                        {
                            string fName = dr[lsCustomCols[i]].ToString().Trim();
                            // Blank cells are left untouched, so rows without an attachment show
                            // an empty cell rather than an empty link.
                            if (!string.IsNullOrEmpty(dr[lsCustomCols[i]].ToString().Trim()))
                            {
                                // Zip links carry an AES-encrypted query string made from the
                                // module name, FileAttachUtil.Password and the file name, appended
                                // to the zip download path.
                                string sModule = "eClaim.New";
                                string sPassword = FileAttachUtil.Password;
                                string sFileParam = EncryptUtil.AesEncrypt("f=xml_attachments&m=" + sModule + "&p=" + sPassword + "&file=" + fName);

                                // The check is a case-insensitive substring test, so a name such
                                // as "a.zip.pdf" also takes the zip branch.
                                if (fName.ToUpper().Contains(".ZIP"))
                                {
                                    dr[lsCustomCols[i]] = "<a href='" + PathHelper.eClaimZipAttachedFilePath + sFileParam + "' target=_blank>" + HttpUtility.HtmlEncode(fName.Trim()) + "</a> ";
                                }
                                else
                                {
                                    // Other files link straight to the attachment path:
                                    // apostrophes become %27 so they cannot close the
                                    // single-quoted href, the name is attribute-encoded, and the
                                    // link text is HTML-encoded.
                                    dr[lsCustomCols[i]] = "<a href='" + PathHelper.eClaimAttachedFilePath + HttpUtility.HtmlAttributeEncode(fName.Trim().Replace("'", "%27")) + "' target=_blank>" + HttpUtility.HtmlEncode(fName.Trim()) + "</a> ";
                                }

                                // Overwrites the relative link built above with one prefixed by
                                // TokenLogin.Domain, making it absolute; the file name and
                                // encryption are unchanged.
                                if (TokenLogin != null && !string.IsNullOrEmpty(TokenLogin.Domain))
                                {
                                    if (fName.ToUpper().Contains(".ZIP"))
                                    {
                                        dr[lsCustomCols[i]] = "<a href='" + TokenLogin.Domain + PathHelper.eClaimZipAttachedFilePath + sFileParam + "' target=_blank>" + HttpUtility.HtmlEncode(fName.Trim()) + "</a> ";
                                    }
                                    else
                                    {
                                        dr[lsCustomCols[i]] = "<a href='" + TokenLogin.Domain + PathHelper.eClaimAttachedFilePath + HttpUtility.HtmlAttributeEncode(fName.Trim().Replace("'", "%27")) + "' target=_blank>" + HttpUtility.HtmlEncode(fName.Trim()) + "</a> ";
                                    }
                                }

                                // Checked after Domain and written the same way, so when both
                                // domains are set the Domain2 link is the one kept.
                                if (TokenLogin != null && !string.IsNullOrEmpty(TokenLogin.Domain2))
                                {
                                    if (fName.ToUpper().Contains(".ZIP"))
                                    {
                                        dr[lsCustomCols[i]] = "<a href='" + TokenLogin.Domain2 + PathHelper.eClaimZipAttachedFilePath + sFileParam + "' target=_blank>" + HttpUtility.HtmlEncode(fName.Trim()) + "</a> ";
                                    }
                                    else
                                    {
                                        dr[lsCustomCols[i]] = "<a href='" + TokenLogin.Domain2 + PathHelper.eClaimAttachedFilePath + HttpUtility.HtmlAttributeEncode(fName.Trim().Replace("'", "%27")) + "' target=_blank>" + HttpUtility.HtmlEncode(fName.Trim()) + "</a> ";
                                    }
                                }
                            }
                        }
                    }
                }
            }


            // After the helper columns are removed, STATUS is the last column of dt, which the
            // position-based removals below depend on.
            dt.Columns.Remove("REC_ID");
            dt.Columns.Remove("CLAIM_APPROVED");

            // Without bShowStatus, trailing columns are dropped from the end. "false" drops two
            // data columns and one header. "true" drops STATUS only for non-receipt travel
            // expenses. An empty value drops STATUS. Any other value, such as "1", drops nothing.
            if (!bShowStatus)
            {
                if (!string.IsNullOrEmpty(sClaimApproved.Trim()))
                {
                    if (sClaimApproved.EqualsIgnoreCase("false"))
                    {
                        // Remove(string) looks a column up by name; the caption of a column built
                        // from a query defaults to its name, so this removes the last column.
                        dt.Columns.Remove(dt.Columns[dt.Columns.Count - 1].Caption);
                        dt.Columns.Remove(dt.Columns[dt.Columns.Count - 1].Caption);
                        ti.Header.RemoveAt(ti.Header.Count - 1);
                    }
                    else if (bIsClaimReceipt == false && IsTravelExpenses && sClaimApproved.EqualsIgnoreCase("true"))
                    {
                        dt.Columns.Remove(dt.Columns[dt.Columns.Count - 1].Caption);
                        ti.Header.RemoveAt(ti.Header.Count - 1);
                    }
                }
                else
                {
                    dt.Columns.Remove(dt.Columns[dt.Columns.Count - 1].Caption);
                    ti.Header.RemoveAt(ti.Header.Count - 1);
                }
            }


            // Only a value that ConvertObjToBool reads as false adds the Reason header; a null
            // (unparseable) result adds nothing.
            if (dt.Columns.Contains("REASON") && !string.IsNullOrEmpty(sClaimApproved.Trim()))
            {
                // the pages pass "0"/"1" (ClaimList's claimapprove) as well as "True"/"False"
                bool? blnCliamApproved = Lorrerex.DataUtil.ConvertUtil.ConvertObjToBool(sClaimApproved);
                if (blnCliamApproved != null && blnCliamApproved == false)
                {
                    ti.Header.Add("Reason");
                    ti.Alignment.Add("Left");
                }
            }

            //summary cal
            string sFooter = "<tr class='c-clm_foot'>";
            // A temporary leading MEDICAL_CODE column is added when the result lacks one, giving
            // the footer an extra first cell; it is removed again after the footer is built.
            DataColumn dcMedicalcode = null;

            if (!dt.Columns.Contains("MEDICAL_CODE") && !IsTravelRequest)
            {
                dcMedicalcode = new DataColumn("MEDICAL_CODE", typeof(string));
                dt.Columns.Add(dcMedicalcode);
                dcMedicalcode.SetOrdinal(0);
            }

            // One td is written per dt column, and the first one starts with "Total". A column
            // whose trimmed caption matches a FooterCal entry (case-insensitive) gets its sum.
            // Example: cells 1.234 and 2.5 round to 1.23 and 2.50, and the total prints as 3.73; a
            // sum of 1234.5 prints as 1,234.50.
            for (int i = 0; i < dt.Columns.Count; i++)
            {
                if (i == 0)
                {
                    sFooter += "<td>Total";
                }
                else
                {
                    sFooter += "<td>";
                }
                for (int j = 0; j < ti.FooterCal.Count; j++)
                {
                    if (dt.Columns[i].Caption.Trim().ToUpper() == ti.FooterCal[j].ToUpper())
                    {
                        double dTotal = 0;
                        for (int k = 0; k < dt.Rows.Count; k++)
                        {
                            // Empty strings, including DBNull values (their ToString is empty),
                            // are skipped rather than parsed.
                            if (!string.IsNullOrEmpty(dt.Rows[k][i].ToString()))
                            {
                                dTotal += Math.Round(dt.Rows[k][i].ToString().ToDouble(), 2);
                            }
                        }
                        sFooter += string.Format("{0:#,##0.00}", dTotal);
                    }
                }
                sFooter += "</td>";
            }
            sFooter += "</tr>";

            // The temporary column is dropped so it is never rendered as data; only the footer
            // cell it produced remains.
            if (dcMedicalcode != null)
            {
                dt.Columns.Remove(dcMedicalcode);
            }


            // The matching "Claim Code" header is added only in the case where the temporary
            // column was used, so the header count matches the footer cell count.
            if (dcMedicalcode != null && !IsTravelRequest)
            {
                ti.Header.Insert(0, "Claim Code");
                ti.Alignment.Insert(0, "Left");
            }

            // The claim code passed to the renderer is the first card's, except in travel request
            // detail, where TravelExpCode is used instead.
            var strClaimCode = cci[0].ClaimCodeInfo.Claim_Code;
            if(IsTravelRequestDetail)
            {
                strClaimCode = TravelExpCode;
            }
            // Renders dt with the header and alignment arrays; the Replace calls below act only if
            // this output contains their exact search strings.
            string sClaimCardTable = Helper.ConvertToHtmlFile(ref dbConn,
                                                                bIsClaimReceipt,
                                                                sTransNo,
                                                                strClaimCode,
                                                                templateFileName,
                                                                EClaimSession.TravelExpTemplateFileName,
                                                                EClaimSession.ExgRateDecimalPoint,
                                                                dt,
                                                                ti.Header.ToArray(),
                                                                ti.Alignment.ToArray(), true, sEmpNo, false, false);

            // Builds the replacement table opening tag and header-row tag from format strings.
            var sClaimTable = @"<table {0}>";
            var eHtmlTable = "class='xtable' cellspacing='0' cellpadding=0 border='1' width=100%";
            sClaimTable = String.Format(sClaimTable, eHtmlTable);

            var sClaimTableHeader = @"<tr class='{0}'>";
            var eClaimTableHeaderClass = "c-clm_head";
            sClaimTableHeader = String.Format(sClaimTableHeader, eClaimTableHeaderClass);

            // Matches the renderer's default table tag and header-row class character for
            // character, so any change in that markup leaves these replacements without effect.
            sClaimCardTable = sClaimCardTable.Replace(@"<table id='popup_table' class='popup_table' border=1 cellspacing=0>", sClaimTable);
            sClaimCardTable = sClaimCardTable.Replace(String.Format(@"<tr class='{0}'>", "popup_table_header"), sClaimTableHeader);

            // The footer row built above is injected at the <#FOOTER> placeholder; if no
            // placeholder is present, the footer is omitted.
            sClaimCardTable = sClaimCardTable.Replace("<#FOOTER>", sFooter);

            return sClaimCardTable;
        }

        /// <summary>
        /// trace is with employee no
        /// </summary>
        /// <param name="dbConn"></param>
        /// <param name="bIsClaimReceipt"></param>
        /// <param name="sTransNo"></param>
        /// <param name="sClaimCode"></param>
        /// <param name="sClaimApproved"></param>
        /// <param name="sEmpNo"></param>
        /// <param name="bEnabledStandIn"></param>
        /// <returns></returns>
        public string GetPopupClaimCardDetail1(ref DbUtil.DbConnect dbConn, bool bIsClaimReceipt, string sTransNo,
            string sClaimCode, string sClaimApproved, string sEmpNo, string sStatus, bool bEnabledStandIn, bool isApprover = false)
        {
            // The template is looked up from the claim-code table rather than from a claim batch;
            // the first row's trimmed TEMPLATE_FILE is used.
            var eDataProvider = new ClaimDataAdapter();
            var templateFileName = eDataProvider.GetClaimCodeTable(ref dbConn, sClaimCode).Rows[0]["TEMPLATE_FILE"].ToString().Trim();
            // A missing template yields a short message div instead of null, unlike the other
            // exits of this method.
            if (string.IsNullOrEmpty(templateFileName)) return "<div style='width:100%;background:white;'>Template is not found.</div>";


            var th = new TemplateHelper();
            var ti = th.GetTemplate(PathHelper.AssembleTemplatePath(templateFileName));
            // Extra columns for one template are appended before MEDICAL_CODE is inserted, so they
            // end up after the template's own columns.
            InsertHeaderCol(templateFileName, ref ti);

            // Puts MEDICAL_CODE first in all three lists, keeping them aligned.
            if (!ti.Columns.Contains("MEDICAL_CODE"))
            {
                ti.Columns.Insert(0, "MEDICAL_CODE");
                ti.Header.Insert(0, "Claim Code");
                ti.Alignment.Insert(0, "Left");
            }
                
            // The amendment column is always requested here and removed below when no returned row
            // has text in it.
            ti.Columns.Add("REASON_AMENDMENT");
                ti.Header.Add("Reason For Amendment");

            // Unlike GetClaimCardDetail there is no bShowStatus condition, so Paid Period depends
            // only on the session flag and IsTravelRequest.
            if (EClaimSession.ShowClaimPeriod2 && !IsTravelRequest)
            {
                ti.Columns.Add("PERIOD_TO_TRANSFER");
                ti.Header.Add("Paid Period");
            }
            var dv = th.GetTemplateXml(PathHelper.AssembleTemplatePath(templateFileName));
            // Runs before REC_ID is inserted at index 0 so the running-number swap targets
            // template columns only.
            ProcessTemplateWithRunningNo(ref ti, dv);
                ti.Header.Add("Status");
                ti.Alignment.Add("Center");

            // Appends the 200-space STATUS literal that is later overwritten with the flow strip;
            // it is the column under the Status header.
            ti.Columns.Insert(ti.Columns.Count, "'" + string.Empty.PadRight(200, ' ') + "' as STATUS " );

            ti.Columns.Insert(0, "REC_ID");
            ti.Columns.Add("CLAIM_APPROVED");

            ti.Columns.Add("STATUS as LEVEL");
            ti.Columns.Add("CURR_SUPERVISOR_CODE");
            ti.Columns.Add("CURR_STANDIN");

            var eDataAdapter = new ClaimCardAdapter();
            var eCliamCardQuery = new ClaimCardAdapter.Parameter();
            eCliamCardQuery.Query.TransNo = sTransNo;
            eCliamCardQuery.Query.ColumnName = ti.Columns.ToArray();
            eCliamCardQuery.Query.IsTravelRequest = IsTravelRequest;
            eCliamCardQuery.Query.IsTravelRequestDetail = IsTravelRequestDetail;
            eCliamCardQuery.Query.IsTravelExpenses = IsTravelExpenses;

            // Filter precedence: approval value, then status, then employee number (unless it is
            // "Admin", case-insensitive), else none. In the employee branch Status receives
            // sStatus, which is blank there. Example: empty approval and status with sEmpNo "E1"
            // filters by employee; "admin" applies no employee filter.
            if (!string.IsNullOrEmpty(sClaimApproved.Trim()))
            {
                eCliamCardQuery.Query.ClaimApproved = sClaimApproved;
            }
            else if (!string.IsNullOrEmpty(sStatus.Trim()))
            {
                eCliamCardQuery.Query.Status = sStatus;
            }
            else if (!string.IsNullOrEmpty(sEmpNo.Trim()) && !sEmpNo.EqualsIgnoreCase("Admin"))
            {
                eCliamCardQuery.Query.Status = sStatus;
                eCliamCardQuery.Query.EmpNo = sEmpNo;
            }
            else
            {
                eCliamCardQuery.Query.Status = string.Empty;
            }
            // A null result returns null; an empty table continues and renders an empty body.
            var dt = eDataAdapter.GetClaimCard(ref dbConn, eCliamCardQuery);

            if (dt == null)
            {
                return null;
            }

            // Record ids are collected once so the flow rows for every record come back in a
            // single query.
            var recIds = (from DataRow dr in dt.Rows select dr["REC_ID"].ToString().Trim()).ToList();

            var cardFlowTable = eDataProvider.GetClaimFlowTable(ref dbConn, recIds);

            // When no row has amendment text, the column is removed from Columns, Header and dt
            // together; Header.Remove deletes the first matching entry.
            if (!CheckReasonAmendment(dt))
            {
                ti.Columns.Remove("REASON_AMENDMENT");
                ti.Header.Remove("Reason For Amendment");
                dt.Columns.Remove("REASON_AMENDMENT");
            }

            foreach (DataRow dr in dt.Rows)
            {
                // The flow rows for the current record are selected by a RowFilter on REC_ID; when
                // the batch query returned nothing, an empty table is passed instead, leaving only
                // the level-based admin case.
                var dataList = cardFlowTable != null && cardFlowTable.Rows.Count > 0 ? new DataView(cardFlowTable) { RowFilter = "REC_ID='" + dr["REC_ID"].ToString().Trim() + "'" }.ToTable() : new DataTable();
                dr["STATUS"] = GetClaimFlowIconMap1(ref dbConn, bEnabledStandIn, dr["CLAIM_APPROVED"].ToDbBoolean(), dr["CURR_SUPERVISOR_CODE"].ToString().Trim(), dr["CURR_STANDIN"].ToString().Trim(), dr["LEVEL"].ToString().Trim(), dataList).ConvertToHtmlFile(false, false);
            }
            // Same attachment-link rewriting as GetClaimCardDetail, but without TokenLogin domain
            // prefixes.
            var lsCustomCols = Helper.GetFileUploadColumn(dv);
            if (lsCustomCols != null && lsCustomCols.Any())
            {
                for (int i = 0; i < lsCustomCols.Count(); i++)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        if (dt.Columns.Contains(lsCustomCols[i]))
                        {
                            string fName = dr[lsCustomCols[i]].ToString().Trim();

                            if (!string.IsNullOrEmpty(dr[lsCustomCols[i]].ToString().Trim()))
                            {
                                if (fName.ToUpper().Contains(".ZIP"))
                                {
                                    string sModule = "eClaim.New";
                                    string sPassword = FileAttachUtil.Password;
                                    string sFileParam = EncryptUtil.AesEncrypt("f=xml_attachments&m=" + sModule + "&p=" + sPassword + "&file=" + fName);

                                    dr[lsCustomCols[i]] = "<a href='" + PathHelper.eClaimZipAttachedFilePath + sFileParam + "' target=_blank>" + HttpUtility.HtmlEncode(fName.Trim()) + "</a> ";
                                }
                                else
                                {
                                    dr[lsCustomCols[i]] = "<a href='" + PathHelper.eClaimAttachedFilePath + HttpUtility.HtmlAttributeEncode(fName.Trim().Replace("'", "%27")) + "' target=_blank>" + HttpUtility.HtmlEncode(fName.Trim()) + "</a> ";
                                }

                            }
                        }
                    }
                }
            }
            // Here the Reason header depends only on the column being present, not on the approval
            // value.
            if (dt.Columns.Contains("REASON"))
            {
                ti.Header.Add("Reason");
                ti.Alignment.Add("Left");
            }

            // This session flag adds the Track Record column; approvers also get an empty header
            // at position 0, and isApprover is passed to the renderer as well.
            if (EClaimSession.IsValrobex)
            {
                if (isApprover)
                {
                    ti.Header.Insert(0, "");
                }
                ti.Header.Add("Track Record");
                dt.Columns.Add("AUDITRIAL", typeof(string));

                // One audit query covers all record ids; each row then takes its own slice by
                // REC_ID.
                var logTable = eDataAdapter.GetAuditrial1(ref dbConn, sClaimCode, recIds);
                foreach (DataRow dr in dt.Rows)
                {
                    var recDt = new DataView(logTable) { RowFilter = "REC_ID='" + dr["REC_ID"].ToString().Trim() + "'" }.ToTable();

                    // REC_ID is removed from the per-row copy only, so the nested table does not
                    // show it while dt keeps it.
                    recDt.Columns.Remove("REC_ID");

                    foreach (DataRow adt in recDt.Rows)
                    {
                        // Each log row's first column becomes a link to the email tracker, using
                        // its value both as the id and as the link text.
                        adt[0] = String.Format("<a href='../admin/emailtracker.aspx?id={0}' target='_blank'>{0}</a>", adt[0]);
                    }

                    var sAuditrialTbl = recDt.ConvertDataTableToHTML("table-auditrial");

                    // The {0} placeholder is used twice: once as the hidden div's id and once as
                    // the argument passed to mypop, so the button opens the div holding this row's
                    // audit table.
                    string sButton = "<div class='img_detail_auditrial dvpopup-auditrial-imagebutton' style='position:relative;'> <div id = '{0}' class='dvpopup-auditrial' style='display:none'>{1}</div><a style = 'cursor: hand; float: left;' class='dvpopup-auditrial-button' onclick=\"javascript:mypop(this,'{0}');\"></a></div> ";
                    sButton = string.Format(sButton, dr["REC_ID"].ToString().Trim(), sAuditrialTbl);
                    dr["AUDITRIAL"] = sButton;
                }
            }

            // The helper columns are removed before rendering, but REC_ID stays in dt when it is
            // handed to the renderer.
            dt.Columns.Remove("CLAIM_APPROVED");
            dt.Columns.Remove("LEVEL");
            dt.Columns.Remove("CURR_SUPERVISOR_CODE");
            dt.Columns.Remove("CURR_STANDIN");

            // Wraps the rendered table in the tab layer and title divs; the renderer receives
            // false in the position GetClaimCardDetail passes true, plus IsTravelRequest and
            // isApprover.
            return "<div class='tab_body_top_layer color_poptab_top_layer'></div>" +
                        "<div>" +
                        "<div class='tab_body_title'></div>" +
                        "<div>" +
                        Helper.ConvertToHtmlFile(ref dbConn, bIsClaimReceipt, sTransNo, sClaimCode,
                                                                templateFileName,
                                                                EClaimSession.TravelExpTemplateFileName,
                                                                EClaimSession.ExgRateDecimalPoint,
                                                                dt,
                                                                ti.Header.ToArray(),
                                                                ti.Alignment.ToArray(), false, sEmpNo, IsTravelRequest, isApprover) +
                        "</div>" +
                        "</div>";
        }

        /// <summary>
        /// trace is with employee no
        /// </summary>
        /// <param name="dbConn"></param>
        /// <param name="bIsClaimReceipt"></param>
        /// <param name="sTransNo"></param>
        /// <param name="sClaimApproved"></param>
        /// <param name="sEmpNo"></param>
        /// <param name="bEnabledStandIn"></param>
        /// <returns></returns>
        public string GetPopupClaimCardDetail(ref DbUtil.DbConnect dbConn, bool bIsClaimReceipt, string sTransNo, string sClaimApproved, string sEmpNo, string sStatus, bool bEnabledStandIn, bool isApprover = false)
        {
            // Loads the claim batch with the current travel flags; an empty batch returns null.
            var eDataProvider = new ClaimDataProvider();
            var cci = eDataProvider.GetClaimCardBatch(ref  dbConn, sTransNo, string.Empty, IsTravelRequest, IsTravelRequestDetail).ClaimCards.ToArray();
            if (!cci.Any())
            {
                return null;
            }
            // The template name comes from the first card's claim code info.
            var templateFileName = cci[0].ClaimCodeInfo.Template_FileName;

            var th = new TemplateHelper();
            var ti = th.GetTemplate(PathHelper.AssembleTemplatePath(templateFileName));
            InsertHeaderCol(templateFileName, ref ti);
            if (!ti.Columns.Contains("MEDICAL_CODE"))
            {
                ti.Header.Insert(0, "Claim Code");
                ti.Alignment.Insert(0, "Left");
                ti.Columns.Insert(0, "MEDICAL_CODE");
            }

            // The amendment column is decided from the batch items before querying, so it is never
            // removed afterwards.
            if (CheckReasonAmendment(cci))
            {
                ti.Columns.Add("REASON_AMENDMENT");
                ti.Header.Add("Reason For Amendment");
            }

            if (EClaimSession.ShowClaimPeriod2 && !IsTravelRequest)
            {
                ti.Columns.Add("PERIOD_TO_TRANSFER");
                ti.Header.Add("Paid Period");
            }
            var dv = th.GetTemplateXml(PathHelper.AssembleTemplatePath(templateFileName));
            ProcessTemplateWithRunningNo(ref ti, dv);
                ti.Header.Add("Status");
                ti.Alignment.Add("Center");

            // Add places STATUS last, exactly as Insert at Count does in the other methods.
            ti.Columns.Add("'" + string.Empty.PadRight(200, ' ') + "' as STATUS ");

            ti.Columns.Insert(0, "REC_ID");
            ti.Columns.Add("CLAIM_APPROVED");

            var eDataAdapter = new ClaimCardAdapter();

            var eCliamCardQuery = new ClaimCardAdapter.Parameter();
            eCliamCardQuery.Query.TransNo = sTransNo;
            eCliamCardQuery.Query.ColumnName = ti.Columns.ToArray();
            eCliamCardQuery.Query.IsTravelRequest = IsTravelRequest;
            eCliamCardQuery.Query.IsTravelRequestDetail = IsTravelRequestDetail;
            eCliamCardQuery.Query.IsTravelExpenses = IsTravelExpenses;

            // Same filter precedence as GetPopupClaimCardDetail1: approval value, then status,
            // then a non-Admin employee number, else no filter.
            if (!string.IsNullOrEmpty(sClaimApproved.Trim()))
            {
                eCliamCardQuery.Query.ClaimApproved = sClaimApproved;
            }
            else if (!string.IsNullOrEmpty(sStatus.Trim()))
            {
                eCliamCardQuery.Query.Status = sStatus;
            }
            else if (!string.IsNullOrEmpty(sEmpNo.Trim()) && !sEmpNo.EqualsIgnoreCase("Admin"))
            {
                eCliamCardQuery.Query.Status = sStatus;
                eCliamCardQuery.Query.EmpNo = sEmpNo;
            }
            else
            {
                eCliamCardQuery.Query.Status = string.Empty;
            }
            var dt = eDataAdapter.GetClaimCard(ref dbConn, eCliamCardQuery);

            if (dt == null)
            {
                return null;
            }

            foreach (DataRow dr in dt.Rows)
            {
                dr["STATUS"] = GetClaimFlowIconMap(ref dbConn, dr["REC_ID"].ToString().Trim(), bEnabledStandIn, dr["CLAIM_APPROVED"].ToDbBoolean(), IsTravelRequest).ConvertToHtmlFile(false, false);
            }
            // Attachment columns are rewritten as links without domain prefixes, as in the other
            // popup methods.
            var lsCustomCols = Helper.GetFileUploadColumn(dv);
            if (lsCustomCols != null && lsCustomCols.Any())
            {
                for (int i = 0; i < lsCustomCols.Count(); i++)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        if (dt.Columns.Contains(lsCustomCols[i]))
                        {
                            string fName = dr[lsCustomCols[i]].ToString().Trim();

                            if (!string.IsNullOrEmpty(dr[lsCustomCols[i]].ToString().Trim()))
                            {
                                if (fName.ToUpper().Contains(".ZIP"))
                                {
                                    string sModule = "eClaim.New";
                                    string sPassword = FileAttachUtil.Password;
                                    string sFileParam = EncryptUtil.AesEncrypt("f=xml_attachments&m=" + sModule + "&p=" + sPassword + "&file=" + fName);

                                    dr[lsCustomCols[i]] = "<a href='" + PathHelper.eClaimZipAttachedFilePath + sFileParam + "' target=_blank>" + HttpUtility.HtmlEncode(fName.Trim()) + "</a> ";
                                }
                                else
                                {
                                    dr[lsCustomCols[i]] = "<a href='" + PathHelper.eClaimAttachedFilePath + HttpUtility.HtmlAttributeEncode(fName.Trim().Replace("'", "%27")) + "' target=_blank>" + HttpUtility.HtmlEncode(fName.Trim()) + "</a> ";
                                }

                            }
                        }
                    }
                }
            }
            if (dt.Columns.Contains("REASON"))
            {
                ti.Header.Add("Reason");
                ti.Alignment.Add("Left");
            }

            // Track-record handling runs only under this session flag; the audit log is fetched
            // with one query per record id.
            if (EClaimSession.IsValrobex)
            {
                if (isApprover)
                {
                    ti.Header.Insert(0, "");
                }
                ti.Header.Add("Track Record");
                dt.Columns.Add("AUDITRIAL", typeof(string));
                foreach (DataRow dr in dt.Rows)
                {
                    var recid = dr["REC_ID"].ToString().Trim();
                    var logTable = eDataAdapter.GetAuditrial(ref dbConn, recid);

                    // The first column of each log row is turned into an email-tracker link that
                    // uses its value as the id.
                    foreach (DataRow adt in logTable.Rows)
                    {
                        adt[0] = String.Format("<a href='../admin/emailtracker.aspx?id={0}' target='_blank'>{0}</a>", adt[0]);
                    }

                    var sAuditrialTbl = logTable.ConvertDataTableToHTML("table-auditrial");

                    string sButton = "<div class='img_detail_auditrial dvpopup-auditrial-imagebutton' style='position:relative;'> <div id = '{0}' class='dvpopup-auditrial' style='display:none'>{1}</div><a style = 'cursor: hand; float: left;' class='dvpopup-auditrial-button' onclick=\"javascript:mypop(this,'{0}');\"></a></div> ";
                    sButton = string.Format(sButton, recid.Trim(), sAuditrialTbl);
                    dr["AUDITRIAL"] = sButton;
                }
            }

            // Only CLAIM_APPROVED is removed; REC_ID remains in the rendered table.
            dt.Columns.Remove("CLAIM_APPROVED");

            // The claim code comes from the card's own Claim_Code field, not from ClaimCodeInfo.
            var sClaimCode = cci[0].Claim_Code;

            return "<div class='tab_body_top_layer color_poptab_top_layer'></div>" +
                        "<div>" +
                        "<div class='tab_body_title'></div>" +
                        "<div>" +
                        Helper.ConvertToHtmlFile(ref dbConn, bIsClaimReceipt, sTransNo, sClaimCode,
                                                            templateFileName,
                                                            EClaimSession.TravelExpTemplateFileName,
                                                            EClaimSession.ExgRateDecimalPoint, dt,
                                                            ti.Header.ToArray(), ti.Alignment.ToArray(), false, sEmpNo, IsTravelRequest, isApprover) +
                        "</div>" +
                        "</div>";
        }

        /// <summary>
        /// Trace is with employee no
        /// </summary>
        /// <param name="dbConn"></param>
        /// <param name="bIsClaimReceipt"></param>
        /// <param name="sTransNo"></param>
        /// <param name="sClaimCode"></param>
        /// <param name="sClaimApproved"></param>
        /// <param name="sStatus"></param>
        /// <returns></returns>
        public string GetPopupViewApprovedClaimCard1(ref DbUtil.DbConnect dbConn, bool bIsClaimReceipt, string sTransNo,
            string sClaimCode, string sClaimApproved, string sEmpNo, string sStatus, bool bEnabledStandIn)
        {
            var eDataProvider = new ClaimDataAdapter();
            // Reads the template from the claim-code table; unlike GetPopupClaimCardDetail1 there
            // is no early return for an empty name.
            var templateFileName = eDataProvider.GetClaimCodeTable(ref dbConn, sClaimCode).Rows[0]["TEMPLATE_FILE"].ToString().Trim();

            var th = new TemplateHelper();
            var ti = th.GetTemplate(PathHelper.AssembleTemplatePath(templateFileName));
            InsertHeaderCol(templateFileName, ref ti);
            if (!ti.Columns.Contains("MEDICAL_CODE"))
            {
                ti.Header.Insert(0, "Claim Code");
                ti.Alignment.Insert(0, "Left");
                ti.Columns.Insert(0, "MEDICAL_CODE");
            }

            // Requested unconditionally and removed below if every returned row leaves it blank.
            ti.Columns.Add("REASON_AMENDMENT");
            ti.Header.Add("Reason For Amendment");

            if (EClaimSession.ShowClaimPeriod2 && !IsTravelRequest)
            {
                ti.Columns.Add("PERIOD_TO_TRANSFER");
                ti.Header.Add("Paid Period");
            }

            var dv = th.GetTemplateXml(PathHelper.AssembleTemplatePath(templateFileName));
            // Must precede the REC_ID insert at index 0, for the same reordering reason as in the
            // other methods.
            ProcessTemplateWithRunningNo(ref ti, dv);
                ti.Header.Add("Status");
                ti.Alignment.Add("Center");

            ti.Columns.Add("'" + string.Empty.PadRight(200, ' ') + "' as STATUS ");

            ti.Columns.Insert(0, "REC_ID");
            ti.Columns.Add("CLAIM_APPROVED");

            ti.Columns.Add("STATUS as LEVEL");
            ti.Columns.Add("CURR_SUPERVISOR_CODE");
            ti.Columns.Add("CURR_STANDIN");

            var eDataAdapter = new ClaimCardAdapter();
            var eCliamCardQuery = new ClaimCardAdapter.Parameter();

            // Only the transaction number and IsTravelRequest are set; travel detail, travel
            // expenses and employee filters are not used by this approved-card query.
            eCliamCardQuery.Query.TransNo = sTransNo;
            eCliamCardQuery.Query.ColumnName = ti.Columns.ToArray();
            eCliamCardQuery.Query.IsTravelRequest = IsTravelRequest;

            // An approval value takes precedence; otherwise the status filter is used, even when
            // it is empty.
            if (!string.IsNullOrEmpty(sClaimApproved.Trim()))
            {
                eCliamCardQuery.Query.ClaimApproved = sClaimApproved;
            }
            else
            {
                eCliamCardQuery.Query.Status = sStatus;
            }
            var dt = eDataAdapter.GetApprovedClaimCard(ref dbConn, eCliamCardQuery);
            // The result rows are read directly to collect record ids for the batch flow query.
            var recIds = (from DataRow dr in dt.Rows select dr["REC_ID"].ToString().Trim()).ToList();

            var cardFlowTable = eDataProvider.GetClaimFlowTable(ref dbConn, recIds);

            if (!CheckReasonAmendment(dt))
            {
                ti.Columns.Remove("REASON_AMENDMENT");
                ti.Header.Remove("Reason For Amendment");
                dt.Columns.Remove("REASON_AMENDMENT");
            }

            foreach (DataRow dr in dt.Rows)
            {
                // Filters the batch flow table down to this record's rows before building the
                // strip.
                var dataList = new DataView(cardFlowTable) { RowFilter = "REC_ID='" + dr["REC_ID"].ToString().Trim() + "'" };

                dr["STATUS"] = GetClaimFlowIconMap1(ref dbConn, bEnabledStandIn, dr["CLAIM_APPROVED"].ToDbBoolean(), dr["CURR_SUPERVISOR_CODE"].ToString().Trim(), dr["CURR_STANDIN"].ToString().Trim(), dr["LEVEL"].ToString().Trim(), dataList.ToTable()).ConvertToHtmlFile(false, false);
            }
            var lsCustomCols = Helper.GetFileUploadColumn(dv);
            if (lsCustomCols != null && lsCustomCols.Any())
            {
                for (int i = 0; i < lsCustomCols.Count(); i++)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        if (dt.Columns.Contains(lsCustomCols[i]))
                        {
                            string fName = dr[lsCustomCols[i]].ToString().Trim();

                            if (!string.IsNullOrEmpty(dr[lsCustomCols[i]].ToString().Trim()))
                            {
                                if (fName.ToUpper().Contains(".ZIP"))
                                {
                                    string sModule = "eClaim.New";
                                    string sPassword = FileAttachUtil.Password;
                                    string sFileParam = EncryptUtil.AesEncrypt("f=xml_attachments&m=" + sModule + "&p=" + sPassword + "&file=" + fName);

                                    dr[lsCustomCols[i]] = "<a href='" + PathHelper.eClaimZipAttachedFilePath + sFileParam + "' target=_blank>" + HttpUtility.HtmlEncode(fName.Trim()) + "</a> ";
                                }
                                else
                                {
                                    dr[lsCustomCols[i]] = "<a href='" + PathHelper.eClaimAttachedFilePath + HttpUtility.HtmlAttributeEncode(fName.Trim().Replace("'", "%27")) + "' target=_blank>" + HttpUtility.HtmlEncode(fName.Trim()) + "</a> ";
                                }
                            }
                        }
                    }
                }
            }

            if (dt.Columns.Contains("REASON"))
            {
                ti.Header.Add("Reason");
                ti.Alignment.Add("Left");
            }
            
            // Adds the track record column as in GetPopupClaimCardDetail1, but without the empty
            // leading approver header.
            if (EClaimSession.IsValrobex)
            {
                ti.Header.Add("Track Record");
                dt.Columns.Add("AUDITRIAL", typeof(string));

                // A single audit query for all record ids, sliced per row by REC_ID.
                var logTable = eDataAdapter.GetAuditrial1(ref dbConn, sClaimCode, recIds);
                foreach (DataRow dr in dt.Rows)
                {
                    var recDt = new DataView(logTable) { RowFilter = "REC_ID='" + dr["REC_ID"].ToString().Trim() + "'" }.ToTable();

                    recDt.Columns.Remove("REC_ID");

                    foreach (DataRow adt in recDt.Rows)
                    {
                        adt[0] = String.Format("<a href='../admin/emailtracker.aspx?id={0}' target='_blank'>{0}</a>", adt[0]);
                    }

                    var sAuditrialTbl = recDt.ConvertDataTableToHTML("table-auditrial");

                    string sButton = "<div class='img_detail_auditrial dvpopup-auditrial-imagebutton' style='position:relative;'> <div id = '{0}' class='dvpopup-auditrial' style='display:none'>{1}</div><a style = 'cursor: hand; float: left;' class='dvpopup-auditrial-button' onclick=\"javascript:mypop(this,'{0}');\"></a></div> ";
                    sButton = string.Format(sButton, dr["REC_ID"].ToString().Trim(), sAuditrialTbl);
                    dr["AUDITRIAL"] = sButton;
                }
            }


            // All helper columns, including REC_ID, are removed before rendering in this variant.
            dt.Columns.Remove("REC_ID");
            dt.Columns.Remove("CLAIM_APPROVED");
            dt.Columns.Remove("LEVEL");
            dt.Columns.Remove("CURR_SUPERVISOR_CODE");
            dt.Columns.Remove("CURR_STANDIN");

            return "<div class='tab_body_top_layer color_poptab_top_layer'></div>" +
                        "<div>" +
                        "<div class='tab_body_title'></div>" +
                        "<div>" +
                        Helper.ConvertToHtmlFile(ref dbConn,
                                                            bIsClaimReceipt,
                                                            sTransNo,
                                                            sClaimCode,
                                                            templateFileName,
                                                            EClaimSession.TravelExpTemplateFileName,
                                                            EClaimSession.ExgRateDecimalPoint, dt,
                                                            ti.Header.ToArray(), ti.Alignment.ToArray(), false, sEmpNo, false, false) +
                        "</div>" +
                        "</div>";
        }

        /// <summary>
        /// Trace is with employee no
        /// </summary>
        /// <param name="dbConn"></param>
        /// <param name="bIsClaimReceipt"></param>
        /// <param name="sTransNo"></param>
        /// <param name="sClaimApproved"></param>
        /// <param name="sEmpNo"></param>
        /// <returns></returns>
        public string GetPopupViewApprovedClaimCard(ref DbUtil.DbConnect dbConn, bool bIsClaimReceipt, string sTransNo, string sClaimApproved, string sEmpNo, string sStatus, bool bEnabledStandIn)
        {
            var eDataProvider = new ClaimDataProvider();
            // The batch is loaded with both travel flags false, while IsTravelRequest is still
            // passed to the card query and the flow lookups below.
            var cci = eDataProvider.GetClaimCardBatch(ref  dbConn, sTransNo, string.Empty, false, false).ClaimCards.ToArray();
            if (!cci.Any())
            {
                return null;
            }
            // The first card supplies the template name.
            var templateFileName = cci[0].ClaimCodeInfo.Template_FileName;

            var th = new TemplateHelper();
            var ti = th.GetTemplate(PathHelper.AssembleTemplatePath(templateFileName));
            InsertHeaderCol(templateFileName, ref ti);

            if (!ti.Columns.Contains("MEDICAL_CODE"))
            {
                ti.Header.Insert(0, "Claim Code");
                ti.Alignment.Insert(0, "Left");
                ti.Columns.Insert(0, "MEDICAL_CODE");
            }

            // The amendment column is decided from the batch items, as in GetPopupClaimCardDetail.
            if (CheckReasonAmendment(cci))
            {
                ti.Columns.Add("REASON_AMENDMENT");
                ti.Header.Add("Reason For Amendment");
            }

            if (EClaimSession.ShowClaimPeriod2 && !IsTravelRequest)
            {
                ti.Columns.Add("PERIOD_TO_TRANSFER");
                ti.Header.Add("Paid Period");
            }
            var dv = th.GetTemplateXml(PathHelper.AssembleTemplatePath(templateFileName));
            ProcessTemplateWithRunningNo(ref ti, dv);

                ti.Header.Add("Status");
                ti.Alignment.Add("Center");

            ti.Columns.Add("'" + string.Empty.PadRight(200, ' ') + "' as STATUS ");

            ti.Columns.Insert(0, "REC_ID");
            ti.Columns.Add("CLAIM_APPROVED");

            var eDataAdapter = new ClaimCardAdapter();
            var eCliamCardQuery = new ClaimCardAdapter.Parameter();

            eCliamCardQuery.Query.TransNo = sTransNo;
            eCliamCardQuery.Query.ColumnName = ti.Columns.ToArray();
            eCliamCardQuery.Query.IsTravelRequest = IsTravelRequest;

            // An approval value takes precedence; otherwise sStatus is used as the filter.
            if (!string.IsNullOrEmpty(sClaimApproved.Trim()))
            {
                eCliamCardQuery.Query.ClaimApproved = sClaimApproved;
            }
            else
            {
                eCliamCardQuery.Query.Status = sStatus;
            }
            var dt = eDataAdapter.GetApprovedClaimCard(ref dbConn, eCliamCardQuery);

            // Each row's flow strip is built with per-row queries through GetClaimFlowIconMap.
            foreach (DataRow dr in dt.Rows)
            {
                dr["STATUS"] = GetClaimFlowIconMap(ref dbConn, dr["REC_ID"].ToString().Trim(), bEnabledStandIn, dr["CLAIM_APPROVED"].ToDbBoolean(), IsTravelRequest).ConvertToHtmlFile(false, false);
            }
            var lsCustomCols = Helper.GetFileUploadColumn(dv);
            if (lsCustomCols != null && lsCustomCols.Any())
            {
                for (int i = 0; i < lsCustomCols.Count(); i++)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        if (dt.Columns.Contains(lsCustomCols[i]))
                        {
                            string fName = dr[lsCustomCols[i]].ToString().Trim();

                            if (!string.IsNullOrEmpty(dr[lsCustomCols[i]].ToString().Trim()))
                            {
                                if (fName.ToUpper().Contains(".ZIP"))
                                {
                                    string sModule = "eClaim.New";
                                    string sPassword = FileAttachUtil.Password;
                                    string sFileParam = EncryptUtil.AesEncrypt("f=xml_attachments&m=" + sModule + "&p=" + sPassword + "&file=" + fName);

                                    dr[lsCustomCols[i]] = "<a href='" + PathHelper.eClaimZipAttachedFilePath + sFileParam + "' target=_blank>" + HttpUtility.HtmlEncode(fName.Trim()) + "</a> ";
                                }
                                else
                                {
                                    dr[lsCustomCols[i]] = "<a href='" + PathHelper.eClaimAttachedFilePath + HttpUtility.HtmlAttributeEncode(fName.Trim().Replace("'", "%27")) + "' target=_blank>" + HttpUtility.HtmlEncode(fName.Trim()) + "</a> ";
                                }
                            }
                        }
                    }
                }
            }

            if (dt.Columns.Contains("REASON"))
            {
                ti.Header.Add("Reason");
                ti.Alignment.Add("Left");
            }

            // The audit trail is fetched per record, and each record gets a hidden table and a
            // button keyed by its REC_ID.
            if (EClaimSession.IsValrobex)
            {
                ti.Header.Add("Track Record");
                dt.Columns.Add("AUDITRIAL", typeof(string));
                foreach (DataRow dr in dt.Rows)
                {
                    var recid = dr["REC_ID"].ToString().Trim();
                    var logTable = eDataAdapter.GetAuditrial(ref dbConn, recid);

                    foreach (DataRow adt in logTable.Rows)
                    {
                        adt[0] = String.Format("<a href='../admin/emailtracker.aspx?id={0}' target='_blank'>{0}</a>", adt[0]);
                    }

                    var sAuditrialTbl = logTable.ConvertDataTableToHTML("table-auditrial");

                    string sButton = "<div class='img_detail_auditrial dvpopup-auditrial-imagebutton' style='position:relative;'> <div id = '{0}' class='dvpopup-auditrial' style='display:none'>{1}</div><a style = 'cursor: hand; float: left;' class='dvpopup-auditrial-button' onclick=\"javascript:mypop(this,'{0}');\"></a></div> ";
                    sButton = string.Format(sButton, recid.Trim(), sAuditrialTbl);
                    dr["AUDITRIAL"] = sButton;
                }
            }

            // REC_ID and CLAIM_APPROVED are removed before rendering.
            dt.Columns.Remove("REC_ID");
            dt.Columns.Remove("CLAIM_APPROVED");

            var sClaimCode = cci[0].Claim_Code;

            return "<div class='tab_body_top_layer color_poptab_top_layer'></div>" +
                        "<div>" +
                        "<div class='tab_body_title'></div>" +
                        "<div>" +
                        Helper.ConvertToHtmlFile(ref dbConn,
                                                            bIsClaimReceipt,
                                                            sTransNo,
                                                            sClaimCode,
                                                            templateFileName,
                                                            EClaimSession.TravelExpTemplateFileName,
                                                            EClaimSession.ExgRateDecimalPoint, dt,
                                                            ti.Header.ToArray(), ti.Alignment.ToArray(), false, sEmpNo, false, false) +
                        "</div>" +
                        "</div>";
        }

        #endregion get claim card detail popup

        #region privates and common

        /// <summary>
        /// Only one template name, matched case-insensitively, gets Country and Cost Centre
        /// columns; all three lists are extended together so they stay aligned, and other templates
        /// are left unchanged.
        /// </summary>
        private void InsertHeaderCol(string sTemplateCode, ref TemplateInfo ti)
        {
            if (sTemplateCode.EqualsIgnoreCase("CYVEMEX_OVERSEA"))
            {
                ti.Header.Add("Country");
                ti.Header.Add("Cost Centre");
                ti.Columns.Add("COUNTRY_CODE");
                ti.Columns.Add("COST_CENTRE");
                ti.Alignment.Add("LEFT");
                ti.Alignment.Add("LEFT");
            }
        }



        /// <summary>
        /// Builds a one-row table with columns L1..Ln, one per approval row in dtApproval, each
        /// holding a div whose class picks the icon and whose title names the approver. The caller
        /// renders this row as the Status cell.
        /// </summary>
        private DataTable GetClaimFlowIconMap1(ref Lorrerex.DbUtil.DbConnect dbConn, bool bEnabledStandIn, bool? bStatus, string sCurrentApprover, string sCurrentStandInApprover, string sCurrentApproverLevel, DataTable dtApproval)
        {
            var dt = new DataTable();

            // Column count equals the number of approval rows, so the column for row i is named
            // L(i+1).
            for (int i = 0; i < dtApproval.Rows.Count; i++)
            {
                DataColumn dc = new DataColumn("L" + (i + 1), typeof(string));

                dt.Columns.Add(dc);
            }

            var dr1 = dt.NewRow();
            var eManager = new ClmEmployeeAdapter();


            // && binds tighter than ||, so the flow block runs when the level is 1 to 99 or when
            // any approval rows exist. Example: level "100" with rows still takes this block;
            // level "100" with no rows falls to the admin branch.
            if (sCurrentApproverLevel.ToInt() > 0 && sCurrentApproverLevel.ToInt() < 100 || dtApproval.Rows.Count > 0)
            {
                string sStandInApprover = bEnabledStandIn ? sCurrentStandInApprover : "";


                for (int i = 0; i < dtApproval.Rows.Count; i++)
                {
                    var dr = dtApproval.Rows[i];
                    var sIconString = "";

                    // An arrow div precedes every icon except the first, so the icons read as a
                    // left-to-right chain.
                    if (i != 0)
                    {
                        sIconString += "<div class='img_right'></div>";
                    }

                    // Only an explicit false takes this branch; a null flag goes to the else
                    // branch, which uses each level's own APPROVED value.
                    if (bStatus == false)
                    {
                        if (!string.IsNullOrEmpty(sCurrentApprover))
                        {
                            if ((!string.IsNullOrEmpty(dr["APPROVER"].ToString().Trim()) && sCurrentApprover.EqualsIgnoreCase(dr["APPROVER"].ToString().Trim())) || IsCurrentStandIn(sStandInApprover, dr["STANDIN"].ToString().Trim()))
                            {
                                if (!string.IsNullOrEmpty(dr["APPROVER"].ToString().Trim()))
                                {
                                    sIconString += "<div class='img_flowx'";
                                }
                                else
                                {
                                    sIconString += "<div class='img_flowblnk'";
                                }
                            }
                            else if (sCurrentApproverLevel.ToInt() <= dr["LEVEL"].ToInt())
                            {
                                sIconString += "<div class='img_flowx'";
                            }
                            else
                            {
                                sIconString += "<div class='img_flowtick'";
                            }
                        }
                        else
                        {
                            // Without a current approver on an unapproved claim, every level shows
                            // x.
                            sIconString += "<div class='img_flowx'";
                        }
                    }
                    else
                    {
                        // Approved (or unknown) claims show a tick where the level's APPROVED flag
                        // is true and a blank icon otherwise.
                        if (dr["APPROVED"].ToBoolean())
                        {
                            sIconString += "<div class='img_flowtick'";
                        }
                        else
                        {
                            sIconString += "<div class='img_flowblnk'";
                        }
                    }

                    string sApprover = "";
                    string sStandInApproverString = "";
                    if (!string.IsNullOrEmpty(dr["APPROVER"].ToString().Trim()))
                    {
                        if (!dr["APPROVER"].ToString().Trim().EqualsIgnoreCase(dr["SUPERVISOR_CODE"].ToString().Trim()))
                        {
                            if (bEnabledStandIn && !string.IsNullOrEmpty(dr["STANDIN"].ToString().Trim()))
                            {
                                sApprover = dr["STANDIN"].ToString().Trim();
                                sStandInApproverString = " - Stand-in";
                            }
                        }
                        else
                        {
                            sApprover = dr["SUPERVISOR_CODE"].ToString().Trim();
                        }
                    }
                    else
                    {
                        sApprover = dr["SUPERVISOR_CODE"].ToString().Trim();
                    }

                    var sApproverName = string.Empty;
                    // "Admin" (case-insensitive) skips the employee lookup and shows Admin as both
                    // name and code.
                    if (dr["APPROVER"].ToString().Trim().EqualsIgnoreCase("Admin"))
                    {
                        sApproverName = "Admin";
                        sApprover = "Admin";
                    }
                    else if (!string.IsNullOrEmpty(sApprover))
                    {
                        // The name comes from the employee table and falls back to the setup table
                        // when the first lookup returns blank.
                        sApproverName = eManager.GetEmpName(ref dbConn, sApprover);
                        if (string.IsNullOrEmpty(sApproverName.Trim()))
                        {
                            sApproverName = eManager.GetEmpNameFromSetup(ref dbConn, sApprover);
                        }
                    }

                    // Opens the single-quoted title attribute; the name is attribute-encoded,
                    // while the code and date appended after it are added as they are.
                    sIconString += " title='" + HttpUtility.HtmlAttributeEncode(sApproverName.Trim());

                    // The employee code in brackets is shown unless the session hides it.
                    if (!EClaimSession.HideStatusFlowEmpNo)
                    {
                        sIconString += " [" + sApprover + "]";
                    }
                    if (!string.IsNullOrEmpty(dr["APPROVED_DATE"].ToString().Trim()))
                    {
                        // Approved dates are shown as day/month/year in parentheses after the
                        // name.
                        sIconString += " (" + dr["APPROVED_DATE"].ToDateTime().ToString("dd/MM/yyyy") + ")";
                    }

                    sIconString += "{0}'></div>";
                    sIconString = string.Format(sIconString, sStandInApproverString);
                    dr1[i] = sIconString;
                }
            }
            else if (sCurrentApproverLevel.EqualsIgnoreCase("100"))
            {
                dt.Columns.Add(new DataColumn("L1", typeof(string)));

                dr1 = dt.NewRow();
                dr1["L1"] = "<span>Added By Admin<span>";
            }
            // A row is always added, so a level outside these cases with no approval rows yields
            // one row with no columns.
            dt.Rows.Add(dr1);

            return dt;
        }

        private DataTable GetClaimFlowIconMap(ref DbUtil.DbConnect dbConn, string sRecId, bool bEnabledStandIn, bool? bStatus, bool bIsTravel)
        {
            int iLevel = 0;

            var dt = new DataTable();
            var eDataProvider = new ClaimDataProvider();

            var cfi = eDataProvider.GetClaimFlowInfo(ref  dbConn, sRecId);

            if (cfi == null)
            {
                return null;
            }

            // One L column per flow entry, in the order the provider returns them.
            for (int i = 0; i < cfi.Count(); i++)
            {
                var dc = new DataColumn("L" + (i + 1), typeof(string));
                

                dt.Columns.Add(dc);
            }
            
            var dr1 = dt.NewRow();
            var eManager = new ClmEmployeeAdapter();
            var eDataAdapter1 = new ClaimCardAdapter();
            // The current approver uses the bIsTravel argument, while the level lookup reads the
            // IsTravelRequest property.
            var sCurrentApprover = eDataAdapter1.GetCurrentApprover(ref dbConn, sRecId, bIsTravel);
            var sCurrentApproverLevel = eDataAdapter1.GetCurrentApproverLevel(ref dbConn, sRecId, string.Empty, IsTravelRequest);

            // Same precedence as GetClaimFlowIconMap1: a level of 1 to 99, or any flow entries,
            // builds the icon chain.
            if (sCurrentApproverLevel.ToInt() > 0 && sCurrentApproverLevel.ToInt() < 100 || cfi.Any())
            {
                string sStandInApprover = bEnabledStandIn
                                                  ? eDataAdapter1.GetCurrentStandInApprover(ref  dbConn,
                                                                                            sRecId,
                                                                                            sCurrentApproverLevel.ToInt())
                                                  : "";

                for (int i = 0; i < cfi.Count(); i++)
                {
                    var sIconString = "";

                    var dr = cfi.ElementAt(i);

                    // iLevel counts processed entries, so the arrow is omitted only before the
                    // first icon.
                    if (iLevel != 0)
                    {
                            sIconString += "<div class='img_right'></div>";
                    }

                    // Only an explicit false (unapproved) takes this branch; null or true uses
                    // each entry's IsApproved.
                    if (bStatus == false)
                    {
                        if (!string.IsNullOrEmpty(sCurrentApprover))
                        {
                            if ((!string.IsNullOrEmpty(dr.Approver) && sCurrentApprover.EqualsIgnoreCase(dr.Approver)) || IsCurrentStandIn(sStandInApprover, dr.StandIn))
                            {
                                if (!string.IsNullOrEmpty(dr.Approver))
                                {
                                    sIconString += "<div class='img_flowx'";
                                }
                                else
                                {
                                    sIconString += "<div class='img_flowblnk'";
                                }
                            }
                            else if (sCurrentApproverLevel.ToInt() <= dr.Level)
                            {
                                sIconString += "<div class='img_flowx'";
                            }
                            else
                            {
                                sIconString += "<div class='img_flowtick'";
                            }
                        }
                        else
                        {
                            sIconString += "<div class='img_flowx'";
                        }
                    }
                    else
                    {
                        if (dr.IsApproved)
                        {
                            sIconString += "<div class='img_flowtick'";
                        }
                        else 
                        {
                            sIconString += "<div class='img_flowblnk'";
                        }
                    }

                    var sApprover = string.Empty;
                    var sStandInApproverString = string.Empty;
                    if (!string.IsNullOrEmpty(dr.Approver))
                    {
                        if (!dr.Approver.EqualsIgnoreCase(dr.Supervisor_Code))
                        {
                            if (bEnabledStandIn && !string.IsNullOrEmpty(dr.StandIn))
                            {
                                sApprover = dr.StandIn;
                                sStandInApproverString = " - Stand-in";
                            }
                        }
                        else
                        {
                            sApprover = dr.Supervisor_Code;
                        }
                    }
                    else
                    {
                        sApprover = dr.Supervisor_Code;
                    }

                    var sApproverName = string.Empty;
                    // An Admin approver is labelled "Approved By Admin", differing from the
                    // "Admin" label in GetClaimFlowIconMap1; no approved date is appended in this
                    // variant.
                    if (dr.Approver.EqualsIgnoreCase("Admin"))
                    {
                        sApproverName = "Approved By Admin";
                        sApprover = "Admin";
                    }
                    else if (!string.IsNullOrEmpty(sApprover))
                    {
                        sApproverName = eManager.GetEmpName(ref dbConn, sApprover);
                        if (string.IsNullOrEmpty(sApproverName.Trim()))
                        {
                            sApproverName = eManager.GetEmpNameFromSetup(ref dbConn, sApprover);
                        }
                    }

                    sIconString += " title='" + HttpUtility.HtmlAttributeEncode(sApproverName.Trim());

                    if (!EClaimSession.HideStatusFlowEmpNo)
                    {
                        sIconString += " [" + sApprover + "]";
                    }

                    sIconString += "{0}'></div>";
                    sIconString = string.Format(sIconString, sStandInApproverString);
                    dr1[i] = sIconString;

                    iLevel++;
                }
            }
            else if (sCurrentApproverLevel.EqualsIgnoreCase("100"))
            {
                dt.Columns.Add(new DataColumn("L1", typeof(string)));

                dr1 = dt.NewRow();
                dr1["L1"] = "<span>Added By Admin<span>";
            }
            // One row is added in every case, mirroring GetClaimFlowIconMap1.
            dt.Rows.Add(dr1);

            return dt;
        }



        public bool IsCurrentStandIn(string sCurrentStandIn, string sFlowStandIn)
        {

            return !string.IsNullOrEmpty(sCurrentStandIn) && !string.IsNullOrEmpty(sFlowStandIn) &&
                   sCurrentStandIn.EqualsIgnoreCase(sFlowStandIn);
        }

        /// <summary>
        /// Returns true on the first card with a non-empty Reason_Amendment; the value is not
        /// trimmed, so whitespace-only text counts as present, while null input or no such card
        /// gives false.
        /// </summary>
        private bool CheckReasonAmendment(IEnumerable<Lorrerex.eSolution.eClaim.Core.ClaimCardItem> cci)
        {
            if (cci != null)
            {
                foreach (var item in cci)
                {
                    if (!string.IsNullOrEmpty(item.Reason_Amendment))
                    {
                        return true;
                    }
                }
            }

            return false;

        }

        /// <summary>
        /// The DataTable overload trims before testing and needs a REASON_AMENDMENT column whenever
        /// rows exist; a null or empty table returns false.
        /// </summary>
        private bool CheckReasonAmendment(DataTable dt)
        {
            if (dt != null)
            {
                if (dt.Rows.Count > 0)
                {
                    return dt.Rows.Cast<DataRow>().Any(dr => !string.IsNullOrEmpty(dr["REASON_AMENDMENT"].ToString().Trim()));
                }
            }

            return false;

        }

        /// <summary>
        /// Renders one popup per sub-medical transaction and concatenates them; an empty or null
        /// lookup returns an empty string.
        /// </summary>
        public string GetRgsPopup(ref DbUtil.DbConnect dbConn, bool bIsClaimReceipt, string sTransNo, string sClaimApproved, string sEmpNo, bool bEnabledStandIn)
        {
            var smManger = new SubMedicalManager();
            var dt = smManger.GetSubMedicalData(ref dbConn, sTransNo);
            var sGrgHtml = string.Empty;
            if (dt != null && dt.Rows.Count > 0)
            {
                // The sub-medical rows are reversed before rendering, so the popups appear in the
                // opposite order from the lookup.
                dt = dt.ReverseOrder();
                // Both travel flags are cleared on the instance and stay cleared after this method
                // returns, affecting later calls on the same object.
                IsTravelRequest = false;
                IsTravelRequestDetail = false;

                foreach (DataRow dr in dt.Rows)
                {
                    // Each transaction uses an empty status and isApprover false; a null popup
                    // adds nothing to the concatenated string.
                    sGrgHtml += GetPopupClaimCardDetail(ref dbConn, bIsClaimReceipt, dr["TRANS_NO"].ToString(), sClaimApproved, sEmpNo, string.Empty, bEnabledStandIn, false);
                }
            }

            return sGrgHtml;
        }


        /// <summary>
        /// Outside travel request detail it needs at least one card, since it reads cci[0]; in
        /// travel request detail it ignores the cards and asks the travel-expenses adapter for the
        /// template.
        /// </summary>
        public string GetTemplateFile(ref Lorrerex.DbUtil.DbConnect dbConn, Lorrerex.eSolution.eClaim.Core.ClaimCardItem[] cci)
        {
            var travelExpensesAdapter = new ClmTravelExpensesAdapter();
            return !IsTravelRequestDetail ? cci[0].ClaimCodeInfo.Template_FileName : travelExpensesAdapter.GetTravelExpensesTemplate(ref dbConn);
        }

        /// <summary>
        /// Builds the card query for GetClaimCardDetail. Status is always forwarded. A non-empty
        /// approval value adds both approval and record id; otherwise a non-empty record id is
        /// added alone.
        /// </summary>
        public DataTable GetClaimData(ref Lorrerex.DbUtil.DbConnect dbConn, string sTransNo, string[] sColumn, string sClaimApproved, string sStatus, string sRecId)
        {
            var eDataAdapter = new ClaimCardAdapter();
            ClaimCardAdapter.Parameter p = new ClaimCardAdapter.Parameter();

            p.Query.TransNo = sTransNo;
            p.Query.ColumnName = sColumn;
            p.Query.IsTravelRequest = IsTravelRequest;
            p.Query.IsTravelRequestDetail = IsTravelRequestDetail;
            p.Query.IsTravelExpenses = IsTravelExpenses;
            if (!string.IsNullOrEmpty(sClaimApproved.Trim()))
            {
                p.Query.Status = sStatus;
                p.Query.ClaimApproved = sClaimApproved;
                p.Query.RecId = sRecId;
            }
            else if (string.IsNullOrEmpty(sClaimApproved.Trim()) && !string.IsNullOrEmpty(sRecId.Trim()))
            {
                p.Query.Status = sStatus;
                p.Query.RecId = sRecId;
            }
            else
            {
                p.Query.Status = sStatus;
            }
            return eDataAdapter.GetClaimCard(ref dbConn, p);
        }
        /// <summary>
        /// Finds template fields of the auto-running-number type with ColNum 0 and moves the first
        /// one to position 0 of Columns and Header, passing Swap index 0 and the field's current
        /// index.
        /// </summary>
        private void ProcessTemplateWithRunningNo(ref TemplateInfo ti, DataView dvTemplate)
        {
            // The template table is converted to ControlProperties so FieldType and ColNum can be
            // compared as typed values.
            var runningNumberTemplate = dvTemplate.Table.ToCollection<ControlProperties>().ToArray().Where(
                m => m.FieldType == ControlTypeEnum.AutoRunningNumber && m.ColNum == 0);

            if (runningNumberTemplate.Any())
            {
                // The column position comes from the field name, while the header position below
                // comes from its header text, so both lists are reordered independently.
                var swapCol = ti.Columns.IndexOf(runningNumberTemplate.First().FieldName);
                ti.Columns.Swap(0, swapCol);

            // Header is reordered by the running-number field's header text, using the same Swap
            // with index 0.
            var swapHed = ti.Header.IndexOf(runningNumberTemplate.First().HeaderText);
            ti.Header.Swap(0, swapHed);
        }
        }
        #endregion
    }
}

/*
 * Builds the claim notification e-mail on top of BaseNotify. It resolves the sender and recipient
 * addresses from employee records or the EmpEmail lookup, fills the subject placeholders, and
 * assembles the HTML fragments that the view-bag hands to the "Claim.aspx" template. GetViewBag
 * drives the body. It loads the mail template for the claim code, builds a header table through
 * GenerateHeader and SetHeaderValue, then one detail row per data row through GenerateContent and
 * SetColumnValue, and finally a totals footer. The first detail row also writes the column header
 * and claim summary, so rows must be passed in order with an index that starts at 0. ClaimItem
 * carries the shared state: MailTemplate, MailHeader, TemplateData and CrossCompanyCode are set
 * here and read by later steps.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net;
using System.Text;
using Lorrerex.Misc;
using Lorrerex.Misc.Utils;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.Claim.Business.Handlers;
using Lorrerex.Solution.Claim.Business.Managers;
using Lorrerex.Solution.Claim.Core;
using Lorrerex.Solution.Claim.Core.Entities;
using Lorrerex.Solution.Claim.Core.Items;
using Lorrerex.Solution.Claim.Core.Tokens;
using Lorrerex.Solution.Claim.Core.Utils;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Notify;
using Lorrerex.Solution.Shared.Tokens;
using System.Globalization;
using MailManager = Lorrerex.Solution.Claim.Business.Managers.MailManager;

namespace Lorrerex.Solution.Claim.Business.Notify
{
    /// <summary>
    /// Claim-module notifier. ClaimToken supplies the claim settings read throughout: approve
    /// sender, admin mail, exchange-rate decimals, entitlement display, approval group and global
    /// flow.
    /// </summary>
    public class Notify : BaseNotify
    {
        /// <summary>
        /// Leaves ClaimToken null. GetFrom, GetViewBag, SetColumnValue and GetStatus all read
        /// ClaimToken, so callers on those paths need the two-argument constructor or must set the
        /// property first.
        /// </summary>
        public Notify(CredentialToken credential) : base(credential)
        {
        }

        public Notify(CredentialToken credential, ClaimToken token) : base(credential, token)
        {
            // The base class receives the token too, but it is also kept here in its typed form so
            // claim-specific settings can be read without casting.
            ClaimToken = token;
        }

        public ClaimToken ClaimToken { get; set; }

        public override string TemplateName
        {
            get { return "Claim.aspx"; }
        }

        public override string GetRecordId(IItem iitem)
        {
            var item = (ClaimItem) iitem;
            // Notifications for a claim are keyed by its transaction number.
            return item.TransNo;
        }

        public override string GetFrom(IItem iitem)
        {
            var item = (ClaimItem) iitem;
            var employeeHandler = new EmployeeHandler(CredentialToken);
            // The sender is chosen in priority order: the configured ApproveSender first, then the
            // current user's EMAIL_AC_NO from the employee record, and finally the EmpEmail entry
            // for the user id (below).
            var mail = !string.IsNullOrEmpty(ClaimToken.ApproveSender) ? ClaimToken.ApproveSender : employeeHandler.GetField(CredentialToken.UserId, "EMAIL_AC_NO");
            var company = string.Empty;

            if (string.IsNullOrEmpty(mail))
            {
                mail = EmpEmail[CredentialToken.UserId];
            }

            // CrossCompanyCode is reset to an empty string here. GetViewBag later publishes this
            // value as RecipientCompany.
            item.CrossCompanyCode = company;

            // Items raised by an admin are sent from AdminMail instead of the user's own address.
            // If no admin mail is configured, an empty sender is returned rather than falling back
            // to the user.
            if (item.IsAdmin)
            {
                if (!string.IsNullOrEmpty(ClaimToken.AdminMail))
                    mail = ClaimToken.AdminMail;
                else
                    return string.Empty;
            }

            return mail;
        }

        public override string GetTo(IItem iitem)
        {
            var item = (ClaimItem) iitem;
            var employeeHandler = new EmployeeHandler(CredentialToken);
            var company = string.Empty;
            var recipientCompany = string.Empty;

            // For employee recipients the address comes from the employee record. Otherwise
            // RecipientEmpNo is used as the key into the EmpEmail lookup.
            if (item.IsEmp)
            {
                // Several recipients are separated by ';'. Distinct drops repeated numbers so each
                // address is added once, and every address is followed by ';'. For example,
                // "A01;B02;A01" yields "mailA;mailB;".
                if (item.RecipientEmpNo.Contains(";"))
                {
                    var supArray = item.RecipientEmpNo.Split(';').Distinct();
                    foreach (var supNo in supArray)
                        recipientCompany = recipientCompany + employeeHandler.GetField(supNo, "EMAIL_AC_NO") + ";";
                }
                else 
                    recipientCompany = employeeHandler.GetField(item.RecipientEmpNo, "EMAIL_AC_NO");
            }
            else
            {
                recipientCompany = EmpEmail[item.RecipientEmpNo];
            }

            item.CrossCompanyCode = company;
            return recipientCompany;
        }

        /// <summary>
        /// Claim notifications never carry CC recipients.
        /// </summary>
        public override string GetCc(IItem iitem)
        {
            var item = (ClaimItem)iitem;
            return "";
        }

        public override string GetSubject(IItem iitem, string subject)
        {
            var item = (ClaimItem) iitem;
            // Base placeholders are substituted first, then the claim ones. For example, "Claim
            // #CLAIM_CODE (#TRANS_NO)" with code MED and transaction T100 becomes "Claim MED
            // (T100)".
            subject = base.GetSubject(iitem, subject);
            subject = subject.Replace("#CLAIM_CODE", item.ClaimCode);
            subject = subject.Replace("#TRANS_NO", item.TransNo);
            return subject;
        }

        public override object GetViewBag(IItem iitem)
        {
            var item = (ClaimItem) iitem;
            dynamic viewBag = base.GetViewBag(iitem);
            var mailManager = new MailManager(CredentialToken);
            var transManager = new TransManager(this.CredentialToken, this.ClaimToken);
            // Both results are stored on the item because GenerateHeader reads MailHeader[0] and
            // the non-travel branch reads MailTemplate[0]. The first template's LinkId selects the
            // header, so the claim code is expected to have at least one template.
            item.MailTemplate = mailManager.GetMailTemplate(item.ClaimCode);
            item.MailHeader = mailManager.GetMailHeader(item.MailTemplate[0].LinkId.ToInt());
            viewBag.Title = item.ModuleName + " Application";
            viewBag.EmpNo = item.EmpNo;
            viewBag.RecipientEmpNo = item.RecipientEmpNo;
            viewBag.RecipientCompany = item.CrossCompanyCode;
            viewBag.Header = GenerateHeader(item);
            // Every optional fragment starts as an empty string so the template always receives a
            // value. GenerateContent appends to ClaimDetailColumn with +=, so it must start empty
            // here.
            viewBag.ClaimDetailColumn = string.Empty;
            viewBag.ClaimDetailFooter = string.Empty;
            viewBag.TravelRequestDetail = string.Empty;
            viewBag.TravelExpenseDetail = string.Empty;
            viewBag.Footer = string.Empty;
            // Shared row index for GenerateContent. Index 0 is what triggers the column header and
            // claim summary, so it must start at 0 in each branch.
            int cnt = 0;
            // For a travel expense, the detail rows come from the linked travel request
            // (RequestId) rather than from TransData. The column template is chosen from the
            // MEDICAL_CODE of the first request row.
            if (item.IsTravelExpense)
            {
                DataTable dtt = transManager.GetTravelRequest(item.RequestId);

                if (dtt != null && dtt.Rows.Count > 0)
                {
                    var traveltemplate = mailManager.GetMailTemplate(dtt.Rows[0]["MEDICAL_CODE"].ToTrim());
                    // When no template exists for the request's code, no detail rows or column
                    // header are produced; ClaimDetailColumn stays empty.
                    if (traveltemplate.Any())
                    {
                        var tcolumns = mailManager.GetMailTemplateColumn(traveltemplate[0].Id.ToInt());

                        foreach (DataRow dr in dtt.Rows)
                        {
                            GenerateContent(item, ref viewBag, tcolumns, dr, cnt);
                            cnt++;
                        }
                    }
                }
            }
            else
            {
                Misc.Utils.LogUtil.WriteLog("MailContent In");
                // Columns come from the claim's own first template, and every TransData row
                // becomes one detail row.
                var columns = mailManager.GetMailTemplateColumn(item.MailTemplate[0].Id.ToInt());

                foreach (DataRow dr in item.TransData.Rows)
                {
                    GenerateContent(item, ref viewBag, columns, dr, cnt);
                    cnt++;
                }

                // Only non-request claims get a totals footer. The travel-expense branch above
                // never builds one either, so ClaimDetailFooter stays empty there.
                if (!item.IsTravelRequest)
                {
                    GenerateContentFooter(item, ref viewBag, columns);
                }
                Misc.Utils.LogUtil.WriteLog("MailContent Out");
            }

            // The travel request card is shown for travel requests and for expenses linked to a
            // request. When RequestId is set, it replaces TransNo as the number to look up.
            if (item.IsTravelRequest || (item.IsTravelExpense && !string.IsNullOrEmpty(item.RequestId)))
            {
                string transNo = item.TransNo;
                if (!string.IsNullOrEmpty(item.RequestId)) transNo = item.RequestId;
                // The card is opened for approved items and for any travel expense.
                bool isOpen = item.IsApproved || item.IsTravelExpense;

                TravelExpenseProvider provider = new TravelExpenseProvider(this.CredentialToken, this.ClaimToken)
                {
                    IsTravelRequest = false,
                    IsTravelRequestDetail = true
                };
                viewBag.TravelRequestDetail = provider.GetPopupClaimCardDetail(item.EmpNo, transNo, transNo,
                    item.Status.ToString(CultureInfo.InvariantCulture), isOpen.ToString(), item.Role, item.Domain,
                    item.Domain2, false, false, true, item.AttachmentPass );
            }

            if (item.IsTravelExpense)
            {
                // Three-state value passed as text: "true" when approved, "false" when rejecting,
                // and "" when neither.
                string isApprove = item.IsApproved ? "true" : item.IsRejecting ? "false" : "";


                // The second provider is configured for expense detail rather than request detail.
                // It receives both the expense TransNo and its RequestId.
                TravelExpenseProvider provider = new TravelExpenseProvider(this.CredentialToken, this.ClaimToken)
                {
                    IsTravelExpense = true,
                    IsTravelRequestDetail = false
                };
                viewBag.TravelExpenseDetail = provider.GetPopupClaimCardDetail(item.EmpNo,
                    item.TransNo, item.RequestId,
                    item.Status.ToString(CultureInfo.InvariantCulture), isApprove, item.Role, item.Domain,
                    item.Domain2, false, false, true ,item.AttachmentPass );
             }

            return viewBag;
        }

        public override void SetUrl(IItem iitem)
        {
            // After the base builds the URL, its module is taken from the credential, while the
            // app links below are fixed to "Claim".
            base.SetUrl(iitem);
            var item = ((ClaimItem) iitem).Url;
            item.Module = CredentialToken.Module;
        }

        public override void SetApple(IItem iitem)
        {
            base.SetApple(iitem);
            var item = ((ClaimItem) iitem).Apple;
            item.Module = "Claim";
        }

        public override void SetAndroid(IItem iitem)
        {
            base.SetAndroid(iitem);
            var item = ((ClaimItem)iitem).Android;
            item.Module = "Claim";
        }

        /// <summary>
        /// Resolves one header value from the first row of either the employee data (table
        /// "EMPLOYEE", any case) or the transaction data. Code fields in decodeData are shown
        /// through their description column; for example, DEPARTMENT_CODE reads DEPARTMENT_DESC.
        /// </summary>
        private string SetHeaderValue(ClaimItem item, string table, string field)
        {
            var data = table.EqualsIngoreCase("EMPLOYEE") ? item.EmpData : item.TransData;
            var decodeData = new Dictionary<string, string>
            {
                {"OCCUPATION_CODE", "OCCUPATION_DESC"},
                {"DEPARTMENT_CODE", "DEPARTMENT_DESC"},
                {"COST_CENTRE_CODE", "COST_CENTRE_DESC"},
                {"DIVISION_CODE", "DIVISION_DESC"}
            };

            // With no data or a blank field name, the header cell is empty.
            if (data != null && data.Rows.Count > 0)
            {
                if (!string.IsNullOrEmpty(field.Trim()))
                {
                    field = field.ToTrimUp();
                    var format = string.Empty;
                    // These fields are computed rather than read. STATUS comes from the approval
                    // route, CURR_SUP_NO becomes "ADMIN" or the approver's name and number, and
                    // PERIOD_TO_TRANSFER comes from payroll.
                    if (field == "STATUS") return GetStatus(item);
                    if (field == "CURR_SUP_NO")
                        return item.IsAdmin ? "ADMIN" : GetApproverName(item.TransData.Rows[0]["CURR_SUP_NO"].ToTrim());

                    if (field == "PERIOD_TO_TRANSFER")
                    {
                        var PayrollManager = new PayrollManager(CredentialToken);
                        return PayrollManager.GetPayrollPeriod();
                    }

                    // Any field whose name contains APPLY_DATE is read from TransData, whichever
                    // table was named.
                    if (field.Contains("APPLY_DATE")) return item.TransData.Rows[0]["APPLY_DATE"].ToDateTime().GetDateTimeFormat("dd/MM/yyyy");
                    if (TemplateUtil.IsDateField(field)) format = "dd/MM/yyyy";
                    var valueField = "";
                    if (decodeData.ContainsKey(field)) valueField = decodeData[field];
                    // Date fields are formatted as dd/MM/yyyy and everything else is returned as
                    // trimmed text. The resolved column must exist in the chosen table.
                    return !string.IsNullOrEmpty(format) ? data.Rows[0][!string.IsNullOrEmpty(valueField) ? valueField : field].ToDateTime().ToString(format) : data.Rows[0][!string.IsNullOrEmpty(valueField) ? valueField : field].ToTrim();
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Formats one detail cell. Checks run in a fixed order and the first match wins: date,
        /// time, exchange rate, currency, file upload, then template-driven checkbox or dropdown,
        /// and finally the HTML-encoded raw value.
        /// </summary>
        private string SetColumnValue(ClaimItem item, string field, DataRow dr)
        {
            if (!string.IsNullOrEmpty(field))
            {
                field = field.ToTrimUp();
                if (TemplateUtil.IsDateField(field))
                {
                    // Null dates give an empty cell instead of a default date.
                    return dr[field].ToDateTimeNull().HasValue ? dr[field].ToDateTime().GetDateTimeFormat("dd/MM/yyyy") : string.Empty;
                }
                if (TemplateUtil.IsTimeField(field))
                {
                    // The colon is escaped so it is treated as a literal separator in the hh:mm
                    // output, and null times give an empty cell.
                    return dr[field].ToTimeNull().HasValue ? dr[field].ToTime().ToString(@"hh\:mm") : string.Empty;
                }
                if (TemplateUtil.IsExchangeRateField(field))
                {
                    // Exchange rates use the decimal places configured in ClaimToken, while other
                    // currency fields use the default format.
                    return  dr[field].ToString().GetDoubleFormat("EXCHANGE_RATE", ClaimToken.ExgRateDecimalPoint);
                }
                if (TemplateUtil.IsCurrencyField(field))
                {
                    return dr[field].ToString().GetDoubleFormat();
                }
                if (TemplateUtil.IsFileUploadField(field))
                {
                    var file = dr[field].ToTrim();
                    var fileText = WebUtility.HtmlEncode(file);
                    // The file name and the caller's attachment pass, role, module and company are
                    // AES-encrypted into a single query string for Download.aspx. One link is
                    // built per configured domain, separated by <br>. With no domain, only the
                    // encoded file name is shown.
                    var para = "file=" + file + "&p=" + item.AttachmentPass + "&r=" + CredentialToken.Role + "&m=" + CredentialToken.Module + "&c=" + CredentialToken.Company;
                    var link = "";
                    if (!string.IsNullOrEmpty(item.Domain)) link = link + "<a href='" + item.Domain + "/" + CredentialToken.SolutionName + "/Download.aspx?" + EncryptUtil.AesEncrypt(para) + "' target=_blank>" + fileText + "</a> ";
                    if (!string.IsNullOrEmpty(item.Domain2))
                    {
                        link += !string.IsNullOrEmpty(link) ? "<br>" : "";
                        link = link + "<a href='" + item.Domain2 + "/" + CredentialToken.SolutionName + "/Download.aspx?" + EncryptUtil.AesEncrypt(para) + "' target=_blank>" + fileText + "</a> ";
                    }

                    return string.IsNullOrEmpty(link) ? fileText : link;
                }
                // The TemplateData row whose UseField matches the field describes how it was
                // entered. Checkboxes and select lists are shown by meaning rather than stored
                // value.
                if (item.TemplateData != null && item.TemplateData.Rows.Count > 0)
                {
                    var dataView = new DataView(item.TemplateData) { RowFilter = "UseField = '" + field + "'" };
                    if (dataView.Count > 0)
                    {
                        var type = dataView[0]["FieldType"].ToTrim();
                        if (type.EqualsIngoreCase("CHECKBOX"))
                        {
                            // Checkbox values are shown as Yes or No.
                            return dr[field].ToBoolean() ? "Yes" : "No";
                        }
                        var selectCategory = dataView[0]["SelectCat"].ToTrim();
                        if (!string.IsNullOrEmpty(selectCategory))
                        {
                            DataView dvTemp;
                            var dropDownListManager = new DropDownListManager(this.CredentialToken, this.ClaimToken);
                            // Some categories depend on the row. FAM and FAMILY are listed for the
                            // row's employee, SUB by claim code plus sub code, and CUSTOM_FAMILY
                            // by claim code for the employee. Any other category is a fixed list.
                            switch (selectCategory)
                            {
                                case "FAM":
                                    var paramFam = new Dictionary<string, object> { { "EmpNo", dr["EMPCODE"].ToTrim() } };
                                    dvTemp = dropDownListManager.Get(selectCategory, "", paramFam);
                                    break;
                                case "FAMILY":
                                    var paramFamily = new Dictionary<string, object> { { "EmpNo", dr["EMPCODE"].ToTrim() } };
                                    dvTemp = dropDownListManager.Get(selectCategory, "", paramFamily);
                                    break;

                                case "SUB":
                                    var subClaim = dr["MEDICAL_CODE"].ToTrim();
                                    var subCode = dr["SUBCODE"].ToTrim();
                                    var paramSub = new Dictionary<string, object> { { "EmpNo", dr["EMPCODE"].ToTrim() }, { "SubClaim", subCode } };
                                    dvTemp = dropDownListManager.Get(selectCategory, subClaim, paramSub);
                                    break;

                                case "CUSTOM_FAMILY":
                                    var customFamily = new Dictionary<string, object> { { "EmpNo", dr["EMPCODE"].ToTrim() } };
                                    var medicalCode = dr["MEDICAL_CODE"].ToTrim();
                                    dvTemp = dropDownListManager.Get(selectCategory, medicalCode, customFamily);
                                    break;

                                default:
                                    dvTemp = dropDownListManager.Get(selectCategory);
                                    break;
                            }
                            if (dvTemp != null && dvTemp.Count > 0)
                            {
                                // The list is filtered to the stored code, with quotes doubled for
                                // the RowFilter expression. When a match is found, its DESC is
                                // shown; otherwise execution falls through to the raw value below.
                                dvTemp.RowFilter = "CODE='" + dr[field].ToTrim().Replace("'", "''") + "'";

                                if (dvTemp.Count > 0) return WebUtility.HtmlEncode(dvTemp[0]["DESC"].ToTrim());
                            }
                        }
                    }
                } 
                return WebUtility.HtmlEncode(dr[field].ToTrim());
            }
            return string.Empty;
        }

        /// <summary>
        /// Finds an approver's e-mail. The approver's company comes from the setup record. When it
        /// is blank, matches loginCompany, or no record exists, the local employee record is used.
        /// For any other company, that company's database is queried directly, and recipientCompany
        /// is set only when the query succeeds.
        /// </summary>
        protected string GetApproverMail(string supNo, string loginCompany, ref string recipientCompany)
        {
            var employeeHandler = new EmployeeHandler(CredentialToken);
            var curApprMail = string.Empty;
            var param = new Lorrerex.Solution.Shared.Params.SetupParam { Query = { EmpNo = supNo } };

            var data1 = Get<Lorrerex.Solution.Shared.Entities.SetupEntity>(param); 
            if (data1 !=null && data1.Rows.Count >0)
            {
                var apprCompany = data1.Rows[0]["EMPCOM"].ToTrim();

                if (!string.IsNullOrEmpty(apprCompany))
                {
                    if (apprCompany.EqualsIngoreCase(loginCompany))
                    {
                        curApprMail = employeeHandler.GetField(supNo, "EMAIL_AC_NO");
                    }
                    else
                    {
                        try
                        {
                            var mtnGlobal = new Lorrerex.DbUtil.CrossDbConnect();
                            mtnGlobal.OpenCrossDB(apprCompany);
                            if (mtnGlobal.OpenTable("SELECT EMAIL_AC_NO FROM EMPLOYEE WHERE EMP_NO='" + supNo.ToReplace() + "'", "CrossApprover"))
                            {
                                var dataT = mtnGlobal.dbDataSet.Tables["CrossApprover"];
                                if (dataT != null && dataT.Rows.Count > 0)
                                    curApprMail = dataT.Rows[0]["EMAIL_AC_NO"].ToTrim();

                                recipientCompany = apprCompany;
                            }
                            mtnGlobal.CloseCrossDB();

                            // The cross-company path returns here with its own message when no
                            // address is found. If it throws, execution continues to the final
                            // return with whatever address is held.
                            return !string.IsNullOrEmpty(curApprMail) ? curApprMail : string.Format("No {0} for {1}.", "mail", "cross company approver");
                        }
                        catch
                        {}
                    }
                }
                else
                {
                    curApprMail = employeeHandler.GetField(supNo, "EMAIL_AC_NO");
                }
            }
            else
            {
                curApprMail = employeeHandler.GetField(supNo, "EMAIL_AC_NO");
            }

            // Callers receive a readable message instead of an empty string when the approver has
            // no address.
            return !string.IsNullOrEmpty(curApprMail) ? curApprMail : string.Format("No {0} for {1}.", "mail", "approver");
        }

        /// <summary>
        /// Lays out the header columns of MailHeader[0] as two label/value pairs per row, each cell
        /// 25% wide. Five columns give rows (0,1), (2,3) and (4), and the last row has only two
        /// cells.
        /// </summary>
        private string GenerateHeader(ClaimItem item)
        {
            var mailManager = new MailManager(CredentialToken);
            var columns = mailManager.GetMailHeaderColumn(item.MailHeader[0].Id.ToInt());
            var html = new StringBuilder();

            if (columns.Count > 0)
            {
                for (int i = 0; i < columns.Count; i += 2)
                {
                    html.Append("<tr>");
                    html.Append("<td width='25%'>" + columns[i].ColumnDescription + "</td>");
                    html.Append("<td width='25%'>" + WebUtility.HtmlEncode(SetHeaderValue(item, columns[i].ColumnTable, columns[i].ColumnField)) + "</td>");

                    if ((i + 1) < columns.Count)
                    {
                        html.Append("<td width='25%'>" + columns[i + 1].ColumnDescription + "</td>");
                        html.Append("<td width='25%'>" + WebUtility.HtmlEncode(SetHeaderValue(item, columns[i + 1].ColumnTable, columns[i + 1].ColumnField)) + "</td>");
                    }

                    html.Append("</tr>");
                }
            }
            return html.ToString();
        }

        /// <summary>
        /// Runs once, for the first detail row. It publishes the claim description, the employee
        /// name and number, and the summary line, and it overwrites viewBag.EmpNo with the row's
        /// EMPCODE. Entitlement is fetched only when ShowEntitlementInMail is set.
        /// </summary>
        private void GenerateContentHeader(ref dynamic viewBag, IEnumerable<MailTemplateDetailEntity> columns, DataRow dr)
        {
            var codeManager = new CodeManager(CredentialToken);
            var employeeHandler = new EmployeeHandler(CredentialToken);
            var empCode = dr["EMPCODE"].ToTrim();
            var empName = employeeHandler.GetField(empCode, "EMP_NAME").Trim();
            var medicalCode = dr["MEDICAL_CODE"].ToTrim();
            var medicalDesc = codeManager.GetCodeDesc(medicalCode).Trim();
            viewBag.ClaimDesc = medicalDesc;
            viewBag.ClaimInfo = medicalDesc + " - " + empName + " [" + empCode + "]";
            viewBag.EmpNo = empCode;
            viewBag.EmpName = empName;
            viewBag.EntitlementInfo = ClaimToken.ShowEntitlementInMail ? new EntitlementManager(CredentialToken).GetEntitlement(empCode, medicalCode) : "";

            var html = new StringBuilder();
            var header = columns.Aggregate(string.Empty, (current, column) => current + string.Format("<td>{0}</td>", column.Description));
            // An extra "Reason For Amendment" column is added when any row in the table has that
            // value. GenerateContent and the footer apply the same test, so header, body and
            // footer keep the same number of cells.
            if (dr.Table.Select("REASON_AMENDMENT is not null or REASON_AMENDMENT<>''").Length != 0)
                header += string.Format("<td>{0}</td>", "Reason For Amendment");

            html.Append(string.Format("<tr class='bold' bgcolor='#E6E6E6' align='center'>{0}</tr>", header));
            viewBag.ClaimDetailHeader = html.ToString();
        }

        private void GenerateContent(ClaimItem item, ref dynamic viewBag, List<MailTemplateDetailEntity> columns, DataRow dr, int rowIndex)
        {
            // Each row reloads the template definition for its own MEDICAL_CODE into
            // item.TemplateData, which SetColumnValue and the footer read. When no file name is
            // found, the previous row's definition stays in place.
            var templateManager = new TemplateManager(CredentialToken, ClaimToken);
            var transNo = dr["MEDICAL_CODE"].ToTrim();
            var filename = templateManager.GetTemplateFileName(transNo);
            var xmlfile = AppPathUtil.TemplateXmlPath + filename + ".xml";

            if (!string.IsNullOrEmpty(filename))
            {
                item.TemplateData = templateManager.GetTemplate(xmlfile, "ColNumInt", "");
            }

            var html = new StringBuilder();

            if (rowIndex == 0)
            {
                GenerateContentHeader(ref viewBag, columns, dr);
            }

            // One centred cell per template column, in template order, each formatted by
            // SetColumnValue.
            var values = columns.Aggregate(string.Empty, (current, column) => current + string.Format("<td align='center'>{0}</td>", SetColumnValue(item, column.Field, dr)));
            if (dr.Table.Select("REASON_AMENDMENT is not null or REASON_AMENDMENT<>''").Length != 0)
                values += string.Format("<td align='center'>{0}</td>", WebUtility.HtmlEncode(dr["REASON_AMENDMENT"].ToTrim()));
            html.Append(string.Format("<tr>{0}</tr>", values));
            viewBag.ClaimDetailColumn += html.ToString();
        }

        /// <summary>
        /// Builds the totals row. The first cell is prefixed "Total", and columns whose control is
        /// marked SumTotal get the sum of all TransData rows, skipping empty values. For example,
        /// 1234.5 and 10 show as "1,244.50". It uses the TemplateData left by the last
        /// GenerateContent call.
        /// </summary>
        private void GenerateContentFooter(ClaimItem item, ref dynamic viewBag, IEnumerable<MailTemplateDetailEntity> columns)
        {
            var footerHtml = new StringBuilder();
            var mainLayout = "<tr class='bold'>{0}</tr>";
            var footerDataHtml = string.Empty;
            var controls = item.TemplateData.ToCollection<ControlPropertiesItem>(false, true, false).ToArray();
            var indexLoop = 0;
            foreach (var col in columns)
            {
                var column = col;
                var footerFields = controls.Where(p => p.FieldName == column.Field && p.SumTotal);
                var layout = "<td align='center'>{0}</td>";
                if (indexLoop == 0) layout = "<td align='center'>Total {0}</td>";
                indexLoop++;
                if (footerFields.Any())
                {
                    if (item.TransData != null && item.TransData.Rows.Count > 0)
                    {
                        var total = 0.0;
                        for (var i = 0; i < item.TransData.Rows.Count; i++)
                        {
                            if (!string.IsNullOrEmpty(item.TransData.Rows[i][col.Field].ToString()))
                                total += item.TransData.Rows[i][col.Field].ToDouble();
                        }
                        footerDataHtml += string.Format(layout, string.Format("{0:#,0.00}", total));
                    }
                }
                else
                {
                    footerDataHtml += string.Format(layout, "");
                }
            }

            // A trailing empty cell keeps the footer aligned with the Reason For Amendment column
            // when that column is present.
            if (item.TransData != null)
            {
                var hasReasonAmendment = item.TransData.Select("REASON_AMENDMENT is not null or REASON_AMENDMENT<>''");
                if (hasReasonAmendment.Length != 0)
                    footerDataHtml += "<td></td>";
            }

            mainLayout = string.Format(mainLayout, footerDataHtml);
            footerHtml.Append(mainLayout);

            viewBag.ClaimDetailFooter = footerHtml.ToString();
        }

        /// <summary>
        /// Only the first row's REASON_REJECTION is shown. An empty table gives an empty string, so
        /// nothing is added to the mail.
        /// </summary>
        protected string GetRejectReason(DataTable dt)
        {
            var html = new StringBuilder();

            if (dt.Rows.Count > 0)
            {
                html.Append("<br/><table>");
                html.Append("<tr class='red'>");
                html.Append("<td class='nowrap'>Reason For Rejection</td>");
                html.Append("<td>:</td>");
                html.Append("<td class='fill-parent'>" + WebUtility.HtmlEncode(dt.Rows[0]["REASON_REJECTION"].ToTrim()) + "</td>");
                html.Append("</tr>");
                html.Append("</table>");
            }

            return html.ToString();
        }

        private string GetStatus(ClaimItem item)
        {
            //approver group
            var employeeHandler = new EmployeeHandler(CredentialToken);
            // With no approval group configured, the group code stays empty. Otherwise the
            // employee field named by that group in EmpCodes supplies it.
            string empNo01 = "";
            if (!string.IsNullOrEmpty(this.ClaimToken.ApprovalGroup))
                empNo01 = employeeHandler.GetField(item.EmpNo, Lorrerex.Solution.Shared.Resource.EmpCodes[this.ClaimToken.ApprovalGroup]);

            var claimRoute = new Lorrerex.Solution.Claim.Business.Managers.Approval.ClaimRouteManager(this.CredentialToken, this.ClaimToken,
                new Lorrerex.Solution.Shared.Managers.Approval.RouteItem
                {
                    Role = item.Role,
                    TransId = item.Id,
                    EmpNo = item.EmpNo,
                    Category = item.ClaimCode,
                    FlowType = item.IsTravelRequest ? "travelrequest" : "claim",
                    GroupCode = empNo01,
                    Global = ClaimToken.GlobalFlow == "1"
                });

            var status = string.Empty;
            // Rejection is checked before approval, and approval before pending. If none applies,
            // the status is an empty string.
            if (claimRoute.IsRejected())
                status = "Rejected";
            else if (claimRoute.IsApproved())
                status = "Approved";
            else if (claimRoute.IsPending())
                status = "Pending For Level " + claimRoute.PendingLevel;

            return status;
        }

        private string GetApproverName(string supNo)
        {
            var employeeHandler = new EmployeeHandler(CredentialToken);
            var empName = employeeHandler.GetField(supNo, "EMP_NAME");
            // The approver is shown as the name followed by the number in brackets; for example,
            // supNo S001 gives "NAME [S001]".
            return empName + " [" + supNo + "]";
        }
    }
}

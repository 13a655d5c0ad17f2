/*
 * Builds the read-only travel expense table shown under a claim and provides small helpers used
 * when claims are submitted. LoadTravelFooter reads the travel expense template and writes a
 * header row from it. It expands the travel setup rows through GetTravelExpenseData, pairs each
 * expanded row with a transaction detail row, and renders every visible column as a label, a
 * dropdown description, an attachment link or a value formatted by FormatControlText. The totals
 * written to the page are sums of EMPLOYER_AMOUNT rounded to two decimals. The other methods ask
 * the trans and business logic managers for record IDs, existence checks and payroll settings, or
 * pick a redirect page.
 */
using System;
using System.Linq;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Collections.Generic;
using Lorrerex.Misc;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Misc.Utils;
using Lorrerex.Solution.Claim.Core.Tokens;
using Lorrerex.Solution.Claim.Core.Utils;
using Lorrerex.Solution.Claim.Core.Items;
using static Lorrerex.Solution.Claim.Core.Resource;
using Lorrerex.Solution.Claim.Business.Handlers;
using Lorrerex.Solution.Claim.Business.Managers;
using Lorrerex.Solution.Claim.Web.Base.Core.Utils;

namespace Lorrerex.Solution.Claim.Web.Base.Core
{
    public class BaseSubmitHelper : BaseManager
    {
        public BaseSubmitHelper(CredentialToken credentialToken)
            : base(credentialToken)
        {
        }

        public BaseSubmitHelper(CredentialToken credentialToken, ClaimToken claimToken)
            : base(credentialToken, claimToken)
        {
        }

        /// <summary>
        /// Adds the table to placeHolder only when the travel expense template has rows, so an
        /// empty or missing template leaves the page unchanged, including the totals.
        /// </summary>
        public void LoadTravelFooter(Label lblTotal, HiddenField hidTotal, DataTable dtTravelSetupData, PlaceHolder placeHolder, string transNo)
        {
            var dtTemplate = TemplateUtil.GetTemplateTable(this.ClaimToken.TravelExpenseTemplateName);

            if (dtTemplate != null && dtTemplate.Rows.Count > 0)
            {
                var tbFooter = new HtmlTable();

                // Format Html table
                WebUtil.FormatHtmlTable(tbFooter, "HtmlTable");

                // Only template rows with ViewFolder set to True become columns. The same view
                // feeds the header, the dropdown and file upload column lookups, and dtHideFields.
                var drView = new DataView(dtTemplate) { RowFilter = "ViewFolder='True'" };
                if (drView.Count > 0)
                {
                    var tRow = new HtmlTableRow();
                    tRow.Attributes.Add("class", "test2");
                    for (var i = 0; i < drView.Count; i++)
                    {
                        var tCell = new HtmlTableCell() { Align = "center", InnerText = drView[i]["HeaderText"].ToTrim() };
                        tRow.Cells.Add(tCell);
                    }
                    tbFooter.Rows.Add(tRow);
                }

                var mTemplateManager = new TemplateManager(this.CredentialToken, this.ClaimToken);
                var mDropGroup = mTemplateManager.GetDropDownColumn(drView);
                // Row j of dtHideFields describes column j of each body row, through
                // mControlProperties[j] below.
                var dtHideFields = drView.ToTable();
                var mFileUpload = mTemplateManager.GetFileUploadColumn(drView);

                #region 初始化数据

                var mBusiness = new TravelTransDetailHandler(base.CredentialToken);
                var dtData = mBusiness.Get(null, transNo, "", this.ClaimToken.TravelRequestCode);
                var mManager = new DropDownListManager(this.CredentialToken, this.ClaimToken);
                var mDropSub = mManager.GetCategory("SUB", null, null);
                var drvData = new DataView(dtData);

                #region 费用明细序列

                // Each expanded expense row carries its SUB_CLAIM code, which decides both the
                // sub-claim description and the detail row it is paired with.
                var drvExpense = new DataView(GetTravelExpenseData(dtTravelSetupData, dtData));

                // Pairs each expense row with the detail row it was expanded from.
                var mDetailRows = new List<DataRow>();
                // Counts how many expense rows of each code have been seen so far, so the n-th row
                // with code A takes the n-th detail row whose SUBCODE is A. The modulo wraps when
                // a code was expanded more than once. Example: setup rows A, B, A with two A
                // details D1 and D2 expand to four A rows, which get D1, D2, D1, D2.
                var mSubIndex = new Dictionary<string, int>();
                for (var k = 0; k < drvExpense.Count; k++)
                {
                    var code = drvExpense[k]["SUB_CLAIM"].ToTrim();
                    // Single quotes are doubled so the code can sit inside the RowFilter string
                    // literal.
                    var matches = new DataView(dtData) { RowFilter = "SUBCODE ='" + code.Replace("'", "''") + "'" };
                    int n;
                    mSubIndex.TryGetValue(code, out n);
                    mDetailRows.Add(matches[n % matches.Count].Row);
                    mSubIndex[code] = n + 1;
                }

                #endregion
                #endregion

                #region 显示查看界面的费用明细

                if (drvExpense.Count > 0)
                {
                    for (var i = 0; i < drvExpense.Count; i++)
                    {
                        var tRow = new HtmlTableRow();
                        // Odd rows get test3 and even rows get test4, giving alternating styles.
                        tRow.Attributes.Add("class", i % 2 == 1 ? "test3" : "test4");

                        var mControlProperties = dtHideFields.ToCollection<ControlPropertiesItem>().ToList();
                        for (var j = 0; j < dtHideFields.Rows.Count; j++)
                        {
                            // Columns marked not visible produce no cell, so a body row can have
                            // fewer cells than the template has rows.
                            if (!mControlProperties[j].Visible) continue;

                            var tCell = new HtmlTableCell() { Align = "center" };
                            var subCode = drvExpense[i]["SUB_CLAIM"].ToTrim();
                            var subDesc = DataUtil.GetCodeDesc(mDropSub, subCode);

                            // Expense-type columns show the sub-claim description looked up from
                            // the SUB category, not a value from the detail row.
                            if (AppUtil.IsExpense(mControlProperties[j].FieldType))
                            {
                                var lbl = new Label
                                {
                                    ID = subCode + "_" + mControlProperties[j].FieldName + "_" + AppUtil.ReturnRandomNum(0, 999) + "_" + i + "_" + j,
                                    Text = HttpUtility.HtmlEncode(subDesc)
                                };

                                tCell.Controls.Add(lbl);
                                tRow.Cells.Add(tCell);
                            }
                            else
                            {
                                var category = mControlProperties[j].Category;
                                var fieldName = mControlProperties[j].FieldName;
                                var lbl = new Label { CssClass = "" };

                                if (mDropGroup != null && mDropGroup.Contains(fieldName))
                                {
                                    // Loads the code list for this column's category and shows the
                                    // DESC of the entry whose CODE equals the detail value. If no
                                    // entry matches, the label stays empty.
                                    var dv = mManager.Get(category, null, null);
                                    // The value is read from the detail row paired with expense
                                    // row i. Single quotes are doubled so the value can sit
                                    // inside the RowFilter string literal.
                                    dv.RowFilter = "CODE = '" + mDetailRows[i][fieldName].ToTrim().Replace("'", "''") + "'";
                                    if (dv.Count > 0) lbl.Text = HttpUtility.HtmlEncode(dv[0].Row["DESC"].ToTrim());
                                }
                                else if (mFileUpload != null && mFileUpload.Contains(fieldName))
                                {
                                    // Quotes in the file name become %27. The string "attach="
                                    // plus the name is AES encrypted and attribute-encoded into
                                    // the Attach.aspx query, while the link text shows the
                                    // HTML-encoded name.
                                    string text = mDetailRows[i][fieldName].ToTrim().Replace("'", "%27");
                                    lbl.Text = "<a href='Attach.aspx?" + HttpUtility.HtmlAttributeEncode(EncryptUtil.AesEncrypt("attach=" + text)) + "' target=_blank>" + HttpUtility.HtmlEncode(text) + "</a>";
                                }
                                else
                                {
                                    // Any other field is formatted by FormatControlText, using the
                                    // claim's exchange rate decimal places.
                                    lbl.Text = HttpUtility.HtmlEncode(FormatControlText(fieldName, mDetailRows[i][fieldName].ToString(), mControlProperties[j], this.ClaimToken.ExgRateDecimalPoint));
                                }

                                tCell.Controls.Add(lbl);
                                tRow.Cells.Add(tCell);
                            }
                        }

                        tbFooter.Rows.Add(tRow);
                    }
                }

                #endregion

                placeHolder.Controls.Add(tbFooter);

                // The total covers every detail row of the transaction, not only the rows rendered
                // above. Example: 1234.5 is shown as "1,234.50".
                if (lblTotal != null && hidTotal != null)
                {
                    var total = dtData.Rows.Cast<DataRow>().Sum(dr => dr["EMPLOYER_AMOUNT"].ToDouble());
                    lblTotal.Text = Math.Round(total, 2).ToString("#,##0.00");
                    hidTotal.Value = Math.Round(total, 2).ToString("#,##0.00");
                }
            }
        }

        /// <summary>
        /// Sums EMPLOYER_AMOUNT over the rows that GetTrans returns for these record IDs and writes
        /// it in the same "#,##0.00" form.
        /// </summary>
        public void GetTotalClaimableAmount(HiddenField hidTotal, string transNo, List<string> recordIds, bool isTravelRequest, bool isTravelExpense)
        {
            var mTransBusiness = new TransManager(base.CredentialToken);
            var dtData = mTransBusiness.GetTrans(transNo, recordIds, isTravelRequest, isTravelExpense);
            var total = dtData.Rows.Cast<DataRow>().Sum(dr => dr["EMPLOYER_AMOUNT"].ToDouble());

            hidTotal.Value = Math.Round(total, 2).ToString("#,##0.00");
        }

        public void ManageFooterUserControl(string uniqueKey, string transNo, string role, Panel pnlFooterUserControl)
        {
        }

        /// <summary>
        /// 查看出差申请的时候，获取新的费用明细列表
        /// </summary>
        /// <param name="dtTravelExpense">费用计算表</param>
        /// <param name="dtData">交易日明细表</param>
        /// <returns></returns>
        public DataTable GetTravelExpenseData(DataTable dtTravelExpense, DataTable dtData) {
            // Clone copies only the schema, so the result starts empty with the setup table's
            // columns.
            var dtSource = dtTravelExpense.Clone();
            if (dtTravelExpense.Rows.Count > 0) {
                var newSubClaim = string.Empty;
                foreach (DataRow dr in dtTravelExpense.Rows) {
                    // newSubClaim holds only the last code handled, so only consecutive rows with
                    // the same SUB_CLAIM are skipped. Equal codes that are not adjacent are
                    // expanded again.
                    if (newSubClaim.EqualsIngoreCase(dr["SUB_CLAIM"].ToTrim())) {
                        continue;
                    }

                    newSubClaim = dr["SUB_CLAIM"].ToTrim();
                    var drv = new DataView(dtData) { RowFilter = "SUBCODE ='" + newSubClaim.Replace("'", "''") + "'" };
                    if (drv.Count > 0) {
                        // One copy of the setup row is added for each detail row with that
                        // SUBCODE. A code with no detail rows adds nothing.
                        for (var i = 0; i < drv.Count; i++) {
                            var dataRow = dtSource.NewRow();
                            dataRow.ItemArray = dr.ItemArray;
                            // The first copy keeps the setup row's ID. Later copies take the nine
                            // characters of REC_ID that start at index 6, converted with ToInt.
                            // Substring throws if REC_ID is shorter than 15 characters.
                            if (i > 0) dataRow["ID"] = drv[i].Row["REC_ID"].ToString().Substring(6, 9).ToInt();

                            dtSource.Rows.Add(dataRow);
                        }
                    }
                }

                return dtSource;
            }

            // The result is null only when the setup table has no rows. Otherwise it is a table,
            // which may have no rows.
            return null;
        }

        public List<string> GetRecordIdToSubmit(string transNo, string status, bool isTravelRequest)
        {
            var mTransBusiness = new TransManager(base.CredentialToken, base.ClaimToken);
            // The query is limited to the given transaction number, status and the travel request
            // flag.
            var item = new TransQueryItem
            {
                TransNo = transNo,
                Status = status,
                IsTravelRequest = isTravelRequest
            };

            return mTransBusiness.GetDraftClaimRecordId(item);
        }

        public string GetRedirectToUrl(bool isTravelRequest, bool isTravelExpense)
        {
            // The travel expense flag wins when both flags are set.
            if (isTravelExpense) return "TravelExpenseView.aspx";
            if (isTravelRequest) return "TravelRequestView.aspx";
            return "ClaimView.aspx";
        }

        public bool IsRecordNotExists(string transNo, string recordId)
        {
            var mTransBusiness = new TransManager(base.CredentialToken, base.ClaimToken);
            // Returns true only when neither the transaction number nor the record ID is found.
            return !mTransBusiness.IsTransNoExist(transNo) && !mTransBusiness.IsRecordIdExist(recordId);
        }

        public bool IsTransferToPayroll(string benefitScheme, string claimCode)
        {
            var bzManager = new BusinessLogicManager(this.CredentialToken);
            var table = bzManager.GetAllSettingKey(benefitScheme, claimCode);
            if (table != null && table.Rows.Count > 0)
            {
                // Reads SETTINGVALUE from the first row whose SETTINGKEY is 1. With no table, no
                // rows or no such key, the method returns true.
                var dataView = new DataView(table) { RowFilter = "SETTINGKEY=1" };
                if (dataView.Count > 0)
                    return dataView[0].Row["SETTINGVALUE"].ToBoolean();
            }

            return true;
        }

        public string FormatRecordId(List<string> recordIds)
        {
            // Each ID is trimmed and followed by "@". Example: ["a ", "b"] gives "a@b@", and an
            // empty list gives "".
            return recordIds.Aggregate(string.Empty, (current, id) => current + (id.Trim() + "@"));
        }

        public string FormatControlText(string field, object objValue, ControlPropertiesItem ctrlPty, int decimalPoint)
        {
            // The checks run in order: exchange rate, then currency, then date, then checkbox, and
            // finally the trimmed value. An empty field name gives "".
            if (!string.IsNullOrEmpty(field))
            {
                if (TemplateUtil.IsExchangeRateField(field))
                {
                    return FormatUtil.GetDoubleFormat(objValue.ToString(), "EXCHANGE_RATE", decimalPoint);
                }

                if (TemplateUtil.IsCurrencyField(field))
                {
                    return FormatUtil.GetDoubleFormat(objValue.ToString(), "");
                }

                if (TemplateUtil.IsDateField(field))
                {
                    // A date that converts to DateTime.MinValue is not formatted as a date. It
                    // falls through to the checkbox check and then to the trimmed text.
                    if (objValue.ToDateTime() != DateTime.MinValue)
                        return FormatUtil.GetDateTimeFormat(objValue.ToDateTime());
                }

                if (ctrlPty.Type == ControlMode.CHK)
                {
                    // Shows "Yes" only when the value is non-empty and ToBoolean gives true.
                    // Otherwise it shows "No".
                    return !string.IsNullOrEmpty(objValue.ToString()) && objValue.ToBoolean() ? "Yes" : "No";
                }

                return objValue.ToTrim();
            }

            return string.Empty;
        }
    }
}

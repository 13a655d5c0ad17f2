/*
 * Lets a user choose how the outstanding excess on a claim is offset against up to three deduction
 * balances, labelled LDS, FLEXI and FLEXI_SPECIAL, and hands that choice back to the parent page
 * that opened it in a fancybox. On first load Page_Load reads the claim and entitlement rows for
 * the trans_no and empno request parameters and writes the outstanding amount and each balance
 * into labels. Along the way GetBalance records in ViewState each deduction code it finds in the
 * entitlement table. ManageOptions then runs on every load and uses those labels and recorded
 * codes to decide which radio options to build. btnProceed_Click turns the chosen option into an
 * ampersand-joined argument string and registers script that passes it to the parent and submits
 * it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.Controls;
using Lorrerex.eSolution.eClaim.Core;
using Lorrerex.eSolution.eClaim.Data;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.eClaim.Business;

namespace Lorrerex.eSolution.eClaim
{
    using Lorrerex.eSolution.eClaim.Core;
    public partial class RGS_OFFSET : FrontEndBasePage
    {
        #region Privates
        /// <summary>
        /// Type keys passed to GetBalance and ManageViewStateCode to pick which session deduction
        /// code and ViewState slot apply; LdsType is also compared with the type request parameter.
        /// </summary>
        private const string LdsType = "LDS";
        private const string FlexiType = "FLEXI";
        private const string FlexiSpecialType = "FLEXI_SPECIAL";
        #endregion

        #region Const
        /// <summary>
        /// ViewState keys under which the deduction code found in the entitlement table is kept for
        /// each type, so the codes survive postbacks.
        /// </summary>
        private const string VsLdsCode = "vsLdsCode";
        private const string VsFlexiCode = "vsFlexiCode";
        private const string VsFlexiSpecialCode = "vsFlexiSpecialCode";
        /// <summary>
        /// Radio value for the options that decline any offset; when it is chosen btnProceed_Click
        /// sends no total and no amounts.
        /// </summary>
        private const string NoneValue = "NONE";
        #endregion

        #region Public
        #region BindProperties
        /// <summary>
        /// Deduction code recorded for the LDS type, or an empty string when GetBalance never found
        /// that code in the entitlement table.
        /// </summary>
        public string LdsCode
        {
            get
            {
                if (ViewState[VsLdsCode] == null)
                {
                    return "";
                }
                else
                {
                    return ViewState[VsLdsCode].ToString();
                }
            }
        }

        /// <summary>
        /// Same pattern as LdsCode, for the FLEXI slot.
        /// </summary>
        public string FlexiCode
        {
            get
            {
                if (ViewState[VsFlexiCode] == null)
                {
                    return "";
                }
                else
                {
                    return ViewState[VsFlexiCode].ToString();
                }
            }
        }

        /// <summary>
        /// Same pattern as LdsCode, for the FLEXI_SPECIAL slot.
        /// </summary>
        public string FlexiSpecialCode
        {
            get
            {
                if (ViewState[VsFlexiSpecialCode] == null)
                {
                    return "";
                }
                else
                {
                    return ViewState[VsFlexiSpecialCode].ToString();
                }
            }
        }
        #endregion

        #region Events
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!this.IsPostBack)
            {
                SetLabelExcess();
                // The claim lookup needs trans_no and the entitlement lookup needs empno, so
                // without both the labels keep their markup values and ManageOptions works from
                // those.
                if (Request.Params["trans_no"] != null && Request.Params["empno"] != null)
                {
                    OpenDB();
                    DataTable dtClaimData = GetClaimData(ref DbConn);
                    if (dtClaimData != null && dtClaimData.Rows.Count > 0)
                    {
                        // The entitlement is read as of the medical date of row 0 as returned by
                        // the query, before the sort below.
                        DataTable dtEntitlement = GetEntitlement(ref DbConn, dtClaimData.Rows[0]["MEDICAL_DATE"].ToString().Trim());
                        // Sorting by DATE_SERIALNUM descending makes row 0 the latest entry, which
                        // then supplies the outstanding amount and the medical date used for the
                        // balances.
                        dtClaimData.DefaultView.Sort = "DATE_SERIALNUM DESC";
                        dtClaimData = dtClaimData.DefaultView.ToTable();
                        // The outstanding excess is what the employer did not pay, e.g. CURRENCY1
                        // 120 and EMPLOYER_AMOUNT 80 give 40.00.
                        double total = dtClaimData.Rows[0]["CURRENCY1"].ToDouble() - dtClaimData.Rows[0]["EMPLOYER_AMOUNT"].ToDouble();
                        lblOutstandingAmt.Text = string.Format("{0:0.00}", total);
                        // Each balance call also records its code in ViewState and may hide its
                        // row, and ManageOptions depends on both effects.
                        lblLdsBalance.Text = GetBalance(ref DbConn, dtEntitlement, LdsType, dtClaimData.Rows[0]["MEDICAL_DATE"].ToString().Trim());
                        lblFlexiBalance.Text = GetBalance(ref DbConn, dtEntitlement, FlexiType, dtClaimData.Rows[0]["MEDICAL_DATE"].ToString().Trim());
                        lblFlexiSpecialBalance.Text = GetBalance(ref DbConn, dtEntitlement, FlexiSpecialType, dtClaimData.Rows[0]["MEDICAL_DATE"].ToString().Trim());
                    }
                    CloseDB();
                }
            }

            // Runs on postbacks as well, reading the label texts and ViewState codes restored from
            // the first load.
            ManageOptions();
        }

        protected void btnProceed_Click(object sender, EventArgs e)
        {
            // A missing choice is only rejected while the no-offset row is hidden; when that row
            // shows, the click goes on with an empty selected value.
            if (rblOffset.SelectedIndex < 0 && !trOffsetNone.Visible)
            {
                ScriptMgrMsgPrompt("Please choose an option from radio button list to proceed.", false, "");
                return;
            }

            StringBuilder jsArgument = new StringBuilder();
            string selectedValue = rblOffset.SelectedValue.Trim();
            // Any value other than NONE starts the argument with the outstanding total.
            if (!selectedValue.EqualsIgnoreCase(NoneValue))
            {
                jsArgument.Append("&total=" + lblOutstandingAmt.Text);
                // A semicolon marks a combined option from GenerateTwoOptions or
                // GenerateThreeOptions, and its codes are applied in the order listed.
                if (selectedValue.Contains(";"))
                {
                    jsArgument.Append("&dedcode=" + selectedValue);
                    string[] caseNo = selectedValue.Split(';');
                    if (caseNo != null && caseNo.Length > 0)
                    {
                        // Walks the codes, subtracting each balance from what is left and stopping
                        // once nothing remains. With total 100 and balances LDS 30, FLEXI 50,
                        // FLEXI_SPECIAL 40: LDS sends 30 and leaves 70, FLEXI sends 50 and leaves
                        // 20, FLEXI_SPECIAL sends 20 and leaves -20.
                        double remainingAmtP3 = lblOutstandingAmt.Text.ToDouble();
                        for (int i = 0; i < caseNo.Length; i++)
                        {
                            if (remainingAmtP3 <= 0)
                            {
                                break;
                            }

                            if (LdsCode.EqualsIgnoreCase(caseNo[i]))
                            {
                                // LDS is sent at its full balance with no cap; combined options
                                // are only built when the LDS balance is below the total.
                                jsArgument.Append("&" + LdsCode + "_amt=" + lblLdsBalance.Text.ToDouble());
                                remainingAmtP3 -= lblLdsBalance.Text.ToDouble();
                            }
                            else if (FlexiCode.EqualsIgnoreCase(caseNo[i]))
                            {
                                // FLEXI sends the lesser of its balance and what is left, but its
                                // full balance is still subtracted, so the remainder can go
                                // negative and end the loop.
                                if (lblFlexiBalance.Text.ToDouble() >= remainingAmtP3)
                                {
                                    jsArgument.Append("&" + FlexiCode + "_amt=" + remainingAmtP3);
                                }
                                else
                                {
                                    jsArgument.Append("&" + FlexiCode + "_amt=" + lblFlexiBalance.Text.ToDouble());
                                }
                                remainingAmtP3 -= lblFlexiBalance.Text.ToDouble();
                            }
                            else if (FlexiSpecialCode.EqualsIgnoreCase(caseNo[i]))
                            {
                                // FLEXI_SPECIAL follows the same capping rule as FLEXI.
                                if (lblFlexiSpecialBalance.Text.ToDouble() >= remainingAmtP3)
                                {
                                    jsArgument.Append("&" + FlexiSpecialCode + "_amt=" + remainingAmtP3);
                                }
                                else
                                {
                                    jsArgument.Append("&" + FlexiSpecialCode + "_amt=" + lblFlexiSpecialBalance.Text.ToDouble());
                                }
                                remainingAmtP3 -= lblFlexiSpecialBalance.Text.ToDouble();
                            }
                        }
                    }
                }
                else if (FlexiCode.EqualsIgnoreCase(selectedValue)) 
                {
                    jsArgument.Append("&dedcode=" + FlexiCode);
                    var flexi_amt = (lblFlexiBalance.Text.ToDouble() > lblOutstandingAmt.Text.ToDouble()) ? lblOutstandingAmt.Text : lblFlexiBalance.Text;
                    jsArgument.Append("&" + FlexiCode + "_amt=" + flexi_amt);
                }
                else if (FlexiSpecialCode.EqualsIgnoreCase(selectedValue))
                {
                    jsArgument.Append("&dedcode=" + FlexiSpecialCode);
                    var flexi_special_amt = (lblFlexiSpecialBalance.Text.ToDouble() > lblOutstandingAmt.Text.ToDouble()) ? lblOutstandingAmt.Text : lblFlexiSpecialBalance.Text;
                    jsArgument.Append("&" + FlexiSpecialCode + "_amt=" + flexi_special_amt);
                }
                else if (LdsCode.EqualsIgnoreCase(selectedValue))
                {
                    jsArgument.Append("&dedcode=" + LdsCode);
                    var lds_amt = (lblLdsBalance.Text.ToDouble() > lblOutstandingAmt.Text.ToDouble()) ? lblOutstandingAmt.Text : lblLdsBalance.Text;
                    jsArgument.Append("&" + LdsCode + "_amt=" + lds_amt);
                }
            }

            // Appended to every argument, including the NONE case and the empty selection.
            jsArgument.Append("&canceledit");
            // Runs in the parent window: closes the fancybox holding this page, passes the
            // argument to the parent's setValue and then submits the parent form.
            string script = @"parent.$.fancybox.close();
                                  parent.setValue('" + jsArgument + @"');
                                  parent.SubmitForm(); ";

            ScriptManager.RegisterStartupScript(Page, typeof(Page), "CloseFancy", script, true);
        }
        #endregion

        #region GetProperties
        /// <summary>
        /// Loads the claim rows for the trimmed trans_no as a non-travel claim; the caller must
        /// already have opened the connection passed by ref.
        /// </summary>
        public DataTable GetClaimData(ref DbConnect dbConn)
        {
            ClaimCardAdapter clmCardAdpt = new ClaimCardAdapter();
            ClaimCardAdapter.Parameter inParam = new ClaimCardAdapter.Parameter();
            inParam.Query.TransNo = Request.Params["trans_no"].Trim();
            inParam.Query.IsTravelRequest = false;
            return clmCardAdpt.GetClaimData(ref dbConn, inParam);
        }

        /// <summary>
        /// Reads year-to-date entitlement for the empno parameter as of the given medical date,
        /// with the yearly, adjustment, proration and financial-year switches taken from session.
        /// </summary>
        public DataTable GetEntitlement(ref DbConnect dbConn, string sMedicalDate)
        {
            YtdEntitlementAdapter entitlementAdapter = new YtdEntitlementAdapter();
            YtdEntitlementAdapter.Parameter param = new YtdEntitlementAdapter.Parameter();
            param.Query.EmpNo = Request.Params["empno"];
            param.Query.LoginDate = sMedicalDate.ToDateTime();
            param.Query.IsEnabledEmpYearlyEntitlement = EClaimSession.EmpYearlyEntitlement;
            param.Query.IsEnableEntitlementAdjustment = EClaimSession.EnableEntitlementAdjustment;
            param.Query.IsShowCurrentMonthTaken = EClaimSession.ShowCurrentMonthTaken;
            param.Query.CompanyName = LoginSession.Company;
            param.Query.EnableProrateYearlyEnt = EClaimSession.ProratedYearlyEnt;
            param.Query.FinancialYearStartMonth = EClaimSession.FinancialYearStartMonth;
            return entitlementAdapter.GetEntitlement(ref dbConn, param);
        }

        /// <summary>
        /// Returns the remaining balance of the type's deduction code as formatted text, never
        /// below zero. It builds a claim card processor for the transaction so that the amount
        /// already claimed can be worked out, then subtracts that amount from the code's
        /// entitlement.
        /// </summary>
        public string GetBalance(ref DbConnect dbConn, DataTable dtEntitlement, string sType, string sMedicalDate)
        {
            bool isDisabled = false;
            List<string> sCodeLists = new List<string>();
            switch (sType)
            {
                case FlexiType:
                    sCodeLists.Add(EClaimSession.RgsFlexiDeductionCode);
                    break;
                case FlexiSpecialType:
                    sCodeLists.Add(EClaimSession.RgsFlexiSpecialDeductionCode);
                    break;
                case LdsType:
                    // When the excess itself is of type LDS, the LDS balance is forced to zero and
                    // its row hidden.
                    if (Request.Params["type"].EqualsIgnoreCase(LdsType))
                    {
                        isDisabled = true;
                    }
                    sCodeLists.Add(EClaimSession.RgsLdsDeductionCode);
                    break;
            }

            ClaimDataProvider clmDataProvider = new ClaimDataProvider();
            ClaimCardBatchItem clmCardBatchItem = clmDataProvider.GetClaimCardBatch(ref dbConn, Request.Params["trans_no"], "", false, false);
            // The processor implementation is chosen from the namespace of ClaimDataProvider and
            // the process method of the batch's first claim card, so the batch must hold at least
            // one card.
            IClaimCardProcess clmCardProcesser = Provider<IClaimCardProcess>.Provide(
                clmDataProvider.GetType().Namespace, clmCardBatchItem.ClaimCards.First().ClaimCodeInfo.Process_Method);
            clmCardProcesser.IsTravelRequest = false;
            clmCardProcesser.IsTravelRequestDetail = false;
            clmCardProcesser.IsReSubmitEvent = true;

            clmDataProvider.ValueBind(clmCardProcesser);
            clmCardProcesser.LoginDate = sMedicalDate.ToDateTime();
            ClaimCalculation clmCalculation = new ClaimCalculation { ClmCardProcessor = clmCardProcesser };

            ClaimDataAdapter clmDataAdpt = new ClaimDataAdapter();
            ClmMiscHelperAdapter clmMiscHelperAdpt = new ClmMiscHelperAdapter();
            string empNo = Request.Params["empno"];
            // The list holds one code, and the return inside the loop means the first code found
            // decides the result.
            foreach (string sCode in sCodeLists)
            {
                DataView dv = new DataView(dtEntitlement);
                // Only codes present in the entitlement table get a balance; a missing code hides
                // its row and falls through to a zero balance.
                dv.RowFilter = "[Claim Code] = '" + sCode + "'";
                if (dv.Count > 0)
                {
                    if (!isDisabled)
                    {
                        // The helper lookup, given the session's IgnorePrefixCode value, is only
                        // consulted while the code is not already marked disabled.
                        isDisabled = clmMiscHelperAdpt.IsCodeDisabled(ref dbConn, sCode, EClaimSession.IgnorePrefixCode);
                    }
                    ClaimCodeItem clmCodeItem = clmDataAdpt.GetClaimCodeInfo(ref dbConn, sCode);
                    double total_entitlement = dv[0].Row["ENTITLEMENT"].ToDouble();
                    double total_claimed_amt = clmCalculation.GetAmountClaimForReprocess(ref dbConn, sMedicalDate.ToDateTime(), clmCodeItem.Method, empNo, sCode, "");
                    // The balance is entitlement minus the amount claimed so far, e.g. 500 - 420 =
                    // 80, and a disabled code reports 0 whatever the figures.
                    total_entitlement = total_entitlement - total_claimed_amt;
                    if (isDisabled)
                    {
                        total_entitlement = 0;
                    }

                    ManageDisabledCode(isDisabled, sCode);
                    // Recording the code here is what lets IsFlexiOnly and IsFlexiAndFlexiSpecial
                    // tell which types exist.
                    ManageViewStateCode(sType, sCode);
                    // A negative result such as 400 - 420 is shown as zero.
                    var outputVal = (total_entitlement > 0) ? total_entitlement : 0;
                    return DataFormat.GetDoubleFormat(outputVal.ToString());
                }
                ManageDisabledCode(true, sCode);
            }
            return DataFormat.GetDoubleFormat("0");
        }
        #endregion

        #region Managing Of Options
        /// <summary>
        /// Builds the radio options from the outstanding amount and the three balance labels. P1
        /// covers the case where LDS alone covers the total; otherwise the set of codes recorded in
        /// ViewState selects the FLEXI-only rules or the FLEXI-plus-special rules. If neither set
        /// applies, no option is added.
        /// </summary>
        public void ManageOptions()
        {
            var total = lblOutstandingAmt.Text.ToDouble();
            var balanceLDS = lblLdsBalance.Text.ToDouble();
            var balanceFlexibale = lblFlexiBalance.Text.ToDouble();
            var balanceFlexibleSpecial = lblFlexiSpecialBalance.Text.ToDouble();
            // With LDS 50 against a total of 40, only LDS and NONE are offered and both FLEXI rows
            // are hidden.
            if (lblLdsBalance.Text.ToDouble() >= lblOutstandingAmt.Text.ToDouble()) // P1
            {
                GenerateOneOption(new string[,] { { EClaimSession.RgsLdsCaption, LdsCode } });
                trFLEXI.Visible = false;
                trFLEXI_SPECIAL.Visible = false;
            }
            else if (IsFlexiOnly()) // P4
            {
                // No special code was recorded, so its row is hidden; both balances above zero
                // give the two-option set, and both at or below zero add no options.
                trFLEXI_SPECIAL.Visible = false;
                if (balanceFlexibale > 0 && balanceLDS <= 0)
                {
                    GenerateOneOption(new string[,] { { EClaimSession.RgsFlexiCaption, FlexiCode } });
                }
                else if (balanceLDS > 0 && balanceFlexibale <= 0)
                {
                    GenerateOneOption(new string[,] { { EClaimSession.RgsLdsCaption, LdsCode } });
                }
                else if (IsOffSetBoth()) // P3
                {
                    GenerateTwoOptions(new string[,] { { EClaimSession.RgsLdsCaption, LdsCode }, { EClaimSession.RgsFlexiCaption, FlexiCode } });
                }
            }
            else if (IsFlexiAndFlexiSpecial())
            {
                // Rules 1 to 7 are tried in order and the first match wins. Rule 1: LDS 30 and
                // FLEXI 20 against a total of 40 cover it, so FLEXI_SPECIAL is hidden and only LDS
                // and FLEXI are offered.
                if (balanceLDS > 0 && (balanceLDS + balanceFlexibale) >= total) // 1.
                {
                    trFLEXI_SPECIAL.Visible = false; // (FLEXI) Flexi Special cannot be offset when LDS >0 or Flexible > 0 
                    GenerateTwoOptions(new string[,] { { EClaimSession.RgsLdsCaption, LdsCode }, { EClaimSession.RgsFlexiCaption, FlexiCode } });
                }
                else if (balanceLDS <= 0 && balanceFlexibale >= total) // 2.
                {
                    trFLEXI_SPECIAL.Visible = false; // (FLEXI) Flexi Special cannot be offset when LDS >0 or Flexible > 0 
                    GenerateOneOption(new string[,] { { EClaimSession.RgsFlexiCaption, FlexiCode } });
                }
                else if (balanceLDS > 0 && balanceFlexibale > 0 && (balanceLDS + balanceFlexibale) < total) // 3.
                {
                    // Rule 3: LDS 30 and FLEXI 5 against a total of 40 fall short, so all three
                    // codes are offered in LDS, FLEXI, FLEXI_SPECIAL order.
                    GenerateThreeOptions(new string[,] { { EClaimSession.RgsLdsCaption, LdsCode }, { EClaimSession.RgsFlexiCaption, FlexiCode }, { EClaimSession.RgsFlexiSpecialCaption, FlexiSpecialCode } });
                }
                else if (balanceLDS > 0 && balanceFlexibale <= 0 && balanceFlexibleSpecial > 0 && (balanceLDS + balanceFlexibale) < total) // 4.
                {
                    GenerateTwoOptions(new string[,] { { EClaimSession.RgsLdsCaption, LdsCode }, { EClaimSession.RgsFlexiSpecialCaption, FlexiSpecialCode } });
                }
                else if (balanceLDS <= 0 && balanceFlexibale > 0 && (balanceLDS + balanceFlexibale) < total) // 5.
                {
                    GenerateTwoOptions(new string[,] { { EClaimSession.RgsFlexiCaption, FlexiCode }, { EClaimSession.RgsFlexiSpecialCaption, FlexiSpecialCode } });
                }
                else if (balanceLDS <= 0 && balanceFlexibale <= 0 && balanceFlexibleSpecial > 0) // 6.
                {
                    GenerateOneOption(new string[,] { { EClaimSession.RgsFlexiSpecialCaption, FlexiSpecialCode } });
                }
                else if (balanceLDS > 0 && balanceFlexibale <= 0 && balanceFlexibleSpecial <= 0) // 7.
                {
                    GenerateOneOption(new string[,] { { EClaimSession.RgsLdsCaption, LdsCode } });
                }
            }

            // The choose-option row shows when LDS or FLEXI has a balance; the offset-none row
            // shows only when all three are at or below zero, which also lets btnProceed_Click go
            // on with no choice.
            trChooseOption.Visible = balanceLDS > 0 || balanceFlexibale > 0; // display choose option if balance more than 0
            trOffsetNone.Visible = balanceLDS <= 0 && balanceFlexibale <= 0 && balanceFlexibleSpecial <= 0;
        }

        /// <summary>
        /// True when a FLEXI_SPECIAL code was recorded without a FLEXI code.
        /// </summary>
        public bool IsFlexiSpecialOnly()
        {
            return ViewState[VsFlexiSpecialCode] != null && ViewState[VsFlexiCode] == null;
        }

        /// <summary>
        /// True when a FLEXI code was recorded without a FLEXI_SPECIAL code.
        /// </summary>
        public bool IsFlexiOnly()
        {
            return ViewState[VsFlexiSpecialCode] == null && ViewState[VsFlexiCode] != null;
        }

        /// <summary>
        /// True when both FLEXI and FLEXI_SPECIAL codes were recorded.
        /// </summary>
        public bool IsFlexiAndFlexiSpecial()
        {
            return ViewState[VsFlexiSpecialCode] != null && ViewState[VsFlexiCode] != null;
        }

        /// <summary>
        /// Row 0 of strArray holds the caption, then the code; this adds a use option carrying that
        /// code and a NONE option.
        /// </summary>
        public void GenerateOneOption(string[,] strArray)
        {
            if (strArray != null)
            {
                string sLabel1 = "Use <u>{0}</u> to claim the excess.";
                sLabel1 = string.Format(sLabel1, strArray[0, 0]);
                string sLabel2 = "Will <b><u>not use</u></b> {0} to claim the excess.";
                sLabel2 = string.Format(sLabel2, strArray[0, 0]);

                rblOffset.Items.Add(new ListItem(sLabel1, strArray[0, 1]));
                rblOffset.Items.Add(new ListItem(sLabel2, NoneValue));
            }
        }

        /// <summary>
        /// Option values are the first code, both codes joined by a semicolon, and NONE;
        /// btnProceed_Click splits the joined value back into codes.
        /// </summary>
        public void GenerateTwoOptions(string[,] strArray)
        {
            if (strArray != null)
            {
                string sLabel1 = "Use only <u>{0}</u> to claim the excess.";
                sLabel1 = string.Format(sLabel1, strArray[0, 0]);
                string sLabel2 = "Use <u>both {0} and {1}</u> to claim the excess.";
                sLabel2 = string.Format(sLabel2, strArray[0, 0], strArray[1, 0]);
                string sLabel3 = "Will <b><u>not use</u></b> {0} and {1} to claim the excess.";
                sLabel3 = string.Format(sLabel3, strArray[0, 0], strArray[1, 0]);

                rblOffset.Items.Add(new ListItem(sLabel1, strArray[0, 1]));
                rblOffset.Items.Add(new ListItem(sLabel2, strArray[0, 1] + ";" + strArray[1, 1]));
                rblOffset.Items.Add(new ListItem(sLabel3, NoneValue));
            }
        }

        /// <summary>
        /// Adds cumulative options: the first code, the first two codes, all three joined by
        /// semicolons, and then NONE.
        /// </summary>
        public void GenerateThreeOptions(string[,] strArray)
        {
            if (strArray != null)
            {
                string sLabel1 = "Use only <u>{0}</u> to claim the excess.";
                sLabel1 = string.Format(sLabel1, strArray[0, 0]);
                string sLabel2 = "Use <u>{0} and {1}</u> to claim the excess.";
                sLabel2 = string.Format(sLabel2, strArray[0, 0], strArray[1, 0]);
                string sLabel3 = "Use <u>{0}, {1} and {2}</u> to claim the excess.";
                sLabel3 = string.Format(sLabel3, strArray[0, 0], strArray[1, 0], strArray[2, 0]);
                string sLabel4 = "Will <b><u>not use</u></b> {0}, {1} and {2} to claim the excess.";
                sLabel4 = string.Format(sLabel4, strArray[0, 0], strArray[1, 0], strArray[2, 0]);

                rblOffset.Items.Add(new ListItem(sLabel1, strArray[0, 1]));
                rblOffset.Items.Add(new ListItem(sLabel2, strArray[0, 1] + ";" + strArray[1, 1]));
                rblOffset.Items.Add(new ListItem(sLabel3, strArray[0, 1] + ";" + strArray[1, 1] + ";" + strArray[2, 1]));
                rblOffset.Items.Add(new ListItem(sLabel4, NoneValue));
            }
        }
        #endregion

        #region Accessories
        /// <summary>
        /// Hides the table row whose id is "tr" followed by the given value; GetBalance passes the
        /// deduction code, so nothing is hidden when no control has that id.
        /// </summary>
        private void ManageDisabledCode(bool isDisabled, string sType)
        {
            if (isDisabled)
            {
                HtmlTableRow htmlTr = Page.FindControl("tr" + sType) as HtmlTableRow;
                if (htmlTr != null)
                {
                    htmlTr.Visible = false;
                }
            }
        }

        /// <summary>
        /// Maps a type key to its ViewState slot and stores the code there; unknown types store
        /// nothing.
        /// </summary>
        public void ManageViewStateCode(string sType, string sCode)
        {
            switch (sType)
            {
                case FlexiType:
                    AddToViewState(VsFlexiCode, sCode);
                    break;
                case FlexiSpecialType:
                    AddToViewState(VsFlexiSpecialCode, sCode);
                    break;
                case LdsType:
                    AddToViewState(VsLdsCode, sCode);
                    break;
            }
        }

        /// <summary>
        /// Keeps the first value stored under a key, so later calls for the same key leave it
        /// unchanged.
        /// </summary>
        public void AddToViewState(string sName, string sValue)
        {
            if (ViewState[sName] == null)
            {
                ViewState.Add(sName, sValue);
            }
        }

        /// <summary>
        /// True when LDS is above zero but below the outstanding amount and FLEXI is above zero.
        /// </summary>
        public bool IsOffSetBoth()
        {
            return (lblLdsBalance.Text.ToDouble() < lblOutstandingAmt.Text.ToDouble() &&
                  lblLdsBalance.Text.ToDouble() > 0 && lblFlexiBalance.Text.ToDouble() > 0 &&
                  lblLdsBalance.Text.ToDouble() >= 0);
        }

        /// <summary>
        /// True when LDS is above zero but below the outstanding amount and FLEXI_SPECIAL is above
        /// zero.
        /// </summary>
        public bool IsFlexiSpecialOffSetBoth()
        {
            return (lblLdsBalance.Text.ToDouble() < lblOutstandingAmt.Text.ToDouble() &&
                  lblLdsBalance.Text.ToDouble() > 0 && lblFlexiSpecialBalance.Text.ToDouble() > 0 &&
                  lblLdsBalance.Text.ToDouble() >= 0);
        }

        /// <summary>
        /// Sets the excess type caption from the upper-cased type parameter; values other than LDS
        /// and CPST leave the label as it is.
        /// </summary>
        public void SetLabelExcess()
        {
            if (Request.Params["type"] != null)
            {
                var type = Request.Params["type"].ToUpper();
                switch (type)
                {
                    case LdsType:
                        lblType.Text = EClaimSession.RgsLdsCaption;
                        break;
                    case "CPST":
                        lblType.Text = EClaimSession.RgsCpstCaption;
                        break;
                }
            }
        }
        #endregion

        #endregion

    }
}

/*
 * Checks and adjusts the money columns of every row in a claim DataView before the rows are saved
 * or approved. ValidateSubCode sends transport claim codes to TransportCal and all other codes to
 * DefaultCal. Both loop over the rows, look up the matching sub-claim setting, work out the
 * employer amount, cap it against earlier rows and stored amounts, and then run CheckEntitlement.
 * The employer amount comes from priced mileage bands, a formula, summed currency columns or
 * CURRENCY1. The flags on ClaimCardProcessor (approving, editing, draft, resubmit) decide whether
 * an over-limit amount is zeroed, rejected or recorded as excess, and ErrorMessage carries the
 * reason back when a method returns false. Results are written into the rows themselves, and
 * "earlier" always means a smaller REC_ID.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.IO;
using System.Reflection;

using Lorrerex.eSolution.Controls;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.eClaim.Core;
using Lorrerex.eSolution.eClaim.Data;

using Lorrerex.DataUtil;

namespace Lorrerex.eSolution.eClaim.Business
{
    /// <summary>
    /// Has no state besides its two properties. ClaimCardProcessor must be set before any
    /// validating method runs, because nearly every path reads its flags or settings or writes its
    /// ErrorMessage.
    /// </summary>
    public class Validation
    {
        /// <summary>
        /// Supplies the event flags (IsApprovingClaim, IsEditRecordEvent, IsSubmitDraftRecord,
        /// IsReSubmitEvent, IsApproverEdit), the period settings (FinancialYearStartMonth,
        /// BlockYearDateType), the mileage deduction settings and the exchange-rate decimals. It
        /// also receives ErrorMessage whenever a check fails.
        /// </summary>
        public IClaimCardProcess ClaimCardProcessor { get; set; }
        /// <summary>
        /// Read only by ReturnMilegeAmount. When this table is null or empty, a row with no
        /// positive CURRENCY3 distance (for templates other than CYVEMEX_TRANS) makes the mileage
        /// calculation return true straight away, leaving the row's amounts as they were.
        /// </summary>
        public DataTable DtSettingKey { get; set; }

        /// <summary>
        /// drValid only decides whether any check runs. The chosen calculation then walks every row
        /// of dvValid, not just drValid. A blank SUBCODE or MEDICAL_CODE on drValid means nothing
        /// is validated and the result is true. sClaimMethod is the claim-level method that is
        /// passed on to the entitlement check.
        /// </summary>
        public bool ValidateSubCode(ref DbConnect dbConn, ClaimCardItem claimCard, string sClaimMethod, DataRow drValid, DataView dvValid)
        {
            string sSubCode = drValid["SUBCODE"].ToString().Trim();
            string sClaimCode = drValid["MEDICAL_CODE"].ToString().Trim();

            if (!string.IsNullOrEmpty(sSubCode) && !string.IsNullOrEmpty(sClaimCode))
            {
                if (!claimCard.ClaimCodeInfo.Is_Transport_Claim)
                {
                    return DefaultCal(ref dbConn, sClaimMethod, claimCard.ClaimCodeInfo, dvValid, drValid);
                }
                return TransportCal(ref dbConn, sClaimMethod, claimCard.ClaimCodeInfo, dvValid, drValid);

            }

            return true;
        }

        /// <summary>
        /// For each row, a sub-claim with a formula has its distance priced through the mileage
        /// bands of the row's mode. A sub-claim without a formula but with a limit has its summed
        /// currency columns capped. A sub-claim with neither gets the formula stored under setting
        /// "27". Every row then goes through CheckEntitlement, and the first false result ends the
        /// loop with false.
        /// </summary>
        public bool TransportCal(ref DbConnect dbConn, string sClaimMethod, ClaimCodeItem itmClaimCode, DataView dvValid, DataRow drValid)
        {
            // The full sub-claim table is read once here and shared by all rows. GetSubClaim then
            // narrows it to one sub-claim for each row.
            DataTable dtAllSubClaim = new SubClaimAdapter().GetSubClaim(ref dbConn, null, null);

            double dEmployeramount = 0;
            double dReturnAmount = 0;
            for (int i = 0; i < dvValid.Count; i++)
            {
                double dAmount = 0;
                double dRecAmount = 0;

                // The mode column is STRING1 when the view has one, otherwise SUBCODE. The choice
                // is stored in TransportModeField.ModeField, which ReturnMilegeAmount reads back,
                // so it has to be set before GetAmountBasedOnMethod runs for the row.
                TransportModeField.ModeField = dvValid.Table.Columns.Contains("STRING1") ? "STRING1" : "SUBCODE";

                string sMode = TransportModeField.ModeField;
                string sClaimCode = dvValid[i].Row["MEDICAL_CODE"].ToString().Trim();
                string sSubCode = dvValid[i].Row["SUBCODE"].ToString().Trim();
                string sEmpNo = dvValid[i].Row["EMPCODE"].ToString().Trim();
                string sMethod = string.Empty;
                DateTime dtMedDate = Extensionz.ToDateTime(dvValid[i].Row["MEDICAL_DATE"]);
                int iNumBlockYear = 0;

                // Fetched once per row from the full sub-claim table loaded above the loop.
                // The result is null when nothing matches, and the block below is then skipped.
                SubClaimItem itmSubClaim = this.GetSubClaim(ref dbConn, dtAllSubClaim, sClaimCode, sSubCode, sEmpNo, dtMedDate);
                if (itmSubClaim != null)
                {
                    // A MaxClaim of zero or less means the sub-claim has no limit, so the capping
                    // branches are skipped.
                    bool bLimit = itmSubClaim.dMaxClaim > 0;
                    string sCalFormula = string.Empty;
                    string sClaimSubCodeFormula = itmSubClaim.sFormula;
                    double dMaxClaim = itmSubClaim.dMaxClaim;
                    sMethod = itmSubClaim.sMethod;
                    // The block-year count only matters for the "BY" method. There it sets how
                    // many years the date range passed to GetBlockYearDateRange spans.
                    iNumBlockYear = itmSubClaim.sBlockYear.ToInt();

                    if (!string.IsNullOrEmpty(sClaimSubCodeFormula))
                    {
                        // The formula is a comma-separated list of bands. Each band has the shape
                        // "label:lower-upper?cost", as ReturnMilegeAmount parses it.
                        var sCalFormulas = sClaimSubCodeFormula.Split(',');

                        // With an empty mode cell no band is kept, so sCalFormula stays empty and
                        // the mileage calculation prices nothing for this row.
                        if (!string.IsNullOrEmpty(dvValid[i].Row[sMode].ToString()))
                        {
                            for (int k = 0; k < sCalFormulas.Length; k++)
                            {

                                // A band is kept when its text contains the row's mode value
                                // anywhere, ignoring case. Kept bands are joined with "@"
                                // separators. Example: formula "CAR:0-100?0.5,MOTOR:0-100?0.2"
                                // with mode "car" gives "CAR:0-100?0.5@".
                                if (sCalFormulas[k].Trim().ToUpper().Contains(dvValid[i].Row[sMode].ToString().Trim().ToUpper()))
                                {
                                    sCalFormula += sCalFormulas[k].Trim() + "@";
                                }

                            }
                        }

                        // This record carries the band text, the limit and the block-year count
                        // into the mileage pricing. sMethod is not set here because that path does
                        // not read it.
                        var itmRecord = new ClaimRecordItem()
                        {
                            sSubClaimMethod = sMethod,
                            sCalFormula = sCalFormula,
                            bLimit = bLimit,
                            dMaxClaim = dMaxClaim,
                            iNumBlockYear = iNumBlockYear
                        };

                        // A false result comes from CheckSubClaimLimit, which has already set
                        // ErrorMessage, so the whole validation stops at this row.
                        if (!this.GetAmountBasedOnMethod(ref dbConn, itmClaimCode, ref dReturnAmount, dvValid[i].Row, dvValid, itmRecord))
                        {
                            return false;

                        }
                        dEmployeramount += Extensionz.ToDouble(dvValid[i].Row["EMPLOYER_AMOUNT"]);
                    }
                    else
                    {

                        if (bLimit)
                        {
                            // The copy has Helper.AddFilterColumn applied before Select, because
                            // the period clause from CheckLimitType can refer to sMonth and sYear.
                            // The base filter takes earlier rows with the same sub code, comparing
                            // REC_ID as a number.
                            var dtClone = dvValid.ToTable();
                            Helper.AddFilterColumn(ref dtClone);

                            var sWhere = "REC_ID < " + dvValid[i].Row["REC_ID"] + " AND SUBCODE ='" + sSubCode + "'";

                            sWhere += CheckLimitType(ref dbConn, sMethod, dvValid[i].Row, iNumBlockYear);

                            DataRow[] drs = dtClone.Select(sWhere);
                            if (drs.Length > 0)
                            {
                                // Only EMPLOYER_AMOUNT of the earlier rows counts as already
                                // consumed within the period. The current row's own amount is
                                // gathered separately into dRecAmount.
                                dAmount += drs.Sum(drloop => drloop["EMPLOYER_AMOUNT"].ToDouble());
                            }
                            // Sums every group-field currency column of this row into dRecAmount.
                            // That sum is passed as the row's amount to the limit check.
                            this.GetGroupFieldsAmount(ref dbConn, dvValid[i].Row, ref dRecAmount);

                            // CheckSubClaimLimit writes CURRENCY1, CLAIM_AMOUNT and a capped
                            // EMPLOYER_AMOUNT into the row. A false result means the limit was
                            // breached and the event allows neither zeroing nor proceeding.
                            if (!CheckSubClaimLimit(ref dbConn, itmClaimCode, dvValid[i].Row, dAmount, dRecAmount, sMethod, dMaxClaim, iNumBlockYear, itmSubClaim.sDesc))
                            {
                                return false;
                            }
                            dEmployeramount += dRecAmount;

                        }

                        if (!bLimit)
                        {
                            // With no limit, the additional settings for this employee, claim code
                            // and medical date are read. If setting "27" has a value, its formula
                            // runs with bInterrupt true and CLAIM_AMOUNT is then aligned with
                            // EMPLOYER_AMOUNT.
                            var dtAllAddSetting = new BusinessLogicsAdapter().GetAllAddSetting(ref dbConn, sEmpNo, sClaimCode, dtMedDate);
                            var sSettingValue = this.GetSettingKeyValue(dtAllAddSetting, "27");

                            if (!string.IsNullOrEmpty(sSettingValue))
                            {
                                this.EvalFormula(ref dbConn, dvValid[i].Row, sSettingValue, true, false);
                                dvValid[i]["CLAIM_AMOUNT"] = dvValid[i]["EMPLOYER_AMOUNT"];
                            }
                        }

                    }

                }


                // The entitlement check gets the claim-level method and the sub-claim method. When
                // no sub-claim matched, the sub-claim method is empty, so CheckEntitlement uses
                // the financial-period range rather than a block-year range.
                var itmClaimRecord = new ClaimRecordItem()
                {
                    sMethod = sClaimMethod,
                    sSubClaimMethod = sMethod,
                    iNumBlockYear = iNumBlockYear,
                };

                // Unlike DefaultCal, a failed entitlement check here is returned directly without
                // trying ExcessEntitlementHandler.
                if (!CheckEntitlement(ref dbConn, itmClaimCode, dvValid[i].Row, dvValid, itmClaimRecord))
                {
                    return false;
                }

            }


            return true;
        }


        /// <summary>
        /// For each row this finds the sub-claim and may swap its maximum for the employee's yearly
        /// balance. It works out the amount, caps it according to the sub-claim method when a
        /// positive limit exists, and writes the result to EMPLOYER_AMOUNT. A failed entitlement
        /// check hands the row to ExcessEntitlementHandler, and whatever that returns ends the
        /// method.
        /// </summary>
        public bool DefaultCal(ref DbConnect dbConn, string sClaimMethod, ClaimCodeItem itmClaimCode, DataView dv, DataRow dr)
        {
            double dAmount = 0;

            SubClaimAdapter dbSubClaim = new SubClaimAdapter();
            var objClaimCalculation = new ClaimCalculation() { ClmCardProcessor = ClaimCardProcessor };

            for (int i = 0; i < dv.Count; i++)
            {
                // The amount is reset for every row, so one row's total never leaks into the next.
                dAmount = 0;
                string sEmpNo = dv[i].Row["EMPCODE"].ToString().Trim();
                string sClaimCode = dv[i].Row["MEDICAL_CODE"].ToString().Trim();
                string sSubCode = dv[i].Row["SUBCODE"].ToString().Trim();
                DateTime dtMedDate = Extensionz.ToDateTime(dv[i].Row["MEDICAL_DATE"]);
                // The sub-claim table is read from the database again on every iteration, not once
                // before the loop.
                DataTable dtSubClaim = dbSubClaim.GetSubClaim(ref dbConn, null, null);

                #region get daily,monthly,yearly and transaction Limit

                SubClaimItem oSubClaim = this.GetSubClaim(ref dbConn, dtSubClaim, sClaimCode.Trim(), sSubCode.Trim(), sEmpNo, dtMedDate);

                bool bIsFormulaAvailable = false;
                bool bLimit = false;
                double dMaxClaim = 0;
                // "R" is the default when the sub-claim gives no method. Under "R" the amount is
                // compared with the maximum only, with no history of earlier claims.
                string sMethod = "R";
                string sCalculationFormula = oSubClaim != null ? oSubClaim.sFormula : "";
                int iNumBlockYear = 0;

                if (oSubClaim != null)
                {
                    // When yearly employee entitlement is enabled, a non-blank BALANCE for the
                    // employee, claim code, sub code and medical year replaces the sub-claim
                    // maximum. A balance of 150 becomes dMaxClaim 150, while a balance of 0 turns
                    // the limit off, because bLimit needs a value above zero.
                    if (ClaimCardProcessor.EmpYearlyEntitlement)
                    {
                        var yearlyEntAdapter = new EmpYearlyEntAdapter();
                        var builder = new EmpYearlyEntAdapter.Parameter();
                        builder.Query.EmpNo = sEmpNo;
                        builder.Query.ClaimCode = sClaimCode;
                        builder.Query.SubCode = sSubCode;
                        builder.Query.Year = dtMedDate.ToString("yyyy");
                        DataTable dtSource = yearlyEntAdapter.Open(ref dbConn, builder);
                        if (dtSource != null && dtSource.Rows.Count > 0 && !string.IsNullOrEmpty(dtSource.Rows[0]["BALANCE"].ToString().Trim()))
                        {
                            oSubClaim.dMaxClaim = dtSource.Rows[0]["BALANCE"].ToDouble();
                        }
                    }

                    if (oSubClaim.dMaxClaim > 0)
                    {
                        bLimit = true;
                    }
                    if (!string.IsNullOrEmpty(oSubClaim.sMethod))
                    {
                        sMethod = oSubClaim.sMethod;
                    }
                    if (oSubClaim.dMaxClaim > 0)
                    {
                        dMaxClaim = oSubClaim.dMaxClaim;
                    }

                    iNumBlockYear = oSubClaim.sBlockYear.ToInt();
                }

                #endregion

                #region Formula based and Group fields amount

                // The formula path evaluates the sub-claim formula into the row (not interrupted,
                // in sub-code validation mode). It then reads EMPLOYER_AMOUNT back as the amount.
                if (!string.IsNullOrEmpty(sCalculationFormula))
                {
                    bIsFormulaAvailable = true;
                    this.GetDefaultMethodAmount(ref dbConn, dv[i].Row, ref dAmount, sCalculationFormula);
                }
                else
                {
                    // Without a formula, the amount is the sum of every group-field column whose
                    // upper-cased name contains CURRENCY, except CURRENCY_CODE. Example: group
                    // fields CURRENCY1 = 40 and CURRENCY2 = 15 give 55. If there are no group
                    // fields, CURRENCY1 alone is used.
                    DataTable dtGroupFields = new GroupFieldAdapter().GetGroupField(ref dbConn, sClaimCode, sSubCode);

                    if (dtGroupFields != null && dtGroupFields.Rows.Count > 0)
                    {
                        for (int k = 0; k < dtGroupFields.Rows.Count; k++)
                        {
                            var sCol = dtGroupFields.Rows[k]["COLUMN_NAME"].ToString().Trim().ToUpper();

                            if (sCol.Contains("CURRENCY") && !(sCol.Equals("CURRENCY_CODE")))
                            {
                                var sColumnName = dtGroupFields.Rows[k]["COLUMN_NAME"].ToString().Trim();
                                dAmount += ConvertUtil.ConvertObjToDouble(dv[i].Row[sColumnName]);
                            }

                        }
                    }
                    else
                    {
                        dAmount = dv[i].Row["CURRENCY1"].ToDouble();
                    }
                }
                #endregion

                // The limit path runs only for a positive amount. When a limit exists but the
                // amount is zero or less, neither branch runs and only the final EMPLOYER_AMOUNT
                // write below takes effect.
                if (dAmount > 0 & bLimit)
                {
                    if (!bIsFormulaAvailable)
                    {
                        // Without a formula, the summed amount goes back into CURRENCY1 so that
                        // CLAIM_AMOUNT shows the gross figure before any cap.
                        dv[i].Row["CURRENCY1"] = dAmount;
                    }
                    dv[i].Row["CLAIM_AMOUNT"] = dv[i].Row["CURRENCY1"];
                    var dt = Extensionz.ToDateTime(dv[i].Row["MEDICAL_DATE"]);

                    int iMonth = dt.Month;
                    int iYear = dt.Year;
                    string sTransNo = dv[i].Row["TRANS_NO"].ToString().Trim();
                    string sRecId = dv[i].Row["REC_ID"].ToString().Trim();
                    // Template whose {0} is filled in later, by GetErrorMsg for the period methods
                    // or directly in the "BY" branch.
                    string sErrorMsg = "Claim amount exceeded max limit (per {0} basis).";
                    var itmRecord = new ClaimRecordItem()
                    {
                        sMethod = sClaimMethod,
                        sClaimCode = sClaimCode,
                        sSubCode = sSubCode,
                        sEmpNo = sEmpNo,
                        iMonth = iMonth,
                        iYear = iYear,
                        sTransNo = sTransNo,
                        sRecId = sRecId,
                        dtMed = dt
                    };

                    // Methods not listed in this switch, such as "E", leave dAmount uncapped. The
                    // entitlement check still applies to them afterwards.
                    switch (sMethod)
                    {
                        case "O":
                            // "O" rejects the row when any other claim exists for the same
                            // employee, claim code and sub code in the medical year. Otherwise the
                            // amount is capped like "R".
                            if (objClaimCalculation.ClaimBatchCountExceptCurrentClaim(ref dbConn, sRecId, iYear, sClaimCode, sSubCode, sEmpNo) > 0)
                            {
                                sErrorMsg = string.Format("Only one {0} can be claimed per year.", oSubClaim.sDesc);
                                ClaimCardProcessor.ErrorMessage = sErrorMsg;
                                return false;
                            }
                            // With Proceed_Exceeded false the amount is cut to the maximum.
                            // Otherwise the full amount is kept and the excess is recorded.
                            // Example: amount 120 and max 100 give 100, or give EXCEEDED_AMOUNT
                            // 20.
                            if (dAmount > dMaxClaim)
                            {
                                if (itmClaimCode.Proceed_Exceeded == false)
                                {
                                    dAmount = dMaxClaim;
                                }
                                else
                                {

                                    dv[i].Row["EXCEEDED_AMOUNT"] = Math.Abs(dAmount - dMaxClaim);

                                }
                            }
                            break;

                        case "R":

                            // "R" looks at this row alone, with no database or earlier-row
                            // history.
                            if (dAmount > dMaxClaim)
                            {
                                if (itmClaimCode.Proceed_Exceeded == false)
                                {
                                    dAmount = dMaxClaim;
                                }
                                else
                                {
                                    dv[i].Row["EXCEEDED_AMOUNT"] = Math.Abs(dAmount - dMaxClaim);
                                }
                            }
                            break;

                        case "D":
                        case "M":
                        case "Y":
                        case "T":
                        case "PM":
                            // This condition repeats the case labels above, so it holds for every
                            // method that reaches it.
                            if (sMethod == "M" || sMethod == "T" || sMethod == "Y" || sMethod == "D" || sMethod == "PM")
                            {

                                GetErrorMsg(sMethod, ref sErrorMsg);

                                itmRecord.sSubClaimMethod = sMethod;
                                itmRecord.iNumBlockYear = 0;
                                // Amount already consumed in the database for this period. It is
                                // fetched with a block-year count of zero because none of these
                                // methods uses block years.
                                double dClaimAmountLimitationConsumed = objClaimCalculation.GetAmountConsumed(ref dbConn, itmRecord);
                                double dAmountConsumed = 0;
                               

                                // For "PM", any other claim by the employee for this claim code
                                // and sub code in the same month rejects the row before any amount
                                // is summed.
                                DataTable dtClone = dv.ToTable();
                                Helper.AddFilterColumn(ref dtClone);

                                //Per Monthly Claim of medical,change at 01/07/2013
                                if (sMethod == "PM" && objClaimCalculation.GetCountOfMonthlyClaim(ref dbConn, sEmpNo, sRecId, iYear, sClaimCode, sSubCode, dv[i].Row["MEDICAL_DATE"].ToDateTime()) > 0)
                                {
                                    sErrorMsg = string.Format("Only one {0} can be claimed per month.", oSubClaim.sDesc);
                                    ClaimCardProcessor.ErrorMessage = sErrorMsg;
                                    return false;
                                }

                                // Earlier rows in the view with the same sub code, narrowed by
                                // period. "D" needs the same MEDICAL_DATE text, "PM" and "M" the
                                // same month and year, "Y" a date within the financial period from
                                // GetFinancialPeriod, and "T" the same transaction number.
                                string sWhere = "REC_ID < '" + sRecId + "' " + "AND SUBCODE ='" + sSubCode + "'";

                                switch (sMethod)
                                {
                                    case "D":
                                        sWhere += " AND MEDICAL_DATE = '" + dv[i].Row["MEDICAL_DATE"].ToString().Trim() + "'";
                                        break;

                                    case "PM":
                                    case "M":
                                        sWhere += " AND sMonth = '" + dt.ToString("MM") + "'" + " AND sYear = '" + dt.ToString("yyyy") + "'";
                                        break;
                                    case "Y":
                                        DateTime dtFiscalFrom = DateTime.MinValue;
                                        DateTime dtFiscalTo = DateTime.MinValue;

                                        new YtdEntitlementAdapter().GetFinancialPeriod(ref dbConn, ref dtFiscalFrom, ref dtFiscalTo,
                                                    itmRecord.sEmpNo.Trim(), itmRecord.sClaimCode.Trim(), itmRecord.sMethod, itmRecord.dtMed, ClaimCardProcessor.FinancialYearStartMonth);
                                        sWhere += " AND MEDICAL_DATE >= '" + dtFiscalFrom + "'" + " AND MEDICAL_DATE <= '" + dtFiscalTo + "'";
                                        break;
                                    case "T":
                                        sWhere += " AND TRANS_NO = '" + sTransNo + "'";
                                        break;
                                }

                                DataRow[] drs = dtClone.Select(sWhere);
                                if (drs.Length > 0)
                                {
                                    dAmountConsumed += drs.Sum(drPrev => (drPrev["EMPLOYER_AMOUNT"].ToString()).ToDouble());
                                }

                                // When approving or editing and no earlier row in the view
                                // consumed anything, the other stored rows of the same transaction
                                // are added. A resubmit looks them up under status "0". A blank
                                // status falls back to the transaction's approved amount.
                                double dAmountApproved = 0;

                                if ((ClaimCardProcessor.IsApprovingClaim || ClaimCardProcessor.IsEditRecordEvent))
                                {
                                    if (dAmountConsumed == 0)
                                    {
                                        string sStatus = dv[i].Row["STATUS"].ToString();
                                        if (ClaimCardProcessor.IsReSubmitEvent)
                                        {
                                            sStatus = "0";
                                        }

                                        DataTable dtClaimAmountSameTrans = null;
                                        if (!string.IsNullOrEmpty(sStatus.Trim()))
                                        {
                                            dtClaimAmountSameTrans = objClaimCalculation.GetClaimAmountSameTrans(ref dbConn, sTransNo, sStatus);
                                        }

                                        if (dtClaimAmountSameTrans != null)
                                        {
                                            Helper.AddFilterColumn(ref dtClaimAmountSameTrans);
                                            if (dtClaimAmountSameTrans.Rows.Count > 0)
                                            {

                                                // Turning "REC_ID <" into "REC_ID <>" keeps every
                                                // other stored row of the transaction in the same
                                                // period, before or after the current one.
                                                DataRow[] drsAmt = dtClaimAmountSameTrans.Select(sWhere.Replace("REC_ID <", "REC_ID <>")); //exclude current edit record
                                                if (drsAmt.Length > 0)
                                                {
                                                    dAmountApproved += drsAmt.Sum(drloop => drloop["EMPLOYER_AMOUNT"].ToDouble());
                                                }
                                            }

                                        }
                                        else
                                        {
                                            dAmountApproved += objClaimCalculation.GetClaimApprovedAmount(ref dbConn, sTransNo);
                                        }

                                    }
                                }

                                // For "T" the database figure is replaced, not added to, so only
                                // the rows of this transaction count towards the per-transaction
                                // limit.
                                if (sMethod.Equals("T"))
                                {
                                    dClaimAmountLimitationConsumed = dAmountConsumed + dAmountApproved;
                                }
                                else
                                {
                                    dClaimAmountLimitationConsumed += dAmountConsumed + dAmountApproved;
                                }

                                // The limit is already used up before this row. Without
                                // Proceed_Exceeded, a draft save or an approval sets the amount to
                                // 0, and any other event fails with the period message. With it,
                                // the excess recorded is the consumed total over the maximum,
                                // without this row's amount.
                                if (dClaimAmountLimitationConsumed >= dMaxClaim)
                                {
                                    //No Proceed
                                    if (itmClaimCode.Proceed_Exceeded == false)
                                    {
                                        if (ClaimCardProcessor.IsSubmitDraftRecord)//not allow save as draft
                                        {
                                            dAmount = 0;
                                        }
                                        else if (ClaimCardProcessor.IsApprovingClaim)
                                        {
                                            dAmount = 0;
                                        }
                                        else
                                        {
                                            ClaimCardProcessor.ErrorMessage = sErrorMsg;
                                            return false;
                                        }

                                    }
                                    else
                                    {
                                        dv[i].Row["EXCEEDED_AMOUNT"] = Math.Abs(dClaimAmountLimitationConsumed - dMaxClaim);
                                    }

                                }
                                else //claim amount less than amount consumed
                                {
                                    // Only part of the limit is left. Example: max 300, consumed
                                    // 250 and amount 80 give an amount capped at 50, or with
                                    // Proceed_Exceeded an EXCEEDED_AMOUNT of 30.
                                    if ((dAmount + dClaimAmountLimitationConsumed) >= dMaxClaim)
                                    {
                                        //No Proceed
                                        if (itmClaimCode.Proceed_Exceeded == false)
                                        {
                                            dAmount = dMaxClaim - dClaimAmountLimitationConsumed;
                                        }
                                        else
                                        {
                                            dv[i].Row["EXCEEDED_AMOUNT"] = dAmount + dClaimAmountLimitationConsumed - dMaxClaim;

                                        }
                                    }
                                }

                            }
                            break;
                        case "BY":
                            // The message is filled in here directly because GetErrorMsg is not
                            // called on this path.
                            sErrorMsg = string.Format(sErrorMsg, "block year");
#region block year limit

                            // A "BY" sub-claim with no block-year count fails the row with an
                            // administrator message. CheckSubClaimLimit, by contrast, skips such a
                            // case without an error.
                            if (iNumBlockYear > 0)
                            {
                                DateTime dtCfgFrom = DateTime.MinValue, dtCfgTo = DateTime.MinValue;
                                // The range comes from GetBlockYearDateRange using the configured
                                // date type. The filter writes it as invariant MM/dd/yyyy date
                                // literals, with the start included and the end excluded.
                                new InitializationAdapter().GetBlockYearDateRange(ref dbConn, sEmpNo, sClaimCode,
                                    ClaimCardProcessor.BlockYearDateType, iNumBlockYear, dtMedDate, ref dtCfgFrom, ref dtCfgTo);
             
                                itmRecord.sSubClaimMethod = sMethod;
                                itmRecord.iNumBlockYear = iNumBlockYear;
                                double dClaimAmountLimitationConsumed = objClaimCalculation.GetAmountConsumed(ref dbConn, itmRecord);

                                double dAmountConsumed2 = 0;

                                DataTable dtClone = dv.ToTable();
                                Helper.AddFilterColumn(ref dtClone);

                                string sWhereBY = "REC_ID < " + sRecId + " AND SUBCODE ='" + sSubCode + "' ";
                                sWhereBY += string.Format(CultureInfo.InvariantCulture, " AND (MEDICAL_DATE >= #{0:MM/dd/yyyy}# AND MEDICAL_DATE < #{1:MM/dd/yyyy}#)", dtCfgFrom, dtCfgTo);

                                DataRow[] drsBY = dtClone.Select(sWhereBY);
                                if (drsBY.Length > 0)
                                {
                                    foreach (DataRow drPrev in drsBY)
                                    {
                                        dAmountConsumed2 += (drPrev["EMPLOYER_AMOUNT"].ToString()).ToDouble();
                                    }
                                }

                                double dAmountApproved = 0;

                                if ((ClaimCardProcessor.IsApprovingClaim || ClaimCardProcessor.IsEditRecordEvent))
                                {
                                    if (dAmountConsumed2 == 0)
                                    {
                                        string sStatus = dv[i].Row["STATUS"].ToString();
                                        if (ClaimCardProcessor.IsReSubmitEvent)
                                        {
                                            sStatus = "0";
                                        }

                                        DataTable dtClaimAmountSameTrans = null;
                                        if (!string.IsNullOrEmpty(sStatus.Trim()))
                                        {
                                            dtClaimAmountSameTrans = objClaimCalculation.GetClaimAmountSameTrans(ref dbConn, sTransNo, sStatus);
                                        }

                                        if (dtClaimAmountSameTrans != null)
                                        {
                                            Helper.AddFilterColumn(ref dtClaimAmountSameTrans);
                                            if (dtClaimAmountSameTrans.Rows.Count > 0)
                                            {

                                                DataRow[] drsAmt = dtClaimAmountSameTrans.Select(sWhereBY.Replace("<", "<>")); //exclude current edit record
                                                if (drsAmt.Length > 0)
                                                {

                                                    foreach (DataRow drloop in drsAmt)
                                                    {
                                                        dAmountApproved += drloop["EMPLOYER_AMOUNT"].ToDouble();
                                                    }
                                                }
                                            }

                                        }
                                        else
                                        {
                                            dAmountApproved += objClaimCalculation.GetClaimApprovedAmount(ref dbConn, sTransNo);
                                        }

                                    }
                                }

                                // Unlike "T", the block-year check always adds view and
                                // transaction amounts on top of the database figure.
                                dClaimAmountLimitationConsumed += dAmountConsumed2 + dAmountApproved;

                                if (dClaimAmountLimitationConsumed >= dMaxClaim)
                                {
                                    //No Proceed
                                    if (itmClaimCode.Proceed_Exceeded == false)
                                    {
                                        if (ClaimCardProcessor.IsSubmitDraftRecord)//not allow save as draft
                                        {
                                            dAmount = 0;
                                        }
                                        else if (ClaimCardProcessor.IsApprovingClaim)
                                        {
                                            dAmount = 0;
                                        }
                                        else
                                        {
                                            ClaimCardProcessor.ErrorMessage = sErrorMsg;
                                            return false;
                                        }
                                    }
                                    else
                                    {
                                        // The excess here is the consumed total minus the maximum,
                                        // without this row's amount.
                                        dv[i].Row["EXCEEDED_AMOUNT"] = dClaimAmountLimitationConsumed - dMaxClaim;
                                    }
                                }
                                else //claim amount less than amount consumed
                                {
                                    if ((dAmount + dClaimAmountLimitationConsumed) >= dMaxClaim)
                                    {
                                        //No Proceed
                                        if (itmClaimCode.Proceed_Exceeded == false)
                                        {
                                            dAmount = dMaxClaim - dClaimAmountLimitationConsumed;
                                        }
                                        else
                                        {
                                            dv[i].Row["EXCEEDED_AMOUNT"] = Math.Abs(dAmount + dClaimAmountLimitationConsumed - dMaxClaim);

                                        }
                                    }
                                }
                            }
                            else
                            {
                                ClaimCardProcessor.ErrorMessage = "Number of block year is not defined. Please contact administrator.";
                                return false;

                            }
#endregion
                            break;
                    }
                }
                else if (!bLimit)
                {
                    // With no limit and no formula, CURRENCY1, CLAIM_AMOUNT and EMPLOYER_AMOUNT
                    // all take the summed amount.
                    if (!bIsFormulaAvailable)
                    {
                        dv[i].Row["CURRENCY1"] = dAmount;
                        dv[i].Row["CLAIM_AMOUNT"] = dv[i].Row["CURRENCY1"];
                        dv[i].Row["EMPLOYER_AMOUNT"] = dv[i].Row["CURRENCY1"];
                    }
                    else
                    {
                        // With a formula, CLAIM_AMOUNT becomes the larger of CURRENCY1 and the
                        // formula's EMPLOYER_AMOUNT. Example: CURRENCY1 80 and EMPLOYER_AMOUNT 100
                        // give 100.
                        dv[i].Row["CLAIM_AMOUNT"] = dv[i]["CURRENCY1"].ToDouble() < dv[i].Row["EMPLOYER_AMOUNT"].ToDouble() ? dv[i].Row["EMPLOYER_AMOUNT"] : dv[i].Row["CURRENCY1"];
                    }
                }

                // Every path ends by writing dAmount to EMPLOYER_AMOUNT, so the caps above only
                // reach the row through this line.
                dv[i].Row["EMPLOYER_AMOUNT"] = dAmount;

                var objClaimRec = new ClaimRecordItem()
                {
                    sMethod = sClaimMethod,
                    sSubClaimMethod = sMethod,
                    iNumBlockYear = iNumBlockYear
                };
                // The sub-claim method is passed so that CheckEntitlement can use a block-year
                // range for "BY" and a financial period otherwise.
                if (!CheckEntitlement(ref dbConn, itmClaimCode, dv[i].Row, dv, objClaimRec))
                {
                    // The handler's result is returned at once whether it is true or false, so no
                    // later row is processed after an entitlement failure.
                    return ExcessEntitlementHandler(ref dbConn, itmClaimCode, dv[i].Row, ClaimCardProcessor);
                }
            }

            return true;
        }

        #region base manipulation functions

        /// <summary>
        /// Looks through the public instance methods of ExceeededEntitlementHandler for one whose
        /// ValidateExceededEntKey name matches the claim code's Template_UniqueKey, ignoring case.
        /// It invokes that method on a new instance with the connection, the row and an array
        /// holding the processor. When no method matches, the result is false.
        /// </summary>
        private bool ExcessEntitlementHandler(ref DbConnect dbConn, ClaimCodeItem itmClaimCode, DataRow dr, IClaimCardProcess claimCardProcessor)
        {
            var methods = typeof(ExceeededEntitlementHandler).GetMethods(BindingFlags.Instance | BindingFlags.Public);
            foreach (MethodInfo methodInfo in methods)
            {

                try
                {
                    // Methods without the attribute yield null here and are passed over, so only
                    // tagged methods can ever be invoked.
                    ValidateExceededEntKey valCustomAttribute = Attribute.GetCustomAttribute(methodInfo, typeof(ValidateExceededEntKey), false) as ValidateExceededEntKey;

                    if (valCustomAttribute != null && valCustomAttribute.name.EqualsIgnoreCase(itmClaimCode.Template_UniqueKey))
                    {

                        // The matched method has to accept exactly these three arguments, in this
                        // order, or Invoke throws and the catch below reports a failure.
                        object[] paramaters = new object[] { dbConn, dr, new object[] { claimCardProcessor } };

                        ExceeededEntitlementHandler exceeededEntitlementHandler = new ExceeededEntitlementHandler();
                        bool retVal = (bool)methodInfo.Invoke(exceeededEntitlementHandler, paramaters);

                        return retVal;

                    }

                }
                catch (Exception ex)
                {
                    // Reflection wraps an exception thrown inside the invoked method, so the inner
                    // exception holds the message shown to the user.
                    ClaimCardProcessor.ErrorMessage = ex.InnerException.Message;
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns an extra filter clause that limits earlier rows to the same period. "D" means
        /// the same MEDICAL_DATE text. "M", "Y" and "E" all mean the same month and year. "BY"
        /// means the block-year range. Any other method, such as "R" or "T", returns an empty
        /// string and adds no period limit.
        /// </summary>
        private string CheckLimitType(ref DbConnect dbConn, string sType, DataRow dr, int iNumBlockYear)
        {
            string sWhere = string.Empty;
            string sEmpNo = dr["EMPCODE"].ToString().Trim();
            string sClaimCode = dr["MEDICAL_CODE"].ToString().Trim();
            DateTime dtMedDate = Extensionz.ToDateTime(dr["MEDICAL_DATE"]);
            switch (sType)
            {
                case "D":
                    sWhere = " AND MEDICAL_DATE = '" + dr["MEDICAL_DATE"].ToString().Trim() + "'";
                    break;
                case "M":
                case "Y":
                case "E":
                    sWhere = " AND sMonth = '" + dtMedDate.ToString("MM") + "'" + " AND sYear = '" + dtMedDate.ToString("yyyy") + "'";
                    break;

                case "BY":
                    DateTime dtCfgFrom = DateTime.MinValue, dtCfgTo = DateTime.MinValue;
                    new InitializationAdapter().GetBlockYearDateRange(ref dbConn, sEmpNo, sClaimCode, ClaimCardProcessor.BlockYearDateType, iNumBlockYear,
                    dtMedDate, ref dtCfgFrom, ref dtCfgTo);

                    // The start date is included and the end date excluded. The dates are
                    // formatted with the invariant culture as literals for DataTable.Select.
                    sWhere = string.Format(CultureInfo.InvariantCulture, " AND (MEDICAL_DATE >= #{0:MM/dd/yyyy}#" + " AND MEDICAL_DATE < #{1:MM/dd/yyyy}#)", dtCfgFrom, dtCfgTo);

                    break;
            }

            return sWhere;
        }

        /// <summary>
        /// Works out the employee's entitlement for the claim code, then the amount already used in
        /// the period: stored claims found by GetAmountClaimedBasedOnTrans, plus earlier rows in
        /// the view (or, failing those, other rows of the same transaction). It then caps, zeroes
        /// or rejects EMPLOYER_AMOUNT. A false result means the entitlement was exceeded outside an
        /// approval or draft save.
        /// </summary>
        private bool CheckEntitlement(ref DbConnect dbConn, ClaimCodeItem itmClaimCode, DataRow dr, DataView dv, ClaimRecordItem itmRecord)
        {
            var dac = new YtdEntitlementAdapter();
            var objClaimCalculation = new ClaimCalculation() { ClmCardProcessor = ClaimCardProcessor };

            string sEmpNo = dr["EMPCODE"].ToString().Trim();
            string sClaimCode = dr["MEDICAL_CODE"].ToString().Trim();
            string sTransNo = dr["TRANS_NO"].ToString().Trim();
            string sRecordId = dr["REC_ID"].ToString().Trim();
            DateTime dtMedDate = Extensionz.ToDateTime(dr["MEDICAL_DATE"]);

            var paraCfg = new YtdEntitlementAdapter.Parameter(); var objCfg = paraCfg.Query;
            objCfg.IsEnableEntitlementAdjustment = ClaimCardProcessor.EnableEntitlementAdjustment;
            objCfg.IsEnabledEmpYearlyEntitlement = ClaimCardProcessor.EmpYearlyEntitlement;

            objCfg.EmpNo = sEmpNo;
            objCfg.ClaimCode = sClaimCode;
            objCfg.ClaimMethod = itmRecord.sMethod;
            objCfg.CompanyName = ClaimCardProcessor.LoginCompany;
            objCfg.MedicalDate = dtMedDate;
            objCfg.EnableProrateYearlyEnt = ClaimCardProcessor.ProratedYearlyEnt;
            objCfg.LoginDate = ClaimCardProcessor.LoginDate;
            objCfg.FinancialYearStartMonth = ClaimCardProcessor.FinancialYearStartMonth;
            double dEntitlement = 0;
            // The entitlement is filled in through the ref argument. If it stays 0, any
            // non-negative accumulated amount counts as exceeded.
            dac.ManipulateEntitlement(ref dbConn, ref dEntitlement, paraCfg);

            double dAccumPrevAmt = 0;

            itmRecord.sClaimCode = sClaimCode;
            itmRecord.dtMed = dtMedDate;
            itmRecord.sEmpNo = sEmpNo;
            itmRecord.sTransNo = sTransNo;

            // The itmRecord fields have to be filled in above before this call, because the
            // stored-amount query reads the claim code, date, employee and transaction from it.
            dAccumPrevAmt = objClaimCalculation.GetAmountClaimedBasedOnTrans(ref dbConn, itmRecord);

            DateTime medYtdEntFromDate = DateTime.MinValue;
            DateTime medYtdEntToDate = DateTime.MinValue;
            var dacInit = new InitializationAdapter();
            // Earlier amounts are counted over the block-year range for a "BY" sub-claim, and over
            // the financial period otherwise.
            if (itmRecord.sSubClaimMethod.EqualsIgnoreCase("BY"))
            {
                dacInit.GetBlockYearDateRange(ref dbConn, itmRecord.sEmpNo, itmRecord.sClaimCode, ClaimCardProcessor.BlockYearDateType, itmRecord.iNumBlockYear,
                    itmRecord.dtMed, ref medYtdEntFromDate, ref medYtdEntToDate);
            }
            else
            {
                new YtdEntitlementAdapter().GetFinancialPeriod(ref dbConn, ref medYtdEntFromDate, ref medYtdEntToDate, itmRecord.sEmpNo.Trim(), itmRecord.sClaimCode.Trim(), itmRecord.sMethod,
                itmRecord.dtMed, ClaimCardProcessor.FinancialYearStartMonth);
            }

            DataTable dtSummator = dv.ToTable();
            // Earlier rows are those with a smaller REC_ID whose medical date falls within the
            // range, both ends included. A blank REC_ID skips the view and goes straight to the
            // same-transaction lookup.
            DataRow[] drs =
                !string.IsNullOrEmpty(sRecordId) ? (dtSummator.Select("REC_ID < " + sRecordId + " AND MEDICAL_DATE>=#" + medYtdEntFromDate.ToString("MM/dd/yyyy") +
                                                                             "# AND MEDICAL_DATE<=#" + medYtdEntToDate.ToString("MM/dd/yyyy") + "#")) : null;//use filter by medical date based on financial year
            // Same-transaction stored amounts are added only when no earlier row in the view
            // matched. When both exist, only the view rows are counted on top of the stored total.
            if (drs != null && drs.Length > 0)
            {
                dAccumPrevAmt += drs.Sum(drAmt => drAmt["EMPLOYER_AMOUNT"].ToDouble());
            }
            else
            {
                    // A resubmit reads the transaction's rows under status "0". A blank status
                    // skips the table and adds the approved amount instead.
                    string sStatus = dr["STATUS"].ToString().Trim();
                    if (ClaimCardProcessor.IsReSubmitEvent)
                    {
                        sStatus = "0";
                    }

                    DataTable dtClaimAmountSameTrans = null;
                    if (!string.IsNullOrEmpty(sStatus.Trim()))
                    {
                        dtClaimAmountSameTrans = objClaimCalculation.GetClaimAmountSameTrans(ref dbConn, sTransNo, sStatus);
                    }
                    if (dtClaimAmountSameTrans != null && dtClaimAmountSameTrans.Rows.Count > 0)
                    {
                        DataRow[] drsAmtTrans = dtClaimAmountSameTrans.Select("REC_ID <> " + sRecordId + " ");
                        if (drsAmtTrans.Length > 0)
                        {
                            dAccumPrevAmt += drsAmtTrans.Sum(drloop => drloop["EMPLOYER_AMOUNT"].ToDouble());
                        }
                    }
                    else
                    {
                        dAccumPrevAmt += objClaimCalculation.GetClaimApprovedAmount(ref dbConn, sTransNo);
                    }
            }

            // Entitlement already used up. Without Proceed_Exceeded, a draft or approval zeroes
            // EMPLOYER_AMOUNT and returns true, and any other event zeroes it and fails. With
            // Proceed_Exceeded, the excess uses CURRENCY1. Example: earlier 500, CURRENCY1 50 and
            // entitlement 520 give 30.
            if (dAccumPrevAmt >= dEntitlement)
            {
                //No Proceed
                if (itmClaimCode.Proceed_Exceeded == false)
                {
                    if (ClaimCardProcessor.IsSubmitDraftRecord)//not allow save as draft
                    {
                        dr["EMPLOYER_AMOUNT"] = 0;
                    }
                    else
                    {
                        if (!ClaimCardProcessor.IsApprovingClaim)
                        {
                            if (dr["EMPLOYER_AMOUNT"].ToDouble() > 0)
                            {
                                dr["EMPLOYER_AMOUNT"] = 0;
                            }
                            ClaimCardProcessor.ErrorMessage = "Entitlement Exceeded. Please check YTD Entitlement.";

                            return false;
                        }
                        dr["EMPLOYER_AMOUNT"] = 0;
                    }
                }
                else
                {
                    dr["EXCEEDED_AMOUNT"] = Math.Abs(dAccumPrevAmt + dr["CURRENCY1"].ToDouble()) - dEntitlement;
                }

            }
            else //claim amount less than amount consumed
            {
                // This row crosses the entitlement. Example: entitlement 1000, earlier 900 and
                // EMPLOYER_AMOUNT 150 cap the amount at 100, or with Proceed_Exceeded record an
                // excess of 50.
                if ((dr["EMPLOYER_AMOUNT"].ToDouble() + dAccumPrevAmt) >= dEntitlement)
                {
                    //No Proceed
                    if (itmClaimCode.Proceed_Exceeded == false)
                    {
                        dr["EMPLOYER_AMOUNT"] = dEntitlement - dAccumPrevAmt;
                    }
                    else
                    {
                        dr["EXCEEDED_AMOUNT"] = dr["EMPLOYER_AMOUNT"].ToDouble() + dAccumPrevAmt - dEntitlement;

                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Adds to the amount passed in rather than resetting it, so the caller must start from
        /// zero. Only CURRENCY group columns other than CURRENCY_CODE are summed.
        /// </summary>
        private void GetGroupFieldsAmount(ref DbConnect dbConn, DataRow drValid, ref double dAmount)
        {
            string sClaimCode = drValid["MEDICAL_CODE"].ToString().Trim();
            string sSubCode = drValid["SUBCODE"].ToString().Trim();
            DataTable dtGroupFields = new GroupFieldAdapter().GetGroupField(ref dbConn, sClaimCode, sSubCode);
            if (dtGroupFields.Rows.Count > 0)
            {
                for (int k = 0; k < dtGroupFields.Rows.Count; k++)
                {
                    var sCol = dtGroupFields.Rows[k]["COLUMN_NAME"].ToString().Trim().ToUpper();

                    if (sCol.Contains("CURRENCY") && !(sCol.Equals("CURRENCY_CODE")))
                    {
                        var sColumnName = dtGroupFields.Rows[k]["COLUMN_NAME"].ToString().Trim();
                        dAmount += ConvertUtil.ConvertObjToDouble(drValid[sColumnName]);
                    }
                }
            }
        }

        /// <summary>
        /// A blank sub-claim method is treated as "R" before pricing. A row with no EMPCODE skips
        /// the mileage pricing and returns true without touching the amount.
        /// </summary>
        private bool GetAmountBasedOnMethod(ref DbConnect dbConn, ClaimCodeItem itemClaimCode, ref double dAmount, DataRow dr, DataView dv, ClaimRecordItem itmRecord)
        {

            string sEmpNo = dr["EMPCODE"].ToString().Trim();

            if (string.IsNullOrEmpty(itmRecord.sSubClaimMethod))
            {
                itmRecord.sSubClaimMethod = "R";
            }

            if (!string.IsNullOrEmpty(sEmpNo))
            {
                if (!ReturnMilegeAmount(ref dbConn, itemClaimCode, dv, dr, ref dAmount, itmRecord))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Prices this row's distance (CURRENCY3) against the bands in itmRecord.sCalFormula,
        /// taking account of distance already used in the period. It may first apply a mileage
        /// deduction or a setting formula to CURRENCY3. The priced amount then goes either through
        /// CheckSubClaimLimit (when a limit exists) or into template-specific totals.
        /// </summary>
        private bool ReturnMilegeAmount(ref DbConnect dbConn, ClaimCodeItem itemClaimCode, DataView dv, DataRow dr, ref double dReturnAmount, ClaimRecordItem itmRecord)
        {
            var objClaimCalculation = new ClaimCalculation() { ClmCardProcessor = ClaimCardProcessor };

            string sModeField = TransportModeField.ModeField;
            string sOperator = string.Empty;
            string sRange = string.Empty;
            string sEmpNo = dr["EMPCODE"].ToString().Trim();
            string sSubCode = dr["SUBCODE"].ToString().Trim();
            string sRecordID = dr["REC_ID"].ToString().Trim();
            string sMode = dr[sModeField].ToString().Trim();
            string sTransNo = dr["TRANS_NO"].ToString().Trim();
            string sClaimCode = dr["MEDICAL_CODE"].ToString().Trim();
            string sStatus = dr["STATUS"].ToString().Trim();
            int iDateMed = ConvertUtil.ConvertObjToDateTime(dr["MEDICAL_DATE"]).Month;
            int iYearMed = ConvertUtil.ConvertObjToDateTime(dr["MEDICAL_DATE"]).Year;
            // Splitting on "@" leaves an empty last element when the band text ends with "@". The
            // band loop skips empty elements.
            var mileageRange = itmRecord.sCalFormula.Split('@');

            // Copies the view's underlying table, so rows hidden by the view's filter also count
            // as earlier rows.
            DataTable dvClone = dv.Table.Copy();
            Helper.AddFilterColumn(ref dvClone);

            var objTemplateHelper = new TemplateHelper();
            string sTemplateFileName = objTemplateHelper.GetTemplateFileName(ref dbConn, sClaimCode);
            // The unique key of the claim code's template picks the special handling further down
            // (CYVEMEX_TRANS, LORVITRO_TRANS, EVROLIO_TRANS).
            string templateKey = objTemplateHelper.GetUniqueKey(sTemplateFileName);

            dReturnAmount = 0;
            double dAccumPrevSubCodeClaimmodeAmt = 0;
            double dAccumPrevAmount = 0;
            double dtAccumClmSubCodeAmount = 0;
            DateTime dtMedDate = ConvertUtil.ConvertObjToDateTime(dr["MEDICAL_DATE"]);
            // For the fare sub code, a trip that starts or ends at "home" takes CURRENCY1, floored
            // at zero, as MILEAGE_AMOUNT, and CLAIM_AMOUNT and EMPLOYER_AMOUNT follow it. For the
            // mile sub code, a home trip subtracts the employee's car or motor mileage from
            // CURRENCY4 into CURRENCY3, floored at zero. Example: 30 minus 12 gives 18.
            if (ClaimCardProcessor.IsMileageDeduction)
            {
                var dbMileage = new MileageAdapter();
                if (sSubCode == ClaimCardProcessor.MileageDectionForFareMethod)
                {
                    if (dr["STRING3"].ToString().Trim().ToLower() == "home" || dr["STRING4"].ToString().Trim().ToLower() == "home")
                    {
                        double dMileageCompAmount = 0;
                        dr["MILEAGE_AMOUNT"] = dr["CURRENCY1"].ToDouble() - dMileageCompAmount < 0 ? 0 : dr["CURRENCY1"].ToDouble() - dMileageCompAmount;
                    }
                    else dr["MILEAGE_AMOUNT"] = dr["CURRENCY1"];
                    dr["CLAIM_AMOUNT"] = dr["MILEAGE_AMOUNT"];
                    dr["EMPLOYER_AMOUNT"] = dr["CLAIM_AMOUNT"];
                }
                else if (sSubCode == ClaimCardProcessor.MileageDectionForMileMethod)
                {
                    if (dr["STRING3"].ToString().Trim().ToLower() == "home" || dr["STRING4"].ToString().Trim().ToLower() == "home")
                    {
                        double dMileage = 0;
                        if (dr["STRING1"].ToString().Trim().ToLower() == "car")
                        {
                            dMileage = dbMileage.GetCarMileage(ref dbConn, sEmpNo);
                        }
                        else if (dr["STRING1"].ToString().Trim().ToLower() == "motor")
                        {
                            dMileage = dbMileage.GetMotorMileage(ref dbConn, sEmpNo);
                        }
                        dr["CURRENCY3"] = dr["CURRENCY4"].ToDouble() - dMileage < 0 ? 0 : dr["CURRENCY4"].ToDouble() - dMileage;
                    }
                    else dr["CURRENCY3"] = dr["CURRENCY4"].ToDouble();
                }
            }

            // A row with no positive distance and a template other than CYVEMEX_TRANS gets one
            // more try. With the setting table, only the ";" parts of setting "27" whose target
            // column is CURRENCY3 are evaluated into the row. Without it, the method returns true
            // and prices nothing.
            if (dr["CURRENCY3"].ToDouble() <= 0 && !templateKey.Equals("CYVEMEX_TRANS"))
            {
                if (DtSettingKey != null && DtSettingKey.Rows.Count > 0)
                {
                    var sSettingValue = this.GetSettingKeyValue(DtSettingKey, "27");

                    if (!string.IsNullOrEmpty(sSettingValue))
                    {
                        sSettingValue = sSettingValue.ToUpper();

                        var sSettingValueArray = sSettingValue.Split(';');

                        if (sSettingValueArray != null && sSettingValueArray.Length > 0)
                        {
                            foreach (var sSettingValueElement in sSettingValueArray)
                            {
                                if (!string.IsNullOrEmpty(sSettingValueElement))
                                {
                                    var sSplitSettingValueElement = sSettingValueElement.Split('=');

                                    if (sSplitSettingValueElement != null && sSplitSettingValueElement.Length > 0)
                                    {
                                        if (sSplitSettingValueElement[1].EqualsIgnoreCase("CURRENCY3"))
                                        {
                                            this.EvalFormula(ref dbConn, dr, sSettingValueElement, true, false);
                                        }
                                    }
                                }


                            }
                        }
                    }
                }
                else
                {
                    return true;
                }
            }

            // Only the STATUS cell is cleared. sStatus, read above, keeps the value it had before
            // for the transaction lookups below.
            if (ClaimCardProcessor.IsReSubmitEvent)
            {
                dr["STATUS"] = string.Empty;
            }

            string sWhere = ReturnDataRowSelectStatement(ref dbConn, dr, itmRecord);

            // Earlier rows of the same employee and sub code in the period add their
            // EMPLOYER_AMOUNT to the previous-amount total. When the mode column is SUBCODE, their
            // CURRENCY3 distances also add to the previous distance.
            DataRow[] drs = dvClone.Select(sWhere);
            if (drs.Length > 0)
            {
                for (int i = 0; i < drs.Length; i++)
                {
                    dAccumPrevAmount += drs[i]["EMPLOYER_AMOUNT"].ToDouble();
                    if (sModeField.EqualsIgnoreCase("SUBCODE"))
                    {
                        dAccumPrevSubCodeClaimmodeAmt += drs[i]["CURRENCY3"].ToDouble();
                    }
                }
            }

            //For transport mode filtering
            if (sModeField.EqualsIgnoreCase("STRING1"))
            {
                // In STRING1 mode the filter is narrowed to the same transport mode, and only
                // those rows' distances count as previous distance. sWhere keeps this extra clause
                // afterwards.
                sWhere += " AND " + sModeField + " = '" + dr[sModeField].ToString().Trim() + "' ";
                DataRow[] drPrevs = dvClone.Select(sWhere);
                if (drPrevs.Length > 0)
                {
                    dAccumPrevSubCodeClaimmodeAmt += drPrevs.Sum(t => t["CURRENCY3"].ToDouble());
                }

            }

            // "T" counts only the distance from rows in the view. Other methods add the distance
            // used in stored claims for the same period, which GetMilegeConsumed returns.
            if (itmRecord.sSubClaimMethod == "T")
            {
                dtAccumClmSubCodeAmount = dAccumPrevSubCodeClaimmodeAmt;
            }
            else
            {
                var itmClaimRecord = new ClaimRecordItem()
                {
                    sClaimCode = sClaimCode,
                    sSubCode = sSubCode,
                    sEmpNo = sEmpNo,
                    sMode = sMode,
                    iMonth = iDateMed,
                    iYear = iYearMed,
                    dtMed = dtMedDate,
                    sTransNo = sTransNo,
                    sRecId = sRecordID,
                    sSubClaimMethod = itmRecord.sSubClaimMethod,
                    sStatus = sStatus,
                    iNumBlockYear = itmRecord.iNumBlockYear
                };
                dtAccumClmSubCodeAmount = dAccumPrevSubCodeClaimmodeAmt + objClaimCalculation.GetMilegeConsumed(ref dbConn, itmClaimRecord);
            }

            if (ClaimCardProcessor.IsApprovingClaim || ClaimCardProcessor.IsApproverEdit)
            {
                // When approving or edited by an approver, the distances of the other stored rows
                // of the same transaction are added. When the transaction has no stored rows, the
                // approved mileage is added instead.
                DataTable dtClaimAmountSameTrans = objClaimCalculation.GetClaimAmountSameTrans(ref dbConn, sTransNo, sStatus);
                if (dtClaimAmountSameTrans.Rows.Count > 0)
                {
                    DataRow[] drsClaimAmtTrans = dtClaimAmountSameTrans.Select("REC_ID <>" + sRecordID);
                    if (drsClaimAmtTrans.Length > 0)
                    {
                        dtAccumClmSubCodeAmount += drsClaimAmtTrans.Sum(drloop => drloop["CURRENCY3"].ToDouble());
                    }

                }
                else
                {
                    dtAccumClmSubCodeAmount += objClaimCalculation.GetClaimApprovedMileage(ref dbConn, sTransNo); //for mileage claim only

                }
            }
            // The running distance after this row. dPrevRowsAmount keeps the earlier rows' amount
            // sum for the limit check, because the band loop changes dAccumPrevAmount.
            double dTotalVoucherAmount = dtAccumClmSubCodeAmount + ConvertUtil.ConvertObjToDouble(dr["CURRENCY3"]);
            double dPrevRowsAmount = dAccumPrevAmount;
            double dBandCovered = 0;

            // Each band is "label:lower-upper?cost". For period methods, only the part of the
            // cumulative distance above what was used before is priced. Example: bands 1-100 at
            // 0.5 and 101-200 at 0.3, earlier distance 80, earlier amount 40 and row distance 50
            // give (100-80)*0.5 + (130-100)*0.3 = 19.
            for (int i = 0; i <= mileageRange.Length - 1; i++)
            {

                if (!string.IsNullOrEmpty(mileageRange[i]))
                {
                    sOperator = mileageRange[i].Split(':')[1].Trim();
                    sRange = sOperator.Split('?')[0].Trim();
                    double dCost = ConvertUtil.ConvertObjToDouble(sOperator.Split('?')[1].Trim());
                    double dRecLowerLimit = ConvertUtil.ConvertObjToDouble(sRange.Split('-')[0]);
                    double dRecUpperLimit = ConvertUtil.ConvertObjToDouble(sRange.Split('-')[1]);

                    switch (itmRecord.sSubClaimMethod)
                    {
                        case "M":
                        case "Y":
                        case "T":
                        case "E":
                        case "D":
                        case "BY":
                            // The cumulative distance has passed the whole band. It is priced only
                            // when the earlier distance ends inside the band and the earlier
                            // amount reaches the band's lower bound less one.
                            if (dTotalVoucherAmount > dRecLowerLimit && dTotalVoucherAmount >= dRecUpperLimit)
                            {
                                if (dTotalVoucherAmount >= dRecUpperLimit && dtAccumClmSubCodeAmount < dRecUpperLimit
                                    && dAccumPrevAmount >= (dRecLowerLimit - 1))
                                {
                                    if (dAccumPrevAmount > dtAccumClmSubCodeAmount - 1)
                                    {
                                        // Subtracting one from the lower bound makes a band
                                        // written as 101-200 span 100 units. A lower bound of 0 or
                                        // 1 is treated as 0.
                                        if (dRecLowerLimit - 1 < 0)
                                        {
                                            dRecLowerLimit = 0;
                                        }
                                        else
                                        {
                                            dRecLowerLimit = dRecLowerLimit - 1;
                                        }


                                        dReturnAmount += ((dRecUpperLimit - dRecLowerLimit)) * dCost;
                                    }
                                    else
                                    {
                                        dReturnAmount += (dRecUpperLimit - dtAccumClmSubCodeAmount) * dCost;
                                    }
                                    dAccumPrevAmount += dRecUpperLimit - dtAccumClmSubCodeAmount - dAccumPrevAmount;
                                }
                                else
                                {
                                    // The earlier distance already covered this band, so nothing
                                    // from it is charged to this row.
                                    dAccumPrevAmount += dRecUpperLimit;
                                    dReturnAmount += 0; // do not add to total
                                }
                            }

                            // The cumulative distance ends inside this band.
                            if (dTotalVoucherAmount >= dRecLowerLimit && dTotalVoucherAmount < dRecUpperLimit)
                            {
                                // When the earlier distance already reaches into this band, only
                                // the distance above it is priced. Example: total 130, earlier 110
                                // and cost 0.3 give 6.
                                if (dtAccumClmSubCodeAmount > dRecLowerLimit)
                                {
                                    dReturnAmount += (dTotalVoucherAmount - (dRecLowerLimit - 1) - (dtAccumClmSubCodeAmount - (dRecLowerLimit - 1))) * dCost;
                                }
                                else
                                {
                                    // Same one-unit adjustment for the band start as above, so a
                                    // band starting at 0 is priced from 0.
                                    if (dRecLowerLimit - 1 < 0)
                                    {
                                        dReturnAmount += (dTotalVoucherAmount - dRecLowerLimit) * dCost;
                                    }
                                    else
                                    {
                                        dReturnAmount += (dTotalVoucherAmount - (dRecLowerLimit - 1)) * dCost;
                                    }
                                }
                            }
                            break;
                        default:
                            // For methods without a period, only this row's distance counts. Bands
                            // are priced from the units this row has covered so far.
                            dTotalVoucherAmount = ConvertUtil.ConvertObjToDouble(dr["CURRENCY3"]);
                            if (dTotalVoucherAmount > dRecLowerLimit && dTotalVoucherAmount >= dRecUpperLimit)
                            {
                                // The row's distance passes this whole band, which is priced from
                                // the distance already covered in the row. Example: bands 0-100 at
                                // 0.5 and 101-200 at 0.3 with a distance of 150 give 50 +
                                // (150-100)*0.3 = 65.
                                dReturnAmount += (dRecUpperLimit - dBandCovered) * dCost;
                                dBandCovered += dRecUpperLimit;
                            }
                            if (dTotalVoucherAmount >= dRecLowerLimit && dTotalVoucherAmount < dRecUpperLimit)
                            {
                                if (dRecLowerLimit - 1 < 0)
                                {
                                    dReturnAmount += (dTotalVoucherAmount - dRecLowerLimit) * dCost;
                                }
                                else
                                {
                                    dReturnAmount += (dTotalVoucherAmount - (dRecLowerLimit - 1)) * dCost;
                                }
                            }
                            break;
                    }
                }

            }

            // With a limit and a positive price, the sub-claim is looked up again only for its
            // description used in messages. The limit is then checked against the earlier rows'
            // amount sum and the maximum carried in itmRecord.
            if (itmRecord.bLimit && dReturnAmount > 0)
            {
                var dtSubClaim = new SubClaimAdapter().GetSubClaim(ref dbConn, null, null);
                SubClaimItem oSubClaim = this.GetSubClaim(ref dbConn, dtSubClaim, sClaimCode, sSubCode, sEmpNo, dr["MEDICAL_DATE"].ToDateTime());

                if (!CheckSubClaimLimit(ref dbConn, itemClaimCode, dr, dPrevRowsAmount, dReturnAmount, itmRecord.sSubClaimMethod, itmRecord.dMaxClaim, itmRecord.iNumBlockYear, oSubClaim.sDesc))
                {
                    return false;
                }
            }
            else
            {
                // These templates build CURRENCY1 from several columns. CYVEMEX_TRANS adds
                // CURRENCY2, the mileage, CURRENCY4 and CURRENCY5. LORVITRO_TRANS adds CURRENCY7,
                // the mileage, CURRENCY2 and CURRENCY4, then subtracts CURRENCY5. Both keep the
                // mileage in CURRENCY6. EVROLIO_TRANS only sets amounts for the sub code MILEAGE.
                if (templateKey == "CYVEMEX_TRANS" || templateKey == "LORVITRO_TRANS" || templateKey == "EVROLIO_TRANS")
                {
                    switch (templateKey)
                    {

                        case "CYVEMEX_TRANS":
                            dr["CURRENCY1"] = dr["CURRENCY2"].ToDouble() + dReturnAmount + dr["CURRENCY4"].ToDouble() + dr["CURRENCY5"].ToDouble();
                            dr["CLAIM_AMOUNT"] = dr["CURRENCY1"];
                            dr["EMPLOYER_AMOUNT"] = dr["CLAIM_AMOUNT"];
                            dr["CURRENCY6"] = dReturnAmount;
                            break;
                        case "LORVITRO_TRANS":
                            dr["CURRENCY1"] = dr["CURRENCY7"].ToDouble() + dReturnAmount + dr["CURRENCY2"].ToDouble() + dr["CURRENCY4"].ToDouble() -
                                              dr["CURRENCY5"].ToDouble();
                            dr["CLAIM_AMOUNT"] = dr["CURRENCY1"];
                            dr["EMPLOYER_AMOUNT"] = dr["CLAIM_AMOUNT"];
                            dr["CURRENCY6"] = dReturnAmount;
                            break;
                        case "EVROLIO_TRANS":

                            if (sSubCode == "MILEAGE")
                            {
                                dr["CURRENCY1"] = dReturnAmount;
                                dr["CLAIM_AMOUNT"] = dr["CURRENCY1"];
                                dr["EMPLOYER_AMOUNT"] = dr["CLAIM_AMOUNT"];
                                CheckAddSettingForTransport(ref dbConn, dr, ref dReturnAmount);
                            }
                            


                            break;
                    }

                }
                else
                {
                    // Other templates overwrite the row amounts only when the price is positive.
                    // They then let the setting "27" formula adjust EMPLOYER_AMOUNT, which also
                    // updates dReturnAmount.
                    if (dReturnAmount > 0)
                    {
                        dr["CURRENCY1"] = dReturnAmount;
                        dr["CLAIM_AMOUNT"] = dr["CURRENCY1"];
                        dr["EMPLOYER_AMOUNT"] = dr["CLAIM_AMOUNT"];

                        CheckAddSettingForTransport(ref dbConn, dr, ref dReturnAmount);

                    }
                }
            }

            // MILEAGE_AMOUNT always ends up as the priced amount, replacing any fare value set
            // above. After CheckAddSettingForTransport, this is the adjusted EMPLOYER_AMOUNT.
            dr["MILEAGE_AMOUNT"] = dReturnAmount;

            return true;
        }

        /// <summary>
        /// Runs the setting "27" formula for the row's employee, claim code and medical date with
        /// bInterrupt on. EMPLOYER_AMOUNT is then read back into dAmount and CLAIM_AMOUNT. Without
        /// the setting, the row and dAmount stay unchanged.
        /// </summary>
        private void CheckAddSettingForTransport(ref DbConnect dbConn,DataRow dr, ref double dAmount)
        {
            var objTransaction = new BusinessLogicsAdapter();

            var sEmpCode = dr["EMPCODE"].ToString().Trim();
            var sClaimCode = dr["MEDICAL_CODE"].ToString().Trim();
            var dtMedDate = Extensionz.ToDateTime(dr["MEDICAL_DATE"]);

            var dtAllAddSetting = objTransaction.GetAllAddSetting(ref dbConn, sEmpCode, sClaimCode, dtMedDate);

            var sSettingValue = this.GetSettingKeyValue(dtAllAddSetting, "27");

            if (!string.IsNullOrEmpty(sSettingValue))
            {
                this.EvalFormula(ref dbConn, dr, sSettingValue, true, false);
                dAmount = dr["EMPLOYER_AMOUNT"].ToDouble();
                dr["CLAIM_AMOUNT"] = dAmount;
            }
        }

        /// <summary>
        /// Writes dAmount into CURRENCY1 and CLAIM_AMOUNT and applies setting "27", which may
        /// replace dAmount with EMPLOYER_AMOUNT. It then caps dAmount against the maximum for the
        /// method, counting stored and earlier amounts, and finally writes it to EMPLOYER_AMOUNT
        /// rounded to two places. A false result carries an error in ErrorMessage.
        /// </summary>
        private bool CheckSubClaimLimit(ref DbConnect dbConn, ClaimCodeItem itemClaimCode, DataRow dr, double dAccumPrevAmt, double dAmount,
            string sMethod, double dMaxClaim, int iNumBlockYear, string sSubClaimDesc)
        {
            dr["CURRENCY1"] = dAmount;
            dr["CLAIM_AMOUNT"] = dr["CURRENCY1"];
            CheckAddSettingForTransport(ref dbConn, dr, ref dAmount);

            string sClaimCode = dr["MEDICAL_CODE"].ToString().Trim();
            string sSubCode = dr["SUBCODE"].ToString().Trim();
            string sEmpNo = dr["EMPCODE"].ToString().Trim();
            string sTransNo = dr["TRANS_NO"].ToString().Trim();
            string sRecordId = dr["REC_ID"].ToString().Trim();
            string sStatus = dr["STATUS"].ToString().Trim();
            DateTime dtMed = dr["MEDICAL_DATE"].ToDateTime();
            int iDateMedM = ConvertUtil.ConvertObjToDateTime(dr["MEDICAL_DATE"]).Month;
            int iDateMedY = ConvertUtil.ConvertObjToDateTime(dr["MEDICAL_DATE"]).Year;
            string sErrorMsg = "Claim amount exceeded max limit (per {0} basis).";

            var objClaimCalculation = new ClaimCalculation() { ClmCardProcessor = ClaimCardProcessor };
            switch (sMethod)
            {
                // "R" caps at the maximum even when Proceed_Exceeded is set, and no excess is
                // recorded.
                case "R":
                    if (dAmount > dMaxClaim)
                    {
                        dAmount = dMaxClaim;
                    }
                    break;

                case "D":
                case "M":
                case "Y":
                case "T":
                case "PM":
                    if (sMethod == "M" || sMethod == "T" || sMethod == "Y" || sMethod == "D" || sMethod == "PM")
                    {
                        GetErrorMsg(sMethod, ref sErrorMsg);

                        // For "PM", another claim in the same month rejects the row, with the
                        // sub-claim description in the message.
                        if (sMethod == "PM" && objClaimCalculation.GetCountOfMonthlyClaim(ref dbConn, sEmpNo, sRecordId, iDateMedY, sClaimCode, sSubCode, dtMed) > 0)
                        {
                            ClaimCardProcessor.ErrorMessage = string.Format("Only one {0} can be claimed per month.", sSubClaimDesc);
                            return false;
                        }
                        var itmRecord = new ClaimRecordItem()
                        {
                            sClaimCode = sClaimCode,
                            sSubCode = sSubCode,
                            sEmpNo = sEmpNo,
                            sMode = string.Empty,
                            iMonth = iDateMedM,
                            iYear = iDateMedY,
                            dtMed = dtMed,
                            sTransNo = sTransNo,
                            sRecId = sRecordId,
                            sMethod = sMethod,
                            sStatus = sStatus,
                            iNumBlockYear = 0
                        };

                        // Stored claim amount for the period, plus the earlier rows' amount sum
                        // that the caller passed in.
                        var dAmtClaimed = objClaimCalculation.GetMilegeAmountClaimed(ref dbConn, itmRecord); 
                        dAmtClaimed += dAccumPrevAmt;

                        // An approval also counts the other stored rows of the transaction for the
                        // same employee and sub code. If the transaction has none, it adds the
                        // approved mileage amount for that sub code.
                        if (ClaimCardProcessor.IsApprovingClaim)
                        {
                            string sWhere = "EMPCODE = '" + sEmpNo + "' ";
                            sWhere += "AND SUBCODE='" + sSubCode + "' ";
                            sWhere += "AND REC_ID <> " + sRecordId;

                            DataTable dtClaimAmountSameTrans = objClaimCalculation.GetClaimAmountSameTrans(ref dbConn, sTransNo, sStatus);
                            if (dtClaimAmountSameTrans.Rows.Count > 0)
                            {
                                DataRow[] drsClaimAmtTrans = dtClaimAmountSameTrans.Select(sWhere);

                                if (drsClaimAmtTrans.Length > 0)
                                {
                                    dAmtClaimed += drsClaimAmtTrans.Sum(drloop => drloop["EMPLOYER_AMOUNT"].ToDouble());
                                }

                            }
                            else
                            {
                                dAmtClaimed += objClaimCalculation.GetClaimApprovedMileageAmt(ref dbConn, sTransNo, sSubCode);//for mileage claim only

                            }
                        }

                        if (dAmtClaimed >= dMaxClaim)
                        {
                            //No Proceed
                            if (itemClaimCode.Proceed_Exceeded == false)
                            {
                                // break leaves the switch with dAmount 0, so EMPLOYER_AMOUNT
                                // becomes 0 and the method still returns true.
                                if (ClaimCardProcessor.IsSubmitDraftRecord || ClaimCardProcessor.IsApprovingClaim)//not allow save as draft
                                {
                                    dAmount = 0;
                                    break;
                                }
                                ClaimCardProcessor.ErrorMessage = sErrorMsg;
                                return false;

                            }
                            // With Proceed_Exceeded, the excess over the maximum is recorded and
                            // the amount is kept uncapped.
                            dr["EXCEEDED_AMOUNT"] = Math.Abs(dAmtClaimed - dMaxClaim);

                        }
                        else //claim amount less than amount consumed
                        {
                            // The branch depends on whether CURRENCY1 exceeds EMPLOYER_AMOUNT.
                            // Both branches cap at the room left, but with Proceed_Exceeded they
                            // record different excesses. Example: max 100, claimed 70 and amount
                            // 50 give 30 in the first branch and 20 in the second.
                            if (dr["CURRENCY1"].ToDouble() > dr["EMPLOYER_AMOUNT"].ToDouble())
                            {

                                if ((dAmount + dAmtClaimed) <= dMaxClaim)
                                {
                                }
                                else
                                {
                                    if (itemClaimCode.Proceed_Exceeded == false)
                                    {
                                        dAmount = dMaxClaim - dAmtClaimed;
                                    }
                                    else
                                    {
                                        dr["EXCEEDED_AMOUNT"] = Math.Abs(dMaxClaim - dAmtClaimed);
                                    }
                                }

                            }
                            else
                            {
                                if ((dAmount + dAmtClaimed) >= dMaxClaim)
                                {
                                    //No Proceed
                                    if (itemClaimCode.Proceed_Exceeded == false)
                                    {
                                        dAmount = dMaxClaim - dAmtClaimed;
                                    }
                                    else
                                    {
                                        dr["EXCEEDED_AMOUNT"] = Math.Abs(dAmount + dAmtClaimed - dMaxClaim);

                                    }
                                }
                            }
                        }

                    }
                    break;
                case "BY":
                    sErrorMsg = string.Format(sErrorMsg, "block year");

#region block year limit
                    // With no block-year count, "BY" applies no cap and raises no error, and the
                    // amount passes through to the rounding below.
                    if (iNumBlockYear > 0)
                    {

                        var itmRecord = new ClaimRecordItem()
                        {
                            sClaimCode = sClaimCode,
                            sSubCode = sSubCode,
                            sEmpNo = sEmpNo,
                            sMode = string.Empty,
                            iMonth = iDateMedM,
                            iYear = iDateMedY,
                            dtMed = dtMed,
                            sTransNo = sTransNo,
                            sRecId = sRecordId,
                            sMethod = sMethod,
                            sStatus = sStatus,
                            iNumBlockYear = iNumBlockYear
                        };
                        var dAmtClaimed = objClaimCalculation.GetMilegeAmountClaimed(ref dbConn, itmRecord);
                        dAmtClaimed += dAccumPrevAmt;

                        if (dAmtClaimed >= dMaxClaim)
                        {
                            //No Proceed
                            if (itemClaimCode.Proceed_Exceeded == false)
                            {
                                if (ClaimCardProcessor.IsSubmitDraftRecord || ClaimCardProcessor.IsApprovingClaim)//not allow save as draft
                                {
                                    dAmount = 0;
                                }
                                else
                                {
                                    ClaimCardProcessor.ErrorMessage = sErrorMsg;
                                    return false;

                                }

                            }
                            else
                            {
                                dr["EXCEEDED_AMOUNT"] = dAmtClaimed - dMaxClaim;
                            }

                        }
                        else //claim amount less than amount consumed
                        {
                            if ((dAmount + dAmtClaimed) >= dMaxClaim)
                            {
                                //No Proceed
                                if (itemClaimCode.Proceed_Exceeded == false)
                                {
                                    dAmount = dMaxClaim - dAmtClaimed;
                                }
                                else
                                {
                                    dr["EXCEEDED_AMOUNT"] = Math.Abs(dAmount + dAmtClaimed - dMaxClaim);

                                }
                            }
                        }
                    }
#endregion
                    break;
            }
            // Math.Round with two digits uses the default midpoint-to-even rule. EvalFormula
            // rounds away from zero instead.
            dr["EMPLOYER_AMOUNT"] = Math.Round(dAmount, 2); //do not allow >2 dec
            return true;
        }

        /// <summary>
        /// Fills the {0} placeholder with the period word for "M", "T", "Y", "D" and "BY". Any
        /// other method leaves sErrorMsg as it was.
        /// </summary>
        private void GetErrorMsg(string sMethod, ref string sErrorMsg)
        {
            switch (sMethod)
            {
                case "M":
                    sErrorMsg = string.Format(sErrorMsg, "monthly");
                    break;

                case "T":
                    sErrorMsg = string.Format(sErrorMsg, "transaction");
                    break;

                case "Y":
                    sErrorMsg = string.Format(sErrorMsg, "yearly");
                    break;

                case "D":
                    sErrorMsg = string.Format(sErrorMsg, "daily");
                    break;
                case "BY":
                    sErrorMsg = string.Format(sErrorMsg, "block year");
                    break;
            }
        }

        /// <summary>
        /// The formula must write EMPLOYER_AMOUNT for the result to be seen here. Otherwise dAmount
        /// is whatever that column held before.
        /// </summary>
        private void GetDefaultMethodAmount(ref DbConnect dbConn, DataRow dr, ref double dAmount, string sCalFormula)
        {
            this.EvalFormula(ref dbConn, dr, sCalFormula, false, true);
            dAmount = ConvertUtil.ConvertObjToDouble(dr["EMPLOYER_AMOUNT"]);
        }

        #endregion

        #region reuse funtions

        /// <summary>
        /// Returns null when the table is empty or nothing matches. A match needs the same mapped
        /// claim code and sub code. SingleOrDefault throws InvalidOperationException when more than
        /// one sub-claim matches.
        /// </summary>
        public SubClaimItem GetSubClaim(ref DbConnect dbConn, DataTable dtSubClaim, string sClaimCode, string sSubCode, string sEmpCode, DateTime dtMed)
        {
            if (dtSubClaim != null && dtSubClaim.Rows.Count > 0)
            {
                SubClaimItem[] dtAllSubClaim = dtSubClaim.ToCollection<SubClaimItem>().ToArray();

                var dac = new SubClaimAdapter();
                // Only sub-claims tied to benefit schemes are filtered by the employee's scheme at
                // the medical date.
                bool IsWithBenefitScheme = dac.IsSubClaimWithBenefitScheme(ref dbConn, sSubCode, "SUB", sClaimCode);

                if (IsWithBenefitScheme)
                {
                    var sBenfitScheme = new ClmEmployeeAdapter().GetEmpBenefitScheme(ref dbConn, sEmpCode, dtMed);

                    // Each candidate's sBenefitScheme is split on commas and matched exactly
                    // against the employee's scheme, so "A,B" matches scheme "B", but "A, B"
                    // yields " B" and does not.
                    return (from itm in dtAllSubClaim
                            where
                                itm.sMapClaim == sClaimCode &&
                                itm.sCode == sSubCode
                            select new
                            {
                                itm,
                                splitBen = itm.sBenefitScheme.Split(','),
                            }
                              into e
                              from iteratorItem in e.splitBen
                              where iteratorItem.Equals(sBenfitScheme)
                              select e.itm).SingleOrDefault();
                }

                return (from itm in dtAllSubClaim
                        where
                            itm.sMapClaim == sClaimCode &&
                            itm.sCode == sSubCode
                        select itm
                            ).SingleOrDefault();
            }

            else
            {
                return null;
            }
        }

        /// <summary>
        /// Builds the filter for earlier rows of the same employee and sub code. "D" adds the same
        /// date, "M" the same month and year, "Y" the same calendar year and "BY" the block-year
        /// range. Any other method, such as "T" or "E", adds no period clause.
        /// </summary>
        private string ReturnDataRowSelectStatement(ref DbConnect dbConn, DataRow dr, ClaimRecordItem itmRecord)
        {
            string sEmpNo = dr["EMPCODE"].ToString().Trim();
            string sClaimCode = dr["MEDICAL_CODE"].ToString().Trim();
            string sSubCode = dr["SUBCODE"].ToString().Trim();
            string sRecordId = dr["REC_ID"].ToString().Trim();
            DateTime dtMedDate = ConvertUtil.ConvertObjToDateTime(dr["MEDICAL_DATE"]);

            string sWhere = "EMPCODE ='" + sEmpNo + "' " + "AND SUBCODE='" + sSubCode + "' " + "AND REC_ID < " + sRecordId;

            if (itmRecord.sSubClaimMethod == "D")
            {
                sWhere += " AND MEDICAL_DATE = '" + dr["MEDICAL_DATE"].ToString().Trim() + "'";
            }
            else if (itmRecord.sSubClaimMethod == "M")
            {
                sWhere += " AND sMonth = '" + dtMedDate.ToString("MM") + "' AND sYear = '" + dtMedDate.ToString("yyyy") + "'";
            }
            else if (itmRecord.sSubClaimMethod == "Y")
            {
                sWhere += " AND sYear = '" + dtMedDate.ToString("yyyy") + "' ";
            }
            else if (itmRecord.sSubClaimMethod == "BY")
            {
                DateTime dtCfgFrom = DateTime.MinValue, dtCfgTo = DateTime.MinValue;
                new InitializationAdapter().GetBlockYearDateRange(ref dbConn, sEmpNo, sClaimCode, ClaimCardProcessor.BlockYearDateType, itmRecord.iNumBlockYear, dtMedDate,
                    ref dtCfgFrom, ref dtCfgTo);

                sWhere += string.Format(CultureInfo.InvariantCulture, " AND (MEDICAL_DATE >= #{0:MM/dd/yyyy}# AND MEDICAL_DATE < #{1:MM/dd/yyyy}#)", dtCfgFrom, dtCfgTo);
            }

            return sWhere;
        }

        /// <summary>
        /// Returns the first value stored under an exact match of the setting key, or an empty
        /// string when there is no such row or its value is null.
        /// </summary>
        public string GetSettingKeyValue(DataTable dtClaimSettingKeys, string sSettingKey)
        {
            return (from itmSelect in dtClaimSettingKeys.ToCollection<AddSettingItem>().ToArray()
                    where itmSelect.sSettingKey == sSettingKey
                    select itmSelect.sSettingValue).FirstOrDefault() ?? "";
        }

        /// <summary>
        /// The formula is a ";" list of "expression=TARGET" entries. Each expression is upper-cased
        /// and has row column names replaced by formatted values. It is then evaluated by
        /// CalcEngine, rounded to two places away from zero, and written to TARGET. An expression
        /// containing ":" is read instead as a time range.
        /// </summary>
        public void EvalFormula(ref DbConnect dbConn, DataRow dr, string sFormula, bool bInterrupt = false, bool bIsSubCodeValidate = false, params object[] parameters)
        {
            if (!string.IsNullOrEmpty(sFormula))
            {
                var formulaArr = sFormula.Split(';');
                for (int i = 0; i < formulaArr.Length; i++)
                {
                    if (!string.IsNullOrEmpty(formulaArr[i]))
                    {
                        string sClaimRefCode = string.Empty;
                        string key = formulaArr[i].Split('=')[0].ToUpper().Trim();
                        // The column map is rebuilt for every entry, so a value written by one
                        // entry is seen by later entries in the same formula.
                        var dicMatchingData = MatchingData(dr);

                        #region Job level amount
                        // JOB_LEVEL is replaced by the amount for the employee's job level. A
                        // country code takes part unless the sub code's reference template is
                        // CYVEMEX_ENTER.
                        if (key.Contains("JOB_LEVEL"))
                        {
                            var claimCalculator = new ClaimCalculation();
                            claimCalculator.ClmCardProcessor = ClaimCardProcessor;
                            string subCode = string.Empty, countryCode = string.Empty;
                            string claimCode = dr["MEDICAL_CODE"].ToString().Trim();
                            if (dr.Table.Columns.Contains("SUBCODE")) subCode = dr["SUBCODE"].ToString().Trim();
                            sClaimRefCode = GetTemplateUniqueKey(ref dbConn, claimCode);

                            if (dr.Table.Columns.Contains("COUNTRY_CODE"))
                            {
                                var sClaimCodeBasicFile = new ClmMiscHelperAdapter().GetReferenceMapCode(ref dbConn, subCode);
                                sClaimRefCode = GetTemplateUniqueKey(ref dbConn, sClaimCodeBasicFile);
                                countryCode = sClaimRefCode == "CYVEMEX_ENTER" ? string.Empty : dr["COUNTRY_CODE"].ToString().Trim();
                            }

                            var jobLevelCalculated = claimCalculator.GetAmountBasedOnJobLevel(ref dbConn, dr["EMPCODE"].ToString(), claimCode, subCode, countryCode);
                            // JOB_LEVEL is not among the columns MatchingData collects, so adding
                            // it here never collides with a row value.
                            dicMatchingData.Add("JOB_LEVEL", jobLevelCalculated);

                        }


                        #endregion

                        foreach (KeyValuePair<string, object> entry in dicMatchingData.OrderByDescending(e => e.Key.Length))
                        {
                            // The replacement is plain text over the upper-cased expression. Longer
                            // names go first, so a column name that is a prefix of another is not
                            // replaced inside it.
                            key = key.Replace(entry.Key, this.GetValue(entry.Key, entry.Value.ToString()));
                        }
                        if (!key.Contains(":"))
                        {


                            // Commas are removed before evaluation, so a value formatted with
                            // group separators is read as one number.
                            double dAmount = (double)new CalcEngine().Evaluate(key.Replace(",", ""));
                            dAmount = Math.Round(dAmount, 2, MidpointRounding.AwayFromZero);
                            if (formulaArr[i].Split('=')[1].Trim().ToUpper().Equals("EMPLOYER_AMOUNT", 
                                StringComparison.CurrentCultureIgnoreCase))
                            {

                                // With bInterrupt on and EMPLOYER_AMOUNT as the target, a higher
                                // result is written only outside sub-code validation. A lower
                                // positive result is always written, and an equal, zero or
                                // negative result is ignored. Example: with 100 stored, 120 is
                                // written unless validating, 80 is written, and 0 is not.
                                if (bInterrupt)
                                {
                                 
                                    if (dAmount > dr["EMPLOYER_AMOUNT"].ToDouble())
                                    {
                                        if (!bIsSubCodeValidate)
                                        {
                                            dr[formulaArr[i].Split('=')[1].Trim()] = dAmount; 
                                        }
                                    }
                                    else if (dAmount < dr["EMPLOYER_AMOUNT"].ToDouble() && dAmount > 0)
                                    {
                                        dr[formulaArr[i].Split('=')[1].Trim()] = dAmount;
                                    }

                                }
                                else
                                {
                                    dr[formulaArr[i].Split('=')[1].Trim()] = dAmount;
                                }

                            }
                            else
                            {

                                // For the CYVEMEX_ENTER reference template, negative results are
                                // floored at 0.
                                if (sClaimRefCode == "CYVEMEX_ENTER")
                                {
                                    if ((dAmount) >= 0)
                                    {
                                        dr[formulaArr[i].Split('=')[1].Trim()] = dAmount;
                                    }
                                    else
                                    {
                                        dr[formulaArr[i].Split('=')[1].Trim()] = 0;
                                    }
                                }
                                else
                                {
                                    dr[formulaArr[i].Split('=')[1].Trim()] = dAmount;
                                }

                            }
                        }
                        else
                        {
                            // A time entry reads as start-end in the key, for example
                            // "18:30-09:00=CURRENCY5". Each part is joined to today's date and
                            // parsed.
                            DateTime dtStComparer = Extensionz.ToDateTime(DateTime.Now.ToString("dd/MM/yyyy") + " " + key.Split('-')[1]);
                            DateTime dtFirstComparer = Extensionz.ToDateTime(DateTime.Now.ToString("dd/MM/yyyy") + " " + key.Split('-')[0]);

                            // A value is written only when the second time is earlier than the
                            // first. Otherwise the method returns, and any later entries in the
                            // formula are not evaluated.
                            if (dtStComparer < dtFirstComparer)
                            {
                                var timSpn = dtFirstComparer - dtStComparer;
                                // Hours plus minutes over 60, rounded to two places. Example: 9
                                // hours 30 minutes gives 9.5.
                                double dTime = (timSpn.Hours + Extensionz.ToDouble(timSpn.Minutes) / ConvertUtil.ConvertObjToDouble(60));
                                dr[formulaArr[i].Split('=')[1].Trim()] = Math.Round(dTime, 2);
                            }
                            else
                            {
                                return;
                            }
                        }
                    }

                }
            }
        }

       
        /// <summary>
        /// Maps each row column whose upper-cased caption is CURRENCY1 to CURRENCY20, STRING1 to
        /// STRING20, GST_AMOUNT, EXG_RATE, EMPLOYER_AMOUNT, FOREIGN_CURRENCY or MILEAGE_AMOUNT to
        /// its value. Matching uses Caption, not ColumnName, and listed columns missing from the
        /// row are simply left out.
        /// </summary>
        private Dictionary<string, object> MatchingData(DataRow dr)
        {
            var dictionary = new Dictionary<string, object>();

            List<string> arrColumnName = new List<string>();

            List<string> arrData = new List<string> { "CURRENCY", "STRING" };

            for (int i = 0; i < arrData.Count; i++)
            {
                for (int icolumn = 1; icolumn <= 20; icolumn++)
                {
                    arrColumnName.Add(arrData[i].Trim() + icolumn);
                }
            }

            #region claim Amount
            arrColumnName.Add("GST_AMOUNT");
            arrColumnName.Add("EXG_RATE");
            arrColumnName.Add("EMPLOYER_AMOUNT");
            arrColumnName.Add("FOREIGN_CURRENCY");
            arrColumnName.Add("MILEAGE_AMOUNT");
            #endregion

            for (int i = 0; i < dr.ItemArray.Length; i++)
            {
                for (int j = 0; j < arrColumnName.Count; j++)
                {
                    if ((dr.Table.Columns[i]).Caption.ToUpper().Trim() == (arrColumnName[j]).Trim().ToUpper())
                    {
                        dictionary.Add(dr.Table.Columns[i].Caption.ToUpper(), dr[i]);
                    }
                }

            }

            return dictionary;
        }

        /// <summary>
        /// Wraps the expression in a generated class whose single method returns it, compiles it in
        /// memory against system.dll and invokes it. A compile error throws
        /// InvalidExpressionException with the first error text, and a failed instance creation
        /// returns null.
        /// </summary>
        [Obsolete("Please use CalcEngine instead of using this")]
        private object Eval(string sExpression)
        {
            var csc = new Microsoft.CSharp.CSharpCodeProvider();

            var cp = new CompilerParameters();
            cp.ReferencedAssemblies.Add("system.dll");
            cp.CompilerOptions = "/t:library";
            cp.GenerateInMemory = true;
            StringBuilder sb = new StringBuilder("");
            sb.Append("using System;\n");
            sb.Append("namespace CSCodeEvaler{ \n");
            sb.Append("public class CSCodeEvaler{ \n");
            sb.Append("public object EvalCode(){\n");
            sb.Append("return " + sExpression + "; \n");
            sb.Append("} \n");
            sb.Append("} \n");
            sb.Append("}\n");

            CompilerResults cr = csc.CompileAssemblyFromSource(cp, sb.ToString());
            if (cr.Errors.Count > 0)
                throw new InvalidExpressionException(String.Format("Error ({0}) evaluating: {1}", cr.Errors[0].ErrorText, sExpression));

            System.Reflection.Assembly a = cr.CompiledAssembly;
            object o = a.CreateInstance("CSCodeEvaler.CSCodeEvaler");

            if (o != null)
            {
                Type t = o.GetType();
                MethodInfo mi = t.GetMethod("EvalCode");

                return mi.Invoke(o, null);
            }

            return null;
        }

        /// <summary>
        /// Format value for formula evaluation
        /// </summary>
        public string GetValue(string sColumnName, string sValue)
        {
            // An empty exchange rate becomes "0.00". Otherwise it is formatted with the configured
            // exchange-rate decimal places, so the rate keeps its precision inside the formula.
            if (sColumnName.EqualsIgnoreCase("EXG_RATE"))
            {
                if (string.IsNullOrEmpty(sValue)) return "0.00";
                return DataFormat.GetDoubleFormat(sValue, "EXG_RATE",
                    ClaimCardProcessor.ExgRateDecimalPoint); //for claim amount deduction                    
            }
            
            // All other columns, including STRING columns, go through DataFormat.GetDoubleFormat
            // with an empty name and 0.
            return DataFormat.GetDoubleFormat(sValue, string.Empty, 0);
        }

        /// <summary>
        /// The template file name has its extension removed before the unique key is taken, so the
        /// key does not depend on the file type.
        /// </summary>
        public string GetTemplateUniqueKey(ref DbConnect dbConn, string sClaimCode)
        {
            var objTemplateHelper = new TemplateHelper();
            string sTemplateFileName = objTemplateHelper.GetTemplateFileName(ref dbConn, sClaimCode);
            return objTemplateHelper.GetUniqueKey(Path.GetFileNameWithoutExtension(sTemplateFileName));
        }

        #endregion
    }
}

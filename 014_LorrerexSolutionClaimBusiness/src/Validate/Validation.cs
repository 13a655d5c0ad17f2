/*
 * Validates and adjusts the amounts on each row of a claim DataView against sub-claim limits and
 * overall entitlements, and writes RECEIPT_AMOUNT, CLAIM_AMOUNT, EMPLOYER_AMOUNT, EXCEEDED_AMOUNT
 * and MILEAGE_AMOUNT back into the rows. ValidateSubClaim chooses TransportCalculation or
 * DefaultCalculation. Both walk every row of the view and work out a per-row amount from a
 * sub-claim formula, tiered mileage rates, group currency fields or the receipt amount. They cap
 * that amount by the sub-claim method's period limit, then hand the row to CheckEntitlement for
 * the scheme-wide cap. Lookups are memoised in instance dictionaries, and ClaimCardProcessor must
 * be set first because its Actor flags steer the branches and its ErrorMessage carries each
 * failure reported by a false return.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using Lorrerex.Misc;
using Lorrerex.Misc.Attributes;
using Lorrerex.Solution.Claim.Business.Handlers;
using Lorrerex.Solution.Claim.Business.Managers;
using Lorrerex.Solution.Claim.Core;
using Lorrerex.Solution.Claim.Core.Interfaces;
using Lorrerex.Solution.Claim.Core.Items;
using Lorrerex.Solution.Claim.Core.Params;
using static Lorrerex.Solution.Claim.Core.Resource;
using Lorrerex.Solution.Claim.Library;
using Lorrerex.Solution.Claim.Core.Tokens;
using Lorrerex.Solution.Claim.Core.Utils;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Shared.Items;

namespace Lorrerex.Solution.Claim.Business.Validate
{
    /// <summary>
    /// The public cache dictionaries below belong to the instance and are never cleared here.
    /// Reusing one Validation object for several cards therefore reuses earlier lookups, while a
    /// new instance starts with all caches empty.
    /// </summary>
    [HandlerAttribute("Validation")]
    public class Validation : BaseHandler, IValidate
    {

        /// <summary>
        /// Benefit scheme per employee, keyed by employee number plus "_" plus the receipt date's
        /// default ToString. Every row with the same employee and date string shares one
        /// GetEmpBenefitScheme call.
        /// </summary>
        public Dictionary<string, string> BenefitSchemeCache = new Dictionary<string, string>();
        /// <summary>
        /// Holds a single entry under the key "SUBCLAIM": the whole table from GetSubClaim(null).
        /// FilterSubClaim later narrows it to one scheme, claim code and sub-claim for each row.
        /// </summary>
        public Dictionary<string, DataTable> SubClaimCache = new Dictionary<string, DataTable>();
        /// <summary>
        /// Group-field definitions keyed by claim code plus "_" plus sub-claim. DefaultCalculation
        /// and GetGroupFieldAmount both fill and read this cache, so whichever runs first supplies
        /// the table for the other.
        /// </summary>
        public Dictionary<string, DataTable> GroupFieldCache = new Dictionary<string, DataTable>();
        /// <summary>
        /// Setting-key tables keyed by benefit scheme plus "_" plus medical code. Only
        /// CheckSettingKeyForTransport uses this cache; the no-limit branch of TransportCalculation
        /// fetches its setting data directly each time.
        /// </summary>
        public Dictionary<string, DataTable> SettingKeyCache = new Dictionary<string, DataTable>();
        /// <summary>
        /// Entitlement lists keyed by employee, claim code, scheme and the record's start and end
        /// dates in ddMMyyyy form. Records that fall in the same entitlement window share one
        /// GetEnts call, and a null result is cached as well.
        /// </summary>
        public Dictionary<string, List<EntitlementItem>> EntitlementCache = new Dictionary<string, List<EntitlementItem>>();
        /// <summary>
        /// Entitlement date ranges (Item1 start, Item2 end) keyed by receipt date, employee, scheme
        /// and claim code. The range computed for the first row with those four values is reused
        /// for every later row that shares them.
        /// </summary>
        public Dictionary<string, Tuple<DateTime, DateTime>> DateCache = new Dictionary<string, Tuple<DateTime, DateTime>>();

        public Validation(CredentialToken credentialToken)
            : base(credentialToken)
        {
        }

        public Validation(CredentialToken credentialToken, ClaimToken claimToken)
            : base(credentialToken, claimToken)
        {
        }

        /// <summary>
        /// Must be assigned before any validation method runs: error messages are written to its
        /// ErrorMessage and its Actor flags (approve, edit, submit, draft, reject, admin import)
        /// choose the capping branches.
        /// </summary>
        public IClaimCardProcess ClaimCardProcessor { get; set; }

        public DataTable SettingKeyData { get; set; }

        #region public bool ValidateSubClaim(ClaimCardItem card, DataRow dr, DataView dv) 
        /// <summary>
        /// Validate entitlement based on dr input.
        /// </summary>
        /// <param name="card"> The ClaimCardItem data. </param>
        /// <param name="dr"> The datarow to be validated. </param>
        /// <param name="dv"> The dataview to get the sample data for accumration. </param>
        /// <returns> Boolean true, if entitlement is not exceeded. </returns>
        public bool ValidateSubClaim(ClaimCardItem card, DataRow dr, DataView dv)
        {
            // ToTrim is applied to both fields. The checks below treat a blank value the same as a
            // missing one and skip validation entirely.
            string subClaim = dr["SUBCODE"].ToTrim();
            string medicalCode = dr["MEDICAL_CODE"].ToTrim();

            if (!string.IsNullOrEmpty(subClaim) && !string.IsNullOrEmpty(medicalCode))
            {
                // The dr row only decides whether validation runs. Both calculations then process
                // every row of dv, in view order, and return false at the first row that fails.
                // Each failing path leaves its reason in ClaimCardProcessor.ErrorMessage.
                return card.ClaimCodeDetail.IsTransportClaim ? TransportCalculation(card.ClaimCodeDetail, dv, dr) : DefaultCalculation(card.ClaimCodeDetail, dv, dr);
            }

            return true;
        }
        #endregion

        #region public virtual bool TransportCalculation(ClaimCodeItem claimCodeDetail, DataView dv, DataRow dr)
        /// <summary>
        /// Validate entitlement based on Transport Code input.
        /// </summary>
        /// <param name="claimCodeDetail"> The ClaimCodeItem data. </param>
        /// <param name="dv"> The Dataview data. </param>
        /// <param name="dr"> The DataRow data. </param>
        /// <returns> Boolean true, if entitlement is not exceeded. </returns>
        public virtual bool TransportCalculation(ClaimCodeItem claimCodeDetail, DataView dv, DataRow dr)
        {
            var codeManager = new CodeManager(CredentialToken);
            var entitlementManager = new EntitlementManager(CredentialToken);

            // The full sub-claim table is loaded once and cached under the fixed key "SUBCLAIM".
            // Every later row, and ReturnMilegeAmount, reads it from the cache instead of querying
            // again.
            if (!SubClaimCache.ContainsKey("SUBCLAIM")) 
                SubClaimCache.Add("SUBCLAIM", codeManager.GetSubClaim(null));
            var subClaim = SubClaimCache["SUBCLAIM"];
            // Passed by ref into GetAmountByMethod for each row. ReturnMilegeAmount resets it to
            // zero at its start, so no value is carried from one row to the next.
            double entitlement = 0;

            // Defaults and Checks to Variables
            for (var loop = 0; loop < dv.Count; loop++)
            {
                // Both accumulators restart at zero for each row. GetGroupFieldAmount adds to its
                // ref argument rather than overwriting it, so without this reset one row's
                // group-field total would leak into the next.
                double accumulatePrevAmount = 0;
                double accumulatePrevAmountField = 0;

                // The transport mode column is STRING1 when the view has one, otherwise SUBCODE.
                // The choice is stored in TransportMode.Field, which ReturnMilegeAmount reads back
                // to pick its mileage filter and summing rules.
                TransportMode.Field = dv.Table.Columns.Contains("STRING1") ? "STRING1" : "SUBCODE";
                string tMode = TransportMode.Field;

                DateTime medicalDate = dv[loop].Row["MEDICAL_DATE"].ToDateTime();
                // The record starts with method "R" and block-year count 0. These defaults stay in
                // place when no sub-claim matches, and the record then goes straight to
                // CheckEntitlement with only the row's own fields filled in.
                var record = new ClaimRecordItem
                {
                    EmpNo = dv[loop].Row["EMPCODE"].ToTrim(),
                    TransNo = dv[loop].Row["TRANS_NO"].ToTrim(),
                    RecordId = dv[loop].Row["REC_ID"].ToTrim(),
                    ClaimCode = dv[loop].Row["MEDICAL_CODE"].ToTrim(),
                    SubClaim = dv[loop].Row["SUBCODE"].ToTrim(),
                    Level = dv[loop].Row["STATUS"].ToTrim(),
                    ReceiptDate = medicalDate,
                    Month = medicalDate.Month,
                    ProrateMethod = claimCodeDetail.ProrateMethod,
                    SubClaimMethod = "R",
                    BlockYearNo = 0,
                };

                if (!BenefitSchemeCache.ContainsKey(record.EmpNo + "_" + record.ReceiptDate.ToString()))
                    BenefitSchemeCache.Add(record.EmpNo + "_" + record.ReceiptDate.ToString(), new EmpManager(CredentialToken).GetEmpBenefitScheme(record.EmpNo, record.ReceiptDate.ToDateTime()));

                record.BenefitScheme = BenefitSchemeCache[record.EmpNo + "_" + record.ReceiptDate.ToString()];

                // A null result means no sub-claim is configured for this scheme, claim and
                // sub-code. In that case the limit, formula and negative-claim checks are all
                // skipped for the row.
                var result = codeManager.FilterSubClaim(subClaim, record.BenefitScheme, record.ClaimCode, record.SubClaim);
                if (result != null)
                {
                    var formula = result.Formula;

                    // A MaxLimit of zero or below means the sub-claim has no limit. WithLimit then
                    // steers the no-formula path into the setting-key or group-field branch below.
                    record.WithLimit = result.MaxLimit > 0;
                    record.MaxLimit = result.MaxLimit.ToDouble();
                    record.SubClaimMethod = result.SubClaimMethod;
                    record.BlockYearNo = result.BlockYear.ToInt();

                    var startDate = DateTime.MinValue;
                    var endDate = DateTime.MinValue;

                    // The date range is computed through GetDateRange with ref outputs, then
                    // cached. Later rows with the same receipt date, employee, scheme and claim
                    // code take the cached start and end dates instead of calling it again.
                    if (!DateCache.ContainsKey(record.ReceiptDate.ToString() + "_" + record.EmpNo + "_" + record.BenefitScheme + "_" + record.ClaimCode))
                    {
                        entitlementManager.GetDateRange(ref startDate, ref endDate, record.ReceiptDate.ToDateTime(), record.EmpNo, record.BenefitScheme, record.ClaimCode, record.ProrateMethod, record.BlockYearNo.ToInt());
                        DateCache.Add(record.ReceiptDate.ToString() + "_" + record.EmpNo + "_" + record.BenefitScheme + "_" + record.ClaimCode, new Tuple<DateTime, DateTime>(startDate, endDate));
                    }
                    else
                    {
                        startDate = DateCache[record.ReceiptDate.ToString() + "_" + record.EmpNo + "_" + record.BenefitScheme + "_" + record.ClaimCode].Item1;
                        endDate = DateCache[record.ReceiptDate.ToString() + "_" + record.EmpNo + "_" + record.BenefitScheme + "_" + record.ClaimCode].Item2;
                    }

                    record.StartDate = startDate;
                    record.EndDate = endDate;

                    // With negative claims enabled, the sub-claim's IsNegativeClaim flag restricts
                    // the sign of RECEIPT_AMOUNT. Under "N", a receipt of 25 fails as greater than
                    // 0. Under "P", a receipt of -25 fails. Any other flag value accepts either
                    // sign.
                    if (ClaimToken.EnableNegativeClaim)
                    {
                        // Defaults and Checks to Variables
                        double rAmount = dv[loop]["RECEIPT_AMOUNT"].ToDouble();

                        if (result.IsNegativeClaim == "N" && rAmount > 0)
                        {
                            ClaimCardProcessor.ErrorMessage = string.Format("{0} cannot be greater than {1}.", "Receipt Amount", "0");

                            return false;
                        }

                        if (result.IsNegativeClaim == "P" && rAmount < 0)
                        {
                            ClaimCardProcessor.ErrorMessage = string.Format("{0} must be greater than {1}.", "Receipt Amount", "0");

                            return false;
                        }
                    }

                    // A non-empty formula selects the tiered mileage path. Without a formula, the
                    // row is priced from its group fields, optionally capped by the sub-claim
                    // limit.
                    if (!string.IsNullOrEmpty(formula))
                    {
                        string[] prevColumn = formula.Split(',');
                        // Only formula entries whose upper-cased text contains the row's transport
                        // mode are kept, each followed by '@'. For example, with mode "car" and
                        // formula "CAR:1-500?0.5,CAR:501-1000?0.3,BIKE:1-100?0.2", record.Formula
                        // becomes "CAR:1-500?0.5@CAR:501-1000?0.3@". A blank mode keeps no
                        // entries.
                        if (!string.IsNullOrEmpty(dv[loop].Row[tMode].ToTrim()))
                        {
                            foreach (string str in prevColumn)
                            {
                                if (str.ToTrimUp().Contains(dv[loop].Row[tMode].ToTrimUp()))
                                    record.Formula = record.Formula + str.Trim() + "@";
                            }
                        }

                        // Prices the row from the collected tiers and applies the sub-claim limit.
                        // A false result has already set the error message, so it is returned as
                        // is.
                        if (!GetAmountByMethod(claimCodeDetail, ref entitlement, dv[loop].Row, dv, record))
                            return false;
                    }
                    else
                    {
                        if (record.WithLimit)
                        {
                            DataTable dt = dv.ToTable();
                            dt = DataUtil.AddFilterColumn(dt);

                            // Earlier rows in this view are those with a smaller REC_ID and the
                            // same SUBCODE. ReturnMethodFilter then narrows them to the same day,
                            // month or entitlement window, depending on the sub-claim method.
                            string filter = "REC_ID<" + dv[loop].Row["REC_ID"]
                                + " and SUBCODE='" + record.SubClaim + "'";

                            filter += ReturnMethodFilter(record);

                            DataRow[] drPrev = dt.Select(filter);

                            if (drPrev.Length > 0)
                            {
                                // The EMPLOYER_AMOUNT already granted to earlier rows in this
                                // batch counts as consumed when the current row is checked against
                                // the limit.
                                accumulatePrevAmount += drPrev.Sum(o => o["EMPLOYER_AMOUNT"].ToDouble());
                            }

                            GetGroupFieldAmount(dv[loop].Row, ref accumulatePrevAmountField);

                            // The earlier rows' total is passed as the already-claimed amount, and
                            // the row's group-field currency sum as the new amount.
                            // CheckSubClaimLimit writes the capped result into EMPLOYER_AMOUNT.
                            if (!CheckSubClaimLimit(claimCodeDetail, dv[loop].Row, accumulatePrevAmount, accumulatePrevAmountField, record.SubClaimMethod, record.MaxLimit.ToDouble(), record.BlockYearNo.ToInt(), result.Desc))
                                return false;
                        }

                        if (!record.WithLimit)
                        {
                            BusinessLogicManager settingBusinessLogicManager = new BusinessLogicManager(CredentialToken);
                            DataTable settingData = settingBusinessLogicManager.GetAllSettingKey(record.BenefitScheme, record.ClaimCode);
                            // When the setting value for this scheme and claim code is present, it
                            // is evaluated as a row formula. Otherwise the row's amounts come from
                            // its group fields.
                            string amount_RECEIPT_CALCULATION = settingBusinessLogicManager.GetSettingKeyValue(settingData, "27");

                            if (!string.IsNullOrEmpty(amount_RECEIPT_CALCULATION))
                            {
                                // The formula is evaluated with interrupt set and validateSubClaim
                                // cleared. An EMPLOYER_AMOUNT result is written whenever it is
                                // positive and differs from the current value. CLAIM_AMOUNT then
                                // mirrors whatever EMPLOYER_AMOUNT holds.
                                EvalFormula(dv[loop].Row, amount_RECEIPT_CALCULATION, true, false);
                                dv[loop]["CLAIM_AMOUNT"] = dv[loop]["EMPLOYER_AMOUNT"];
                            }
                            else
                            {
                                // Without a setting formula, the sum of the row's configured
                                // currency group fields replaces all three amount columns.
                                GetGroupFieldAmount(dv[loop].Row, ref accumulatePrevAmountField);
                                dv[loop]["RECEIPT_AMOUNT"] = accumulatePrevAmountField;
                                dv[loop]["CLAIM_AMOUNT"] = accumulatePrevAmountField;
                                dv[loop]["EMPLOYER_AMOUNT"] = accumulatePrevAmountField;
                            }
                        }
                    }
                }

                // Every row ends with the entitlement-wide check, including rows with no matching
                // sub-claim. That check can still lower EMPLOYER_AMOUNT or fail the whole
                // validation.
                if (!CheckEntitlement(claimCodeDetail, dv[loop].Row, dv, record))
                {
                    return false;
                }
            }
            return true;
        }
        #endregion

        #region public virtual bool DefaultCalculation(ClaimCodeItem claimCodeDetail, DataView dv, DataRow dr)
        /// <summary>
        /// Validate entitlement based on sub claim input.
        /// </summary>
        /// <param name="claimCodeDetail"> The ClaimCodeItem data. </param>
        /// <param name="dv"> The Dataview data. </param>
        /// <param name="dr"> The DataRow data. </param>
        /// <returns> Boolean true, if entitlement is not exceeded. </returns>
        public virtual bool DefaultCalculation(ClaimCodeItem claimCodeDetail, DataView dv, DataRow dr)
        {
            var codeManager = new CodeManager(CredentialToken);
            var entitlementManger = new EntitlementManager(CredentialToken);
            // One Calculation helper serves every row and shares ClaimCardProcessor, so the count
            // and consumption helpers it calls work with the same actor.
            var Calculation = new Calculation(CredentialToken);
            Calculation.ClaimCardProcessor = ClaimCardProcessor;

            // Defaults and Check to Variables
            for (int loop = 0; loop < dv.Count; loop++)
            {
                // The candidate employer amount for this row. Every path through the loop writes
                // it into EMPLOYER_AMOUNT just before the entitlement check.
                double amount = 0;

                DateTime medicalDate = dv[loop].Row["MEDICAL_DATE"].ToDateTime();

                var record = new ClaimRecordItem
                {
                    EmpNo = dv[loop].Row["EMPCODE"].ToTrim(),
                    TransNo = dv[loop].Row["TRANS_NO"].ToTrim(),
                    RecordId = dv[loop].Row["REC_ID"].ToTrim(),
                    ClaimCode = dv[loop].Row["MEDICAL_CODE"].ToTrim(),
                    SubClaim = dv[loop].Row["SUBCODE"].ToTrim(),
                    ReceiptDate = medicalDate,
                    Month = medicalDate.Month,
                    ProrateMethod = claimCodeDetail.ProrateMethod,
                    SubClaimMethod = "R",
                    BlockYearNo = 0,
                };

                if (!BenefitSchemeCache.ContainsKey(record.EmpNo + "_" + record.ReceiptDate.ToString()))
                    BenefitSchemeCache.Add(record.EmpNo + "_" + record.ReceiptDate.ToString(), new EmpManager(CredentialToken).GetEmpBenefitScheme(record.EmpNo, record.ReceiptDate.ToDateTime()));

                record.BenefitScheme = BenefitSchemeCache[record.EmpNo + "_" + record.ReceiptDate.ToString()];

                if (!SubClaimCache.ContainsKey("SUBCLAIM"))
                    SubClaimCache.Add("SUBCLAIM", codeManager.GetSubClaim(null));

                DataTable subClaim = SubClaimCache["SUBCLAIM"];

                // When subClaimDetail is null, withLimit stays false, maxClaim stays 0 and the
                // formula is empty. The row is then priced from group fields or the receipt amount
                // and is never capped by a sub-claim method.
                SubClaimItem subClaimDetail = codeManager.FilterSubClaim(subClaim, record.BenefitScheme, record.ClaimCode, record.SubClaim);

                double maxClaim = 0;
                bool withLimit = false;
                bool bypassMethodCalculation = false;
                string formula = subClaimDetail != null ? subClaimDetail.Formula : string.Empty;

                if (subClaimDetail != null)
                {
                    if (ClaimToken.EnableNegativeClaim)
                    {
                        // Defaults and Checks to Variables
                        double rAmount = dv[loop]["RECEIPT_AMOUNT"].ToDouble();

                        if (subClaimDetail.IsNegativeClaim == "N" && rAmount > 0)
                        {
                            ClaimCardProcessor.ErrorMessage = string.Format("{0} cannot be greater than {1}.", "Receipt Amount", "0");

                            return false;
                        }

                        if (subClaimDetail.IsNegativeClaim == "P" && rAmount < 0)
                        {
                            ClaimCardProcessor.ErrorMessage = string.Format("{0} must be greater than {1}.", "Receipt Amount", "0");

                            return false;
                        }

                    }

                    // With yearly entitlement enabled, the non-blank BALANCE from the first
                    // consumed-entitlement row for the medical year replaces MaxLimit. A balance
                    // of 0 therefore turns the limit off through the MaxLimit > 0 test below.
                    if (ClaimToken.EnableYearlyEntitlement)
                    {
                        // Defaults and Checks to Variables
                        var handler = new MedEntHandler(CredentialToken);
                        DataTable consumedData = handler.GetConsumedEntitlement(record.EmpNo, record.ClaimCode, record.SubClaim, medicalDate.Year, null, null, null);
                        if (consumedData != null && consumedData.Rows.Count > 0)
                        {
                            if (!string.IsNullOrEmpty(consumedData.Rows[0]["BALANCE"].ToTrim()))
                            {
                                subClaimDetail.MaxLimit = consumedData.Rows[0]["BALANCE"].ToDouble();
                            }
                        }
                    }

                    if (subClaimDetail.MaxLimit > 0) withLimit = true;

                    // SubClaimMethod keeps its "R" default when the sub-claim leaves the method
                    // blank.
                    if (!string.IsNullOrEmpty(subClaimDetail.SubClaimMethod))
                        record.SubClaimMethod = subClaimDetail.SubClaimMethod;

                    if (subClaimDetail.MaxLimit > 0)
                        maxClaim = subClaimDetail.MaxLimit.ToDouble();

                    record.BlockYearNo = subClaimDetail.BlockYear.ToInt();

                    DateTime dtStart = DateTime.MinValue;
                    DateTime dtEnd = DateTime.MinValue;

                    // The date range is computed, or taken from the cache, only when a sub-claim
                    // matched. Otherwise StartDate and EndDate are never assigned from the range
                    // for this record.
                    if (!DateCache.ContainsKey(record.ReceiptDate.ToString() + "_" + record.EmpNo + "_" + record.BenefitScheme + "_" + record.ClaimCode))
                    {
                        entitlementManger.GetDateRange(ref dtStart, ref dtEnd, record.ReceiptDate.ToDateTime(), record.EmpNo, record.BenefitScheme, record.ClaimCode, record.ProrateMethod, record.BlockYearNo.ToInt());
                        DateCache.Add(record.ReceiptDate.ToString() + "_" + record.EmpNo + "_" + record.BenefitScheme + "_" + record.ClaimCode, new Tuple<DateTime, DateTime>(dtStart, dtEnd));
                    }
                    else
                    {
                        dtStart = DateCache[record.ReceiptDate.ToString() + "_" + record.EmpNo + "_" + record.BenefitScheme + "_" + record.ClaimCode].Item1;
                        dtEnd = DateCache[record.ReceiptDate.ToString() + "_" + record.EmpNo + "_" + record.BenefitScheme + "_" + record.ClaimCode].Item2;
                    }

                    record.StartDate = dtStart;
                    record.EndDate = dtEnd;
                }

                // A sub-claim formula is evaluated straight into the row, and its EMPLOYER_AMOUNT
                // becomes the amount. bypassMethodCalculation then stops the limit branch from
                // overwriting the RECEIPT_AMOUNT the formula may have set.
                if (!string.IsNullOrEmpty(formula))
                {
                    bypassMethodCalculation = true;
                    GetDefaultMethodAmount(dv[loop].Row, ref amount, formula);
                }
                else
                {
                    var groupFieldHandler = new GroupFieldHandler(CredentialToken);
                    var groupFieldParams = new GroupFieldParam
                    {
                        Field = GroupFieldParam.Fields.IncludeAll,
                        Query =
                        {
                            ClaimCode = record.ClaimCode,
                            SubClaim = record.SubClaim
                        },
                        Child = new ChildItem(),
                        OrderBy = GroupFieldParam.OrderBys.Desc
                    };

                    if (!GroupFieldCache.ContainsKey(record.ClaimCode + "_" + record.SubClaim)) 
                        GroupFieldCache.Add(record.ClaimCode + "_" + record.SubClaim, groupFieldHandler.Get(groupFieldParams));

                    DataTable groupField = GroupFieldCache[record.ClaimCode + "_" + record.SubClaim];

                    // When group fields are configured, only those whose FIELD name passes
                    // TemplateUtil.IsCurrencyField are added. For example, group fields CURRENCY1
                    // = 40 and CURRENCY2 = 15 plus a non-currency STRING1 give an amount of 55.
                    // With no group fields, the receipt amount is used.
                    if (groupField != null && groupField.Rows.Count > 0)
                    {
                        for (int i = 0; i < groupField.Rows.Count; i++)
                        {
                            string columnName = groupField.Rows[i]["FIELD"].ToTrimUp();

                            if (TemplateUtil.IsCurrencyField(columnName))
                            {
                                amount = amount + dv[loop].Row[columnName].ToDouble();
                            }
                        }
                        
                    }
                    else
                        amount = dv[loop].Row["RECEIPT_AMOUNT"].ToDouble();

                    // A zero amount falls back to RECEIPT_AMOUNT when per diem is enabled and the
                    // first code in PerDiemCode equals the row's medical code or sub-code. A
                    // PerDiemCode of "PD,XX" compares only against "PD".
                    if (amount == 0 && ClaimToken.EnablePerDiem)
                    {
                        string[] calculationCode = (ClaimToken.PerDiemCode.Split(','));

                        string perDiemcode = (calculationCode.Length > 0 && !string.IsNullOrEmpty(calculationCode[0])) ? calculationCode[0] : "";

                        string medicalCode = dv[loop].Row["MEDICAL_CODE"].ToTrim();
                        string subCode = dv.Table.Columns.Contains("SUBCODE") ? dv[loop].Row["SUBCODE"].ToTrim() : "";

                        if (!string.IsNullOrEmpty(perDiemcode) && (perDiemcode.Equals(medicalCode) || perDiemcode.Equals(subCode)))
                            amount = dv[loop].Row["RECEIPT_AMOUNT"].ToDouble();
                    }
                }

                // The method limits apply only to a positive amount on a limited sub-claim. Any
                // other combination goes to the no-limit handling in the else branch.
                if (amount > 0 & withLimit)
                {
                    // RECEIPT_AMOUNT is set to the computed amount unless a formula already set
                    // the row's values, and CLAIM_AMOUNT always copies RECEIPT_AMOUNT here. The
                    // message template keeps a {0} placeholder for GetErrorMessage to fill.
                    if (!bypassMethodCalculation) dv[loop].Row["RECEIPT_AMOUNT"] = amount;
                    dv[loop].Row["CLAIM_AMOUNT"] = dv[loop].Row["RECEIPT_AMOUNT"];
                    string message = "Claim amount exceeded max limit (per {0} basis).";

                    switch (record.SubClaimMethod)
                    {
                        case "O":
                            // Method "O" fails as soon as another claim for the same employee,
                            // claim code and sub-claim exists in the entitlement window, excluding
                            // this record.
                            double outstandingClaimCount = Calculation.ClaimBatchCountExceptCurrentClaim(record.EmpNo, record.RecordId, record.ClaimCode, record.SubClaim, record.StartDate, record.EndDate);
                            if (outstandingClaimCount > 0)
                            {
                                message = string.Format("Only one {0} can be claimed per year.", subClaimDetail.Desc);
                                ClaimCardProcessor.ErrorMessage = message;
                                return false;
                            }

                            if (amount > maxClaim)
                            {
                                // This test recurs throughout the file. The amount is capped
                                // unless the claim code has ProceedExceeded set, or exceeding is
                                // enabled and the actor is an admin import. When capping is
                                // skipped, the overflow is recorded in EXCEEDED_AMOUNT instead.
                                // For example, amount 120 against limit 100 gives either 100, or
                                // 120 with EXCEEDED_AMOUNT 20.
                                if (!claimCodeDetail.ProceedExceeded && (!ClaimToken.EnableExceedEntitlement || !ClaimCardProcessor.Actor.IsAdminImport))
                                    amount = maxClaim;
                                else
                                    dv[loop].Row["EXCEEDED_AMOUNT"] = Math.Abs(amount - maxClaim);
                            }

                            break;

                        case "R":

                            // For one configured client, the HOSPITAL and MEDICAL codes entered by
                            // two listed user ids skip the "R" cap. Their amount passes through
                            // unchanged to the entitlement check.
                            if (ClaimToken.Client == "Valrobex")
                                if (dr["MEDICAL_CODE"].ToTrim() == "HOSPITAL" || dr["MEDICAL_CODE"].ToTrim() == "MEDICAL")
                                    if (base.CredentialToken.UserId == "HR01" || base.CredentialToken.UserId == "HR02")
                                        break;

                            if (amount > maxClaim)
                            {
                                if (!claimCodeDetail.ProceedExceeded && (!ClaimToken.EnableExceedEntitlement || !ClaimCardProcessor.Actor.IsAdminImport))
                                    amount = maxClaim;
                                else
                                    dv[loop].Row["EXCEEDED_AMOUNT"] = Math.Abs(amount - maxClaim);
                            }
                            break;

                        case "D":
                        case "M":
                        case "Y":
                        case "T":
                        case "PM":
                            // Period-based methods add up what was already consumed for the
                            // period, what earlier rows in this batch claim, and, for approvers
                            // and editors, pending or approved amounts on the same transaction.
                            // The new amount is then fitted under maxClaim.
                            if (!string.IsNullOrEmpty(record.SubClaimMethod))
                            {
                                GetErrorMessage(record.SubClaimMethod, ref message);

                                // BlockYearNo is cleared before GetAmountConsumed, so the
                                // consumption lookup for these methods ignores any block-year
                                // setting on the sub-claim.
                                record.BlockYearNo = 0;

                                double accumulatedPrevClaimAmount = Calculation.GetAmountConsumed(record);

                                double accumulatePrevAmount = 0;

                                DataTable dt = dv.ToTable();
                                dt = DataUtil.AddFilterColumn(dt);

                                // Method "PM" allows only one claim per calendar month of the
                                // medical date. Any existing claim other than this record fails
                                // validation.
                                if (record.SubClaimMethod == "PM")
                                {
                                    double monthlyClaimedCount = Calculation.GetMonthlyClaimCount(record.EmpNo, record.RecordId, record.ClaimCode, record.SubClaim, dv[loop].Row["MEDICAL_DATE"].ToDateTime());

                                    if (monthlyClaimedCount > 0)
                                    {
                                        message = string.Format("Only one {0} can be claimed per month.", subClaimDetail.Desc);
                                        ClaimCardProcessor.ErrorMessage = message;
                                        return false;
                                    }
                                }

                                string filter = "REC_ID<'" + record.RecordId + "'"
                                    + " and SUBCODE='" + record.SubClaim + "'";

                                // The period clause depends on the method. "D" means the same
                                // MEDICAL_DATE, "M" and "PM" the same month column within the
                                // entitlement window, "Y" the window only, and "T" the same
                                // transaction number.
                                switch (record.SubClaimMethod)
                                {
                                    case "D":
                                        filter = filter + " and MEDICAL_DATE='" + dv[loop].Row["MEDICAL_DATE"].ToTrim() + "'";
                                        break;

                                    case "M":
                                    case "PM":
                                        filter = filter + " and month='" + record.Month.ToString() + "' and MEDICAL_DATE>=#"
                                            + record.StartDate.ToString("MM/dd/yyyy") + "# and MEDICAL_DATE<=#"
                                            + record.EndDate.ToString("MM/dd/yyyy") + "#";
                                        break;

                                    case "Y":
                                        filter = filter + " and MEDICAL_DATE>=#"
                                            + record.StartDate.ToString("MM/dd/yyyy") + "# and MEDICAL_DATE<=#"
                                            + record.EndDate.ToString("MM/dd/yyyy") + "#";
                                        break;

                                    case "T":
                                        filter = filter + " and TRANS_NO='" + record.TransNo + "'";
                                        break;

                                }

                                DataRow[] drPrev = dt.Select(filter);

                                if (drPrev.Length > 0)
                                {
                                    accumulatePrevAmount += drPrev.Sum(o => o["EMPLOYER_AMOUNT"].ToDouble());
                                }

                                double accumulatePendingAmount = 0;

                                // Pending amounts are looked up only for approve or edit actions,
                                // and only when no earlier row in this view matched.
                                if (ClaimCardProcessor.Actor.DoApprove || ClaimCardProcessor.Actor.DoEdit)
                                {
                                    if (accumulatePrevAmount == 0)
                                    {
                                        string status = dv[loop].Row["STATUS"].ToTrim();

                                        // At submit stage with a rejected card, the status is
                                        // forced to "0" for the pending lookup. A blank status
                                        // skips GetTransPendingAmount entirely, which leaves the
                                        // table null and so counts the transaction's approved
                                        // amount instead.
                                        if (ClaimCardProcessor.Actor.DoSubmit && ClaimCardProcessor.Actor.IsRejected)
                                            status = "0";
                                        DataTable transPendingAmount = null;
                                        if (!string.IsNullOrEmpty(status)) transPendingAmount = Calculation.GetTransPendingAmount(record.TransNo, status);
                                        if (transPendingAmount != null)
                                        {
                                            transPendingAmount = DataUtil.AddFilterColumn(transPendingAmount);
                                            if (transPendingAmount.Rows.Count > 0)
                                            {
                                                // The REC_ID '<' in the filter becomes '<>', so the
                                                // current row's REC_ID is excluded from the pending
                                                // rows.
                                                DataRow[] drPending = transPendingAmount.Select(filter.Replace("REC_ID<", "REC_ID<>"));

                                                if (drPending.Length > 0)
                                                {
                                                    accumulatePendingAmount += drPending.Sum(o => o["EMPLOYER_AMOUNT"].ToDouble());
                                                }

                                            }
                                        }
                                        else
                                            accumulatePendingAmount += Calculation.GetTransApprovedAmount(record.TransNo);
                                    }
                                }

                                // For method "T", the database consumption is discarded, and only
                                // same-transaction rows plus pending amounts count. The other
                                // methods add these on top of the consumed amount.
                                if (record.SubClaimMethod == "T") accumulatedPrevClaimAmount = accumulatePrevAmount + accumulatePendingAmount;
                                else accumulatedPrevClaimAmount += accumulatePrevAmount + accumulatePendingAmount;

                                if (accumulatedPrevClaimAmount >= maxClaim)
                                {
                                    // This value is zero or negative here. A draft submission
                                    // zeroes the amount only when the limit is strictly passed.
                                    // For example, limit 100 with 100 consumed gives 0, so a draft
                                    // still reaches the approver check and fails. With 110
                                    // consumed it gives -10, and the draft is zeroed.
                                    double subClaimExceededAmount = maxClaim - accumulatedPrevClaimAmount;

                                    if (!claimCodeDetail.ProceedExceeded && (!ClaimToken.EnableExceedEntitlement || !ClaimCardProcessor.Actor.IsAdminImport))
                                    {
                                        if (ClaimCardProcessor.Actor.DoSubmitDraft && subClaimExceededAmount != 0)
                                            amount = 0;
                                        else
                                        {

                                            // Outside approval, a full limit is a hard failure. An
                                            // approver is never blocked here; the row's amount is
                                            // set to zero instead.
                                            if (!ClaimCardProcessor.Actor.DoApprove)
                                            {
                                                ClaimCardProcessor.ErrorMessage = message;
                                                return false;
                                            }
                                            amount = 0;
                                        }
                                    }
                                    else
                                    {
                                        dv[loop].Row["EXCEEDED_AMOUNT"] = Math.Abs(accumulatedPrevClaimAmount - maxClaim);
                                    }
                                }
                                else
                                {
                                    // When the new amount would reach the limit, it is trimmed to
                                    // the remaining room. For example, limit 100, consumed 70,
                                    // amount 50 becomes 30. With exceeding allowed,
                                    // EXCEEDED_AMOUNT is set to 20 instead.
                                    if (amount + accumulatedPrevClaimAmount >= maxClaim)
                                    {
                                        if (!claimCodeDetail.ProceedExceeded && (!ClaimToken.EnableExceedEntitlement || !ClaimCardProcessor.Actor.IsAdminImport))
                                        {
                                            amount = maxClaim - accumulatedPrevClaimAmount;
                                        }
                                        else
                                        {
                                            dv[loop].Row["EXCEEDED_AMOUNT"] = amount + accumulatedPrevClaimAmount - maxClaim;
                                        }

                                    }
                                }
                            }
                            break;

                        // Block-year limits need a positive block-year count from the sub-claim.
                        // Without one, validation fails with the administrator message.
                        case "BY":
                            if (record.BlockYearNo > 0)
                            {
                                GetErrorMessage(record.SubClaimMethod, ref message);
                                double accumulatedPrevClaimAmount = Calculation.GetAmountConsumed(record);
                                double accumulatePrevAmount = 0;

                                DataTable dt = dv.ToTable();
                                dt = DataUtil.AddFilterColumn(dt);

                                // Don't use from transaction date, use entitlement start date and end date
                                string filter = "REC_ID < " + record.RecordId + " AND SUBCODE ='" + record.SubClaim + "' ";
                                // The window includes its start date and excludes its end date.
                                // Dates are formatted with the invariant culture so the DataTable
                                // filter parses them as month/day/year.
                                filter += string.Format(CultureInfo.InvariantCulture, " AND (MEDICAL_DATE>= #{0:MM/dd/yyyy}# AND MEDICAL_DATE< #{1:MM/dd/yyyy}#)",
                                                                                            record.StartDate, record.EndDate);

                                DataRow[] drPrev = dt.Select(filter);

                                if (drPrev.Length > 0)
                                {
                                    accumulatePrevAmount += drPrev.Sum(o => o["EMPLOYER_AMOUNT"].ToDouble());
                                }

                                double accumulatePendingAmount = 0;

                                if (ClaimCardProcessor.Actor.DoApprove || ClaimCardProcessor.Actor.DoEdit)
                                {
                                    if (accumulatePrevAmount == 0)
                                    {
                                        string status = dv[loop].Row["STATUS"].ToTrim();

                                        if (ClaimCardProcessor.Actor.DoSubmit && ClaimCardProcessor.Actor.IsRejected)
                                            status = "0";
                                        DataTable transPendingAmount = null;
                                        if (!string.IsNullOrEmpty(status)) transPendingAmount = Calculation.GetTransPendingAmount(record.TransNo, status);
                                        if (transPendingAmount != null)
                                        {
                                            transPendingAmount = DataUtil.AddFilterColumn(transPendingAmount);
                                            if (transPendingAmount.Rows.Count > 0)
                                            {
                                                // Replacing "REC_ID <" with "REC_ID <>" turns the
                                                // earlier-rows clause into one that excludes only
                                                // the current record from the pending rows.
                                                DataRow[] drPending = transPendingAmount.Select(filter.Replace("REC_ID <", "REC_ID <>"));

                                                if (drPending.Length > 0)
                                                {
                                                    accumulatePendingAmount += drPending.Sum(o => o["EMPLOYER_AMOUNT"].ToDouble());
                                                }

                                            }
                                        }
                                        else
                                            accumulatePendingAmount += Calculation.GetTransApprovedAmount(record.TransNo);
                                    }
                                }

                                accumulatedPrevClaimAmount += accumulatePrevAmount + accumulatePendingAmount;

                                if (accumulatedPrevClaimAmount >= maxClaim)
                                {
                                    if (!claimCodeDetail.ProceedExceeded && (!ClaimToken.EnableExceedEntitlement || !ClaimCardProcessor.Actor.IsAdminImport))
                                    {
                                        // Unlike the period methods, a draft here is zeroed
                                        // whenever the limit is already reached, including an
                                        // exact match.
                                        if (ClaimCardProcessor.Actor.DoSubmitDraft)
                                        {
                                            amount = 0;
                                        }
                                        else
                                        {

                                            if (!ClaimCardProcessor.Actor.DoApprove)
                                            {
                                                ClaimCardProcessor.ErrorMessage = message;
                                                return false;
                                            }
                                            amount = 0;
                                        }
                                    }
                                    else
                                    {
                                        dv[loop].Row["EXCEEDED_AMOUNT"] = accumulatedPrevClaimAmount - maxClaim;
                                    }
                                }
                                else
                                {
                                    if (amount + accumulatedPrevClaimAmount >= maxClaim)
                                    {
                                        if (!claimCodeDetail.ProceedExceeded && (!ClaimToken.EnableExceedEntitlement || !ClaimCardProcessor.Actor.IsAdminImport))
                                        {
                                            amount = maxClaim - accumulatedPrevClaimAmount;
                                        }
                                        else
                                        {
                                            dv[loop].Row["EXCEEDED_AMOUNT"] = amount + accumulatedPrevClaimAmount - maxClaim;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                ClaimCardProcessor.ErrorMessage = "Number of block year is not defined. Please contact administrator.";
                                return false;
                            }
                            break;
                    }
                }
                else
                {
                    // Rows without a limit take the computed amount in all three columns. When a
                    // formula was used, CLAIM_AMOUNT takes the larger of RECEIPT_AMOUNT and
                    // EMPLOYER_AMOUNT. For example, receipt 80 and employer 95 gives a claim
                    // amount of 95.
                    if (!withLimit)
                    {
                        if (!bypassMethodCalculation)
                        {
                            dv[loop].Row["RECEIPT_AMOUNT"] = amount;
                            dv[loop].Row["CLAIM_AMOUNT"] = amount;
                            dv[loop].Row["EMPLOYER_AMOUNT"] = amount;
                        }
                        else
                        {
                            if (dv[loop]["RECEIPT_AMOUNT"].ToDouble() < dv[loop].Row["EMPLOYER_AMOUNT"].ToDouble())
                            {
                                dv[loop].Row["CLAIM_AMOUNT"] = dv[loop].Row["EMPLOYER_AMOUNT"];
                            }
                            else
                            {
                                dv[loop].Row["CLAIM_AMOUNT"] = dv[loop].Row["RECEIPT_AMOUNT"];
                            }
                        }
                    }
                }

                // With negative claims disabled, a negative amount becomes 0 before it is written.
                // With them enabled, the negative value is stored as computed.
                if (!ClaimToken.EnableNegativeClaim)
                {
                    if (amount < 0) amount = 0;
                }

                // EMPLOYER_AMOUNT is overwritten with the capped amount for every row, so
                // CheckEntitlement below works from the sub-claim result rather than the entered
                // value.
                dv[loop].Row["EMPLOYER_AMOUNT"] = amount;

                if (!CheckEntitlement(claimCodeDetail, dv[loop].Row, dv, record))
                {
                    return false;
                }

            }
            return true;

        }
        #endregion

        /// <summary>
        /// Applies the entitlement-wide cap to one row. It finds the employee's entitlement for the
        /// record's window, picks the dependant-specific entitlement when several exist, and sums
        /// what was already claimed from the database and earlier rows. It then trims
        /// EMPLOYER_AMOUNT to what remains, or fails for non-approvers when nothing remains.
        /// </summary>
        public bool CheckEntitlement(ClaimCodeItem claimCodeDetail, DataRow dr, DataView dv, ClaimRecordItem record)
        {
            var entitlmentManage = new EntitlementManager(CredentialToken);
            var calculation = new Calculation(CredentialToken);
            calculation.ClaimCardProcessor = ClaimCardProcessor;
            // Defaults and Checks to Variables
            var ent_Param = new EntitlementQueryItem
            {
                EmpNo = record.EmpNo,
                ClaimCode = record.ClaimCode,
                ReceiptDate = record.ReceiptDate,
                ProrateMethod = record.ProrateMethod,
                BenefitScheme = record.BenefitScheme,
                CompanyName = CredentialToken.Company,
                LoginDate = CredentialToken.LogDateTime.ToDateTime(),
                IsEnableAdjustEntitlement = ClaimToken.EnableAdjustEntitlement,
                IsEnableYearlyEntitlement = ClaimToken.EnableYearlyEntitlement,
                IsEnableYearlyEntitlementProrate = ClaimToken.EnableYearlyEntitlementProrate,
                IsEnableRangeEntitlement = ClaimToken.EnableRangeEntitlement,
                IsEnableBlockYearByYear = ClaimToken.EnableBlockYearByYear,
                BlockYearDateType = ClaimToken.BlockYearDateType,
                FinancialYearStartMonth = ClaimToken.FinancialYearStartMonth,
                IgnorePrefixCode = ClaimToken.IgnorePrefixCode
            };

            // The key includes the record's start and end dates. A record with no sub-claim keeps
            // whatever dates it was built with, so such records share one cache entry per
            // employee, claim and scheme.
            string entKey = record.EmpNo + "_" + record.ClaimCode + "_" + record.BenefitScheme + "_" + record.StartDate.ToString("ddMMyyyy") + "_" + record.EndDate.ToString("ddMMyyyy");

            if (!EntitlementCache.ContainsKey(entKey))
                EntitlementCache.Add(entKey, entitlmentManage.GetEnts(ent_Param));

            List<EntitlementItem> ents = EntitlementCache[entKey];

            // A missing entitlement list is an info-type CustomException rather than a false
            // return, so the caller's exception handling decides how the message reaches the user.
            if (ents == null)
            {
                var msg = "Could not find for " + record.EmpNo + "'s " +
                    record.BenefitScheme + " scheme entitlement for " + record.ClaimCode;
                var ex = new CustomException()
                {
                    Exception = new Exception(msg),
                    ExceptionType = ExceptionType.E_INFO
                };
                throw ex;
            }

            // The employee's own entitlement is the one entry with no Dependancy. Single throws
            // when there is none or more than one, so the entitlement data must hold exactly one.
            var self = ents.Single(o => o.Dependancy == null);
            double maxClaim = self.MaxClaim;
            string mOffsetQuery = "";
            // Earlier rows in the view count toward the entitlement when they have a smaller
            // REC_ID and fall inside the entitlement's start and end dates, both ends inclusive.
            string mQuery = "REC_ID<" + record.RecordId + " and MEDICAL_DATE>=#" +
                self.StartDate.ToString("MM/dd/yyyy") + "# and MEDICAL_DATE<=#" +
                self.EndDate.ToString("MM/dd/yyyy") + "# ";
            // With several entitlements, the dependant column EE_DEP selects the cap and an extra
            // row filter. Under "PF", a blank EE_DEP or the employee's own IC uses the "S" entry,
            // and any other IC uses the "D" entry. Under "PI", the entry is chosen by the
            // dependant's IC, or the SELF relationship when blank.
            if (ents.Count > 1)
            {
                var nric = dr["EE_DEP"].ToTrim();
                switch (self.DependantType)
                {
                    case "PF":
                        switch (self.DependancyType)
                        {
                            case "S":
                                if (string.IsNullOrEmpty(nric) || nric == self.Employee.NewIc)
                                {
                                    mOffsetQuery = ents.Single(o => o.Dependancy == self.DependancyType).DependancyQuery;
                                    maxClaim = ents.Single(o => o.Dependancy == self.DependancyType).MaxClaim;
                                }
                                break;
                            case "D":
                                if (!string.IsNullOrEmpty(nric) && nric != self.Employee.NewIc)
                                {
                                    mOffsetQuery = ents.Single(o => o.Dependancy == self.DependancyType).DependancyQuery;
                                    maxClaim = ents.Single(o => o.Dependancy == self.DependancyType).MaxClaim;
                                }
                                break;
                        }
                        break;

                    case "PI":
                        EntitlementItem designatedDependant;
                        if (string.IsNullOrEmpty(nric))
                            designatedDependant = ents.Single(o => o.Dependant.Relationship == "SELF");
                        else
                            designatedDependant = ents.Single(o => o.Dependant.IcNo == nric);

                        mOffsetQuery = designatedDependant.DependancyQuery;
                        maxClaim = designatedDependant.MaxClaim;
                        break;
                }
            }

            if (!string.IsNullOrEmpty(mOffsetQuery))
            {
                mQuery = mQuery + "and (" + mOffsetQuery + ")";
            }

            DataTable dt = dv.ToTable();
            // A record without a REC_ID skips the in-view search. It therefore always goes to the
            // pending or approved lookup below.
            DataRow[] drPrev = !string.IsNullOrEmpty(record.RecordId) ? dt.Select(mQuery) : null;

            // GetTotalClaimAmount supplies the amount already claimed in the entitlement window,
            // narrowed by the dependant filter. In-view rows or transaction amounts are then added
            // on top.
            double accumulatePrevAmount = calculation.GetTotalClaimAmount(record, self.StartDate, self.EndDate, mOffsetQuery, self.BlockYearNo);

            if (drPrev != null && drPrev.Length > 0)
            {
                accumulatePrevAmount += drPrev.Sum(o => o["EMPLOYER_AMOUNT"].ToDouble());
            }
            else
            {
                string status = dr["STATUS"].ToTrim();
                // At submit stage on a rejected card, the status is treated as "0". A blank status
                // skips the transaction lookup entirely.
                if (ClaimCardProcessor.Actor.DoSubmit && ClaimCardProcessor.Actor.IsRejected)
                {
                    status = "0";
                }

                if (!string.IsNullOrEmpty(status))
                {
                    DataTable pendingTransAmount = calculation.GetTransPendingAmount(record.TransNo, status);

                    if (pendingTransAmount != null && pendingTransAmount.Rows.Count > 0)
                    {
                        // Every pending row of the transaction except this record counts. With no
                        // REC_ID the filter is empty, and Select returns all rows.
                        string filter = !string.IsNullOrEmpty(record.RecordId) ? "REC_ID <> " + record.RecordId + " " : string.Empty;
                        DataRow[] drPending = pendingTransAmount.Select(filter);

                        if (drPending.Length > 0)
                        {
                            accumulatePrevAmount += drPending.Sum(o => o["EMPLOYER_AMOUNT"].ToDouble());
                        }
                    }
                    else
                    {
                        accumulatePrevAmount += calculation.GetTransApprovedAmount(record.TransNo);
                    }
                }
            }


            // When the prior total already reaches the cap, non-approvers fail and get
            // EMPLOYER_AMOUNT zeroed if it was positive. Approvers get EMPLOYER_AMOUNT set to 0
            // and pass. When exceeding is allowed, only EXCEEDED_AMOUNT is written.
            if (accumulatePrevAmount >= maxClaim)
            {
                if (!claimCodeDetail.ProceedExceeded && (!ClaimToken.EnableExceedEntitlement || !ClaimCardProcessor.Actor.IsAdminImport))
                {
                    if (!ClaimCardProcessor.Actor.DoApprove)
                    {

                        if (dr["EMPLOYER_AMOUNT"].ToDouble() > 0) dr["EMPLOYER_AMOUNT"] = 0;

                        ClaimCardProcessor.ErrorMessage = "Entitlement Exceeded. Please check YTD Entitlement.";
                        return false;
                    }
                    dr["EMPLOYER_AMOUNT"] = 0;
                }
                else
                {
                    dr["EXCEEDED_AMOUNT"] = Math.Abs(accumulatePrevAmount + dr["RECEIPT_AMOUNT"].ToDouble()) - maxClaim;
                }
            }
            else
            {
                // A row that would cross the cap is trimmed to the remaining room. For example,
                // cap 500, prior 450 and EMPLOYER_AMOUNT 80 gives 50, or EXCEEDED_AMOUNT 30 when
                // exceeding is allowed. Reaching the cap exactly also takes this branch and leaves
                // the amount unchanged.
                if ((dr["EMPLOYER_AMOUNT"].ToDouble() + accumulatePrevAmount) >= maxClaim)
                {
                    if (!claimCodeDetail.ProceedExceeded && (!ClaimToken.EnableExceedEntitlement || !ClaimCardProcessor.Actor.IsAdminImport))
                        dr["EMPLOYER_AMOUNT"] = maxClaim - accumulatePrevAmount;
                    else
                        dr["EXCEEDED_AMOUNT"] = (dr["EMPLOYER_AMOUNT"].ToDouble() + accumulatePrevAmount) - maxClaim;
                }
            }
            return true;

        }

        #region private void GetGroupFieldAmount(DataRow dr, ref double amount)
        /// <summary>
        /// Get the group field amount.
        /// </summary>
        /// <param name="dr"> The dataRow. </param>
        /// <param name="amount"> The double value. </param>
        private void GetGroupFieldAmount(DataRow dr, ref double amount)
        {
            // Adds the row's configured currency group fields to the ref argument instead of
            // replacing it, so callers must pass a zeroed total. The group-field table comes from
            // GroupFieldCache under the same key DefaultCalculation uses.
            string medicalCode = dr["MEDICAL_CODE"].ToTrim();
            string subClaim = dr["SUBCODE"].ToTrim();
            var handler = new GroupFieldHandler(CredentialToken);
            var param = new GroupFieldParam
            {
                Field = GroupFieldParam.Fields.IncludeAll,
                Query =
                {
                    ClaimCode = medicalCode,
                    SubClaim = subClaim
                },
                Child = new ChildItem(),
                OrderBy = GroupFieldParam.OrderBys.Desc
            };

            if (!GroupFieldCache.ContainsKey(medicalCode + "_" + subClaim))
                GroupFieldCache.Add(medicalCode + "_" + subClaim, handler.Get(param));

            DataTable dtGroupField = GroupFieldCache[medicalCode + "_" + subClaim];

            if (dtGroupField.Rows.Count > 0)
            {
                for (int i = 0; i < dtGroupField.Rows.Count; i++)
                {
                    string columnName = dtGroupField.Rows[i]["FIELD"].ToTrimUp();

                    if (TemplateUtil.IsCurrencyField(columnName))
                    {
                        // Only currency-type fields add up. For example, group fields CURRENCY1 =
                        // 12.5 and CURRENCY3 = 7.5 add 20 to the amount.
                        amount = amount + dr[columnName].ToDouble();
                    }
                }
            }
        }
        #endregion

        #region private bool GetAmountByMethod(ClaimCodeItem claimCodeDetail, ref double amount, DataRow dr, DataView dv, ClaimRecordItem record)
        /// <summary>
        /// Get the mileage amount.
        /// </summary>
        /// <param name="claimCodeDetail"> The ClaimCodeItem data. </param>
        /// <param name="amount"> The double value. </param>
        /// <param name="dr"> The datarow to be validated. </param>
        /// <param name="dv"> The dataview to get the sample data for accumration. </param>
        /// <returns> Boolean true, if entitlement is not exceeded. </returns>
        private bool GetAmountByMethod(ClaimCodeItem claimCodeDetail, ref double amount, DataRow dr, DataView dv, ClaimRecordItem record)
        {
            var employeeNumber = dr["EMPCODE"].ToTrim();

            // A blank sub-claim method defaults to "R", which sends the tier pricing below down
            // its per-row branch.
            if (string.IsNullOrEmpty(record.SubClaimMethod)) record.SubClaimMethod = "R";

            // Rows without an employee code are not priced. The ref amount is left unchanged and
            // the method reports success.
            if (!string.IsNullOrEmpty(employeeNumber))
            {
                if (!ReturnMilegeAmount(claimCodeDetail, dv, dr, ref amount, record))
                    return false;
            }

            return true;
        }
        #endregion

        #region private bool ReturnMilegeAmount(ClaimCodeItem claimCodeDetail, DataView dv, DataRow dr, ref double amount, ClaimRecordItem record)
        /// <summary>
        /// Return the mileage amount.
        /// </summary>
        /// <param name="claimCodeDetail"> The ClaimCodeItem data. </param>
        /// <param name="dv"> The dataview to get the sample data for accumration. </param>
        /// <param name="dr"> The datarow to be validated. </param>
        /// <param name="amount"> The double value. </param>
        /// <param name="record"> The ClaimRecordItem data. </param>
        /// <returns> Boolean true, if entitlement is not exceeded. </returns>
        private bool ReturnMilegeAmount(ClaimCodeItem claimCodeDetail, DataView dv, DataRow dr, ref double amount, ClaimRecordItem record)
        {
            // Defaults and Checks to Variables
            var Calculation = new Calculation(CredentialToken);
            Calculation.ClaimCardProcessor = ClaimCardProcessor;

            // The transport mode column chosen in TransportCalculation sets both the mileage
            // filter and which rows count toward accumulated distance.
            string tMode = TransportMode.Field;
            record.TransportMode = dr[TransportMode.Field].ToTrim();

            // The '@'-separated tier entries for this row's mode. The empty piece after the
            // trailing '@' is skipped in the loop below.
            string[] cardBasedFormula = !string.IsNullOrEmpty(record.Formula) ? record.Formula.Split('@') : new string[0];

            // The copy covers the view's whole underlying table, including rows the view filters
            // out, unlike the dv.ToTable calls used elsewhere in this class.
            DataTable dt = dv.Table.Copy();
            dt = DataUtil.AddFilterColumn(dt);

            var templateMan = new TemplateManager(CredentialToken, ClaimToken);
            string dbSyntax = templateMan.GetTemplateUniqueKey(record.ClaimCode);

            amount = 0;
            // Three totals are kept. accumulatedPrevMileageAmount tracks distance units in
            // CURRENCY3. accumulatedPrevMileageAmountByTransNo holds the employer money of earlier
            // rows, which is passed to the limit check. accumulatePrevAmount tracks progress
            // through the tier bands and starts at zero.
            double accumulatedPrevMileageAmount = 0;
            double accumulatedPrevMileageAmountByTransNo = 0;
            double accumulatePrevAmount = 0;

            // If at submit stage with action reject, status will reset back to empty.
            if (ClaimCardProcessor.Actor.DoSubmit && ClaimCardProcessor.Actor.IsRejected) dr["STATUS"] = string.Empty;

            string filter = ReturnDataRowSelectStatement(dr, record);

            DataRow[] drPrev = dt.Select(filter);

            if (drPrev.Length > 0)
            {
                // Earlier rows contribute their EMPLOYER_AMOUNT to the money total. Their
                // CURRENCY3 distance is added here only when SUBCODE is the mode column.
                foreach (DataRow row in drPrev)
                {
                    accumulatedPrevMileageAmountByTransNo += row["EMPLOYER_AMOUNT"].ToDouble();

                    if (tMode.Equals("SUBCODE"))
                        accumulatedPrevMileageAmount += row["CURRENCY3"].ToDouble();
                }
            }

            // With STRING1 as the mode column, the same filter is narrowed to earlier rows of the
            // same mode before their distance is summed. Each mode therefore climbs its own rate
            // bands.
            if (tMode.Equals("STRING1"))
            {
                filter = filter + " AND " + tMode + " = '" + dr[tMode].ToTrim() + "' ";

                DataRow[] drPrevByType = dt.Select(filter);

                if (drPrevByType.Length > 0)
                {
                    accumulatedPrevMileageAmount += drPrevByType.Sum(o => o["CURRENCY3"].ToDouble());
                }
            }

            double currentAccumulatedAmount;

            // Method "T" counts only distance already in this batch. Other methods also add
            // GetMilegeConsumed for the record.
            if (record.SubClaimMethod == "T")
                currentAccumulatedAmount = accumulatedPrevMileageAmount;
            else
            {
                currentAccumulatedAmount = accumulatedPrevMileageAmount + Calculation.GetMilegeConsumed(record);
            }

            // For approvers and supervisor edits, distance on other pending rows of the
            // transaction is added. When no pending rows come back, the transaction's approved
            // mileage is added instead.
            if (ClaimCardProcessor.Actor.DoApprove || ClaimCardProcessor.Actor.IsSupEdit)
            {
                DataTable dtPendingTrxAmount = Calculation.GetTransPendingAmount(record.TransNo, record.Level);

                if (dtPendingTrxAmount.Rows.Count > 0)
                {
                    DataRow[] drPending = dtPendingTrxAmount.Select(string.Format("REC_ID <>{0}", record.RecordId));

                    if (drPending.Length > 0)
                    {
                        currentAccumulatedAmount = currentAccumulatedAmount + drPending.Sum(o => o["CURRENCY3"].ToDouble());
                    }
                }
                else
                    currentAccumulatedAmount = currentAccumulatedAmount + Calculation.GetClaimApprovedMileage(record.TransNo);
            }

            // amt is the running distance including this row, and the accumulating tier methods
            // price the part of it beyond currentAccumulatedAmount.
            var amt = currentAccumulatedAmount + dr["CURRENCY3"].ToDouble();

            // With no tier entries for the mode, the row's receipt amount is taken as it stands.
            if (cardBasedFormula.Length == 0)
            {
                amount = dr["RECEIPT_AMOUNT"].ToDouble();
            }

            foreach (string cardFormula in cardBasedFormula)
            {
                if (!string.IsNullOrEmpty(cardFormula))
                {
                    // Each entry has the form "label:start-end?rate", and the part after ':' is
                    // split on '?' and '-'. For example, "CAR:501-1000?0.3" gives start 501, end
                    // 1000 and rate 0.3. An entry missing ':', '?' or '-' throws
                    // IndexOutOfRangeException.
                    string[] str = cardFormula.Split(':');
                    string str1 = str[1].Trim();
                    string str2 = str1.Split('?')[0].Trim();
                    double dAmount = str1.Split('?')[1].Trim().ToDouble();
                    double startAmount = str2.Split('-')[0].ToDouble();
                    double endAmount = str2.Split('-')[1].ToDouble();


                    // Accumulating methods price only the new distance. For example, with tiers
                    // 1-500 at 0.5 and 501-1000 at 0.3, 300 already claimed and 300 on this row,
                    // amt is 600. Tier one adds (500-300)*0.5 = 100 and records 200 of band
                    // progress, and tier two adds (600-500)*0.3 = 30, giving 130.
                    switch (record.SubClaimMethod)
                    {
                        case "D":
                        case "M":
                        case "Y":
                        case "BY":
                        case "E":
                        case "T":
                            if (amt > startAmount)
                            {
                                if (amt >= endAmount)
                                {
                                    // This branch fills the remainder of a band the running
                                    // distance passes through. When there is no earlier distance,
                                    // the full band from start-1 to end is charged; otherwise only
                                    // the part from currentAccumulatedAmount up to end is charged.
                                    if (amt >= endAmount && currentAccumulatedAmount < endAmount && accumulatePrevAmount >= startAmount - 1)
                                    {
                                        if (accumulatePrevAmount > currentAccumulatedAmount - 1)
                                        {
                                            startAmount = ((startAmount - 1) < 0) ? 0 : (startAmount - 1);
                                            amount = amount + (endAmount - startAmount) * dAmount;
                                        }
                                        else
                                            amount = amount + (endAmount - currentAccumulatedAmount) * dAmount;
                                        accumulatePrevAmount = accumulatePrevAmount + (endAmount - currentAccumulatedAmount - accumulatePrevAmount);
                                    }
                                    else
                                    {
                                        accumulatePrevAmount = accumulatePrevAmount + endAmount;
                                        amount = amount + (double)0;
                                    }
                                }
                                // When the running distance ends inside this band, only the
                                // portion above start-1, or above the earlier distance if that is
                                // higher, is charged at the band's rate.
                                if (amt >= startAmount && amt < endAmount)
                                {
                                    if (currentAccumulatedAmount > startAmount)
                                        amount = amount + (amt - (startAmount - 1) - (currentAccumulatedAmount - (startAmount - 1))) * dAmount;
                                    else
                                    {
                                        amount = amount + ((startAmount - 1) < 0 ? (amt - startAmount) * dAmount : (amt - (startAmount - 1)) * dAmount);
                                    }
                                }
                            }
                            break;

                        // Other methods, "R" among them, price this row's CURRENCY3 alone. For
                        // example, 700 units with tiers 1-500 at 0.5 and 501-1000 at 0.3 gives
                        // (500-0)*0.5 = 250, then (700-500)*0.3 = 60, for 310.
                        default:

                            amt = dr["CURRENCY3"].ToDouble();

                            if (amt > startAmount)
                            {
                                if (amt >= endAmount)
                                {
                                    amount = amount + (endAmount - accumulatePrevAmount) * dAmount;
                                    accumulatePrevAmount = accumulatePrevAmount + endAmount;
                                }
                                if (amt >= startAmount && amt < endAmount)
                                {
                                    amount = amount + ((startAmount - 1) < 0 ? (amt - startAmount) * dAmount : (amt - (startAmount - 1)) * dAmount);
                                }
                            }
                            break;

                    }

                }
            }

            // A limited sub-claim with a positive price goes through CheckSubClaimLimit, which
            // writes the capped EMPLOYER_AMOUNT. Otherwise the price fills all three amount
            // columns, and the transport setting formula may then adjust them.
            if (record.WithLimit && amount > 0)
            {
                var codeManager = new CodeManager(CredentialToken);

                if (!SubClaimCache.ContainsKey("SUBCLAIM")) 
                    SubClaimCache.Add("SUBCLAIM", codeManager.GetSubClaim(null));
                DataTable subClaim = SubClaimCache["SUBCLAIM"];
                SubClaimItem subClaimDetail = codeManager.FilterSubClaim(subClaim, record.BenefitScheme, record.ClaimCode, record.SubClaim);

                if (!CheckSubClaimLimit(claimCodeDetail, dr, accumulatedPrevMileageAmountByTransNo, amount, record.SubClaimMethod, record.MaxLimit.ToDouble(), record.BlockYearNo.ToInt(), subClaimDetail.Desc))
                    return false;
            }
            else
            {
                dr["RECEIPT_AMOUNT"] = amount;
                dr["CLAIM_AMOUNT"] = amount;
                dr["EMPLOYER_AMOUNT"] = amount;
                CheckSettingKeyForTransport(dr, ref amount, record.BenefitScheme);
            }
            // CheckSubClaimLimit receives amount by value, so in the limited case MILEAGE_AMOUNT
            // keeps the tiered price while EMPLOYER_AMOUNT holds the capped one.
            dr["MILEAGE_AMOUNT"] = amount;

            return true;
        }
        #endregion

        #region private bool CheckSubClaimLimit(ClaimCodeItem claimCodeDetail, DataRow dr, double accumulatePrevAmount, double amount, string subClaimMethod, double maxClaim, int blockYearNo, string subClaimDesc)
        /// <summary>
        /// Check the subclaim limit.
        /// </summary>
        /// <param name="claimCodeDetail"> The ClaimCodeItem data. </param>
        /// <param name="dr"> The DataRow data. </param>
        /// <param name="accumulatePrevAmount"> The amount accumulated. </param>
        /// <param name="amount"> The amount. </param>
        /// <param name="subClaimMethod"> The subclaim method. </param>
        /// <param name="maxClaim"> The max claim. </param>
        /// <param name="blockYearNo"> The block year no. </param>
        /// <param name="subClaimDesc"> The subclaim description. </param>
        /// <returns> Boolean true, if entitlement is not exceeded. </returns>
        private bool CheckSubClaimLimit(ClaimCodeItem claimCodeDetail, DataRow dr, double accumulatePrevAmount, double amount, string subClaimMethod, double maxClaim, int blockYearNo, string subClaimDesc)
        {
            // RECEIPT_AMOUNT and CLAIM_AMOUNT take the incoming amount first. The RECEIPT_AMOUNT
            // versus EMPLOYER_AMOUNT comparison further down therefore compares this new amount
            // with the row's previous employer amount.
            dr["RECEIPT_AMOUNT"] = amount;
            dr["CLAIM_AMOUNT"] = amount;

            DateTime medicalDate = dr["MEDICAL_DATE"].ToDateTime();
            string message = "Claim amount exceeded max limit (per {0} basis).";
            var record = new ClaimRecordItem
            {
                EmpNo = dr["EMPCODE"].ToTrim(),
                TransNo = dr["TRANS_NO"].ToTrim(),
                RecordId = dr["REC_ID"].ToTrim(),
                ClaimCode = dr["MEDICAL_CODE"].ToTrim(),
                SubClaim = dr["SUBCODE"].ToTrim(),
                Level = dr["STATUS"].ToTrim(),
                ReceiptDate = medicalDate,
                Month = medicalDate.Month,
                BlockYearNo = blockYearNo,
                ProrateMethod = claimCodeDetail.ProrateMethod,
                SubClaimMethod = subClaimMethod,
                TransportMode = string.Empty
            };

            if (!BenefitSchemeCache.ContainsKey(record.EmpNo + "_" + record.ReceiptDate.ToString()))
                BenefitSchemeCache.Add(record.EmpNo + "_" + record.ReceiptDate.ToString(), new EmpManager(CredentialToken).GetEmpBenefitScheme(record.EmpNo, record.ReceiptDate.ToDateTime()));

            record.BenefitScheme = BenefitSchemeCache[record.EmpNo + "_" + record.ReceiptDate.ToString()];

            DateTime startDate = DateTime.MinValue;
            DateTime endDate = DateTime.MinValue;

            if (!DateCache.ContainsKey(record.ReceiptDate.ToString() + "_" + record.EmpNo + "_" + record.BenefitScheme + "_" + record.ClaimCode))
            {
                new EntitlementManager(CredentialToken).GetDateRange(ref startDate, ref endDate, record.ReceiptDate.ToDateTime(), record.EmpNo, record.BenefitScheme, record.ClaimCode, record.ProrateMethod, record.BlockYearNo.ToInt());
                DateCache.Add(record.ReceiptDate.ToString() + "_" + record.EmpNo + "_" + record.BenefitScheme + "_" + record.ClaimCode, new Tuple<DateTime, DateTime>(startDate, endDate));
            }
            else
            {
                startDate = DateCache[record.ReceiptDate.ToString() + "_" + record.EmpNo + "_" + record.BenefitScheme + "_" + record.ClaimCode].Item1;
                endDate = DateCache[record.ReceiptDate.ToString() + "_" + record.EmpNo + "_" + record.BenefitScheme + "_" + record.ClaimCode].Item2;
            }

            record.StartDate = startDate;
            record.EndDate = endDate;

            // The transport setting formula may replace amount with the evaluated EMPLOYER_AMOUNT
            // before any limit is applied.
            CheckSettingKeyForTransport(dr, ref amount, record.BenefitScheme);
            // Defaults and Checks to Variables
            var Calculation = new Calculation(CredentialToken);
            Calculation.ClaimCardProcessor = ClaimCardProcessor;

            switch (subClaimMethod)
            {
                // Method "R" caps each row on its own, with no look-back. For example, amount 75
                // against limit 60 becomes 60.
                case "R":

                    if (amount > maxClaim)
                        amount = maxClaim;

                    break;

                case "D":
                case "M":
                case "Y":
                case "T":
                case "PM":

                    GetErrorMessage(subClaimMethod, ref message);
                    if (subClaimMethod == "PM")
                    {
                        double monthlyClaimedCount = Calculation.GetMonthlyClaimCount(record.EmpNo, record.RecordId, record.ClaimCode, record.SubClaim, medicalDate);

                        if (monthlyClaimedCount > 0)
                        {
                            ClaimCardProcessor.ErrorMessage = string.Format("Only one {0} can be claimed per month.", subClaimDesc);
                            return false;
                        }
                    }

                    // With BlockYearNo cleared, GetMilegeAmountClaimed returns the plain period
                    // consumption. The caller's accumulatePrevAmount, which covers earlier rows in
                    // this batch, is then added on top.
                    record.BlockYearNo = 0;
                    double accumulatedPrevClaimAmount = Calculation.GetMilegeAmountClaimed(record);
                    accumulatedPrevClaimAmount = accumulatedPrevClaimAmount + accumulatePrevAmount;

                    // Only approvers add the other pending rows of the transaction, matched by
                    // employee and sub-claim. When no pending rows come back, the approved mileage
                    // amount for the transaction and sub-claim is added instead.
                    if (ClaimCardProcessor.Actor.DoApprove)
                    {
                        string filter = "EMPCODE='" + record.EmpNo + "'" +
                            "  and SUBCODE='" + record.SubClaim + "'" +
                            "  and REC_ID<>" + record.RecordId;
                        DataTable dtPendingTrxAmount = Calculation.GetTransPendingAmount(record.TransNo, record.Level);

                        if (dtPendingTrxAmount.Rows.Count > 0)
                        {
                            DataRow[] drPending = dtPendingTrxAmount.Select(filter);

                            if (drPending.Length > 0)
                            {
                                accumulatedPrevClaimAmount = accumulatedPrevClaimAmount + drPending.Sum(o => o["EMPLOYER_AMOUNT"].ToDouble());
                            }
                        }
                        else
                            accumulatedPrevClaimAmount = accumulatedPrevClaimAmount + Calculation.GetClaimApprovedMileageAmount(record.TransNo, record.SubClaim);
                    }

                    // A limit that is already full zeroes the amount for drafts and approvers and
                    // fails validation for other actions, unless exceeding is allowed, in which
                    // case the overflow goes to EXCEEDED_AMOUNT.
                    if (accumulatedPrevClaimAmount >= maxClaim)
                    {
                        if (!claimCodeDetail.ProceedExceeded && (!ClaimToken.EnableExceedEntitlement || !ClaimCardProcessor.Actor.IsAdminImport))
                        {
                            if (ClaimCardProcessor.Actor.DoSubmitDraft || ClaimCardProcessor.Actor.DoApprove)
                                amount = 0;
                            else
                            {
                                ClaimCardProcessor.ErrorMessage = message;
                                return false;
                            }
                        }
                        else
                        {
                            dr["EXCEEDED_AMOUNT"] = Math.Abs(accumulatedPrevClaimAmount - maxClaim);
                        }
                    }
                    else
                    {
                        // Either way, a row that would pass the limit is trimmed to the remaining
                        // room. For example, limit 200, prior 150 and amount 80 becomes 50. The
                        // first branch leaves an amount that lands exactly on the limit untouched.
                        if (dr["RECEIPT_AMOUNT"].ToDouble() > dr["EMPLOYER_AMOUNT"].ToDouble())
                        {

                            if (amount + accumulatedPrevClaimAmount <= maxClaim)
                            {
                            }
                            else
                            {
                                if (!claimCodeDetail.ProceedExceeded && (!ClaimToken.EnableExceedEntitlement || !ClaimCardProcessor.Actor.IsAdminImport))
                                {
                                    amount = maxClaim - accumulatedPrevClaimAmount;
                                }
                                else
                                {
                                    dr["EXCEEDED_AMOUNT"] = Math.Abs(maxClaim - accumulatedPrevClaimAmount);
                                }
                            }
                        }
                        else
                        {
                            if (amount + accumulatedPrevClaimAmount >= maxClaim)
                            {
                                if (!claimCodeDetail.ProceedExceeded && (!ClaimToken.EnableExceedEntitlement || !ClaimCardProcessor.Actor.IsAdminImport))
                                {
                                    amount = maxClaim - accumulatedPrevClaimAmount;
                                }
                                else
                                {
                                    dr["EXCEEDED_AMOUNT"] = Math.Abs((amount + accumulatedPrevClaimAmount) - maxClaim);
                                }
                            }
                        }
                    }
                    break;

                case "BY":

                    // The block-year text is filled in directly, so this case does not use
                    // GetErrorMessage. A block-year count of zero or less skips the check and
                    // leaves amount as it is.
                    message = string.Format(message, "block year");

                    if (blockYearNo > 0)
                    {
                        record.BlockYearNo = blockYearNo;
                        double accumulatePrevClaimAmount = Calculation.GetMilegeAmountClaimed(record);
                        accumulatePrevClaimAmount = accumulatePrevClaimAmount + accumulatePrevAmount;

                        if (accumulatePrevClaimAmount >= maxClaim)
                        {
                            if (!claimCodeDetail.ProceedExceeded && (!ClaimToken.EnableExceedEntitlement || !ClaimCardProcessor.Actor.IsAdminImport))
                            {
                                if (ClaimCardProcessor.Actor.DoSubmitDraft || ClaimCardProcessor.Actor.DoApprove)
                                    amount = 0;
                                else
                                {
                                    ClaimCardProcessor.ErrorMessage = message;
                                    return false;
                                }
                            }
                            else
                            {
                                dr["EXCEEDED_AMOUNT"] = accumulatePrevClaimAmount - maxClaim;
                            }
                        }
                        else
                        {
                            if (amount + accumulatePrevClaimAmount >= maxClaim)
                            {
                                if (!claimCodeDetail.ProceedExceeded && (!ClaimToken.EnableExceedEntitlement || !ClaimCardProcessor.Actor.IsAdminImport))
                                {
                                    amount = maxClaim - accumulatePrevClaimAmount;
                                }
                                else
                                {
                                    dr["EXCEEDED_AMOUNT"] = Math.Abs((amount + accumulatePrevClaimAmount) - maxClaim);
                                }
                            }
                        }

                    }
                    break;
            }
            // The final employer amount is rounded to two decimals with the default banker's
            // rounding of Math.Round. Methods not listed in the switch, such as "O" or "E", pass
            // the amount through unchanged.
            dr["EMPLOYER_AMOUNT"] = Math.Round(amount, 2);
            return true;
        }
        #endregion

        #region private void CheckSettingKeyForTransport(DataRow dr, ref double amount, string benefitScheme)
        /// <summary>
        /// Check the setting key for transport claims.
        /// </summary>
        /// <param name="dr"> The DataRow data. </param>
        /// <param name="amount"> The amount. </param>
        /// <param name="benefitScheme"> The benefitScheme. </param>
        private void CheckSettingKeyForTransport(DataRow dr, ref double amount, string benefitScheme)
        {
            var businessLogicManager = new BusinessLogicManager(CredentialToken);
            string medCode = dr["MEDICAL_CODE"].ToTrim();

            if (!SettingKeyCache.ContainsKey(benefitScheme + "_" + medCode))
                SettingKeyCache.Add(benefitScheme + "_" + medCode, businessLogicManager.GetAllSettingKey(benefitScheme, medCode));

            DataTable dataTable = SettingKeyCache[benefitScheme + "_" + medCode];
            // When the setting value for this scheme and medical code is present, it is evaluated
            // as a row formula. When it is blank, the ref amount and the row are left as they
            // were.
            string amount_RECEIPT_CALCULATION = businessLogicManager.GetSettingKeyValue(dataTable, "27");

            if (!string.IsNullOrEmpty(amount_RECEIPT_CALCULATION))
            {
                // The formula runs with interrupt set and validateSubClaim cleared, and the
                // resulting EMPLOYER_AMOUNT then becomes both the ref amount and CLAIM_AMOUNT.
                EvalFormula(dr, amount_RECEIPT_CALCULATION, true, false);
                amount = dr["EMPLOYER_AMOUNT"].ToDouble();
                dr["CLAIM_AMOUNT"] = amount;
            }

        }
        #endregion

        #region public void GetErrorMessage(string subClaimMethod, ref string messsage)
        /// <summary>
        /// Gets the error messages depending on the sub claim method.
        /// </summary>
        /// <param name="subClaimMethod">The sub claim method.</param>
        /// <param name="messsage">The error message.</param>
        public void GetErrorMessage(string subClaimMethod, ref string messsage)
        {
            // Fills the {0} placeholder with a period word. For example, "M" turns "per {0} basis"
            // into "per monthly basis". Any other method, "PM" included, leaves the template
            // unchanged.
            switch (subClaimMethod)
            {
                case "M":
                    messsage = string.Format(messsage, "monthly");
                    break;

                case "T":
                    messsage = string.Format(messsage, "transaction");
                    break;

                case "Y":
                    messsage = string.Format(messsage, "yearly");
                    break;

                case "D":
                    messsage = string.Format(messsage, "daily");
                    break;

                case "BY":
                    messsage = string.Format(messsage, "block year");
                    break;
                default:
                    break;
            }
        }
        #endregion

        #region public void GetDefaultMethodAmount(DataRow dr, ref double amount, string formula)
        /// <summary>
        /// Get the default method amount.
        /// </summary>
        /// <param name="dr"> The DataRow data. </param>
        /// <param name="amount"> The amount. </param>
        /// <param name="formula"> The formula. </param>
        public void GetDefaultMethodAmount(DataRow dr, ref double amount, string formula)
        {
            // The formula runs with interrupt off, so an EMPLOYER_AMOUNT target is written
            // unconditionally. The resulting employer amount becomes the ref amount.
            EvalFormula(dr, formula, false, true);
            amount = dr["EMPLOYER_AMOUNT"].ToDouble();
        }
        #endregion

        #region private string ReturnDataRowSelectStatement(DataRow dr, ClaimRecordItem record)
        /// <summary>
        /// Return the dr statement.
        /// </summary>
        /// <param name="dr"> The DataRow. </param>
        /// <param name="record"> The record. </param>
        /// <returns> The string filter. </returns>
        private string ReturnDataRowSelectStatement(DataRow dr, ClaimRecordItem record)
        {
            string mEmpCode = dr["EMPCODE"].ToTrim();
            string mMedicalCode = dr["MEDICAL_CODE"].ToTrim();
            string mSubClaim = dr["SUBCODE"].ToTrim();
            string mRecId = dr["REC_ID"].ToTrim();
            DateTime mDate = dr["MEDICAL_DATE"].ToDateTime();

            // Earlier rows are those for the same employee and sub-code with a smaller REC_ID.
            // Callers pass a table that has been through DataUtil.AddFilterColumn, since the "M"
            // and "Y" clauses select on columns named month and year.
            string filter = "EMPCODE='" + mEmpCode + "'" +
                            " and SUBCODE='" + mSubClaim + "'" +
                            " and REC_ID<" + mRecId;

            switch (record.SubClaimMethod)
            {
                case "D":
                    filter = filter + " and MEDICAL_DATE='" + dr["MEDICAL_DATE"].ToTrim() + "'";
                    break;

                // Method "M" matches the calendar month and year of the medical date rather than
                // the entitlement window. Method "Y" matches the calendar year.
                case "M":
                    filter = filter + " and month='" + mDate.Month.ToString()
                        + "' and year='" + mDate.Year.ToString()
                        + "'";
                    break;

                case "Y":
                    filter = filter + " and year='" + mDate.Year.ToString()
                        + "' ";
                    break;

                // Block-year rows are matched by the entitlement window, with the start date
                // included and the end date excluded. Methods "T", "R" and "E" add no clause.
                case "BY":

                    filter += string.Format(CultureInfo.InvariantCulture, " and (MEDICAL_DATE>= #{0:MM/dd/yyyy}# and MEDICAL_DATE< #{1:MM/dd/yyyy}#)",
                        record.StartDate, record.EndDate);

                    break;
            }

            return filter;
        }
        #endregion

        #region private string ReturnMethodFilter(ClaimRecordItem record)
        /// <summary>
        /// Return the method filter.
        /// </summary>
        /// <param name="record"> The record. </param>
        /// <returns> The string filter. </returns>
        private string ReturnMethodFilter(ClaimRecordItem record)
        {
            string value = string.Empty;

            switch (record.SubClaimMethod)
            {
                case "D":
                    // Method "D" matches the exact receipt date, read through ReceiptDate.Value
                    // and formatted month/day/year.
                    value = " and MEDICAL_DATE=#" + record.ReceiptDate.Value.ToString("MM/dd/yyyy") + "#";
                    break;
                case "M":
                case "PM":

                    value = value + " and month='" + record.Month.ToString()
                        + "' and MEDICAL_DATE>=#" + record.StartDate.ToString("MM/dd/yyyy")
                        + "# and MEDICAL_DATE<=#" + record.EndDate.ToString("MM/dd/yyyy")
                        + "#";
                    break;

                // Methods "Y" and "E" both use the inclusive entitlement window. Methods with no
                // case, such as "R" and "T", return an empty string so the caller's filter is left
                // unchanged.
                case "Y":
                case "E":
                    value = value + " and MEDICAL_DATE>=#" + record.StartDate.ToString("MM/dd/yyyy")
                        + "# and MEDICAL_DATE<=#" + record.EndDate.ToString("MM/dd/yyyy")
                        + "#";
                    break;

                // The block-year clause is assigned rather than appended, with the end date
                // excluded as in the other block-year filters.
                case "BY":
                    value = string.Format(CultureInfo.InvariantCulture, " and (MEDICAL_DATE>= #{0:MM/dd/yyyy}# and MEDICAL_DATE< #{1:MM/dd/yyyy}#)",
                        record.StartDate, record.EndDate);
                    break;
            }

            return value;
        }
        #endregion

        #region public void EvalFormula(DataRow dr, string formula, bool interrupt, bool validateSubClaim)
        /// <summary>
        /// Eval the formula.
        /// </summary>
        /// <param name="dr"> The DataRow. </param>
        /// <param name="formula"> The formula. </param>
        /// <param name="interrupt"> The boolean value. </param>
        /// <param name="validateSubClaim"> The boolean value. </param>
        public void EvalFormula(DataRow dr, string formula, bool interrupt, bool validateSubClaim)
        {
            if (string.IsNullOrEmpty(formula)) return;

            // The formula is a ';'-separated list of "EXPRESSION=TARGET" entries, applied in
            // order. Empty pieces, such as the one after a trailing ';', are skipped.
            string[] formulaSplit = formula.Split(';');

            foreach (var _formula in formulaSplit)
            {
                if (string.IsNullOrEmpty(_formula))
                {
                    continue;
                }

                // The mappings are rebuilt for each entry, so a later entry sees the values that
                // earlier entries wrote into the row.
                var mappings = GetMappings(dr);

                // Both sides are trimmed and upper-cased to match the upper-cased mapping keys. A
                // non-empty entry without '=' throws IndexOutOfRangeException.
                string from = _formula.Split('=')[0].ToTrimUp();
                string to = _formula.Split('=')[1].ToTrimUp();

                if (from.Contains("DATE"))
                {
                    // A left side naming a date column must be "A-B" with exactly one '-'. The
                    // target gets the days from B to A, or 0 when B is later. For example,
                    // "END_DATE-START_DATE=TOTAL_DAYS" with the 7th and the 10th gives 3.
                    if (from.Contains("-") && from.Split('-').Length == 2)
                    {
                        DateTime from_Date_1 = mappings[from.Split('-')[0]].ToDateTime();
                        DateTime from_Date_2 = mappings[from.Split('-')[1]].ToDateTime();
                        if (from_Date_2 > from_Date_1)
                            dr[to] = 0;
                        else
                        {
                            TimeSpan difference = from_Date_1 - from_Date_2;
                            double hours = difference.TotalDays;
                            dr[to] = Math.Round(hours, 2, MidpointRounding.AwayFromZero);
                        }
                    }
                }
                else if (from.Contains("TIME"))
                {
                    if (from.Contains("-") && from.Split('-').Length == 2)
                    {
                        TimeSpan startTime = mappings[from.Split('-')[0]].ToTime();
                        TimeSpan endTime = mappings[from.Split('-')[1]].ToTime();

                        // A second time later than the first is taken to cross midnight. For
                        // example, "END_TIME-START_TIME=TOTAL_HRS" with 01:00 and 22:00 moves
                        // 01:00 to the next day, which gives 3 hours.
                        if (endTime > startTime)
                            startTime = startTime.Add(new TimeSpan(1, 0, 0, 0));

                        TimeSpan difference = startTime - endTime;
                        double hours = difference.TotalHours;
                        dr[to] = Math.Round(hours, 2, MidpointRounding.AwayFromZero);
                    }
                }
                else
                {
                    // Column names are replaced by values longest name first. Replacing shortest
                    // first would turn CURRENCY10 into CURRENCY1's value followed by "0".
                    from = mappings.OrderByDescending(kvp => kvp.Key.Length).Aggregate(from, (e, kvp) =>
                    e.Replace(kvp.Key, kvp.Value.ToTrim().GetDoubleFormat(kvp.Key)));

                    // Commas are stripped from the substituted text before it is handed to
                    // CalcEngine.
                    from = from.Replace(",", "");
                    object result = new CalcEngine().Evaluate(from);
                    // The cast requires Evaluate to return a boxed double. RoundUp then brings the
                    // result to two decimals.
                    double res = RoundUp((double)result, 2).ToDouble();

                    // For one configured client, the HOSPITAL and MEDICAL codes entered by two
                    // listed user ids take their own rules and then skip the general assignment
                    // below. For MEDICAL, only an EMPLOYER_AMOUNT target is written. For the other
                    // code, the four listed currency targets are written only when the result
                    // already equals them.
                    if (ClaimToken.Client == "Valrobex")
                        if (dr["MEDICAL_CODE"].ToTrim() == "HOSPITAL" || dr["MEDICAL_CODE"].ToTrim() == "MEDICAL")
                            if (base.CredentialToken.UserId == "HR01" || base.CredentialToken.UserId == "HR02")
                            {
                                if (dr["MEDICAL_CODE"].ToTrim() == "MEDICAL")
                                {
                                    double employerAmount = mappings["EMPLOYER_AMOUNT"].ToDouble();

                                    if (to.Equals("EMPLOYER_AMOUNT"))
                                    {
                                        if (interrupt)
                                        {
                                            if (res > dr[to].ToDouble())
                                            {
                                                if (validateSubClaim)
                                                {
                                                    continue;
                                                }
                                                else
                                                    dr[to] = res;
                                            }
                                            else if (res < dr[to].ToDouble() && res > 0)
                                                dr[to] = res;
                                        }
                                        else
                                            dr[to] = employerAmount;
                                    }
                                }
                                else
                                {
                                    var exceptionFields = new[] { "CURRENCY7", "CURRENCY4", "CURRENCY5", "CURRENCY6" };
                                    if (exceptionFields.Contains(to))
                                    {
                                        if (dr[to].ToDouble() == res)
                                            dr[to] = res;

                                        if (to.Equals("EMPLOYER_AMOUNT"))
                                            dr[to] = dr["CURRENCY7"].ToDouble();
                                    }
                                    else
                                    {
                                        if (to.Equals("EMPLOYER_AMOUNT"))
                                        {
                                            if (interrupt)
                                            {
                                                if (res > dr[to].ToDouble())
                                                {
                                                    if (validateSubClaim)
                                                    {
                                                        continue;
                                                    }
                                                    else
                                                        dr[to] = res;
                                                }
                                                else if (res < dr[to].ToDouble() && res > 0)
                                                    dr[to] = res;
                                            }
                                            else
                                                dr[to] = res;
                                        }
                                        else
                                            dr[to] = res;
                                    }
                                }
                                continue;
                            }


                    // With interrupt on, an EMPLOYER_AMOUNT target rises only when
                    // validateSubClaim is off and falls only to a positive value. For example,
                    // with current 80, a result of 100 is written or skipped depending on
                    // validateSubClaim, 60 is written, and 0 leaves 80. Other targets are always
                    // overwritten.
                    if (to.Equals("EMPLOYER_AMOUNT"))
                    {
                        if (interrupt)
                        {
                            if (res > dr[to].ToDouble())
                            {
                                if (validateSubClaim)
                                {
                                    continue;
                                }
                                else
                                    dr[to] = res;
                            }
                            else if (res < dr[to].ToDouble() && res > 0)
                                dr[to] = res;
                        }
                        else
                            dr[to] = res;
                    }
                    else
                        dr[to] = res;
                }
            }
        }
        #endregion

        #region private Dictionary<string, object> GetMappings(DataRow dr)
        /// <summary>
        /// Get the table column mappings.
        /// </summary>
        /// <param name="dr"> The DataRow. </param>
        /// <returns> The mappings of the column. </returns>
        private Dictionary<string, object> GetMappings(DataRow dr)
        {
            var mappings = new Dictionary<string, object>();
            var columns = new List<string>();

            // The candidate names are DATE1 to DATE20, TIMESTAMP1 to TIMESTAMP20, CURRENCY1 to
            // CURRENCY20, STRING1 to STRING20 and _OT1 to _OT20, plus the fixed names below.
            string[] baseTypes = new string[] { "DATE", "TIMESTAMP", "CURRENCY", "STRING", "_OT" };

            foreach (var baseType in baseTypes)
            {
                for (int i = 1; i <= 20; i++)
                    columns.Add(baseType.Trim() + i.ToString());
            }

            columns.Add("GST_AMOUNT");
            columns.Add("MILEAGE_AMOUNT");
            columns.Add("RECEIPT_AMOUNT");
            columns.Add("EMPLOYER_AMOUNT");
            columns.Add("EXCHANGE_RATE");
            columns.Add("FOREIGN_CURRENCY");
            columns.Add("START_TIME");
            columns.Add("END_TIME");
            columns.Add("MEDICAL_DATE");
            columns.Add("START_DATE");
            columns.Add("END_DATE");
            columns.Add("TOTAL_DAYS");
            columns.Add("TOTAL_HRS");

            // Columns are matched by trimmed, upper-cased Caption, and the row's value is stored
            // under that upper-cased name. Two columns whose captions match the same name make
            // Dictionary.Add throw ArgumentException.
            for (int i = 0; i < dr.ItemArray.Length; i++)
            {
                foreach (var column in columns)
                {
                    if (column.ToTrimUp() == dr.Table.Columns[i].Caption.ToTrimUp())
                        mappings.Add(dr.Table.Columns[i].Caption.ToTrimUp(), dr[i]);
                }
            }

            return mappings;
        }
        #endregion

        #region private decimal RoundUp(double i, double decimalPlaces)
        /// <summary>
        /// Round the value up.
        /// </summary>
        /// <param name="i"> The actual value. </param>
        /// <param name="decimalPlaces"> The place to round up. </param>
        /// <returns> The decimal. </returns>
        private decimal RoundUp(double i, double decimalPlaces)
        {
            // Rounds in two steps, first to three decimals and then to two, both away from zero.
            // For example, 2.3449 becomes 2.345 and then 2.35, where a single rounding to two
            // places would give 2.34.
            decimal dAmount = Math.Round(i, 3, MidpointRounding.AwayFromZero).ToDecimal();

            return Math.Round(dAmount, 2, MidpointRounding.AwayFromZero);
        }
        #endregion
    }
}

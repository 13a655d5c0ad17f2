/*
 * Validates and recalculates claim rows before they are saved, and passes approval-workflow
 * actions on to a data provider. PreSave runs on one row of a DataView and goes in this order:
 * fill defaults and audit stamps, run verification checks, run the loaded pre-processor hooks,
 * resolve sub-claim or formula amounts, cap amounts against entitlement in ReProcess, run
 * reflective setting-key rules, then round. Any failing step sets ErrorMessage (where the code
 * does so) and returns false. Lookups are cached in dictionaries that last as long as the
 * instance. _applyFormula is set in PreSave and read later by the row-level ReProcess, so PreSave
 * must run first.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Reflection;
using System.Linq;
using Lorrerex.Misc;
using static Lorrerex.Shared.Resource.Messages;
using Lorrerex.Solution.Shared.Interfaces;
using Lorrerex.Solution.Shared.Managers.Approval;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Claim.Core.Attribute;
using Lorrerex.Solution.Claim.Core.Entities;
using Lorrerex.Solution.Claim.Core.Interfaces;
using Lorrerex.Solution.Claim.Core.Items;
using Lorrerex.Solution.Claim.Core.Tokens;
using Lorrerex.Solution.Claim.Core.Utils;
using Lorrerex.Solution.Claim.Business.Managers;
using Lorrerex.Solution.Claim.Business.Validate;

namespace Lorrerex.Solution.Claim.Business
{
    /// <summary>
    /// Nothing shown here ever clears the public caches below, so a long-lived instance keeps
    /// serving the first lookup for each key.
    /// </summary>
    [ClaimProcess("default")]
    public class StandardClaimProcess : ClaimCardProcess
    {
        /// <summary>
        /// Maps "empNo_" plus the medical date's default DateTime string to a benefit scheme. The
        /// date string includes the time part, so the same day with a different time is a separate
        /// entry.
        /// </summary>
        public Dictionary<string, string> BenefitSchemeCache = new Dictionary<string, string>();
        /// <summary>
        /// Holds a single entry under the key "SUBCLAIM" with the full sub-claim table, loaded once
        /// by GetSubClaimTable.
        /// </summary>
        public Dictionary<string, DataTable> SubClaimCache = new Dictionary<string, DataTable>();
        /// <summary>
        /// Group-field tables keyed by trimmed medical code; CleanSubClaimNotRelatedAmount sets
        /// RowFilter on their DefaultView, and that filter stays on the cached table.
        /// </summary>
        public Dictionary<string, DataTable> GroupFieldCache = new Dictionary<string, DataTable>();
        /// <summary>
        /// Setting-key tables keyed by benefit scheme, "_ " (with a space) and claim code, e.g.
        /// "BS1_ DENTAL".
        /// </summary>
        public Dictionary<string, DataTable> SettingKeyCache = new Dictionary<string, DataTable>();

        /// <summary>
        /// Set to true in PreSave when the formula setting is present. The row-level ReProcess then
        /// uses EMPLOYER_AMOUNT (the formula result) instead of RECEIPT_AMOUNT as the row's amount.
        /// Only true is ever assigned in the code shown, so once set it stays set for this
        /// instance.
        /// </summary>
        private bool _applyFormula;

        /// <summary>
        /// Builds its own ClaimDataProvider from the same tokens; every workflow override below
        /// reuses that provider after pointing it back at this instance.
        /// </summary>
        public StandardClaimProcess(CredentialToken token, ClaimToken claimToken)
            : base(token, claimToken)
        {
            ClaimDataProvider = new ClaimDataProvider(token, claimToken);
        }

        /// <summary>
        /// Returns true when the row at index may be saved and its amount columns have been
        /// recalculated; on false, ErrorMessage carries the reason whenever a step supplied one.
        /// Rows other than index can also be changed, by deletion, binding, formula evaluation and
        /// entitlement capping.
        /// </summary>
        public override bool PreSave(DataView dv, int index, Core.Items.ClaimCardItem card, string action = null)
        {
            // Initialize
            card.ClaimCodeDetail.ProrateMethod = string.IsNullOrEmpty(card.ClaimCodeDetail.ProrateMethod) ? "C" : card.ClaimCodeDetail.ProrateMethod;

            // Blank APPLY_DATE becomes today in dd/MM/yyyy. A blank MEDICAL_DATE then copies
            // APPLY_DATE, so every later date lookup has a value.
            if (string.IsNullOrEmpty(dv[index]["APPLY_DATE"].ToTrim())) dv[index]["APPLY_DATE"] = DateTime.Now.ToString("dd/MM/yyyy");
            if (string.IsNullOrEmpty(dv[index]["MEDICAL_DATE"].ToTrim())) dv[index]["MEDICAL_DATE"] = dv[index]["APPLY_DATE"];
            // The benefit scheme is fetched once per employee and medical date and stored on the
            // card. GetSettingKeysTable below uses card.BenefitScheme in its key, so this must run
            // first.
            if (!BenefitSchemeCache.ContainsKey(card.EmpNo + "_" + dv[index]["MEDICAL_DATE"].ToDateTime()))
                BenefitSchemeCache.Add(card.EmpNo + "_" + dv[index]["MEDICAL_DATE"].ToDateTime(), new EmpManager(Credential).GetEmpBenefitScheme(card.EmpNo, dv[index]["MEDICAL_DATE"].ToDateTime().Date));
            card.BenefitScheme = BenefitSchemeCache[card.EmpNo + "_" + dv[index]["MEDICAL_DATE"].ToDateTime()];

            DataTable dtSetting = null;
            // The setting table comes from GetSettingKeysTable; the resource name argument plays
            // no part in how it is obtained.
            StoreTableToContext(ref dtSetting, card, "VsSettingKey", GetSettingKeysTable);

            // ProcessDv can delete rows and shift positions. The current DataRow is captured first
            // and its new position is found afterwards. With the default row state filter, deleted
            // rows drop out of the view.
            DataRow drCurrent = dv[index].Row;
            if(!card.ClaimCodeDetail.IsTravelExpense) ProcessDv(ref dv);
            for (int i = 0; i < dv.Count; i++)
                if (dv[i].Row == drCurrent) index = i;
            bool isVs = false;
            // The validator and pre-processor are produced by LoadDll for this claim token and
            // cast to their interfaces. The validator is given this processor and the setting
            // table so that its sub-claim checks and formula evaluation can use them.
            var validator = (IValidate)new Validation(Credential)
                .LoadDll(ClaimToken, null, "Lorrerex.Solution.Claim.Business");
            validator.ClaimCardProcessor = this;
            validator.SettingKeyData = dtSetting;

            var preProcessor = (IPreProcess)new PreProcess(Credential, ClaimToken)
                .LoadDll(ClaimToken, null, "Lorrerex.Solution.Claim.Business");

            // Travel expense claims stamp the claim code and employee number on every row of the
            // view; other claims only stamp the current row below.
            if (card.ClaimCodeDetail.IsTravelExpense)
            {
                BindValue(ref dv, "MEDICAL_CODE", card.ClaimCode);
                BindValue(ref dv, "EMPCODE", card.EmpNo);
            }

            // No row value is written before the transaction number is confirmed, so a missing
            // TransNo leaves the view untouched apart from the defaults and deletions above.
            if (string.IsNullOrEmpty(card.TransNo))
            {
                ErrorMessage = string.Format(Alert.Invalid, "Trans No") + " Please try to submit again.";
                return false;
            }
            dv[index]["TRANS_NO"] = card.TransNo;
            dv[index]["MEDICAL_CODE"] = card.ClaimCode;
            dv[index]["AMENDED_BY"] = card.AmendedBy;

            // An EMPCODE already on the row wins over the card and is copied back into card.EmpNo.
            // The benefit scheme above was still looked up with the card's earlier value.
            if (string.IsNullOrEmpty(dv[index]["EMPCODE"].ToTrim()))
                dv[index]["EMPCODE"] = card.EmpNo;
            else card.EmpNo = dv[index]["EMPCODE"].ToTrim();

            if (string.IsNullOrEmpty(dv[index]["REC_ID"].ToTrim()))
                dv[index]["REC_ID"] = card.RecordId;
            if (string.IsNullOrEmpty(dv[index]["ENTERED_BY"].ToTrim()))
                dv[index]["ENTERED_BY"] = Credential.UserId;

            // The submit stamp is written only for a plain submit, not when the same action also
            // approves or rejects.
            if (Actor.OnSubmit && !Actor.DoApprove && !Actor.DoReject) {
                dv[index]["SUBMITTED_DATETIME"] = DateTime.Now;
                dv[index]["SUBMITTED_BY"] = Credential.UserId;
            }
            // Resubmit stamps are skipped for travel expense claims; edit stamps apply to every
            // claim type.
            if (Actor.DoResubmit) {
                if (!card.ClaimCodeDetail.IsTravelExpense)
                    {
                        dv[index]["RESUBMITTED_DATETIME"] = DateTime.Now;
                        dv[index]["RESUBMITTED_BY"] = Credential.UserId;
                    }
            }
            if (Actor.DoEdit) {
                dv[index]["MODIFIED_DATETIME"] = DateTime.Now;
                dv[index]["MODIFIED_BY"] = Credential.UserId;
            }

            // A new row with no STATUS or CURR_SUP_NO inherits workflow state from the first row
            // of a multi-row view. Status and supervisor are copied together only when row 0 has
            // both; CLAIM_APPROVED and APPROVED_DATE are each copied independently when present.
            if (string.IsNullOrEmpty(dv[index]["STATUS"].ToTrim()) ||
               string.IsNullOrEmpty(dv[index]["CURR_SUP_NO"].ToTrim()))
            {
                if (dv.Count > 1)
                {
                    if (!string.IsNullOrEmpty(dv[0]["STATUS"].ToTrim()) &&
                       !string.IsNullOrEmpty(dv[0]["CURR_SUP_NO"].ToTrim()))
                    {
                        dv[index]["STATUS"] = dv[0]["STATUS"].ToTrim();
                        dv[index]["CURR_SUP_NO"] = dv[0]["CURR_SUP_NO"].ToTrim();
                    }
                    if (!string.IsNullOrEmpty(dv[0]["CLAIM_APPROVED"].ToTrim()))
                    {
                        dv[index]["CLAIM_APPROVED"] = dv[0]["CLAIM_APPROVED"];
                    }
                    if (!string.IsNullOrEmpty(dv[0]["APPROVED_DATE"].ToTrim()))
                    {
                        dv[index]["APPROVED_DATE"] = dv[0]["APPROVED_DATE"];
                    }
                }
            }

            // CYEAR is the calendar year of MEDICAL_DATE, e.g. 15/03/2024 gives 2024.
            dv[index]["CYEAR"] = dv[index]["MEDICAL_DATE"].ToDateTime().Year;
            dv[index]["ALLW_DED_CODE"] = card.ClaimCodeDetail.AllowanceCode;
            dv[index]["IS_ALLOWANCE"] = IsProcessPayroll(dtSetting);

            // With reprocessing disabled, the "hr" role saving an already approved claim (judged
            // by row 0) returns true at once. Verification, recalculation and rounding are all
            // skipped.
            if (ClaimToken.DisableReprocess && (Credential.Role == "hr" ) && dv[0]["CLAIM_APPROVED"].ToBoolean())
                return true;

            var verification = new Validate.Verification(Credential)
            {
                ClaimCardProcessor = this
            };
            // The verification checks run in a fixed order and the first failure ends the save.
            // Employment dates are checked over the whole view, and the receipt checks over the
            // current row.
            if (!verification.ValidateEmpHiredDate(dv))
            {
                return false;
            }
            if (!verification.ValidateEmpTerminationDate(dv))
            {
                return false;
            }
            if (!verification.ValidateReceiptNo(dv, index))
            {
                return false;
            }

            if (!verification.ValidateReceiptDate(dv, index))
            {
                return false;
            }

            if (!verification.ValidateReceiptAmount(dv, index, card.ClaimCodeDetail.IsNegativeClaim))
            {
                return false;
            }

            // A failed required-field check is ignored for travel expense claims.
            if (!verification.ValidateRequiredField(dv, index) && !card.ClaimCodeDetail.IsTravelExpense)
                return false;

            // ValidateRecordId runs only when the row carries a travel request number. A failure
            // there does not stop the save; it sets the skip flag that is passed to
            // ProcessPerDiem.
            if (ClaimToken.EnablePerDiem) 
            {
                bool skipValidateRecordId = false;
                string travelTransNo = dv.Table.Columns.Contains("TRAVEL_REQ_TRANS_NO") ? dv[index].Row["TRAVEL_REQ_TRANS_NO"].ToTrim() : "";
                if (!string.IsNullOrEmpty(travelTransNo) && !verification.ValidateRecordId(dv, index))
                    skipValidateRecordId = true;
                if (!ProcessPerDiem(dv, card, index, skipValidateRecordId))
                    return false;
            }
            
            // The pre-processor hooks return a message string; any non-empty message becomes
            // ErrorMessage and aborts the save.
            string responseMessage = preProcessor.SubClaim(this, card, dv, index);
            if (!string.IsNullOrEmpty(responseMessage))
            {
                ErrorMessage = responseMessage;
                return false;
            }
            
            // When the view has a SUBCODE column but the row's sub code is blank, neither branch
            // runs, so CLAIM_AMOUNT and EMPLOYER_AMOUNT keep their current values.
            if (DataUtil.GetColumnNameExisted("SUBCODE", dv))
            {
                string subClaimCode = dv[index]["SUBCODE"].ToTrim();
                if (!string.IsNullOrEmpty(subClaimCode))
                {
                    DataTable dtSubClaim = null;
                    StoreTableToContext(ref dtSubClaim, card, "VsSubClaim", GetSubClaimTable);
                    // A sub claim with its own allowance code overrides the claim-level
                    // ALLW_DED_CODE set earlier; an empty match keeps the claim-level code.
                    string subAllowanceCode = GetSubClaimAllowanceCode(dtSubClaim, card.ClaimCode.Trim(), subClaimCode.Trim());
                    if (!string.IsNullOrEmpty(subAllowanceCode.Trim()))
                        dv[index]["ALLW_DED_CODE"] = subAllowanceCode;
                    
                    // Fields belonging to other sub claims are blanked only for non-travel rows in
                    // views without a travel request column.
                    if (!dv.Table.Columns.Contains("TRAVEL_REQ_TRANS_NO") && !card.ClaimCodeDetail.IsTravelExpense) CleanSubClaimNotRelatedAmount(dv[index].Row);
                    
                    if (!validator.ValidateSubClaim(card, dv[index].Row, dv)) return false;
                    // isVs marks that the sub-claim validator handled the amounts, so entitlement
                    // reprocessing and the zero-amount check below are skipped.
                    isVs = true;
                }
            }
            else {
                // Without sub claims, both amounts are reset to the receipt amount, except during
                // approval, so amounts an approver changed are kept.
                if (!Actor.DoApprove) {
                    dv[index]["CLAIM_AMOUNT"] = dv[index]["RECEIPT_AMOUNT"];
                    dv[index]["EMPLOYER_AMOUNT"] = dv[index]["RECEIPT_AMOUNT"];
                }
            }

            // For non-transport claims, the value of setting key "27" is used as a formula. It is
            // evaluated for every row of the view, not only the current one. Evaluation is skipped
            // for one client's HOSPITAL claims when saved by two specific user IDs.
            if (!card.ClaimCodeDetail.IsTransportClaim)
            {
                var settingKeys = dtSetting.ToCollection<SettingEntity>(false, true, false).ToArray();
                string sPostbounded = settingKeys.Where(itmSelect => itmSelect.SettingKey == "27")
                    .Select(itmSelect => itmSelect.SettingValue).FirstOrDefault();
                if (!string.IsNullOrEmpty(sPostbounded))
                {
                    _applyFormula = !string.IsNullOrEmpty(sPostbounded);
                    if (ClaimToken.Client == "Valrobex" && card.ClaimCode.ToUpper() == "HOSPITAL" && (Credential.UserId == "HR01" || Credential.UserId == "HR02"))
                    {
                        //skip eval in the special fieldControl
                    }
                    else {
                        for (int row = 0; row < dv.Count; row++) validator.EvalFormula(dv[row].Row, sPostbounded, true, false);
                    }

                    if (!_applyFormula)
                    { 
                        dv[index]["CLAIM_AMOUNT"] = dv[index]["RECEIPT_AMOUNT"];
                    }
                    else
                    {
                        // After the formula, CLAIM_AMOUNT takes the larger of the employer and
                        // receipt amounts: employer 120 with receipt 100 gives 120, and employer
                        // 80 gives 100.
                        if (dv[index]["EMPLOYER_AMOUNT"].ToDouble() > dv[index]["RECEIPT_AMOUNT"].ToDouble())
                            dv[index]["CLAIM_AMOUNT"] = dv[index]["EMPLOYER_AMOUNT"];
                        else
                            dv[index]["CLAIM_AMOUNT"] = dv[index]["RECEIPT_AMOUNT"];
                    }
                }
            }

            string message = preProcessor.Claim(this, card, dv, index);
            if (!string.IsNullOrEmpty(message))
            {
                ErrorMessage = message;
                return false;
            }

            // ReProcess caps EMPLOYER_AMOUNT against the entitlement. A cap that leaves exactly
            // zero is reported as exhausted entitlement; a negative amount passes this check.
            if (!isVs)
            {
                if (!ReProcess(dv, card, index))
                {
                    return false;
                }

                if (dv[index]["EMPLOYER_AMOUNT"].ToDouble() == 0)
                {
                    ErrorMessage = "Entitlement Exceeded. Please check YTD Entitlement.";
                    return false;
                }
            }

            // Any part of the claim above the employer share is recorded as the employee share
            // when the column exists, e.g. claim 150 with employer 100 gives 50.
            var claimAmt = dv[index]["CLAIM_AMOUNT"].ToDouble();
            var emplyerAmt = dv[index]["EMPLOYER_AMOUNT"].ToDouble();
            if (claimAmt > emplyerAmt)
            {
                if (dv.Table.Columns.Contains("EMPLOYEE_AMOUNT"))
                {
                    dv[index]["EMPLOYEE_AMOUNT"] = claimAmt - emplyerAmt;
                }

                // For this template key, ErrorMessage is set but the method does not return false,
                // so the save continues.
                if (card.ClaimCodeDetail.TemplateUniqueKey.Equals("GARVOVAN_MILEAGE"))
                {
                    ErrorMessage = "Claim amount exceeded.";
                }
            }

            string responseMessage2 = preProcessor.BusinessLogic(this, card, dv, index);
            if (!string.IsNullOrEmpty(responseMessage2))
            {
                ErrorMessage = responseMessage2;
                return false;
            }

            // Each setting key row runs every public instance method of BusinessLogic whose
            // SettingKey attribute name matches the key, ignoring case. Methods run in
            // setting-table order, each on a fresh BusinessLogic carrying the actor's draft and
            // approve flags. They must accept these four arguments and return bool, and the first
            // false copies ErrMsg and aborts.
            if (dtSetting.Rows.Count > 0)
            {
                var methodInfos = typeof(BusinessLogic).GetMethods(BindingFlags.Instance | BindingFlags.Public);
                object[] param = { card.ClaimCodeDetail, dv, dtSetting, dv[index].Row};
                var settingKeys = dtSetting.ToCollection<SettingEntity>(false, true, false).ToArray();
                foreach (var itmApprover in settingKeys)
                {
                    foreach (
                        MethodInfo methodInfo in
                            methodInfos.Where(methodInfo => System.Attribute.GetCustomAttribute(methodInfo, typeof(SettingKey), false) is SettingKey && (System.Attribute.GetCustomAttribute(methodInfo, typeof(SettingKey), false) as SettingKey).Name.EqualsIngoreCase(itmApprover.SettingKey)))
                    {
                        var blogic = new BusinessLogic(Credential)
                        {
                            DoSubmitDraft = Actor.DoSubmitDraft,
                            DoApprove = Actor.DoApprove
                        };
                        if (!(bool) methodInfo.Invoke(blogic, param))
                        {
                            ErrorMessage = blogic.ErrMsg;
                            return false;
                        }
                    }
                }
            }
            // Rounding runs last so that it applies to amounts already changed by every earlier
            // step.
            RoundValue(ref dv);

            return true;
        }

        /// <summary>
        /// Blanks the fields that belong only to other sub claims of the row's claim code, keeping
        /// the fields listed for its own sub code. Numeric columns get "0.00", date and time fields
        /// get DBNull, other fields get an empty string, and EXCHANGE_RATE is never cleared. Every
        /// FIELD named in the group table must be a column of the row's table.
        /// </summary>
        private void CleanSubClaimNotRelatedAmount(DataRow dr)
        {
            List<string> fieldList = new List<string>();
            string medicalCode = dr["MEDICAL_CODE"].ToTrim();
            string subClaim = dr["SUBCODE"].ToTrim();
            if (!GroupFieldCache.ContainsKey(medicalCode)) GroupFieldCache.Add(medicalCode, new GroupFieldManager(Credential).GetGroupField(medicalCode));
            DataTable dtGroupField = GroupFieldCache[medicalCode];
            // Both views are the same DefaultView object, so setting the second RowFilter replaces
            // the first. The first list must therefore be copied out before it is reset.
            DataView dvWithSubClaim = dtGroupField.DefaultView;
            dvWithSubClaim.RowFilter = "SUB_CLAIM='" + subClaim + "'";
            if (dvWithSubClaim.Count > 0)
            {
                for (int i = 0; i < dvWithSubClaim.Count; i++)
                {
                    fieldList.Add(dvWithSubClaim[i]["FIELD"].ToTrim());
                }
            }

            DataView dvWithOtherSubClaim = dtGroupField.DefaultView;
            dvWithOtherSubClaim.RowFilter = "SUB_CLAIM <> '" + subClaim + "'";
            if(dvWithOtherSubClaim.Count > 0)
            {
                for (int i = 0; i < dvWithOtherSubClaim.Count; i++)
                {
                    var fieldName = Core.Extensions.ToTrimUp(dtGroupField.DefaultView[i]["FIELD"]);
                    if (!fieldList.Contains(fieldName) && fieldName != "EXCHANGE_RATE")
                    {
                        if (dr.Table.Columns[fieldName].DataType == typeof(double) || dr.Table.Columns[fieldName].DataType == typeof(Decimal))
                            dr[fieldName] = "0.00";
                        else if (TemplateUtil.IsDateField(fieldName) || TemplateUtil.IsTimeField(fieldName))
                            dr[fieldName] = DBNull.Value;
                        else
                            dr[fieldName] = string.Empty;
                    }
                }
            }
        }

        /// <summary>
        /// Caps EMPLOYER_AMOUNT for the rows of the view against the entitlement found for row 0's
        /// employee, claim code and medical date. Rows are processed in view order with a running
        /// total of the employer amounts already granted. Single requires exactly one entitlement
        /// with no dependency, otherwise it throws.
        /// </summary>
        private bool ReProcess(DataView dv, Core.Items.ClaimCardItem card, int index)
        {
            double maxClaim;
            double accumulate = 0;

            string empCode = dv[0]["EMPCODE"].ToTrim();
            string medicalCode = dv[0]["MEDICAL_CODE"].ToTrim();
            DateTime medicalDate = dv[0]["MEDICAL_DATE"].ToDateTime();
            var queryItem = new EntitlementQueryItem
            {
                EmpNo = empCode,
                ClaimCode = medicalCode,
                ReceiptDate = medicalDate,
                BenefitScheme = card.BenefitScheme,
                ProrateMethod = card.ClaimCodeDetail.ProrateMethod,
                CompanyName = Credential.Company,
                LoginDate = Credential.LogDateTime.ToDateTime(),
                IsEnableAdjustEntitlement = ClaimToken.EnableAdjustEntitlement,
                IsEnableYearlyEntitlement = ClaimToken.EnableYearlyEntitlement,
                IsEnableYearlyEntitlementProrate = ClaimToken.EnableYearlyEntitlementProrate,
                IsEnableRangeEntitlement = ClaimToken.EnableRangeEntitlement,
                IsEnableBlockYearByYear = ClaimToken.EnableBlockYearByYear,
                BlockYearDateType = ClaimToken.BlockYearDateType,
                FinancialYearStartMonth = ClaimToken.FinancialYearStartMonth,
                IgnorePrefixCode = ClaimToken.IgnorePrefixCode
            };
            List<EntitlementItem> lsEntitlement = new EntitlementManager(Credential).GetEnts(queryItem);
            var ent = lsEntitlement.Single(o => o.Dependancy == null);
            // With one entitlement, every row shares its MaxClaim. For example, with a cap of 500
            // and earlier rows granted 300 and 150, the third row is checked with accumulate =
            // 450.
            if (lsEntitlement.Count == 1)
            {
                maxClaim = ent.MaxClaim;
                for (int i = 0; i < dv.Count; i++)
                {
                    if (!ReProcess(card.ClaimCodeDetail, dv[i].Row, index, i, ent.BlockYearNo, accumulate, 
                        maxClaim, card.BenefitScheme, null))
                    {
                        return false;
                    }

                    accumulate += dv[i]["EMPLOYER_AMOUNT"].ToDouble();
                }
            }
            else
            {
                Core.Items.EntitlementItem itm;
                switch (ent.DependantType)
                {
                    // "PF" runs two passes with one shared accumulate. The first pass filters the
                    // view to the row's own category (split or dependant) and applies that
                    // category's cap. The second pass filters to the other category and applies
                    // the overall cap with no sub-query. With a DependancyType other than "S" or
                    // "D", only the second pass runs, over the unfiltered view.
                    case "PF":
                        var splitItem = lsEntitlement.Single(o => o.Dependancy == "S");
                        var dependantItem = lsEntitlement.Single(o => o.Dependancy == "D");
                        double splitMaxClaim;
                        double dependantMaxClaim;
                        switch (ent.DependancyType)
                        {
                            case "S":
                                dv.RowFilter = splitItem.DependancyQuery;
                                splitMaxClaim = splitItem.MaxClaim;

                                for (int i = 0; i < dv.Count; i++)
                                {
                                    if (!ReProcess(card.ClaimCodeDetail, dv[i].Row, index, i, ent.BlockYearNo, accumulate,
                                        splitMaxClaim, card.BenefitScheme, dv.RowFilter))
                                    {
                                        return false;
                                    }
                                    accumulate += dv[i]["EMPLOYER_AMOUNT"].ToDouble();
                                }
                                // Clearing the filter before applying the next query ensures the
                                // second pass selects from all rows, not from the rows left by the
                                // first filter.
                                dv.RowFilter = null;
                                dv.RowFilter = dependantItem.DependancyQuery;
                                break;
                            case "D":
                                dv.RowFilter = dependantItem.DependancyQuery;
                                dependantMaxClaim = dependantItem.MaxClaim;
                                for (int i = 0; i < dv.Count; i++)
                                {
                                    if (!ReProcess(card.ClaimCodeDetail, dv[i].Row, index, i, ent.BlockYearNo, accumulate,
                                        dependantMaxClaim, card.BenefitScheme, dv.RowFilter))
                                    {
                                        return false;
                                    }
                                    accumulate += dv[i]["EMPLOYER_AMOUNT"].ToDouble();
                                }
                                dv.RowFilter = null;
                                dv.RowFilter = splitItem.DependancyQuery;
                                break;
                        }

                        maxClaim = ent.MaxClaim;

                        for (int i = 0; i < dv.Count; i++)
                        {
                            if (!ReProcess(card.ClaimCodeDetail, dv[i].Row, index, i, ent.BlockYearNo, accumulate,
                                maxClaim, card.BenefitScheme, null))
                            {
                                return false;
                            }
                            accumulate += dv[i]["EMPLOYER_AMOUNT"].ToDouble();
                        }

                        dv.RowFilter = null;
                        break;

                    // "PI" picks the entitlement of the dependant whose IC number is in the
                    // current row's EE_DEP, or the "SELF" entitlement when it is blank. It then
                    // processes only that person's rows under their cap; any other DependantType
                    // processes no rows and returns true.
                    case "PI":
                        string icNo = dv[index]["EE_DEP"].ToTrim();
                        if (!string.IsNullOrEmpty(icNo))
                        {
                            itm = lsEntitlement.Single(o => o.Dependant.IcNo == icNo);
                        }
                        else
                        {
                            itm = lsEntitlement.Single(o => o.Dependant.Relationship == "SELF");
                        }

                        dv.RowFilter = itm.DependancyQuery;
                        maxClaim = itm.MaxClaim;

                        for (int i = 0; i < dv.Count; i++)
                        {
                            if (!ReProcess(card.ClaimCodeDetail, dv[i].Row, index, i, ent.BlockYearNo, accumulate,
                                maxClaim, card.BenefitScheme, dv.RowFilter))
                            {
                                return false;
                            }
                            accumulate += dv[i]["EMPLOYER_AMOUNT"].ToDouble();
                        }

                        dv.RowFilter = null;
                        break;
                }
            }

            return true;
        }

        /// <summary>
        /// Sets one row's EMPLOYER_AMOUNT, CLAIM_AMOUNT or EXCEEDED_AMOUNT from the amount already
        /// claimed plus accumulate, compared with maxClaim. The total already claimed comes from
        /// GetTotalClaimAmount for the row's employee, claim code, date, transaction, scheme and
        /// block year, narrowed by subQuery when one is given.
        /// </summary>
        private bool ReProcess(ClaimCodeItem itemClaimCode, DataRow dr, int index, int i, int block, double accumulate,
            double maxClaim, string benefitScheme, string subQuery)
        {
            var validation = new Calculation(Credential)
            {
                ClaimCardProcessor = this
            };

            string empCode = dr["EMPCODE"].ToTrim();
            string transNo = dr["TRANS_NO"].ToTrim();
            string medicalCode = dr["MEDICAL_CODE"].ToTrim();
            DateTime medicalDate = dr["MEDICAL_DATE"].ToDateTime();
            var totalClaimedAmt = validation.GetTotalClaimAmount(medicalDate, itemClaimCode.ProrateMethod, empCode, medicalCode, transNo, benefitScheme, subQuery, block);
            // For approve or edit, other records in the same transaction also count. Pending
            // records other than this one are counted, plus draft records with a lower REC_ID.
            // REC_ID is placed unquoted in the Select expression, so it must be numeric.
            if (Actor.DoApprove || Actor.DoEdit)
            {
                if (!(Actor.DoSubmit && Actor.IsRejected))
                {
                    double pendingStatusAmt = 0;
                    bool accumulateIncluded = false;
                    string status = dr["STATUS"].ToTrim();
                    string recordId = dr["REC_ID"].ToTrim();

                    if (string.IsNullOrEmpty(status))
                    {
                        status = "0";
                    }
                    if (!string.IsNullOrEmpty(status))
                    {
                        DataTable pendingTable = validation.GetTransPendingAmount(transNo, status);
                        if (pendingTable != null && pendingTable.Rows.Count > 0)
                        {
                            DataRow[] pendingRows = pendingTable.Select("REC_ID <> " + recordId + " ");
                            if (pendingRows.Length > 0) pendingStatusAmt += pendingRows.Sum(o => o["EMPLOYER_AMOUNT"].ToDouble());
                            DataTable draftTable = validation.GetTransDraftAmount(transNo);
                            DataRow[] draftRows = draftTable.Select("REC_ID < " + recordId + " ");
                            if (draftRows.Length > 0) pendingStatusAmt += draftRows.Sum(o => o["EMPLOYER_AMOUNT"].ToDouble());
                        }
                        else
                        {
                            // When the transaction has no pending rows, its approved amount plus
                            // accumulate is used instead, and accumulateIncluded records that
                            // accumulate is already counted.
                            pendingStatusAmt += validation.GetTransApprovedAmount(transNo) + accumulate;
                            accumulateIncluded = true;
                        }
                    }
                    // For a rejected transaction whose records differ in status, accumulate is
                    // added on top of the pending amounts when they do not already include it.
                    if (!validation.IsSameStatus(transNo) && Actor.IsRejected && !accumulateIncluded)
                    {
                        totalClaimedAmt += pendingStatusAmt + accumulate;
                    }
                    else
                    {
                        totalClaimedAmt += pendingStatusAmt;
                    }
                }
                else
                {
                    totalClaimedAmt += accumulate;
                }
            }
            else {
                totalClaimedAmt += accumulate;
            }

            // Example with a cap of 500: an earlier total of 500 or more zeroes EMPLOYER_AMOUNT.
            // When exceeding is allowed (the claim code proceeds, or exceed entitlement is enabled
            // during an admin import), EXCEEDED_AMOUNT records the excess instead, e.g. total 520
            // and receipt 100 give 620 - 500 = 120.
            if (totalClaimedAmt >= maxClaim)
            {
                if (!itemClaimCode.ProceedExceeded && (!ClaimToken.EnableExceedEntitlement || !Actor.IsAdminImport))
                    dr["EMPLOYER_AMOUNT"] = 0;
                else
                    dr["EXCEEDED_AMOUNT"] = Math.Abs(totalClaimedAmt + dr["RECEIPT_AMOUNT"].ToDouble()) - maxClaim;
            }
            else if (((_applyFormula ? dr["EMPLOYER_AMOUNT"].ToDouble() : dr["RECEIPT_AMOUNT"].ToDouble()) + totalClaimedAmt) >= maxClaim)
            {
                if (!itemClaimCode.ProceedExceeded && (!ClaimToken.EnableExceedEntitlement || !Actor.IsAdminImport))
                {
                    dr["EMPLOYER_AMOUNT"] = maxClaim - totalClaimedAmt;
                    dr["CLAIM_AMOUNT"] = dr["RECEIPT_AMOUNT"];
                }
                else
                {
                    dr["EXCEEDED_AMOUNT"] = Math.Abs((_applyFormula ? dr["EMPLOYER_AMOUNT"].ToDouble() : dr["RECEIPT_AMOUNT"].ToDouble()) + totalClaimedAmt - maxClaim);
                }
            }
            else
            {
                // Under the cap without a formula, both amounts equal the receipt. With a formula,
                // the formula's employer amount is rechecked against the cap only when it is below
                // the receipt. A cap of zero or at or above AppUtil.ReturnMaxLimit counts as no
                // cap.
                if (!_applyFormula)
                {
                    dr["CLAIM_AMOUNT"] = dr["RECEIPT_AMOUNT"];
                    dr["EMPLOYER_AMOUNT"] = dr["RECEIPT_AMOUNT"];
                }
                else
                {
                    if (dr["RECEIPT_AMOUNT"].ToDouble() > dr["EMPLOYER_AMOUNT"].ToDouble())
                    {
                        var containMaxLimit = maxClaim > 0 && maxClaim < AppUtil.ReturnMaxLimit(ClaimToken.MaxLimitDigit);
                        if (containMaxLimit)
                        {
                            if ((_applyFormula? dr["EMPLOYER_AMOUNT"].ToDouble() : dr["RECEIPT_AMOUNT"].ToDouble()) + totalClaimedAmt <= maxClaim)
                                dr["EMPLOYER_AMOUNT"] = (_applyFormula ? dr["EMPLOYER_AMOUNT"].ToDouble() : dr["RECEIPT_AMOUNT"].ToDouble());
                            else
                            {
                                if (!itemClaimCode.ProceedExceeded)
                                    dr["EMPLOYER_AMOUNT"] = "0";
                                else
                                    dr["EXCEEDED_AMOUNT"] = Math.Abs(totalClaimedAmt - maxClaim);
                            }
                        }
                        else
                        {
                            dr["EMPLOYER_AMOUNT"] = (_applyFormula ? dr["EMPLOYER_AMOUNT"].ToDouble() : dr["RECEIPT_AMOUNT"].ToDouble());
                        }
                    }
                }
            }

            // For the caller's row (index == i) during approve, edit or draft, a zero or negative
            // EMPLOYER_AMOUNT is written back as a number: negatives keep their value and zero
            // becomes "0".
            if (dr["EMPLOYER_AMOUNT"].ToDouble() <= 0 && index == i && !(Actor.DoSubmit && Actor.IsRejected))
            {
                if ((Actor.DoApprove || Actor.DoEdit) || Actor.DoSubmitDraft)
                {
                    if (dr["EMPLOYER_AMOUNT"].ToDouble() < 0) dr["EMPLOYER_AMOUNT"] = dr["EMPLOYER_AMOUNT"].ToDouble(); else dr["EMPLOYER_AMOUNT"] = "0";
                }
            }

            return true;
        }

        /// <summary>
        /// Each workflow override first sets the provider's ClaimCardProcessor to this instance,
        /// then delegates with the actor's role. The batch variants pass false as the last
        /// argument.
        /// </summary>
        public override bool Reject(string transNo, string supNo, string reason)
        {
            ClaimDataProvider.ClaimCardProcessor = this;
            return ClaimDataProvider.RejectClaimCardBatch(transNo, supNo, reason, Actor.Role, false);
        }

        public override bool Withdraw(string transNo, string supNo, string reason)
        {
            ClaimDataProvider.ClaimCardProcessor = this;
            return ClaimDataProvider.WithdrawClaimCardBatch(transNo, supNo, reason, Actor.Role, false);
        }

        public override bool Submit(string transNo, List<Approver> approvers)
        {
            ClaimDataProvider.ClaimCardProcessor = this;
            return ClaimDataProvider.SubmitClaimCardBatch(transNo, Actor.Role, approvers);
        }

        public override bool Submit(ref string transNo, string[] recordIds, List<Approver> approvers)
        {
            ClaimDataProvider.ClaimCardProcessor = this;
            return ClaimDataProvider.SubmitClaimCard(ref transNo, recordIds, Actor.Role, approvers);
        }

        public override bool SubmitEdit(string transNo, string[] recordIds, List<Approver> approvers)
        {
            ClaimDataProvider.ClaimCardProcessor = this;
            return ClaimDataProvider.SubmitClaimCardEdit(transNo, recordIds, Actor.Role, approvers);
        }

        /// <summary>
        /// ProcessAndApprove and ProcessAndApproveClaimCard both call the same provider method with
        /// the same arguments.
        /// </summary>
        public override bool ProcessAndApprove(string transNo, string[] recordIds, string supNo)
        {
            ClaimDataProvider.ClaimCardProcessor = this;
            return ClaimDataProvider.ProcessAndApproveClaimCard(transNo, recordIds, supNo, Actor.Role);
        }

        public override bool ProcessAndApproveClaimCard(string transNo, string[] recordIds, string supNo)
        {
            ClaimDataProvider.ClaimCardProcessor = this;
            return ClaimDataProvider.ProcessAndApproveClaimCard(transNo, recordIds, supNo, Actor.Role);
        }

        public override bool RejectClaimCard(string transNo, string[] recordIds, string supNo, string reason)
        {
            ClaimDataProvider.ClaimCardProcessor = this;
            return ClaimDataProvider.RejectClaimCard(transNo, recordIds, supNo, reason, Actor.Role);
        }

        #region Util
        /// <summary>
        /// Rounds every currency field in every visible row to three decimals, then stores a string
        /// with two decimals and thousands separators, e.g. 1234.5678 becomes 1234.568 and is
        /// written as "1,234.57".
        /// </summary>
        public void RoundValue(ref DataView dv)
        {
            if (dv != null)
            {
                for (int i = 0; i < dv.Count; i++)
                {
                    foreach (DataColumn cols in dv.Table.Columns)
                    {
                        string fieldName = Core.Extensions.ToTrimUp(cols.ColumnName);
                        if(TemplateUtil.IsCurrencyField(fieldName))
                            dv[i][fieldName] = Math.Round(dv[i][fieldName].ToDouble(), 3).ToString("#,##0.00");
                    }
                }
            }
        }

        /// <summary>
        /// Deletes visible rows whose MEDICAL_DATE column is blank, checking every column whose
        /// name contains MEDICAL_DATE. It walks backwards so that a deletion does not shift rows it
        /// has not checked yet, and breaks so a deleted row is not read again.
        /// </summary>
        public void ProcessDv(ref DataView dv)
        {
            if (dv != null)
            {
                for (int i = dv.Count - 1; i >= 0; i--)
                {
                    foreach (DataColumn cols in dv.Table.Columns)
                    {
                        string fieldName = Core.Extensions.ToTrimUp(cols.ColumnName);
                        if (fieldName.Contains("MEDICAL_DATE"))
                        {
                            if (string.IsNullOrEmpty(dv[i][fieldName].ToTrim()))
                            {
                                dv[i].Delete();                                
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes the same string into one field of every visible row; callers pass both the claim
        /// code and the employee number through it.
        /// </summary>
        public void BindValue(ref DataView dv, string fieldName, string claimCode)
        {
            if (dv != null)
            {
                for (int i = 0; i < dv.Count; i++)
                {
                    dv[i][fieldName] = claimCode;
                }
            }
        }

        /// <summary>
        /// Runs the supplied loader for the card and assigns its result to dt; any caching is done
        /// by the loader itself.
        /// </summary>
        public void StoreTableToContext(ref DataTable dt, Core.Items.ClaimCardItem card, string resourceName, Func<Core.Items.ClaimCardItem, DataTable> methodName)
        {
            dt = methodName(card);
        }

        /// <summary>
        /// Loads all sub claims once, ignoring the card, and serves every later call from
        /// SubClaimCache.
        /// </summary>
        public DataTable GetSubClaimTable(Core.Items.ClaimCardItem card)
        {
            if(!SubClaimCache.ContainsKey("SUBCLAIM"))
                SubClaimCache.Add("SUBCLAIM", new CodeManager(Credential).GetSubClaim(null));
            return SubClaimCache["SUBCLAIM"];
        }

        /// <summary>
        /// Setting keys depend on the card's benefit scheme and claim code, so card.BenefitScheme
        /// must be set before this is called.
        /// </summary>
        public DataTable GetSettingKeysTable(Core.Items.ClaimCardItem card)
        {
            var manager = new BusinessLogicManager(Credential);
            if (!SettingKeyCache.ContainsKey(card.BenefitScheme + "_ " + card.ClaimCode))
                SettingKeyCache.Add(card.BenefitScheme + "_ " + card.ClaimCode, manager.GetAllSettingKey(card.BenefitScheme, card.ClaimCode));
            return SettingKeyCache[card.BenefitScheme + "_ " + card.ClaimCode];
        }

        /// <summary>
        /// Returns the allowance code of the first sub claim matching both the claim code and the
        /// sub code, or an empty string when the table is null, empty or has no match.
        /// </summary>
        public string GetSubClaimAllowanceCode(DataTable dt, string claimCode, string subClaim)
        {
            if (dt != null && dt.Rows.Count > 0)
            {
                var subClaims = dt.ToCollection<SubClaimItem>(false, true, false).ToList();
                var allowanceCodes =
                    subClaims.Where(ent => ent.ClaimCode == claimCode && ent.Code == subClaim)
                        .Select(ent => ent.AllowanceCode).ToList();
                if (allowanceCodes.Any())
                    return allowanceCodes.First();
            }
            return string.Empty;
        }

        /// <summary>
        /// Reads setting key "1" as a boolean; a table with no rows, or with no such key, yields
        /// false.
        /// </summary>
        public bool IsProcessPayroll(DataTable dt)
        {
            var settingKeys = dt.ToCollection<SettingEntity>(false, true, false).ToList();
            if (settingKeys.Any())
            {
                var setting = settingKeys.Where(ent => ent.SettingKey == "1").FirstOrDefault();
                return setting != null && setting.SettingValue.ToBoolean();
            }
            return false;
        }
        #endregion
    }
}

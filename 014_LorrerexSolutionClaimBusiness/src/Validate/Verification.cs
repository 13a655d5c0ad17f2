/*
 * Checks that a claim is fully configured for an employee and that each row of a claim card is
 * acceptable before it is saved. IsCompleteSetup checks the approval route, the claim-level
 * configuration and the entitlement in turn, and returns the first error text, or null when all
 * pass. The row validators read a DataView of claim lines and return false on the first failing
 * rule, writing the error text into ClaimCardProcessor.ErrorMessage. The three public dictionaries
 * hold lookup results for the lifetime of one instance, so repeated rows or claims for the same
 * employee do not refetch.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lorrerex.Misc;
using Lorrerex.Solution.Claim.Business.Handlers;
using Lorrerex.Solution.Claim.Business.Managers;
using Lorrerex.Solution.Claim.Business.Managers.Approval;
using Lorrerex.Solution.Claim.Core;
using Lorrerex.Solution.Claim.Core.Entities;
using Lorrerex.Solution.Claim.Core.Interfaces;
using Lorrerex.Solution.Claim.Core.Items;
using Lorrerex.Solution.Claim.Core.Params;
using Lorrerex.Solution.Claim.Core.Utils;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Tokens;
using System;

namespace Lorrerex.Solution.Claim.Business.Validate
{
    public class Verification : BaseHandler
    {
        /// <summary>
        /// Keyed by the trimmed EMPCODE of the first row. The value from GetEntity is stored even
        /// when it is null, so an unknown employee is not looked up again by either the hired-date
        /// or termination-date validator.
        /// </summary>
        public Dictionary<string, EmployeeEntity> EmpCache = new Dictionary<string, EmployeeEntity>();
        /// <summary>
        /// Key is empNo_transNo_receiptNo_repeatDate and the value is the IsReceiptNoExist result,
        /// so each combination hits the database once per instance.
        /// </summary>
        public Dictionary<string, bool> ReceiptNoCache = new Dictionary<string, bool>();
        /// <summary>
        /// Used as a set, because every value stored is "". It holds three key shapes:
        /// role_claimCode_empNo for the approval route, claimCode alone for claim configuration,
        /// and claimCode_empNo for entitlement. A key is added only after its stage passes, so a
        /// failing stage is checked again on the next call.
        /// </summary>
        public Dictionary<string, string> EmpClaimCache = new Dictionary<string, string>();

        public Verification(CredentialToken credentialToken)
            : base(credentialToken)
        {
        }

        #region Class Variables
        /// <summary>
        /// Receives the error text from every row validator except ValidateRecordId, and is
        /// dereferenced on each failing path, so it needs to be assigned before those validators
        /// can fail.
        /// </summary>
        public IClaimCardProcess ClaimCardProcessor { get; set; }
        #endregion

        /// <summary>
        /// Runs three stages in order and returns at the first failure. Stage one checks the
        /// approval route per role, claim and employee, stage two the claim setup per claim code,
        /// and stage three the entitlement per claim and employee. A stage whose cache key is
        /// already present is skipped.
        /// </summary>
        public string IsCompleteSetup(string role, string claimCode, string empNo, bool isTravelRequest)
        {
            TransManager trans = new TransManager(CredentialToken, ClaimToken);
            if (!EmpClaimCache.ContainsKey(role + "_" + claimCode + "_" + empNo))
            {
                // The group code is looked up only when ClaimToken.ApprovalGroup is set.
                // ApprovalGroup is mapped through Shared.Resource.EmpCodes to an employee field,
                // and that field is read for empNo; otherwise an empty group code is sent.
                string groupCode = !string.IsNullOrEmpty(ClaimToken.ApprovalGroup) ? new EmployeeHandler(CredentialToken).GetField(empNo, Shared.Resource.EmpCodes[ClaimToken.ApprovalGroup]) : "";
                // No transaction exists yet, so TransId is null. FlowType is "travelrequest" or
                // "claim" depending on isTravelRequest, and Global is true only when GlobalFlow is
                // exactly "1".
                ClaimRouteManager cr = new ClaimRouteManager(CredentialToken, ClaimToken, new Shared.Managers.Approval.RouteItem
                {
                    Role = role,
                    TransId = null,
                    EmpNo = empNo,
                    Category = claimCode,
                    FlowType = (isTravelRequest ? "travelrequest" : "claim"),
                    Global = (ClaimToken.GlobalFlow == "1"),
                    GroupCode = groupCode
                });
                var approvers = cr.Approvers;
                // Fails when there are no approvers, or when the first approver names a category
                // other than claimCode; a first approver with an empty category is accepted. For
                // example, claimCode "MED" with approvers[0].Category "TRV" fails.
                if (!(approvers != null && approvers.Count > 0) || (!string.IsNullOrEmpty(approvers[0].Category) && approvers[0].Category != claimCode))
                    return "Your approval flow is not found. Please contact Administrator for further assistance.";
                EmpClaimCache.Add(role + "_" + claimCode + "_" + empNo, "");
            }

            // Claim-level setup does not depend on role or employee, so it is cached by claim code
            // alone and checked once per claim code.
            if (!EmpClaimCache.ContainsKey(claimCode))
            {
                TemplateManager tm = new TemplateManager(CredentialToken, ClaimToken);
                DataSet ds = tm.GetTemplateByClaimCode(AppPathUtil.TemplateXmlPath, claimCode);
                if (ds == null)
                    return "Claim template is not found. Please contact Administrator for further assistance.";

                // Both ProrateMethod and ProcessMethod have to be non-empty for the claim code to
                // pass.
                ClaimCodeItem claimCodeItem = trans.GetClaimCodeDetail(claimCode);
                if (string.IsNullOrEmpty(claimCodeItem.ProrateMethod))
                    return "Claim prorate method is not found. Please contact Administrator for further assistance.";
                if (string.IsNullOrEmpty(claimCodeItem.ProcessMethod))
                    return "Claim process method is not found. Please contact Administrator for further assistance.";

                DataTable dt = new CodeManager(CredentialToken).GetSubClaim(claimCode);
                if (dt != null && dt.Rows.Count > 0)
                {
                    // Any sub claim whose METHOD equals "BY" must have a non-empty DAY. The Equals
                    // compares the raw column value, not the trimmed one.
                    if (dt.Rows.Cast<DataRow>().Any(dr => !string.IsNullOrEmpty(dr["METHOD"].ToTrim()) && dr["METHOD"].Equals("BY") && string.IsNullOrEmpty(dr["DAY"].ToTrim())))
                        return "Number of block year is not defined. Please contact Administrator for further assistance.";
                }

                DataTable dtGroup = new GroupFieldManager(CredentialToken).GetGroupField(claimCode);
                // The DataView with distinct=true yields one row per distinct SUB_CLAIM in the
                // grouping fields.
                DataTable dtGroupSubClaim = new DataView(dtGroup).ToTable(true, new string[] { "SUB_CLAIM" });
                // The check runs only when grouping fields exist and compares counts, not names.
                // Three sub claims with grouping fields covering two distinct sub claims fail, and
                // a claim with no grouping fields at all passes.
                if (dt != null && dtGroupSubClaim.Rows.Count > 0)
                {
                    if (!(dtGroupSubClaim.Rows.Count == dt.Rows.Count))
                        return "Grouping Field for certain sub claim is not found. Please contact Administrator for further assistance.";
                }

                List<MailRouteEntity> lstMailRoutes = new MailManager(CredentialToken).GetMailRoutes(claimCode, "1");
                if (lstMailRoutes == null || !lstMailRoutes.Any())
                    return "Mail route is not found. Please contact Administrator for further assistance.";
                else
                {
                    // Only the first mail route's Alert flag is read. When it is true, a mail
                    // template must also exist for the claim code.
                    if (lstMailRoutes.First().Alert.ToBoolean())
                    {
                        bool isExist = new MailManager(CredentialToken).IsTemplateExist(claimCode);
                        if (!isExist)
                            return "Mail template is not found. Please contact Administrator for further assistance.";
                    }
                }
                EmpClaimCache.Add(claimCode, "");
            }

            if (!EmpClaimCache.ContainsKey(claimCode + "_" + empNo))
            {
                // LoginDate is the first day of the month built from Year and characters 4–5 of
                // Period, so Period must be at least six characters long. Sub claims are excluded
                // and the taken amounts are included.
                EntitlementQueryItem eqi =
                    new EntitlementQueryItem
                        {
                            EmpNo = empNo,
                            CompanyName = CredentialToken.Company,
                            LoginDate = new DateTime(CredentialToken.Year.ToInt(), CredentialToken.Period.Substring(4, 2).ToInt(), 1),
                            ClaimCode = claimCode,
                            IsEnableAdjustEntitlement = ClaimToken.EnableAdjustEntitlement,
                            IsEnableYearlyEntitlement = ClaimToken.EnableYearlyEntitlement,
                            IsEnableYearlyEntitlementProrate = ClaimToken.EnableYearlyEntitlementProrate,
                            IsEnableRangeEntitlement = ClaimToken.EnableRangeEntitlement,
                            IsEnableBlockYearByYear = ClaimToken.EnableBlockYearByYear,
                            BlockYearDateType = ClaimToken.BlockYearDateType,
                            FinancialYearStartMonth = ClaimToken.FinancialYearStartMonth,
                            IgnorePrefixCode = ClaimToken.IgnorePrefixCode,
                            ShowCurrentMonthTaken = ClaimToken.ShowCurrentMonthTaken,
                            ShowBonus = ClaimToken.ShowEntitlementBonus,
                            ShowBringForward = ClaimToken.ShowEntitlementBringForward,
                            ShowSubClaim = false,
                            ShowTaken = true
                        };
                eqi.BenefitScheme = new EmpManager(CredentialToken).GetEmpBenefitScheme(eqi.EmpNo, eqi.Date);
                List<EntitlementItem> lstEntitlements = new EntitlementManager(CredentialToken).GetEnts(eqi);
                // The entitlement without a Dependancy is the main one. SingleOrDefault throws
                // InvalidOperationException if more than one such entry is returned.
                EntitlementItem ent = lstEntitlements == null ? null : lstEntitlements.SingleOrDefault(o => o.Dependancy == null);
                // Fails when no main entitlement exists or when its MaxClaim is zero or negative.
                if (ent == null)
                    return "Entitlement is not found. Please contact Administrator for further assistance.";
                else if (ent.MaxClaim <= 0d)
                    return "Entitlement is 0. Please contact Administrator for further assistance.";
                EmpClaimCache.Add(claimCode + "_" + empNo, "");
            }
            // Null signals that every stage passed or was already cached.
            return null;
        }

        /// <summary>
        /// Loads the employee from the first row only, so every row in the view is treated as
        /// belonging to that employee. An empty view or an unknown employee returns true.
        /// </summary>
        public bool ValidateEmpHiredDate(DataView dv)
        {
            if (dv.Count > 0)
            {
                EmployeeHandler eh = new EmployeeHandler(CredentialToken);
                EmployeeParam ep = new EmployeeParam();
                ep.Query.EmpNo = dv[0].Row["EMPCODE"].ToTrim();
                if (!EmpCache.ContainsKey(dv[0].Row["EMPCODE"].ToTrim()))
                    EmpCache.Add(dv[0].Row["EMPCODE"].ToTrim(), eh.GetEntity(ep));
                EmployeeEntity ee = EmpCache[dv[0].Row["EMPCODE"].ToTrim()];
                if (ee != null)
                {
                    System.DateTime hiredDate = ee.HiredDate.ToDateTime();
                    for (int index = 0; index < dv.Count; index++)
                    {
                        string medicalCode = dv[index]["MEDICAL_CODE"].ToTrim();
                        string subCode = dv.Table.Columns.Contains("SUBCODE") ? dv[index]["SUBCODE"].ToTrim() : "";
                        System.DateTime medicalDate = dv[index]["MEDICAL_DATE"].ToDateTime();
                        // With pre-employment claims disabled, any row whose receipt date falls
                        // before the hired date fails. Rows with no date (MinValue) are skipped,
                        // and only the date parts are compared.
                        if (!ClaimToken.EnablePreEmploymentClaim && medicalDate != System.DateTime.MinValue && medicalDate.Date < hiredDate.Date)
                        {
                            ClaimCardProcessor.ErrorMessage = "Receipt date must be later than employee hired date.";
                            return false;
                        }
                        // With pre-employment claims enabled, rows whose claim code or sub code is
                        // in the comma-separated PreEmploymentClaim list are exempt, and an empty
                        // list exempts every row. For a list "A01,B02", an early row coded "A01"
                        // passes while "C03" fails. The split does not trim, so " B02" would not
                        // match "B02".
                        if (ClaimToken.EnablePreEmploymentClaim && !string.IsNullOrEmpty(ClaimToken.PreEmploymentClaim)
                            && !ClaimToken.PreEmploymentClaim.Split(',').Contains(medicalCode)
                            && !ClaimToken.PreEmploymentClaim.Split(',').Contains(subCode)
                            && medicalDate != System.DateTime.MinValue && medicalDate.Date < hiredDate.Date)
                        {
                            ClaimCardProcessor.ErrorMessage = "Receipt date must be later than employee hired date.";
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Uses the same first-row employee lookup and cache as the hired-date check. A missing
        /// employee or a missing termination date returns true.
        /// </summary>
        public bool ValidateEmpTerminationDate(DataView dv)
        {
            if (dv.Count > 0)
            {
                EmployeeHandler eh = new EmployeeHandler(CredentialToken);
                EmployeeParam ep = new EmployeeParam();
                ep.Query.EmpNo = dv[0].Row["EMPCODE"].ToTrim();
                if (!EmpCache.ContainsKey(dv[0].Row["EMPCODE"].ToTrim()))
                    EmpCache.Add(dv[0].Row["EMPCODE"].ToTrim(), eh.GetEntity(ep));
                EmployeeEntity ee = EmpCache[dv[0].Row["EMPCODE"].ToTrim()];
                if (ee != null)
                {
                    System.DateTime? terminationDate = ee.TerminationDate;
                    if (!terminationDate.HasValue)
                        return true;
                    for (int index = 0; index < dv.Count; index++)
                    {
                        System.DateTime medicalDate = dv[index]["MEDICAL_DATE"].ToDateTime();
                        // A receipt dated on the termination day itself still passes; only dates
                        // strictly after it fail.
                        if (medicalDate != System.DateTime.MinValue && medicalDate.Date > terminationDate.Value.Date)
                        {
                            ClaimCardProcessor.ErrorMessage = "Receipt date cannot be later than employee termination date.";
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Checks only the row at index, and only when a BILL_NO column exists and
        /// ReceiptNoRepeatYear is set. The receipt number is trimmed and uppercased before the
        /// lookup.
        /// </summary>
        public bool ValidateReceiptNo(DataView dv, int index)
        {
            if (dv.Count > 0 && dv.Table.Columns.Contains("BILL_NO"))
            {
                string empNo = dv[index]["EMPCODE"].ToTrim();
                string transNo = dv[index]["TRANS_NO"].ToTrim();
                string receiptNo = dv[index]["BILL_NO"].ToTrimUp();
                DateTime receiptDate = dv[index]["MEDICAL_DATE"].ToDateTime();

                if (!string.IsNullOrEmpty(receiptNo) && !string.IsNullOrEmpty(ClaimToken.ReceiptNoRepeatYear))
                {
                    int repeatYear = ClaimToken.ReceiptNoRepeatYear.ToInt();
                    // The search window starts repeatYear years before the receipt date. For
                    // repeatYear 3, a receipt in year Y looks back to the same day in year Y-3.
                    // When the receipt's year is not greater than repeatYear, as for an unset
                    // MinValue date, the window starts at MinValue.
                    DateTime repeatDate = receiptDate.Year > repeatYear ? receiptDate.AddYears(-repeatYear) : DateTime.MinValue;
                    TransManager tm = new TransManager(CredentialToken, ClaimToken);
                    // repeatDate is part of the key through its default string form, so receipts
                    // with the same number but different dates get separate cache entries.
                    if (!ReceiptNoCache.ContainsKey(empNo + "_" + transNo + "_" + receiptNo + "_" + repeatDate))
                        ReceiptNoCache.Add(empNo + "_" + transNo + "_" + receiptNo + "_" + repeatDate, tm.IsReceiptNoExist(empNo, transNo, receiptNo, repeatDate));
                    if (ReceiptNoCache[empNo + "_" + transNo + "_" + receiptNo + "_" + repeatDate])
                    {
                        ClaimCardProcessor.ErrorMessage = string.Format("{0} is in use.", "Receipt No \"" + receiptNo + "\"");
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Both rules skip rows without a receipt date. The lock-date rule is inclusive, so a
        /// receipt exactly at the lock date fails. The future-date rule compares against today's
        /// date only.
        /// </summary>
        public bool ValidateReceiptDate(DataView dv, int index)
        {
            if (dv.Count > 0 && dv.Table.Columns.Contains("MEDICAL_DATE"))
            {
                DateTime receiptDate = dv[index]["MEDICAL_DATE"].ToDateTime();
                if (receiptDate != DateTime.MinValue && !string.IsNullOrEmpty(ClaimToken.LockDate))
                {
                    DateTime lockDate = ClaimToken.LockDate.ToDateTime();
                    if (lockDate != DateTime.MinValue && receiptDate <= lockDate)
                    {
                        ClaimCardProcessor.ErrorMessage = string.Format("{0} must be greater than {1}.", "Receipt Date", lockDate.ToString("dd/MM/yyyy"));
                        return false;
                    }
                }
                if (receiptDate != DateTime.MinValue && ClaimToken.DisableClaimFutureDate)
                {
                    if (receiptDate.Date > DateTime.Today)
                    {
                        ClaimCardProcessor.ErrorMessage = string.Format("{0} cannot be greater than {1}.", "Receipt Date", DateTime.Today.ToString("dd/MM/yyyy"));
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Applies only when negative claims are enabled. With "N" a positive amount fails and with
        /// "P" a negative amount fails. Zero passes both, and any other negativeClaim value applies
        /// no rule.
        /// </summary>
        public bool ValidateReceiptAmount(DataView dv, int index, string negativeClaim)
        {
            if (dv.Count > 0 && dv.Table.Columns.Contains("RECEIPT_AMOUNT"))
            {
                Double rcptAmt = dv[index]["RECEIPT_AMOUNT"].ToDouble();
                if (ClaimToken.EnableNegativeClaim)
                {
                    if (negativeClaim == "N" && rcptAmt > 0)
                    {
                        ClaimCardProcessor.ErrorMessage = string.Format("{0} cannot be greater than {1}.", "Receipt Amount", "0");
                        return false;
                    }
                    if (negativeClaim == "P" && rcptAmt < 0)
                    {
                        ClaimCardProcessor.ErrorMessage = string.Format("{0} must be greater than {1}.", "Receipt Amount", "0");
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Returns the IsRecordIdExist result directly without setting an error message. An empty
        /// REC_ID or a missing column counts as valid.
        /// </summary>
        public bool ValidateRecordId(DataView dv, int index)
        {
            if (dv.Count > 0 && dv.Table.Columns.Contains("REC_ID"))
            {
                string recId = dv[index]["REC_ID"].ToTrim();
                if (!string.IsNullOrEmpty(recId))
                    return new TransManager(CredentialToken).IsRecordIdExist(recId);
            }
            return true;
        }

        /// <summary>
        /// Fetches the grouping fields for the row's claim code, narrowed to its sub code when one
        /// is present, and checks each required field that also exists as a column. Fields absent
        /// from the view are ignored, and the first failure stops the loop. There is no count
        /// check, so index must refer to an existing row.
        /// </summary>
        public bool ValidateRequiredField(DataView dv, int index)
        {
            GroupFieldHandler gfh = new GroupFieldHandler(CredentialToken);
            GroupFieldParam gfp = new GroupFieldParam { Field = GroupFieldParam.Fields.FieldName, Query = { ClaimCode = dv[index]["MEDICAL_CODE"].ToTrim() }, Child = new ChildItem(), OrderBy = GroupFieldParam.OrderBys.OrderBy };
            if (dv.Table.Columns.Contains("SUBCODE"))
            {
                if (!string.IsNullOrEmpty(dv[index]["SUBCODE"].ToTrim()))
                    gfp.Query.SubClaim = dv[index]["SUBCODE"].ToTrim();
            }
            DataTable dt = gfh.Get(gfp);
            if (dt != null && dt.Rows.Count > 0)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    string fieldName = dr["FIELD"].ToTrim();
                    bool isRequired = dr["IS_REQUIRED"].ToBoolean();
                    if (dv.Table.Columns.Contains(fieldName))
                    {
                        if (isRequired)
                        {
                            // Double and decimal columns must be greater than zero, so a required
                            // amount of 0 fails. Every other column type must be non-empty after
                            // trimming.
                            if (dv[index].Row.Table.Columns[fieldName].DataType == typeof(double) || dv[index].Row.Table.Columns[fieldName].DataType == typeof(decimal))
                            {
                                if (dv[index][fieldName].ToDouble() <= 0)
                                {
                                    ClaimCardProcessor.ErrorMessage = string.Format("{0} must be greater than {1}.", fieldName, "0");
                                    return false;
                                }
                            }
                            else
                            {
                                if (string.IsNullOrEmpty(dv[index][fieldName].ToTrim()))
                                {
                                    ClaimCardProcessor.ErrorMessage = string.Format("Please {0}.", "input " + fieldName);
                                    return false;
                                }
                            }
                        }
                    }
                }
            }
            return true;
        }
    }
}

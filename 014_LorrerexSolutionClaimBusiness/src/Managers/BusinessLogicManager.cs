/*
 * Gives medical claim checks their rule settings and claim history. Settings are first looked up
 * for the employee's own scheme and, only when that finds nothing, through a second category "MED"
 * query. GetSettingKeyValue then picks one key's value out of either table. The count methods ask
 * the base manager's Get for pending or approved claims of one employee and claim code in a
 * receipt year or month. GetMonthlyTaken reads the employer amount already claimed in a row's
 * month.
 */
using System;
using System.Linq;
using Lorrerex.Misc;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.Claim.Core.Entities;
using Lorrerex.Solution.Claim.Core.Params;
using Lorrerex.Solution.Shared.Tokens;
using System.Data;

namespace Lorrerex.Solution.Claim.Business.Managers
{
    public class BusinessLogicManager : BaseManager
    {
        #region CONSTRUCTOR
        public BusinessLogicManager(CredentialToken credentialToken)
            : base(credentialToken)
        {
        }
        #endregion

        public DataTable GetAllSettingKey(string benefitScheme, string claimCode)
        {
            // The scheme-specific result wins. The fallback runs only when it is null or empty,
            // and it sets BenefitSchemeOrAll instead of BenefitScheme, under a different table
            // name.
            DataTable dt = this.GetAllSettingKeyFromEmpScheme(benefitScheme, claimCode);

            if (dt == null || dt.Rows.Count == 0)
            {
                SettingParam settingParam = new SettingParam
                {
                    Query =
                    {
                        Category = "MED",
                        BenefitSchemeOrAll = benefitScheme,
                        ClaimCode = claimCode,
                    }
                };

                return base.Get<SettingEntity>(settingParam, "AllSettingKeyData");
            }
            else
            {
                return dt;
            }
        }

        public DataTable GetAllSettingKeyFromEmpScheme(string benefitScheme, string claimCode)
        {
            SettingParam settingParam = new SettingParam
            {
                Query =
                {
                    Category = "MED",
                    BenefitScheme = benefitScheme,
                    ClaimCode = claimCode,
                }
            };

            return base.Get<SettingEntity>(settingParam, "EmpSettingKeyData");
        }

        /// <summary>
        /// NotRecordId leaves out the row with recordId, so a claim being rechecked is not counted
        /// against its own yearly total. GetOneRecordClaimOnly runs the same count without that
        /// exclusion.
        /// </summary>
        public DataTable GetNoOfClaimPerYear(string empNo, string claimCode, string recordId, int year)
        {
            MedicalParam medParam = new MedicalParam
            {
                Field = MedicalParam.Fields.CountClaim,
                Query =
                {
                    PendingOrApprovedClaim = true,
                    EmpNo = empNo,
                    ClaimCode = claimCode,
                    ReceiptYear = year,
                    NotRecordId = recordId
                }
            };

            return base.Get<MedicalEntity>(medParam, "YearlyClaimData");
        }

        public DataTable GetOneRecordClaimOnly(string empNo, string claimCode, int year)
        {
            MedicalParam medParam = new MedicalParam
            {
                Field = MedicalParam.Fields.CountClaim,
                Query =
                {
                    PendingOrApprovedClaim = true,
                    EmpNo = empNo,
                    ClaimCode = claimCode,
                    ReceiptYear = year
                }
            };

            return base.Get<MedicalEntity>(medParam, "YearlyClaimData");
        }

        /// <summary>
        /// Only the year and month of receiptDate are used; the day is ignored, so any date in that
        /// month gives the same count.
        /// </summary>
        public DataTable GetMonthlyRecord(string empNo, string claimCode, DateTime receiptDate)
        {
            MedicalParam medParam = new MedicalParam
            {
                Field = MedicalParam.Fields.CountClaimMonthly,
                Query =
                {
                    PendingOrApprovedClaim = true,
                    EmpNo = empNo,
                    ClaimCode = claimCode,
                    ReceiptYear = receiptDate.Year,
                    ReceiptMonth = receiptDate.Month
                }
            };

            return base.Get<MedicalEntity>(medParam, "MonthlyClaimData");
        }

        public string GetSettingKeyValue(DataTable dt, string key)
        {
            // Every row is converted first, then the first one whose SettingKey matches exactly,
            // case included, is taken. A missing key or a null value both return an empty string,
            // so callers never get null.
            var medEntityList = dt.ToCollection<SettingEntity>(false, true, false).ToList();
            var settingValue = medEntityList.Where(itmSelect => itmSelect.SettingKey == key).Select(itmSelect => itmSelect.SettingValue).FirstOrDefault();
            return settingValue ?? "";
        }

        /// <summary>
        /// The row must have EMPCODE, MEDICAL_CODE, TRANS_NO and MEDICAL_DATE columns.
        /// StatusGreaterZero narrows the pending-or-approved set further, and NotTransNo leaves out
        /// this row's own transaction.
        /// </summary>
        public double GetMonthlyTaken(DataRow dr)
        {
            MedicalParam medParam = new MedicalParam
            {
                Field = MedicalParam.Fields.MonthlyTaken,
                Query =
                {
                    PendingOrApprovedClaim = true,
                    StatusGreaterZero = true,
                    EmpNo = dr["EMPCODE"].ToTrim(),
                    ClaimCode = dr["MEDICAL_CODE"].ToTrim(),
                    NotTransNo = dr["TRANS_NO"].ToTrim(),
                    ReceiptYear = dr["MEDICAL_DATE"].ToDateTime().Year,
                    ReceiptMonth = dr["MEDICAL_DATE"].ToDateTime().Month,
                }
            };

            DataTable dt = base.Get<MedicalEntity>(medParam, null);
            if (dt != null && dt.Rows.Count > 0)
            {
                // Only the first row's TOTAL_EMPLOYER_AMOUNT is read; an empty or null result
                // returns 0 instead.
                return dt.Rows[0]["TOTAL_EMPLOYER_AMOUNT"].ToDouble();
            }
            return 0;
        }
    }
}

/*
 * Records and removes employee benefit schemes. Updates and inserts go to LEV_BEF_SCHEME as SQL
 * text built with doubled quotes, and each runs through a new BaseHandler made from the manager's
 * credential token. Any failure is wrapped in a CustomException, stored on the base manager and
 * rethrown. The delete methods clear scheme data from MedTblHandler and through the base manager's
 * generic Delete, and report success only when no call returns a negative count. IsCodeExist
 * checks for matching scheme rows through the base manager's Get.
 */
using System;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Claim.Business.Handlers;
using Lorrerex.Solution.Claim.Core.Entities;
using Lorrerex.Solution.Claim.Core.Params;
using System.Data;

namespace Lorrerex.Solution.Claim.Business.Managers
{
    public class BenefitSchemeManager : BaseManager
    {
        #region CONSTRUCTOR
        public BenefitSchemeManager(CredentialToken credentialToken)
            : base(credentialToken)
        {
        }
        #endregion

        /// <summary>
        /// Doubles each single quote, so O'Neil becomes O''Neil inside a quoted SQL literal; null
        /// stays null and concatenates as an empty string.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        public int UpdateBenefitSchemeEmp(string empNo, string benefitScheme)
        {
            // The subquery picks the largest ID among this employee's type 'B' rows, so only the
            // newest row changes and older rows keep their scheme. If the employee has no such
            // row, MAX yields NULL, nothing matches and the count is 0.
            string query = "UPDATE[LEV_BEF_SCHEME] SET BENEFIT_SCHEME ='" + EscapeSql(benefitScheme) +
                "' WHERE ID = (SELECT MAX(ID) FROM LEV_BEF_SCHEME WHERE EMP_NO ='" + EscapeSql(empNo) + "' AND TYPE ='B')";

            try
            {
                BaseHandler BaseHandler = new BaseHandler(this.CredentialToken);
                return BaseHandler.ExecuteNonQuery(query, null);
            }
            catch (Exception ex)
            {
                // The wrapped exception is kept on the base manager as well as thrown, so it can
                // still be read from the manager after the call fails.
                base.CustomException = new CustomException
                {
                    Exception = ex,
                    ExceptionType = ExceptionType.Exception2
                };

                throw base.CustomException;
            }
        }

        public int InsertBenefitScheme(string empNo, string employeeBenefitScheme, string benefitScheme)
        {
            // The effective date is written from the local clock as a year-month-day, 24-hour
            // literal and placed straight into the insert text.
            string sqlDateTimeNow = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

            // The new row is always type 'B' with IS_DELETE 0; employeeBenefitScheme becomes
            // BENEFIT_SCHEME and benefitScheme is kept as OLD_BF_SCHEME, so the row records both
            // schemes.
            string query = "INSERT INTO LEV_BEF_SCHEME (EMP_NO, [TYPE], BENEFIT_SCHEME, BF_EFF_DATE, OLD_BF_SCHEME, IS_DELETE) VALUES " +
                "('" + EscapeSql(empNo) + "', 'B', '" + EscapeSql(employeeBenefitScheme) + "', '" + sqlDateTimeNow + "', '" + EscapeSql(benefitScheme) + "', 0);";

            try
            {
                BaseHandler BaseHandler = new BaseHandler(this.CredentialToken);
                return BaseHandler.ExecuteNonQuery(query, null);
            }
            catch (Exception ex)
            {
                base.CustomException = new CustomException
                {
                    Exception = ex,
                    ExceptionType = ExceptionType.Exception2
                };

                throw base.CustomException;
            }
        }

        public bool DeleteBenefitScheme(string schemeCode, bool audit = false, string currentLocation = null)
        {
            // The Conditions entries, not just the properties, carry the filter for the generic
            // delete: code plus the fixed "BEN" category.
            CodeEntity codeEntity = new CodeEntity
            {
                Code = schemeCode,
                Category = "BEN",
                Conditions = new ConditionItem[]
                {
                    new ConditionItem { Name = "Code", Value = schemeCode },
                    new ConditionItem { Name = "Category", Value = "BEN" },
                }
            };

            MedSchEntity medSchemeEntity = new MedSchEntity
            {
                SchemeCode = schemeCode,
                Conditions = new ConditionItem[]
                {
                    new ConditionItem { Name = "SchemeCode", Value = schemeCode },
                }
            };

            // Three separate deletes run in order, each without a transaction. The result is true
            // only if every count is above -1, so 0, 2, 1 gives true and any -1 gives false.
            int m1 = new MedTblHandler(this.CredentialToken).Delete(schemeCode, (string)null, audit, currentLocation);
            int m2 = base.Delete<CodeEntity>(codeEntity, (IDbTransaction)null, audit);
            int m3 = base.Delete<MedSchEntity>(medSchemeEntity, (IDbTransaction)null, audit);

            if (m1 > -1 && m2 > -1 && m3 > -1) return true;
            return false;
        }

        public bool DeleteByClaimCode(string claimCode, bool audit = false, string currentLocation = null)
        {
            MedSchEntity medSchemeEntity = new MedSchEntity
            {
                ClaimCode = claimCode,
                Conditions = new ConditionItem[]
                {
                    new ConditionItem { Name = "ClaimCode", Value = claimCode },
                }
            };

            // The scheme-code argument is null here, so this handler call is driven by the claim
            // code alone.
            int result1 = new MedTblHandler(this.CredentialToken).Delete((string)null, claimCode, audit, currentLocation);
            int result2 = base.Delete<MedSchEntity>(medSchemeEntity, (IDbTransaction)null, audit);
            if (result1 > -1 && result2 > -1) return true;
            return false;
        }

        /// <summary>
        /// When claimCode or notTrnNo is null, that filter is passed as null to the query. Any
        /// returned row counts as existing, and a null table counts as not existing.
        /// </summary>
        public bool IsCodeExist(string schemeCode, string claimCode = null, int? notTrnNo = null)
        {
            MedSchParam medSchParam = new MedSchParam
            {
                Query =
                {
                    NotTrnNo = notTrnNo,
                    ClaimCode = claimCode,
                    SchemeCode = schemeCode,
                }
            };

            DataTable dt = base.Get<MedSchEntity>(medSchParam, null);

            return dt != null && dt.Rows.Count > 0;
        }
    }
}

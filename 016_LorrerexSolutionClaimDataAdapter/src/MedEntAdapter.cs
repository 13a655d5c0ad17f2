/*
 * Builds SQL fragments and parameter values for the MEDENT entitlement table on top of
 * BaseAdapter. GetField, GetQuery and GetOrderBy each cast the incoming IParam to MedEntParam and
 * return a select list, condition strings or an ordering clause. GetQuery appends each condition
 * text to a shared list and its value to a shared dictionary under the key the text names.
 * GetConsumedEntitlement builds a full query itself, joining MEDENT to EMPLOYEE and adding a
 * per-row sum of approved MEDICAL amounts, then runs it through Open.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.Claim.Core.Params;

namespace Lorrerex.Solution.Claim.Data.Adapters
{
    public sealed class MedEntAdapter : BaseAdapter
    {
        #region Private Members

        /// <summary>
        /// Defaults to MEDENT and can be replaced through the TableName setter.
        /// </summary>
        private string _tableName = "MEDENT";

        #endregion

        #region Constructor



        public MedEntAdapter(DbPointer dbPointer)
            : base(dbPointer)
        {


        }

        #endregion

        #region Public Members

        public override string TableName
        {
            get { return _tableName; }
            set { _tableName = value; }
        }


        #endregion

        #region Public Methods

        public override string GetField(IParam iparam)
        {
            // The cast throws InvalidCastException if the caller passes any other IParam type.
            var p = (MedEntParam)iparam;
            // Fields with no matching case keep this value and select every column.
            var result = "*";

            switch (p.Field)
            {
                case MedEntParam.Fields.Entitlement:
                    // MAX_CLAIM is the sum of BF and CURRENT, so BF 200 and CURRENT 800 give 1000.
                    // CURRENT is bracketed because it is written as a delimited identifier.
                    result = "BF+[CURRENT] as MAX_CLAIM,CLAIM_CODE,BF,BONUSAMT \n";
                    break;
                case MedEntParam.Fields.MaxClaim:
                    result = "BF+[CURRENT] as MAX_CLAIM \n";
                    break;
                case MedEntParam.Fields.Current:
                    result = "[CURRENT] \n";
                    break;
            }

            return result;


        }
        public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            // Each condition string marks its parameter with {0} followed by the same name used as
            // its key in conditions. Because Dictionary.Add throws on a key that is already
            // present, the caller's dictionary must not already hold any key added here.
            var p = (MedEntParam)iparam;

            if (p.Query.Id.HasValue)
            {
                conditions.Add("ID", p.Query.Id);
                queries.Add("ID={0}ID \n");
            }
            if (p.Query.Year.HasValue)
            {
                conditions.Add("YEAR", p.Query.Year);
                queries.Add("[YEAR]={0}YEAR \n");
            }
            if (!string.IsNullOrEmpty(p.Query.EmpNo))
            {
                conditions.Add("EMP_NO", p.Query.EmpNo);
                queries.Add("EMP_NO={0}EMP_NO \n");

            }
            // A null or empty list adds no IN clause. Single and list filters use different keys,
            // EMP_NO versus EMP_NO_0 and up, so both can be set together.
            if (p.Query.InEmpNo != null && p.Query.InEmpNo.Count > 0)
            {
                string paramList = "";
                // With three entries this builds EMP_NO_0,EMP_NO_1,EMP_NO_2, each prefixed by
                // DbConnToken.ParamSyntax. Each value is trimmed, which the single EmpNo value is
                // not.
                for (int i = 0; i < p.Query.InEmpNo.Count; i++)
                {
                    if (paramList == "")
                        paramList = DbConnToken.ParamSyntax + "EMP_NO_" + i.ToString(CultureInfo.InvariantCulture);
                    else
                        paramList = paramList + "," + DbConnToken.ParamSyntax + "EMP_NO_" + i.ToString(CultureInfo.InvariantCulture);
                    conditions.Add("EMP_NO_" + i.ToString(CultureInfo.InvariantCulture), p.Query.InEmpNo[i].Trim());
                }

                queries.Add("EMP_NO in (" + paramList + ")  \n");
            }
            if (!string.IsNullOrEmpty(p.Query.ClaimCode))
            {
                conditions.Add("CLAIM_CODE", p.Query.ClaimCode);
                queries.Add("CLAIM_CODE={0}CLAIM_CODE \n");
            }
            if (p.Query.InClaimCode != null && p.Query.InClaimCode.Count > 0)
            {
                string paramList = "";
                for (int i = 0; i < p.Query.InClaimCode.Count; i++)
                {
                    if (paramList == "")
                        paramList = DbConnToken.ParamSyntax + "CLAIM_CODE_" + i.ToString(CultureInfo.InvariantCulture);
                    else
                        paramList = paramList + "," + DbConnToken.ParamSyntax + "CLAIM_CODE_" + i.ToString(CultureInfo.InvariantCulture);
                    conditions.Add("CLAIM_CODE_" + i.ToString(CultureInfo.InvariantCulture), p.Query.InClaimCode[i].Trim());
                }

                queries.Add("CLAIM_CODE in (" + paramList + ")  \n");
            }
            // This condition needs no parameter and treats a null or empty SUBCLAIM alike.
            if (p.Query.IsNullSubClaim)
            {
                queries.Add("(SUBCLAIM is null or SUBCLAIM = '') \n");
            }
        }
        public override string GetOrderBy(IParam iparam)
        {
            var p = (MedEntParam)iparam;
            // Any ordering other than Id yields an empty string.
            var result = string.Empty;

            switch (p.OrderBy)
            {
                case MedEntParam.OrderBys.Id:
                    result = "ID \n";
                    break;

            }

            return result;
        }

        /// <summary>
        /// Uses the literal MEDENT rather than TableName, so changing TableName does not affect
        /// this query. Every filter argument is optional, and a null or empty one adds no
        /// condition.
        /// </summary>
        public System.Data.DataTable GetConsumedEntitlement(string empNo, string claimCode, string subClaim, int? year, string roleQuery = null, List<string> empNos = null, List<string> claimCodes = null)
        {
            // The CONSUMED subquery sums EMPLOYER_AMOUNT over approved MEDICAL rows with the same
            // claim code and employee whose MEDICAL_DATE year equals M.YEAR cast to an integer
            // type. Where no rows match, SQL SUM returns NULL, not zero.
            string fields = "M.ID,M.EMP_NO,E.EMP_NAME,M.CLAIM_CODE,M.YEAR,M.BF,M.[CURRENT],M.BALANCE,M.SUBCLAIM,BF+[CURRENT] AS TOTAL,\n" +
                            "(select sum(EMPLOYER_AMOUNT) from MEDICAL where CLAIM_APPROVED=1 and MEDICAL_CODE=M.CLAIM_CODE and EMPCODE=M.EMP_NO and year(MEDICAL_DATE)=CAST(M.YEAR as " + DbConnToken.GetSqlIntegerDataType() +")) as CONSUMED \n";

            var conditions = new Dictionary<string, object>();

            var queries = new List<string>();

            if (!string.IsNullOrEmpty(empNo))
            {
                conditions.Add("EMP_NO", empNo);
                queries.Add("E.EMP_NO={0}EMP_NO \n");

            }
            if (empNos != null && empNos.Count > 0)
            {
                string paramList = "";
                for (int i = 0; i < empNos.Count; i++)
                {
                    if (paramList == "")
                        paramList = DbConnToken.ParamSyntax + "EMP_NO_" + i.ToString(CultureInfo.InvariantCulture);
                    else
                        paramList = paramList + "," + DbConnToken.ParamSyntax + "EMP_NO_" + i.ToString(CultureInfo.InvariantCulture);
                    // Keys EMP_NO_0 and up are built the same way as in GetQuery, with each value
                    // trimmed.
                    conditions.Add("EMP_NO_" + i.ToString(CultureInfo.InvariantCulture), empNos[i].Trim());
                }

                queries.Add("E.EMP_NO in (" + paramList + ")  \n");
            }
            if (!string.IsNullOrEmpty(claimCode))
            {
                conditions.Add("CLAIM_CODE", claimCode);
                queries.Add("M.CLAIM_CODE={0}CLAIM_CODE \n");
            }
            if (claimCodes != null && claimCodes.Count > 0)
            {
                string paramList = "";
                for (int i = 0; i < claimCodes.Count; i++)
                {
                    if (paramList == "")
                        paramList = DbConnToken.ParamSyntax + "CLAIM_CODE_" + i.ToString(CultureInfo.InvariantCulture);
                    else
                        paramList = paramList + "," + DbConnToken.ParamSyntax + "CLAIM_CODE_" + i.ToString(CultureInfo.InvariantCulture);
                    conditions.Add("CLAIM_CODE_" + i.ToString(CultureInfo.InvariantCulture), claimCodes[i].Trim());
                }

                queries.Add("CLAIM_CODE in (" + paramList + ")  \n");
            }
            if (!string.IsNullOrEmpty(subClaim))
            {
                conditions.Add("SUBCLAIM", subClaim);

                queries.Add("M.SUBCLAIM={0}SUBCLAIM \n");
            }
            if (year != null)
            {
                conditions.Add("YEAR", year);

                queries.Add("M.YEAR={0}YEAR \n");
            }
            // roleQuery is added as a whole condition string with no parameters of its own.
            if (!string.IsNullOrEmpty(roleQuery))
            {
                queries.Add(roleQuery);
            }

            // The collected conditions are combined by JoinQuery and placed after the join.
            string sql = string.Format("select {0} from {1} {2}", fields, "MEDENT M inner join EMPLOYEE E on M.EMP_NO=E.EMP_NO \n", JoinQuery(queries, ""));


            return Open(sql, "ComsumedEntitlementData", conditions);
        }
        #endregion

    }
}

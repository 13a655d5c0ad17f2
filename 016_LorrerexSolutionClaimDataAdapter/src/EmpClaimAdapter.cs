/*
 * Builds the SQL pieces for reading employee claim entitlement rows from EMPCLAIM. These pieces
 * are the column list, the WHERE fragments with their parameter values, the ORDER BY text, and the
 * extra text used when rows are joined to EMPLOYEE. Each method takes the same IParam and casts it
 * to EmpClaimParam or BaseParam. It then returns or appends text fragments that end in a newline,
 * and the inherited BaseAdapter combines them. JoinTableWithEmp rewrites TableName, so the table
 * text is state that every later call on the same instance sees.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using Lorrerex.Data;
using Lorrerex.Misc;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.Claim.Core.Interfaces;
using Lorrerex.Solution.Claim.Core.Items;
using Lorrerex.Solution.Claim.Core.Params;

namespace Lorrerex.Solution.Claim.Data.Adapters
{
    public sealed class EmpClaimAdapter : BaseAdapter
    {
        /// <summary>
        /// Starts as the bare table name. JoinTableWithEmp appends join text to it in place, so the
        /// value grows with each join call on this instance.
        /// </summary>
        private string _tableName = "EMPCLAIM";

        public EmpClaimAdapter(DbPointer dbPointer)
            : base(dbPointer)
        {
        }

        public override string TableName
        {
            get { return _tableName; }
            set { _tableName = value; }
        }

        public override string GetField(IParam iparam)
        {
            // A param of any other type makes this cast throw InvalidCastException. Any Field
            // value other than WithoutEmp keeps the "*" default.
            EmpClaimParam prmEmpClaim = (EmpClaimParam)iparam;
            string fields = "*";

            switch (prmEmpClaim.Field)
            {
                case EmpClaimParam.Fields.WithoutEmp:
                    // CLAIM_TYPE comes from a correlated subquery, so it is null for a row whose
                    // MEDICAL_CODE has no CODE entry in category MED.
                    fields = "ID,YEAR,EMPCODE,MEDICAL_CODE,CATEGORY,ENTITLE,(select [DESC] from CODE where CODE=MEDICAL_CODE and CATEGORY='MED') as CLAIM_TYPE \n";
                    break;
            }

            return fields;
        }

        /// <summary>
        /// Each filter that is set adds one text line to queries and its value to conditions under
        /// a key. Single values keep the {0} token before the key name, while the in-lists below
        /// write DbConnToken.ParamSyntax into the text directly.
        /// </summary>
        public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            EmpClaimParam prmEmpClaim = (EmpClaimParam)iparam;

            if (prmEmpClaim.Query.Id != null)
            {
                conditions.Add("ID", prmEmpClaim.Query.Id);
                queries.Add("ID={0}ID \n");
            }
            // Id and NotId both store under the key ID, so only one of them may be set per call; a
            // second Add with the same key makes Dictionary.Add throw ArgumentException.
            if (prmEmpClaim.Query.NotId != null)
            {
                conditions.Add("ID", prmEmpClaim.Query.NotId);
                queries.Add("ID<>{0}ID \n");
            }
            if (prmEmpClaim.Query.Year != null)
            {
                conditions.Add("YEAR", prmEmpClaim.Query.Year);
                queries.Add("[YEAR]={0}YEAR \n");
            }
            // An empty or null list adds nothing, so no empty "in ()" clause is produced. With two
            // years and ParamSyntax p, the loop builds "pYEAR_0,pYEAR_1" and the keys YEAR_0 and
            // YEAR_1.
            if (prmEmpClaim.Query.InYear != null && prmEmpClaim.Query.InYear.Count > 0)
            {
                string paramName = "";

                for (int i = 0; i < prmEmpClaim.Query.InYear.Count; i++)
                {
                    if (paramName == "")
                        paramName = DbConnToken.ParamSyntax + "YEAR_" + i.ToString(CultureInfo.InvariantCulture);
                    else
                        paramName = paramName + "," + DbConnToken.ParamSyntax + "YEAR_" + i.ToString(CultureInfo.InvariantCulture);

                    conditions.Add("YEAR_" + i.ToString(CultureInfo.InvariantCulture), prmEmpClaim.Query.InYear[i].ToTrim());
                }
                queries.Add("[YEAR] in (" + paramName + ")  \n");
            }
            if (!string.IsNullOrEmpty(prmEmpClaim.Query.EmpNo))
            {
                conditions.Add("EMPCODE", prmEmpClaim.Query.EmpNo);
                queries.Add("EMPCODE={0}EMPCODE \n");
            }
            if (prmEmpClaim.Query.InEmpNo != null && prmEmpClaim.Query.InEmpNo.Count > 0)
            {
                string paramName = "";

                for (int i = 0; i < prmEmpClaim.Query.InEmpNo.Count; i++)
                {
                    if (paramName == "")
                        paramName = DbConnToken.ParamSyntax + "EMPCODE_" + i.ToString(CultureInfo.InvariantCulture);
                    else
                        paramName = paramName + "," + DbConnToken.ParamSyntax + "EMPCODE_" + i.ToString(CultureInfo.InvariantCulture);

                    // Each code is trimmed before it is stored, so a null element in the list
                    // throws here.
                    conditions.Add("EMPCODE_" + i.ToString(CultureInfo.InvariantCulture), prmEmpClaim.Query.InEmpNo[i].Trim());
                }
                queries.Add("EMPCODE in (" + paramName + ")  \n");
            }
            if (!string.IsNullOrEmpty(prmEmpClaim.Query.ClaimCode))
            {
                conditions.Add("MEDICAL_CODE", prmEmpClaim.Query.ClaimCode);
                queries.Add("MEDICAL_CODE={0}MEDICAL_CODE \n");
            }
            if (prmEmpClaim.Query.InClaimCode != null && prmEmpClaim.Query.InClaimCode.Count > 0)
            {
                string paramName = "";

                for (int i = 0; i < prmEmpClaim.Query.InClaimCode.Count; i++)
                {
                    if (paramName == "")
                        paramName = DbConnToken.ParamSyntax + "MEDICAL_CODE_" + i.ToString(CultureInfo.InvariantCulture);
                    else
                        paramName = paramName + "," + DbConnToken.ParamSyntax + "MEDICAL_CODE_" + i.ToString(CultureInfo.InvariantCulture);

                    conditions.Add("MEDICAL_CODE_" + i.ToString(CultureInfo.InvariantCulture), prmEmpClaim.Query.InClaimCode[i].Trim());
                }
                queries.Add("MEDICAL_CODE in (" + paramName + ")  \n");
            }
        }

        public override string GetOrderBy(IParam iparam)
        {
            EmpClaimParam prmEmpClaim = (EmpClaimParam)iparam;
            string orderBy = string.Empty;

            // Any other OrderBy value returns an empty string, meaning no ordering text.
            switch (prmEmpClaim.OrderBy)
            {
                case EmpClaimParam.OrderBys.Id:
                    orderBy = "ID \n";
                    break;
                case EmpClaimParam.OrderBys.EmpMedical:
                    orderBy = "EMP_NAME,MEDICAL_CODE \n";
                    break;
            }

            return orderBy;
        }

        public override string JoinFieldWithEmp(IParam iparam)
        {
            return ",E.EMP_NAME \n";
        }

        public override void JoinQueryWithEmp(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            BaseParam prmEmpClaim = (BaseParam)iparam;

            // The SubQuery text is trimmed, wrapped in parentheses and added as a single condition
            // that brings no parameter values of its own.
            if (!string.IsNullOrEmpty(prmEmpClaim.Base.SubQuery))
            {
                queries.Add("(" + prmEmpClaim.Base.SubQuery.Trim() + ") \n");
            }
        }

        public override void JoinTableWithEmp(IParam iparam)
        {
            // Concatenates onto whatever TableName currently holds, so calling this twice adds the
            // join twice.
            this.TableName = this.TableName + "left join EMPLOYEE E ON T.EMPCODE = E.EMP_NO \n";
        }

        public override string JoinOrderByWithEmp(IParam iparam)
        {
            // Names its columns through the T and E aliases that the join text in JoinTableWithEmp
            // refers to.
            return "E.EMP_NAME,T.MEDICAL_CODE ";
        }
    }
}

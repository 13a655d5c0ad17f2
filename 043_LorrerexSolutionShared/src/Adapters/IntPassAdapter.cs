/*
 * Builds the pieces of a query over the INTPASS table, whose table name can be reassigned while
 * the employee-number column stays fixed to ID. GetField picks the column list from the requested
 * field set. GetQuery appends one WHERE fragment per filled filter and stores its value under the
 * key named after {0}. GetOrderBy picks the sort, and JoinFieldWithEmp supplies extra columns read
 * from an E alias.
 */
using System.Collections.Generic;
using System.Linq;
using Lorrerex.Shared;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Shared.Items;

namespace Lorrerex.Solution.Shared.Adapters
{
    public class IntPassAdapter : BaseAdapter
    {
        /// <summary>
        /// Starts as INTPASS. The TableName setter replaces it, so every later call on this
        /// instance uses the new name.
        /// </summary>
        private string _tableName = "INTPASS";

        public IntPassAdapter(DbPointer dbPointer)
            : base(dbPointer)
        {
        }

        public override string TableName
        {
            get
            {
                return this._tableName;
            }
            set
            {
                this._tableName = value;
            }
        }

        public override string EmpNoField
        {
            get { return "ID"; }
            // Assignments are discarded, so the getter always returns ID.
            set { }
        }

        public override string GetField(IParam iparam)
        {
            IntPassParam p = (IntPassParam)iparam;

            // Any field set not matched below selects every column.
            string Result = "*";

            switch (p.Field)
            {
                case IntPassParam.Fields.Basic:
                    Result = "ID, PASSWORD, COMPANY, CHANGE_DATE, LOCK_DATETIME, REPASSWORD, CHKLVREP, TEMP, TEMP_DATETIME, LAST_LOGIN_DATETIME, MFA";
                    break;
                case IntPassParam.Fields.IntPassEmpName:
                    Result = "ID, LOCK_DATETIME";
                    break;
            }

            return Result;
        }

        public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            IntPassParam p = (IntPassParam)iparam;

            if (!string.IsNullOrEmpty(p.Query.EmpNo))
            {
                conditions.Add("ID", p.Query.EmpNo);
                queries.Add("ID={0}ID \n");
            }

            if (!string.IsNullOrEmpty(p.Query.LikeEmpNo))
            {
                conditions.Add("LIKE_EMPNO", p.Query.LikeEmpNo);
                // Substring match on the upper-cased ID: LikeEmpNo "A1" yields the pattern %A1%,
                // so an ID such as "XA12" matches. The value itself is not upper-cased here.
                queries.Add("UPPER([ID]) LIKE '%' + {0}LIKE_EMPNO + '%' \n");
            }

            if (!string.IsNullOrEmpty(p.Query.Role))
            {
                conditions.Add("ROLE", p.Query.Role);
                queries.Add("ROLE={0}ROLE \n");
            }

            if (!string.IsNullOrEmpty(p.Query.Company))
            {
                conditions.Add("COMPANY_CODE", p.Query.Company);
                queries.Add("COMPANY={0}COMPANY_CODE \n");
            }

            if (!string.IsNullOrEmpty(p.Query.FieldValue))
            {
                conditions.Add("FIELD", p.Query.FieldValue);
                // The column name comes straight from Query.Field, and only the value is passed
                // through conditions. With NonCaseSensitive, a Field of EMAIL becomes
                // "upper(EMAIL) = {0}FIELD".
                queries.Add((p.Query.NonCaseSensitive ? string.Format("upper({0})", p.Query.Field) : p.Query.Field) + " = {0}FIELD \n");
            }

            // The lock and MFA filters add fixed text with no conditions entry, since they test
            // for null or empty rather than compare against a supplied value.
            if (p.Query.IsLocked)
            {
                queries.Add("LOCK_DATETIME is not null \n");
            }

            if (p.Query.IsLocked2)
            {
                queries.Add("LOCK_DATETIME2 is not null \n");
            }

            if (p.Query.IsMFA)
            {
                queries.Add("(MFA is not null and MFA <> '') \n");
            }

            // GetEmptyGKey and GetGotGKey are opposites: this one keeps rows where either G_CODE
            // or G_KEY is null or empty, and the next keeps rows where both are filled.
            if (p.Query.GetEmptyGKey)
            {
                queries.Add("(G_CODE is null or G_CODE = '' or G_KEY is null or G_KEY = '')");
            }

            if (p.Query.GetGotGKey)
            {
                queries.Add("(G_CODE is not null and G_CODE <> '' and G_KEY is not null and G_KEY <> '')");
            }
        }

        public override string GetOrderBy(IParam iparam)
        {
            IntPassParam p = (IntPassParam)iparam;
            string Result = string.Empty;

            switch (p.OrderBy)
            {
                case IntPassParam.OrderBys.EmpNo:
                    Result = "ID";
                    break;
                case IntPassParam.OrderBys.IntPassEmpNameAsc:
                    // Sorts on a column of the E alias, the same alias JoinFieldWithEmp reads
                    // from.
                    Result = "E.EMP_NAME";
                    break;
            }

            return Result;
        }

        public override string JoinFieldWithEmp(IParam iparam)
        {
            // Starts with a comma so it can be appended after an existing column list.
            return ", E.EMP_NO, E.EMP_NAME, E.EMP_ALIAS, E.NEW_IC, E.WIN_ID, E.E_PASS, E.DOB, E.EMAIL_AC_NO, E.PASSPORT_NO";
        }
    }
}

/*
 * Builds query parts for the FAMILY table from a FamilyParam. Several filters take sentinel
 * strings instead of values. "Child" and "Spouse" expand to fixed lists of RELATIONSHIP literals,
 * and "_Blank", "_BlankNone" and "_NotBlank" become null checks with no parameter. Any other
 * filter value is compared for equality through a bound parameter.
 */
using System.Collections.Generic;
using Lorrerex.Data.Helpers;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.Shared.Params;

namespace Lorrerex.Solution.Shared.Adapters
{
    public class FamilyAdapter : BaseAdapter
    {
        public FamilyAdapter(DbPointer dbPointer)
            : base(dbPointer)
        {
        }

        public override string TableName { get { return "FAMILY"; } }

        public override string GetField(IParam iparam)
        {
            var param = (FamilyParam)iparam;
            string _field = "*";
            switch (param.Field)
            {
                case FamilyParam.Fields.Basic:
                    // NAME is bracketed so it is read as a column identifier.
                    _field = "[NAME],BIRTH_DATE,RELATIONSHIP,SERIAL_NUM \n";
                    break;
                case FamilyParam.Fields.Custom:
                    _field = param.Column.CustomField;
                    break;
            }
            return _field;
        }

        public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            var param = (FamilyParam)iparam;
            // An Id of 0 means no ID filter.
            if (param.Query.Id != 0)
            {
                conditions.Add("ID", param.Query.Id);
                queries.Add("ID={0}ID \n");
            }
            // EmpNo is matched against the EMP_CODE column, and its parameter key is EMP_CODE.
            if (!string.IsNullOrEmpty(param.Query.EmpNo))
            {
                conditions.Add("EMP_CODE", param.Query.EmpNo);
                queries.Add("EMP_CODE={0}EMP_CODE \n");
            }

            if (!string.IsNullOrEmpty(param.Query.Relationship))
            {
                // The fixed lists need no parameter, so nothing is added to conditions. Any other
                // relationship text, such as "FATHER", is matched exactly.
                if (param.Query.Relationship == "Child")
                {
                    queries.Add("(RELATIONSHIP='SON' OR RELATIONSHIP='DAUGHTER') \n");
                }
                else if (param.Query.Relationship == "Spouse")
                {
                    queries.Add("(RELATIONSHIP='HUSBAND' OR RELATIONSHIP='WIFE' OR RELATIONSHIP='SPOUSE') \n");
                }
                else
                {
                    conditions.Add("RELATIONSHIP", param.Query.Relationship);
                    queries.Add("RELATIONSHIP={0}RELATIONSHIP \n");
                }
            }

            if (!string.IsNullOrEmpty(param.Query.Adopted))
            {
                // "_Blank" keeps only rows where ADOPTED is null, and "_BlankNone" also keeps rows
                // where it is 0. Any other text is bound and compared as given.
                if (param.Query.Adopted == "_Blank")
                {
                    queries.Add("ADOPTED IS NULL \n");
                }
                else if (param.Query.Adopted == "_BlankNone")
                {
                    queries.Add("(ADOPTED IS NULL OR ADOPTED=0) \n");
                }
                else
                {
                    conditions.Add("ADOPTED", param.Query.Adopted);
                    queries.Add("ADOPTED={0}ADOPTED \n");
                }
            }
            if (!string.IsNullOrEmpty(param.Query.BirthDate))
            {
                // "_NotBlank" keeps rows that have any birth date; any other text is bound as the
                // date to match.
                if (param.Query.BirthDate == "_NotBlank")
                {
                    queries.Add("BIRTH_DATE IS NOT NULL \n");
                }
                else
                {
                    conditions.Add("BIRTH_DATE", param.Query.BirthDate);
                    queries.Add("BIRTH_DATE={0}BIRTH_DATE \n");
                }
            }

            if (!string.IsNullOrEmpty(param.Query.GeBirthDate))
            {
                // An inclusive lower bound under its own key, GEBIRTH_DATE, so it can be combined
                // with the exact BIRTH_DATE filter.
                conditions.Add("GEBIRTH_DATE", param.Query.GeBirthDate);
                queries.Add("BIRTH_DATE>={0}GEBIRTH_DATE \n");
            }

            if (!string.IsNullOrEmpty(param.Query.IcPassportNum))
            {
                // Here "_NotBlank" excludes empty strings as well as nulls.
                if (param.Query.IcPassportNum == "_NotBlank")
                {
                    queries.Add("(IC_PASSPORT_NUM IS NOT NULL AND IC_PASSPORT_NUM <>'') \n");
                }
                else
                {
                    conditions.Add("IC_PASSPORT_NUM", param.Query.IcPassportNum);
                    queries.Add("IC_PASSPORT_NUM={0}IC_PASSPORT_NUM \n");
                }
            }

            // Only a null SharedPl skips this filter.
            if (param.Query.SharedPl.HasValue)
            {
                conditions.Add("SHARED_PL", param.Query.SharedPl);
                queries.Add("SHARED_PL={0}SHARED_PL \n");
            }
        }

        public override string GetOrderBy(IParam iparam)
        {
            var param = (FamilyParam)iparam;
            // The ORDER BY text stays empty unless BirthDate ordering is chosen.
            string _orderBy = string.Empty;
            switch (param.OrderBy)
            {
                case FamilyParam.OrderBys.BirthDate:
                    _orderBy = "BIRTH_DATE";
                    break;
            }
            return _orderBy;
        }
    }
}

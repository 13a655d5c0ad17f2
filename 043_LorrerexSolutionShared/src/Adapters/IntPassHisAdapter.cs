/*
 * Supplies query parts for the INTPASS_HIS table: a column list, WHERE fragments for employee ID,
 * company and one caller-named column, and a sort either by ID or by newest CHANGE_DATE first.
 * Each fragment's {0}-prefixed name matches the key its value is stored under in conditions.
 */
using System.Collections.Generic;
using System.Linq;
using Lorrerex.Shared;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Shared.Items;

namespace Lorrerex.Solution.Shared.Adapters
{
    public class IntPassHisAdapter : BaseAdapter
    {
        public IntPassHisAdapter(DbPointer dbPointer)
            : base(dbPointer)
        {
        }

        public override string TableName
        {
            get
            {
                return "INTPASS_HIS";
            }
        }

        public override string GetField(IParam iparam)
        {
            IntPassHisParam p = (IntPassHisParam)iparam;

            // Unmatched field sets fall back to every column.
            string Result = "*";

            switch (p.Field)
            {
                case IntPassHisParam.Fields.Basic:
                    Result = "ID,PASSWORD,COMPANY,CHANGE_DATE,LOCK_DATETIME,REPASSWORD \n";
                    break;
            }

            return Result;
        }

        public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            IntPassHisParam p = (IntPassHisParam)iparam;

            if (!string.IsNullOrEmpty(p.Query.EmpNo))
            {
                conditions.Add("ID", p.Query.EmpNo);
                queries.Add("ID={0}ID \n");
            }

            if (!string.IsNullOrEmpty(p.Query.Company))
            {
                conditions.Add("COMPANY_CODE", p.Query.Company);
                queries.Add("COMPANY={0}COMPANY_CODE \n");
            }

            if (!string.IsNullOrEmpty(p.Query.FieldValue))
            {
                conditions.Add("FIELD", p.Query.FieldValue);
                // The same caller-named column filter as in IntPassAdapter: Field is placed in the
                // text as given, and NonCaseSensitive wraps only the column in upper().
                queries.Add((p.Query.NonCaseSensitive ? string.Format("upper({0})", p.Query.Field) : p.Query.Field) + " = {0}FIELD \n");
            }
        }

        public override string GetOrderBy(IParam iparam)
        {
            IntPassHisParam p = (IntPassHisParam)iparam;
            string Result = string.Empty;

            switch (p.OrderBy)
            {
                case IntPassHisParam.OrderBys.EmpNo:
                    Result = "ID";
                    break;
                case IntPassHisParam.OrderBys.ChangeDate:
                    // Newest change first, while the EmpNo case sorts ascending by ID. Any other
                    // choice returns an empty string.
                    Result = "CHANGE_DATE desc";
                    break;
            }

            return Result;
        }
    }
}

/*
 * Builds the query pieces for overtime requisition rows in BRIRENEX_TRANS_REQ: column lists, WHERE
 * fragments and sort order. For approval routing it also adds a join to BRIRENEX_APPROVAL with its
 * own filters. Each fragment method appends to the shared queries list and conditions dictionary,
 * so parameter names within one call must differ or Dictionary.Add throws. JoinTableWithRoute
 * rewrites TableName itself, and the route columns and filters use the alias A for approval rows
 * and T for the requisition row.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Data.Helpers;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.TimeSheet.Params;

namespace Lorrerex.Solution.TimeSheet.Adapters
{
    public class OtReq2Adapter : BaseAdapter
    {
        /// <summary>
        /// Kept mutable because JoinTableWithRoute extends it through the TableName setter.
        /// </summary>
        private string _tableName = "BRIRENEX_TRANS_REQ";

        public OtReq2Adapter(DbPointer dbPointer)
            : base(dbPointer)
        {
        }

        public override string TableName
        {
            get { return this._tableName; }
            set { this._tableName = value; }
        }

        public override string GetField(IParam iparam)
        {
            var prm = (OtReq2Param)iparam;
            var fields = "*";

            // Any Field value other than the two handled leaves "*", which selects every column.
            switch (prm.Field)
            {
                case OtReq2Param.Fields.OtReqSheet:
                    // A custom column list with exactly one entry raises an exception. Any other
                    // list is joined with commas, in the order given, into the select list.
                    if (prm.CustomField.OtReqSheet.Count == 1)
                    {
                        throw new Exception("Ot Requisite columns is not setup.");
                    }

                    fields = string.Join(",", prm.CustomField.OtReqSheet.ToArray());
                    break;
                case OtReq2Param.Fields.OtReqCount:
                    fields = "ID,EMP_NO";
                    break;
            }

            return fields;
        }

        public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            var prm = (OtReq2Param)iparam;

            if (prm.Query.Id.HasValue)
            {
                conditions.Add("ID", prm.Query.Id);
                queries.Add("ID = {0}ID \n");
            }

            // Each id gets its own indexed parameter. For three ids the clause lists
            // ParamSyntax+IN_ID_0, ParamSyntax+IN_ID_1 and ParamSyntax+IN_ID_2, and the same three
            // keys go into conditions. A null or empty list adds no clause.
            if (prm.Query.InId != null && prm.Query.InId.Count > 0)
            {
                var ins = "";
                for (int i = 0; i < prm.Query.InId.Count; i++)
                {
                    if (ins == "")
                    {
                        ins = DbConnToken.ParamSyntax + "IN_ID_" + i.ToString(CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        ins += "," + DbConnToken.ParamSyntax + "IN_ID_" + i.ToString(CultureInfo.InvariantCulture);
                    }

                    conditions.Add("IN_ID_" + i.ToString(CultureInfo.InvariantCulture), prm.Query.InId[i]);
                }

                queries.Add("[ID] in (" + ins + ")  \n");
            }

            if (!string.IsNullOrEmpty(prm.Query.Status))
            {
                // Known status words become literal SQL with no parameter. "All" adds no filter,
                // and each single letter is handled the same as its full word. Approved and
                // Rejected use LIKE with a trailing %, so longer words that start with them also
                // match.
                switch (prm.Query.Status)
                {
                    case "All":
                        break;
                    case "P":
                    case "Pending":
                        queries.Add("( [STATUS] = 'P' OR [STATUS] = 'Pending')\n");
                        break;
                    case "A":
                    case "Approved":
                        queries.Add("( [STATUS] like 'A' OR [STATUS] like 'Approved%')\n");
                        break;
                    case "R":
                    case "Rejected":
                        queries.Add("( [STATUS] like 'R' OR [STATUS] like 'Rejected%' )\n");
                        break;
                    case "Blank":
                        // Blank tests for both an empty string and NULL, because SQL equality
                        // never matches NULL.
                        queries.Add("([STATUS] = '' or [STATUS] is null) \n");
                        break;
                    case "BlankPending":
                        queries.Add("([STATUS] = '' or [STATUS] is null or [STATUS] = 'Pending') \n");
                        break;
                    default:
                        // Any other text is bound as the STATUS parameter and compared with
                        // ISNULL([STATUS],''), so a NULL status is treated as an empty one.
                        conditions.Add("STATUS", prm.Query.Status);
                        queries.Add("ISNULL([STATUS],'') = {0}STATUS");
                        break;
                }
            }

            if (!string.IsNullOrEmpty(prm.Query.WorkGroup))
            {
                conditions.Add("WORKGROUP", prm.Query.WorkGroup);
                queries.Add("WORKGROUP = {0}WORKGROUP \n");
            }

            if (!string.IsNullOrEmpty(prm.Query.Shift))
            {
                conditions.Add("SHIFT", prm.Query.Shift);
                queries.Add("SHIFT = {0}SHIFT \n");
            }

            if (!string.IsNullOrEmpty(prm.Query.EmpNo))
            {
                conditions.Add("EMP_NO", prm.Query.EmpNo);
                queries.Add("EMP_NO = {0}EMP_NO \n");
            }

            // Builds one {0}IN_EMP_NO_i name per employee. For two employees the clause reads
            // EMP_NO in ({0}IN_EMP_NO_0, {0}IN_EMP_NO_1).
            if (prm.Query.InEmpNo != null && prm.Query.InEmpNo.Count > 0)
            {
                var names = new List<string>();
                for (int i = 0; i < prm.Query.InEmpNo.Count; i++)
                {
                    var key = "IN_EMP_NO_" + i.ToString(CultureInfo.InvariantCulture);
                    names.Add("{0}" + key);
                    conditions.Add(key, prm.Query.InEmpNo[i]);
                }

                queries.Add("EMP_NO  in (" + string.Join(", ", names.ToArray()) + ") \n");
            }

            if (prm.Query.Date.HasValue)
            {
                conditions.Add("DATE", prm.Query.Date);
                queries.Add("DATE = {0}DATE \n");
            }

            if (prm.Query.InDate != null && prm.Query.InDate.Count > 0)
            {
                var ins = "";
                for (int i = 0; i < prm.Query.InDate.Count; i++)
                {
                    if (ins == "")
                    {
                        ins = "{0}DATE_" + i.ToString(CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        ins += ", {0}DATE_" + i.ToString(CultureInfo.InvariantCulture);
                    }

                    conditions.Add("DATE_" + i.ToString(CultureInfo.InvariantCulture), prm.Query.InDate[i]);
                }

                queries.Add("DATE  in (" + ins + ") \n");
            }

            // Both bounds are inclusive. They use their own keys, START_DATE and END_DATE, so they
            // can be combined with an exact DATE filter without a key clash.
            if (prm.Query.GreaterEqualDate.HasValue)
            {
                conditions.Add("START_DATE", prm.Query.GreaterEqualDate);
                queries.Add("DATE >= {0}START_DATE \n");
            }

            if (prm.Query.LesserEqualDate.HasValue)
            {
                conditions.Add("END_DATE", prm.Query.LesserEqualDate);
                queries.Add("DATE <= {0}END_DATE \n");
            }
        }

        public override string GetOrderBy(IParam iparam)
        {
            var prm = (OtReq2Param)iparam;
            var orderBy = string.Empty;

            // An unhandled OrderBy value yields an empty string.
            switch (prm.OrderBy)
            {
                case OtReq2Param.OrderBys.EmpNo_Date:
                    orderBy = "EMP_NO, DATE";
                    break;
                case OtReq2Param.OrderBys.Date_EmpNo:
                    orderBy = "DATE, EMP_NO";
                    break;
            }

            return orderBy;
        }

        /// <summary>
        /// The list starts with a comma so it can follow the main select list directly.
        /// </summary>
        public override string JoinFieldWithRoute(IParam iparam)
        {
            return ", A.EMP_NO, A.LEVEL, A.STATUS, A.ID ";
        }

        /// <summary>
        /// The keys here carry an A_ prefix so they stay distinct from the main query's EMP_NO key
        /// in the shared dictionary.
        /// </summary>
        public override void JoinQueryWithRoute(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            var prm = (OtReq2Param)iparam;
            if (!string.IsNullOrEmpty(prm.Route.EmpNo))
            {
                conditions.Add("A_EMP_NO", prm.Route.EmpNo);
                queries.Add("A.EMP_NO={0}A_EMP_NO \n");
            }

            if (!string.IsNullOrEmpty(prm.Route.FlowType))
            {
                conditions.Add("A_FLOW", prm.Route.FlowType);
                queries.Add("A.FLOW={0}A_FLOW \n");
            }

            // The inbox filter applies when either the route flag or the query flag is set.
            if (prm.Route.IsSupInbox || prm.Query.IsSupInbox)
            {
                string condition;

                    condition = "(A.LEVEL=T.STAGE+1 and A.STANDIN_LEVEL is null and A.STATUS='P' and T.STATUS='P')";

                queries.Add(string.Format("({0}) \n", condition));
            }
        }

        /// <summary>
        /// The join is appended to TableName through its setter, so calling this twice leaves two
        /// copies of the join text in the table name.
        /// </summary>
        public override void JoinTableWithRoute(IParam iparam)
        {
            TableName += string.Format("left join BRIRENEX_APPROVAL A ON T.ID = A.LINK_ID");
        }
    }
}

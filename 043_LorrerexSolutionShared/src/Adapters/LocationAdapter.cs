/*
 * Supplies query parts for the LOG_LOCATION table, always selecting every column. GetQuery appends
 * one fragment per filled filter: ID, module, user, employee, a list of employees, an inclusive
 * DATE range and a session ID. Each value goes into conditions under the name placed after {0}.
 * GetOrderBy defaults to EMP_NO and offers newest-first, ID-descending and oldest-first sorts.
 */
using System.Collections.Generic;
using System.Linq;
using Lorrerex.Shared;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Shared.Items;

namespace Lorrerex.Solution.Shared.Adapters
{
    public class LocationAdapter : BaseAdapter
    {
        public LocationAdapter(DbPointer dbPointer)
            : base(dbPointer)
        {

        }

        public override string TableName
        {
            get
            {
                return "LOG_LOCATION";
            }
        }

        public override string GetField(IParam iparam)
        {
            return "*";
        }

        public override void GetQuery(IParam iparam, ref System.Collections.Generic.List<string> queries, ref System.Collections.Generic.Dictionary<string, object> conditions)
        {
            LocationParam p = (LocationParam)iparam;

            if (p.Query.Id.HasValue)
            {
                conditions.Add("ID", p.Query.Id);
                queries.Add("ID={0}ID \n");
            }

            if (!string.IsNullOrEmpty(p.Query.Module))
            {
                conditions.Add("MODULE", p.Query.Module);
                queries.Add("MODULE = {0}MODULE  \n");
            }

            if (!string.IsNullOrEmpty(p.Query.UserId))
            {
                conditions.Add("USER_ID", p.Query.UserId);
                queries.Add("USER_ID = {0}USER_ID \n");
            }

            if (!string.IsNullOrEmpty(p.Query.EmpNo))
            {
                conditions.Add("EMP_NO", p.Query.EmpNo);
                queries.Add("EMP_NO = {0}EMP_NO \n");
            }

            // Each employee gets its own numbered parameter, so the list becomes an IN clause of
            // separate values. InEmpNo ["A","B"] adds IN_EMP_NO0 and IN_EMP_NO1 and yields "EMP_NO
            // in ({0}IN_EMP_NO0,{0}IN_EMP_NO1)". A null or empty list adds nothing.
            if (p.Query.InEmpNo != null && p.Query.InEmpNo.Count > 0)
            {
                List<string> names = new List<string>();
                int i = 0;
                foreach (string empNo in p.Query.InEmpNo)
                {
                    conditions.Add("IN_EMP_NO" + i, empNo);
                    names.Add("{0}IN_EMP_NO" + i);
                    i++;
                }
                string fi = string.Join(",", names);
                queries.Add("EMP_NO  in (" + fi + ") \n");
            }


            // Both date bounds are inclusive. With only one of them set, the range is open on the
            // other side.
            if (p.Query.GreaterEqualDate.HasValue)
            {
                conditions.Add("STARTDATE", p.Query.GreaterEqualDate);
                queries.Add("DATE >= {0}STARTDATE  \n");
            }

            if (p.Query.LesserEqualDate.HasValue)
            {
                conditions.Add("ENDDATE", p.Query.LesserEqualDate);
                queries.Add("DATE <= {0}ENDDATE  \n");
            }

            if (!string.IsNullOrEmpty(p.Query.SessionId))
            {
                conditions.Add("SESSION_ID", p.Query.SessionId);
                queries.Add("SESSION_ID = {0}SESSION_ID  \n");
            }
        }

        public override string GetOrderBy(IParam iparam)
        {
            LocationParam p = (LocationParam)iparam;
            // Used when OrderBy matches none of the cases below.
            string Result = "EMP_NO";

            switch (p.OrderBy)
            {
                case LocationParam.OrderBys.EmpNoDateTime:
                    // Most recent DATE and TIME first, with EMP_NO breaking ties.
                    Result = "DATE DESC, TIME DESC, EMP_NO";
                    break;
                case LocationParam.OrderBys.iD:
                    Result = "ID DESC";
                    break;
                case LocationParam.OrderBys.DateTimeIn:
                    // Oldest first, the reverse of EmpNoDateTime.
                    Result = "DATE, TIME, EMP_NO";
                    break;
            }

            return Result;
        }
    }
}

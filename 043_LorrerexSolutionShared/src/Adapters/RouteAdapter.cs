/*
 * Supplies SQL pieces for a table whose name the caller passes in, filtering its rows by link,
 * flow, stage, employee, user, level, role, status and category from a RouteParam. The generic
 * GetQuery re-enters the ref overload through dynamic dispatch. That overload adds a WHERE
 * fragment and its bound values for each filter that is set. GetOrderBy offers LEVEL as its only
 * ordering.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Lorrerex.Shared.Items;
using Lorrerex.Misc;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.Shared.Params;
using static Lorrerex.Solution.Shared.Params.RouteParam;

#pragma warning disable CS1591

namespace Lorrerex.Solution.Shared.Adapters
{
    public class RouteAdapter : BaseAdapter
    {
        /// <summary>
        /// The table name is not fixed in this class; it comes from TransTableName and can be
        /// changed later through the TableName setter.
        /// </summary>
        public RouteAdapter(DbPointer dbPointer, string TransTableName) : base(dbPointer)
        {
            TableName = TransTableName;
        }

        public override string TableName { get; set; }

        /// <summary>
        /// Casting to T and then to dynamic leaves the choice of overload to run time. The ref
        /// passes only rebind these parameters, but the lists are the caller's own objects, so the
        /// entries added reach the caller.
        /// </summary>
        public override void GetQuery<T>(IParam iparam, List<string> queries, Dictionary<string, object> conditions)
        {
            var param = (T)iparam;
            dynamic dparam = param;
            GetQuery(dparam, ref queries, ref conditions);
        }

        public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            var param = (RouteParam)iparam;
            if (param.Query.Id != null)
            {
                conditions.Add("ID", param.Query.Id);
                queries.Add("[ID]={0}ID \n");
            }
            if (param.Query.TransId != null)
            {
                conditions.Add("LINK_ID", param.Query.TransId);
                queries.Add("LINK_ID={0}LINK_ID \n");
            }
            // "_Blank" matches a null or empty FLOW with no bound value; any other value is tested
            // for equality.
            if (!string.IsNullOrEmpty(param.Query.Flow))
            {
                if (param.Query.Flow == "_Blank")
                    queries.Add("([FLOW] is null or [FLOW]='') \n");
                else
                {
                    conditions.Add("FLOW", param.Query.Flow);
                    queries.Add("[FLOW]={0}FLOW \n");
                }
            }
            if (param.Query.Stage != null)
            {
                conditions.Add("STAGE", param.Query.Stage);
                queries.Add("STAGE={0}STAGE \n");
            }

            if (!string.IsNullOrEmpty(param.Query.Type))
            {
                if (param.Query.Type == "_Blank")
                    queries.Add("([TYPE] is null or [TYPE]='') \n");
                else
                {
                    conditions.Add("TYPE", param.Query.Type);
                    queries.Add("[TYPE]={0}TYPE \n");
                }
            }
            if (!string.IsNullOrEmpty(param.Query.EmpNo))
            {
                conditions.Add("EMP_NO", param.Query.EmpNo);
                queries.Add("EMP_NO={0}EMP_NO \n");
            }
            // One placeholder per employee number; e.g. two entries give "EMP_NO  in ({0}EMP_NO_0,
            // {0}EMP_NO_1)" with both values bound as given and untrimmed, whereas the user list
            // below trims each value.
            if (param.Query.InEmpNo != null && param.Query.InEmpNo.Count > 0)
            {
                string strInBlock = "";
                for (var i = 0; i < param.Query.InEmpNo.Count; i++)
                {
                    if (strInBlock == "")
                        strInBlock = "{0}EMP_NO_" + i.ToString(CultureInfo.InvariantCulture);
                    else
                        strInBlock = strInBlock + ", " + "{0}EMP_NO_" +
                                     i.ToString(CultureInfo.InvariantCulture);
                    conditions.Add("EMP_NO_" + i.ToString(CultureInfo.InvariantCulture), param.Query.InEmpNo[i]);
                }
                queries.Add("EMP_NO  in (" + strInBlock + ") \n");
            }
            if (!string.IsNullOrEmpty(param.Query.UserId))
            {
                conditions.Add("USER_ID", param.Query.UserId);
                queries.Add("USER_ID = {0}USER_ID \n");
            }

            if (param.Query.InUserId != null && param.Query.InUserId.Count > 0)
            {
                string strInBlock = "";
                for (var i = 0; i < param.Query.InUserId.Count; i++)
                {
                    if (strInBlock == "")
                        strInBlock = "{0}USER_ID_" + i.ToString(CultureInfo.InvariantCulture);
                    else
                        strInBlock = strInBlock + ", " + "{0}USER_ID_" +
                                     i.ToString(CultureInfo.InvariantCulture);
                    conditions.Add("USER_ID_" + i.ToString(CultureInfo.InvariantCulture), param.Query.InUserId[i].Trim());
                }

                queries.Add("USER_ID  in (" + strInBlock + ") \n");
            }
            // Level has three cases: above 0 tests equality, -1 selects rows with no LEVEL, and 0
            // or any other negative adds no filter. StandIn below follows the same rule for
            // STANDIN_LEVEL.
            if (param.Query.Level > 0)
            {
                conditions.Add("LEVEL", param.Query.Level);
                queries.Add("[LEVEL]={0}LEVEL \n");
            }
            else
                if (param.Query.Level == -1)
                {
                    queries.Add("[LEVEL] is null \n");
                }
            if (param.Query.StandIn > 0)
            {
                conditions.Add("STANDIN_LEVEL", param.Query.StandIn);
                queries.Add("STANDIN_LEVEL={0}STANDIN_LEVEL \n");
            }
            else
                if (param.Query.StandIn == -1)
            {
                queries.Add("STANDIN_LEVEL is null \n");
            }
            if (!string.IsNullOrEmpty(param.Query.Role))
            {
                conditions.Add("ROLE", param.Query.Role);
                queries.Add("ROLE={0}ROLE \n");
            }
            if (!string.IsNullOrEmpty(param.Query.Status))
            {
                conditions.Add("STATUS", param.Query.Status);
                queries.Add("STATUS={0}STATUS \n");
            }
            if (!string.IsNullOrEmpty(param.Query.Category))
            {
                // The blank form names the column through the T alias, while the value form binds
                // its value under the key TCATEGORY.
                if (param.Query.Category == "_Blank")
                    queries.Add("(T.[CATEGORY] is null or T.[CATEGORY]='') \n");
                else
                {
                    conditions.Add("TCATEGORY", param.Query.Category);
                    queries.Add("[CATEGORY]={0}TCATEGORY \n");
                }
            }
            // The link IDs are joined with commas into the IN list as text and get no conditions
            // entries; e.g. 3 and 7 give "LINK_ID  in (3,7)".
            if (param.Query.InTransId != null && param.Query.InTransId.Count > 0)
            {
                var strInBlock = string.Format("{0}", String.Join(",", param.Query.InTransId));
                queries.Add("LINK_ID  in (" + strInBlock + ") \n");
            }

            // The two bounds are independent, so setting both limits LINK_ID to an inclusive
            // range.
            if (param.Query.GreaterEqualLinkId != null)
            {
                conditions.Add("LINK_ID_G", param.Query.GreaterEqualLinkId);
                queries.Add("LINK_ID >= {0}LINK_ID_G \n");
            }
            if (param.Query.LessEqualLinkId != null)
            {
                conditions.Add("LINK_ID_L", param.Query.LessEqualLinkId);
                queries.Add("LINK_ID<={0}LINK_ID_L \n");
            }
        }

        public override string GetOrderBy(IParam iparam)
        {
            var param = (RouteParam)iparam;
            var orderBy = string.Empty;
            switch (param.OrderBy)
            {
                // Only Level gives an ordering; any other value leaves it empty.
                case OrderBys.Level:
                    return "[LEVEL] ";
            }
            return orderBy;
        }
    }
}

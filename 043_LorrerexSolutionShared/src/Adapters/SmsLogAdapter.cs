/*
 * Builds the pieces of a LOG_SMS select: the column list, the filter clauses with their named
 * parameter values, and the sort order, chosen from the fields of an SmsLogParam. GetQuery adds
 * one clause and one value per filter that is set. It writes both into lists that the caller owns.
 * Filters that are left null or empty add nothing.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.Shared.Interfaces;
using Lorrerex.Solution.Shared.Params;

namespace Lorrerex.Solution.Shared.Adapters
{
    public class SmsLogAdapter:BaseAdapter
    {
        #region constructor

        
        public SmsLogAdapter(DbPointer dbPointer) : base(dbPointer) { }

        #endregion

        #region common

        public override string TableName
        {
            get { return "LOG_SMS"; }
            
        }
        #endregion

        #region implement methods

        /// <summary>
        /// Every column is selected whatever the param holds. The cast still throws if the param is
        /// not an SmsLogParam.
        /// </summary>
        public override string GetField(IParam iparam)
        {
            SmsLogParam param = (SmsLogParam)iparam;
            var field = " * ";
            return field;
        }

        /// <summary>
        /// Each clause names a parameter as {0} plus a key, and its value goes into conditions
        /// under that same key. Because Dictionary.Add throws on a duplicate key, the same
        /// conditions dictionary must not already hold any of these keys.
        /// </summary>
        public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            SmsLogParam param = (SmsLogParam)iparam;
            if (param.Query.Id != null)
            {
                conditions.Add("ID", param.Query.Id);
                queries.Add("ID={0}ID \n");
            }
            if (!string.IsNullOrEmpty(param.Query.Module))
            {
                conditions.Add("MODULE", param.Query.Module);
                queries.Add("[MODULE] = {0}MODULE  \n");
            }
            if (!string.IsNullOrEmpty(param.Query.UserId))
            {                
                // The value is upper-cased here and the column is upper-cased in SQL, so the match
                // ignores case.
                conditions.Add("USER_ID", param.Query.UserId.ToUpper());
                queries.Add("UPPER([USER_ID]) = {0}USER_ID \n");
            }
            if (!string.IsNullOrEmpty(param.Query.Location))
            {
                conditions.Add("LOCATION", param.Query.Location.ToUpper());
                queries.Add("UPPER([LOCATION]) = {0}LOCATION \n");
            }
            if (!string.IsNullOrEmpty(param.Query.LikeEmpNo))
            {
                conditions.Add("LIKEMP_NO", param.Query.LikeEmpNo.ToUpper());
                // This is a contains match: LikeEmpNo "ab12" is sent as "AB12" and matches an
                // EMP_NO of "XAB123".
                queries.Add("UPPER(EMP_NO) LIKE '%' +  {0}LIKEMP_NO + '%' \n");
            }

            if (!string.IsNullOrEmpty(param.Query.LikeUserId))
            {
                conditions.Add("LIKEUSER_ID", param.Query.LikeUserId.ToUpper());
                queries.Add("UPPER(USER_ID) LIKE '%' + {0}LIKEUSER_ID + '%' \n");
            }


            // GreaterEqualDate and LesserEqualDate can both be set to give an inclusive DATE
            // range; either one alone leaves that side open.
            if (param.Query.GreaterEqualDate != null)
            {
                conditions.Add("STARTDATE", param.Query.GreaterEqualDate);
                queries.Add("[DATE] >= {0}STARTDATE  \n");
            }

            if (param.Query.LesserEqualDate != null)
            {
                conditions.Add("ENDDATE", param.Query.LesserEqualDate);
                queries.Add("[DATE] <= {0}ENDDATE  \n");
            }

            if (!string.IsNullOrEmpty(param.Query.Action))
            {
                conditions.Add("C_ACTION", param.Query.Action);
                queries.Add("[ACTION] = {0}C_ACTION  \n");
            }

            // This builds one parameter per list item, written with DbConnToken.ParamSyntax rather
            // than the {0} placeholder. With ParamSyntax p and InAction ["A ", "B"], the clause is
            // "ACTION in (pACTION_0,pACTION_1)" and the values are "A" and "B", because each item
            // is trimmed. A null or empty list adds nothing.
            if (param.Query.InAction != null && param.Query.InAction.Count > 0)
            {
                var tmp = "";
                for (var i = 0; i < param.Query.InAction.Count; i++)
                {
                    if (tmp == "") tmp = DbConnToken.ParamSyntax + "ACTION_" + i.ToString(CultureInfo.InvariantCulture);
                    else tmp = tmp + "," + DbConnToken.ParamSyntax + "ACTION_" + i.ToString(CultureInfo.InvariantCulture);
                    conditions.Add("ACTION_" + i.ToString(CultureInfo.InvariantCulture), param.Query.InAction[i].Trim());
                }
                queries.Add("ACTION in (" + tmp + ")  \n");
            }
        }


        /// <summary>
        /// Each OrderBys value maps to a fixed ORDER BY list. Any other value gives an empty
        /// string.
        /// </summary>
        public override string GetOrderBy(IParam iparam)
        {
            SmsLogParam param = (SmsLogParam)iparam;
            string orderBy = string.Empty;
            switch (param.OrderBy)
            {
                case SmsLogParam.OrderBys.DateTime:
                    orderBy = "DATE, TIME";
            
                    break;
                case SmsLogParam.OrderBys.LinkId_DateTimeDesc:
                    orderBy = "LINK_ID, [DATE] desc, [TIME] desc"; //sql
                    break;
                case SmsLogParam.OrderBys.DateTimeDesc:
                    orderBy = "[DATE] desc, [TIME] desc"; //sql
                    break;
                case SmsLogParam.OrderBys.ByEmpNoUserID:
                    orderBy = "EMP_NO, USER_ID, [DATE] desc, [TIME] desc";
                    break;

            }
            return orderBy;
        }

        #endregion

    }
}

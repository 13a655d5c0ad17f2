/*
 * Maps the search options in a MailLogParam onto the LOG_MAIL table. TableName names the table,
 * GetField picks a column list, GetQuery turns each filter that is set into clause text plus named
 * parameter values, and GetOrderBy picks a sort. GetQuery appends to the caller's lists and adds
 * nothing for an unset filter. Every method casts its IParam to MailLogParam, so passing another
 * param type throws InvalidCastException.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Lorrerex.Data.Helpers;
using Lorrerex.Shared.Items;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.Shared.Params;

namespace Lorrerex.Solution.Shared.Adapters
{
    public class MailLogAdapter : BaseAdapter
    {
        public MailLogAdapter(DbPointer dbPointer)
            : base(dbPointer)
        {
        }

        public override string TableName
        {
            get { return "LOG_MAIL"; }
        }

        /// <summary>
        /// General returns the log header columns and Content returns the mail columns; both
        /// include ID and STATUS, and any other Field value falls through to "*".
        /// </summary>
        public override string GetField(IParam iparam)
        {
            MailLogParam iParam = (MailLogParam)iparam;
            string fields = "*";
            switch (iParam.Field)
            {
                case MailLogParam.Fields.General:
                    fields = " ID, LINK_ID, [DATE], [TIME], MODULE, [STATUS], CATEGORY, [USER_ID], EMP_NO, LOCATION, [ACTION], [TYPE], DATE1, DATE2, PERIOD, IP";
                    break;
                case MailLogParam.Fields.Content:
                    fields = " ID, [STATUS], [FROM], [TO], CC, [SUBJECT], BODY, BCC, MSG";
                    break;
            }
            return fields;
        }

        /// <summary>
        /// Each filter adds its value to conditions under a key, and adds to queries a clause that
        /// names that key after a {0} placeholder. The keys are all distinct, but Dictionary.Add
        /// throws ArgumentException if conditions already holds one of them.
        /// </summary>
        public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            MailLogParam iParam = (MailLogParam)iparam;

            if (iParam.Query.Id.HasValue)
            {
                conditions.Add("ID", iParam.Query.Id);
                queries.Add("ID={0}ID \n");
            }

            // A null or empty InId list adds no clause, so an empty IN () is never produced. For
            // three ids with a ParamSyntax of p, the clause reads ID in (pID_0,pID_1,pID_2), and
            // ID_0 to ID_2 map to the list items in order.
            if (iParam.Query.InId != null && iParam.Query.InId.Count > 0)
            {
                string pIds = "";
                for (int index=0; index < iParam.Query.InId.Count; index++)
                {
                    if (pIds == "") pIds = DbConnToken.ParamSyntax + "ID_" + index.ToString(CultureInfo.InvariantCulture);
                        else pIds = pIds + "," + DbConnToken.ParamSyntax + "ID_" + index.ToString(CultureInfo.InvariantCulture);
                    conditions.Add("ID_" + index.ToString(CultureInfo.InvariantCulture), iParam.Query.InId[index]);
                }
                queries.Add("ID in (" + pIds + ")  \n");
            }
            if (!string.IsNullOrEmpty(iParam.Query.EmpNo))
            {
                conditions.Add("EMP_NO", iParam.Query.EmpNo);
                queries.Add("EMP_NO={0}EMP_NO \n");
            }
            if (!string.IsNullOrEmpty(iParam.Query.UserId))
            {
                conditions.Add("USER_ID", iParam.Query.UserId);
                queries.Add("USER_ID={0}USER_ID \n");
            }
            // One search text is matched against KEY1, KEY2 and KEY3. It is uppercased and the
            // columns are wrapped in UPPER, so the contains-match ignores case. The three keys
            // hold the same value because each placeholder has its own name. This clause writes
            // DbConnToken.ParamSyntax itself instead of a {0} placeholder.
            if (!string.IsNullOrEmpty(iParam.Query.LikeKeys))
            {
                conditions.Add("CKEY1", iParam.Query.LikeKeys.ToUpper());
                conditions.Add("CKEY2", iParam.Query.LikeKeys.ToUpper());
                conditions.Add("CKEY3", iParam.Query.LikeKeys.ToUpper());
                queries.Add(" ( UPPER([KEY1]) LIKE '%' + " + DbConnToken.ParamSyntax + "CKEY1 + '%' OR UPPER([KEY2]) LIKE '%' + " + DbConnToken.ParamSyntax + "CKEY2 + '%' OR UPPER([KEY3]) LIKE '%' + " + DbConnToken.ParamSyntax + "CKEY3 + '%' ) \n");
            }
            if (!string.IsNullOrEmpty(iParam.Query.LikeEmpNo))
            {
                conditions.Add("LIKEMP_NO", iParam.Query.LikeEmpNo.ToUpper());
                queries.Add("UPPER(EMP_NO) LIKE '%' +  {0}LIKEMP_NO + '%' \n");
            }
            if (!string.IsNullOrEmpty(iParam.Query.LikeUserId))
            {
                conditions.Add("LIKEUSER_ID", iParam.Query.LikeUserId.ToUpper());
                queries.Add("UPPER(USER_ID) LIKE '%' + {0}LIKEUSER_ID + '%' \n");
            }
            if (!string.IsNullOrEmpty(iParam.Query.Module))
            {
                conditions.Add("MODULE", iParam.Query.Module);
                queries.Add("MODULE={0}MODULE \n");
            }
            if (!string.IsNullOrEmpty(iParam.Query.Category))
            {
                conditions.Add("CATEGORY", iParam.Query.Category);
                queries.Add("CATEGORY={0}CATEGORY \n");
            }
            // The two date bounds are inclusive and independent, so setting only one gives an
            // open-ended range.
            if (iParam.Query.GreaterEqualDate.HasValue)
            {
                conditions.Add("START_DATE", iParam.Query.GreaterEqualDate);
                queries.Add("[DATE] >= {0}START_DATE \n");
            }
            if (iParam.Query.LesserEqualDate.HasValue)
            {
                conditions.Add("END_DATE", iParam.Query.LesserEqualDate);
                queries.Add("[DATE] <= {0}END_DATE \n");
            }
            if (!string.IsNullOrEmpty(iParam.Query.LinkId))
            {
                conditions.Add("LINK_ID", iParam.Query.LinkId);
                queries.Add("LINK_ID={0}LINK_ID \n");
            }
            // Unlike the other LIKE filters, the value is not uppercased and TO is not wrapped in
            // UPPER.
            if (!string.IsNullOrEmpty(iParam.Query.LikeTo))
            {
                conditions.Add("LIKEMP_TO", iParam.Query.LikeTo);
                queries.Add("[TO] LIKE '%' +  {0}LIKEMP_TO + '%' \n");
            }

        }

        /// <summary>
        /// LinkId_dATE_tIME groups rows by LINK_ID with the newest first within each group, and
        /// dATE_tIME sorts newest first overall. Any other value returns an empty string.
        /// </summary>
        public override string GetOrderBy(IParam iparam)
        {
            MailLogParam iParam = (MailLogParam)iparam;
            string orderBy = string.Empty;
            switch (iParam.OrderBy)
            {
                case MailLogParam.OrderBys.LinkId_dATE_tIME:
                    orderBy = "LINK_ID, [DATE] desc, [TIME] desc";
                    break;
                case MailLogParam.OrderBys.dATE_tIME:
                    orderBy = "[DATE] desc, [TIME] desc";
                    break;
            }
            return orderBy;
        }

    }
}

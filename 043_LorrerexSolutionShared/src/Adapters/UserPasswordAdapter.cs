/*
 * Reads USER_PASSWORD rows for a user from a UserParam. It can select a custom column list and
 * sort by the time of the last password change.
 */
using System.Collections.Generic;
using System.Data;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.Shared.Interfaces;
using Lorrerex.Solution.Shared.Params;

namespace Lorrerex.Solution.Shared.Adapters
{
    public class UserPasswordAdapter:BaseAdapter
    {
        #region constructor

        public UserPasswordAdapter(DbPointer dbPointer) : base(dbPointer) { }

        #endregion

        #region common

        public override string TableName
        {
            get { return "USER_PASSWORD"; }
        }
        #endregion

        #region implement methods

        public override string GetField(IParam iparam)
        {
            UserParam param = (UserParam)iparam;
            var field = "*";
            switch (param.Field)
            {
                case UserParam.Fields.Custom:
                    // Column.CustomField is used verbatim as the select list.
                    field = param.Column.CustomField;
                    break;
            }

            return field;
        }

        public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            UserParam param = (UserParam)iparam;
            if (!string.IsNullOrEmpty(param.Query.UserId))
            {
                conditions.Add("USERID", param.Query.UserId);
                queries.Add("USERID={0}USERID \n");
            }
        }

        /// <summary>
        /// Ascending puts the oldest change first and DESC puts the latest first. Any other OrderBy
        /// value gives an empty string.
        /// </summary>
        public override string GetOrderBy(IParam iparam)
        {
            UserParam param = (UserParam)iparam;
            string orderBy = string.Empty;
            switch (param.OrderBy)
            {
                case UserParam.OrderBys.PasswordLastChangeAsc:
                    orderBy = "[PW_LAST_CHANGE]";
                    
                    break;
                case UserParam.OrderBys.PasswordLastChangeDesc:
                    orderBy = "[PW_LAST_CHANGE] DESC"; //sql
                    break;
            }
            return orderBy;
        }

        #endregion
    }
}

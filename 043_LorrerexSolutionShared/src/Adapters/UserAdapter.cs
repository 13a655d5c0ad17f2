/*
 * Works with USER_PROFILE: it filters by user id and sets the ISLOCK flag through the base Update.
 * It also runs two direct reads that build their own SQL on a DbHelperFactory helper: a filtered
 * read of E_SETUP0 and a full read of CFG_WORD. Both direct reads set the timeout on DbConnToken
 * before they create the helper from it.
 */
using System.Collections.Generic;
using System.Data;
using Lorrerex.Data.Helpers;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.Shared.Interfaces;
using Lorrerex.Solution.Shared.Params;

namespace Lorrerex.Solution.Shared.Adapters
{
    public class UserAdapter : BaseAdapter
    {
        #region constructor

        public UserAdapter(DbPointer dbPointer) : base(dbPointer) { }

        #endregion

        #region common

        public override string TableName
        {
            get { return "USER_PROFILE"; }
        }

        #endregion

        #region implement methods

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
        /// Sets ISLOCK to isLock on the rows whose USERID equals loginId, and returns the int
        /// result of base.Update.
        /// </summary>
        public int Update(string loginId, string isLock)
        {
            var updFields = new Dictionary<string, object> { { "ISLOCK", isLock } };
            var conds = new Dictionary<string, object> { { "USERID", loginId } };
            var result = base.Update(updFields, conds);
            return result;
        }

        /// <summary>
        /// Does the same update as the overload above, but takes both values from a
        /// UserProfileParam, not a UserParam, so any other param type fails the cast.
        /// </summary>
        public int Update(IParam iparam)
        {
            var param = (UserProfileParam)iparam;
            var updFields = new Dictionary<string, object> { { "ISLOCK", param.Query.IsLock } };
            var conds = new Dictionary<string, object> { { "USERID", param.Query.UserId } };
            var result = base.Update(updFields, conds);
            return result;
        }

        #endregion

        #region E_USER

        /// <summary>
        /// Filters E_SETUP0 by CATEGORY and PARAM when each is non-empty. If both are empty, the
        /// query returns every row.
        /// </summary>
        public DataTable GetOldParamData(string category, string Param)
        {
            Dictionary<string, object> queryCond = new Dictionary<string, object>();
            DbConnToken.TimeOut = 400;
            var db = DbHelperFactory.Instance(DbConnToken);

            // With "WHERE 1 = 1" in place, each optional filter can be appended as " AND ..."
            // whether or not a filter came before it.
            var sql = @" SELECT * FROM E_SETUP0 WHERE 1 = 1 " + "\n";
            if (!string.IsNullOrEmpty(category))
            {
                sql += " AND CATEGORY = " + DbConnToken.ParamSyntax + "CATEGORY " + "\n";
                queryCond.Add("CATEGORY", category);
            }
            
            if (!string.IsNullOrEmpty(Param))
            {
                sql += " AND [PARAM] = " + DbConnToken.ParamSyntax + "PARAM " + "\n";
                queryCond.Add("PARAM", Param);
            }

            DataTable dt = db.OpenTable(sql, null, queryCond);
            if (dt == null)
            {
                ErrMsg = null;
            }
            return dt;
        }



        /// <summary>
        /// Reads every row of CFG_WORD with no filter and no parameters. WordAdapter maps to the
        /// same table.
        /// </summary>
        public DataTable CommonWorld()
        {

            DbConnToken.TimeOut = 400;
            var db = DbHelperFactory.Instance(DbConnToken);

            var sql = @" SELECT * FROM CFG_WORD" + "\n";
            DataTable dt = db.OpenTable(sql, null, null);
            if (dt == null)
            {
                ErrMsg = null;
            }
            return dt;
        }

        #endregion
    }
}

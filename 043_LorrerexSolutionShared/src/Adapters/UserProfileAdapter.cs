/*
 * Queries USER_ACCESS_PROFILE from a UserProfileParam. A user id filter and an employee number
 * filter are each added only when non-empty, and both can be set together.
 */
using System.Collections.Generic;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.Shared.Interfaces;
using Lorrerex.Solution.Shared.Params;


namespace Lorrerex.Solution.Shared.Adapters
{
    public class UserProfileAdapter:BaseAdapter
    {
        #region constructor

        public UserProfileAdapter(DbPointer dbPointer) : base(dbPointer) { }

        #endregion

        #region common

        public override string TableName
        {
            get { return "USER_ACCESS_PROFILE"; }
        }
        #endregion

        #region implement methods

        public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            UserProfileParam param = (UserProfileParam)iparam;
            if (!string.IsNullOrEmpty(param.Query.UserId))
            {
                conditions.Add("USERID", param.Query.UserId);
                queries.Add("USERID={0}USERID \n");
            }
            if (!string.IsNullOrEmpty(param.Query.EmpNo))
            {
                conditions.Add("EMP_NO", param.Query.EmpNo);
                queries.Add("EMP_NO={0}EMP_NO \n");
            }
        }
        #endregion
    }
}

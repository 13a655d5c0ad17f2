/*
 * Points at the BRIRENEX_APPROVAL table and adds one write, which reassigns an approval row to
 * another employee number.
 */
using System.Collections.Generic;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Shared.Entities;
using Lorrerex.Data.Helpers;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.TimeSheet.Entities;
using Lorrerex.Solution.TimeSheet.Params;

namespace Lorrerex.Solution.TimeSheet.Adapters
{
    public class RouteAdapter : BaseAdapter
    {
        public RouteAdapter(DbPointer dbPointer)
            : base(dbPointer)
        {
        }

        public override string TableName
        {
            get { return "BRIRENEX_APPROVAL"; }
        }

        public int Update(int id, string toSupNo)
        {
            var conditions = new Dictionary<string, object> { { "EMP_NO", toSupNo } };
            // The int id is formatted straight into the SQL, while the new employee number is sent
            // as the EMP_NO parameter. The return value is the affected-row count from
            // ExecuteNonQuery.
            var sqlStr = string.Format("UPDATE {0} SET EMP_NO={1}EMP_NO WHERE ID = {2}; ", TableName, DbConnToken.ParamSyntax, id);

            Dictionary<string, object> dic = new Dictionary<string, object>();
            return DbHelperFactory.Instance(DbConnToken).ExecuteNonQuery(sqlStr, GetDictionary(dic, conditions));
        }
    }
}

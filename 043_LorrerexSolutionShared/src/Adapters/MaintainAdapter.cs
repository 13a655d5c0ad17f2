/*
 * Runs raw SQL and a country lookup against the source that DbConnToken selects, getting a fresh
 * helper from DbHelperFactory on each call.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.Data.Helpers;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.Shared.Params;

namespace Lorrerex.Solution.Shared.Adapters
{
    public class MaintainAdapter : BaseAdapter
    {
        public MaintainAdapter(DbPointer dbPointer)
            : base(dbPointer)
        {
        }

        /// <summary>
        /// SQL Server，直接執行command，回傳null。
        /// ORACLE，回傳ExecuteScalar()的結果
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        public object ExecuteNonQuery(string query)
        {
            IDbHelper iDbHelper = DbHelperFactory.Instance(DbConnToken);
            object result = null;

            // Advantage returns the ExecuteScalar result, and Mssql runs the text directly and
            // returns null. Any other source runs nothing and returns null.
            switch ((DbSourceType)DbConnToken.DbSource)
            {
                case DbSourceType.Advantage:
                    result = iDbHelper.ExecuteScalar(query, null);
                    break;
                case DbSourceType.Mssql:
                    iDbHelper.ExecuteDirectSqlNonQuery(query);
                    break;
            }
            return result;
        }

        public DataTable GetCountry(string country)
        {
            IDbHelper iDbHelper = DbHelperFactory.Instance(DbConnToken);
            // The country is uppercased and compared with UPPER(COUNTRY), so the lookup ignores
            // case. A null country throws NullReferenceException at ToUpper.
            Dictionary<string, object> conditions = new Dictionary<string, object> {{"COUNTRY", country.ToUpper()}};
            string sql = "SELECT * FROM COMPANIES_COUNTRIES WHERE UPPER(COUNTRY) = " + DbConnToken.ParamSyntax + "COUNTRY";
            DataTable dt = iDbHelper.OpenTable(sql, null, conditions);
            if (dt == null)
                ErrMsg = null;
            return dt;
        }

    }

}

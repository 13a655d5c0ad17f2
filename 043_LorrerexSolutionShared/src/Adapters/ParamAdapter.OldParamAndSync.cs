/*
 * Adds two direct-SQL operations to ParamAdapter. The first reads E_SETUP0 rows with optional
 * category and substring filters. The second copies module on/off values from CFG_PARAM into the
 * MODULE table.
 */
using Lorrerex.Shared.Items;
using Lorrerex.Shared.Interfaces;
using System.Collections.Generic;
using System.Data;
using Lorrerex.Data.Helpers;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Misc;
using System.Data.SqlClient;
using System.Linq;
using Lorrerex.Shared;
using System.Data.OleDb;

namespace Lorrerex.Solution.Shared.Adapters
{
    public partial class ParamAdapter : BaseAdapter
    {
        public DataTable GetOldParamData(string category, string likeParam)
        {
            Dictionary<string, object> conditions = new Dictionary<string, object>();

            // The longer timeout is set on the token before a helper is obtained from it.
            DbConnToken.TimeOut = 400;
            IDbHelper helper = DbHelperFactory.Instance(DbConnToken);
            // "WHERE 1 = 1" lets each optional filter be appended with a leading AND, whether or
            // not an earlier filter was added.
            string cm = " SELECT * FROM E_SETUP0 WHERE 1 = 1 \n";
            if (!string.IsNullOrEmpty(category))
            {
                cm = cm + " AND CATEGORY = " + DbConnToken.ParamSyntax + "CATEGORY \n";
                conditions.Add("CATEGORY", category);
            }
            if (!string.IsNullOrEmpty(likeParam))
            {
                // The value is wrapped in % on the database side, so "AB" matches any PARAM
                // containing AB; the value itself is passed as a parameter.
                cm = cm + " AND [PARAM] LIKE '%' + " + DbConnToken.ParamSyntax + "LIKE_PARAM +'%' \n";
                conditions.Add("LIKE_PARAM", likeParam);
            }
            DataTable ret = helper.OpenTable(cm, null, conditions);
            if (ret == null)
            {
                ErrMsg = null;
            }
            return ret;
        }

        public int Sync()
        {
			// Adds a MODULE row for each CFG_PARAM code under MODULE 'Module' that is not yet
			// present. ISACTIVE is 1 unless VALUE1 differs from 'T'. A NULL VALUE1 makes the
			// comparison unknown, so it falls to the else branch and also gives 1.
			string sql = "insert into MODULE (MODULE_ID, ISACTIVE)\r\n                            select CODE, (case when VALUE1 <> 'T' then 0 else 1 end) \r\n                            from CFG_PARAM where MODULE='Module' and CODE not in \r\n                            (select MODULE_ID from MODULE);";
			// Runs after the insert in the same batch and refreshes ISACTIVE for every matching
			// MODULE row, including rows just inserted.
			sql += "update MODULE\r\n                        set ISACTIVE = (case when VALUE1 <> 'T' then 0 else 1 end)\r\n                        from CFG_PARAM c, MODULE m\r\n                        where c.MODULE='Module' \r\n                        and c.CODE = m.MODULE_ID;";

			if (!string.IsNullOrEmpty(sql))
            {
               
                IDbHelper helper = DbHelperFactory.Instance(this.DbConnToken);
                return helper.ExecuteNonQuery(CommandType.Text, sql);
            }
            return 0;
        }
    }
}

/*
 * Collects SQL text in a public list and runs it as one batch. Callers add statements with
 * Collect, then call Execute, and use Clear to empty the pool. Execute does not empty the pool
 * itself, so calling it again reruns the same statements.
 */
using System.Collections.Generic;
using System.Data;
using System.Text;
using Lorrerex.Data.Helpers;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.Shared.Handlers
{
    public class DbPoolHandler : BaseHandler

    {
        public DbPoolHandler(CredentialToken credentialToken) : base(credentialToken) { }

        public List<string> Pool = new List<string>();

        /// <summary>
        /// Clear all sql in pool
        /// </summary>
        public void Clear(string sql)
        {
            Pool.Clear();
        }

        /// <summary>
        /// Stores the result of obj.ToString() as one statement.
        /// </summary>
        public void Collect(object obj)
        {
            string sql = obj.ToString();
            Pool.Add(sql);
        }

        /// <summary>
        /// perform execution of collect sql inside pool
        /// </summary>
        public int Execute()
        {
            // Each statement gets a trailing semicolon if it lacks one, so ["A", "B;"] becomes
            // "A;B;".
            StringBuilder sql = new StringBuilder();
            foreach (string s in Pool)
            {
                string seg = s;
                if (!seg.EndsWith(";"))
                    seg += ";";

                sql.Append(seg);
            }

            string sqlExec = sql.ToString();

            // An empty pool returns 0 without creating a helper. Otherwise a single
            // ExecuteNonQuery runs the whole batch, with no parameters, through a DbHelperFactory
            // helper built from DbConnToken.
            if (!string.IsNullOrEmpty(sqlExec))
            {
                IDbHelper dbHelper = DbHelperFactory.Instance(this.DbConnToken);
                int ret = dbHelper.ExecuteNonQuery(CommandType.Text, sqlExec, (Dictionary<string, object>)null);
                return ret;
            }
            else
                return 0;
        }
    }
}

/*
 * Reads and writes INTPASS rows, where the ID column holds the employee number and PASSWORD holds
 * the password. Open builds a parameterized select of ID, PASSWORD and COMPANY, optionally
 * filtered by employee number. Insert, Update and Delete build column dictionaries and hand them
 * to the BaseAdapter Do* methods, returning the count those methods give.
 */
using Lorrerex.Engine.Shared.Class;
using Lorrerex.eSolution.Class;
using Lorrerex.DbUtil;
using Lorrerex.DbUtil.DbHelpers;
using System.Collections.Generic;
using IntPassItem = Lorrerex.Engine.Shared.Class.IntPassItem;

namespace Lorrerex.Engine.Shared.Adapter
{
    public partial class IntPassAdapter : BaseAdapter
    {
        public enum Field
        {
            Default
        }

        public enum OrderBy
        {
            Param = 0
        }

        /// <summary>
        /// As a struct, default(Query) leaves Id and nId at 0 and EmpNo null. Open checks EmpNo
        /// with IsNullOrEmpty, so null adds no filter.
        /// </summary>
        public struct Query
        {
            public int Id;
            public int nId;
            public string EmpNo;
        }
        public class Parameter
        {
            public IntPassAdapter.Field Field;
            public IntPassAdapter.GroupBy GroupBy;
            public IntPassAdapter.OrderBy OrderBy;
            public IntPassAdapter.Query Query = default(IntPassAdapter.Query);
        }

        public override string TableName
        {
            get { return "INTPASS"; }
        }

        public IntPassAdapter(DbPointer dbPointer)
            : base(dbPointer)
        {
        }

        /// <summary>
        /// Matches the ID column against Query.EmpNo. Without EmpNo, every row is returned, ordered
        /// by ID.
        /// </summary>
        public System.Data.DataTable Open(string sTableName, IntPassAdapter.Parameter prmIntPass)
        {
            Dictionary<string, object> Params = new Dictionary<string, object>();
            string SQLWhere = string.Empty;
            if (!string.IsNullOrEmpty(prmIntPass.Query.EmpNo))
            {
                Params.Add("ID", prmIntPass.Query.EmpNo);
                SQLWhere += (SQLWhere.Length > 0) ? " and " : " where ";
                SQLWhere += " ID=" + DbConnToken.ParamSyntax + "ID";
            }

            string SQLOrderBy = "order by ID asc";

            string SQLCmd = "select ID,PASSWORD,COMPANY from {0} {1} {2}";
            // The format arguments follow the placeholder order: table, where, order by.
            SQLCmd = string.Format(SQLCmd, TableName, SQLWhere, SQLOrderBy);

            IDbHelper dbh = Lorrerex.DbUtil.DbHelpers.DbHelperFactory.Instance(this.DbConnToken);
            System.Data.DataTable dt = dbh.OpenTable(SQLCmd, sTableName, Params);

            if (dt == null)
            {
                ErrMsg = null;
            }
            return dt;
        }

        /// <summary>
        /// Writes only ID and PASSWORD; COMPANY, which Open reads, is not written here.
        /// </summary>
        public int Insert(Lorrerex.Engine.Shared.Class.IntPassItem itmPassword)
        {
            Dictionary<string, object> dict = new Dictionary<string, object>() 
            {
                {"ID", itmPassword.Id},
                {"PASSWORD", itmPassword.Password}
            };
            int retValue = this.DoInsert(dict);

            if (retValue <= 0)
            {
                ErrMsg = null;
            }
            return retValue;
        }


        /// <summary>
        /// Changes only PASSWORD, on the row whose ID equals itmPass.Id.
        /// </summary>
        public int Update(IntPassItem itmPass)
        {
            Dictionary<string, object> dict = new Dictionary<string, object>() 
            {
                {"PASSWORD", itmPass.Password}
            };
            Dictionary<string, object> dictCond = new Dictionary<string, object>() 
            {
                {"ID", itmPass.Id}
            };

            int retValue = this.DoUpdate(dict, dictCond);
            if (retValue <= 0)
            {
                ErrMsg = null;
            }
            return retValue;
        }

        /// <summary>
        /// The employee number is matched against ID, the same key that Open filters on.
        /// </summary>
        public int Delete(string sEmpNo)
        {
            Dictionary<string, object> dict = new Dictionary<string, object>() 
            {
                {"ID", sEmpNo}
            };

            int retValue = this.DoDelete(dict);
            if (retValue <= 0)
            {
                ErrMsg = null;
            }
            return retValue;
        }
    }
}

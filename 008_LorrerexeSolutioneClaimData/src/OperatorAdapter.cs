using Lorrerex.DbUtil;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.Adapter;
using Lorrerex.eSolution.eClaim.Core;


namespace Lorrerex.eSolution.eClaim.Data
{
    /// <summary>
    /// Seeds the comparison operators ('OP') and the logical operators ('RL') into CODE.
    /// </summary>
    public class OperatorAdapter : BaseAdapter
    {
        #region Data Structure

        public class Query
        {

        }

        public class Parameter
        {
            public Field Field;                      // A comma separated list of fields you wish returned, defaults to all fields in table 
            public GroupBy GroupBy;                  // A comma separated list of fields on which to group the results, defaults to the primary key 
            public OrderBy OrderBy;                  // A comma separated tlist of fields you wish to sort on 
            new public Query Query = new Query();
        }
        #endregion

        #region Members
        private string sWhere;
        #endregion
        #region Methods

        /// <summary>
        /// Each call inserts all five rows again; nothing here checks whether they already exist.
        /// </summary>
        public bool InsertOperator(ref DbConnect dbConn)
        {
            string StrSql = @"INSERT INTO CODE (CODE,CATEGORY,[DESC]) VALUES('<','OP','<');
                            INSERT INTO CODE (CODE,CATEGORY,[DESC]) VALUES('<>','OP','<>');
                            INSERT INTO CODE (CODE,CATEGORY,[DESC]) VALUES('=','OP','=');
                            INSERT INTO CODE (CODE,CATEGORY,[DESC]) VALUES('>','OP','>');
                            INSERT INTO CODE (CODE,CATEGORY,[DESC]) VALUES('IN','OP','IN');";

            return dbConn.ExecuteNonQuery(StrSql,false );

        }

        /// <summary>
        /// Inserts the AND and OR rows; like InsertOperator, repeated calls add duplicate rows.
        /// </summary>
        public bool InsertRLOperator(ref DbConnect dbConn)
        {
            string StrSql = @"INSERT INTO CODE (CODE,CATEGORY,[DESC]) VALUES('AND','RL','AND');
                            INSERT INTO CODE (CODE,CATEGORY,[DESC]) VALUES('OR','RL','OR');";

            return dbConn.ExecuteNonQuery(StrSql, false);

        }
        #endregion
    }
}

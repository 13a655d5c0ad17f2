/*
 * Reads the RTABLE rows whose DATABASE1 is 'EMPLOYEE', giving heading, field and type, as
 * RTableItem objects ordered by heading. Returns null when the query fails or finds nothing.
 */
using System.Collections.Generic;
using Lorrerex.eSolution.Adapter;
using Lorrerex.DbUtil;
using System.Data;
using Lorrerex.eSolution.eClaim.Core;

namespace Lorrerex.eSolution.eClaim.Data
{
    public class RTableAdapter : BaseAdapter
    {
        private const string TableName = "RTABLE";

        #region SELECT

        /// <summary>
        /// The DATABASE1 filter is fixed in the SQL, so no parameter dictionary is passed to
        /// OpenTable.
        /// </summary>
        public IEnumerable<RTableItem> Open(ref DbConnect dbConn)
        {
            string sSql = @"SELECT HEADING,DATABASE1,FIELD,TYPE1 FROM RTABLE WHERE (DATABASE1='EMPLOYEE') ORDER BY HEADING ";

            if (!dbConn.OpenTable(sSql, false, "dtRTable"))
            {
                return null;
            }

            DataTable tableRTable = dbConn.dbDataSet.Tables["dtRTable"];
            if (tableRTable != null && tableRTable.Rows.Count > 0)
            {
                return tableRTable.ToCollection<RTableItem>();
            }
            return null;
        }

        #endregion

        #region Parameter Class

        public class Parameter
        {
            public Query Query = new Query();
            public Field Field;
            public GroupBy GroupBy;
            public OrderBy OrderBy;
        }

        public class Query
        {
        }
        #endregion
    }
}

/*
 * Reads and seeds the EMAILEVENTALERT lookup table of event ids and names, working through a
 * DbConnect passed by reference. GetEmailEventAlertItem loads the rows into the connection's
 * DataSet as "dtEmailEventAlert" and maps them to EmailAlertEventItem objects. Insert adds two
 * fixed event names in one command.
 */
using System.Collections.Generic;
using Lorrerex.eSolution.Adapter;
using Lorrerex.DbUtil;
using System.Data;
using Lorrerex.eSolution.eClaim.Core;

namespace Lorrerex.eSolution.eClaim.Data
{
    public class EmailAlertEventsAdapter: BaseAdapter
    {
        public class Query
        {
            #region query fields

            public int EmailHeaderId;
            public string EmailHeaderName;
            public string EmailHeaderTitle;

            #endregion
        }

        /// <summary>
        /// Parameter groups a Field, a GroupBy and an OrderBy with a Query, which starts as an
        /// empty instance rather than null.
        /// </summary>
        public class Parameter
        {
            public Field Field;
            public GroupBy GroupBy;
            public OrderBy OrderBy;
            public Query Query = new Query();
        }

        /// <summary>
        /// GetEmailEventAlertItem
        /// </summary>
        /// <param name="dbConn"></param>
        /// <returns></returns>
        public IEnumerable<EmailAlertEventItem> GetEmailEventAlertItem(ref DbConnect dbConn)
        {
            // Null comes back both when OpenTable fails and when the table has no rows, so a
            // caller cannot tell the two apart.
            if (!dbConn.OpenTable("SELECT EVENT_ID,EVENT_NAME FROM EMAILEVENTALERT ", false, "dtEmailEventAlert")) return null;

            DataTable dtResult = dbConn.dbDataSet.Tables["dtEmailEventAlert"];
            if (dtResult != null && dtResult.Rows.Count > 0)
            {
                return dtResult.ToCollection<EmailAlertEventItem>();
            }
            return null;
        }

        /// <summary>
        /// Insert
        /// </summary>
        /// <param name="dbConn"></param>
        /// <returns></returns>
        public bool Insert(ref DbConnect dbConn)
        {
            // The two INSERT statements run as one command text joined by a semicolon. No existing
            // rows are checked, so a second call adds both names again.
            string sQuery = "INSERT INTO EMAILEVENTALERT (EVENT_NAME) VALUES ('On Approved'); \r\n"
                            + "INSERT INTO EMAILEVENTALERT (EVENT_NAME) VALUES ('On Rejected');";

            return dbConn.ExecuteNonQuery(sQuery, false);
        }
    }
}

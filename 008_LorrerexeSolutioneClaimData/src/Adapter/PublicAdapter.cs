/*
 * Reads public holiday rows from the PUBLIC table through the caller's DbConnect, optionally
 * narrowed to one date, and maps them to PublicItem objects. The filter comes from
 * Parameter.Query. Rows are loaded into the connection's "dtPublicHoliday" table before
 * conversion. On failure the connection's error text is copied into ErrMsg and null is returned.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.WebUtil;
using Lorrerex.Misc;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.Adapter;
using Lorrerex.eSolution.eClaim.Core.DataObject;

namespace Lorrerex.eSolution.eClaim.Data.Adapter
{
    public class PublicAdapter : BaseAdapter
    {
        public class Query
        {
            public int Id;
            public DateTime Date;
        }

        public class Parameter
        {
            public Field Field;
            public GroupBy GroupBy;
            public OrderBy OrderBy;
            public Query Query = new Query();
        }

        public IEnumerable<PublicItem> GetPublicHoliday(ref DbConnect dbConn, Parameter prmDiem)
        {


            // FOR CHECK WHETHER HOLIDAY OR NOT 
            Dictionary<string, object> sqlParam = new Dictionary<string, object>();
            string Sql = @"SELECT *
                            FROM [PUBLIC] ";
            // A Date left at DateTime.MinValue means no filter, so every row comes back.
            if (prmDiem.Query.Date != DateTime.MinValue)
            {
                sqlParam.Add("DATE", prmDiem.Query.Date);
                // The date is bound as a named parameter using the connection's own prefix syntax.
                Sql += " WHERE DATE = " + dbConn.ParamSyntax + "DATE";
            }
            if (sqlParam.Count > 0)
            {
                if (!dbConn.OpenTable(Sql, false, "dtPublicHoliday", sqlParam))
                {
                    base.ErrMsg = dbConn.ErrMsg;
                    return null;
                }
            }
            else
            {
                if (!dbConn.OpenTable(Sql, false, "dtPublicHoliday"))
                {
                    base.ErrMsg = dbConn.ErrMsg;
                    return null;
                }
            }
            
            DataTable dt = dbConn.dbDataSet.Tables["dtPublicHoliday"]; 
            
            if (dt != null && dt.Rows.Count > 0)
            {
                return dt.ToCollection<PublicItem>(false, true, false);
            }
            // An empty result also returns null, the same as a failed query.
            return null;
        }
    }
}

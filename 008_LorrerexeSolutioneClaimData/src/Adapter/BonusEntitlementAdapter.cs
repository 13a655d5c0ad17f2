/*
 * Reads and writes BONUS_ENTITLEMENT rows through a DbConnect the caller supplies. Get turns a
 * Parameter into one select statement: Field chooses the columns and OrderBy the sort, no filter
 * conditions are given, and the result is read from dbConn.dbDataSet under the name "dtBonusEnt".
 * Insert, Update and Delete bind named parameters whose placeholders are dbConn.ParamSyntax plus
 * the htPrm key. On failure they copy dbConn.ErrMsg into ErrMsg and return false, and Update and
 * Delete also pass an audit array.
 */
using System.Collections.Generic;
using System.Data;

using Lorrerex.DbUtil;
using Lorrerex.eSolution.Adapter;

// Additional using files
using Lorrerex.eSolution.eClaim.Core;
using Lorrerex.eSolution.eClaim.Core.DataObject;

namespace Lorrerex.eSolution.eClaim.Data.Adapter
{
    public class BonusEntitlementAdapter : BaseAdapter
    {
        /// <summary>
        /// Only Get reads TableName; Insert, Update and Delete write the literal BONUS_ENTITLEMENT,
        /// so changing this value does not redirect them.
        /// </summary>
        private string _tableName = "BONUS_ENTITLEMENT";
        public string TableName
        {
            get { return _tableName; }
            set { _tableName = value; }
        }

        public class Query
        {
        }

        public enum Field
        {
            Basic,
            Id
        }

        /// <summary>
        /// A new Parameter has Field 0, which is Basic, and OrderBy 0, which matches no OrderBy
        /// member, so Get selects ID,SERVICE_LENGTH,BONUS ordered by ID.
        /// </summary>
        public class Parameter
        {
            public Field Field;
            public GroupBy GroupBy;
            public OrderBy OrderBy;
            public Query Query = new Query();
        }

        /// <summary>
        /// ServiceLength starts at 1, so the unset value 0 falls through to ordering by ID; Get has
        /// no case for Asc (2), so it gives order by ID as well.
        /// </summary>
        public enum OrderBy
        {
            ServiceLength = 1,
            Asc
        }

        public DataTable Get(ref DbConnect dbConn, Parameter prm)
        {
            string selectFields = "*", whereClause = string.Empty;
            Dictionary<string, object> htPrm = new Dictionary<string, object>();
            List<string> lQuery = new List<string>();

            switch (prm.Field)
            {
                case Field.Basic:
                    selectFields = "ID,SERVICE_LENGTH,BONUS \n";
                    break;
            }

            string sSQL, orderBy = "order by ID \n";

            switch (prm.OrderBy)
            {
                case OrderBy.ServiceLength:
                    orderBy = "order by SERVICE_LENGTH \n";
                    break;
            }

            // For Field.Basic with OrderBy.ServiceLength this yields select
            // ID,SERVICE_LENGTH,BONUS from BONUS_ENTITLEMENT, then JoinQuery's text for an empty
            // list, an empty where clause and order by SERVICE_LENGTH.
            sSQL = string.Format("select {0} from {1} {2} {3} {4}", selectFields, TableName, AdapterHelper.JoinQuery(ref dbConn, lQuery, ""), whereClause, orderBy);

            // On failure this returns null and leaves ErrMsg unchanged, unlike the write methods.
            if (dbConn.OpenTable(sSQL, false, "dtBonusEnt", htPrm) == false)
                return null;
            else
                return dbConn.dbDataSet.Tables["dtBonusEnt"];
        }

        public bool Insert(ref DbConnect dbConn, BonusEntitlementItem item)
        {
            Dictionary<string, object> htPrm = new Dictionary<string, object>() {
                {"SERVICE_LENGTH",item.ServiceLength},
                {"BONUS",item.Bonus}
            };

            // Each placeholder is ParamSyntax followed by an htPrm key, so keys and statement text
            // must change together; ID is not supplied.
            string sSQL = "insert into " + "BONUS_ENTITLEMENT" + " " +
                         "(SERVICE_LENGTH,BONUS) values (" + dbConn.ParamSyntax + "SERVICE_LENGTH," + dbConn.ParamSyntax + "BONUS)";

            if (dbConn.ExecuteNonQuery(sSQL, false, htPrm) == false)
            {
                ErrMsg = dbConn.ErrMsg;
                return false;
            }
            else
                return true;
        }

        public bool Update(ref DbConnect dbConn, BonusEntitlementItem item)
        {
            Dictionary<string, object> htPrm = new Dictionary<string, object>() {   
                {"ID",item.Id},
                {"SERVICE_LENGTH",item.ServiceLength},
                {"BONUS",item.Bonus}
            };

            // The comma between the two assignments sits inside the literal
            // "SERVICE_LENGTH,BONUS", giving SERVICE_LENGTH = ...SERVICE_LENGTH,BONUS = ...BONUS
            // where ID = ...ID.
            string sSQL = "update " + "BONUS_ENTITLEMENT" + " set " +
                        "SERVICE_LENGTH" + " = " + dbConn.ParamSyntax + "SERVICE_LENGTH,BONUS" + " = " + dbConn.ParamSyntax + "BONUS" + " " +
                            "where " + "ID"  + " = " + dbConn.ParamSyntax + "ID ";

            object[] aAudit = new object[] { true, item, "Update Bonus Entitlement" };

            if (dbConn.ExecuteNonQuery(sSQL, false, htPrm, aAudit) == false)
            {
                ErrMsg = dbConn.ErrMsg;
                return false;
            }
            else
                return true;
        }

        public bool Delete(ref DbConnect dbConn, int id)
        {
            Dictionary<string, object> htPrm = new Dictionary<string, object>() { {
                "ID",id
            }};

            string sSQL = "delete from " + "BONUS_ENTITLEMENT" + " where " + "ID" + " = " + dbConn.ParamSyntax + "ID";

            // The audit array gets a new BonusEntitlementItem, not one loaded for the given id.
            BonusEntitlementItem item = new BonusEntitlementItem();
            object[] aAudit = new object[] { true, item, "Delete Bonus Entitlement" };
            if (dbConn.ExecuteNonQuery(sSQL, false, htPrm, aAudit) == false)
            {
                ErrMsg = dbConn.ErrMsg;
                return false;
            }
            else
                return true;
        }
    }
}

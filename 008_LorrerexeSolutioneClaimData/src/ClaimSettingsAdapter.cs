/*
 * Reads and edits claim types, which are stored as CATEGORY 'MED' rows of the CODE table, and
 * builds the fixed choice lists for year method and process method. Each list builder fills a
 * TsList of MethodTableItem, turns it into a DataTable by assignment, and renames the first two
 * columns to ID and NAME. Update and Delete each run a single statement by row ID, and copy
 * dbConn.ErrMsg into ErrMsg when they fail.
 */
using System;
using System.Collections.Generic;
using Lorrerex.eSolution.Adapter;
using Lorrerex.DbUtil;
using System.Data;
using Lorrerex.eSolution.eClaim.Core;

namespace Lorrerex.eSolution.eClaim.Data
{
    public class ClaimSettingsAdapter : BaseAdapter
    {
        #region QUERY
        public class Query
        {
        }
        #endregion
        #region PARAMETERS
        public class Parameter
        {
            public Query Query = new Query();

            public Field Field;
            public GroupBy GroupBy;
            public OrderBy OrderBy;
        }
        #endregion

        #region GET DATA
        /// <summary>
        /// Get Medical Table
        /// </summary>
        public DataTable GetMedTable(ref DbConnect dbConn)
        {
            // DESC is bracketed because it is an SQL keyword. Rows sort by code, then description,
            // then flow group. Returns null with ErrMsg set on failure.
            string sql = @"SELECT ID,CODE,[DESC],TEMPLATE_FILE,CATEGORY,FLOW_GROUP,ALLOW_CODE,N2CLAIM,N3CLAIM,
                                  CCEMP,APYMSG,METHOD,PROCESS_METHOD 
                                  FROM CODE WHERE CATEGORY = 'MED' 
                                  ORDER BY CODE, [DESC],FLOW_GROUP";

            if (!dbConn.OpenTable(sql, false, "dtMedTable"))
            {
                this.ErrMsg = dbConn.ErrMsg;
                return null;
            }
            return dbConn.dbDataSet.Tables["dtMedTable"];
        }

        public DataTable GetClaimType(ref DbConnect dbConn, string sFlowGroup)
        {
            // A null or empty flow group returns null with no query and no ErrMsg, the same result
            // as a failed read. A flow group made only of spaces passes this check and is trimmed
            // to empty.
            if (!string.IsNullOrEmpty(sFlowGroup))
            {
                Dictionary<string, object> dict = new Dictionary<string, object>();
                dict.Add("FLOW_GROUP", sFlowGroup.Trim());
                string sql = @"SELECT ID,CODE,[DESC]
                                FROM CODE 
                                WHERE CATEGORY = 'MED' AND FLOW_GROUP = " + dbConn.ParamSyntax + @"FLOW_GROUP
                                ORDER BY CODE, [DESC],FLOW_GROUP";

                if (!dbConn.OpenTable(sql, false, "dtClaimType", dict))
                {
                    this.ErrMsg = dbConn.ErrMsg;
                    return null;
                }
                return dbConn.dbDataSet.Tables["dtClaimType"];
            }

            return null;
        }

        public DataTable GetMethodTable()
        {
            // The leading empty entry gives the list a blank choice. In each item, the first value
            // ends up in the ID column and the second in the NAME column.
            TsList<MethodTableItem> tsMethod = new TsList<MethodTableItem>() 
            { 
                new MethodTableItem("", ""),
                new MethodTableItem("C", "Calendar Year"),
                new MethodTableItem("F", "Financial Year"),
            };

            // This assignment relies on a conversion from TsList to DataTable, and the renames
            // below need that table to have at least two columns.
            DataTable dt = tsMethod;

            dt.Columns[0].ColumnName = "ID";
            dt.Columns[1].ColumnName = "NAME";

            return dt;
        }

        public DataTable GetProcessMethodTable()
        {
            TsList<MethodTableItem> tsMethod = new TsList<MethodTableItem>() 
            { 
                new MethodTableItem("", ""),
                new MethodTableItem("Default", "Default"),
                new MethodTableItem("default_travel", "Default Travel"),
            };

            // The SAP BAPI entry is added only when EClaimSession.SapConn is true.
            if (EClaimSession.SapConn)
                tsMethod.Add(new MethodTableItem("sap_bapi", "SAP BAPI"));

            DataTable dt = tsMethod;

            dt.Columns[0].ColumnName = "ID";
            dt.Columns[1].ColumnName = "NAME";

            return dt;
        }

        #endregion

        #region UPDATE
        /// <summary>
        /// Changes only FLOW_GROUP, METHOD and PROCESS_METHOD of the row with the item's Id; CODE
        /// and DESC are left as they are.
        /// </summary>
        public bool Update(ref DbConnect dbConn, ClaimSettingItem itmClaimSetting)
        {
            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict.Add("FLOW_GROUP", itmClaimSetting.Flow_Group);
            dict.Add("METHOD", itmClaimSetting.Method);
            dict.Add("PROCESS_METHOD", itmClaimSetting.Process_Method);
            dict.Add("ID", itmClaimSetting.Id);

            string sql = "update CODE set FLOW_GROUP = " + dbConn.ParamSyntax + "FLOW_GROUP," +
                         @"METHOD = " + dbConn.ParamSyntax + "METHOD ," +
                         @"PROCESS_METHOD = " + dbConn.ParamSyntax + "PROCESS_METHOD " +
                         @"where ID = " + dbConn.ParamSyntax + @"ID";

            if (!dbConn.ExecuteNonQuery(sql, false, dict,true,  itmClaimSetting, "Update Claim Setting"))
            {
                this.ErrMsg = dbConn.ErrMsg;
                return false;
            }
            return true;
        }
        #endregion

        #region DELETE
        public bool Delete(ref DbConnect dbConn, int id)
        {
            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict.Add("ID", id);

            string sql = "DELETE FROM CODE WHERE ID = " + dbConn.ParamSyntax + "ID";

            // A blank ClaimSettingItem fills the item argument, since only the id is known here.
            if (!dbConn.ExecuteNonQuery(sql, false, dict,true, new ClaimSettingItem(), "Delete Claim Setting"))
            {
                this.ErrMsg = dbConn.ErrMsg;
                return false;
            }
            return true;
        }
        #endregion
    }
}

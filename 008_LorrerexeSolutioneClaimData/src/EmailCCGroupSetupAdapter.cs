/*
 * Maintains CC email groups in CLM_EMAIL_CC_GROUP, where each group is keyed by CC_EMAIL_GROUP_ID
 * and carries a name. When a group is removed, its rows in the detail table CLM_EMAIL_CC_DETAIL
 * are removed with it. GetEmailCcGroup returns mapped EmailCCGroupItem rows filtered by id and
 * group id, while GetCcGroup returns a raw DataTable of distinct names and ids. Inserts, renames
 * and deletes bind values through the connection's ParamSyntax prefix and report the success flag
 * from ExecuteNonQuery. GetEmailCcGroup writes its filter into the instance field sWhere, so one
 * adapter instance must not run it on two threads at once.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.eClaim.Core;

namespace Lorrerex.eSolution.eClaim.Data
{
    public class EmailCCGroupSetupAdapter : eSolution.Adapter.BaseAdapter
    {
        #region Types
        public struct Query
        {
            public int Id;
            public int GroupId;
            public string GroupName;
            public string GroupDesc;
        }
        public class Parameter
        {
            public Field Field;
            public GroupBy GroupBy;
            public OrderBy OrderBy;
            public Query Query = new Query();
        }
        /// <summary>
        /// Because it is nested, this enum is what OrderBy means inside the class, so
        /// Parameter.OrderBy has this type rather than any OrderBy declared outside.
        /// </summary>
        public enum OrderBy
        {
            EmailHeaderName,
            EmailHeaderId
        }
        #endregion

        #region "Local Variables"
        /// <summary>
        /// Cleared at the start of GetEmailCcGroup, so it holds only the WHERE text of the latest
        /// call.
        /// </summary>
        private string sWhere;
        private const string sTableName = "CLM_EMAIL_CC_GROUP";
        private const string sTableDetailName = "CLM_EMAIL_CC_DETAIL";
        #endregion

        #region "GET Methods"
        /// <summary>
        /// Get Cc Email Group Setup
        /// </summary>
        /// <param name="dbConn"></param>
        /// <param name="sId"></param>
        /// <param name="sGroupId"></param>
        /// <returns></returns>
        public IEnumerable<EmailCCGroupItem> GetEmailCcGroup(ref DbConnect dbConn, string sId, string sGroupId)
        {
            // Both arguments must be non-null, since Trim is called on them before the emptiness
            // check.
            Dictionary<string, object> dctParams = new Dictionary<string, object>();

            // The table name is written into the SQL directly, and no string.Format is applied in
            // this method.
            String sSql = @"SELECT * FROM CLM_EMAIL_CC_GROUP ";

            sWhere = String.Empty;
            if (!string.IsNullOrEmpty(sId.Trim()))
            {
                dctParams.Add("ID", sId.Trim());
                sWhere += sWhere.Length > 0 ? " and " : " where ";
                sWhere += "ID =" + dbConn.ParamSyntax + "ID ";
            }

            if (!string.IsNullOrEmpty(sGroupId.Trim()))
            {
                // Filters on CC_EMAIL_GROUP_ID, the value that detail rows hold in their
                // CC_GROUP_ID column (see Delete).
                dctParams.Add("CC_EMAIL_GROUP_ID", sGroupId.Trim());
                sWhere += sWhere.Length > 0 ? " and " : " where ";
                sWhere += "CC_EMAIL_GROUP_ID =" + dbConn.ParamSyntax + "CC_EMAIL_GROUP_ID ";
            }
            
            // With both arguments blank, sWhere stays empty and every group row is returned.
            sSql += sWhere;

            if (!dbConn.OpenTable(sSql, false, "dtCcGroupItem", dctParams)) { return null; }
            else
            {
                DataTable dt = dbConn.dbDataSet.Tables["dtCcGroupItem"];
                if (dt != null && dt.Rows.Count > 0)
                {
                    return dt.ToCollection<EmailCCGroupItem>();
                }
            }
            // Null covers both a failed query and a query with no matching rows.
            return null;
        }

        /// <summary>
        /// Get all CC Group
        /// </summary>
        /// <param name="dbConn"></param>
        /// <returns></returns>
        public DataTable GetCcGroup(ref DbConnect dbConn)
        {
            // DISTINCT gives one row per name and id pair, with the columns renamed to NAME and
            // ID.
            String sSql = @"SELECT DISTINCT CC_EMAIL_GROUP_NAME AS NAME,CC_EMAIL_GROUP_ID AS ID FROM {0} ";

            sSql = string.Format(sSql, sTableName);

            if (!dbConn.OpenTable(sSql, false, "DtCcGroup")) { return null; }
            // Unlike GetEmailCcGroup, an empty result comes back as an empty DataTable. Null only
            // signals that OpenTable failed.
            return dbConn.dbDataSet.Tables["DtCcGroup"];
        }
        #endregion

        #region "Set Methods"
        /// <summary>
        /// Delete the Cc group
        /// </summary>
        /// <param name="dbConn"></param>
        /// <param name="sGroupId"></param>
        /// <returns></returns>
        public bool Delete(ref DbConnect dbConn, string sGroupId)
        {
            Dictionary<string, object> dctParams = new Dictionary<string, object>
                {
                    { "CC_EMAIL_GROUP_ID", sGroupId },
                };

            // One batch removes the group row, then every detail row whose CC_GROUP_ID equals the
            // same id. Both statements read the single CC_EMAIL_GROUP_ID parameter.
            String sSql = @"DELETE FROM {0} WHERE CC_EMAIL_GROUP_ID = " + dbConn.ParamSyntax + "CC_EMAIL_GROUP_ID;"+
                          @"DELETE FROM {1} WHERE CC_GROUP_ID = " + dbConn.ParamSyntax + "CC_EMAIL_GROUP_ID;";

            sSql = string.Format(sSql, sTableName, sTableDetailName);

            return dbConn.ExecuteNonQuery(sSql, false, dctParams);
        }

        /// <summary>
        /// Insert new cc group setup
        /// </summary>
        /// <param name="dbConn"></param>
        /// <param name="sGroupName"></param>
        /// <param name="sGroupId"></param>
        /// <returns></returns>
        public bool Insert(ref DbConnect dbConn, string sGroupName, string sGroupId)
        {
            // Both the group id and the name come from the caller. No check for an existing id is
            // made here.
            Dictionary<string, object> dctParams = new Dictionary<string, object>
                {
                    { "CC_EMAIL_GROUP_ID", sGroupId },
                    { "CC_EMAIL_GROUP_NAME", sGroupName }
                };

            String sSql = @"INSERT INTO {0}(CC_EMAIL_GROUP_ID,CC_EMAIL_GROUP_NAME)  
                            VALUES(" + dbConn.ParamSyntax + "CC_EMAIL_GROUP_ID," + dbConn.ParamSyntax + "CC_EMAIL_GROUP_NAME)";

            sSql = string.Format(sSql, sTableName);

            return dbConn.ExecuteNonQuery(sSql, false, dctParams);
        }

        /// <summary>
        /// Update Cc Group
        /// </summary>
        /// <param name="dbConn"></param>
        /// <param name="itmCcGroup"></param>
        /// <returns></returns>
        public bool Update(ref DbConnect dbConn, EmailCCGroupItem itmCcGroup)
        {
            Dictionary<string, object> dctParams = new Dictionary<string, object>
                {
                    { "CC_EMAIL_GROUP_NAME", itmCcGroup.GroupName },
                    { "CC_EMAIL_GROUP_ID", itmCcGroup.Group_Id }
                };

            // Only the name changes, and every row sharing the group id gets it. The id itself
            // cannot be changed through this method.
            String sSql = @"UPDATE {0} 
                           SET CC_EMAIL_GROUP_NAME = " + dbConn.ParamSyntax + "CC_EMAIL_GROUP_NAME" +
                           @" WHERE CC_EMAIL_GROUP_ID = " + dbConn.ParamSyntax + "CC_EMAIL_GROUP_ID";

            sSql = string.Format(sSql, sTableName);

            return dbConn.ExecuteNonQuery(sSql, false, dctParams);
        }
        #endregion
    }
}

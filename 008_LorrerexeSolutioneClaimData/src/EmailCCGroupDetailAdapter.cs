/*
 * Reads and writes rows of CLM_EMAIL_CC_DETAIL, which tie an employee number and a CC email
 * address to a CC group id. Every method takes the caller's DbConnect by reference. It builds SQL
 * from the table name and the connection's ParamSyntax prefix, and passes values in a parameter
 * dictionary whose keys match the placeholders. Reads load into the connection's dbDataSet under
 * the name dtCcGroupDetail and map the rows to EmailCCGroupDetailItem. Writes return the bool from
 * ExecuteNonQuery. A row is first created by Insert holding only its group id, and Update fills in
 * its other columns later by ID.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.eClaim.Core;

namespace Lorrerex.eSolution.eClaim.Data
{
    public class EmailCCGroupDetailAdapter : eSolution.Adapter.BaseAdapter
    {
        #region Types
        public struct Query
        {
            public int Id;
            public int GroupId;
            public string CcEmailAddress;
            public string EmpNo;
        }

        public class Parameter
        {
            public Field Field;
            public GroupBy GroupBy;
            public OrderBy OrderBy;
            public Query Query = new Query();
        }
        #endregion

        #region "Local Variables"
        private string sWhere;
        private const string sTableName = "CLM_EMAIL_CC_DETAIL";
        #endregion

        #region "GET Methods"
        /// <summary>
        /// Get CC Group Detail
        /// </summary>
        /// <param name="dbConn"></param>
        /// <param name="sId"></param>
        /// <param name="sGroupId"></param>
        /// <param name="sEmpNo"></param>
        /// <returns></returns>
        public IEnumerable<EmailCCGroupDetailItem> GetEmailCcGroup(ref DbConnect dbConn, string sId, string sGroupId, string sEmpNo)
        {
            // Each of the three filters is added only when its trimmed text is non-empty. All
            // three arguments must be non-null, because Trim is called before the check and a null
            // would throw NullReferenceException.
            Dictionary<string, object> dctParams = new Dictionary<string, object>();

            String sSql = @"SELECT * FROM {0} ";

            string sWhere = String.Empty;
            if (!string.IsNullOrEmpty(sId.Trim()))
            {
                // The trimmed value is what gets bound, so spaces around the input never reach the
                // database.
                dctParams.Add("ID", sId.Trim());
                // The first filter adds " where " and later ones add " and ". Taking @ as the
                // prefix, sId "5" with sEmpNo "E1" gives: where ID =@ID and EMP_NO =@EMP_NO.
                sWhere += sWhere.Length > 0 ? " and " : " where ";
                sWhere += "ID =" + dbConn.ParamSyntax + "ID ";
            }

            if (!string.IsNullOrEmpty(sGroupId.Trim()))
            {
                dctParams.Add("CC_GROUP_ID", sGroupId.Trim());
                sWhere += sWhere.Length > 0 ? " and " : " where ";
                sWhere += "CC_GROUP_ID =" + dbConn.ParamSyntax + "CC_GROUP_ID ";
            }

            if (!string.IsNullOrEmpty(sEmpNo.Trim()))
            {
                dctParams.Add("EMP_NO", sEmpNo.Trim());
                sWhere += sWhere.Length > 0 ? " and " : " where ";
                sWhere += "EMP_NO =" + dbConn.ParamSyntax + "EMP_NO ";
            }

            // With no filters it falls back to CC_GROUP_ID '0' instead of returning the whole
            // table. The assignment also changes sWhere, which is local to each call.
            sSql += (sWhere.Length > 0) ? sWhere : sWhere += " WHERE CC_GROUP_ID = '0'";

            sSql = string.Format(sSql, sTableName);

            // A failed OpenTable returns null, the same as a query with no matching rows, so
            // callers cannot tell the two apart from the result.
            if (!dbConn.OpenTable(sSql, false, "dtCcGroupDetail", dctParams)) { return null; }
            else
            {
                DataTable dt = dbConn.dbDataSet.Tables["dtCcGroupDetail"];
                if (dt != null && dt.Rows.Count > 0)
                {
                    // ToCollection maps each DataRow to an EmailCCGroupDetailItem. A non-empty
                    // table is the only case that returns a value.
                    return dt.ToCollection<EmailCCGroupDetailItem>();
                }
            }
            return null;
        }

        /// <summary>
        /// get All Cc Group Detail
        /// </summary>
        /// <param name="dbConn"></param>
        /// <returns></returns>
        public IEnumerable<EmailCCGroupDetailItem> GetAllEmailCcGroupDetail(ref DbConnect dbConn)
        {
            // With no filter and no parameters, every row of the table is loaded. An empty table
            // and a failed query both yield null.
            String sSql = @"SELECT * FROM {0} ";

            sSql = string.Format(sSql, sTableName);

            if (!dbConn.OpenTable(sSql, false, "dtCcGroupDetail")) { return null; }
            else
            {
                DataTable dt = dbConn.dbDataSet.Tables["dtCcGroupDetail"];
                if (dt != null && dt.Rows.Count > 0)
                {
                    return dt.ToCollection<EmailCCGroupDetailItem>();
                }
            }
            return null;
        }
        #endregion

        #region "Set Methods"
        /// <summary>
        /// Delete The Cc Group Detail
        /// </summary>
        /// <param name="dbConn"></param>
        /// <param name="sId"></param>
        /// <returns></returns>
        public bool Delete(ref DbConnect dbConn, string sId)
        {
            // sId is bound as given, without the trimming that the read method applies.
            Dictionary<string, object> dctParams = new Dictionary<string, object>
                {
                    { "ID", sId },
                };

            // Removes the rows whose ID matches. The result is the success flag from
            // ExecuteNonQuery, not a count of deleted rows.
            String sSql = @"DELETE FROM {0} WHERE ID = " + dbConn.ParamSyntax + "ID;";

            sSql = string.Format(sSql, sTableName, sTableName);

            return dbConn.ExecuteNonQuery(sSql, false, dctParams);
        }

        /// <summary>
        /// Insert the cc group detail first time (blank)
        /// parameter: 1 string is need for the insert command
        /// </summary>
        /// <param name="dbConn"></param>
        /// <param name="sGroupId"></param>
        /// <returns></returns>
        public bool Insert(ref DbConnect dbConn, string sGroupId)
        {
            // Only CC_GROUP_ID is written, so every other column gets whatever the table supplies
            // for an omitted column. Update later sets EMP_NO and CC_EMAIL_ADDR on this row.
            Dictionary<string, object> dctParams = new Dictionary<string, object>
                {
                    { "CC_GROUP_ID", sGroupId }
                };

            String sSql = @"INSERT INTO {0}(CC_GROUP_ID)  
                            VALUES(" + dbConn.ParamSyntax + "CC_GROUP_ID)";

            sSql = string.Format(sSql, sTableName);

            return dbConn.ExecuteNonQuery(sSql, false, dctParams);
        }

        /// <summary>
        /// Update Cc Group detail
        /// </summary>
        /// <param name="dbConn"></param>
        /// <param name="itmCcGroupDetail"></param>
        /// <returns></returns>
        public bool Update(ref DbConnect dbConn, EmailCCGroupDetailItem itmCcGroupDetail)
        {
            // All three data columns are overwritten together. A caller that changes only the
            // address must still pass the current employee number and group id, and changing
            // GroupId moves the row to another group.
            Dictionary<string, object> dctParams = new Dictionary<string, object>
                {
                    { "EMP_NO", itmCcGroupDetail.Emp_No},
                    { "CC_EMAIL_ADDR", itmCcGroupDetail.CcEmailAddr },
                    { "CC_GROUP_ID", itmCcGroupDetail.GroupId },
                    { "ID", itmCcGroupDetail.ID },
                };

            String sSql = @"UPDATE {0} 
                           SET EMP_NO = " + dbConn.ParamSyntax + "EMP_NO," +
                           @"CC_EMAIL_ADDR = " + dbConn.ParamSyntax + "CC_EMAIL_ADDR," +
                           @"CC_GROUP_ID = " + dbConn.ParamSyntax + "CC_GROUP_ID" +
                           @" WHERE ID = " + dbConn.ParamSyntax + "ID";

            sSql = string.Format(sSql, sTableName);

            return dbConn.ExecuteNonQuery(sSql, false, dctParams);
        }
        #endregion
    }
}

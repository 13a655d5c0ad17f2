/*
 * Manages field groups for each claim code and sub code. ECLAIM_GROUPFIELD holds the groups
 * (GROUP_ID, GROUP_NAME, CLAIM_CODE, SUBCODE), and GROUPFIELD_COLUMN holds their columns, linked
 * to a group by GROUPFIELD_FID equal to GROUP_ID. The readers either join the two tables for one
 * claim code, optionally narrowed by sub code, or list each table alone, and GetControlStatus uses
 * the join to decide whether a column applies to a sub code. The composite methods run their steps
 * in a fixed order: InsertNewGroupFieldColumn inserts a group with no name, finds its id with
 * GetInsertedRecord and then adds a column under it. RemoveGroupFieldColumn and
 * UpdateGroupFieldColumn act on the group first and stop there if that step fails.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Adapter;
using Lorrerex.eSolution.eClaim.Core;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.eClaim.Data;


namespace Lorrerex.eSolution.eClaim.Data
{
    public class GroupFieldAdapter : BaseAdapter
    {
        #region Group Field

        /// <summary>
        /// Query and Parameter carry no query fields here. Parameter only bundles Field, GroupBy
        /// and OrderBy with a non-null Query.
        /// </summary>
        public class Query
        {
        }

        public class Parameter
        {
            public Field Field;
            public GroupBy GroupBy;
            public OrderBy OrderBy;
            public Query Query = new Query();
        }

        /// <summary>
        /// GetControlStatus
        /// </summary>
        /// <param name="sClaimCode"></param>
        /// <param name="sColumnName"></param>
        /// <returns></returns>
        public bool GetControlStatus(ref DbConnect dbConn, string sClaimCode, string sSubClaim, string sColumnName)
        {
            // The check works only on the joined rows for this claim code, which come from the
            // first GetGroupField overload.
            DataTable dt = this.GetGroupField(ref dbConn, sClaimCode);
            // If the lookup fails, finds no rows or sSubClaim is empty, the method skips the check
            // and returns true.
            if (dt != null && dt.Rows.Count > 0 && !string.IsNullOrEmpty(sSubClaim))
            {
                // Example: a column AMOUNT is listed only in a group for sub code "S1". With
                // sSubClaim "S1" the current view has rows and the other view has none, so the
                // result is true. With "S2" it is the reverse, so the result is false. If the
                // column appears under both, or under neither, the method falls through to true.
                DataView dvCurrSubCode = new DataView(dt) { RowFilter = "SUBCODE='" + sSubClaim + "' AND COLUMN_NAME='" + sColumnName + "'" };
                DataView dvOtherSubCode = new DataView(dt) { RowFilter = "SUBCODE<>'" + sSubClaim + "' AND COLUMN_NAME='" + sColumnName + "'" };
                if (dvCurrSubCode.Count > 0 && dvOtherSubCode.Count == 0) return true;
                if (dvCurrSubCode.Count == 0 && dvOtherSubCode.Count > 0) return false;
            }
            return true;
        }

        /// <summary>
        /// GetGroupField
        /// </summary>
        /// <param name="dbConn"></param>
        /// <param name="sClaimCode"></param>
        /// <returns></returns>
        public DataTable GetGroupField(ref DbConnect dbConn, string sClaimCode)
        {
            #region Query

            // The claim code is the only filter, so the result holds every group for that code
            // across all sub codes.
            Dictionary<string, object> dicPars = new Dictionary<string, object>();
            dicPars.Add("CLAIM_CODE", sClaimCode);

            // SELECT * over the join returns the columns of both tables. Column names in the
            // DataTable are therefore whatever the database reports for each table's columns.
            string sQuery = "SELECT * FROM ECLAIM_GROUPFIELD E,GROUPFIELD_COLUMN G ";
            sQuery += " WHERE E.GROUP_ID = G.GROUPFIELD_FID ";
            sQuery += " AND E.CLAIM_CODE = " + dbConn.ParamSyntax + "CLAIM_CODE";
            sQuery += " ORDER BY E.GROUP_NAME";

            #endregion

            // All three GetGroupField overloads load into the same DataSet table name,
            // "dtGroupField". This overload returns null only when OpenTable fails; an empty table
            // is returned as is.
            if (!dbConn.OpenTable(sQuery, false, "dtGroupField", dicPars)) return null;
            return dbConn.dbDataSet.Tables["dtGroupField"];
        }

        /// <summary>
        /// GetGroupField
        /// </summary>
        /// <param name="dbConn"></param>
        /// <param name="sClaimCode"></param>
        /// <returns></returns>
        public DataTable GetGroupField(ref DbConnect dbConn, string sClaimCode, string sSubCode)
        {
            #region Query

            Dictionary<string, object> dicPars = new Dictionary<string, object>();
            dicPars.Add("CLAIM_CODE", sClaimCode);
            dicPars.Add("SUBCODE", sSubCode);

            // EROWID exposes the group's GROUP_ID and GROWID exposes the column row's ID. These
            // are the two ids RemoveGroupFieldColumn takes, one to delete the group and one to
            // delete the column.
            string sQuery = "SELECT E.GROUP_ID AS EROWID,G.ID AS GROWID,E.GROUP_ID,G.GROUPFIELD_FID,E.GROUP_NAME, "
                            + "G.COLUMN_NAME,E.CLAIM_CODE,E.SUBCODE,G.REQUIRED FROM ECLAIM_GROUPFIELD E,GROUPFIELD_COLUMN G "
                            + "WHERE E.GROUP_ID = G.GROUPFIELD_FID  ";
            // Here both the claim code and the sub code must match, unlike the one-code overload,
            // which returns all sub codes.
            sQuery += " AND E.CLAIM_CODE = " + dbConn.ParamSyntax + "CLAIM_CODE AND E.SUBCODE = " + dbConn.ParamSyntax + "SUBCODE ";
            sQuery += " ORDER BY E.GROUP_NAME";

            #endregion

            if (!dbConn.OpenTable(sQuery, false, "dtGroupField", dicPars)) return null;
            return dbConn.dbDataSet.Tables["dtGroupField"];
        }

        /// <summary>
        /// GetGroupField
        /// </summary>
        /// <param name="dbConn"></param>
        /// <returns></returns>
        public IEnumerable<GroupFieldItem> GetGroupField(ref DbConnect dbConn)
        {
            #region Query

            // Groups are listed without their columns. Null means either a failed query or zero
            // rows.
            string sQuery = "SELECT GROUP_ID,GROUP_NAME,CLAIM_CODE,SUBCODE FROM ECLAIM_GROUPFIELD ORDER BY GROUP_ID,CLAIM_CODE,SUBCODE";

            #endregion

            if (!dbConn.OpenTable(sQuery, false, "dtGroupField")) return null;
            DataTable dtResult = dbConn.dbDataSet.Tables["dtGroupField"];
            if (dtResult != null && dtResult.Rows.Count > 0)
            {
                return dtResult.ToCollection<GroupFieldItem>();
            }
            return null;
        }

        /// <summary>
        /// GetGroupFieldColumn
        /// </summary>
        /// <param name="dbConn"></param>
        /// <returns></returns>
        public IEnumerable<GroupFieldColItem> GetGroupFieldColumn(ref DbConnect dbConn)
        {
            #region Query

            // Columns are listed without their groups and are sorted by owning group, then by
            // name. Null means either a failed query or zero rows.
            string sQuery = "SELECT REQUIRED,COLUMN_NAME,GROUPFIELD_FID FROM GROUPFIELD_COLUMN ORDER BY GROUPFIELD_FID,COLUMN_NAME";

            #endregion

            if (!dbConn.OpenTable(sQuery, false, "dtGroupFieldCol")) return null;
            DataTable dtResult = dbConn.dbDataSet.Tables["dtGroupFieldCol"];
            if (dtResult != null && dtResult.Rows.Count > 0)
            {
                return dtResult.ToCollection<GroupFieldColItem>();
            }
            return null;
        }

        /// <summary>
        /// RemoveGroupField
        /// </summary>
        /// <param name="dbConn"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public bool RemoveGroupField(ref DbConnect dbConn, int id)
        {
            #region Query

            Dictionary<string, object> dicPars = new Dictionary<string, object>();
            dicPars.Add("ID", id);

            // Only the group row is deleted, matched on GROUP_ID. Its rows in GROUPFIELD_COLUMN
            // are left for RemoveGroupColumn to delete by their own ID.
            string sQuery = @"DELETE FROM ECLAIM_GROUPFIELD 
                            WHERE GROUP_ID = " + dbConn.ParamSyntax + "ID";

            GroupFieldItem itmGrpField = new GroupFieldItem();
            #endregion

            if (!dbConn.ExecuteNonQuery(sQuery, false, dicPars, true, itmGrpField, "Delete Group Field"))
            {
                base.ErrMsg = dbConn.ErrMsg;
                return false;
            }
            return true;
        }

        /// <summary>
        /// RemoveGroupColumn
        /// </summary>
        /// <param name="dbConn"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public bool RemoveGroupColumn(ref DbConnect dbConn, int id)
        {
            #region Query

            Dictionary<string, object> dicPars = new Dictionary<string, object>();
            dicPars.Add("ID", id);

            // A single column row is deleted by its own ID, not by its group.
            string sQuery = "DELETE FROM GROUPFIELD_COLUMN WHERE ID = " + dbConn.ParamSyntax + "ID";

            GroupFieldColItem itmGrpFieldCol = new GroupFieldColItem();
            #endregion

            if (!dbConn.ExecuteNonQuery(sQuery, false, dicPars, true, itmGrpFieldCol, "Delete Group Field Col"))
            {
                base.ErrMsg = dbConn.ErrMsg;
                return false;
            }
            return true;
        }

        /// <summary>
        /// RemoveGroupFieldColumn
        /// </summary>
        /// <param name="iERowId"></param>
        /// <param name="iGRowId"></param>
        /// <returns></returns>
        public bool RemoveGroupFieldColumn(ref DbConnect dbConn, int iERowId, int iGRowId)
        {
            // The group is deleted first. If the column delete then fails, the group is already
            // gone and the method still returns false, with ErrMsg taken from the column step.
            if (this.RemoveGroupField(ref dbConn, iERowId))
            {
                return this.RemoveGroupColumn(ref dbConn, iGRowId);
            }
            return false;
        }

        /// <summary>
        /// DeleteBasedOnCode
        /// </summary>
        /// <param name="dbConn"></param>
        /// <param name="sCode"></param>
        /// <returns></returns>
        public bool DeleteBasedOnCode(ref DbConnect dbConn, string sCode)
        {
            #region Query

            Dictionary<string, object> dicPars = new Dictionary<string, object>();
            dicPars.Add("CLAIM_CODE", sCode);

            // The column rows are deleted before their groups because the subquery finds their
            // GROUPFIELD_FID through ECLAIM_GROUPFIELD. With the groups removed first, the
            // subquery would match nothing and the columns would remain. Both statements use the
            // same CLAIM_CODE parameter name, which is backed by one dictionary entry.
            string sQuery = "DELETE FROM GROUPFIELD_COLUMN WHERE GROUPFIELD_FID IN (SELECT GROUP_ID FROM ECLAIM_GROUPFIELD WHERE CLAIM_CODE=" + dbConn.ParamSyntax + "CLAIM_CODE);\r\n"
                            + "                            DELETE FROM ECLAIM_GROUPFIELD WHERE CLAIM_CODE=" + dbConn.ParamSyntax + "CLAIM_CODE;";
            #endregion

            if (!dbConn.ExecuteNonQuery(sQuery, false, dicPars))
            {
                base.ErrMsg = dbConn.ErrMsg;
                return false;
            }
            return true;
        }

        /// <summary>
        /// InsertGroupField
        /// </summary>
        /// <param name="dbConn"></param>
        /// <param name="itmGroupField"></param>
        /// <returns></returns>
        public bool InsertGroupField(ref DbConnect dbConn, GroupFieldItem itmGroupField)
        {
            #region Query

            // Only CLAIM_CODE and SUBCODE are supplied, so the new group has no GROUP_NAME.
            // GetInsertedRecord relies on that to find the new row.
            Dictionary<string, object> dicPars = new Dictionary<string, object>();
            dicPars.Add("CLAIM_CODE", itmGroupField.sClaimCode);
            dicPars.Add("SUBCODE", itmGroupField.sSubCode);

            // The column list and the value list are both produced from the same dicPars by the
            // base helper and placed into the insert template.
            string sField = GetCombinedSqlString(dbConn, Operation.Field, dicPars);
            string sValue = GetCombinedSqlString(dbConn, Operation.Value, dicPars);

            string sQuery = @"insert into {0}({1}) values({2})";

            sQuery = string.Format(sQuery, "ECLAIM_GROUPFIELD", sField, sValue);

            #endregion

            if (!dbConn.ExecuteNonQuery(sQuery, false, dicPars, true, itmGroupField, "Insert Group Field"))
            {
                base.ErrMsg = dbConn.ErrMsg;
                return false;
            }

            return true;
        }

        /// <summary>
        /// InsertGroupColumn
        /// </summary>
        /// <param name="dbConn"></param>
        /// <param name="itmGroupFieldCol"></param>
        /// <returns></returns>
        public bool InsertGroupColumn(ref DbConnect dbConn, GroupFieldColItem itmGroupFieldCol)
        {
            #region Query

            Dictionary<string, object> dicPars = new Dictionary<string, object>();
            // Only GROUPFIELD_FID is supplied. COLUMN_NAME and REQUIRED are set later by
            // UpdateGroupColumn.
            dicPars.Add("GROUPFIELD_FID", itmGroupFieldCol.GroupFieldFid);

            string sField = GetCombinedSqlString(dbConn, Operation.Field, dicPars);
            string sValue = GetCombinedSqlString(dbConn, Operation.Value, dicPars);

            string sQuery = @"insert into {0}({1}) values({2})";

            sQuery = string.Format(sQuery, "GROUPFIELD_COLUMN", sField, sValue);

            #endregion

            if (!dbConn.ExecuteNonQuery(sQuery, false, dicPars, true, itmGroupFieldCol, "Insert Group Field Col"))
            {
                base.ErrMsg = dbConn.ErrMsg;
                return false;
            }
            return true;
        }

        public string GetInsertedRecord(ref DbConnect dbConn, string sClaimCode, string sSubCode)
        {
            Dictionary<string, object> dicPars = new Dictionary<string, object>();
            dicPars.Add("CLAIM_CODE", sClaimCode);
            dicPars.Add("SUBCODE", sSubCode);

            // The query picks the unnamed group with the highest GROUP_ID for this claim code and
            // sub code. Example: if groups 7 and 9 both match with empty names, it returns "9". An
            // empty string comes back when ExecuteScalar reports failure.
            string sQuery = "SELECT TOP 1 GROUP_ID FROM ECLAIM_GROUPFIELD WHERE CLAIM_CODE =" + dbConn.ParamSyntax + "CLAIM_CODE AND SUBCODE =" + dbConn.ParamSyntax + "SUBCODE ";
            sQuery += " AND (GROUP_NAME IS NULL OR GROUP_NAME = '') ";
            sQuery += " ORDER BY GROUP_ID DESC";

            string sReturn = string.Empty;
            return dbConn.ExecuteScalar(sQuery, false, ref sReturn, dicPars) ? sReturn : "";
        }

        /// <summary>
        /// InsertNewGroupFieldColumn
        /// </summary>
        /// <param name="dbConn"></param>
        /// <param name="sClaimCode"></param>
        /// <param name="sSubCode"></param>
        public bool InsertNewGroupFieldColumn(ref DbConnect dbConn, string sClaimCode, string sSubCode)
        {

            // This item carries only the two codes, which matches the fields InsertGroupField
            // binds.
            GroupFieldItem itmGroupField = new GroupFieldItem() { sClaimCode = sClaimCode, sSubCode = sSubCode };
            if (this.InsertGroupField(ref dbConn, itmGroupField))
            {
                string sGroupFieldFid = this.GetInsertedRecord(ref dbConn, sClaimCode, sSubCode).Trim();
                // If the id cannot be read, the column insert is skipped and the method returns
                // false.
                if (!string.IsNullOrEmpty(sGroupFieldFid))
                {
                    // The id string read back from GetInsertedRecord is converted with ToInt to
                    // link the new column to its group.
                    GroupFieldColItem itmGroupFieldCol = new GroupFieldColItem() { GroupFieldFid = sGroupFieldFid.ToInt() };
                    return this.InsertGroupColumn(ref dbConn, itmGroupFieldCol);
                }
            }
            // Reached after a failed group insert or an empty id. It returns false in those
            // cases.
            return false;
        }

        /// <summary>
        /// UpdateGroupField
        /// </summary>
        /// <param name="dbConn"></param>
        /// <param name="itmGroupField"></param>
        /// <returns></returns>
        public bool UpdateGroupField(ref DbConnect dbConn, GroupFieldItem itmGroupField)
        {
            #region Query

            Dictionary<string, object> dicPars = new Dictionary<string, object>();
            // GROUP_NAME, CLAIM_CODE and SUBCODE are all overwritten for the row whose GROUP_ID is
            // itmGroupField.Id. Once the group has a non-empty name, GetInsertedRecord no longer
            // picks that row.
            dicPars.Add("GROUP_NAME", itmGroupField.sGroupName);
            dicPars.Add("GROUP_ID", itmGroupField.Id);
            dicPars.Add("CLAIM_CODE", itmGroupField.sClaimCode);
            dicPars.Add("SUBCODE", itmGroupField.sSubCode);

            string sQuery = @"UPDATE ECLAIM_GROUPFIELD 
                            SET GROUP_NAME = " + dbConn.ParamSyntax + "GROUP_NAME,\r\n"
                            + "CLAIM_CODE = " + dbConn.ParamSyntax + "CLAIM_CODE,\r\n"
                            + "SUBCODE = " + dbConn.ParamSyntax + "SUBCODE\r\n"
                            + "WHERE GROUP_ID = " + dbConn.ParamSyntax + "GROUP_ID ";
            #endregion

            if (!dbConn.ExecuteNonQuery(sQuery, false, dicPars, true, itmGroupField, "Update Group Field"))
            {
                base.ErrMsg = dbConn.ErrMsg;
                return false;
            }
            return true;
        }

        /// <summary>
        /// UpdateGroupColumn
        /// </summary>
        /// <param name="dbConn"></param>
        /// <param name="itmGroupFieldCol"></param>
        /// <returns></returns>
        public bool UpdateGroupColumn(ref DbConnect dbConn, GroupFieldColItem itmGroupFieldCol)
        {
            #region Query

            Dictionary<string, object> dicPars = new Dictionary<string, object>();
            // The column row is found by Id, and all three of its other columns are replaced. This
            // includes GROUPFIELD_FID, so the update can move a column to another group.
            dicPars.Add("ID", itmGroupFieldCol.Id);
            dicPars.Add("REQUIRED", itmGroupFieldCol.bRequired);
            dicPars.Add("COLUMN_NAME", itmGroupFieldCol.sColName);
            dicPars.Add("GROUPFIELD_FID", itmGroupFieldCol.GroupFieldFid);

            string sQuery = @"UPDATE GROUPFIELD_COLUMN 
                            SET COLUMN_NAME = " + dbConn.ParamSyntax + "COLUMN_NAME,\r\n"
                            + "REQUIRED = " + dbConn.ParamSyntax + "REQUIRED,\r\n"
                            + "GROUPFIELD_FID = " + dbConn.ParamSyntax + "GROUPFIELD_FID\r\n"
                            + "WHERE ID = " + dbConn.ParamSyntax + "ID ";
            #endregion

            if (!dbConn.ExecuteNonQuery(sQuery, false, dicPars, true, itmGroupFieldCol, "Update Group Field Col"))
            {
                base.ErrMsg = dbConn.ErrMsg;
                return false;
            }
            return true;
        }

        /// <summary>
        /// UpdateGroupFieldColumn
        /// </summary>
        /// <param name="itmGroupField"></param>
        /// <param name="itmGroupFieldCol"></param>
        /// <returns></returns>
        public bool UpdateGroupFieldColumn(ref DbConnect dbConn, GroupFieldItem itmGroupField, GroupFieldColItem itmGroupFieldCol)
        {
            // The group is updated first, and the column only if that succeeds. If the column
            // update fails, the group change stays in place and the method returns false.
            if (this.UpdateGroupField(ref dbConn, itmGroupField))
            {
                return this.UpdateGroupColumn(ref dbConn, itmGroupFieldCol);
            }
            return false;
        }
        #endregion
    }
}

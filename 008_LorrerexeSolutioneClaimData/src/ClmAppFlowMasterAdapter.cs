/*
 * Manages CLM_APP_FLOW_MASTER rows, each linking an employee number, a claim type and an approval
 * category, along with queries that reach into CLM_APP_FLOW_CHILD, EMPLOYEE and CODE. Reads load
 * results into a named table kept by the given DbConnect. Writes return the connection's success
 * flag, and on failure most of them copy its ErrMsg into the adapter's own. Values go through a
 * dictionary keyed by placeholder name, and BuildInParams expands a list into numbered IN
 * placeholders. Deletes that span both flow tables remove child rows before master rows, because
 * the child deletes find their rows through a subquery on the master table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lorrerex.eSolution.eClaim.Core;
using Lorrerex.DbUtil;
using System.Data;

namespace Lorrerex.eSolution.eClaim.Data
{
    public class ClmAppFlowMasterAdapter : Lorrerex.eSolution.Adapter.BaseAdapter
    {
        #region DB operation ------------------------------------------------------------

        private readonly string TableName = "CLM_APP_FLOW_MASTER";

        #region Query string -----------------------------------------

        /// <summary>
        /// Filters for Open. An Id of 0, or a null or empty string, adds no condition.
        /// </summary>
        public class Query
        {
            public int Id;
            public string ClaimType;
            public string EmpNo;
            public string AppCategoryCode;
            public DateTime LoginDate;
        }

        #endregion

        #region Parameter -----------------------------------------

        public class Parameter
        {
            public Field Field;
            public Query Query = new Query();
            public GroupBy GroupBy;
            public OrderBy OrderBy;
        }

        #endregion

        #region Field string -----------------------------------------

        public enum Field
        {
            Default,
        }
        #endregion

        #region Method -----------------------------------------

        #region Open data

        /// <summary>
        /// Each filter that is set adds an equality test, the first prefixed with " where " and
        /// each later one with " and ". With only EmpNo "E1" set, the clause is " where EMP_NO="
        /// plus its placeholder; with none set, the whole table is loaded. strGroupBy stays empty,
        /// so the last slot adds nothing.
        /// </summary>
        public bool Open(ref DbConnect dbConn, string sTableName, Parameter prmAppFlowMaster)
        {
            Dictionary<string, object> dicParam = new Dictionary<string, object>();

            string strWhere = string.Empty;
            string strGroupBy = "";

            if (prmAppFlowMaster.Query.Id > 0)
            {
                strWhere += (strWhere.Length > 0 ? " and " : " where ");
                strWhere += "ID=" + dbConn.ParamSyntax + "ID";
                dicParam.Add("ID", prmAppFlowMaster.Query.Id);
            }

            if (!string.IsNullOrEmpty(prmAppFlowMaster.Query.ClaimType))
            {
                strWhere += (strWhere.Length > 0 ? " and " : " where ");
                strWhere += "CLAIM_TYPE=" + dbConn.ParamSyntax + "CLAIM_TYPE";
                dicParam.Add("CLAIM_TYPE", prmAppFlowMaster.Query.ClaimType);
            }

            if (!string.IsNullOrEmpty(prmAppFlowMaster.Query.EmpNo))
            {
                strWhere += (strWhere.Length > 0 ? " and " : " where ");
                strWhere += "EMP_NO=" + dbConn.ParamSyntax + "EMP_NO";
                dicParam.Add("EMP_NO", prmAppFlowMaster.Query.EmpNo);
            }

            if (!string.IsNullOrEmpty(prmAppFlowMaster.Query.AppCategoryCode))
            {
                strWhere += (strWhere.Length > 0 ? " and " : " where ");
                strWhere += "APP_CATEGORY_CODE=" + dbConn.ParamSyntax + "APP_CATEGORY_CODE";
                dicParam.Add("APP_CATEGORY_CODE", prmAppFlowMaster.Query.AppCategoryCode);
            }

            const string strField = "*";

            string strSql = "select " + strField + " from {0} {1} {2}";

            strSql = string.Format(strSql, TableName, strWhere, strGroupBy);

            var br = dbConn.OpenTable(strSql, sTableName, dicParam);
            if (!br)
            {
                ErrMsg = dbConn.ErrMsg;
            }
            return br;
        }

        /// <summary>
        /// Loads employees who are active on the login date and match the given cost centre,
        /// section and department codes into sTableName, ordered by name and then number. Each list
        /// applies only when it is non-null and non-empty. The lists are combined with AND, so an
        /// employee must match every list that is given.
        /// </summary>
        public bool GetEmployeeBasedOnCategory(ref DbConnect dbConn, string sTableName, DateTime dtLoginDate,ClmAppCriteriaItem itmCriteria)
        {
            string strWhere = string.Empty;
            var dicParam = new Dictionary<string, object>();

            // The fixed EMP_NO IS NOT NULL test lets every optional clause below start with AND,
            // without tracking whether a WHERE was already written.
            string sCommand = @"SELECT EMP_NO,EMP_NAME,DEPARTMENT_CODE,SECTION_CODE,COST_CENTRE_CODE 
                            FROM EMPLOYEE 
                            WHERE EMP_NO IS NOT NULL ";


            if ((itmCriteria.CostCenterCode != null) && (itmCriteria.CostCenterCode.Count > 0))
            {
                strWhere += "AND COST_CENTRE_CODE IN(" + BuildInParams(dbConn, dicParam, "COST_CENTRE_CODE", itmCriteria.CostCenterCode) + ")";
            }
            if ((itmCriteria.SectionCode != null) && (itmCriteria.SectionCode.Count > 0))
            {
                strWhere += "AND SECTION_CODE IN(" + BuildInParams(dbConn, dicParam, "SECTION_CODE", itmCriteria.SectionCode) + ")";
            }
            if ((itmCriteria.DepartmentCode != null) && (itmCriteria.DepartmentCode.Count > 0))
            {
                strWhere += "AND DEPARTMENT_CODE IN(" + BuildInParams(dbConn, dicParam, "DEPARTMENT_CODE", itmCriteria.DepartmentCode) + ")";
            }
            // Keeps employees with no termination date, or one on or after the login date, so an
            // employee leaving on the login date itself still appears. The date is written into
            // the SQL text as a quoted yyyy-MM-dd literal.
            strWhere += " AND ((TERMINATION_DATE IS NULL) OR (TERMINATION_DATE>='" + dtLoginDate.ToString("yyyy-MM-dd") + "')) ";

            const string strOrderBy = " ORDER BY EMP_NAME,EMP_NO";

            sCommand = sCommand + strWhere;
            sCommand = sCommand + strOrderBy;

            var br = dbConn.OpenTable(sCommand, sTableName, dicParam);
            if (!br)
            {
                ErrMsg = dbConn.ErrMsg;
            }
            return br;
        }

        /// <summary>
        /// Adds one numbered parameter per value and returns the placeholders joined by commas,
        /// ready for an IN list. With prefix "SECTION_CODE" and values "A" and "B", it adds
        /// SECTION_CODE0 and SECTION_CODE1 and returns their two placeholders. Numbering restarts
        /// at 0 on each call, so calls sharing a dictionary need different prefixes, or
        /// Dictionary.Add throws on the duplicate key. An empty input returns an empty string.
        /// </summary>
        private static string BuildInParams(DbConnect dbConn, Dictionary<string, object> dicParam, string sPrefix, System.Collections.IEnumerable values)
        {
            var lstNames = new List<string>();
            foreach (object value in values)
            {
                string sName = sPrefix + lstNames.Count;
                dicParam.Add(sName, value);
                lstNames.Add(dbConn.ParamSyntax + sName);
            }
            return string.Join(",", lstNames.ToArray());
        }

        #endregion

        #region Insert record

        /// <summary>
        /// Inserts one master row from the item's three data columns; the same dictionary supplies
        /// the column list, the placeholders and their values.
        /// </summary>
        public bool Insert(ref DbConnect dbConn, bool bWithTrans, ClmAppFlowMasterItem itmAppFlowMaster)
        {
            var clmDictionary = new Dictionary<string, object>
            {
                {"CLAIM_TYPE", itmAppFlowMaster.Claim_Type},
                {"EMP_NO", itmAppFlowMaster.Emp_No},
                {"APP_CATEGORY_CODE", itmAppFlowMaster.App_Category_Code}
            };

            string strField = GetCombinedSqlString(dbConn, Operation.Fields, clmDictionary);
            string strValue = GetCombinedSqlString(dbConn, Operation.Values, clmDictionary);

            string strSql = "insert into {0}({1}) values({2})";
            strSql = string.Format(strSql, TableName, strField, strValue);
            bool br = dbConn.ExecuteNonQuery(strSql, bWithTrans, clmDictionary);
            if (!br)
            {
                ErrMsg = dbConn.ErrMsg;
            }
            return br;
        }

        /// <summary>
        /// Appends a SELECT of the last auto-increment value to the INSERT. ExecuteScalar returns
        /// that value, which is converted to int and returned as the new master id.
        /// </summary>
        public int InsertGetId(ref DbConnect dbConn, bool bWithTrans, ClmAppFlowMasterItem itmAppFlowMaster)
        {
            var clmDictionary = new Dictionary<string, object>
            {
                {"CLAIM_TYPE", itmAppFlowMaster.Claim_Type},
                {"EMP_NO", itmAppFlowMaster.Emp_No},
                {"APP_CATEGORY_CODE", itmAppFlowMaster.App_Category_Code}
            };

            string strField = GetCombinedSqlString(dbConn, Operation.Fields, clmDictionary);
            string strValue = GetCombinedSqlString(dbConn, Operation.Values, clmDictionary);

            string strSql = "insert into {0}({1}) values({2});SELECT LASTAUTOINC(STATEMENT) FROM system.iota;";
            strSql = string.Format(strSql, TableName, strField, strValue);
            object objNewPK = null;
            bool br = dbConn.ExecuteScalar(strSql, bWithTrans, out objNewPK, clmDictionary);
            if (!br)
            {
                ErrMsg = dbConn.ErrMsg;
            }
            return objNewPK.ToInt32();
        }

        #endregion

        /// <summary>
        /// Copies every master row of sEmpNoFrom to sEmpTo with one INSERT…SELECT, keeping claim
        /// type and category and swapping in the target employee number. Only master rows are
        /// written; no CLM_APP_FLOW_CHILD rows are inserted here, and rows the target already has
        /// stay in place.
        /// </summary>
        public bool CopyEmployeeMasterFlows(ref DbConnect dbConn,bool bWithTrans, string sEmpNoFrom, string sEmpTo)
        {
            var dicParam = new Dictionary<string, object>
            {
                {"EMP_FROM",sEmpNoFrom},
                {"EMP_TO",sEmpTo}
            };

            string sCommand = "INSERT INTO CLM_APP_FLOW_MASTER (EMP_NO,CLAIM_TYPE, APP_CATEGORY_CODE)\r\n" +
                              "                            SELECT " + dbConn.ParamSyntax + "EMP_TO AS EMP_NO,CLAIM_TYPE,APP_CATEGORY_CODE\r\n" +
                              "                            FROM CLM_APP_FLOW_MASTER\r\n" +
                              "                            WHERE EMP_NO = " + dbConn.ParamSyntax + "EMP_FROM";
            bool br = dbConn.ExecuteNonQuery(sCommand, bWithTrans, dicParam);
            if (!br)
            {
                ErrMsg = dbConn.ErrMsg;
            }
            return br;
        }

        #region Update record

        /// <summary>
        /// Overwrites claim type, employee and category on the row whose ID equals the item's Id.
        /// ID appears only in the WHERE dictionary, so the merged parameter set has no duplicate
        /// keys.
        /// </summary>
        public bool Update(ref DbConnect dbConn, bool bWithTrans, ClmAppFlowMasterItem itmAppFlowMaster)
        {
            var clmDictionary = new Dictionary<string, object>
            {
                {"CLAIM_TYPE", itmAppFlowMaster.Claim_Type},
                {"EMP_NO", itmAppFlowMaster.Emp_No},
                {"APP_CATEGORY_CODE", itmAppFlowMaster.App_Category_Code}
            };

            var dtWhere = new Dictionary<string, object>
            {
                {"ID", itmAppFlowMaster.Id}
            };

            string strSet = GetCombinedSqlString(dbConn, Operation.Update, clmDictionary);
            string strWhere = GetCombinedSqlString(dbConn, Operation.Where, dtWhere);

            string strSql = "update {0} set {1} where {2}";
            strSql = string.Format(strSql, TableName, strSet, strWhere);
            bool br = dbConn.ExecuteNonQuery(strSql, bWithTrans, GetCombinedDictionary(clmDictionary, dtWhere));
            if (!br)
            {
                ErrMsg = dbConn.ErrMsg;
            }
            return br;
        }
        #endregion

        #region Delete record

        /// <summary>
        /// Matches on every field of the item that is set (a positive Id or a non-empty string),
        /// all ANDed together. An item carrying only Emp_No therefore deletes every master row of
        /// that employee. This method does not touch child rows.
        /// </summary>
        public bool Delete(ref DbConnect dbConn, bool bWithTrans, ClmAppFlowMasterItem itmAppFlowMaster)
        {
            var clmDictionary = new Dictionary<string, object>();
            if (itmAppFlowMaster.Id > 0) clmDictionary.Add("ID", itmAppFlowMaster.Id);
            if (!string.IsNullOrEmpty(itmAppFlowMaster.Claim_Type)) clmDictionary.Add("CLAIM_TYPE", itmAppFlowMaster.Claim_Type);
            if (!string.IsNullOrEmpty(itmAppFlowMaster.Emp_No)) clmDictionary.Add("EMP_NO", itmAppFlowMaster.Emp_No);
            if (!string.IsNullOrEmpty(itmAppFlowMaster.App_Category_Code)) clmDictionary.Add("APP_CATEGORY_CODE", itmAppFlowMaster.App_Category_Code);

            string strWhere = GetCombinedSqlString(dbConn, Operation.Where, clmDictionary);

            string strSql = "delete from {0} where {1}";
            strSql = string.Format(strSql, TableName, strWhere);
            bool br = dbConn.ExecuteNonQuery(strSql, bWithTrans, clmDictionary);
            if (!br)
            {
                ErrMsg = dbConn.ErrMsg;
            }
            return br;
        }

        /// <summary>
        /// Removes one employee's flows in a single command: first the children, found through
        /// their master's EMP_NO, then the master rows. Deleting the masters first would leave the
        /// child subquery nothing to match. The employee number is trimmed, and a null or empty one
        /// returns false without a query and without setting ErrMsg.
        /// </summary>
        public bool ClearEmpApprovalFlow(ref DbConnect dbConn, bool bWithTrans, string sEmpNo)
        {
            if (!string.IsNullOrEmpty(sEmpNo))
            {
                var dicParam = new Dictionary<string, object>
                {
                    {"EMP_NO",sEmpNo.Trim()}
                };

                string sCommand = "DELETE FROM CLM_APP_FLOW_CHILD \r\n" +
                                  "                            WHERE MASTER_ID IN (SELECT ID FROM CLM_APP_FLOW_MASTER WHERE EMP_NO = " + dbConn.ParamSyntax + "EMP_NO);\r\n" +
                                  "                            DELETE FROM CLM_APP_FLOW_MASTER WHERE EMP_NO = " + dbConn.ParamSyntax + "EMP_NO;";

                bool br = dbConn.ExecuteNonQuery(sCommand, bWithTrans, dicParam);
                if (!br)
                {
                    ErrMsg = dbConn.ErrMsg;
                }
                return br;
            }
            else
                return false;
        }

        /// <summary>
        /// Both arguments are comma-separated lists, and every pairing of a listed claim type with
        /// a listed category is removed, children before masters. A null or empty argument returns
        /// false and runs nothing.
        /// </summary>
        public bool DeleteApprovalFlow(ref DbConnect dbConn, bool bWithTrans, string sClaimType, string sCategory)
        {
            if (!string.IsNullOrEmpty(sClaimType) && !string.IsNullOrEmpty(sCategory))
            {
                var dicParam = new Dictionary<string, object>();
                // Pieces are used exactly as Split returns them, untrimmed, so "A,B" becomes
                // CLAIM_TYPE0 and CLAIM_TYPE1. The two prefixes differ so both lists can share one
                // dictionary. Each placeholder list appears twice in the command but holds one
                // value per name.
                string sClaimTypeParams = BuildInParams(dbConn, dicParam, "CLAIM_TYPE", sClaimType.Split(','));
                string sCategoryParams = BuildInParams(dbConn, dicParam, "APP_CATEGORY_CODE", sCategory.Split(','));

                string sCommand = "DELETE FROM CLM_APP_FLOW_CHILD WHERE MASTER_ID IN(\r\n" +
                                  "                                SELECT ID \r\n" +
                                  "                                FROM CLM_APP_FLOW_MASTER\r\n" +
                                  "                                WHERE CLAIM_TYPE IN(" + sClaimTypeParams + ") \r\n" +
                                  "                                AND APP_CATEGORY_CODE IN(" + sCategoryParams + ")\r\n" +
                                  "                            );\r\n" +
                                  "                            DELETE FROM CLM_APP_FLOW_MASTER\r\n" +
                                  "                            WHERE CLAIM_TYPE IN(" + sClaimTypeParams + ") \r\n" +
                                  "                            AND APP_CATEGORY_CODE IN(" + sCategoryParams + ")";

                bool br = dbConn.ExecuteNonQuery(sCommand, bWithTrans, dicParam);
                if (!br)
                {
                    ErrMsg = dbConn.ErrMsg;
                }
                return br;
            }
            else
                return false;
        }
        #endregion

        #region Add New Approval Flow

        /// <summary>
        /// Loads employees who have no master flow row and are still active on the login date.
        /// EMPNAME is the trimmed name followed by the trimmed number in brackets. No parameters
        /// are passed; the date is a literal in the text.
        /// </summary>
        public bool GetEmpWithoutFlow(ref DbConnect dbConn,DateTime dtLoginDate, string sTableName)
        {
            string sCommand = "SELECT EMP.EMP_NO, EMP.HIRED_DATE,LTRIM(RTRIM(EMP_NAME)) + ' [' + LTRIM(RTRIM(EMP.EMP_NO)) +'] ' AS EMPNAME\r\n" +
                              "                            FROM EMPLOYEE EMP \r\n" +
                              "                            WHERE NOT EXISTS (SELECT EMP_NO FROM CLM_APP_FLOW_MASTER WHERE EMP.EMP_NO = EMP_NO)\r\n" +
                              "                            AND ((EMP.TERMINATION_DATE IS NULL) OR (EMP.TERMINATION_DATE>='" + dtLoginDate.ToString("yyyy-MM-dd") + "'))";
            bool br = dbConn.OpenTable(sCommand, sTableName);
            if (!br)
            {
                ErrMsg = dbConn.ErrMsg;
            }
            return br;
        }

        /// <summary>
        /// Returns true only when at least one master row exists for the trimmed employee number. A
        /// false result covers three cases: empty input, a failed query (ErrMsg is then set) and no
        /// matching rows.
        /// </summary>
        public bool IsEmpApprovalFlowsExists(ref DbConnect dbConn,string sEmpNo)
        {
            if (!string.IsNullOrEmpty(sEmpNo))
            {
                var dicParam = new Dictionary<string, object>
                {
                    {"EMP_NO",sEmpNo.Trim()}
                };

                // The CASE turns the count into a scalar that is always 1 or 0.
                string sCommand = "SELECT CASE WHEN COUNT(*) > 0 THEN 1 ELSE 0 END FROM {0} \r\n" +
                                  "                                WHERE EMP_NO = " + dbConn.ParamSyntax + "EMP_NO";
                int iCountRecords = 0;
                sCommand = string.Format(sCommand, TableName);

                if (!dbConn.ExecuteScalar(sCommand,false, out iCountRecords, dicParam))
                {
                    ErrMsg = dbConn.ErrMsg;
                    return false;
                }
                if (iCountRecords > 0)
                    return true;
            }
            return false;
        }
        #endregion

        /// <summary>
        /// Loads one row per flow band by joining each master to its child rows, to the employee,
        /// and to CODE twice. One join takes the category description under the category passed in;
        /// the other takes the claim type description under the fixed 'MED' category. Because every
        /// join is inner, masters without children, or without matching CODE or EMPLOYEE rows, are
        /// left out. An empty category returns true without loading anything.
        /// </summary>
        public bool GetEmpMasterAndChildFlow(ref DbConnect dbConn,string sTableName, string sEmpNo,string sApprovalFlowCategory)
        {
            if (!string.IsNullOrEmpty(sApprovalFlowCategory))
            {
                var dicParam = new Dictionary<string, object>();

                string strWhere = string.Empty;
                // The employee filter is optional; with sEmpNo empty, every employee's flows are
                // returned. APP_CATEGORY is always added because the join text always refers to
                // it.
                if (!string.IsNullOrEmpty(sEmpNo))
                {
                    strWhere += (strWhere.Length > 0 ? " and " : " where ");
                    strWhere += "MASTER.EMP_NO=" + dbConn.ParamSyntax + "EMP_NO";
                    dicParam.Add("EMP_NO", sEmpNo);
                }
                if (!string.IsNullOrEmpty(sApprovalFlowCategory))
                {
                    dicParam.Add("APP_CATEGORY", sApprovalFlowCategory);
                }

                string sCommand = "SELECT DISTINCT MASTER.ID AS MASTER_ID,MASTER.EMP_NO,TRIM(EMP.EMP_NAME) + ' [ ' + TRIM(EMP.EMP_NO)+ ' ]' AS EMP_NO_NAME,\r\n" +
                                  "                                   MASTER.CLAIM_TYPE,CTYPE.[DESC] AS CLAIM_TYPE_DESC,MASTER.APP_CATEGORY_CODE, CCAT.[DESC] as FLOW_CATEGORY_DESC,\r\n" +
                                  "\t                               CHILD.LIMIT_FROM,CHILD.LIMIT_TO,CHILD.APP_PATH_CODE,CHILD.START_POINT\r\n" +
                                  "                            FROM CLM_APP_FLOW_MASTER MASTER \r\n" +
                                  "                            INNER JOIN CLM_APP_FLOW_CHILD CHILD ON MASTER.ID = CHILD.MASTER_ID\r\n" +
                                  "                            INNER JOIN CODE CCAT ON (CCAT.CODE = MASTER.APP_CATEGORY_CODE AND CCAT.CATEGORY = " + dbConn.ParamSyntax + "APP_CATEGORY)\r\n" +
                                  "                            INNER JOIN CODE CTYPE ON (MASTER.CLAIM_TYPE = CTYPE.CODE AND CTYPE.CATEGORY ='MED')\r\n" +
                                  "                            INNER JOIN EMPLOYEE EMP ON EMP.EMP_NO = MASTER.EMP_NO ";

                if (!string.IsNullOrEmpty(strWhere))
                    sCommand += strWhere;

                bool br = dbConn.OpenTable(sCommand, sTableName, dicParam);
                if (!br)
                {
                    ErrMsg = dbConn.ErrMsg;
                }
                return br;
            }
            else
                return true;
        }
        /// <summary>
        /// Returns true when the master table has any row. A failed query sets ErrMsg and returns
        /// false, the same result as an empty table.
        /// </summary>
        public bool IsAppFlowsExists(ref DbConnect dbConn)
        {
            string sCommand = "SELECT CASE WHEN COUNT(*) > 0 THEN 1 ELSE 0 END FROM {0} ";
            int iCountRecords = 0;
            sCommand = string.Format(sCommand, TableName);

            if (!dbConn.ExecuteScalar(sCommand, false, out iCountRecords))
            {
                ErrMsg = dbConn.ErrMsg;
                return false;
            }
            if (iCountRecords > 0)
                return true;
            return false;
        }
        /// <summary>
        /// Empties eight approval tables in one command, with child flows deleted before masters.
        /// The connection's result is returned directly, and ErrMsg is not copied here.
        /// </summary>
        public bool ClearApprovalFlow(ref DbConnect dbConn, bool bWithTrans)
        {
            const string sCommand = "DELETE FROM CLM_APP_APPROVER;\r\n" +
                                    "                            DELETE FROM CLM_APP_CATEGORY;\r\n" +
                                    "                            DELETE FROM CLM_APP_FLOW_CHILD;\r\n" +
                                    "                            DELETE FROM CLM_APP_FLOW_MASTER;\r\n" +
                                    "                            DELETE FROM CLM_APP_LIMIT;\r\n" +
                                    "                            DELETE FROM CLM_APP_PATH;\r\n" +
                                    "                            DELETE FROM CLM_APP_FLOW_MISC;\r\n" +
                                    "                            DELETE FROM CLM_APP_FLOW_OVERVIEW;";

            return dbConn.ExecuteNonQuery(sCommand, bWithTrans);
        }

        /// <summary>
        /// Reads the same 1-or-0 flag from the master table as IsAppFlowsExists and returns true
        /// when it is above zero.
        /// </summary>
        public bool IsFlowExists(ref DbConnect dbConn)
        {
            int iCount = 0; 
            string dsCommand = "SELECT CASE WHEN COUNT(*) > 0 THEN 1 ELSE 0 END \r\n" +
                              "                                  FROM CLM_APP_FLOW_MASTER";
            dbConn.ExecuteScalar(dsCommand, false, out iCount);
            return iCount > 0;
        }

        #endregion
        #endregion

    }
}

/*
 * Reads and writes benefit-scheme data in four tables: CODE rows of category 'BEN', MEDSCH rows
 * that pair a scheme code with a claim code under a TRNNO, MEDTBL rows tied to MEDSCH through that
 * TRNNO, and EMPLOYEE.BENEFIT_SCHEME. Every method works through the caller's DbConnect. Reads
 * call OpenTable and then fetch the result from dbConn.dbDataSet by table name; writes go through
 * ExecuteNonQuery or ExecuteScalar. Named parameters are written as dbConn.ParamSyntax plus a key
 * that must match a key in the parameter dictionary. New MEDSCH rows take TRNNO as the current
 * maximum plus one, and deletes remove MEDTBL rows before the MEDSCH rows their subqueries search.
 */
using System;
using System.Collections.Generic;
using System.Data;

using Lorrerex.DbUtil;
using Lorrerex.eSolution.Adapter;
using Lorrerex.eSolution.eClaim.Core;

namespace Lorrerex.eSolution.eClaim.Data
{
    /// <summary>
    /// Stateless apart from the ErrMsg member it assigns on failed updates and deletes, so one
    /// instance can serve many calls as long as each call gets a usable DbConnect.
    /// </summary>
    public class BenefitSchemeAdapter : BaseAdapter
    {
        /// <summary>
        /// Holds filter settings for a caller; Query is created up front so callers can set
        /// Query.SchemeCode without a null check, while Field, OrderBy and GroupBy start unset.
        /// </summary>
        public class Parameter
        {
            public BenefitSchemeAdapter.Field Field;
            public BenefitSchemeAdapter.OrderBy OrderBy;
            public BenefitSchemeAdapter.GroupBy GroupBy;
            public BenefitSchemeAdapter.Query Query = new Query();
        }

        public class Query
        {
            public string SchemeCode;
        }

        /// <summary>
        /// Returns MEDSCH rows in the same column layout as GetMedTblData, plus RANGE_TYPE, with
        /// ID, MAX_CLAIM, FROM and TO fixed at 0. sScheme must not be null because Trim is called
        /// on it; a blank value leaves only the WHERE 1=1 clause, so every MEDSCH row is returned.
        /// </summary>
        public DataTable GetMedSchData(ref DbConnect dbConn, string sScheme)
        {
            string strWhere = string.Empty;
            Dictionary<string, object> cmdParams = new Dictionary<string, object>();
            
            // The trimmed value is both the test and the parameter, so "  A1 " filters on "A1" and
            // "   " applies no filter.
            if (!string.IsNullOrEmpty(sScheme.Trim()))
            {
                cmdParams.Add("SCHEME_CODE", sScheme.Trim());
                strWhere = " AND SCHEME_CODE = " + dbConn.ParamSyntax + "SCHEME_CODE";
            }
                
            // WHERE 1=1 lets the optional clause always start with AND; FROM and TO are bracketed
            // because they are SQL keywords.
            string strSql = @"SELECT TRNNO, CLAIM_CODE, 0 AS ID, 0 AS MAX_CLAIM, 0 AS [FROM], 0 AS [TO], RANGE_TYPE FROM MEDSCH
                            WHERE 1=1 " + strWhere + " ORDER BY CLAIM_CODE";

            // On failure null is returned; otherwise the table is looked up by the same name
            // passed to OpenTable.
            if (!dbConn.OpenTable(strSql, false, "dtBenefitScheme", cmdParams))
                return null;

            return dbConn.dbDataSet.Tables["dtBenefitScheme"];
        }

        public DataTable GetMedTblData(ref DbConnect dbConn, string sScheme)
        {
            string strWhere = string.Empty;
            Dictionary<string, object> cmdParams = new Dictionary<string, object>();
            
            if (!string.IsNullOrEmpty(sScheme.Trim()))
            {
                cmdParams.Add("SCHEME_CODE", sScheme.Trim());
                strWhere = " AND SCHEME_CODE = " + dbConn.ParamSyntax + "SCHEME_CODE";
            }

            // MT.MAX_CLAIM >= 0 drops rows whose MAX_CLAIM is negative or NULL, because a
            // comparison with NULL is not true in SQL. The inner join drops MEDTBL rows with no
            // matching MEDSCH TRNNO. Results are grouped by claim code and then ascending
            // MAX_CLAIM.
            string strSql = @"SELECT MT.TRNNO,MT.ID,MT.MAX_CLAIM,MT.[FROM],MT.[TO],SCH.CLAIM_CODE
                            FROM MEDTBL MT INNER JOIN MEDSCH SCH ON (MT.TRNNO = SCH.TRNNO)
                            WHERE MT.MAX_CLAIM >= 0 " + strWhere + " ORDER BY SCH.CLAIM_CODE, MT.MAX_CLAIM";

            if (!dbConn.OpenTable(strSql, false, "dtBenefitScheme", cmdParams))
                return null;

            return dbConn.dbDataSet.Tables["dtBenefitScheme"];
        }

        public DataTable GetMedTblTemplate(ref DbConnect dbConn)
        {
            // Produces the MEDTBL column layout with every column as the string '0'. TOP 1 keeps
            // at most one row; if MEDTBL is empty the table still has its columns but no rows.
            if (!dbConn.OpenTable(@"SELECT TOP 1 '0' AS TRNNO,'0' AS ID,'0' AS MAX_CLAIM,'0' AS [FROM],'0' AS [TO],'0' AS CLAIM_CODE
                                  FROM MEDTBL", false, "dtMedTblTemplate"))
                return null;

            return dbConn.dbDataSet.Tables["dtMedTblTemplate"];
        }

        /// <summary>
        /// With the default trnno of 0, every MEDSCH row with a positive TRNNO is returned; a
        /// positive trnno narrows the result to that one number.
        /// </summary>
        public IEnumerable<MedSchItem> GetMedSchItem(ref DbConnect dbConn, int trnno = 0)
        {
            Dictionary<string, object> cmdParams = new Dictionary<string, object>();
            string strSql = "SELECT SCHEME_CODE,CLAIM_CODE,TRNNO FROM MEDSCH WHERE TRNNO > 0";

            if (trnno > 0)
            {
                cmdParams.Add("TRNNO",trnno);
                strSql += " AND TRNNO = " + dbConn.ParamSyntax + "TRNNO";
            }

            strSql += " ORDER BY SCHEME_CODE";

            if (!dbConn.OpenTable(strSql, false, "dtMedSch", cmdParams))
                return null;

            DataTable dtMedSch = dbConn.dbDataSet.Tables["dtMedSch"];

            // Returns null both when the query fails and when it finds no rows, so callers cannot
            // tell the two apart and must null-check before enumerating.
            if (dtMedSch != null && dtMedSch.Rows.Count > 0)
            {
                // Each row is turned into a MedSchItem by the ToCollection extension, using the
                // selected columns SCHEME_CODE, CLAIM_CODE and TRNNO.
                return dtMedSch.ToCollection<MedSchItem>();
            }

            return null;
        }

        public IEnumerable<MedTblItem> GetMedTblItem(ref DbConnect dbConn)
        {
            // Unlike GetMedTblData, there is no MAX_CLAIM filter here, so rows with NULL MAX_CLAIM
            // are included as long as their TRNNO exists in MEDSCH.
            if (!dbConn.OpenTable(@"SELECT MT.TRNNO,MT.MAX_CLAIM,MT.[FROM],MT.[TO]
                                  FROM MEDTBL MT INNER JOIN MEDSCH SCH ON (MT.TRNNO = SCH.TRNNO)
                                  ORDER BY MT.TRNNO", false, "dtMedTbl"))
                return null;

            DataTable dtMedTbl = dbConn.dbDataSet.Tables["dtMedTbl"];

            if (dtMedTbl != null && dtMedTbl.Rows.Count > 0)
            {
                return dtMedTbl.ToCollection<MedTblItem>();
            }

            return null;
        }

        /// <summary>
        /// Filters CODE by its ID column, not by CODE. A blank sId returns every 'BEN' row, and sId
        /// must not be null.
        /// </summary>
        public DataTable GetBenefitScheme(ref DbConnect dbConn, string sId)
        {
            Dictionary<string, object> cmdParams = new Dictionary<string, object>();
            string strWhere = "SELECT CODE,[DESC],CATEGORY FROM CODE WHERE CATEGORY = 'BEN' ";

            if (!string.IsNullOrEmpty(sId.Trim()))
            {
                cmdParams = new Dictionary<string, object>() { { "ID", sId.Trim() } };
                strWhere += " AND ID = " + dbConn.ParamSyntax + "ID";
            }

            // The dictionary is empty unless an ID was given, and the call without parameters is
            // used in that case.
            if (cmdParams.Count > 0)
            {
                if (!dbConn.OpenTable(strWhere, false, "dtBs", cmdParams))
                    return null;
            }
            else
            {
                if (!dbConn.OpenTable(strWhere, false, "dtBs"))
                    return null; 
            }

            return dbConn.dbDataSet.Tables["dtBs"];
        }

        /// <summary>
        /// Returns the employee's trimmed scheme code. An empty string comes back for a failed
        /// query, a missing employee and an empty column alike. sEmpCode is trimmed before
        /// matching.
        /// </summary>
        public string GetEmpBenefitScheme(ref DbConnect dbConn, string sEmpCode)
        {
            Dictionary<string, object> cmdParams = new Dictionary<string, object>() { { "EMP_NO", sEmpCode.Trim() } };
            string strSql = "SELECT BENEFIT_SCHEME FROM EMPLOYEE WHERE EMP_NO = " + dbConn.ParamSyntax + "EMP_NO";
            string sResult = string.Empty;

            if (!dbConn.ExecuteScalar(strSql, false, ref sResult, cmdParams))
            {
                return string.Empty;
            }
            else if (!string.IsNullOrEmpty(sResult))
            {
                return sResult.Trim();
            }

            return string.Empty;
        }

        /// <summary>
        /// Creates a MEDSCH row and its ten MEDTBL rows under a fresh TRNNO. The MEDTBL batch runs
        /// only if the MEDSCH insert succeeded. The method returns true once that MEDSCH insert
        /// succeeds, whatever the MEDTBL batch returns.
        /// </summary>
        public bool InsertMedSchTbl (ref DbConnect dbConn, MedSchItem itmMedSch, MedTblItem itmMedTbl)
        {
            int iTrnNo = 0;

            // The result of this read is not checked. iTrnNo keeps 0 unless ExecuteScalar writes a
            // value.
            dbConn.ExecuteScalar("SELECT MAX(TRNNO) FROM MEDSCH", false, ref iTrnNo);

            // For example, a maximum of 41 gives 42, and a value left at 0 gives 1. Only a
            // negative reading takes the first branch, which also yields 1.
            if (iTrnNo < 0)
                iTrnNo = 1;
            else
                iTrnNo += 1;

            // CLAIMTYPE is always stored as the string "0", and RANGE_TYPE is not set here, unlike
            // in InsertMedSch.
            Dictionary<string, object> cmdParams = new Dictionary<string, object>() {
                                                                                        { "SCHEME_CODE", itmMedSch.sSchemeCode.Trim() },
                                                                                        { "CLAIM_CODE", itmMedSch.sClaimCode.Trim() },
                                                                                        { "TRNNO", iTrnNo},
                                                                                        { "CLAIMTYPE", "0" }
                                                                                    };
            string strSql = @"INSERT INTO MEDSCH(SCHEME_CODE,CLAIM_CODE,TRNNO,CLAIMTYPE) VALUES (" + 
                                    dbConn.ParamSyntax + "SCHEME_CODE," + 
                                    dbConn.ParamSyntax + "CLAIM_CODE," + 
                                    dbConn.ParamSyntax + "TRNNO," + 
                                    dbConn.ParamSyntax + "CLAIMTYPE)";

            if (dbConn.ExecuteNonQuery(strSql, false, cmdParams))
            {
                Dictionary<string, object> cmdParamsTBL = new Dictionary<string, object>() {
                                                                                { "TRNNO", iTrnNo },
                                                                                { "MAX_CLAIM", itmMedTbl.dMaxClaim },
                                                                                { "FROM", itmMedTbl.dFrom },
                                                                                { "TO", itmMedTbl.dTo }
                                                                            };
                string strSqlTBL = @"INSERT INTO MEDTBL(TRNNO,MAX_CLAIM,[FROM],[TO]) VALUES (" +
                                                        dbConn.ParamSyntax + "TRNNO," +
                                                        dbConn.ParamSyntax + "MAX_CLAIM," +
                                                        dbConn.ParamSyntax + "FROM," +
                                                        dbConn.ParamSyntax + "TO);";

                // Adds nine more single-column inserts to one command string, so each call yields
                // one full MEDTBL row and nine rows that carry only TRNNO, ten in all. They share
                // the same parameter set, so the TRNNO key is reused by every statement.
                for (int i = 0; i < 9; i++)
                {
                    string strSqlInsert = @"INSERT INTO MEDTBL (TRNNO) VALUES (" + 
                                            dbConn.ParamSyntax + "TRNNO);";

                    strSqlTBL += strSqlInsert;
                }

                dbConn.ExecuteNonQuery(strSqlTBL, false, cmdParamsTBL);
            }
            else
                return false;

            return true;
        }

        /// <summary>
        /// Adds a CODE row unless a 'BEN' row with the same trimmed code exists. The check always
        /// looks at category 'BEN', while the insert uses sBenSchCatCode as given, untrimmed.
        /// </summary>
        public bool InsertNewBenefitScheme(ref DbConnect dbConn, string sCode, string sDesc, string sBenSchCatCode)
        {
            double dResult = 0;
            string strSql = "SELECT CASE WHEN COUNT(*) >0 THEN 1 ELSE 0 END AS RESULT FROM CODE WHERE CATEGORY = 'BEN' ";
            Dictionary<string, object> cmdParams = new Dictionary<string, object>();
            
            // If sCode is blank, no CODE filter is added and the check counts all 'BEN' rows. The
            // insert is then refused whenever any benefit scheme exists.
            if(!string.IsNullOrEmpty(sCode.Trim()))
            {
                cmdParams.Add("CODE", sCode.Trim());
                strSql += " AND CODE = " + dbConn.ParamSyntax + "CODE";
            }

            // The CASE expression yields 1 or 0, so dResult above 0 means a match was found.
            dbConn.ExecuteScalar(strSql,false,ref dResult,cmdParams);

            if (dResult > 0)
                return false;

            Dictionary<string, object> cmdParamsInsert = new Dictionary<string, object>() { 
                                                                                            {"CATEGORY", sBenSchCatCode},
                                                                                            {"CODE", sCode.Trim()},
                                                                                            {"DESC", sDesc.Trim()}
                                                                                          };

            string strSqlInsert = "insert into CODE (CATEGORY,CODE,[DESC]) values (" 
                                   + dbConn.ParamSyntax + "CATEGORY,"
                                   + dbConn.ParamSyntax + "CODE,"
                                   + dbConn.ParamSyntax + "DESC)";

            return dbConn.ExecuteNonQuery(strSqlInsert, false, cmdParamsInsert);
        }

        /// <summary>
        /// Inserts only the MEDSCH row, including RANGE_TYPE, numbered the same way as
        /// InsertMedSchTbl: maximum TRNNO plus one, or 1 when the value read stays 0. No MEDTBL
        /// rows are created, and the new TRNNO is not handed back to the caller.
        /// </summary>
        public bool InsertMedSch(ref DbConnect dbConn, MedSchItem itmMedSch, MedTblItem itmMedTbl)
        {
            int iTrnNo = 0;

            dbConn.ExecuteScalar("SELECT MAX(TRNNO) FROM MEDSCH", false, ref iTrnNo);

            if (iTrnNo < 0)
                iTrnNo = 1;
            else
                iTrnNo += 1;

            Dictionary<string, object> cmdParams = new Dictionary<string, object>() {
                                                                                        { "SCHEME_CODE", itmMedSch.sSchemeCode.Trim() },
                                                                                        { "CLAIM_CODE", itmMedSch.sClaimCode.Trim() },
                                                                                        { "RANGE_TYPE", itmMedSch.sRangeType.Trim() },
                                                                                        { "TRNNO", iTrnNo},
                                                                                        { "CLAIMTYPE", "0" }
                                                                                    };
            string strSql = @"INSERT INTO MEDSCH(SCHEME_CODE,CLAIM_CODE,RANGE_TYPE,TRNNO,CLAIMTYPE) VALUES (" +
                                dbConn.ParamSyntax + "SCHEME_CODE," +
                                dbConn.ParamSyntax + "CLAIM_CODE," +
                                dbConn.ParamSyntax + "RANGE_TYPE," +
                                dbConn.ParamSyntax + "TRNNO," +
                                dbConn.ParamSyntax + "CLAIMTYPE)";

            return dbConn.ExecuteNonQuery(strSql, false, cmdParams);
        }

        /// <summary>
        /// Writes ten MEDTBL rows for itmMedTbl.iTrnNo in one batch: one with MAX_CLAIM, FROM and
        /// TO, and nine with only TRNNO. The caller must supply a TRNNO that already exists in
        /// MEDSCH for the joins in the read methods to see these rows.
        /// </summary>
        public bool InsertMedTbl(ref DbConnect dbConn, MedTblItem itmMedTbl)
        {
            Dictionary<string, object> cmdParams = new Dictionary<string, object>() {
                                                                                { "TRNNO", itmMedTbl.iTrnNo },
                                                                                { "MAX_CLAIM", itmMedTbl.dMaxClaim },
                                                                                { "FROM", itmMedTbl.dFrom },
                                                                                { "TO", itmMedTbl.dTo }
                                                                            };
            string strSql = @"INSERT INTO MEDTBL(TRNNO,MAX_CLAIM,[FROM],[TO]) VALUES (" +
                                                    dbConn.ParamSyntax + "TRNNO," +
                                                    dbConn.ParamSyntax + "MAX_CLAIM," +
                                                    dbConn.ParamSyntax + "FROM," +
                                                    dbConn.ParamSyntax + "TO);";

            for (int i = 0; i < 9; i++)
            {
                string strSqlInsert = @"INSERT INTO MEDTBL (TRNNO) VALUES (" +
                                        dbConn.ParamSyntax + "TRNNO);";

                strSql += strSqlInsert;
            }

            return dbConn.ExecuteNonQuery(strSql, false, cmdParams);
        }

        /// <summary>
        /// The &amp;&amp; short-circuits, so the MEDTBL update runs only after the MEDSCH update
        /// reports success. A false result can therefore mean either step failed, with ErrMsg taken
        /// from whichever ran last.
        /// </summary>
        public bool UpdateMedSchTbl(ref DbConnect dbConn, MedSchItem itmMedSch, MedTblItem itmMedTbl)
        {
            return UpdateMedSch(ref dbConn, itmMedSch, itmMedTbl) && UpdateMedTbl(ref dbConn, itmMedSch, itmMedTbl); 
        }

        /// <summary>
        /// Matches the MEDSCH row by itmMedTbl.iTrnNo, not by a value on the scheme item. Only
        /// CLAIM_CODE and RANGE_TYPE change; SCHEME_CODE and TRNNO stay as they are.
        /// </summary>
        public bool UpdateMedSch(ref DbConnect dbConn, MedSchItem itmMedSch, MedTblItem itmMedTbl)
        {
            Dictionary<string, object> cmdParams = new Dictionary<string, object>() 
                                                        {
                                                            { "CLAIM_CODE", itmMedSch.sClaimCode.Trim() },
                                                            { "RANGE_TYPE", itmMedSch.sRangeType.Trim() },
                                                            { "TRNNO", itmMedTbl.iTrnNo }
                                                        };
            string strSql = @"UPDATE MEDSCH set CLAIM_CODE = " + dbConn.ParamSyntax + "CLAIM_CODE, RANGE_TYPE = " + dbConn.ParamSyntax + "RANGE_TYPE " +
                                @"WHERE TRNNO = " + dbConn.ParamSyntax + "TRNNO";

            
            // The extra array passed to ExecuteNonQuery holds a true flag, the item being changed
            // and a label naming the operation.
            object[] objArr = new object[] {true, itmMedSch, "Update Med Scheme"};

            if (!dbConn.ExecuteNonQuery(strSql, false, cmdParams, objArr))
            {
                // ErrMsg is copied from the connection so callers can read the failure reason from
                // the adapter.
                this.ErrMsg = dbConn.ErrMsg;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Changes a single MEDTBL row, found by itmMedTbl.Id, so the other rows sharing its TRNNO
        /// stay as they are.
        /// </summary>
        public bool UpdateMedTbl(ref DbConnect dbConn, MedSchItem itmMedSch, MedTblItem itmMedTbl)
        {
            Dictionary<string, object> cmdParams = new Dictionary<string, object>() 
                                                        {
                                                            { "MAX_CLAIM", itmMedTbl.dMaxClaim },
                                                            { "FROM", itmMedTbl.dFrom },
                                                            { "TO", itmMedTbl.dTo },
                                                            { "ID", itmMedTbl.Id }
                                                        };

            string strSql = @"UPDATE MEDTBL 
                          SET MAX_CLAIM= " + dbConn.ParamSyntax + "MAX_CLAIM" +
                          @",[FROM]= " + dbConn.ParamSyntax + "FROM" +
                          @",[TO]= " + dbConn.ParamSyntax + "TO " +
                          @"WHERE ID = " + dbConn.ParamSyntax + "ID";

            object[] objArr = new object[] { true, itmMedTbl, "Update Entitlement" };

            if (!dbConn.ExecuteNonQuery(strSql, false, cmdParams, objArr))
            {
                this.ErrMsg = dbConn.ErrMsg;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Matches the CODE row by ID alone, without a 'BEN' category condition. Code and
        /// description are stored as passed, with no trimming. On failure ErrMsg is not copied,
        /// unlike the other update methods.
        /// </summary>
        public bool UpdateBenefitScheme(ref DbConnect dbConn, string sId, string sCode, string sDesc)
        {
            Dictionary<string, object> cmdParams = new Dictionary<string, object>() { 
                                                                                        {"CODE", sCode},
                                                                                        {"DESC", sDesc},
                                                                                        {"ID", sId}
                                                                                    };

            string strSql = @"update CODE set CODE = " + dbConn.ParamSyntax + "CODE,[DESC] = " 
                            + dbConn.ParamSyntax + "DESC  where ID = " 
                            + dbConn.ParamSyntax + "ID";

            return dbConn.ExecuteNonQuery(strSql, false,cmdParams);
        }

        /// <summary>
        /// Sets one employee's BENEFIT_SCHEME, matched by EMP_NO. Both values are passed through
        /// untrimmed.
        /// </summary>
        public bool UpdateEmpBenefitScheme(ref DbConnect dbConn, EmpBenfitSchemeItem itmEmpBenefitScheme)
        {
            Dictionary<string, object> cmdParams = new Dictionary<string, object>() { 
                                                                                        {"BENEFIT_SCHEME", itmEmpBenefitScheme.sBenefitScheme},
                                                                                        {"EMP_NO", itmEmpBenefitScheme.sEmpNo}
                                                                                    };

            string strSql = @"update EMPLOYEE 
                           set BENEFIT_SCHEME = " + dbConn.ParamSyntax + "BENEFIT_SCHEME" 
                           + @" where EMP_NO = " + dbConn.ParamSyntax + "EMP_NO";

            object[] obrArr = new object[] { true, itmEmpBenefitScheme, "Update Emp Benefit Scheme" };
            
            if (!dbConn.ExecuteNonQuery(strSql, false, cmdParams, obrArr))
            {
                this.ErrMsg = dbConn.ErrMsg;
                return false;
            }

            return true;
        }

        /// <summary>
        /// One command holds two statements that share the CODE parameter. MEDTBL rows go first
        /// because their subquery finds TRNNOs through MEDSCH; deleting MEDSCH first would leave
        /// those MEDTBL rows with nothing for the subquery to match.
        /// </summary>
        public bool DeleteBasedOnClaimCode(ref DbConnect dbConn, string sClaimCode)
        {
            Dictionary<string, object> cmdParams = new Dictionary<string, object>() { { "CODE", sClaimCode } };

            string strSql = @" delete FROM MEDTBL WHERE TRNNO IN (SELECT TRNNO FROM MEDSCH WHERE CLAIM_CODE=" + dbConn.ParamSyntax + @"CODE);
                             DELETE FROM MEDSCH WHERE CLAIM_CODE = " + dbConn.ParamSyntax + "CODE";

            if (!dbConn.ExecuteNonQuery(strSql, false, cmdParams))
            {
                this.ErrMsg = dbConn.ErrMsg;
                return false;
            }

            return true;
        }

        public bool DeleteMedSchTbl(ref DbConnect dbConn, string sTrnNo)
        {
            // MEDTBL rows are removed before their MEDSCH row, and the && stops the MEDSCH delete
            // if the MEDTBL delete fails.
            return DeleteMedTbl(ref dbConn, sTrnNo) && DeleteMedSch(ref dbConn, sTrnNo);
        }

        /// <summary>
        /// Removes a single MEDTBL row by ID. An empty MedTblItem fills the item slot of the extra
        /// array, since only the ID is known here.
        /// </summary>
        public bool DeleteMedTblItem(ref DbConnect dbConn, string sId)
        {
            Dictionary<string, object> cmdParams = new Dictionary<string, object>() { { "ID", sId } };

            string strSql = "DELETE FROM MEDTBL WHERE ID = " + dbConn.ParamSyntax + "ID";

            MedTblItem itm = new MedTblItem();

            object[] objArr = new object[] { true, itm, "Delete Entitlement" };

            if (!dbConn.ExecuteNonQuery(strSql, false, cmdParams, objArr))
            {
                this.ErrMsg = dbConn.ErrMsg;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Removes every MEDTBL row with this TRNNO, which covers the ten rows written by the
        /// insert methods. sTrnNo is passed as a string parameter.
        /// </summary>
        public bool DeleteMedTbl(ref DbConnect dbConn, string sTrnNo)
        {
            Dictionary<string, object> cmdParams = new Dictionary<string,object>() {{ "TRNNO",sTrnNo }};

            string strSql = "DELETE FROM MEDTBL WHERE TRNNO = " + dbConn.ParamSyntax + "TRNNO";

            MedTblItem itm = new MedTblItem();

            object[] objArr = new object[] { true, itm, "Delete Entitlement" };

            if (!dbConn.ExecuteNonQuery(strSql, false, cmdParams, objArr))
            {
                this.ErrMsg = dbConn.ErrMsg;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Removes the MEDSCH row for this TRNNO. When called through DeleteMedSchTbl, its MEDTBL
        /// rows are already gone.
        /// </summary>
        public bool DeleteMedSch(ref DbConnect dbConn, string sTrnNo)
        {
            Dictionary<string, object> cmdParams = new Dictionary<string, object>() { { "TRNNO", sTrnNo } };

            string strSql = "DELETE FROM MEDSCH WHERE TRNNO = " + dbConn.ParamSyntax + "TRNNO";

            MedSchItem itm = new MedSchItem();

            object[] objArr = new object[] { true, itm, "Delete Med Sch" };

            if (!dbConn.ExecuteNonQuery(strSql, false, cmdParams, objArr))
            {
                this.ErrMsg = dbConn.ErrMsg;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Deletes the 'BEN' CODE row, then the MEDTBL rows linked to the scheme, then its MEDSCH
        /// rows. Each statement runs as a separate command. If one fails the method stops and
        /// returns false, and the earlier statements are not undone here.
        /// </summary>
        public bool DeleteBenefitScheme(ref DbConnect dbConn, string sSchemeCode)
        {
            // MEDTBL must come before MEDSCH in this array because its subquery finds the TRNNOs
            // through MEDSCH rows that the third statement removes.
            string[] objSql = new string[]{@"DELETE FROM CODE WHERE CODE = " + dbConn.ParamSyntax + "CODE AND CATEGORY = 'BEN'",
                                           @"DELETE FROM MEDTBL WHERE TRNNO IN (SELECT TRNNO FROM MEDSCH WHERE SCHEME_CODE = " + dbConn.ParamSyntax + "SCHEME_CODE)",
                                           @"DELETE FROM MEDSCH WHERE SCHEME_CODE = " + dbConn.ParamSyntax + "SCHEME_CODE"};

            /*LOOP SQL*/
            int i = 0;
            foreach (string s in objSql)
            {
                // The counter picks the parameter name for each statement. For example, i = 0
                // binds CODE, while i = 1 and i = 2 bind SCHEME_CODE, each to the same sSchemeCode
                // value.
                Dictionary<string, object> cmdParams = new Dictionary<string, object>() { { (i == 0 ? "CODE" : "SCHEME_CODE"), sSchemeCode } };
                object itm;

                // The item passed with each statement matches the table it affects:
                // BenefitSchemeItem for CODE, MedTblItem for MEDTBL and MedSchItem for MEDSCH.
                if (i == 0)
                    itm = new BenefitSchemeItem();
                else if (i == 1)
                    itm = new MedTblItem();
                else
                    itm = new MedSchItem();

                object[] objArr = new object[] { true, itm, "Delete Benefit Scheme" };

                if (!dbConn.ExecuteNonQuery(s, false, cmdParams, objArr))
                {
                    this.ErrMsg = dbConn.ErrMsg;
                    return false;
                }

                i++; //ADD COUNTER
            }

            return true;
        }

        /// <summary>
        /// Reports whether at least one 'BEN' row exists in CODE; the CASE expression gives 1 for
        /// any count above zero and 0 otherwise.
        /// </summary>
        public bool IsBenSchemeFound(ref DbConnect dbConn)
        {
            double dResult = 0;

            dbConn.ExecuteScalar(@"SELECT CASE WHEN COUNT(*) > 0 THEN 1 ELSE 0 END 
                                  FROM CODE WHERE CATEGORY = 'BEN' ", false, ref dResult);
            return (dResult > 0);
        }
    }
}

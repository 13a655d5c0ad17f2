/*
 * Reads and changes yearly entitlement rows in the MEDENT table, one per employee, claim code and
 * year. Open builds a SELECT with a {0} slot, fills it with optional AND filters from the
 * Parameter's Query, and returns the raw DataTable. The employee name is joined in, and CONSUMED,
 * the total of approved MEDICAL claims for the same employee, code and year, is computed per row.
 * When the session's EvratoFlexiClaimCode is set, Open switches to a wrapped query that works out
 * TOTAL, BF and BALANCE for that claim code from carry-forward and bonus tables. Update, Delete
 * and IsAdjusted each work on a single row by ID and copy dbConn.ErrMsg into ErrMsg on failure.
 */
using System.Collections.Generic;
using Lorrerex.DbUtil;
using System.Data;
using Lorrerex.eSolution.eClaim.Core;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.Adapter;

namespace Lorrerex.eSolution.eClaim.Data
{
    /// <summary>
    /// A class that will deal with all the database access for EmpYearlyEntItem class only
    /// </summary>
    public partial class EmpYearlyEntAdapter : BaseAdapter
    {
        /// <summary>
        /// Filters for Open. Each non-empty field adds one AND clause, and an empty or null field
        /// leaves that column unfiltered.
        /// </summary>
        public class Query
        {
            public string EmpNo;
            public string Year;
            public string ClaimCode;
            public string SubCode;
        }
        public class Parameter
        {
            public Field Field;
            /// <summary>
            /// Created with the object so callers can set filters directly on Query.
            /// </summary>
            public Query Query = new Query();
            public GroupBy GroupBy;
            public OrderBy OrderBy;

        }
        /// <summary>
        /// Returns a DataTable containing the EmpYearlyEnt information 
        /// </summary>
        /// <param name="dbConn">DbConnect object to get the connection to the database</param>
        /// <param name="prmEnt">The Parameter object that contains the fields and query param</param>
        /// <returns>Returns a DataTable from the query</returns>
        public DataTable Open(ref DbConnect dbConn, EmpYearlyEntAdapter.Parameter prmEnt)
        {
            Dictionary<string, object> lstParam = new Dictionary<string, object>();
            string sSQL = string.Empty;
            string sWCls = string.Empty;

            //QUERY
            string sSQLUnion = "SELECT M.ID,M.EMP_NO,E.EMP_NAME,M.CLAIM_CODE,M.YEAR,M.BF,M.[CURRENT],M.BALANCE,M.SUBCLAIM,M.BF+M.[CURRENT] AS TOTAL," +
                                "(SELECT SUM(EMPLOYER_AMOUNT) FROM MEDICAL WHERE CLAIM_APPROVED=1 AND MEDICAL_CODE=M.CLAIM_CODE AND EMPCODE=M.EMP_NO " +
                                "AND YEAR(MEDICAL_DATE)=CAST(M.YEAR AS " + Helper.SqlCast("SQL_INTEGER", dbConn.DbSource) + ")) AS CONSUMED " +
                                "FROM MEDENT M INNER JOIN EMPLOYEE E ON M.EMP_NO=E.EMP_NO " +
                                "WHERE 1=1 {0}";

            //EVRATO
            if (!string.IsNullOrEmpty(Lorrerex.eSolution.eClaim.Core.EClaimSession.EvratoFlexiClaimCode))
            {
                // In this mode the sub-claim filter is cleared, because the inner query already
                // keeps only rows with a null or empty SUBCLAIM.
                prmEnt.Query.SubCode = string.Empty;
                lstParam.Add("FLEXI_CODE", Lorrerex.eSolution.eClaim.Core.EClaimSession.EvratoFlexiClaimCode);
                // For the flexi code: TOTAL is CURRENT, plus last year's carry-forward
                // entitlement, plus the largest bonus whose SERVICE_LENGTH is at most the query
                // year minus the hire year. BF shows the carry-forward instead. For example,
                // CURRENT 500, carry-forward 200 and bonus 100 give TOTAL 800. With 300 consumed,
                // BALANCE is 500. Other codes keep TOTAL = BF + CURRENT. The YEAR parameter used
                // here is added only by the Year filter below.
                sSQLUnion = "SELECT T.*,TOTAL-ISNULL(CONSUMED,0) AS BALANCE FROM (" +
                            "SELECT M.ID,M.EMP_NO,E.EMP_NAME,M.CLAIM_CODE,M.YEAR, " +
                            "M.[CURRENT],M.SUBCLAIM, " +
                            "CASE CLAIM_CODE WHEN " + dbConn.ParamSyntax + "FLEXI_CODE THEN M.[CURRENT]+ISNULL(C.ENTITLEMENT,0)+ISNULL((SELECT MAX(BONUS) FROM BONUS_ENTITLEMENT WHERE SERVICE_LENGTH<=" + dbConn.ParamSyntax + "YEAR-YEAR(E.HIRED_DATE)),0) " +
                            "ELSE M.BF+M.[CURRENT] END AS TOTAL, " +
                            "CASE CLAIM_CODE WHEN " + dbConn.ParamSyntax + "FLEXI_CODE THEN ISNULL(C.ENTITLEMENT,0) ELSE M.BF END AS BF, " +
                            "CASE CLAIM_CODE WHEN " + dbConn.ParamSyntax + "FLEXI_CODE THEN (SELECT MAX(BONUS) FROM BONUS_ENTITLEMENT WHERE SERVICE_LENGTH<=" + dbConn.ParamSyntax + "YEAR-YEAR(E.HIRED_DATE)) ELSE M.BONUSAMT END AS BONUSAMT, " +
                            "(SELECT SUM(EMPLOYER_AMOUNT) FROM MEDICAL WHERE CLAIM_APPROVED=1 AND MEDICAL_CODE=M.CLAIM_CODE AND EMPCODE=M.EMP_NO " +
                            "AND YEAR(MEDICAL_DATE)=CAST(M.YEAR AS " + Helper.SqlCast("SQL_INTEGER", dbConn.DbSource) + ")) AS CONSUMED " +
                            "FROM MEDENT M LEFT JOIN EMPLOYEE E ON E.EMP_NO=M.EMP_NO " +
                            "LEFT JOIN ENTITLEMENT_CARRY_FORWARD C ON C.EMP_NO=M.EMP_NO AND C.[YEAR]=(" + dbConn.ParamSyntax + "YEAR-1) " +
                            "WHERE (M.SUBCLAIM IS NULL OR M.SUBCLAIM='') {0}) AS T";
            }

            // Each clause starts with AND and ends with a space, so it can follow "WHERE 1=1" or
            // the SUBCLAIM test and can be chained in any combination.
            if (!string.IsNullOrEmpty(prmEnt.Query.EmpNo))
            {
                sWCls = sWCls + "AND M.EMP_NO=" + dbConn.ParamSyntax + "EMP_NO ";
                lstParam.Add("EMP_NO", prmEnt.Query.EmpNo);
            }
            if (!string.IsNullOrEmpty(prmEnt.Query.Year))
            {
                sWCls = sWCls + "AND M.[YEAR]=" + dbConn.ParamSyntax + "YEAR ";
                lstParam.Add("YEAR", prmEnt.Query.Year);
            }
            if (!string.IsNullOrEmpty(prmEnt.Query.ClaimCode))
            {
                sWCls = sWCls + "AND M.[CLAIM_CODE]=" + dbConn.ParamSyntax + "CLAIM_CODE ";
                lstParam.Add("CLAIM_CODE", prmEnt.Query.ClaimCode);
            }
            if (!string.IsNullOrEmpty(prmEnt.Query.SubCode))
            {
                sWCls = sWCls + "AND M.[SUBCLAIM]=" + dbConn.ParamSyntax + "SUBCLAIM ";
                lstParam.Add("SUBCLAIM", prmEnt.Query.SubCode);
            }

            // Places the joined filters inside whichever query was chosen. In the flexi query they
            // sit inside the subquery, before the alias T.
            sSQL = string.Format(sSQLUnion, sWCls);

            // On success the table is returned even if it has zero rows. Only a failed query
            // returns null.
            if (!dbConn.OpenTable(sSQL, false, "dtEmpYearlyEnt", lstParam))
            {
                ErrMsg = dbConn.ErrMsg;
                return null;
            }
            else
                return dbConn.dbDataSet.Tables["dtEmpYearlyEnt"];
        }

        public bool Update(ref DbConnect dbConn, EmpYearlyEntItem itmEmpEnt)
        {

            // The BF entry assigns to itmEmpEnt.dBF, setting it to 0 when IncludeBroughtForward is
            // false, and runs before BALANCE is computed. So dBF 100 and dCurrent 500 store
            // BALANCE 500 without brought-forward and 600 with it. The item keeps the zeroed dBF
            // afterwards.
            Dictionary<string, object> lstParam = new Dictionary<string, object>
                                                   {
                                                       { "ID", itmEmpEnt.ID },
                                                       { "YEAR", itmEmpEnt.sYear },
                                                       { "BF", itmEmpEnt.dBF = (itmEmpEnt.IncludeBroughtForward ? itmEmpEnt.dBF : 0) },
                                                       { "CURRENT", itmEmpEnt.dCurrent },
                                                       { "BALANCE", (itmEmpEnt.dBF + itmEmpEnt.dCurrent) }
                                                   };
            // The {0} slot, before the WHERE, is where the optional ADJUSTED assignment is placed.
            string sSQL = @"Update MEDENT 
                            SET [YEAR] = " + dbConn.ParamSyntax + @"YEAR,
                            BF = " + dbConn.ParamSyntax + @"BF,
                            [CURRENT] = " + dbConn.ParamSyntax + @"CURRENT,
                            BALANCE = " + dbConn.ParamSyntax + @"BALANCE
                            {0}
                            WHERE ID = " + dbConn.ParamSyntax + "ID";

            // ADJUSTED is written only when bAdjusted is true, so this method never sets a stored
            // flag back to false.
            if (!itmEmpEnt.bAdjusted)
                sSQL = string.Format(sSQL, ""); // Supplement Not Adjusted 
            else
            {
                lstParam.Add("ADJUSTED", itmEmpEnt.bAdjusted);
                sSQL = string.Format(sSQL, ",ADJUSTED = " + dbConn.ParamSyntax + "ADJUSTED "); // Supplement Adjusted
            }

            object[] oParams = new object[] { true, itmEmpEnt, "Update Emp Yearly Ent."};
            if (!dbConn.ExecuteNonQuery(sSQL, false, lstParam, oParams))
            {
                ErrMsg = dbConn.ErrMsg;
                return false;
            }
            else
                return true;
        }

        public bool Delete(ref DbConnect dbConn, int id)
        {
            // Deletes a single entitlement row by ID.
            Dictionary<string, object> lstParam = new Dictionary<string, object> { { "ID", id } };
            string sSQL = "DELETE FROM MEDENT WHERE ID = " + dbConn.ParamSyntax + "ID";

            EmpYearlyEntItem empYearlyEntItem = new EmpYearlyEntItem();

            object[] oParams = new object[] { true, empYearlyEntItem, "Delete Emp Yearly Ent." };
            if (!dbConn.ExecuteNonQuery(sSQL, false, lstParam, oParams))
            {
                ErrMsg = dbConn.ErrMsg;
                return false;
            }
            else
                return true;
        }

        /// <summary>
        /// Reports whether a new CURRENT value differs from the stored one. The SQL yields 1 on a
        /// difference and 0 on a match.
        /// </summary>
        public bool IsAdjusted(ref DbConnect dbConn, int id, double dNewValue)
        {
            Dictionary<string, object> lstParam = new Dictionary<string, object>{ 
                                                                                    { "ID", id },
                                                                                    { "CURRENT_VALUE", dNewValue }
                                                                                };
            string sSQL = @"SELECT CASE WHEN [CURRENT] <> " + dbConn.ParamSyntax + @"CURRENT_VALUE THEN 1 ELSE 0 END
                            FROM MEDENT 
                            WHERE ID = " + dbConn.ParamSyntax + "ID";

            int isAdjusted = 0;
            // A failed query sets ErrMsg and returns false, the same answer as an unchanged value.
            if (!dbConn.ExecuteScalar(sSQL, false, ref isAdjusted, lstParam))
            {
                ErrMsg = dbConn.ErrMsg;
                return false;
            }
            else
                return (isAdjusted > 0);
        }

    }
}

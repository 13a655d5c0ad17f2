/*
 * Lists the employees a login user may pick as entry officer. It first reads that user's stored
 * filter rows from E_SETUP0 joined to a query-detail table. Core.Helper.GetSqlQuery then turns
 * those rows into a WHERE expression and its parameters, and a second query selects matching
 * active employees other than the user. Null comes back when either query fails or no expression
 * is produced.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Xml.Serialization;

using Lorrerex.DbUtil;
using Lorrerex.eSolution.Adapter;

namespace Lorrerex.eSolution.eClaim.Data
{
    public class EntryofficerAdapter : BaseAdapter
    {
        public struct Query
        {
            public string sId;
        }

        public class Parameter
        {
            public Query Query = default(Query);
            public Field Field;
            public OrderBy OrderBy;
            public GroupBy GroupBy;
        }



        public DataTable GetEntryOfficer(ref DbUtil.DbConnect dbConn, string sLoginUser, DateTime dtLoginDate, string dtCutOffField = "TERMINATION_DATE")
        {
            // The setup row is keyed by the login user with the suffix "@ntry" appended.
            Dictionary<string, Object> dict = new Dictionary<string, object>() { { "PARAM", sLoginUser + "@ntry" } };

            string sSql = "SELECT Q.LeftFlag,Q.OperateFlag,Q.FieldValue,Q.ColumnName,Q.RightFlag,Q.RelType \r\n" +
                                    "FROM ReportDetail Q,E_SETUP0 E \r\n" +
                                    "WHERE E.PARAM = " + dbConn.ParamSyntax + "PARAM ";

            // On the sDbAccess source, MEMO is cast to CHAR before it is compared with ReportId.
            sSql += dbConn.DbSource.Equals(enumDbSource.sDbAccess) ? "AND CAST(E.MEMO AS CHAR) = Q.ReportId " : "AND E.MEMO = Q.ReportId ";

            // the Advantage source keeps the query in QUERY (RoleSetup/QuerySetup), the columns GetSqlQuery reads there (as GetAdminQuery)
            if (!dbConn.DbSource.Equals((int)DbConnect.DataBaseSyntax.DB_SQLSERVER))
                sSql = "SELECT Q.STATUS,Q.OP,Q.VALUE,Q.FIELD,Q.STATUS2,Q.RELATION FROM QUERY Q,E_SETUP0 E WHERE E.PARAM = " + dbConn.ParamSyntax + "PARAM AND E.MEMO = Q.CODE ";

            sSql += "ORDER BY Q.ID";

            if (!dbConn.OpenTable(sSql, false, "dtEntryOfficer", dict))
            {
                return null;
            }
            else
            {
                // A fresh dict holds only the parameters of the employee query. GetSqlQuery may
                // add its own parameters to it, and EMP_NO is added afterwards.
                dict = new Dictionary<string, object>();

                DataTable dtEntryOfficer = dbConn.dbDataSet.Tables["dtEntryOfficer"];

                string sColExpr = Core.Helper.GetSqlQuery(ref dbConn, dtEntryOfficer, ref dict);

                if (!string.IsNullOrEmpty(sColExpr))
                {
                    string sSql1 = "SELECT LTRIM(RTRIM(EMP_NO)) AS EMP_NO,LTRIM(RTRIM(EMP_NAME)) + ' [' + LTRIM(RTRIM(EMP_NO)) +'] ' AS EMP_NAME FROM EMPLOYEE WHERE (" + sColExpr + ")";
                    // An employee counts while the cut-off column is null or on or after the login
                    // date, which is written as a yyyy-MM-dd literal.
                    sSql1 += " AND ((" + dtCutOffField + " IS NULL) OR (" + dtCutOffField + ">='" + dtLoginDate.ToString("yyyy-MM-dd") + "'))";
                    sSql1 += " AND EMP_NO <> " + dbConn.ParamSyntax + "EMP_NO ";
                    // With EntryOfficerOnDegree set, the grade must equal that of the user's
                    // reporting manager or of any employee who shares the user's manager. The
                    // single EMP_NO parameter serves all three places.
                    if (Core.EClaimSession.EntryOfficerOnDegree){
                        sSql1 += "and grade in ((select b.grade from employee a left join employee b on a.reporting_to=b.emp_no where a.emp_no="+ dbConn.ParamSyntax  + "EMP_NO";
                        sSql1 += " ) ";                        
                        sSql1 += "union (select b.grade from employee a left join employee b on a.reporting_to=b.reporting_to where a.emp_no = " +dbConn.ParamSyntax + "EMP_NO)) ";                        
                    }
                    sSql1 += " ORDER BY EMP_NAME";
                    dict.Add("EMP_NO", sLoginUser);

                    if (!dbConn.OpenTable(sSql1, false, "dtGetEntryOfficer", dict)) { return null; }
                    else { return dbConn.dbDataSet.Tables["dtGetEntryOfficer"]; }
                }
                else { return null; }
            }
        }
    }
}

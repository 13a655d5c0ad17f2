/*
 * Finds and maintains pairs of employee records in one company that share a dash-stripped NEW_IC
 * or PASSPORT_NO value. GetEmployeeDuplicateNIRC runs one duplicate query per column and merges
 * the two results on EMP_NO. It then builds one row per shared value, placing one employee in
 * EMP_NO and the other in EMP_NO1. GetEmpMergeData fills the same seven-column layout from stored
 * EMPLINK rows, and the other methods are thin wrappers over DbConnect statements and lookups.
 * Every method overwrites the shared sSQL and bResult, copies DbConn.ErrMsg into ErrMsg on
 * failure, and sends caller text placed inside quoted SQL literals through SqlText.
 */
using System;
using System.Data;
using Lorrerex.DataUtil;

using Lorrerex.DbUtil;
using System.Collections.Generic;
using System.Web.Configuration;
using System.Web.SessionState;
using System.Web.Security;


namespace Lorrerex.eSolution.ePayroll.Adapter
{
    public class LinkedEmpNoAdapterMY
    {
        /// <summary>
        /// Backing fields shared by all methods. Each call overwrites sSQL and bResult, so
        /// concurrent calls on one instance overwrite each other's values.
        /// </summary>
        private string sErrMsg;
        private bool _bResult;
        private string _sSQL;
        private string _sSQL2;

        #region Property
        public string ErrMsg
        {
            get { return sErrMsg; }
            set { sErrMsg = value; }
        }

        protected bool bResult
        {
            get { return _bResult; }
            set { _bResult = value; }
        }

        protected string sSQL
        {
            get { return _sSQL; }
            set { _sSQL = value; }
        }

        protected string sSQL2
        {
            get { return _sSQL2; }
            set { _sSQL2 = value; }
        }
        #endregion////Property
        #region Method

        /// <summary>
        /// Fills temp2 with one pair row per duplicated ID. If either query fails it returns false
        /// and leaves temp2 as the caller passed it.
        /// </summary>
        public bool GetEmployeeDuplicateNIRC(ref DbConnect DbConn, bool bWithTrans, CommonsClass item, ref DataTable temp2)
        {
            DataTable dtEmp = new DataTable();
            DataTable dtEmp2 = new DataTable();
            // The inner query keeps dash-stripped NEW_IC values that occur more than once among
            // the company's employees. Those employees must be joined to EMP_PAYITEM_MY with
            // EXCLUDE_FORM_E '2', hired by dToDate, and either paid on or after dFromDate or never
            // paid (null or 1900-01-01). The outer query returns every company employee with such
            // a value in the same date window, without the EXCLUDE_FORM_E filter. The value is
            // aliased EMPID so that the passport rows share a column name. Dates are embedded as
            // MM/dd/yyyy.
            sSQL = "SELECT EMP_NO, REPLACE(EMPLOYEE.NEW_IC,'-','') [EMPID],HIRED_DATE,COMPANY_CODE,LAST_PAYMENT_DATE,EMP_NAME\n" +
                    " FROM EMPLOYEE\n" +
                    " WHERE REPLACE(EMPLOYEE.NEW_IC,'-','') IN ( SELECT REPLACE(EMPLOYEE.NEW_IC,'-','') [NEW_IC] FROM dbo.EMPLOYEE INNER JOIN dbo.EMP_PAYITEM_MY ON EMPLOYEE.EMP_NO = EMP_PAYITEM_MY.EMP_NO\n" +
                    "                            WHERE (EMPLOYEE.NEW_IC IS NOT NULL AND LTRIM(RTRIM(EMPLOYEE.NEW_IC)) != '') AND ((LAST_PAYMENT_DATE >= '" + item.dFromDate.ToString("MM/dd/yyyy") + "')" +
                    "  OR  LAST_PAYMENT_DATE IS NULL OR LAST_PAYMENT_DATE = '1900-01-01')\n" +
                    "                            AND HIRED_DATE <= '" + item.dToDate.ToString("MM/dd/yyyy") + "'\n" +
                    "                            AND EMP_PAYITEM_MY.EXCLUDE_FORM_E = '2' AND EMPLOYEE.COMPANY_CODE = '" + SqlText(item.sCompanyCode) + "'\n" +
                    "                            GROUP BY REPLACE(EMPLOYEE.NEW_IC,'-','') HAVING COUNT(REPLACE(EMPLOYEE.NEW_IC,'-','')) > 1)\n" +
                    " AND COMPANY_CODE = '" + SqlText(item.sCompanyCode) + "'\n" +
                    " AND ((LAST_PAYMENT_DATE >= '" + item.dFromDate.ToString("MM/dd/yyyy") + "')" +
                    "  OR  LAST_PAYMENT_DATE IS NULL OR LAST_PAYMENT_DATE = '1900-01-01')\n" +
                    " AND HIRED_DATE <= '" + item.dToDate.ToString("MM/dd/yyyy") + "'\n" +
                    " ORDER BY NEW_IC, LAST_PAYMENT_DATE DESC";
            bResult = DbConn.OpenTable(sSQL, ref dtEmp);

            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            else
            {
                // Same search over PASSPORT_NO. Its rows also expose the value as EMPID, so both
                // tables have the same columns for the merge.
                sSQL2 = "SELECT EMP_NO, REPLACE(EMPLOYEE.PASSPORT_NO,'-','') [EMPID],HIRED_DATE,COMPANY_CODE,LAST_PAYMENT_DATE,EMP_NAME\n" +
                     " FROM EMPLOYEE\n" +
                     " WHERE REPLACE(EMPLOYEE.PASSPORT_NO,'-','') IN ( SELECT REPLACE(EMPLOYEE.PASSPORT_NO,'-','') [PASSPORT_NO] FROM dbo.EMPLOYEE INNER JOIN dbo.EMP_PAYITEM_MY ON EMPLOYEE.EMP_NO = EMP_PAYITEM_MY.EMP_NO\n" +
                     "                            WHERE (EMPLOYEE.PASSPORT_NO IS NOT NULL AND LTRIM(RTRIM(EMPLOYEE.PASSPORT_NO)) != '') AND ((LAST_PAYMENT_DATE >= '" + item.dFromDate.ToString("MM/dd/yyyy") + "') " +
                     "OR  LAST_PAYMENT_DATE IS NULL OR LAST_PAYMENT_DATE = '1900-01-01')\n" +
                     "                            AND HIRED_DATE <= '" + item.dToDate.ToString("MM/dd/yyyy") + "'\n" +
                     "                            AND EMP_PAYITEM_MY.EXCLUDE_FORM_E = '2' AND EMPLOYEE.COMPANY_CODE = '" + SqlText(item.sCompanyCode) + "'\n" +
                     "                            GROUP BY REPLACE(EMPLOYEE.PASSPORT_NO,'-','') HAVING COUNT(REPLACE(EMPLOYEE.PASSPORT_NO,'-','')) > 1)\n" +
                     " AND COMPANY_CODE = '" + SqlText(item.sCompanyCode) + "'\n" +
                     " AND ((LAST_PAYMENT_DATE >= '" + item.dFromDate.ToString("MM/dd/yyyy") + "') " +
                     " OR  LAST_PAYMENT_DATE IS NULL OR LAST_PAYMENT_DATE = '1900-01-01')\n" +
                     " AND HIRED_DATE <= '" + item.dToDate.ToString("MM/dd/yyyy") + "'\n" +
                     " ORDER BY PASSPORT_NO, LAST_PAYMENT_DATE DESC";
                bResult = DbConn.OpenTable(sSQL2, ref dtEmp2);

                if (!bResult)
                {
                    sErrMsg = DbConn.ErrMsg;
                    return bResult;
                }

                // With EMP_NO as the key, Merge updates an employee found by both queries instead
                // of adding a second row. The incoming passport row overwrites that employee's
                // EMPID, so the employee is then grouped only under the passport value.
                dtEmp.PrimaryKey = new DataColumn[1] { dtEmp.Columns["EMP_NO"] };
                dtEmp2.PrimaryKey = new DataColumn[1] { dtEmp2.Columns["EMP_NO"] };

                dtEmp.Merge(dtEmp2);
                // Replaces whatever temp2 held with a new table. Its columns match the layout
                // GetEmpMergeData builds.
                temp2 = new DataTable();
                temp2.Columns.Add("EMP_NO", typeof(string));
                temp2.Columns.Add("EMP_NO1", typeof(string));
                temp2.Columns.Add("EMP_NAME", typeof(string));
                temp2.Columns.Add("EMP_NAME1", typeof(string));
                temp2.Columns.Add("HIRED_DATE", typeof(DateTime));
                temp2.Columns.Add("COMPANYCODE", typeof(string));
                temp2.Columns.Add("YEAR", typeof(string));
                DataView dv = new DataView(dtEmp);
                // Each distinct (EMPID, COMPANY_CODE) combination is one candidate group and
                // yields at most one output row.
                DataTable distinctValues = dv.ToTable(true, "EMPID", "COMPANY_CODE");//DETERMINES THE DISTINCT VALUES FROM THE DATATABLE USING THE ToTable METHOD.

                for (int i = 0; i < distinctValues.Rows.Count; i++)
                {
                    // Values are trimmed before they are put into the filter expression.
                    DataRow[] dr = dtEmp.Select("EMPID = '" + distinctValues.Rows[i]["EMPID"].ToString().Trim() + "' AND COMPANY_CODE = '" + distinctValues.Rows[i]["COMPANY_CODE"].ToString().Trim() + "'");
                    // Groups reduced to one row by the merge produce nothing. Only the first two
                    // matches are compared, and any further matches are ignored.
                    if (dr != null && dr.Length > 1)
                    {
                        DataRow dr1 = temp2.NewRow();
                        // When dr[0] has a last payment date: if dr[1] also has one, the
                        // later-paid record becomes EMP_NO and the other becomes EMP_NO1, whose
                        // HIRED_DATE is kept. Otherwise dr[1] becomes EMP_NO. For example, if
                        // dr[0] was last paid in month 1 and dr[1] in month 2, dr[1] is EMP_NO and
                        // dr[0] supplies EMP_NO1 and HIRED_DATE. A stored 1900-01-01 is not empty,
                        // so it is compared as the earliest date.
                        if (!string.IsNullOrEmpty(dr[0]["LAST_PAYMENT_DATE"].ToString()))
                        {
                            if (!string.IsNullOrEmpty(dr[0]["LAST_PAYMENT_DATE"].ToString()) && !string.IsNullOrEmpty(dr[1]["LAST_PAYMENT_DATE"].ToString()))
                            {
                                if (Convert.ToDateTime(dr[0]["LAST_PAYMENT_DATE"]) > Convert.ToDateTime(dr[1]["LAST_PAYMENT_DATE"]))
                                {
                                    dr1["EMP_NO"] = dr[0]["EMP_NO"];
                                    dr1["EMP_NAME"] = dr[0]["EMP_NAME"];
                                    dr1["EMP_NO1"] = dr[1]["EMP_NO"];
                                    dr1["EMP_NAME1"] = dr[1]["EMP_NAME"];
                                    dr1["HIRED_DATE"] = dr[1]["HIRED_DATE"];
                                    dr1["COMPANYCODE"] = dr[0]["COMPANY_CODE"];
                                    dr1["YEAR"] = item.sYear;
                                }
                                else
                                {
                                    dr1["EMP_NO"] = dr[1]["EMP_NO"];
                                    dr1["EMP_NAME"] = dr[1]["EMP_NAME"];
                                    dr1["EMP_NO1"] = dr[0]["EMP_NO"];
                                    dr1["EMP_NAME1"] = dr[0]["EMP_NAME"];
                                    dr1["HIRED_DATE"] = dr[0]["HIRED_DATE"];
                                    dr1["COMPANYCODE"] = dr[1]["COMPANY_CODE"];
                                    dr1["YEAR"] = item.sYear;
                                }
                            }
                            else
                            {
                                dr1["EMP_NO"] = dr[1]["EMP_NO"];
                                dr1["EMP_NAME"] = dr[1]["EMP_NAME"];
                                dr1["EMP_NO1"] = dr[0]["EMP_NO"];
                                dr1["EMP_NAME1"] = dr[0]["EMP_NAME"];
                                dr1["HIRED_DATE"] = dr[0]["HIRED_DATE"];
                                dr1["COMPANYCODE"] = dr[1]["COMPANY_CODE"];
                                dr1["YEAR"] = item.sYear;
                            }
                            temp2.Rows.Add(dr1);
                        }
                        else if (Convert.ToDateTime(dr[0]["HIRED_DATE"]) > Convert.ToDateTime(dr[1]["HIRED_DATE"]))
                        {
                            dr1["EMP_NO"] = dr[0]["EMP_NO"];
                            dr1["EMP_NAME"] = dr[0]["EMP_NAME"];
                            dr1["EMP_NO1"] = dr[1]["EMP_NO"];
                            dr1["EMP_NAME1"] = dr[1]["EMP_NAME"];
                            dr1["HIRED_DATE"] = dr[1]["HIRED_DATE"];
                            dr1["COMPANYCODE"] = dr[0]["COMPANY_CODE"];
                            dr1["YEAR"] = item.sYear;
                            temp2.Rows.Add(dr1);
                        }
                        else
                        {
                            dr1["EMP_NO"] = dr[1]["EMP_NO"];
                            dr1["EMP_NAME"] = dr[1]["EMP_NAME"];
                            dr1["EMP_NO1"] = dr[0]["EMP_NO"];
                            dr1["EMP_NAME1"] = dr[0]["EMP_NAME"];
                            dr1["HIRED_DATE"] = dr[0]["HIRED_DATE"];
                            dr1["COMPANYCODE"] = dr[1]["COMPANY_CODE"];
                            dr1["YEAR"] = item.sYear;
                            temp2.Rows.Add(dr1);
                        }
                    }
                }
                // Only true reaches this point, even when temp2 ends up empty.
                return bResult;
            }
        }
        /// <summary>
        /// Builds the pair table from EMPLINK rows for the company and year, looking up the EMP_NO
        /// and EMP_NO_OLD of each link with a separate EMPLOYEE query. With no link rows, dtEmp
        /// stays empty and true is returned.
        /// </summary>
        public bool GetEmpMergeData(ref DbConnect DbConn, ref DataTable dtEmp, CommonsClass item)
        {
            dtEmp = new DataTable();
            DataTable dtEmp1 = new DataTable();
            DataTable dtEmp2 = new DataTable();
            DataRow drResultTemp = null;
            dtEmp = new DataTable();
            dtEmp.Columns.Add("EMP_NO", typeof(string));
            dtEmp.Columns.Add("EMP_NO1", typeof(string));
            dtEmp.Columns.Add("EMP_NAME", typeof(string));
            dtEmp.Columns.Add("EMP_NAME1", typeof(string));
            dtEmp.Columns.Add("HIRED_DATE", typeof(DateTime));
            dtEmp.Columns.Add("COMPANYCODE", typeof(string));
            dtEmp.Columns.Add("YEAR", typeof(string));

            sSQL = "SELECT * FROM EMPLINK WHERE COMPANY_CODE = '" + SqlText(item.sCompanyCode) + "' AND [YEAR]='" + SqlText(item.sYear) + "'";
            bResult = DbConn.OpenTable(sSQL, ref dtEmp1);
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            else
            {
                if (dtEmp1 != null && dtEmp1.Rows.Count > 0)
                {
                    foreach (DataRow row in dtEmp1.Rows)
                    {
                        drResultTemp = dtEmp.NewRow();
                        // Only EMP_NO and EMP_NAME are read from this lookup. The style-103 text
                        // hire date it returns is not used.
                        sSQL = "SELECT EMP_NO,EMP_NAME,CONVERT(VARCHAR, HIRED_DATE,103)HIRED_DATE FROM EMPLOYEE WHERE EMP_NO='" + SqlText(row["EMP_NO"].ToString()) + "'";
                        bResult = DbConn.OpenTable(sSQL, ref dtEmp2);
                        if (!bResult)
                        {
                            sErrMsg = DbConn.ErrMsg;
                            return bResult;
                        }
                        // If the current employee is missing, EMP_NO and EMP_NAME stay null, but
                        // the row is still added below.
                        if (dtEmp2.Rows.Count > 0)
                        {
                            drResultTemp["EMP_NO"] = dtEmp2.Rows[0]["EMP_NO"];
                            drResultTemp["EMP_NAME"] = dtEmp2.Rows[0]["EMP_NAME"];
                        }
                        sSQL = "SELECT EMP_NO,EMP_NAME,HIRED_DATE FROM EMPLOYEE WHERE EMP_NO='" + SqlText(row["EMP_NO_OLD"].ToString()) + "'";
                        bResult = DbConn.OpenTable(sSQL, ref dtEmp2);
                        if (!bResult)
                        {
                            sErrMsg = DbConn.ErrMsg;
                            return bResult;
                        }
                        // If the old employee is missing, HIRED_DATE, COMPANYCODE and YEAR also
                        // stay null, and the row is still added.
                        if (dtEmp2.Rows.Count > 0)
                        {
                            drResultTemp["EMP_NO1"] = dtEmp2.Rows[0]["EMP_NO"];
                            drResultTemp["EMP_NAME1"] = dtEmp2.Rows[0]["EMP_NAME"];

                            if (row["EMP_NO"].ToString().Trim() == string.Empty && row["EMP_NO"].ToString().Trim() != string.Empty)
                            {
                                drResultTemp["HIRED_DATE"] = row["HIRED_DATE"];
                            }
                            else
                            {
                                // The hire date comes back as a date value and is stored into a
                                // DateTime column.
                                drResultTemp["HIRED_DATE"] = dtEmp2.Rows[0]["HIRED_DATE"];
                            }
                            // COMPANYCODE comes from the argument and YEAR from the link row.
                            drResultTemp["COMPANYCODE"] = item.sCompanyCode;
                            drResultTemp["YEAR"] = row["YEAR"];
                        }
                        dtEmp.Rows.Add(drResultTemp);
                    }
                }
                return bResult;
            }
        }
        /// <summary>
        /// Statement building is left to DbConn. PrepareDeleteStatement makes the SQL, and
        /// GetParamDictionary, given ConditionText, makes the matching parameters.
        /// </summary>
        public bool DeleteTable(ref DbConnect DbConn, bool bWithTrans, string sDbTblName, Dictionary<string, object> param)
        {
            sSQL = DbConn.PrepareDeleteStatement(sDbTblName, param);
            Dictionary<string, object> tmpParam = DbConn.GetParamDictionary(param, DbConn.ConditionText);
            bResult = DbConn.ExecuteNonQuery(sSQL, bWithTrans, tmpParam);

            if (!bResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return bResult;
            }

            return bResult;
        }

        /// <summary>
        /// Inserts one row built from param by DbConn. The optional company, year, employee and
        /// batch arguments are not read here.
        /// </summary>
        public bool InsertTable(ref DbConnect DbConn, bool bWithTrans, string sDbTblName, Dictionary<string, object> param, string CompanyCode = "", string Year = "", string EmpCode = "", string BatchIndicator = "")
        {
            sSQL = DbConn.PrepareInsertStatement(sDbTblName, param);
            Dictionary<string, object> tmpParam = DbConn.GetParamDictionary(param);
            bResult = DbConn.ExecuteNonQuery(sSQL, bWithTrans, tmpParam);

            if (!bResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return bResult;
            }

            return bResult;

        }

        /// <summary>
        /// For the four listed tables with a non-empty CompanyCode, the whole-table
        /// CHECKSUM_AGG(BINARY_CHECKSUM(*)) is read into lChecksum before the update and into
        /// lChecksum2 after it.
        /// </summary>
        public bool UpdateTable(ref DbConnect DbConn, bool bWithTrans, string sDbTblName, Dictionary<string, object> param, Dictionary<string, object> condition, string CompanyCode = "", string Year = "", string EmpCode = "", string BatchIndicator = "")
        {
            long lChecksum = 0;
            long lChecksum2 = 0;
            DataTable dtbl = new DataTable();

            if (CompanyCode != string.Empty && (sDbTblName == "IRDX8A" || sDbTblName == "IR8A_ADJ" || sDbTblName == "IR8S" || sDbTblName == "APPD8B"))
            {
                // NOLOCK lets the checksum read rows that are not yet committed. An empty table
                // gives a NULL aggregate, which reads as an empty string and becomes 0.
                string sql = "SELECT CHECKSUM_AGG(BINARY_CHECKSUM(*)) FROM " + sDbTblName + " WITH (NOLOCK)";
                // If the checksum query fails, lChecksum stays 0 and the update still runs.
                if (DbConn.FillTable(sql, bWithTrans, ref dtbl))
                {
                    if (dtbl.Rows[0][0].ToString() == "")
                        lChecksum = 0;
                    else
                        lChecksum = Convert.ToInt64(dtbl.Rows[0][0]);
                }
            }

            // param supplies the SET values and condition the WHERE values. GetParamDictionary
            // combines both for the statement.
            sSQL = DbConn.PrepareUpdateStatement(sDbTblName, param, condition);
            Dictionary<string, object> tmpParam = DbConn.GetParamDictionary(param, condition, DbConn.ConditionText);
            bResult = DbConn.ExecuteNonQuery(sSQL, bWithTrans, tmpParam);

            if (!bResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            else
            {
                if (CompanyCode != string.Empty && (sDbTblName == "IRDX8A" || sDbTblName == "IR8A_ADJ" || sDbTblName == "IR8S" || sDbTblName == "APPD8B"))
                {
                    string sql = "SELECT CHECKSUM_AGG(BINARY_CHECKSUM(*)) FROM " + sDbTblName + " WITH (NOLOCK)";
                    if (DbConn.FillTable(sql, bWithTrans, ref dtbl))
                    {
                        if (dtbl.Rows[0][0].ToString() == "")
                            lChecksum2 = 0;
                        else
                            lChecksum2 = Convert.ToInt64(dtbl.Rows[0][0]);
                    }
                }
                return bResult;
            }
        }







        /// <summary>
        /// Counts company employees whose EMP_NO equals sEmpNo or sEmp2. For example, both existing
        /// gives 2, one gives 1, and equal numbers for one existing employee give 1. A failed query
        /// also returns 0, so only ErrMsg tells failure apart from no match.
        /// </summary>
        public int HasEmployee(ref DbConnect DbConn, bool bWithTrans, CommonsClass item)
        {
            int iCount = 0;

            sSQL = "SELECT COUNT(ID) FROM EMPLOYEE WHERE (EMP_NO = '" + SqlText(item.sEmpNo) + "' OR  EMP_NO = '" + SqlText(item.sEmp2) + "') AND  COMPANY_CODE= '" + SqlText(item.sCompanyCode) + "'";
            bResult = DbConn.ExecuteScalar(sSQL, bWithTrans, ref iCount);

            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return 0;
            }

            return iCount;
        }

        /// <summary>
        /// A non-empty RCB switches the lookup from company code to registration number, taking the
        /// TOP 1 match. The rows go into the connection's "TempCompName" table, and sCompanyName
        /// takes the first row's trimmed name. If nothing matches, sCompanyName is left unchanged
        /// and true is still returned.
        /// </summary>
        public bool GetCompanyNameByCode(ref DbConnect DbConn, bool bWithTrans, string sCompanyCode, string sCountry, string RCB, ref string sCompanyName)
        {
            if (RCB != string.Empty)
            {
                sSQL = "SELECT TOP 1 C.COMPANYNAME,C.REGISTRATIONNUMBER FROM COMPANIES C,COMPANIES_COUNTRIES CC " +
                       " WHERE C.RegistrationNumber = '" + SqlText(RCB) + "' AND C.CompanyCode=CC.CompanyCode AND CC.Country='" + SqlText(sCountry) + "'";
            }
            else
            {
                sSQL = "SELECT C.COMPANYNAME,C.REGISTRATIONNUMBER FROM COMPANIES C,COMPANIES_COUNTRIES CC " +
                     " WHERE C.CompanyCode = '" + SqlText(sCompanyCode) + "' AND C.CompanyCode=CC.CompanyCode AND CC.Country='" + SqlText(sCountry) + "'";
            }



            bResult = DbConn.OpenTable(sSQL, bWithTrans, "TempCompName");
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }

            if (DbConn.dbDataSet.Tables["TempCompName"] != null && DbConn.dbDataSet.Tables["TempCompName"].Rows.Count > 0)
            {
                sCompanyName = DbConn.dbDataSet.Tables["TempCompName"].Rows[0]["COMPANYNAME"].ToString().Trim();
            }

            return bResult;
        }

        /// <summary>
        /// Lists the trimmed code and name of each company with the given registration number,
        /// leaving out the codes 'ALL' and 'NONE'. dt is filled by the connection.
        /// </summary>
        public bool LoadCompanyByUEN(ref DbConnect DbConn, bool bWithTrans, ref DataTable dt, string UEN)
        {
            sSQL = "SELECT RTRIM(C.COMPANYCODE) CODE,RTRIM(COMPANYNAME)COMPANYNAME \n" +
                   " FROM COMPANIES C \n" +
                   " WHERE C.RegistrationNumber = '" + SqlText(UEN) + "' \n" +
                   " AND C.CompanyCode NOT IN ('ALL','NONE')";

            bResult = DbConn.FillTable(sSQL, bWithTrans, ref dt);

            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }

            return bResult;
        }

        /// <summary>
        /// Doubles single quotes so that text fits inside a '...' SQL literal, and turns null into
        /// an empty string. For example, a'b becomes a''b.
        /// </summary>
        private static string SqlText(object value)
        {
            return value == null ? string.Empty : value.ToString().Replace("'", "''");
        }

        #endregion////Method
    }
}

/*
 * Reads IRAS submission data through a DbConnect connection and returns each result as a
 * DataTable. Each method builds SQL text and fills a dictionary whose keys are the connection's
 * ParamSyntax prefix plus a placeholder name. It then calls FillTable and turns any non-blank
 * ErrMsg into an exception. Some filter values come from the DbAppSettings given to the
 * constructor rather than from arguments. Three methods reuse the instance's shared StringBuilder,
 * parameter dictionary and DataTable, so one instance cannot run those queries at the same time,
 * and the table they return is passed again to later calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Lorrerex.DbUtil;
using System.Data;
using Lorrerex.IRASAPI.BAL;

namespace Lorrerex.IRASAPI.DAL
{
    public class IrasTotalDAL
    {
        /// <summary>
        /// Supplies userID, Year, SUBMISSIONID, RCBNO and IR8ATYPE for the queries that filter on
        /// the current settings instead of on their arguments.
        /// </summary>
        private DbAppSettings obj;
        private DbConnect dbconn;
        /// <summary>
        /// Appended as they stand into the export query, after its optional filters and before
        /// ORDER BY.
        /// </summary>
        string cQuery = "";
        string cOpsQuery = "";
        /// <summary>
        /// IrasApiMessage, GetIR8ASubmissionBatches and ExportToExcelSubmitted replace param and
        /// clear sql before building, so nothing carries over between calls; the two
        /// GetDataDocument methods also replace param. Two calls running at once on one instance
        /// would mix their text and values.
        /// </summary>
        Dictionary<string, object> param = new Dictionary<string, object>();
        StringBuilder sql = new StringBuilder();
        /// <summary>
        /// Filled by the three shared-state methods and returned directly, so the table a caller
        /// got from one call is the same object handed to FillTable by the next.
        /// </summary>
        DataTable tempdb = new DataTable();

        public IrasTotalDAL(DbAppSettings obj, DbConnect dbconn)
        {
            this.dbconn = dbconn;
            this.obj = obj;
        }

        /// <summary>
        /// Selects the IRASAPI rows for one year, document type and IRAS status code. It uses a
        /// local table, so each call returns a fresh DataTable, unlike the methods that share
        /// tempdb.
        /// </summary>
        public DataTable GetDataDocumentNEW(string YEAR, string DOCUMENTID, string IRAS_STATUSCODE)
        {

            string cquery = "SELECT * FROM IRASAPI WHERE DOCUMENTID = :DOCUMENTID AND YEAR = :YEAR AND IRAS_STATUSCODE = :IRAS_STATUSCODE ";
            DataTable db = new DataTable();
            try
            {
                cquery = cquery.Replace("@", this.dbconn.ParamSyntax);
                param = new Dictionary<string, object>() { { dbconn.ParamSyntax + "YEAR", YEAR }, { dbconn.ParamSyntax + "DOCUMENTID", DOCUMENTID }, { dbconn.ParamSyntax + "IRAS_STATUSCODE", IRAS_STATUSCODE } };
                dbconn.FillTable(cquery, false, ref db, param);
                // Errors from FillTable are read from ErrMsg; any non-blank text becomes the
                // exception message, which the catch rethrows.
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return db;
        }
        /// <summary>
        /// Returns every IRASAPI row of one submission for one user, in a new table per call.
        /// </summary>
        public DataTable GetDataDocument(string cUserid, string SubmissionID)
        {

            string cquery = "SELECT * FROM IRASAPI WHERE SUBMISSIONID=@SUBMISSIONID AND USERID =@USERID";
            DataTable db = new DataTable();
            try
            {
                // Rewrites each '@' marker to the connection's parameter prefix so the text
                // matches the keys built on the next line; for example, '@USERID' becomes
                // ParamSyntax followed by USERID.
                cquery = cquery.Replace("@", this.dbconn.ParamSyntax);
                param = new Dictionary<string, object>() { { dbconn.ParamSyntax + "USERID", cUserid }, { dbconn.ParamSyntax + "SUBMISSIONID", SubmissionID } };
                dbconn.FillTable(cquery, false, ref db, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return db;
        }
        /// <summary>
        /// Lists the batches of the submission named in the settings for that user, year and RCB
        /// number, ordered by BATCH and then SUB_DATE.
        /// </summary>
        public DataTable IrasApiMessage()
        {
            sql.Clear();
            sql.AppendLine("SELECT * from IRASAPI WHERE YEAR = :YEAR");
            sql.AppendLine("AND (RCB_NO = :RCB_NO) ");
            sql.AppendLine("AND USERID = :USERID ");
            sql.AppendLine("AND SUBMISSIONID = :SUBMISSIONID ");
            sql.AppendLine("ORDER BY BATCH, SUB_DATE");
            // The shared dictionary is replaced before these keys are added, so keys from an
            // earlier call are not carried over.
            param = new Dictionary<string, object>();
            param.Add(dbconn.ParamSyntax + "USERID", obj.userID);
            param.Add(dbconn.ParamSyntax + "Year", obj.Year);
            param.Add(dbconn.ParamSyntax + "SUBMISSIONID", obj.SUBMISSIONID);
            param.Add(dbconn.ParamSyntax + "RCB_NO", obj.RCBNO);
            try
            {
                dbconn.FillTable(sql.ToString(), false, ref tempdb, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception ex)
            {
                // Here the failure is wrapped in a new exception whose message is the original
                // message followed by the connection's error text.
                throw new Exception(ex.Message + "\r\n" + dbconn.ErrMsg.Trim());
            }
            return tempdb;
        }
        /// <summary>
        /// Same query as IrasApiMessage but without the SUBMISSIONID filter, so it covers every
        /// submission for the settings' user, year and RCB number.
        /// </summary>
        public DataTable GetIR8ASubmissionBatches()
        {
            sql.Clear();
            sql.AppendLine("SELECT * from IRASAPI WHERE YEAR = :YEAR");
            sql.AppendLine("AND (RCB_NO = :RCBNO) ");
            sql.AppendLine("AND USERID = :USERID");
            sql.AppendLine("ORDER BY BATCH, SUB_DATE");
            param = new Dictionary<string, object>();
            param.Add(dbconn.ParamSyntax + "USERID", this.obj.userID);
            param.Add(dbconn.ParamSyntax + "Year", this.obj.Year);
            param.Add(dbconn.ParamSyntax + "RCBNO", this.obj.RCBNO);

            try
            {
                dbconn.FillTable(sql.ToString(), false, ref tempdb, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return tempdb;
        }
        /// <summary>
        /// Builds the employee-level export of submitted IRAS records. It joins EMPLOYEE, EMPSERV,
        /// IRASAPI_DTL and IRASAPI on employee number and record id, restricted to one user and
        /// year. Optional filters are added only for a non-empty SubmissionId, SubStatus or
        /// CompanyCode, and for any BatchIndicator other than 'Final'.
        /// </summary>
        public DataTable ExportToExcelSubmitted(string IRR8ATYPE, string CompanyCode, string Year, string DOCUMENTID, string SubStatus, string BatchIndicator, string UserID, int Revision, string SubmissionId)
        {
            sql.Clear();
            param = new Dictionary<string, object>();
            sql.AppendLine("SELECT IRASAPI.DOCUMENT_IND AS DOCUMENT_INDICATOR,IRASAPI.IR8ATYPE AS TYPE,EMPLOYEE.EMP_NO ,EMP_NAME , EMPLOYEE.COMPANY_CODE,                     ");
            sql.AppendLine("NEW_IC,INCOME_TAX_AC_NO,PR_APPROVE_DATE,EMP_PASS_AC_NO,FUND_AC_NO,PASSPORT_NO,                                       ");
            sql.AppendLine("MARITAL_STATUS,EMPSERV.[OCCUPATION] AS OCCUPATION_CODE,[SEX],employee.[DEPARTMENT_CODE] ,employee.[COST_CENTRE_CODE],");
            sql.AppendLine("DOB,HIRED_DATE,TERMINATION_DATE,LAST_PAYMENT_DATE,                                                                   ");
            sql.AppendLine("EMPSERV.[LEN_OF_SVS_YRS], EMPSERV.[LEN_OF_SVS_MTH],ADDR1,ADDR2,ADDR3,POSTAL_CODE,                                    ");
            sql.AppendLine(" IRASAPI_DTL.[GROSSWAGE] , IRASAPI_DTL.[BONUS],IRASAPI_DTL.[OTHERAMT] AS [ALLOWANCE-OTHER],                        ");
            sql.AppendLine(" IRASAPI_DTL.[PROFIT] as SHARE_OPTION , PROFIT_BEFORE_2003,                                                          ");
            // Four gratuity columns are added together in SQL into one export column, while
            // GRATUITY2 is reported as a separate column.
            sql.AppendLine(" IRASAPI_DTL.[GRATUITY1]+IRASAPI_DTL.[GRATUITY3]+IRASAPI_DTL.[GRATUITY4]+IRASAPI_DTL.[GRATUITY5] AS [Gratuity/NoticePay/Ex-gratiaPayment],    ");
            sql.AppendLine(" IRASAPI_DTL.[GRATUITY2]  AS [COMPENSATION LOSS OF OFFICE] ,                                                         ");
            sql.AppendLine(" IRASAPI_DTL.[LIPD] AS INSURANCE,IRASAPI_DTL.[COMMISSIONAMT] AS COMMISSION , IRASAPI_DTL.[TOTAL] ,                   ");
            sql.AppendLine(" IRASAPI_DTL.[VALUEINKIND] ,                                                                                         ");
            sql.AppendLine(" IRASAPI_DTL.[DIRECTORFEE] , IRASAPI_DTL.[VARIANCE] ,                                                                ");
            sql.AppendLine(" IRASAPI_DTL.[CPFEE] AS CPF_CONTRIBUTION,                                                                            ");
            sql.AppendLine(" IRASAPI_DTL.[FUNDAMT] AS [DONATIONS],IRASAPI_DTL.[MOSQ]                                                             ");
            sql.AppendLine("FROM EMPLOYEE ,IRASAPI_DTL ,IRASAPI,EMPSERV                                                                          ");
            sql.AppendLine("WHERE ( EMPLOYEE.EMP_NO = EMPSERV.EMP_NO )    AND ( IRASAPI_DTL.EMPCODE = EMPLOYEE.EMP_NO )    AND                   ");
            sql.AppendLine(" ( IRASAPI_DTL.Recordid = IRASAPI.Recordid )  AND (EMPSERV.USERID=:USERID)                     AND                   ");
            sql.AppendLine(" IRASAPI.Year=:Year  AND (IRASAPI.USERID =:USERID )   ");

            if (!string.IsNullOrEmpty(SubmissionId))
            {
                sql.AppendLine("  AND (IRASAPI.SUBMISSIONID=:SUBMISSIONID)   ");
            }

            if (!string.IsNullOrEmpty(SubStatus))
            {
                sql.AppendLine("  AND (IRASAPI.Sub_Status=:Sub_Status)   ");
            }
            if (!string.IsNullOrEmpty(CompanyCode))
            {
                sql.AppendLine("AND (IRASAPI.Company_Code=:Company_Code) ");
            }
            // Any value other than 'Final' filters on the given revision and uses the first letter
            // of BatchIndicator as the document indicator; for example, 'Xyz' with Revision 2
            // binds DOCUMENT_IND 'X' and Revision 2. A null BatchIndicator throws
            // NullReferenceException, and an empty one makes Substring throw
            // ArgumentOutOfRangeException.
            if (!BatchIndicator.Equals("Final"))
            {
                sql.AppendLine("AND IRASAPI_DTL.Revision =:Revision");
                sql.AppendLine("AND IRASAPI.DOCUMENT_IND =:DOCUMENT_IND");
                param.Add(dbconn.ParamSyntax + "DOCUMENT_IND", BatchIndicator.Substring(0, 1));
            }
            sql.AppendLine(cQuery);
            sql.AppendLine(cOpsQuery);
            sql.AppendLine("order by           ");
            sql.AppendLine(" IRASAPI_DTL.TYPE ,");
            sql.AppendLine(" employee.emp_name ");

            // Parameters are added under the same conditions as the filter text above, and the two
            // sets of checks must stay in step. A placeholder without a value breaks the query,
            // and a key added twice makes Add throw ArgumentException.
            param.Add(this.dbconn.ParamSyntax + "USERID", UserID);
            param.Add(this.dbconn.ParamSyntax + "Year", Year);
            if (!string.IsNullOrEmpty(SubmissionId))
            {
                param.Add(this.dbconn.ParamSyntax + "SUBMISSIONID", SubmissionId);
            }
            if (!string.IsNullOrEmpty(SubStatus))
            {
                param.Add(this.dbconn.ParamSyntax + "Sub_Status", SubStatus);
            }
            if (!string.IsNullOrEmpty(CompanyCode))
            {
                param.Add(this.dbconn.ParamSyntax + "Company_Code", CompanyCode);
            }
            if (!BatchIndicator.Equals("Final"))
            {
                param.Add(this.dbconn.ParamSyntax + "Revision", Revision);
            }

            try
            {
                dbconn.FillTable(sql.ToString(), false, ref tempdb, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }

            }
            catch (Exception ex)
            {
                throw ex;
            }
            return tempdb;
        }
        /// <summary>
        /// Reads the company name and registration number. A blank CompanyCode reads PAYPARA1 for
        /// the year; any other code reads PAYPARA2 by company code and ignores Year. A null
        /// CompanyCode throws on Trim. The local variables hide the shared fields, so this method
        /// leaves them untouched.
        /// </summary>
        public DataTable LoadCompanyInfo(string CompanyCode, string Year)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            StringBuilder sql = new StringBuilder();
            DataTable db = new DataTable();
            sql = sql.Replace("@", this.dbconn.ParamSyntax);
            if (CompanyCode.Trim() == "")
            {
                sql.AppendLine("select Company, CO_REG from  PAYPARA1 WHERE [YEAR]=:YEAR");
                param.Add(this.dbconn.ParamSyntax + "YEAR", Year);
            }
            else
            {
                sql.AppendLine("select Company, CO_REG from  PAYPARA2 WHERE [CODE]=:CompanyCode");
                param.Add(this.dbconn.ParamSyntax + "CompanyCode", CompanyCode);
            }
            try
            {
                dbconn.FillTable(sql.ToString(), false, ref db, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return db;
        }

        /// <summary>
        /// Returns the submitted amounts per employee. With a SubmissionId, the select includes the
        /// acknowledgement code and filters to that submission. Without one, it includes employee
        /// number and revision and keeps only rows whose SUB_STATUS is 'Y'. User and year come from
        /// the settings, not from the UserID and Year arguments.
        /// </summary>
        public DataTable LoadSubmittedInformation(string CompanyCode, string Year, string DOCUMENTID, string SubStatus, string BatchIndicator, string UserID, int Revision, string SubmissionId)
        {
            StringBuilder sql = new StringBuilder();
            if (!string.IsNullOrEmpty(SubmissionId))
            {
                sql.AppendLine("select ACKNOWLEDGEMENT_CODE AS ACKCODE,DOCUMENT_IND,");
                sql.AppendLine("IRASAPI.[TOTAL] as IR8A,APPENDIX8A as APPENDIX8A,APPENDIX8B as APPENDIX8B, GROSSWAGE as GrossWage , BONUS as Bonus,  ");
                sql.AppendLine("DIRECTORFEE as DIRECTORFEE , IRASAPI_DTL.TOTAL  as Other,      ");
                sql.AppendLine("IRASAPI_DTL.PROFIT_BEFORE_2003 as Profit,IRASAPI_DTL.CPFEE as CPFEE,     ");
                sql.AppendLine("IRASAPI_DTL.FUNDAMT as FUNDAMT,IRASAPI_DTL.MOSQ as MOSQ                 ");
                sql.AppendLine("FROM IRASAPI_DTL , IRASAPI ,EMPLOYEE, EMPSERV  ");
                sql.AppendLine("WHERE EMPLOYEE.EMP_NO=EMPSERV.EMP_NO And IRASAPI_DTL.EMPCODE =  EMPLOYEE.EMP_NO And ");
                sql.AppendLine("IRASAPI_DTL.Recordid = IRASAPI.Recordid and IRASAPI.Year =@Year AND  ");
                sql.AppendLine("IRASAPI.USERID=EMPSERV.USERID AND EMPSERV.USERID=@USERID  ");
            }
            else
            {
                sql.AppendLine("SELECT EMPLOYEE.EMP_NO,IRASAPI.DOCUMENT_IND,IRASAPI.REVISION,IRASAPI.[TOTAL] as IR8A,APPENDIX8A as APPENDIX8A,APPENDIX8B as APPENDIX8B, GROSSWAGE as GrossWage ,BONUS as Bonus,  ");
                sql.AppendLine("DIRECTORFEE as DIRECTORFEE , IRASAPI_DTL.TOTAL  as Other,      ");
                sql.AppendLine("IRASAPI_DTL.PROFIT_BEFORE_2003 as Profit,IRASAPI_DTL.CPFEE as CPFEE,     ");
                sql.AppendLine("IRASAPI_DTL.FUNDAMT as FUNDAMT, IRASAPI_DTL.MOSQ as MOSQ                 ");
                sql.AppendLine("FROM IRASAPI_DTL , IRASAPI ,EMPLOYEE, EMPSERV  ");
                sql.AppendLine("WHERE EMPLOYEE.EMP_NO=EMPSERV.EMP_NO And IRASAPI_DTL.EMPCODE =  EMPLOYEE.EMP_NO And ");
                sql.AppendLine("IRASAPI_DTL.Recordid = IRASAPI.Recordid and IRASAPI.Year =@Year AND  ");
                sql.AppendLine("IRASAPI.USERID=EMPSERV.USERID AND EMPSERV.USERID=@USERID and IRASAPI.SUB_STATUS='Y' ");
            }
            if (!string.IsNullOrEmpty(SubmissionId))
            {
                sql.AppendLine("  AND (IRASAPI.SUBMISSIONID=:SUBMISSIONID)   ");
            }
            if (CompanyCode.Trim() != "")
            {
                sql.AppendLine("AND IRASAPI.Company_Code =:Company_Code");

            }
            // Trimmed here, unlike in ExportToExcelSubmitted, so ' Final ' with spaces also skips
            // the revision and document-indicator filters.
            if (BatchIndicator.Trim() != "Final")
            {
                sql.AppendLine("AND IRASAPI.Revision =:Revision");
                sql.AppendLine("and IRASAPI.DOCUMENT_IND =@DOCUMENT_IND");
            }
            Dictionary<string, object> param = new Dictionary<string, object>();
            DataTable db = new DataTable();
            try
            {
                // Runs after all the text is appended, so '@Year', '@USERID' and '@DOCUMENT_IND'
                // all pick up the connection's prefix; the ':' placeholders are left as written.
                sql = sql.Replace("@", this.dbconn.ParamSyntax);
                param = new Dictionary<string, object>() { { dbconn.ParamSyntax + "USERID", obj.userID }, { dbconn.ParamSyntax + "YEAR", obj.Year } };
                if (BatchIndicator.Trim() != "Final")
                {
                    param.Add(dbconn.ParamSyntax + "Revision", Revision);
                    param.Add(dbconn.ParamSyntax + "DOCUMENT_IND", BatchIndicator.Substring(0, 1));
                }
                if (CompanyCode.Trim() != "")
                {

                    param.Add(dbconn.ParamSyntax + "Company_Code", CompanyCode);

                }
                if (!string.IsNullOrEmpty(SubmissionId))
                {
                    param.Add(this.dbconn.ParamSyntax + "SUBMISSIONID", SubmissionId);
                }
                dbconn.FillTable(sql.ToString(), false, ref db, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return db;
        }

        /// <summary>
        /// Lists each distinct IR8A_ADJ revision for the settings' type, year and user, using GROUP
        /// BY REVISION. It joins through EMPLOYEE and EMPSERV to keep only that user's employees.
        /// </summary>
        public DataTable GetRevision()
        {
            StringBuilder sql = new StringBuilder();
            sql.AppendLine("SELECT Revision FROM IR8A_ADJ,EMPLOYEE,EMPSERV WHERE IR8A_ADJ.IRYEAR=@YEAR and TYPE=:TYPE");
            sql.AppendLine("AND EMPLOYEE.EMP_NO=EMPSERV.EMP_NO AND EMPSERV.USERID=@USERID");
            sql.AppendLine("AND IR8A_ADJ.EMPCODE=EMPLOYEE.EMP_NO");
            sql.AppendLine("group by REVISION");

            Dictionary<string, object> param = new Dictionary<string, object>();
            DataTable db = new DataTable();
            try
            {
                sql = sql.Replace("@", this.dbconn.ParamSyntax);
                param = new Dictionary<string, object>() { { dbconn.ParamSyntax + "TYPE", obj.IR8ATYPE }, { dbconn.ParamSyntax + "USERID", obj.userID }, { dbconn.ParamSyntax + "YEAR", obj.Year } };
                dbconn.FillTable(sql.ToString(), false, ref db, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return db;
        }
    }
}

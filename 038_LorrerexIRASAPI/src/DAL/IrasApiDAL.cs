/*
 * Reads and updates the IRAS submission tables through a shared DbConnect: setup and proxy
 * settings, header rows filtered by user, year, company and status, and detail rows joined to
 * their header. Each query is written with @ placeholders that are swapped for dbconn.ParamSyntax,
 * and the parameter keys are built with the same prefix so the names match. Rows from
 * GetIRASAPIDataset carry the columns that PostIRDX8A and PostIRASAdjustment read back, so a
 * detail row can be posted into those tables. UpdateHeader then writes the submission result onto
 * the header rows. Database errors are detected by checking dbconn.ErrMsg after each call and
 * turning a non-empty message into an exception.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Windows.Forms;
using Lorrerex.DbUtil;
using Lorrerex.IRASAPI.Items;
using Lorrerex.IRASAPI.Models;

namespace Lorrerex.IRASAPI.DAL
{
    public class IrasApiDAL
    {
        /// <summary>
        /// Parameter set of the latest call; each query method overwrites it, and only UpdateHeader
        /// clears it afterwards.
        /// </summary>
        private Dictionary<string, object> param;
        public const string tablename_header = "IRASAPI";
        public const string tablename_detail = "IRASAPI_DTL";

        /// <summary>
        /// Connection supplied by the caller; every method runs its SQL through it and then reads
        /// its ErrMsg to decide whether the call failed.
        /// </summary>
        private readonly DbConnect dbconn;

        public IrasApiDAL(DbConnect dbconn)
        {
            this.dbconn = dbconn;
        }

        /// <summary>
        /// Returns the database's current time from a one-row query on System.IOTA, so the value
        /// follows the server clock rather than the local machine.
        /// </summary>
        public DateTime GetsystemDate()
        {
            var param = new Dictionary<string, object>();

            StringBuilder sb = new StringBuilder();

            object o = new object();

            sb.AppendLine("SELECT Now() as Today FROM System.IOTA");

            try
            {
                // The scalar result comes back through the ref argument o, which is then cast to
                // DateTime on return.
                dbconn.ExecuteScalar(sb.ToString(), false, ref o);

                // A non-empty trimmed ErrMsg is treated as failure and raised with the SQL text
                // appended.
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim() + "\\r\\n SQL " + sb.ToString());
                }
            }
            catch (Exception ex)
            {
                // Failures here are only shown in a message box, not rethrown, so execution
                // continues to the cast below.
                MessageBox.Show("Error on GetsystemDate : " + ex.Message);
            }

            return (DateTime)o;
        }

        /// <summary>
        /// Loads every column and row of IRASAPI_SETUP; on failure the message and SQL are shown to
        /// the user and the exception is rethrown to the caller.
        /// </summary>
        public DataTable LoadIrasAPISetup()
        {
            // Empty parameter set, since the query has no placeholders.
            var param = new Dictionary<string, object>();
            var sb = new StringBuilder();
            var dt = new DataTable();

            sb.AppendLine("select *  from IRASAPI_SETUP");

            try
            {
                dbconn.FillTable(sb.ToString(), false, ref dt, param);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message + "\\n\\r Error : "
                    + sb.ToString());
                throw ex;
            }

            return dt;
        }
        /// <summary>
        /// Reads the proxy user, password and address columns from PAYPARA, with the same
        /// show-then-rethrow handling as LoadIrasAPISetup.
        /// </summary>
        public DataTable LoadPayparaInfo()
        {
            var param = new Dictionary<string, object>();
            var sb = new StringBuilder();
            var dt = new DataTable();

            sb.AppendLine("select PROXY_UID,PROXY_PWD,PROXY_ADDRESS  from PAYPARA");

            try
            {
                dbconn.FillTable(sb.ToString(), false, ref dt, param);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message + "\\n\\r Error : "
                    + sb.ToString());
                throw ex;
            }

            return dt;
        }
        /// <summary>
        /// Copies the submission date and record id from a detail row, such as one returned by
        /// GetIRASAPIDataset, onto the matching IRDX8A rows, keyed by year, employee, document and
        /// revision.
        /// </summary>
        public void PostIRDX8A(DataRow dataRow, AppSettings obj)
        {
            var dt = new DataTable();

            var sbUpdate = "UPDATE IRDX8A SET SUB_DATE=@SUB_DATE,RECORDID=@RECORDID ";
            sbUpdate += "WHERE [YEAR] =@YEAR AND EMPCODE =@EMPCODE ";
            sbUpdate += "AND DOCUMENT =@BATCH_IND AND REVISION =@REVISION  ";

            // With no company code the company filter is left out entirely, so matching rows of
            // every company are updated; the header queries instead match a blank or NULL company.
            if (!string.IsNullOrEmpty(obj.CompanyCode))
            {
                sbUpdate += "AND COMPANY_CODE =@COMPANY_CODE";
            }
            // Every @ becomes the connection's parameter prefix; the dictionary keys below use the
            // same prefix so they line up with the placeholders.
            sbUpdate = sbUpdate.Replace("@", dbconn.ParamSyntax);

            // The casts require the row values to be non-null and of exactly these types
            // (DateTime, int, string); DBNull or a long would throw InvalidCastException. The
            // row's DOCUMENT_IND is bound under the BATCH_IND name and compared with the DOCUMENT
            // column.
            param = new Dictionary<string, object> {
                { dbconn.ParamSyntax + "SUB_DATE", (DateTime)dataRow["SUB_DATE"] },
                { dbconn.ParamSyntax + "RECORDID", (int)dataRow["RECORDID"] },
                { dbconn.ParamSyntax + "YEAR", (string)dataRow["YEAR"] },
                { dbconn.ParamSyntax + "EMPCODE", (string)dataRow["EMPCODE"] },
                { dbconn.ParamSyntax + "REVISION", (int)dataRow["REVISION"] },
                { dbconn.ParamSyntax + "BATCH_IND", (string)dataRow["DOCUMENT_IND"] },

            };

            if (!string.IsNullOrEmpty(obj.CompanyCode))
            {
                // Added only when the SQL gained the COMPANY_CODE clause, keeping placeholders and
                // parameters in step.
                param.Add(dbconn.ParamSyntax + "COMPANY_CODE", obj.CompanyCode);
            }


            try
            {

                dbconn.ExecuteNonQuery(sbUpdate, false, param);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {

            }

        }

        /// <summary>
        /// Same posting as PostIRDX8A but against ir8a_adj, whose year and document columns are
        /// IRYEAR and BATCH_IND.
        /// </summary>
        public void PostIRASAdjustment(DataRow dataRow, AppSettings obj)
        {
            var dt = new DataTable();

            var sbUpdate = "UPDATE ir8a_adj SET SUB_DATE=@SUB_DATE,RECORDID=@RECORDID ";
            sbUpdate += "WHERE IRYEAR =@YEAR AND EMPCODE =@EMPCODE ";
            sbUpdate += "AND BATCH_IND =@BATCH_IND AND REVISION =@REVISION  ";

            if (!string.IsNullOrEmpty(obj.CompanyCode))
            {
                sbUpdate += "AND COMPANY_CODE =@COMPANY_CODE";
            }
            sbUpdate = sbUpdate.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object> {
                { dbconn.ParamSyntax + "SUB_DATE", (DateTime)dataRow["SUB_DATE"] },
                { dbconn.ParamSyntax + "RECORDID", (int)dataRow["RECORDID"] },
                { dbconn.ParamSyntax + "YEAR", (string)dataRow["YEAR"] },
                { dbconn.ParamSyntax + "EMPCODE", (string)dataRow["EMPCODE"] },
                { dbconn.ParamSyntax + "REVISION", (int)dataRow["REVISION"] },
                { dbconn.ParamSyntax + "BATCH_IND", (string)dataRow["DOCUMENT_IND"] },

            };

            if (!string.IsNullOrEmpty(obj.CompanyCode))
            {
                 param.Add(dbconn.ParamSyntax + "COMPANY_CODE", obj.CompanyCode);
            }


            try
            {

                dbconn.ExecuteNonQuery(sbUpdate, false, param);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }

            }
            catch (Exception ex)
            {
                // Wraps the failure in a new exception whose text is the caught message followed
                // by the trimmed ErrMsg.
                throw new Exception(ex.Message + dbconn.ErrMsg.Trim());
            }
            finally
            {

            }

        }
        /// <summary>
        /// Returns the detail rows of one batch joined to their header on RECORDID, filtered by the
        /// user, year, revision and submission id held in obj; the selected columns are those
        /// PostIRDX8A and PostIRASAdjustment read from each row.
        /// </summary>
        public DataTable GetIRASAPIDataset(string BATCH, AppSettings obj)
        {
            var dt = new DataTable();

            var sbSQL = "SELECT EMPCODE,B.REVISION,A.RECORDID,B.YEAR,BATCH,SUB_DATE,DOCUMENT_IND from IRASAPI_DTL A, IRASAPI B ";
            sbSQL += "WHERE A.RECORDID = B.RECORDID AND YEAR =@YEAR " ;
            sbSQL += " AND USERID =@USERID and B.REVISION=@REVISION and B.BATCH= @BATCH ";
            sbSQL += " and B.SUBMISSIONID=@SUBMISSIONID ";
            // As in the post methods, an empty company code drops the company filter rather than
            // matching blank values.
            if (!string.IsNullOrEmpty(obj.CompanyCode))
            {
                sbSQL += "AND COMPANY_CODE =@COMPANY_CODE";
            }
            sbSQL = sbSQL.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object> {
                { dbconn.ParamSyntax + "USERID", obj.userID },
                { dbconn.ParamSyntax + "YEAR", obj.Year },
                { dbconn.ParamSyntax + "REVISION", obj.REVISION },
                { dbconn.ParamSyntax + "SUBMISSIONID", obj.SUBMISSIONID },
                { dbconn.ParamSyntax + "BATCH", BATCH }
            };

            if (!string.IsNullOrEmpty(obj.CompanyCode))
            {
                param.Add(dbconn.ParamSyntax + "COMPANY_CODE", obj.CompanyCode);
            }


            try
            {

                dbconn.FillTable(sbSQL, false, ref dt, param);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }

            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message + dbconn.ErrMsg.Trim());
            }
            finally
            {

            }

            return dt;
        }
        /// <summary>
        /// Fetches header rows for one user, year and document type whose SUB_STATUS matches a
        /// status derived from obj.SUB_STATUS, ordered by batch then record id.
        /// </summary>
        public DataTable GetIrasApiHeaderByUserIDAndStatusAndCompanyCode(IrasApiItem obj)
        {
            string status = "";
            // obj.SUB_STATUS must be non-null. A requested U is searched as U and X is searched as
            // V; any other value leaves status empty and binds that.
            if (obj.SUB_STATUS.Equals("U"))
            {
                status = "U";
            }
            else if(obj.SUB_STATUS.Equals("X"))
            {
                status = "V";
            }

            var strSQL = @"SELECT * FROM IRASAPI WHERE DOCUMENT_IND=@DOCUMENT_IND AND USERID =@USERID AND ";
            // Without a company code the query matches rows whose company is blank or NULL, and
            // the parameter set below omits COMPANY_CODE so it matches the placeholders present.
            if (string.IsNullOrEmpty(obj.COMPANY_CODE))
            {
                strSQL += "(COMPANY_CODE = '' OR COMPANY_CODE IS NULL) ";
            } else
            {
                strSQL += "COMPANY_CODE = @COMPANY_CODE ";
            }

            strSQL += "AND [YEAR]=@YEAR ";            
            strSQL += " AND SUB_STATUS = @SUB_STATUS ";
            strSQL += " ORDER BY BATCH,RECORDID";

            DataTable dt = new DataTable();

            try
            {
                strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
                if (string.IsNullOrEmpty(obj.COMPANY_CODE))
                {
                        param = new Dictionary<string, object>
                        {
                            { dbconn.ParamSyntax + "USERID", obj.USERID },
                            { dbconn.ParamSyntax + "YEAR", obj.YEAR },
                            { dbconn.ParamSyntax + "DOCUMENT_IND", obj.DOCUMENT_IND },
                            { dbconn.ParamSyntax + "SUB_STATUS", status }
                        };
                } else
                {
                        param = new Dictionary<string, object>
                        {
                            { dbconn.ParamSyntax + "USERID", obj.USERID },
                            { dbconn.ParamSyntax + "COMPANY_CODE", obj.COMPANY_CODE },
                            { dbconn.ParamSyntax + "YEAR", obj.YEAR },
                            { dbconn.ParamSyntax + "DOCUMENT_IND", obj.DOCUMENT_IND },
                            { dbconn.ParamSyntax + "SUB_STATUS", status }
                        };
                } 
                
                
                dbconn.FillTable(strSQL, false, ref dt, param);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }

            return dt;
        }

        

        /// <summary>
        /// Writes the IRAS status code, message and submission status onto the header rows of one
        /// user, year, company, batch and document type, stamping SUB_DATE with the database's
        /// now().
        /// </summary>
        public void UpdateHeader(IrasApiItem obj)
        {
            string sql = @"
 UPDATE IRASAPI
 SET  [IRAS_STATUSCODE]=@IRAS_STATUSCODE,
      [IRAS_MESSAGE]=@IRAS_MESSAGE,
      [SUB_STATUS]= @SUB_STATUS,
      [SUB_DATE]= now() 
 WHERE  [USERID] = @USERID AND YEAR=@YEAR ";
            if (string.IsNullOrEmpty(obj.COMPANY_CODE))
            {
                sql += "AND (COMPANY_CODE='' OR COMPANY_CODE IS NULL) ";
            } else
            {
                sql += "AND COMPANY_CODE=@COMPANY_CODE ";
            }
             
            // Rows already at SUB_STATUS 'Y' are excluded, so a repeat call leaves them unchanged.
            sql += "AND SUB_STATUS <> 'Y' AND BATCH=@BATCH AND DOCUMENT_IND=@DOCUMENT_IND";
            sql = sql.Replace("@", dbconn.ParamSyntax);
            string strLog = string.Empty;
            if (string.IsNullOrEmpty(obj.COMPANY_CODE))
            {
                 param = new Dictionary<string, object>
               {
                    { dbconn.ParamSyntax + "YEAR", obj.YEAR },
                    { dbconn.ParamSyntax + "SUB_STATUS", obj.SUB_STATUS },
                    { dbconn.ParamSyntax + "IRAS_STATUSCODE", obj.IRAS_STATUSCODE },
                    { dbconn.ParamSyntax + "IRAS_MESSAGE", obj.IRAS_MESSAGE },
                    { dbconn.ParamSyntax + "USERID", obj.USERID },                    
                    { dbconn.ParamSyntax + "BATCH", obj.BATCH },
                    { dbconn.ParamSyntax + "DOCUMENT_IND", obj.DOCUMENT_IND }

                };
            } else
            {
                param = new Dictionary<string, object>
                {
                     { dbconn.ParamSyntax + "COMPANY_CODE", obj.COMPANY_CODE },
                    { dbconn.ParamSyntax + "YEAR", obj.YEAR },
                    { dbconn.ParamSyntax + "SUB_STATUS", obj.SUB_STATUS },
                    { dbconn.ParamSyntax + "IRAS_STATUSCODE", obj.IRAS_STATUSCODE },
                    { dbconn.ParamSyntax + "IRAS_MESSAGE", obj.IRAS_MESSAGE },
                    { dbconn.ParamSyntax + "USERID", obj.USERID },                    
                    { dbconn.ParamSyntax + "BATCH", obj.BATCH },
                    { dbconn.ParamSyntax + "DOCUMENT_IND", obj.DOCUMENT_IND }

                };

            } 
            

            try
            {
                // Passes dbconn.dbTrans where the other methods pass false.
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // Clears the shared field after every run, whether the update succeeded or threw.
                param = null;
            }
        }

    }
}

/*
 * Reads and writes submission records in the IRASAPI table through a shared DbConnect, converting
 * between database rows and IRASApi models. Each command is built as SQL text with named
 * placeholders and run with a dictionary whose keys are the connection's ParamSyntax prefix plus
 * the column name, so the text and the keys must match. The insert, delete, update and search
 * methods all check the connection's ErrMsg after the call and turn a non-empty message into an
 * exception. Search results pass through Map. The by-id and single-item lookups are not supported.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using System.Linq.Expressions;
using Lorrerex.Enterprise.Payroll.IRAS.Entities.Model;
using System.Text;
using Lorrerex.Enterprise.payroll.IRAS.Domain.Repository;
using Lorrerex.Enterprise1.IRAS.Interface;

namespace Lorrerex.Enterprise.payroll.IRAS.Domain.Repository
{
    /// <summary>
    /// Only the filtered list, insert, update-by-id, delete-by-id and the max-id query do real
    /// work; GetAsync and GetByIdAsync throw NotSupportedException.
    /// </summary>
    public class IRASAPIRepository : IRepository<IRASApi>
    {
        /// <summary>
        /// Connection given to the constructor; its DbSource, ParamSyntax and ErrMsg steer every
        /// method below.
        /// </summary>
        private DbConnect _Context;
        /// <summary>
        /// Filled by ref in GetLastRecord and kept between calls until that method runs again.
        /// </summary>
        private int _ID;
        /// <summary>
        /// Builds one model per row; a null table gives an empty list, not null. RECORDID and
        /// REVISION fall back to 0 when the read yields no value.
        /// </summary>
        private List<IRASApi> Map(DataTable tempdb)
        {
            List<IRASApi> outInfo = new List<IRASApi>();
            if (tempdb == null)
                return outInfo;
            foreach (DataRow dr in tempdb.Rows)
            {
                IRASApi model = new IRASApi();

                model.RecordId = DataRowSafe.I(dr, "RECORDID") ?? 0;
                model.Revision = DataRowSafe.I(dr, "REVISION") ?? 0;
                model.DocumentId = DataRowSafe.S(dr, "DOCUMENTID");
                model.Batch = DataRowSafe.S(dr, "BATCH");
                model.SubStatus = DataRowSafe.S(dr, "SUB_STATUS");
                model.SubDate = DataRowSafe.Dt(dr, "SUB_DATE");
                // SubmissionType is stored in the DOCUMENT_IND column, the same pairing used by
                // the insert and the search.
                model.SubmissionType = DataRowSafe.S(dr, "DOCUMENT_IND");
                model.DocumentData = DataRowSafe.S(dr, "DOCUMENTDATA");
                model.DocumentId = DataRowSafe.S(dr, "DOCUMENTID");
                // EmployerTaxRefNumber is kept in the RCB_NO column.
                model.EmployerTaxRefNumber = DataRowSafe.S(dr, "RCB_NO");
                model.IrasMessage = DataRowSafe.S(dr, "IRASMESSAGE");
                model.IrasStatusCode = DataRowSafe.S(dr, "IRAS_STATUSCODE");
                model.IrasMessage = DataRowSafe.S(dr, "IRAS_MESSAGE");
                model.UserId = DataRowSafe.S(dr, "USERID");
                model.Year = DataRowSafe.S(dr, "YEAR");
                model.Total = DataRowSafe.I(dr, "TOTAL");
                // The appendix counts are read as doubles and cast to int?, which truncates toward
                // zero (2.9 becomes 2); when the read yields no value, ?? gives 0.
                model.APPENDIX8A = ( int?) DataRowSafe.Dbl(dr, "APPENDIX8A") ?? 0;
                model.APPENDIX8B = ( int?) DataRowSafe.Dbl(dr, "APPENDIX8B") ?? 0;
                model.ACKNOWLEDGEMENT_CODE = DataRowSafe.S(dr, "ACKNOWLEDGEMENT_CODE");
                model.SUBMISSIONID = DataRowSafe.S(dr, "SUBMISSIONID");
                model.Ir8aType = DataRowSafe.S(dr, "IR8ATYPE");
                model.CompanyCode = DataRowSafe.S(dr, "COMPANY_CODE");
                outInfo.Add(model);
            }



            return outInfo;
        }

        /// <summary>
        /// Only stores the connection; no database call happens here.
        /// </summary>
        public IRASAPIRepository(DbConnect dbConnect)
        {
            _Context = dbConnect;
            
        }
        /// <summary>
        /// Inserts one submission record and returns the id the database gave that row. RECORDID is
        /// not in the column list, so the database supplies it.
        /// </summary>
        public int AddAsync(IRASApi entity)
        {

            // INSERT pairs columns with VALUES by position, so the column list and the placeholder
            // list must keep the same order when a column is added.
            string strInsert = " INSERT INTO IRASAPI " +

            " ([COMPANY_CODE],[YEAR], [BATCH],[DOCUMENT_IND],[DOCUMENTID],[DOCUMENTDATA],[SUB_STATUS],";
            strInsert += "[IRAS_STATUSCODE],[IRAS_MESSAGE],[USERID],[SUB_DATE],[TOTAL],[REVISION],[RCB_NO],[SUBMISSIONID], ";
            strInsert += "[APPENDIX8A],[APPENDIX8B],[ACKNOWLEDGEMENT_CODE],[IR8ATYPE] ) ";
            strInsert += " VALUES " + 
            " (:COMPANY_CODE,:YEAR,:BATCH,:DOCUMENT_IND,:DOCUMENTID,:DOCUMENTDATA,:SUB_STATUS, ";
            strInsert += ":IRAS_STATUSCODE,:IRAS_MESSAGE,:USERID,:SUB_DATE,:TOTAL,:REVISION,:RCB_NO,:SUBMISSIONID, ";
            strInsert += ":APPENDIX8A,:APPENDIX8B,:ACKNOWLEDGEMENT_CODE,:IR8ATYPE ) ";
            // A second statement is appended to return the key generated for the new row:
            // SCOPE_IDENTITY for MSSQL, otherwise LASTAUTOINC from system.iota. ExecuteScalar
            // reads that value into elid.
            strInsert += _Context.DbSource == DBSource.MSSQL ? "; SELECT SCOPE_IDENTITY() " : "; SELECT LASTAUTOINC(STATEMENT) FROM system.iota ";

             strInsert = strInsert.Replace("@", _Context.ParamSyntax); 

            // Every placeholder in the statement needs a key here; RECORDID is absent because the
            // database supplies it. A duplicate key in this initializer throws ArgumentException.
            Dictionary<string, object> dicPara = new Dictionary<string, object>
            {

                { _Context.ParamSyntax + "SUBMISSIONID", entity.SUBMISSIONID },
                { _Context.ParamSyntax + "COMPANY_CODE", entity.CompanyCode },
                { _Context.ParamSyntax + "RCB_NO", entity.EmployerTaxRefNumber },
                { _Context.ParamSyntax + "YEAR", entity.Year },
                { _Context.ParamSyntax + "BATCH", entity.Batch },
                { _Context.ParamSyntax + "REVISION", entity.Revision },
                { _Context.ParamSyntax + "DOCUMENT_IND", entity.SubmissionType },
                { _Context.ParamSyntax + "DOCUMENTID", entity.DocumentId },
                { _Context.ParamSyntax + "DOCUMENTDATA", entity.DocumentData },
                { _Context.ParamSyntax + "SUB_STATUS", entity.SubStatus },
                { _Context.ParamSyntax + "IRAS_STATUSCODE", entity.IrasStatusCode },
                { _Context.ParamSyntax + "IRAS_MESSAGE", entity.IrasMessage },
                { _Context.ParamSyntax + "USERID", entity.UserId },
                { _Context.ParamSyntax + "SUB_DATE", entity.SubDate },
                { _Context.ParamSyntax + "TOTAL", entity.Total },
                { _Context.ParamSyntax + "APPENDIX8A", entity.APPENDIX8A },
                { _Context.ParamSyntax + "APPENDIX8B", entity.APPENDIX8B },
                { _Context.ParamSyntax + "ACKNOWLEDGEMENT_CODE", entity.ACKNOWLEDGEMENT_CODE },
                { _Context.ParamSyntax + "IR8ATYPE", entity.Ir8aType }

            };
            // Receives the generated id by ref from ExecuteScalar and is returned to the caller.
            int elid = 0;
            try
            {
                _Context.ExecuteScalar(strInsert, false, ref elid, dicPara);
                // Failure is detected through ErrMsg rather than by an exception from the call;
                // Trim on a null ErrMsg would itself throw NullReferenceException.
                if (!string.IsNullOrEmpty(_Context.ErrMsg.Trim()))
                {
                    throw new Exception(_Context.ErrMsg.Trim());
                }
            }
            catch (Exception ex) { throw ex; }
            finally { }

            return elid;
        }
        /// <summary>
        /// Removes the row whose RECORDID equals id; the affected-row count is not read, so an id
        /// with no row passes without an error.
        /// </summary>
        public void DeleteAsync(int id)
        {
            string strInsert = "DELETE FROM IRASApi WHERE RECORDID = :RECORDID ";

            strInsert = strInsert.Replace("@", _Context.ParamSyntax); 


            Dictionary<string, object> dicPara = new Dictionary<string, object>
            {                
                {_Context.ParamSyntax+"RECORDID",id }              
            };
            try
            {
                _Context.ExecuteNonQuery(strInsert, false, dicPara);
                if (!string.IsNullOrEmpty(_Context.ErrMsg.Trim()))
                {
                    throw new Exception(_Context.ErrMsg.Trim());
                }
            }
            catch (Exception ex) { throw ex; }
            finally { }
        }

        /// <summary>
        /// Queries only when Param is an IRASApi; any other type returns an empty list without
        /// touching the database. Rows must match USERID, DOCUMENT_IND (from SubmissionType), YEAR
        /// and REVISION.
        /// </summary>
        public IEnumerable<IRASApi> GetsAsync<TModel>(TModel Param) where TModel : class
        {

            
            Dictionary<string, object> dbPara = new Dictionary<string, object>();
            StringBuilder sb = new StringBuilder();


            DataTable dtSearch = new DataTable();
            List<IRASApi> ReaderSearch = new List<IRASApi>();
            if (Param as IRASApi != null)
            {
                IRASApi para = Param as IRASApi;
                sb.AppendLine("SELECT * FROM IRASAPI  WHERE USERID=:USERID ");
                sb.AppendLine("AND DOCUMENT_IND=:DOCUMENT_IND AND YEAR=:YEAR AND REVISION=:REVISION ");
                // This check and the one that adds the COMPANY_CODE parameter must stay in step.
                // For example, CompanyCode "" adds neither the clause nor the key, so rows from
                // all companies for that user, year and revision come back.
                if (!string.IsNullOrEmpty(para.CompanyCode))
                {
                    sb.AppendLine(" AND COMPANY_CODE=:COMPANY_CODE");
                }
                dbPara = new Dictionary<string, object>();
                dbPara.Add(_Context.ParamSyntax + "USERID", para.UserId);               
                dbPara.Add(_Context.ParamSyntax + "DOCUMENT_IND", para.SubmissionType);
                dbPara.Add(_Context.ParamSyntax + "REVISION", para.Revision);
                dbPara.Add(_Context.ParamSyntax + "YEAR", para.Year);
                if (!string.IsNullOrEmpty(para.CompanyCode))
                {
                    dbPara.Add(_Context.ParamSyntax + "COMPANY_CODE", para.CompanyCode);
                }
                // FillTable fills dtSearch by ref; the ErrMsg check follows before Map runs.
                _Context.FillTable(sb.ToString(), false, ref dtSearch, dbPara);
                if (!string.IsNullOrEmpty(_Context.ErrMsg.Trim()))
                {
                    throw new Exception(_Context.ErrMsg.Trim());
                }
                ReaderSearch = Map(dtSearch);
            }
            return ReaderSearch; 
        }
       
        /// <summary>
        /// Returns the largest RECORDID in the table, which is stored in _ID.
        /// </summary>
        public int GetLastRecord()
        {

            StringBuilder sb = new StringBuilder();
            // The result is written into _ID by ref. Unlike the other methods, this one makes no
            // ErrMsg check.
            sb.AppendLine("SELECT MAX( RECORDID ) AS ID FROM IRASAPI "); 
            _Context.ExecuteScalar(sb.ToString(), false, ref _ID);
            return _ID;

        }
        /// <summary>
        /// Rewrites only TOTAL, DOCUMENTDATA, the status, message and date columns, and the
        /// appendix and acknowledgement fields of the row with entity.RecordId. COMPANY_CODE, YEAR,
        /// BATCH, REVISION, USERID, RCB_NO, SUBMISSIONID and IR8ATYPE keep their stored values.
        /// </summary>
        public void UpdateAsync(IRASApi entity)
        {
            string strUpdate = "UPDATE IRASAPI SET TOTAL=:TOTAL,DOCUMENTDATA=:DOCUMENTDATA,SUB_STATUS=@SUB_STATUS,IRAS_STATUSCODE=@IRAS_STATUSCODE,IRAS_MESSAGE=:IRAS_MESSAGE,SUB_DATE=@SUB_DATE ";

            strUpdate += ", APPENDIX8A = :APPENDIX8A, APPENDIX8B = :APPENDIX8B , ACKNOWLEDGEMENT_CODE = :ACKNOWLEDGEMENT_CODE ";


            strUpdate += "WHERE [RECORDID] =@RECORDID " ;
            // SUB_STATUS, IRAS_STATUSCODE, SUB_DATE and RECORDID are written with '@'; this
            // Replace turns '@' into ParamSyntax so those placeholders match the dictionary keys.
            strUpdate = strUpdate.Replace("@", _Context.ParamSyntax);

            // Keys mirror the placeholders in strUpdate; RECORDID selects the row and is not
            // itself updated.
            Dictionary<string, object> dicPara = new Dictionary<string, object>
            {
                 { _Context.ParamSyntax + "RECORDID", entity.RecordId },
                  { _Context.ParamSyntax + "TOTAL", entity.Total },
                { _Context.ParamSyntax + "DOCUMENTDATA", entity.DocumentData },
                { _Context.ParamSyntax + "SUB_STATUS", entity.SubStatus },
                { _Context.ParamSyntax + "IRAS_STATUSCODE", entity.IrasStatusCode },
                { _Context.ParamSyntax + "IRAS_MESSAGE", entity.IrasMessage },
                { _Context.ParamSyntax + "SUB_DATE", entity.SubDate },
                { _Context.ParamSyntax + "APPENDIX8A", entity.APPENDIX8A },
                { _Context.ParamSyntax + "APPENDIX8B", entity.APPENDIX8B },
                { _Context.ParamSyntax + "ACKNOWLEDGEMENT_CODE", entity.ACKNOWLEDGEMENT_CODE }

            };

            try
            {
                _Context.ExecuteNonQuery(strUpdate, false, dicPara);
                if (!string.IsNullOrEmpty(_Context.ErrMsg.Trim()))
                {
                    throw new Exception(_Context.ErrMsg.Trim());
                }
            }
            catch (Exception ex) { throw ex; }
            finally { }

        }

        /// <summary>
        /// Both single-item lookups throw NotSupportedException; callers read through GetsAsync
        /// instead.
        /// </summary>
        public IRASApi GetAsync<TModel>(TModel Param) where TModel : class => throw new NotSupportedException();
        public IRASApi GetByIdAsync(int id) => throw new NotSupportedException();
    }
}

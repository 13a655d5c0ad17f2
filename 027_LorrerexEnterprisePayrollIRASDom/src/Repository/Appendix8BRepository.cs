/*
 * Reads Appendix 8B share-option rows from the APPD8B table for one employee, year, group, type,
 * submission and revision, and writes submission results back to those rows. GetsAsync builds a
 * parameterised SELECT from an Ir8aParameter, fills a DataTable through DbConnect and passes it to
 * Map, which turns at most 30 rows into Appd8b entities. UpdateAsync reuses GetsAsync to find the
 * matching rows, then updates each one by its INC_NO. Every DbConnect call is followed by a check
 * of ErrMsg, and a non-blank message is raised as an exception.
 */
using Lorrerex.Enterprise.Payroll.IRAS.Entities.Model;
using Lorrerex.Enterprise1.IRAS.Interface;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq.Expressions;
using Lorrerex.Enterprise.Payroll.IRAS.Entities.Dtos;
using System.Text;
using Lorrerex.DbUtil;

namespace Lorrerex.Enterprise.payroll.IRAS.Domain.Repository
{
    public class Appendix8BRepository : IRepository<Appd8b>
    {
        readonly DbConnect _DbConnect;
        /// <summary>
        /// Set from the argument on every GetsAsync call, and left null when that argument is not
        /// an Ir8aParameter.
        /// </summary>
        Ir8aParameter parameter;
        private List<Appd8b> Map(DataTable tempdb)
        {
            // The counter is an instance field and is reset here, so after a call it holds the
            // number of rows read, including any rows that were skipped.
            nRecordCount = 0;
            var values = new List<Appd8b>();
            if (tempdb == null) return values;
            foreach (DataRow row in tempdb.Rows)
            {
                ++nRecordCount;

                if (nRecordCount < 1) continue;
                // Only the first 30 rows become entities. With 45 rows, for example, 30 entities
                // are returned and nRecordCount ends at 45.
                if (nRecordCount > 30) continue;

                // Each DataRowSafe helper reads one column by name. GRPID and INC_NO fall back to
                // 0 when null, while REVISION stays nullable.
                var empNo = DataRowSafe.S(row, "EMP_NO");
                var iType = DataRowSafe.S(row, "TYPE");
                var yEAR = DataRowSafe.S(row, "YEAR");
                var rCB_NO = DataRowSafe.S(row, "RCB_NO");
                 var coMPANY_Code = DataRowSafe.S(row, "COMPANY_CODE");
                var coMPY_NAME = DataRowSafe.S(row, "COMPY_NAME");
                var cSOP = DataRowSafe.Dbl(row, "CSOP");
                var dATE_ESO = DataRowSafe.Dt(row, "DATE_ESO");
                var dATE_SOG = DataRowSafe.Dt(row, "DATE_SOG");
                var eSSOP = DataRowSafe.Dbl(row, "ESSOP");
                var eRIS = DataRowSafe.Dbl(row, "ERIS");
                var gROSS_NQTE = DataRowSafe.Dbl(row, "GROSS_NQTE");
                var gROSS_SOG = DataRowSafe.Dbl(row, "GROSS_SOG");
                var gRPID = DataRowSafe.I(row, "GRPID") ?? 0;
                var iNC_NO = DataRowSafe.I(row, "INC_NO") ?? 0;
                var mkt_Val_Eso = DataRowSafe.Dbl(row, "Mkt_Val_Eso");
                var mkt_Val_Sog = DataRowSafe.Dbl(row, "Mkt_Val_Sog");
                var nUM_SHARE_ACQ = DataRowSafe.Dbl(row, "Num_Share_Acq");
                var pRICE_SO = DataRowSafe.Dbl(row, "Price_So");
                var rEVISION = DataRowSafe.I(row, "REVISION");
                var sHARE_TYPE = DataRowSafe.S(row, "Share_Type");
                var dOCUMENT = DataRowSafe.S(row, "DOCUMENT");

            

                // NumShareAcq is narrowed to float through .Value. Rows fetched by GetsAsync
                // passed the Num_Share_Acq<>0 filter, which in SQL also excludes NULL, so a value
                // is present for them. The DOCUMENT column becomes SubmissionType.
                var appendix8B = new Appd8b
                {
                    EmpNo = empNo,
                    Type = iType,
                    Year = yEAR,
                    RcbNo = rCB_NO,
                    CompanyCode = coMPANY_Code,
                    CompanyName = coMPY_NAME,
                    Csop = cSOP,
                    DateEso = dATE_ESO,
                    DateSog = dATE_SOG,
                    Eesop = eSSOP,
                    Eris = eRIS,
                    GrossNqte = gROSS_NQTE,
                    GrossSog = gROSS_SOG,
                    GrpId = gRPID,
                    IncNo = iNC_NO,
                    MktValEso = mkt_Val_Eso,
                    MktValSog = mkt_Val_Sog,
                    NumShareAcq = (float)nUM_SHARE_ACQ.Value,
                    PriceSo = pRICE_SO,
                    Revision = rEVISION,
                    ShareType = sHARE_TYPE,
                    SubmissionType = dOCUMENT,
                };

                values.Add(appendix8B);
               
            }
            return values;
        }
        int nRecordCount = 0;
        public Appendix8BRepository(DbConnect dbConnect)
        {
            _DbConnect = dbConnect;
        }
        /// <summary>
        /// Returns an empty list when Param is not an Ir8aParameter or its IR8AType is neither C
        /// nor S. Otherwise it runs one query and maps the result.
        /// </summary>
        public IEnumerable<Appd8b> GetsAsync<TModel>(TModel Param) where TModel : class
        {
            var sql = new StringBuilder();
            Dictionary<string, object> par = null;
            var dts = new DataTable();
            var values = new List<Appd8b>();
            parameter = Param as Ir8aParameter;

            if (parameter != null)
            {
                if (parameter.IR8AType.Trim() == "C" || parameter.IR8AType.Trim() == "S")
                {

                     // The COMPANY_CODE condition is added only when a company code is given.
                     // Without one, rows from every company that match the other filters are
                     // returned.
                     if(!string.IsNullOrEmpty(parameter.CompanyCode))
                {
                    sql.AppendLine("SELECT * FROM APPD8B ");
                    sql.AppendLine(" WHERE EMP_NO =:EMPCODE  AND Num_Share_Acq<>0  and GRPID=:GRPID ");
                    sql.AppendLine("AND YEAR=:YEAR  AND TYPE=:TYPE ");
                    sql.AppendLine("AND DOCUMENT=:SUBMISSION_TYPE ");
                    sql.AppendLine("AND Revision=:REVISION");
                     sql.AppendLine("AND COMPANY_CODE=:COMPANY_CODE");
                    // Keys are ParamSyntax plus the placeholder name used after ':' in the SQL, so
                    // each key has to stay in step with its placeholder. The TYPE column is bound
                    // to ShareType.
                    par = new Dictionary<string, object>()
                    {
                        {_DbConnect.ParamSyntax+"GRPID",  parameter.GrpId1 },
                        {_DbConnect.ParamSyntax+"EMPCODE",  parameter.EmpNo },
                        {_DbConnect.ParamSyntax+"YEAR",  parameter.IrasYear },
                        {_DbConnect.ParamSyntax+"TYPE",  parameter.ShareType },
                        {_DbConnect.ParamSyntax+"SUBMISSION_TYPE",  parameter.Document },
                        {_DbConnect.ParamSyntax+"REVISION", parameter.Revision},
                        {_DbConnect.ParamSyntax+"COMPANY_CODE", parameter.CompanyCode},
                    };


                }
                else
                {
                    sql.AppendLine("SELECT * FROM APPD8B ");
                    sql.AppendLine(" WHERE EMP_NO =:EMPCODE  AND Num_Share_Acq<>0  and GRPID=:GRPID ");
                    sql.AppendLine("AND YEAR=:YEAR  AND TYPE=:TYPE ");
                    sql.AppendLine("AND DOCUMENT=:SUBMISSION_TYPE ");
                    sql.AppendLine("AND Revision=:REVISION");

                    par = new Dictionary<string, object>()
                    {
                        {_DbConnect.ParamSyntax+"GRPID",  parameter.GrpId1 },
                        {_DbConnect.ParamSyntax+"EMPCODE",  parameter.EmpNo },
                        {_DbConnect.ParamSyntax+"YEAR",  parameter.IrasYear },
                        {_DbConnect.ParamSyntax+"TYPE",  parameter.ShareType },
                        {_DbConnect.ParamSyntax+"SUBMISSION_TYPE",  parameter.Document },
                        {_DbConnect.ParamSyntax+"REVISION", parameter.Revision},

                    };
                }
                    


                    // Sorting by INC_NO decides which rows survive the 30-row cap in Map: the
                    // lowest INC_NO values are kept.
                    sql.AppendLine("ORDER BY INC_NO");
                    _DbConnect.FillTable(sql.ToString(), false, ref dts, par);
                    // DbConnect reports a failed fill through ErrMsg, and this check turns that
                    // message into an exception before any mapping happens.
                    if (!string.IsNullOrEmpty(_DbConnect.ErrMsg.Trim()))
                    {
                        throw new Exception(_DbConnect.ErrMsg.Trim());
                    }
                    values = Map(dts);
                }
            }

            return values;
        }

        Appd8b IRepository<Appd8b>.GetAsync<TModel>(TModel Param)
        {
            throw new NotSupportedException();
        }

        int IRepository<Appd8b>.AddAsync(Appd8b entity)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Stamps RECORDID and SUB_DATE onto every APPD8B row that matches the entity's keys. The
        /// entity's own INC_NO is not used to pick rows.
        /// </summary>
        public void UpdateAsync(Appd8b entity)
        {
            var sql = new StringBuilder();
            Dictionary<string, object> par = null;
            sql.AppendLine("UPDATE APPD8B SET RECORDID=:RECORDID,SUB_DATE=:SUB_DATE ");
            sql.AppendLine(" WHERE INC_NO=:INC_NO");
            // IR8AType is fixed to C so GetsAsync runs its query. entity.Year must parse as an
            // integer and GrpId must have a value, or this initializer throws.
            Ir8aParameter data = new Ir8aParameter()
            {
                CompanyCode = entity.CompanyCode,
                Document = entity.SubmissionType,
                EmpNo = entity.EmpNo,
                IR8AType = "C",
                GrpId1 = entity.GrpId.Value,
                GrpId2 = entity.GrpId.Value,
                IrasYear = int.Parse(entity.Year),
                Revision = entity.Revision,
                ShareType = entity.ShareType                
            };
            IEnumerable<Appd8b> GetData = this.GetsAsync(data);
            // Each matched row gets its own UPDATE keyed by INC_NO. Because Map caps results at
            // 30, at most 30 rows are updated per call.
            foreach (var val in GetData)
            {
                par = new Dictionary<string, object>()
            {
                {_DbConnect.ParamSyntax+"RECORDID", entity.RECORDID},
                {_DbConnect.ParamSyntax+"SUB_DATE", entity.SUB_DATE},
                {_DbConnect.ParamSyntax+"INC_NO", val.IncNo},

            };

                bool flgold = _DbConnect.ExecuteNonQuery(sql.ToString(), false, par);
                // The first failed UPDATE throws, and rows updated before it keep their new
                // values.
                if (!string.IsNullOrEmpty(_DbConnect.ErrMsg.Trim()))
                {
                    throw new Exception(_DbConnect.ErrMsg.Trim());
                }
            }


        }

        void IRepository<Appd8b>.DeleteAsync(int id)
        {
            throw new NotSupportedException();
        }

        Appd8b IRepository<Appd8b>.GetByIdAsync(int id)
        {
            throw new NotSupportedException();
        }
    }
}

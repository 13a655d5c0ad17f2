/*
 * Runs parameterized SQL reads against the payroll IRAS tables through one injected DbConnect and
 * maps the rows into EmpData lists or a boolean. The two list queries follow the same path: append
 * the base SQL, add company-specific conditions only when CompanyCode is non-empty, build a
 * parameter dictionary under that same test, then pass both to an AggregateRepository with a
 * row-mapping lambda. Every :NAME placeholder in the SQL text needs a matching dictionary key, so
 * the two CompanyCode branches in each method must change together.
 */
using System.Collections.Generic;
using System.Text;
using Lorrerex.DbUtil;
using Lorrerex.Enterprise.Payroll.IRAS.Domain.Repository;
using Lorrerex.Enterprise.Payroll.IRAS.Entities.Dtos;

namespace Lorrerex.Enterprise.payroll.IRAS.Domain.Services
{
    public class AggregrateService: IAggregrateService
    {
        /// <summary>
        /// Shared by every query in this class; it is injected and never created or disposed here.
        /// </summary>
        private readonly DbConnect _dbContext;
        public AggregrateService(DbConnect dbConnect)
        {
            this._dbContext = dbConnect;
        }
        /// <summary>
        /// Returns employee code and detail ID pairs from IRASAPI_DTL rows joined to IRASAPI
        /// headers that match year, document indicator, revision and IR8A type.
        /// </summary>
        public List<EmpData> GetIrasApiEmpDataAsync(EmployeePersonalPayLoad PayLoad)
        {
            Dictionary<string, object> dicoto = new Dictionary<string, object>();
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("SELECT b.EMPCODE AS EmpNo,b.ID FROM IRASAPI a,IRASAPI_DTL b ");
            sb.AppendLine("WHERE a.Recordid=b.Recordid and a.YEAR=:YEAR ");
            sb.AppendLine("and a.DOCUMENT_IND=:DOCUMENT_IND ");
            // The SUB_STATUS parameter is also reused for B.ACTIVE below, so both columns are
            // compared with the same "Y" value.
            sb.AppendLine("and a.SUB_STATUS=:SUB_STATUS and a.REVISION=:REVISION ");
            // When CompanyCode is null or empty no company condition is added, so matching rows
            // from every company are returned.
            if (!string.IsNullOrEmpty(PayLoad.CompanyCode))
            {
                sb.AppendLine("and a.COMPANY_CODE=:COMPANY_CODE AND a.IR8ATYPE=:TYPE AND B.ACTIVE=:SUB_STATUS ");

            }
            else 
            {
                sb.AppendLine("AND a.IR8ATYPE=:TYPE AND B.ACTIVE=:SUB_STATUS ");
            }


            // Repeats the CompanyCode test above so COMPANY_CODE is in the dictionary exactly when
            // its placeholder is in the SQL.
            if (!string.IsNullOrEmpty(PayLoad.CompanyCode))
            {
                dicoto = new Dictionary<string, object>
                {
                    { "YEAR",PayLoad.IRASYEAR },
                    { "DOCUMENT_IND",PayLoad.Document },
                    { "SUB_STATUS","Y" },
                    { "REVISION",PayLoad.Revision },
                    { "COMPANY_CODE",PayLoad.CompanyCode},
                    { "TYPE",PayLoad.IR8AType}
                };
            }
            else
            {
                dicoto = new Dictionary<string, object>
                {
                    { "YEAR",PayLoad.IRASYEAR },
                    { "DOCUMENT_IND",PayLoad.Document },
                    { "SUB_STATUS","Y" },
                    { "REVISION",PayLoad.Revision },
                    { "TYPE",PayLoad.IR8AType}
                };
            }

            string sTSQL = sb.ToString();

            // The lambda reads each column by its alias, so EmpNo comes from the EMPCODE AS EmpNo
            // alias in the SELECT.
            AggregateRepository<EmpData> repoAggregate = new AggregateRepository<EmpData>(_dbContext, row => new EmpData
            {
                Id = DataRowSafe.S(row, "Id"),
                EmpNo = DataRowSafe.S(row, "EmpNo"),
            });

            return repoAggregate.GetQueryParameter(sTSQL, dicoto);
        }
        /// <summary>
        /// Returns true when PAYPARA2 has at least one row; a count of 0 gives false and a count of
        /// 3 gives true.
        /// </summary>
        public bool GetMCOversion()
        {
            Dictionary<string, object> dicoto = new Dictionary<string, object>();
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("SELECT count(*) as COUNTER FROM PAYPARA2");

            string sTSQL = sb.ToString();
            double scalarValue = 0;
            // The row count comes back through the ref argument rather than as a return value.
            _dbContext.ExecuteScalar(sTSQL, false, ref scalarValue);


            return scalarValue > 0;
        }
        /// <summary>
        /// Returns group and employee pairs from APPD8B joined to IR8AR for one user, year,
        /// revision and document, keeping only GRPID of 2 or more, a non-zero NUM_SHARE_ACQ and a
        /// RECORDID that is null or 0.
        /// </summary>
        public List<EmpData> GetShareOptionAsync(EmployeePersonalPayLoad PayLoad)
        {
            Dictionary<string, object> dicoto = new Dictionary<string, object>();
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("SELECT APPD8B.GRPID AS GrpId,APPD8B.EMP_NO AS EmpNo FROM [APPD8B],IR8AR ");
            sb.AppendLine("WHERE APPD8B.EMP_NO=IR8AR.EMPCODE AND IR8AR.USERID=:USERID and GRPID>=2 and [YEAR]=:YEAR AND NUM_SHARE_ACQ<>0");
            if (!string.IsNullOrEmpty(PayLoad.CompanyCode))
            {
                sb.AppendLine("AND APPD8B.REVISION=:REVISION AND APPD8B.COMPANY_CODE=:COMPANY_CODE AND APPD8B.DOCUMENT=:DOCUMENT AND (APPD8B.RECORDID IS NULL OR APPD8B.RECORDID=0)");
            }
            else
            {
                sb.AppendLine("AND APPD8B.REVISION=:REVISION AND APPD8B.DOCUMENT=:DOCUMENT AND (APPD8B.RECORDID IS NULL OR APPD8B.RECORDID=0)");
            }
            // Grouping collapses repeated rows so each GRPID and EMP_NO pair appears once, ordered
            // by group and then by employee.
            sb.AppendLine(" GROUP BY APPD8B.GRPID,APPD8B.EMP_NO");
            sb.AppendLine(" order BY APPD8B.GRPID,APPD8B.EMP_NO");

            string sTSQL = sb.ToString();

            if (!string.IsNullOrEmpty(PayLoad.CompanyCode))
            {
                dicoto = new Dictionary<string, object>
                {
                    { "YEAR", PayLoad.IRASYEAR },
                    { "USERID", PayLoad.UID },
                    { "REVISION", PayLoad.Revision },
                    { "COMPANY_CODE", PayLoad.CompanyCode },
                    { "DOCUMENT" , PayLoad.Document }

                };
            }
            else
            {
                dicoto = new Dictionary<string, object>
                {
                    { "YEAR", PayLoad.IRASYEAR },
                    { "USERID", PayLoad.UID },
                    { "REVISION", PayLoad.Revision },
                    { "DOCUMENT" , PayLoad.Document }

                };
            }

            // A null GrpId is stored as 0, so the property always holds a number.
            AggregateRepository<EmpData> repoAggregate = new AggregateRepository<EmpData>(_dbContext, row => new EmpData
            {
                Id = DataRowSafe.S(row, "Id"),
                GrpId = DataRowSafe.I(row, "GrpId")??0, 
                EmpNo = DataRowSafe.S(row, "EmpNo")
            });

            return repoAggregate.GetQueryParameter(sTSQL, dicoto);
        }

    }
}

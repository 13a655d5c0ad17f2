/*
 * Reads IRAS filing data for one employee payload through the injected EF Core context. The
 * adjustment check queries an entity set directly, and the other methods run raw SQL through a new
 * AggregateRepository created on each call. In the SQL queries, positional {n} placeholders are
 * filled from an array built from the payload. Company filtering runs in memory after each query,
 * comparing trimmed stored codes with the payload's CompanyCodes. A null or empty code list leaves
 * the results unfiltered.
 */
using AisApi2.Infrastructure.Logging;
using Microsoft.EntityFrameworkCore;
using System.Linq.Expressions;
using System.Text;
using Lorrerex.Enterprise.Epayroll.IRAS.Dtos;
using Lorrerex.Enterprise.Epayroll.IRAS.Entities.Model;
using Lorrerex.Enterprise.Epayroll.IRAS.Model;

namespace Lorrerex.Enterprise.Epayroll.IRAS.Services
{
    public class AggregrateService : IAggregrateService
    {
        private readonly IRASDbcontext _dbcontext;

        public AggregrateService(IRASDbcontext dbcontext)
        {
            _dbcontext = dbcontext;
        }
        public async Task<bool> IsAdjustmentRecord(EmployeePersonalPayLoad PayLoad)
        {
            // Loads every row for the employee that matches the two fixed flag values, and filters
            // by company in memory afterwards so stored codes can be trimmed before they are
            // compared.
            var Ir8aaAdjustment = await _dbcontext.IR8AADJs.Where(X => X.EmpCode == PayLoad.EmpNo && X.BatchInd == "O" && X.Type == "C").ToListAsync();
            // No matching row is never an adjustment; otherwise the company filter, when given,
            // decides.
            if (Ir8aaAdjustment.Count == 0)
            {
                return false;
            }

            // The lifted comparison is false when CompanyCodes is null, so a null list takes the
            // same path as an empty one and reaches the final return.
            if (PayLoad.CompanyCodes?.Count > 0)
                return Ir8aaAdjustment.Where(x => PayLoad.CompanyCodes.Contains(x.CompanyCode?.Trim() ?? string.Empty)).Any();

            // Any matching row with no company filter is treated as an adjustment.
            return true;
        }

        //Ir8aAdjustment
        public async Task<List<Ir8aAdjustment>> GetIr8aAdjumentAsync(string sql, object[] parameters)
        {
            // As in the other queries here, the {n} placeholders in sql are taken to index into
            // parameters by position, so the array order must match the text.
            var result = new AggregateRepository<Ir8aAdjustment>(_dbcontext);
            return await result.GetQueryParameter(sql, parameters).ToListAsync();
        }
        //ShareOption
        public async Task<List<EmpData>> GetShareOptionAsync(EmployeePersonalPayLoad PayLoad)
        {

            AppLogger.LogMethodEntry(null, nameof(GetShareOptionAsync));
            var sqlStatement = new System.Text.StringBuilder();
            // Grouping collapses several IR8AR rows for the same company, group and employee into
            // one row, keeping the smallest ID as text. For example, IDs 15 and 9 give a single
            // row with Id "9".
            sqlStatement.AppendLine("SELECT APPD8B.COMPANYCODE as CompanyCode,APPD8B.GRPID AS GrpId,APPD8B.EMP_NO AS EmpNo,CAST(MIN(IR8AR.ID) AS VARCHAR(12)) AS Id  FROM [dbo].[APPD8B],IR8AR ");
            // Placeholders map to the array passed below: {0} IRASYEAR, {1} Revision, {2}
            // RegistrationNumber, {3} Document, {4} UID. So {4} appears first in the text but
            // comes last in the array.
            sqlStatement.AppendLine("WHERE APPD8B.EMP_NO=IR8AR.EMPCODE AND IR8AR.USERID={4} and GRPID>=2 and [YEAR]={0} AND NUM_SHARE_ACQ<>0 AND REVISION={1} AND RCB_NO={2} AND REC_ID={3} ");
            sqlStatement.AppendLine("AND (APPD8B.RECORDID IS NULL OR APPD8B.RECORDID=0)");
            sqlStatement.AppendLine(" GROUP BY APPD8B.COMPANYCODE,APPD8B.GRPID,APPD8B.EMP_NO");
            sqlStatement.AppendLine(" order BY APPD8B.GRPID,APPD8B.EMP_NO");



            var query = sqlStatement.ToString();

            var result = new AggregateRepository<EmpData>(_dbcontext);

            var response = await result.GetQueryParameter(query,
                    [PayLoad.IRASYEAR, PayLoad.Revision, PayLoad.RegistrationNumber, PayLoad.Document, PayLoad.UID]).ToListAsync();
           
            // Unlike the IRASAPI query, a row with a blank company code becomes an empty string
            // here and is dropped whenever a filter is given.
            if(PayLoad?.CompanyCodes?.Count > 0 )
            {
               response =  response.Where(x => PayLoad.CompanyCodes.Contains(x.CompanyCode?.Trim() ?? string.Empty)).ToList();
            }

            AppLogger.LogMethodExit(null, nameof(GetShareOptionAsync));
            return response;
        }
        //IRAPI
        public async Task<List<EmpData>> GetIrasApiEmpDataAsync(EmployeePersonalPayLoad PayLoad)
        {
            AppLogger.LogMethodEntry(null, nameof(GetIrasApiEmpDataAsync));
            var sqlStatement = new System.Text.StringBuilder();
            // GrpId is fixed at 0 so these rows fill the same EmpData shape as the share-option
            // query.
            sqlStatement.AppendLine("SELECT a.COMPANY_CODE as CompanyCode,EMPCODE AS EmpNo,ID, CAST(0 AS INT) AS GrpId FROM IRASAPI a,IRASAPI_DTL b ");
            sqlStatement.AppendLine("WHERE a.Recordid=b.Recordid and a.YEAR={0} ");
            sqlStatement.AppendLine("and a.DOCUMENT_IND={1}      and b.ACTIVE={2} ");
            sqlStatement.AppendLine("and a.SUB_STATUS={3} and a.REVISION={4} and a.RCB_NO={5} and a.IR8ATYPE={6}");

            var query = sqlStatement.ToString();

            var result = new AggregateRepository<EmpData>(_dbcontext);

            // The two "Y" literals fill {2} ACTIVE and {3} SUB_STATUS. Revision,
            // RegistrationNumber and IR8AType then fill {4}, {5} and {6}.
            var response = await result.GetQueryParameter(query,
                    [PayLoad.IRASYEAR, PayLoad.Document, "Y","Y", PayLoad.Revision, PayLoad.RegistrationNumber,PayLoad.IR8AType]).ToListAsync();
            if (PayLoad?.CompanyCodes?.Count > 0)
            {
                // A filing made without a company code covers every company of the tax reference.
                response = response.Where(x => string.IsNullOrWhiteSpace(x.CompanyCode) || PayLoad.CompanyCodes.Contains(x.CompanyCode.Trim())).ToList();
            }

            AppLogger.LogMethodExit(null, nameof(GetIrasApiEmpDataAsync));
            return response;
        }
    }
}

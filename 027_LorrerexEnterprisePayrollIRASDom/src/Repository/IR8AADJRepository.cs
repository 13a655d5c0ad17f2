/*
 * Reads IR8A adjustment rows from IR8A_ADJ and stamps submission details onto them. GetsAsync
 * takes an Ir8aParameter and returns every row for one employee, user, type and revision.
 * UpdateAsync writes a record id and submission date onto the rows keyed by the entity's employee,
 * year, batch indicator, revision and type. Both add the COMPANY_CODE condition and its parameter
 * only when a company code is set, and both throw when DbConnect reports an error. Single-row
 * reads, inserts, deletes and id lookups throw NotSupportedException.
 */
using System;
using System.Collections.Generic;
using Lorrerex.Enterprise1.IRAS.Interface;
using Lorrerex.DbUtil;
using Lorrerex.Enterprise.Payroll.IRAS.Entities.Model;
using System.Data;

using System.Collections;
using System.Timers;

using System.Text;

using Lorrerex.Enterprise.Payroll.IRAS.Entities.Dtos;

namespace Lorrerex.Enterprise.payroll.IRAS.Domain.Repository
{
    public class IR8AADJRepository : IRepository<IR8AADJ>
    {
        /// <summary>
        /// Shared connection for both reads and updates; its ParamSyntax prefixes every parameter
        /// key.
        /// </summary>
        private readonly DbConnect _DbConnect;
        /// <summary>
        /// Builds one IR8AADJ per row, in order, and returns an empty list for a null table. Id
        /// falls back to 0, while Revision keeps whatever DataRowSafe.I returns. COMPENSATION_AMT
        /// comes from the PENSIONAMT column and BatchInd from Batch_Ind, so property and column
        /// names do not always match. RecordId, SubDate, IRYear and CompanyCode are not read here.
        /// </summary>
        private List<IR8AADJ> Map(DataTable tempdb)
        {
            List<IR8AADJ> models = new List<IR8AADJ>();
            if (tempdb == null) return models;
            foreach (DataRow row in tempdb.Rows)
            {
                var model = new IR8AADJ();
                model.Id = DataRowSafe.I(row, "Id") ?? 0;
                model.Revision = DataRowSafe.I(row, "Revision");
                model.EmpCode = DataRowSafe.S(row, "EMPCODE");
                model.Type = DataRowSafe.S(row, "Type");
                model.BatchInd = DataRowSafe.S(row, "Batch_Ind");
                model.GrossWage = DataRowSafe.Dbl(row, "GrossWage");
                model.Lipd = DataRowSafe.Dbl(row, "Lipd");
                model.OTHERS_AMT = DataRowSafe.Dbl(row, "OTHERS_AMT");
                model.NOTICEPAY_AMT = DataRowSafe.Dbl(row, "NOTICEPAY_AMT");
                model.EX_GRATIA_AMT = DataRowSafe.Dbl(row, "EX_GRATIA_AMT");
                model.Bonus = DataRowSafe.Dbl(row, "BONUS");
                model.CpfEe = DataRowSafe.Dbl(row, "CPFEE");
                model.DirectorFee = DataRowSafe.Dbl(row, "Directorfee");
                model.OtherFund = DataRowSafe.Dbl(row, "Other_Fund");
                model.CommissionAmt = DataRowSafe.Dbl(row, "CommissionAmt");
                model.COMPENSATION_AMT = DataRowSafe.Dbl(row, "PENSIONAMT");
                model.Variance = DataRowSafe.Dbl(row, "Variance");
                model.TransAmt = DataRowSafe.Dbl(row, "TransAmt");
                model.ValueInKind = DataRowSafe.Dbl(row, "ValueInKind");
                model.Total = DataRowSafe.Dbl(row, "total");
                model.FundAmt = DataRowSafe.Dbl(row, "FundAmt");

                models.Add(model);
            }
            return models;
        }

        /// <summary>
        /// Stores the connection exactly as it is given.
        /// </summary>
        public IR8AADJRepository(DbConnect dbConnect)
        {
            _DbConnect = dbConnect;
        }

        /// <summary>
        /// An argument that is not an Ir8aParameter gives an empty list. EmpNo is matched against
        /// EmpCode, UID against USERID, IR8AType against TYPE, and Revision against Revision.
        /// </summary>
        public IEnumerable<IR8AADJ> GetsAsync<TModel>(TModel Param) where TModel : class
        {

            DataTable temp = new DataTable();
            Dictionary<string, object> param = new Dictionary<string, object>();
            List<IR8AADJ> reasons = new List<IR8AADJ>();

            if (Param is Ir8aParameter)
            {
                string sql = "";

                if (Param is Ir8aParameter _Param)
                {
                    sql = $@"SELECT * FROM IR8A_ADJ  WHERE EmpCode = :EMPCODE AND USERID=:USERID 
                       AND TYPE = :TYPE  AND Revision = :REVISION ";

                    // Add COMPANY_CODE filter only if it's provided
                    if (!string.IsNullOrEmpty(_Param.CompanyCode))
                    {
                        sql += $" AND  COMPANY_CODE=:COMPANY_CODE";

                        // Each branch builds its own dictionary, so the COMPANY_CODE key is
                        // present only when the SQL text carries the COMPANY_CODE condition.
                        param = new Dictionary<string, object>
    {
        {_DbConnect.ParamSyntax + "EMPCODE", _Param.EmpNo},
        {_DbConnect.ParamSyntax + "TYPE", _Param.IR8AType},
        {_DbConnect.ParamSyntax + "USERID", _Param.UID},
        {_DbConnect.ParamSyntax + "Revision", _Param.Revision},
        {_DbConnect.ParamSyntax + "COMPANY_CODE", _Param.CompanyCode},

    };
                    }
                    else
                    {
                        param = new Dictionary<string, object>
    {
        {_DbConnect.ParamSyntax + "EMPCODE", _Param.EmpNo},
        {_DbConnect.ParamSyntax + "TYPE", _Param.IR8AType},
        {_DbConnect.ParamSyntax + "USERID", _Param.UID},
        {_DbConnect.ParamSyntax + "Revision", _Param.Revision},
    };
                    }

                    _DbConnect.FillTable(sql, false, ref temp, param);

                    // A non-empty trimmed ErrMsg is raised as a plain Exception before any mapping
                    // happens.
                    if (!string.IsNullOrEmpty(_DbConnect.ErrMsg.Trim()))
                    {
                        throw new Exception(_DbConnect.ErrMsg.Trim());
                    }

                    reasons = Map(temp);
                }
            }

            // Returns every matching row, possibly none.
            return reasons;

        }

        /// <summary>
        /// Every row that matches the key gets the same RECORDID and SUB_DATE, so zero, one or many
        /// rows may change.
        /// </summary>
        public void UpdateAsync(IR8AADJ entity)
        {
            StringBuilder query = new StringBuilder();
            Dictionary<string, object> param = null;
            // With a company code, the WHERE clause adds COMPANY_CODE. Without one, matching rows
            // of any company are updated.
            if (!string.IsNullOrEmpty(entity.CompanyCode))
            {
                query.AppendLine("UPDATE IR8A_ADJ SET RECORDID=:RECORDID,SUB_DATE=:SUB_DATE  ");
                query.AppendLine("WHERE EMPCODE =:EMPCODE  AND IRYEAR=:YEAR  AND BATCH_IND=:SUBMISSION_TYPE ");
                query.AppendLine("AND Revision=:REVISION AND COMPANY_CODE=:COMPANY_CODE AND TYPE=:TYPE");
                param = new Dictionary<string, object>
    {
        {_DbConnect.ParamSyntax + "RECORDID", entity.RecordId},
        {_DbConnect.ParamSyntax + "SUB_DATE", entity.SubDate},
        {_DbConnect.ParamSyntax + "TYPE", entity.Type},
        {_DbConnect.ParamSyntax + "EMPCODE", entity.EmpCode},
        {_DbConnect.ParamSyntax + "YEAR", entity.IRYear},
        {_DbConnect.ParamSyntax + "SUBMISSION_TYPE", entity.BatchInd},
        {_DbConnect.ParamSyntax + "REVISION", entity.Revision},
        {_DbConnect.ParamSyntax + "COMPANY_CODE", entity.CompanyCode},
    };
            }
            else
            {
                query.AppendLine("UPDATE IR8A_ADJ SET RECORDID=:RECORDID,SUB_DATE=:SUB_DATE  ");
                query.AppendLine("WHERE EMPCODE =:EMPCODE  AND IRYEAR=:YEAR  AND BATCH_IND=:SUBMISSION_TYPE ");
                query.AppendLine("AND Revision=:REVISION AND TYPE=:TYPE");
                param = new Dictionary<string, object>
    {
        {_DbConnect.ParamSyntax + "RECORDID", entity.RecordId},
        {_DbConnect.ParamSyntax + "SUB_DATE", entity.SubDate},
        {_DbConnect.ParamSyntax + "TYPE", entity.Type},
        {_DbConnect.ParamSyntax + "EMPCODE", entity.EmpCode},
        {_DbConnect.ParamSyntax + "YEAR", entity.IRYear},
        {_DbConnect.ParamSyntax + "SUBMISSION_TYPE", entity.BatchInd},
        {_DbConnect.ParamSyntax + "REVISION", entity.Revision},
    };
            }

            try
            {

                var result = _DbConnect.ExecuteNonQuery(query.ToString(), false, param);

                // Failures surface through ErrMsg; a non-empty message is thrown as an Exception,
                // and the catch below passes it on to the caller.
                if (!string.IsNullOrEmpty(_DbConnect.ErrMsg.Trim()))
                {
                    throw new Exception(_DbConnect.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Single-row reads, inserts, deletes and id lookups throw NotSupportedException.
        /// </summary>
        public IR8AADJ GetAsync<TModel>(TModel Param) where TModel : class => throw new NotSupportedException();
        public int AddAsync(IR8AADJ entity) => throw new NotSupportedException();
        public void DeleteAsync(int id) => throw new NotSupportedException();
        public IR8AADJ GetByIdAsync(int id) => throw new NotSupportedException();
    }
}

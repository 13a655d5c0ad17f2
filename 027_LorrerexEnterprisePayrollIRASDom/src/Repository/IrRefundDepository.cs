/*
 * Reads and updates refund rows in the IRREFUND table through a DbConnect. GetsAsync builds a
 * parameterised SELECT for one employee, year, document and revision, optionally narrowed by
 * company, runs it with FillTable and maps each row into an Irrefund. UpdateAsync writes RECORDID
 * and SUB_DATE back to rows that match the same key fields. After each database call, the
 * connection's ErrMsg is checked and any text is thrown as an exception. The other repository
 * operations throw NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.Enterprise.Payroll.IRAS.Entities.Dtos;
using Lorrerex.Enterprise.Payroll.IRAS.Entities.Model;

namespace Lorrerex.Enterprise.Payroll.IRAS.Domain.Repository
{
    public class IrRefundDepository :Lorrerex.Enterprise1.IRAS.Interface.IRepository<Irrefund>
    {
        private readonly DbConnect _DbConnect;
        public IrRefundDepository(DbConnect dbConnect)
        {
            this._DbConnect = dbConnect;
        }
        /// <summary>
        /// Returns rows only when Param is an Ir8aParameter whose IR8AType, trimmed, is "C". Any
        /// other parameter type or IR8AType gives an empty list, not an error.
        /// </summary>
        public IEnumerable<Irrefund> GetsAsync<TModel>(TModel Param) where TModel : class
        {
            DataTable dataTable = new DataTable();
            var list =new List<Irrefund>();
            if (Param is Ir8aParameter)
            {
                string text = "";
                Ir8aParameter parameter = Param as Ir8aParameter;
                if (parameter != null && parameter.IR8AType.Trim() == "C")
                {
                    // The base filter binds employee code, year, document and revision. The
                    // company clause is appended only when a company code is given, and its
                    // parameter is added under the same condition further down, so clause and
                    // parameter always appear together.
                    text = "SELECT * FROM Irrefund  WHERE EmpCode = :EmpCode \r\n                       AND Year1 = :Year AND DOCUMENT = :DOCUMENT   AND Revision = :Revision ";
                    if (!string.IsNullOrEmpty(parameter.CompanyCode))
                    {
                        text += "AND COMPANY_CODE=:COMPANY_CODE ";
                    }
                    text = text.Replace("@", _DbConnect.ParamSyntax);
                    // Each key is the connection's ParamSyntax followed by the placeholder name.
                    var DbParams = new Dictionary<string, object>{
                        { _DbConnect.ParamSyntax + "EmpCode", parameter.EmpNo },
                        { _DbConnect.ParamSyntax + "Year", parameter.IrasYear },
                        { _DbConnect.ParamSyntax + "DOCUMENT", parameter.Document},
                        { _DbConnect.ParamSyntax + "Revision", parameter.Revision }
                    };
                    if (!string.IsNullOrEmpty(parameter.CompanyCode))
                    {
                        DbParams.Add(_DbConnect.ParamSyntax + "COMPANY_CODE", parameter.CompanyCode);
                    }
                    _DbConnect.FillTable(text, false, ref dataTable, DbParams);
                    // Errors are read from ErrMsg after FillTable. A non-blank message is thrown
                    // before any row is mapped, so callers never get a partial list.
                    if (!string.IsNullOrEmpty(_DbConnect.ErrMsg.Trim()))
                    {
                        throw new Exception(_DbConnect.ErrMsg.Trim());
                    }
                    foreach (DataRow dr in dataTable.Rows)
                    {
                        string? empCode = dr["EmpCode"].ToString();
                        string? year = dr["Year1"].ToString();
                        string? submissionType = dr["document"].ToString();
                        // Missing numeric columns become 0 through GetValueOrDefault. The date
                        // columns stay nullable, so an absent date stays distinguishable from a
                        // real one.
                        int revision = DataRowSafe.I(dr, "Revision").GetValueOrDefault();
                        double eeRefund = DataRowSafe.Dbl(dr, "Ee_Refund").GetValueOrDefault();
                        double eeInt = DataRowSafe.Dbl(dr, "Ee_Int").GetValueOrDefault();
                        double erRefund = DataRowSafe.Dbl(dr, "Er_Refund").GetValueOrDefault();
                        double erInt = DataRowSafe.Dbl(dr, "Er_Int").GetValueOrDefault();
                        double addWages =DataRowSafe.Dbl(dr, "Add_Wages").GetValueOrDefault();
                        DateTime? addFromDate = DataRowSafe.Dt(dr, "Add_From_Date");
                        DateTime? addToDate = DataRowSafe.Dt(dr, "Add_To_Date");
                        DateTime? addPayDate =DataRowSafe.Dt(dr, "Add_Pay_Date");
                        DateTime? refundEeDate = DataRowSafe.Dt(dr, "Refund_Ee_Date");
                        DateTime? refundErDate = DataRowSafe.Dt(dr, "Refund_Er_Date");
                           
                        // RecNo is read with .Value, so it must be present: a row whose RecNo is
                        // null throws InvalidOperationException and stops the whole read.
                        int recNo = DataRowSafe.I(dr, "RecNo").Value;
                        string? companyCode= DataRowSafe.S(dr, "COMPANY_CODE");
                        list.Add(new Irrefund()
                        {
                            EmpCode = empCode,
                            Year = year,
                            SubmissionType = submissionType,
                            Revision = revision,
                            EeRefund = eeRefund,
                            EeInt = eeInt,
                            ErRefund = erRefund,
                            ErInt = erInt,
                            AddWages = addWages,
                            AddFromDate = addFromDate,
                            AddToDate = addToDate,
                            AddPayDate = addPayDate,
                            RefundEeDate = refundEeDate,
                            RefundErDate = refundErDate,
                            RecNo = recNo,
                            CompanyCode=companyCode
                        });
                    }
                }
            }
            return list;
        }
        /// <summary>
        /// Sets RECORDID and SUB_DATE on the rows keyed by employee, year, document and revision.
        /// With a company code, the update is limited to that company. With a null or empty code,
        /// the company column is not filtered, so matching rows of every company are updated.
        /// </summary>
        public void UpdateAsync(Irrefund entity)
        {
            var sbSql = new System.Text.StringBuilder();
            Dictionary<string, object>? DbParams = null;
            if (!string.IsNullOrEmpty(entity.CompanyCode))
            {
                sbSql.AppendLine("UPDATE IRREFUND SET RECORDID=:RECORDID,SUB_DATE=:SUB_DATE  ");
                sbSql.AppendLine("WHERE EMPCODE =:EMPCODE  AND YEAR1=:YEAR  AND DOCUMENT=:SUBMISSION_TYPE ");
                sbSql.AppendLine("AND Revision=:REVISION AND COMPANY_CODE=:COMPANY_CODE");
                DbParams =new Dictionary<string, object>{
                            { _DbConnect.ParamSyntax + "RECORDID", entity.RECORDID },
                            { _DbConnect.ParamSyntax + "SUB_DATE", entity.SUB_DATE },
                            { _DbConnect.ParamSyntax + "EMPCODE", entity.EmpCode },
                            { _DbConnect.ParamSyntax + "YEAR", entity.Year },
                            { _DbConnect.ParamSyntax + "SUBMISSION_TYPE", entity.SubmissionType },
                            { _DbConnect.ParamSyntax + "REVISION", entity.Revision },
                            { _DbConnect.ParamSyntax + "COMPANY_CODE", entity.CompanyCode }
                        };
            }
            else
            {
                sbSql.AppendLine("UPDATE IRREFUND SET RECORDID=:RECORDID,SUB_DATE=:SUB_DATE  ");
                sbSql.AppendLine(" WHERE EMPCODE =:EMPCODE  AND YEAR1=:YEAR  AND DOCUMENT=:SUBMISSION_TYPE ");
                sbSql.AppendLine("AND Revision=:REVISION ");
                DbParams = new Dictionary<string, object>{
                            { _DbConnect.ParamSyntax + "RECORDID", entity.RECORDID },
                            { _DbConnect.ParamSyntax + "SUB_DATE", entity.SUB_DATE },
                            { _DbConnect.ParamSyntax + "EMPCODE", entity.EmpCode },
                            { _DbConnect.ParamSyntax + "YEAR", entity.Year },
                            { _DbConnect.ParamSyntax + "SUBMISSION_TYPE",entity.SubmissionType },
                            { _DbConnect.ParamSyntax + "REVISION", entity.Revision }
                        };
            }



            // Success is judged by ErrMsg: a non-blank message after ExecuteNonQuery raises an
            // exception carrying the trimmed text.
            try
            {
                bool blnUpdate = _DbConnect.ExecuteNonQuery(sbSql.ToString(), false, DbParams);              
                if (!string.IsNullOrEmpty(_DbConnect.ErrMsg.Trim()))
                {
                    throw new Exception(_DbConnect.ErrMsg.Trim());
                }
            }
            catch(Exception ex)
            {
                throw ex;
            }
            finally
            {
            }
        }

        /// <summary>
        /// Single-row reads, inserts, deletes and lookups by id are not provided and throw
        /// NotSupportedException when called.
        /// </summary>
        public Irrefund GetAsync<TModel>(TModel Param) where TModel : class => throw new NotSupportedException();
        public int AddAsync(Irrefund entity) => throw new NotSupportedException();
        public void DeleteAsync(int id) => throw new NotSupportedException();
        public Irrefund GetByIdAsync(int id) => throw new NotSupportedException();
    }
}

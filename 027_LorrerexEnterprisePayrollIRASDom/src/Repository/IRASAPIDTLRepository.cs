/*
 * Reads, inserts, updates and deletes IRASApi_Dtl rows. Each row is grouped under a record by
 * RecordId and singled out by its Auto_Inc key. GetsAsync lists one record's rows through Map,
 * which reads only the identifying columns. AddAsync writes a full set of amounts from an
 * IRASApiDtl, UpdateAsync changes a row's employee code and active flag, and DeleteAsync removes
 * rows by Auto_Inc. Every database call goes through the shared DbConnect, and a non-blank ErrMsg
 * afterwards is thrown as an Exception.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.Enterprise.Payroll.IRAS.Entities.Dtos;
using Lorrerex.Enterprise.Payroll.IRAS.Entities.Model;
using Lorrerex.Enterprise1.IRAS.Interface;

namespace Lorrerex.Enterprise.payroll.IRAS.Domain.Repository
{
    public class IRASAPIDTLRepository : IRepository<IRASApiDtl>
    {
        private readonly DbConnect _DbConnect;

        /// <summary>
        /// The connection is stored as given, with no null check.
        /// </summary>
        public IRASAPIDTLRepository(DbConnect dbConnect)
        {
            _DbConnect = dbConnect;
        }
        /// <summary>
        /// Maps only Id, Active, Auto_Inc, RecordId and Empcode. The amount columns that AddAsync
        /// writes are not read back, so models returned by GetsAsync leave those properties unset.
        /// A null Auto_Inc or RecordId becomes 0 through GetValueOrDefault.
        /// </summary>
        private List<IRASApiDtl> Map(DataTable tempdb)
        {
            List<IRASApiDtl> list = new List<IRASApiDtl>();
            if (tempdb == null)
                return list;

            foreach (DataRow row in tempdb.Rows)
            {
                var IR8Adetail = new IRASApiDtl
                {
                    Id = DataRowSafe.S(row, "Id"),
                    Active =DataRowSafe.S(row, "Active"),
                    AutoInc = DataRowSafe.I(row, "Auto_Inc").GetValueOrDefault(),
                    RecordId = DataRowSafe.I(row, "RecordId").GetValueOrDefault(),
                    EmpCode = DataRowSafe.S(row, "Empcode")
                };
                list.Add(IR8Adetail);
            }
            return list;
        }

        /// <summary>
        /// Returns all rows sharing the RecordId of the given IRASApiDtl, and the model's other
        /// properties are ignored. A Param of any other type returns an empty list without a query.
        /// </summary>
        public IEnumerable<IRASApiDtl> GetsAsync<TModel>(TModel Param) where TModel : class
        {
            DataTable tblDb = new DataTable();

            IList<IRASApiDtl> IR8ADList = new List<IRASApiDtl>();


            if (Param is IRASApiDtl)
            {

                string sCondition = "";

                var p = Param as IRASApiDtl;

                if (p != null)
                {

                    sCondition = @"SELECT  * FROM IRASApi_Dtl WHERE RECORDID=:RECORDID ";

                    Dictionary<string, Object> keyValues = new Dictionary<string, Object>()
                    {
                        { _DbConnect.ParamSyntax + "RECORDID", p.RecordId },
                    };

                    _DbConnect.FillTable(sCondition, false, ref tblDb, keyValues);

                    // A non-blank ErrMsg is raised as an Exception, so a failed fill is never
                    // returned as an empty list.
                    if (!string.IsNullOrEmpty(_DbConnect.ErrMsg.Trim()))
                    {
                        throw new System.Exception(_DbConnect.ErrMsg.Trim());
                    }

                    IR8ADList = Map(tblDb);

                }
            }
            return IR8ADList;
        }

        /// <summary>
        /// Single-row lookup is not supported, and calling this throws NotSupportedException.
        /// </summary>
        public IRASApiDtl GetAsync<TModel>(TModel Param) where TModel : class
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Inserts one row carrying every amount column of the entity. It returns 1 once the
        /// statement has run with a blank ErrMsg, and any error surfaces as an Exception instead of
        /// a return code.
        /// </summary>
        public int AddAsync(IRASApiDtl entity)
        {
            string sSql = @"INSERT INTO [IRASAPI_DTL]  ([RECORDID],[EMPCODE],[ID], [ACTIVE],[GROSSWAGE],[BONUS],[OTHERAMT],[FUNDAMT],[GRATUITYAMT],[RETIREAMT],[PENSIONAMT],[DIRECTORFEE],[COMMISSIONAMT],[PROFIT] ";
            sSql += @", [PROFIT_BEFORE_2003],[PROFIT_AFTER_2003],[CPFEE],[PAYMENT_IN_LIEU],[VARIANCE],[VALUEINKIND],[TOTAL],[LIPD],[MOSQ],[OTHER_FUND],[REVISION],[GRATUITY1],[GRATUITY2],[GRATUITY3],[GRATUITY4],[GRATUITY5]     ) ";
            sSql += @"  VALUES  (:RECORDID,:EMPCODE,:ID,:ACTIVE,:GROSSWAGE,:BONUS,:OTHERAMT,:FUNDAMT,:GRATUITYAMT,:RETIREAMT,:PENSIONAMT,:DIRECTORFEE,:COMMISSIONAMT,:PROFIT,:PROFIT_BEFORE_2003 ";
            sSql += @", :PROFIT_AFTER_2003,:CPFEE,:PAYMENT_IN_LIEU,:VARIANCE,:VALUEINKIND,:TOTAL,:LIPD,:MOSQ,:OTHER_FUND,:REVISION,:GRATUITY1,:GRATUITY2,:GRATUITY3,:GRATUITY4,:GRATUITY5 ) ";

            sSql = sSql.Replace("@", _DbConnect.ParamSyntax);


            // Each value is paired with its placeholder by key name, so the dictionary order need
            // not follow the column list. OTHERAMT does not come from one property but is the sum
            // of EnterAmt, TransAmt and OtherAmt. For example, 100, 50 and 25 store 175.
            Dictionary<string, object> keyValues = new Dictionary<string, object>()
            {
                { _DbConnect.ParamSyntax + "RECORDID", entity.RecordId},
                { _DbConnect.ParamSyntax + "EMPCODE", entity.EmpCode},
                { _DbConnect.ParamSyntax + "ID", entity.Id},
                { _DbConnect.ParamSyntax + "ACTIVE", entity.Active},
                { _DbConnect.ParamSyntax + "GROSSWAGE", entity.GrossWage },
                { _DbConnect.ParamSyntax + "OTHERAMT", entity.EnterAmt + entity.TransAmt + entity.OtherAmt},
                { _DbConnect.ParamSyntax + "FUNDAMT", entity.FundAmt },
                { _DbConnect.ParamSyntax + "BONUS", entity.Bonus },
                { _DbConnect.ParamSyntax + "GRATUITYAMT", entity.GratuityAmt },
                { _DbConnect.ParamSyntax + "RETIREAMT", entity.RetireAmt },
                { _DbConnect.ParamSyntax + "PENSIONAMT", entity.PensionAmt },
                { _DbConnect.ParamSyntax + "DIRECTORFEE", entity.DirectorFee},
                { _DbConnect.ParamSyntax + "COMMISSIONAMT", entity.CommissionAmt},
                { _DbConnect.ParamSyntax + "PROFIT", entity.Profit},
                { _DbConnect.ParamSyntax + "PROFIT_BEFORE_2003", entity.ProfitBefore2003},
                { _DbConnect.ParamSyntax + "PROFIT_AFTER_2003", entity.ProfitAfter2003},
                { _DbConnect.ParamSyntax + "CPFEE", entity.CpfEe},
                { _DbConnect.ParamSyntax + "PAYMENT_IN_LIEU", entity.PaymentInLieu},
                { _DbConnect.ParamSyntax + "LIPD", entity.Lipd},
                { _DbConnect.ParamSyntax + "VARIANCE", entity.Variance},
                { _DbConnect.ParamSyntax + "VALUEINKIND", entity.ValueInKind },
                { _DbConnect.ParamSyntax + "MOSQ", entity.Mosq},
                { _DbConnect.ParamSyntax + "OTHER_FUND", entity.OtherFund},
                { _DbConnect.ParamSyntax + "TOTAL", entity.Total },
                { _DbConnect.ParamSyntax + "REVISION", entity.Revision},
                { _DbConnect.ParamSyntax + "GRATUITY1", entity.Gratuity1},
                { _DbConnect.ParamSyntax + "GRATUITY2", entity.Gratuity2 },
                { _DbConnect.ParamSyntax + "GRATUITY3", entity.Gratuity3 },
                { _DbConnect.ParamSyntax + "GRATUITY4", entity.Gratuity4},
                { _DbConnect.ParamSyntax + "GRATUITY5", entity.Gratuity5 },
            };
            try
            {

                _DbConnect.ExecuteNonQuery(sSql, false, keyValues);

                // ExecuteNonQuery is checked through ErrMsg. A non-blank message is thrown, so the
                // return of 1 below is reached only when no error text was set.
                if (!string.IsNullOrEmpty(_DbConnect.ErrMsg.Trim()))
                {
                    throw new System.Exception(_DbConnect.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {

            }

            return 1;
        }

        /// <summary>
        /// Changes only EMPCODE and ACTIVE on the row whose Auto_Inc equals entity.AutoInc. The
        /// entity must therefore carry the key of an existing row, such as one returned by
        /// GetsAsync.
        /// </summary>
        public void UpdateAsync(IRASApiDtl entity)
        {
            string sSql = @"UPDATE IRASApi_Dtl SET EMPCODE=@EMPCODE,ACTIVE=@ACTIVE ";
            sSql += @"WHERE [Auto_Inc] =@AutoInc ";

            // The statement is written with @ placeholders, and they are replaced with
            // DbConnect.ParamSyntax so they take the same prefix as the dictionary keys below.
            sSql = sSql.Replace("@", _DbConnect.ParamSyntax);

            Dictionary<string, object> keyValues = new Dictionary<string, object>()
            {
                { _DbConnect.ParamSyntax + "AutoInc", entity.AutoInc},
                { _DbConnect.ParamSyntax + "EMPCODE", entity.EmpCode},
                { _DbConnect.ParamSyntax + "ACTIVE", entity.Active}
            };
            try
            {

                _DbConnect.ExecuteNonQuery(sSql, false, keyValues);

                if (!string.IsNullOrEmpty(_DbConnect.ErrMsg.Trim()))
                {
                    throw new System.Exception(_DbConnect.ErrMsg.Trim());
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
        /// The id is matched against Auto_Inc, not RecordId, so this removes rows with that key
        /// rather than every row of a record.
        /// </summary>
        public void DeleteAsync(int id)
        {
            string sSql = @"DELETE FROM IRASApi_Dtl WHERE [Auto_Inc] =:AutoInc ";

            sSql = sSql.Replace("@", _DbConnect.ParamSyntax);

            Dictionary<string, object> keyValues = new Dictionary<string, object>()
            {
                { _DbConnect.ParamSyntax + "AutoInc", id}
            };
            try
            {

                _DbConnect.ExecuteNonQuery(sSql, false, keyValues);

                if (!string.IsNullOrEmpty(_DbConnect.ErrMsg.Trim()))
                {
                    throw new System.Exception(_DbConnect.ErrMsg.Trim());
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
        /// Lookup by id is not supported, and calling this throws NotSupportedException.
        /// </summary>
        public IRASApiDtl GetByIdAsync(int id)
        {
            throw new NotSupportedException();
        }
    }
}

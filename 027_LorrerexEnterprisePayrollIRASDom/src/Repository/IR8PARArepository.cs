/*
 * Loads the IR8APARA settings row for a year, narrowed to one company code when one is given, and
 * maps it to an IR8APARA model through DbConnect. GetAsync is the only member that queries. It
 * takes an IR8APARA as its filter, fills a DataTable, raises any ErrMsg text as an Exception, and
 * returns the first mapped row or null. Every other IRepository member throws
 * NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lorrerex.DbUtil;
using Lorrerex.Enterprise.Payroll.IRAS.Entities.Model;
using Lorrerex.Enterprise1.IRAS.Interface;

namespace Lorrerex.Enterprise.payroll.IRAS.Domain.Repository
{
    public class IR8PARArepository : IRepository<IR8APARA>
    {
        private readonly DbConnect _DbConnect;

        /// <summary>
        /// Reads the two bonus-declared columns and Director_Approval as dates through
        /// DataRowSafe.Dt and every other field as a string. Id falls back to 0 when null, and a
        /// null table gives an empty list.
        /// </summary>
        private List<IR8APARA> Map(DataTable tempdb)
        {
            List<IR8APARA> list = new List<IR8APARA>();
            if (tempdb == null)
                return list;
  
            foreach (DataRow row in tempdb.Rows)
            {
                var IR8apara = new IR8APARA
                {
                    Id = DataRowSafe.I(row, "Id").GetValueOrDefault(),
                    Year = DataRowSafe.S(row, "Year"),
                    TelNo = DataRowSafe.S(row, "CTEL_NO"),
                    PayerId = DataRowSafe.S(row, "payer_Id"),
                    Paid19971998 = DataRowSafe.S(row, "Paid_1997_1998"),
                    BonusFrom = DataRowSafe.S(row, "Bonus_From"),
                    BonusTo = DataRowSafe.S(row, "Bonus_To"),
                    CommPeriod1 = DataRowSafe.S(row, "Comm_Period1"),
                    CommPeriod2 = DataRowSafe.S(row, "Comm_Period2"),
                    AuthorisedPerson = DataRowSafe.S(row, "Authorised_Person"),
                    BonusDeclared1997 = DataRowSafe.Dt(row, "1997_BONUS_DECLARED"),
                    BonusDeclared1998 = DataRowSafe.Dt(row, "1998_BONUS_DECLARED"),
                    DirectorApproval = DataRowSafe.Dt(row, "Director_Approval"),
                    BonusPayment1997 = DataRowSafe.S(row, "1997_BONUS_PAYMENT"),
                    BonusPaid1999 = DataRowSafe.S(row, "Bonus_Paid_1999"),
                    CompanyCode = DataRowSafe.S(row, "Company_Code"),
                    CoReg = DataRowSafe.S(row, "Co_Reg"),
                    Designation = DataRowSafe.S(row, "Designation"),
                    IncomeTax = DataRowSafe.S(row, "Income_Tax"),
                    EmailAddr = DataRowSafe.S(row, "email_addr"),
 
};

                list.Add(IR8apara);
                // The break stops after the first row, so the returned list holds at most one
                // model even when the query matched several rows.
                break;
            }
            return list;
        }

        /// <summary>
        /// The connection is stored as given, with no null check.
        /// </summary>
        public IR8PARArepository(DbConnect dbConnect)
        {
            _DbConnect = dbConnect;
        }

        public int AddAsync(IR8APARA entity)
        {
            throw new NotSupportedException();
        }

        public void DeleteAsync(int id)
        {
            throw new NotSupportedException();
        }

        public IR8APARA GetByIdAsync(int id)
        {
            throw new NotSupportedException();
        }

        public IR8APARA GetAsync<TModel>(TModel Param) where TModel : class
        {
            DataTable tblDb = new DataTable();
            var keyValues = new Dictionary<string, object>();
            IList<IR8APARA> list = new List<IR8APARA>();
            string sCondition = "";

            // The filter is an IR8APARA model rather than a separate parameter type, and only its
            // Year and CompanyCode are read.
            var p = Param as IR8APARA;
            // A non-empty CompanyCode makes the query match both year and company. A null or empty
            // code matches on year alone, so rows from several companies can match, and Map keeps
            // the first.
            if (p != null && !string.IsNullOrEmpty(p.CompanyCode))
            {
                sCondition = @"SELECT * FROM IR8APARA  WHERE year = :year AND COMPANY_CODE=:COMPANY_CODE ";

                keyValues = new Dictionary<string, Object>()
                {
                    { _DbConnect.ParamSyntax + "Year", p.Year },
                    { _DbConnect.ParamSyntax + "COMPANY_CODE", p.CompanyCode },

                };
            }
            else
            {
                sCondition = @"SELECT * FROM IR8APARA  WHERE year = :year  ";

                keyValues = new Dictionary<string, Object>()
                    {
                    { _DbConnect.ParamSyntax + "Year", p.Year },
                    };
            }
            _DbConnect.FillTable(sCondition, false, ref tblDb, keyValues);

            // A non-blank ErrMsg after FillTable is raised as an Exception carrying the trimmed
            // message, before any mapping happens.
            if (!string.IsNullOrEmpty(_DbConnect.ErrMsg.Trim()))
            {
                throw new Exception(_DbConnect.ErrMsg.Trim());
            }

            list = Map(tblDb);

            // Returns null when no row matched the filter.
            return list.FirstOrDefault();
        }

        public IEnumerable<IR8APARA> GetsAsync<TModel>(TModel Param) where TModel : class
        {
            throw new NotSupportedException();
        }

        public void UpdateAsync(IR8APARA entity)
        {
            throw new NotSupportedException();
        }
    }
}

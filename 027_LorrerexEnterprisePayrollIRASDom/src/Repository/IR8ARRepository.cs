/*
 * Reads IR8AR rows for one user and form type into IR8AR models, using the DbConnect passed to the
 * constructor. GetsAsync and GetAsync both take an Ir8aParameter and build a parameterised SELECT.
 * They fill a DataTable through DbConnect.FillTable, raise any DbConnect.ErrMsg text as an
 * Exception, and hand the table to Map. AddAsync, DeleteAsync and GetByIdAsync throw
 * NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Data;
using Lorrerex.Enterprise.Payroll.IRAS.Entities.Model;
using Lorrerex.Enterprise.Payroll.IRAS.Entities.Dtos;
using Lorrerex.DbUtil;
using Lorrerex.Enterprise1.IRAS.Interface;

namespace Lorrerex.Enterprise.payroll.IRAS.Domain.Repository
{
    public class IR8ARRepository : IRepository<IR8AR>
    {
        private readonly DbConnect _DbConnect;


        /// <summary>
        /// Copies every row of the table into a new IR8AR and returns an empty list for a null
        /// table. Some columns land under other property names: GRATUITY1 to GRATUITY5 fill
        /// GRATUITY_AMT, EX_GRATIA_AMT, NOTICEPAY_AMT, COMPENSATION_AMT and OTHERS_AMT in that
        /// order, and MOSQ fills OtherFund.
        /// </summary>
        private List<IR8AR> Map(DataTable tempdb)
        {
            List<IR8AR> list = new List<IR8AR>();
            if (tempdb == null)
                return list;
            
            foreach (DataRow row in tempdb.Rows)
            {

                // DataRowSafe.I yields a nullable int, so GetValueOrDefault turns a null Id into
                // 0.
                var IR8ARdetail = new IR8AR()
                {   
                    Id = DataRowSafe.I(row, "Id").GetValueOrDefault(),
                    EmpCode = DataRowSafe.S(row, "EmpCode"),
                    GrossWage = DataRowSafe.Dbl(row, "GrossWage"),
                    Bonus = DataRowSafe.Dbl(row, "Bonus"),
                    DirectorFee = DataRowSafe.Dbl(row, "DirectorFee"),
                    TransAmt = DataRowSafe.Dbl(row, "TransAmt"),
                    EnterAmt = DataRowSafe.Dbl(row, "EnterAmt"),
                    OtherAmt = DataRowSafe.Dbl(row, "OTHERAMT"),
                    CommissionAmt = DataRowSafe.Dbl(row, "CommissionAmt"),
                    GRATUITY_AMT = DataRowSafe.Dbl(row, "GRATUITY1"),
                    EX_GRATIA_AMT = DataRowSafe.Dbl(row, "GRATUITY2"),
                    NOTICEPAY_AMT = DataRowSafe.Dbl(row, "GRATUITY3"),
                    COMPENSATION_AMT = DataRowSafe.Dbl(row, "GRATUITY4"),
                    OTHERS_AMT = DataRowSafe.Dbl(row, "GRATUITY5"),
                    Variance = DataRowSafe.Dbl(row, "Variance"),      
                    ValueInKind = DataRowSafe.Dbl(row, "ValueInKind"),
                    CpfEe = DataRowSafe.Dbl(row, "CPFEE"),
                    FundAmt = DataRowSafe.Dbl(row, "FUNDAMT"),
                    OtherFund = DataRowSafe.Dbl(row, "MOSQ"),
                    Lipd = DataRowSafe.Dbl(row, "Lipd"),
                    UserId = DataRowSafe.S(row, "Userid")
                };
                list.Add(IR8ARdetail);
            }
            return list;
        }

        public IR8ARRepository(DbConnect DbConnect)
        {
            // A null connection fails here with ArgumentNullException instead of later inside a
            // query method.
            _DbConnect = DbConnect ?? throw new ArgumentNullException(nameof(DbConnect));
        }
        /// <summary>
        /// Returns every row matching the parameter's UID and IR8AType. A Param of any type other
        /// than Ir8aParameter returns an empty list without querying.
        /// </summary>
        public IEnumerable<IR8AR> GetsAsync<TModel>(TModel Param) where TModel : class
        {

            DataTable tblDb = new DataTable();

            IList<IR8AR> IR8ARList = new List<IR8AR>();


            if (Param is Ir8aParameter)
            {

                string sCondition = "";

                var p = Param as Ir8aParameter;

                if (p != null)
                {
                    // Type "S" skips the database and returns a list holding one IR8AR with
                    // default property values.
                    if (p.IR8AType == "S")
                    {
                        IR8ARList.Add(new IR8AR());
                    }
                    else
                    {

                        sCondition = @"SELECT  * FROM IR8AR WHERE USERID=:USERID AND TYPE=:IR8ATYPE ";

                        // UID and IR8AType are bound to the USERID and IR8ATYPE placeholders, with
                        // keys built from DbConnect.ParamSyntax plus the name.
                        Dictionary<string, Object> keyValues = new Dictionary<string, Object>()
                        {
                            { _DbConnect.ParamSyntax + "USERID", p.UID },
                            { _DbConnect.ParamSyntax + "IR8ATYPE", p.IR8AType }
                        };

                        _DbConnect.FillTable(sCondition, false, ref tblDb, keyValues);

                        // FillTable's outcome is checked through ErrMsg. A non-blank message is
                        // raised as an Exception with the trimmed text, so the mapping step never
                        // runs on a failed fill.
                        if (!string.IsNullOrEmpty(_DbConnect.ErrMsg.Trim()))
                        {
                            throw new System.Exception(_DbConnect.ErrMsg.Trim());
                        }

                        IR8ARList = Map(tblDb);

                    }
                }
            }
            return IR8ARList;
        }

        /// <summary>
        /// Fetches one employee's row for a user and form type by adding EmpNo to the filter. A
        /// Param of any type other than Ir8aParameter leaves the list empty, so the method returns
        /// null.
        /// </summary>
        public IR8AR GetAsync<TModel>(TModel Param) where TModel : class
        {
            DataTable tblDb = new DataTable();

            IList<IR8AR> IR8ARList = new List<IR8AR>();


            if (Param is Ir8aParameter)
            {

                string sCondition = "";

                var p = Param as Ir8aParameter;

                if (p != null)
                {

                    sCondition = @"SELECT  * FROM IR8AR WHERE USERID=:USERID and EmpCode=:EmpNo AND TYPE=:IR8ATYPE";

                    Dictionary<string, Object> keyValues = new Dictionary<string, Object>()
                        {
                            { _DbConnect.ParamSyntax + "USERID", p.UID },
                            {_DbConnect.ParamSyntax + "EmpNo",p.EmpNo },
                            { _DbConnect.ParamSyntax + "IR8ATYPE", p.IR8AType }
                        };

                    _DbConnect.FillTable(sCondition, false, ref tblDb, keyValues);
                    if (!string.IsNullOrEmpty(_DbConnect.ErrMsg.Trim()))
                    {
                        throw new System.Exception(_DbConnect.ErrMsg.Trim());
                    }

                    IR8ARList = Map(tblDb);

                    // When nothing matches, the list is replaced by one IR8AR with the listed
                    // amounts set to 0 and EmpCode set to "". An Ir8aParameter whose query
                    // succeeds therefore always gets a non-null result.
                    if(IR8ARList.Count == 0)
                    {
                        IR8ARList = new List<IR8AR>() {
                                new IR8AR() {GrossWage=0,CommissionAmt=0,DirectorFee=0,CpfEe=0
                                    ,FundAmt=0,EX_GRATIA_AMT=0,Lipd=0,Variance=0,ValueInKind=0,OTHERS_AMT=0,OtherFund=0,Bonus=0,OtherAmt=0,GRATUITY_AMT=0,VechicleCost=0
                                    ,AssetGains=0,CarBenefit=0,ClubFee=0,COMPENSATION_AMT=0,CostOfHome=0,Education_Expense=0,EmpCode="",EnterAmt=0,FreeHoliday=0
                                    ,InterestPayment=0,LifeInsurance=0,NonMonetoryAward=0,NOTICEPAY_AMT=0,TransAmt=0
                                    }};
                    }

                }
            }
            // If several rows match, only the first in the table's fill order is returned.
            return IR8ARList.FirstOrDefault();
        }
        /// <summary>
        /// Inserting is not supported here, and calling this throws NotSupportedException.
        /// </summary>
        public int AddAsync(IR8AR entity)
        {
            throw new NotSupportedException();
        }

        public void UpdateAsync(IR8AR entity)

        {
        }

        public void DeleteAsync(int id)
        {
            throw new NotSupportedException();

        }

        public IR8AR GetByIdAsync(int id)
        {
           
            throw new NotSupportedException();

        }


    }
}

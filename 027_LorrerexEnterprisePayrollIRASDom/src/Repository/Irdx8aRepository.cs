/*
 * Reads and updates IRDX8A records keyed by employee, year, document type and revision, optionally
 * narrowed to one company, through the DbConnect given to the constructor. GetsAsync builds a
 * parameterized SELECT, has DbConnect fill a DataTable and checks DbConnect.ErrMsg for failure. It
 * then passes the table to Map, which turns each row into an IRDX8A and folds paired benefit
 * columns into single totals. UpdateAsync writes RECORDID and SUB_DATE back to the rows that match
 * the same key. DbConnect reports errors through its ErrMsg text, so each database call is
 * followed by a check that raises an Exception carrying that message.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using Lorrerex.DbUtil;
using Lorrerex.Enterprise.Payroll.IRAS.Entities.Dtos;
using Lorrerex.Enterprise.Payroll.IRAS.Entities.Model;
using Lorrerex.Enterprise1.IRAS.Interface;

namespace Lorrerex.Enterprise.payroll.IRAS.Domain.Repository
{
    public class Irdx8aRepository : IRepository<IRDX8A>
    {

        /// <summary>
        /// This is the shared connection helper: its ParamSyntax prefixes every parameter key, and
        /// its ErrMsg is read after each database call.
        /// </summary>
        private readonly DbConnect _DbConnect;
        /// <summary>
        /// Converts each DataRow into an IRDX8A. A null table gives an empty list rather than null,
        /// so callers can enumerate the result directly.
        /// </summary>
        private List<IRDX8A> Map(DataTable tempdb)
        {
            List<IRDX8A> list = new List<IRDX8A>();

            if (tempdb == null)
                return list;


            foreach (DataRow dr in tempdb.Rows)
            {
                // A null Id is stored as 0 and a null OVERWRITE as false, while Revision has no
                // fallback. Each benefit total adds two columns: COST_OF_HOME with
                // HOME_LEAVE_PASSAGE, and every other one with its twin ending in 1. For example,
                // INTEREST_PAYMENT1 = 100 and INTEREST_PAYMENT = 50 give InterestPayment = 150.
                // Dbl yields a nullable value (RepositoryEmployee calls .Value on it), so a null
                // on either side makes the sum null instead of counting as zero.
                IRDX8A x = new IRDX8A
                {
                    Id = dr.I("Id") ?? 0,
                    Revision = dr.I("REVISION"),
                    EmpCode = dr.S("EMPCODE"),
                    Year = dr.S("Year"),
                    SubmissionType = dr.S("DOCUMENT"),
                    IdType = dr.S("IdType"),
                    IdNos = dr.S("REC_COUNT_ID"),
                    Addr1 = dr.S("ADDR1"),
                    Addr2 = dr.S("ADDR2"),
                    Addr3 = dr.S("ADDR3"),
                    Postal = dr.S("POSTAL"),
                    OccpFrom = dr.Dt("OCCP_FROM"),
                    OccpTo = dr.Dt("OCCP_TO"),
                    OccpDay = dr.Dbl("NO_OF_DAY"),
                    NoOfEmpShare = dr.I("NO_OF_EMP_SHARE"),
                    DirectorFee = dr.Dbl("DIRECTOR_FEE"),
                    DirectorApproval = dr.Dt("Director_Approval"),
                    FundDesc = dr.S("FUND_DESC"),
                    Accrued1 = dr.Dbl("ACCRUED_1"),
                    Accrued2 = dr.Dbl("ACCRUED_2"),
                    Remark = dr.S("REMARK"),
                    IsCapping = dr.S("IS_CAPPING"),
                    OverseaContEE = dr.Dbl("Oversea_Cont_EE"),
                    FundPaidEmployer = dr.Dbl("Fund_Paid_Employer"),
                    Profit = dr.Dbl("PROFIT"),
                    Overwrite = dr.Bool("OVERWRITE") ?? false,
                    ResidenceValue = dr.Dbl("RESIDENCE_VALUE"),
                    AvRentEmployer = dr.Dbl("AV/RENT_EMPLOYER"),
                    AvRentEmployee = dr.Dbl("AVRENT_EMPLOYEE1"),
                    ValueOfFurniture = dr.Dbl("FURNITURE_RENT"),
                    FurnitureValue = dr.Dbl("FURNITURE_VALUE"),
                    FurnitureRent = dr.Dbl("FURNITURE_RENT"),
                    FurnitureIndicator = dr.S("FURNITURE_INDICATOR"),
                    HotelAccommodation = dr.Dbl("HOTEL_ACCOMMODATION"),
                    HotelAmt = dr.Dbl("HOTEL_AMT"),
                    PublicUtilities = dr.Dbl("PUBLICUTILITIES"),
                    Tel = dr.Dbl("TEL"),
                    Pager = dr.Dbl("PAGER"),
                    Suitcase = dr.Dbl("SUITCASE"),
                    Golfbag = dr.Dbl("GOLFBAG"),
                    Camera = dr.Dbl("CAMERA"),
                    Driver = dr.Dbl("DRIVER"),
                    Upkeep = dr.Dbl("SERVANT"),
                    CostOfHome = (dr.Dbl("COST_OF_HOME") + dr.Dbl("HOME_LEAVE_PASSAGE")),
                    InterestPayment = (dr.Dbl("INTEREST_PAYMENT1") + dr.Dbl("INTEREST_PAYMENT")),
                    LifeInsurance = (dr.Dbl("LIFE_INSURANCE1") + dr.Dbl("LIFE_INSURANCE")),
                    FreeHoliday = (dr.Dbl("FREE_HOLIDAY1") + dr.Dbl("FREE_HOLIDAY")),
                    EducationalExpense = (dr.Dbl("EDUCATIOANL_EXPENSE1") + dr.Dbl("EDUCATIOANL_EXPENSE")),
                    NonMonetoryAward = (dr.Dbl("NON_MONETORY_AWARD1") + dr.Dbl("NON_MONETORY_AWARD")),
                    ClubFee = (dr.Dbl("CLUD_FEE1") + dr.Dbl("CLUD_FEE")),
                    AssetGain = (dr.Dbl("ASSET_GAIN1") + dr.Dbl("ASSET_GAIN")),
                    VehicleCost = (dr.Dbl("VEHICLE_COST1") + dr.Dbl("VEHICLE_COST")),
                    CarBenefit = (dr.Dbl("CAR_BENEFIT1") + dr.Dbl("CAR_BENEFIT")),
                    S45 = dr.S("S45"),
                    ExemptInd = dr.S("Exempt_Ind"),
                    ExemptIncome = dr.Dbl("Exempt_Income"),
                    IncBorneEr = dr.Dbl("Inc_Borne_Er"),
                    IncBorneEe = dr.Dbl("Inc_Borne_Ee"),
                    RetrenchApproved = dr.S("Retrench_Approved"),
                    RetrenchApprDate = dr.Dt("Retrench_Appr_Date"),
                    CessationProvisions = dr.S("Cessation_Provisions"),
                    IncomeTax = dr.S("INCOME_TAX"),
                    CompanyCode = dr.S("COMPANY_CODE"),
                    IsMandatory = dr.S("IS_MANDATORY"),
                    IsCharged = dr.S("IS_CHARGED"),
                };
                list.Add(x);
            }
            return list;
        }

        public Irdx8aRepository(DbConnect dbConnect)
        {
            _DbConnect = dbConnect;
        }
        public int AddAsync(Irrefund entity)
        {
            throw new NotImplementedException();
        }

        public void DeleteAsync(int id)
        {
            throw new NotImplementedException();
        }

        public IEnumerable<IRDX8A> GetsAsync<TModel>(TModel Param) where TModel : class
        {
            DataTable tempdb = new DataTable();
            List<IRDX8A> _Irref = new List<IRDX8A>();
            // Rows are read only when Param is an Ir8aParameter whose trimmed IR8AType is "C"; any
            // other input returns the empty list created above. IR8AType must not be null, because
            // Trim is called on it.
            if (Param is Ir8aParameter param)
            {
                string sqlstr = "";
                if (param.IR8AType.Trim() == "C")
                {
                    sqlstr = @"SELECT * FROM IRDX8A  WHERE EmpCode = :EmpCode 
                       AND Year = :Year AND DOCUMENT = :DOCUMENTTYPE   AND Revision = :Revision ";

                    // The COMPANY_CODE clause and its parameter, added below, are guarded by the
                    // same test and must stay in step. With an empty CompanyCode the query returns
                    // matching rows across every company. The trailing spaces keep the
                    // concatenated clauses from running together.
                    if (!string.IsNullOrEmpty(param.CompanyCode))
                    {
                        sqlstr += "AND COMPANY_CODE=:COMPANY_CODE ";
                    }

                    // Rows come back ordered by REC_COUNT_ID, which Map stores as IdNos.
                    sqlstr += " ORDER BY REC_COUNT_ID";

                    // Replace "@" with the ADO.NET parameter prefix
                    sqlstr = sqlstr.Replace("@", _DbConnect.ParamSyntax);

                    // Build parameter dictionary
                    var QueryParam = new Dictionary<string, object>
                    {
                        { $"{_DbConnect.ParamSyntax}EmpCode", param.EmpNo },
                        { $"{_DbConnect.ParamSyntax}Year", param.IrasYear },
                        { $"{_DbConnect.ParamSyntax}DOCUMENTTYPE", param.Document },
                        { $"{_DbConnect.ParamSyntax}Revision", param.Revision }
                    };

                    if (!string.IsNullOrEmpty(param.CompanyCode))
                    {
                        QueryParam.Add($"{_DbConnect.ParamSyntax}COMPANY_CODE", param.CompanyCode);
                    }

                    // Fill the DataTable
                    _DbConnect.FillTable(sqlstr, false, ref tempdb, QueryParam);

                    // Failures are read from ErrMsg after FillTable. A non-blank message becomes
                    // an Exception, so a failed query is not returned as an empty list.
                    if (!string.IsNullOrEmpty(_DbConnect.ErrMsg.Trim()))
                    {
                        throw new Exception(_DbConnect.ErrMsg.Trim());
                    }

                    // Map DataTable to IRDX8A list
                    _Irref = Map(tempdb);
                }
            }

            return _Irref;
        }


        IRDX8A IRepository<IRDX8A>.GetAsync<TModel>(TModel Param)
        {
            throw new NotImplementedException();
        }

        public int AddAsync(IRDX8A entity)
        {
            throw new NotImplementedException();
        }

         /// <summary>
         /// Stamps RECORDID and SUB_DATE onto every IRDX8A row that matches employee, year,
         /// document (SubmissionType) and revision, and also company when CompanyCode is non-empty.
         /// </summary>
         public void UpdateAsync(IRDX8A entity)
        {
			 StringBuilder sqlstr = new StringBuilder();
            Dictionary<string, object> queryParams = null;

            // The two branches differ only in the COMPANY_CODE condition and its parameter, so
            // without a company code the update touches matching rows of all companies. AppendLine
            // puts each clause on its own line, so the clauses need no separating spaces.
            if (!string.IsNullOrEmpty(entity.CompanyCode))
            {
                sqlstr.AppendLine("UPDATE IRDX8A SET RECORDID=:RECORDID,SUB_DATE=:SUB_DATE  ");
                sqlstr.AppendLine("WHERE EMPCODE =:EMPCODE  AND YEAR=:YEAR  AND DOCUMENT=:SUBMISSION_TYPE ");
                sqlstr.AppendLine("AND Revision=:REVISION AND COMPANY_CODE=:COMPANY_CODE");

                queryParams = new Dictionary<string, object>
                {
                    {$"{_DbConnect.ParamSyntax}RECORDID", entity.RECORDID},
                    {$"{_DbConnect.ParamSyntax}SUB_DATE", entity.SUB_DATE},
                    {$"{_DbConnect.ParamSyntax}EMPCODE", entity.EmpCode},
                    {$"{_DbConnect.ParamSyntax}YEAR", entity.Year},
                    {$"{_DbConnect.ParamSyntax}SUBMISSION_TYPE", entity.SubmissionType},
                    {$"{_DbConnect.ParamSyntax}REVISION", entity.Revision},
                    {$"{_DbConnect.ParamSyntax}COMPANY_CODE", entity.CompanyCode}
                };
            }
            else
            {
                sqlstr.AppendLine("UPDATE IRDX8A SET RECORDID=:RECORDID,SUB_DATE=:SUB_DATE  ");
                sqlstr.AppendLine(" WHERE EMPCODE =:EMPCODE  AND YEAR=:YEAR  AND DOCUMENT=:SUBMISSION_TYPE ");
                sqlstr.AppendLine("AND Revision=:REVISION ");

                queryParams = new Dictionary<string, object>
                {
                    {$"{_DbConnect.ParamSyntax}RECORDID", entity.RECORDID},
                    {$"{_DbConnect.ParamSyntax}SUB_DATE", entity.SUB_DATE},
                    {$"{_DbConnect.ParamSyntax}EMPCODE", entity.EmpCode},
                    {$"{_DbConnect.ParamSyntax}YEAR", entity.Year},
                    {$"{_DbConnect.ParamSyntax}SUBMISSION_TYPE", entity.SubmissionType},
                    {$"{_DbConnect.ParamSyntax}REVISION", entity.Revision}
                };
            }

            try
            {
                // Execute the query
                bool ret = _DbConnect.ExecuteNonQuery(sqlstr.ToString(), false, queryParams);

                // As in GetsAsync, a non-blank ErrMsg after the statement becomes an Exception,
                // which the catch block passes on to the caller.
                if (!string.IsNullOrEmpty(_DbConnect.ErrMsg.Trim()))
                {
                    throw new Exception(_DbConnect.ErrMsg.Trim());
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

        IRDX8A IRepository<IRDX8A>.GetByIdAsync(int id)
        {
            throw new NotImplementedException();
        }
    }
}

/*
 * Declares plain data classes that hold only auto-properties and no logic; Entity Framework Core
 * can fill them from query results, as the address repository does for its own entity. Most
 * properties are nullable, so code reading them must handle null, and C# arithmetic on nullable
 * numbers is lifted: 250.0 + null gives null, not 250.0. Amounts mix double and decimal, and C#
 * has no implicit conversion between those two types, so combining them needs an explicit cast.
 * ReportMain and ReportDetail reference each other through navigation properties, which gives one
 * report many detail rows.
 */
using Lorrerex.Enterprise.Epayroll.IRAS;

namespace Lorrerex.Enterprise.Epayroll.IRAS.Entities.Model
{
    /// <summary>
    /// Flat record that stores each field of one employee submission as a separate column. It
    /// shares EmpCode, Year, Revision, SubmissionType, CompanyCode, RECORDID and SUB_DATE with
    /// Irrefund. Nothing here computes totals, so TotalAccum and TotalBenefit hold whatever the
    /// writer stored.
    /// </summary>
    public class IRDX8A
    {
        public int Id { get; set; }
        public int? Revision { get; set; }
        public string? Rec_Id { get; set; }
        public string? EmpCode { get; set; }
        /// <summary>
        /// Year is text, so ordering is by string comparison, and "999" sorts after "1000".
        /// </summary>
        public string? Year { get; set; }
        public string? SubmissionType { get; set; }
        public string? IdType { get; set; }
        public string? IdNos { get; set; }
        /// <summary>
        /// Money fields here are double and carry binary rounding: 0.1 + 0.2 evaluates to
        /// 0.30000000000000004, so round before comparing totals.
        /// </summary>
        public double? ResidenceValue { get; set; }
        public string? Addr1 { get; set; }
        public string? Addr2 { get; set; }
        public string? Addr3 { get; set; }
        public string? Postal { get; set; }
        public double? DirectorFee { get; set; }
        public DateTime? DirectorApproval { get; set; }
        public string? FundDesc { get; set; }
        public double? Accrued1 { get; set; }
        public double? Accrued2 { get; set; }
        public string? Remark { get; set; }
        /// <summary>
        /// Flags such as IsCapping are strings here, whereas PPARAOTEf.IS_TAX and
        /// PPARASFEf.IsTaxable are int?, so checks on the two groups are written differently.
        /// </summary>
        public string? IsCapping { get; set; }
        public double? OverseaContEE { get; set; }
        public double? OverseaContER { get; set; }
        public string? OverseaContribute { get; set; }
        public double? ExcessEmployer { get; set; }
        public double? FundPaidEmployer { get; set; }
        public double? Profit { get; set; }
        public DateTime? OccpFrom { get; set; }
        public DateTime? OccpTo { get; set; }
        public double? OccpDay { get; set; }
        public double? OtherCpfEE { get; set; }
        public double? OtherCpfER { get; set; }
        public string? OtherContribute { get; set; }
        public double? AvRentEmployer { get; set; }
        public double? AvRentEmployee { get; set; }
        public double? TotalOfFurniture { get; set; }
        public double? ValueOfFurniture { get; set; }
        public double? ValueOfFurniture1 { get; set; }
        public double? NoOfDay { get; set; }
        public double? _8A6D3Day { get; set; }
        public double? ValueSwimming { get; set; }
        public double? UnitSwimming { get; set; }
        public double? DaySwimming { get; set; }
        public double? PublicUtilities { get; set; }
        public double? Tel { get; set; }
        public double? Pager { get; set; }
        public double? Suitcase { get; set; }
        public double? Golfbag { get; set; }
        public double? Camera { get; set; }
        public double? Servant { get; set; }
        public double? Driver { get; set; }
        public double? Upkeep { get; set; }
        public double? OtherBenefit1 { get; set; }
        public double? TotalAccum { get; set; }
        /// <summary>
        /// Each age band is stored as an int? person count, an int? day count and a double? value,
        /// and nothing here derives the value from the counts. With lifted arithmetic, PersonSelf *
        /// DaySelf is null if either is null: 2 * null gives null.
        /// </summary>
        public int? PersonSelf { get; set; }
        public int? DaySelf { get; set; }
        public double? ValueSelf { get; set; }
        public int? Person8to20YearOld { get; set; }
        public int? Day8to20YearOld { get; set; }
        public double? Value8to20YearOld { get; set; }
        public int? Person3to7YearOld { get; set; }
        public int? Day3to7YearOld { get; set; }
        public double? Value3to7YearOld { get; set; }
        public int? PersonL3YearOld { get; set; }
        public int? DayL3YearOld { get; set; }
        public double? ValueL3YearOld { get; set; }
        public double? SecPctBaseSalary { get; set; }
        public double? CostOfHome { get; set; }
        public double? HomePassageSelf { get; set; }
        public double? HomePassageWife { get; set; }
        public double? HomePassageChild { get; set; }
        public string? QhqStatus { get; set; }
        public double? InterestPayment { get; set; }
        public double? LifeInsurance { get; set; }
        public double? FreeHoliday { get; set; }
        public double? EducationalExpense { get; set; }
        public double? NonMonetoryAward { get; set; }
        public double? ClubFee { get; set; }
        public double? AssetGain { get; set; }
        public double? VehicleCost { get; set; }
        public double? CarBenefit1 { get; set; }
        public double? TotalBenefit { get; set; }
        public string? RecordIndicator { get; set; }
        public string? S45 { get; set; }
        public DateTime? OverseaFrom { get; set; }
        public DateTime? OverseaTo { get; set; }
        public double? SuppEE { get; set; }
        public double? SuppER { get; set; }
        public double? VarianceER { get; set; }
        public double? VolEE { get; set; }
        public double? VolER { get; set; }
        public string? PrContStatus { get; set; }
        public DateTime? RenouncementSpr { get; set; }
        public string? ExemptInd { get; set; }
        public double? ExemptIncome { get; set; }
        public double? IncBorneEr { get; set; }
        public double? IncBorneEe { get; set; }
        public string? RetrenchApproved { get; set; }
        public DateTime? RetrenchApprDate { get; set; }
        public string? CessationProvisions { get; set; }
        public int? NoOfEmpShare { get; set; }
        public string? IncomeTax { get; set; }
        /// <summary>
        /// These amounts are decimal while the money fields above are double. Adding HotelAmt to
        /// Upkeep needs a cast such as (double?)HotelAmt, which keeps a null as null.
        /// </summary>
        public decimal? FurnitureValue { get; set; }
        public decimal? FurnitureRent { get; set; }
        public string? FurnitureIndicator { get; set; }
        public decimal? HotelAccommodation { get; set; }
        public decimal? HotelAmt { get; set; }
        public string? Overwrite { get; set; }
        public DateTime? DatePayment { get; set; }
        public string? CompanyCode { get; set; }
        public string? IsMandatory { get; set; }
        public string? IsCharged { get; set; }
        public string? OverseaPosting { get; set; }
        public DateTime? BonusDeclared1998 { get; set; }
        public int? RECORDID { get; set; }
        public DateTime? SUB_DATE { get; set; }
    }
    /// <summary>
    /// Refund row for an EmpCode and Year, sharing several submission columns with IRDX8A. Its
    /// integer key is named RecNo, so EF Core does not find it as the key by its Id naming
    /// convention.
    /// </summary>
    public class Irrefund
    {
        public int RecNo { get; set; }
        public string? EmpCode { get; set; }
        public string? Year { get; set; }
        public double? AddWages { get; set; }
        public double? ErRefund { get; set; }
        public double? ErInt { get; set; }
        public double? EeRefund { get; set; }
        public double? EeInt { get; set; }
        /// <summary>
        /// The Add dates and refund dates are independent nullable values; the class does not check
        /// that AddFromDate precedes AddToDate.
        /// </summary>
        public DateTime? AddFromDate { get; set; }
        public DateTime? AddToDate { get; set; }
        public DateTime? AddPayDate { get; set; }
        public DateTime? RefundEeDate { get; set; }
        public DateTime? RefundErDate { get; set; }
        public int? Revision { get; set; }
        public string? SubmissionType { get; set; }
        public string? CompanyCode { get; set; }
        public int? RECORDID { get; set; }
        public DateTime? SUB_DATE { get; set; }
    }

    /// <summary>
    /// Row carrying PROFILECODE, OTTYPE, a rate and flags. IS_TAX is an int?, while the other IS_
    /// flags are strings. SDF_MIN, SDF_MAX and SDF_PERCENT are stored independently, with no check
    /// that the minimum is at most the maximum.
    /// </summary>
    public class PPARAOTEf
    {
        public int ID { get; set; }
        public string? PROFILECODE { get; set; }
        public int? OTTYPE { get; set; }
        public string? OT_DESC { get; set; }
        public double? OT_RATE { get; set; }
        public string? IS_OT_CURR { get; set; }
        public string? OT_STATUS { get; set; }
        public string? IS_FUND { get; set; }
        public string? IS_VOLUNTARY { get; set; }
        public string? IS_SOCSO { get; set; }
        public string? IS_NPL { get; set; }
        public int? IS_TAX { get; set; }
        public string? IS_SAL { get; set; }
        public string? IS_GRP { get; set; }
        public int? SHF_AVG_MTH { get; set; }
        public string? OT_ORD_ADD_WAGE { get; set; }
        public string? IS_PRORATE_HIRE_TERMINATE { get; set; }
        public double? SDF_PERCENT { get; set; }
        public double? SDF_MAX { get; set; }
        public double? SDF_MIN { get; set; }
    }

    /// <summary>
    /// Row with a profile code, an int? status, a shift description, a rate and an int? IsTaxable
    /// flag, using the same int style as PPARAOTEf.IS_TAX.
    /// </summary>
    public class PPARASFEf
    {
        public int Id { get; set; }
        public string? ProfileCode { get; set; }
        public int? Status { get; set; }
        public string? ShiftDescription { get; set; }
        public double? Rate { get; set; }
        public int? IsTaxable { get; set; }
    }
    /// <summary>
    /// Row carrying PERIOD, CYCLE, EMPCODE, PAYCODE and COMPANY as text, plus two double amounts.
    /// String and Double are the same types as string and double.
    /// </summary>
    public class P_HTRX
    {
        public int ID { get; set; }
        public String? PERIOD { get; set; }
        public String? CYCLE { get; set; }
        public String? EMPCODE { get; set; }
        public String? PAYCODE { get; set; }
        public Double? AMT_EE { get; set; }
        public Double? AMT_ER { get; set; }
        public String? TRANSTYPE { get; set; }
        public String? TRIAL_RUN { get; set; }
        public String? COMPANY { get; set; }
    }

    /// <summary>
    /// One detail row of a report, with column name, header, width and period fields. ReportId is a
    /// plain int, and the ReportMain navigation points back to the parent whose Details collection
    /// lists these rows.
    /// </summary>
    public class ReportDetail
    {
       public int ID { get; set; } 
        public  int ReportId { get; set; } 
        public  int? FieldId { get; set; }
        public  string? UserId { get; set; }
        public  string? TableName { get; set; }
        public  string? LeftFlag { get; set; }
        public  string? ColumnName { get; set; }
        public  string? ColumnDescr { get; set; }
        public  string? Header { get; set; }
        public  string? OperateFlag { get; set; }
        public  string? FieldType { get; set; }
        public  string? FieldValue { get; set; }
        public  string? RightFlag { get; set; }
        public  string? CodeFlag { get; set; }
        public string ?RelType { get; set; }
        public  int? Width { get; set; }
        public  string? Cycle { get; set; }
        public  string? PeriodFrom { get; set; }
        public  string? PeriodTo { get; set; }
        public  string? ColumnMFlag { get; set; }
        public string ?DelFlag { get; set; }
        public string? UserSQL { get; set; }
        public string? CODETYPE { get; set; }
        public string? ALLOWAMT_TYPE { get; set; }
        /// <summary>
        /// DATEFROM and DATETO are DateTime?, while PeriodFrom and PeriodTo are strings, so the two
        /// ranges are compared differently.
        /// </summary>
        public DateTime? DATEFROM { get; set; }
        public DateTime? DATETO { get; set; } 
       public string? DisplayHeader { get; set; }
       /// <summary>
       /// Being virtual lets EF Core lazy-loading proxies override this navigation when proxies are
       /// enabled. Otherwise it stays null unless the related row is loaded, for example with
       /// Include.
       /// </summary>
       public virtual  ReportMain? ReportMain { get; set; }

    }


    /// <summary>
    /// Report header holding a name, a type, period filters, and four group-by and four sort-by
    /// string slots, so a fifth level would need a new property.
    /// </summary>
    public class ReportMain
    {
        public int  Id { get; set; }
        public int  ReportId { get; set; }
        public string? UserId { get; set; }
        public string? ReportName { get; set; }
        public string? ReportDescr { get; set; }
        public string? ReportType { get; set; }
        public string? Selection { get; set; }
        public string? FPERIODFROM { get; set; }
        public string? FPERIODTO { get; set; }
        public string? FCYCLE { get; set; }
        public string? FirstGroupBy { get; set; }
        public string? SecondGroupBy { get; set; }
        public string? ThirdGroupBy { get; set; }
        public string? ForthGroupBy { get; set; }
        public string? FirstSortBy { get; set; }
        public string? SecondSortBy { get; set; }
        public string? ThirdSortBy { get; set; }
        public string? ForthSortBy { get; set; }
        public string? rdo { get; set; }
        public string? QueryString  { get; set; }

        
        /// <summary>
        /// Starts as an empty list so a new report can take detail rows without a null check,
        /// though the nullable setter still lets null be assigned.
        /// </summary>
        public virtual ICollection<ReportDetail>? Details { get; set; } =new List<ReportDetail>();
    }

    /// <summary>
    /// Row tying a USERID to an EMP_NO and a REPORTID. Every property, including ID, is nullable,
    /// and WAGE_QUERY and ACCESS_QUERY are plain strings.
    /// </summary>
    public class UserAccesProfiles
    {
        public int? ID {  get; set; }
        public string? USERID {  get; set; }
        public string? WAGE_QUERY {  get; set; }
        public string? EMP_NO { get; set; }
        public int? REPORTID { get; set; }
        public string? ACCESS_QUERY { get; set; }
        public int? REPORT_WAGEID { get; set; }
    }
}

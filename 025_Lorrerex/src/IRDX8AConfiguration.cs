/*
 * Maps the IRDX8A entity onto the table of the same name for Entity Framework Core. It gives each
 * property its column name and, for some, a store type, length limit or decimal precision. The
 * class does nothing on its own at runtime: Configure runs when the configuration is applied to a
 * model builder, and its settings shape the SQL that EF generates for queries, inserts and
 * migrations. Repeated calls on one property build on the same property builder, so a later
 * setting replaces an earlier one, which matters for RecordIndicator below. Any property not
 * configured here keeps the EF naming and type conventions.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Lorrerex.Enterprise.Epayroll.IRAS.Entities.Model;

/// <summary>
/// Implementing IEntityTypeConfiguration lets a context apply this class with ApplyConfiguration,
/// or find it by assembly scan, instead of placing the mapping inline in OnModelCreating.
/// </summary>
public class IRDX8AConfiguration : IEntityTypeConfiguration<IRDX8A>
{
    /// <summary>
    /// The builder is scoped to IRDX8A, and each fluent call returns a property builder, which is
    /// why options chain after Property; the steps are independent except where the same property
    /// is configured twice.
    /// </summary>
    public void Configure(EntityTypeBuilder<IRDX8A> builder)
    {
        // Set table name
        builder.ToTable("IRDX8A");

        // Primary key
        builder.HasKey(e => e.Id);

        // Property configurations
        builder.Property(e => e.Id)
            .HasColumnName("id")
            .ValueGeneratedOnAdd();

        // No column name is given, so the column takes the property name RECORDID by convention;
        // only the store type is forced to int.
        builder.Property(e => e.RECORDID)
            .HasColumnType("int");

        // The string Datetime is handed to the provider unchanged as the store type, and the
        // column name again comes from the property name SUB_DATE.
        builder.Property(e => e.SUB_DATE)
            .HasColumnType("Datetime");

        // HasMaxLength sets the column width in generated schema to 12; EF Core does not check the
        // length itself when saving, so an over-long value is left for the database to handle.
        builder.Property(e => e.EmpCode)
            .HasColumnName("EMPCODE")
            .HasMaxLength(12);

        builder.Property(e => e.Year)
            .HasColumnName("YEAR")
            .HasMaxLength(4);

        // The property and column names differ here, so raw SQL or reports must use BATCH_IND
        // while LINQ queries use SubmissionType.
        builder.Property(e => e.SubmissionType)
            .HasColumnName("BATCH_IND")
            .HasMaxLength(1);

        builder.Property(e => e.Revision)
            .HasColumnName("Revision");

        builder.Property(e => e.Rec_Id)
            .HasColumnName("REC_ID");

        // ID_TYPE is a one-character column bound to IdType; the next block names the same column
        // for another property.
        builder.Property(e => e.IdType)
            .HasColumnName("ID_TYPE")
            .HasMaxLength(1);

        // The ID_TYPE name set here does not survive: RecordIndicator is configured again further
        // down, and that later HasColumnName call replaces this one.
        builder.Property(e => e.RecordIndicator)
            .HasColumnName("ID_TYPE")
            .HasMaxLength(1);

        builder.Property(e => e.IdNos)
            .HasColumnName("ID_NOS")
            .HasMaxLength(12);

        // Only a column name is set, so the store type, nullability and precision follow the CLR
        // type of ResidenceValue under the provider's defaults; the same holds for every property
        // below configured by name alone.
        builder.Property(e => e.ResidenceValue)
            .HasColumnName("RESIDENCE_VALUE");

        builder.Property(e => e.Addr1)
            .HasColumnName("ADDR1")
            .HasMaxLength(40);

        builder.Property(e => e.Addr2)
            .HasColumnName("ADDR2")
            .HasMaxLength(40);

        builder.Property(e => e.Addr3)
            .HasColumnName("ADDR3")
            .HasMaxLength(40);

        builder.Property(e => e.Postal)
            .HasColumnName("POSTAL")
            .HasMaxLength(8);

        builder.Property(e => e.DirectorFee)
            .HasColumnName("DIRECTOR_FEE");

        builder.Property(e => e.DirectorApproval)
            .HasColumnName("DIRECTOR_APPROVAL");

        builder.Property(e => e.Accrued1)
            .HasColumnName("ACCRUED_1");

        builder.Property(e => e.Accrued2)
            .HasColumnName("ACCRUED_2");

        builder.Property(e => e.IsCapping)
            .HasColumnName("IS_CAPPING")
            .HasMaxLength(1);

        builder.Property(e => e.OverseaContEE)
            .HasColumnName("OVERSEA_CONT_EE");

        builder.Property(e => e.OverseaContER)
            .HasColumnName("OVERSEA_CONT_ER");

        builder.Property(e => e.OverseaContribute)
            .HasColumnName("OVERSEA_CONTRIBUTE")
            .HasMaxLength(1);

        builder.Property(e => e.ExcessEmployer)
            .HasColumnName("EXCESS_EMPLOYER");

        builder.Property(e => e.FundPaidEmployer)
            .HasColumnName("FUND_PAID_EMPLOYER");

        builder.Property(e => e.FundDesc)
            .HasColumnName("FUND_DESC")
            .HasMaxLength(60);

        builder.Property(e => e.Remark)
            .HasColumnName("REMARK");

        builder.Property(e => e.Profit)
            .HasColumnName("PROFIT");

        // OccpFrom and OccpTo are mapped by name only, so any date handling comes from their CLR
        // types rather than from an explicit column type as with SUB_DATE.
        builder.Property(e => e.OccpFrom)
            .HasColumnName("OCCP_FROM");

        builder.Property(e => e.OccpTo)
            .HasColumnName("OCCP_TO");

        builder.Property(e => e.OccpDay)
            .HasColumnName("OCCP_DAY");

        builder.Property(e => e.OtherCpfEE)
            .HasColumnName("OTHER_CPFEE");

        builder.Property(e => e.OtherCpfER)
            .HasColumnName("OTHER_CPFER");

        builder.Property(e => e.OtherContribute)
            .HasColumnName("OTHER_CONTRIBUTE")
            .HasMaxLength(1);

        builder.Property(e => e.AvRentEmployer)
            .HasColumnName("AV_RENT_EMPLOYER");

        builder.Property(e => e.AvRentEmployee)
            .HasColumnName("AV_RENT_EMPLOYEE");

        builder.Property(e => e.TotalOfFurniture)
            .HasColumnName("TOTAL_OF_FURNITURE");

        builder.Property(e => e.ValueOfFurniture)
            .HasColumnName("VALUE_OF_FURNITURE");

        builder.Property(e => e.ValueOfFurniture1)
            .HasColumnName("VALUE_OF_FURNITURE1");

        builder.Property(e => e.NoOfDay)
            .HasColumnName("NO_OF_DAY");

        // A C# identifier cannot start with a digit, hence the leading underscore on the property;
        // the column name does start with one, and EF quotes identifiers in the SQL it generates.
        builder.Property(e => e._8A6D3Day)
            .HasColumnName("8A6D3_DAY");

        builder.Property(e => e.ValueSwimming)
            .HasColumnName("VALUE_SWIMMING");

        builder.Property(e => e.UnitSwimming)
            .HasColumnName("UNIT_SWIMMING");

        builder.Property(e => e.DaySwimming)
            .HasColumnName("DAY_SWIMMING");

        builder.Property(e => e.PublicUtilities)
            .HasColumnName("PUBLICUTILITIES");

        builder.Property(e => e.Tel)
            .HasColumnName("TEL");

        builder.Property(e => e.Pager)
            .HasColumnName("PAGER");

        builder.Property(e => e.Suitcase)
            .HasColumnName("SUITCASE");

        builder.Property(e => e.Golfbag)
            .HasColumnName("GOLFBAG");

        builder.Property(e => e.Camera)
            .HasColumnName("CAMERA");

        builder.Property(e => e.Servant)
            .HasColumnName("SERVANT");

        builder.Property(e => e.Driver)
            .HasColumnName("DRIVER");

        builder.Property(e => e.Upkeep)
            .HasColumnName("UPKEEP");

        builder.Property(e => e.OtherBenefit1)
            .HasColumnName("OTHER_BENEFIT1");

        builder.Property(e => e.TotalAccum)
            .HasColumnName("TOTAL_ACCUM");

        builder.Property(e => e.PersonSelf)
            .HasColumnName("PERSONSELF");

        builder.Property(e => e.DaySelf)
            .HasColumnName("DAYSELF");

        builder.Property(e => e.ValueSelf)
            .HasColumnName("VALUESELF");

        builder.Property(e => e.Person8to20YearOld)
            .HasColumnName("PERSON8TO20YEAROLD");

        builder.Property(e => e.Day8to20YearOld)
            .HasColumnName("DAY8TO20YEAROLD");

        builder.Property(e => e.Value8to20YearOld)
            .HasColumnName("VALUE8TO20YEAROLD");

        builder.Property(e => e.Person3to7YearOld)
            .HasColumnName("PERSON3TO7YEAROLD");

        builder.Property(e => e.Day3to7YearOld)
            .HasColumnName("DAY3TO7YEAROLD");

        builder.Property(e => e.Value3to7YearOld)
            .HasColumnName("VALUE3TO7YEAROLD");

        builder.Property(e => e.PersonL3YearOld)
            .HasColumnName("PERSONL3YEAROLD");

        builder.Property(e => e.DayL3YearOld)
            .HasColumnName("DAYL3YEAROLD");

        builder.Property(e => e.ValueL3YearOld)
            .HasColumnName("VALUEL3YEAROLD");

        // Column names are sent exactly as written, mixed case included, so on a case-sensitive
        // database this string must match the stored column name character for character.
        builder.Property(e => e.SecPctBaseSalary)
            .HasColumnName("SecPctBASE_SALARY");

        builder.Property(e => e.CostOfHome)
            .HasColumnName("COST_OF_HOME");

        builder.Property(e => e.HomePassageSelf)
            .HasColumnName("HOME_PASSAGE_SELF");

        builder.Property(e => e.HomePassageWife)
            .HasColumnName("HOME_PASSAGE_WIFE");

        builder.Property(e => e.HomePassageChild)
            .HasColumnName("HOME_PASSAGE_CHILD");

        builder.Property(e => e.QhqStatus)
            .HasColumnName("QHQ_STATUS")
            .HasMaxLength(1);

        builder.Property(e => e.InterestPayment)
            .HasColumnName("INTEREST_PAYMENT");

        builder.Property(e => e.LifeInsurance)
            .HasColumnName("LIFE_INSURANCE");

        builder.Property(e => e.FreeHoliday)
            .HasColumnName("FREE_HOLIDAY");

        // EF puts this exact string into SQL, so its spelling must match the database column;
        // editing it points the property at a different column.
        builder.Property(e => e.EducationalExpense)
            .HasColumnName("EDUCATIOANL_EXPENSE");

        builder.Property(e => e.NonMonetoryAward)
            .HasColumnName("NON_MONETORY_AWARD");

        // As with EDUCATIOANL_EXPENSE, the column string is used verbatim and is independent of
        // the property name ClubFee.
        builder.Property(e => e.ClubFee)
            .HasColumnName("CLUD_FEE");

        builder.Property(e => e.AssetGain)
            .HasColumnName("ASSET_GAIN");

        builder.Property(e => e.VehicleCost)
            .HasColumnName("VEHICLE_COST");

        builder.Property(e => e.CarBenefit1)
            .HasColumnName("CAR_BENEFIT1");

        builder.Property(e => e.TotalBenefit)
            .HasColumnName("TOTAL_BENEFIT");

        // This is the final configuration of RecordIndicator: because HasColumnName on the same
        // property keeps only the last value, the property ends up on RECORD_INDICATOR with length
        // 1, and ID_TYPE is left to IdType.
        builder.Property(e => e.RecordIndicator)
            .HasColumnName("RECORD_INDICATOR")
            .HasMaxLength(1);

        builder.Property(e => e.S45)
            .HasColumnName("S45")
            .HasMaxLength(1);

        // OverseaFrom and OverseaTo are mapped by name alone, like OccpFrom and OccpTo.
        builder.Property(e => e.OverseaFrom)
            .HasColumnName("OVERSEA_FROM");

        builder.Property(e => e.OverseaTo)
            .HasColumnName("OVERSEA_TO");

        builder.Property(e => e.SuppEE)
            .HasColumnName("SUPP_EE");

        builder.Property(e => e.SuppER)
            .HasColumnName("SUPP_ER");

        builder.Property(e => e.VarianceER)
            .HasColumnName("VARIANCE_ER");

        builder.Property(e => e.VolEE)
            .HasColumnName("VOL_EE");

        builder.Property(e => e.VolER)
            .HasColumnName("VOL_ER");

        builder.Property(e => e.PrContStatus)
            .HasColumnName("PR_CONT_STATUS")
            .HasMaxLength(1);

        builder.Property(e => e.RenouncementSpr)
            .HasColumnName("RENOUNCEMENT_SPR");

        builder.Property(e => e.ExemptInd)
            .HasColumnName("EXEMPT_IND")
            .HasMaxLength(1);

        builder.Property(e => e.ExemptIncome)
            .HasColumnName("EXEMPT_INCOME");

        builder.Property(e => e.IncBorneEr)
            .HasColumnName("INC_BORNE_ER");

        builder.Property(e => e.IncBorneEe)
            .HasColumnName("INC_BORNE_EE");

        builder.Property(e => e.RetrenchApproved)
            .HasColumnName("RETRENCH_APPROVED")
            .HasMaxLength(1);

        // RetrenchApprDate gets no explicit store type, unlike SUB_DATE, so its column type comes
        // from the provider's default for the property's CLR type.
        builder.Property(e => e.RetrenchApprDate)
            .HasColumnName("RETRENCH_APPR_DATE");

        builder.Property(e => e.CessationProvisions)
            .HasColumnName("CESSATION_PROVISIONS")
            .HasMaxLength(1);

        builder.Property(e => e.NoOfEmpShare)
            .HasColumnName("NO_OF_EMP_SHARE");

        builder.Property(e => e.IncomeTax)
            .HasColumnName("INCOME_TAX")
            .HasMaxLength(1);

        // HasPrecision(18, 2) allows 18 significant digits with 2 after the point, so the largest
        // magnitude is 9999999999999999.99, sixteen digits before the point.
        builder.Property(e => e.FurnitureValue)
            .HasColumnName("FURNITURE_VALUE")
            .HasPrecision(18, 2);

        builder.Property(e => e.FurnitureRent)
            .HasColumnName("FURNITURE_RENT")
            .HasPrecision(18, 2);

        builder.Property(e => e.FurnitureIndicator)
            .HasColumnName("FURNITURE_INDICATOR")
            .HasMaxLength(1);

        // Both hotel amounts share the same 18,2 precision as the furniture amounts above them, so
        // values moved between these columns need no scale change.
        builder.Property(e => e.HotelAccommodation)
            .HasColumnName("HOTEL_ACCOMMODATION")
            .HasPrecision(18, 2);

        builder.Property(e => e.HotelAmt)
            .HasColumnName("HOTEL_AMT")
            .HasPrecision(18, 2);

        builder.Property(e => e.Overwrite)
            .HasColumnName("OVERWRITE")
            .HasMaxLength(1);

        // DatePayment is mapped by name only, so its store type follows the provider default for
        // its CLR type.
        builder.Property(e => e.DatePayment)
            .HasColumnName("DATEPAYMENT");

        // CompanyCode has the same 12-character limit as EmpCode, so codes copied between the two
        // fit without trimming.
        builder.Property(e => e.CompanyCode)
            .HasColumnName("COMPANYCODE")
            .HasMaxLength(12);

        builder.Property(e => e.IsMandatory)
            .HasColumnName("IS_MANDATORY")
            .HasMaxLength(1);

        builder.Property(e => e.IsCharged)
            .HasColumnName("IS_CHARGED")
            .HasMaxLength(1);

        builder.Property(e => e.OverseaPosting)
            .HasColumnName("OVERSEAPOSTING")
            .HasMaxLength(1);

        // The column name starts with a digit, like 8A6D3_DAY, and relies on EF quoting it, while
        // the property name starts with a letter.
        builder.Property(e => e.BonusDeclared1998)
            .HasColumnName("1998_BONUS_DECLARED");
    }
}

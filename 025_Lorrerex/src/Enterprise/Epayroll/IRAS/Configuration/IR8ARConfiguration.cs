// Ignore Spelling: IR

using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Lorrerex.Enterprise.Epayroll.IRAS.Entities.Model;

namespace Lorrerex.Enterprise.Epayroll.IRAS.Configuration
{
    public class IR8ARConfiguration : IEntityTypeConfiguration<IR8AR>
    {
        public void Configure(EntityTypeBuilder<IR8AR> entity)
        {
            entity.ToTable("IR8AR");
            // The key constraint is named IR8AR, like the table, and Id is generated by the
            // database from 1 upward in steps of 1, so inserts must not supply it.
            entity.HasKey(e => e.Id).HasName("IR8AR");
            entity.Property(e => e.Id)
                  .HasColumnName("ID")
                  .IsRequired()
                  .UseIdentityColumn(1, 1);
            entity.Property(e => e.UserId)
                .HasColumnName("USERID")
                .HasMaxLength(12);
            // TYPE is limited to one character, so it holds a single-letter code.
            entity.Property(e => e.Type)
                .HasColumnName("TYPE")
                .HasMaxLength(1);
            entity.Property(e => e.EmpCode)
                .HasColumnName("EMPCODE")
                .HasMaxLength(12);
            // The amount properties below have no length or precision settings, so their column
            // types follow EF Core's defaults for the properties' CLR types.
            entity.Property(e => e.Bonus).HasColumnName("BONUS");
            entity.Property(e => e.GrossWage).HasColumnName("GROSSWAGE");
            entity.Property(e => e.EnterAmt).HasColumnName("ENTERAMT");
            entity.Property(e => e.TransAmt).HasColumnName("TRANSAMT");
            entity.Property(e => e.OtherAmt).HasColumnName("OTHERAMT");
            entity.Property(e => e.NspAmt).HasColumnName("NSPAMT");
            entity.Property(e => e.CommissionAmt).HasColumnName("COMMISSIONAMT");
            entity.Property(e => e.Lipd).HasColumnName("LIPD");
            entity.Property(e => e.DirectorFee).HasColumnName("DIRECTORFEE");
            entity.Property(e => e.Variance).HasColumnName("VARIANCE");
            entity.Property(e => e.CpfEe).HasColumnName("CPFEE");
            // The five payouts go to the numbered columns GRATUITY1 to GRATUITY5, and the column
            // string decides where each amount lands: swapping two strings moves data between
            // columns, while renaming a property leaves the table unchanged.
            entity.Property(e => e.GRATUITY_AMT).HasColumnName("GRATUITY1");
            entity.Property(e => e.EX_GRATIA_AMT).HasColumnName("GRATUITY2");
            entity.Property(e => e.COMPENSATION_AMT).HasColumnName("GRATUITY3");
            entity.Property(e => e.NOTICEPAY_AMT).HasColumnName("GRATUITY4");
            entity.Property(e => e.OTHERS_AMT).HasColumnName("GRATUITY5");
            // FundAmt is stored in the MOSQ column, so SQL written against the table uses MOSQ
            // while code uses FundAmt.
            entity.Property(e => e.FundAmt).HasColumnName("MOSQ");
            entity.Property(e => e.OtherFund).HasColumnName("OTHER_FUND");
            entity.Property(e => e.CostOfHome).HasColumnName("COST_OF_HOME");
            entity.Property(e => e.InterestPayment).HasColumnName("INTEREST_PAYMENT");
            entity.Property(e => e.FreeHoliday).HasColumnName("FREE_HOLIDAY");
            // Where a property name and its column name are spelled differently, the HasColumnName
            // string must match the table exactly, or reads and writes fail against a column that
            // does not exist.
            entity.Property(e => e.Education_Expense)
            .HasColumnName("EDUCATIOANL_EXPENSE");
            entity.Property(e => e.NonMonetoryAward)
            .HasColumnName("NON_MONETORY_AWARD");
            entity.Property(e => e.ClubFee).HasColumnName("CLUD_FEE");
            entity.Property(e => e.AssetGains).HasColumnName("ASSET_GAIN");
            entity.Property(e => e.VechicleCost).HasColumnName("VEHICLE_COST");
            entity.Property(e => e.CarBenefit).HasColumnName("CAR_BENEFIT");
            entity.Property(e => e.LifeInsurance).HasColumnName("LIFE_INSURANCE");
            entity.Property(e => e.PENSIONAMT).HasColumnName("PENSIONAMT");
        }
    }
}

/*
 * Maps the IR8APARA entity to the IR8APARA table for Entity Framework Core, setting its key, most
 * column names and the length limits of string columns.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Lorrerex.Enterprise.Epayroll.IRAS.Entities.Model;

namespace Lorrerex.Enterprise.Epayroll.IRAS.Entities.Configuration;

public class IR8APARAConfiguration : IEntityTypeConfiguration<IR8APARA>
{
    public void Configure(EntityTypeBuilder<IR8APARA> builder)
    {
        builder.ToTable("IR8APARA");
        builder.HasKey(e => e.Id);
        // ValueGeneratedOnAdd lets EF Core expect the key to be supplied on insert, so new rows
        // can be added without setting Id.
        builder.Property(e => e.Id).ValueGeneratedOnAdd();
        // Year is the only property marked required; the others keep EF Core's conventional
        // nullability for their CLR types.
        builder.Property(e => e.Year).IsRequired().HasMaxLength(4);
        builder.Property(e => e.CommPeriod1).HasColumnName("COMM_PERIOD1").HasMaxLength(6);
        builder.Property(e => e.CommPeriod2).HasColumnName("COMM_PERIOD2").HasMaxLength(6);
        builder.Property(e => e.CommPayment).HasColumnName("COMM_PAYMENT").HasMaxLength(1);
        builder.Property(e => e.Paid19971998).HasColumnName("PAID_1997_1998").HasMaxLength(1);
        builder.Property(e => e.BonusPaid1999).HasColumnName("BONUS_PAID_1999").HasMaxLength(1);
        // Column names that start with a digit are used exactly as written here.
        builder.Property(e => e.BonusPayment1997).HasColumnName("1997_BONUS_PAYMENT").HasMaxLength(1);
        // No length is set, so this column's type follows the provider's default for the
        // property's CLR type, as do DirectorApproval and ErisDate.
        builder.Property(e => e.BonusDeclared1997).HasColumnName("1997_BONUS_DECLARED");
        builder.Property(e => e.BonusPayment1998).HasColumnName("1998_BONUS_PAYMENT").HasMaxLength(1);
        builder.Property(e => e.BonusDeclared1998).HasColumnName("1998_BONUS_DECLARED");
        builder.Property(e => e.AuthorisedPerson).HasColumnName("AUTHORISED_PERSON").HasMaxLength(40);
        // Year, Designation and TelNo have no HasColumnName, so their columns keep the property
        // names by convention.
        builder.Property(e => e.Designation).HasMaxLength(40);
        builder.Property(e => e.CompanyType).HasColumnName("COMPANY_TYPE").HasMaxLength(1);
        builder.Property(e => e.CurYearBonusPayment).HasColumnName("CURYEAR_BONUS_PAYMENT").HasMaxLength(1);
        builder.Property(e => e.BonusFrom).HasColumnName("BONUS_FROM").HasMaxLength(6);
        builder.Property(e => e.BonusTo).HasColumnName("BONUS_TO").HasMaxLength(6);
        builder.Property(e => e.BonusPeriod).HasColumnName("BONUS_PERIOD").HasMaxLength(6);
        builder.Property(e => e.PayerId).HasColumnName("PAYER_ID").HasMaxLength(1);
        builder.Property(e => e.DirectorApproval).HasColumnName("DIRECTOR_APPROVAL");
        builder.Property(e => e.EmailAddr).HasColumnName("EMAIL_ADDR").HasMaxLength(60);
        builder.Property(e => e.ErisDate).HasColumnName("ERIS_DATE");
        builder.Property(e => e.CompanyCode).HasColumnName("COMPANY_CODE").HasMaxLength(12);
        builder.Property(e => e.TelNo).HasMaxLength(20);
        builder.Property(e => e.CoReg).HasColumnName("CO_REG").HasMaxLength(20);
        builder.Property(e => e.IncomeTax).HasColumnName("INCOME_TAX").HasMaxLength(1);
    }
}

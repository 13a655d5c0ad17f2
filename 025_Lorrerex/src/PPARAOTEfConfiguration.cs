/*
 * Maps the PPARAOTEf entity to table dbo.PPARA_OT for EF Core, setting the key, column lengths and
 * explicit SQL types.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Lorrerex.Enterprise.Epayroll.IRAS.Entities.Model;

public class PPARAOTEfConfiguration : IEntityTypeConfiguration<PPARAOTEf>
{
    public void Configure(EntityTypeBuilder<PPARAOTEf> builder)
    {
        builder.ToTable("PPARA_OT", "dbo");

        builder.HasKey(e => e.ID);

        // UseIdentityColumn is SQL Server specific; EF leaves ID to the database on insert and
        // reads the generated value back.
        builder.Property(e => e.ID)
            .ValueGeneratedOnAdd()
            .UseIdentityColumn();  // matches IDENTITY(1,1)

        // IsUnicode(false) maps to varchar(20) on SQL Server instead of nvarchar.
        builder.Property(e => e.PROFILECODE)
            .HasMaxLength(20)
            .IsUnicode(false);

        // Required, and since Unicode is left on this becomes nvarchar(15) with NOT NULL.
        builder.Property(e => e.OT_DESC)
            .HasMaxLength(15)
            .IsRequired();

        // Each flag column is limited to a single character.
        builder.Property(e => e.IS_OT_CURR).HasMaxLength(1);
        builder.Property(e => e.OT_STATUS).HasMaxLength(1);
        builder.Property(e => e.IS_FUND).HasMaxLength(1);
        builder.Property(e => e.IS_VOLUNTARY).HasMaxLength(1);
        builder.Property(e => e.IS_SOCSO).HasMaxLength(1);
        builder.Property(e => e.IS_NPL).HasMaxLength(1);
        builder.Property(e => e.IS_SAL).HasMaxLength(1);
        builder.Property(e => e.IS_GRP).HasMaxLength(1);
        builder.Property(e => e.OT_ORD_ADD_WAGE).HasMaxLength(1);
        builder.Property(e => e.IS_PRORATE_HIRE_TERMINATE).HasMaxLength(1);

        // IS_TAX is typed int unlike the one-character flags; SQL Server float without a size is 8
        // bytes, matching a .NET double.
        builder.Property(e => e.IS_TAX).HasColumnType("int");
        builder.Property(e => e.OT_RATE).HasColumnType("float");
        builder.Property(e => e.SDF_PERCENT).HasColumnType("float");
        builder.Property(e => e.SDF_MAX).HasColumnType("float");
        builder.Property(e => e.SDF_MIN).HasColumnType("float");
    }
}

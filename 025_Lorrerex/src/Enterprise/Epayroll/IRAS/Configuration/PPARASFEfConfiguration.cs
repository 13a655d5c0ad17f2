/*
 * Maps the PPARASFEf entity to dbo.PPARA_SF for Entity Framework Core, pairing each Pascal-case
 * property with an upper-case column name.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Lorrerex.Enterprise.Epayroll.IRAS.Entities.Model;

namespace Lorrerex.Enterprise.Epayroll.IRAS.Configuration
{
    public class PPARASFEfConfiguration : IEntityTypeConfiguration<PPARASFEf>
    {
        public void Configure(EntityTypeBuilder<PPARASFEf> builder)
        {
            builder.ToTable("PPARA_SF", "dbo");
            builder.HasKey(x => x.Id);

            builder.Property(x => x.Id).HasColumnName("ID");
            builder.Property(x => x.ProfileCode).HasColumnName("PROFILECODE");
            // Some property names differ from their columns: Status reads SHIFT_STATUS,
            // ShiftDescription reads SHIFT_DESC and IsTaxable reads IS_TAX.
            builder.Property(x => x.Status).HasColumnName("SHIFT_STATUS");
            builder.Property(x => x.ShiftDescription).HasColumnName("SHIFT_DESC");
            builder.Property(x => x.Rate).HasColumnName("RATE");
            builder.Property(x => x.IsTaxable).HasColumnName("IS_TAX");
        }
    }
}

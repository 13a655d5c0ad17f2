/*
 * Maps the PPARARDEf entity to the PPARA_RD table for Entity Framework Core, naming each column
 * explicitly and capping text columns at 30, 50 or 120 characters.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Lorrerex.Enterprise.Epayroll.IRAS.Model;

namespace Lorrerex.Enterprise.Epayroll.IRAS.Configuration
{
    public class PPARARDEfConfiguration : IEntityTypeConfiguration<PPARARDEf>
    {
        public void Configure(EntityTypeBuilder<PPARARDEf> builder)
        {
            // No schema is given, so the table goes in the model's default schema, unlike the dbo
            // mapping in the other configurations here.
            builder.ToTable("PPARA_RD");
            builder.HasKey(x => x.ID);

            builder.Property(x => x.PROFILECODE).HasColumnName("PROFILECODE").HasMaxLength(50);
            // RD_STATUS, FACTOR and RESTDAY_TAX get no length or type, so their column types
            // follow the property types by convention.
            builder.Property(x => x.RD_STATUS).HasColumnName("RD_STATUS");
            builder.Property(x => x.RESTDAY_TYPE).HasColumnName("RESTDAY_TYPE").HasMaxLength(30);
            builder.Property(x => x.RESTDAY_DESC).HasColumnName("RESTDAY_DESC").HasMaxLength(120);
            builder.Property(x => x.RD_DESC).HasColumnName("RD_DESC").HasMaxLength(120);
            builder.Property(x => x.RESTDAY_RATE_TYPE).HasColumnName("RESTDAY_RATE_TYPE").HasMaxLength(30);
            builder.Property(x => x.RESTDAY_FUND).HasColumnName("RESTDAY_FUND").HasMaxLength(30);
            builder.Property(x => x.FACTOR).HasColumnName("FACTOR");
            builder.Property(x => x.RESTDAY_TAX).HasColumnName("RESTDAY_TAX");
        }
    }
}

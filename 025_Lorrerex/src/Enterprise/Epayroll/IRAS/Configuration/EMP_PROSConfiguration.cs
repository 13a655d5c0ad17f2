/*
 * Tells Entity Framework Core how EMP_PROS rows map onto the EMP_PROS table: CAREERID is the
 * primary key, each property is bound to a column of the same name, and the text columns are
 * capped at 255 characters.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Lorrerex.Enterprise.Epayroll.IRAS.Entities.Model;

namespace Lorrerex.Enterprise.Epayroll.IRAS.Configuration
{
    public class EMP_PROSConfiguration : IEntityTypeConfiguration<EMP_PROS>
    {
        public void Configure(EntityTypeBuilder<EMP_PROS> builder)
        {
            builder.ToTable("EMP_PROS");
            // CAREERID, not ID, identifies a row, so EF Core tracks, finds and updates entities by
            // it, while ID is stored as an ordinary column.
            builder.HasKey(e => e.CAREERID);

            builder.Property(e => e.CAREERID).HasColumnName("CAREERID");
            builder.Property(e => e.EMP_NO).HasColumnName("EMP_NO").HasMaxLength(255);
            builder.Property(e => e.CODE).HasColumnName("CODE").HasMaxLength(255);
            builder.Property(e => e.PAY_EFFECTIVE_DATE).HasColumnName("PAY_EFFECTIVE_DATE");
            builder.Property(e => e.PROGRESSION_DATE).HasColumnName("PROGRESSION_DATE");
            builder.Property(e => e.ID).HasColumnName("ID");
            builder.Property(e => e.OCCUPATION).HasColumnName("OCCUPATION").HasMaxLength(255);
            builder.Property(e => e.DEPARTMENT).HasColumnName("DEPARTMENT").HasMaxLength(255);
            builder.Property(e => e.COMPANYCODE).HasColumnName("COMPANYCODE").HasMaxLength(255);
            builder.Property(e => e.CATEGORY).HasColumnName("CATEGORY").HasMaxLength(255);
            builder.Property(e => e.SECTION).HasColumnName("SECTION").HasMaxLength(255);
        }
    }
}

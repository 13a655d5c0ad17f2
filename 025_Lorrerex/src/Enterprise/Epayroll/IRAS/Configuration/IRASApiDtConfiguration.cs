/*
 * Maps the IRASApiDtl entity onto the IRASAPI_DTL table with EF Core's fluent API. Each property
 * is bound to an upper-case column name, and the string columns get length limits.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Lorrerex.Enterprise.Epayroll.IRAS.Entities.Model;

namespace Lorrerex.Enterprise.Epayroll.IRAS.Configuration
{
    public class IRASApiDtConfiguration : IEntityTypeConfiguration<IRASApiDtl>

    {
        public void Configure(EntityTypeBuilder<IRASApiDtl> entity)
        {
            entity.ToTable("IRASAPI_DTL");
            // AutoInc is the primary key, so EF Core tracks and updates rows by this column alone.
            entity.HasKey(e => e.AutoInc)
                .HasName("PK_IRASAPI_DTL");

            entity.Property(e => e.AutoInc).HasColumnName("AUTO_INC").IsRequired();
            entity.Property(e => e.RecordId).HasColumnName("RECORDID");
            entity.Property(e => e.EmpCode).HasColumnName("EMPCODE").HasMaxLength(12);
            entity.Property(e => e.Id).HasColumnName("ID").HasMaxLength(20);
            // A maximum length of 1 combined with IsFixedLength gives ACTIVE a fixed-width
            // one-character column rather than a variable-length one.
            entity.Property(e => e.Active).HasColumnName("ACTIVE").HasMaxLength(1).IsFixedLength();
        }
    }
}

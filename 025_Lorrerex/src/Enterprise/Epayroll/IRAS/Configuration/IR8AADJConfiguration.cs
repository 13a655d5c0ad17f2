// Ignore Spelling: IR

using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Lorrerex.Enterprise.Epayroll.IRAS.Entities.Model;


namespace Lorrerex.Enterprise.Epayroll.IRAS.Configuration
{
    public class IR8AADJConfiguration : IEntityTypeConfiguration<IR8AADJ>
    {
        public void Configure(EntityTypeBuilder<IR8AADJ> entity)
        {
            entity.ToTable("IR8A_ADJ");

            // HasName sets the name of the primary key constraint in the schema to IR8AADJ; the
            // table itself is still IR8A_ADJ.
            entity.HasKey(e => e.Id).HasName("IR8AADJ");

            entity.Property(e => e.Id)
                .HasColumnName("ID")
                .IsRequired()
                .UseIdentityColumn(1, 1);

            // Company and employee codes use the same 12-character limit as EMPCODE in IR8AR, so
            // the values can be matched across both tables.
            entity.Property(e => e.CompanyCode)
                .HasColumnName("COMPANYCODE")
                .HasMaxLength(12);

            entity.Property(e => e.EmpCode)
                .HasColumnName("EMPCODE")
                .HasMaxLength(12);

            entity.Property(e => e.IRYear)
                .HasColumnName("IRYEAR")
                .HasMaxLength(4);

            entity.Property(e => e.RecordId).HasColumnName("RECORDID");

            entity.Property(e => e.SubDate)
                .HasColumnName("SUB_DATE");

            entity.Property(e => e.BatchInd).HasColumnName("BATCH_IND");

            entity.Property(e => e.Type).HasColumnName("TYPE");

            entity.Property(e => e.Revision).HasColumnName("REVISION");
        }
    }
}

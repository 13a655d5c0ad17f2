/*
 * Maps ReportDetail rows to dbo.ReportDetail for Entity Framework Core and ties each row to a
 * ReportMain through ReportId. The link targets ReportMain's alternate key ReportId, not its
 * identity Id, so a detail row must carry a ReportId value that exists on some ReportMain.
 * Deleting a ReportMain cascades to all of its detail rows. Two non-unique indexes speed lookups
 * by report and by user, table and column.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Lorrerex.Enterprise.Epayroll.IRAS.Entities.Model;

namespace Lorrerex.Enterprise.Epayroll.IRAS.Configuration
{
    public class ReportDetailConfiguration : IEntityTypeConfiguration<ReportDetail>
    {
        public void Configure(EntityTypeBuilder<ReportDetail> b)
        {
            b.ToTable("ReportDetail", "dbo");

            b.HasKey(e => e.ID).HasName("PK_ReportDetail");
            // ID is an identity column starting at 1 and stepping by 1, so the database, not the
            // code, assigns it on insert.
            b.Property(e => e.ID).UseIdentityColumn(1, 1);

            // FK to ReportMain via ReportId -> ReportMain.ReportId
            b.Property(e => e.ReportId).HasColumnName("ReportId").IsRequired(true);

            b.Property(e => e.FieldId).HasColumnName("FieldId");
            // Each IsUnicode(true) text column maps to nvarchar on SQL Server, with HasMaxLength
            // giving its declared length.
            b.Property(e => e.UserId).HasColumnName("UserId").HasMaxLength(50).IsUnicode(true);
            b.Property(e => e.TableName).HasColumnName("TableName").HasMaxLength(50).IsUnicode(true);
            b.Property(e => e.LeftFlag).HasColumnName("LeftFlag").HasMaxLength(50).IsUnicode(true);
            b.Property(e => e.ColumnName).HasColumnName("ColumnName").HasMaxLength(50).IsUnicode(true);
            b.Property(e => e.ColumnDescr).HasColumnName("ColumnDescr").HasMaxLength(120).IsUnicode(true);
            b.Property(e => e.Header).HasColumnName("Header").HasMaxLength(50).IsUnicode(true);
            b.Property(e => e.OperateFlag).HasColumnName("OperateFlag").HasMaxLength(50).IsUnicode(true);
            b.Property(e => e.FieldType).HasColumnName("FieldType").HasMaxLength(50).IsUnicode(true);
            b.Property(e => e.FieldValue).HasColumnName("FieldValue").HasMaxLength(50).IsUnicode(true);
            b.Property(e => e.RightFlag).HasColumnName("RightFlag").HasMaxLength(50).IsUnicode(true);
            // CodeFlag and ColumnMFlag allow only two characters; the database rejects longer
            // values when they are saved.
            b.Property(e => e.CodeFlag).HasColumnName("CodeFlag").HasMaxLength(2).IsUnicode(true);
            b.Property(e => e.RelType).HasColumnName("RelType").HasMaxLength(50).IsUnicode(true);
            b.Property(e => e.Width).HasColumnName("Width");
            b.Property(e => e.Cycle).HasColumnName("Cycle").HasMaxLength(50).IsUnicode(true);
            // PeriodFrom and PeriodTo hold at most six characters, the same width as FPERIODFROM
            // and FPERIODTO on ReportMain.
            b.Property(e => e.PeriodFrom).HasColumnName("PeriodFrom").HasMaxLength(6).IsUnicode(true);
            b.Property(e => e.PeriodTo).HasColumnName("PeriodTo").HasMaxLength(6).IsUnicode(true);
            b.Property(e => e.ColumnMFlag).HasColumnName("ColumnMFlag").HasMaxLength(2).IsUnicode(true);
            b.Property(e => e.DelFlag).HasColumnName("DelFlag").HasMaxLength(50).IsUnicode(true);
            b.Property(e => e.UserSQL).HasColumnName("UserSQL").HasMaxLength(250).IsUnicode(true);
            b.Property(e => e.CODETYPE).HasColumnName("CODETYPE").HasMaxLength(50).IsUnicode(true);
            b.Property(e => e.ALLOWAMT_TYPE).HasColumnName("ALLOWAMT_TYPE").HasMaxLength(10).IsUnicode(true);

            // These dates use datetime rather than the provider's default datetime2, so stored
            // values keep only datetime's coarser precision.
            b.Property(e => e.DATEFROM).HasColumnName("DATEFROM").HasColumnType("datetime");
            b.Property(e => e.DATETO).HasColumnName("DATETO").HasColumnType("datetime");

            b.Property(e => e.DisplayHeader).HasColumnName("DisplayHeader").HasMaxLength(250).IsUnicode(true);

            // Navigation to ReportMain via ReportId -> ReportId
            b.HasOne(d => d.ReportMain)
             .WithMany(p => p.Details)
             .HasForeignKey(d => d.ReportId)
             .HasPrincipalKey(p => p.ReportId)
             .OnDelete(DeleteBehavior.Cascade)
             .HasConstraintName("FK_ReportDetail_ReportMain_ReportId");

            // Helpful indexes
            b.HasIndex(e => e.ReportId).HasDatabaseName("IX_ReportDetail_ReportId");
            // Column order matters: this index helps queries that filter on UserId first, then
            // TableName, then ColumnName, and it does not enforce uniqueness.
            b.HasIndex(e => new { e.UserId, e.TableName, e.ColumnName })
             .HasDatabaseName("IX_ReportDetail_User_Table_Column");
        }
    }
}

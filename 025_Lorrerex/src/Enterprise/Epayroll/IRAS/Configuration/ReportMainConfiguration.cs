/*
 * Maps ReportMain to dbo.ReportMain for Entity Framework Core. Rows get an identity primary key
 * Id, while ReportId is a separate unique alternate key that ReportDetail rows point to, so each
 * report's details hang off ReportId rather than Id. Text columns are nvarchar with fixed maximum
 * lengths, except the query string.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Lorrerex.Enterprise.Epayroll.IRAS.Entities.Model;

namespace Lorrerex.Enterprise.Epayroll.IRAS.Configuration
{
    public class ReportMainConfiguration : IEntityTypeConfiguration<ReportMain>
    {
        public void Configure(EntityTypeBuilder<ReportMain> b)
        {
            b.ToTable("ReportMain", "dbo");
            b.HasKey(e => e.Id).HasName("PK_ReportMain");

            // Id starts at 1 and grows by 1, and the database assigns it on insert.
            b.Property(e => e.Id).UseIdentityColumn(1, 1);

            // This is the key that detail.ReportId must reference
            b.HasAlternateKey(e => e.ReportId).HasName("UQ_ReportMain_ReportId");

            // As an alternate key, ReportId must be non-null and unique, and EF Core does not let
            // a tracked entity change a key value, so it cannot be edited in place once saved.
            b.Property(e => e.ReportId).HasColumnName("ReportId").IsRequired(true);
            b.Property(e => e.UserId).HasColumnName("UserId").HasMaxLength(50).IsUnicode(true);
            b.Property(e => e.ReportName).HasColumnName("ReportName").HasMaxLength(30).IsUnicode(true);
            b.Property(e => e.ReportDescr).HasColumnName("ReportDescr").HasMaxLength(80).IsUnicode(true);
            b.Property(e => e.ReportType).HasColumnName("ReportType").HasMaxLength(30).IsUnicode(true);
            b.Property(e => e.Selection).HasColumnName("Selection").HasMaxLength(30).IsUnicode(true);
            b.Property(e => e.FPERIODFROM).HasColumnName("FPERIODFROM").HasMaxLength(6).IsUnicode(true);
            b.Property(e => e.FPERIODTO).HasColumnName("FPERIODTO").HasMaxLength(6).IsUnicode(true);
            b.Property(e => e.FCYCLE).HasColumnName("FCYCLE").HasMaxLength(24).IsUnicode(true);
            // Four group-by and four sort-by slots, each up to 50 characters.
            b.Property(e => e.FirstGroupBy).HasColumnName("FirstGroupBy").HasMaxLength(50).IsUnicode(true);
            b.Property(e => e.SecondGroupBy).HasColumnName("SecondGroupBy").HasMaxLength(50).IsUnicode(true);
            b.Property(e => e.ThirdGroupBy).HasColumnName("ThirdGroupBy").HasMaxLength(50).IsUnicode(true);
            b.Property(e => e.ForthGroupBy).HasColumnName("ForthGroupBy").HasMaxLength(50).IsUnicode(true);
            b.Property(e => e.FirstSortBy).HasColumnName("FirstSortBy").HasMaxLength(50).IsUnicode(true);
            b.Property(e => e.SecondSortBy).HasColumnName("SecondSortBy").HasMaxLength(50).IsUnicode(true);
            b.Property(e => e.ThirdSortBy).HasColumnName("ThirdSortBy").HasMaxLength(50).IsUnicode(true);
            b.Property(e => e.ForthSortBy).HasColumnName("ForthSortBy").HasMaxLength(50).IsUnicode(true);
            b.Property(e => e.rdo).HasColumnName("rdo").HasMaxLength(50).IsUnicode(true);
            // QUERYSTRING is nvarchar(max), so unlike the capped columns its length is unbounded.
            b.Property(e => e.QueryString).HasColumnName("QUERYSTRING").HasColumnType("nvarchar(max)").IsUnicode(true);

            // This index is not unique, so one user may save several reports with the same
            // ReportName.
            b.HasIndex(e => new { e.UserId, e.ReportName })
             .HasDatabaseName("IX_ReportMain_User_ReportName");
        }
    }
}

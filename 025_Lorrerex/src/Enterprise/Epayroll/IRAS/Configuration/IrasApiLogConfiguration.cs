/*
 * Maps the IrasApiLog entity onto the IRASAPI_LOG table. It sets the key, the column names and the
 * string length limits used by EF Core.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Lorrerex.Enterprise.Epayroll.IRAS.Entities.Model;

namespace Lorrerex.Enterprise.Epayroll.IRAS.Configuration
{
    public class IrasApiLogConfiguration : IEntityTypeConfiguration<IrasApiLog>

    {
        public void Configure(EntityTypeBuilder<IrasApiLog> builder)
        {
            builder.ToTable("IRASAPI_LOG");
            // Id has no HasColumnName call, so its column takes the property name by convention.
            builder.HasKey(e => e.Id);
            builder.Property(e => e.Status).HasColumnName("STATUS").HasMaxLength(5);
            builder.Property(e => e.UserId).HasColumnName("USER_ID").HasMaxLength(12);
            // Argument and Msg set no maximum length, so the provider's unbounded string type
            // applies to them.
            builder.Property(e => e.Argument).HasColumnName("ARGUMENT");
            builder.Property(e => e.RunDateTime).HasColumnName("RUN_DATETIME");
            builder.Property(e => e.CompleteDateTime).HasColumnName("COMPLETE_DATETIME");
            builder.Property(e => e.Msg).HasColumnName("MSG");
        }
    }
}

/*
 * Maps IRASApiSetup onto the IRASAPI_SETUP table, keyed by Code. No column names are set, so
 * properties map by name.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Lorrerex.Enterprise.Epayroll.IRAS.Entities.Model;

namespace Lorrerex.Enterprise.Epayroll.IRAS.Configuration
{
    public class IrasApiSetupConfiguration : IEntityTypeConfiguration<IRASApiSetup>

    {
        public void Configure(EntityTypeBuilder<IRASApiSetup> builder)
        {
            builder.ToTable("IRASAPI_SETUP");
            builder.HasKey(e => e.Code);
            // As the key, Code must be present and is capped at 50 characters.
            builder.Property(e => e.Code).HasMaxLength(50).IsRequired();
            builder.Property(e => e.Parameter).HasMaxLength(250);
        }
    }
}

/*
 * Maps IRAS_NAT_2007 onto the table of the same name. ID is the key, and the other properties map
 * to columns with matching names.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Lorrerex.Enterprise.Epayroll.IRAS.Entities.Model;

namespace Lorrerex.Enterprise.Epayroll.IRAS.Configuration
{
    public class IrasNat2007Configuration : IEntityTypeConfiguration<IRAS_NAT_2007>

    {
        public void Configure(EntityTypeBuilder<IRAS_NAT_2007> builder)
        {
            builder.ToTable("IRAS_NAT_2007");
            builder.HasKey(e => e.ID);
            builder.Property(e => e.IRAS_NAT_CODE).HasColumnName("IRAS_NAT_CODE").HasMaxLength(3);
            builder.Property(e => e.NATIONALITY).HasColumnName("NATIONALITY").HasMaxLength(30);
            // COUNTRY and IRASCODE set no length limit, unlike the two string columns above.
            builder.Property(e => e.COUNTRY).HasColumnName("COUNTRY");
            builder.Property(e => e.IRASCODE).HasColumnName("IRASCODE");
        }
    }
}

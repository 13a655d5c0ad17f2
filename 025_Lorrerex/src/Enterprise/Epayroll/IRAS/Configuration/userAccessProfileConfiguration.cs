/*
 * Maps the UserAccesProfiles entity to the USER_ACCESS_PROFILE table for Entity Framework Core's
 * model builder, setting the key, column lengths, Unicode storage and required columns.
 */
using Lorrerex.Enterprise.Epayroll.IRAS.Entities.Model;
using Lorrerex.Enterprise.Epayroll.IRAS;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Lorrerex.Enterprise.Epayroll.IRAS.Configuration
{
    public class UserAccessProfileConfiguration : IEntityTypeConfiguration <UserAccesProfiles>
    {
     public void Configure(EntityTypeBuilder<UserAccesProfiles> entity)
        {
            entity.ToTable("USER_ACCESS_PROFILE");
            entity.HasKey(e => e.ID);
            // ID is the primary key, and its value is generated by the database on insert, so new
            // rows should leave it unset.
            entity.Property(e => e.ID).HasColumnName("ID").ValueGeneratedOnAdd();

            // USERID and EMP_NO both hold up to 12 Unicode characters, but only USERID is marked
            // required here.
            entity.Property(e => e.USERID).HasMaxLength(12).IsUnicode(true).IsRequired();
            // WAGE_QUERY, like ACCESS_QUERY below, holds a single Unicode character.
            entity.Property(e => e.WAGE_QUERY).HasMaxLength(1).IsUnicode(true);
            entity.Property(e => e.EMP_NO).HasMaxLength(12).IsUnicode(true);
            entity.Property(e => e.REPORTID).IsRequired();

            entity.Property(e => e.ACCESS_QUERY).HasMaxLength(1).IsUnicode(true);
            // This call adds no settings, so REPORT_WAGEID keeps the mapping that the conventions
            // give it.
            entity.Property(e => e.REPORT_WAGEID);        }
    }
}

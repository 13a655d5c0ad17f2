/*
 * Maps the IRAS entity classes onto their legacy tables through EF Core's
 * IEntityTypeConfiguration, one class per entity, for the DbContext to apply when it builds its
 * model. Most entities only get a table name and a key. Company and Appd8b also rename properties
 * to legacy column names, and Company drops the properties that have no column.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Lorrerex.Enterprise.Epayroll.IRAS.Entities.Model;

namespace Lorrerex.Enterprise.Epayroll.IRAS.Entities.Configuration
{
    // Table and key of the entities the context maps besides those configured in
    // ../../Configuration; column names follow the property names unless named here.
    public class AllowanceConfiguration : IEntityTypeConfiguration<AllowanceEf>
    {
        public void Configure(EntityTypeBuilder<AllowanceEf> builder) => builder.ToTable("ALLOWANCE").HasKey(e => e.ID);
    }

    public class IR8ACODEConfiguration : IEntityTypeConfiguration<IR8ACODE>
    {
        public void Configure(EntityTypeBuilder<IR8ACODE> builder) => builder.ToTable("IR8ACODE").HasKey(e => e.ID);
    }

    public class EmpMergeConfiguration : IEntityTypeConfiguration<EmpMerge>
    {
        /// <summary>
        /// The key lambda names Id, not ID as its neighbours do, because it has to match the
        /// property's casing on EmpMerge.
        /// </summary>
        public void Configure(EntityTypeBuilder<EmpMerge> builder) => builder.ToTable("EMPMERGE").HasKey(e => e.Id);
    }

    /// <summary>
    /// Companies live in PAYPARA2 (code, name, registration number).
    /// </summary>
    public class CompanyConfiguration : IEntityTypeConfiguration<Company>
    {
        public void Configure(EntityTypeBuilder<Company> builder)
        {
            // CODE, mapped just below, is the key, so each company code must be unique for EF Core
            // to track companies.
            builder.ToTable("PAYPARA2").HasKey(e => e.CompanyCode);
            builder.Property(e => e.CompanyCode).HasColumnName("CODE");
            builder.Property(e => e.CompanyName).HasColumnName("COMPANY");
            builder.Property(e => e.RegistrationNumber).HasColumnName("CO_REG");
            // Ignored properties get no column, so queries never select them and they keep their
            // default values on loaded companies.
            builder.Ignore(e => e.Description);
            builder.Ignore(e => e.WebsiteAddress);
            builder.Ignore(e => e.Photograph);
        }
    }

    /// <summary>
    /// The share-option query (AggregrateService) names EMP_NO, NUM_SHARE_ACQ, RCB_NO and REC_ID.
    /// </summary>
    public class Appd8bConfiguration : IEntityTypeConfiguration<Appd8b>
    {
        public void Configure(EntityTypeBuilder<Appd8b> builder)
        {
            // IncNo is the key and keeps its property name as its column name, unlike the four
            // properties renamed below.
            builder.ToTable("APPD8B").HasKey(e => e.IncNo);
            builder.Property(e => e.EmpNo).HasColumnName("EMP_NO");
            builder.Property(e => e.NumShareAcq).HasColumnName("NUM_SHARE_ACQ");
            builder.Property(e => e.RcbNo).HasColumnName("RCB_NO");
            // A LINQ filter on SubmissionType becomes a condition on the REC_ID column.
            builder.Property(e => e.SubmissionType).HasColumnName("REC_ID");
        }
    }

    public class CodeTableConfiguration : IEntityTypeConfiguration<CODETABLE>
    {
        /// <summary>
        /// The entity is CODETABLE but its table is CODE, which CodeTableRepository queries by
        /// CATEGORY and CODE.
        /// </summary>
        public void Configure(EntityTypeBuilder<CODETABLE> builder) => builder.ToTable("CODE").HasKey(e => e.ID);
    }

    public class EmployeeConfiguration : IEntityTypeConfiguration<Employee>
    {
        public void Configure(EntityTypeBuilder<Employee> builder) => builder.ToTable("EMPLOYEE").HasKey(e => e.EMP_NO);
    }

    public class AddressesConfiguration : IEntityTypeConfiguration<Addresses>
    {
        public void Configure(EntityTypeBuilder<Addresses> builder) => builder.ToTable("ADDRESSES").HasKey(e => e.ID);
    }
}

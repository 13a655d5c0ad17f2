/*
 * Maps the payroll and IRAS tables to EF Core sets and runs raw SQL against them. The options come
 * from the caller; only when they carry no provider does OnConfiguring build a SQL Server
 * connection from the stored connection string and optional token. OnModelCreating drops some
 * properties from mapping and applies one configuration class per entity. It also registers
 * keyless result types that belong to no table, so they can be filled only from raw SQL.
 * GetQueryParameter and fnGetEmployeeViewByPeriod supply that raw SQL.
 */
using Microsoft.Data.SqlClient;
using Microsoft.EntityFrameworkCore;
using Lorrerex.Enterprise.Epayroll.IRAS.Configuration;
using Lorrerex.Enterprise.Epayroll.IRAS.Dtos;
using Lorrerex.Enterprise.Epayroll.IRAS.Entities.Configuration;
using Lorrerex.Enterprise.Epayroll.IRAS.Entities.Model;
using Lorrerex.Enterprise.Epayroll.IRAS.Model;

namespace Lorrerex.Enterprise.Epayroll.IRAS
{
    public class IRASDbcontext : DbContext
    {
        /// <summary>
        /// Access token for the connection built in OnConfiguring; it is applied only when it is
        /// not blank.
        /// </summary>
        private readonly string _token;
        /// <summary>
        /// Read only in OnConfiguring, and only when the injected options have no provider
        /// configured.
        /// </summary>
        private readonly string _connectionString;

        public DbSet<P_HTRX> P_HTRXes { get; set; }

        public DbSet<AllowanceEf> Allowances { get; set; }

        public DbSet<PPARAOTEf> PARAOTEfs { get; set; }

        public DbSet<PPARARDEf> PPARARDEfs { get; set; }

        public DbSet<PPARASFEf> PPARASFEfs { get; set; }

        public DbSet<UserAccesProfiles> userAccessProfiles { get; set; }

        public DbSet<Irrefund> Irrefunds { get; set; }
        public DbSet<Company> Companys { get; set; }
        public DbSet<EmpMerge> EmpMerges { get; set; }
        public DbSet<Appd8b> Appd8bs { get; set; }
        public DbSet<IR8ACODE> IR8ACODEs { get; set; }
        public DbSet<CODETABLE> CodeTables { get; set; }
        public DbSet<Employee> Employees { get; set; }
        public DbSet<EMP_PROS> EmpCareers { get; set; }

        public DbSet<IR8AR> IR8ARs { get; set; }

        public DbSet<IR8AADJ> IR8AADJs { get; set; }
        public DbSet<IRDX8A> IRDX8As { get; set; }

        public DbSet<IR8APARA> IR8APARAs { get; set; }

        public DbSet<IRASApiSetup> IRASApiSetups { get; set; }
        public DbSet<IRASApiDtl> IRASApiDtls { get; set; }

        public DbSet<IRASApi> iRASApis { get; set; }

        public DbSet<IrasApiLog> irasApiLog { get; set; }

        public DbSet<ReportMain> ReportMains { get; set; }
        public DbSet<ReportDetail> ReportDetails { get; set; }
        public DbSet<Addresses> Addresses { get; set; }

        public DbSet<IRAS_NAT_2007> IRAS_NAT_2007s { get; set; }
        /// <summary>
        /// FromSqlRaw replaces {0}, {1}… placeholders in sql with DbParameters built from
        /// parameters. T must be in the model, including the keyless types registered below. The
        /// query runs when it is enumerated, and LINQ added on top wraps the SQL as a subquery.
        /// </summary>
        public virtual IQueryable<T> GetQueryParameter<T>(string sql, params object[] parameters) where T : class => Set<T>().FromSqlRaw(sql, parameters).AsQueryable();

        /// <summary>
        /// Period stays an argument of the FormattableString, so an interpolated-SQL API sends it
        /// as a parameter rather than as text. Rows come only from employees whose pay group has a
        /// PGRP_TRX row for the period. CROSS APPLY picks the latest EMP_PROS row effective on or
        /// before that period's END_DATE. For example, with career rows effective in months 1 and 6
        /// and a period ending in month 3, the month 1 row supplies company, cost centre and
        /// salary. Employees with no such row are dropped.
        /// </summary>
        public FormattableString fnGetEmployeeViewByPeriod(string Period)
        {
            return @$" 
                SELECT E.EMP_NO,E.EMP_NAME,E.PAY_GROUP,E.HIRED_DATE,SURNAME,MIDDLENAME,DOB,SEX,MARITAL_STATUS,RACE_CODE,NATIONAL_CODE,NEW_IC,
                F.COMPANYCODE as COMPANY_CODE,F.COST_CENTRE, F.SECTION,F.CATEGORY,F.DEPARTMENT,F.OCCUPATION,F.NEW_SALARY,PAY_EFFECTIVE_DATE,PROGRESSION_DATE,TERMINATION_DATE,LAST_PAYMENT_DATE,
                E.ADDR1,E.ADDR2,E.ADDR3,E.BANK_AC_NO,E.BATCH_NO,E.BLOOD_TYPE,E.BONUS_FACTOR,E.CATEGORY_CODE,E.CITIZEN_CODE,E.CLASSIFICATION_CODE,E.DAY_WORK_PERWEEK,
                E.DEPARTMENT_CODE,E.DEPENDENT_CHILD,E.EDUCATION_CODE,E.EMP_ALIAS,E.EMP_NATIVE_NAME,
                E.FIRSTNAME,E.FUND_LEVY,E.FWL_TO_PR_DATE,E.HRS_WORK_PERYEAR,E.IC_CHECK_NO,E.IC_COLOR,E.IS_CHG_FUND,E.IS_CP22A_OLD,E.IS_MID_DEDUCT_EPF,
                E.MESSAGE1,E.MESSAGE2,E.MID_MTH_AMT,E.MID_MTH_PERCENT,E.OCCUPATION_CODE,E.OLD_IC,E.PASSPORT_EXPIRE_DATE,E.PASSPORT_ISSUE_DATE,E.PASSPORT_NO,
                E.PASSPORT_VALIDITY,E.PAY_TYPE,E.POSTAL_CODE,E.PR_APPROVE_DATE,E.RELIGION_CODE,E.SECTION_CODE,E.SEX_TITLE
                FROM EMPLOYEE E
                INNER JOIN PGRP_TRX R
                ON R.PAY_GROUP = E.PAY_GROUP AND R.PERIOD={Period}
                CROSS APPLY (SELECT TOP (1) COMPANYCODE,COST_CENTRE,OCCUPATION,SECTION,CATEGORY,DEPARTMENT,NEW_SALARY,PAY_EFFECTIVE_DATE,PROGRESSION_DATE
                FROM EMP_PROS P
                WHERE P.EMP_NO=E.EMP_NO AND P.PAY_EFFECTIVE_DATE<=R.END_DATE 
                ORDER BY P.PAY_EFFECTIVE_DATE DESC) AS F";
        }




        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            // These IR8AR properties are not columns, so EF neither reads nor writes them.
            modelBuilder.Entity<IR8AR>().Ignore(x => x.IdNumber);
            modelBuilder.Entity<IR8AR>().Ignore(x => x.HiredDate);
            modelBuilder.Entity<IR8AR>().Ignore(x => x.Termination_Date);
            // These EMP_PROS properties are ignored by name, so EmpCareers queries leave them out;
            // the raw query above still reads NEW_SALARY straight from the table.
            modelBuilder.Entity<EMP_PROS>(entity =>
            {
                entity.Ignore("NEW_SALARY");
                entity.Ignore("INCREMENT_AMT");
                entity.Ignore("OLD_SALARY");
            });
            modelBuilder.ApplyConfiguration(new AllowanceConfiguration());
            modelBuilder.ApplyConfiguration(new PPARAOTEfConfiguration());
            modelBuilder.ApplyConfiguration(new PPARARDEfConfiguration());
            modelBuilder.ApplyConfiguration(new PPARASFEfConfiguration());
            modelBuilder.ApplyConfiguration(new IR8ACODEConfiguration());
            modelBuilder.ApplyConfiguration(new EmpMergeConfiguration());
            modelBuilder.ApplyConfiguration(new CompanyConfiguration());
            modelBuilder.ApplyConfiguration(new IrrefundConfiguration());
            modelBuilder.ApplyConfiguration(new Appd8bConfiguration());
            modelBuilder.ApplyConfiguration(new CodeTableConfiguration());
            modelBuilder.ApplyConfiguration(new EMP_PROSConfiguration());

            modelBuilder.ApplyConfiguration(new EmployeeConfiguration());

            modelBuilder.ApplyConfiguration(new IRASApiDtConfiguration());
            modelBuilder.ApplyConfiguration(new IrasApiSetupConfiguration());
            modelBuilder.ApplyConfiguration(new IR8ARConfiguration());
            modelBuilder.ApplyConfiguration(new IR8AADJConfiguration());

            modelBuilder.ApplyConfiguration(new IRDX8AConfiguration());

            modelBuilder.ApplyConfiguration(new IR8APARAConfiguration());
            modelBuilder.ApplyConfiguration(new IRASApiConfiguration());
            modelBuilder.ApplyConfiguration(new IrasApiLogConfiguration());
            modelBuilder.ApplyConfiguration(new ReportMainConfiguration());
            modelBuilder.ApplyConfiguration(new ReportDetailConfiguration());
            modelBuilder.ApplyConfiguration(new UserAccessProfileConfiguration());
            // Applying a configuration adds its entity to the model even without a DbSet property;
            // Set<T>() reaches it.
            modelBuilder.ApplyConfiguration(new PayItemConfiguration());
            modelBuilder.ApplyConfiguration(new AddressesConfiguration());
            modelBuilder.ApplyConfiguration(new IrasNat2007Configuration());

            // HasNoKey plus ToView(null) leaves the type mapped to no table or view, so migrations
            // create nothing for it. Rows come only from raw SQL, such as GetQueryParameter, and
            // are never tracked.
            modelBuilder.Entity<EmpData>(entity =>
            {
                entity.HasNoKey();
                entity.ToView(null);
            });


            modelBuilder.Entity<Ir8aAdjustment>(entity =>
            {
                entity.HasNoKey();
                entity.ToView(null);
            });


            modelBuilder.Entity<EmployeeDto>(entity =>
            {
                entity.HasNoKey();
                entity.ToView(null);
            });
        }

        /// <summary>
        /// connectionString and token matter only when options has no provider already set.
        /// </summary>
        public IRASDbcontext(DbContextOptions<IRASDbcontext> options, string connectionString, string token) : base(options)
        {

            _connectionString = connectionString;
            _token = token;
        }

        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        {
            // IsConfigured is true when the options already name a provider, for example
            // UseSqlServer at registration; then the stored connection string and token are not
            // used.
            if (!optionsBuilder.IsConfigured)
            {
                var sqlConn = new SqlConnection(_connectionString);
                if (!string.IsNullOrWhiteSpace(_token))
                {
                    sqlConn.AccessToken = _token;
                }

                optionsBuilder.UseSqlServer(sqlConn, sql =>
                {
                    // Failed commands are retried up to 3 times, with at most 10 seconds between
                    // tries; null keeps the default transient error list. With this retrying
                    // strategy, a transaction the caller opens must run inside the strategy's
                    // Execute, otherwise EF throws.
                    sql.EnableRetryOnFailure(3, TimeSpan.FromSeconds(10), null);
                });
            }
        }



    }
}

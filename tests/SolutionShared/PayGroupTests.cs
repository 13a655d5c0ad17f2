/*
 * Each test gets a fresh SolutionSharedDb with the pay group, week cycle, period detail and log
 * tables, seeded with the two-week cycle ALT and the three-week cycle ODD. PayGroupManager.Insert
 * takes a group and, when it succeeds (Status 1), writes the group and its monthly period rows
 * into PAY_GROUP_DTL, linked through LINK_ID. The tests read the half-month and full-month day
 * counts back with plain queries, and check that a refused insert (Status -1) leaves PAY_GROUP
 * empty.
 */
using System;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Shared2.Entities;
using Lorrerex.Solution.Shared2.Managers;
using Xunit;

namespace Lorrerex.Tests.SolutionShared
{
    /// <summary>
    /// A pay group's year of periods, with the working days of each half month counted from the
    /// group's cycle of weeks (PAY_GROUP_WEEK: F full day, H half day, O off).
    /// </summary>
    [Collection(SolutionSharedDb.Collection)]
    public class PayGroupTests : IDisposable
    {
        /// <summary>
        /// ALT alternates a week with a half-day Saturday and a week with Saturday off. ODD's three
        /// identical weeks make a cycle the manager refuses.
        /// </summary>
        readonly SolutionSharedDb db = new SolutionSharedDb(
            "CREATE TABLE PAY_GROUP (ID INTEGER PRIMARY KEY, CODE TEXT, WEEK_CODE TEXT, YEAR INTEGER, START_DATE DATETIME)",
            "CREATE TABLE PAY_GROUP_WEEK (ID INTEGER PRIMARY KEY, COM_ID TEXT, CODE TEXT, SORT_NO INTEGER, MON TEXT, TUE TEXT, WED TEXT, THU TEXT, FRI TEXT, SAT TEXT, SUN TEXT)",
            "CREATE TABLE PAY_GROUP_DTL (ID INTEGER PRIMARY KEY, LINK_ID INTEGER, COM_ID TEXT, CODE TEXT, PERIOD TEXT, START_DATE DATETIME, MID_DATE DATETIME, END_DATE DATETIME, MID_DAYS REAL, END_DAYS REAL, FULL_DAYS REAL)",
            "CREATE TABLE LOG_RECORD (ID INTEGER PRIMARY KEY, RECORD_ID INTEGER, MODULE TEXT, USER_ID TEXT, EMP_NO TEXT, ROLE TEXT, LOCATION TEXT, ACTION TEXT, IP TEXT, TABLE_NAME TEXT, DATE DATETIME, TIME TEXT, KEY1 TEXT, KEY2 TEXT, KEY3 TEXT)",
            "CREATE TABLE LOG_RECORD_DTL (ID INTEGER PRIMARY KEY, LINK_ID INTEGER, FIELD TEXT, NAME TEXT, OLD_VALUE TEXT, NEW_VALUE TEXT)",
            "INSERT INTO PAY_GROUP_WEEK (COM_ID, CODE, SORT_NO, MON, TUE, WED, THU, FRI, SAT, SUN) VALUES ('ACME', 'ALT', 1, 'F', 'F', 'F', 'F', 'F', 'H', 'O'), ('ACME', 'ALT', 2, 'F', 'F', 'F', 'F', 'F', 'O', 'O')",
            "INSERT INTO PAY_GROUP_WEEK (COM_ID, CODE, SORT_NO, MON, TUE, WED, THU, FRI, SAT, SUN) VALUES ('ACME', 'ODD', 1, 'F', 'F', 'F', 'F', 'F', 'O', 'O'), ('ACME', 'ODD', 2, 'F', 'F', 'F', 'F', 'F', 'O', 'O'), ('ACME', 'ODD', 3, 'F', 'F', 'F', 'F', 'F', 'O', 'O')");

        public void Dispose() { db.Dispose(); }

        static PayGroupEntity Group(string weekCode)
        {
            // Group PG1 for 2024, starting on Monday 1 January, with the given week cycle.
            return new PayGroupEntity { Code = "PG1", WeekCode = weekCode, Year = 2024, StartDate = new DateTime(2024, 1, 1) };
        }

        [Fact]
        public void AYearOfPeriodsCountsTheWorkingDaysOfAlternateWeeks()
        {
            var manager = new PayGroupManager(new CredentialToken { Company = SolutionSharedDb.Company, LoginId = "ADMIN" });
            var result = manager.Insert(Group("ALT"));
            Assert.Equal(1, result.Status);

            // One period for each month of 2024, all linked to the new group's ID.
            Assert.Equal(12L, db.Scalar("SELECT COUNT(*) FROM PAY_GROUP_DTL WHERE LINK_ID = (SELECT ID FROM PAY_GROUP WHERE CODE = 'PG1')"));
            // 1-15 January: 11 weekdays and the half Saturday of the first week; 16-31: 12 weekdays
            // and the half Saturday of the cycle counted again from the 16th.
            Assert.Equal(11.5, Convert.ToDouble(db.Scalar("SELECT MID_DAYS FROM PAY_GROUP_DTL WHERE PERIOD = '202401'")));
            Assert.Equal(12.5, Convert.ToDouble(db.Scalar("SELECT END_DAYS FROM PAY_GROUP_DTL WHERE PERIOD = '202401'")));
            // The full month is the sum of its halves: 11.5 + 12.5 = 24.
            Assert.Equal(24.0, Convert.ToDouble(db.Scalar("SELECT FULL_DAYS FROM PAY_GROUP_DTL WHERE PERIOD = '202401'")));
        }

        [Fact]
        public void ACycleOfThreeWeeksOrAMissingYearIsRefused()
        {
            var manager = new PayGroupManager(new CredentialToken { Company = SolutionSharedDb.Company, LoginId = "ADMIN" });
            // ODD's cycle has three weeks and is refused.
            Assert.Equal(-1, manager.Insert(Group("ODD")).Status);
            var noYear = Group("ALT");
            // Year is nullable, and a group without one is refused too.
            noYear.Year = null;
            Assert.Equal(-1, manager.Insert(noYear).Status);
            // Neither refused insert may leave a PAY_GROUP row.
            Assert.Equal(0L, db.Scalar("SELECT COUNT(*) FROM PAY_GROUP"));
        }
    }
}

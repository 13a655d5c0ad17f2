/*
 * Tests shift setup against the shipped schema. One test adds a break to WG1's D shift, copies the
 * shift to WG2, shift N, Mon, and reads both copied rows back with SQL. The other gives that shift
 * a round profile with one OT band and loads it through ShiftManager.
 */
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.TimeSheet.Handlers;
using Lorrerex.Tests.SolutionShared;
using Xunit;

namespace Lorrerex.Tests.TimeSheet
{
    /// <summary>
    /// Shift Setup's Save As (047 BaseShiftCopy): a shift is copied with its breaks to another work group, shift
    /// and day (045 ShiftHandler.CopyShift), on the shipped schema (host/Solution.sql).
    /// </summary>
    [Collection(SolutionSharedDb.Collection)]
    public class ShiftCopyTests
    {
        [Fact]
        public void AShiftIsCopiedWithItsBreaks()
        {
            using (var db = SolutionSharedDb.Shipped())
            {
                // The break is added first, so the copy has a break to carry; the shift row itself
                // comes from the shipped data.
                db.Run("INSERT INTO BRIRENEX_SHIFT_BREAK (WORKGROUP, SHIFT, CATEGORY, TIMEIN, TIMEOUT, BREAK_MIN) VALUES ('WG1', 'D', 'Normal', '12:00:00', '13:00:00', 60)");
                var handler = new ShiftHandler(new CredentialToken { Company = SolutionSharedDb.Company, LoginId = "ADMIN" });

                // Any return above -1 is treated as success.
                Assert.True(handler.CopyShift("WG1", "D", "", "WG2", "N", "Mon") > -1);

                // Concatenating the columns checks the copied description, times and hours in one
                // comparison.
                Assert.Equal("Day|08:00:00|17:00:00|8.0", db.Scalar("SELECT SHIFT_DESC || '|' || TIMEIN || '|' || TIMEOUT || '|' || SHIFT_HRS FROM BRIRENEX_SHIFT WHERE WORKGROUP = 'WG2' AND SHIFT = 'N' AND WDAY = 'Mon'").ToString());
                Assert.Equal("Normal|12:00:00|13:00:00", db.Scalar("SELECT CATEGORY || '|' || TIMEIN || '|' || TIMEOUT FROM BRIRENEX_SHIFT_BREAK WHERE WORKGROUP = 'WG2' AND SHIFT = 'N' AND WDAY = 'Mon'").ToString());
            }
        }

        [Fact]
        public void AShiftIsLoadedWithTheOvertimeRoundingOfItsRoundProfile()
        {
            using (var db = SolutionSharedDb.Shipped())
            {
                // P1 gets a single OT band from 0 to 1 that rounds to 0.5 hours, so the loaded
                // shift must hold exactly one OT round of 0.5.
                db.Run("UPDATE BRIRENEX_SHIFT SET RND_PROFILE = 'P1' WHERE WORKGROUP = 'WG1' AND SHIFT = 'D'",
                    "INSERT INTO BRIRENEX_SHIFT_RND (PROFILE, CATEGORY, [FROM], [TO], RND_HRS, SORT_NO) VALUES ('P1', 'OT', 0, 1, 0.5, 1)");

                var shift = new Lorrerex.Solution.TimeSheet.Managers.ShiftManager(new CredentialToken { Company = SolutionSharedDb.Company, LoginId = "ADMIN" }).GetEntity("WG1", "D", "");

                Assert.Equal(0.5, Assert.Single(shift.OtRounds).RoundHrs);
            }
        }
    }
}

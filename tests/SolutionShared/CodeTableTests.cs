/*
 * Each test gets a fresh SolutionSharedDb holding only the CODE table, which a CodeHandler signed
 * in as ADMIN writes to and reads from. Insert returns 1 for a new row, and -1 with ErrMsg set
 * when the category and code pair already exists.
 */
using System;
using System.Linq;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Tokens;
using Xunit;

namespace Lorrerex.Tests.SolutionShared
{
    /// <summary>
    /// The code table (CODE): codes of a category, kept unique within their category.
    /// </summary>
    [Collection(SolutionSharedDb.Collection)]
    public class CodeTableTests : IDisposable
    {
        readonly SolutionSharedDb db = new SolutionSharedDb(
            "CREATE TABLE CODE (ID INTEGER PRIMARY KEY, CATEGORY TEXT, CODE TEXT, [DESC] TEXT, CATEGORY_CODE TEXT, COMPANY_CODE TEXT, ACTIVE TEXT)");

        public void Dispose() { db.Dispose(); }

        [Fact]
        public void CodesAreLookedUpByCategoryAndASecondOneIsRefused()
        {
            var handler = new CodeHandler(new CredentialToken { Company = SolutionSharedDb.Company, LoginId = "ADMIN" });
            Assert.Equal(1, handler.Insert(new CodeEntity { Category = "DEP", Code = "HR", Description = "Human Resource" }));
            Assert.Equal(1, handler.Insert(new CodeEntity { Category = "DEP", Code = "IT", Description = "Information Technology" }));
            // HR again but under SEC is accepted, since uniqueness is checked within a category.
            Assert.Equal(1, handler.Insert(new CodeEntity { Category = "SEC", Code = "HR", Description = "Hiring" }));

            Assert.Equal(-1, handler.Insert(new CodeEntity { Category = "DEP", Code = "HR", Description = "Again" }));
            Assert.Equal("Same record exists.", handler.ErrMsg);

            // Sorted here so the check does not depend on the handler's order; only the DEP codes
            // come back.
            Assert.Equal(new[] { "HR", "IT" }, handler.GetDepartments().Select(c => c.Code).OrderBy(c => c));
            // Code first, then category: this picks the SEC HR row, not the DEP one.
            var hr = handler.Get("HR", "SEC");
            Assert.Equal(1, hr.Rows.Count);
            Assert.Equal("Hiring", hr.Rows[0]["DESC"]);
        }
    }
}

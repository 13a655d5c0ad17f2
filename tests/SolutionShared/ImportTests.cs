/*
 * Feeds ImportDataManager.ImportExcelData a DataTable shaped like parsed CSV lines, with columns
 * named "0", "1" and "2", together with the WorkGroup.xml layout from the time sheet project's
 * templates. The first column is the CODE category, the second the code and the third its
 * description. Each test runs on the shipped shared database and reads the CODE table back to see
 * what was written. The boolean Item1 of the result reports success, and the ref message carries
 * the error text.
 */
using System.Collections.Generic;
using System.Data;
using System.IO;
using Lorrerex.Solution.Web.Service.Managers;
using Xunit;

namespace Lorrerex.Tests.SolutionShared
{
    /// <summary>
    /// 049 Import's .csv branch hands the file's lines (columns "0", "1", … as its reader names them) to 051's
    /// ImportDataManager with the layout the import row names: TimeSheet's shipped work-group layout.
    /// </summary>
    [Collection(SolutionSharedDb.Collection)]
    public class ImportTests
    {
        [Fact]
        public void TheWorkGroupLayoutImportsTwoCsvRows()
        {
            using (var db = SolutionSharedDb.Shipped())
            {
                // Climbs from the working directory to the folder holding host/Solution.sql, the
                // root that the layout path is built from.
                var dir = Directory.GetCurrentDirectory();
                while (!File.Exists(Path.Combine(dir, "host", "Solution.sql"))) dir = Path.GetDirectoryName(dir);
                var csv = new DataTable();
                foreach (var c in new[] { "0", "1", "2" }) csv.Columns.Add(c);
                csv.Rows.Add("WGP", "WG2", "Warehouse");
                csv.Rows.Add("WGP", "WG3", "Night shift");
                string message = "";

                // The arguments are the data, the layout path, the company, the user, the IP, an
                // empty list, and the message by reference.
                var result = new ImportDataManager().ImportExcelData(csv, Path.Combine(dir, "046_LorrerexSolutionTimeSheetWeb", "src", "Template", "Import", "xml", "WorkGroup.xml"),
                    SolutionSharedDb.Company, "ADMIN", "127.0.0.1", new List<string>(), ref message);

                Assert.True(result.Item1, message);
                Assert.Equal("Night shift", db.Scalar("select [DESC] from CODE where CATEGORY = 'WGP' and CODE = 'WG3'").ToString().Trim());
                // The count is 3 rather than 2 because the shipped data already holds one WGP code
                // besides the two imported.
                Assert.Equal(3L, db.Scalar("select count(*) from CODE where CATEGORY = 'WGP'"));
            }
        }

        [Fact]
        public void AFirstRowOfAnotherCategoryRefusesTheImport()
        {
            using (var db = SolutionSharedDb.Shipped())
            {
                var csv = WorkGroups(new[] { "WGX", "WG2", "Warehouse" }, new[] { "WGP", "WG3", "Night shift" });
                string message = "";

                // The first row's category WGX does not match the layout's WGP, so the whole
                // import is refused with "Incorrect excel data.". Neither code is written, not
                // even the matching second row.
                var result = new ImportDataManager().ImportExcelData(csv, WorkGroupLayout(), SolutionSharedDb.Company, "ADMIN", "127.0.0.1", new List<string>(), ref message);

                Assert.False(result.Item1);
                Assert.Equal("Incorrect excel data.", message);
                Assert.Equal(0L, db.Scalar("select count(*) from CODE where CODE in ('WG2', 'WG3')"));
            }
        }

        [Fact]
        public void AFirstRowOutsideTheValidListIsNotImported()
        {
            using (var db = SolutionSharedDb.Shipped())
            {
                var csv = WorkGroups(new[] { "WGP", "WG2", "Warehouse" }, new[] { "WGP", "WG3", "Night shift" });
                var valid = new DataTable();
                valid.Columns.Add("EMP_NO");
                valid.Rows.Add("WG3");
                string message = "";

                // ValidEmployees lists the identifiers allowed through. With Identifier CODE and
                // only WG3 listed, WG2 is skipped while the import still reports success.
                var result = new ImportDataManager { QueryCode = "WG", Identifier = "CODE", ValidEmployees = valid }
                    .ImportExcelData(csv, WorkGroupLayout(), SolutionSharedDb.Company, "ADMIN", "127.0.0.1", new List<string>(), ref message);

                Assert.True(result.Item1, message);
                Assert.Equal(0L, db.Scalar("select count(*) from CODE where CATEGORY = 'WGP' and CODE = 'WG2'"));
                Assert.Equal(1L, db.Scalar("select count(*) from CODE where CATEGORY = 'WGP' and CODE = 'WG3'"));
            }
        }

        [Fact]
        public void AnAdditionalTaskIsRunOnlyFromTheProjectsOwnTypes()
        {
            using (SolutionSharedDb.Shipped())
            {
                string message = "";

                // This overload also names an assembly, a type, a method and arguments for an
                // extra task. Naming System.WeakReference from mscorlib, which is outside the
                // project's own types, must make the import fail.
                var result = new ImportDataManager().ImportExcelData(WorkGroups(new[] { "WGP", "WG2", "Warehouse" }), WorkGroupLayout(), SolutionSharedDb.Company, "ADMIN", "127.0.0.1",
                    new List<string>(), "mscorlib", "System.WeakReference", "get_IsAlive", new object[0], ref message);

                Assert.False(result.Item1);
            }
        }

        /// <summary>
        /// Each string array becomes one row across the three numbered columns.
        /// </summary>
        private static DataTable WorkGroups(params string[][] lines)
        {
            var csv = new DataTable();
            foreach (var c in new[] { "0", "1", "2" }) csv.Columns.Add(c);
            foreach (var line in lines) csv.Rows.Add(line);
            return csv;
        }

        private static string WorkGroupLayout()
        {
            // The same root search as in the first test, returning the work-group layout path
            // under that root.
            var dir = Directory.GetCurrentDirectory();
            while (!File.Exists(Path.Combine(dir, "host", "Solution.sql"))) dir = Path.GetDirectoryName(dir);
            return Path.Combine(dir, "046_LorrerexSolutionTimeSheetWeb", "src", "Template", "Import", "xml", "WorkGroup.xml");
        }
    }
}

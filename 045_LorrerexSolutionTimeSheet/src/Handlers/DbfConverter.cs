/*
 * Exports one table file to a comma-separated text file. It opens the file's folder as a data
 * source through AdsLite and reads every row of the table named after the file. It then writes one
 * line per row to a new .txt named from the current time in the destination folder and returns
 * that path.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using Lorrerex.Data.Helpers;
using Lorrerex.Misc;
using Lorrerex.Solution.Shared;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Language;
using Lorrerex.Solution.TimeSheet.Entities;
using Lorrerex.Solution.TimeSheet.Params;
using Lorrerex.Solution.TimeSheet.Adapters;


namespace Lorrerex.Solution.TimeSheet.Handlers
{
    public class DbfConverter
    {
        /// <summary>
        /// Convert to .txt
        /// </summary>
        public static string ConvertDbfToText(string dbfFile, string destDirectory, string serverType = "local")
        {
            var srcDirectory = Directory.GetParent(dbfFile).FullName;
            var dbfName = Path.GetFileNameWithoutExtension(dbfFile);
            // The name is built from the current time. Because the writer below opens in append
            // mode, an existing file of that name is extended rather than replaced.
            var fileName = destDirectory.TrimEnd(Path.DirectorySeparatorChar) + @"\" + DateTime.Now.ToString("yyyyMMddHHmmsshhh") + ".txt";

            var db = new AdsLite
            {
                ConnectionString = string.Format("data source={0};tabletype=vfp;servertype={1};", srcDirectory, serverType) 
            };
            // The connection is closed right after the read, and dt holds all rows in memory while
            // the text is written.
            db.OpenConnection();
            DataTable dt = db.OpenTable("select * from " + dbfName);
            db.CloseConnection();

            StreamWriter file = new StreamWriter(fileName, true);
            // Each value is turned into a string, trimmed and joined with commas. DBNull yields an
            // empty string, so a null column shows as nothing between two commas.
            foreach (string transaction in from object dr in dt.Rows
                                           select string.Join(",", ((DataRow)dr).ItemArray.Select(o => Convert.ToString(o)).ToArray().Select((string t) => t.Trim()).ToArray<string>()) into t
                                           select t
                     )
            {
                file.WriteLine(transaction);
            }
            file.Close();

            return fileName;
        }
    }
}

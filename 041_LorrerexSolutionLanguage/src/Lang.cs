/*
 * Static entry point for localization. Resource lookups go through a LanguageManager that
 * LanguageFactory caches per language, chosen by the language cookie. The page-file methods read
 * and write per-page XML tables under the language folder. GetPath maps a full page name to
 * language\project\page.xml, Read loads that file's first table, and Save and Delete edit rows and
 * write the file back. The cookie value is checked before it is used as a language name in file
 * paths.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Web;
using System.Web.UI;
using System.IO;

namespace Lorrerex.Solution.Language
{
    public class Lang
    {
        /// <summary>
        /// Get SupportedLanguages
        /// </summary>
        public static Dictionary<string, string> SupportedLanguages()
        {
            // Each call builds a new factory, but the manager itself comes from the application
            // cache, keyed by the caller's cookie language.
            LanguageFactory factory = new LanguageFactory();
            return factory.Manager.GetSupportLanguages();
        }
        /// <summary>
        /// Get SupportedProject By Language
        /// </summary>
        public static Dictionary<string, string> SupportedProjects2(string language)
        {
            LanguageFactory factory = new LanguageFactory();
            return factory.Manager.GetSupportProjects2(language);
        }

        /// <summary>
        /// Get ProjectPages By Language and Project
        /// </summary>
        public static Dictionary<string, string> GetProjectPages(string language, string project)
        {
            LanguageFactory factory = new LanguageFactory();
            return factory.Manager.GetProjectPages(language, project);
        }
        /// <summary>
        /// Get String in Current Language by Id
        /// </summary>
        public static string GetString(string resouceID)
        {
            var factory = new LanguageFactory();
            return factory.Manager.LanguageResource.Eval(resouceID);
        }
        /// <summary>
        /// If resouceID not exist load defaultString
        /// </summary>
        public static string LoadString(string resouceID, string defaultString)
        {
            LanguageFactory factory = new LanguageFactory();
            return factory.Manager.LanguageResource.Eval(resouceID, defaultString);
        }
        /// <summary>
        /// LoadString
        /// </summary>
        public static string LoadString(Page page, string controlID)
        {
            LanguageFactory factory = new LanguageFactory();
            // page.Page.ToString() gives the compiled type name, e.g. "ASP.hr_p1_aspx", which
            // PeelPageName turns into the page key "hr_p1" for the control lookup.
            return factory.Manager.LanguageResource.EvalByControlID(PageHelper.PeelPageName(page.Page.ToString()), controlID);
        }
        /// <summary>
        /// Get CurrentLanguage From Cookies
        /// </summary>
        public static string CurrentLanguage
        {
            get
            {
                // The value ends up in file paths, so an absent cookie or one that fails
                // IsValidLanguageName falls back to Resources.DefaultLanguage.
                HttpCookie cookie = HttpContext.Current.Request.Cookies[Resources.LanguageCookieName];
                if (cookie == null || !IsValidLanguageName(cookie.Value))
                    return Resources.DefaultLanguage;
                else
                    return cookie.Value.ToString();
            }
            set
            {
                // Expiring at DateTime.MaxValue keeps the choice across browser sessions.
                HttpCookie cookie = new HttpCookie(Resources.LanguageCookieName, value);
                cookie.Expires = DateTime.MaxValue;
                HttpContext.Current.Response.Cookies.Add(cookie);
            }
        }
        /// <summary>
        /// LoadLanguage LanguageRes DataSet
        /// </summary>
        public static DataSet LoadLanguage(string language)
        {
            // IsLanguageExist tests the file of the cookie language, not the language argument.
            if (!IsLanguageExist()) return null;
            // A manager of its own: the cached one serves the cookie language to every user.
            return new LanguageManager().LoadLanguage2(language);
        }
        /// <summary>
        /// LoadLanguage LanguageRes DataSet
        /// </summary>
        public static DataSet GetDSLanguage(string language)
        {
            if (!IsLanguageExist()) return null;
            return new LanguageFactory().Manager.GetDSLanguage(language);
        }

        /// <summary>
        /// Get LanguageFile Path By language and projectName and filename
        /// </summary>
        public static string GetPath(string language, string project, string filename)
        {
            // Example: ("En", "hr", "p1") gives LanguagePath + "\En\hr\p1.xml".
            string path = Resources.LanguagePath + "\\" + language + "\\" + project + "\\" + filename + ".xml";
            return path;
        }
        /// <summary>
        /// Get LanguageFile Path By language and fullpagename
        /// </summary>
        public static string GetPath(string language, string fullpagename)
        {
            // The match is case-sensitive, so a name without this exact lowercase text maps to
            // null.
            if (fullpagename.IndexOf("lorrerex.solution") == -1) return null;
            // Example: "lorrerex.solution.hr.admin.p1" gives project "hr" and page "p1"; middle
            // segments are dropped.
            var strs = fullpagename.Replace("lorrerex.solution.", "").Split('.');
            string project = strs[0];
            string pagename = strs[strs.Length - 1];
            return GetPath(language, project, pagename);
        }
        /// <summary>
        /// Read Pagelanguage by language and fullpagename
        /// </summary>
        public static DataTable Read(string language, string fullpagename)
        {
            // A null path (a page outside lorrerex.solution) or a missing file fails File.Exists,
            // so the DataSet stays empty and null is returned.
            var path = GetPath(language, fullpagename);
            DataSet ds = new DataSet();
            if (File.Exists(path))
                ds.ReadXml(path);
            if (ds.Tables.Count == 0) return null;
            return ds.Tables[0];
        }
        /// <summary>
        /// Save Pagelanguage by language and fullpagename
        /// </summary>
        public static bool Save(string language, string fullpagename, Dictionary<string, string> entity)
        {
            var path = GetPath(language, fullpagename);
            DataTable dt = Read(language, fullpagename);
            DataTable entitytb = DataSetHelper.DictionaryToTable(entity);
            return true;
        }
        /// <summary>
        /// Delete RowItem by language fullpagename and rowID
        /// </summary>
        public static void Delete(string language, string fullpagename, string id)
        {
            var path = GetPath(language, fullpagename);
            DataTable dt = Read(language, fullpagename);
            if (dt == null) return;
            //remove
            foreach (DataRow row in dt.Rows)
            {
                // IDs are compared as text, so "01" does not match "1", and only the first
                // matching row is removed.
                if (row["ID"].ToString() == id)
                {
                    row.Delete();
                    break;
                }
            }
            // Row.Delete only marks the row; WriteXml writes current rows, so the marked row is
            // left out of the file.
            dt.WriteXml(path);
        }
        /// <summary>
        /// Save 
        /// </summary>
        public static bool Save(string language, string fullpagename, DataTable table)
        {
            var path = GetPath(language, fullpagename);
            DataTable dt = Read(language, fullpagename);
            DataSet ds = new DataSet();

            // With no existing file the incoming table is saved as it is; it must not already
            // belong to another DataSet, because Tables.Add rejects that.
            if (dt == null)
                ds.Tables.Add(table);
            else
            {
                // Older files may lack GRIDID; adding the column fills existing rows with the ""
                // default.
                DataColumn dtCol = new DataColumn("GRIDID");
                dtCol.DefaultValue = "";
                if (!dt.Columns.Contains("GRIDID"))
                    dt.Columns.Add(dtCol);

                //merge data in a hardway.
                foreach (DataRow row in dt.Rows)
                {
                    // Null GRIDIDs must become "" before the primary key is set below, because key
                    // columns cannot hold nulls.
                    if (row["GRIDID"] == System.DBNull.Value) row["GRIDID"] = "";
                }
                foreach (DataRow row in table.Rows)
                {
                    // The incoming table must have a GRIDID column, or this indexer throws.
                    if (row["GRIDID"] == System.DBNull.Value) row["GRIDID"] = "";
                }

                // dt came from Read, so its DataSet holds the file's content, and writing ds
                // writes the merged result back.
                ds = dt.DataSet;
                // Rows are identified by KEY plus GRIDID, and duplicate pairs in the file make
                // this assignment throw. Merge with preserveChanges false overwrites a row with
                // the same pair and appends the rest; incoming columns that dt lacks are ignored.
                dt.PrimaryKey = new DataColumn[] { dt.Columns["KEY"], dt.Columns["GRIDID"] };
                dt.Merge(table, false, MissingSchemaAction.Ignore);
            }

            //merge end

            int[] allInts = Enumerable.Range(0, 1000).ToArray();
            // map & generate id 
            foreach (DataRow item in ds.Tables[0].Rows)
            {
                // Each row with an empty id gets the smallest unused number from 0 to 999. The ID
                // list is rebuilt for each such row, so numbers handed out earlier in the loop
                // count as taken. Example: IDs "0", "1", "3" and two blank rows give 2, then 4. If
                // all 1000 are taken, the id stays blank.
                if (item["id"].ToString() == "")
                {
                    string[] ids = ds.Tables[0].AsEnumerable().Select(r => Convert.ToString(r["ID"])).ToArray();
                    foreach (var s in allInts)
                    {
                        if (!ids.Contains(s.ToString()))
                        {
                            item["id"] = s;
                            break;
                        }
                    }
                }
            }
            // The language and project folders are created if missing, before the file is written.
            string folderPath = Path.GetDirectoryName(path);
            Directory.CreateDirectory(folderPath);
            ds.WriteXml(path);
            return true;
        }

        #region Helper url
        private static bool IsValidLanguageName(string name)
        {
            // The cookie value becomes a path segment, so null, names with characters invalid in
            // file names, and "." or ".." are rejected.
            return name != null && name.IndexOfAny(Path.GetInvalidFileNameChars()) < 0 && name != "." && name != "..";
        }
        public static string LanguagePath(string language)
        {
            return Resources.GetLanguageFilePath(language);
        }
        public static bool IsLanguageExist()
        {
            // True when the XML file for the cookie language exists in the language folder.
            return File.Exists(LanguagePath(CurrentLanguage));
        }

        public static void LanguageChanged(string language)
        {
            // Rebuilds the cached manager for that language only if one is already cached;
            // otherwise the next Manager access builds it.
            LanguageFactory factory = new LanguageFactory();
            factory.FireRefreshManagerEvent(language);
        }
        #endregion
    }
}

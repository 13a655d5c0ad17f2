/*
 * Static front door for the localization layer. Most lookups create a LanguageFactory and use the
 * LanguageManager it caches for the cookie-selected language, so their results depend on the
 * current HTTP request. The language name from the cookie is checked before it is used to build
 * file paths. The editing methods work directly on the per-page XML files under
 * Language\{language}\{project}\{page}.xml: Read loads one file, while Save merges rows into it
 * and Delete removes one row, each rewriting the file. A cached manager keeps the texts it loaded,
 * and LanguageChanged replaces it with a freshly loaded one.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;

namespace Lorrerex.Solution.Language.Utils
{
    public class Lang
    {
        public Lang()
        {
        }

        public static Dictionary<string, string> SupportedLanguages()
        {

            return new LanguageFactory().Manager.GetSupportLanguages();
        }

        public static Dictionary<string, string> SupportedProjects2(string language)
        {
            return new LanguageFactory().Manager.GetSupportProjects2(language);
        }

        public static Dictionary<string, string> GetProjectPages(string language,string project)
        {
            return new LanguageFactory().Manager.GetProjectPages(language, project);
        }
        
        public static string GetString(string resouceID)
        {
            
            // Looks only in the shared "share_default" entity and returns an empty string when the
            // ID is not there.
            return new LanguageFactory().Manager.Language.Eval(resouceID);
        }

        public static string LoadString(string resouceID, string defaultString)
        {
            // Same shared lookup, but an unknown ID, or a language with no shared entries, yields
            // defaultString.
            return new LanguageFactory().Manager.Language.Eval(resouceID,defaultString); 
            
        }

        public static string LoadString(System.Web.UI.Page page,string controlID)
        { 
            // The page's type name is peeled to the entity key: for example,
            // "ASP.hr_employee_aspx" becomes "hr_employee", matching the project_page keys built
            // by LanguageManager.LoadLanguage2.
            return new LanguageFactory().Manager.Language.EvalByControlID(PageHelper.PeelPageName(page.Page.ToString()), controlID);
         
        }
        
        public static string CurrentLanguage
        {
            get
            {
                // A missing cookie, or a value that fails IsLanguageName, falls back to
                // DefaultLanguage; the check matters because the value is later joined into file
                // and folder paths.
                HttpCookie cookie = System.Web.HttpContext.Current.Request.Cookies[LanguageConfig.LanguageCookieName];
                if (cookie == null) { return LanguageConfig.DefaultLanguage; }
               
                string language = cookie.Value.ToString();
                if (!IsLanguageName(language)) { return LanguageConfig.DefaultLanguage; }

                return language;
            }
            set 
            {
                HttpCookie cookie=new HttpCookie(LanguageConfig.LanguageCookieName,value);
                // DateTime.MaxValue makes the choice a persistent cookie that in practice never
                // expires.
                cookie.Expires = DateTime.MaxValue;
                System.Web.HttpContext.Current.Response.Cookies.Add(cookie);
            }
        }


        public static DataSet LoadLanguage(string language)
        {
            // Returns null unless the single file Language\{CurrentLanguage}.xml for the cookie
            // language exists, whichever language is passed.
            if (!IsLanguageExist()) { return null; }

            // A manager of its own: the cached one serves the cookie language to every user.
            return new LanguageManager().LoadLanguage2(language);
        }

        public static DataSet GetDSLanguage(string language)
        {
            if (!IsLanguageExist()) { return null; }

            // The cached manager serves only as a loader here; GetLanguage reads the given
            // language straight from disk.
            return new LanguageFactory().Manager.GetLanguage(language);
        }

        public static string GetPath(string language, string project, string filename)
        {
            // Example: ("En", "hr", "employee") gives "{LanguagePath}\En\hr\employee.xml".
            string path = LanguageConfig.LanguagePath+"\\"+language+"\\"+ project + "\\" + filename + ".xml";
            return path;
        }

        /// <summary>
        /// Example: "lorrerex.solution.hr.employee" gives project "hr" and file "employee", and any
        /// middle segments are dropped. Names without the lowercase prefix return null.
        /// </summary>
        public static string GetPath(string language, string fullpagename)
        {
            if (fullpagename.IndexOf("lorrerex.solution") == -1) { return null; }
            string[] page = fullpagename.Replace("lorrerex.solution.", "").Split('.');
            string project = page[0];
            string filename = page[page.Length - 1];
            return GetPath(language, project, filename);

        }

        public static DataTable Read(string language, string fullpagename) 
        {
            // A null path, from a page name without the prefix, fails File.Exists and leaves the
            // DataSet empty, so null is returned; otherwise only the first table of the file is
            // used.
            string path = GetPath(language, fullpagename);
            DataSet ds = new DataSet();
            if (File.Exists(path))
                ds.ReadXml(path);
            if (ds.Tables.Count == 0) { return null; }
            return ds.Tables[0];
        }

        public static bool Save(string language, string fullpagename,Dictionary<string,string> entity)
        {
            string path = GetPath(language, fullpagename);
            DataTable original =Read(language, fullpagename);
            DataTable added =DataSetHelper.DictionaryToTable(entity);
            
            return true;
        }

        public static void Delete(string language, string fullpagename,string id)
        {
            string path = GetPath(language, fullpagename);
            DataTable original = Read(language, fullpagename);
            // A missing or empty file leaves nothing to delete; otherwise only the first row whose
            // ID matches is deleted, and the whole table is then written back to the same path.
            if (original == null) { return; }
            foreach (DataRow dr in original.Rows)
            {
                if (dr["ID"].ToString() == id)
                {
                    dr.Delete();
                    break;
                }
            }

            original.WriteXml(path);
        }
        
        /// <summary>
        /// Merges the rows of table into the page file, gives an ID to each row that lacks one, and
        /// writes the result, creating the folder if needed. Every row of table is read through a
        /// GRIDID column, so table must have one.
        /// </summary>
        public static bool Save(string language, string fullpagename, DataTable table)
        {
            string path = GetPath(language, fullpagename);
            DataTable original = Read(language, fullpagename);
            DataSet ds = new DataSet();


            // With no existing file, the incoming table is written as it is; Tables.Add throws if
            // that table already belongs to another DataSet.
            if (original == null)
                ds.Tables.Add(table);
            else
            {
                // Add hidden column GRIDID
                DataColumn dc = new DataColumn("GRIDID");
                dc.DefaultValue = "";
                if(original.Columns.Contains("GRIDID") == false) 
                    original.Columns.Add(dc);

                foreach (DataRow drOriginal in original.Rows)
                {
                    // Nulls become "" on both sides because GRIDID is part of the primary key set
                    // below, which rejects nulls, and matching rows need equal values.
                    if (drOriginal["GRIDID"] == System.DBNull.Value)
                        drOriginal["GRIDID"] = "";
                }
                
                foreach (DataRow dr in table.Rows)
                {
                    if (dr["GRIDID"] == System.DBNull.Value) 
                        dr["GRIDID"] = "";
                }
                
                
                
                ds = original.DataSet;
                // Rows are matched on KEY plus GRIDID, and duplicate pairs already in the file
                // make this assignment throw. An incoming row with the same pair overwrites the
                // stored one and the rest are appended. Passing false for preserveChanges lets
                // incoming values win, and MissingSchemaAction.Ignore drops incoming columns the
                // file lacks.
                original.PrimaryKey = new DataColumn[] { original.Columns["KEY"], original.Columns["GRIDID"] };
                original.Merge(table, false, MissingSchemaAction.Ignore);
            }
            // Each row with an empty id takes the smallest number in 0..999 not used by any row,
            // recomputed for each row. For example, with IDs 0, 1 and 3 taken, the first new row
            // gets 2 and the next gets 4. If all 1000 numbers are taken, the id stays empty.
            int[] intArr = Enumerable.Range(0, 1000).ToArray();
            foreach (DataRow dr in ds.Tables[0].Rows)
            {
                if (dr["id"].ToString() == "")
                {
                    string[] intUsed = ds.Tables[0].AsEnumerable().Select(r => Convert.ToString(r["ID"])).ToArray();

                    foreach (int nid in intArr)
                    {
                        if (!intUsed.Contains(nid.ToString()))
                        {
                            dr["id"] = nid;
                            break;
                        }
                    }
                }
            }
            

            string svPath = Path.GetDirectoryName(path);
            // Creating the project folder lets the first save of a new page or project write its
            // file.
            Directory.CreateDirectory(svPath);

            ds.WriteXml(path);

            return true;
            
        }
 
        





        public static string LanguagePath(string language)
        {
            return LanguageConfig.GetLanguageFilePath(language);
        }


        public static bool IsLanguageExist()
        {
            // Checks the single file for the cookie language under the Language folder, not the
            // per-project folders that LoadLanguage2 reads.
            return File.Exists(LanguagePath(CurrentLanguage));
        }

        private static bool IsLanguageName(string name)
        {
            // Rejects characters invalid in file names, which include the path separators, as well
            // as the "." and ".." directory names, so the value stays a single path segment.
            return name.IndexOfAny(Path.GetInvalidFileNameChars()) < 0
                && name != "." && name != "..";
        }

        public static void LanguageChanged(string language)
        {
            // Only a language that is already cached is rebuilt; an uncached one is built on its
            // next lookup anyway.
            new LanguageFactory().FireRefreshManagerEvent(language);
        }
    }
}

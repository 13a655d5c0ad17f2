/*
 * Shows a version table built by reflection: each public property of `Class.Module` names a
 * module. The table lists the property's value and the last-write time of the matching DLL in
 * "bin". It then links every app-folder file whose path contains "_version_".
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Reflection;
using System.IO;

namespace Lorrerex.eSolution
{
    public partial class Version : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            Class.Module module = new Class.Module();

            string sBinFolder = Server.MapPath("bin");

            string sDllFilename;
            string sModDateTime = string.Empty;

            PropertyInfo[] Properties = typeof(Class.Module).GetProperties();

            string sAppFolder = Server.MapPath(string.Empty);
            litVersion.Text = "<table class='Form2'><tr><td><u>Module</u></td><td><u>Version</u></td><td><u>Date Modified</u></td></tr>";
            for (int i = 0; i < Properties.Length; i++)
            {
                // The name "MAIN" (matched trimmed and in any case) maps to
                // "Lorrerex.eSolution.dll". Any other name, such as "X", maps to
                // "Lorrerex.eSolution.X.dll".
                if (Properties[i].Name.ToString().Trim().ToUpper() == "MAIN")
                    sDllFilename = "Lorrerex.eSolution.dll";
                else
                    sDllFilename = "Lorrerex.eSolution." + Properties[i].Name.ToString().Trim() + ".dll";

                FileInfo dllfile = new FileInfo(sBinFolder + @"\" + sDllFilename);
                // A missing DLL shows "Not available" instead of a time.
                if (!File.Exists(sBinFolder + @"\" + sDllFilename))
                    sModDateTime = "Not available";
                else
                    sModDateTime = dllfile.LastWriteTime.ToString("yyyy-MM-dd HH:mm:ss");


                litVersion.Text += "<tr><td>" + Properties[i].Name.ToString() + "</td><td>" + Properties[i].GetValue(module,null) + "</td><td>" + sModDateTime + "</td></tr>";
            }
            litVersion.Text += "</table>";

            
            string fileName = string.Empty;
            foreach (string file in Directory.GetFiles(sAppFolder))
            {
                if (file.Contains("_version_"))
                {
                    // The history heading is added only once, detected by searching the text built
                    // so far.
                    if(!litVersion.Text.Contains("Wizard Installation History"))
                        litVersion.Text += "<br/><br/><table><tr><td><u>Wizard Installation History</u></td></tr>";
                    fileName = Path.GetFileName(file);
                    litVersion.Text += "<tr><td><a href='" + fileName + "' >" + fileName + "</a></td><td></td><td></td></tr></table>";
                }
            }

        }
    }
}

/*
 * Builds a plain-text report from a parsed response that holds four record sections under the keys
 * ir8a, ir8s, a8a and a8b. ConvertHumanReadableMessage reads each section's output, warnings and
 * errors in a fixed order and appends labelled lines to one growing string. Non-empty warnings and
 * errors are turned into text by ConvertJsonToString, using the serializer the caller passes in.
 */
using System.Data;
using System.Data.Sql;
using System.Web;
using System.Windows.Forms;
using System.Web.Script.Serialization;
using System.Security.Cryptography.X509Certificates;

using Lorrerex.Excel;
using Lorrerex.DbUtil;
using Lorrerex.Dbcontext.IRAS;

namespace Lorrerex.IRASAPI
{
    public partial class IRASApiProvider
    {
        /// <summary>
        /// The data argument must be indexable by the four section keys, and each section must
        /// support ContainsKey. The result uses CRLF line breaks throughout.
        /// </summary>
        public string ConvertHumanReadableMessage(JavaScriptSerializer serializer, dynamic data, string JasonData )
        {
            DataSet ds=new DataSet() ;
            DataTable dt = new DataTable();
            

            // The whole report is built in this string, so the order of the sections below is the
            // order of appending.
            string hr_msg = string.Empty;
            // All four sections are read up front, before any text is appended.
            dynamic ir8a = data["ir8a"];
            dynamic ir8s = data["ir8s"];
            dynamic a8a = data["a8a"];
            dynamic a8b = data["a8b"];
            // The loop always runs the four branches in the same order: IR8A, IR8S, Appendix 8A,
            // then Appendix 8B. Each value of i selects exactly one branch.
            for (int i = 0; i < 4; i++)
            {
                if (i == 0)
                {
                    hr_msg += "IR8A Record.\r\n..............\r\n";
                    // Empty-string defaults stand in when a key is absent, so the Length checks
                    // below see 0 and skip that line.
                    dynamic output = "";
                    dynamic warnings = "";
                    dynamic errors = "";

                    // An absent output key still yields an "Output: " line, just with nothing
                    // after the label.
                    if (ir8a.ContainsKey("output"))
                    {
                        output = ir8a["output"];

                    }
                    if (ir8a.ContainsKey("warnings"))
                    {
                        warnings = ir8a["warnings"];
                    }
                    if (ir8a.ContainsKey("errors"))
                    {
                        errors = ir8a["errors"];
                    }
                    // Output is concatenated as is, so a non-string value appears in its default
                    // string form.
                    hr_msg += "Output: " + output + "\r\n";
                    // Length works on both the empty-string default and on a string or array
                    // value. For example, warnings [] gives length 0, so no Warning line is
                    // written.
                    if (warnings.Length>0)
                    {
                        hr_msg += "Warning: " + this.ConvertJsonToString(serializer, warnings) + "\r\n";

                    }
                    // As with warnings, the Errors line appears only when the value has at least
                    // one element or character.
                    if (errors.Length>0)
                    {
                        hr_msg += "Errors: " + this.ConvertJsonToString(serializer, errors) + "\r\n";

                    }
                    
                }
                if (i == 1)
                {
                    // Sections after the first are preceded by a separator line, so the report
                    // never starts with one.
                    hr_msg += "\r\n=========================================================\r\n";
                    hr_msg += "IR8S Record.\r\n..............\r\n";
                    dynamic output = "";
                    dynamic warnings = "";
                    dynamic errors = "";

                    if (ir8s.ContainsKey("output"))
                    {
                        output = ir8s["output"];

                    }
                    if (ir8s.ContainsKey("warnings"))
                    {
                        warnings = ir8s["warnings"];
                    }
                    if (ir8s.ContainsKey("errors"))
                    {
                        errors = ir8s["errors"];
                    }
                    hr_msg += "Output: " + output + "\r\n";
                    if (warnings.Length>0 )
                    {
                        hr_msg += "Warning: " + this.ConvertJsonToString(serializer, warnings) + "\r\n";

                    }
                    if (errors.Length>0)
                    {
                        hr_msg += "Errors: " + this.ConvertJsonToString(serializer, errors) + "\r\n";

                    }
                }
                if (i == 2)
                {
                    // Appendix 8A follows the same read-and-append steps as the two sections
                    // before it.
                    hr_msg += "\r\n=========================================================\r\n";
                    hr_msg += "Appendix 8A Record.\r\n..............\r\n";
                    dynamic output = "";
                    dynamic warnings = "";
                    dynamic errors = "";

                    if (a8a.ContainsKey("output"))
                    {
                        output = a8a["output"];

                    }
                    if (a8a.ContainsKey("warnings"))
                    {
                        warnings = a8a["warnings"];
                    }
                    if (a8a.ContainsKey("errors"))
                    {
                        errors = a8a["errors"];
                    }
                    hr_msg += "Output: " + output + "\r\n";
                    if (warnings.Length>0)
                    {
                        hr_msg += "Warning: " + this.ConvertJsonToString(serializer, warnings) + "\r\n";

                    }
                    if (errors.Length>0)
                    {
                        hr_msg += "Errors: " + this.ConvertJsonToString(serializer, errors) + "\r\n";

                    }
                  
                }
                // The last section also appends a closing separator, so the report ends with one.
                if (i == 3)
                {
                    hr_msg += "\r\n=========================================================\r\n";
                    hr_msg += "Appendix 8B Record.\r\n..............\r\n";
                    dynamic output = "";
                    dynamic warnings = "";
                    dynamic errors = "";

                    if (a8b.ContainsKey("output"))
                    {
                        output = a8b["output"];

                    }
                    if (a8b.ContainsKey("warnings"))
                    {
                        warnings = a8b["warnings"];
                    }
                    if (a8b.ContainsKey("errors"))
                    {
                        errors = a8b["errors"];
                    }
                    hr_msg += "Output: " + output + "\r\n";
                    if (warnings.Length>0)
                    {
                        hr_msg += "Warning: " + this.ConvertJsonToString(serializer, warnings) + "\r\n";

                    }
                    if (errors.Length>0)
                    {
                        hr_msg += "Errors: " + this.ConvertJsonToString(serializer, errors) + "\r\n";

                    }
                    // This trailing separator only follows Appendix 8B. A report therefore has
                    // three separators between its sections and one at the end.
                    hr_msg += "\r\n=========================================================\r\n";
                }
            }
            // If every section lacks all three keys, the result is still four headings and four
            // empty "Output: " lines.
            return hr_msg;

        }
    }
}

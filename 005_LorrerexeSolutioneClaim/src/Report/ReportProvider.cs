/*
 * Finds and builds the report class for a client by reflection. It loads the named assembly, takes
 * the first type implementing IClaimRpt whose ClaimReportAttr name equals the client name, and
 * calls that type's constructor with the report type and category. It returns null when nothing
 * matches or loading fails, and failures are written to the EMAILLOG log file.
 */
using System;
using System.IO;
using System.Web;
using System.Reflection;

namespace Lorrerex.eSolution.eClaim.Report
{
    public class ReportProvider
    {

        public static IClaimRpt GetRptAssembly(string sNameSpace, string sClientName, string sReportType, string sCategory)
        {
            IClaimRpt IRpt = null;

            try
            {
                Type[] types = Assembly.Load(sNameSpace).GetTypes();

                // Every candidate needs a public constructor taking two strings, which receive the
                // report type and category in that order.
                object[] param = new object[] { sReportType, sCategory };
                foreach (Type type in types)
                {
                    if (type.GetInterface("IClaimRpt") != null)
                    {
                        ClaimReportAttr RptAtt = (ClaimReportAttr)Attribute.GetCustomAttribute(type, typeof(ClaimReportAttr));
                        if (RptAtt != null)
                        {
                            // The name comparison is case-sensitive.
                            if (RptAtt.name == sClientName)
                            {
                                IRpt = (IClaimRpt)Activator.CreateInstance(type, param);

                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                ReflectionTypeLoadException typeLoadException = exp as ReflectionTypeLoadException;
                string sPath = HttpContext.Current.Server.MapPath("..//EMAILLOG/Log.log");
                if (typeLoadException == null)
                {
                    // Any other exception overwrites the log file, because this writer does not
                    // append, and null is returned.
                    using (TextWriter w = new StreamWriter(sPath))
                    {
                        w.WriteLine("Not a ReflectionTypeLoadException ex.");
                        w.WriteLine(exp.ToString());
                    }
                    return IRpt;
                }

                foreach (Exception ex in typeLoadException.LoaderExceptions)
                {
                    // Each loader exception is appended to the log.
                    using (TextWriter w = new StreamWriter(sPath, true))
                    {
                        w.WriteLine(ex.Message);
                        w.WriteLine(ex.StackTrace);
                    }
                }
            }

            return IRpt;
        }
    }


    /// <summary>
    /// Marks a report class with the client name that ReportProvider matches.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class ClaimReportAttr : Attribute
    {
        public string name { get; set; }
        public ClaimReportAttr(string vAttri)
        {
            name = vAttri;
        }
    }


}

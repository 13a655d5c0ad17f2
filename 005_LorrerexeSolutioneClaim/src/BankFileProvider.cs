/*
 * Picks the bank file class for a client by reflection. It loads the named assembly and scans its
 * types for ones that implement IBankFile and carry a BfAttr. It keeps those whose attribute name
 * equals the client name, ignoring case with the current culture, and creates the first match with
 * its parameterless constructor. If no type matches, or anything fails, it returns null, and
 * failures are written to a log file beside the site.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Web;

namespace Lorrerex.eSolution.eClaim
{
    public class BankFileProvider
    {
        public static IBankFile GetBankFileAsembly(string sNameSpace, string sClientName)
        {
            IBankFile bf = null;

            try
            {
                // For example, the client name "NGS_T1" matches a class marked [BfAttr("ngs_t1")].
                // Types without the attribute are dropped before their name is compared.
                var rep = from type in Assembly.Load(sNameSpace).GetTypes()
                          where type.GetInterface("IBankFile") != null
                          select new { type = type, report = (BfAttr)Attribute.GetCustomAttribute(type, typeof(BfAttr)) }
                              into c
                              where c.report != null
                              where c.report.Name.Equals(sClientName, StringComparison.CurrentCultureIgnoreCase)
                              select c.type;

                // The empty argument array selects the parameterless constructor.
                object[] oo = new object[] { };
                foreach (var ii in rep)
                {
                    bf = (IBankFile)Activator.CreateInstance(ii, oo);
                    // Only the first match is used. When several classes share a name, GetTypes
                    // order decides which one wins.
                    break;
                }

            }
            catch (Exception ex)
            {
                // GetTypes throws ReflectionTypeLoadException when some types cannot load. Each of
                // its loader exceptions is appended to the log separately.
                System.Reflection.ReflectionTypeLoadException ex2 = ex as System.Reflection.ReflectionTypeLoadException;
                // The path is resolved through the current request, so this needs an HttpContext.
                String filename = HttpContext.Current.Server.MapPath("..//EMAILLOG/Log.log");
                if (ex2 != null)
                {
                    foreach (var ex1 in ex2.LoaderExceptions)
                    {
                        using (System.IO.TextWriter teXT = new System.IO.StreamWriter(filename, true))
                        {
                            teXT.WriteLine(ex1.Message);
                            teXT.WriteLine(ex1.StackTrace);
                        }
                    }
                }
                else
                {
                    // This writer opens the file without append, so the log then holds only this
                    // exception.
                    using (System.IO.TextWriter teXT = new System.IO.StreamWriter(filename))
                    {
                        teXT.WriteLine("Not a ReflectionTypeLoadException ex.");
                        teXT.WriteLine(ex.ToString());
                    }
                }
            }

            return bf;

        }

    }
}

/*
 * Finds report classes by reflection and gives them the caller's credentials, so reports can be
 * listed, their input controls built and their data loaded. NameSpace builds an assembly name from
 * the credential's module and caches it. GetReport loads that assembly, or a custom-key variant,
 * and looks for an IReport type whose ReportAttribute matches the report name. If none matches, it
 * falls back to a "DYNAMIC" report built with that name, and returns null when neither exists.
 * GetControls and GetData both resolve through GetReport and pass Token and CredentialToken on to
 * the report before using it.
 */
#region

using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Tokens;
using FlexCel.Core;

#endregion

namespace Lorrerex.Solution.Shared.Reports
{
    public partial class BaseReportManager : BaseHandler
    {
        /// <summary>
        /// Cached assembly name; when it is null or empty, NameSpace rebuilds it on the next read.
        /// </summary>
        private string _nameSpace;

        public BaseReportManager(CredentialToken credentialToken) : base(credentialToken)
        {
        }

        public BaseReportManager(CredentialToken credentialToken, BaseToken token) : base(credentialToken)
        {
            Token = token;
        }

        public BaseToken Token { get; set; }
        public TPaperSize TPaperSize { get; set; }

        public virtual string NameSpace
        {
            get
            {
                // Built lazily, so an empty string assigned through the setter is also replaced on
                // the next read; for example, module "Sales" gives "Lorrerex.Solution.Sales".
                if (string.IsNullOrEmpty(_nameSpace))
                {
                    _nameSpace = string.Format("{0}.{1}", "Lorrerex.Solution", CredentialToken.Module);

                    // Claim uses a ".Business" assembly except under TimeSolution3, e.g.
                    // "Lorrerex.Solution.Claim.Business".
                    if (CredentialToken.Module == "Claim" && CredentialToken.SolutionVersion != "TimeSolution3")
                    {
                        _nameSpace = string.Format("{0}.Business", _nameSpace);
                    }
                }
                return _nameSpace;
            }
            set
            {
                _nameSpace = value;
            }
        }

        public DataTable GetReports(List<string> flows = null)
        {
            // With no flows given, the lowercased module is the only flow, so "Claim" becomes
            // "claim".
            if (flows == null) flows = new List<string> { CredentialToken.Module.ToLower() };
            var obj = new ReportHandler(CredentialToken).Get(CredentialToken.Role, "", CredentialToken.Module, flows, "report", true);
            return obj;
        }

        /// <summary>
        /// Same query as the overload above, except the role comes from the caller instead of the
        /// credential.
        /// </summary>
        public DataTable GetReports(string role, List<string> flows = null)
        {
            if (flows == null) flows = new List<string> { CredentialToken.Module.ToLower() };
            var obj = new ReportHandler(CredentialToken).Get(role, "", CredentialToken.Module, flows, "report", true);
            return obj;
        }

        public static IReport GetReport(string nameSpace, string report, string customKey = "")
        {
            IReport obj = null;

            Assembly oa;
            // A custom key first tries assembly "nameSpace.key", such as
            // "Lorrerex.Solution.Sales.X"; any load failure falls back to the base assembly.
            if (!string.IsNullOrEmpty(customKey))
            {
                try
                {
                    oa = Assembly.Load(string.Format("{0}.{1}", nameSpace, customKey));
                }
                catch (Exception)
                {
                    oa = Assembly.Load(nameSpace);
                }
            }
            else
            {
                oa = Assembly.Load(nameSpace);
            }

            Type[] col = oa.GetTypes();

            foreach (Type t in col)
            {
                // GetInterface matches by simple name, so any interface called IReport qualifies
                // whatever its namespace.
                if (t.GetInterface("IReport") != null)
                {
                    var attribute = (ReportAttribute)Attribute.GetCustomAttribute(t, typeof(ReportAttribute));

                    // Case-sensitive exact match; the first matching type in GetTypes order wins.
                    if (attribute != null && attribute.Value == report)
                    {
                        // Needs a public parameterless constructor, or CreateInstance throws.
                        obj = (IReport)Activator.CreateInstance(t);
                        break;
                    }
                }
            }

            // Second pass searches the base assembly for a "DYNAMIC" type and passes the report
            // name to its constructor.
            if (obj == null)
            {
                oa = Assembly.Load(nameSpace);
                col = oa.GetTypes();

                foreach (Type t in col)
                {
                    if (t.GetInterface("IReport") != null)
                    {
                        var attribute = (ReportAttribute)Attribute.GetCustomAttribute(t, typeof(ReportAttribute));

                        if (attribute != null && attribute.Value == "DYNAMIC")
                        {
                            obj = (IReport)Activator.CreateInstance(t, report);
                            break;
                        }
                    }
                }
            }

            // Only finds something new when the first pass searched a custom assembly; a
            // base-assembly DYNAMIC type therefore takes precedence over a base type named
            // exactly.
            if (obj == null)
            {
                oa = Assembly.Load(nameSpace);
                col = oa.GetTypes();

                foreach (Type t in col)
                {
                    if (t.GetInterface("IReport") != null)
                    {
                        var attribute = (ReportAttribute)Attribute.GetCustomAttribute(t, typeof(ReportAttribute));

                        if (attribute != null && attribute.Value == report)
                        {
                            obj = (IReport)Activator.CreateInstance(t);
                            break;
                        }
                    }
                }
            }

            return obj;
        }

        public virtual IControl GetControls<T>(string report, string customKey = "")
        {
            // Returns null when no report resolves; otherwise the report gets both tokens and its
            // name before building controls.
            var obj = GetReport(NameSpace, report, customKey);
            if (obj != null)
            {
                obj.Token = Token;
                obj.CredentialToken = CredentialToken;
                obj.Name = report;

                return obj.GetControls<T>();
            }
            return null;
        }

        public DataSet GetData(dynamic prm)
        {
            // ReportValue is read from the dynamic argument at runtime, and no custom key is
            // passed, so only base-assembly reports resolve here.
            var obj = GetReport(NameSpace, prm.ReportValue);
            obj.CredentialToken = CredentialToken;
            obj.Token = Token;
            obj.DbPointer = DbPointer;

            return obj.LoadData(prm);
        }
    }
}

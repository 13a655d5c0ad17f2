/*
 * Derives the assembly and type names by which a module is reached, all from Value and FullName.
 * FullName defaults to Lorrerex.Solution plus Value, and the web, base web, API, token, handler
 * and report provider names build on it, with ePayroll and Claim using their own layouts. Value
 * must be set before any derived name is read.
 */
using System;
using Lorrerex.Misc.Attributes;
using Lorrerex.Solution.Shared.Interfaces;

namespace Lorrerex.Solution.Shared.Core.Entities
{
    public class ModuleEntity: IModule
    {
        [Field("Value")]
        public string Value { get; set; }

        [Field("Name")]
        public string Name { get; set; }

        [Field("FullName")]
        public string FullName { get { return GetFullName(); } set { _fullName = value; }}

        [Field("WebBaseName")]
        public string WebBaseName { get { return GetWebBaseName(); } set { _webBaseName = value; } }

        [Field("WebName")]
        public string WebName { get { return GetWebName(); } set { _webName = value; } }

        [Field("ApiName")]
        public string ApiName { get { return GetApiName(); } set { _apiName = value; } }

        [Field("TokenName")]
        public string TokenName { get { return GetTokenName(); } set { _tokenName = value; } }

        [Field("FullTokenName")]
        public string FullTokenName { get { return GetFullTokenName(); } set { _fullTokenName = value; } }

        [Field("Handler")]
        public string Handler { get { return GetHandler(); } set { _handler = value; } }

        [Field("Handler3")]
        public string Handler3 { get { return GetHandler3(); } set { _handler = value; } }

        [Field("HandlerName")]
        public string HandlerName { get { return GetHandlerName(); } set { _handlerName = value; } }

        [Field("ReportProviderName")]
        public string ReportProviderName { get { return GetReportProviderName(); } set { _reportProviderName = value; } }

        private string _fullName;
        private string _webBaseName;
        private string _webName;
        private string _apiName;
        private string _tokenName;
        private string _fullTokenName;
        private string _handler;
        private string _reportProviderName;
        private string _handlerName;

        /// <summary>
        /// A stored name is used only when Value is not ePayroll. For Value Leave with nothing
        /// stored, the result is Lorrerex.Solution.Leave.
        /// </summary>
        private string GetFullName()
        {
            if (Value == "ePayroll") return "Lorrerex.eSolution.ePayroll";

            if (string.IsNullOrEmpty(_fullName))
                return string.Concat("Lorrerex.Solution.", Value);

            return _fullName;
        }

        private string GetWebBaseName()
        {
            if (Value == "ePayroll") return FullName;

            // A dotted Value A.B moves its last part after the suffix. FullName
            // Lorrerex.Solution.A.B loses every .B to become Lorrerex.Solution.A, and the result
            // is Lorrerex.Solution.A.Web.Base.B.
            if (Value.Contains("."))
            {
                var arr = Value.Split('.');
                var path = FullName.Replace("." + arr[1], "");
                return string.Format("{0}.Web.Base.{1}", path, arr[1]);
            }

            return FullName + ".Web.Base";
        }

        /// <summary>
        /// Same layout as GetWebBaseName but with .Web, so A.B gives Lorrerex.Solution.A.Web.B and
        /// Leave gives Lorrerex.Solution.Leave.Web.
        /// </summary>
        private string GetWebName()
        {
            if (Value == "ePayroll") return FullName;

            if (Value.Contains("."))
            {
                var arr = Value.Split('.');
                var path = FullName.Replace("." + arr[1], "");
                return string.Format("{0}.Web.{1}", path, arr[1]);
            }

            return FullName + ".Web";
        }

        /// <summary>
        /// Same layout with .Api.Mobile3; for Leave the result is
        /// Lorrerex.Solution.Leave.Api.Mobile3.
        /// </summary>
        private string GetApiName()
        {
            if (Value == "ePayroll") return FullName;

            if (Value.Contains("."))
            {
                var arr = Value.Split('.');
                var path = FullName.Replace("." + arr[1], "");
                return string.Format("{0}.Api.Mobile3.{1}", path, arr[1]);
            }

            return FullName + ".Api.Mobile3";
        }

        /// <summary>
        /// Only the first two dotted parts are joined, so A.B gives ABToken and Leave gives
        /// LeaveToken.
        /// </summary>
        private string GetTokenName()
        {
            if (Value == "ePayroll") return "PayrollToken";

            if (Value.Contains("."))
            {
                var arr = Value.Split('.');
                return string.Format("{0}{1}Token", arr[0], arr[1]);
            }
            return Value + "Token";
        }

        /// <summary>
        /// Claim keeps its tokens under Core.Tokens. Dotted and plain values both resolve to
        /// FullName, then Tokens, then the token name, for example
        /// Lorrerex.Solution.A.B.Tokens.ABToken.
        /// </summary>
        private string GetFullTokenName()
        {
            if (Value == "ePayroll") return FullName + "." + TokenName;

            if (Value == "Claim") return FullName + ".Core.Tokens." + TokenName;

            if (Value.Contains("."))
            {
                var arr = Value.Split('.');
                var path = FullName.Replace("." + arr[1], "");
                return string.Format("{0}.Tokens.{1}", FullName, TokenName);
            }

            return FullName + ".Tokens." + TokenName;
        }

        /// <summary>
        /// ePayroll uses its SolutionProcess type and Claim uses a Business.Handlers path. Handler3
        /// always uses the plain Handlers.BaseHandler path, whatever the module.
        /// </summary>
        private string GetHandler()
        {
            if (Value == "ePayroll") return FullName + ".Core.SolutionProcess";

            if (Value == "Claim") return FullName + ".Business.Handlers.BaseHandler";

            return FullName + ".Handlers.BaseHandler";
        }

        private string GetHandler3()
        {
            return FullName + ".Handlers.BaseHandler";
        }

        /// <summary>
        /// A stored handler name is returned when present; otherwise the result is FullName.
        /// </summary>
        private string GetHandlerName()
        {
            if (string.IsNullOrEmpty(_handlerName)) return FullName;

            return _handlerName;
        }

        /// <summary>
        /// Claim is again the one module with a Business namespace segment.
        /// </summary>
        private string GetReportProviderName()
        {
            if (Value == "Claim") return FullName + ".Business.Reports.ReportProvider";

            return FullName + ".Reports.ReportProvider";
        }
    }
}

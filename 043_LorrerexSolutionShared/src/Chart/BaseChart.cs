/*
 * Supplies a chart's default parameters: a one-year date and period range taken from the
 * credential, the module's grouping fields, and three empty label and code-list slots. Every
 * member is virtual, so a chart type overrides only the parts that differ.
 */
using Lorrerex.Misc;
using System;
using System.Collections.Generic;
using Lorrerex.Misc.Utils;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Tokens;


namespace Lorrerex.Solution.Shared.Chart
{
    public class BaseChart
    {
        public virtual List<MapFieldItem> GetGrouping(CredentialToken credential)
        {
            // The core module handler builds a module token from the credential. That token,
            // together with the credential's module, selects the grouping fields that BaseHandler
            // returns.
            var solHandler = new Core.Handlers.ModuleHandler(credential, false);
            dynamic coreToken = solHandler.InitializeToken(credential);
            var baseHandler = new BaseHandler(credential);

            var items = baseHandler.GetGrouping(coreToken, credential.Module);

            return items;
        }

        public virtual DateTime GetStartDate(CredentialToken credential)
        {
            // Year is a string converted with ToInt, so year Y gives January 1 here and December
            // 31 in GetEndDate, covering that whole calendar year.
            return new DateTime(credential.Year.ToInt(), 1, 1);
        }

        public virtual DateTime GetEndDate(CredentialToken credential)
        {
            return new DateTime(credential.Year.ToInt(), 12, 31);
        }

        /// <summary>
        /// Start and end year, and start and end period, all default to the credential's single
        /// values, so the default range is one year and one period.
        /// </summary>
        public virtual string GetStartYear(CredentialToken credential)
        {
            return credential.Year;
        }

        public virtual string GetEndYear(CredentialToken credential)
        {
            return credential.Year;
        }

        public virtual string GetStartPeriod(CredentialToken credential)
        {
            return credential.Period;
        }

        public virtual string GetEndPeriod(CredentialToken credential)
        {
            return credential.Period;
        }

        public virtual string GetLabel1(CredentialToken credential)
        {
            return string.Empty;
        }

        public virtual List<LstItem> GetCode1(CredentialToken credential)
        {
            return new List<LstItem>();
        }

        public virtual string GetLabel2(CredentialToken credential)
        {
            return string.Empty;
        }

        public virtual List<LstItem> GetCode2(CredentialToken credential)
        {
            return new List<LstItem>();
        }

        public virtual string GetLabel3(CredentialToken credential)
        {
            return string.Empty;
        }

        public virtual List<LstItem> GetCode3(CredentialToken credential)
        {
            return new List<LstItem>();
        }
    }
}

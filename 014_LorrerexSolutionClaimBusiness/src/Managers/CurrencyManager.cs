/*
 * Answers currency lookups through the inherited generic Get, which returns a DataTable for a
 * given entity type and param. Each method builds a CurrencyParam or CurrencyDetailParam, runs one
 * query, and reduces the table to a rate string or to whether any row came back.
 */
using System;
using System.Data;

using Lorrerex.Misc;
using Lorrerex.Shared.Handlers;
using Lorrerex.Solution.Claim.Core.Params;
using Lorrerex.Solution.Claim.Core.Tokens;
using Lorrerex.Solution.Claim.Data.Adapters;
using Lorrerex.Solution.Shared.Managers;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Claim.Core.Entities;
using Lorrerex.Shared.Items;

namespace Lorrerex.Solution.Claim.Business.Managers
{
    public class CurrencyManager : BaseManager
    {
        public CurrencyManager(CredentialToken credentialToken)
            : base(credentialToken)
        {
        }

        public string GetCurrencyRate(string currencyCode, string currencyDate)
        {
            // Both code and date are required. If either is empty, or no row matches, the result
            // is an empty string rather than null. Only the first row's EXCHANGE_RATE is returned,
            // as trimmed text.
            if (!string.IsNullOrEmpty(currencyCode) && !string.IsNullOrEmpty(currencyDate))
            {
                var param = new CurrencyDetailParam
                {
                    Field = CurrencyDetailParam.Fields.RateOnly,
                    Query =
                    {
                        CurrencyCode = currencyCode,
              Date = currencyDate.ToDateTime()
                    }
                };
                DataTable dataSource = Get<CurrencyDetailEntity>(param);
                if (dataSource != null && dataSource.Rows.Count > 0)
                    return dataSource.Rows[0]["EXCHANGE_RATE"].ToTrim();
            }
            return string.Empty;
        }

        public bool IsCodeExist(string currencyCode, string notCurrencyCode = null)
        {
            var param = new CurrencyParam
            {
                Query = { Code = currencyCode, NotCode = notCurrencyCode }
            };
            DataTable dataSource = Get<CurrencyEntity>(param);
            return dataSource != null && dataSource.Rows.Count > 0;
        }

        public bool IsDateOverlapped(int? id, string currencyCode, DateTime? startDate, DateTime? endDate)
        {
            // Searches detail rows of the same currency, excluding the row with this id, using the
            // NotStartDate and NotEndDate filters. Any row returned counts as an overlap.
            var param = new CurrencyDetailParam
            {
                Query =
                {
                    NotId = id,
                    NotStartDate = startDate,
                    NotEndDate = endDate,
                    CurrencyCode = currencyCode
                }
            };
            DataTable dataSource = Get<CurrencyDetailEntity>(param);
            return dataSource != null && dataSource.Rows.Count > 0;
        }
    }
}

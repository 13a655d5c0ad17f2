/*
 * Appends any missing bookkeeping column names to the caller's list for an Excel import. It
 * changes that list in place and returns the same instance.
 */
using System.Collections.Generic;

namespace Lorrerex.Solution.Claim.Core.Utils
{
    public class ListUtil
    {
        /// <summary>
        /// Return Claim columns to pass into import excel
        /// </summary>
        /// <param name="columns"></param>
        /// <param name="isTravelRequest"></param>
        /// <returns></returns>
        public static List<string> GetClaimColumns(List<string> columns, bool isTravelRequest)
        {
            //Not allowed in travel order
            if (!isTravelRequest)
            {
                // Only non-travel requests get the year and allowance/deduction columns.
                if (!columns.Contains("CYEAR"))
                    columns.Add("CYEAR");

                if (!columns.Contains("ALLW_DED_CODE"))
                    columns.Add("ALLW_DED_CODE");

                if (!columns.Contains("IS_ALLOWANCE"))
                    columns.Add("IS_ALLOWANCE");
            }

            // Both kinds of request get these six audit columns, appended in this order. Contains
            // is case-sensitive, so "cyear" would not stop CYEAR from being added.
            if (!columns.Contains("SUBMITTED_DATETIME"))
                columns.Add("SUBMITTED_DATETIME");

            if (!columns.Contains("SUBMITTED_BY"))
                columns.Add("SUBMITTED_BY");

            if (!columns.Contains("MODIFIED_DATETIME"))
                columns.Add("MODIFIED_DATETIME");

            if (!columns.Contains("MODIFIED_BY"))
                columns.Add("MODIFIED_BY");

            if (!columns.Contains("RESUBMITTED_DATETIME"))
                columns.Add("RESUBMITTED_DATETIME");

            if (!columns.Contains("RESUBMITTED_BY"))
                columns.Add("RESUBMITTED_BY");

            return columns;
        }
    }
}

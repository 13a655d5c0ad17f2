/*
 * Reads period records as a table or as entities, and deletes a year's periods from a start period
 * to an end period for a category. The deletion checks that year, start and end are filled before
 * calling the adapter.
 */
using System.Collections.Generic;
using System.Data;
using Lorrerex.Misc;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.TimeSheet.Entities;
using Lorrerex.Solution.TimeSheet.Params;

namespace Lorrerex.Solution.TimeSheet.Handlers
{
    public class PeriodHandler : BaseHandler
    {
        public PeriodHandler(CredentialToken credentialToken) : base(credentialToken) { }

        public IEnumerable<PeriodEntity> GetEntities(PeriodParam param)
        {
            return Get(param).ToCollection<PeriodEntity>();
        }
        public DataTable Get(PeriodParam param)
        {
            return new Adapters.PeriodAdapter(base.DbPointer).Open(param);
        }

        #region Delete By Year And Period
        public int DeleteByYearAndPeriod(string year, string startPeriod, string endPeriod, string category)
        {
            // Each missing value stops the delete with its own message in ErrMsg and a -1 result.
            // The category is not checked and is passed through as given.
            if (string.IsNullOrEmpty(year)) { base.ErrMsg = "Please input the year."; return -1; }
            if (string.IsNullOrEmpty(startPeriod)) { base.ErrMsg = "Please input the start period."; return -1; }
            if (string.IsNullOrEmpty(endPeriod)) { base.ErrMsg = "Please input the end period."; return -1; }

            return new Adapters.PeriodAdapter(base.DbPointer).Delete(year, startPeriod, endPeriod, category);
        }
        #endregion
    }
}

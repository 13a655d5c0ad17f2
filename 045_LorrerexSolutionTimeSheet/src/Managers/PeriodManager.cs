/*
 * Saves employee period rows in batches through `EmpPeriodHandler`. An empty or null list returns
 * 0 with no database call.
 */
using System.Collections.Generic;

using Lorrerex.Solution.Shared.Managers;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Params;

using Lorrerex.Solution.TimeSheet.Handlers;
using Lorrerex.Solution.TimeSheet.Entities;
using Lorrerex.Solution.TimeSheet.Params;
using Lorrerex.Solution.TimeSheet.Items;
using Lorrerex.Solution.TimeSheet.Tokens;

using Lorrerex.Misc;
using Lorrerex.Misc.Attributes;

using FlexCel.Core;

namespace Lorrerex.Solution.TimeSheet.Managers
{
	public class PeriodManager : BaseManager
	{
		public PeriodManager(CredentialToken credentialToken) : base(credentialToken) { }

		public PeriodManager(CredentialToken credentialToken, TimeSheetToken timeSheetToken) : base(credentialToken,timeSheetToken) { }

        public int Insert(List<EmpPeriodEntity> ents)
        {
            if (ents == null || ents.Count == 0)
                return 0;

            return (new EmpPeriodHandler(this.CredentialToken)).Insert(ents);
        }

        public int Update(List<EmpPeriodEntity> ents)
        {
            if (ents == null || ents.Count == 0)
                return 0;
            
            // The audit records work group and shift from the first entity only, so a batch is
            // expected to share them.
            var dicAudits = new Dictionary<string, object>() {
                { "UserId", this.CredentialToken.UserId },
                { "IP", this.CredentialToken.Ip },
                { "WorkGroup", ents[0].WorkGroup },
                { "Shift", ents[0].Shift }
            };
            (new ActionManager(this.CredentialToken)).Insert("Update Emp Period", dicAudits);
           
            // The audit entry is written before the update runs, so it is logged whatever the
            // update returns.
            return (new EmpPeriodHandler(this.CredentialToken)).Update(ents);
        }
    }
}

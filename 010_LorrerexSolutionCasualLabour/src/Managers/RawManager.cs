/*
 * Reads and writes raw card readings in the casual-labour journal through JournalAdapter,
 * overriding the shared RawManager's Get and Insert.
 */
using Lorrerex.Shared.Items;
using Lorrerex.Solution.CasualLabour.Adapters;
using Lorrerex.Solution.CasualLabour.Entities;
using Lorrerex.Solution.CasualLabour.Params;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Tokens;

using System;
using System.Data;
using Lorrerex.Solution.Shared.Managers;

namespace Lorrerex.Solution.CasualLabour.Managers
{
    public class RawManager : Shared.Managers.RawManager
    {
        public RawManager(CredentialToken credentialToken)
            : base(credentialToken)
        { }

        /// <summary>
        /// Returns journal rows with DateTime between minDate and maxDate inclusive, ordered by
        /// DateTime. On failure it stores GetJournalFailed in CustomException and returns null, so
        /// callers must check for null.
        /// </summary>
        public override DataTable Get(DateTime minDate, DateTime maxDate)
        {
            var param = new JournalParam();
            param.Query.GreaterEqualDateTime = minDate;
            param.Query.LesserEqualDateTime = maxDate;
            param.OrderBy = JournalParam.OrderBys.DateTime;
            try
            {
                return new JournalAdapter(base.DbPointer).Open(param, null);
            }
            catch (Exception ex)
            {
                base.CustomException = new CustomException { Exception = ex, ExceptionType = ExceptionType.GetJournalFailed };
                return null;
            }
        }
        /// <summary>
        /// The reading's Code is stored as the journal's Location. Unlike Get, a failure is stored
        /// as SaveJournalFailed and then thrown.
        /// </summary>
        public override int Insert(RawItem card)
        {
            var en = new JournalEntity();
            en.CardNo = card.CardNo;
            en.Location = card.Code;
            en.DateTime = card.DateTime;

            var adapter = new JournalAdapter(base.DbPointer);
            try
            {
                return adapter.Insert(en);
            }
            catch (Exception ex)
            {
                base.CustomException = new CustomException { Exception = ex, ExceptionType = ExceptionType.SaveJournalFailed };
                throw base.CustomException;
            }
        }
    }
}

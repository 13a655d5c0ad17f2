/*
 * Reads, clears, inserts and patches raw card records for the time sheet through JournalAdapter on
 * the inherited DbPointer. It overrides the shared RawManager. Every method builds its own adapter
 * instead of sharing one. The TimeSheetToken loaded in the constructor decides how
 * UpdateEmptyEmployee matches records.
 */
using System;
using System.Data;
using Lorrerex.Misc;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Managers;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.TimeSheet.Adapters;
using Lorrerex.Solution.TimeSheet.Entities;
using Lorrerex.Solution.TimeSheet.Handlers;
using Lorrerex.Solution.TimeSheet.Params;
using Lorrerex.Solution.TimeSheet.Tokens;

namespace Lorrerex.Solution.TimeSheet.Managers
{
    public class RawManager : Shared.Managers.RawManager
    {
        public TimeSheetToken TimeSheetToken;

        public RawManager(CredentialToken credentialToken)
            : base(credentialToken)
        {
            // Loaded once per manager through BaseHandler, so later changes to the settings are
            // not seen by this instance.
            TimeSheetToken = new BaseHandler(credentialToken).TimeSheetToken;
        }

        public override DataTable Get(DateTime minDate, DateTime maxDate)
        {
            // Both date bounds are inclusive, and rows come back sorted by employee number and
            // then time. Null is passed as the second Open argument.
            JournalParam param = new JournalParam
            {
                Query =
                {
                    GreaterEqualDateTime = minDate,
                    LesserEqualDateTime = maxDate
                }
                , OrderBy = JournalParam.OrderBys.EmpNo_DateTime
            };

            JournalAdapter adapter = new JournalAdapter(DbPointer);
            return adapter.Open(param, null);
        }

        public override void Clear(DateTime minDate, DateTime maxDate)
        {
            JournalAdapter adapter = new JournalAdapter(DbPointer);
            adapter.ClearDuplicate(minDate, maxDate);
        }

        public override int Insert(RawItem card)
        {
            // Copies the card fields unchanged, then stamps Raw with the configured alias and
            // ImportedDateTime with the current local time, so the import source and moment come
            // from this manager, not from the card. Returns whatever the adapter's Insert returns.
            JournalEntity entity = new JournalEntity
            {
                EmpNo = card.EmpNo,
                CardNo = card.CardNo,
                DateTime = card.DateTime,
                DateTime2 = card.DateTime2,
                JobNo = card.JobNo,
                ActivityNo = card.ActivityNo,
                TaskNo = card.TaskNo,
                InOut = card.InOut,
                Code = card.Code,
                Line = card.Line,
                Raw = Config.RawAlias,
                Shift = card.Shift,
                ImportedDateTime = DateTime.Now,
                Temperature = card.Temperature
            };
            JournalAdapter adapter = new JournalAdapter(DbPointer);
            return adapter.Insert(entity);
        }

        public override void UpdateEmptyEmployee(DateTime dateFrom, DateTime dateTo, string mapField)
        {
            JournalAdapter adapter = new JournalAdapter(DbPointer);
            // The card-number flag is true only when ReadCardNo, once trimmed, is exactly "1"; any
            // other value, including blank, gives false.
            adapter.UpdateEmptyEmployee(dateFrom, dateTo, mapField, TimeSheetToken.ReadCardNo.ToTrim() == "1");
        }
    }
}

/*
 * Reads and writes calendar records through CalendarAdapter. GetEntity and GetEntities map the
 * table returned by Get. Unlike most handlers here, Insert and Update call no PrepareRecordAudit,
 * so entities reach the adapter exactly as given, with only the audit flag passed along.
 */
using System.Collections.Generic;
using System.Data;
using Lorrerex.Misc;
using Lorrerex.Shared.Entities;
using Lorrerex.Solution.Shared.Adapters;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.Shared.Handlers
{
    public class CalendarHandler : BaseHandler

    {
        public CalendarHandler(CredentialToken credentialToken) : base(credentialToken) { }
        public CalendarEntity GetEntity(CalendarParam param)
        {
			var dt = Get(param);
			return dt.ToClass<CalendarEntity>();
        }

        public IEnumerable<CalendarEntity> GetEntities(CalendarParam param)
        {
			var dt = Get(param);
			return dt.ToCollection<CalendarEntity>();
		}

        /// <summary>
        /// Always uses the adapter's plain Open; no field of param changes which query runs.
        /// </summary>
        public DataTable Get(CalendarParam param)
        {
            var adp = new CalendarAdapter(DbPointer);
            var dt = adp.Open(param);
            return dt;
        }

        public int Update(CalendarEntity ent, bool audit = false)
        {
            var ret = new CalendarAdapter(DbPointer).Update(ent, audit);
            return ret;
        }

        public int Insert(CalendarEntity ent, bool audit = false)
        {
            var ret = new CalendarAdapter(DbPointer).Insert(ent, audit);
            return ret;
        }
    }
}

/*
 * Thin handlers, one per record kind, that forward reads and writes to the adapter with the
 * matching prefix, created anew on the inherited DbPointer in each method. Results come back as
 * the adapter's DataTable or row count, unchanged. GetEntity and GetEntities map Get's table
 * through ToClass or ToCollection. Guards differ per class: some deletes and TrainHandler.Update
 * set ErrMsg and return -1 for an entity without Id, and PrepareRecordAudit is called only by
 * certain writes. W3cHandler alone catches adapter exceptions.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.ServiceModel;

using Lorrerex.Misc;

using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Adapters;


namespace Lorrerex.Solution.Shared.Handlers
{
    public class SetupHandler : Handlers.BaseHandler
    {
        public SetupHandler(CredentialToken credentialToken)
            : base(credentialToken)
        {

        }

        public DataTable Get(SetupParam param)
        {
            SetupAdapter a = new SetupAdapter(DbPointer);

            DataTable dt;
            // Emp takes precedence over Child, so when both are set only OpenWithEmp runs. With
            // neither set, it falls back to Open.
            if (param.Emp != null)
                dt = a.OpenWithEmp(param);
            else if (param.Child != null)
                dt = a.OpenWithChild(param);
            else
                dt = a.Open(param);
            return dt;
        }

        public SetupEntity GetEntity(SetupParam param)
        {

            DataTable dt = Get(param);

            // Builds one SetupEntity from Get's table through ToClass, so it depends on the same
            // branch choice as Get.
            return dt.ToClass<SetupEntity>();
        }

        public IEnumerable<SetupEntity> GetEntities(SetupParam param)
        {
            DataTable dt = Get(param);
            return dt.ToCollection<SetupEntity>();
        }

        /// <summary>
        /// Insert and Update skip PrepareRecordAudit, which Delete does call; the audit flag
        /// reaches the adapter unchanged.
        /// </summary>
        public int Insert(SetupEntity ent, bool audit = false)
        {
            SetupAdapter a = new SetupAdapter(DbPointer);
            int ret = a.Insert(ent, audit);
            return ret;
        }

        public int Update(SetupEntity ent, bool audit = false)
        {
            SetupAdapter a = new SetupAdapter(DbPointer);
            int ret = a.Update(ent, audit);
            return ret;
        }

        public int Delete(SetupEntity ent, bool audit = false)
        {
            // A null Id stops the delete with ErrMsg and -1, before any audit preparation or
            // adapter call.
            if (!ent.Id.HasValue)
            {
                ErrMsg = "The record Id must not be blank.";
                return -1;
            }
            PrepareRecordAudit(ent);

            SetupAdapter a = new SetupAdapter(DbPointer);
            int ret = a.Delete(ent, audit);
            return ret;
        }
    }

    /// <summary>
    /// Offers only reads and inserts, with no validation and no audit preparation.
    /// </summary>
    public class SmsLogHandler : Handlers.BaseHandler
    {
        public SmsLogHandler(CredentialToken credentialToken)
            : base(credentialToken)
        {

        }
        public DataTable Get(SmsLogParam param)
        {
            SmsLogAdapter a = new SmsLogAdapter(DbPointer);

            DataTable dt = a.Open(param);
            return dt;
        }

        public int Insert(SmsLogEntity ent)
        {
            SmsLogAdapter a = new SmsLogAdapter(DbPointer);
            int ret = a.Insert(ent);
            return ret;
        }
    }

    /// <summary>
    /// Forwards reads, inserts and updates with no checks and no audit flag, and has no delete.
    /// </summary>
    public class SyncCalendarHandler : Handlers.BaseHandler
    {
        public SyncCalendarHandler(CredentialToken credentialToken)
            : base(credentialToken)
        {

        }

        public DataTable Get(SyncCalendarParam param)
        {
            SyncCalendarAdapter a = new SyncCalendarAdapter(DbPointer);

            DataTable dt = a.Open(param);
            return dt;
        }

        public int Insert(SyncCalendarEntity ent)
        {
            SyncCalendarAdapter a = new SyncCalendarAdapter(DbPointer);
            int ret = a.Insert(ent);
            return ret;
        }

        public int Update(SyncCalendarEntity ent)
        {
            SyncCalendarAdapter a = new SyncCalendarAdapter(DbPointer);
            int ret = a.Update(ent);
            return ret;
        }
    }
    /// <summary>
    /// None of its writes take an audit flag or call PrepareRecordAudit.
    /// </summary>
    public sealed class TrainHandler : BaseHandler
    {
        public TrainHandler(CredentialToken credentialToken)
            : base(credentialToken)
        {

        }

        public DataTable Get(TrainParam param)
        {
            TrainAdapter a = new TrainAdapter(DbPointer);
            DataTable dt = a.Open(param);
            return dt;
        }

        public TrainEntity GetEntity(TrainParam param)
        {
            DataTable dt = Get(param);

            return dt.ToClass<TrainEntity>();
        }

        public IEnumerable<TrainEntity> GetEntities(TrainParam param)
        {
            DataTable dt = Get(param);
            return dt.ToCollection<TrainEntity>();
        }

        public int Insert(TrainEntity ent)
        {
            TrainAdapter a = new TrainAdapter(DbPointer);
            int ret = a.Insert(ent);
            return ret;
        }
        public int Update(TrainEntity ent)
        {

            // Only Update checks Id in this class; Delete forwards an entity without Id to the
            // adapter unchanged.
            if (!ent.Id.HasValue)
            {
                ErrMsg = " ID is missing to update. ";
                return -1;
            }
            TrainAdapter a = new TrainAdapter(DbPointer);
            int ret = a.Update(ent);
            return ret;
        }
        public int Delete(TrainEntity ent)
        {
            TrainAdapter a = new TrainAdapter(DbPointer);
            int ret = a.Delete(ent);
            return ret;
        }
    }

    public class W3cHandler : BaseHandler
    {
        public W3cHandler(CredentialToken credentialToken)
            : base(credentialToken)
        {

        }

        /// <summary>
        /// Adapter exceptions are caught and stored in CustomException as UpdateFail instead of
        /// propagating. count then stays 0, so callers must read CustomException to tell a failure
        /// from an insert that affected no rows.
        /// </summary>
        public int Insert(W3cEntity code, bool audit = false)
        {
            W3cAdapter a = new W3cAdapter(DbPointer);
            int count = 0;
            try
            {
                count = a.Insert(code, audit);
            }
            catch (Exception ex)
            {
                CustomException = new Lorrerex.Shared.Items.CustomException { Exception = ex, ExceptionType = Lorrerex.Shared.Items.ExceptionType.UpdateFail };
            }
            return count;
        }
    }
    /// <summary>
    /// Reads and inserts only, without checks or audit flag.
    /// </summary>
    public class WeatherHandler : BaseHandler
    {
        public WeatherHandler(CredentialToken credentialToken)
            : base(credentialToken)
        {

        }

        public DataTable Get(WeatherParam param)
        {
            WeatherAdapter a = new WeatherAdapter(DbPointer);

            DataTable dt = a.Open(param);
            return dt;
        }

        public int Insert(WeatherEntity ent)
        {
            WeatherAdapter a = new WeatherAdapter(DbPointer);
            int ret = a.Insert(ent);
            return ret;
        }
    }
    public class WordHandler : BaseHandler
    {
        public WordHandler(CredentialToken credentialToken)
            : base(credentialToken)
        {

        }

        public DataTable Get(WordParam param)
        {
            WordAdapter a = new WordAdapter(DbPointer);

            DataTable dt = a.Open(param);
            return dt;
        }
        public WordEntity GetEntity(WordParam param)
        {

            DataTable dt = Get(param);

            return dt.ToClass<WordEntity>();
        }

        public IEnumerable<WordEntity> GetEntities(WordParam param)
        {
            DataTable dt = Get(param);
            return dt.ToCollection<WordEntity>();
        }
        /// <summary>
        /// Insert and Update skip PrepareRecordAudit; only Delete calls it, after its Id check.
        /// </summary>
        public int Insert(WordEntity ent, bool audit = false)
        {
            WordAdapter a = new WordAdapter(DbPointer);
            int ret = a.Insert(ent, audit);
            return ret;
        }
        public int Update(WordEntity ent, bool audit = false)
        {
            WordAdapter a = new WordAdapter(DbPointer);
            int ret = a.Update(ent, audit);
            return ret;
        }

        public int Delete(WordEntity ent, bool audit = false)
        {
            // Same Id guard as SetupHandler.Delete: a missing Id returns -1 without touching the
            // adapter.
            if (!ent.Id.HasValue)
            {
                ErrMsg = "The record Id must not be blank.";
                return -1;
            }
            PrepareRecordAudit(ent);

            WordAdapter a = new WordAdapter(DbPointer);
            int ret = a.Delete(ent, audit);

            return ret;
        }
    }
    public class WorkDayHandler : BaseHandler
    {
        public WorkDayHandler(CredentialToken credentialToken)
            : base(credentialToken)
        {

        }

        public DataTable Get(WorkDayParam param)
        {
            WorkDayAdapter a = new WorkDayAdapter(DbPointer);

            DataTable dt = a.Open(param);
            return dt;
        }

        /// <summary>
        /// Convenience overload that builds a WorkDayParam with only Query.Date and Query.State
        /// set; a null state is passed on as null.
        /// </summary>
        public DataTable Get(DateTime date, string state)
        {
            WorkDayParam param = new WorkDayParam();
            param.Query.Date = date;
            param.Query.State = state;

            WorkDayAdapter a = new WorkDayAdapter(DbPointer);
            DataTable dt = a.Open(param);
            return dt;
        }

        public WorkDayEntity GetEntity(WorkDayParam param)
        {
            DataTable dt = Get(param);

            return dt.ToClass<WorkDayEntity>();
        }

        public IEnumerable<WorkDayEntity> GetEntities(WorkDayParam param)
        {
            DataTable dt = Get(param);
            return dt.ToCollection<WorkDayEntity>();
        }

        /// <summary>
        /// Unlike the other handlers here, WorkDayHandler runs PrepareRecordAudit on Insert and
        /// Update as well as on Delete.
        /// </summary>
        public int Insert(WorkDayEntity ent, bool audit=false)
        {
            PrepareRecordAudit(ent);

            WorkDayAdapter a = new WorkDayAdapter(DbPointer);
            int ret = a.Insert(ent, audit);
            return ret;
        }

        public int Update(WorkDayEntity ent, bool audit=false)
        {
            PrepareRecordAudit(ent);

            WorkDayAdapter a = new WorkDayAdapter(DbPointer);
            int ret = a.Update(ent, audit);
            return ret;
        }

        public int Delete(WorkDayEntity ent, bool audit=false)
        {
            // A missing Id returns -1 with ErrMsg before PrepareRecordAudit runs, so an entity
            // without Id is never prepared here.
            if (!ent.Id.HasValue)
            {
                ErrMsg = "The record Id must not be blank.";
                return -1;
            }

            PrepareRecordAudit(ent);

            WorkDayAdapter a = new WorkDayAdapter(DbPointer);
            int ret = a.Delete(ent, audit);
            return ret;
        }
    }
}

/*
 * Reads and writes report log rows through ReportLogAdapter on the inherited DbPointer. Unlike the
 * other readers, GetEntity copies the binary REPORT column from the first row onto the entity
 * after ToClass has mapped it.
 */
using System.Collections.Generic;
using System.Data;
using Lorrerex.Misc;
using Lorrerex.Solution.Shared.Adapters;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.Shared.Handlers
{
    public class ReportLogHandler : BaseHandler
    {

        public ReportLogHandler(CredentialToken credentialToken) : base(credentialToken)
        {
        }

        public DataTable Get(int id)
        {
            var param = new ReportLogParam();
            param.Query.Id = id;
            var dt = new ReportLogAdapter(DbPointer).Open(param);
            return dt;

        }
        public DataTable Get(ReportLogParam param)
        {
            var dt = new ReportLogAdapter(DbPointer).Open(param);
            return dt;
        }

        public ReportLogEntity GetEntity(ReportLogParam param)
        {
            var dt = Get(param);
            var rle = dt.ToClass<ReportLogEntity>();

            // REPORT is copied only when at least one row came back and the value is not DBNull.
            // An empty result or a null column leaves Report as ToClass set it. The cast expects
            // the column to hold a byte array.
            if (dt.Rows.Count > 0)
            {
                if (dt.Rows[0]["REPORT"]!=System.DBNull.Value)
                    rle.Report = (byte[])dt.Rows[0]["REPORT"];            
            }
            
            return rle;
        }

        public IEnumerable<ReportLogEntity> GetEntities(ReportLogParam param)
        {
            var dt = Get(param);
            return dt.ToCollection<ReportLogEntity>();
        }

        public int Insert(ReportLogEntity ent)
        {
            var result = new ReportLogAdapter(DbPointer).Insert(ent);
            return result;
        }

        public int Update(ReportLogEntity ent)
        {
            var result = new ReportLogAdapter(DbPointer).Update(ent);
            return result;
        }

    }
}

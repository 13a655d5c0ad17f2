/*
 * Manages main report records through ReportMainAdapter. Reads use a child join when param.Child
 * is set. Insert refuses an Id that a lookup already finds and Update refuses a missing Id, and
 * both report the refusal through ErrMsg and -1. Deletion works from an entity or from a report id
 * turned into a ReportId condition.
 */
using System.Collections.Generic;
using System.Data;
using Lorrerex.Data;
using Lorrerex.Misc;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.Shared.Adapters;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.Shared.Handlers
{
    public class ReportMainHandler : BaseHandler
    {

        public ReportMainHandler(CredentialToken credentialToken) : base(credentialToken)
        {
        }

        public ReportMainEntity GetEntity(ReportMainParam param)
        {
            var dt = Get(param);
            return dt.ToClass<ReportMainEntity>();
        }

        public IEnumerable<ReportMainEntity> GetEntities(ReportMainParam param)
        {
            var dt = Get(param);
            return dt.ToCollection<ReportMainEntity>();
        }

        public DataTable Get(ReportMainParam param)
        {
            var adt = new ReportMainAdapter(DbPointer);

            DataTable dt;
        
                // A set Child selects OpenWithChild. Otherwise the plain Open query runs.
                if (param.Child != null)
                    dt = adt.OpenWithChild(param);
                else
                    dt = adt.Open(param);
        
            return dt;
        }
        /// <summary>
        /// Returns the stored maximum plus one, or 1000 when no row or a blank value comes back. A
        /// result of zero or less is rejected, so 57 gives 58, while -1 gives 0 and leaves 1000.
        /// </summary>
        public int GetMaxReportId()
        {
            var reportId = 1000;
            var prm = new ReportMainParam() { Field = ReportMainParam.Fields.MaxReportId };
            var dt = new ReportMainAdapter(DbPointer).Open(prm);
          
            if (dt.Rows.Count > 0)
            {
                var strNo = dt.Rows[0]["MAX_REPORT_ID"].ToString().Trim();
                if (!string.IsNullOrEmpty(strNo))
                {
                    var current = int.Parse(strNo) + 1;
                    if (current > 0)
                        reportId = current;
                }
            }

            return reportId;
        }

        public int Insert(ReportMainEntity ent)
        {
            // With an Id, a lookup by that Id runs first, and any row it returns stops the insert
            // with ErrMsg and -1. Without an Id, the entity goes straight to the adapter.
            if (ent.Id.HasValue)
            {
                var prm = new ReportMainParam()
                {
                    Query =
                    {
                        Id = ent.Id
                    }
                };
                var dt = Get(prm);
                if (dt.Rows.Count > 0)
                {
                    ErrMsg = "Same record exists.";
                    return -1;

                }
            }


            var result = new ReportMainAdapter(DbPointer).Insert(ent);
            return result;
        }


        public int Update(ReportMainEntity ent)
        {
            if (!ent.Id.HasValue)
            {
                ErrMsg = " ID is missing to update. ";
                return -1;
            }

            var result = new ReportMainAdapter(DbPointer).Update(ent);
            return result;
        }

        public int Delete(ReportMainEntity ent)
        {
            var result = new ReportMainAdapter(DbPointer).Delete(ent);
            return result;
        }

        /// <summary>
        /// Builds an entity carrying a single ReportId condition equal to reportId and passes it to
        /// the same adapter Delete that the entity overload uses.
        /// </summary>
        public int Delete(int reportId)
        {
            var cond = new ConditionItem()
            {
                Name = "ReportId",
                Value = reportId
            };

            var cnds = new ConditionItem[] { cond };

            var ent = new ReportMainEntity()
            {
                Conditions = cnds
            };

            var result = new ReportMainAdapter(DbPointer).Delete(ent);
            return result;
        }

    }
}

/*
 * Builds the SQL pieces for reading MEDTBL limit rows, and deletes such rows by scheme or claim
 * code. Read queries take an ID and a MAX_CLAIM lower bound from a MedTblParam. Delete instead
 * reaches MEDSCH through a subquery and selects MEDTBL rows by the TRNNO values of matching MEDSCH
 * rows. When asked, Delete writes an audit header and its detail rows before the delete statement
 * runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lorrerex.Shared.Entities;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.Claim.Core.Entities;
using Lorrerex.Solution.Claim.Core.Params;
using RecordEntity = Lorrerex.Solution.Shared.Entities.RecordEntity;
using RecordDetailEntity = Lorrerex.Solution.Shared.Entities.RecordDetailEntity;

namespace Lorrerex.Solution.Claim.Data.Adapters
{
    public sealed class MedTblAdapter : BaseAdapter
    {
        #region Properties

        /// <summary>
        /// Gets or sets the name of the Table in database.
        /// </summary>
        public override string TableName { get; set; } = "MEDTBL";
        #endregion

        #region Constructors

        public MedTblAdapter(DbPointer dbPointer)
            : base(dbPointer)
        {
        }
        #endregion

        #region Methods

        /// <summary>
        /// Detail adds the block-year and dependant columns to the Overview set; any other Field
        /// gives "*".
        /// </summary>
        public override string GetField(IParam iparam)
        {
            MedTblParam mtp = (MedTblParam)iparam;
            string field = "*";
            switch (mtp.Field)
            {
                case MedTblParam.Fields.Overview:
                    field = "ID,TRNNO,MAX_CLAIM,[FROM],[TO] " + Environment.NewLine;
                    break;
                case MedTblParam.Fields.Detail:
                    field = "ID,TRNNO,MAX_CLAIM,[FROM],[TO],[BLOCK_YEAR],[DEPENDANT_TYPE],[DEPENDANT_CLAIM] " + Environment.NewLine;
                    break;
            }
            return field;
        }

        /// <summary>
        /// MAX_CLAIM is a lower bound (&gt;=), not an exact match; ID and MAX_CLAIM each apply only
        /// when not null.
        /// </summary>
        public override void GetQuery(IParam iparam
            , ref List<string> queries
            , ref Dictionary<string, object> conditions)
        {
            MedTblParam mtp = (MedTblParam)iparam;
            if (mtp.Query.Id != null)
            {
                conditions.Add("ID", mtp.Query.Id);
                queries.Add("ID={" + "0" + "}ID " + Environment.NewLine);
            }

            if (mtp.Query.GreaterEqualMaxClaim != null)
            {
                conditions.Add("MAX_CLAIM", mtp.Query.GreaterEqualMaxClaim);
                queries.Add("MAX_CLAIM>={" + "0" + "}MAX_CLAIM " + Environment.NewLine);
            }
        }

        public override string GetOrderBy(IParam iparam)
        {
            MedTblParam mtp = (MedTblParam)iparam;
            string str = string.Empty;
            switch (mtp.OrderBy)
            {
                case MedTblParam.OrderBys.ID:
                    str = "ID " + Environment.NewLine;
                    break;
                case MedTblParam.OrderBys.TrnNo:
                    str = "TRNNO " + Environment.NewLine;
                    break;
            }
            return str;
        }

        /// <summary>
        /// Builds its own conditions and fragments instead of going through GetQuery. With only
        /// schemeCode "S1", the statement deletes rows whose TRNNO is among the MEDSCH TRNNO values
        /// of scheme S1. Returns what ExecuteNonQuery returns, or 0 when no code was given.
        /// </summary>
        public int Delete(string schemeCode = null, string claimCode = null, bool audit = false, string currentLocation = null)
        {
            Dictionary<string, object> conditions = new Dictionary<string, object>();

            List<string> queries = new List<string>();

            if (!string.IsNullOrEmpty(schemeCode))
            {
                conditions.Add("SCHEME_CODE", schemeCode);
                queries.Add("TRNNO in (select TRNNO from MEDSCH where SCHEME_CODE={" + "0" + "}SCHEME_CODE) " + Environment.NewLine);
            }
            if (!string.IsNullOrEmpty(claimCode))
            {
                conditions.Add("CLAIM_CODE", claimCode);
                queries.Add("TRNNO in (select TRNNO from MEDSCH where CLAIM_CODE={" + "0" + "}CLAIM_CODE) " + Environment.NewLine);
            }

            // With neither code set there is no condition, so the method returns before any audit
            // or delete statement is reached.
            if (queries.Count == 0)
            {
                return 0;
            }

            if (audit)
            {
                // The audit is built from a new MedTblEntity carrying only the action, location
                // and operation, not the rows being deleted.
                MedTblEntity mte = new MedTblEntity();
                mte.Audit.Action = "Delete";
                mte.Audit.Location = currentLocation;
                // With currentLocation null, the operation becomes "Delete ", since string
                // concatenation treats null as empty.
                mte.Audit.Operation = "Delete " + mte.Audit.Location;
                RecordEntity re = GetAudit(mte);
                List<RecordDetailEntity> details = GetAuditDetails(mte);
                // The header is inserted first because its returned id is needed as the LinkId of
                // each detail row.
                int linkId = InsertAudit(re);
                foreach (var item in details)
                {
                    item.LinkId = linkId;
                    InsertAudit(item);
                }
            }
            // The conditions dictionary supplies the values for the names marked with {0} in the
            // joined fragments.
            string syntax = "delete from " + TableName + " " + JoinQuery(queries, "");
            return ExecuteNonQuery(syntax, conditions);
        }
        #endregion
    }
}

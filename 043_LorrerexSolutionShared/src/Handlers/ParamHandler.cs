/*
 * Reads and writes module parameter rows (code, three values, category, sort order) through
 * ParamAdapter. One constructor overload switches the handler, and the passed token, to another
 * company named by the module's merged_company parameter. Single inserts check Code and Module for
 * duplicates first. Batch inserts run in one transaction on a separately opened connection. Save
 * upserts by matching Code, Module, Category and Genre.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.Data.Helpers;
using Lorrerex.Misc;
using Lorrerex.Shared.Entities;
using Lorrerex.Solution.Shared.Adapters;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.Shared.Handlers
{
    public class ParamHandler : BaseHandler
    {
        #region Contructor

        public ParamHandler(CredentialToken credentialToken) : base(credentialToken) { }

        /// <summary>
        /// Looks up the merged_company parameter for the token's module. When a row is found, its
        /// VALUE1 becomes the company on both the passed token and DbPointer, so later calls
        /// through this handler target that company. When no row is found, the company stays
        /// unchanged.
        /// </summary>
        public ParamHandler(CredentialToken credentialToken, bool mergeCom) : base(credentialToken)
        {
            var param = new ParamParam
            {
                Field = ParamParam.Fields.Token,
                Query =
                {
                    Module = credentialToken.Module,
                    Code = "merged_company"
                }
            };
            var dt = new ParamAdapter(DbPointer).Open(param);
            if (dt.Rows.Count > 0)
            {
                var value1 = dt.Rows[0]["VALUE1"].ToTrim();
                credentialToken.Company = value1;
                DbPointer.Company = value1;
            }
        }

        public ParamHandler(CredentialToken credentialToken, Action<object> func) : base(credentialToken, func) { }

        #endregion

        #region Public Methods
        public DataTable Get(ParamParam prm)
        {
            var adapter = new ParamAdapter(DbPointer);
            return adapter.Open(prm);
        }


        public ParamEntity GetEntity(ParamParam param)
        {
            var dt = Get(param);
            return dt.ToClass<ParamEntity>();
        }

        public IEnumerable<ParamEntity> GetEntities(ParamParam param)
        {
            var dt = Get(param);
            return dt.ToCollection<ParamEntity>();
        }

        public DataTable GetOldParamData(string category, string likeParam)
        {
            var adapter = new ParamAdapter(DbPointer);
            // Passes the category and the like pattern straight to the adapter's query.
            return adapter.GetOldParamData(category, likeParam);
        }

        public int Insert(ParamEntity ent, bool validate = true)
        {
            if (validate)
            {
                var param = new ParamParam
                {
                    Query =
                    {
                        Code = ent.Code,
                        Module = ent.Module
                    }
                };
                var existing = Get(param);
                if (existing.Rows.Count > 0)
                {
                    // An existing Code/Module row blocks the insert unless all three of its
                    // DATA_TYPE columns are non-empty. For example, DATA_TYPE3 being blank makes
                    // this return -1 with "Same record exists.". With validate false the check is
                    // skipped.
                    if (!string.IsNullOrEmpty(existing.Rows[0]["DATA_TYPE1"].ToTrim()) &&
                        !string.IsNullOrEmpty(existing.Rows[0]["DATA_TYPE2"].ToTrim()) && !string.IsNullOrEmpty(existing.Rows[0]["DATA_TYPE3"].ToTrim()))
                    {
                    }
                    else
                    {
                        ErrMsg = "Same record exists.";
                        return -1;
                    }
                }
            }
            PrepareRecordAudit(ent);
            var result = new ParamAdapter(DbPointer).Insert(ent, true);
            return result;
        }

        /// <summary>
        /// Inserts a batch in one transaction on a helper built from the token's company, language,
        /// audit, root and database credentials. The first duplicate Code/Module or negative
        /// adapter result rolls back the whole batch, closes the connection and returns -1.
        /// </summary>
        public int Insert(List<ParamEntity> ents)
        {
            var result = 0;
            var adapter = new ParamAdapter(DbPointer);
            var helper = DbHelperFactory.Instance(new DbConnToken(CredentialToken.Company, CredentialToken.Language, CredentialToken.AuditOff, CredentialToken.IsRoot, CredentialToken.DbUser, CredentialToken.DbPassword));
            helper.OpenConnection();
            var trans = helper.BeginTransaction();
            foreach (var ent in ents)
            {
                var param = new ParamParam
                {
                    Query =
                    {
                        Code = ent.Code,
                        Module = ent.Module
                    }
                };
                var existing = Get(param);
                if (existing.Rows.Count > 0)
                {
                    trans.Rollback();
                    helper.CloseConnection();
                    // ErrMsg is "Same record exists." for a duplicate and empty for an adapter
                    // failure.
                    ErrMsg = "Same record exists.";
                    return -1;
                }
                // Only these columns are written on this path, so other entity fields such as
                // Genre are not stored.
                var dict = new Dictionary<string, object>
                {
                    {"MODULE", ent.Module},
                    {"CODE", ent.Code},
                    {"VALUE1", ent.Value1},
                    {"VALUE2", ent.Value2},
                    {"VALUE3", ent.Value3},
                    {"CATEGORY", ent.Category},
                    {"SORT_NO", ent.SortNo}
                };
                result = adapter.Insert(dict, trans);
                if (result < 0)
                {
                    trans.Rollback();
                    helper.CloseConnection();
                    ErrMsg = "";
                    return -1;
                }
                // After a successful commit the returned value is the last adapter result plus
                // one.
                result++;
            }
            helper.CommitTransaction();
            helper.CloseConnection();
            return result;
        }
        public int Update(ParamEntity ent)
        {
            PrepareRecordAudit(ent);
            var result = new ParamAdapter(DbPointer).Update(ent, true);
            return result;
        }

        public int Delete(ParamEntity ent)
        {
            // Audit fields are prepared before the delete, and the adapter is called with auditing
            // on.
            PrepareRecordAudit(ent);
            var result = new ParamAdapter(DbPointer).Delete(ent, true);
            return result;
        }
        public int Delete(Dictionary<string, object> conditions, IDbTransaction trans = null)
        {
            return new ParamAdapter(DbPointer).Delete(conditions, trans: trans);
        }

        public int Save(ParamEntity ent)
        {
            var adapter = new ParamAdapter(DbPointer);
            var param = new ParamParam
            {
                Query =
                {
                    Code = ent.Code,
                    Module = ent.Module,
                    Category = ent.Category,
                    Genre = ent.Genre,
                }
            };
            var existing = Get(param);
            var hasExisting = existing.Rows.Count > 0;
            // The ID of the first matching row is copied into ent, replacing any Id the caller
            // set, so Update targets that row.
            if (hasExisting) ent.Id = existing.Rows[0]["ID"].ToInt();
            var result = hasExisting ? adapter.Update(ent) : adapter.Insert(ent);
            return result;
        }

        public void SyncModule()
        {
            // Runs the adapter's sync only when DbType is "SQL"; for other database types it does
            // nothing.
            if (CredentialToken.DbType == "SQL")
            {
                new ParamAdapter(DbPointer).Sync();
            }
        }

        #endregion
    }
}

/*
 * Reads and writes code records through CodeAdapter, and each call builds a fresh adapter on the
 * handler's DbPointer. Lookups all go through Get(CodeParam), which returns a DataTable. The
 * entity methods map that table to CodeEntity objects. The convenience lookups only preset
 * Category, plus a Basic field set for departments. Insert checks for an existing Code and
 * Category pair before handing off to InsertCode, and entity-based writes run PrepareRecordAudit
 * before the adapter call. When the handler itself rejects a request, it returns -1 and sets
 * ErrMsg.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Collections;
using System.Reflection;
using System.ServiceModel;

using Lorrerex.Shared.Items;

using Lorrerex.Solution.Shared.Tokens;

using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Adapters;
using System.Data.Linq.Mapping;

using Lorrerex.Misc;
namespace Lorrerex.Solution.Shared.Handlers
{
    public class CodeHandler : BaseHandler
    {
        public CodeHandler(CredentialToken credentialToken)
            : base(credentialToken)
        {
        }

        /// <summary>
        /// Whatever mergeCom holds, this overload looks up the "merged_company" parameter for the
        /// token's module. When its Value1 is non-empty, it switches the company on both
        /// CredentialToken and DbPointer, so every later query from this handler targets that
        /// company.
        /// </summary>
        public CodeHandler(CredentialToken credentialToken, bool mergeCom)
            : base(credentialToken)
        {
            ParamParam param = new ParamParam() { Field = ParamParam.Fields.Token
                , Query = { Module = credentialToken.Module, Code = "merged_company" } };
            ParamEntity paramEnt = new ParamHandler(credentialToken).GetEntity(param);
            if (!string.IsNullOrEmpty(paramEnt.Value1))
            {
                this.CredentialToken.Company = paramEnt.Value1;
                // DbPointer has to change as well because every adapter in this handler is built
                // from DbPointer, not from the token.
                this.DbPointer.Company = paramEnt.Value1;
            }
        }        

        public DataTable Get(CodeParam param)
        {
            var adapter = new CodeAdapter(this.DbPointer);
            DataTable dt = adapter.Open(param, null);
            return dt;
        }

        public DataTable Get(string code, string category)
        {
            CodeParam param = new CodeParam() { Query = { Code = code, Category = category } };
            return Get(param);
        }

        /// <summary>
        /// ToClass maps the result table to a single entity; how an empty or multi-row table is
        /// handled is decided by that extension.
        /// </summary>
        public CodeEntity GetEntity(CodeParam param)
        {
            DataTable dt = this.Get(param);
            return dt.ToClass<CodeEntity>();
        }

        public IEnumerable<CodeEntity> GetEntities(CodeParam param)
        {
            DataTable dt = this.Get(param);
            return dt.ToCollection<CodeEntity>();
        }

        public IEnumerable<CodeEntity> GetEntities(string category)
        {
            CodeParam param = new CodeParam() { Query = { Category = category } };
            DataTable dt = this.Get(param);
            return dt.ToCollection<CodeEntity>();
        }

        public IEnumerable<CodeEntity> GetDepartments()
        {
            // Only departments request the Basic field set; sections and locations use the param's
            // default fields.
            CodeParam param = new CodeParam() { Field = CodeParam.Fields.Basic, Query = { Category = "DEP" } };
            DataTable dt = this.Get(param);
            return dt.ToCollection<CodeEntity>();
        }

        public IEnumerable<CodeEntity> GetSections()
        {
            CodeParam param = new CodeParam() { Query = { Category = "SEC" } };
            DataTable dt = this.Get(param);
            return dt.ToCollection<CodeEntity>();
        }

        public IEnumerable<CodeEntity> GetLocations()
        {
            CodeParam param = new CodeParam() { Query = { Category = "LOC" } };
            DataTable dt = this.Get(param);
            return dt.ToCollection<CodeEntity>();
        }

        /// <summary>
        /// Returns -1 with ErrMsg "Same record exists." when any row already matches this Code and
        /// Category; otherwise returns the result of InsertCode.
        /// </summary>
        public int Insert(CodeEntity code, bool audit = false)
        {
            var adapter = new CodeAdapter(this.DbPointer);
            CodeParam param = new CodeParam()
            {
                Query = { Code = code.Code, Category = code.Category }
            };
            DataTable dt = Get(param);
            if (dt.Rows.Count > 0)
            {
                base.ErrMsg = "Same record exists.";
                return -1;
            }

            var result = this.InsertCode(code, audit);

            return result;
        }

        /// <summary>
        /// Skips the duplicate check, so callers using this directly must ensure uniqueness
        /// themselves; audit data is prepared on the entity before the adapter writes it.
        /// </summary>
        public int InsertCode(CodeEntity code, bool audit = false)
        {
            var adapter = new CodeAdapter(this.DbPointer);
            this.PrepareRecordAudit(code);
            return adapter.Insert(code, audit);
        }

        /// <summary>
        /// Raw column-value insert with no duplicate check and no audit preparation.
        /// </summary>
        public int Insert(Dictionary<string, object> values)
        {
            var adapter = new CodeAdapter(this.DbPointer);
            return adapter.Insert(values, null);
        }

        /// <summary>
        /// An entity without an Id is rejected with -1 before any audit preparation or database
        /// call.
        /// </summary>
        public int Update(CodeEntity code, bool audit = false)
        {
            if (!code.Id.HasValue)
            {
                base.ErrMsg = "Record Id is missing.";
                return -1;
            }

            this.PrepareRecordAudit(code);
            var adapter = new CodeAdapter(this.DbPointer);
            return adapter.Update(code, audit);
        }

        public int Update(Dictionary<string, object> values, Dictionary<string, object> conditions)
        {
            var adapter = new CodeAdapter(this.DbPointer);
            return adapter.Update(values, conditions, null);
        }

        public int Delete(CodeEntity ent, bool audit = false)
        {
            PrepareRecordAudit(ent);
            var adapter = new CodeAdapter(this.DbPointer);
            return adapter.Delete(ent, audit);
        }

        /// <summary>
        /// trans is passed through to the adapter so the delete can join a caller's transaction.
        /// </summary>
        public int Delete(Dictionary<string, object> conditions, IDbTransaction trans = null)
        {
            var adapter = new CodeAdapter(this.DbPointer);
            return adapter.Delete(conditions, trans);
        }
    }
}

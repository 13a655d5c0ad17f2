/*
 * Looks up and maintains code records, identified by CodeId within a Category, through a
 * CodeAdapter created per call over DbPointer. Every read ends in Get(CodeParam), which wraps
 * failures in a thrown CustomException; the other read overloads and the GetDepartments,
 * GetSections and GetLocations helpers only fill Query.CodeId and Query.Category before calling
 * it. Entity writes call PrepareRecordAudit whatever the audit flag is, while the dictionary
 * overloads pass raw column values and conditions straight to the adapter. Insert(CodeEntity)
 * first queries for the same CodeId and Category and refuses a match.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.Shared2.Entities;
using Lorrerex.Misc;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Shared2.Adapters;
using Lorrerex.Solution.Shared2.Params;

namespace Lorrerex.Solution.Shared2.Handlers
{
    public class CodeHandler : BaseHandler
    {
        public CodeHandler(CredentialToken credentialToken)
            : base(credentialToken)
        {
        }

        public DataTable Get(CodeParam param)
        {
            var adapter = new CodeAdapter(DbPointer);
            try
            {
                return adapter.Open(param);
            }
            catch (Exception ex)
            {
                CustomException = new CustomException() { Exception = ex, ExceptionType = ExceptionType.DbOpenIssue };
                throw CustomException;
            }
        }

        public DataTable Get(string codeId, string category)
        {
            // Query = { ... } is a nested object initializer: it sets CodeId and Category on the
            // Query object CodeParam already holds instead of assigning a new one.
            var param = new CodeParam()
            {
                Query =
                {
                    CodeId = codeId,
                    Category = category
                }
            };
            return Get(param);
        }

        public CodeEntity GetEntity(CodeParam param)
        {
            var dt = Get(param);
            return dt.ToClass<CodeEntity>();
        }

        public IEnumerable<CodeEntity> GetEntities(CodeParam param)
        {
            var dt = Get(param);
            return dt.ToCollection<CodeEntity>();
        }

        /// <summary>
        /// Filters on Category alone, so every code in that category is returned.
        /// </summary>
        public IEnumerable<CodeEntity> GetEntities(string category)
        {
            var param = new CodeParam()
            {
                Query =
                {
                    Category = category
                }
            };
            var dt = Get(param);
            return dt.ToCollection<CodeEntity>();
        }

        /// <summary>
        /// Same as GetEntities("Department"); GetSections and GetLocations differ only in the
        /// category string.
        /// </summary>
        public IEnumerable<CodeEntity> GetDepartments()
        {
            var param = new CodeParam()
            {
                Query =
                {
                    Category = "Department"
                }
            };
            var dt = Get(param);
            return dt.ToCollection<CodeEntity>();
        }

        public IEnumerable<CodeEntity> GetSections()
        {
            var param = new CodeParam()
            {
                Query =
                {
                    Category = "Section"
                }
            };
            var dt = Get(param);
            return dt.ToCollection<CodeEntity>();
        }

        public IEnumerable<CodeEntity> GetLocations()
        {
            var param = new CodeParam()
            {
                Query =
                {
                    Category = "Location"
                }
            };
            var dt = Get(param);
            return dt.ToCollection<CodeEntity>();
        }

        /// <summary>
        /// If any row already matches CodeId and Category, ErrMsg is set and -1 returned without
        /// throwing; a failing lookup throws from Get before this check. PrepareRecordAudit runs
        /// whatever audit is, and audit is only forwarded to the adapter.
        /// </summary>
        public int Insert(CodeEntity code, bool audit = false)
        {
            var adapter = new CodeAdapter(DbPointer);
            var param = new CodeParam()
            {
                Query =
                {
                    CodeId = code.CodeId,
                    Category = code.Category
                }
            };
            var dt = Get(param);
            if (dt.Rows.Count > 0)
            {
                ErrMsg = "Same record exists.";
                return -1;
            }

            try
            {
                PrepareRecordAudit(code);
                return adapter.Insert(code, audit);
            }
            catch (Exception ex)
            {
                CustomException = new CustomException() {Exception = ex, ExceptionType = ExceptionType.DbInsertIssue};
                throw CustomException;
            }
        }

        /// <summary>
        /// The dictionary goes to the adapter unchanged, with no duplicate check and no audit
        /// stamping.
        /// </summary>
        public int Insert(Dictionary<string, object> values)
        {
            var adapter = new CodeAdapter(DbPointer);
            try
            {
                return adapter.Insert(values);
            }
            catch (Exception ex)
            {
                CustomException = new CustomException() { Exception = ex, ExceptionType = ExceptionType.DbInsertIssue };
                throw CustomException;
            }
        }

        /// <summary>
        /// A missing Id returns -1 with ErrMsg set. On adapter failure the exception is stored in
        /// CustomException, but the bare throw rethrows the original exception rather than the
        /// wrapper.
        /// </summary>
        public int Update(CodeEntity code, bool audit = false)
        {
            var adapter = new CodeAdapter(DbPointer);
            if (!code.Id.HasValue)
            {
                ErrMsg = "Record Id is missing.";
                return -1;
            }

            try
            {
                PrepareRecordAudit(code);
                return adapter.Update(code, audit);
            }
            catch (Exception ex)
            {
                CustomException = new CustomException() { Exception = ex, ExceptionType = ExceptionType.DbUpdateIssue };
                throw;
            }
        }

        /// <summary>
        /// Both dictionaries go to the adapter unchanged; failures are rethrown as a
        /// CustomException tagged DbUpdateIssue.
        /// </summary>
        public int Update(Dictionary<string, object> values, Dictionary<string, object> conditions)
        {
            var adapter = new CodeAdapter(DbPointer);
            try
            {
                return adapter.Update(values, conditions);
            }
            catch (Exception ex)
            {
                CustomException = new CustomException() { Exception = ex, ExceptionType = ExceptionType.DbUpdateIssue };
                throw CustomException;
            }
        }

        /// <summary>
        /// There is no try block, so adapter exceptions reach the caller unwrapped and
        /// CustomException is not set.
        /// </summary>
        public int Delete(CodeEntity ent, bool audit = false)
        {
            PrepareRecordAudit(ent);
            return new CodeAdapter(DbPointer).Delete(ent, audit);
        }

        /// <summary>
        /// The optional transaction is forwarded to the adapter so the delete can join a caller's
        /// transaction; exceptions are not wrapped.
        /// </summary>
        public int Delete(Dictionary<string, object> conditions, IDbTransaction trans = null)
        {
            return new CodeAdapter(DbPointer).Delete(conditions, trans);
        }
    }
}

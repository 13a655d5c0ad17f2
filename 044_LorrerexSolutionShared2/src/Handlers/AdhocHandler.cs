/*
 * Manages adhoc rows through an AdhocAdapter created per call over DbPointer; DeleteInsert writes
 * them with the credential's company, user id and an employee id. Get, GetEntity, GetEntities,
 * Insert, Update and Delete follow one pattern: reads and Insert wrap failures in a thrown
 * CustomException, while Update and Delete record it and return -1. DeleteInsert replaces the
 * signed-in user's whole set by deleting the rows that match the credential's company and user id
 * and inserting one row per given employee id. It runs those steps inside a transaction opened
 * through a DbHelperFactory helper built from the adapter's connection token.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.Shared2.Entities;
using Lorrerex.Data.Helpers;
using Lorrerex.Misc;
using Lorrerex.Solution.Shared.Managers;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Shared2.Adapters;
using Lorrerex.Solution.Shared2.Params;

namespace Lorrerex.Solution.Shared2.Handlers
{
    public sealed class AdhocHandler : BaseHandler
    {
        public AdhocHandler(CredentialToken credentialToken)
            : base(credentialToken)
        {
        }

        /// <summary>
        /// Adapter failures are rethrown as a CustomException tagged DbOpenIssue, which GetEntity
        /// and GetEntities also surface.
        /// </summary>
        public DataTable Get(AdhocParam param)
        {
            var adapter = new AdhocAdapter(DbPointer);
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

        public AdhocEntity GetEntity(AdhocParam param)
        {
            return Get(param).ToClass<AdhocEntity>();
        }

        public IEnumerable<AdhocEntity> GetEntities(AdhocParam param)
        {
            return Get(param).ToCollection<AdhocEntity>();
        }

        public int Insert(AdhocEntity ent, bool audit = false)
        {
            var adapter = new AdhocAdapter(DbPointer);
            try
            {
                if (audit)
                    PrepareRecordAudit(ent);

                return adapter.Insert(ent, audit);
            }
            catch (Exception ex)
            {
                CustomException = new CustomException() { Exception = ex, ExceptionType = ExceptionType.DbInsertIssue };
                throw CustomException;
            }
        }

        /// <summary>
        /// A missing Id returns -1 with ErrMsg set; an adapter failure also returns -1, with the
        /// exception kept in CustomException instead of thrown.
        /// </summary>
        public int Update(AdhocEntity ent, bool audit = false)
        {
            var adapter = new AdhocAdapter(DbPointer);
            if (!ent.Id.HasValue)
            {
                ErrMsg = " ID is missing to update. ";
                return -1;
            }
            try
            {
                if (audit)
                    PrepareRecordAudit(ent);

                return adapter.Update(ent, audit);
            }
            catch (Exception ex)
            {
                CustomException = new CustomException() { Exception = ex, ExceptionType = ExceptionType.DbUpdateIssue };
                return -1;
            }
        }

        public int Delete(AdhocEntity ent, bool audit = false)
        {
            var adapter = new AdhocAdapter(DbPointer);
            try
            {
                if (audit)
                    PrepareRecordAudit(ent);

                return adapter.Delete(ent, audit);
            }
            catch (Exception ex)
            {
                CustomException = new CustomException() { Exception = ex, ExceptionType = ExceptionType.DbDeleteIssue };
                return -1;
            }
        }

        /// <summary>
        /// Returns the adapter result of the last insert, or of the delete when empIds is empty,
        /// and -1 if any step throws. An empty list therefore clears the current user's rows
        /// without adding any.
        /// </summary>
        public int DeleteInsert(List<string> empIds, bool audit = false)
        {
            var adapter = new AdhocAdapter(DbPointer);
            // The helper is built from the adapter's connection token and owns the connection and
            // transaction that the adapter calls below receive.
            var helper = DbHelperFactory.Instance(adapter.DbConnToken);
            int currResult = -1;
            try
            {
                // With auditing on, one action record named DeleteInsert lists every employee id;
                // it is written before the connection opens and the transaction begins. The
                // adapter calls themselves get audit false.
                if (audit)
                {
                    var insertValue = new Dictionary<string, object>();
                    for (int i = 0; i < empIds.Count; i++)
                    {
                        // Keys are numbered from 1: for empIds ["A7", "B2"] the dictionary holds
                        // "Emp Id 1" = "A7" and "Emp Id 2" = "B2".
                        insertValue.Add(string.Format("Emp Id {0}", i + 1), empIds[i]);
                    }

                    var actMgr = new ActionManager(CredentialToken);
                    actMgr.Insert("DeleteInsert", insertValue);
                }

                // The delete and the inserts run in one transaction, so if an insert fails the
                // method returns -1 and the old rows are kept.
                helper.OpenConnection();
                var trans = helper.BeginTransaction();
                // The conditions are the credential's company and user id, so only the signed-in
                // user's rows in that company are removed before the new set is inserted.
                currResult = adapter.Delete(new AdhocEntity()
                {
                    Conditions = new ConditionItem[]
                    {
                        new ConditionItem(){ Name = "ComId", Value = CredentialToken.Company },
                        new ConditionItem(){ Name = "UserId", Value = CredentialToken.UserId }
                    }
                }, false, trans);

                foreach (var empId in empIds)
                {
                    // Each insert overwrites currResult, so only the last row's result is
                    // returned.
                    currResult = adapter.Insert(new AdhocEntity() { ComId = CredentialToken.Company, UserId = CredentialToken.UserId, EmpId = empId }, false, trans);
                }
                helper.CommitTransaction();
            }
            catch (Exception ex)
            {
                // The exception is tagged DbDeleteIssue even when an insert failed, and the
                // connection is closed here because the early return skips the close after the try
                // block.
                helper.RollbackTransaction();
                helper.CloseConnection();
                CustomException = new CustomException() { Exception = ex, ExceptionType = ExceptionType.DbDeleteIssue };
                return -1;
            }
            helper.CloseConnection();
            return currResult;
        }
    }
}

/*
 * Reads and writes MedTbl records through MedTblAdapter, creating one adapter per call on
 * DbPointer. Get uses OpenWithChild when the param has a Child, and it stores any read error in a
 * CustomException tagged SelectSql and throws it. Insert checks for an existing Id through Get
 * before writing and rethrows write errors, while Update and both Delete overloads store the error
 * and return -1. The second Delete takes scheme and claim codes rather than an entity.
 */
#region

using System;
using System.Data;
using Lorrerex.Misc;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.Claim.Core.Entities;
using Lorrerex.Solution.Claim.Core.Params;
using Lorrerex.Solution.Claim.Data.Adapters;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Tokens;

#endregion

namespace Lorrerex.Solution.Claim.Business.Handlers
{
    public sealed class MedTblHandler : BaseHandler
    {
        public MedTblHandler(CredentialToken credentialToken) : base(credentialToken)
        {
        }

        #region "DATA"

        public MedTblEntity GetEntity(MedTblParam param)
        {
            return Get(param).ToClass<MedTblEntity>();
        }

        public System.Collections.Generic.IEnumerable<MedTblEntity> GetEntities(MedTblParam param)
        {
            return Get(param).ToCollection<MedTblEntity>();
        }

        public DataTable Get(MedTblParam param)
        {
            var adapter = new MedTblAdapter(DbPointer);
            DataTable dt;
            try
            {
                dt = param.Child != null
                         ? adapter.OpenWithChild(param)
                         : adapter.Open(param);
            }
            catch (Exception exp)
            {
                CustomException = new CustomException {Exception = exp, ExceptionType = ExceptionType.SelectSql};
                throw CustomException;
            }
            return dt;
        }

        #endregion

        #region "INSERT, UPDATE & DELETE"

        /// <summary>
        /// The adapter is created before the duplicate check. If that check's Get fails, its
        /// CustomException leaves Insert before the try below, tagged SelectSql rather than
        /// InsertSql.
        /// </summary>
        public int Insert(MedTblEntity ent)
        {
            var adapter = new MedTblAdapter(DbPointer);

            // check existiing record
            var param = new MedTblParam {Query = {Id = ent.Id}};
            DataTable dt = Get(param);
            // A row with the same Id sets ErrMsg and returns -1 without calling the adapter.
            if (dt.Rows.Count > 0)
            {
                ErrMsg = "Same record exists.";
                return -1;
            }
            try
            {
                int retVal = adapter.Insert(ent);
                return retVal;
            }
            catch (Exception exp)
            {
                CustomException = new CustomException {Exception = exp, ExceptionType = ExceptionType.InsertSql};
                throw CustomException;
            }
        }

        public int Update(MedTblEntity ent)
        {
            var adapter = new MedTblAdapter(DbPointer);

            // Conditions for Placing Update Operation 
            if (ent.Id == null)
            {
                // A null Id is refused here, before any database call is made.
                ErrMsg = " ID is missing to update. ";
                return -1;
            }
            try
            {
                int retVal = adapter.Update(ent);
                return retVal;
            }
            catch (Exception exp)
            {
                CustomException = new CustomException {Exception = exp, ExceptionType = ExceptionType.UpdateSql};
                return -1;
            }
        }

        /// <summary>
        /// Any failure is stored as DeleteSql and reported as -1; no check runs on the entity
        /// first.
        /// </summary>
        public int Delete(MedTblEntity ent)
        {
            var adapter = new MedTblAdapter(DbPointer);
            try
            {
                int retVal = adapter.Delete(ent);
                return retVal;
            }
            catch (Exception exp)
            {
                CustomException = new CustomException {Exception = exp, ExceptionType = ExceptionType.DeleteSql};
                return -1;
            }
        }

        /// <summary>
        /// All four arguments are optional and passed to the adapter as given, so the adapter
        /// decides which rows a call removes. Any exception is stored as DeleteSql and -1 is
        /// returned.
        /// </summary>
        public int Delete(string schemeCode = null, string claimCode = null, bool audit = false, string currentLocation = null)
        {
            try
            {
                var adapter = new MedTblAdapter(DbPointer);
                int retVal = adapter.Delete(schemeCode, claimCode, audit, currentLocation);
                return retVal;
            }
            catch (Exception exp)
            {
                CustomException = new CustomException {Exception = exp, ExceptionType = ExceptionType.DeleteSql};
                return -1;
            }
        }

        #endregion
    }
}

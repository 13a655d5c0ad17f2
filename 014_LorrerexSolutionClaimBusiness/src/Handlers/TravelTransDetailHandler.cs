/*
 * Manages travel transaction detail rows through TravelTransDetailAdapter, plus a field-selective
 * read keyed by transaction number, record id and category. All calls share the inherited
 * DbPointer and the CustomException field. Reads and Insert rethrow the wrapped exception, while
 * Update and Delete keep it and return -1. Insert checks through Get for an existing row with the
 * same Id before inserting.
 */
using System;
using System.Data;

using System.Collections.Generic;
using Lorrerex.Shared.Items;

using Lorrerex.Solution.Shared.Adapters;
using Lorrerex.Misc;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Claim.Core.Entities;
using Lorrerex.Solution.Claim.Data.Adapters;
using Lorrerex.Solution.Claim.Core.Params;

namespace Lorrerex.Solution.Claim.Business.Handlers
{
    public sealed class TravelTransDetailHandler : BaseHandler
    {
        #region "Constructor"

        public TravelTransDetailHandler(
            CredentialToken credentialToken
        )
            : base(credentialToken)
        {
        }

        #endregion

        #region "Public members"

        public TravelTransDetailEntity GetEntity(
            TravelTransDetailParam param
        )
        {
            return Get(param).ToClass<TravelTransDetailEntity>();
        }

        public IEnumerable<TravelTransDetailEntity> GetEntities(
            TravelTransDetailParam param
        )
        {
            return Get(param).ToCollection<TravelTransDetailEntity>();
        }

        /// <summary>
        /// Chooses OpenWithChild when param.Child is set, otherwise Open. Failures are rethrown as
        /// DataRetrievalError.
        /// </summary>
        public DataTable Get(
            TravelTransDetailParam param
        )
        {
            TravelTransDetailAdapter dataAdapter = new TravelTransDetailAdapter(DbPointer);

            DataTable dataTable;

            try
            {
                dataTable = param.Child != null ? dataAdapter.OpenWithChild(param) : dataAdapter.Open(param);
            }
            catch (Exception exception)
            {
                this.CustomException = new CustomException
                {
                    Exception = exception,
                    ExceptionType = ExceptionType.DataRetrievalError
                };

                throw this.CustomException;
            }

            return dataTable;
        }

        /// <summary>
        /// Passes fields, transNo, recordId and category unchanged to the adapter and returns its
        /// table. This overload does not go through the param-based Open paths.
        /// </summary>
        public DataTable Get(string[] fields, string transNo, string recordId, string category)
        {
            try
            {
                var adapter = new TravelTransDetailAdapter(DbPointer);
                return adapter.Get(fields, transNo, recordId, category);
            }
            catch (Exception e)
            {
                this.CustomException = new CustomException
                {
                    Exception = e,
                    ExceptionType = ExceptionType.DataRetrievalError
                };

                throw this.CustomException;
            }
        }

        public int Insert(
            TravelTransDetailEntity ent
        )
        {
            TravelTransDetailAdapter dataAdapter = new TravelTransDetailAdapter(DbPointer);

            TravelTransDetailParam param = new TravelTransDetailParam
            {
                Query = { Id = ent.Id }
            };

            int rowsAffected;

            // Runs before the try, so a lookup failure is thrown as DataRetrievalError and no
            // insert is attempted. Any row with ent.Id gives -1 with ErrMsg set.
            DataTable dataTable = Get(param);

            if (dataTable.Rows.Count > 0)
            {
                ErrMsg = "Same record exists.";
                return -1;
            }

            try
            {
                rowsAffected = dataAdapter.Insert(ent);
            }
            catch (Exception exception)
            {
                this.CustomException = new CustomException
                {
                    Exception = exception,
                    ExceptionType = ExceptionType.DataInsertError
                };

                // Unlike in Update and Delete, an insert failure is stored and then thrown to the
                // caller.
                throw this.CustomException;
            }

            return rowsAffected;
        }

        public int Update(
            TravelTransDetailEntity ent
        )
        {
            TravelTransDetailAdapter dataAdapter = new TravelTransDetailAdapter(DbPointer);

            int rowsAffected;

            // A null Id returns -1 and sets only ErrMsg, so the caller tells the two -1 cases
            // apart by which field was set.
            if (!ent.Id.HasValue)
            {
                ErrMsg = " ID is missing to update. ";
                return -1;
            }

            try
            {
                rowsAffected = dataAdapter.Update(ent);
            }
            catch (Exception exception)
            {
                this.CustomException = new CustomException
                {
                    Exception = exception,
                    ExceptionType = ExceptionType.DataUpdateError
                };

                // A -1 from here comes with CustomException set to DataUpdateError.
                return -1;
            }

            return rowsAffected;
        }

        public int Delete(
            TravelTransDetailEntity ent
        )
        {
            TravelTransDetailAdapter dataAdapter = new TravelTransDetailAdapter(DbPointer);

            int rowsAffected;

            try
            {
                rowsAffected = dataAdapter.Delete(ent);
            }
            catch (Exception exception)
            {
                this.CustomException = new CustomException
                {
                    Exception = exception,
                    ExceptionType = ExceptionType.DataDeleteError
                };

                // Delete failures are reported only as -1, with DataDeleteError kept in
                // CustomException.
                return -1;
            }

            return rowsAffected;
        }

        #endregion
    }
}

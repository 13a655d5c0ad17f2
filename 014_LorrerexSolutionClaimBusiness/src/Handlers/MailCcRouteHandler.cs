/*
 * Manages mail CC route rows through MailCcRouteAdapter and works out the CC list for a claim
 * event and level. Every adapter call runs on the DbPointer inherited from BaseHandler. Failures
 * are stored in the shared CustomException field with an ExceptionType naming the operation. Reads
 * and Insert throw that CustomException onward, while Update and Delete keep it and return -1, so
 * after a -1 from those two the caller must inspect CustomException or ErrMsg.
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
    public sealed class MailCcRouteHandler : BaseHandler
    {
        #region "Constructor"

        public MailCcRouteHandler(
            CredentialToken credentialToken
        )
            : base(credentialToken)
        {
        }

        #endregion

        #region "Public members"

        public MailCcRouteEntity GetEntity(
            MailCcRouteParam param
        )
        {
            return Get(param).ToClass<MailCcRouteEntity>();
        }

        public IEnumerable<MailCcRouteEntity> GetEntities(
            MailCcRouteParam param
        )
        {
            return Get(param).ToCollection<MailCcRouteEntity>();
        }

        /// <summary>
        /// Picks OpenWithChild when param.Child is set, otherwise Open. Any adapter exception is
        /// recorded as a DataRetrievalError and rethrown.
        /// </summary>
        public DataTable Get(
            MailCcRouteParam param
        )
        {
            MailCcRouteAdapter dataAdapter = new MailCcRouteAdapter(DbPointer);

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
        /// First looks up the mail route for claimCode, eventId and level. If the first route row
        /// has a non-empty LINK_ID, the CCs are fetched for claimCode itself; otherwise they are
        /// fetched with an empty claim code and the same event and level. For example, claimCode
        /// "C1" whose route row has a blank LINK_ID, or that has no route row at all, leads to
        /// GetCcs("", eventId, level).
        /// </summary>
        public List<string> GetCcs(string claimCode, int eventId, int level)
        {
            try
            {
                var routeParam = new MailRouteParam
                {
                    Query = {
                        ExistClaimCode = claimCode,
                        Event =  eventId,
                        Level =  level,
                    }
                };

                var table    = base.Get<MailRouteEntity>(routeParam);

                if(table != null && table.Rows.Count > 0 && !string.IsNullOrEmpty(table.Rows[0]["LINK_ID"].ToTrim()))
                {
                    var adapter = new MailCcRouteAdapter(DbPointer);
                    return adapter.GetCcs(claimCode, eventId, level);
                }else 
                {
                    var adapter = new MailCcRouteAdapter(DbPointer);
                    return adapter.GetCcs("", eventId, level);
                }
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
            MailCcRouteEntity ent
        )
        {
            MailCcRouteAdapter dataAdapter = new MailCcRouteAdapter(DbPointer);

            MailCcRouteParam param = new MailCcRouteParam
            {
                Query = { Id = ent.Id }
            };

            int rowsAffected;

            // The duplicate check runs outside the try, so a retrieval failure reaches the caller
            // as the DataRetrievalError thrown by Get, not as DataInsertError.
            DataTable dataTable = Get(param);

            // Any existing row with ent.Id stops the insert with -1 and ErrMsg set.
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

                throw this.CustomException;
            }

            return rowsAffected;
        }

        public int Update(
            MailCcRouteEntity ent
        )
        {
            MailCcRouteAdapter dataAdapter = new MailCcRouteAdapter(DbPointer);

            int rowsAffected;

            // Checked before the adapter is called: a missing Id yields -1 with ErrMsg set, not
            // CustomException.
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

                // The exception is not rethrown here: the caller sees -1 and finds the cause in
                // CustomException.
                return -1;
            }

            return rowsAffected;
        }

        public int Delete(
            MailCcRouteEntity ent
        )
        {
            MailCcRouteAdapter dataAdapter = new MailCcRouteAdapter(DbPointer);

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

                // A delete failure likewise returns -1, with DataDeleteError kept in
                // CustomException.
                return -1;
            }

            return rowsAffected;
        }

        #endregion
    }
}

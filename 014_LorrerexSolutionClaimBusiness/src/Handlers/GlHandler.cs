/*
 * Reads and writes Gl records through GlAdapter and wraps adapter failures in a CustomException
 * stored on the handler. Get and Insert rethrow that wrapper to the caller. Update and Delete keep
 * it in CustomException and return -1, so callers must check both the return value and the
 * property. Insert reuses Get for a duplicate-Id check before writing.
 */
using System;
using System.Data;
using Lorrerex.Misc;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.Claim.Core.Entities;
using Lorrerex.Solution.Claim.Core.Params;
using Lorrerex.Solution.Claim.Data.Adapters;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.Claim.Business.Handlers
{
    public sealed class GlHandler : BaseHandler
    {
        public GlHandler(CredentialToken credentialToken)
            : base(credentialToken)
        {
        }

        public GlEntity GetEntity(GlParam param)
        {
            return Get(param).ToClass<GlEntity>();
        }

        public System.Collections.Generic.IEnumerable<GlEntity> GetEntities(GlParam param)
        {
            return Get(param).ToCollection<GlEntity>();
        }

        public DataTable Get(GlParam param)
        {
            var adp = new GlAdapter(DbPointer);

            DataTable tbl;
            try
            {
                // Child on the param switches between OpenWithChild and Open. Either failure is
                // recorded as GlHandlerGetException and then thrown, so GetEntity, GetEntities and
                // Insert's duplicate check all propagate it.
                tbl = param.Child != null ? adp.OpenWithChild(param) : adp.Open(param);
            }
            catch (Exception e)
            {
                CustomException = new CustomException
                {
                    Exception = e,
                    ExceptionType = ExceptionType.GlHandlerGetException
                };
                throw CustomException;
            }

            return tbl;
        }

        public int Insert(GlEntity ent)
        {
            var adp = new GlAdapter(DbPointer);
            // Looks up the incoming Id first, and any row found returns -1 with ErrMsg set and no
            // insert. A failure in this lookup surfaces as a GlHandlerGetException, not the insert
            // type.
            var prm = new GlParam { Query = { Id = ent.Id } };
            DataTable tbl = Get(prm);
            if (tbl.Rows.Count > 0)
            {
                ErrMsg = "Same record exists.";
                return -1;
            }

            int retVal;

            try
            {
                retVal = adp.Insert(ent);
            }
            catch (Exception e)
            {
                CustomException = new CustomException()
                {
                    Exception = e,
                    ExceptionType = ExceptionType.GlHandlerInsertException
                };
                throw CustomException;
            }


            return retVal;
        }

        public int Update(GlEntity ent)
        {
            var adp = new GlAdapter(DbPointer);

            // A null Id is rejected with ErrMsg and -1 before the adapter is called. An adapter
            // failure also yields -1 but sets CustomException instead of ErrMsg, which is how the
            // two cases can be told apart.
            if (!ent.Id.HasValue)
            {
                ErrMsg = " ID is missing to update. ";
                return -1;
            }

            int retVal;
            try
            {
                retVal = adp.Update(ent);
            }
            catch (Exception e)
            {
                CustomException = new CustomException
                {
                    Exception = e,
                    ExceptionType = ExceptionType.GlHandlerUpdateException
                };
                return -1;
            }


            return retVal;
        }

        public int Delete(GlEntity ent)
        {
            var adp = new GlAdapter(DbPointer);

            int retVal;
            try
            {
                retVal = adp.Delete(ent);
            }
            catch (Exception e)
            {
                CustomException = new CustomException
                {
                    Exception = e,
                    ExceptionType = ExceptionType.GlHandlerDeleteException
                };
                return -1;
            }

            return retVal;
        }
    }
}

/*
 * Reads and writes MedSch records through MedSchAdapter, with Get as the one read path behind
 * GetEntity, GetEntities and Insert's duplicate check. An adapter exception is wrapped in a
 * CustomException, stored on the inherited CustomException property, and tagged with a type for
 * the operation that failed. Get and Insert rethrow the wrapper. Update and Delete keep it and
 * return -1 instead.
 */
using System;
using System.Data;
using System.Collections.Generic;
using Lorrerex.Misc;
using Lorrerex.Shared.Adapters;
using Lorrerex.Solution.Claim.Core.Entities;
using Lorrerex.Solution.Claim.Core.Params;
using Lorrerex.Solution.Claim.Data.Adapters;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.Claim.Business.Handlers
{
    // 1.0 MedSch
    public sealed class MedSchHandler : BaseHandler
    {
        public MedSchHandler(CredentialToken credentialToken) : base(credentialToken) { }

		// 1.1 GetEntity
		public MedSchEntity GetEntity(MedSchParam param)
		{
			return Get(param).ToClass<MedSchEntity>();
		}

		// 1.2 GetEntities
		public IEnumerable<MedSchEntity> GetEntities(MedSchParam param)
		{
			return Get(param).ToCollection<MedSchEntity>();
		}

        // 2.0 Get
        public DataTable Get(MedSchParam param)
        {
			var adapter = new MedSchAdapter(DbPointer);
			DataTable dataTable;
			try
			{
				// A failure in either OpenWithChild or Open is wrapped as GetSelectFailed.
				dataTable = param.Child != null ? adapter.OpenWithChild(param) : adapter.Open(param);
			}
			catch (Exception e)
			{
				CustomException = new CustomException() { Exception = e, ExceptionType = ExceptionType.GetSelectFailed };
				// Callers catch the CustomException wrapper, with the original exception inside
				// it, not the raw adapter exception.
				throw CustomException;
			}
			return dataTable;
		}

        // 3.0 Insert
        public int Insert(MedSchEntity ent)
        {
			var adapter = new MedSchAdapter(DbPointer);
            var queryParam = new MedSchParam() { Query = { Id = ent.Id } };
            // Because this lookup goes through Get, a failed lookup throws GetSelectFailed rather
            // than InsertFailed, and no insert is attempted.
            var dt = Get(queryParam);
            if (dt.Rows.Count > 0)
            {
                ErrMsg = "Same record exists.";
                return -1;
            }

			int result;
			try
			{
				result = adapter.Insert(ent);
			}
			catch (Exception e)
			{
				CustomException = new CustomException() { Exception = e, ExceptionType = ExceptionType.InsertFailed };
				throw CustomException;
			}
			return result;
		}
		
        // 4.0 Update
        public int Update(MedSchEntity ent)
        {
			var adapter = new MedSchAdapter(DbPointer);
            if (!ent.Id.HasValue)
            {
                ErrMsg = " ID is missing to update. ";
                return -1;
            }

			int result;
			try
			{
				result = adapter.Update(ent);
			}
			catch (Exception e)
			{
				CustomException = new CustomException() { Exception = e, ExceptionType = ExceptionType.UpdateFailed };
				// The exception is recorded but not thrown, so this -1 matches the missing-Id
				// return and only CustomException tells the two apart.
				return -1;
			}
			return result;
		}
		
        // 5.0 Delete
        public int Delete(MedSchEntity ent)
        {
			var adapter = new MedSchAdapter(DbPointer);
			int result;
			try
			{
				result = adapter.Delete(ent);
			}
			catch (Exception e)
			{
				CustomException = new CustomException() { Exception = e, ExceptionType = ExceptionType.DeleteFailed };
				return -1;
			}
			return result;
		}
    }
}

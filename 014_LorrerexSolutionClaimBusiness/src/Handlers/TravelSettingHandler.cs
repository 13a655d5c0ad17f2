/*
 * Reads and maintains travel setting records through a TravelSettingAdapter created per call on
 * the handler's DbPointer, mapping tables to TravelSettingEntity on request. Get uses
 * OpenWithChild when the param carries Child, and Open otherwise. Failures are recorded in
 * CustomException: reads and Insert rethrow it with E10005 or E10006, while Update and Delete
 * return -1 with E10007 or E10008.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.Claim.Core.Entities;
using Lorrerex.Solution.Claim.Core.Params;
using Lorrerex.Solution.Claim.Data.Adapters;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Misc;

namespace Lorrerex.Solution.Claim.Business.Handlers
{	
	public sealed class TravelSettingHandler : BaseHandler
	{	
		public TravelSettingHandler(CredentialToken credentialToken) : base(credentialToken)
		{			
		}

		public TravelSettingEntity GetEntity(TravelSettingParam param)
		{
			return Get(param).ToClass<TravelSettingEntity>();
		}
		
		public IEnumerable<TravelSettingEntity> GetEntities(TravelSettingParam param)
		{
			return Get(param).ToCollection<TravelSettingEntity>();
		}
		
		public DataTable Get(TravelSettingParam param)
		{
			var ent = new TravelSettingAdapter(DbPointer);
			try
			{
				return param.Child != null ? ent.OpenWithChild(param) : ent.Open(param);
			}
			catch(Exception exp)
			{
				CustomException = new CustomException { Exception = exp , ExceptionType = ExceptionType.E10005};
				throw CustomException;
			}		
		}
		
		public new int Insert(TravelSettingEntity ent)
		{			
			var tSettingAdapter = new TravelSettingAdapter(DbPointer);
			// Insert first looks the Id up through Get. Any existing row sets ErrMsg and returns
			// -1, so the adapter insert runs only for an Id not yet stored.
			var prm = new TravelSettingParam { Query = { Id = ent.Id } };
			var dt = Get(prm);
			if(dt.Rows.Count > 0)
			{
				ErrMsg = "Same record exists.";
				return -1;
			}
			try
			{
				return tSettingAdapter.Insert(ent);
			}
			catch (Exception exp)
			{
				CustomException = new CustomException { Exception = exp , ExceptionType = ExceptionType.E10006};
				throw CustomException;
			}
		}

		public new int Update(TravelSettingEntity ent)
		{			
			var tSettingAdapter = new TravelSettingAdapter(DbPointer);
			// A missing Id stops the update with ErrMsg and -1. An adapter error also returns -1;
			// the two cases differ in whether ErrMsg or CustomException is set.
			if(ent.Id.HasValue == false)
			{
				ErrMsg = " ID is missing to update. ";
				return -1;
			}
			try
			{
				return tSettingAdapter.Update(ent);
			}
			catch (Exception exp)
			{
				CustomException = new CustomException { Exception = exp , ExceptionType = ExceptionType.E10007};
				return -1;
			}
		}

		public int Delete(TravelSettingEntity ent)
		{			
			var tSettingAdapter = new TravelSettingAdapter(DbPointer);
			try
			{
				return tSettingAdapter.Delete(ent);
			}
			catch (Exception exp)
			{
				CustomException = new CustomException { Exception = exp , ExceptionType = ExceptionType.E10008};
				return -1;
			}
		}
	}
}

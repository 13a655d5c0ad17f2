/*
 * Reads and maintains MedEnt records and consumed-entitlement figures through a MedEntAdapter on
 * the handler's DbPointer. Adapter failures are recorded in CustomException with a code per
 * operation: reads use E10005, Insert E10006, Update E10007 and Delete E10008. Reads and Insert
 * rethrow that exception. Update and Delete keep it and return -1, so callers of those two must
 * check both the result and CustomException.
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
	public sealed class MedEntHandler : BaseHandler
	{	
		public MedEntHandler(CredentialToken credentialToken) : base(credentialToken)
		{			
		}

		public MedEntEntity GetEntity(MedEntParam param)
		{
			return Get(param).ToClass<MedEntEntity>();
		}
		
		public IEnumerable<MedEntEntity> GetEntities(MedEntParam param)
		{
			return Get(param).ToCollection<MedEntEntity>();
		}
		
		public DataTable Get(MedEntParam param)
		{
			var ent = new MedEntAdapter(DbPointer);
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
		
		/// <summary>
		/// All filters go straight to the adapter. The optional role query and the employee and
		/// claim-code lists are null when not given.
		/// </summary>
		public DataTable GetConsumedEntitlement(string empNo, string claimCode, string subClaim, int? year, string roleQuery = null, List<string> empNos = null, List<string> claimCodes = null)
		{
			try
			{
				return new MedEntAdapter(DbPointer).GetConsumedEntitlement(empNo, claimCode, subClaim, year, roleQuery, empNos, claimCodes);
			}
			catch(Exception exp)
			{
				CustomException = new CustomException { Exception = exp , ExceptionType = ExceptionType.E10005};
				throw CustomException;
			}		
		}
		
		public Boolean IsAdjusted(int id, double amount)
		{
			// Only the Current field is requested for the given Id. The record counts as adjusted
			// when the stored CURRENT differs from amount by exact double comparison: stored 100.0
			// and amount 100.0 gives false. A null table or no row also gives false.
			var prm = new MedEntParam { Field = MedEntParam.Fields.Current, Query = { Id = id } };
			var dt = Get<MedEntEntity>(prm);
			if (dt != null && dt.Rows.Count > 0)
			{
				var current = dt.Rows[0]["CURRENT"].ToDouble();
				if (amount != current)
					return true;
			}
			return false;
		}
		
		public new int Insert(MedEntEntity ent)
		{			
			var medEntAdapter = new MedEntAdapter(DbPointer);
			// The same-Id check runs before the insert. It goes through Get, so a lookup failure
			// is thrown as E10005 rather than E10006.
			var prm = new MedEntParam { Query = { Id = ent.Id } };
			var dt = Get(prm);
			if(dt.Rows.Count > 0)
			{
				ErrMsg = "Same record exists.";
				return -1;
			}
			try
			{
				return medEntAdapter.Insert(ent);
			}
			catch (Exception exp)
			{
				CustomException = new CustomException { Exception = exp , ExceptionType = ExceptionType.E10006};
				throw CustomException;
			}
		}

		public new int Update(MedEntEntity ent)
		{			
			var medEntAdapter = new MedEntAdapter(DbPointer);
			if(ent.Id.HasValue == false)
			{
				ErrMsg = " ID is missing to update. ";
				return -1;
			}
			try
			{
				return medEntAdapter.Update(ent);
			}
			catch (Exception exp)
			{
				CustomException = new CustomException { Exception = exp , ExceptionType = ExceptionType.E10007};
				return -1;
			}
		}

		public int Delete(MedEntEntity ent)
		{			
			var medEntAdapter = new MedEntAdapter(DbPointer);
			try
			{
				return medEntAdapter.Delete(ent);
			}
			catch (Exception exp)
			{
				CustomException = new CustomException { Exception = exp , ExceptionType = ExceptionType.E10008};
				return -1;
			}
		}
	}
}

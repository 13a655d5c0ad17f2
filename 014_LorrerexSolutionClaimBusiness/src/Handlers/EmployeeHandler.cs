/*
 * Looks up and writes employee rows through an EmployeeAdapter created per call on the handler's
 * DbPointer, returning DataTables or mapping them to EmployeeEntity. Insert and Update report a
 * rejected request by setting ErrMsg and returning -1. Adapter exceptions are not caught here and
 * reach the caller as thrown.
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
	public sealed class EmployeeHandler : BaseHandler
	{	
		public EmployeeHandler(CredentialToken credentialToken) : base(credentialToken)
		{			
		}

		public EmployeeEntity GetEntity(EmployeeParam param)
		{
			return Get(param).ToClass<EmployeeEntity>();
		}
		
		public IEnumerable<EmployeeEntity> GetEntities(EmployeeParam param)
		{
			return Get(param).ToCollection<EmployeeEntity>();
		}
		
		public DataTable Get(EmployeeParam param)
		{
			var ent = new EmployeeAdapter(DbPointer);
			// Route is checked before Child, so a param carrying both is opened with
			// OpenWithRoute; with neither set, the plain Open runs.
			return param.Route != null ? ent.OpenWithRoute(param) : param.Child != null ? ent.OpenWithChild(param) : ent.Open(param);
		}

		public DataTable Get(string empNo)
		{
			var ent = new EmployeeAdapter(DbPointer);
			return ent.Get(empNo);
		}

		public DataTable GetDepartment(string supNo)
		{
			var ent = new EmployeeAdapter(DbPointer);
			return ent.GetDepartment(supNo);
		}

		public DateTime GetDate(string empNo, string field)
		{
			var ent = new EmployeeAdapter(DbPointer);
			// Only the exact field name HIRED_DATE with EnableOriginalHiredDate on takes this
			// path, where DateTime.MinValue means no date. All three dates are read and the first
			// one that is set wins: ORIGINAL_HIRED_DATE empty and ORI_HIRED_DATE set returns
			// ORI_HIRED_DATE, and both empty returns HIRED_DATE.
			if (field == "HIRED_DATE" &&  ClaimToken.EnableOriginalHiredDate)
			{

				var originalHiredDate = ent.GetDate(empNo, "ORIGINAL_HIRED_DATE");
				var oriHiredDate = ent.GetDate(empNo, "ORI_HIRED_DATE");
				var hiredDate = ent.GetDate(empNo, field);

				if (originalHiredDate != DateTime.MinValue)
					return originalHiredDate;
				else if (oriHiredDate != DateTime.MinValue)
					return oriHiredDate;
				else
					return hiredDate;
			}
			else
				return ent.GetDate(empNo, field);
		}

		public String GetField(string empNo, string field)
		{
			var ent = new EmployeeAdapter(DbPointer);
			return ent.GetEmpField(empNo, field);
		}

		public new int Insert(EmployeeEntity ent)
		{			
			var empAdapter = new EmployeeAdapter(DbPointer);
			// If a row with the same Id already exists, Insert sets ErrMsg and returns -1 without
			// calling the adapter insert.
			var prm = new EmployeeParam { Query = { Id = ent.Id.ToIntNull() } };
			var dt = Get(prm);
			if(dt.Rows.Count > 0)
			{
				ErrMsg = "Same record exists.";
				return -1;
			}
			return empAdapter.Insert(ent);
		}

		public new int Update(EmployeeEntity ent)
		{			
			var empAdapter = new EmployeeAdapter(DbPointer);
			if(ent.Id.HasValue == false)
			{
				ErrMsg = " ID is missing to update. ";
				return -1;
			}
			return empAdapter.Update(ent);
		}

		public int Delete(EmployeeEntity ent)
		{			
			var empAdapter = new EmployeeAdapter(DbPointer);
			return empAdapter.Delete(ent);
		}
	}
}

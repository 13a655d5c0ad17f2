/*
 * Reads locations and inserts or updates them through LocationAdapter, with no audit preparation
 * on writes. Get uses OpenByEmp when param.Emp is set and the plain Open otherwise. GetEntity and
 * GetEntities map Get's table into entities.
 */
using System.Collections.Generic;
using System.Data;
using System;
using Lorrerex.Misc;
using Lorrerex.Misc.Utils;
using Lorrerex.Shared.Entities;
using Lorrerex.Solution.Shared.Adapters;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.Shared.Handlers
{
    public class LocationHandler : BaseHandler

	{
		public LocationHandler(CredentialToken credentialToken) : base(credentialToken) { }

		#region Common methods

		public LocationEntity GetEntity(LocationParam param)
		{
			return Get(param).ToClass<LocationEntity>();
		}

		public IEnumerable<LocationEntity> GetEntities(LocationParam param)
		{
			return Get(param).ToCollection<LocationEntity>();
		}

		public DataTable Get(LocationParam param)
		{
			var adp = new LocationAdapter(DbPointer);
			var dt = param.Emp == null ? adp.Open(param) : adp.OpenByEmp(param);
			return dt;
		}

		public int Insert(LocationEntity ent)
		{
			int ret = 0;
			// Any exception is caught, its message is written with LogUtil, and 0 is returned, so
			// callers cannot tell a failed insert from one that affected no rows. Update does not
			// catch, and its exceptions reach the caller.
			try
			{
				ret = new LocationAdapter(DbPointer).Insert(ent);
			}
			catch (Exception ex)
			{
				LogUtil.WriteLog(ex.Message);
			}			
			return ret;
		}

		public int Update(LocationEntity ent)
		{
			var ret = new LocationAdapter(DbPointer).Update(ent);
			return ret;
		}
		#endregion
	}
}

/*
 * Reads and writes OtReq2 records through OtReq2Adapter. Get chooses which adapter query to run
 * from the parameters, and GetByRole also uses the caller's role on CredentialToken.
 */
using System.Collections.Generic;
using System.Data;
using Lorrerex.Misc;
using Lorrerex.Misc.Utils;
using Lorrerex.Shared.Adapters;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.TimeSheet.Adapters;
using Lorrerex.Solution.TimeSheet.Entities;
using Lorrerex.Solution.TimeSheet.Params;

namespace Lorrerex.Solution.TimeSheet.Handlers
{
    public class OtReq2Handler : BaseHandler
    {
        public OtReq2Handler(CredentialToken credentialToken)
            : base(credentialToken)
        { }

        #region Handler

        public OtReq2Entity GetEntity(OtReq2Param param)
        {
            return Get(param).ToClass<OtReq2Entity>();
        }

        public IEnumerable<OtReq2Entity> GetEntities(OtReq2Param param)
        {
            return Get(param).ToCollection<OtReq2Entity>();
        }

        /// <summary>
        /// Route takes precedence: with Route set, the route-and-Emp query runs whatever Emp holds.
        /// Only without Route does Emp select OpenWithEmp, and with neither set a plain Open runs.
        /// </summary>
        public DataTable Get(OtReq2Param param)
        {
            var adp = new OtReq2Adapter(DbPointer);
            DataTable result;

            if (param.Route != null)
            {
                result = adp.OpenWithRouteAndEmp(param);
            }
            else if (param.Emp != null)
            {
                result = adp.OpenWithEmp(param);
            }
            else
            {
                result = adp.Open(param);
            }

            return result;
        }

        /// <summary>
        /// The TimeSheetToken IsValidRole test runs first, so any role it accepts uses OpenByRole.
        /// A "sup" caller is narrowed by Route and Emp, and an "emp" caller gets OpenByEmp. Any
        /// other role returns null, so callers must handle a null table.
        /// </summary>
        public DataTable GetByRole(OtReq2Param param)
        {
            var adp = new OtReq2Adapter(DbPointer);
            DataTable result = null;

            if (TimeSheetToken.Role.IsValidRole(CredentialToken.Role))
            {
                result = adp.OpenByRole(param);
            }
            else if (CredentialToken.Role == "sup")
            {
                if (param.Route != null)
                {
                    result = param.Emp != null ? adp.OpenWithRouteAndEmp(param) : adp.OpenWithRoute(param);
                }
                else
                {
                    result = adp.OpenBySup(param);
                }
            }
            else if (CredentialToken.Role == "emp")
            {
                result = adp.OpenByEmp(param);
            }

            return result;
        }

        /// <summary>
        /// PrepareRecordAudit runs on the entity before the adapter sees it, and audit defaults to
        /// true for both insert and update.
        /// </summary>
        public int InsertReturnId(OtReq2Entity ent, bool audit = true)
        {
            PrepareRecordAudit(ent);
            return new OtReq2Adapter(DbPointer).InsertReturnId(ent, audit);
        }

        public int Update(OtReq2Entity ent, bool audit = true)
        {
            PrepareRecordAudit(ent);
            return new OtReq2Adapter(DbPointer).Update(ent, audit);
        }

        #endregion Handler
    }
}

/*
 * Reads employee records through EmpAdapter. Get chooses the query from the parameter, and
 * GetEntity and GetEntities turn the resulting table into one EmpEntity or a collection of them.
 */
using Lorrerex.Solution.CasualLabour.Adapters;
using Lorrerex.Solution.CasualLabour.Entities;
using Lorrerex.Solution.CasualLabour.Params;
using Lorrerex.Misc;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.Shared.Tokens;
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.Solution.Shared.Handlers;

namespace Lorrerex.Solution.CasualLabour.Handlers
{
    public class EmpHandler : BaseHandler
    {
        public EmpHandler(CredentialToken credentialToken)
            : base(credentialToken) { }

        public DataTable Get(EmpParam param)
        {
            var dataAdapter = new EmpAdapter(this.DbPointer);
            try
            {
                // A non-null Child switches to the OpenWithChild query; otherwise the plain Open
                // query is used. Errors from either are wrapped in CustomException as select
                // failures.
                if (param.Child != null)
                    return dataAdapter.OpenWithChild(param, null);

                return dataAdapter.Open(param, null);
            }
            catch (Exception e)
            {
                this.CustomException = new CustomException()
                {
                    Exception = e,
                    ExceptionType = ExceptionType.Select
                };

                throw this.CustomException;
            }
        }

        public EmpEntity GetEntity(EmpParam param)
        {
            var dataset = this.Get(param);
            return dataset.ToClass<EmpEntity>();
        }

        public IEnumerable<EmpEntity> GetEntities(EmpParam param)
        {
            var dataset = this.Get(param);
            return dataset.ToCollection<EmpEntity>();
        }
    }
}

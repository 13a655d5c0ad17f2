/*
 * Manages stored push tokens, keyed by employee number and token value. Get picks one of three
 * adapter queries depending on which related part of the param is set, and GetEntity and
 * GetEntities build on it. UpdateSubscribe and Delete both match rows by EMP_NO plus TOKEN, so the
 * entity passed to them needs EmpNo and Token filled.
 */
using System.Data;
using System.Linq;
using Lorrerex.Misc;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Adapters;
using Lorrerex.Solution.Shared.Params;
using System.Collections.Generic;

namespace Lorrerex.Solution.Shared.Handlers
{
    public class PushTokenHandler : BaseHandler
    {
        public PushTokenHandler(CredentialToken credentialToken) : base(credentialToken)
        {
        }

        /// <summary>
        /// Emp is checked before Child, so when both are set only OpenWithEmp runs. With neither
        /// set, the plain Open query is used.
        /// </summary>
        public DataTable Get(PushTokenParam param)
        {
            DataTable dt = null;
            var adt = new PushTokenAdapter(DbPointer);
            //Emp is specified
            if (param.Emp != null)
                dt = adt.OpenWithEmp(param);
            else if (param.Child != null)
                dt = adt.OpenWithChild(param);
            else
                dt = adt.Open(param);

            return dt;
        }

        /// <summary>
        /// Returns null when the query yields no rows, otherwise the first mapped entity.
        /// </summary>
        public PushTokenEntity GetEntity(PushTokenParam param)
        {
            var pushTokens = GetEntities(param);
            if (pushTokens.Count() > 0)
                return pushTokens.FirstOrDefault();
            else
                return null;
        }

        public IEnumerable<PushTokenEntity> GetEntities(PushTokenParam param)
        {
            var table = Get(param);
            var ents = table.ToCollection<PushTokenEntity>();
            return ents;
        }

        public int Insert(PushTokenEntity ent)
        {
            var result = new PushTokenAdapter(DbPointer).Insert(ent);
            return result;
        }

        public int Update(PushTokenEntity ent)
        {
            var result = new PushTokenAdapter(DbPointer).Update(ent);
            return result;
        }

        /// <summary>
        /// Changes only SUBSCRIBE on rows whose EMP_NO and TOKEN equal the entity's values. New
        /// values go in the first dictionary and the condition in the second.
        /// </summary>
        public int UpdateSubscribe(PushTokenEntity ent)
        {
            Dictionary<string, object> cnds = new Dictionary<string, object>()
            {
                { "EMP_NO",ent.EmpNo },
                { "TOKEN",ent.Token }
            };

            Dictionary<string, object> newData = new Dictionary<string, object>()
            {
                { "SUBSCRIBE",ent.Subscribe }
            };

            var result = new PushTokenAdapter(DbPointer).Update(newData, cnds);
            return result;
        }

        public int Delete(PushTokenEntity ent)
        {
            Dictionary<string, object> cnds = new Dictionary<string, object>()
            {
                { "EMP_NO",ent.EmpNo },
                { "TOKEN",ent.Token }
            };

            // Names the SYS_PUSH_TOKEN table explicitly and removes the rows matching the same
            // EMP_NO and TOKEN pair that UpdateSubscribe uses.
            var result = new PushTokenAdapter(DbPointer).Delete("SYS_PUSH_TOKEN", cnds);
            return result;
        }


    }
}

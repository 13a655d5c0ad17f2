/*
 * Reads, inserts, updates and deletes rows through PhAdapter. Lookups take either a full PhParam
 * or a convenience overload that builds one from a state plus a date, a year or a year range. Each
 * GetEntity and GetEntities overload maps the table returned by the matching Get overload.
 */
using System.Collections.Generic;
using System.Data;
using Lorrerex.Misc;
using Lorrerex.Solution.Shared.Adapters;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.Shared.Handlers
{
    public class PhHandler : BaseHandler
    {
        public PhHandler(CredentialToken credentialToken) : base(credentialToken)
        {
        }

        public DataTable Get(PhParam param) => new PhAdapter(DbPointer).Open(param);

        /// <summary>
        /// Looks up rows by a single date and state using the default field set.
        /// </summary>
        public DataTable Get(System.DateTime date,string state)
        {
            var param = new PhParam {Query = {Date = date, State = state}};
            var result = new PhAdapter(DbPointer).Open(param);
            return result;
        }
        public DataTable Get(string year, string state)
        {
            // The year lookup asks for PhParam.Fields.Basic, while the other overloads leave Field
            // at its default.
            var param = new PhParam {Field = PhParam.Fields.Basic, Query = {Year = year, State = state} };
            var result = new PhAdapter(DbPointer).Open(param);
            return result;
        }

        public DataTable Get(string startYear,string endYear,string state)
        {
            // Year bounds and state are passed as strings exactly as given.
            var param = new PhParam {Query = {StartYear = startYear, EndYear = endYear, State = state}};
            var result = new PhAdapter(DbPointer).Open(param);
            return result;
        }

        public PhEntity GetEntity(System.DateTime date, string state)
        {
            var dt = Get(date,state);
            return dt.ToClass<PhEntity>();
        }
        public PhEntity GetEntity(PhParam param)
        {
            var dt = Get(param);
            return dt.ToClass<PhEntity>();
        }

    
        public IEnumerable<PhEntity> GetEntities(string startYear, string endYear, string state)
        {
            var dt = Get(startYear,endYear,state);
            return dt.ToCollection<PhEntity>();
        }

        public IEnumerable<PhEntity> GetEntities(PhParam param)
        {
            var dt = Get(param);
            return dt.ToCollection<PhEntity>();
        }
        
        public int Insert(PhEntity ent,bool audit=false)
        {
            var rst = new PhAdapter(DbPointer).Insert(ent,audit);
            return rst;
        }

        public int Update(PhEntity ent,bool audit=false)
        {
            var rst = new PhAdapter(DbPointer).Update(ent,audit);
            return rst;
        }

        public int Delete(PhEntity ent,bool audit=false)
        {
            // Only Delete runs PrepareRecordAudit before calling the adapter; Insert and Update
            // hand the entity over unchanged.
            PrepareRecordAudit(ent);
            var rst = new PhAdapter(DbPointer).Delete(ent,audit);
            return rst;
        }

    }
}

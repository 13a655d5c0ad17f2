/*
 * Reads and writes employee records through EmpAdapter, or through EmpAdapter3 for reads when
 * NewTable is set. Get(EmpParam) chooses a code-based, employment-based or plain query. The entity
 * methods map its table to EmpEntity objects and add derived data: grace dates from the credential
 * token, a map of "_CODE" columns and photo bytes. GetByRole builds a filter from a query code and
 * then queries according to the role. Inserts check for an existing EMP_NO first, and e-mail sync
 * runs only on SQL databases.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Data.Common;
using System.Collections;
using System.Reflection;
using System.ServiceModel;

using Lorrerex.Shared.Items;

using Lorrerex.Solution.Shared.Tokens;

using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Adapters;
using System.Data.Linq.Mapping;

using Lorrerex.Misc;
using Lorrerex.Solution.Shared.Managers;
namespace Lorrerex.Solution.Shared.Handlers
{
    public class EmpHandler : BaseHandler
    {
        public EmpHandler(CredentialToken credentialToken) : base(credentialToken) { }

        /// <summary>
        /// When true, reads in Get and GetByRole go through EmpAdapter3; writes, GetField and
        /// IsCodeInUsed always use EmpAdapter.
        /// </summary>
        public bool NewTable { get; set; }

        public DataTable Get(string empNo)
        {
            EmpParam param = new EmpParam() { Query = { EmpNo = empNo } };
            return Get(param);
        }

        /// <summary>
        /// Unlike GetEntity(EmpParam), this does not set grace dates. When rows exist, EmpField
        /// holds every column ending in "_CODE" from the first row, trimmed, with DBNull stored as
        /// an empty string.
        /// </summary>
        public EmpEntity GetEntity(string empNo)
        {
            DataTable dt = Get(empNo);
            EmpEntity ent = dt.ToClass<EmpEntity>();

            if (dt.Rows.Count > 0)
            {
                ent.EmpField = new Dictionary<string, string>();
                foreach (DataColumn dc in dt.Columns)
                {
                    if (dc.ColumnName.EndsWith("_CODE"))
                        ent.EmpField[dc.ColumnName] = dt.Rows[0][dc.ColumnName] != DBNull.Value ? dt.Rows[0][dc.ColumnName].ToTrim() : string.Empty;
                }
            }

            return ent;
        }

        public IEnumerable<EmpEntity> GetEntities(string empNo)
        {
            DataTable dt = Get(empNo);
            return dt.ToCollection<EmpEntity>();
        }

        public DataTable Get(EmpParam param)
        {
            var adapter = new EmpAdapter(this.DbPointer);
            var adapter3 = new EmpAdapter3(this.DbPointer);

            DataTable dt;
            // Code takes precedence over Emp; only when both are null is the plain Open query
            // used.
            if(param.Code != null)
                dt = this.NewTable ? adapter3.OpenWithCode(param, null) : adapter.OpenWithCode(param, null);
            else if(param.Emp != null)
                dt = this.NewTable ? adapter3.OpenWithEmp(param, null) : adapter.OpenWithEmp(param, null);
            else
                dt = this.NewTable ? adapter3.Open(param, null) : adapter.Open(param, null);
            return dt;
        }

        /// <summary>
        /// Returns null when role is null or empty. An outer join is always forced, and a missing
        /// Base is filled from the token, with the module lower-cased as FlowType.
        /// </summary>
        public DataTable GetByRole(string role, string queryCode, EmpParam param)
        {
            DataTable dt = null;
            var adapter = new EmpAdapter(this.DbPointer);
            var adapter3 = new EmpAdapter3(this.DbPointer);
            param.JoinType = BaseParam.JoinTypes.Outer;
            if (param.Base == null)
            {
                param.Base = new();
                param.Base.FlowType = this.CredentialToken.Module.ToLower();
                param.Base.EmpNo = this.CredentialToken.EmpNo;
                param.Base.Module = this.CredentialToken.Module;
            }

            QueryManager qm = new QueryManager(CredentialToken);
            // Employee criteria use the "E" alias here, and employment criteria use "M" below.
            string str = qm.GetExpression(queryCode, "E", null);
            // If a query code is given but its expression comes back empty, SubQuery becomes
            // "1=0", a condition no row satisfies, so the result is empty instead of unfiltered.
            if (!string.IsNullOrEmpty(queryCode))
                param.Base.SubQuery = !string.IsNullOrEmpty(str) ? str : "1=0";

            // For example, with "E" expression A and "M" expression B, SubQuery becomes "A and B";
            // with an empty "E" expression it becomes B alone, replacing the "1=0" set above.
            // Employment is set whenever the code mentions "$M.", even if its expression is empty.
            if (!string.IsNullOrEmpty(queryCode) && queryCode.Contains("$M."))
            {
                var str2 = qm.GetExpression2(queryCode, "M");
                param.Employment = new EmploymentItem();
                if (!string.IsNullOrEmpty(str2))
                    param.Base.SubQuery = string.IsNullOrEmpty(str) ? str2 : str + " and " + str2;
            }

            if (role == "emp")
            {
                dt = this.NewTable ? adapter3.OpenByEmp(param, null) : adapter.OpenByEmp(param, null);
            }
            else if (role == "sup")
            {
                // The supervisor query always uses the logged-in employee, overriding any EmpNo
                // the caller put in Base.
                param.Base.EmpNo = CredentialToken.EmpNo;
                dt = this.NewTable ? adapter3.OpenBySup(param, null) : adapter.OpenBySup(param, null);
                if (!string.IsNullOrEmpty(param.Column.CustomQuery))
                {
                    // The group rows come from EmpAdapter regardless of NewTable and are merged
                    // into the supervisor result.
                    DataTable dt1 = adapter.OpenBySupGroup(param, null);
                    dt.Merge(dt1);
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(role))
                    dt = this.NewTable ? adapter3.OpenByRole(param, null) : adapter.OpenByRole(param, null);
            }
            return dt;
        }

        public EmpEntity GetEntity(EmpParam param)
        {
            DataTable dt = this.Get(param);
            EmpEntity ent = this.ToEntity(dt);
            return ent;
        }

        public IEnumerable<EmpEntity> GetEntities(EmpParam param)
        {
            DataTable dt = this.Get(param);
            IEnumerable<EmpEntity> ents = this.ToEntities(dt);

            // Rows are matched to entities by trimmed EMP_NO. Only the first matching entity
            // receives the "_CODE" column map, so with duplicate employee numbers the later
            // entities don't get it.
            if (param.Query.EmpField)
            {
                var list = ents.ToList();
                foreach (DataRow dr in dt.Rows)
                {
                    var entQuery = list.Where(i => i.EmpNo == dr["EMP_NO"].ToTrim());
                    if ((entQuery).Any())
                    {
                        var empEnt = entQuery.First();
                        empEnt.EmpField = new Dictionary<string, string>();
                        foreach (DataColumn dc in dt.Columns)
                        {
                            if (dc.ColumnName.EndsWith("_CODE"))
                                empEnt.EmpField[dc.ColumnName] = dr[dc.ColumnName] != DBNull.Value ? dr[dc.ColumnName].ToTrim() : string.Empty;
                        }
                    }
                }
                // ents is replaced by the list so the caller receives the entities that carry the
                // EmpField maps set above.
                ents = list.AsEnumerable();
            }

            // copy photo blobs onto the entities.
            if (dt.Columns.Contains("PHOTO_ID") || dt.Columns.Contains("PHOTOGRAPH"))
            {
                var list = ents.ToList();
                foreach (DataRow dr in dt.Rows)
                {
                    var entQuery = list.Where(i => i.EmpNo == dr["EMP_NO"].ToTrim());
                    if ((entQuery).Any())
                    {
                        var empEnt = entQuery.First();
                        if (dt.Columns.Contains("PHOTO_ID") && dr["PHOTO_ID"] != DBNull.Value)
                        {
                            empEnt.Photo = (byte[])dr["PHOTO_ID"];
                            empEnt.Photograph = empEnt.Photo;
                        }

                        // This check comes after PHOTO_ID, so when both columns hold data
                        // PHOTOGRAPH wins; Photo and Photograph are always set to the same array.
                        if (dt.Columns.Contains("PHOTOGRAPH") && dr["PHOTOGRAPH"] != DBNull.Value)
                        {
                            empEnt.Photo = (byte[])dr["PHOTOGRAPH"];
                            empEnt.Photograph = empEnt.Photo;
                        }
                    }
                }
            }

            return ents;
        }

        public EmpEntity ToEntity(DataTable dt)
        {
            EmpEntity ent = dt.ToClass<EmpEntity>();
            SetGraceDate(ent);
            return ent;
        }

        public IEnumerable<EmpEntity> ToEntities(DataTable dt)
        {
            IEnumerable<EmpEntity> ents = dt.ToCollection<EmpEntity>();
            foreach (EmpEntity ent in ents) { SetGraceDate(ent); }
            return ents;
        }

        /// <summary>
        /// Does nothing when both grace-day settings are null or empty. Otherwise LoginGraceDay
        /// sets GraceTerminatedDate and LoginGraceDay2 sets GraceHiredDate, each as today plus that
        /// many days: with LoginGraceDay "3", GraceTerminatedDate is three days after today.
        /// </summary>
        public void SetGraceDate(EmpEntity ent)
        {
            if (string.IsNullOrEmpty(CredentialToken.LoginGraceDay) && string.IsNullOrEmpty(CredentialToken.LoginGraceDay2)) return;
            if (CredentialToken.LoginGraceDay != "")
                ent.GraceTerminatedDate = ((DateTime?)(DateTime.Today.AddDays(CredentialToken.LoginGraceDay.ToDouble())));
            if (CredentialToken.LoginGraceDay2 != "")
                ent.GraceHiredDate = ((DateTime?)(DateTime.Today.AddDays(CredentialToken.LoginGraceDay2.ToDouble())));
        }

        public string GetField(string empNo, string field)
        {
            var adapter = new EmpAdapter(this.DbPointer);
            return adapter.GetField(empNo, field);
        }

        /// <summary>
        /// Throws when EMP_NO is missing or empty. Returns -1 with ErrMsg when Get already finds
        /// that employee number; that lookup honours NewTable, even though the insert itself goes
        /// through EmpAdapter.
        /// </summary>
        public int Insert(Dictionary<string, object> values)
        {
            string empNo = values.ContainsKey("EMP_NO") ? values["EMP_NO"].ToString() : "";
            if (string.IsNullOrEmpty(empNo))
                throw new Exception("Emp no cannot be empty.");

            EmpParam param = new EmpParam() { Query = { EmpNo = empNo } };
            DataTable dt = this.Get(param);
            if (dt.Rows.Count > 0)
            {
                base.ErrMsg = "Same record exists.";
                return -1;
            }

            var adapter = new EmpAdapter(this.DbPointer);
            return adapter.Insert(values, null);
        }

        public int Update(Dictionary<string, object> values, Dictionary<string, object> conditions)
        {
            var adapter = new EmpAdapter(this.DbPointer);
            return adapter.Update(values, conditions, null);
        }

        /// <summary>
        /// True only when the adapter returns a non-null table with at least one row.
        /// </summary>
        public bool IsCodeInUsed(string code, CodeColumnItem item)
        {
            var adapter = new EmpAdapter(this.DbPointer);
            DataTable dt = adapter.GetCodeInUsed(code, item);
            if (dt != null && dt.Rows.Count > 0)
                return true;
            else return false;
        }

        /// <summary>
        /// On any database type other than "SQL" this does nothing.
        /// </summary>
        public void SyncEmail(string empNo, string email)
        {
            if (this.CredentialToken.DbType == "SQL")
            {
                var adapter = new EmpAdapter(this.DbPointer);
                adapter.SyncEmail(empNo, email);
            }
            
        }
    }
}

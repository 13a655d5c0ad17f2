/*
 * Reads employee rows through EmpsAdapter and maps them to EmpsEntity objects, with every read
 * passing through one of the Get overloads or GetByRole. Get(EmpsParam) picks the adapter query
 * according to which param members are set. GetByRole adds role-based filtering built from the
 * credential and query expressions, and GetEntity(string) also gathers selected column values into
 * a dictionary keyed by column name.
 */
using Lorrerex.Solution.Shared2.Params;
using Lorrerex.Solution.Shared2.Adapters;
using Lorrerex.Solution.Shared2.Entities;
using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using Lorrerex.Misc;
using FlexCel.Core;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Shared;
using static Lorrerex.Solution.Shared.Resource;
using System.Reflection;
using Lorrerex.Solution.Shared.Managers;
using Lorrerex.Solution.Shared.Items;

namespace Lorrerex.Solution.Shared2.Handlers
{
    public class EmpsHandler : BaseHandler
    {
        public EmpsHandler(CredentialToken credentialToken)
            : base(credentialToken)
        { }

        public DataTable Get(string empId)
        {
            EmpsParam param = new EmpsParam()
            {
                Field = EmpsParam.Fields.Basic,
                Query = { EmpId = empId }
            };
            return this.Get(param);
        }

        public DataTable Get(EmpsParam param)
        {
            EmpsAdapter adapter = new EmpsAdapter(DbPointer);
            DataTable result;
            
            // Code takes priority over Emp, and the plain Open query runs only when both are null.
            if (param.Code != null) result = adapter.OpenWithCode(param);
            else if (param.Emp != null) result = adapter.OpenWithEmp(param);
            else result = adapter.Open(param);

            return result;
        }

        public DataTable GetByRole(string role, string queryCode, EmpsParam param)
        {
            DataTable result = null;

            EmpsAdapter adapter = new EmpsAdapter(DbPointer);
            // A left join is set on every call. Base is filled from the credential only when the
            // caller supplied none, and FlowType gets the lower-cased module.
            param.JoinType = EmpsParam.JoinTypes.Left;
            if(param.Base == null)
            {
                param.Base = new();
                param.Base.FlowType = CredentialToken.Module.ToLower();
                param.Base.EmpNo = CredentialToken.EmpNo;
                param.Base.Module = CredentialToken.Module;
            }

            string formula = new QueryManager(CredentialToken).GetExpression(queryCode, "E");
            // When a query code resolves to no expression, SubQuery becomes 1=0, which matches no
            // rows.
            if (!string.IsNullOrEmpty(queryCode)) param.Base.SubQuery = (!string.IsNullOrEmpty(formula)) ? formula : "1=0";
            
            if(!string.IsNullOrEmpty(queryCode) && queryCode.Contains("$M."))
            {
                string formula2 = new QueryManager(CredentialToken).GetExpression2(queryCode,"M");
                param.Employment = new EmploymentItem();
                // Expressions A and B combine as "A and B". An empty A lets B alone replace 1=0,
                // and an empty B leaves SubQuery unchanged.
                if(!string.IsNullOrEmpty(formula2)) param.Base.SubQuery = (string.IsNullOrEmpty(formula)) ? formula2 : formula+" and "+formula2;
            }

            // The roles emp and sup each have their own query, any other non-empty role uses
            // OpenByRole, and a null or empty role returns null.
            if (role == "emp")
            {
                result = adapter.OpenByEmp(param);
            }
            else if (role == "sup")
            {
                result = adapter.OpenBySup(param);
                if(!string.IsNullOrEmpty(param.Column.CustomQuery))
                {
                    // With a custom column query, the supervisor group rows are merged in through
                    // DataTable.Merge. It matches rows by primary key when the table has one and
                    // appends them otherwise.
                    DataTable tableTemp = new EmpsAdapter(DbPointer).OpenBySupGroup(param);
                    result.Merge(tableTemp);
                }
            }
            else if (!string.IsNullOrEmpty(role))
            {
                result = adapter.OpenByRole(param);
            }
            
            return result;
        }

        public string GetEmpId(string empNo)
        {
            DataTable dt = this.Get(new EmpsParam()
            {
                Query = { EmpNo = empNo }
            });

            if (dt != null && dt.Rows.Count > 0)
                return dt.Rows[0]["EMP_ID"].ToString().Trim();
            // When no row matches, the literal #### is returned instead of null.
            return "####";
        }

        public string GetEmpNo(string empId)
        {
            DataTable dt = this.Get(new EmpsParam()
            {
                Query = { EmpId = empId }
            });

            if (dt != null && dt.Rows.Count > 0)
                return dt.Rows[0]["EMP_NO"].ToString().Trim();
            return "####";
        }

        public EmpsEntity GetEntity(string empId)
        {
            
            DataTable dt = this.Get(empId);
            EmpsEntity ent = dt.ToClass<EmpsEntity>();
            EmpField empsField = new EmpField();
            FieldInfo[] infos= typeof(EmpField).GetFields();

            if (dt.Rows.Count > 0)
            {
                ent.EmpField = new Dictionary<string, string>();
                foreach (DataColumn dc in dt.Columns)
                {
                    // A column is kept only if its name equals the value of some public EmpField
                    // field. Values come from the first row, with DBNull turned into an empty
                    // string and other values trimmed. When there are no rows, the dictionary is
                    // never created.
                    if (infos.Any(f => f.GetValue(empsField).ToString() == dc.ColumnName))
                    {
                        ent.EmpField[dc.ColumnName] = (dt.Rows[0][dc.ColumnName] != DBNull.Value) ?
                                dt.Rows[0][dc.ColumnName].ToTrim() : string.Empty;

                    }
                }
            }
            return ent;
        }

        public IEnumerable<EmpsEntity> GetEntities(string empId)
        {
            DataTable dt = this.Get(empId);
            return dt.ToCollection<EmpsEntity>();
        }


        public EmpsEntity GetEntity(EmpsParam param)
        {
            DataTable dt = this.Get(param);
            return this.ToEntity(dt);
        }

        public IEnumerable<EmpsEntity> GetEntities(EmpsParam param)
        {
            DataTable dt = this.Get(param);
            return this.ToEntities(dt);
        }

        public EmpsEntity ToEntity(DataTable dt)
        {
            return dt.ToClass<EmpsEntity>();
        }

        public IEnumerable<EmpsEntity> ToEntities(DataTable dt)
        {
            return dt.ToCollection<EmpsEntity>();
        }

        public int DeleteInsert(List<string> fields, string selectSql, string period, string userId)
        {
            EmpsAdapter adapter = new EmpsAdapter(DbPointer);
            return adapter.DeleteInsert(fields, selectSql, period, userId);
        }


    }
}

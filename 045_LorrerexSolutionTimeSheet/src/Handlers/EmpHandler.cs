/*
 * Looks up employees through EmpAdapter and returns a DataTable or EmpEntity objects. Every Get
 * call goes through Get(EmpParam), which picks the adapter query according to which part of the
 * parameter is set. GetEntity(string) also adds a dictionary of the first row's code columns and
 * workgroup to the mapped entity.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.Misc;
using Lorrerex.Solution.Language;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.TimeSheet.Adapters;
using Lorrerex.Solution.TimeSheet.Entities;
using Lorrerex.Solution.TimeSheet.Params;
using EmpParam = Lorrerex.Solution.TimeSheet.Params.EmpParam;

namespace Lorrerex.Solution.TimeSheet.Handlers
{
    public class EmpHandler : Shared.Handlers.EmpHandler
    {
        public EmpHandler(CredentialToken credentialToken) : base(credentialToken) { }

        public DataTable Get(string empNo)
        {
            var param = new EmpParam
            {
                Field = EmpParam.Fields.EmpNo,
                Query = {EmpNo = empNo}
            };

            return Get(param);
        }

        public DataTable Get(EmpParam param)
        {
            var adapter = new EmpAdapter(DbPointer);
            DataTable result;

            // Code is checked first, so when both Code and Emp are set, OpenWithCode is used. The
            // plain Open runs only when neither is set.
            if (param.Code != null)
                result = adapter.OpenWithCode(param);

            else if (param.Emp != null)
                result = adapter.OpenWithEmp(param);

            else
                result = adapter.Open(param);

            return result;
        }

        public IEnumerable<EmpEntity> GetEntities(EmpParam param)
        {
            return Get(param).ToCollection<EmpEntity>();
        }

        public EmpEntity GetEntity(EmpParam param)
        {
            return Get(param).ToClass<EmpEntity>();
        }

        public EmpEntity GetEntity(string empNo)
        {
            var dt = Get(empNo);
            var ent = dt.ToClass<EmpEntity>();

            // With no rows, EmpField is left as ToClass produced it. Otherwise each column whose
            // name ends in _CODE, such as a DEPARTMENT_CODE column, becomes a key of the same
            // name, and DBNull is stored as an empty string.
            if (dt.Rows.Count > 0)
            {
                ent.EmpField = new Dictionary<string, string>();
                foreach (DataColumn dc in dt.Columns)
                {
                    if (dc.ColumnName.EndsWith("_CODE"))
                    {
                        ent.EmpField[dc.ColumnName] = (dt.Rows[0][dc.ColumnName] != DBNull.Value) ? dt.Rows[0][dc.ColumnName].ToTrim() : string.Empty;
                    }
                }

                // The table must have a WORKGROUP column, since the DataRow indexer throws when
                // that column is absent.
                ent.EmpField["WORKGROUP"] = dt.Rows[0]["WORKGROUP"].ToTrim();
            }

            return ent;
        }
    }
}

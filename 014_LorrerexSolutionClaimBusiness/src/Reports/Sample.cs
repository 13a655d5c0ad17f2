/*
 * Registers a sample employee report and hides its cut-off date control. LoadData returns a
 * DataSet with the employee rows in a "DATA" table and a "COLUMNS" table of header and column
 * pairs. AddObjectToFlexcell exposes a GetValue function, so the FlexCel template can fetch any
 * column for a given employee number from that same DataSet.
 */
using System;
using System.Data;
using System.Linq;
using FlexCel.Report;
using Lorrerex.Misc;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.Claim.Business.Handlers;
using Lorrerex.Solution.Claim.Business.Managers;
using Lorrerex.Solution.Claim.Core;
using Lorrerex.Solution.Claim.Core.Entities;
using Lorrerex.Solution.Claim.Core.Params;
using Lorrerex.Solution.Shared.Reports;

namespace Lorrerex.Solution.Claim.Business.Reports
{
    [Report("Sample")]
    public class Sample : ReportItem
    {
        public override IControl GetControls<T>()
        {
            var control = (ReportControl)base.GetControls<T>();
            control.CutOffDateField = false;
            return control;
        }

        public override DataSet LoadData(IParam iparam)
        {
            var param = (ReportParam)iparam;

            var ds = new DataSet();
            var empParam = new EmployeeParam
            {
                Field = EmployeeParam.Fields.None,
                OrderBy = EmployeeParam.OrderBys.CompcodeEmpno
            };

            // An empty EmpNo leaves the query unfiltered. A comma-separated value such as "E1,E2"
            // becomes an IN list; any other value is an exact match.
            if (!string.IsNullOrEmpty(param.EmpNo))
            {
                if (param.EmpNo.Contains(","))
                    empParam.Query.InEmpNo = param.EmpNo.Split(',').ToList();
                else
                    empParam.Query.EmpNo = param.EmpNo;
            }

            // The table name "DATA" must match the one GetValue selects from.
            var employee = new BaseHandler(CredentialToken).Get<EmployeeEntity, EmployeeParam>(empParam, "DATA");
            var dt = employee.Copy();

            ds.Tables.Add(dt);
            // Each COLUMNS row pairs a display header with a column name in DATA, for example "EMP
            // NO" with "EMP_NO".
            ds.Tables.Add(GetColumns());
            return ds;
        }

        private DataTable GetColumns()
        {
            var dt = new DataTable("COLUMNS");
            dt.Columns.Add("HEADERTEXT");
            dt.Columns.Add("COLUMNNAME");
            var row = dt.NewRow();
            row["HEADERTEXT"] = "EMP NO";
            row["COLUMNNAME"] = "EMP_NO";
            dt.Rows.Add(row);
            row = dt.NewRow();
            row["HEADERTEXT"] = "COMPANY CODE";
            row["COLUMNNAME"] = "COMPANY_CODE";
            dt.Rows.Add(row);
            row = dt.NewRow();
            row["HEADERTEXT"] = "DEPARTMENT CODE";
            row["COLUMNNAME"] = "DEPARTMENT_CODE";
            dt.Rows.Add(row);
            return dt;
        }
        public override void AddObjectToFlexcell(IParam iparam, ref FlexCelReport flexObj, DataSet ds = null)
        {
            base.AddObjectToFlexcell(iparam, ref flexObj, ds);
            // GetValue is registered after the base call and gets the same DataSet, so template
            // calls to it read the rows LoadData produced.
            flexObj.SetUserFunction("GetValue", new GetValue(ds));
        }

        class GetValue : TFlexCelUserFunction
        {

            private readonly DataSet _ds;
            public GetValue(DataSet ds)
            {
                _ds = ds;
            }
            public override object Evaluate(object[] parameters)
            {
                string columnName = parameters[0].ToTrimUp();
                var empNO = parameters[1].ToTrimUp();
                object val = null;
                // Single quotes are doubled so the DataTable.Select expression stays valid: O'B
                // becomes EMP_NO='O''B'. A null number becomes EMP_NO=''.
                string filter = "EMP_NO='" + (empNO ?? "").Replace("'", "''") + "'";
                var drs = _ds.Tables["DATA"].Select(filter);
                // Only the first matching row is used; if no row matches, the function returns
                // null.
                if (drs.Length > 0)
                {
                    val = drs[0][columnName].ToTrim();
                }
                return val;
            }
        }
    }
}

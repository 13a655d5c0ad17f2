/*
 * Builds the filter conditions for queries on the job employee table and names the employee
 * columns added to its results. GetQuery adds one condition string, with matching parameter
 * values, for each set field of JobEmpParam, and the table name can be changed through the
 * TableName setter.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Lorrerex.Data.Helpers;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.TimeSheet.Entities;
using Lorrerex.Solution.TimeSheet.Params;

namespace Lorrerex.Solution.TimeSheet.Adapters
{
    internal class JobEmpAdapter : BaseAdapter
    {
        /// <summary>
        /// The table name can be replaced through the TableName setter; "BRIRENEX_JOB_EMP" is only the
        /// starting value.
        /// </summary>
        private string _tableName = "BRIRENEX_JOB_EMP";

        public JobEmpAdapter(DbPointer dbPointer) : base(dbPointer)
        {
        }

        public override string TableName
        {
            get
            {
                return _tableName;
            }

            set
            {
                _tableName = value;
            }
        }

        /// <summary>
        /// Each condition text puts the {0} placeholder before its parameter name, and the same
        /// name is the key in conditions; the IN list instead uses DbConnToken.ParamSyntax
        /// directly.
        /// </summary>
        public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            var param = (JobEmpParam)iparam;

            // A null Id and an empty EmpNo or Category add no filter.
            if (param.Query.Id != null)
            {
                conditions.Add("ID", param.Query.Id);
                queries.Add("ID={0}ID \n");
            }

            if (!string.IsNullOrEmpty(param.Query.EmpNo))
            {
                conditions.Add("EMP_NO", param.Query.EmpNo);
                queries.Add("EMP_NO={0}EMP_NO \n");
            }

            // For [" A1","B2 "] this adds an IN over EMP_NO_0 and EMP_NO_1 with the trimmed values
            // A1 and B2, whereas EmpNo above is used untrimmed.
            if (param.Query.InEmpNo != null && param.Query.InEmpNo.Count > 0)
            {
                var inEmpNos = "";
                for (int i = 0; i < param.Query.InEmpNo.Count; i++)
                {
                    if (inEmpNos == "")
                        inEmpNos = DbConnToken.ParamSyntax + "EMP_NO_" + i.ToString(CultureInfo.InvariantCulture);
                    else
                        inEmpNos += "," + DbConnToken.ParamSyntax + "EMP_NO_" + i.ToString(CultureInfo.InvariantCulture);
                    conditions.Add("EMP_NO_" + i.ToString(CultureInfo.InvariantCulture), param.Query.InEmpNo[i].Trim());
                }
                queries.Add("EMP_NO IN (" + inEmpNos + ") \n");
            }

            if (!string.IsNullOrEmpty(param.Query.Category))
            {
                conditions.Add("CATEGORY", param.Query.Category);
                queries.Add("CATEGORY={0}CATEGORY \n");
            }
        }

        public override string JoinFieldWithEmp(IParam iparam)
        {
            // Returns the same four employee columns whatever the parameter is.
            return ", E.EMP_NAME, E.DEPARTMENT_CODE, E.SECTION_CODE, E.COST_CENTRE_CODE";
        }
    }
}

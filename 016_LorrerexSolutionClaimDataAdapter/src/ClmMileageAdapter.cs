/*
 * Serves the CLM_MILEAGE table, which holds one mileage figure per employee. The BaseAdapter
 * overrides supply a column list and an ordering, and they add no filters. Get works on its own:
 * it first inserts a zero-mileage row for every current employee missing from CLM_MILEAGE, then
 * reads either one employee's row or every row joined to employee names. As a result, each read
 * can also write to the table.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.Data.Helpers;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.Claim.Core.Entities;
using Lorrerex.Solution.Claim.Core.Params;

namespace Lorrerex.Solution.Claim.Data.Adapters
{
    public sealed class ClmMileageAdapter : BaseAdapter
    {
        private string _tableName = "CLM_MILEAGE";

        public ClmMileageAdapter(DbPointer dbPointer)
            : base(dbPointer)
        {
        }

        public override string TableName
        {
            get { return this._tableName; }
            set { this._tableName = value; }
        }

        public override string GetField(IParam iparam) {
            ClmMileageParam param = (ClmMileageParam)iparam;

            // Any Field other than All keeps *, which returns every column.
            string sql = "*";
            switch (param.Field)
            {
                case ClmMileageParam.Fields.All:
                    sql = "EMP_NO,MILEAGE \n";
                    break;
            }
            return sql;
        }

        public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            // The cast only enforces the parameter type; no filters or conditions are ever added.
            ClmMileageParam param = (ClmMileageParam)iparam;
        }

        public override string GetOrderBy(IParam iparam)
        {
            ClmMileageParam param = (ClmMileageParam)iparam;

            string sql = string.Empty;
            switch (param.OrderBy)
            {
                case ClmMileageParam.OrderBys.Id:
                    sql = "EMP_NO \n";
                    break;
            }
            return sql;
        }

        /// <summary>
        /// A call with an empty EmpNo returns emp_no, emp_name and mileage for every employee,
        /// ordered by name. A call with an EmpNo returns that employee's clm_mileage row. Both run
        /// after the insert, so every current employee already has a row.
        /// </summary>
        public DataTable Get(ClmMileageParam prm)
        {
            System.Collections.Generic.Dictionary<string, object> paramSearch = new Dictionary<string, object>();
            string sql = string.Empty;
            // The two statements differ only in the current-date function. Both count an employee
            // as current when termination_status is null, empty or AC, or when termination_date is
            // later than now.
            if (this.DbConnToken.DbSource == 3)
            {
                sql = @" insert into clm_mileage
				                    select emp_no,0 from employee where (termination_status is null or termination_status='AC' or termination_status='' or termination_date > CURDATE() ) and emp_no not in (select emp_no from clm_mileage)";
            }
            else
            {
                sql = @" insert into clm_mileage
				                    select emp_no,0 from employee where (termination_status is null or termination_status='AC' or termination_status='' or termination_date > GETDATE() ) and emp_no not in (select emp_no from clm_mileage)";
            }
            // The not in subquery limits the insert to employees without a row, so repeated calls
            // add no duplicates.
            DbHelperFactory.Instance(this.DbConnToken).ExecuteNonQuery(sql, null);
            
            // Here the parameter marker comes straight from ParamSyntax and is followed by EmpNo,
            // which matches the key added to paramSearch.
            if (!string.IsNullOrEmpty(prm.Query.EmpNo))
            {
                sql = @"select * from clm_mileage where emp_no = " + this.DbConnToken.ParamSyntax + "EmpNo";
                paramSearch.Add("EmpNo", prm.Query.EmpNo);
            }
            else
                sql = @"SELECT m.emp_no,emp_name,mileage " +
                 " FROM employee e, CLM_MILEAGE m " +
                 " where e.emp_no = m.emp_no ORDER BY EMP_NAME";

            // When EmpNo is empty, paramSearch stays empty, because the joined query has no
            // parameters.
            return DbHelperFactory.Instance(this.DbConnToken).OpenTable(sql, "EmployeeData", paramSearch);
        }
    }
}

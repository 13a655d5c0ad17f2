/*
 * Builds the column list and WHERE fragments for employee queries against the EMPS table. GetField
 * picks the columns from the param's Field setting. Both interface GetQuery overloads hand the
 * param on to the dynamic GetQuery, which adds one clause per filled-in filter to queries and that
 * filter's value to conditions under the key named after {0}.
 */
using System.Collections.Generic;
using System.Data;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.Shared;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared2.Params;

namespace Lorrerex.Solution.Shared2.Adapters {
    public partial class EmpsAdapter : BaseAdapter {
        /// <summary>
        /// Defaults to EMPS, but the TableName setter can replace it.
        /// </summary>
        private string _tableName = "EMPS";

        public EmpsAdapter(DbPointer dbPointer) : base(dbPointer) { }

        public override string TableName {
            get { return _tableName; }
            set { _tableName = value; }
        }

        public override string EmpNoField {
            get { return "EMP_ID"; }
            // The setter discards its value, so EmpNoField stays EMP_ID.
            set { }
        }

        public override string GetField(Lorrerex.Shared.Interfaces.IParam iparam) {
            var param = (EmpsParam)iparam;
            string f = "";
            switch (param.Field) {
                case EmpsParam.Fields.Basic: //比較常用的欄位開放，其他的Code要用的話用All or Custom
                    f += "ID,EMP_ID,EMP_NO,NAME,EMAIL,COMPANY,BRANCH,DIVISION,DEPARTMENT,SECTION,CATEGORY,COST_CENTRE,LOCATION,JOB_GRADE,CLASSIFICATION,POSITION \n";
                    break;
                
                case EmpsParam.Fields.All:
                    f = "*";
                    break;
                case EmpsParam.Fields.Custom:
                    // The caller's CustomField text is returned as is, with no check.
                    f=param.Column.CustomField;                    
                    break;
                default:
                    // Any Field value other than Basic, All or Custom gets these five columns.
                    f += "ID,EMP_ID,EMP_NO,NAME,EMAIL \n";
                    break;
            }
            return f;
        }
        public override void GetQuery(Lorrerex.Shared.Interfaces.IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions) {
            var param = (EmpsParam)iparam;            
            // Passing the param as object makes the call bind to the dynamic overload.
            GetQuery((object)param, queries, conditions);
        }

        public override void GetQuery<T>(Lorrerex.Shared.Interfaces.IParam iparam, List<string> queries, Dictionary<string, object> conditions) {
            dynamic param = (T)iparam;
            GetQuery(param, queries, conditions);
        }

        /// <summary>
        /// The EmpsParam filters on EMPS; TerminationDate keeps those not terminated before it.
        /// </summary>
        public void GetQuery(dynamic param, List<string> queries, Dictionary<string, object> conditions) {
            EmpsParam.Querys query = param.Query;
            // Dictionary.Add throws if conditions already holds EMP_ID, so a reused conditions
            // dictionary fails here.
            if (!string.IsNullOrEmpty(query.EmpId)) { conditions.Add("EMP_ID", query.EmpId); queries.Add("EMP_ID={0}EMP_ID \n"); }
            if (!string.IsNullOrEmpty(query.EmpNo)) { conditions.Add("EMP_NO", query.EmpNo); queries.Add("EMP_NO={0}EMP_NO \n"); }
            if (!string.IsNullOrEmpty(query.Period)) { conditions.Add("PERIOD", query.Period); queries.Add("PERIOD={0}PERIOD \n"); }
            // For a TerminationDate of 2020-01-01, rows with no termination date or one on or
            // after that date are kept.
            if (query.TerminationDate != null) { conditions.Add("TERMINATED_DATE", query.TerminationDate); queries.Add("(TERMINATED_DATE is null or TERMINATED_DATE >= {0}TERMINATED_DATE) \n"); }
        }
    }
}

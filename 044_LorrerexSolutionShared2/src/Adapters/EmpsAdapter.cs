using System.Collections.Generic;
using System.Data;
using Lorrerex.Data.Queries;
using Lorrerex.Data.Tools;
using Lorrerex.Shared.Enums;
using Lorrerex.Shared.Items;
using Lorrerex.Shared.Services;
using Lorrerex.Solution.Shared;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Misc;
using Lorrerex.Solution.Shared2.Params;
using Lorrerex.Solution.Shared2.Services;

namespace Lorrerex.Solution.Shared2.Adapters {
    public partial class EmpsAdapter : BaseAdapter {
        private string _tableName = "EMPS";

        public EmpsAdapter(DbPointer dbPointer) : base(dbPointer) { }

        public override string TableName {
            get { return _tableName; }
            set { _tableName = value; }
        }

        public override string EmpNoField {
            get { return "EMP_ID"; }
            // Setting this has no effect, so the employee-number column always stays EMP_ID.
            set { }
        }

        public override string GetField(Lorrerex.Shared.Interfaces.IParam iparam) {
            // The cast throws InvalidCastException if the parameter is not an EmpsParam.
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
                    // The custom column list is returned as given, so a null or empty CustomField
                    // reaches the query unchanged.
                    f=param.Column.CustomField;                    
                    break;
                default:
                    // Any other Fields value gets this minimum set of columns. Like the Basic
                    // list, it ends in a newline before the rest of the query is joined on.
                    f += "ID,EMP_ID,EMP_NO,NAME,EMAIL \n";
                    break;
            }
            return f;
        }
        public override void GetQuery(Lorrerex.Shared.Interfaces.IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions) {
            var param = (EmpsParam)iparam;            
            GetQuery((object)param, queries, conditions);
        }

        public override void GetQuery<T>(Lorrerex.Shared.Interfaces.IParam iparam, List<string> queries, Dictionary<string, object> conditions) {
            // Because the parameter is dynamic, the GetQuery overload is chosen at run time from
            // the parameter's actual type.
            dynamic param = (T)iparam;
            GetQuery(param, queries, conditions);
        }
    }
}

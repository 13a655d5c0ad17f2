/*
 * Builds the column list and WHERE fragments for reads of the employee allowance table, which
 * defaults to EMP_ALW but can be renamed through TableName. GetField and GetQuery both cast the
 * incoming IParam to EmpAllowanceParam, so any other param type throws InvalidCastException. For
 * each filter that is set, GetQuery adds a text fragment to the caller's queries list and the
 * value to the shared conditions dictionary under a matching key; Dictionary.Add throws if one of
 * those keys is already there.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lorrerex.Data;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Shared.Adapters;
using Lorrerex.Shared.Interfaces;
using System.Data;
using System.Globalization;

namespace Lorrerex.Solution.Shared.Adapters {
    public class EmpAllowanceAdapter : BaseAdapter {

        private string _tableName = "EMP_ALW";

        public EmpAllowanceAdapter(DbPointer dbPointer)
            : base(dbPointer) {

        }

        #region Basic Properties

        public override string TableName {
            get { return _tableName; }
            set {
                _tableName = value;
            }
        }

        #endregion

        #region GetField

        public override string GetField(IParam iparam) {
            EmpAllowanceParam param = (EmpAllowanceParam)iparam;
            string result = "*";

            switch (param.Field) {
                case EmpAllowanceParam.Fields.WithAllowanceDesc:
                    // Puts the allowance description beside every EMP_ALW column through a
                    // subquery matched on ALLOW_CODE; top 1 keeps it to one value even if ALLOWNCE
                    // holds the code more than once. Any other Field value keeps the plain *.
                    result = "EMP_ALW.*, (select top 1 [DESC] from ALLOWNCE where ALLOW_CODE=EMP_ALW.ALLOW_CODE) as [DESC]";
                    break;
            }

            return result;
        }

        #endregion

        #region GetQuery

        public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions) {
            EmpAllowanceParam param = (EmpAllowanceParam)iparam;

            if (param.Query.Id.HasValue) {
                conditions.Add("ID", param.Query.Id);
                queries.Add("ID={0}ID \n");
            }

            if (!string.IsNullOrEmpty(param.Query.EmpNo)) {
                conditions.Add("EMP_NO", param.Query.EmpNo);
                queries.Add("EMP_NO={0}EMP_NO \n");
            }

            // Builds one named parameter per employee number (EMP_CODE_0, EMP_CODE_1, ...) using
            // the real ParamSyntax prefix instead of the {0} placeholder. With prefix p and two
            // entries the text is EMP_NO in (pEMP_CODE_0,pEMP_CODE_1), and each value is trimmed.
            // An empty list adds nothing.
            if (param.Query.InEmpNo != null && param.Query.InEmpNo.Count > 0) {
                string empNoParam = "";
                for (int i = 0; i < param.Query.InEmpNo.Count; i++) {
                    if (empNoParam == "") {
                        empNoParam = this.DbConnToken.ParamSyntax + "EMP_CODE_" + i.ToString(CultureInfo.InvariantCulture);
                    } else {
                        empNoParam += "," + this.DbConnToken.ParamSyntax + "EMP_CODE_" + i.ToString(CultureInfo.InvariantCulture);
                    }
                    conditions.Add("EMP_CODE_" + i.ToString(CultureInfo.InvariantCulture), param.Query.InEmpNo[i].Trim());
                }
                queries.Add("EMP_NO in (" + empNoParam + ") \n");
            }

            // Together the two date filters keep allowances in force over a period: started on or
            // before EarlyThanStartDate, and ending on or after LaterThanEndDate, where a null
            // ENDDATE counts as open-ended.
            if (param.Query.EarlyThanStartDate.HasValue) {
                conditions.Add("STARTDATE", param.Query.EarlyThanStartDate);
                queries.Add("STARTDATE<={0}STARTDATE \n");
            }

            if (param.Query.LaterThanEndDate.HasValue) {
                conditions.Add("ENDDATE", param.Query.LaterThanEndDate);
                queries.Add("(ENDDATE>={0}ENDDATE or ENDDATE IS NULL)\n");
            }
        }

        #endregion

    }
}

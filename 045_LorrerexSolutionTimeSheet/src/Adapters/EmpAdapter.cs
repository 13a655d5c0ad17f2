/*
 * Adapts the shared employee adapter for the time sheet. It picks the employee columns to read,
 * localises names for non-English connections, and adds batch and work group filters after the
 * shared ones.
 */
using System.Collections.Generic;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.TimeSheet.Params;

namespace Lorrerex.Solution.TimeSheet.Adapters
{
    public class EmpAdapter : Shared.Adapters.EmpAdapter
    {
        public EmpAdapter(DbPointer dbPointer) : base(dbPointer)
        {
        }

        public override string GetField(IParam iparam)
        {
            var param = (EmpParam)iparam;
            var fields = string.Empty;
            // Basic and the long-named field share one list, and Custom uses the caller's text.
            // Any other value reads only ID, EMP_NO and EMP_NAME.
            switch (param.Field)
            {
                case EmpParam.Fields.Basic:
                case EmpParam.Fields.IdEmpNoEmpNameBatchNoHiredDateTerminationDateEmailAcNoPayTypePayGroupWorkGroupPatternCodeNational:
                    fields = "ID,EMP_NO,EMP_NAME,BATCH_NO,HIRED_DATE,TERMINATION_DATE,EMAIL_AC_NO,PAY_TYPE,PAY_GROUP,WORKGROUP,PATTERN_CODE,NATIONAL_CODE, \n";
                    fields += "COMPANY_CODE,DEPARTMENT_CODE,SECTION_CODE,DIVISION_CODE,BRANCH_CODE,COST_CENTRE_CODE,CLASSIFICATION_CODE,JOB_GRADE_CODE,CATEGORY_CODE,OCCUPATION_CODE,LOCATION_CODE \n";
                    break;
                case EmpParam.Fields.Custom:
                    fields = param.Column.CustomField;
                    break;
                default:
                    fields = "ID,EMP_NO,EMP_NAME \n";
                    break;
            }

            // The fixed lists contain no EMP_ALIAS, so the second replacement matters only for
            // custom text. With language X, EMP_NAME becomes EMP_NAME_X AS EMP_NAME.
            if (!DbConnToken.IsEnglish)
            {
                fields = fields.Replace("EMP_NAME", "EMP_NAME_" + DbConnToken.Language + " AS EMP_NAME");
                fields = fields.Replace("EMP_ALIAS", "EMP_ALIAS_" + DbConnToken.Language + " AS EMP_ALIAS");
            }
            return fields;
        }

        public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            base.GetQuery(iparam, ref queries, ref conditions);
            var param = (EmpParam) iparam;
            if (!string.IsNullOrEmpty(param.Query.BatchNo))
            {
                // _NotBlank keeps rows that have a batch number, treating null as empty. Any other
                // value is matched exactly.
                if (param.Query.BatchNo == "_NotBlank")
                {
                    queries.Add("(ISNULL(BATCH_NO,'') <> '') \n");
                }
                else
                {
                    conditions.Add("BATCH_NO", param.Query.BatchNo);
                    queries.Add("BATCH_NO={0}BATCH_NO \n");
                }
            }
            if (!string.IsNullOrEmpty(param.Query.WorkGroup))
            {
                conditions.Add("WORKGROUP", param.Query.WorkGroup);
                queries.Add("WORKGROUP={0}WORKGROUP \n");
            }
            // Work groups are inlined as quoted literals, the same way as the allowance code
            // filter, so [W1, W2] becomes 'W1','W2'. When WorkGroup is also set, both clauses are
            // added.
            if (param.Query.InWorkGroups != null && param.Query.InWorkGroups.Count > 0)
            {
                var codes = string.Format("'{0}'", string.Join(",", param.Query.InWorkGroups).Replace("'", "''").Replace(",", "','"));
                queries.Add("WORKGROUP  in (" + codes + ") \n");
            }
        }
    }
}

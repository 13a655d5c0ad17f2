/*
 * Turns a JobSheetParam into pieces of a query against the job sheet table. GetQuery appends one
 * WHERE fragment per filled-in filter to queries and puts the matching value into conditions under
 * the key that the fragment names. GetField picks the selected columns and GetOrderBy picks the
 * sort columns. Every method first casts the IParam to Params.JobSheetParam, so any other param
 * type throws an InvalidCastException. The table name is held in a field that callers can
 * overwrite through TableName.
 */
using System.Collections.Generic;
using System.Globalization;

using Lorrerex.Shared.Interfaces;
using Lorrerex.Shared.Items;

using Lorrerex.Solution.Shared.Adapters;
using Lorrerex.Solution.Shared.Interfaces;

namespace Lorrerex.Solution.JobSheet.AlviVio.Adapters
{
    public sealed class JobSheetAdapter : BaseAdapter, IAdapter
    {
        #region Fields
        /// <summary>
        /// Starts as the same table name that Resource.TableName.JobSheet and JobSheetEntity use,
        /// and the TableName setter can replace it.
        /// </summary>
        private string _tableName = "BRIRENEX_TRANS_DDW";
        #endregion

        #region Constructor
        public JobSheetAdapter(DbPointer dbPointer) : base(dbPointer) { }
        #endregion

        #region Overridden Methods
        public override string TableName
        {
            get { return _tableName; }
            set { _tableName = value; }
        }

        /// <summary>
        /// Returns "*" for every Field value except Custom, which passes Column.CustomField through
        /// as written.
        /// </summary>
        public override string GetField(IParam iparam)
        {
            var param = (Params.JobSheetParam)iparam;
            var result = "*";

            switch (param.Field)
            {
                case Params.JobSheetParam.Fields.Custom:
                    result = param.Column.CustomField;
                    break;
            }

            return result;
        }

        /// <summary>
        /// Filters are checked in a fixed order and each adds its own fragment, so several
        /// filled-in filters give several fragments. Dictionary.Add throws on a key it already
        /// holds, so conditions must not already contain any key used here, such as ID or STATUS.
        /// </summary>
        public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            var param = (Params.JobSheetParam)iparam;

            if (param.Query.Id != null)
            {
                conditions.Add("ID", param.Query.Id);
                queries.Add("ID={0}ID \n");
            }

            // The IDs are written into the text itself through ToString and add no condition
            // entry; for [3, 7] the fragment is "ID  in (3, 7)".
            if (param.Query.InLinkId != null && param.Query.InLinkId.Count > 0)
            {
                string inLinkId = "";
                for (int i = 0; i < param.Query.InLinkId.Count; i++)
                {
                    if (inLinkId == "")
                        inLinkId = param.Query.InLinkId[i].ToString();
                    else
                        inLinkId = inLinkId + ", " + param.Query.InLinkId[i].ToString();
                }
                queries.Add("ID  in (" + inLinkId + ") \n");
            }

            if (!string.IsNullOrEmpty(param.Query.EmpNo))
            {
                conditions.Add("EMP_NO", param.Query.EmpNo);
                queries.Add("EMP_NO={0}EMP_NO \n");
            }

            // Each employee number gets its own numbered key. For ["A1", " B2 "] the fragment
            // lists ParamSyntax+EMP_NO_0 and ParamSyntax+EMP_NO_1, and conditions gets
            // EMP_NO_0="A1" and EMP_NO_1="B2", trimmed. This can sit beside the EmpNo filter
            // because the keys differ.
            if (param.Query.InEmpNo != null && param.Query.InEmpNo.Count > 0)
            {
                string inEmp = "";
                for (var i = 0; i < param.Query.InEmpNo.Count; i++)
                {
                    if (inEmp == "")
                        inEmp = DbConnToken.ParamSyntax + "EMP_NO_" + i.ToString(CultureInfo.InvariantCulture);
                    else
                        inEmp = inEmp + "," + DbConnToken.ParamSyntax + "EMP_NO_" + i.ToString(CultureInfo.InvariantCulture);
                    conditions.Add("EMP_NO_" + i.ToString(CultureInfo.InvariantCulture), param.Query.InEmpNo[i].Trim());
                }
                queries.Add("EMP_NO in (" + inEmp + ")  \n");
            }

            // All three date filters compare the DATE column but use distinct keys, so an exact
            // date and a range can be given together.
            if (param.Query.Date != null)
            {
                conditions.Add("DATE", param.Query.Date);
                queries.Add("DATE = {0}DATE \n");
            }

            if (param.Query.GreaterEqualDate != null)
            {
                conditions.Add("START_DATE", param.Query.GreaterEqualDate);
                queries.Add("DATE >= {0}START_DATE \n");
            }

            if (param.Query.LesserEqualDate != null)
            {
                conditions.Add("END_DATE", param.Query.LesserEqualDate);
                queries.Add("DATE <= {0}END_DATE \n");
            }

            if (!string.IsNullOrEmpty(param.Query.Status))
            {
                conditions.Add("STATUS", param.Query.Status);
                queries.Add("STATUS={0}STATUS \n");
            }

            if (param.Query.Stage != null)
            {
                conditions.Add("STAGE", param.Query.Stage);
                queries.Add("STAGE={0}STAGE \n");
            }
            if (!string.IsNullOrEmpty(param.Query.SAPStatus))
            {
                conditions.Add("SAP_STATUS", param.Query.SAPStatus);
                queries.Add("SAP_STATUS={0}SAP_STATUS \n");
            }
            if (!string.IsNullOrEmpty(param.Query.CompanyCode))
            {
                conditions.Add("COMPANY_CODE", param.Query.CompanyCode);
                queries.Add("COMPANY_CODE={0}COMPANY_CODE \n");
            }
            if (!string.IsNullOrEmpty(param.Query.ProjectNo))
            {
                conditions.Add("PROJECT_NO", param.Query.ProjectNo);
                queries.Add("PROJECT_NO={0}PROJECT_NO \n");
            }
            if (!string.IsNullOrEmpty(param.Query.WbsNo))
            {
                conditions.Add("WBS_NO", param.Query.WbsNo);
                queries.Add("WBS_NO={0}WBS_NO \n");
            }
            if (!string.IsNullOrEmpty(param.Query.ActivityNo))
            {
                conditions.Add("ACTIVITY_NO", param.Query.ActivityNo);
                queries.Add("ACTIVITY_NO={0}ACTIVITY_NO \n");
            }
            if (!string.IsNullOrEmpty(param.Query.WorkOrderNo))
            {
                conditions.Add("WORK_ORDER_NO", param.Query.WorkOrderNo);
                queries.Add("WORK_ORDER_NO={0}WORK_ORDER_NO \n");
            }

            // Adds a fixed STATUS comparison written into the text with no condition entry. It is
            // added alongside any Status filter above, not in place of it.
            if (param.Query.IsHrInbox == true)
            {
                var status = "(STATUS='P')";

                queries.Add(string.Format("({0}) \n", status));
            }
        }

        /// <summary>
        /// Returns an empty string for any OrderBy other than Id and EmpNo_Date; EmpNo_Date sorts
        /// by employee and then by date.
        /// </summary>
        public override string GetOrderBy(IParam iparam)
        {
            var param = (Params.JobSheetParam)iparam;

            var result = string.Empty;
            switch (param.OrderBy)
            {
                case Params.JobSheetParam.OrderBys.Id:
                    result = "ID";
                    break;
                case Params.JobSheetParam.OrderBys.EmpNo_Date:
                    result = "EMP_NO, DATE";
                    break;
            }
            return result;
        }
        #endregion
    }
}

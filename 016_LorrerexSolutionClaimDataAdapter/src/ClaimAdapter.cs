/*
 * Turns a ClaimParam into the parts of a query on the MEDICAL claim table: a column list, WHERE
 * fragments with their parameter values, GROUP BY and ORDER BY text, and join clauses to EMPLOYEE
 * (alias E), CODE (alias C) and CLM_APPROVAL (alias A). GetQuery appends one fragment per
 * populated criterion to queries. A fragment that needs values adds them to conditions, and each
 * {0}NAME in a fragment pairs with the key NAME. The Join*Table methods append to TableName, so
 * they change the adapter's own state.
 */
using System;
using System.Collections.Generic;

using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.Claim.Core.Entities;
using Lorrerex.Solution.Claim.Core.Params;
using Lorrerex.Shared.Items;
using Lorrerex.Data.Helpers;
using System.Data;
using Lorrerex.Solution.Shared.Interfaces;

namespace Lorrerex.Solution.Claim.Data.Adapters
{
    public class ClaimAdapter:BaseAdapter,Lorrerex.Solution.Shared.Interfaces.IAdapter
    {
        /// <summary>
        /// The JoinTable methods build onto this value. A reused instance therefore keeps every
        /// join appended by earlier calls.
        /// </summary>
        public override string TableName { get; set; } = "MEDICAL";

        public ClaimAdapter(DbPointer dbPointer)
            : base(dbPointer)
        {
        }

        /// <summary>
        /// Gets the field.
        /// </summary>
        /// <param name="iparam">The iparam.</param>
        /// <returns></returns>
        public override string GetField(IParam iparam)
        {
            ClaimParam param = (ClaimParam)iparam;

            string sql = "*";
            switch (param.Field)
            {
                case ClaimParam.Fields.Summary:
                    // The sum() aggregate makes the other six columns require grouping. GetGroupBy
                    // with GroupBys.Id returns exactly these columns, so the two lists must change
                    // together.
                    sql = "TRANS_NO,MEDICAL_CODE,EMPCODE,STATUS,STATUS_CODE,CLAIM_APPROVED,CURR_SUP_NO,sum(EMPLOYER_AMOUNT) as ER_AMT";
                    break;
                default:
                    break;
            }
            return sql;
        }

        /// <summary>
        /// Gets the query.
        /// </summary>
        /// <param name="iparam">The iparam.</param>
        /// <param name="queries">The queries.</param>
        /// <param name="conditions">The conditions.</param>
        public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            ClaimParam param = (ClaimParam)iparam;
            // Builds one parameter per element and keys them by position. For example, InId [5, 9]
            // gives "[DATE_SERIALNUM] in ({0}ID_0,{0}ID_1)" with ID_0=5 and ID_1=9. Note that InId
            // filters on DATE_SERIALNUM, not on an ID column.
            if (param.Query.InId!=null && param.Query.InId.Count>0)
            {
                string idInClause = "";
                for (int i = 0; i < param.Query.InId.Count; i++)
                {
                    if (idInClause == "")
                        idInClause = "{0}ID_" + i.ToString(System.Globalization.CultureInfo.InvariantCulture);
                    else
                        idInClause = idInClause + ",{0}ID_" + i.ToString(System.Globalization.CultureInfo.InvariantCulture);

                    // conditions.Add throws on a duplicate key. These indexed names stay distinct
                    // because each list uses its own prefix.
                    conditions.Add("ID_" + i.ToString(System.Globalization.CultureInfo.InvariantCulture), param.Query.InId[i]);
                }
                queries.Add("[DATE_SERIALNUM] in (" + idInClause + ")  \n");
            }

            if (param.Query.ReceiptYear.HasValue)
            {
                conditions.Add("RECEIPT_YEAR", param.Query.ReceiptYear);
                // Matches on the year part of MEDICAL_DATE, so any date within that year
                // qualifies.
                queries.Add("YEAR([MEDICAL_DATE])={0}RECEIPT_YEAR");
            }
            if (!String.IsNullOrEmpty(param.Query.EmpNo))
            {
                conditions.Add("EMP_NO", param.Query.EmpNo);
                queries.Add("EMPCODE={0}EMP_NO");
            }
            if (!String.IsNullOrEmpty(param.Query.ApproverEmpNo))
            {
                conditions.Add("APPR_EMP_NO", param.Query.ApproverEmpNo);
                // Selects claims that have a CLM_APPROVAL row for this approver. The row's LINK_ID
                // is matched against the claim's DATE_SERIALNUM.
                queries.Add("[DATE_SERIALNUM] in (select link_id from clm_approval where emp_no={0}APPR_EMP_NO)");
            }
            if (param.Query.InEmpNo != null && param.Query.InEmpNo.Count > 0)
            {
                string str = "";
                for (int i = 0; i < param.Query.InEmpNo.Count; i++)
                {
                    if (str == "")
                        str = "{0}EMP_NO_" + i.ToString(System.Globalization.CultureInfo.InvariantCulture);
                    else
                        str = str + ",{0}EMP_NO_" + i.ToString(System.Globalization.CultureInfo.InvariantCulture);

                    conditions.Add("EMP_NO_" + i.ToString(System.Globalization.CultureInfo.InvariantCulture), param.Query.InEmpNo[i]);
                }
                queries.Add("EMPCODE in (" + str + ")");
            }
            if (!String.IsNullOrEmpty(param.Query.ClaimCode))
            {
                conditions.Add("MEDICAL_CODE", param.Query.ClaimCode);
                queries.Add("MEDICAL_CODE={0}MEDICAL_CODE");
            }
            if (param.Query.InClaimCode != null && param.Query.InClaimCode.Count > 0)
            {
                string str = "";
                for (int i = 0; i < param.Query.InClaimCode.Count; i++)
                {
                    if (str == "")
                        str = "{0}MEDICAL_CODE_" + i.ToString(System.Globalization.CultureInfo.InvariantCulture);
                    else
                        str = str + ",{0}MEDICAL_CODE_" + i.ToString(System.Globalization.CultureInfo.InvariantCulture);

                    conditions.Add("MEDICAL_CODE_" + i.ToString(System.Globalization.CultureInfo.InvariantCulture), param.Query.InClaimCode[i]);
                }
                queries.Add("MEDICAL_CODE in (" + str + ")");
            }

            if (!String.IsNullOrEmpty(param.Query.LikeTransNo))
            {
                // The value is wrapped in % on both sides, so a claim matches when its TRANS_NO
                // contains the text anywhere.
                conditions.Add("LIKE_TRANS_NO", "%" + param.Query.LikeTransNo + "%");
                queries.Add("TRANS_NO like {0}LIKE_TRANS_NO");
            }

            if (!String.IsNullOrEmpty(param.Query.NotTranNo))
            {
                conditions.Add("NTRANS_NO", param.Query.NotTranNo);
                // Excludes a single transaction number. This can be combined with LikeTransNo.
                queries.Add("TRANS_NO<>{0}NTRANS_NO");
            }

            if (!String.IsNullOrEmpty(param.Query.Stage))
            {
                conditions.Add("STATUS", param.Query.Stage);
                queries.Add("STATUS={0}STATUS");
            }

            
            if (!String.IsNullOrEmpty(param.Query.Status))
            {
                // These cases add literal SQL and no conditions. D needs STATUS null or empty and
                // CLAIM_APPROVED null. P needs STATUS set and CLAIM_APPROVED null. A needs
                // CLAIM_APPROVED 1, and R needs CLAIM_APPROVED 0. Any other code adds nothing.
                switch (param.Query.Status)
                {
                    case "D":
                        queries.Add("(STATUS is null or STATUS='') and CLAIM_APPROVED is null");
                        break;
                    case "P":
                        queries.Add("(STATUS is not null and STATUS<>'') and CLAIM_APPROVED is null");
                        break;
                    case "A":
                        queries.Add("CLAIM_APPROVED=1");
                        break;
                    case "R":
                        queries.Add("CLAIM_APPROVED=0");
                        break;
                    default:
                        break;
                }
            }
            if (!String.IsNullOrEmpty(param.Query.SupNo))
            {
                conditions.Add("CURR_SUP_NO", param.Query.SupNo);
                queries.Add("CURR_SUP_NO={0}CURR_SUP_NO");
            }
            if (!String.IsNullOrEmpty(param.Query.StandIn))
            {
                conditions.Add("CURR_STANDIN", param.Query.StandIn);
                queries.Add("CURR_STANDIN={0}CURR_STANDIN");
            }
            if (!String.IsNullOrEmpty(param.Query.BillNo))
            {
                conditions.Add("BILL_NO", param.Query.BillNo);
                queries.Add("BILL_NO={0}BILL_NO");
            }
            if (param.Query.MedicalDate.HasValue)
            {
                conditions.Add("MEDICAL_DATE", param.Query.MedicalDate);
                queries.Add("MEDICAL_DATE={0}MEDICAL_DATE");
            }
            if (param.Query.StartDate.HasValue)
            {
                conditions.Add("START_DATE", param.Query.StartDate);
                queries.Add("START_DATE={0}START_DATE");
            }
            if (!String.IsNullOrEmpty(param.Query.SupNoOrStandIn))
            {
                conditions.Add("CURR_SUP_NO", param.Query.SupNoOrStandIn);
                conditions.Add("CURR_STANDIN", param.Query.SupNoOrStandIn);
                queries.Add("(CURR_SUP_NO={0}CURR_SUP_NO or CURR_STANDIN={0}CURR_STANDIN)");
            }

            if (!String.IsNullOrEmpty(param.Query.Period))
            {
                // The sentinel _Blank adds no parameter and matches rows whose PERIOD_TO_TRANSFER
                // is empty or null. Any other value is an exact match.
                if (param.Query.Period == "_Blank")
                {
                    queries.Add("(PERIOD_TO_TRANSFER='' or PERIOD_TO_TRANSFER is null)");
                }
                else
                {
                    conditions.Add("PERIOD_TO_TRANSFER", param.Query.Period);
                    queries.Add("PERIOD_TO_TRANSFER={0}PERIOD_TO_TRANSFER");
                }
            }
            if (param.Query.NotIsTransferred)
                queries.Add("TRANSFER_TO_PAYROLL IS NULL \n");

            if (param.Query.HasAllowanceCode)
                queries.Add("ALLW_DED_CODE IS NOT NULL AND ALLW_DED_CODE<>'' \n");

            if (param.Query.IsAllowance )
                queries.Add("IS_ALLOWANCE=1 \n");

            if (param.Query.IsApproved)
                queries.Add("CLAIM_APPROVED=1 \n");

            // This bound and the LesserEqual bound below are both inclusive. Setting both gives a
            // closed approved-date range.
            if (param.Query.GreaterEqualApprovedDate.HasValue)
            {
                conditions.Add("APPROVED_START_DATE", param.Query.GreaterEqualApprovedDate.Value);
                queries.Add("APPROVED_DATE>={0}APPROVED_START_DATE \n");
            }

            if (param.Query.LesserEqualApprovedDate.HasValue)
            {
                conditions.Add("END_DATE", param.Query.LesserEqualApprovedDate.Value);
                queries.Add("APPROVED_DATE<={0}END_DATE \n");
            }

            // Only COMPANY_CODE, DEPARTMENT_CODE and COST_CENTRE_CODE groups produce a clause.
            // Groups with any other Field, or with null Values, are skipped.
            if(param.Query.MapFieldGrouping!=null)
            {
                // Shared across all groups so that keys never repeat. For example, COMPANY_CODE
                // [a, b] uses MAP_FIELD_0 and MAP_FIELD_1, and a following DEPARTMENT_CODE [c]
                // uses MAP_FIELD_2.
                int mapIndex = 0;
                foreach(var mapFieldItem in param.Query.MapFieldGrouping)
                {
                    if (mapFieldItem.Values == null)
                        continue;

                    switch (mapFieldItem.Field)
                    {
                        case "COMPANY_CODE":
                        case "DEPARTMENT_CODE":
                        case "COST_CENTRE_CODE":
                            string values = "";
                            foreach (var cls in mapFieldItem.Values)
                            {
                                // Null or empty entries are skipped without using up an index.
                                if (String.IsNullOrEmpty(cls))
                                    continue;

                                if (values != "")
                                    values += ",";

                                string key = "MAP_FIELD_" + mapIndex.ToString(System.Globalization.CultureInfo.InvariantCulture);
                                conditions.Add(key, cls);
                                values += "{0}" + key;
                                mapIndex++;
                            }
                            // A group whose values were all empty adds no IN clause instead of an
                            // empty one.
                            if (!String.IsNullOrEmpty(values))
                                queries.Add(mapFieldItem.Field + " in (" + values + ") \n");
                            break;
                    }
                }
            }
            if (!String.IsNullOrEmpty(param.Base.SubQuery))
            {

                // Every [ is prefixed with E., which qualifies bracketed column names with the
                // EMPLOYEE alias that JoinTableWithEmp uses. Text that already contains E.[ is
                // taken as already qualified and is left unchanged.
                var s = param.Base.SubQuery.Contains("E.[") ? param.Base.SubQuery : param.Base.SubQuery.Replace("[", "E.[");

                queries.Add(" (" + s + ") \n ");
            }

        }

        /// <summary>
        /// Gets the group by.
        /// </summary>
        /// <param name="iparam">The iparam.</param>
        /// <returns></returns>
        public override string GetGroupBy(IParam iparam)
        {
            ClaimParam param = (ClaimParam)iparam;

            // Empty unless GroupBys.Id is chosen, in which case no grouping text is returned.
            string sql = "";
            switch (param.GroupBy)
            {
                case ClaimParam.GroupBys.Id:
                    sql = "TRANS_NO,MEDICAL_CODE,EMPCODE,STATUS,STATUS_CODE,CLAIM_APPROVED,CURR_SUP_NO";
                    break;
            }
            return sql;
        }

        /// <summary>
        /// Gets the order by.
        /// </summary>
        /// <param name="iparam">The iparam.</param>
        /// <returns></returns>
        public override string GetOrderBy(IParam iparam)
        {
            ClaimParam param = (ClaimParam)iparam;

            // Unlike the other adapters, ordering defaults to DATE_SERIALNUM rather than to empty
            // text.
            string sql = "DATE_SERIALNUM";
            switch (param.OrderBy)
            {
                case ClaimParam.OrderBys.TransNoDesc:
                    sql = "TRANS_NO desc";
                    break;
            }
            return sql;
        }

        public override string JoinFieldWithEmp(IParam iparam)
        {
            ClaimParam param = (ClaimParam)iparam;

            string sql;
            switch (param.Field)
            {
                // The leading comma is there because the text is appended to the Summary column
                // list. The same two employee columns must also be grouped, which
                // JoinGroupByWithEmp does for GroupBys.Id.
                case ClaimParam.Fields.Summary:
                    sql = ",E.EMP_NAME,E.EMP_ALIAS";
                    break;
                default:
                    sql = base.JoinFieldWithEmp(iparam);
                    break;
            }
            return sql;
        }

        public override string JoinGroupByWithEmp(IParam iparam)
        {
            ClaimParam param = (ClaimParam)iparam;

            string sql;
            switch (param.GroupBy)
            {
                case ClaimParam.GroupBys.Id:
                    sql = ",E.EMP_NAME,E.EMP_ALIAS";
                    break;
                default:
                    sql = base.JoinGroupByWithEmp(iparam);
                    break;
            }
            return sql;
        }

        public override void JoinTableWithEmp(IParam iparam)
        {
            // T is the claim table's alias. Each row's EMPCODE links it to one employee.
            TableName = TableName + string.Format("inner join EMPLOYEE E ON T.EMPCODE=E.EMP_NO");
        }

        public override string JoinFieldWithCode()
        {
            // DESC is bracketed because it is an SQL keyword. JoinGroupByWithCode returns the same
            // column for grouped queries.
            return ",C." + "[DESC]" + " as CLAIM_DESC";
        }

        public override string JoinGroupByWithCode()
        {
            return ",C." + "[DESC]";
        }

        /// <summary>
        /// Joins the table with code.
        /// </summary>
        /// <param name="iparam">The iparam.</param>
        public override void JoinTableWithCode(IParam iparam)
        {
            ClaimParam param = (ClaimParam)iparam;
            // Joins each claim to its CODE row in category MED. Codes where IS_REQUEST_FORM or
            // IS_REQUEST_EXP_FORM equals 1 are excluded, and a null in either flag counts as not
            // 1.
            string temp = string.Format(" inner join CODE C on T.MEDICAL_CODE=C.CODE and C.CATEGORY='{0}' ", "MED");
            temp += "and (IS_REQUEST_FORM IS NULL OR IS_REQUEST_FORM <> 1) and (IS_REQUEST_EXP_FORM IS NULL OR IS_REQUEST_EXP_FORM <> 1)";
            TableName = TableName + temp;
        }


        public override string JoinFieldWithRoute(IParam iparam)
        {
            // Returns approval route columns from alias A, which JoinTableWithRoute defines.
            return ",A.EMP_NO,A.LEVEL,A.STANDIN_LEVEL,A.STATUS";
        }
        public override void JoinTableWithRoute(IParam iparam)
        {
            // A left join keeps claims that have no approval rows. A claim with several approval
            // rows appears once per row.
            TableName = TableName + "left join CLM_APPROVAL A ON T.DATE_SERIALNUM=A.LINK_ID";
        }
    }
}

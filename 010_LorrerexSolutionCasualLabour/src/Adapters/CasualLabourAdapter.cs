/*
 * Translates a CasualLabourParam into SQL fragments over the CL_TRANS table: which columns to
 * select, which WHERE clauses to add with their named values, how to sort, and which extra columns
 * to take from a joined event row (alias C) or employee row (alias E). GetQuery appends to the
 * caller's two collections in step, so every {0}-prefixed name in a clause has a matching key in
 * conditions. The grouping filters are the exception, because their values are written into the
 * text. Each filter is applied only when its query field is set, and each adds its own clause.
 */
using System;
using System.Collections.Generic;

using Lorrerex.Shared.Items;
using Lorrerex.Shared.Interfaces;

using Lorrerex.Solution.Shared.Interfaces;
using Lorrerex.Solution.CasualLabour.Params;

namespace Lorrerex.Solution.CasualLabour.Adapters
{
    public class CasualLabourAdapter : BaseAdapter, IAdapter
    {
        #region Constructor

        public override string TableName { get; set; } = Core.Resource.TableName.CasualLabour;

        public CasualLabourAdapter(DbPointer dbPointer)
            : base(dbPointer)
        {

        }

        #endregion

        /// <summary>
        /// Falls back to '*' for any Field without a case; Basic lists the stored columns
        /// explicitly.
        /// </summary>
        public override string GetField(IParam iparam)
        {
            CasualLabourParam param = (CasualLabourParam)iparam;
            string fields = "*";
            switch (param.Field)
            {
                case CasualLabourParam.Fields.Basic:
                    fields = "ID,EVENT_ID,SHIFT_ID,EMP_NO,EMP_TYPE,CARD_NO,DEPARTMENT_CODE,COST_CENTRE_CODE,LOCATION_CODE,STATUS,DATE,TIMEIN,TIMEOUT,STIMEIN,STIMEOUT,WTIMEIN,WTIMEOUT,NM_AMT,TOTAL_AMT,NM_HRS,BK_HRS,_AMT1,_AMT2,_AMT3,_AMT4,_AMT5,RECEIPT_NO,RATE_DTL_CODE,REMARK,REMARK2,RATE,ADJUSTED,SKILL_TYPE \n";
                    break;
                case CasualLabourParam.Fields.MaxReceiptField:
                    // SQL SUBSTRING is 1-based, so this takes characters 8 to 10 of each receipt
                    // number and returns the largest as text under the name RECEIPT_NO.
                    fields = "max(substring(RECEIPT_NO,8,3)) as RECEIPT_NO \n";
                    break;
            }
            return fields;
        }

        /// <summary>
        /// The conditions dictionary must not already hold any key added here, because
        /// Dictionary.Add throws on a duplicate key.
        /// </summary>
        public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            CasualLabourParam param = (CasualLabourParam)iparam;
            if (param.Query.Id.HasValue)
            {
                conditions.Add("ID", param.Query.Id);
                queries.Add("ID={0}ID \n");
            }
            // Builds one numbered name per element: InId [5, 9] gives 'ID in ({0}ID_0,{0}ID_1)'
            // with ID_0=5 and ID_1=9. A null or empty list adds nothing.
            if (param.Query.InId != null && param.Query.InId.Count > 0)
            {
                string q = "";
                for (int i = 0; i < param.Query.InId.Count; i++)
                {
                    if (q == "")
                        q = "{0}ID_" + i.ToString(System.Globalization.CultureInfo.InvariantCulture); 
                    else
                        q = q + ",{0}ID_" + i.ToString(System.Globalization.CultureInfo.InvariantCulture);

                    // The key is the same numbered name used in the clause text, without the {0}
                    // prefix.
                    conditions.Add("ID_" + i.ToString(System.Globalization.CultureInfo.InvariantCulture), param.Query.InId[i]);
                }

                queries.Add("ID  in (" + q + ") \n");
            }
            if (param.Query.EventId.HasValue)
            {
                conditions.Add("EVENT_ID", param.Query.EventId);
                queries.Add("EVENT_ID={0}EVENT_ID \n");
            }
            if (param.Query.ShiftId.HasValue)
            {
                conditions.Add("SHIFT_ID", param.Query.ShiftId);
                queries.Add("SHIFT_ID={0}SHIFT_ID \n");
            }
            if (!string.IsNullOrEmpty(param.Query.EmpNo))
            {
                conditions.Add("EMP_NO", param.Query.EmpNo);
                queries.Add("EMP_NO={0}EMP_NO \n");
            }

            if (param.Query.InEmpNo != null && param.Query.InEmpNo.Count > 0)
            {
                string q = "";
                for (int i = 0; i < param.Query.InEmpNo.Count; i++)
                {
                    if (q == "")
                        q = "{0}EMP_NO_" + i.ToString(System.Globalization.CultureInfo.InvariantCulture);
                    else
                        q = q + ",{0}EMP_NO_" + i.ToString(System.Globalization.CultureInfo.InvariantCulture);

                    conditions.Add("EMP_NO_" + i.ToString(System.Globalization.CultureInfo.InvariantCulture), param.Query.InEmpNo[i]);
                }

                queries.Add("EMP_NO  in (" + q + ") \n");
            }

            if (!string.IsNullOrEmpty(param.Query.CostCentre))
            {
                conditions.Add("COST_CENTRE_CODE", param.Query.CostCentre);
                queries.Add("COST_CENTRE_CODE={0}COST_CENTRE_CODE \n");
            }

            if (param.Query.InCostCentre != null && param.Query.InCostCentre.Count > 0)
            {
                string q = "";
                for (int i = 0; i < param.Query.InCostCentre.Count; i++)
                {
                    // Empty codes are skipped but the index still advances, so ['A', '', 'C']
                    // yields the names COST_CENTRE_CODE_0 and COST_CENTRE_CODE_2.
                    if (string.IsNullOrEmpty(param.Query.InCostCentre[i])) continue;
                    if (q == "")
                        q = "{0}COST_CENTRE_CODE_" + i.ToString(System.Globalization.CultureInfo.InvariantCulture);
                    else
                        q = q + ",{0}COST_CENTRE_CODE_" + i.ToString(System.Globalization.CultureInfo.InvariantCulture);

                    conditions.Add("COST_CENTRE_CODE_" + i.ToString(System.Globalization.CultureInfo.InvariantCulture), param.Query.InCostCentre[i]);
                }

                // If every code was empty, the list text stays blank and no IN clause is added.
                if (!string.IsNullOrEmpty(q)) queries.Add("COST_CENTRE_CODE in (" + q + ")  \n");
            }
            
            if (!string.IsNullOrEmpty(param.Query.CardNo))
            {
                conditions.Add("CARD_NO", param.Query.CardNo);
                queries.Add("CARD_NO={0}CARD_NO \n");
            }

            if (!string.IsNullOrEmpty(param.Query.LikeEmpCardNo))
            {
                conditions.Add("LIKE_EMP_CARD_NO", param.Query.LikeEmpCardNo);
                // One value feeds both tests, matching it anywhere in the employee number or the
                // card number. Only the columns are upper-cased here.
                queries.Add("(UPPER([EMP_NO]) LIKE '%' + {0}LIKE_EMP_CARD_NO + '%' or UPPER([CARD_NO]) LIKE '%' + {0}LIKE_EMP_CARD_NO + '%') \n");
            }

            if (!string.IsNullOrEmpty(param.Query.EmpType))
            {
                conditions.Add("EMP_TYPE", param.Query.EmpType);
                queries.Add("EMP_TYPE={0}EMP_TYPE \n");
            }

            if (!string.IsNullOrEmpty(param.Query.Company))
            {
                conditions.Add("COMPANY_CODE", param.Query.Company);
                queries.Add("COMPANY_CODE={0}COMPANY_CODE \n");
            }

            if (param.Query.InCompany != null && param.Query.InCompany.Count > 0)
            {
                string q = "";
                for (int i = 0; i < param.Query.InCompany.Count; i++)
                {
                    // As with cost centres, blank entries are skipped and a list of only blanks
                    // adds no clause.
                    if (string.IsNullOrEmpty(param.Query.InCompany[i])) continue;

                    if (q == "")
                        q = "{0}COMPANY_CODE_" + i.ToString(System.Globalization.CultureInfo.InvariantCulture);
                    else
                        q = q + ",{0}COMPANY_CODE_" + i.ToString(System.Globalization.CultureInfo.InvariantCulture);

                    conditions.Add("COMPANY_CODE_" + i.ToString(System.Globalization.CultureInfo.InvariantCulture), param.Query.InCompany[i]);
                }

                if (!string.IsNullOrEmpty(q)) queries.Add("COMPANY_CODE in (" + q + ")  \n");
            }
            
            if (!string.IsNullOrEmpty(param.Query.Department))
            {
                conditions.Add("DEPARTMENT_CODE", param.Query.Department);
                queries.Add("DEPARTMENT_CODE={0}DEPARTMENT_CODE \n");
            }

            if (!string.IsNullOrEmpty(param.Query.Location))
            {
                conditions.Add("LOCATION_CODE", param.Query.Location);
                queries.Add("LOCATION_CODE={0}LOCATION_CODE \n");
            }

            if (!string.IsNullOrEmpty(param.Query.ReceiptNo))
            {
                conditions.Add("RECEIPT_NO", param.Query.ReceiptNo);
                queries.Add("RECEIPT_NO={0}RECEIPT_NO \n");
            }

            if (!string.IsNullOrEmpty(param.Query.ReceiptDate))
            {
                conditions.Add("RECEIPT_DATE", param.Query.ReceiptDate);
                // Compares the first six characters of the receipt number with ReceiptDate.
                queries.Add("substring(RECEIPT_NO,1,6)={0}RECEIPT_DATE \n");
            }

            if (param.Query.Date.HasValue)
            {
                conditions.Add("DATE", param.Query.Date);
                queries.Add("DATE={0}DATE \n");
            }
            if (param.Query.GreaterEqualDate.HasValue)
            {
                // Both bounds are inclusive and can be used alone or together to form a date
                // range.
                conditions.Add("START_DATE", param.Query.GreaterEqualDate.Value);
                queries.Add("DATE>={0}START_DATE \n");
            }
            if (param.Query.LesserEqualDate.HasValue)
            {
                conditions.Add("END_DATE", param.Query.LesserEqualDate.Value);
                queries.Add("DATE<={0}END_DATE \n");
            }
            if (param.Query.Stage.HasValue)
            {
                conditions.Add("STAGE", param.Query.Stage);
                queries.Add("STAGE={0}STAGE \n");
            }
            if (!string.IsNullOrEmpty(param.Query.Status))
            {
                // '_Blank' and its short form 'B' match an empty or null status, and '_NotBlank'
                // matches any non-empty status. Any other text matches exactly, and only that case
                // passes a value.
                if (param.Query.Status == "_Blank" || param.Query.Status == "B")
                {
                    queries.Add("([STATUS]='' or [STATUS] is null) \n");
                }
                else if (param.Query.Status == "_NotBlank")
                {
                    queries.Add("([STATUS] IS NOT NULL AND [STATUS] <>'') \n");
                }
                else
                {
                    conditions.Add("STATUS", param.Query.Status);
                    queries.Add("STATUS={0}STATUS \n");
                }
            }
            if (param.Query.IsHrInbox)
            {
                // This clause is added independently of Status, so if both are set, both clauses
                // are added.
                queries.Add("(STATUS='P') \n");
            }

            // Only the company, department and cost-centre groupings are applied. Other field
            // names, and groupings whose Values is null, are ignored.
            if (param.Query.MapFieldGrouping != null)
            {
                foreach (var t in param.Query.MapFieldGrouping)
                {
                    if (t.Values == null) continue;

                    switch (t.Field)
                    {
                        case "COMPANY_CODE":
                        case "DEPARTMENT_CODE":
                        case "COST_CENTRE_CODE":
                            string q = "";
                            foreach (var f in t.Values)
                            {
                                if (string.IsNullOrEmpty(f)) continue; //这里的值不能作为参数化传递....用于权限

                                if (q != "") q += ",";
                                    // Values are written into the text with each single quote
                                    // doubled: a'b becomes 'a''b', and ['A','B'] yields
                                    // "COMPANY_CODE in ('A','B')". Empty values are skipped, and
                                    // if none remain no clause is added.
                                    q = q + "'" + f.Replace("'", "''") + "'";
                            }
                            if (!string.IsNullOrEmpty(q)) queries.Add(t.Field + " in (" + q + ") \n");

                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Name sorts on the joined employee column E.EMP_NAME, so it needs the employee join. An
        /// OrderBy without a case returns an empty string.
        /// </summary>
        public override string GetOrderBy(IParam iparam)
        {
            CasualLabourParam param = (CasualLabourParam)iparam;
            string orderBy = string.Empty;
            switch (param.OrderBy)
            {
                case CasualLabourParam.OrderBys.Name:
                    orderBy = "E.EMP_NAME \n";
                    break;
                case CasualLabourParam.OrderBys.Id:
                    orderBy = "ID \n";
                    break;
                case CasualLabourParam.OrderBys.Date_EmpNo:
                    orderBy = "DATE,EMP_NO \n";
                    break;

                case CasualLabourParam.OrderBys.CostCentre_Date_EmpNo:
                    orderBy = "COST_CENTRE_CODE,DATE,EMP_NO \n";
                    break;
                case CasualLabourParam.OrderBys.ReceiptNo_Date_EmpNo:
                    orderBy = "RECEIPT_NO,DATE,EMP_NO \n";
                    break;
                
                case CasualLabourParam.OrderBys.Date_CardNo_EmpNo:
                    orderBy = "DATE,CARD_NO,EMP_NAME \n";
                    break;
            }
            return orderBy;
        }
        /// <summary>
        /// Reads param.Child.TableName, so Child must be set. Only an event child adds columns, all
        /// from alias C, and the leading comma lets the text follow an existing column list.
        /// </summary>
        public override string JoinFieldWithChild(IParam iparam)
        {
            CasualLabourParam param = (CasualLabourParam)iparam;
            switch (param.Child.TableName)
            {
                case Core.Resource.TableName.Event:
                    return ", C.EVENT_CODE, C.COST_CENTRE_CODE, C.LOCATION_CODE, C.HOUR, C.PAX";
                default: return "";
            }

        }
        /// <summary>
        /// Returns the same employee columns from alias E whatever the parameter, again starting
        /// with a comma so it extends the select list.
        /// </summary>
        public override string JoinFieldWithEmp(IParam iparam)
        {
            return ", E.EMP_NAME, E.EMP_ALIAS, E.COMPANY_CODE, E.DEPARTMENT_CODE, E.COST_CENTRE_CODE, E.LOCATION_CODE, E.HIRED_DATE, E.EMAIL_AC_NO, E.MOBILE_PHONE, E.TEL_NO, E.TERMINATION_DATE, E.NEW_IC, E.SEX";
        }
    }
}

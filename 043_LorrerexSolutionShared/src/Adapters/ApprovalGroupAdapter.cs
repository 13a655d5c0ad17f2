/*
 * Builds SQL for the CFG_APPROVAL_GRP table, where each row ties a code, module, flow and category
 * to a supervisor number (SUP_NO), a LEVEL and an optional STANDIN_LEVEL. The BaseAdapter
 * overrides turn an ApprovalGroupParam into a select list, WHERE clauses with named parameters,
 * GROUP BY and ORDER BY text, and join clauses to EMPLOYEE and CODE. The copy and delete methods
 * each build a whole statement batch, using DbConnToken.ParamSyntax as the parameter prefix, and
 * run it through the helper from DbHelperFactory, returning the count that ExecuteNonQuery
 * reports. Several filters use the string "_Blank" to mean "column is null or empty".
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Reflection;
using System.Text;
using Lorrerex.Data.Helpers;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Params;

namespace Lorrerex.Solution.Shared.Adapters
{
    /// <summary>
    /// 主管核决 Adapter
    /// </summary>
    public class ApprovalGroupAdapter : BaseAdapter
    {
        /// <summary>
        /// Starts as the bare table name, but JoinTableWithEmp and JoinTableWithCode append join
        /// text to it through TableName, so after a join it holds a FROM expression, and each
        /// further call appends again.
        /// </summary>
        private string _tableName = "CFG_APPROVAL_GRP";

        /// <summary>
        /// TableName
        /// </summary>
        public override string TableName
        {
            get { return _tableName; }
            set { _tableName = value; }
        }

        public ApprovalGroupAdapter(DbPointer dbPointer)
            : base(dbPointer)
        {

        }

        /// <summary>
        /// Picks the select list from param.Field; a value with no case here leaves "*". Custom
        /// returns param.Column.CustomField unchanged, whatever it holds. The DISTINCT lists start
        /// with a space so they can follow the SELECT keyword directly.
        /// </summary>
        public override string GetField(IParam iparam)
        {
            // The cast throws InvalidCastException when iparam is not an ApprovalGroupParam; every
            // override here casts the same way.
            ApprovalGroupParam param = (ApprovalGroupParam)iparam;

            string field = "*";
            switch (param.Field)
            {
                case ApprovalGroupParam.Fields.ApprovalSet:
                    field = "SUP_NO,LEVEL,STANDIN_LEVEL ";
                    break;

                case ApprovalGroupParam.Fields.Id:
                    field = "ID ";
                    break;

                case ApprovalGroupParam.Fields.DistinctCode:
                    field = " DISTINCT CODE ";
                    break;

                case ApprovalGroupParam.Fields.DistinctCodeFlow:
                    field = " DISTINCT CODE,FLOW ";
                    break;

                case ApprovalGroupParam.Fields.Custom:
                    field = param.Column.CustomField;
                    break;
            }
            return field;
        }

        /// <summary>
        /// Adds one clause string per filter that is set, and adds that filter's value to
        /// conditions under the key written after "{0}" in the clause, e.g. "[ID]={0}ID" with
        /// conditions["ID"]. "{0}" marks where the parameter prefix goes. Clauses are left as
        /// separate list items and are not joined with AND here.
        /// </summary>
        public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            ApprovalGroupParam param = (ApprovalGroupParam)iparam;

            // ID
            if (param.Query.Id.HasValue)
            {
                conditions.Add("ID", param.Query.Id);
                queries.Add("[ID]={0}ID \n");
            }

            // NotId
            if (param.Query.NotId.HasValue)
            {
                conditions.Add("NotId", param.Query.NotId);
                queries.Add("[ID] <> {0}NotId \n");
            }

            // "_Blank" adds a null-or-empty test with no parameter; any other non-empty code
            // becomes an equality parameter.
            if (!string.IsNullOrEmpty(param.Query.Code))
            {
                if (param.Query.Code == "_Blank")
                {
                    queries.Add("(CODE is null or code = '') \n");
                }
                else
                {
                    conditions.Add("CODE", param.Query.Code);
                    queries.Add("CODE = {0}CODE \n");
                }                
            }

            // For InCode ["A ", "B"] the loop builds "{0}CODE_0, {0}CODE_1", stores CODE_0="A" and
            // CODE_1="B" (trimmed), and adds "CODE  in ({0}CODE_0, {0}CODE_1)". An empty list adds
            // nothing, so no empty IN () is produced.
            if (param.Query.InCode != null && param.Query.InCode.Count > 0)
            {
                string codes = "";
                for (int i = 0; i < param.Query.InCode.Count; i++)
                {
                    if (codes == "")
                        codes = "{0}CODE_" + i.ToString(CultureInfo.InvariantCulture);
                    else
                        codes += ", {0}CODE_" + i.ToString(CultureInfo.InvariantCulture);
                    conditions.Add("CODE_" + i.ToString(CultureInfo.InvariantCulture), param.Query.InCode[i].Trim());
                }
                queries.Add("CODE  in (" + codes + ") \n");
            }

            //署
            if (!string.IsNullOrEmpty(param.Query.SupNo))
            {
                conditions.Add("SUP_NO", param.Query.SupNo);
                queries.Add("SUP_NO = {0}SUP_NO \n");
            }

            // Same pattern as InCode, but keys are SUP_NO_i, so they don't clash with the CODE_i
            // keys when both lists are given.
            if (param.Query.InSupNo != null && param.Query.InSupNo.Count > 0)
            {
                string codes = "";
                for (int i = 0; i < param.Query.InSupNo.Count; i++)
                {
                    if (codes == "")
                        codes = "{0}SUP_NO_" + i.ToString(CultureInfo.InvariantCulture);
                    else
                        codes += ", {0}SUP_NO_" + i.ToString(CultureInfo.InvariantCulture);
                    conditions.Add("SUP_NO_" + i.ToString(CultureInfo.InvariantCulture), param.Query.InSupNo[i].Trim());
                }
                queries.Add("SUP_NO  in (" + codes + ") \n");
            }

            // 單位
            if (!string.IsNullOrEmpty(param.Query.Category))
            {
                // Same "_Blank" rule as Code, applied to CATEGORY.
                if (param.Query.Category == "_Blank")
                    queries.Add("([CATEGORY] is null or [CATEGORY]='') \n");
                else
                {
                    conditions.Add("CATEGORY", param.Query.Category);
                    queries.Add("[CATEGORY]={0}CATEGORY \n");
                }
            }

            // 流程代號
            if (!string.IsNullOrEmpty(param.Query.Flow))
            {
                // Same "_Blank" rule, applied to FLOW.
                if (param.Query.Flow == "_Blank")
                    queries.Add("([FLOW] is null or [FLOW]='') \n");
                else
                {
                    conditions.Add("FLOW", param.Query.Flow);
                    queries.Add("[FLOW]={0}FLOW \n");
                }
            }

            // 模組代號
            if (!string.IsNullOrEmpty(param.Query.Module))
            {
                // Module has no "_Blank" case, so that string is matched literally.
                conditions.Add("MODULE", param.Query.Module);
                queries.Add("MODULE={0}MODULE \n");
            }

            // Level
            if (param.Query.Level > 0)
            {
                conditions.Add("LEVEL", param.Query.Level);
                queries.Add("[LEVEL]={0}LEVEL \n");
            }
            else if (param.Query.Level == -1)
            {
                queries.Add("[LEVEL] is null \n");
            }

            // StandIn
            if (param.Query.StandIn > 0)
            {
                conditions.Add("STANDIN_LEVEL", param.Query.StandIn);
                queries.Add("STANDIN_LEVEL={0}STANDIN_LEVEL \n");
            }
            else if (param.Query.StandIn == -1)
            {
                queries.Add("STANDIN_LEVEL is null \n");
            }

            // GreaterEqualStandIn
            if (param.Query.GreaterEqualStandIn.HasValue)
            {
                conditions.Add("STANDIN_LEVEL", param.Query.GreaterEqualStandIn);
                queries.Add("STANDIN_LEVEL >= {0}STANDIN_LEVEL \n");
            }
        }

        /// <summary>
        /// Only GroupBys.Custom produces text, taken from param.Column.CustomGroupBy; every other
        /// value returns an empty string.
        /// </summary>
        public override string GetGroupBy(IParam iparam)
        {
            ApprovalGroupParam param = (ApprovalGroupParam)iparam;

            string groupBy = string.Empty;
            switch (param.GroupBy)
            {                
                case ApprovalGroupParam.GroupBys.Custom:
                    groupBy = param.Column.CustomGroupBy;
                    break;
            }
            return groupBy;
        }

        /// <summary>
        /// Maps param.OrderBy to a column list; a value with no case returns an empty string.
        /// </summary>
        public override string GetOrderBy(IParam iparam)
        {
            ApprovalGroupParam param = (ApprovalGroupParam)iparam;

            string orderBy = string.Empty;
            switch (param.OrderBy)
            {
                case ApprovalGroupParam.OrderBys.Level:
                    orderBy = "[LEVEL] ";
                    break;                

                case ApprovalGroupParam.OrderBys.SortNo:
                    orderBy = "[SORT_NO] ";
                    break;

                case ApprovalGroupParam.OrderBys.ModuleFlow:
                    orderBy = "MODULE, FLOW ";
                    break;

                case ApprovalGroupParam.OrderBys.Custom:
                    orderBy = param.Column.CustomOrderBy;
                    break;
            }
            return orderBy;
        }

        /// <summary>
        /// Custom takes param.Emp.CustomField; for any other field, or when that custom text is
        /// null or empty, the base implementation supplies the list.
        /// </summary>
        public override string JoinFieldWithEmp(IParam iparam)
        {
            ApprovalGroupParam param = (ApprovalGroupParam)iparam;

            string field = string.Empty;
            switch (param.Field)
            {
                case ApprovalGroupParam.Fields.Custom:
                    field = param.Emp.CustomField;
                    break;
            }
            if (string.IsNullOrEmpty(field))
                field = base.JoinFieldWithEmp(iparam);
            return field;
        }

        /// <summary>
        /// Unlike JoinFieldWithEmp, there is no fallback to the base class here, so any value other
        /// than Custom returns an empty string.
        /// </summary>
        public override string JoinGroupByWithEmp(IParam iparam)
        {
            ApprovalGroupParam param = (ApprovalGroupParam)iparam;

            string groupBy = string.Empty;
            switch (param.GroupBy)
            {   
                case ApprovalGroupParam.GroupBys.Custom:
                    groupBy = param.Emp.CustomGroupBy;
                    break;
            }
            return groupBy;
        }

        public override void JoinTableWithEmp(IParam iparam)
        {
            BaseParam valid = (BaseParam)iparam;

            // JoinTypes.None inserts nothing between "left" and "join"; any other value inserts
            // its enum name there.
            string joinType = valid.JoinType == BaseParam.JoinTypes.None ? string.Empty : valid.JoinType.ToString();
            // The clause refers to the main table by alias T and adds EMPLOYEE as E, matched on
            // supervisor number to employee number.
            TableName = TableName + string.Format("left {0} join EMPLOYEE E ON T.SUP_NO = E.EMP_NO", joinType);
        }

        /// <summary>
        /// The join condition uses alias E, so it relies on the EMPLOYEE join that JoinTableWithEmp
        /// appends; it matches E's column named by Column.JoinField against C.CODE.
        /// </summary>
        public override void JoinTableWithCode(IParam iparam)
        {
            BaseParam valid = (BaseParam)iparam;

            string joinType = valid.JoinType == BaseParam.JoinTypes.None ? string.Empty : valid.JoinType.ToString();
            TableName = TableName + string.Format("left {0} join CODE C ON E.{1} = C.CODE", joinType, valid.Column.JoinField);
        }

        /// <summary>
        /// 複製不同流程之其他單項 如果各IndexOf_xxx2 table不存在其他流程 時使用
        /// </summary>
        /// <param name="fromModule"></param>
        /// <param name="toModule"></param>
        /// <param name="fromFlow"></param>
        /// <param name="toFlow"></param>
        /// <param name="code"></param>
        /// <param name="includeStandin">是否包含AP代理人, DU檢查部 KXO加班 WSS差勤簽核</param>
        /// <returns></returns>
        public int CopyNonExistApprovalFlow(string fromModule, string toModule, string fromFlow, string toFlow, string fromCategory, string toCategory, string code, bool includeStandin)
        {
            // A null argument is bound as "" so every parameter named in the SQL has a value.
            string p = DbConnToken.ParamSyntax;
            var dic = new Dictionary<string, object>()
            {
                { "FROM_MODULE", fromModule ?? "" }, { "TO_MODULE", toModule ?? "" },
                { "FROM_FLOW", fromFlow ?? "" }, { "TO_FLOW", toFlow ?? "" },
                { "FROM_CATEGORY", fromCategory ?? "" }, { "TO_CATEGORY", toCategory ?? "" },
                { "CODE", code ?? "" }
            };

            StringBuilder sb = new StringBuilder();
            // Fills SORT_NO from ID where it is missing, so copied rows carry an order. This runs
            // before the conditional block, so it happens even when nothing is copied.
            sb.Append("UPDATE CFG_APPROVAL_GRP SET SORT_NO = ID WHERE SORT_NO IS NULL; ");

            // An empty category matches rows with a null or empty CATEGORY instead of binding a
            // parameter; rows inserted in that case still get TO_CATEGORY, which is "".
            string extToCategory = (!string.IsNullOrEmpty(toCategory) ? " AND [CATEGORY] = " + p + "TO_CATEGORY " : " AND ([CATEGORY] = '' OR [CATEGORY] IS NULL)");
            string extFromCategory = (!string.IsNullOrEmpty(fromCategory) ? " AND [CATEGORY] = " + p + "FROM_CATEGORY " : " AND ([CATEGORY] = '' OR [CATEGORY] IS NULL)");

            // The insert runs only when the target module, flow, code and category have no rows at
            // all. If even one target row exists, nothing is copied; the check covers the whole
            // set, not each row.
            sb.Append(DbConnToken.PrepareIfCondition("(SELECT COUNT(1) FROM CFG_APPROVAL_GRP WHERE [MODULE] = " + p + "TO_MODULE AND [FLOW] = " + p + "TO_FLOW AND CODE = " + p + "CODE " + extToCategory + ") = 0"));
            sb.Append(" INSERT INTO CFG_APPROVAL_GRP([CODE], SORT_NO, [SUP_NO], [LEVEL], [MODULE], [FLOW], [CATEGORY]" + (includeStandin ? ", [STANDIN_LEVEL]" : "") + ") \n ");
            sb.Append("SELECT [CODE], SORT_NO, [SUP_NO], [LEVEL], " + p + "TO_MODULE, " + p + "TO_FLOW," + p + "TO_CATEGORY " + (includeStandin ? ", [STANDIN_LEVEL]" : "") + " \n");
            sb.Append(" FROM CFG_APPROVAL_GRP \n ");
            sb.Append(" WHERE [CODE] = " + p + "CODE AND  [MODULE] = " + p + "FROM_MODULE AND [FLOW] = " + p + "FROM_FLOW " + extFromCategory + " \n ");
            if (!includeStandin)
            {
                sb.Append(" AND [STANDIN_LEVEL] IS NULL ");
            }
            sb.Append(DbConnToken.PrepareEndCondition());

            var dbHelper = DbHelperFactory.Instance(DbConnToken);
            // Returns the count ExecuteNonQuery reports for the whole batch, which also covers the
            // SORT_NO update.
            var vbRet = dbHelper.ExecuteNonQuery(CommandType.Text, sb.ToString(), dic);

            return vbRet;
        }

        /// <summary>
        /// 複製不同流程之其他單項 如果各IndexOf_xxx2 table已存在其他流程 時使用
        /// </summary>
        /// <param name="fromModule"></param>
        /// <param name="toModule"></param>
        /// <param name="fromFlow"></param>
        /// <param name="toFlow"></param>
        /// <param name="code"></param>
        /// <param name="includeStandin">是否包含AP代理人, DU檢查部 KXO加班 WSS差勤簽核</param>
        /// <returns></returns>
        public int CopyExistApprovalFlow(string fromModule, string toModule, string fromFlow, string toFlow, string fromCategory, string toCategory, string code, bool includeStandin)
        {
            string p = DbConnToken.ParamSyntax;
            var dic = new Dictionary<string, object>()
            {
                { "FROM_MODULE", fromModule ?? "" }, { "TO_MODULE", toModule ?? "" },
                { "FROM_FLOW", fromFlow ?? "" }, { "TO_FLOW", toFlow ?? "" },
                { "FROM_CATEGORY", fromCategory ?? "" }, { "TO_CATEGORY", toCategory ?? "" },
                { "CODE", code ?? "" }
            };

            StringBuilder sb = new StringBuilder();
            string extToCategory = (!string.IsNullOrEmpty(toCategory) ? " AND [CATEGORY] = " + p + "TO_CATEGORY " : " AND ([CATEGORY] = '' OR [CATEGORY] IS NULL)");
            string extFromCategory = (!string.IsNullOrEmpty(fromCategory) ? " AND [CATEGORY] = " + p + "FROM_CATEGORY " : " AND ([CATEGORY] = '' OR [CATEGORY] IS NULL)");

            // Same SORT_NO fill as CopyNonExistApprovalFlow, done before any rows are deleted or
            // copied.
            sb.Append("UPDATE CFG_APPROVAL_GRP SET SORT_NO = ID WHERE SORT_NO IS NULL; ");
            sb.Append("DELETE FROM CFG_APPROVAL_GRP WHERE [MODULE] = " + p + "TO_MODULE AND [FLOW] = " + p + "TO_FLOW " + extToCategory + " AND CODE = " + p + "CODE ");
            if (!includeStandin)
            {
                sb.Append(" AND [STANDIN_LEVEL] IS NULL ");
            }
            sb.Append(" ; \n");
            sb.Append(" INSERT INTO CFG_APPROVAL_GRP([CODE], SORT_NO, [SUP_NO], [LEVEL], [MODULE], [FLOW], [CATEGORY]" + (includeStandin ? ", [STANDIN_LEVEL]" : "") + ") \n ");
            sb.Append("SELECT [CODE], SORT_NO, [SUP_NO], [LEVEL], " + p + "TO_MODULE, " + p + "TO_FLOW, " + p + "TO_CATEGORY " + (includeStandin ? ", [STANDIN_LEVEL]" : "") + " \n");
            sb.Append(" FROM CFG_APPROVAL_GRP \n ");
            // Same source filter as CopyNonExistApprovalFlow; there is no existence check here, so
            // the insert always runs.
            sb.Append(" WHERE [CODE] = " + p + "CODE AND  [MODULE] = " + p + "FROM_MODULE AND [FLOW] = " + p + "FROM_FLOW " + extFromCategory + " \n ");
            if (!includeStandin)
            {
                sb.Append(" AND [STANDIN_LEVEL] IS NULL ");
            }

            var dbHelper = DbHelperFactory.Instance(DbConnToken);
            var vbRet = dbHelper.ExecuteNonQuery(CommandType.Text, sb.ToString(), dic);

            return vbRet;
        }

        //from employee -- 20150410

        /// <summary>
        /// 從行政管理 員工紀錄-內勤-單位經過各IndexOf_xxx2 簽核資訊複製不存在的簽核資訊
        /// </summary>
        /// <param name="module"></param>
        /// <param name="flow"></param>
        /// <param name="code"></param>
        /// <param name="sup1"></param>
        /// <param name="sup2"></param>
        /// <param name="sup3"></param>
        /// <param name="sup4"></param>
        /// <param name="sup5"></param>
        /// <returns></returns>
        public int CopyNonExistApprovalFlowFromEmployee(string module, string flow, string code, string sup1, string sup2, string sup3, string sup4, string sup5)
        {
            string p = DbConnToken.ParamSyntax;
            // Each value is bound twice. The untrimmed MODULE, FLOW and CODE are used in the
            // existence check, and the trimmed *_T values are written into the new rows.
            var dic = new Dictionary<string, object>()
            {
                { "MODULE", module ?? "" }, { "FLOW", flow ?? "" }, { "CODE", code ?? "" },
                { "MODULE_T", (module ?? "").Trim() }, { "FLOW_T", (flow ?? "").Trim() }, { "CODE_T", (code ?? "").Trim() }
            };

            StringBuilder sb = new StringBuilder();
            // Every insert below sits inside this block, so none run if any row already exists for
            // the untrimmed module, flow and code, whatever its category.
            sb.Append(DbConnToken.PrepareIfCondition("(SELECT COUNT(1) FROM CFG_APPROVAL_GRP WHERE [MODULE] = " + p + "MODULE AND [FLOW] = " + p + "FLOW AND CODE = " + p + "CODE ) = 0"));
            // Each non-empty supN becomes one row with LEVEL N. For example, sup1="E1", sup2=""
            // and sup3="E3" produce rows at levels 1 and 3; level 2 is skipped and the others are
            // not renumbered. No SORT_NO or CATEGORY is written.
            if (!string.IsNullOrEmpty(sup1))
            {
                dic.Add("SUP1", sup1.Trim());
                sb.Append(" INSERT INTO CFG_APPROVAL_GRP([CODE], [SUP_NO], [LEVEL], [MODULE], [FLOW]) VALUES \n ");
                sb.Append(" (" + p + "CODE_T, " + p + "SUP1, 1, " + p + "MODULE_T, " + p + "FLOW_T);");
            }
            if (!string.IsNullOrEmpty(sup2))
            {
                dic.Add("SUP2", sup2.Trim());
                sb.Append(" INSERT INTO CFG_APPROVAL_GRP([CODE], [SUP_NO], [LEVEL], [MODULE], [FLOW]) VALUES \n ");
                sb.Append(" (" + p + "CODE_T, " + p + "SUP2, 2, " + p + "MODULE_T, " + p + "FLOW_T);");
            }
            if (!string.IsNullOrEmpty(sup3))
            {
                dic.Add("SUP3", sup3.Trim());
                sb.Append(" INSERT INTO CFG_APPROVAL_GRP([CODE], [SUP_NO], [LEVEL], [MODULE], [FLOW]) VALUES \n ");
                sb.Append(" (" + p + "CODE_T, " + p + "SUP3, 3, " + p + "MODULE_T, " + p + "FLOW_T);");
            }
            if (!string.IsNullOrEmpty(sup4))
            {
                dic.Add("SUP4", sup4.Trim());
                sb.Append(" INSERT INTO CFG_APPROVAL_GRP([CODE], [SUP_NO], [LEVEL], [MODULE], [FLOW]) VALUES \n ");
                sb.Append(" (" + p + "CODE_T, " + p + "SUP4, 4, " + p + "MODULE_T, " + p + "FLOW_T);");
            }
            if (!string.IsNullOrEmpty(sup5))
            {
                dic.Add("SUP5", sup5.Trim());
                sb.Append(" INSERT INTO CFG_APPROVAL_GRP([CODE], [SUP_NO], [LEVEL], [MODULE], [FLOW]) VALUES \n ");
                sb.Append(" (" + p + "CODE_T, " + p + "SUP5, 5, " + p + "MODULE_T, " + p + "FLOW_T);");
            }
            sb.Append(DbConnToken.PrepareEndCondition());

            var dbHelper = DbHelperFactory.Instance(DbConnToken);
            var vbRet = dbHelper.ExecuteNonQuery(CommandType.Text, sb.ToString(), dic);

            return vbRet;
        }

        /// <summary>
        /// 從行政管理 員工紀錄-內勤-單位經過各IndexOf_xxx2 簽核資訊複製到此table (包含autojob)
        /// </summary>
        /// <param name="module"></param>
        /// <param name="flow"></param>
        /// <param name="code"></param>
        /// <param name="sup1"></param>
        /// <param name="sup2"></param>
        /// <param name="sup3"></param>
        /// <param name="sup4"></param>
        /// <param name="sup5"></param>
        /// <returns></returns>
        public int CopyExistApprovalFlowFromEmployee(string module, string flow, string code, string sup1, string sup2, string sup3, string sup4, string sup5)
        {
            string p = DbConnToken.ParamSyntax;
            var dic = new Dictionary<string, object>()
            {
                { "MODULE", module ?? "" }, { "FLOW", flow ?? "" }, { "CODE", code ?? "" },
                { "MODULE_T", (module ?? "").Trim() }, { "FLOW_T", (flow ?? "").Trim() }, { "CODE_T", (code ?? "").Trim() }
            };

            StringBuilder sb = new StringBuilder();
            sb.Append("DELETE FROM CFG_APPROVAL_GRP WHERE [MODULE] = " + p + "MODULE AND [FLOW] = " + p + "FLOW AND CODE = " + p + "CODE ; \n");
            if (!string.IsNullOrEmpty(sup1))
            {
                dic.Add("SUP1", sup1.Trim());
                sb.Append(" INSERT INTO CFG_APPROVAL_GRP([CODE], [SUP_NO], [LEVEL], [MODULE], [FLOW]) VALUES \n ");
                sb.Append(" (" + p + "CODE_T, " + p + "SUP1, 1, " + p + "MODULE_T, " + p + "FLOW_T);");
            }
            if (!string.IsNullOrEmpty(sup2))
            {
                dic.Add("SUP2", sup2.Trim());
                sb.Append(" INSERT INTO CFG_APPROVAL_GRP([CODE], [SUP_NO], [LEVEL], [MODULE], [FLOW]) VALUES \n ");
                sb.Append(" (" + p + "CODE_T, " + p + "SUP2, 2, " + p + "MODULE_T, " + p + "FLOW_T);");
            }
            if (!string.IsNullOrEmpty(sup3))
            {
                dic.Add("SUP3", sup3.Trim());
                sb.Append(" INSERT INTO CFG_APPROVAL_GRP([CODE], [SUP_NO], [LEVEL], [MODULE], [FLOW]) VALUES \n ");
                sb.Append(" (" + p + "CODE_T, " + p + "SUP3, 3, " + p + "MODULE_T, " + p + "FLOW_T);");
            }
            if (!string.IsNullOrEmpty(sup4))
            {
                dic.Add("SUP4", sup4.Trim());
                sb.Append(" INSERT INTO CFG_APPROVAL_GRP([CODE], [SUP_NO], [LEVEL], [MODULE], [FLOW]) VALUES \n ");
                sb.Append(" (" + p + "CODE_T, " + p + "SUP4, 4, " + p + "MODULE_T, " + p + "FLOW_T);");
            }
            if (!string.IsNullOrEmpty(sup5))
            {
                dic.Add("SUP5", sup5.Trim());
                sb.Append(" INSERT INTO CFG_APPROVAL_GRP([CODE], [SUP_NO], [LEVEL], [MODULE], [FLOW]) VALUES \n ");
                sb.Append(" (" + p + "CODE_T, " + p + "SUP5, 5, " + p + "MODULE_T, " + p + "FLOW_T);");
            }
            var dbHelper = DbHelperFactory.Instance(DbConnToken);
            var vbRet = dbHelper.ExecuteNonQuery(CommandType.Text, sb.ToString(), dic);

            return vbRet;
        }

        /// <summary>
        /// 刪除 流程
        /// </summary>
        /// <param name="code"></param>
        /// <param name="module"></param>
        /// <param name="flowType"></param>
        /// <param name="category"></param>
        /// <returns></returns>
        public int DeleteFlow(string code, string module, string flowType, string category = "")
        {
            // Code and module are always bound as equality parameters; category and flow add their
            // own clauses below.
            var dic = new Dictionary<string, object>() { { "CODE", code }, { "MODULE", module } };
            string categoryStr = "";
            // Both "_Blank" and null/empty category mean "CATEGORY is null or empty"; any other
            // value is bound as a parameter.
            if (category == "_Blank" || string.IsNullOrEmpty(category))
            {
                categoryStr += " AND (CATEGORY IS NULL OR CATEGORY = '')  \n ";
            }
            else if (!string.IsNullOrEmpty(category))
            {
                dic.Add("CATEGORY", category);
                categoryStr += " AND CATEGORY = " + DbConnToken.ParamSyntax + "CATEGORY \n ";
            }
            // Same rule as category, applied to FLOW through flowType.
            if (flowType == "_Blank" || string.IsNullOrEmpty(flowType))
            {
                categoryStr += " AND (FLOW IS NULL OR FLOW = '')  \n ";
            }
            else if (!string.IsNullOrEmpty(flowType))
            {
                dic.Add("FLOW", flowType);
                categoryStr += " AND FLOW = " + DbConnToken.ParamSyntax + "FLOW \n ";
            }

            string query = " DELETE FROM CFG_APPROVAL_GRP WHERE CODE = " + DbConnToken.ParamSyntax + "CODE \n  AND MODULE = " + DbConnToken.ParamSyntax + "MODULE \n " + categoryStr + "; \n ";

            var dbHelper = DbHelperFactory.Instance(DbConnToken);
            return dbHelper.ExecuteNonQuery(CommandType.Text, query, dic);
        }
    }
}

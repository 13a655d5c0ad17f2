using System;
using System.Text;
using System.Collections.Generic;
using System.Data;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.Language;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Misc;
using Lorrerex.Data.Helpers;

namespace Lorrerex.Solution.Shared.Adapters
{
    public partial class ApprovalAdapter : BaseAdapter
    {
        /// <summary>
        /// Only the Custom grouping produces text, taken as given from param.Column.CustomGroupBy;
        /// every other GroupBys value returns an empty string. The cast throws InvalidCastException
        /// if iparam is not an ApprovalParam.
        /// </summary>
        public override string GetGroupBy(IParam iparam)
        {
            ApprovalParam param = (ApprovalParam)iparam;
            string value = string.Empty;
            switch (param.GroupBy)
            {
                case ApprovalParam.GroupBys.Custom:
                    value = param.Column.CustomGroupBy;
                    break;
            }

            return value;
        }

        /// <summary>
        /// Maps the OrderBys choice to a fixed ORDER BY list, or to the caller's CustomOrderBy for
        /// Custom; any other value returns an empty string. LEVEL is bracketed here, as it is in
        /// every statement below.
        /// </summary>
        public override string GetOrderBy(IParam iparam)
        {
            ApprovalParam param = (ApprovalParam)iparam;
            string value = string.Empty;
            switch (param.OrderBy)
            {
                case ApprovalParam.OrderBys.Level:
                    value = "[LEVEL] ";
                    break;
                case ApprovalParam.OrderBys.Custom:
                    value = param.Column.CustomOrderBy;
                    break;
                case ApprovalParam.OrderBys.ModuleFlowEmpNo:
                    value = "MODULE, FLOW, EMP_NO";
                    break;
            }

            return value;
        }

        /// <summary>
        /// The Custom field list comes from param.Emp.CustomField. When Custom is not chosen, or
        /// CustomField is null or empty, the base adapter's field list is used, so this never
        /// returns less than the base does.
        /// </summary>
        public override string JoinFieldWithEmp(IParam iparam)
        {
            ApprovalParam param = (ApprovalParam)iparam;

            string value = string.Empty;
            switch (param.Field)
            {
                case ApprovalParam.Fields.Custom:
                    value = param.Emp.CustomField;
                    break;
            }
            if (string.IsNullOrEmpty(value)) value = base.JoinFieldWithEmp(iparam);

            return value;
        }

        /// <summary>
        /// Unlike JoinFieldWithEmp, this has no fallback to the base, so any grouping other than
        /// Custom gives an empty string.
        /// </summary>
        public override string JoinGroupByWithEmp(IParam iparam)
        {
            ApprovalParam param = (ApprovalParam)iparam;
            string value = string.Empty;
            switch (param.GroupBy)
            {
                case ApprovalParam.GroupBys.Custom:
                    value = param.Emp.CustomGroupBy;
                    break;
            }

            return value;
        }

        /// <summary>
        /// Appends an EMPLOYEE join, aliased E, to TableName. This changes adapter state, so each
        /// call adds another join. The base table must be aliased T. The Default join type adds
        /// nothing between "left" and "join"; any other JoinTypes value is inserted by its enum
        /// name.
        /// </summary>
        public override void JoinTableWithEmp(IParam iparam)
        {
            ApprovalParam param = (ApprovalParam)iparam;

            string joinType = param.JoinType == BaseParam.JoinTypes.Default ? string.Empty : param.JoinType.ToString();
            // LinkBySup joins the employee record of the supervisor (T.SUP_NO). Otherwise it joins
            // the record of the employee the row belongs to (T.EMP_NO).
            if (param.Query.LinkBySup)
            {
                TableName = TableName + string.Format("left {0} join EMPLOYEE E ON T.SUP_NO = E.EMP_NO", joinType);
            }
            else
            {
                TableName = TableName + string.Format("left {0} join EMPLOYEE E ON T.EMP_NO = E.EMP_NO", joinType);
            }
        }

        /// <summary>
        /// Returns only the Custom employee ordering from param.Emp.CustomOrderBy, with no base
        /// fallback; other choices give an empty string.
        /// </summary>
        public override string JoinOrderByWithEmp(IParam iparam)
        {
            ApprovalParam param = (ApprovalParam)iparam;
            string value = string.Empty;
            switch (param.OrderBy)
            {
                case ApprovalParam.OrderBys.Custom:
                    value = param.Emp.CustomOrderBy;
                    break;
            }

            return value;
        }

        /// <summary>
        /// The join condition refers to alias E, so JoinTableWithEmp must already have added the
        /// EMPLOYEE join to TableName. The E column is named by param.Column.JoinField. The cast is
        /// to BaseParam, so any parameter type derived from it is accepted.
        /// </summary>
        public override void JoinTableWithCode(IParam iparam)
        {
            BaseParam param = (BaseParam)iparam;

            string joinType = param.JoinType == BaseParam.JoinTypes.Default ? string.Empty : param.JoinType.ToString();
            TableName = TableName + string.Format("left {0} join CODE C ON E.{1} = C.CODE", joinType, param.Column.JoinField);
        }

        /// <summary>
        /// Replaces the approval chain of toEmpNo for one module, flow and category with a copy of
        /// fromEmpNo's rows, in a single delete-then-insert batch. Because the old target rows are
        /// deleted first, running it twice leaves one copy, not two. If both employee numbers are
        /// the same, the delete removes the rows the insert would read, so the chain is removed.
        /// </summary>
        public int CopyFlowByEmployee(string fromEmpNo, string toEmpNo, string module, string flow, string category)
        {
            StringBuilder sb = new StringBuilder();
            Dictionary<string, object> dicParam = new Dictionary<string, object>();

            string toCategoryCond = "";
            string fromCategoryCond = "";
            // The same category value is bound under two names, one for the delete and one for the
            // select. A null or empty category matches rows whose CATEGORY is NULL or an empty
            // string.
            if (!string.IsNullOrEmpty(category))
            {
                toCategoryCond = " AND CATEGORY = " + this.DbConnToken.ParamSyntax + "TO_CATEGORY ";
                dicParam.Add("TO_CATEGORY", category);

                fromCategoryCond = " AND CATEGORY = " + this.DbConnToken.ParamSyntax + "FROM_CATEGORY ";
                dicParam.Add("FROM_CATEGORY", category);
            }
            else
            {
                toCategoryCond = " AND (CATEGORY IS NULL OR CATEGORY = '') ";
                fromCategoryCond = " AND (CATEGORY IS NULL OR CATEGORY = '') ";
            }

            //先删除 
            sb.Append(" DELETE FROM CFG_APPROVAL WHERE EMP_NO = " + this.DbConnToken.ParamSyntax + "TO_EMP_NO AND MODULE = " + this.DbConnToken.ParamSyntax + "MODULE AND FLOW = " + this.DbConnToken.ParamSyntax + "FLOW " + toCategoryCond + ";  \n ");

            sb.Append(" INSERT INTO CFG_APPROVAL (EMP_NO, SUP_NO, [LEVEL], STANDIN_LEVEL, CATEGORY, MODULE, FLOW, REMARK, RANGE_FROM, RANGE_TO, CODE, SORT_NO) \n ");
            sb.Append(" SELECT " + this.DbConnToken.ParamSyntax + "TO_EMP_NO, SUP_NO, [LEVEL], STANDIN_LEVEL, CATEGORY, MODULE, FLOW, REMARK, RANGE_FROM, RANGE_TO, CODE, SORT_NO \n ");
            sb.Append(" FROM CFG_APPROVAL WHERE EMP_NO = " + this.DbConnToken.ParamSyntax + "FROM_EMP_NO AND MODULE = " + this.DbConnToken.ParamSyntax + "MODULE AND FLOW = " + this.DbConnToken.ParamSyntax + "FLOW " + fromCategoryCond + "; \n ");

            dicParam.Add("TO_EMP_NO", toEmpNo);
            dicParam.Add("FROM_EMP_NO", fromEmpNo);
            // Null module and flow are bound as empty strings. They then match only rows stored
            // with an empty MODULE or FLOW, not NULL ones.
            dicParam.Add("MODULE", module ?? string.Empty);
            dicParam.Add("FLOW", flow ?? string.Empty);

            IDbHelper dbHelper = DbHelperFactory.Instance(this.DbConnToken);
            // Returns whatever row count ExecuteNonQuery reports for the whole batch.
            int ret = dbHelper.ExecuteNonQuery(CommandType.Text, sb.ToString(), dicParam);
            return ret;
        }

        /// <summary>
        /// Copies one employee's chain from a source module, flow, category and range to a target,
        /// but only when the target has no rows yet. Range pair 1 selects the source rows and pair
        /// 2 describes the target. Example: fromRange1 = 0, toRange1 = 1000, with both range2
        /// values null. Rows whose range is exactly 0 to 1000 are copied, and the copies get no
        /// range columns. The existence check looks for target rows with NULL range columns.
        /// </summary>
        public int CopyNonExistApprovalFlow(string fromModule, string toModule, string fromFlow, string toFlow, string fromCategory, string toCategory, double? fromRange1, double? toRange1, double? fromRange2, double? toRange2, string empNo, bool includeStandin)
        {
            StringBuilder sb = new StringBuilder();
            Dictionary<string, object> dicParam = new Dictionary<string, object>();
            // Fills SORT_NO from ID in every row where it is null, across the whole table. The
            // SORT_NO column in the INSERT...SELECT below then carries a value into the copies.
            sb.Append("UPDATE CFG_APPROVAL SET SORT_NO = ID WHERE SORT_NO IS NULL; ");

            // An empty or null category on either side matches rows whose CATEGORY is NULL or
            // empty. The CATEGORY column is written to the copies only when a target category is
            // given.
            string toCategoryCond = !string.IsNullOrEmpty(toCategory) ? " AND [CATEGORY] = " + this.DbConnToken.ParamSyntax + "TO_CATEGORY " : " AND ([CATEGORY] = '' OR [CATEGORY] IS NULL)";
            string fromCategoryCond = !string.IsNullOrEmpty(fromCategory) ? " AND [CATEGORY] = " + this.DbConnToken.ParamSyntax + "FROM_CATEGORY " : " AND ([CATEGORY] = '' OR [CATEGORY] IS NULL)";
            string categoryColumn = !string.IsNullOrEmpty(toCategory) ? ", [CATEGORY]" : "";
            string categoryValue = !string.IsNullOrEmpty(toCategory) ? ", " + this.DbConnToken.ParamSyntax + "TO_CATEGORY" : "";
            if (!string.IsNullOrEmpty(toCategory)) dicParam.Add("TO_CATEGORY", toCategory);
            if (!string.IsNullOrEmpty(fromCategory)) dicParam.Add("FROM_CATEGORY", fromCategory);

            string rangeCloumn = "", rangeValue = "", fromRangeCond = "", toRangeCond = "";
            // A range counts only when both bounds are present. If either is null, the condition
            // requires both RANGE_FROM and RANGE_TO to be NULL.
            if (fromRange1 == null || toRange1 == null)
                fromRangeCond = " AND [RANGE_FROM] IS NULL AND [RANGE_TO] IS NULL";
            else
            {
                fromRangeCond = " AND [RANGE_FROM] = " + this.DbConnToken.ParamSyntax + "FROM_RANGE1 AND [RANGE_TO] = " + this.DbConnToken.ParamSyntax + "TO_RANGE1";
                dicParam.Add("FROM_RANGE1", fromRange1.Value);
                dicParam.Add("TO_RANGE1", toRange1.Value);
            }

            // When the target range is complete, it serves both as the existence check and as the
            // values written into RANGE_FROM and RANGE_TO of the new rows. Otherwise those columns
            // are left out of the insert.
            if (fromRange2 == null || toRange2 == null)
                toRangeCond = " AND [RANGE_FROM] IS NULL AND [RANGE_TO] IS NULL";
            else
            {
                toRangeCond = " AND [RANGE_FROM] = " + this.DbConnToken.ParamSyntax + "FROM_RANGE2 AND [RANGE_TO] = " + this.DbConnToken.ParamSyntax + "TO_RANGE2";
                rangeCloumn = ", [RANGE_FROM], [RANGE_TO]";
                rangeValue = ", " + this.DbConnToken.ParamSyntax + "FROM_RANGE2, " + this.DbConnToken.ParamSyntax + "TO_RANGE2";
                dicParam.Add("FROM_RANGE2", fromRange2.Value);
                dicParam.Add("TO_RANGE2", toRange2.Value);
            }

            dicParam.Add("EMP_NO", empNo ?? string.Empty);
            dicParam.Add("FROM_MODULE", fromModule ?? string.Empty);
            dicParam.Add("TO_MODULE", toModule ?? string.Empty);
            dicParam.Add("FROM_FLOW", fromFlow ?? string.Empty);
            dicParam.Add("TO_FLOW", toFlow ?? string.Empty);

            // The count condition is built from the target module, flow, employee, category and
            // range. PrepareEndCondition, appended after the insert, closes the block opened here.
            // So the insert is skipped whenever even one matching target row exists.
            sb.Append(this.DbConnToken.PrepareIfCondition("(SELECT COUNT(1) FROM CFG_APPROVAL WHERE [MODULE] = " + this.DbConnToken.ParamSyntax + "TO_MODULE AND [FLOW] = " + this.DbConnToken.ParamSyntax + "TO_FLOW AND EMP_NO = " + this.DbConnToken.ParamSyntax + "EMP_NO " + toCategoryCond + toRangeCond + ") = 0"));

            // Only these columns are copied: EMP_NO, SORT_NO, SUP_NO and LEVEL come from the
            // source rows, and module and flow are replaced with the target values. REMARK and
            // CODE are not carried over.
            sb.Append(" INSERT INTO CFG_APPROVAL([EMP_NO], SORT_NO, [SUP_NO], [LEVEL], [MODULE], [FLOW]" + (includeStandin ? ", [STANDIN_LEVEL]" : "") + categoryColumn + rangeCloumn + ") \n ");
            sb.Append("SELECT [EMP_NO], SORT_NO, [SUP_NO], [LEVEL], " + this.DbConnToken.ParamSyntax + "TO_MODULE, " + this.DbConnToken.ParamSyntax + "TO_FLOW " + (includeStandin ? ", [STANDIN_LEVEL]" : "") + categoryValue + rangeValue + " \n");
            sb.Append(" FROM CFG_APPROVAL \n ");
            sb.Append(" WHERE [EMP_NO] = " + this.DbConnToken.ParamSyntax + "EMP_NO AND  [MODULE] = " + this.DbConnToken.ParamSyntax + "FROM_MODULE AND [FLOW] = " + this.DbConnToken.ParamSyntax + "FROM_FLOW \n " + fromCategoryCond + fromRangeCond);
            // Without includeStandin, source rows that have a STANDIN_LEVEL are skipped, and the
            // column is also left out of the insert list.
            if (!includeStandin)
            {
                sb.Append(" AND [STANDIN_LEVEL] IS NULL ");
            }
            sb.Append(" ; ");
            sb.Append(this.DbConnToken.PrepareEndCondition());

            IDbHelper dbHelper = DbHelperFactory.Instance(this.DbConnToken);
            int ret = dbHelper.ExecuteNonQuery(CommandType.Text, sb.ToString(), dicParam);
            return ret;
        }

        /// <summary>
        /// Same row selection and column mapping as CopyNonExistApprovalFlow, but it overwrites:
        /// the matching target rows are deleted first and the copy always runs.
        /// </summary>
        public int CopyExistApprovalFlow(string fromModule, string toModule, string fromFlow, string toFlow, string fromCategory, string toCategory, double? fromRange1, double? toRange1, double? fromRange2, double? toRange2, string empNo, bool includeStandin)
        {
            StringBuilder sb = new StringBuilder();
            Dictionary<string, object> dicParam = new Dictionary<string, object>();

            string toCategoryCond = !string.IsNullOrEmpty(toCategory) ? " AND [CATEGORY] = " + this.DbConnToken.ParamSyntax + "TO_CATEGORY " : " AND ([CATEGORY] = '' OR [CATEGORY] IS NULL)";
            string fromCategoryCond = !string.IsNullOrEmpty(fromCategory) ? " AND [CATEGORY] = " + this.DbConnToken.ParamSyntax + "FROM_CATEGORY " : " AND ([CATEGORY] = '' OR [CATEGORY] IS NULL)";
            string categoryColumn = !string.IsNullOrEmpty(toCategory) ? ", [CATEGORY]" : "";
            string categoryValue = !string.IsNullOrEmpty(toCategory) ? ", " + this.DbConnToken.ParamSyntax + "TO_CATEGORY" : "";
            if (!string.IsNullOrEmpty(toCategory)) dicParam.Add("TO_CATEGORY", toCategory);
            if (!string.IsNullOrEmpty(fromCategory)) dicParam.Add("FROM_CATEGORY", fromCategory);

            string rangeCloumn = "", rangeValue = "", fromRangeCond = "", toRangeCond = "";
            if (fromRange1 == null || toRange1 == null)
                fromRangeCond = " AND [RANGE_FROM] IS NULL AND [RANGE_TO] IS NULL";
            else
            {
                fromRangeCond = " AND [RANGE_FROM] = " + this.DbConnToken.ParamSyntax + "FROM_RANGE1 AND [RANGE_TO] = " + this.DbConnToken.ParamSyntax + "TO_RANGE1";
                dicParam.Add("FROM_RANGE1", fromRange1.Value);
                dicParam.Add("TO_RANGE1", toRange1.Value);
            }

            if (fromRange2 == null || toRange2 == null)
                toRangeCond = " AND [RANGE_FROM] IS NULL AND [RANGE_TO] IS NULL";
            else
            {
                toRangeCond = " AND [RANGE_FROM] = " + this.DbConnToken.ParamSyntax + "FROM_RANGE2 AND [RANGE_TO] = " + this.DbConnToken.ParamSyntax + "TO_RANGE2";
                rangeCloumn = ", [RANGE_FROM], [RANGE_TO]";
                rangeValue = ", " + this.DbConnToken.ParamSyntax + "FROM_RANGE2, " + this.DbConnToken.ParamSyntax + "TO_RANGE2";
                dicParam.Add("FROM_RANGE2", fromRange2.Value);
                dicParam.Add("TO_RANGE2", toRange2.Value);
            }

            dicParam.Add("EMP_NO", empNo ?? string.Empty);
            dicParam.Add("FROM_MODULE", fromModule ?? string.Empty);
            dicParam.Add("TO_MODULE", toModule ?? string.Empty);
            dicParam.Add("FROM_FLOW", fromFlow ?? string.Empty);
            dicParam.Add("TO_FLOW", toFlow ?? string.Empty);

            // SORT_NO is backfilled from ID before the delete and insert. The copied rows then
            // keep the source ordering instead of a NULL sort number.
            sb.Append("UPDATE CFG_APPROVAL SET SORT_NO = ID WHERE SORT_NO IS NULL; ");
            sb.Append(" DELETE FROM CFG_APPROVAL WHERE [MODULE] = " + this.DbConnToken.ParamSyntax + "TO_MODULE AND [FLOW] = " + this.DbConnToken.ParamSyntax + "TO_FLOW " + toCategoryCond + toRangeCond);
            sb.Append(" AND EMP_NO = " + this.DbConnToken.ParamSyntax + "EMP_NO ");
            if (!includeStandin)
            {
                sb.Append(" AND [STANDIN_LEVEL] IS NULL ");
            }
            sb.Append(" ; \n");

            sb.Append(" INSERT INTO CFG_APPROVAL([EMP_NO], SORT_NO, [SUP_NO], [LEVEL], [MODULE], [FLOW]" + (includeStandin ? ", [STANDIN_LEVEL]" : "") + categoryColumn + rangeCloumn + ") \n ");
            sb.Append("SELECT [EMP_NO], SORT_NO, [SUP_NO], [LEVEL], " + this.DbConnToken.ParamSyntax + "TO_MODULE, " + this.DbConnToken.ParamSyntax + "TO_FLOW " + (includeStandin ? ", [STANDIN_LEVEL]" : "") + categoryValue + rangeValue + " \n");
            sb.Append(" FROM CFG_APPROVAL \n ");
            sb.Append(" WHERE [EMP_NO] = " + this.DbConnToken.ParamSyntax + "EMP_NO AND  [MODULE] = " + this.DbConnToken.ParamSyntax + "FROM_MODULE AND [FLOW] = " + this.DbConnToken.ParamSyntax + "FROM_FLOW \n " + fromCategoryCond + fromRangeCond);
            if (!includeStandin)
            {
                sb.Append(" AND [STANDIN_LEVEL] IS NULL ");
            }
            sb.Append(" ; ");

            IDbHelper dbHelper = DbHelperFactory.Instance(this.DbConnToken);
            int ret = dbHelper.ExecuteNonQuery(CommandType.Text, sb.ToString(), dicParam);
            return ret;
        }

        /// <summary>
        /// Builds a chain directly from up to five supervisor numbers, but only if the employee has
        /// no rows yet for this module and flow. sup1 to sup5 become LEVEL 1 to 5. Null or empty
        /// entries are skipped, so gaps can occur: giving only sup1 and sup3 inserts levels 1 and
        /// 3. Every inserted value is trimmed first.
        /// </summary>
        public int CopyNonExistApprovalFlowFromEmployee(string module, string flow, string empNo, string sup1, string sup2, string sup3, string sup4, string sup5, Dictionary<string, string> standIns)
        {
            StringBuilder sb = new StringBuilder();
            // Untrimmed copies are bound for the existence check, and TRIM_ copies are bound for
            // the inserted values.
            Dictionary<string, object> dicParam = new Dictionary<string, object>()
            {
                { "MODULE", module ?? string.Empty }, { "FLOW", flow ?? string.Empty }, { "EMP_NO", empNo ?? string.Empty },
                { "TRIM_MODULE", (module ?? string.Empty).Trim() }, { "TRIM_FLOW", (flow ?? string.Empty).Trim() }, { "TRIM_EMP_NO", (empNo ?? string.Empty).Trim() }
            };

            // The check does not look at category or range. Any existing row for this employee,
            // module and flow blocks every insert between here and PrepareEndCondition.
            sb.Append(this.DbConnToken.PrepareIfCondition("(SELECT COUNT(1) FROM CFG_APPROVAL WHERE [MODULE] = " + this.DbConnToken.ParamSyntax + "MODULE AND [FLOW] = " + this.DbConnToken.ParamSyntax + "FLOW AND EMP_NO = " + this.DbConnToken.ParamSyntax + "EMP_NO ) = 0"));

            if (!string.IsNullOrEmpty(sup1))
            {
                dicParam.Add("SUP1", sup1.Trim());
                sb.Append(" INSERT INTO CFG_APPROVAL([EMP_NO], [SUP_NO], [LEVEL], [MODULE], [FLOW]) VALUES \n ");
                sb.Append(" (" + this.DbConnToken.ParamSyntax + "TRIM_EMP_NO, " + this.DbConnToken.ParamSyntax + "SUP1, 1, " + this.DbConnToken.ParamSyntax + "TRIM_MODULE, " + this.DbConnToken.ParamSyntax + "TRIM_FLOW);");
            }

            if (!string.IsNullOrEmpty(sup2))
            {
                dicParam.Add("SUP2", sup2.Trim());
                sb.Append(" INSERT INTO CFG_APPROVAL([EMP_NO], [SUP_NO], [LEVEL], [MODULE], [FLOW]) VALUES \n ");
                sb.Append(" (" + this.DbConnToken.ParamSyntax + "TRIM_EMP_NO, " + this.DbConnToken.ParamSyntax + "SUP2, 2, " + this.DbConnToken.ParamSyntax + "TRIM_MODULE, " + this.DbConnToken.ParamSyntax + "TRIM_FLOW);");
            }

            if (!string.IsNullOrEmpty(sup3))
            {
                dicParam.Add("SUP3", sup3.Trim());
                sb.Append(" INSERT INTO CFG_APPROVAL([EMP_NO], [SUP_NO], [LEVEL], [MODULE], [FLOW]) VALUES \n ");
                sb.Append(" (" + this.DbConnToken.ParamSyntax + "TRIM_EMP_NO, " + this.DbConnToken.ParamSyntax + "SUP3, 3, " + this.DbConnToken.ParamSyntax + "TRIM_MODULE, " + this.DbConnToken.ParamSyntax + "TRIM_FLOW);");
            }

            if (!string.IsNullOrEmpty(sup4))
            {
                dicParam.Add("SUP4", sup4.Trim());
                sb.Append(" INSERT INTO CFG_APPROVAL([EMP_NO], [SUP_NO], [LEVEL], [MODULE], [FLOW]) VALUES \n ");
                sb.Append(" (" + this.DbConnToken.ParamSyntax + "TRIM_EMP_NO, " + this.DbConnToken.ParamSyntax + "SUP4, 4, " + this.DbConnToken.ParamSyntax + "TRIM_MODULE, " + this.DbConnToken.ParamSyntax + "TRIM_FLOW);");
            }

            if (!string.IsNullOrEmpty(sup5))
            {
                dicParam.Add("SUP5", sup5.Trim());
                sb.Append(" INSERT INTO CFG_APPROVAL([EMP_NO], [SUP_NO], [LEVEL], [MODULE], [FLOW]) VALUES \n ");
                sb.Append(" (" + this.DbConnToken.ParamSyntax + "TRIM_EMP_NO, " + this.DbConnToken.ParamSyntax + "SUP5, 5, " + this.DbConnToken.ParamSyntax + "TRIM_MODULE, " + this.DbConnToken.ParamSyntax + "TRIM_FLOW);");
            }

            if (standIns != null && standIns.Count > 0)
            {
                int standInIndex = 0;
                foreach (var item in standIns)
                {
                    var keys = item.Key.Split('_');
                    string lvl = keys[0];
                    string standinLvl = keys[1];
                    string suffix = standInIndex.ToString();
                    dicParam.Add("STANDIN_SUP" + suffix, item.Value.Trim());
                    dicParam.Add("LEVEL" + suffix, lvl);
                    dicParam.Add("STANDIN_LEVEL" + suffix, standinLvl);
                    sb.Append(" INSERT INTO CFG_APPROVAL([EMP_NO], [SUP_NO], [LEVEL], STANDIN_LEVEL, [MODULE], [FLOW]) VALUES \n ");
                    sb.Append(" (" + this.DbConnToken.ParamSyntax + "TRIM_EMP_NO, " + this.DbConnToken.ParamSyntax + "STANDIN_SUP" + suffix + ", " + this.DbConnToken.ParamSyntax + "LEVEL" + suffix + ", " + this.DbConnToken.ParamSyntax + "STANDIN_LEVEL" + suffix + "," + this.DbConnToken.ParamSyntax + "TRIM_MODULE, " + this.DbConnToken.ParamSyntax + "TRIM_FLOW);");
                    standInIndex++;
                }
            }
            sb.Append(this.DbConnToken.PrepareEndCondition());

            IDbHelper dbHelper = DbHelperFactory.Instance(this.DbConnToken);
            int ret = dbHelper.ExecuteNonQuery(CommandType.Text, sb.ToString(), dicParam);
            return ret;
        }

        public int CopyExistApprovalFlowFromEmployee(string module, string flow, string empNo, string sup1, string sup2, string sup3, string sup4, string sup5, Dictionary<string, string> standIns)
        {
            StringBuilder sb = new StringBuilder();
            Dictionary<string, object> dicParam = new Dictionary<string, object>()
            {
                { "MODULE", module ?? string.Empty }, { "FLOW", flow ?? string.Empty }, { "EMP_NO", empNo ?? string.Empty },
                { "TRIM_MODULE", (module ?? string.Empty).Trim() }, { "TRIM_FLOW", (flow ?? string.Empty).Trim() }, { "TRIM_EMP_NO", (empNo ?? string.Empty).Trim() }
            };

            // The delete matches the untrimmed values, while the inserts that follow use the
            // trimmed ones.
            sb.Append("DELETE FROM CFG_APPROVAL WHERE [MODULE] = " + this.DbConnToken.ParamSyntax + "MODULE AND [FLOW] = " + this.DbConnToken.ParamSyntax + "FLOW AND EMP_NO = " + this.DbConnToken.ParamSyntax + "EMP_NO ; \n");

            if (!string.IsNullOrEmpty(sup1))
            {
                dicParam.Add("SUP1", sup1.Trim());
                sb.Append(" INSERT INTO CFG_APPROVAL([EMP_NO], [SUP_NO], [LEVEL], [MODULE], [FLOW]) VALUES \n ");
                sb.Append(" (" + this.DbConnToken.ParamSyntax + "TRIM_EMP_NO, " + this.DbConnToken.ParamSyntax + "SUP1, 1, " + this.DbConnToken.ParamSyntax + "TRIM_MODULE, " + this.DbConnToken.ParamSyntax + "TRIM_FLOW);");
            }

            if (!string.IsNullOrEmpty(sup2))
            {
                dicParam.Add("SUP2", sup2.Trim());
                sb.Append(" INSERT INTO CFG_APPROVAL([EMP_NO], [SUP_NO], [LEVEL], [MODULE], [FLOW]) VALUES \n ");
                sb.Append(" (" + this.DbConnToken.ParamSyntax + "TRIM_EMP_NO, " + this.DbConnToken.ParamSyntax + "SUP2, 2, " + this.DbConnToken.ParamSyntax + "TRIM_MODULE, " + this.DbConnToken.ParamSyntax + "TRIM_FLOW);");
            }

            if (!string.IsNullOrEmpty(sup3))
            {
                dicParam.Add("SUP3", sup3.Trim());
                sb.Append(" INSERT INTO CFG_APPROVAL([EMP_NO], [SUP_NO], [LEVEL], [MODULE], [FLOW]) VALUES \n ");
                sb.Append(" (" + this.DbConnToken.ParamSyntax + "TRIM_EMP_NO, " + this.DbConnToken.ParamSyntax + "SUP3, 3, " + this.DbConnToken.ParamSyntax + "TRIM_MODULE, " + this.DbConnToken.ParamSyntax + "TRIM_FLOW);");
            }

            if (!string.IsNullOrEmpty(sup4))
            {
                dicParam.Add("SUP4", sup4.Trim());
                sb.Append(" INSERT INTO CFG_APPROVAL([EMP_NO], [SUP_NO], [LEVEL], [MODULE], [FLOW]) VALUES \n ");
                sb.Append(" (" + this.DbConnToken.ParamSyntax + "TRIM_EMP_NO, " + this.DbConnToken.ParamSyntax + "SUP4, 4, " + this.DbConnToken.ParamSyntax + "TRIM_MODULE, " + this.DbConnToken.ParamSyntax + "TRIM_FLOW);");
            }

            if (!string.IsNullOrEmpty(sup5))
            {
                dicParam.Add("SUP5", sup5.Trim());
                sb.Append(" INSERT INTO CFG_APPROVAL([EMP_NO], [SUP_NO], [LEVEL], [MODULE], [FLOW]) VALUES \n ");
                sb.Append(" (" + this.DbConnToken.ParamSyntax + "TRIM_EMP_NO, " + this.DbConnToken.ParamSyntax + "SUP5, 5, " + this.DbConnToken.ParamSyntax + "TRIM_MODULE, " + this.DbConnToken.ParamSyntax + "TRIM_FLOW);");
            }

            // Same key format and per-row parameter suffixes as in the non-overwrite version. A
            // key without an underscore throws IndexOutOfRangeException.
            if (standIns != null && standIns.Count > 0)
            {
                int standInIndex = 0;
                foreach (var item in standIns)
                {
                    var keys = item.Key.Split('_');
                    string lvl = keys[0];
                    string standinLvl = keys[1];
                    string suffix = standInIndex.ToString();
                    dicParam.Add("STANDIN_SUP" + suffix, item.Value.Trim());
                    dicParam.Add("LEVEL" + suffix, lvl);
                    dicParam.Add("STANDIN_LEVEL" + suffix, standinLvl);

                    sb.Append(" INSERT INTO CFG_APPROVAL([EMP_NO], [SUP_NO], [LEVEL], STANDIN_LEVEL, [MODULE], [FLOW]) VALUES \n ");
                    sb.Append(" (" + this.DbConnToken.ParamSyntax + "TRIM_EMP_NO, " + this.DbConnToken.ParamSyntax + "STANDIN_SUP" + suffix + ", " + this.DbConnToken.ParamSyntax + "LEVEL" + suffix + ", " + this.DbConnToken.ParamSyntax + "STANDIN_LEVEL" + suffix + ", " + this.DbConnToken.ParamSyntax + "TRIM_MODULE, " + this.DbConnToken.ParamSyntax + "TRIM_FLOW);");
                    standInIndex++;
                }
            }

            IDbHelper dbHelper = DbHelperFactory.Instance(this.DbConnToken);
            int ret = dbHelper.ExecuteNonQuery(CommandType.Text, sb.ToString(), dicParam);
            return ret;
        }

        /// <summary>
        /// Moves pending route steps from one supervisor to another. It updates EMP_NO in
        /// routeTableName for rows of the given flow whose status is NULL, empty or 'P'. Only rows
        /// whose LINK_ID is the ID of a transaction in transTableName that is itself still pending
        /// by statusColumn are affected. The table and column names cannot be bound as parameters,
        /// so they are joined into the text.
        /// </summary>
        public int ChangeTransFlow(string fromSupNo, string toSupNo, string flow, string category, string routeTableName, string transTableName, string query, List<string> roles = null, string statusColumn = "STATUS")
        {
            StringBuilder sb = new StringBuilder();
            Dictionary<string, object> dicParam = new Dictionary<string, object>();

            sb.Append(" UPDATE " + routeTableName + " SET EMP_NO = " + this.DbConnToken.ParamSyntax + "TO_SUP_NO \n");
            sb.Append(" WHERE [FLOW] = " + this.DbConnToken.ParamSyntax + "FLOW \n");
            // Rows with role 'emp' are always excluded. Passing 'emp' in roles therefore changes
            // nothing.
            sb.Append(" AND [ROLE] <> 'emp' AND ([STATUS] IS NULL OR [STATUS] = '' OR [STATUS] = 'P')  \n");
            sb.Append(" AND EMP_NO = " + this.DbConnToken.ParamSyntax + "FROM_SUP_NO ");
            // Category narrows the update only when given. Unlike the copy methods, an empty
            // category adds no condition here instead of matching blank categories.
            if (!string.IsNullOrEmpty(category))
            {
                sb.Append(" AND CATEGORY = " + this.DbConnToken.ParamSyntax + "FLOW_CATEGORY ");
                dicParam.Add("FLOW_CATEGORY", category);
            }
            sb.Append(" AND LINK_ID IN (  \n");
            sb.Append(" \tSELECT M.ID FROM " + transTableName + " M \n");
            sb.Append(" \tWHERE 1 = 1 AND (M.[" + statusColumn + "] IS NULL OR M.[" + statusColumn + "] = '' OR M.[" + statusColumn + "] = 'P')  \n");
            sb.Append("     )  \n");

            // query is inserted as a boolean condition over EMPLOYEE alias E. It limits the update
            // to route rows whose current EMP_NO is in that result. Null or empty means no
            // employee filter.
            if (!string.IsNullOrEmpty(query))
            {
                sb.Append(" AND EMP_NO IN ( SELECT E.EMP_NO FROM EMPLOYEE E WHERE 1 = 1 AND (" + query + ") ) \n");
            }

            string roleStr = "";
            // Blank roles are skipped, and the index only advances on accepted ones, so the names
            // stay contiguous. Example: roles "mgr", " ", "hr" bind ROLE0 = "mgr" and ROLE1 =
            // "hr", giving the list ROLE0, ROLE1, 'sup'.
            if (roles != null && roles.Count > 0)
            {
                int roleIndex = 0;
                foreach (var r in roles)
                {
                    if (!string.IsNullOrEmpty(r.Trim()))
                    {
                        string roleParam = this.DbConnToken.ParamSyntax + "ROLE" + roleIndex;
                        dicParam.Add("ROLE" + roleIndex, r.Trim());
                        roleIndex++;
                        if (roleStr == "")
                            roleStr = roleParam;
                        else
                            roleStr = roleStr + "," + roleParam;
                    }
                }
            }
            // 'sup' is always in the role list, so supervisor steps are reassigned even when roles
            // is null or empty.
            if (string.IsNullOrEmpty(roleStr))
            {
                roleStr = "'sup'";
            } else
            {
                roleStr += ", 'sup'";
            }
            sb.Append(" AND [ROLE] in (" + roleStr + ")  \n");

            dicParam.Add("TO_SUP_NO", toSupNo);
            dicParam.Add("FROM_SUP_NO", fromSupNo);
            dicParam.Add("FLOW", flow);

            IDbHelper dbHelper = DbHelperFactory.Instance(this.DbConnToken);
            int ret = dbHelper.ExecuteNonQuery(CommandType.Text, sb.ToString(), dicParam);
            return ret;
        }

        /// <summary>
        /// Deletes one employee's approval rows for a module, narrowed by category, flow, CODE and
        /// range. "_Blank" and empty have the same meaning for both category and flowType: match
        /// rows where the column is NULL or an empty string.
        /// </summary>
        public int DeleteFlow(string empNo, string module, string flowType, string category = "", bool includeProfile = false, string range = "")
        {
            Dictionary<string, object> dicParam = new Dictionary<string, object>() { { "EMP_NO", empNo }, { "MODULE", module } };
            string condition = "";
            if (category == "_Blank" || string.IsNullOrEmpty(category))
            {
                condition = " AND (CATEGORY IS NULL OR CATEGORY = '')  \n ";
            }
            else if (!string.IsNullOrEmpty(category))
            {
                dicParam.Add("CATEGORY", category);
                condition = " AND CATEGORY = " + this.DbConnToken.ParamSyntax + "CATEGORY \n ";
            }

            if (flowType == "_Blank" || string.IsNullOrEmpty(flowType))
            {
                condition += " AND (FLOW IS NULL OR FLOW = '')  \n ";
            }
            else if (!string.IsNullOrEmpty(flowType))
            {
                dicParam.Add("FLOW", flowType);
                condition = condition + " AND FLOW = " + this.DbConnToken.ParamSyntax + "FLOW \n ";
            }

            // By default only rows with no CODE are deleted. includeProfile set to true removes
            // the CODE filter, so rows with any CODE also go.
            if (!includeProfile)
            {
                condition += " AND (CODE IS NULL OR CODE = '')  \n ";
            }

            if (!string.IsNullOrEmpty(range))
            {
                if (range.Contains("-"))
                {
                    var rangeStr = range.Split('-');
                    dicParam.Add("RANGEFROM", rangeStr[0].ToDouble());
                    condition = condition + " AND RANGE_FROM = " + this.DbConnToken.ParamSyntax + "RANGEFROM \n ";
                    dicParam.Add("RANGETO", rangeStr[1].ToDouble());
                    condition = condition + " AND RANGE_TO = " + this.DbConnToken.ParamSyntax + "RANGETO \n ";
                }
            }
            else
                condition += " AND RANGE_FROM IS NULL AND RANGE_TO IS NULL \n ";

            // Returns the row count ExecuteNonQuery reports for the single delete.
            string sql = " DELETE FROM CFG_APPROVAL WHERE EMP_NO = " + this.DbConnToken.ParamSyntax + "EMP_NO \n " +
                        " AND MODULE = " + this.DbConnToken.ParamSyntax + "MODULE \n " + condition + " ; \n ";

            IDbHelper dbHelper = DbHelperFactory.Instance(this.DbConnToken);
            return dbHelper.ExecuteNonQuery(CommandType.Text, sql, dicParam);
        }
    }
}

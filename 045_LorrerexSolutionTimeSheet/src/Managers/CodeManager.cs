/*
 * Adds time-sheet code lookups to the shared code manager. It checks whether a code is in use by
 * running a category's stored SELECT formula, maps each time-sheet text field to its layout
 * category and code list, and lists job allowance rows for a category. Each method builds a
 * CodeParam or LayoutParam and passes it to a handler created from the credential token.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.TimeSheet.Adapters;
using Lorrerex.Solution.TimeSheet.Entities;
using Lorrerex.Solution.TimeSheet.Handlers;
using Lorrerex.Solution.TimeSheet.Items;
using Lorrerex.Solution.TimeSheet.Params;
using Lorrerex.Solution.TimeSheet.Tokens;
using Extensions =
    Lorrerex.Misc.Extensions;
using CodeHandler = Lorrerex.Solution.TimeSheet.Handlers.CodeHandler;

namespace Lorrerex.Solution.TimeSheet.Managers
{
    public class CodeManager : Shared.Managers.CodeManager
    {
        protected TimeSheetToken TimeSheetToken = new TimeSheetToken();

        /// <summary>
        /// The time-sheet settings come from a BaseHandler built with the same credential, and they
        /// replace the default instance set on the field.
        /// </summary>
        public CodeManager(CredentialToken credentialToken) : base(credentialToken)
        {
            var handler = new BaseHandler(credentialToken);
            TimeSheetToken = handler.TimeSheetToken;
        }

        public override bool IsCodeInUsed(string code, string category)
        {
            // The category argument is looked up as a code under the CTG category of the TimeSheet
            // module; the FORMULA column of that row holds the in-use query.
            var param = new CodeParam {Query = {CategoryCode = "TimeSheet", Category = "CTG", Code = category}};
            var dt = new CodeHandler(CredentialToken).Get(param);
            if (dt.Rows.Count == 0 || string.IsNullOrEmpty(Extensions.ToTrim(dt.Rows[0]["FORMULA"])))
                return false;
            // Only formulas that begin with SELECT, matched case-sensitively, are run; a missing
            // row, an empty formula or any other text counts as not in use.
            if (!Extensions.ToTrim(dt.Rows[0]["FORMULA"]).StartsWith("SELECT"))
                return false;
            var query = Extensions.ToTrim(dt.Rows[0]["FORMULA"]);
            if (query.Contains("#CODE"))
            {
                // Single quotes are doubled before the value is quoted, so a code of O'N becomes
                // 'O''N' in the query; a null code becomes ''.
                query = query.Replace("#CODE", "'" + (code ?? string.Empty).Replace("'", "''") + "'");
            }

            var adapter = new CodeAdapter(DbPointer);
            if (adapter.GetResult(query).Rows.Count > 0)
                return true;

            return false;
        }

        public Dictionary<string, CodeAllowanceItem> GetCodeAllowance(TimeSheetEntity timesheet)
        {
            var result = new Dictionary<string, CodeAllowanceItem>();
            foreach (var pair in timesheet.Text.Items)
            {
                var compParam = new Shared.Params.LayoutParam
                    {Query = {Module = "TimeSheet", Type = "timesheet", FieldName = pair.Key, TableName = "BRIRENEX_TRANS"}};
                var dt = new Shared.Handlers.LayoutHandler(CredentialToken).Get(compParam);
                // Fields with no layout row, or whose row lacks a category or an identifier, are
                // left out of the result.
                if (dt.Rows.Count == 0) continue;
                var category = Extensions.ToTrim(dt.Rows[0]["CATEGORY"]);
                var identifier = Extensions.ToTrim(dt.Rows[0]["IDENTIFIER"]);
                if (string.IsNullOrEmpty(category) || string.IsNullOrEmpty(identifier)) continue;
                var def = new CodeParam {Field = CodeParam.Fields.Code, Query = {Category = category}, OrderBy = CodeParam.OrderBys.CodeAsc};
                var list = Extensions.ToCollection<CodeEntity>(new CodeHandler(CredentialToken).Get(def), false, true, false);
                var model = new CodeAllowanceItem {Identifier = identifier, Codes = list};
                result.Add(pair.Key, model);
            }

            return result;
        }

        public DataTable GetJobAllowance(string category)
        {
            var dstParam = new CodeParam
            {
                Column = {CustomField ="JOB_NO, CATEGORY ,CH \n"},
                Field = CodeParam.Fields.ApproverHierarchyJob,
                Query = {Category = category},
                OrderBy = CodeParam.OrderBys.CodeAsc
            };
            return new CodeHandler(CredentialToken).Get(dstParam);
        }
    }
}

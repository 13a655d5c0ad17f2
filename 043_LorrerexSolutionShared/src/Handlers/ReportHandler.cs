/*
 * Serves report definitions from ReportAdapter and narrows them in memory by language, role and
 * login. The role-based Get opens rows for a value, module, flow list and type, then passes them
 * through GetByLanguage. It then applies DataView row filters for role and, when a LOGIN_ID column
 * exists, for the current login. Other methods open by id or param, compute the next report id,
 * write entities with audit preparation, and trigger adapter loads.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.Misc;
using Lorrerex.Solution.Shared.Adapters;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.Shared.Handlers
{
    public class ReportHandler : BaseHandler
    {

        public ReportHandler(CredentialToken credentialToken) : base(credentialToken)
        {
        }

        public DataTable Get(int id)
        {
            var param = new ReportParam();
            param.Query.Id = id;
            var dt = new ReportAdapter(DbPointer).Open(param);
            return dt;

        }

        public DataTable GetValue(string value, string module, string role)
        {
            var param = new ReportParam();
            param.Query.Value2 = value;
            param.Query.Module = module;
            param.Query.Role = role;

            var dt = new ReportAdapter(DbPointer).Open(param);
            return dt;

        }
        /// <summary>
        /// Lowercases the module and uses it as the only flow, so module "Hr" gives flows ["hr"],
        /// then delegates to the list overload.
        /// </summary>
        public DataTable Get(string role, string value, string module, string type, bool isActived = true)
        {
            var flows = new List<string>() { module.ToLower() };
            return Get(role, value, module, flows, type, isActived);

        }

        public DataTable Get(string role, string value, string module, List<string> flows, string type, bool isActived = true)
        {
            // Active becomes "1" when isActived is true and an empty string otherwise, and rows
            // come back ordered by SortNo.
            var param = new ReportParam()
            {
                Field = ReportParam.Fields.Default,
                Query =
                {
                    Value = value,
                    Module = module,
                    InFlow = flows,
                    Type = type,
                    Active = isActived? "1":""
                },
                OrderBy = ReportParam.OrderBys.SortNo
            };


            var dt = new ReportAdapter(DbPointer).Open(param);

            dt = GetByLanguage(dt);

            var dv = dt.AsDataView();

            // Single quotes are doubled so the role and login id stay inside the quoted literals
            // of the RowFilter expressions. A null role interpolates as an empty string, so the
            // filter then matches only blank or null roles.
            var safeRole = role?.Replace("'", "''");
            var safeLoginId = CredentialToken.LoginId?.Replace("'", "''");

            dv.RowFilter = $"ROLE = '' or ROLE is null or ROLE = '{safeRole}'";
            dt = dv.ToTable();

            // Both later filters run on dv, which still views the language-filtered table, and
            // both require ROLE to equal the role, so blank-role rows are dropped in this branch.
            // For example, with role HR and rows (HR, u1) and (HR, null), login u1 gets only the
            // first row and login u2 only the second.
            if (dt.Columns.Contains("LOGIN_ID")) 
            {
                dv.RowFilter = $"ROLE = '{safeRole}' and LOGIN_ID = '{safeLoginId}'";
                if (dv.Count > 0)
                    dt = dv.ToTable();
                else
                {
                    dv.RowFilter = $"ROLE = '{safeRole}' and (LOGIN_ID = '' or LOGIN_ID is null)";
                    dt = dv.ToTable();
                }
            }

            return dt;
        }


        public DataTable Get(ReportParam param)
        {
            var dt = new ReportAdapter(DbPointer).Open(param);
            return dt;
        }

        public ReportEntity GetEntity(ReportParam param)
        {
            var ent = Get(param).ToClass<ReportEntity>();
            return ent;
        }

        public int GetMaxReportId()
        {
            // Starts at 1000, so no row or a blank MAX_REPORT_ID yields 1000. Otherwise the result
            // is the stored maximum plus one, so 1042 gives 1043.
            var reportId = 1000;
            var prm = new ReportMainParam() { Field = ReportMainParam.Fields.MaxReportId };
            var dt = new ReportAdapter(DbPointer).Open(prm);
            if (dt != null && dt.Rows.Count > 0)
            {
                var strNo = dt.Rows[0]["MAX_REPORT_ID"].ToString().Trim();
                if (!string.IsNullOrEmpty(strNo))
                {
                    reportId = int.Parse(strNo) + 1;
                }
            }

            return reportId;
        }
        /// <summary>
        /// Sets RowFilter on the input table's DefaultView and returns a filtered copy. Language
        /// "En" keeps only rows without a language. Any other language keeps its own rows and falls
        /// back to the language-less rows when it has none.
        /// </summary>
        public DataTable GetByLanguage(DataTable dt)
        {
            var dv = dt.DefaultView;
            if (CredentialToken.Language != "En")
            {
                var safeLanguage = CredentialToken.Language?.Replace("'", "''");
                dv.RowFilter = $"LANGUAGE = '{safeLanguage}'";
                if (dv.Count == 0)
                    dv.RowFilter = $"LANGUAGE ='' or LANGUAGE is null";
            }
            else
            {
                dv.RowFilter = $"LANGUAGE ='' or LANGUAGE is null";
            }
            dt = dv.ToTable();
            return dt;
        }
        public int Insert(ReportEntity ent)
        {
            var result = new ReportAdapter(DbPointer).Insert(ent);
            return result;
        }

        public int InsertReturnId(ReportEntity ent,bool audit = true)
        {
            PrepareRecordAudit(ent);
            var result = new ReportAdapter(DbPointer).InsertReturnId(ent, audit);
            return result;
        }

        public int Update(ReportEntity ent, bool audit = true)
        {
            PrepareRecordAudit(ent);
            var result = new ReportAdapter(DbPointer).Update(ent, audit);
            return result;
        }

        public int Delete(ReportEntity ent, bool audit = false)
        {

            // Without an Id, ErrMsg is set and -1 is returned before any audit preparation or
            // database call.
            if (!ent.Id.HasValue)
            {
                ErrMsg = "The record Id must not be blank.";
                return -1;
            }

            PrepareRecordAudit(ent);
            var result = new ReportAdapter(DbPointer).Delete(ent, audit);
            return result;

        }

        public int LoadReport()
        {
            return new ReportAdapter(DbPointer).LoadReport();

        }
        /// <summary>
        /// Only the report name CcGroup triggers a load, for the given module. Any other name
        /// returns 0 without an adapter call.
        /// </summary>
        public int LoadReport(string report, string module)
        {
            if (report == "CcGroup")
                return new ReportAdapter(DbPointer).LoadCcGroup(module);
            else
                return 0;
        }

    }
}

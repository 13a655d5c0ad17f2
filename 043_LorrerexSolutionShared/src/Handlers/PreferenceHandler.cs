/*
 * Stores per-employee page preferences through PreferenceAdapter. Save replaces the set for an
 * employee, page and role by deleting the old rows and then inserting the new list. Insert adds a
 * single row from a column dictionary after a duplicate check. Delete clears an employee's rows
 * for a page across all roles.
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
    public class PreferenceHandler : BaseHandler
    {
        public PreferenceHandler(CredentialToken credentialToken) : base(credentialToken)
        {

        }
        public DataTable Get(PreferenceParam param) => new PreferenceAdapter(DbPointer).Open(param);
        public int Save(string empNo,string page,string role,List<PreferenceEntity> preferences )
        {
            var adapter = new PreferenceAdapter(DbPointer);
            var conditions = new Dictionary<string, object>()
            {
                {"PAGE",page},{"EMP_NO",empNo},{"ROLE",role}
            };
            // The delete runs before the inserts, so an empty list simply clears the set. The
            // result is the deleted count plus each insert count, so 2 deleted and 3 inserted give
            // 5. The entities are inserted as given, without being checked against empNo, page or
            // role.
            var rst = adapter.Delete(conditions);
            foreach (var pref in preferences)
            {
                rst += adapter.Insert(pref);
            }

            return rst;
        }
        public int Insert(Dictionary<string,object> values)
        {
            // A missing or empty EMP_NO throws before any query runs.
            var empNo = values.ContainsKey("EMP_NO") ? values["EMP_NO"].ToString() : "";
            if(string.IsNullOrEmpty(empNo))
                throw  new Exception("Emp no cannot be empty.");

            // The duplicate check matches employee, page and role, so a preference already held by
            // that employee for the same page and role blocks the insert with -1.
            var param = new PreferenceParam { Query = { EmpNo = empNo } };
            var dt = Get(param);
            // A missing PAGE or ROLE key counts as an empty string, and Convert.ToString also
            // turns a DBNull column into an empty string, so rows with those columns null match
            // it.
            var page = values.ContainsKey("PAGE") ? Convert.ToString(values["PAGE"]) : "";
            var role = values.ContainsKey("ROLE") ? Convert.ToString(values["ROLE"]) : "";
            var exists = false;
            foreach (DataRow row in dt.Rows)
            {
                if (Convert.ToString(row["PAGE"]) == page && Convert.ToString(row["ROLE"]) == role)
                {
                    exists = true;
                    break;
                }
            }
            if (exists)
            {
                ErrMsg = "Same record exists.";
                return -1;
            }
            var rst = new PreferenceAdapter(DbPointer).Insert(values);
            return rst;
        }
        /// <summary>
        /// With no role condition, this removes the employee's rows for the page under every role.
        /// </summary>
        public int Delete(string empNo, string page)
        {
            var conditions = new Dictionary<string, object>()
            {
                {"PAGE",page},{"EMP_NO",empNo}
            };
            var rst = new PreferenceAdapter(DbPointer).Delete(conditions);
            return rst;
        }
    }
}

/*
 * Reads, inserts and updates leave applications in the EMPLEAVE table. Open turns each non-empty
 * Query field into one condition, joined by "and" after a leading "where", and loads the matching
 * rows under the caller's table name. Insert writes a new application, and UpdateStatus records an
 * approval decision by AUTOINC. Failures copy DbConn.ErrMsg into ErrMsg and return false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lorrerex.DbUtil;
using System.Data;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.Adapter;

namespace Lorrerex.eSolution.Adapter
{
    public class MEmpLeaveAdapter : BaseAdapter
    {
        private readonly string TableName = "EMPLEAVE";

        /// <summary>
        /// Strings default to empty and grLastUpdateDate to DateTime.MinValue, which are the values
        /// Open treats as no filter; with nothing set, Open returns the whole table.
        /// </summary>
        public class Query
        {
            public int Id;
            public int nId;
            public string EmpCode = string.Empty;
            public string Start_Date = string.Empty;
            public string Approved = string.Empty;
            public string SupNo = string.Empty;
            public DateTime grLastUpdateDate = DateTime.MinValue;
        }

        public enum Field
        {
            Default,
        }
        public class Parameter
        {
            public MEmpLeaveAdapter.Field Field;
            public MEmpLeaveAdapter.GroupBy GroupBy;
            public MEmpLeaveAdapter.OrderBy OrderBy;
            public MEmpLeaveAdapter.Query Query = new MEmpLeaveAdapter.Query();
            public Parameter() { }
        }
        public bool Open(ref DbConnect DbConn, string sTableName, MEmpLeaveAdapter.Parameter prmEmpLeave)
        {
            Dictionary<string, object> prm = new Dictionary<string, object>();
            string sCriteria = string.Empty;
            if (!string.IsNullOrEmpty(prmEmpLeave.Query.EmpCode))
            {
                // The first condition gets " where " and later ones get " and ", so filters can be
                // added or reordered without tracking which comes first.
                sCriteria += sCriteria.Length > 0 ? " and " : " where ";
                sCriteria += "EMPCODE=" + DbConn.ParamSyntax + "EMPCODE";
                prm.Add("EMPCODE", prmEmpLeave.Query.EmpCode);
            }
            if (!string.IsNullOrEmpty(prmEmpLeave.Query.Start_Date))
            {
                sCriteria += sCriteria.Length > 0 ? " and " : " where ";
                sCriteria += "START_DATE=" + DbConn.ParamSyntax + "START_DATE";
                prm.Add("START_DATE", prmEmpLeave.Query.Start_Date);
            }
            if (!string.IsNullOrEmpty(prmEmpLeave.Query.Approved))
            {
                sCriteria += sCriteria.Length > 0 ? " and " : " where ";
                // "C" in any case also matches rows with a null or empty APRROVED; any other value
                // must equal the upper-cased column. For example, Approved "c" sends "C" and
                // matches null, "", "c" and "C".
                if (prmEmpLeave.Query.Approved.Equals("C", StringComparison.CurrentCultureIgnoreCase))
                    sCriteria += " (APRROVED is null or APRROVED='' or UCASE(APRROVED)=" + DbConn.ParamSyntax + "APRROVED)";
                else
                    sCriteria += "UCASE(APRROVED)=" + DbConn.ParamSyntax + "APRROVED";

                prm.Add("APRROVED", prmEmpLeave.Query.Approved.ToUpper());
            }

            if (!string.IsNullOrEmpty(prmEmpLeave.Query.SupNo))
            {
                sCriteria += sCriteria.Length > 0 ? " and " : " where ";
                // One SUPNO parameter is compared against all six supervisor columns, so a row
                // matches if the person appears in any of them.
                sCriteria += " (SUPERVISOR_CODE=" + DbConn.ParamSyntax + "SUPNO" +
                    " or SUPERVISOR_CODE2=" + DbConn.ParamSyntax + "SUPNO" +
                    " or SUPERVISOR_CODE3=" + DbConn.ParamSyntax + "SUPNO" +
                    " or STIN=" + DbConn.ParamSyntax + "SUPNO" +
                    " or STIN2=" + DbConn.ParamSyntax + "SUPNO" +
                    " or STIN3=" + DbConn.ParamSyntax + "SUPNO" + ")";
                prm.Add("SUPNO", prmEmpLeave.Query.SupNo);
            }

            // Only rows with SEND_DATE strictly later than the given time are returned; rows with
            // an equal timestamp are excluded.
            if (prmEmpLeave.Query.grLastUpdateDate != DateTime.MinValue)
            {
                sCriteria += sCriteria.Length > 0 ? " and " : " where ";
                sCriteria += "SEND_DATE>" + DbConn.ParamSyntax + "grSEND_DATE";
                prm.Add("grSEND_DATE", prmEmpLeave.Query.grLastUpdateDate);
            }

            string sSort = "";
            string sWith = "*";
            // The placeholders are filled out of order: {3} is the column list and {2} is the
            // sort, which is empty, so no ordering is applied.
            string strsql = @"select {3} from {0} {1} {2}";
            strsql = string.Format(strsql, TableName, sCriteria, sSort, sWith);
            bool ret = DbConn.OpenTable(strsql, sTableName, prm);
            if (!ret)
            {
                ErrMsg = DbConn.ErrMsg;
            }
            return ret;
        }

        /// <summary>
        /// Maps item properties onto columns, for example EmpNo to EMPCODE, Days to DAY and Reason
        /// to REMARKS; the approval columns are not written here.
        /// </summary>
        public bool Insert(ref DbConnect DbConn, bool bWithTrans, MEmpLeaveItem itmEmpLeave)
        {
            Dictionary<string, object> prm = new Dictionary<string, object>();

            prm.Add("EMPCODE", itmEmpLeave.EmpNo);
            prm.Add("LEAVE_CODE", itmEmpLeave.Leave_Code);
            prm.Add("PERIOD", itmEmpLeave.Period);
            prm.Add("YEAR", itmEmpLeave.Year);
            prm.Add("START_DATE", itmEmpLeave.StartDate);
            prm.Add("END_DATE", itmEmpLeave.EndDate);
            prm.Add("DAY", itmEmpLeave.Days);
            prm.Add("AMPM", itmEmpLeave.AMPM);
            prm.Add("REMARKS", itmEmpLeave.Reason);
            prm.Add("SUPERVISOR_CODE", itmEmpLeave.Sup_Code);
            prm.Add("SUPERVISOR_CODE2", itmEmpLeave.Sup_Code2);
            string keys = GetCombinedSqlString(DbConn, Operation.InsertKeys, prm);
            string values = GetCombinedSqlString(DbConn, Operation.InsertValues, prm);

            string strsql = "insert into {0}({1}) values({2});";
            strsql = string.Format(strsql, TableName, keys, values);

            bool ret = DbConn.ExecuteNonQuery(strsql, bWithTrans, prm);
            if (!ret)
            {
                ErrMsg = DbConn.ErrMsg;
            }
            return ret;
        }

        /// <summary>
        /// Sets APRROVED to the item's Status and APPROVED_DATE to the server's local time at the
        /// moment of the call, on the row whose AUTOINC equals Id. The update and where parameters
        /// are passed together as one dictionary, so their names must not overlap.
        /// </summary>
        public bool UpdateStatus(ref DbConnect DbConn, bool bWithTrans, MEmpLeaveItem itmLeave)
        {
            Dictionary<string, object> prmUpdate = new Dictionary<string, object>();
            prmUpdate.Add("APRROVED", itmLeave.Status);
            prmUpdate.Add("APPROVED_DATE", DateTime.Now);

            Dictionary<string, object> prmWhere = new Dictionary<string, object>();
            prmWhere.Add("AUTOINC", itmLeave.Id);

            string sCriteriaUpdate = GetCombinedSqlString(DbConn, Operation.Update, prmUpdate);
            string sCriteriaWhere = GetCombinedSqlString(DbConn, Operation.Where, prmWhere);

            string strsql = "update {0} set {1} where {2}";
            strsql = string.Format(strsql, TableName, sCriteriaUpdate, sCriteriaWhere);

            bool ret = DbConn.ExecuteNonQuery(strsql, bWithTrans, GetCombinedDictionary(prmUpdate, prmWhere));
            if (!ret)
            {
                ErrMsg = DbConn.ErrMsg;
            }
            return ret;
        }
    }
}

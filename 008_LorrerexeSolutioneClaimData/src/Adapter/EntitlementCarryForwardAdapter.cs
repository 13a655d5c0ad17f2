/*
 * Reads, writes and computes per-employee carry-forward entitlement rows in the
 * ENTITLEMENT_CARRY_FORWARD table, using a DbConnect that each method receives by reference. Get
 * builds a filtered, ordered select and returns the named table that the connection fills. Insert,
 * Update and Delete run parameterised statements; on failure Update and Delete copy the
 * connection's error text into ErrMsg. The flexi carry-forward routine walks every employee and
 * asks YtdEntitlementAdapter for the current-year flexi claim row. It caps the remaining balance
 * and calls Insert once per employee, stopping at the first failed insert.
 */
namespace Lorrerex.eSolution.eClaim.Data.Adapter {

    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using Lorrerex.DbUtil;
    using Lorrerex.eSolution.Adapter;
    using Lorrerex.eSolution.eClaim.Core;
    using Lorrerex.eSolution.eClaim.Core.DataObject;

    public class EntitlementCarryForwardAdapter : BaseAdapter {
        /// <summary>
        /// Default table name. Get overwrites it with the aliased form, so after any Get call
        /// TableName reads "ENTITLEMENT_CARRY_FORWARD T" for the rest of this instance's life.
        /// </summary>
        private string _tableName = "ENTITLEMENT_CARRY_FORWARD";

        /// <summary>
        /// Filter for Get. A null Year leaves the select without a where condition, so rows for all
        /// years come back.
        /// </summary>
        public class Query {
            public Nullable<int> Year;
        }

        public class Parameter {
            public Field Field;

            public GroupBy GroupBy;

            public OrderBy OrderBy;

            public Query Query = new Query();
        }

        public enum Field {
            Basic,
            All
        }

        public enum OrderBy {
            EmpNo,
            None
        }

        public string TableName {
            get {
                return _tableName;
            }
            set {
                _tableName = value;
            }
        }

        /*************************************************************************/

        public DataTable Get(ref DbConnect dbConn, Parameter prm) {
            // Field.Basic adds EMP_NAME and COMPANY_CODE, each looked up by a correlated subquery
            // on EMPLOYEE against the row's EMP_NO, which gives null when no employee matches. Any
            // other Field value keeps the select list as "*".
            String q1 = "*";
            switch (prm.Field) {
                case Field.Basic:
                    q1 = "T.*,(select EMP_NAME from EMPLOYEE where EMP_NO=T.EMP_NO) as EMP_NAME," +
                         "(select COMPANY_CODE from EMPLOYEE where EMP_NO=T.EMP_NO) as COMPANY_CODE \n";
                    break;
            }

            Dictionary<String, Object> prms;
            List<String> whr;
            String q2, q3, q4;

            prms = new Dictionary<string, object>();
            whr = new List<string>();

            // Unlike the other statements here, this condition carries a {0} placeholder instead
            // of dbConn.ParamSyntax, and it is handed with the connection to
            // AdapterHelper.JoinQuery. The Year value itself travels in prms.
            if (prm.Query.Year.HasValue) {
                prms.Add("YEAR", prm.Query.Year);
                whr.Add("YEAR={0}YEAR");
            }

            // q2 sits between the where clause and the order clause and stays empty, so nothing is
            // added there whatever prm.GroupBy holds.
            q2 = string.Empty;

            // ID ordering covers OrderBy.None; only OrderBy.EmpNo switches the order to EMP_NO.
            q3 = "order by ID \n";
            switch (prm.OrderBy) {
                case OrderBy.EmpNo:
                    q3 = "order by EMP_NO \n";
                    break;
            }

            // The alias T is required because the Basic select list refers to T.EMP_NO.
            TableName = "ENTITLEMENT_CARRY_FORWARD T";
            q4 = string.Format("select {0} from {1} {2} {3} {4}",
                               q1,
                               TableName,
                               AdapterHelper.JoinQuery(ref dbConn, whr),
                               q2,
                               q3);

            // On failure null is returned and dbConn.ErrMsg is not copied. On success the result
            // is read back from the connection's data set under the same name passed to OpenTable.
            if (!dbConn.OpenTable(q4, false, "dtEntitlementCF", prms)) return null;

            return dbConn.dbDataSet.Tables["dtEntitlementCF"];
        }

        /*************************************************************************/

        public bool Insert(ref DbConnect dbConn, EntitlementCarryForwardItem item) {
            // Writes one row keyed by YEAR and EMP_NO. Unlike Update and Delete, it passes no
            // audit array to ExecuteNonQuery.
            var prms = new Dictionary<string, object>();
            prms.Add("YEAR", item.Year);
            prms.Add("EMP_NO", item.EmpNo);
            prms.Add("ENTITLEMENT", item.Entitlement);

            String i = "insert into ENTITLEMENT_CARRY_FORWARD "
                       + "(YEAR,EMP_NO,ENTITLEMENT) values ("
                       + dbConn.ParamSyntax + "YEAR,"
                       + dbConn.ParamSyntax + "EMP_NO,"
                       + dbConn.ParamSyntax + "ENTITLEMENT)";

            if (!dbConn.ExecuteNonQuery(i, false, prms)) {
                ErrMsg = dbConn.ErrMsg;
                return false;
            }

            return true;
        }

        public bool Update(ref DbConnect dbConn, EntitlementCarryForwardItem item) {
            var prms = new Dictionary<string, object>();
            prms.Add("YEAR", item.Year);
            prms.Add("EMP_NO", item.EmpNo);
            prms.Add("ENTITLEMENT", item.Entitlement);

            // Only ENTITLEMENT changes. YEAR and EMP_NO locate the row, so an item whose pair has
            // no stored row updates no row.
            String i = "update ENTITLEMENT_CARRY_FORWARD set ENTITLEMENT = " + dbConn.ParamSyntax + "ENTITLEMENT"
                       + " where YEAR = " + dbConn.ParamSyntax + "YEAR"
                       + " and EMP_NO = " + dbConn.ParamSyntax + "EMP_NO ";

            // Audit array handed to ExecuteNonQuery: true, the item written and an action
            // description. Delete builds the same shape.
            Object[] d = {true, item, "Update Entitlement Carry Forward"};
            if (!dbConn.ExecuteNonQuery(i, false, prms, d)) {
                ErrMsg = dbConn.ErrMsg;
                return false;
            }

            return true;
        }


        public bool Delete(ref DbConnect dbConn, string year) {
            var prms = new Dictionary<string, object>();
            // Removes every employee's carry-forward row for the given year. The year arrives as a
            // string and is bound as the YEAR parameter unchanged.
            prms.Add("YEAR", year);

            String i = "delete from ENTITLEMENT_CARRY_FORWARD"
                       + " where YEAR = " + dbConn.ParamSyntax + "YEAR";

            // Only the year is known here, so the audit entry carries a newly constructed item
            // rather than the deleted rows.
            var audit = new EntitlementCarryForwardItem();
            Object[] d = {true, audit, "Delete Entitlement Carry Forward"};

            if (!dbConn.ExecuteNonQuery(i, false, prms, d)) {
                ErrMsg = dbConn.ErrMsg;
                return false;
            }

            return true;
        }


        /*************************************************************************/

        public Boolean EvratoProcessCarryForwardFlexiEntitlement(ref DbConnect dbConn, DateTime dtLogin, string year,
                                                                 string company) {
            var ca = new ClmEmployeeAdapter();
            var employees = ca.GetAllEmployee(ref dbConn, "", dtLogin);
            // A null or empty employee list makes the whole run return false before any insert.
            if ((employees == null) || !(employees.Rows.Count > 00)) return false;

            // Each employee gets exactly one insert. An employee with no flexi row still gets a
            // row, with an entitlement of 0.
            foreach (DataRow row in employees.Rows) {
                var empno = row["EMP_NO"].ToString().Trim();
                var eadpt = new YtdEntitlementAdapter();
                // Only the current-year figures are requested, with bonus and carry-forward turned
                // off. The remaining settings are copied from EClaimSession.
                var prm = new YtdEntitlementAdapter.Parameter {
                    Query = {
                        EmpNo = empno,
                        LoginDate = dtLogin,
                        CompanyName = company,
                        IsEnabledEmpYearlyEntitlement = EClaimSession.EmpYearlyEntitlement,
                        IsEnableEntitlementAdjustment = EClaimSession.EnableEntitlementAdjustment,
                        EnableProrateYearlyEnt = EClaimSession.ProratedYearlyEnt,
                        IgnorePrefixText = EClaimSession.IgnorePrefixCode,
                        BlockYearDateType = EClaimSession.BlockYearDateType,
                        FinancialYearStartMonth = EClaimSession.FinancialYearStartMonth,
                        ShowBonus = false,
                        ShowCarryForward = false,
                        ShowCurrent = true
                    }
                };

                var dt = eadpt.GetEntitlement(ref dbConn, prm);
                if ((dt != null) && (dt.Rows.Count > 0)) {
                    // Keeps only rows whose trimmed CLAIM CODE equals the session's flexi claim
                    // code. When none match, Clone gives an empty table with the same columns, so
                    // the reads below fall back to 0.
                    var flexiRows = (from DataRow r in dt.Rows
                                     where r["CLAIM CODE"].ToString().Trim() == EClaimSession.EvratoFlexiClaimCode
                                     select r).ToList();
                    dt = flexiRows.Count > 0 ? flexiRows.CopyToDataTable() : dt.Clone();
                }

                // Only the first matching row is read. If several rows share the flexi code, the
                // later ones are ignored.
                double balEntitlement = ((dt != null) && (dt.Rows.Count > 00)) ? dt.Rows[0]["BALANCE"].ToDouble() : 00;
                double currentEntitlement = ((dt != null) && (dt.Rows.Count > 00)) ? dt.Rows[0]["CURRENT"].ToDouble() : 00;

                // The carry-forward is capped at 20% of the current entitlement. With current 1000
                // and balance 350, max is 200 and 200 is stored; a balance of 150 is stored as is.
                // A negative balance is below the cap and is stored unchanged.
                var max = currentEntitlement * .2;
                if (balEntitlement > max) balEntitlement = max;

                var item = new EntitlementCarryForwardItem {
                    EmpNo = empno,
                    Year = year.ToInt(),
                    Entitlement = balEntitlement
                };

                // A failed insert ends the run with false. Rows already inserted for earlier
                // employees are not removed by this method.
                if (!Insert(ref dbConn, item)) return false;
            }

            return true;
        }
    }
}

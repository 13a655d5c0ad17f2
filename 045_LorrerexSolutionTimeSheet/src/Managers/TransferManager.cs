/*
 * Computes a per-employee timesheet summary for payroll and moves the checked rows into payroll
 * reference tables. Calculate clears this login's cache and loads a deduplicated layout of
 * components. It sums transactions per employee and date range into a hist table, splitting
 * confirm and last portions around a progression date and capping overtime when an OT maximum is
 * set. It then fills lookup fields and saves to BRIRENEX_CACHE, reapplies formulas the database
 * evaluates, saves again and returns the cache with display headers. Transfer takes that grid
 * back, keeps rows whose first column is "1" and writes TABLE_REF, logs and pay-period stamps; the
 * GetHistHeader column order is the contract between both steps.
 */
#region

using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using Lorrerex.Misc;
using Lorrerex.Misc.Attributes;
using Lorrerex.Solution.Language;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Managers;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.TimeSheet.Adapters;
using Lorrerex.Solution.TimeSheet.Entities;
using Lorrerex.Solution.TimeSheet.Interfaces;
using Lorrerex.Solution.TimeSheet.Params;

#endregion

namespace Lorrerex.Solution.TimeSheet.Managers
{
    /// <summary>
    /// Registered under the handler name "TransferManager"; every operation builds its own
    /// TransferAdapter on the inherited DbPointer instead of holding one.
    /// </summary>
    [Handler("TransferManager")]
    public class TransferManager : BaseManager, ITransferManager
    {
        #region &Constructor

        /// <summary>
        /// All state comes from the base class; the login id of the credential token keys every
        /// cache read and write below.
        /// </summary>
        public TransferManager(CredentialToken credentialToken) : base(credentialToken)
        {
        }

        #endregion

        #region IMPLEMENT : ITransferManager

        #region Get

        /// <summary>Transfer Layout</summary>
        /// <param name="param">DatasetParam</param>
        /// <returns>Filled DataTable</returns>
        public DataTable Get(TransferParam param)
        {
            var adapter = new TransferAdapter(DbPointer);

            // Returns the adapter's table for the parameter as is, with no layout processing or
            // caching.
            return adapter.Open(param);
        }

        #endregion

        #region Calculate

        /// <summary>Calculate the transactions</summary>
        /// <param name="p">Parameters</param>
        /// <returns>Calculated Result</returns>
        public DataTable Calculate(Parameter p)
        {
            #region Initialize

            // Clearing happens before GetTransactions reads the cache back with GetHist, so that
            // read starts from this run's state.
            var adapter = new TransferAdapter(DbPointer);

            // Clear Cache Tables
            adapter.ClearCache(CredentialToken.LoginId);

            #endregion

            #region Load Layout

            var _layout = LoadCalculateList(p);
            // Materialized once because LoadCalculateList returns a deferred filter, and the same
            // entities are walked many times below; GetColumnList also rewrites their Component
            // text in place.
            var layout = _layout as TransferEntity[] ?? _layout.ToArray();

            #endregion

            #region Get Transactions

            // The returned hist table has one row per employee and DESC2 suffix, with one column
            // per mapping field.
            var dtHist = GetTransactions(p, layout);

            //-- Zero the values of employees outside each component's employee filter.
            FilterTransaction(layout, ref dtHist);

            #endregion

            #region Set Calculated Data Model

            // Set special data.
            SetHistEmpInfo(layout, ref dtHist, p);

            // Set allowance
            SetAllowance(p, layout, ref dtHist);
            // The first save writes the summed values (isUpdate false) so the formulas can then be
            // evaluated by the database against stored values.
            SaveHist(layout, ref dtHist, false);

            // Batch calculate
            // -- Get all the transaction data firstly
            // -- Calc each employee
            // -- Save the result
            SetFormula(layout, ref dtHist);
            // The second save writes the formula results back over the same cache rows (isUpdate
            // true).
            SaveHist(layout, ref dtHist, true);

            // Configured SQL runs after both saves and before the read-back, so values it changes
            // in the cache show up in the returned grid.
            DoTransferSql();

            #endregion


            // The caller receives the cache as stored, not dtHist, so changes made by the transfer
            // SQL are included.
            return GetHist3(layout, p);
        }

        /// <summary>
        /// Loads the layout for a category (default "Payroll") and derives each entry's Alias from
        /// its Component. Every entry is first hidden, then the first entry with the same
        /// Component, DateFrom and DateTo is made visible, so duplicates collapse to their first
        /// occurrence: two "OT1" entries over the same range leave only the earlier one. The result
        /// is a deferred Where over one list, so each enumeration re-filters the same entity
        /// objects.
        /// </summary>
        private IEnumerable<TransferEntity> LoadCalculateList(Parameter parameter, string category = "Payroll")
        {
            //-- Get layout
            var _layout = new TransferAdapter(DbPointer).GetLayout(category, parameter.Query).ToCollection<TransferEntity>(false, true).ToList();

            foreach (var e in _layout)
            {
                e.Visible = false;
                // Operators are replaced so the alias can serve as a column name: "HRS+OT" becomes
                // "HRS_OT".
                e.Alias = e.Component.Replace("*", "_").Replace("-", "_").Replace("+", "_");

                // Searching the lowercased alias finds " as " in any case, and index > 0 ignores a
                // leading match. Example: "A*B as TOTAL" becomes "A_B as TOTAL", the index is 3,
                // and the alias becomes the text after position 7, "TOTAL".
                var index = e.Alias.ToLower().IndexOf(" as ", StringComparison.Ordinal);

                if (index > 0) e.Alias = e.Alias.Substring(index + 4, e.Alias.Length - index - 4);

                _layout.First(o => o.Component == e.Component && o.DateFrom == e.DateFrom && o.DateTo == e.DateTo).Visible = true;
            }

            return _layout.Where(l => l.Visible);
        }

        /// <summary>
        /// Builds the SELECT list for the transaction queries and rewrites each Component in place,
        /// filling an empty alias (" AS ''") with the derived Alias. Components starting with "@"
        /// or "#" are left out; "#" entries are computed by handler classes. Arithmetic is wrapped
        /// and aliased, so "HRS+OT" with alias "HRS_OT" gives "(HRS+OT) as HRS_OT". Names
        /// containing "." or "#" are dropped unless they start with CASE, and dotted aliases are
        /// filled by SetHistEmpInfo instead. The " AS " test is case-sensitive, while the alias
        /// derivation is not.
        /// </summary>
        private List<string> GetColumnList(IEnumerable<TransferEntity> layout)
        {
            var columns = new List<string>();

            foreach (var e in layout)
            {
                // Calling this repeatedly on the same entities works because, once filled, the "
                // AS ''" text no longer occurs.
                e.Component = e.Component.Replace(" AS ''", " AS " + e.Alias);

                if (e.Component.Contains(" AS "))
                {
                    columns.Add(e.Component);
                }
                else if (!e.Component.StartsWith("@") && !e.Component.StartsWith("#"))
                {
                    if (e.Component.Contains("+") || e.Component.Contains("*") || e.Component.Contains("-"))
                    {
                        columns.Add("(" + e.Component + ") as " + e.Alias);
                    }
                    else if (e.Component.Contains(".") || e.Component.Contains("#"))
                    {
                        if (e.Component.StartsWith("CASE")) columns.Add(e.Component);
                    }
                    else
                    {
                        columns.Add(e.Component);
                    }
                }
            }

            return columns;
        }

        /// <summary>
        /// Joins the visible entries' formulas with a comma before each, so prefixing "ID" yields
        /// "ID,F1,F2"; with no formulas SetFormula selects only ID.
        /// </summary>
        private string GetForlumaList(IEnumerable<TransferEntity> layout)
        {
            return layout.Where(l => l.Visible).Where(l => !string.IsNullOrEmpty(l.Formula)).Aggregate("", (current, l) => current + "," + l.Formula);
        }

        /// <summary>
        /// Produces the hist table, with each layout mapping field set to a summed or computed
        /// value. Source rows are queried once per distinct date range and kept in a dictionary.
        /// The employee loop then filters those tables in memory with DataView row filters, so the
        /// database is queried per range rather than per employee, apart from "#" handler
        /// components.
        /// </summary>
        private DataTable GetTransactions(Parameter parameter, IEnumerable<TransferEntity> layout)
        {
            var adapter = new TransferAdapter(DbPointer);

            // These are the employees to produce rows for; the saved query's SQL is appended only
            // when a query is chosen, and GetEmpFilter gets no table prefix here.
            var empNos = adapter.GetEmployee(parameter.IsExcludeTermination, parameter.DateFrom, parameter.DateTo, parameter.IsPaySe, parameter.IsPaySn, parameter.IsPayD, parameter.IsPayH,
                                             string.IsNullOrEmpty(parameter.Query) ? "" : " and (" + parameter.QuerySql + ")", GetEmpFilter(parameter, "")).AsEnumerable();

            // Materialized so the many passes below reuse one list.
            var collectionLayout = layout as IList<TransferEntity> ?? layout.ToList();
            var minDate = parameter.DateFrom;
            var maxDate = parameter.DateTo;
            // An approved range replaces the pay dates as the default range, but only when both
            // ends are set; it applies to entries without their own DateFrom or DateTo.
            if (parameter.ApprovedFrom != null && parameter.ApprovedTo != null)
            {
                minDate = (DateTime) parameter.ApprovedFrom;
                maxDate = (DateTime) parameter.ApprovedTo;
            }
            // With IsUpdatePayPeriod, only transactions not yet stamped with a period and cycle,
            // or stamped with this run's period and cycle, are read. Transfer stamps them later,
            // so a stamped row drops out of runs for other periods.
            var extraFilter = parameter.IsUpdatePayPeriod ? "AND ((ISNULL(PAY_PERIOD,'') = '' AND ISNULL(PAY_CYCLE,'') = '') OR (PAY_PERIOD = '" + EscapeSql(parameter.PayPeriod) + "' AND PAY_CYCLE = '" + EscapeSql(parameter.PayCycle) + "'))" : "";

            var shifts = new DataTable();
            // Shift definitions are only needed by DoOtMax, which only runs when an OT maximum is
            // configured.
            if (!string.IsNullOrEmpty(TimeSheetToken.OtMax))
            {
                shifts = base.Get<ShiftEntity>(new ShiftParam());
            }

            var transactions = new Dictionary<string, DataTable>();

            foreach (var e in collectionLayout)
            {
                // Entries with a DateFrom or DateTo spec resolve it against the pay period through
                // GetDate; otherwise the default range applies.
                var fromDate = string.IsNullOrEmpty(e.DateFrom) ? minDate : GetDate(parameter.PayPeriod, e.DateFrom);
                var toDate = string.IsNullOrEmpty(e.DateTo) ? maxDate : GetDate(parameter.PayPeriod, e.DateTo);
                // The key joins both dates as "yyyyMMdd" text, sixteen digits, so entries sharing
                // a range share one query result.
                var key = fromDate.ToString("yyyyMMdd") + toDate.ToString("yyyyMMdd");

                if (!transactions.ContainsKey(key))
                {
                    //-- Get SQL Statement for table value
                    var s = TimeSheetToken.Role.GetRoleQueryCode(CredentialToken.Role, "timesheet");
                    // The role's timesheet query becomes an extra condition on alias E; an empty
                    // expression adds nothing.
                    var exp = new QueryManager(CredentialToken).GetExpression(s, "E");
                    if (!string.IsNullOrEmpty(exp)) exp = @"and (" + exp + ")";

                    // Every range query selects the column list of the whole layout, not only the
                    // entries of that range, so each cached table carries every alias column.
                    var ds = adapter.GetTransactions(string.Join(",", GetColumnList(collectionLayout).ToArray()), fromDate, toDate,
                                                     exp, GetEmpFilter(parameter, table: "T."),
                                                     string.IsNullOrEmpty(parameter.Query) ? "" : parameter.QueryFilter, extraFilter);

                    // Merge appends the split-shift summary rows to the same table, so the later
                    // sums cover both sources.
                    if (TimeSheetToken.SplitShift == "1")
                    {
                        var ds2 = adapter.GetSumTransactions(string.Join(",", GetColumnList(collectionLayout).ToArray()), fromDate, toDate, GetEmpFilter(parameter, table: "T."),
                                                             string.IsNullOrEmpty(parameter.Query) ? "" : parameter.QueryFilter, extraFilter);
                        ds.Merge(ds2);
                    }

                    if (TimeSheetToken.WeeklyShift == "1")
                    {
                        // Clones are edited so the weekly query selects '' for ODD and LV and 0
                        // for OFF_DAY and OFF_HRS, while the shared layout keeps its original
                        // text.
                        var newCollectionLayout = collectionLayout.Select(o => (TransferEntity) o.Clone()).ToList();
                        foreach (var l in newCollectionLayout)
                        {
                            if (l.Component.Contains("ODD"))
                                l.Component = l.Component.Replace("ODD", "''");
                            if (l.Component.Contains("LV"))
                                l.Component = l.Component.Replace("LV", "''");
                            if (l.Component.Contains("OFF_DAY"))
                                l.Component = l.Component.Replace("OFF_DAY", "0");
                            if (l.Component.Contains("OFF_HRS"))
                                l.Component = l.Component.Replace("OFF_HRS", "0");
                        }

                        var ds3 = adapter.GetWeeklyTransactions(string.Join(",", GetColumnList(newCollectionLayout).ToArray()), fromDate, toDate, GetEmpFilter(parameter, table: "T."),
                                                                string.IsNullOrEmpty(parameter.Query) ? "" : parameter.QueryFilter, extraFilter, TimeSheetToken.WeeklyProrate == "1");
                        ds.Merge(ds3);

                        // Prorated weekly rows are queried by the range end date only.
                        if (TimeSheetToken.WeeklyProrate == "1")
                        {
                            var dsprorate = adapter.GetProrateWeeklyTransactions(string.Join(",", GetColumnList(newCollectionLayout).ToArray()), toDate, GetEmpFilter(parameter, table: "T."),
                                                                                 string.IsNullOrEmpty(parameter.Query) ? "" : parameter.QueryFilter, extraFilter);
                            ds.Merge(dsprorate);
                        }
                    }

                    // Mid-month rows for cycle "M" of the same pay period are added only in an "E"
                    // cycle run with OT maximum and mid-month mode on. Transfer writes
                    // BRIRENEX_TRANS_MID rows for cycle M with shift "_OT@", and DoOtMax counts
                    // such rows toward the cap while zeroing their own output.
                    if (!string.IsNullOrEmpty(TimeSheetToken.OtMax) && TimeSheetToken.OtMaxMidMonth == "1" && parameter.PayCycle == "E")
                    {
                        var ds4 = adapter.GetMidMonthTransactions(string.Join(",", GetColumnList(collectionLayout).ToArray()), parameter.PayPeriod, "M",
                                                                  GetEmpFilter(parameter, table: "T."),
                                                                  string.IsNullOrEmpty(parameter.Query) ? "" : parameter.QueryFilter, extraFilter);

                        ds.Merge(ds4);
                    }


                    transactions.Add(key, ds);
                }
            }

            // For the ADS connection type progressions are matched on EMP_CODE; either way the
            // employee's EMP_NO value is compared.
            var empKey = parameter.ConnectionType == "ADS" ? "EMP_CODE" : "EMP_NO";
            var empPros = adapter.GetEmpPros(empKey, parameter.DateFrom, parameter.DateTo);

            // The cache for this login is read back and serves as both template and target; rows
            // are found or added per employee and suffix.
            var hist = adapter.GetHist("*", CredentialToken.LoginId);
            foreach (var empNo in empNos)
            {
                // newTransaction holds the OT-capped copy of the current range's rows and
                // newTransactionKey names the range it was built for; both reset for each
                // employee.
                DataTable newTransaction = null;
                string newTransactionKey = null;
                foreach (var l in collectionLayout)
                {
                    var key = (string.IsNullOrEmpty(l.DateFrom) ? minDate : GetDate(parameter.PayPeriod, l.DateFrom)).ToString("yyyyMMdd")
                              + (string.IsNullOrEmpty(l.DateTo) ? maxDate : GetDate(parameter.PayPeriod, l.DateTo)).ToString("yyyyMMdd");

                    // Every entry's key was added in the first loop, so this lookup cannot miss.
                    var transaction = transactions[key];

                    // An entry is skipped when its alias is neither a handler ("#") nor a column
                    // of the range's table, as with dotted lookup fields.
                    if (l.Alias.Contains("#") || transaction.Columns.Contains(l.Alias))
                    {
                        var filter = @"EMP_NO = '{0}'";
                        // Placeholders: {0} is the employee, {1} and {2} the entry's own range;
                        // the date test is only added when DateFrom is set.
                        filter += string.IsNullOrEmpty(l.DateFrom) ? "" : @" and DATE >= '{1}' and DATE <= '{2}'";

                        if (!string.IsNullOrEmpty(TimeSheetToken.OtMax))
                        {
                            // The capped copy is built once per employee and range, and only when
                            // some entry is an "#_OT" component; later entries on the same range
                            // reuse it. If the employee has no rows there, newTransaction stays
                            // null and the raw table is used.
                            if (collectionLayout.Any(e => e.Alias.StartsWith("#_OT")) && newTransactionKey != key)
                            {
                                newTransactionKey = key;
                                newTransaction = null;
                                DataView dv = transaction.AsDataView();
                                filter = string.Format(filter, empNo["EMP_NO"].ToTrim(),
                                                       string.IsNullOrEmpty(l.DateFrom) ? null : GetDate(parameter.PayPeriod, l.DateFrom).ToString("yyyy-MM-dd"),
                                                       string.IsNullOrEmpty(l.DateTo) ? null : GetDate(parameter.PayPeriod, l.DateTo).ToString("yyyy-MM-dd"));
                                dv.RowFilter = filter;
                                // The order matters: DoOtMax accumulates hours in row order, so
                                // earlier days use up the cap first.
                                dv.Sort = "EMP_NO, DATE";
                                DataTable newTransaction1 = dv.ToTable();
                                if (newTransaction1.Rows.Count > 0)
                                {
                                    DoOtMax(newTransaction1, TimeSheetToken.OtMax.ToDouble(), shifts);
                                    newTransaction = newTransaction1;
                                }
                            }
                        }

                        // Set promotion 
                        var empPro = empPros.Select(empKey + " = '" + empNo["EMP_NO"].ToTrim() + "' and PROGRESSION_DATE > '" +
                                                    minDate.ToString("yyyy-MM-dd") + "'");

                        // empPro holds this employee's progressions after the default start date,
                        // and only its first row is used below. mainFilter keeps the base filter,
                        // which may already be formatted, so each pass appends its own date
                        // condition.
                        var mainFilter = filter;
                        // There are two passes only when the entry has a LinkL and splitting is
                        // requested: pass 0 writes the confirm row (DESC2 "") and pass 1 the last
                        // row (DESC2 "L"). Example: with a progression inside the period, earlier
                        // days sum into the L row and days from the progression on into the ""
                        // row. With no progression, pass 1 is skipped and pass 0 takes every day.
                        for (var i = 0; i < (!string.IsNullOrEmpty(l.LinkL) && parameter.IsSplit ? 2 : 1); i++)
                        {
                            var suffixL = "";
                            var effectiveDate = DateTime.MinValue;
                            // for splitting hrs into L/C

                            //-- Calc for Confirm
                            if (i == 0)
                            {
                                if (!string.IsNullOrEmpty(l.LinkL) && parameter.IsSplit && empPro.Any())
                                {
                                    effectiveDate = empPro[0]["PROGRESSION_DATE"].ToDateTime();
                                    // '{3}' is filled with the progression date below; formatting
                                    // an already formatted filter again works because that text
                                    // contains no braces.
                                    filter = mainFilter + @" and date >= '{3}'";
                                }
                            }

                            //-- Calc for Last
                            if (i == 1)
                            {
                                if (!empPro.Any()) continue;
                                suffixL = "L";
                                effectiveDate = empPro[0]["PROGRESSION_DATE"].ToDateTime();
                                filter = mainFilter + @" and date < '{3}'";
                            }

                            filter = string.Format(filter, empNo["EMP_NO"].ToTrim(),
                                                   string.IsNullOrEmpty(l.DateFrom) ? null : GetDate(parameter.PayPeriod, l.DateFrom).ToString("yyyy-MM-dd"),
                                                   string.IsNullOrEmpty(l.DateTo) ? null : GetDate(parameter.PayPeriod, l.DateTo).ToString("yyyy-MM-dd"),
                                                   effectiveDate.ToString("yyyy-MM-dd"));

                            // The capped copy is preferred when present, since it carries the
                            // _OT@, _OT$ and _OT_REMARK columns; an employee with no matching rows
                            // gets no value for this entry.
                            DataView dataFrame = newTransaction?.AsDataView() ?? transaction.AsDataView();
                            dataFrame.RowFilter = filter;
                            if (dataFrame.Count == 0) continue;
                            var tableFilter = dataFrame.ToTable();

                            // init the value
                            double value;
                            // The remark is only filled in OT maximum mode and ends up in DESC3.
                            var remark = string.Empty;
                            //OT Max Mode
                            if (!string.IsNullOrEmpty(TimeSheetToken.OtMax) && l.Alias.StartsWith("#_OT"))
                            {
                                // take the first remark found, only one remark is kept
                                foreach (DataRow t in tableFilter.Rows)
                                {
                                    if (!string.IsNullOrEmpty(t["_OT_REMARK"].ToTrim()))
                                    {
                                        remark = t["_OT_REMARK"].ToTrim();
                                        break;
                                    }
                                }

                                // The column read is the alias minus "#", so a component can name
                                // a column DoOtMax adds; "#_OT@1" sums the capped part of "_OT1".
                                value = tableFilter.AsEnumerable().Sum(t => t[l.Alias.Replace("#", "")].ToDouble());

                            }
                            else if (l.Alias.Contains("#"))
                            {
                                // Handlers get the entry's own range, falling back to the pay
                                // dates rather than to the approved range used for the query.
                                var fromDate2 = string.IsNullOrEmpty(l.DateFrom) ? parameter.DateFrom : GetDate(parameter.PayPeriod, l.DateFrom);
                                var toDate2 = string.IsNullOrEmpty(l.DateTo) ? parameter.DateTo : GetDate(parameter.PayPeriod, l.DateTo);

                                // An alias such as "#Name:LC" names the handler class "Name" and
                                // passes "LC" as the first Calc argument; without a colon that
                                // argument is empty.
                                var arr = l.Alias.Split(':');
                                var methodName = arr[0];
                                var lc = arr.Count() > 1 ? arr[1] : string.Empty;
                                var cusKey = !string.IsNullOrEmpty(TimeSheetToken.CustomKey) ? "." + TimeSheetToken.CustomKey : string.Empty;

                                // The assembly chosen by CustomKey is tried first. Both attempts
                                // construct the handler with the credential token and call
                                // Calc(lc, employee, from, to), and InvokeMethod yields null when
                                // the assembly, type or method is missing.
                                var val = InvokeMethod("Lorrerex.Solution.TimeSheet" + cusKey, "Lorrerex.Solution.TimeSheet" + cusKey + ".Handlers.Transfer." + methodName.Replace("#", ""),
                                           new object[] { CredentialToken }, "Calc",
                                           new object[] { lc, empNo["EMP_NO"], fromDate2, toDate2 });

                                //if value is null, the handler does not exist in the client handlers; use the common handler instead
                                if (val == null)
                                {
                                    val = InvokeMethod("Lorrerex.Solution.TimeSheet", "Lorrerex.Solution.TimeSheet.Handlers.Transfer." + methodName.Replace("#", ""),
                                               new object[] { CredentialToken }, "Calc",
                                               new object[] { lc, empNo["EMP_NO"], fromDate2, toDate2 });
                                }

                                value = val.ToDouble();
                            }
                            else
                            {
                                // Plain components sum their column over the filtered rows: three
                                // days of 8 hours give 24.
                                value = tableFilter.AsEnumerable().Sum(t => t[l.Alias].ToDouble());
                            }

                            // Update Hist Table
                            var rows = hist.Select("EMP_NO = '" + empNo.Field<string>("EMP_NO") + "' and DESC2 = '" + suffixL + "'");
                            // Rows are matched on employee and suffix, so the confirm and last
                            // portions of one employee are separate hist rows, and every entry of
                            // the same pass writes into the same row.
                            var row = rows.Any() ? rows[0] : hist.NewRow();

                            row["EMP_NO"] = empNo.Field<string>("EMP_NO");
                            // DESC1 "1" marks the row as checked; GetHist3 shows it as the
                            // "Transfer?" column, and Transfer only moves rows whose first column
                            // is "1".
                            row["DESC1"] = "1";
                            row["DESC2"] = suffixL;

                            if (!string.IsNullOrEmpty(remark))
                            {
                                // A remark only overwrites DESC3 when it is non-empty, so a later
                                // entry without one keeps an earlier remark.
                                row["DESC3"] = remark;
                            }

                            row[l.MappingField] = value;
                            // A new row is added only after its fields are set, and from then on
                            // the Select above finds it for the next entry.
                            if (!rows.Any()) hist.Rows.Add(row);
                        }
                    }
                }
            }
            return hist;
        }

        /// <summary>
        /// Splits each "_OT..." column into a capped part ("_OT@...") and an overflow part
        /// ("_OT$...") over one employee's rows for one range. A running total acc is shared across
        /// all rows and columns in order. Rows whose shift has no definition, or whose definition
        /// has OT_LIMIT false, are not limited: their hours go wholly to the @ part without adding
        /// to acc. The first column crossing the cap in a row writes an "_OT_REMARK" of the form
        /// date|AccumHrs=acc|column=hours.
        /// </summary>
        private void DoOtMax(DataTable dt, double maxHrs, DataTable shifts)
        {
            double acc = 0;

            var otColumnNames = new List<string>();

            foreach (DataColumn dc in dt.Columns)
            {
                // Names are collected before any column is added, so the new _OT@ and _OT$
                // columns, which also start with "_OT", are not split themselves.
                if (dc.ColumnName.StartsWith("_OT")) otColumnNames.Add(dc.ColumnName);
            }

            foreach (string columnName in otColumnNames)
            {
                // For "_OT1" this adds "_OT@1" and "_OT$1"; the loop below rebuilds the same names
                // from Substring(3).
                dt.Columns.Add(columnName.Replace("_OT", "_OT@"));
                dt.Columns.Add(columnName.Replace("_OT", "_OT$"));
            }

            dt.Columns.Add("_OT_REMARK");

            foreach (DataRow dr in dt.Rows)
            {
                var isTimeOff = false;

                // The actual shift wins over the planned one, and the lookup tries the
                // weekday-specific definition before the one without a weekday.
                string shift = !string.IsNullOrEmpty(dr["ACTUAL_SHIFT"].ToTrim()) ? dr["ACTUAL_SHIFT"].ToTrim() : dr["SHIFT"].ToTrim();
                DataRow[] shiftRow = shifts.Select("WORKGROUP = '" + dr["WORKGROUP"].ToTrim() + "' AND SHIFT = '" + shift + "' AND WDAY = '" +
                                                   dr["WDAY"].ToTrim() + "'");

                if (!shiftRow.Any())
                {
                    shiftRow = shifts.Select("WORKGROUP = '" + dr["WORKGROUP"].ToTrim() + "' AND SHIFT = '" + shift + "' AND ISNULL(WDAY,'') = ''");
                }

                // The "_OT@" marker shift skips the limit check, so marker rows always take the
                // capping branch and count toward acc.
                if (shift != "_OT@")
                {
                    if (shiftRow.Any())
                    {
                        if (!shiftRow[0]["OT_LIMIT"].ToBoolean())
                        {
                            isTimeOff = true;
                        }
                    }
                    else
                    {
                        isTimeOff = true;
                    }
                }

                foreach (var columnName in otColumnNames)
                {
                    if (!dt.Columns.Contains(columnName)) break;

                    double accThis = dr[columnName].ToDouble();

                    double maxCur = 0;
                    double timeOffCur = 0;
                    string remark = "";

                    // Unlimited rows copy their hours to the @ part and leave acc untouched.
                    if (isTimeOff)
                    {
                        maxCur = accThis;
                    }
                    else if (acc == maxHrs)
                    {
                        timeOffCur = accThis;
                    }
                    else
                    {
                        // Worked example with a cap of 10: acc 3 plus 4 hours puts 4 in @ and
                        // makes acc 7. Then 5 hours crosses the cap, so $ gets 2, @ gets 3 and acc
                        // is set to exactly 10. After that acc equals the cap, and every later
                        // hour goes to $. The equality test above relies on this exact assignment.
                        if ((accThis + acc) >= maxHrs)
                        {
                            remark = string.Format("{0}|AccumHrs={1}|{2}={3}", dr["DATE"].ToDateTime().ToString("dd/MM/yyyy"), acc, columnName, accThis);
                            timeOffCur = (accThis + acc) - maxHrs;
                            maxCur = accThis - timeOffCur;
                            acc = maxHrs;
                        }
                        else
                        {
                            maxCur = accThis;
                            acc += maxCur;
                        }
                    }

                    dr["_OT@" + columnName.Substring(3)] = maxCur;
                    dr["_OT$" + columnName.Substring(3)] = timeOffCur;

                    // Only the first crossing remark per row is kept.
                    if (string.IsNullOrEmpty(dr["_OT_REMARK"].ToTrim()) && !string.IsNullOrEmpty(remark))
                    {
                        dr["_OT_REMARK"] = remark;
                    }
                }
            }

            // In this second pass, marker rows have already fed acc and now have their own @ and $
            // values zeroed, so they add nothing to the sums.
            foreach (DataRow dr in dt.Rows)
            {
                string shift = !string.IsNullOrEmpty(dr["ACTUAL_SHIFT"].ToTrim()) ? dr["ACTUAL_SHIFT"].ToTrim() : dr["SHIFT"].ToTrim();

                if (shift == "_OT@")
                {
                    foreach (var columnName in otColumnNames)
                    {
                        if (dt.Columns.Contains(columnName))
                        {
                            dr["_OT@" + columnName.Substring(3)] = 0;
                            dr["_OT$" + columnName.Substring(3)] = 0;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// For each entry whose QueryFilter refers to the employee table, zeroes that entry's
        /// mapping field on hist rows whose employee the filter does not return, so such a
        /// component only counts for the employees it selects. Entries without such a filter keep
        /// their summed values. The employee query runs once per entry, and the match is an
        /// in-memory Select.
        /// </summary>
        private void FilterTransaction(IEnumerable<TransferEntity> layout, ref DataTable dtHist)
        {
            var adapter = new TransferAdapter(DbPointer);

            foreach (var e in layout)
            {
                if (!e.QueryFilter.ToLower().Contains("employee.")) continue;

                var sql = "select EMP_NO,EMP_NAME from employee where EMP_NO is not null and " + e.QueryFilter;
                var employee = adapter.OpenTable(sql);

                var rows = from r in dtHist.AsEnumerable()
                           let femp = employee.Select("emp_no = '" + r.Field<string>("emp_no") + "'")
                           where !femp.Any()
                           select r;

                foreach (var row in rows)
                {
                    row[e.MappingField] = 0;
                }
            }
        }

        /// <summary>
        /// Fills entries whose alias is "TABLE.FIELD" from that table rather than from
        /// transactions. It selects the table's employee key and the field, filtered by QueryFilter
        /// when present with #PERIOD and #CYCLE replaced by the pay period and cycle, then copies
        /// the first match into each hist row. Rows without a match keep their value, and date
        /// fields are written as "dd/MM/yyyy" text, or DBNull when the date converts to null.
        /// </summary>
        private void SetHistEmpInfo(IEnumerable<TransferEntity> layout, ref DataTable dtHist, Parameter parameter)
        {
            var adapter = new TransferAdapter(DbPointer);

            foreach (var e in layout)
            {
                if (!e.Alias.Contains(".")) continue;

                var tableName = e.Alias.Split('.')[0];
                var fieldName = e.Alias.Split('.')[1];
                // GetSearchKey picks the first of EMP_NO, EMP_CODE or EMPCODE the table has; it
                // becomes column 0, which the match below relies on.
                var sql = "select " + GetSearchKey(tableName) + "," + fieldName + " from " + tableName;

                if (!string.IsNullOrEmpty(e.QueryFilter))
                {
                    sql += " where " + e.QueryFilter;
                    sql = sql.Replace("#PERIOD", EscapeSql(parameter.PayPeriod));
                    sql = sql.Replace("#CYCLE", EscapeSql(parameter.PayCycle));
                }

                var source = adapter.OpenTable(sql);

                foreach (var row in dtHist.AsEnumerable())
                {
                    var found = source.Select(source.Columns[0].ColumnName + " = '" + row["emp_no"] + "'");
                    if (!found.Any()) continue;

                    if (source.Columns[fieldName].DataType == typeof(DateTime))
                    {
                        row[e.MappingField] = (object)found[0][fieldName].ToDate()?.ToString("dd/MM/yyyy") ?? DBNull.Value;
                    }
                    else
                    {
                        row[e.MappingField] = found[0][fieldName];
                    }
                }
            }
        }

        /// <summary>
        /// Resolves a day spec against a pay period given as "yyyyMM". Three characters "DDx" give
        /// day DD of the period month, moved a month back for L or forward for N, while any other x
        /// keeps the month: "15L" is day 15 of the previous month. Longer specs "DDx+n" or "DDx-n"
        /// then add or subtract n days, so "01N+5" is day 6 of the next month. Other lengths, or a
        /// long spec without a sign, throw. The day must exist in the period month itself, since
        /// the date is built before the month shift.
        /// </summary>
        public DateTime GetDate(string period, string date)
        {
            date = date.Trim();
            DateTime rtn;
            if (date.Length == 3)
            {
                var day = date.Substring(0, 2);
                var ao = date.Substring(2, 1);

                rtn = Convert.ToDateTime(string.Format("{0}-{1}-{2}", period.Substring(0, 4), period.Substring(4, 2), day));

                switch (ao)
                {
                    case "L":
                        rtn = rtn.AddMonths(-1);
                        break;
                    case "N":
                        rtn = rtn.AddMonths(1);
                        break;
                }
            }
            else if (date.Length > 4)
            {
                if (date.Contains("+") || date.Contains("-"))
                {
                    var day = date.Substring(0, 2);
                    var ao = date.Substring(2, 1);
                    var pn = date.Substring(3, 1);
                    var number = date.Substring(4, date.Length - 4).ToInt();

                    rtn = Convert.ToDateTime(string.Format("{0}-{1}-{2}", period.Substring(0, 4), period.Substring(4, 2), day));

                    switch (ao)
                    {
                        case "L":
                            rtn = rtn.AddMonths(-1);
                            break;
                        case "N":
                            rtn = rtn.AddMonths(1);
                            break;
                    }

                    rtn = pn == "+" ? rtn.AddDays(number) : rtn.AddDays(-number);
                }
                else
                {
                    throw new Exception(date + @" - Date is the wrong format!");
                }
            }
            else
            {
                throw new Exception(date + @" - Date is the wrong format!");
            }

            return rtn;
        }

        /// <summary>
        /// Reads only the schema through a query that returns no rows, and returns "" when none of
        /// the three key names exists.
        /// </summary>
        private string GetSearchKey(string tablename)
        {
            var dt =
                new TransferAdapter(DbPointer).OpenTable("select * from " + tablename + " where 1 = 0");

            string rtn = string.Empty;

            if (dt.Columns.Contains("EMP_NO"))
            {
                rtn = "EMP_NO";
            }
            else if (dt.Columns.Contains("EMP_CODE"))
            {
                rtn = "EMP_CODE";
            }
            else if (dt.Columns.Contains("EMPCODE"))
            {
                rtn = "EMPCODE";
            }

            return rtn;
        }

        /// <summary>
        /// Builds an AND clause for each non-empty selection after passing the values through
        /// EscapeSql. Comma-separated values become IN lists, so Department "A,B" yields an IN list
        /// ('A','B') on DEPARTMENT_CODE. Only the EMP_NO clause takes the table prefix, such as
        /// "T." for the transaction queries.
        /// </summary>
        private static string GetEmpFilter(Parameter p, string table)
        {
            string s = "";
            if (!string.IsNullOrEmpty(p.Company))
                s = " and COMPANY_CODE in ('" + string.Join("','", EscapeSql(p.Company).Split(',')) + "')";
            if (!string.IsNullOrEmpty(p.Department))
                s += " and DEPARTMENT_CODE in  ('" + string.Join("','", EscapeSql(p.Department).Split(',')) + "')";
            if (!string.IsNullOrEmpty(p.Category))
                s += " and CATEGORY_CODE in  ('" + string.Join("','", EscapeSql(p.Category).Split(',')) + "')";
            if (!string.IsNullOrEmpty(p.Section))
                s += " and SECTION_CODE in  ('" + string.Join("','", EscapeSql(p.Section).Split(',')) + "')";
            if (!string.IsNullOrEmpty(p.CostCentre))
                s += " and COST_CENTRE_CODE in  ('" + string.Join("','", EscapeSql(p.CostCentre).Split(',')) + "')";
            if (!string.IsNullOrEmpty(p.Employee))
                s += " and "+ table + "EMP_NO in ('" + EscapeSql(p.Employee).Replace(",", "','") + "')";
            return s;
        }

        /// <summary>
        /// Doubles single quotes for values placed inside quoted literals; null stays null.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Returns null when the assembly cannot be loaded or does not contain the type, and
        /// InvokeMethod treats that as a missing handler.
        /// </summary>
        private Type GetInstanceType(string sAssemblyName, string sClassFullName)
        {
            Type rtnType = null;
            try
            {
                Assembly assembly = Assembly.Load(sAssemblyName);
                if (assembly != null)
                {
                    rtnType = assembly.GetType(sClassFullName);
                }
            }
            catch
            {
                return null;
            }
            return rtnType;
        }

        /// <summary>
        /// Each saved transfer query gets its SQL expression wrapped in parentheses, ready to be
        /// combined with other conditions.
        /// </summary>
        public virtual List<Items.TransferItem> GetTransferQuerys()
        {
            var data = new TransferAdapter(DbPointer).GetTransferQuerys();

            foreach (var i in data)
            {
                i.QuerySql = "(" + new QueryManager(CredentialToken).GetExpression(i.QueryName) + ")";
            }

            return data;
        }

        #region Table Hist Transfer

        /// <summary>
        /// Reads this login's cache in GetHistHeader column order, sorted by EMP_NO, and renames
        /// columns for display. Mapping fields take their entry's DisplayName, column 0 (DESC1)
        /// becomes "Transfer?", DESC2 becomes "OT L/C" when split, EMP_NO becomes "Emp No", and
        /// DESC3 becomes "OT Remark" in OT maximum mode. Transfer and SaveTableRef later read this
        /// grid by position.
        /// </summary>
        private DataTable GetHist3(IEnumerable<TransferEntity> layout, Parameter p)
        {
            var sql = @"select {0} from BRIRENEX_CACHE where USER_ID = '{1}' order by EMP_NO";
            sql = string.Format(sql, GetHistHeader(layout, p), CredentialToken.LoginId);

            var source = new TransferAdapter(DbPointer).OpenTable(sql);
            foreach (DataColumn col in source.Columns)
            {
                foreach (var l in layout.Where(l => l.MappingField == col.ColumnName))
                {
                    col.ColumnName = l.DisplayName;
                }
            }

            source.Columns[0].ColumnName = "Transfer?";

            if (source.Columns.Contains("DESC2"))
            {
                source.Columns[source.Columns.IndexOf("DESC2")].ColumnName = "OT L/C";
            }

            source.Columns[source.Columns.IndexOf("EMP_NO")].ColumnName = "Emp No";

            if (layout.Any(e => e.Alias.StartsWith("#_OT")))
            {
                source.Columns[source.Columns.IndexOf("DESC3")].ColumnName = "OT Remark";
            }

            return source;
        }

        /// <summary>
        /// With IsSplit this yields "DESC1,DESC2, EMP_NO ,TOTAL_HRS,...", without it "DESC1, EMP_NO
        /// ,..."; SaveTableRef trims the spaces when it splits. Mapping fields follow the entries'
        /// Number order.
        /// </summary>
        private string GetHistHeader(IEnumerable<TransferEntity> layout, Parameter p)
        {
            //Result : DESC1,DESC2,EMP_NO,TOTAL_HRS,BASIC_RATE.....
            var header = string.Format("DESC1,{0} EMP_NO {1}", p.IsSplit ? "DESC2," : "", layout.OrderBy(t => t.Number).Aggregate("", (current, l) => current + "," + l.MappingField));

            // DESC3 is added only when OT remarks can exist, matching the rename in GetHist3.
            if (layout.Any(e => e.Alias.StartsWith("#_OT")))
            {
                header += ",DESC3";
            }

            return header;
        }

        /// <summary>
        /// Audit fields are set before the insert, and the new id is written back onto the entity
        /// as well as returned.
        /// </summary>
        public int Insert(TransferEntity ent)
        {
            PrepareRecordAudit(ent);
            var rtnInt = new TransferAdapter(DbPointer).InsertReturnId(ent);

            ent.Id = rtnInt;

            return rtnInt;
        }

        public int Update(TransferEntity ent)
        {
            PrepareRecordAudit(ent);
            return new TransferAdapter(DbPointer).Update(ent);
        }

        /// <summary>
        /// Runs the adapter's reference update for P_HTRX, with column choices that depend on the
        /// database type. "SQL" uses FREQUENCY, the DEFAULT profile and the BASIC field. Other
        /// types use VALUE, the profile for the pay period's year (its first four characters) and
        /// PAYDAY. When a split normal field is configured, the same update runs again for that
        /// field, on its own table if one is set.
        /// </summary>
        public void UpdateTableRef(Parameter p)
        {
            var tableName = "P_HTRX";

            var adapter = new TransferAdapter(DbPointer);

            string value;
            string profileFilter;
            string field;

            if (CredentialToken.DbType == "SQL")
            {
                value = "FREQUENCY";
                profileFilter = @"and p.PROFILECODE = 'DEFAULT' ";
                field = "BASIC";
            }
            else
            {
                value = "VALUE";
                profileFilter = @"and p.YEAR = '" + EscapeSql(p.PayPeriod.Substring(0, 4)) + "' ";
                field = "PAYDAY";
            }

            adapter.UpdateTableRef(value, profileFilter, field, tableName);

            if (!string.IsNullOrEmpty(TimeSheetToken.SplitNormalField))
            {
                field = TimeSheetToken.SplitNormalField;

                if (!string.IsNullOrEmpty(TimeSheetToken.SplitNormalTable))
                {
                    tableName = TimeSheetToken.SplitNormalTable;
                }

                adapter.UpdateTableRef(value, profileFilter, field, tableName);
            }
        }

        public int Delete(int id)
        {
            // Only the id is set, and audit data is prepared on this otherwise empty entity before
            // the delete.
            var ent = new TransferEntity { Id = id };
            PrepareRecordAudit(ent);
            return new TransferAdapter(DbPointer).Delete(ent);
        }


        /// <summary>
        /// Transfer the checked employees to the payroll reference table
        /// </summary>
        public void Transfer(Parameter p, ref DataTable table, string empColumn = "EMP NO")
        {
            #region Get all employees
            // Rows are chosen by the grid's first column being "1", the "Transfer?" column from
            // GetHist3, and empColumn defaults to "EMP NO". When nothing is checked, nothing is
            // changed.
            List<string> empNos = table.AsEnumerable().Where(row => row[0].ToTrim() == "1").Select(row => row[empColumn].ToString().Trim()).ToList();
            if (!empNos.Any())
            {
                return;
            }
            // empTxt is a quoted IN list such as ('E1','E2'), reused by every statement below.
            var empTxt = string.Format("('{0}')", string.Join("','", empNos.Select(e => EscapeSql(e))));
            #endregion

            #region Initializing
            // The layout is reloaded with the same parameter so it lines up with the grid's
            // columns, which SaveTableRef maps by position.
            IEnumerable<TransferEntity> layout = LoadCalculateList(p);

            // Clear
            ClearTableRef(empTxt, string.Empty);

            // Save
            SaveTableRef(ref table, layout, p);

            // Update
            UpdateTableRef(p);
            #endregion

            #region Do future payrate process
            // After the reference rows are saved and updated, the statements stored in VALUE3 of
            // the TimeSheet "calibration" parameter run in order. They are split on ';' and empty
            // pieces are ignored; without the parameter nothing runs.
            var param = new ParamParam();
            param.Query.Module = "TimeSheet";
            param.Query.Code = "calibration";
            //get the code calibration sql value
            var rows = new ParamHandler(CredentialToken).Get(param).AsEnumerable();

            var adapter = new Lorrerex.Solution.TimeSheet.Adapters.TransferAdapter(DbPointer);

            if (rows.Any())
            {
                foreach (var sql in rows.First().Field<string>("VALUE3").ToTrim().Split(';').Where(sql => !string.IsNullOrEmpty(sql)))
                {
                    adapter.ExecuteNonQuery(sql);
                }
            }

            #endregion

            // The timestamp, to the second, tags this batch's TABLE_REF rows through DOCNAME, and
            // the INSERT copies exactly the tagged rows into TABLE_REF_LOG.
            var cacheKey = DateTime.Now.ToString("yyyyMMddHHmmss");
            var sqlUpdateTableRef = string.Format(@"UPDATE TABLE_REF SET DOCNAME = '{0}' WHERE  EMP_NO IN {1};", cacheKey, empTxt);

            sqlUpdateTableRef += @"INSERT INTO TABLE_REF_LOG (USERID,TABLE_NAME,FIELD,VALUE,EMP_NO,DOCNAME,RATE,HRS,PERIOD,CYCLE,VALUE_EE,FREQUENCY,RATETYPE,TEMPTYPE) ";
            sqlUpdateTableRef += string.Format(@"SELECT USERID,TABLE_NAME,FIELD,VALUE,EMP_NO,DOCNAME,RATE,HRS,PERIOD,CYCLE,VALUE_EE,FREQUENCY,RATETYPE,TEMPTYPE FROM TABLE_REF WHERE DOCNAME = '{0}';", cacheKey);
            adapter.ExecuteNonQuery(sqlUpdateTableRef);

            if (!string.IsNullOrEmpty(TimeSheetToken.OtMax) && TimeSheetToken.OtMaxMidMonth == "1" && p.PayCycle == "M") // check whether it is normal transaction issue if pay cycle = M
            {
                var empField = "";
                var columnNames = "";
                var mappingFields = "";
                // Builds two matching lists in the same order: the _OT components as target
                // columns in BRIRENEX_TRANS_MID, and their mapping fields as source columns in the
                // cache.
                foreach (TransferEntity e in layout)
                {
                    if (e.Component == "EMP_NO")
                    {
                        empField = e.DisplayName;
                    }
                    else if (e.Component.StartsWith("_OT"))
                    {
                        // A comma goes before every name but the first, so "_OT1" then "_OT2" give
                        // "_OT1,_OT2".
                        columnNames += string.IsNullOrEmpty(columnNames) ? columnNames + e.Component : "," + e.Component;
                        mappingFields += string.IsNullOrEmpty(mappingFields) ? mappingFields + e.MappingField : "," + e.MappingField;
                    }
                }

                foreach (DataRow empRow in table.Rows)
                {
                    if (empRow[0].ToTrim() != "1") continue;
                    string empNo = EscapeSql(empRow[empColumn].ToTrim());    // select empno from dataframe

                    // Delete then insert keeps one marker row per employee and period. It is dated
                    // at the period start, with shift "_OT@" and cycle M, and holds this login's
                    // cached OT values, which DoOtMax counts toward the cap and then zeroes.
                    string sqlDeleteTrans = "delete from BRIRENEX_TRANS_MID where EMP_NO = '" + empNo + "' and PAY_PERIOD = '" + EscapeSql(p.PayPeriod) + "' and PAY_CYCLE = 'M';";

                    sqlDeleteTrans += "insert into BRIRENEX_TRANS_MID (EMP_NO,DATE,SHIFT,PAY_PERIOD,PAY_CYCLE," + columnNames + ") ";
                    sqlDeleteTrans += "select EMP_NO,'" + p.DateFrom.ToString("yyyy-MM-dd") + "','_OT@','" + EscapeSql(p.PayPeriod) + "','M'," + mappingFields + " from BRIRENEX_CACHE where USER_ID = '" + CredentialToken.LoginId + "' and EMP_NO = '" + empNo + "'";
                    adapter.ExecuteNonQuery(sqlDeleteTrans);
                }

            }

            // Stamping pay period and cycle on approved, unstamped transactions in the range is
            // what makes GetTransactions' extraFilter exclude them from other periods later. The
            // split-shift and weekly tables are stamped in step when those features are on.
            if (p.IsUpdatePayPeriod)
            {
                string sqlUpdateTrans = @"UPDATE BRIRENEX_TRANS SET PAY_PERIOD = '{3}', PAY_CYCLE = '{4}' WHERE DATE >= '{0}' AND DATE <= '{1}' AND EMP_NO IN {2} AND STATUS LIKE 'Approved%' AND ISNULL(PAY_PERIOD,'') = '' AND ISNULL(PAY_CYCLE,'') = ''";
                sqlUpdateTrans = string.Format(sqlUpdateTrans, p.DateFrom.ToString("yyyy-MM-dd"), p.DateTo.ToString("yyyy-MM-dd"), empTxt, EscapeSql(p.PayPeriod), EscapeSql(p.PayCycle));
                adapter.ExecuteNonQuery(sqlUpdateTrans);

                if (TimeSheetToken.SplitShift == "1")
                {
                    sqlUpdateTrans = @"UPDATE BRIRENEX_TRANS_SUM SET PAY_PERIOD = '{3}', PAY_CYCLE = '{4}' WHERE DATE >= '{0}' AND DATE <= '{1}' AND EMP_NO IN {2} AND STATUS LIKE 'Approved%' AND ISNULL(PAY_PERIOD,'') = '' AND ISNULL(PAY_CYCLE,'') = ''";
                    sqlUpdateTrans = string.Format(sqlUpdateTrans, p.DateFrom.ToString("yyyy-MM-dd"), p.DateTo.ToString("yyyy-MM-dd"), empTxt, EscapeSql(p.PayPeriod), EscapeSql(p.PayCycle));
                    adapter.ExecuteNonQuery(sqlUpdateTrans);
                }

                if (TimeSheetToken.WeeklyShift == "1")
                {
                    sqlUpdateTrans = @"UPDATE BRIRENEX_TRANS_WEEK SET PAY_PERIOD = '{3}', PAY_CYCLE = '{4}' WHERE DATE >= '{0}' AND DATE <= '{1}' AND EMP_NO IN {2} AND STATUS LIKE 'Approved%' AND ISNULL(PAY_PERIOD,'') = '' AND ISNULL(PAY_CYCLE,'') = ''";
                    sqlUpdateTrans = string.Format(sqlUpdateTrans, p.DateFrom.ToString("yyyy-MM-dd"), p.DateTo.ToString("yyyy-MM-dd"), empTxt, EscapeSql(p.PayPeriod), EscapeSql(p.PayCycle));
                    adapter.ExecuteNonQuery(sqlUpdateTrans);

                    // Weekly prorated rows are stamped separately, on PRORATE_DATE equal to the
                    // range end, the same date GetProrateWeeklyTransactions is called with.
                    sqlUpdateTrans = @"UPDATE BRIRENEX_TRANS_WEEK SET PRORATE_PAY_PERIOD = '{2}', PRORATE_PAY_CYCLE = '{3}' WHERE PRORATE_DATE = '{0}' AND EMP_NO IN {1} AND STATUS LIKE 'Approved%' AND ISNULL(PRORATE_PAY_PERIOD,'') = '' AND ISNULL(PRORATE_PAY_CYCLE,'') = ''";
                    sqlUpdateTrans = string.Format(sqlUpdateTrans, p.DateTo.ToString("yyyy-MM-dd"), empTxt, EscapeSql(p.PayPeriod), EscapeSql(p.PayCycle));
                    adapter.ExecuteNonQuery(sqlUpdateTrans);
                }
            }
        }

        public void ClearTableRef(string emps, string userId)
        {
            var adapter = new TransferAdapter(DbPointer);
            // Transfer passes an empty userId here together with the IN list of checked employees.
            adapter.ClearTableRef(emps, userId);
        }

        /// <summary>
        /// Turns the checked grid rows into TABLE_REF rows. A copy's columns are renamed by
        /// position from GetHistHeader, so the grid must keep that order. Rows collect in td, an
        /// empty table with TABLE_REF's schema, and are saved once at the end. The user id is
        /// "TIMES", or the login id when the transfer method is "PayrollLogin".
        /// </summary>
        public void SaveTableRef(ref DataTable source, IEnumerable<TransferEntity> layout, Parameter p)
        {
            var dt = source.Copy();
            for (var i = 0; i < dt.Columns.Count; i++)
            {
                dt.Columns[i].ColumnName = GetHistHeader(layout, p).Split(',')[i].Trim();
            }

            var tableNames = new List<string>();

            var adapter = new TransferAdapter(DbPointer);
            var td = adapter.OpenTable(@"select * from table_ref where EMP_NO is null");

            DataTable dtTemp = new DataTable();

            var userID = TimeSheetToken.TransferMethod == "PayrollLogin" ? CredentialToken.LoginId : "TIMES";

            // Only entries with both a mapping field and a LinkC target are transferred.
            foreach (var l in layout.Where(l => !string.IsNullOrEmpty(l.MappingField) && !string.IsNullOrEmpty(l.LinkC)))
            {
                // copy the filter command from the employee field, should be from empl type
                if (!string.IsNullOrEmpty(l.TransferFilter))
                {
                    string sql;
                    // A TransferFilter containing "select" runs as a full query; otherwise it is a
                    // condition on EMPLOYEE. Its first column is then matched to each employee.
                    if (l.TransferFilter.Contains("select"))
                    {
                        sql = l.TransferFilter;
                    }
                    else
                    {
                        sql = @"select EMP_NO from EMPLOYEE where EMP_NO is not null and {0} order by EMP_NO";
                        sql = string.Format(sql, l.TransferFilter);
                    }

                    dtTemp = adapter.OpenTable(sql);
                }


                foreach (var row in dt.AsEnumerable())
                {
                    var desc1 = row["DESC1"].ToTrim();
                    var empNo = row["EMP_NO"].ToTrim();
                    var desc2 = dt.Columns.Contains("DESC2") ? row["DESC2"].ToTrim() : "";

                    // Unchecked rows are skipped, and with a TransferFilter so are employees it
                    // does not return.
                    if (desc1 != "1") continue;
                    if (!string.IsNullOrEmpty(l.TransferFilter))
                    {
                        var emp = dtTemp.Select(dtTemp.Columns[0].ColumnName + " = '" + empNo + "'");
                        if (!emp.Any()) continue;
                    }

                    var table = string.Empty;
                    var field = string.Empty;
                    var rate = string.Empty;
                    var lc = string.Empty;
                    var ao = string.Empty;

                    // LinkC is "TABLE:FIELD" or "TABLE:FIELD:RATE:LC:AO", and rate, LC and AO are
                    // only taken with at least five parts. Rows marked L switch table and field to
                    // LinkL when it has a colon, keeping LinkC's rate parts if LinkL has fewer
                    // than five.
                    if (l.LinkC.Contains(":"))
                    {
                        table = l.LinkC.Split(':')[0];
                        field = l.LinkC.Split(':')[1];

                        if (l.LinkC.Split(':').Count() > 4)
                        {
                            rate = l.LinkC.Split(':')[2];
                            lc = l.LinkC.Split(':')[3];
                            ao = l.LinkC.Split(':')[4];
                        }
                    }

                    if ((desc2 == "L") && l.LinkL.Contains(":"))
                    {
                        table = l.LinkL.Split(':')[0];
                        field = l.LinkL.Split(':')[1];

                        if (l.LinkL.Split(':').Count() > 4)
                        {
                            rate = l.LinkL.Split(':')[2];
                            lc = l.LinkL.Split(':')[3];
                            ao = l.LinkL.Split(':')[4];
                        }
                    }

                    // Without both a table and a field there is no target, so the row is skipped.
                    if (string.IsNullOrEmpty(table) || string.IsNullOrEmpty(field)) continue;

                    for (var i = 0; i < dt.Columns.Count; i++)
                    {
                        if (l.MappingField != dt.Columns[i].ColumnName) continue;
                        var value = row[i].ToDecimal();
                        if (value == 0) continue; //we do not save the zero value
                        // Targets are keyed by user, employee, table and field, so a later
                        // component for the same target adds its value to VALUE of the pending row
                        // instead of creating another.
                        var filter = @"USERID = '{0}' and EMP_NO = '{1}' and TABLE_NAME = '{2}' and FIELD = '{3}'";
                        filter = string.Format(filter, userID, empNo, table, field);
                        var drs = td.Select(filter);

                        if (drs.Any())
                        {
                            drs[0]["VALUE"] = drs[0]["VALUE"].ToDecimal() + value;
                        }
                        else
                        {
                            var tr = td.NewRow();
                            tr["USERID"] = userID;
                            tr["EMP_NO"] = empNo;
                            tr["TABLE_NAME"] = table;
                            tr["FIELD"] = field;
                            tr["PERIOD"] = p.PayPeriod;
                            tr["CYCLE"] = p.PayCycle;
                            if (!string.IsNullOrEmpty(rate))
                            {
                                tr["RATE"] = rate.ToDouble();
                                tr["LC"] = lc.ToTrim();
                                tr["AO"] = ao.ToTrim();
                            }

                            // MapRef names the TABLE_REF column that receives the value, and each
                            // such column is collected so SaveTable writes it.
                            if (!string.IsNullOrEmpty(l.MapRef))
                            {
                                tr[l.MapRef] = value;

                                if (!tableNames.Contains(l.MapRef))
                                    tableNames.Add(l.MapRef);
                            }

                            td.Rows.Add(tr);
                        }
                    }
                }
            }

            // The column list holds the fixed keys, then every MapRef column used, then period and
            // cycle.
            adapter.SaveTable("table_ref", "userid,emp_no,table_name,field,rate,lc,ao," + string.Join(",", tableNames) + ",period,cycle", ref td,
                              false, userID);
        }

        #endregion

        #region Table Hist Calculation

        /// <summary>Hook for setting allowances by components; overridden where needed</summary>
        public virtual void SetAllowance(Parameter p, IEnumerable<TransferEntity> layout, ref DataTable dtHist)
        {
        }

        /// <summary>
        /// Reloads the whole hist from the cache, then selects ID plus each formula expression, so
        /// the database evaluates formulas over the values just saved. Each result column is copied
        /// by name into the row with the same ID, so a formula's result must be named like a hist
        /// column. IDs missing from the reload are skipped.
        /// </summary>
        public virtual void SetFormula(IEnumerable<TransferEntity> layout, ref DataTable dtHist)
        {
            var adapter = new TransferAdapter(DbPointer);

            dtHist = adapter.GetHist("*", CredentialToken.LoginId);
            var formulas = adapter.GetHist("ID" + GetForlumaList(layout), CredentialToken.LoginId);

            foreach (var row in formulas.AsEnumerable())
            {
                var rows = dtHist.Select("id = " + row[0]);
                if (!rows.Any()) continue;

                for (var i = 1; i < formulas.Columns.Count; i++)
                {
                    rows[0][formulas.Columns[i].ColumnName] = row[i];
                }
            }
        }

        /// <summary>
        /// Runs the configured SQL as a single statement; an empty setting does nothing.
        /// </summary>
        private void DoTransferSql()
        {
            if (!string.IsNullOrEmpty(TimeSheetToken.TransferSql))
            {
                new TransferAdapter(DbPointer).ExecuteNonQuery(TimeSheetToken.TransferSql);
            }
        }

        /// <summary>
        /// The field list holds USER_ID, EMP_NO and DESC1 to DESC3, then each mapping field in
        /// layout order. isUpdate is false for the first save and true for the one after
        /// SetFormula.
        /// </summary>
        private void SaveHist(IEnumerable<TransferEntity> layout, ref DataTable dtHist, bool isUpdate)
        {
            var fields = "USER_ID,EMP_NO,desc1,desc2,desc3" + layout.Aggregate("", (current, l) => current + "," + l.MappingField);

            new TransferAdapter(DbPointer).SaveTable("BRIRENEX_CACHE", fields, ref dtHist, isUpdate, CredentialToken.LoginId);
        }

        #endregion

        #endregion

        #endregion


        #region Method Invoke

        /// <summary>
        /// Creates the named type from the named assembly, using objsClass as constructor arguments
        /// or the parameterless constructor when it is null. It then calls the public method found
        /// by name with objsMethod. Returns null when the type or method is missing or when the
        /// method itself returns null; exceptions from the constructor or the method are not
        /// caught.
        /// </summary>
        public object InvokeMethod(string sAssemblyName, string sClassFullName, object[] objsClass, string sMethodName, object[] objsMethod)
        {
            Type instanceType = GetInstanceType(sAssemblyName, sClassFullName);
            object obj;
            object rtnObject = null;
            if (instanceType != null)
            {
                if (objsClass == null)
                {
                    obj = Activator.CreateInstance(instanceType);
                }
                else
                {
                    obj = Activator.CreateInstance(instanceType, objsClass);
                }
                if (obj != null)
                {
                    MethodInfo method = instanceType.GetMethod(sMethodName);
                    if (method != null)
                    {
                        rtnObject = method.Invoke(obj, objsMethod);
                    }
                }
            }
            return rtnObject;
        }

        #endregion
    }
}

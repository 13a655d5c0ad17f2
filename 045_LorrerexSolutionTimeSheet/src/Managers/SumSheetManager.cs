/*
 * Builds and maintains the per-employee, per-day summary sheet that rolls up detailed timesheet
 * rows. GetParam turns a QueryItem into a SumSheetParam, using the role layout and optional
 * employee, pay period and pay cycle filters, and the Get overloads pass it to SumSheetHandler.
 * Update and UpdateStatus load an entry's detail rows and its summary row together. SyncStatus
 * derives the summary status from them, and UpdateChanges totals the detail columns into summary
 * row 0 before running ProcessManager and saving. GetEntity overlays manually edited values onto a
 * stored summary entity. CreateSum and CreateSum2 merge summary rows into a detail table for
 * display, sorted by EMP_NO then DATE.
 */
using System;
using System.Collections.Generic;
using System.Data;

using Lorrerex.Misc;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Managers;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.TimeSheet.Entities;
using Lorrerex.Solution.TimeSheet.Handlers;
using Lorrerex.Solution.TimeSheet.Items;
using Lorrerex.Solution.TimeSheet.Params;
using Lorrerex.Solution.TimeSheet.Tokens;

namespace Lorrerex.Solution.TimeSheet.Managers
{
    public class SumSheetManager : BaseManager
    {
        #region Constructors
        public SumSheetManager(CredentialToken credentialToken)
            : base(credentialToken)
        {
        }
        public SumSheetManager(CredentialToken credentialToken, TimeSheetToken timeSheetToken)
            : base(credentialToken, timeSheetToken)
        {
        }
        #endregion Constructors

        /// <summary>
        /// Requested columns start with ID, then every layout field of the "sumsheet" layout for
        /// the caller's role, skipping names that begin with "$", then each non-empty name in the
        /// comma-separated CustomField. Duplicates are not removed.
        /// </summary>
        public SumSheetParam GetParam(QueryItem itm)
        {
            var lh = new LayoutHandler(this.CredentialToken);
            var lyt = lh.Get("BRIRENEX_TRANS_SUM", "", "", "sumsheet", CredentialToken.Role);
            var csfs = new List<string> { "ID" };

            foreach (DataRow drw in lyt.Rows)
            {
                var fld = drw["FIELD_NAME"].ToTrim();

                if (fld.StartsWith("$"))
                {
                    continue;
                }
                csfs.Add(fld);
            }

            // Empty pieces from doubled or trailing commas are skipped, so "A,,B," adds only A and
            // B.
            if (!String.IsNullOrEmpty(itm.CustomField))
            {
                foreach (string fld in itm.CustomField.Split(new[] { ',' }))
                {
                    if (String.IsNullOrEmpty(fld))
                    {
                        continue;
                    }
                    csfs.Add(fld);
                }
            }

            var prm = new SumSheetParam
            {
                Emp = this.GetEmpItem(itm),
                Base = { EmpNo = this.CredentialToken.UserId, Module = "TimeSheet", FlowType = "timesheet" },
                CustomField = { SumSheet = csfs },
                Field = SumSheetParam.Fields.SumSheet,
                Query = {
                    Date = itm.Date, 
                    GreaterEqualDate = itm.StartDate, 
                    LesserEqualDate = itm.EndDate
                }                
            };

            // More than one comma-separated number uses an IN filter ordered by date then
            // employee. A single number uses an equality filter ordered by employee then date.
            // Empty pieces are kept here, so "A,B," puts an empty string into InEmpNo.
            if (!String.IsNullOrEmpty(itm.Employees))
            {
                if (itm.Employees.Split(new[] { ',' }).Length > 1)
                {
                    prm.Query.InEmpNo = new List<String>(itm.Employees.Split(new[] { ',' }));
                    prm.OrderBy = SumSheetParam.OrderBys.Date_EmpNo;
                }
                else { 
                    prm.Query.EmpNo = itm.Employees;
                    prm.OrderBy = SumSheetParam.OrderBys.EmpNo_Date;
                }
            }

            if (!String.IsNullOrEmpty(itm.PayPeriod))
            {
                prm.Query.InPayPeriod = new List<String>(itm.PayPeriod.Split(new[] { ',' }));
            }

            if (!String.IsNullOrEmpty(itm.PayCycle))
            {
                prm.Query.InPayCycle = new List<String>(itm.PayCycle.Split(new[] { ',' }));
            }            

            // The role restriction is always attached as a subquery with alias "E", even when the
            // role code is empty. TimeBreakManager attaches it only for the entry role.
            string roleSql = TimeSheetToken.Role.GetRoleQueryCode(this.CredentialToken.Role, "timesheet");
            prm.Base.SubQuery = new QueryManager(this.CredentialToken).GetExpression(roleSql, "E");

            return prm;
        }

        /// <summary>
        /// Takes one day for one or more comma-separated employee numbers. empNos must not be null
        /// because Contains is called on it. Emp is only set to a blank EmpItem when the list has a
        /// comma.
        /// </summary>
        public DataTable Get(string empNos, DateTime date)
        {            
            var itm = new QueryItem { 
                Employees = empNos, 
                Date = date,                
                Emp = (empNos.Contains(",") ? new EmpItem() : null) 
            };
            return Get(itm);
        }

        /// <summary>
        /// Takes a date range instead of a single day. Status is stored on the QueryItem, but
        /// GetParam does not read it.
        /// </summary>
        public DataTable Get(DateTime startDate, DateTime endDate, string empNos, string status = "")
        {
            var itm = new QueryItem { 
                StartDate = startDate, 
                EndDate = endDate, 
                Employees = empNos, 
                Status = status, 
                Emp =(empNos.Contains(",") ? new EmpItem() : null) 
            };
            return Get(itm);                    
        }

        /// <summary>
        /// Derives the parameter from the QueryItem, then fetches. The overload below skips
        /// derivation for callers that built their own SumSheetParam.
        /// </summary>
        public DataTable Get(QueryItem itm)
        {
            SumSheetParam prm = GetParam(itm);                                  
            var sMan = new SumSheetHandler(this.CredentialToken);
            var dtbl = sMan.Get(prm);            
            return dtbl;
        }
        
        public DataTable Get(SumSheetParam prm)
        {            
            var sMan = new SumSheetHandler(this.CredentialToken);
            var dtbl = sMan.Get(prm);
            return dtbl;
        }

        /// <summary>
        /// Returns the pair used by Update and UpdateStatus. Item1 holds all detail timesheet rows
        /// for the entry's employee and date. Item2 holds that employee's summary row for the same
        /// date, which may have no rows. ent.Date must have a value, or .Value throws.
        /// </summary>
        public Tuple<DataTable, DataTable> Get(TimeSheetEntity ent)
        {
            var prm = new TimeSheetParam
            {
                Query =
                {
                    Date = ent.Date,
                    EmpNo = ent.EmpNo
                }
            };

            var brirenex = new TimeSheetHandler(this.CredentialToken);
            var tbl = brirenex.Get(prm);

            var sum = Get(ent.EmpNo, ent.Date.Value);

            return new Tuple<DataTable, DataTable>(tbl, sum);
        }

        /// <summary>
        /// Loads the stored summary by its id and then applies the first row of adjust, if one is
        /// given.
        /// </summary>
        public SumSheetEntity GetEntity(int? id, DataTable adjust = null)
        {
            var prm = new SumSheetParam { Query = { Id = id } };
            var sMan = new SumSheetHandler(this.CredentialToken);
            var ent = sMan.ToEntity(prm);
            return this.GetEntity(ent, adjust);
        }

        /// <summary>
        /// Reads only row 0 of adjust. "_VAL" amounts are always applied. Every other field,
        /// including "_VAL" a second time, is applied only when DISABLED is "on" or "Y". Columns
        /// with no matching component are skipped because the lookup returns null.
        /// </summary>
        public virtual SumSheetEntity GetEntity(SumSheetEntity ent, DataTable adjust = null)
        {
            if (adjust != null)
            {
                foreach (DataColumn clm in adjust.Columns)
                {
                    if (clm.ColumnName.StartsWith("_VAL"))
                    {
                        ComponentEntity ndm = ent.Value.Items[clm.ColumnName];
                        if (ndm != null)
                        {
                            ndm.Amount = adjust.Rows[0][clm.ColumnName].ToDouble();
                        }
                    }
                }

                // A DISABLED column resets the flag to empty unless its value is "on" or "Y".
                // Without the column, ent.Disabled is left as loaded.
                if (adjust.Columns.Contains("DISABLED"))
                {
                    ent.Disabled = "";
                    if (adjust.Rows[0]["DISABLED"].ToTrim() == "on" || adjust.Rows[0]["DISABLED"].ToTrim() == "Y")
                    {
                        ent.Disabled = "Y";

                        if (adjust.Columns.Contains("ACCUM_HRS"))
                        {
                            ent.AccumHours = adjust.Rows[0]["ACCUM_HRS"].ToDouble();
                        }

                        if (adjust.Columns.Contains("WK_HRS"))
                        {
                            ent.WorkHours = adjust.Rows[0]["WK_HRS"].ToDouble();
                        }

                        if (adjust.Columns.Contains("NM_HRS"))
                        {
                            ent.NormalHours = adjust.Rows[0]["NM_HRS"].ToDouble();
                        }

                        if (adjust.Columns.Contains("LT_HRS"))
                        {
                            ent.Late.Hours = adjust.Rows[0]["LT_HRS"].ToDouble();
                        }

                        if (adjust.Columns.Contains("UT_HRS"))
                        {
                            ent.Undertime.Hours = adjust.Rows[0]["UT_HRS"].ToDouble();
                        }

                        if (adjust.Columns.Contains("PH_DAY"))
                        {
                            ent.PublicHoliday.Day = adjust.Rows[0]["PH_DAY"].ToDouble();
                        }

                        if (adjust.Columns.Contains("PH_HRS"))
                        {
                            ent.PublicHoliday.Hours = adjust.Rows[0]["PH_HRS"].ToDouble();
                        }

                        // Column prefixes pick the component group: "_OT" is overtime hours, "_DR"
                        // is day-rate hours, "_PR" is public-holiday day-rate hours, "_ALW" is
                        // allowance amounts and "_VAL" is value amounts.
                        foreach (DataColumn clm in adjust.Columns)
                        {
                            if (clm.ColumnName.StartsWith("_OT"))
                            {
                                ComponentEntity ndm = ent.Overtime.Items[clm.ColumnName];
                                if (ndm != null)
                                {
                                    ndm.Hour = adjust.Rows[0][clm.ColumnName].ToDouble();
                                    // The overtime amount column name is built by removing "_OT"
                                    // and prefixing "_AMT". For example, "_OT1" pairs with
                                    // "_AMT1". The amount is only set when that column exists.
                                    if (adjust.Columns.Contains("_AMT" + clm.ColumnName.Replace("_OT", "")))
                                    {
                                        ndm.Amount = adjust.Rows[0]["_AMT" + clm.ColumnName.Replace("_OT", "")].ToDouble();
                                    }
                                }
                            }
                            else if (clm.ColumnName.StartsWith("_DR"))
                            {
                                ComponentEntity ndm = ent.DayRate.Items[clm.ColumnName];
                                if (ndm != null)
                                {
                                    ndm.Hour = adjust.Rows[0][clm.ColumnName].ToDouble();
                                }
                            }
                            else if (clm.ColumnName.StartsWith("_PR"))
                            {
                                ComponentEntity ndm = ent.DayRate.PublicHoliday.Items[clm.ColumnName];
                                if (ndm != null)
                                {
                                    ndm.Hour = adjust.Rows[0][clm.ColumnName].ToDouble();
                                }
                            }
                            else if (clm.ColumnName.StartsWith("_ALW"))
                            {
                                ComponentEntity ndm = ent.Allowance.Items[clm.ColumnName];
                                if (ndm != null)
                                {
                                    ndm.Amount = adjust.Rows[0][clm.ColumnName].ToDouble();
                                }
                            }
                            else if (clm.ColumnName.StartsWith("_VAL"))
                            {
                                ComponentEntity ndm = ent.Value.Items[clm.ColumnName];
                                if (ndm != null)
                                {
                                    ndm.Amount = adjust.Rows[0][clm.ColumnName].ToDouble();
                                }
                            }
                        }
                    }
                }
            }
            return ent;
        }

        /// <summary>
        /// Loads the detail and summary tables, updates the summary status, and then recomputes and
        /// saves the totals. SyncStatus must run first, because its AcceptChanges is followed by
        /// the totals written in UpdateChanges.
        /// </summary>
        public Int32 Update(TimeSheetEntity ent)
        {
            var tpl = this.Get(ent);

            var brirenex = tpl.Item1;
            var sum = tpl.Item2;

            this.SyncStatus(ent, brirenex, sum);

            return this.UpdateChanges(ent, brirenex, sum);
        }

        /// <summary>
        /// Only the status is saved here. When the employee has no summary row for the date,
        /// nothing is written and 0 is returned.
        /// </summary>
        public Int32 UpdateStatus(TimeSheetEntity ent)
        {
            var tpl = this.Get(ent);

            var brirenex = tpl.Item1;
            var sum = tpl.Item2;

            if (sum.Rows.Count == 0)
            {
                return 0;
            }

            this.SyncStatus(ent, brirenex, sum);

            var sMan = new SumSheetHandler(this.CredentialToken);
            var dtbl = sMan.ToEntity(sum);

            int rows = sMan.Update(dtbl);

            return rows;
        }

        /// <summary>
        /// Recomputes summary row 0 by summing the detail rows and then inserts or updates it. It
        /// returns 0 without saving when IsSplitShift is false and Type does not begin with "$".
        /// </summary>
        public int UpdateChanges(TimeSheetEntity ent, DataTable timesheet, DataTable sumsheet)
        {            
            if (ent.IsSplitShift == false && !ent.Type.StartsWith("$"))
            {
                return 0;
            }
            string empNo = ent.EmpNo;
            DateTime? date = ent.Date;
            string workGroup = ent.WorkGroup;
            string shift = ent.Calendar.Shift;
            double wkHrs = 0;
            double nmHrs = 0;
            double ltHrs = 0;
            double utHrs = 0;
            double accHur = 0;
            int odds = 0;

            var oTotal = new List<String>();                        
            var oTotalAmt = new List<String>();                        
            var oAmount = new List<String>();
            var oDayRate = new List<String>();
            var oPublicHoliday = new List<String>();
            var oValue = new List<String>(); 

            // Detail columns are grouped by prefix in this order: "_OT", "_ALW", "_DR", "_PR",
            // "_AMT", "_VAL". A name matching several prefixes falls into the first one checked.
            foreach (DataColumn col in timesheet.Columns)
            {
                if (col.ColumnName.StartsWith("_OT"))
                {
                    oTotal.Add(col.ColumnName);
                }
                else if (col.ColumnName.StartsWith("_ALW"))
                {
                    oAmount.Add(col.ColumnName);
                }
                else if (col.ColumnName.StartsWith("_DR"))
                {
                    oDayRate.Add(col.ColumnName);
                }
                else if (col.ColumnName.StartsWith("_PR"))
                {
                    oPublicHoliday.Add(col.ColumnName);
                }
                else if (col.ColumnName.StartsWith("_AMT"))
                {
                    oTotalAmt.Add(col.ColumnName);
                }                
                else if (col.ColumnName.StartsWith("_VAL"))
                {
                    oValue.Add(col.ColumnName);
                }
            }

            //-- overtime
            var ctmps = new Dictionary<String, Double>();
            foreach (String str in oTotal)
            {
                ctmps[str] = 0;
            }

            //-- amount
            var camps = new Dictionary<String, Double>();
            foreach (String str in oTotalAmt)
            {
                camps[str] = 0;
            }

            //-- allowance
            var calws = new Dictionary<String, Double>();  
            foreach (String str in oAmount)
            {
                calws[str] = 0;
            }

            //-- value
            var cvals = new Dictionary<String, Double>();  
            foreach (String str in oValue)
            {
                cvals[str] = 0;
            }

            var cdrs = new Dictionary<String, Double>();
            foreach (String str in oDayRate)
            {
                cdrs[str] = 0;
            }

            var cprs = new Dictionary<String, Double>();
            foreach (String str in oPublicHoliday)
            {
                cprs[str] = 0;
            }

            // Values are summed over all detail rows. For example, WK_HRS of 4 and 3.5 give 7.5.
            // Any row with a non-empty ODD counts as an odd clocking.
            foreach (DataRow dr in timesheet.Rows)
            {                
                wkHrs += dr["WK_HRS"].ToDouble();
                nmHrs += dr["NM_HRS"].ToDouble();
                ltHrs += dr["LT_HRS"].ToDouble();
                utHrs += dr["UT_HRS"].ToDouble();
                accHur += dr["ACCUM_HRS"].ToDouble();

                foreach (String str in oTotal)
                {
                    ctmps[str] += dr[str].ToDouble();
                }

                foreach (String str in oTotalAmt)
                {
                    camps[str] += dr[str].ToDouble();
                }

                foreach (String str in oAmount)
                {                    
                    calws[str] += dr[str].ToDouble();
                }

                foreach (String str in oValue)
                {
                    cvals[str] += dr[str].ToDouble();
                }

                foreach (String str in oDayRate)
                {
                    cdrs[str] += dr[str].ToDouble();
                }

                foreach (String str in oPublicHoliday)
                {
                    cprs[str] += dr[str].ToDouble();
                }

                if (!String.IsNullOrEmpty(dr["ODD"].ToTrim()))
                {
                    odds++;
                }
            }

            // ins is true when a summary row already exists, which leads to Update. Otherwise a
            // new row keyed by EMP_NO and DATE is added here and later saved with Insert.
            bool ins = (sumsheet.Rows.Count > 0);

            if (!ins)
            {
                DataRow ndr = sumsheet.NewRow();
                ndr["EMP_NO"] = empNo;
                ndr["DATE"] = date;                
                sumsheet.Rows.Add(ndr);
            }

            sumsheet.Rows[0]["WORKGROUP"] = workGroup;
            sumsheet.Rows[0]["SHIFT"] = shift;
            sumsheet.Rows[0]["WK_HRS"] = wkHrs;
            sumsheet.Rows[0]["NM_HRS"] = nmHrs;
            sumsheet.Rows[0]["LT_HRS"] = ltHrs;
            sumsheet.Rows[0]["UT_HRS"] = utHrs;
            sumsheet.Rows[0]["ACCUM_HRS"] = accHur;
            // The summary shows the token's odd-clocking remark if at least one detail row had an
            // ODD value, and is empty otherwise.
            sumsheet.Rows[0]["ODD"] = (odds > 0 ? TimeSheetToken.OddClockingRemark : "");
            sumsheet.Rows[0]["PERIOD"] = ent.Week.Period.ToTrim();

            // Grouped totals are copied only into columns the summary table also has. Detail-only
            // columns are dropped.
            foreach (String str in oTotal)
            {
                if (sumsheet.Columns.Contains(str))
                {
                    sumsheet.Rows[0][str] = ctmps[str];
                }
            }

            foreach (String str in oTotalAmt)
            {
                if (sumsheet.Columns.Contains(str))
                {
                    sumsheet.Rows[0][str] = camps[str];
                }
            }

            foreach (String str in oAmount)
            {
                if (sumsheet.Columns.Contains(str))
                {
                    sumsheet.Rows[0][str] = calws[str];
                }
            }

            foreach (String str in oValue)
            {
                if (sumsheet.Columns.Contains(str))
                {
                    sumsheet.Rows[0][str] = cvals[str];
                }
            }

            foreach (String str in oDayRate)
            {
                if (sumsheet.Columns.Contains(str))
                {
                    sumsheet.Rows[0][str] = cdrs[str];
                }
            }

            foreach (String str in oPublicHoliday)
            {
                if (sumsheet.Columns.Contains(str))
                {
                    sumsheet.Rows[0][str] = cprs[str];
                }
            }

            //-- #119 save change disabled sumsheet
            if (sumsheet.Rows[0]["DISABLED"].ToTrim() == "Y")
            {
                sumsheet.RejectChanges();
            }
            else
            {
                sumsheet.AcceptChanges();
            }

            //-- process sumsheet
            var smh = new SumSheetHandler(this.CredentialToken);
            // The table goes through ProcessManager as an entity before saving, and the processed
            // result is what gets written.
            var ess = smh.ToEntity(sumsheet);
            var sps = new ProcessManager(this.CredentialToken, TimeSheetToken).Process(ess);

            //-- save
            if (!ins)
            {
                return smh.Insert(sps);
            }

            return smh.Update(sps);
        }
        
        /// <summary>
        /// Applies the "timesheet" table of ds as manual adjustments to the summary with this id,
        /// then reprocesses and updates it. If ds has no table by that name, the lookup yields null
        /// and no adjustments are made.
        /// </summary>
        public Int32 UpdateChanges(int id, DataSet ds, object obj = null)
        {            
            var ent = this.GetEntity(id, ds.Tables["timesheet"]);                        
            var ops = new ProcessManager(this.CredentialToken, TimeSheetToken).Process(ent);
            return new SumSheetHandler(this.CredentialToken).Update(ops);
        }

        public Int32 Delete(string empNo, DateTime date)
        {
            return new SumSheetHandler(this.CredentialToken).Delete(empNo, date);
        }

        /// <summary>
        /// Status rule: if every detail row starts with "Approved", the status is "Approved".
        /// Otherwise it is "Rejected" if any row starts with "Rejected", and empty if not. For
        /// example, 2 approved and 1 rejected give "Rejected". With zero detail rows, 0 equals 0,
        /// so the result is "Approved".
        /// </summary>
        public void SyncStatus(TimeSheetEntity ent, DataTable timesheet, DataTable sumsheet)
        {
            int totApp = 0;
            int totRej = 0;

            foreach (DataRow dr in timesheet.Rows)                
            {
                if (dr["STATUS"].ToTrim().StartsWith("Approved"))
                {
                    totApp++;
                }
                else if (dr["STATUS"].ToTrim().StartsWith("Rejected"))
                {
                    totRej++;
                }
            }

            // Counting happens first, but nothing is written when there is no summary row.
            if (sumsheet.Rows.Count <= 0)
            {
                return;
            }

            sumsheet.Rows[0]["STATUS"] = string.Empty;

            if(timesheet.Rows.Count==totApp)
            {
                sumsheet.Rows[0]["STATUS"] = "Approved";
            }
            else if(totRej>0)
            {
                sumsheet.Rows[0]["STATUS"] = "Rejected";
            }

            sumsheet.AcceptChanges();                              
        }

        /// <summary>
        /// Appends one row per summary record, flagged SUM = "1" and filled from same-named
        /// columns. It is added only when the detail table already has a row with the same EMP_NO
        /// and DATE.
        /// </summary>
        public void CreateSum(DataTable timesheet, DataTable sumsheet)
        {
            if (sumsheet.Rows.Count > 0)
            {
                foreach (DataRow dtl in sumsheet.Rows)
                {
                    DataRow ndr = timesheet.NewRow();
                    ndr["SUM"] = "1";
                    foreach (DataColumn col in sumsheet.Columns)
                    {
                        if (timesheet.Columns.Contains(col.ColumnName))
                        {
                            ndr[col.ColumnName] = dtl[col.ColumnName];
                        }
                    }
                    // Single quotes in EMP_NO are doubled so the number stays a valid string
                    // literal in the Select filter. The date is matched as yyyy-MM-dd.
                    var brirenex = timesheet.Select(string.Format("EMP_NO='{0}' AND DATE='{1}'", dtl["EMP_NO"].ToTrim().Replace("'", "''"), dtl["DATE"].ToDateTime().ToString("yyyy-MM-dd")));
                    if (brirenex.Length > 0)       //-- #673
                    {
                        timesheet.Rows.Add(ndr);
                    }
                }
                // Sorting by EMP_NO then DATE places each summary row next to that day's detail
                // rows. The sorted copy is imported back into the cleared table so that callers
                // keep the same DataTable instance.
                var sorting = new DataView(timesheet) { Sort = "EMP_NO, DATE" };                
                var dcpy = sorting.ToTable();
                timesheet.Clear();
                for (int idx = 0; idx < dcpy.Rows.Count; idx++)
                {
                    timesheet.ImportRow(dcpy.Rows[idx]);
                }
                timesheet.AcceptChanges();
            }                        
        }

        /// <summary>
        /// Like CreateSum, but each matched day's detail rows are removed and replaced by the
        /// single summary row. WDAY and TIMEIN are taken from the first match and TIMEOUT from the
        /// last. For example, with two matches 08:00–12:00 and 13:00–17:00, the summary row shows
        /// 08:00–17:00.
        /// </summary>
        public void CreateSum2(DataTable timesheet, DataTable sumsheet)
        {
            if (sumsheet.Rows.Count > 0)
            {
                foreach (DataRow dtl in sumsheet.Rows)
                {
                    DataRow ndr = timesheet.NewRow();
                    ndr["SUM"] = "1";
                    foreach (DataColumn col in sumsheet.Columns)
                    {
                        if (timesheet.Columns.Contains(col.ColumnName))
                        {
                            ndr[col.ColumnName] = dtl[col.ColumnName];
                        }
                    }
                    var brirenex = timesheet.Select(string.Format("EMP_NO='{0}' AND DATE='{1}'", dtl["EMP_NO"].ToTrim().Replace("'", "''"), dtl["DATE"].ToDateTime().ToString("yyyy-MM-dd")));
                    if (brirenex.Length > 0)       //-- #673
                    {
                        ndr["WDAY"] = brirenex[0]["WDAY"].ToTrim();
                        // A time is only copied when the detail value converts to a non-null time,
                        // so an empty clock-in leaves the summary's copied value in place.
                        if (brirenex[0]["TIMEIN"].ToTimeNull() != null)
                        {
                            ndr["TIMEIN"] = brirenex[0]["TIMEIN"].ToTime();
                        }
                        if (brirenex[brirenex.Length - 1]["TIMEOUT"].ToTimeNull() != null)
                        {
                            ndr["TIMEOUT"] = brirenex[brirenex.Length - 1]["TIMEOUT"].ToTime();
                        }
                        
                        // Matched rows are removed before the summary row is added, so Select for
                        // a later summary row never finds this replacement.
                        foreach (DataRow drw in brirenex)
                        {
                            timesheet.Rows.Remove(drw);
                        }
                        
                        timesheet.Rows.Add(ndr);
                    }
                }
                var sorting = new DataView(timesheet) { Sort = "EMP_NO, DATE" };
                var dcpy = sorting.ToTable();
                timesheet.Clear();
                for (int idx = 0; idx < dcpy.Rows.Count; idx++)
                {
                    timesheet.ImportRow(dcpy.Rows[idx]);
                }
                timesheet.AcceptChanges();
            }
        }
    }
}

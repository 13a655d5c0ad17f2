/*
 * Reads, writes and reshapes job sheet rows for the time sheet module, mostly through a
 * JobSheetAdapter built on the handler's DbPointer. Reads go through Get, which switches to a
 * role-filtered query when the parameter names an employee; GetEntity and GetEntities turn the
 * resulting DataTable into JobSheetEntity objects, folding overtime, day-rate and allowance
 * columns into item collections. Load fills the shared Table and stamps each row with composite
 * keys so that Find can locate a row by employee, date and time. Merge copies job sheet columns
 * and codes onto linked time sheet rows and flags hour totals that disagree.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Interfaces;
using Lorrerex.Solution.TimeSheet.Entities;
using Lorrerex.Solution.TimeSheet.Params;
using Lorrerex.Solution.TimeSheet.Adapters;
using Lorrerex.Solution.TimeSheet.Interfaces;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Misc;
using Lorrerex.Shared.Items;
using BaseEntity = Lorrerex.Solution.TimeSheet.Entities.BaseEntity;

namespace Lorrerex.Solution.TimeSheet.Handlers
{
    public class JobSheetHandler : BaseHandler, IJobSheetHandler
    {
        public JobSheetHandler(CredentialToken credentialToken)
            : base(credentialToken) { }

        public JobSheetEntity GetEntity(JobSheetParam param)
        {
            DataTable dt = this.Get(param);
            return this.ToEntity(dt);
        }

        public IEnumerable<JobSheetEntity> GetEntities(JobSheetParam param)
        {
            DataTable dt = this.Get(param);
            return this.ToEntities(dt);
        }

        public DataTable Get(JobSheetParam param)
        {
            // Only a parameter with Emp set goes through the role check; any other parameter runs
            // the plain Open query with no role restriction applied here.
            if (param.Emp != null) return GetByRole(param);
            var dt = new JobSheetAdapter(DbPointer).Open(param);
            return dt;
        }

        public DataTable GetByRole(JobSheetParam param)
        {
            var adapter = new JobSheetAdapter(DbPointer);
            DataTable dt = null;
            // Order matters: a role accepted by TimeSheetToken.Role.IsValidRole takes OpenByRole
            // even if it is also 'sup' or 'emp'.
            if (TimeSheetToken.Role.IsValidRole(CredentialToken.Role))
                dt = adapter.OpenByRole(param);
            else if (CredentialToken.Role == "sup")
                dt = adapter.OpenBySup(param);
            else if (CredentialToken.Role == "emp")
                dt = adapter.OpenByEmp(param);

            // Stays null when the credential role is neither a valid timesheet role nor 'sup' nor
            // 'emp'.
            return dt;
        }

        public int Insert(JobSheetEntity jobsheet)
        {
            int result = new JobSheetAdapter(this.DbPointer).Insert(jobsheet);
            
            return result;
        }

        public int Update(JobSheetEntity jobsheet, object obj = null)
        {
            int result = new JobSheetAdapter(this.DbPointer).Update(jobsheet);
            
            return result;
        }

        public int Delete(JobSheetEntity jobsheet, bool audit = false)
        {
            // Audit data is prepared on the entity before the adapter deletes it, and the same
            // audit flag is passed on to the adapter.
            if (audit) PrepareRecordAudit(jobsheet);
            int result = new JobSheetAdapter(this.DbPointer).Delete((BaseEntity)jobsheet, audit);

            
            return result;
        }

        public bool Find(String empNo, DateTime date, TimeSpan? time)
        {
            // Reset first so a miss leaves the cursor at -1 rather than on a row from an earlier
            // search.
            this.CurrentRowIndex = -1;
            // Builds the same employee_date_time string that SetKey writes into KEY, so a lookup
            // matches the unshifted key of the first row at that moment; rows moved forward by
            // SetKey are reached only through their shifted time.
            var key = string.Format("{0}_{1:yyyyMMdd}_{2:hhmmssfff}", empNo, date, time);
            // Rows.Find needs the primary key that SetKey puts on KEY; a table keyed by SetKey2
            // has no primary key.
            DataRow dr = this.Table.Rows.Find(key);
            if (dr != null) this.CurrentRowIndex = Table.Rows.IndexOf(dr);
            return (this.CurrentRowIndex > -1);
        }

        public void Load(DateTime startDate, DateTime endDate, String fromEmpNo, String toEmpNo)
        {
            // Sorted by employee, date, period, time and id because SetKey detects duplicate times
            // only between neighbouring rows.
            JobSheetParam param = new JobSheetParam()
            {
                Query = { 
                    GreaterEqualDate = startDate, 
                    LesserEqualDate = endDate,
                    FromEmpNo = fromEmpNo,
                    ToEmpNo = toEmpNo
                },
                OrderBy = JobSheetParam.OrderBys.EmpNo_Date_Period_Time_Id
            };
            this.Table = this.Get(param);
            SetKey(this.Table);
        }

        public void Load(DateTime startDate, DateTime endDate, string empNos = "")
        {
            JobSheetParam param = new JobSheetParam()
            {
                Query = { 
                    GreaterEqualDate = startDate, 
                    LesserEqualDate = endDate
                },
                OrderBy = JobSheetParam.OrderBys.EmpNo_Date_Period_Time_Id
            };
            // An empty string applies no employee filter; a comma-separated list such as 'E1,E2'
            // becomes an IN list, and a single value becomes an exact match.
            if (!string.IsNullOrEmpty(empNos))
            {
                if (empNos.Contains(","))
                {
                    param.Query.InEmpNo = empNos.Split(',').ToList();
                }
                else
                {
                    param.Query.EmpNo = empNos;
                }
            }
            this.Table = this.Get(param);

            // When both in and out indicators are configured, rows are keyed by KEY_IN and KEY_OUT
            // instead of the single KEY primary key.
            if (!string.IsNullOrEmpty(TimeSheetToken.InIndicator) && !string.IsNullOrEmpty(TimeSheetToken.OutIndicator))
            {
                SetKey2(this.Table);
            }
            else
            {
                SetKey(this.Table);
            }
        }

        public void Merge(DataTable timesheet, string empNos, DateTime startDate, DateTime endDate)
        {
            // An empty time sheet has nothing to merge into, so the job sheet query is skipped.
            if (timesheet.Rows.Count == 0) return;
            // empNos is always split, so a single employee becomes a one-element IN list.
            var jobsheetParam = new JobSheetParam() 
            { 
                Query = { InEmpNo = empNos.Split(',').ToList(), 
                    GreaterEqualDate = startDate, 
                    LesserEqualDate = endDate 
                }, 
                OrderBy = JobSheetParam.OrderBys.EmpNo_Date_Period_Id 
            };
            var jobsheets = this.Get(jobsheetParam);
            // Codes are swapped for their descriptions before merging, so copied JOB_NO and
            // similar values show description text when that display is enabled.
            jobsheets = BindDescription(jobsheets, "CODE", "DESC");
            Merge(timesheet, jobsheets);
        }

        public void Merge(DataTable timesheets, DataTable jobsheets)
        {
            // Job sheet columns missing from the time sheet are added with the same type; ID is
            // skipped because the time sheet keeps its own ID, which LINK_ID refers to.
            foreach (DataColumn column in jobsheets.Columns)
            {
                if (column.ColumnName.ToUpper() == "ID") continue;
                if (timesheets.Columns.Contains(column.ColumnName)) continue;
                var data = timesheets.Columns.Add(column.ColumnName, column.DataType);
            }

            foreach (DataRow timesheet in timesheets.Rows)
            {
                var empNo = timesheet["EMP_NO"].ToTrim();
                var date = timesheet["DATE"].ToDateTime();

                // Job sheet rows belong to a time sheet row through LINK_ID equal to its ID; a
                // time sheet row with no linked rows is left unchanged.
                var filter = string.Format("LINK_ID={0}", timesheet["ID"].ToInt());
                var drs = jobsheets.Select(filter);

                if (drs.Any())
                {
                    int RecordCount = drs.Length;
                    string prefix = string.Empty;

                    foreach (DataColumn timesheetColumn in timesheets.Columns)
                    {
                        var col = timesheetColumn.ColumnName;
                        // Each hour column is compared with the sum over all linked job sheet
                        // rows, both rounded to two decimals; 8 hours against job rows of 3 and
                        // 4.5 (sum 7.5) sets prefix to '!' and stops the check at that first
                        // mismatch.
                        if (col.ToUpper() == "WK_HRS" || col.ToUpper() == "NM_HRS" || col.ToUpper().StartsWith("_OT"))
                        {
                            if (Math.Round(timesheet[col].ToDouble(), 2) != Math.Round(drs.Sum(dr => dr[col].ToDouble()), 2))
                            {
                                prefix = "!";
                                break;
                            }
                        }
                    }

                    foreach (DataColumn timesheetColumn in timesheets.Columns)
                    {
                        var col = timesheetColumn.ColumnName;
                        // Only string columns can hold the joined text and the '!' prefix.
                        if (timesheets.Columns[col].DataType != typeof(string)) continue;
                        if (col.ToUpper() == "JOB_NO" 
                            || col.ToUpper() == "ACTIVITY_NO"
                            || col.ToUpper() == "OLD_JOB_NO"
                            || col.ToUpper() == "OLD_ACTIVITY_NO"
                            || col.ToUpper() == "SERIAL_NO"
                            || col.ToUpper() == "CLIENT_NO"
                            || col.ToUpper() == "REF_NO"
                            || col.ToUpper() == "TASK_NO")
                        {
                            // With JobNoDisplay set, every linked value is listed, e.g. '!J1,J2';
                            // otherwise more than one link shows '...' and a single link shows its
                            // own value.
                            if (!String.IsNullOrEmpty(TimeSheetToken.JobNoDisplay))
                            {
                                timesheet[col] = prefix + string.Join(",", drs.ToList().Select(c => c.Field<string>(col).ToTrim()).ToList());
                            }
                            else
                            {
                                timesheet[col] = prefix + (RecordCount > 1 ? "..." : drs[0][col].ToTrim());
                            }
                        }
                    }
                }
            }
        }

        public void SetKey(DataTable table)
        {
            if (table == null) return;
            
            // KEY defaults to empty and SORT_NO to 0; the loop below writes only KEY.
            table.Columns.Add(new DataColumn("KEY", typeof(String)) { DefaultValue = "" });
            table.Columns.Add(new DataColumn("SORT_NO", typeof(int)) { DefaultValue = 0 });

            // Previous-row state: each row is compared only with the row just before it, which is
            // why both Load overloads sort by employee, date and time.
            DateTime? lastDate = DateTime.MinValue;
            TimeSpan? lastTime = TimeSpan.MinValue;
            string lastEmpNo = string.Empty;
            int sortNo = 1;
            var usedKeys = new HashSet<string>();
            
            for (int i = 0; i < table.Rows.Count; i++)
            {
                var dr = table.Rows[i];

                dr["KEY"] = string.Format("{0}_{1:yyyyMMdd}_{2:hhmmssfff}", dr["EMP_NO"].ToTrim(), dr["DATE"].ToDate(), dr["TIME"].ToTime());
                // Three rows for one employee at 08:00 on the same day get times 080000000,
                // 080001000 and 080002000: the first takes the else branch and sets sortNo to 2,
                // the second adds 1 second, the third adds 2.
                if (lastEmpNo == dr["EMP_NO"].ToTrim() && lastDate == dr["DATE"].ToDate() && lastTime == dr["TIME"].ToTime())
                {
                    dr["KEY"] = string.Format("{0}_{1:yyyyMMdd}_{2:hhmmssfff}", dr["EMP_NO"].ToTrim(), dr["DATE"].ToDate(), dr["TIME"].ToTime().Add(new TimeSpan(0, 0, 0, sortNo - 1)));
                    sortNo++;
                }
                else
                {
                    sortNo = 2;
                }
                // A key already taken by an earlier moved row moves forward one second at a time
                // until it is free.
                for (int s = 1; !usedKeys.Add(dr["KEY"].ToString()); s++)
                    dr["KEY"] = string.Format("{0}_{1:yyyyMMdd}_{2:hhmmssfff}", dr["EMP_NO"].ToTrim(), dr["DATE"].ToDate(), dr["TIME"].ToTime().Add(new TimeSpan(0, 0, 0, s)));
                // lastTime keeps the row's own TIME, not the shifted key time. The retry above
                // also counts from the row's own TIME: a row at 08:00:01 after the run of three
                // finds 080001000 taken, then 080002000 taken, and settles on 080003000.
                lastDate = dr["DATE"].ToDate();
                lastTime = dr["TIME"].ToTime();
                lastEmpNo = dr["EMP_NO"].ToTrim();
            }
            // Accepting changes makes the new key values the rows' original values so they are not
            // reported as edits; usedKeys ensures KEY holds no duplicates when it becomes the
            // primary key.
            table.AcceptChanges();
            table.PrimaryKey = new DataColumn[] { table.Columns["KEY"] };
        }

        public void SetKey2(DataTable table)
        {
            if (table == null) return;
            
            // Keys come from TIMEIN and TIMEOUT separately, with no duplicate shifting and no
            // primary key.
            table.Columns.Add(new DataColumn("KEY_IN", typeof(String)) { DefaultValue = "" });
            table.Columns.Add(new DataColumn("KEY_OUT", typeof(String)) { DefaultValue = "" });
            table.Columns.Add(new DataColumn("SORT_NO", typeof(int)) { DefaultValue = 0 });

            foreach (DataRow dr in table.Rows)
            {
                dr["KEY_IN"] = string.Format("{0}_{1:yyyyMMdd}_{2:hhmmssfff}", dr["EMP_NO"].ToTrim(), dr["DATE"].ToDate(), dr["TIMEIN"].ToTime());
                dr["KEY_OUT"] = string.Format("{0}_{1:yyyyMMdd}_{2:hhmmssfff}", dr["EMP_NO"].ToTrim(), dr["DATE"].ToDate(), dr["TIMEOUT"].ToTime());
            }
            table.AcceptChanges();
        }

        public JobSheetEntity ToEntity(DataTable jobsheet)
        {
            // An empty table has no element 0, so ElementAt throws instead of returning null.
            return this.ToEntities<JobSheetEntity>(jobsheet).ElementAt(0);
        }

        public IEnumerable<JobSheetEntity> ToEntities(DataTable jobsheet)
        {
            return this.ToEntities<JobSheetEntity>(jobsheet);
        }

        public IEnumerable<T> ToEntities<T>(DataTable jobsheet)
        {
            List<T> result = new List<T>();
            // A cloned schema table is reused so that ToClass converts one row at a time; it is
            // cleared before each import.
            var row = jobsheet.Clone();
            foreach (DataRow dr in jobsheet.Rows)
            {
                row.Clear();
                row.ImportRow(dr);

                // d is dynamic, so the Overtime, DayRate, Allowance, Fields, Time and TimeIn
                // members used below are resolved at run time against T.
                dynamic d = row.ToClass<T>(false, true, false);
                foreach (DataColumn column in row.Columns)
                {
                    // Routing by prefix: _OT goes to overtime, _DR to day rate and _PR to day-rate
                    // public holiday, each as hours, and _ALW goes to allowance as an amount. Each
                    // also gets a tracked Fields entry if none exists, described by the name
                    // without underscores, so '_OT1' becomes 'OT1'.
                    if (column.ColumnName.StartsWith("_OT"))
                    {
                        d.Overtime.Items.Add(column.ColumnName, new ComponentEntity()
                        {
                            Hour = dr[column.ColumnName].ToDouble()
                        });
                        if (!d.Fields.ContainsKey(column.ColumnName))
                        {
                            d.Fields[column.ColumnName] = new FieldItem()
                            {
                                Description = column.ColumnName.Replace("_", ""),
                                Value = dr[column.ColumnName].ToDouble(),
                                TrackChanges = true
                            };
                        }
                    }
                    else if (column.ColumnName.StartsWith("_DR"))
                    {
                        d.DayRate.Items.Add(column.ColumnName, new ComponentEntity()
                        {
                            Hour = dr[column.ColumnName].ToDouble()
                        });
                        if (!d.Fields.ContainsKey(column.ColumnName))
                        {
                            d.Fields[column.ColumnName] = new FieldItem()
                            {
                                Description = column.ColumnName.Replace("_", ""),
                                Value = dr[column.ColumnName].ToDouble(),
                                TrackChanges = true
                            };
                        }
                    }
                    else if (column.ColumnName.StartsWith("_PR"))
                    {
                        d.DayRate.PublicHoliday.Items.Add(column.ColumnName, new ComponentEntity()
                        {
                            Hour = dr[column.ColumnName].ToDouble()
                        });
                        if (!d.Fields.ContainsKey(column.ColumnName))
                        {
                            d.Fields[column.ColumnName] = new FieldItem()
                            {
                                Description = column.ColumnName.Replace("_", ""),
                                Value = dr[column.ColumnName].ToDouble(),
                                TrackChanges = true
                            };
                        }
                    }
                    else if (column.ColumnName.StartsWith("_ALW"))
                    {
                        d.Allowance.Items.Add(column.ColumnName, new ComponentEntity()
                        {
                            Amount = dr[column.ColumnName].ToDouble()
                        });
                        if (!d.Fields.ContainsKey(column.ColumnName))
                        {
                            d.Fields[column.ColumnName] = new FieldItem()
                            {
                                Description = column.ColumnName.Replace("_", ""),
                                Value = dr[column.ColumnName].ToDouble(),
                                TrackChanges = true
                            };
                        }
                    }
                }
                // An entity with no Time takes TimeIn, so the in/out layout still carries a time.
                if (d.Time == null)
                {
                    d.Time = d.TimeIn;
                }
                result.Add(d);
            }
            return result.AsEnumerable();
        }

        public DataTable BindDescription(DataTable dt, string source, string destination)
        {
            // Descriptions are looked up only when the table has rows and at least one of the job,
            // activity or task description flags is '1'; otherwise dt comes back unchanged.
            if (dt.Rows.Count > 0)
            {
                if (TimeSheetToken.JobNoDesc == "1" || TimeSheetToken.ActivityNoDesc == "1" || TimeSheetToken.TaskNoDesc == "1")
                {
                    var cateories = new List<string>();
                    if (TimeSheetToken.JobNoDesc == "1") cateories.Add(TimeSheetToken.JobNoKey);
                    if (TimeSheetToken.ActivityNoDesc == "1") cateories.Add(TimeSheetToken.ActivityNoKey);
                    if (TimeSheetToken.TaskNoDesc == "1") cateories.Add(TimeSheetToken.TaskNoKey);
                    var codeParam = new Lorrerex.Solution.TimeSheet.Params.CodeParam() { Field = Lorrerex.Solution.Shared.Params.CodeParam.Fields.Description, Query = { 
                    InCategory = cateories } };
                    // All enabled categories are fetched in one query, then matched for each row
                    // by CATEGORY and by the source column.
                    var code = new CodeHandler(this.CredentialToken).Get(codeParam);
                    if (code != null && code.Rows.Count > 0)
                    {
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            if (TimeSheetToken.JobNoDesc == "1")
                            {
                                var jobNo = dt.Rows[i]["JOB_NO"].ToTrim();
                                // The code in JOB_NO is replaced by the destination value of the
                                // entry whose source equals it (CODE to DESC when called from
                                // Merge); a code with no entry is overwritten with the
                                // FirstOrDefault default rather than kept.
                                dt.Rows[i]["JOB_NO"] = code.AsEnumerable().Where(c => c.Field<string>("CATEGORY").ToTrim() == TimeSheetToken.JobNoKey && c.Field<string>(source).ToTrim() == jobNo).Select(c => c.Field<string>(destination).ToTrim()).FirstOrDefault();
                            }
                            if (TimeSheetToken.ActivityNoDesc == "1")
                            {
                                var activityNo = dt.Rows[i]["ACTIVITY_NO"].ToTrim();
                                dt.Rows[i]["ACTIVITY_NO"] = code.AsEnumerable().Where(c => c.Field<string>("CATEGORY").ToTrim() == TimeSheetToken.ActivityNoKey && c.Field<string>(source).ToTrim() == activityNo).Select(c => c.Field<string>(destination).ToTrim()).FirstOrDefault();
                            }
                            if (TimeSheetToken.TaskNoDesc == "1")
                            {
                                var taskNo = dt.Rows[i]["TASK_NO"].ToTrim();
                                dt.Rows[i]["TASK_NO"] = code.AsEnumerable().Where(c => c.Field<string>("CATEGORY").ToTrim() == TimeSheetToken.TaskNoKey && c.Field<string>(source).ToTrim() == taskNo).Select(c => c.Field<string>(destination).ToTrim()).FirstOrDefault();
                            }
                        }
                    }
                }
            }
            return dt;
        }

        public bool Clean(String empNo, DateTime date)
        {
            // This overload passes a null query; the overload below passes the caller's query to
            // the same adapter Clear.
            var result = new JobSheetAdapter(DbPointer).Clear(empNo, date, null);
            
            return result;
        }

        public bool Clean(String empNo, DateTime date, String query)
        {
            var result = new JobSheetAdapter(DbPointer).Clear(empNo, date, query);
            
            return result;
        }

        public bool Clear(string queryString, string mapName)
        {
            // These base columns are always cleared; each field listed by the named export mapping
            // is added once, skipping any already present.
            var columns = new List<string>() { "WK_HRS", "NM_HRS", "_OT1", "_OT2", "_OT3", "_ALW1" };
            if (!string.IsNullOrEmpty(mapName))
            {
                var exportMappingHandler = new ExportMappingHandler(CredentialToken);
                var exportMappingParam = new ExportMappingParam();
                exportMappingParam.Query.Name = mapName;
                var item = exportMappingHandler.Get(exportMappingParam);
                if (item != null && item.Rows.Count > 0)
                {
                    foreach (DataRow row in item.Rows)
                    {
                        var field = row["FIELD"].ToString().Trim();
                        if (!columns.Contains(field))
                            columns.Add(field);
                    }
                }
            }
            // A null or empty mapName clears only the base columns.
            var result = new JobSheetAdapter(DbPointer).Clear(queryString, columns);
            return result;
        }
    }
}

/*
 * Manages job sheet rows, which split one timesheet record's times and hours across job, activity
 * and task codes and point back to that record through LINK_ID. For reads, GetParam builds a
 * JobSheetParam from a layout-driven column list, a date range clipped by an optional cut-off,
 * employee filters and a role subquery. Get runs that query and can replace code columns with
 * their descriptions. Writes come as DataSet bulk calls, two Save variants and Update(int, ...),
 * which mirrors a timesheet row onto its job sheet. AverageHours spreads a timesheet's totals
 * evenly over linked rows, with the last row taking the rounding remainder.
 */
namespace Lorrerex.Solution.TimeSheet.Managers
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;

    using Lorrerex.Misc;
    using Lorrerex.Misc.Attributes;
    using Lorrerex.Shared.Handlers;
    using Lorrerex.Shared.Interfaces;
    using Lorrerex.Solution.Shared.Handlers;
    using Lorrerex.Solution.Shared.Items;
    using Lorrerex.Solution.Shared.Managers;
    using Lorrerex.Solution.TimeSheet.Entities;
    using Lorrerex.Solution.TimeSheet.Handlers;
    using Lorrerex.Solution.TimeSheet.Interfaces;
    using Lorrerex.Solution.TimeSheet.Items;
    using Lorrerex.Solution.TimeSheet.Params;
    using Lorrerex.Solution.TimeSheet.Tokens;

    using JobSheetEntity = Lorrerex.Solution.TimeSheet.Entities.JobSheetEntity;

    /// <summary>
    /// Each public and private operation builds its own JobSheetHandler (or other handler) from the
    /// CredentialToken, so no handler state is kept between calls. Settings such as the description
    /// flags, cut-off day and default code columns are read from TimeSheetToken at call time.
    /// </summary>
    [Handler("JobSheetManager")]
    public class JobSheetManager : BaseManager, IJobSheetManager
    {
        /// <summary>
        /// Used by Get to build a second manager for GetParam, so that instance is given only the
        /// credential token.
        /// </summary>
        public JobSheetManager(Shared.Tokens.CredentialToken credentialToken)
            : base(credentialToken)
        {
        }

        public JobSheetManager(Shared.Tokens.CredentialToken credentialToken, TimeSheetToken timeSheetToken)
            : base(credentialToken, timeSheetToken)
        {
        }

        /// <summary>
        /// With no linkId, filters by date range and employees through GetParam. With a linkId,
        /// returns just the job sheets of that one timesheet record, ignoring the dates and empNos.
        /// empNos must not be null on the first path, because Contains is called on it before
        /// anything else.
        /// </summary>
        public DataTable Get(DateTime? startDate, DateTime? endDate, string empNos, int? linkId = null)
        {
            JobSheetParam param;
            if (!linkId.HasValue)
            {
                // A lone "," means no employee filter, so Employees becomes null. Any value
                // containing a comma, such as "E1,E2", gets an empty EmpItem, and GetParam later
                // turns it into an IN list.
                var itm = new QueryItem
                {
                    Emp = empNos.Contains(",") ? new Shared.Items.EmpItem() : null,
                    Employees = empNos == "," ? null : empNos,
                    StartDate = startDate,
                    EndDate = endDate
                };
                var manager = new JobSheetManager(this.CredentialToken);
                param = manager.GetParam(itm);
            }
            else
            {
                // Only the link id and the base user, module and flow are set here, so no role
                // subquery or layout column list is applied on this path.
                param = new JobSheetParam
                        {
                            Emp = new Shared.Items.EmpItem(),
                            Base = { EmpNo = this.CredentialToken.UserId, Module = "TimeSheet", FlowType = "timesheet" },
                            Query = { LinkId = linkId }
                        };
            }

            // The same code manager serves all three lookups below. Each lookup is a linear scan
            // of the code table per job sheet row, so the cost grows with rows times codes.
            var dt = new JobSheetHandler(this.CredentialToken).Get(param);
            var codeManager = new CodeManager(this.CredentialToken);

            // A flag value of exactly "1" turns the swap on. After the swap, JOB_NO holds display
            // text, not a code, so the returned table should not be saved back as it is.
            if (TimeSheetToken.JobNoDesc == "1")
            {
                var dataTable = codeManager.Get(TimeSheetToken.JobNoKey, null);

                foreach (DataRow dr in dt.Rows)
                {
                    // Both sides are trimmed, so a stored "J01 " matches CODE "J01". When no code
                    // matches, the original value stays in the cell.
                    var dataRow = dataTable.AsEnumerable().Where(x => x.Field<string>("CODE").ToTrim() == dr["JOB_NO"].ToTrim()).FirstOrDefault();
                    if (dataRow != null)
                    {
                        dr["JOB_NO"] = dataRow["DESC"];
                    }
                }
            }

            // Same swap as for JOB_NO, driven by its own flag and code key, and applied to
            // ACTIVITY_NO.
            if (TimeSheetToken.ActivityNoDesc == "1")
            {
                var dataTable = codeManager.Get(TimeSheetToken.ActivityNoKey, null);
                foreach (DataRow dr in dt.Rows)
                {
                    var dataRow = dataTable.AsEnumerable().Where(x => x.Field<string>("CODE").ToTrim() == dr["ACTIVITY_NO"].ToTrim()).FirstOrDefault();
                    if (dataRow != null)
                    {
                        dr["ACTIVITY_NO"] = dataRow["DESC"];
                    }
                }
            }

            // Same swap again for TASK_NO. The three blocks are independent, so any mix of flags
            // works.
            if (TimeSheetToken.TaskNoDesc == "1")
            {
                var dataTable = codeManager.Get(TimeSheetToken.TaskNoKey, null);

                foreach (DataRow dr in dt.Rows)
                {
                    var dataRow = dataTable.AsEnumerable().Where(x => x.Field<string>("CODE").ToTrim() == dr["TASK_NO"].ToTrim()).FirstOrDefault();
                    if (dataRow != null)
                    {
                        dr["TASK_NO"] = dataRow["DESC"];
                    }
                }
            }

            return dt;
        }

        /// <summary>
        /// Builds the filtered query for Get. The selected columns come from the "jobsheet" layout
        /// for the caller's role. The end date may be pulled in by the cut-off setting. The role's
        /// subquery limits which employees the caller may see.
        /// </summary>
        public JobSheetParam GetParam(QueryItem itm)
        {
            var layDt = new LayoutHandler(this.CredentialToken).Get("BRIRENEX_TRANS_JOB", string.Empty, string.Empty, "jobsheet", this.CredentialToken.Role);
            // ID is always selected, whatever the layout holds, so every returned row can be
            // matched back to its record.
            var flds = new List<string>
            {
                "ID"
            };
            foreach (var row in layDt.Rows)
            {
                var fld = ((DataRow)row)["FIELD_NAME"].ToTrim();
                // Layout fields whose name starts with "$" are left out of the column list.
                if (!fld.StartsWith("$"))
                {
                    flds.Add(fld);
                }
            }

            // Only the start date is set here; the upper bound depends on the cut-off branch
            // below.
            var param = new JobSheetParam
            {
                Emp = this.GetEmpItem(itm),
                Base = { EmpNo = this.CredentialToken.UserId, Module = "TimeSheet", FlowType = "timesheet" },
                Column = { CustomField = string.Join(",", flds) },
                Field = JobSheetParam.Fields.Custom,
                Query = { GreaterEqualDate = itm.StartDate }
            };
            if (!string.IsNullOrEmpty(TimeSheetToken.CutOffDay))
            {
                var day = TimeSheetToken.CutOffDay.Trim();
                var cutOffDate = DateTime.Now.AddDays(Convert.ToDouble(day));
                // Takes the earlier of EndDate and the cut-off. With CutOffDay "-3" and an EndDate
                // a week ahead, the bound becomes three days ago at the current time of day. A
                // null EndDate makes the comparison false, so the bound stays null.
                param.Query.LesserEqualDate = (itm.EndDate > cutOffDate) ? cutOffDate : itm.EndDate;
            }
            else
            {
                param.Query.LesserEqualDate = itm.EndDate;
            }

            if (!string.IsNullOrEmpty(itm.Employees))
            {
                // The split counts entries, not commas with text. "E1,E2" gives an IN list of two,
                // and so does "E1," with an empty second entry. A single value uses an exact match
                // and sorts employee-first instead of date-first.
                if (itm.Employees.Split(',').Length > 1)
                {
                    param.Query.InEmpNo = new List<string>(itm.Employees.Split(','));
                    param.OrderBy = JobSheetParam.OrderBys.Date_Period_EmpNo_Id;
                }
                else
                {
                    param.Query.EmpNo = itm.Employees;
                    param.OrderBy = JobSheetParam.OrderBys.EmpNo_Date_Period_Id;
                }
            }

            // The role code for the caller's role in the "timesheet" flow is turned into a SQL
            // expression against the "E" alias, which restricts rows to employees that role may
            // see.
            var subQuery = TimeSheetToken.Role.GetRoleQueryCode(this.CredentialToken.Role, "timesheet");

            param.Base.SubQuery = new QueryManager(this.CredentialToken).GetExpression(subQuery, "E");

            param.Query.Status = itm.Status;
            // JobNo may be a comma-separated list; each piece goes into the IN filter as it is,
            // without trimming.
            if (!string.IsNullOrEmpty(itm.JobNo))
            {
                param.Query.InJobNo = itm.JobNo.Split(',').ToList();
            }

            return param;
        }

        /// <summary>
        /// Returns "A" for an hr caller who can see the employee. For a supervisor, it returns the
        /// LEVEL on the first employee row whose SUP_NO is the caller. In every other case,
        /// including when the employee is not visible to the caller, it returns an empty string.
        /// </summary>
        public string GetLevel(string empNo)
        {
            var itm = new QueryItem
            {
                FlowType = "timesheet",
                Employees = empNo,
            };
            var dt = new EmpManager(this.CredentialToken).GetByRole(itm);
            if (dt.Rows.Count == 0)
            {
                return string.Empty;
            }

            var level = string.Empty;
            if (this.CredentialToken.Role == "hr")
            {
                level = "A";
            }
            else if (this.CredentialToken.Role == "sup")
            {
                var dv = dt.DefaultView;
                // Single quotes in the user id are doubled so the id cannot end the RowFilter
                // string literal early; a null user id filters on an empty SUP_NO.
                dv.RowFilter = "SUP_NO = '" + (this.CredentialToken.UserId ?? string.Empty).Replace("'", "''") + "'";

                if (dv.Count > 0)
                {
                    level = dv[0]["LEVEL"].ToTrim();
                }
            }

            return level;
        }

        /// <summary>
        /// Reads a column named by a setting from the first row of the table, trimmed. If the
        /// column is absent, it returns an empty string. The table must have at least one row
        /// whenever the column exists.
        /// </summary>
        protected string GetCode(DataTable dt, string empCode)
        {
            if (dt.Columns.Contains(empCode))
            {
                return dt.Rows[0][empCode].ToTrim();
            }

            return string.Empty;
        }

        /// <summary>
        /// Inserts each row of the "jobsheet" table that has a job number; rows without one are
        /// skipped quietly. Returns the key of the last insert, or 0 when none was made.
        /// </summary>
        public int Insert(DataSet ds)
        {
            var handler = new JobSheetHandler(this.CredentialToken);
            var ents = handler.ToEntities<JobSheetEntity>(ds.Tables["jobsheet"]);

            var key = 0;
            foreach (var ent in ents)
            {
                if (!string.IsNullOrEmpty(ent.JobNo))
                {
                    key = handler.Insert(ent);
                }
            }

            return key;
        }

        /// <summary>
        /// Mirrors one timesheet record onto its job sheets. With positive hours and exactly one
        /// linked job sheet, that job sheet is overwritten. With no linked job sheet and a job
        /// available, one is created. With zero hours, the employee's job sheets for that date are
        /// cleaned. Returns the handler's result, or 0 when nothing was written.
        /// </summary>
        public int Update(int id, object obj = null, DataTable dt = null, string job = "", string activity = "", string task = "")
        {
            var param = new TimeSheetParam
                            {
                                Query = { Id = id }
                            };
            // The timesheet record must exist, because row 0 is read at once; an unknown id
            // throws.
            var dtm = new TimeSheetHandler(this.CredentialToken).Get(param, new Shared.Items.EmpItem());
            var empNo = dtm.Rows[0]["EMP_NO"].ToTrim();
            var date = dtm.Rows[0]["DATE"].ToDateTime();
            var timeIn = dtm.Rows[0]["TIMEIN"].ToTime();
            var timeOut = dtm.Rows[0]["TIMEOUT"].ToTime();
            var workingHour = dtm.Rows[0]["WK_HRS"].ToDouble();
            var normalHour = dtm.Rows[0]["NM_HRS"].ToDouble();
            var dictOt = new Dictionary<string, double>();
            var dictDr = new Dictionary<string, double>();
            var dictPr = new Dictionary<string, double>();
            var dictAlw = new Dictionary<string, double>();
            // Component columns are grouped by prefix, so any number of _OT, _DR, _PR and _ALW
            // columns carry over without naming them. A column starting with "_ALW" is never
            // caught by the earlier prefixes, so each column lands in one group only.
            foreach (DataColumn dtc in dtm.Columns)
            {
                if (dtc.ColumnName.StartsWith("_OT"))
                {
                    dictOt.Add(dtc.ColumnName, dtm.Rows[0][dtc.ColumnName].ToDouble());
                }
                else if (dtc.ColumnName.StartsWith("_DR"))
                {
                    dictDr.Add(dtc.ColumnName, dtm.Rows[0][dtc.ColumnName].ToDouble());
                }
                else if (dtc.ColumnName.StartsWith("_PR"))
                {
                    dictPr.Add(dtc.ColumnName, dtm.Rows[0][dtc.ColumnName].ToDouble());
                }
                else if (dtc.ColumnName.StartsWith("_ALW"))
                {
                    dictAlw.Add(dtc.ColumnName, dtm.Rows[0][dtc.ColumnName].ToDouble());
                }
            }

            var jsHandler = new JobSheetHandler(this.CredentialToken);
            var jsParam = new JobSheetParam
            {
                Query = { LinkId = id }
            };

            var jsDt = jsHandler.Get(jsParam);
            var rst = 0;
            // When there are two or more linked job sheets and hours are positive, neither branch
            // runs and the rows are left for AverageUpdate to handle.
            if (workingHour + normalHour > 0)
            {
                if (jsDt.Rows.Count == 1)
                {
                    // The time and hour columns are overwritten on the existing row, but its job,
                    // activity and task codes are kept unless new ones are passed in.
                    jsDt.Rows[0]["TIMEIN"] = timeIn;
                    jsDt.Rows[0]["TIMEOUT"] = timeOut;
                    jsDt.Rows[0]["WK_HRS"] = workingHour;
                    jsDt.Rows[0]["NM_HRS"] = normalHour;
                    foreach (var d in dictOt)
                    {
                        jsDt.Rows[0][d.Key] = d.Value;
                    }

                    foreach (var d in dictDr)
                    {
                        jsDt.Rows[0][d.Key] = d.Value;
                    }

                    foreach (var d in dictPr)
                    {
                        jsDt.Rows[0][d.Key] = d.Value;
                    }

                    foreach (var d in dictAlw)
                    {
                        jsDt.Rows[0][d.Key] = d.Value;
                    }

                    // Non-empty arguments replace the codes after the row becomes an entity. An
                    // empty string means keep the stored code, so there is no way to clear a code
                    // here.
                    var jsEnt = jsHandler.ToEntity(jsDt);
                    if (!string.IsNullOrEmpty(job))
                    {
                        jsEnt.JobNo = job;
                    }

                    if (!string.IsNullOrEmpty(activity))
                    {
                        jsEnt.ActivityNo = activity;
                    }

                    if (!string.IsNullOrEmpty(task))
                    {
                        jsEnt.TaskNo = task;
                    }

                    rst = jsHandler.Update(jsEnt, true);
                }
                else if (jsDt.Rows.Count == 0 && (!string.IsNullOrEmpty(TimeSheetToken.DefaultJob) || !string.IsNullOrEmpty(job)))
                {
                    // The row is added to the empty table before filling, so it is Rows[0]; the
                    // allowance loop below relies on that when it writes through jsDt.Rows[0].
                    var jsRow = jsDt.NewRow();
                    jsDt.Rows.Add(jsRow);
                    jsRow["LINK_ID"] = id;
                    jsRow["EMP_NO"] = empNo;
                    jsRow["DATE"] = date;
                    jsRow["TIMEIN"] = timeIn;
                    jsRow["TIMEOUT"] = timeOut;
                    // An explicit argument wins. Otherwise the default setting names a column of
                    // the timesheet row, and its value becomes the code. If that column is absent,
                    // the code is empty.
                    jsRow["JOB_NO"] = !string.IsNullOrEmpty(job) ? job : this.GetCode(dtm, TimeSheetToken.DefaultJob);
                    jsRow["ACTIVITY_NO"] = !string.IsNullOrEmpty(activity) ? activity : this.GetCode(dtm, TimeSheetToken.DefaultActivity);
                    jsRow["TASK_NO"] = !string.IsNullOrEmpty(task) ? task : this.GetCode(dtm, TimeSheetToken.DefaultTask);
                    jsRow["WK_HRS"] = workingHour;
                    jsRow["NM_HRS"] = normalHour;

                    foreach (var d in dictOt)
                    {
                        jsRow[d.Key] = d.Value;
                    }

                    foreach (var d in dictDr)
                    {
                        jsRow[d.Key] = d.Value;
                    }

                    foreach (var d in dictPr)
                    {
                        jsRow[d.Key] = d.Value;
                    }

                    foreach (var d in dictAlw)
                    {
                        jsDt.Rows[0][d.Key] = d.Value;
                    }

                    // The entity is built from the whole table, which holds only this new row.
                    var jsEnt = jsHandler.ToEntity(jsDt);
                    rst = jsHandler.Insert(jsEnt);
                }
            }
            else if (jsDt.Rows.Count > 0)
            {
                // The job sheets are cleared by employee and date rather than by link id.
                jsHandler.Clean(empNo, date);
            }

            return rst;
        }

        /// <summary>
        /// Updates each row of the "jobsheet" table that has a job number and returns the key of
        /// the last update, or 0 when none was made.
        /// </summary>
        public int Update(int id, DataSet ds)
        {
            var handler = new JobSheetHandler(this.CredentialToken);
            var ents = handler.ToEntities<JobSheetEntity>(ds.Tables["jobsheet"]);

            var key = 0;
            foreach (var ent in ents)
            {
                if (!string.IsNullOrEmpty(ent.JobNo))
                {
                    key = handler.Update(ent, true);
                }
            }

            return key;
        }

        /// <summary>
        /// Deletes every job sheet linked to the timesheet record, without audit.
        /// </summary>
        public void DeleteByLinkId(int linkId)
        {
            var param = new JobSheetParam
            {
                Query =
                {
                    LinkId = linkId
                }
            };
            var handler = new JobSheetHandler(this.CredentialToken);
            // ToList loads all matches before the first delete, so the loop does not read from a
            // result that changes while rows are removed.
            foreach (var ent in handler.GetEntities<JobSheetEntity>(param).ToList())
            {
                handler.Delete(ent, false);
            }
        }

        /// <summary>
        /// Only the Id is set on the entity, which is enough for the handler to find the row.
        /// </summary>
        public void Delete(int id, bool audit = false)
        {
            var ent = new JobSheetEntity
                      {
                          Id = id
                      };
            new JobSheetHandler(this.CredentialToken).Delete(ent, audit);
        }

        /// <summary>
        /// Maps each grid row to an entity tied to the given timesheet id, then applies the diff in
        /// the private Save. Every named column must exist in the table, or the DataRow indexer
        /// throws.
        /// </summary>
        public virtual ResultItem Save(string id, DataTable dt)
        {
            var ents = new List<JobSheetEntity>();

            for (var i = 0; i < dt.Rows.Count; i++)
            {
                var ent = new JobSheetEntity
                          {
                              Id = dt.Rows[i]["ID"].ToInt(),
                              LinkId = id.ToInt(),
                              EmpNo = dt.Rows[i]["EMP_NO"].ToTrim(),
                              Date = dt.Rows[i]["DATE"].ToDate(),
                              JobNo = dt.Rows[i]["JOB_NO"].ToTrim(),
                              ActivityNo = dt.Rows[i]["ACTIVITY_NO"].ToTrim(),
                              TimeIn = dt.Rows[i]["TIMEIN"].ToTime(),
                              TimeOut = dt.Rows[i]["TIMEOUT"].ToTime(),
                              WorkHours = dt.Rows[i]["WK_HRS"].ToDouble(),
                              NormalHours = dt.Rows[i]["NM_HRS"].ToDouble(),
                              TaskNo = dt.Rows[i]["TASK_NO"].ToTrim(),
                              RefNo = dt.Rows[i]["REF_NO"].ToTrim(),
                              SerialNo = dt.Rows[i]["SERIAL_NO"].ToTrim(),
                              ClientNo = dt.Rows[i]["CLIENT_NO"].ToTrim(),
                              Remark = dt.Rows[i]["REMARK"].ToTrim(),
                              Time = dt.Rows[i]["TIMEIN"].ToTime(),
                              Code = dt.Rows[i]["CODE"].ToTrim(),
                              Overtime = new JobSheetEntity.OT()
                          };
                // The allowance value _ALW1 is stored in the Overtime item collection with the
                // three overtime hours, and it is read from the Hour field.
                ent.Overtime.Items.Add("_OT1", new ComponentEntity { Hour = dt.Rows[i]["_OT1"].ToDouble() });
                ent.Overtime.Items.Add("_OT2", new ComponentEntity { Hour = dt.Rows[i]["_OT2"].ToDouble() });
                ent.Overtime.Items.Add("_OT3", new ComponentEntity { Hour = dt.Rows[i]["_OT3"].ToDouble() });
                ent.Overtime.Items.Add("_ALW1", new ComponentEntity { Hour = dt.Rows[i]["_ALW1"].ToDouble() });
                ents.Add(ent);
            }

            return this.Save(id, ents);
        }

        /// <summary>
        /// With an id, compares the incoming entities with those already linked, by Id. Incoming
        /// ids not yet stored are inserted, matching ids are updated, and stored ids missing from
        /// the input are deleted. Without an id, everything is inserted. Errors come back as Status
        /// -1 with the exception text instead of being thrown.
        /// </summary>
        private ResultItem Save(string id, IEnumerable<JobSheetEntity> ents)
        {
            try
            {
                if (!string.IsNullOrEmpty(id))
                {
                    var param = new JobSheetParam();
                    param.Query.LinkId = id.ToInt();
                    var olds = new JobSheetHandler(this.CredentialToken).GetEntities(param);

                    // These are deferred LINQ queries, so each is evaluated when the helper
                    // iterates it. New rows with ID 0 count as inserts unless a stored row also
                    // has Id 0.
                    var inserts = ents.Where(n => !olds.Select(o => o.Id).Contains(n.Id));
                    var updates = ents.Where(n => olds.Select(o => o.Id).Contains(n.Id));
                    var deletes = olds.Where(o => !ents.Select(n => n.Id).Contains(o.Id));

                    // The steps run in the order insert, update, delete and stop at the first
                    // failure. Work already done by earlier steps is not undone here.
                    var rst = Insert(inserts);
                    if (!rst.Ok)
                    {
                        return rst;
                    }

                    rst = Update(updates);
                    if (!rst.Ok)
                    {
                        return rst;
                    }

                    rst = Delete(deletes);
                    if (!rst.Ok)
                    {
                        return rst;
                    }
                }
                else
                {
                    var rst = Insert(ents);
                    if (!rst.Ok)
                    {
                        return rst;
                    }
                }

                return new ResultItem { Message = "Record has been saved.", Status = 1 };
            }
            catch (Exception ex)
            {
                return new ResultItem { Message = ex.Message, Status = -1 };
            }
        }

        /// <summary>
        /// Each entity gets a fresh handler. The first exception stops the loop and is returned as
        /// Status -1, and entities inserted before it stay inserted.
        /// </summary>
        private ResultItem Insert(IEnumerable<JobSheetEntity> ents, bool audit = true)
        {
            foreach (var ent in ents)
            {
                try
                {
                    new JobSheetHandler(this.CredentialToken).Insert(ent);
                }
                catch (Exception ex)
                {
                    return new ResultItem { Message = ex.Message, Status = -1 };
                }
            }

            return new ResultItem { Message = "Record has been inserted.", Status = 1 };
        }

        /// <summary>
        /// Same early-stop behaviour as Insert, passing null as the handler's second argument.
        /// </summary>
        private ResultItem Update(IEnumerable<JobSheetEntity> ents, bool audit = true)
        {
            foreach (var ent in ents)
            {
                try
                {
                    new JobSheetHandler(this.CredentialToken).Update(ent, null);
                }
                catch (Exception ex)
                {
                    return new ResultItem { Message = ex.Message, Status = -1 };
                }
            }

            return new ResultItem { Message = "Record has been updated.", Status = 1 };
        }

        /// <summary>
        /// Same early-stop behaviour, and deletes are always made without audit.
        /// </summary>
        private ResultItem Delete(IEnumerable<JobSheetEntity> ents, bool audit = true)
        {
            foreach (var ent in ents)
            {
                try
                {
                    new JobSheetHandler(this.CredentialToken).Delete(ent, false);
                }
                catch (Exception ex)
                {
                    return new ResultItem { Message = ex.Message, Status = -1 };
                }
            }

            return new ResultItem { Message = "Record has been updated.", Status = 1 };
        }

        /// <summary>
        /// Saves grid rows in place: an ID of 0 means insert, and any other ID means update.
        /// Returns (inserts, updates). For IDs 0, 12, 0 it returns (2, 1). The first key below 1
        /// returns (-1, -1) at once, leaving earlier rows written.
        /// </summary>
        public virtual Tuple<int, int> Save(int? id, DataTable dt)
        {
            var handler = new JobSheetHandler(this.CredentialToken);
            var insertCount = 0;
            var updateCount = 0;
            for (var i = 0; i < dt.Rows.Count; i++)
            {
                var ent = new JobSheetEntity
                          {
                              EmpNo = dt.Rows[i]["EMP_NO"].ToTrim(),
                              Date = dt.Rows[i]["DATE"].ToDate(),
                              JobNo = dt.Rows[i]["JOB_NO"].ToTrim(),
                              ActivityNo = dt.Rows[i]["ACTIVITY_NO"].ToTrim(),
                              TimeIn = dt.Rows[i]["TIMEIN"].ToTime(),
                              TimeOut = dt.Rows[i]["TIMEOUT"].ToTime(),
                              WorkHours = dt.Rows[i]["WK_HRS"].ToDouble(),
                              NormalHours = dt.Rows[i]["NM_HRS"].ToDouble(),
                              TaskNo = dt.Rows[i]["TASK_NO"].ToTrim(),
                              RefNo = dt.Rows[i]["REF_NO"].ToTrim(),
                              SerialNo = dt.Rows[i]["SERIAL_NO"].ToTrim(),
                              ClientNo = dt.Rows[i]["CLIENT_NO"].ToTrim(),
                              Remark = dt.Rows[i]["REMARK"].ToTrim(),
                              Time = dt.Rows[i]["TIMEIN"].ToTime(),
                              Code = dt.Rows[i]["CODE"].ToTrim(),
                              LinkId = id,
                              Overtime = new JobSheetEntity.OT()
                          };
                ent.Overtime.Items.Add("_OT1", new ComponentEntity { Hour = dt.Rows[i]["_OT1"].ToDouble() });
                ent.Overtime.Items.Add("_OT2", new ComponentEntity { Hour = dt.Rows[i]["_OT2"].ToDouble() });
                ent.Overtime.Items.Add("_OT3", new ComponentEntity { Hour = dt.Rows[i]["_OT3"].ToDouble() });
                ent.Overtime.Items.Add("_ALW1", new ComponentEntity { Hour = dt.Rows[i]["_ALW1"].ToDouble() });

                // A non-blank SERIAL_NO overrides CLIENT_NO, and the serial number itself is
                // cleared before saving.
                if (!string.IsNullOrEmpty(ent.SerialNo.ToTrim()))
                {
                    ent.ClientNo = ent.SerialNo.ToTrim();
                    ent.SerialNo = string.Empty;
                }

                int key;
                if (dt.Rows[i]["ID"].ToInt() == 0)
                {
                    key = handler.Insert(ent);
                    insertCount++;
                }
                else
                {
                    ent.Id = dt.Rows[i]["ID"].ToInt();
                    key = handler.Update(ent, null);
                    updateCount++;
                }

                if (key < 1)
                {
                    return new Tuple<int, int>(-1, -1);
                }
            }

            return new Tuple<int, int>(insertCount, updateCount);
        }

        /// <summary>
        /// Loads all job sheets linked to the timesheet, spreads the timesheet's totals over them
        /// with AverageHours, and writes each row back. A null timesheet does nothing.
        /// </summary>
        public void AverageUpdate(TimeSheetEntity ent)
        {
            if (ent == null)
            {
                return;
            }

            var handler = new JobSheetHandler(this.CredentialToken);
            var param = new JobSheetParam { Query = { LinkId = ent.Id } };
            var dt = handler.Get(param);
            // AverageHours changes the loaded table in place, so the entities carry the spread
            // values.
            var ents = handler.ToEntities<JobSheetEntity>(
                this.AverageHours(dt, ent));
            foreach (var e in ents)
            {
                handler.Update(e, null);
            }
        }

        /// <summary>
        /// Replaces the timesheet's job sheets with copies that keep only the job, activity and
        /// task codes of the given list, then spreads the hours. currentJobSheets must not be null,
        /// because Select is called on it.
        /// </summary>
        public void Copy(TimeSheetEntity timesheet, List<JobSheetEntity> currentJobSheets)
        {
            if (timesheet == null)
            {
                return;
            }

            var handler = new JobSheetHandler(this.CredentialToken);

            var param = new JobSheetParam { Query = { LinkId = timesheet.Id } };
            // Old rows are deleted first so that AverageUpdate later sees only the copies.
            foreach (var ent in handler.GetEntities<JobSheetEntity>(param).ToList())
            {
                handler.Delete(ent, false);
            }

            // The copies take their link, date and employee from the timesheet; their hours come
            // from the AverageUpdate below.
            var ents = currentJobSheets.Select(currentJobSheet => new JobSheetEntity { LinkId = timesheet.Id, Date = timesheet.Date, EmpNo = timesheet.EmpNo, JobNo = currentJobSheet.JobNo, ActivityNo = currentJobSheet.ActivityNo, TaskNo = currentJobSheet.TaskNo });
            foreach (var e in ents)
            {
                handler.Insert(e);
            }

            this.AverageUpdate(timesheet);
        }

        /// <summary>
        /// Gives every row except the last the rounded average of each total. The last row gets the
        /// total minus what the others got, so the rows add up to the total exactly. For WorkHours
        /// 10 over three rows: 3.33, 3.33, then 10 − 6.66 = 3.34. An empty table is returned
        /// unchanged.
        /// </summary>
        public DataTable AverageHours(DataTable dt, TimeSheetEntity timeSheet)
        {
            double sumWrkHrs = 0;
            double sumNormHrs = 0;
            var sumOt = new Dictionary<string, double>();
            var sumAlw = new Dictionary<string, double>();
            var sumDr = new Dictionary<string, double>();
            var sumPr = new Dictionary<string, double>();

            for (var i = 0; i < dt.Rows.Count; i++)
            {
                // The sums are only filled by earlier rows, so the last row must come after all
                // others for the remainder to be right.
                if (i.Equals(dt.Rows.Count - 1))
                {
                    dt.Rows[i]["WK_HRS"] = this.GetVariance(sumWrkHrs, timeSheet.WorkHours);
                    dt.Rows[i]["NM_HRS"] = this.GetVariance(sumNormHrs, timeSheet.NormalHours);
                    // The sums are all empty when there is only one row or the timesheet has no
                    // component items. The last row then gets the plain average of each component,
                    // which for one row is the whole value.
                    if (sumOt.Count + sumAlw.Count + sumDr.Count + sumPr.Count == 0)
                    {
                        foreach (var itm in timeSheet.Overtime.Items)
                        {
                            dt.Rows[i][itm.Key] = this.GetAverage(dt.Rows.Count, itm.Value.Hour);
                        }

                        foreach (var itm in timeSheet.Allowance.Items)
                        {
                            dt.Rows[i][itm.Key] = this.GetAverage(dt.Rows.Count, itm.Value.Amount);
                        }

                        foreach (var itm in timeSheet.DayRate.Items)
                        {
                            dt.Rows[i][itm.Key] = this.GetAverage(dt.Rows.Count, itm.Value.Hour);
                        }

                        foreach (var itm in timeSheet.DayRate.PublicHoliday.Items)
                        {
                            dt.Rows[i][itm.Key] = this.GetAverage(dt.Rows.Count, itm.Value.Hour);
                        }
                    }
                    else
                    {
                        // Each key in a sum came from the same timesheet collection, so the lookup
                        // by key finds its item. Each item key must also be a column of the table.
                        foreach (var itm in sumOt)
                        {
                            dt.Rows[i][itm.Key] = this.GetVariance(itm.Value, timeSheet.Overtime.Items[itm.Key].Hour);
                        }

                        foreach (var itm in sumAlw)
                        {
                            dt.Rows[i][itm.Key] = this.GetVariance(itm.Value, timeSheet.Allowance.Items[itm.Key].Amount);
                        }

                        foreach (var itm in sumDr)
                        {
                            dt.Rows[i][itm.Key] = this.GetVariance(itm.Value, timeSheet.DayRate.Items[itm.Key].Hour);
                        }

                        foreach (var itm in sumPr)
                        {
                            dt.Rows[i][itm.Key] = this.GetVariance(itm.Value, timeSheet.DayRate.PublicHoliday.Items[itm.Key].Hour);
                        }
                    }
                }
                else
                {
                    // The running sums collect the rounded values written to the cells, not the
                    // raw quotients, so the remainder on the last row makes up for the rounding.
                    dt.Rows[i]["WK_HRS"] = this.GetAverage(dt.Rows.Count, timeSheet.WorkHours);
                    sumWrkHrs += dt.Rows[i]["WK_HRS"].ToDouble();
                    dt.Rows[i]["NM_HRS"] = this.GetAverage(dt.Rows.Count, timeSheet.NormalHours);
                    sumNormHrs += dt.Rows[i]["NM_HRS"].ToDouble();
                    foreach (var itm in timeSheet.Overtime.Items)
                    {
                        dt.Rows[i][itm.Key] = this.GetAverage(dt.Rows.Count, itm.Value.Hour);
                        if (sumOt.ContainsKey(itm.Key))
                        {
                            sumOt[itm.Key] += dt.Rows[i][itm.Key].ToDouble();
                        }
                        else
                        {
                            sumOt.Add(itm.Key, dt.Rows[i][itm.Key].ToDouble());
                        }
                    }

                    foreach (var itm in timeSheet.Allowance.Items)
                    {
                        dt.Rows[i][itm.Key] = this.GetAverage(dt.Rows.Count, itm.Value.Amount);
                        if (sumAlw.ContainsKey(itm.Key))
                        {
                            sumAlw[itm.Key] += dt.Rows[i][itm.Key].ToDouble();
                        }
                        else
                        {
                            sumAlw.Add(itm.Key, dt.Rows[i][itm.Key].ToDouble());
                        }
                    }

                    foreach (var itm in timeSheet.DayRate.Items)
                    {
                        dt.Rows[i][itm.Key] = this.GetAverage(dt.Rows.Count, itm.Value.Hour);
                        if (sumDr.ContainsKey(itm.Key))
                        {
                            sumDr[itm.Key] += dt.Rows[i][itm.Key].ToDouble();
                        }
                        else
                        {
                            sumDr.Add(itm.Key, dt.Rows[i][itm.Key].ToDouble());
                        }
                    }

                    foreach (var itm in timeSheet.DayRate.PublicHoliday.Items)
                    {
                        dt.Rows[i][itm.Key] = this.GetAverage(dt.Rows.Count, itm.Value.Hour);
                        if (sumPr.ContainsKey(itm.Key))
                        {
                            sumPr[itm.Key] += dt.Rows[i][itm.Key].ToDouble();
                        }
                        else
                        {
                            sumPr.Add(itm.Key, dt.Rows[i][itm.Key].ToDouble());
                        }
                    }
                }
            }

            return dt;
        }

        /// <summary>
        /// Rounds num/count to two decimals with midpoint values going away from zero, so 0.125
        /// becomes 0.13. A NaN result, as from 0/0, becomes 0. Callers pass the row count, which is
        /// at least 1 inside the loop.
        /// </summary>
        private double GetAverage(double count, double num)
        {
            var avg = Math.Round(num / count, 2, MidpointRounding.AwayFromZero);

            if (!double.IsNaN(avg))
            {
                return avg;
            }

            return 0;
        }

        /// <summary>
        /// Returns num2 − num1 rounded the same way as GetAverage; for the remainder row, num1 is
        /// the sum already handed out and num2 is the total. A NaN result becomes 0.
        /// </summary>
        private double GetVariance(double num1, double num2)
        {
            var avg = Math.Round(num2 - num1, 2, MidpointRounding.AwayFromZero);

            if (!double.IsNaN(avg))
            {
                return avg;
            }

            return 0;
        }
    }
}

/*
 * Reads, builds, saves and moves timesheet records through approval for one signed-in caller.
 * Screen queries become timesheet parameters. A stored row becomes an entity, and user edits from
 * a one-row adjustment table are laid over it. Finished entities are written through the timesheet
 * handler, which then refreshes the summary and weekly sheets. Every helper receives the same
 * credential token, and the timesheet token supplies site settings such as cut-off days, sort
 * order, overlap mode and self-edit rules. Saving keeps a fixed order: load or build the entity,
 * set status by role, copy calendar and pay-week data, process, check allowances, then write.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lorrerex.Misc;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Managers;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Interfaces;
using Lorrerex.Solution.TimeSheet.Tokens;
using Lorrerex.Solution.TimeSheet.Items;
using Lorrerex.Solution.TimeSheet.Params;
using Lorrerex.Solution.TimeSheet.Params.Querys;
using Lorrerex.Solution.TimeSheet.Handlers;
using Lorrerex.Solution.TimeSheet.Interfaces;
using Lorrerex.Solution.TimeSheet.Entities;
using Lorrerex.Solution.TimeSheet.Managers.Approval;
using System.Data;
using Lorrerex.Misc.Attributes;
using Lorrerex.Solution.TimeSheet.Notify;
using Lorrerex.Solution.TimeSheet.Push;
using Lorrerex.Solution.Shared.Managers.Approval;
using Lorrerex.Misc.Utils;
using ApprovalEntity = Lorrerex.Solution.Shared.Entities.ApprovalEntity;
using ApprovalHandler = Lorrerex.Solution.TimeSheet.Handlers.ApprovalHandler;
using BaseHandler = Lorrerex.Solution.TimeSheet.Handlers.BaseHandler;
using CalendarHandler = Lorrerex.Solution.TimeSheet.Handlers.CalendarHandler;
using CodeHandler = Lorrerex.Solution.TimeSheet.Handlers.CodeHandler;
using WorkDayHandler = Lorrerex.Solution.TimeSheet.Handlers.WorkDayHandler;
using EmpEntity = Lorrerex.Solution.TimeSheet.Entities.EmpEntity;
using EmpHandler = Lorrerex.Solution.TimeSheet.Handlers.EmpHandler;


namespace Lorrerex.Solution.TimeSheet.Managers
{
    [Handler("TimeSheetManager")]
    public class TimeSheetManager : BaseManager, ITimeSheetManager
    {
        /// <summary>
        /// Takes only the credential token. Whatever TimeSheetToken the base class provides is the
        /// one later read by GetParam, CheckOverlap and CheckGet.
        /// </summary>
        public TimeSheetManager(CredentialToken credentialToken)
            : base(credentialToken)
        {
        }
        /// <summary>
        /// Takes both tokens. GetBreak uses this overload so that the inner manager it creates
        /// reads the same timesheet settings as this one.
        /// </summary>
        public TimeSheetManager(CredentialToken credentialToken, TimeSheetToken timeSheetToken)
            : base(credentialToken, timeSheetToken)
        {
        }

        /// <summary>
        /// Shorthand for the generic overload with the concrete TimeSheetParam type.
        /// </summary>
        public TimeSheetParam GetParam(QueryItem itm)
        {
            return this.GetParam<TimeSheetParam>(itm);
        }

        /// <summary>
        /// Builds a query parameter in three steps: collect the visible columns from the screen
        /// layout, set the date, status, employee and pay filters from the item, then add role
        /// scoping and grouping. T needs a parameterless constructor and members named Emp, Base,
        /// Column, Filter, Query, Field, OrderBy, GroupBy and Route. Those members are bound at run
        /// time through dynamic, so a missing one fails only when this method runs.
        /// </summary>
        public T GetParam<T>(QueryItem itm)
        {
            // A null DataType defaults to "timesheet". This changes the caller's item, so later
            // calls with the same item see the default.
            itm.DataType = itm.DataType ?? "timesheet";
            // The layout rows for this data type and the caller's role decide which columns the
            // query returns. Each row gives one FIELD_NAME.
            var dt = new LayoutHandler(this.CredentialToken).Get("BRIRENEX_TRANS", "", "", itm.DataType, this.CredentialToken.Role);
            List<string> fields = new List<string>();
            List<string> mapfields = new List<string>();
            // The plain timesheet view always selects ID first. Search and Reprocess read dr["ID"]
            // from such rows to address a single record.
            if (itm.DataType == "timesheet")
            {
                fields.Add("ID");
            }
            foreach (DataRow row in dt.Rows)
            {
				var field_name = row["FIELD_NAME"].ToTrim();
                // Names starting with "$" are skipped, and repeats are skipped while layout order
                // is kept. For layout rows ID, $X, EMP_NO, EMP_NO the list becomes "ID,EMP_NO".
                if (!field_name.StartsWith("$") && !fields.Contains(field_name))
                {
                    fields.Add(field_name);
                }
                // Only the batch-approve, update-status and notify-details views collect grouping
                // columns. Names starting with SUM or COUNT, in any case, are left out so that
                // aggregate columns are not grouped on.
                if (itm.DataType == "timesheetInBatchApprove" || itm.DataType == "timesheetInUpdateStatus" || itm.DataType == "timesheetInNotifyDetails")
                {
                    if (!field_name.ToUpper().StartsWith("SUM") && !field_name.ToUpper().StartsWith("COUNT") && !field_name.StartsWith("$") && !mapfields.Contains(field_name))
                    {
                        mapfields.Add(field_name);
                    }
                }
            }
			
            // Finds the parameterless constructor by reflection. If T has none, GetConstructor
            // returns null and Invoke throws a NullReferenceException. The cast result is held as
            // dynamic so the property writes below bind at run time.
            dynamic param = (T)typeof(T).GetConstructor(Type.EmptyTypes).Invoke(null);
			
            param.Emp = GetEmpItem(itm);
            // The base block always carries the caller's user id and module, whatever employees
            // are being queried.
            param.Base.EmpNo = this.CredentialToken.UserId;
            param.Base.Module = this.CredentialToken.Module;
            param.Base.FlowType = "timesheet";  
            param.Column.CustomField = string.Join(",", fields);
            param.Filter.Top = itm.Top;
            param.Filter.StartAt = itm.StartAt;
            // The Field and OrderBy values come from TimeSheetParam even when T is another type,
            // so T's members must accept these enum values.
            param.Field = TimeSheetParam.Fields.Custom;
            param.Query.GreaterEqualDate = itm.StartDate;
            param.Query.Status = itm.Status;
            if(!string.IsNullOrEmpty(TimeSheetToken.CutOffDay))
            {
                var days = TimeSheetToken.CutOffDay.Trim();
                var date = DateTime.Now.AddDays(Convert.ToDouble(days));
                param.Query.LesserEqualDate = itm.EndDate > date ? date : itm.EndDate;
            }
            else
            {
                param.Query.LesserEqualDate = itm.EndDate ;
            }
            TimeSheetParam.OrderBys obj;
            // The sort setting is parsed case-insensitively. When parsing fails, obj keeps the
            // enum's zero value, so an unknown setting falls back to that order instead of
            // throwing.
            Enum.TryParse<TimeSheetParam.OrderBys>(TimeSheetToken.TimeSheetSortBy, true, out obj);

            // All branches apply the same ordering; only the employee filter differs. A comma
            // means an IN list, otherwise an exact EmpNo match. "A," splits into "A" and an empty
            // entry, so it still takes the IN-list path.
            if (!string.IsNullOrEmpty(itm.Employees))
            {
                if (itm.Employees.Split(',').Length > 1)
                {
                    param.Query.InEmpNo = new List<string>(itm.Employees.Split(','));
                    param.OrderBy = obj;
                }
                else
                {
                    param.Query.EmpNo = itm.Employees;
                    param.OrderBy = obj;
                }
            }
            else
            {
                param.OrderBy = obj;
            }

            if (!string.IsNullOrEmpty(itm.WorkGroup))
            {
                // Split always yields at least one element, so any non-empty WorkGroup becomes an
                // IN list, even a single group.
                if (itm.WorkGroup.Split(',').Length > 0)
                {
                    param.Query.InWorkGroup = new List<string>(itm.WorkGroup.Split(','));
                }
            }

            if (!string.IsNullOrEmpty(itm.Filter))
            {
                param.Query.Filter = itm.Filter;
            }

            // Pay period and pay cycle accept comma lists. Each part goes into the IN list as
            // written, without trimming.
            if (!string.IsNullOrEmpty(itm.PayPeriod))
            {
                param.Query.InPayPeriod = new List<string>(itm.PayPeriod.Split(','));
            }

            if (!string.IsNullOrEmpty(itm.PayCycle))
            {
                param.Query.InPayCycle = new List<string>(itm.PayCycle.Split(','));
            }
            // Role scoping is added only when the item carries an Emp block. The sub-query is the
            // role's timesheet query code, expanded by QueryManager with the "E" argument.
            if (param.Emp != null)
            {
                var sub_query = TimeSheetToken.Role.GetRoleQueryCode(this.CredentialToken.Role, "timesheet");
                param.Base.SubQuery = new QueryManager(CredentialToken).GetExpression(sub_query, "E");
            }

            // Grouping overrides the sort chosen above: grouped views always order by employee
            // number, whatever the TimeSheetSortBy setting says.
            if (mapfields.Any())
            {
                param.GroupBy = TimeSheetParam.GroupBys.Custom;
                param.Column.CustomGroupBy = string.Join(",", mapfields);
                param.OrderBy = TimeSheetParam.OrderBys.EmpNo;
            }

            // A route filter is added only on request. It uses the caller's LoginId, not UserId,
            // together with the requested route status.
            if (itm.Route != null)
                param.Route = new RouteItem() { FlowType = "timesheet", EmpNo = this.CredentialToken.LoginId, Status = itm.Route.Status };
            return param;
        }

        /// <summary>
        /// Entry point for building an extra entry on an existing day. It goes through the virtual
        /// ToNewEntity so a subclass can change construction, and the as-cast yields null if the
        /// result is not a TimeSheetEntity.
        /// </summary>
        public TimeSheetEntity GetNewEntity(int? id, DataTable adjust = null)
        {
            return ToNewEntity(id, adjust) as TimeSheetEntity;
        }

        public virtual ITimeSheetEntity ToNewEntity(int? id, DataTable adjust = null)
        {
            return GetNewIEntity(id, adjust) as TimeSheetEntity;
        }

        /// <summary>
        /// Builds an additional entry for the same employee and date as record id. The source row
        /// is reloaded, checked for time overlap against every entry of that day, stripped of its
        /// values and then overlaid with the adjustment. An adjustment table is required; without
        /// one a validation exception is thrown.
        /// </summary>
        public ITimeSheetEntity GetNewIEntity(int? id, DataTable adjust = null)
        {
            if (adjust == null)
                throw new Lorrerex.Shared.Items.CustomException { Message = "No adjustment", Source = "Validation" };
            var handler = new TimeSheetHandler(this.CredentialToken).LoadDll() as ITimeSheetHandler;
            TimeSheetParam param = new TimeSheetParam() { Query = { Id = id } };
            // Only row 0 is read below, so an id with no stored row makes dt.Rows[0] throw.
            var dt = handler.Get(param);            

			// The id is null, so no existing entry is skipped in the overlap scan. DataTable
			// column lookup falls back to case-insensitive matching, so "TimeIn" here and "TIMEIN"
			// in GetIEntity reach the same column.
			var overlap = CheckOverlap(null, dt.Rows[0]["EMP_NO"].ToTrim(), dt.Rows[0]["DATE"].ToDateTime(), adjust.Rows[0]["TimeIn"].ToTimeNull(), adjust.Rows[0]["TimeOut"].ToTimeNull());
            // A negative result means the new times clash with an entry of that day. A positive
            // result is the highest "$" suffix already used; the new entry takes the next one.
            // With entries "$1" and "$2" the result is 2, and TYPE becomes "$3".
            if (overlap < 0)
                throw new Lorrerex.Shared.Items.CustomException { Message = "Overlap timing", Source = "Validation" };
            else if (overlap > 0)
            {
                // The TYPE column is added on demand so that GetIEntity copies the "$n" marker
                // into ent.Type.
                if (!adjust.Columns.Contains("TYPE")) adjust.Columns.Add(new DataColumn("TYPE"));
                adjust.Rows[0]["TYPE"] = string.Format("${0}", overlap + 1);
            }
            // Every column except employee, date and weekday is cleared. The new entity then
            // carries the day's identity but none of the source entry's times, hours or status.
            foreach (DataColumn col in dt.Columns)
            {
                switch (col.ColumnName)
                {
                    case "EMP_NO":
                    case "DATE":
                    case "WDAY":
                        break;
                    default:
                        dt.Rows[0][col.ColumnName] = DBNull.Value;
                        break;
                }
            }
            var ent = handler.ToIEntity(dt, TimeSheetToken);
            return GetIEntity(ent, adjust);
        }

        public TimeSheetEntity GetEntity(int? id, DataTable adjust = null)
        {
            return ToEntity(id, adjust) as TimeSheetEntity;
        }

        public virtual ITimeSheetEntity ToEntity(int? id, DataTable adjust = null)
        {
            return GetIEntity(id, adjust) as TimeSheetEntity;
        }

        /// <summary>
        /// Loads the stored record id and then applies any adjustment. The overlap check runs only
        /// when an adjustment is given and ShowBtnAdd is "1" or "2", the modes that allow several
        /// entries a day. The record's own id is passed so it is not compared with itself. Only a
        /// clash (negative result) matters here; the "$" count is ignored.
        /// </summary>
        public virtual ITimeSheetEntity GetIEntity(int? id, DataTable adjust = null)
        {
            var handler = new TimeSheetHandler(this.CredentialToken).LoadDll() as ITimeSheetHandler;
            TimeSheetParam param = new TimeSheetParam() { Query = { Id = id } };
            var dt = handler.Get(param);
            var ent = handler.ToIEntity(dt, TimeSheetToken);
            if (adjust != null)
            {
                if (TimeSheetToken.ShowBtnAdd == "1" || TimeSheetToken.ShowBtnAdd == "2")
                {
                    var overlap = CheckOverlap(id, dt.Rows[0]["EMP_NO"].ToTrim(), dt.Rows[0]["DATE"].ToDateTime(), adjust.Rows[0]["TimeIn"].ToTimeNull(), adjust.Rows[0]["TimeOut"].ToTimeNull());
                    if (overlap < 0)
                        throw new Lorrerex.Shared.Items.CustomException { Message = "Overlap timing", Source = "Validation" };
                }
            }
            return GetIEntity(ent, adjust);
        }

        public virtual TimeSheetEntity GetEntity(TimeSheetEntity ent, DataTable adjust = null)
        {
            return GetIEntity(ent, adjust) as TimeSheetEntity;
        }

        /// <summary>
        /// Lays the one-row adjustment table over an entity. The employee record is always
        /// attached, even without an adjustment. The argument must be a TimeSheetEntity, otherwise
        /// the cast throws InvalidCastException. Each part is changed only when its column exists,
        /// so a partial table leaves the other fields as loaded.
        /// </summary>
        public virtual ITimeSheetEntity GetIEntity(ITimeSheetEntity ient, DataTable adjust = null)
        {
            TimeSheetEntity ent = (TimeSheetEntity)ient;
            var emp = new EmpHandler(this.CredentialToken).Get(ent.EmpNo).ToClass<EmpEntity>(false, true);
            ent.Emp = emp;
            if (adjust != null)
            {
                // An empty cell gives a null time. DBNull.ToString() also returns an empty string,
                // so database nulls map to null too. The default and current values are set
                // together.
                ent.TimeInDefault = ent.TimeIn = adjust.Rows[0]["TIMEIN"].ToString() == "" ? new TimeSpan?() :adjust.Rows[0]["TIMEIN"].ToTimeNull();

                ent.TimeOutDefault = ent.TimeOut = adjust.Rows[0]["TIMEOUT"].ToString() == "" ? new TimeSpan?() : adjust.Rows[0]["TIMEOUT"].ToTimeNull();                

                // Break times are taken only when ImportMeal is set and both break columns are
                // present. A break entity built here replaces any loaded break.
                if (!string.IsNullOrEmpty(TimeSheetToken.ImportMeal) && adjust.Columns.Contains("BK_IN") && adjust.Columns.Contains("BK_OUT"))
                {
                    ent.Break = new TimeSheetEntity.BK() { TimeIn = adjust.Rows[0]["BK_IN"].ToString() == "" ? new TimeSpan?() :adjust.Rows[0]["BK_IN"].ToTimeNull(), TimeOut = adjust.Rows[0]["BK_OUT"].ToString() == "" ? new TimeSpan?() :  adjust.Rows[0]["BK_OUT"].ToTimeNull() };
                }
                if (adjust.Columns.Contains("ACTUAL_SHIFT"))
                    ent.ActualShift = adjust.Rows[0]["ACTUAL_SHIFT"].ToTrim();
                if (adjust.Columns.Contains("EMP_REMARK"))
                {
                    // Backslashes are removed and each double quote becomes two single quotes. For
                    // example, He said "ok"\ is stored as He said ''ok''. Supervisor remarks get
                    // the same treatment.
                    ent.EmpRemark = adjust.Rows[0]["EMP_REMARK"].ToTrim().Replace("\\", "");
                    ent.EmpRemark = ent.EmpRemark.ToTrim().Replace("\"", "''");
                }
                    
                if (adjust.Columns.Contains("SUP_REMARK"))
                {
                    ent.SupRemark = adjust.Rows[0]["SUP_REMARK"].ToTrim().Replace("\\","");
                    ent.SupRemark = ent.SupRemark.ToTrim().Replace("\"", "''");
                }
                    
                if (adjust.Columns.Contains("TYPE"))
                    ent.Type = adjust.Rows[0]["TYPE"].ToTrim();
                if (adjust.Columns.Contains("FILE_NAME"))
                    ent.FileName = adjust.Rows[0]["FILE_NAME"].ToTrim();
                // Adjustment columns are named "_ADJ" plus a number, and that number picks the
                // code category by position in the comma-separated AdjustCategory setting. With a
                // setting of "CAT1,CAT2", column "_ADJ2" is checked against CAT2. A suffix that is
                // missing or not numeric means position 1.
                string[] adj_cols = adjust.Columns.Cast<DataColumn>().Where(x => x.ColumnName.StartsWith("_ADJ")).Select(x => x.ColumnName).ToArray();
                if (adj_cols.Any())
                {
                    var param = new CodeParam()
                    {
                        Field = CodeParam.Fields.List,
                        Query = { InCategory = TimeSheetToken.AdjustCategory.Split(',').ToList() }
                    };
                    // The code list is fetched once for all configured categories and then
                    // filtered in memory for each column.
                    var codes = new CodeHandler(this.CredentialToken).Get(param);
                    foreach (string col in adj_cols)
                    {
                        int num = col.Replace("_ADJ", "").ToIntNull() ?? 1;
                        var dc = adjust.Columns[col];
                        if (dc != null)
                        {
                            // Only adjustment items the entity already has are updated. Columns
                            // for which the lookup gives null are ignored.
                            var item = ent.Adjust.Items[dc.ColumnName];
                            if (item != null)
                            {
                                item.Value = adjust.Rows[0][dc.ColumnName].ToTrim();
                                // The row filter matches the entered code within the chosen
                                // category. The matching code's DESC, split on commas, becomes the
                                // item's list. num - 1 must fall within the category list, or the
                                // index throws.
                                var code_rows = codes.Select("ISNULL(CODE,'')='" + adjust.Rows[0][dc.ColumnName].ToTrim() + "' AND CATEGORY = '" + TimeSheetToken.AdjustCategory.Split(',')[num - 1] + "'");
                                if (code_rows.Any())
                                {
                                    item.Items = code_rows[0]["DESC"].ToTrim().Split(',').ToList();
                                }
                            }
                        }
                    }
                }
                adj_cols = adjust.Columns.Cast<DataColumn>().Where(x => x.ColumnName.StartsWith("_VAL")).Select(x => x.ColumnName).ToArray();
                foreach (string col in adj_cols)
                {
                    var dc = adjust.Columns[col];
                    if (dc != null)
                    {
                        var item = ent.Value.Items[dc.ColumnName];
                        if (item != null)
                        {
                            item.Amount = adjust.Rows[0][dc.ColumnName].ToDouble();
                        }
                    }
                }
                foreach (DataColumn dc in adjust.Columns)
                {
                    if (dc.ColumnName.StartsWith("_VAL"))
                    {
                        var item = ent.Value.Items[dc.ColumnName];
                        if (item != null)
                        {
                            item.Amount = adjust.Rows[0][dc.ColumnName].ToDouble();
                        }
                    }
                }

                // Columns prefixed "_TXT" set free-text items. "_ROUTE" columns below set route
                // items, whose Text is later compared with the caller's EmpNo by GetLevel.
                foreach (DataColumn dc in adjust.Columns)
                {
                    if (dc.ColumnName.StartsWith("_TXT"))
                    {
                        var item = ent.Text.Items[dc.ColumnName];
                        if (item != null)
                        {
                            item.Text = adjust.Rows[0][dc.ColumnName].ToTrim();
                        }
                    }
                }
                foreach (DataColumn dc in adjust.Columns)
                {
                    if (dc.ColumnName.StartsWith("_ROUTE"))
                    {
                        var item = ent.Route.Items[dc.ColumnName];
                        if (item != null)
                        {
                            item.Text = adjust.Rows[0][dc.ColumnName].ToTrim();
                        }
                    }
                }
                // Job, activity and task numbers apply only when the loaded entity has a job
                // sheet; otherwise those columns are ignored.
                if (ent.JobSheet != null)
                {
                    if (adjust.Columns.Contains("JOB_NO"))
                        ent.JobSheet.JobNo = adjust.Rows[0]["JOB_NO"].ToTrim();
                    if (adjust.Columns.Contains("ACTIVITY_NO"))
                        ent.JobSheet.ActivityNo = adjust.Rows[0]["ACTIVITY_NO"].ToTrim();
                    if (adjust.Columns.Contains("TASK_NO"))
                        ent.JobSheet.TaskNo = adjust.Rows[0]["TASK_NO"].ToTrim();
                }

                // Only "on" or "Y" marks the entry disabled. In that case the hour figures
                // supplied in the adjustment are taken as given. Any other value clears Disabled
                // and keeps the loaded hours.
                if (adjust.Columns.Contains("DISABLED"))
                {
                    ent.Disabled = "";
                    if (adjust.Rows[0]["DISABLED"].ToTrim() == "on" || adjust.Rows[0]["DISABLED"].ToTrim() == "Y")
                    {
                        ent.Disabled = "Y";
                        if (adjust.Columns.Contains("ACCUM_HRS"))
                            ent.AccumHours = adjust.Rows[0]["ACCUM_HRS"].ToDouble();
                        if (adjust.Columns.Contains("WK_HRS"))
                            ent.WorkHours = adjust.Rows[0]["WK_HRS"].ToDouble();
                        if (adjust.Columns.Contains("NM_HRS"))
                            ent.NormalHours = adjust.Rows[0]["NM_HRS"].ToDouble();
                        if (adjust.Columns.Contains("EXT_HRS"))
                            ent.ExtraHours = adjust.Rows[0]["EXT_HRS"].ToDouble();
                        if (adjust.Columns.Contains("EXT_TI_HRS"))
                            ent.ExtraEarlyInHours = adjust.Rows[0]["EXT_TI_HRS"].ToDouble();
                        if (adjust.Columns.Contains("NM_HRS"))
                            ent.NormalHours = adjust.Rows[0]["NM_HRS"].ToDouble();
                        if (adjust.Columns.Contains("LT_HRS"))
                            ent.Late.Hours = adjust.Rows[0]["LT_HRS"].ToDouble();
                        if (adjust.Columns.Contains("UT_HRS"))
                            ent.Undertime.Hours = adjust.Rows[0]["UT_HRS"].ToDouble();
                        if (adjust.Columns.Contains("BK_HRS"))
                            ent.Break.Hours = adjust.Rows[0]["BK_HRS"].ToDouble();
                        if (adjust.Columns.Contains("BK_LT_HRS"))
                            ent.Break.LateHours = adjust.Rows[0]["BK_LT_HRS"].ToDouble();
                        if (adjust.Columns.Contains("PH_DAY"))
                            ent.PublicHoliday.Day = adjust.Rows[0]["PH_DAY"].ToDouble();
                        if (adjust.Columns.Contains("PH_HRS"))
                            ent.PublicHoliday.Hours = adjust.Rows[0]["PH_HRS"].ToDouble();

                        // Prefixed columns fill the item collections by name. "_OT" sets overtime
                        // hours and pairs with the "_AMT" column of the same suffix: "_OT1" takes
                        // its amount from "_AMT1". "_DR" sets day-rate hours, "_PR" public-holiday
                        // day-rate hours, and "_ALW" allowance amounts.
                        foreach (DataColumn dc in adjust.Columns)
                        {
                            if (dc.ColumnName.StartsWith("_OT"))
                            {
                                var item = ent.Overtime.Items[dc.ColumnName];
                                if (item != null)
                                {
                                    item.Hour = adjust.Rows[0][dc.ColumnName].ToDouble();
                                    if (adjust.Columns.Contains("_AMT" + dc.ColumnName.Replace("_OT", "")))
                                    {
                                        item.Amount = adjust.Rows[0]["_AMT" + dc.ColumnName.Replace("_OT", "")].ToDouble();
                                    }
                                }
                            }
                            else if (dc.ColumnName.StartsWith("_DR"))
                            {
                                var item = ent.DayRate.Items[dc.ColumnName];
                                if (item != null)
                                {
                                    item.Hour = adjust.Rows[0][dc.ColumnName].ToDouble();
                                }
                            }
                            else if (dc.ColumnName.StartsWith("_PR"))
                            {
                                var item = ent.DayRate.PublicHoliday.Items[dc.ColumnName];
                                if (item != null)
                                {
                                    item.Hour = adjust.Rows[0][dc.ColumnName].ToDouble();
                                }
                            }
                            else if (dc.ColumnName.StartsWith("_ALW"))
                            {
                                var item = ent.Allowance.Items[dc.ColumnName];
                                if (item != null)
                                {
                                    item.Amount = adjust.Rows[0][dc.ColumnName].ToDouble();
                                }
                            }
                        }
                    }
                }
            }
            return ent;
        }

        /// <summary>
        /// A single "," means no employee filter. Because that string contains a comma, Emp is
        /// still set, so the result is every employee within the caller's role scope. A real comma
        /// list, or a route request, also turns on role scoping. A null empNos makes Contains
        /// throw.
        /// </summary>
        public virtual DataTable Get(DateTime startDate, DateTime endDate, string empNos, string status = "", string filter = "",bool route = false, int? top = null, int? startAt = null)
        {
            var itm = new QueryItem()
            {
                StartDate = startDate,
                EndDate = endDate,
                Employees = empNos == "," ? null : empNos,
                Status = status,
                Filter = filter,
                Emp = empNos.Contains(",") | route ? new EmpItem() : null,
                Route = route ? new RouteItem() : null,
                Top = top,
                StartAt = startAt
            };
              
            return Get(itm);
        }
        /// <summary>
        /// Runs the query built from a screen item.
        /// </summary>
        public DataTable Get(QueryItem itm)
        {
            var param = GetParam(itm);
            var handler = new TimeSheetHandler(this.CredentialToken);
            return handler.Get(param);
        }
        
        /// <summary>
        /// Runs a parameter the caller has already built, skipping layout and role handling.
        /// </summary>
        public DataTable Get(TimeSheetParam param)
        {
            var handler = new TimeSheetHandler(this.CredentialToken);
            return handler.Get(param);
        }
        
        /// <summary>
        /// The batch-approve data type makes GetParam group by the layout's non-aggregate columns
        /// and order by employee.
        /// </summary>
        public DataTable GetBatch(string empNos, List<MapFieldItem> mapFieldGrouping, DateTime startDate, DateTime endDate)
        {
            var itm = new QueryItem()
            {
                Emp = new EmpItem() { CustomField = ",0" },
                Employees = empNos,
                MapFieldGrouping = mapFieldGrouping,
                StartDate = startDate,
                EndDate = endDate,
                DataType = "timesheetInBatchApprove"
            };
            return Get(itm);
        }
        
        public DataTable GetInOut(DateTime startDate, DateTime endDate, string empNos)
        {
            // Builds a quoted SQL IN list and doubles any single quote inside a number. "A1,B'2"
            // becomes ('A1','B''2'). Null or empty input gives an empty string.
            string concated_empnos = !string.IsNullOrEmpty(empNos) ? "('" + String.Join("','", new List<string>(empNos.Split(',').Select(e => e.Replace("'", "''")))) + "')" : "";

            var handler = new TimeSheetHandler(this.CredentialToken);
            return handler.GetInOut(startDate, endDate, concated_empnos);
        }

        /// <summary>
        /// Returns the meal breaks of the record's shift merged with the breaks stored for the
        /// record. The shift is found by workgroup, weekday and the actual shift when set, else the
        /// scheduled shift. The result is null when no shift definition exists.
        /// </summary>
        public IEnumerable<BreakEntity> GetBreak(int id)
        {
            var mgr = new TimeSheetManager(this.CredentialToken, this.TimeSheetToken);
            var ent = mgr.GetEntity(id);
            var handler = new TimeBreakHandler(this.CredentialToken);
            var breaks = handler.GetEntities(id);
            var mgrs = new ShiftManager(this.CredentialToken);
            var ent_shift = mgrs.GetEntity(ent.WorkGroup, string.IsNullOrEmpty(ent.ActualShift) ? ent.Shift : ent.ActualShift, ent.WeekDay);
            if (ent_shift != null)
            {
                var merges = ent_shift.MealBreakList;
                var handlerb = new BreakHandler(this.CredentialToken);
                merges = handlerb.Merge(merges, breaks);
                return merges;
            }
            return null;
        }

        /// <summary>
        /// Returns the caller's approval level for one employee. The result is empty when the role
        /// query finds no link to that employee. HR always gets "A". A supervisor gets LEVEL from
        /// the row whose SUP_NO is the caller's user id. Any other role gets empty.
        /// </summary>
        public string GetLevel(string empNo)
        {
            var param = new QueryItem { FlowType = "timesheet", Employees = empNo };
            var dt = new EmpManager(this.CredentialToken).GetByRole(param);
            if (dt.Rows.Count == 0)
            {
                return string.Empty;
            }
            string level = string.Empty;
            if (this.CredentialToken.Role == "hr")
            {
                level = "A";
            }
            else  if (this.CredentialToken.Role == "sup")
            {
                var dv = dt.DefaultView;
                dv.RowFilter = "SUP_NO = '" + this.CredentialToken.UserId + "'";
                if ( dv.Count > 0)
                {
                    level = dv[0]["LEVEL"].ToTrim();
                }
            }
            return level;
        }
                
        /// <summary>
        /// A route overrides the role level: the 1-based position of the first route item whose
        /// Text is the caller's EmpNo becomes the level. Route items X, caller, Y give "2". A
        /// non-empty level changes the entity to "Approved (level)" and stamps the approver and
        /// today's date without time.
        /// </summary>
        public string GetLevel(TimeSheetEntity ent)
        {
            string level = GetLevel(ent.EmpNo);
            for (var i = 0; i < ent.Route.Items.Count; i++)
            {
                if (ent.Route.Items.ElementAt(i).Value.Text == this.CredentialToken.EmpNo)
                {
                    level = (i + 1).ToString();
                    break;
                }
            }
            if (!string.IsNullOrEmpty(level))
            {
                ent.Status = "Approved (" + level + ")";
                ent.ApprovedBy = this.CredentialToken.UserId;
                ent.ApprovedDate = DateTime.Now.Date;
            }
            return level;
        }

        /// <summary>
        /// Maps employee number to approval level. Only supervisors get entries, and the first row
        /// for an employee wins when several are returned.
        /// </summary>
        public Dictionary<string, string> GetFlows()
        {
            var param = new QueryItem { FlowType = "timesheet" };
            var dt = new EmpManager(this.CredentialToken).GetByRole(param);
            var flow = new Dictionary<string, string>();
            if (this.CredentialToken.Role == "sup")
            {
                foreach (DataRow dr in dt.Rows)
                {
                    if (!flow.ContainsKey(dr["EMP_NO"].ToTrim()))
                    {
                        flow.Add(dr["EMP_NO"].ToTrim(), dr["LEVEL"].ToTrim());
                    }
                }
            }
            return flow;
        }

        /// <summary>
        /// Adds APPROVER_NAME and APPROVER_NO to the table, so a second call on the same table
        /// throws DuplicateNameException. "0" seeds both lookup lists so the IN queries are never
        /// empty. Each row takes the first approval returned for its employee, and the name is
        /// filled only when that supervisor's employee record is found.
        /// </summary>
        public void GetApproverNo(DataTable dt)
        {
            List<string> listEmpNo = new List<string>();
            listEmpNo.Add("0");
            foreach (DataRow dr in dt.Rows)
            {
                string emp_no = dr["EMP_NO"].ToTrim();
                if (!listEmpNo.Contains(emp_no))
                {
                    listEmpNo.Add(emp_no);
                }
            }
            DataColumn dataColumnName = new DataColumn("APPROVER_NAME");
            DataColumn approverDataColumn = new DataColumn("APPROVER_NO");
            dt.Columns.Add(dataColumnName);
            dt.Columns.Add(approverDataColumn);
            var approvalParam = new ApprovalParam() { Query = { Module = "TimeSheet", Flow = "timesheet", InEmpNo = listEmpNo} };
            var approvals = new ApprovalHandler(this.CredentialToken).GetEntities(approvalParam);
            List<string> listSupNo = new List<string>();
            listSupNo.Add("0");
            foreach (ApprovalEntity p in approvals)
            {
                if (!listSupNo.Contains(p.SupNo))
                {
                    listSupNo.Add(p.SupNo);
                }
            }
            var empParam = new EmpParam() { OrderBy = EmpParam.OrderBys.EmpName, Query = { InEmpNo = listSupNo } };
            var manager = new Lorrerex.Solution.Shared.Handlers.EmpHandler(this.CredentialToken).GetEntities(empParam);
            foreach (DataRow row in dt.Rows)
            {
                var empNo = row["EMP_NO"].ToTrim();
                var apps = approvals.Where(a => a.EmpNo == empNo);
                if (apps.Any())
                {
                    var appSupNo = apps.First().SupNo;
                    row["APPROVER_NO"] = appSupNo;
                    var ems = manager.Where(e => e.EmpNo == appSupNo);
                    if (ems.Any())
                    {
                        row["APPROVER_NAME"] = ems.First().EmpName;
                    }
                }
            }
        }

        /// <summary>
        /// Works like GetApproverNo but adds only APPROVER_NAME. It holds the supervisor number
        /// until the name lookup succeeds, so a missing employee record leaves the number visible.
        /// </summary>
        public void GetApproverName(DataTable dt)
        {
            List<string> listEmpNo = new List<string>();
            listEmpNo.Add("0");
            foreach (DataRow dr in dt.Rows)
            {
                string emp_no = dr["EMP_NO"].ToTrim();
                if (!listEmpNo.Contains(emp_no))
                {
                    listEmpNo.Add(emp_no);
                }
            }
            DataColumn dataColumnName = new DataColumn("APPROVER_NAME");
            dt.Columns.Add(dataColumnName);
            var approvalParam = new ApprovalParam() { Query = { Module = "TimeSheet", Flow = "timesheet", InEmpNo = listEmpNo } };
            var approvals = new ApprovalHandler(this.CredentialToken).GetEntities(approvalParam);
            List<string> listEmpNoApprovals = new List<string>();
            listEmpNoApprovals.Add("0");
            foreach (var p in approvals)
            {
                if (!listEmpNoApprovals.Contains(p.SupNo))
                {
                    listEmpNoApprovals.Add(p.SupNo);
                }
            }
            var empParam = new EmpParam() { OrderBy = EmpParam.OrderBys.EmpName, Query = { InEmpNo = listEmpNoApprovals } };
            var manager = new Lorrerex.Solution.Shared.Handlers.EmpHandler(this.CredentialToken).GetEntities(empParam);
            foreach (DataRow row in dt.Rows)
            {
                var empNo = row["EMP_NO"].ToTrim();
                var apps = approvals.Where(a => a.EmpNo == empNo);
                if (apps.Any())
                {
                    var appSupNo = apps.First().SupNo;
                    row["APPROVER_NAME"] = appSupNo;
                    var ems = manager.Where(e => e.EmpNo == appSupNo);
                    if (ems.Any())
                    {
                        row["APPROVER_NAME"] = ems.First().EmpName;
                    }
                }
            }
        }

        /// <summary>
        /// Adds APPROVED_BY_NAME. Rows with a blank approver are left out of the lookup. Each cell
        /// starts as the approver number and is replaced by the name when one is found.
        /// </summary>
        public void GetApprovedByName(DataTable dt)
        {
            List<string> listEmpNo = new List<string>();
            listEmpNo.Add("0");
            foreach (DataRow dr in dt.Rows)
            {
                string emp_no = dr["APPROVED_BY"].ToTrim();
                if (!string.IsNullOrEmpty(emp_no) && !listEmpNo.Contains(emp_no))
                {
                    listEmpNo.Add(emp_no);
                }
            }
            dt.Columns.Add(new DataColumn("APPROVED_BY_NAME"));
            var empParam = new EmpParam() { OrderBy = EmpParam.OrderBys.EmpName, Query = { InEmpNo = listEmpNo } };
            var manager = new Lorrerex.Solution.Shared.Handlers.EmpHandler(this.CredentialToken).GetEntities(empParam);
            foreach (DataRow row in dt.Rows)
            {
                var approvedBy = row["APPROVED_BY"].ToTrim();
                row["APPROVED_BY_NAME"] = approvedBy;
                if (!string.IsNullOrEmpty(approvedBy))
                {
                    var ems = manager.Where(e => e.EmpNo == approvedBy);
                    if (ems.Any())
                    {
                        row["APPROVED_BY_NAME"] = ems.First().EmpName;
                    }
                }
            }
        }

        /// <summary>
        /// Adds two comma lists per row from the punch journal: punch times and temperatures. When
        /// there are no shifts or no journal entries it returns before adding the columns, so
        /// callers must check that the columns exist.
        /// </summary>
        public void GetJournal(DataTable dt, DateTime startDate, DateTime endDate, string empNos)
        {
            var shifts = new ShiftHandler(this.CredentialToken).Get(new ShiftParam() { Field = ShiftParam.Fields.ShiftTiming, OrderBy = ShiftParam.OrderBys.WorkGroup_Shift_Weekday });
            if (shifts.Rows.Count == 0)
                return;
            // The journal window runs from one day before the start to two days after the end, so
            // each day's window can begin before midnight or run into the next day.
            var param = new JournalParam() { OrderBy = JournalParam.OrderBys.EmpNo_DateTime, Query = { GreaterEqualDateTime = startDate.AddDays(-1), LesserEqualDateTime = endDate.AddDays(2) } };
            if (!string.IsNullOrEmpty(empNos))
            {
                param.Query.InEmpNo = empNos.Split(',').ToList();
            }
            var journals = new Lorrerex.Solution.TimeSheet.Handlers.Import.JournalHandler(this.CredentialToken).Get(param);
            if (journals.Rows.Count == 0)
                return;

            dt.Columns.Add(new DataColumn("TEMPERATURE"));
            dt.Columns.Add(new DataColumn("OTHER_TIMINGS"));
            foreach (DataRow dr in dt.Rows)
            {
                var workgroup = dr["WORKGROUP"].ToTrim();
                var shift = dr["SHIFT"].ToTrim();
                // The first shift definition with the row's workgroup and shift is used. The
                // weekday is not compared.
                var shift_row = shifts.AsEnumerable().Where(s => s.Field<string>("WORKGROUP").ToTrim() == workgroup.ToTrim() && s.Field<string>("SHIFT").ToTrim() == shift.ToTrim()).FirstOrDefault();
                TimeSpan? day2_bt = null;
                if (shift_row != null)
                {
                    // DAY2_BT is the time of day that starts the row's 24-hour window. If it falls
                    // after the shift's TIMEIN, it is negated so the window starts on the previous
                    // day. For a date of 1 May, 05:00 with TIMEIN 08:00 gives 1 May 05:00 to 2 May
                    // 05:00. 22:00 with TIMEIN 08:00 gives -22h, so 30 Apr 02:00 to 1 May 02:00. A
                    // null value or no shift falls back to 06:00.
                    day2_bt = shift_row.Field<TimeSpan?>("DAY2_BT");
                    if (day2_bt > shift_row.Field<TimeSpan?>("TIMEIN"))
                    {
                        day2_bt = - day2_bt;
                    }
                }
                TimeSpan time = day2_bt ?? new TimeSpan(6, 0, 0);
                var date = dr["DATE"].ToDateTime().Add(time);

                // Journal rows are already ordered by employee and time, so the Nth temperature
                // and the Nth time in the two lists belong to the same punch.
                var data = (from j in journals.AsEnumerable()
                            where j.Field<string>("EMP_NO").ToTrim() == dr["EMP_NO"].ToTrim()
                                && j.Field<DateTime>("DATE_TIME").ToDateTime() >= date && j.Field<DateTime>("DATE_TIME").ToDateTime() < date.AddDays(1)
                            select new { DateTime = j.Field<DateTime>("DATE_TIME").ToDateTime().ToString("HH:mm:ss"), Temperature = j.Field<Double?>("TEMPERATURE").ToDoubleNull() }).ToList();
                dr["TEMPERATURE"] = string.Join(",", data.Select(d => d.Temperature).ToList());
                dr["OTHER_TIMINGS"] = string.Join(",", data.Select(d => d.DateTime).ToList());
            }
        }

        /// <summary>
        /// Starts from the calendar's workgroup and shift for the day. A timesheet row with status
        /// "A" overrides them, and its actual shift wins over the scheduled one. A work code is
        /// returned only when a timesheet row exists and the shift is defined; otherwise the result
        /// is empty.
        /// </summary>
        public string GetWorkCode(string empNo, DateTime date)
        {
            string workcode = string.Empty;
            string workGroup = string.Empty, shift = string.Empty;
            var param = new CalendarParam() { Query = { EmpNo = empNo, GreaterEqualDate = date, LesserEqualDate = date } };
            var dt = new CalendarHandler(this.CredentialToken).Get(param);
            if (dt.Rows.Count > 0)
            {
                workGroup = dt.Rows[0]["GROUP_CODE"].ToTrim();
                shift = dt.Rows[0]["SHIFT"].ToTrim();
            }

            var timesheet = this.Get(date, date, empNo);
            if ((timesheet.Rows.Count > 0) && timesheet.Rows[0]["STATUS"].ToTrim() == "A")
            {
                workGroup = timesheet.Rows[0]["WORKGROUP"].ToTrim();
                shift = timesheet.Rows[0]["SHIFT"].ToTrim();
                var ans = timesheet.Rows[0]["ACTUAL_SHIFT"].ToTrim();
                if (!string.IsNullOrEmpty(ans))
                {
                    shift = ans;
                }
            }

            var param_shift = new ShiftParam() { Query = { WorkGroup = workGroup, Shift = shift } };
            var dt_shift = new ShiftHandler(this.CredentialToken).Get(param_shift);
            
            if (timesheet.Rows.Count > 0 && dt_shift.Rows.Count > 0)
            {
                workcode = dt_shift.Rows[0]["WORK_CODE"].ToTrim();
            }

            return workcode;
        }

        /// <summary>
        /// When StDate is "2", the work-day table is looked up by the employee's employment state,
        /// and "_Blank" stands for an empty state. Otherwise the state is empty. A matching
        /// work-day row replaces the given work code, which is returned unchanged when none
        /// matches.
        /// </summary>
        public string GetWorkDay(DateTime date, string empNo, string workCode)
        {
            string state = string.Empty;

            if (TimeSheetToken.StDate == "2")
            {
                var paramempment = new Lorrerex.Solution.Shared.Params.EmploymentParam() { Field = Lorrerex.Solution.Shared.Params.EmploymentParam.Fields.List, Query = { EmpNo = empNo } };
                DataTable empment = new BaseHandler(CredentialToken).Get<EmploymentEntity>(paramempment);

                if (empment.Rows.Count > 0)
                {
                    state = empment.Rows[0]["State"].ToString();
                }

                if (string.IsNullOrEmpty(state))
                {
                    state = "_Blank";
                }
            }
            var dt = new WorkDayHandler(this.CredentialToken).Get(date, state);

            if (dt.Rows.Count > 0)
            {
                return dt.Rows[0]["WORKCODE"].ToTrim();
            }
            return workCode;
        }

        public EmpEntity GetEmployee(string empNo)
        {
            var param = new EmpParam() { Query = { EmpNo = empNo } };
            return new EmpManager(this.CredentialToken).GetEntity<EmpEntity>(param);
        }

        /// <summary>
        /// Saves a new extra entry built from record id. The data set must hold a "timesheet" table
        /// with at least one row. Steps run in this order because ProcessManager needs the status,
        /// calendar and pay-week data already on the entity.
        /// </summary>
        public virtual int Insert(int? id, string status, DataSet ds, object obj = null)
        {
            var ent = GetNewEntity(id, ds.Tables["timesheet"]);
            var dr = ds.Tables["timesheet"].Rows[0];
            // Times are set again from the same row with the non-nullable conversion, replacing
            // the nullable values GetIEntity placed on the entity.
            ent.TimeIn = dr["TIMEIN"].ToTime();
            ent.TimeOut = dr["TIMEOUT"].ToTime();

            PendingBlank(ent, status);
            // Calendar data for the single day. When any StDate setting exists, the work code is
            // then replaced through GetWorkDay.
            var handlerCal = new CalendarHandler(this.CredentialToken);
            handlerCal.Load(ent.Date.Value, ent.Date.Value, ent.EmpNo);
            if (handlerCal.Find(ent.EmpNo, ent.Date.Value))
            {
                ent.Calendar.WorkGroup = handlerCal.CurrentRow["GROUP_CODE"].ToTrim();
                ent.Calendar.Shift = handlerCal.CurrentRow["SHIFT"].ToTrim();
                ent.Calendar.WorkCode = handlerCal.CurrentRow["WORKCODE"].ToTrim();
                if (!string.IsNullOrEmpty(TimeSheetToken.StDate))
                {
                    ent.Calendar.WorkCode = GetWorkDay(ent.Date.Value, ent.EmpNo, ent.Calendar.WorkCode);
                }
            }
            // Pay-week data for the day. When no period row is found, Period is cleared, which the
            // Delete overloads read as no weekly sheet to refresh.
            var handlerEmpPeriod = new EmpPeriodHandler(this.CredentialToken);
            handlerEmpPeriod.Load(ent.Date.Value, ent.Date.Value, ent.EmpNo);
            if (handlerEmpPeriod.Find(ent.EmpNo, ent.Date.Value))
            {
                ent.Week.WorkGroup = handlerEmpPeriod.CurrentRow["WORKGROUP"].ToTrim();
                ent.Week.Shift = handlerEmpPeriod.CurrentRow["SHIFT"].ToTrim();
                ent.Week.Period = handlerEmpPeriod.CurrentRow["PERIOD"].ToTrim();
                ent.Week.StartDate = handlerEmpPeriod.CurrentRow["START_DATE"].ToDate();
                ent.Week.EndDate = handlerEmpPeriod.CurrentRow["END_DATE"].ToDate();
                ent.Week.ProrateDate = handlerEmpPeriod.CurrentRow["PRORATE_DATE"].ToDate();
                ent.Week.ShiftHours = handlerEmpPeriod.CurrentRow["OT_MIN"].ToDoubleNull();
            }
            else
            {
                ent.Week.Period = null;
            }

            // The processed entity, not the loaded one, is checked for allowances and written.
            var new_ent = new ProcessManager(CredentialToken, TimeSheetToken).Process(ent);

            CheckAllowance(new_ent);
            return Insert(new_ent, obj);
        }

        public ResultItem Insert(TimeSheetItem itm,bool audit = false)
        {
            try
            {
                var result = new ResultItem()
                {
                    Message = "Record has been inserted.",
                    Status = (int)ItemStatus.Success
                };
                return result;
            }
            catch (Exception e)
            {
                return new ResultItem() { Message = e.Message, Status = (int)ItemStatus.Failed };
            }
        }

        /// <summary>
        /// Re-saves an existing record. Without a "timesheet" table, Tables returns null, no
        /// overlay is applied and the stored values are just reprocessed; Reprocess depends on this
        /// by passing an empty DataSet. Non-empty remark arguments replace remarks from the
        /// adjustment.
        /// </summary>
        public virtual int UpdateChanges(int id, string status, DataSet ds, object obj = null, string empRemark = null, string supRemark = null)
        {
            var ent = GetEntity(id, ds.Tables["timesheet"]);
            if (!string.IsNullOrEmpty(empRemark))
                ent.EmpRemark = empRemark;
            if (!string.IsNullOrEmpty(supRemark))
                ent.SupRemark = supRemark;
            PendingBlank(ent, status);
            
            // The break table has one row, and each column name is a break code. An existing break
            // with that code has its Unit updated; otherwise a new break linked to this record is
            // inserted.
            if (ds.Tables.Contains("timesheet_break"))
            {
                var dt_break = ds.Tables["timesheet_break"];
                if (dt_break.Rows.Count > 0)
                {
                    var handler = new TimeBreakHandler(this.CredentialToken);
                    var breaks = handler.GetEntities(id);
                    var empNo = ent.EmpNo;
                    var date = ent.Date;
                    foreach (DataColumn dc in dt_break.Columns)
                    {
                        var brk = breaks.Where(ent_b => dc.ColumnName.Trim() == ent_b.Code);
                        if (brk.Any())
                        {
                            var brk_ent = brk.ElementAt(0);
                            brk_ent.Unit = dt_break.Rows[0][dc.ColumnName].ToDouble();
                            handler.Update(brk_ent);
                        }
                        else
                        {
                            var brk_ent = new TimeBreakEntity()
                            {
                                LinkId = id,
                                EmpNo = empNo,
                                Date = date,
                                Code = dc.ColumnName,
                                Unit = dt_break.Rows[0][dc.ColumnName].ToDouble()
                            };
                            handler.Insert(brk_ent);
                        }
                    }
                }
            }

            var handlerCal = new CalendarHandler(this.CredentialToken);
            handlerCal.Load(ent.Date.Value, ent.Date.Value, ent.EmpNo);
            if (handlerCal.Find(ent.EmpNo, ent.Date.Value))
            {
                ent.Calendar.WorkGroup = handlerCal.CurrentRow["GROUP_CODE"].ToTrim();
                ent.Calendar.Shift = handlerCal.CurrentRow["SHIFT"].ToTrim();
                ent.Calendar.WorkCode = handlerCal.CurrentRow["WORKCODE"].ToTrim();
                if (!string.IsNullOrEmpty(TimeSheetToken.StDate))
                {
                    ent.Calendar.WorkCode = GetWorkDay(ent.Date.Value, ent.EmpNo, ent.Calendar.WorkCode);
                }
            }
            var handlerEmpPeriod = new EmpPeriodHandler(this.CredentialToken);
            handlerEmpPeriod.Load(ent.Date.Value, ent.Date.Value, ent.EmpNo);
            if (handlerEmpPeriod.Find(ent.EmpNo, ent.Date.Value))
            {
                ent.Week.WorkGroup = handlerEmpPeriod.CurrentRow["WORKGROUP"].ToTrim();
                ent.Week.Shift = handlerEmpPeriod.CurrentRow["SHIFT"].ToTrim();
                ent.Week.Period = handlerEmpPeriod.CurrentRow["PERIOD"].ToTrim();
                ent.Week.StartDate = handlerEmpPeriod.CurrentRow["START_DATE"].ToDate();
                ent.Week.EndDate = handlerEmpPeriod.CurrentRow["END_DATE"].ToDate();
                ent.Week.ProrateDate = handlerEmpPeriod.CurrentRow["PRORATE_DATE"].ToDate();
                ent.Week.ShiftHours = handlerEmpPeriod.CurrentRow["OT_MIN"].ToDoubleNull();
            }
            else
            {
                ent.Week.Period = null;
            }
            
            var new_ent = new ProcessManager(CredentialToken,TimeSheetToken).Process(ent);
            
            CheckAllowance(new_ent);
            return Update(new_ent,obj);
        }

        /// <summary>
        /// Writes the status. Summary and weekly sheets are refreshed only when the handler reports
        /// changed rows.
        /// </summary>
        public int UpdateStatus(TimeSheetEntity ent, object obj = null)
        {
            var result = new TimeSheetHandler(this.CredentialToken).Update(ent);
            if (result > 0)
            {
                new SumSheetManager(this.CredentialToken).UpdateStatus(ent);
                new WeeklySheetManager(this.CredentialToken).Update(ent, true);
            }
            return result;
        }

        /// <summary>
        /// Inserts, and on success rebuilds the summary and weekly sheets for the entity's day.
        /// </summary>
        public virtual int Insert(ITimeSheetEntity ient, object obj = null)
        {
            var ent = (TimeSheetEntity)ient;
            var result = new TimeSheetHandler(this.CredentialToken).Insert(ent, obj);
            if (result > 0)
            {
                new SumSheetManager(this.CredentialToken).Update(ent);
                new WeeklySheetManager(this.CredentialToken).Update(ent, true);
            }
            return result;
        }

        /// <summary>
        /// After the write, the record is reloaded through CheckGet (its allowed flag is not read)
        /// to find approvers for the push message. With a route, the route's pending approver is
        /// used; otherwise the first distinct level-1 supervisor of the employee, or null when none
        /// exists. The push result does not affect the returned row count.
        /// </summary>
        public virtual int Update(ITimeSheetEntity ient, object obj = null)
        {
            var ent = (TimeSheetEntity)ient;
            var result = new TimeSheetHandler(this.CredentialToken).Update(ent, obj);
            if (result > 0)
            {
                new SumSheetManager(this.CredentialToken).Update(ent);
                new WeeklySheetManager(this.CredentialToken).Update(ent, true);
            }

            var itm = this.CheckGet(ent.Id, out bool allowed);
            var rq = new RouteItem { Role = this.CredentialToken.Role, EmpNo = itm.Employee.EmpNo, TransId = itm.TimeSheet.Id, FlowType = "timesheet" };
            var routing = new TimeSheetRouteManager(this.CredentialToken, this.TimeSheetToken, rq);
            if (routing.HasRoute)
            {
                itm.Approvers = routing.Approvers;
                itm.Approver = routing.PendingApprover;
            }
            else
            {
                var approvalmanager = new ApprovalManager(this.CredentialToken, this.TimeSheetToken);
                var p = new QueryItem();
                p.Employees = String.Join(",", new string[] { itm.TimeSheet.EmpNo });
                p.Module = "TimeSheet";
                p.FlowType = "timesheet";
                var searchapp = approvalmanager.Get(p).AsEnumerable().ToList().Where(x => x.Field<int>("LEVEL") == 1).Select(y => y.Field<string>("SUP_NO").ToTrim()).Distinct();
                itm.Approver = new Approver()
                {
                    EmpNo = searchapp.FirstOrDefault()

                };
            }
            this.Push(itm, "Update");
            return result;
        }
        
        /// <summary>
        /// Sets one status on all records of the listed employees within the date range. An empty
        /// list returns zeros without touching anything. HR updates everyone in one call with the
        /// suffix "(A)". Other roles update each employee with their own level, so "Approved" at
        /// level 2 becomes "Approved (2)". The returned count is from the last call only. An audit
        /// entry is written whenever the count is not negative, including zero.
        /// </summary>
        public Tuple<int, int, int> UpdateStatus(string status, List<string> empNos, DateTime? startDate, DateTime? endDate, ConditionItem itm = null)
        {
            if (empNos.Count == 0)
                return Tuple.Create(0, 0, 0);
            int done = 0;
            int breaktiming = 0;
            int duplicate = 0;
            var handler = new TimeSheetHandler(this.CredentialToken);
            var wfmanager = new Lorrerex.Solution.Shared.Managers.ActionManager(this.CredentialToken);
            if (this.CredentialToken.Role == "hr")
            {
                var ent = new TimeSheetEntity() { Status = string.Format("{0} (A)", status), ApprovedBy = this.CredentialToken.UserId };
                var param = new TimeSheetParam() { Query = { InEmpNo = empNos, GreaterEqualDate = startDate, LesserEqualDate = endDate } };
                if (itm != null)
                {
                    param.Query.IsLeave = itm.IsLeave;
                    param.Query.IsOdd = itm.IsOdd;
                    param.Query.IsOff = itm.IsOff;
                }
                done = handler.UpdateStatus(ent, param);
                if (done > -1)
                {
                    var parm = new Dictionary<string, object>
                        {
                            { "Status", ent.Status },
                            { "Approved By", this.CredentialToken.UserId },
                            { "Employees", string.Join(",",param.Query.InEmpNo) },{ "From Date", param.Query.GreaterEqualDate },{ "To Date", param.Query.LesserEqualDate }
                        };
                    wfmanager.Insert("Update Timesheet Status", parm);
                }
            }
            else
            {
                var mgr = new TimeSheetManager(this.CredentialToken);
                foreach (string empNo in empNos)
                {
                    var ent = new TimeSheetEntity() { Status = string.Format("{0} ({1})", status, mgr.GetLevel(empNo)), ApprovedBy = this.CredentialToken.UserId };
                    TimeSheetParam param = new TimeSheetParam() { Query = { EmpNo = empNo, GreaterEqualDate = startDate, LesserEqualDate = endDate } };
                    done = handler.UpdateStatusInSum(ent, param);
                    if (done > -1)
                    {
                        var parm = new Dictionary<string, object>();
                        parm.Add("Status", ent.Status);
                        parm.Add("Approved By", ent.ApprovedBy);
                        parm.Add("Employees", string.Join(",", new string[] { param.Query.EmpNo }));
                        parm.Add("From Date", param.Query.GreaterEqualDate);
                        parm.Add("To Date", param.Query.LesserEqualDate);
                        wfmanager.Insert("Update Timesheet Status", parm);
                    }
                }
            }
            return Tuple.Create(done, breaktiming, duplicate);
        }

        /// <summary>
        /// Status codes map to text: "P" becomes "Pending (stage)", "A" becomes "Approved", "R"
        /// becomes "Rejected". Other codes leave the status as it is. Approve and Reject actions,
        /// in any letter case, stamp the caller and today's date. Exceptions are turned into a
        /// Failed result instead of being thrown.
        /// </summary>
        public ResultItem UpdateStatus(TimeSheetItem itm, string action = "",bool audit = false)
        {
            try
            {
                var ent = itm.TimeSheet;
                if (!string.IsNullOrEmpty(itm.Status.SubmitType))
                {
                    ent.Type = itm.Status.SubmitType;
                }
                if(itm.Status.Stage != null)
                {
                    ent.Stage = itm.Status.Stage;
                }
                if (!string.IsNullOrEmpty(itm.Status.Status))
                {
                    switch (itm.Status.Status)
                    {
                        case "P":
                            ent.Status = "Pending (" + itm.Status.Stage.ToInt() + ")";
                            break;
                        case "A":
                            ent.Status = "Approved";
                            break;
                        case "R":
                            ent.Status = "Rejected";
                            break;
                    }
                }
                if (string.Equals(action, "APPROVE", StringComparison.OrdinalIgnoreCase) || string.Equals(action, "REJECT", StringComparison.OrdinalIgnoreCase))
                {
                    ent.ApprovedBy = this.CredentialToken.UserId;
                    ent.ApprovedDate = DateTime.Now.Date;
                }
                var result = new TimeSheetHandler(this.CredentialToken).Update(ent);

                var resultitm = new ResultItem()
                {
                    Message = "Record has been inserted.",
                    Status = (int)ItemStatus.Success
                };
                return resultitm;
            }
            catch (Exception e)
            {
                return new ResultItem() { Message = e.Message, Status = (int)ItemStatus.Failed };
            }
        }

        /// <summary>
        /// Job sheet entries are cleared only when ImportJob is "1", and the summary row only when
        /// SplitShift is "1". Both happen before the timesheet row is deleted.
        /// </summary>
        public int Delete(string empNo, DateTime date)
        {
            if (TimeSheetToken.ImportJob == "1")
            {
                new JobSheetHandler(this.CredentialToken).Clean(empNo, date);
            }
            if (TimeSheetToken.SplitShift == "1")
            {
                new SumSheetManager(this.CredentialToken).Delete(empNo, date);
            }
            var param = new TimeSheetParam() { Query = { EmpNo = empNo, Date = date } };
            var handler = new TimeSheetHandler(this.CredentialToken);
            var ent = handler.GetEntity<TimeSheetEntity>(param);
            return handler.Delete(ent);
        }

        /// <summary>
        /// Deletes the employee's records in the range as one entity built from the query result.
        /// An empty result returns 0 at once. The weekly sheet is refreshed only when the entity
        /// has a pay period.
        /// </summary>
        public int Delete(string empNo, DateTime startDate, DateTime endDate, object obj = null)
        {
            var dts = Get(startDate, endDate, empNo);
            if (dts.Rows.Count == 0)
                return 0;
            var handler = new TimeSheetHandler(this.CredentialToken);
            var ent = handler.ToEntity(dts, TimeSheetToken);
            var result = handler.Delete(ent, null);
            if (!string.IsNullOrEmpty(ent.Week.Period))
                new WeeklySheetManager(this.CredentialToken).Update(ent, true);
            return result;
        }

        /// <summary>
        /// For a typed ("$") entry, the remaining entries of the day are counted after the delete.
        /// Zero or one left removes the summary row. Two or more rebuild it using the day's
        /// calendar data, and the summary manager's result is returned instead of the delete count.
        /// With three entries, deleting one leaves two, so the summary is rebuilt.
        /// </summary>
        public int Delete(int? id, object obj = null)
        {
            var handler = new TimeSheetHandler(this.CredentialToken);
            var ent = GetEntity(id);
            var result = handler.Delete(ent, obj);
            if (!string.IsNullOrEmpty(ent.Type))
            {
                var manager = new SumSheetManager(this.CredentialToken);
                if (handler.Get(new TimeSheetParam { Query = { EmpNo = ent.EmpNo, Date = ent.Date.Value } }).Rows.Count < 2)
                {
                    return manager.Delete(ent.EmpNo, ent.Date.Value);
                }
                else
                {
                    var param = new CalendarParam() { Query = { EmpNo = ent.EmpNo, Date = ent.Date.Value } };
                    var dt = new CalendarHandler(this.CredentialToken).Get(param);
                    if (dt.Rows.Count > 0)
                    {
                        ent.Calendar.WorkGroup = dt.Rows[0]["GROUP_CODE"].ToTrim();
                        ent.Calendar.Shift = dt.Rows[0]["SHIFT"].ToTrim();
                        ent.Calendar.WorkCode = dt.Rows[0]["WORKCODE"].ToTrim();
                    }
                    return manager.Update(ent);
                }
            }
            else if (!string.IsNullOrEmpty(ent.Week.Period))
                new WeeklySheetManager(this.CredentialToken).Update(ent, true);
            return result;
        }

        /// <summary>
        /// Reprocesses the first record of the day whose scheduled shift matches. The empty DataSet
        /// means stored values are recalculated without edits. Returns 0 when no shift matches.
        /// </summary>
        public int Reprocess(string empNo, DateTime date, string shift, string status)
        {
            var dt = Get(date, date, empNo);
            int result = 0;
            foreach (DataRow dr in dt.Rows)
            {
                if (dr["SHIFT"].ToTrim() == shift)
                {
                    result = UpdateChanges(dr["ID"].ToInt(), status, new DataSet());
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Only the first record with a blank status is reprocessed, so pending or approved entries
        /// keep their figures. Returns 0 when every record has a status.
        /// </summary>
        public int Reprocess(string empNo, DateTime date, string status)
        {
            var dt = Get(date, date, empNo);
            int result = 0;
            foreach (DataRow dr in dt.Rows)
            {
                if (string.IsNullOrEmpty(dr["STATUS"].ToTrim()))
                {
                    result = UpdateChanges(dr["ID"].ToInt(), status, new DataSet());
                    break;
                }
            }
            return result;
        }

        public int SyncReprocess(string empNo, DateTime date, string status)
        {
            return Reprocess(empNo, date, status);
        }

        /// <summary>
        /// Appends one total row with SUM "1" and a time-based ID, adding up every Double column.
        /// Requires the ID, SUM, TYPE, PERIOD and SHIFT columns; CreateSum adds SUM. Rows with no
        /// SUM mark are left out when TYPE is set but not "C", or when a PERIOD is set. Marked rows
        /// are left out when their shift starts with "$" and a period is set. An empty table gets
        /// no total row.
        /// </summary>
        public void CreateTotal(DataTable dt)
        {
            if (dt.Rows.Count > 0)
            {
                var total = dt.NewRow();
                total["ID"] = DateTime.Now.ToString("HHmmssff");
                total["SUM"] = "1";
                foreach (DataRow dr in dt.Rows)
                {
                    if (string.IsNullOrEmpty(dr["SUM"].ToTrim()))
                    {
                        if (!string.IsNullOrEmpty(dr["TYPE"].ToTrim()) && dr["TYPE"].ToTrim() != "C") continue;
                        if (!string.IsNullOrEmpty(dr["PERIOD"].ToTrim())) continue;
                    }
                    else
                    {
                        if (dr["SHIFT"].ToTrim().StartsWith("$") && !string.IsNullOrEmpty(dr["PERIOD"].ToTrim())) continue;
                    }
                    foreach (DataColumn dc in dt.Columns)
                    {
                        if (Type.GetTypeCode(dc.DataType) == TypeCode.Double)
                        {
                            var val = total[dc.ColumnName] == null ? 0d : total[dc.ColumnName].ToDouble();
                            val += dr[dc.ColumnName].ToDouble();
                            total[dc.ColumnName] = val;
                        }
                    }
                }
                dt.Rows.Add(total);
            }
        }

        /// <summary>
        /// Adds the SUM marker column that CreateTotal reads and writes. It must run first, and
        /// only once per table.
        /// </summary>
        public void CreateSum(DataTable timesheet)
        {
            DataColumn col = new DataColumn("SUM");
            timesheet.Columns.Add(col);
        }

        /// <summary>
        /// Sets status and stamps from the requested status and the caller's role. For "Pending",
        /// HR and Windows approve at once as "Approved (A)". Supervisors go through GetLevel, which
        /// approves only when a level is found and otherwise leaves the status alone. Everyone else
        /// gets "Pending". "Blank" clears the status. The entry role always records itself as
        /// submitter, whatever the status.
        /// </summary>
        public virtual void PendingBlank(TimeSheetEntity ent, string status)
        {
            if (status == "Pending")
            {
                if (this.CredentialToken.Role == "hr" || this.CredentialToken.Role == "Windows")
                {
                    ent.Status = "Approved (A)";
                    ent.ModifiedBy = this.CredentialToken.UserId;
                    ent.ModifiedDate = DateTime.Now.Date;
                    ent.ApprovedBy = this.CredentialToken.UserId;
                    ent.ApprovedDate = DateTime.Now.Date;
                }
                else if (this.CredentialToken.Role == "sup")
                {
                    GetLevel(ent);
                    ent.ModifiedBy = this.CredentialToken.UserId;
                    ent.ModifiedDate = DateTime.Now.Date;
                }
                else
                {
                    ent.Status = "Pending";
                    ent.ModifiedBy = this.CredentialToken.UserId;
                    ent.ModifiedDate = DateTime.Now.Date;
                }
            }
            else if (status == "Blank")
            {
                ent.Status = string.Empty;
                ent.ModifiedBy = this.CredentialToken.UserId;
                ent.ModifiedDate = DateTime.Now.Date;
            }
            if (this.CredentialToken.Role == "entry")
            {
                ent.SubmittedBy = this.CredentialToken.UserId;
                ent.SubmittedDate = DateTime.Now.Date;
            }
        }


        /// <summary>
        /// Resets the record to the first pending stage and saves it with the summary refresh.
        /// </summary>
        public int Pending(int? id)
        {
            var ent = GetEntity(id);
            ent.Status = string.Format("{0} ({1})", "Pending", 1);
            return UpdateStatus(ent);
        }

        /// <summary>
        /// The status is written only when GetLevel finds a level for the caller. The return value
        /// follows the push: 1 on push success, 0 otherwise, including when Push is not set to "1".
        /// </summary>
        public int Approve(int? id)
        {
            var ent = GetEntity(id);
            if (!string.IsNullOrEmpty(GetLevel(ent)))
            {
                UpdateStatus(ent);
            }
            var itm = this.CheckGet(id, out bool allowed);
            //Approver
            itm.Approver = new Approver()
            {
                EmpNo = this.CredentialToken.UserId
            };
            itm.Approver.IsAdhocApprover = this.CredentialToken.Role == "hr" ? true : false;
            var result = this.Push(itm, "Approve");
            if (!result.Success)
                return 0;
            return 1;
        }

        /// <summary>
        /// Runs the approval chain: permission check, route creation if none exists, pending check,
        /// route step, status write, calculation, notification, push. The first step that fails
        /// returns its result. Submit runs without notification, only to create the route. The push
        /// result does not change the success reply.
        /// </summary>
        public ResultItem Approve(string role, int id, string remark = "")
        {
            try
            {
                var itm = this.CheckGet(id, out bool allowed);
                if (!allowed)
                {
                    return new ResultItem { Message = "Not allowed to approve current record.", Status = (int)ItemStatus.Failed };
                }

                if (itm.Approvers == null)
                {
                    this.Submit(itm, false);
                }

                var result = this.TryApprove(itm);
                if (!result.Ok)
                {
                    return result;
                }
                result = this.Route(itm, "Approve");
                if (!result.Ok)
                {
                    return result;
                }
                result = this.UpdateStatus(itm, "Approve");
                if (!result.Ok)
                {
                    return result;
                }
                this.Calculate(itm);
                result = this.Notify(itm, "Approve");
                if (!result.Ok)
                {
                    return result;
                }
                result = this.Push(itm, "Approve");
                return new ResultItem { Message = "Record has been approved.", Status = (int)ItemStatus.Success };
            }
            catch (Exception e)
            {
                return new ResultItem { Message = e.Message, Status = (int)ItemStatus.Failed };
            }
        }

        /// <summary>
        /// Only a status starting with "P", such as "Pending (1)", can be approved. A null status
        /// throws, and the Approve chain's catch turns that into a Failed result.
        /// </summary>
        public ResultItem TryApprove(TimeSheetItem itm)
        {
            bool is_valid = itm.TimeSheet.Status.StartsWith("P");
            var result = new ResultItem();
            if (is_valid)
            {
                result.Status = (int)ItemStatus.Success;
            }
            else
            {
                result.Status = (int)ItemStatus.Failed;
                result.Message = "Not allowed to approve current record.";
            }

            return result;
        }

        /// <summary>
        /// Unlike Approve, the level here comes from the role lookup alone, not from route
        /// position. The reason is kept as the supervisor remark, and the status is written only
        /// when a level exists.
        /// </summary>
        public int Reject(int? id, string reason)
        {
            var ent = GetEntity(id);
            var level = GetLevel(ent.EmpNo);
            if (!string.IsNullOrEmpty(level))
            {
                ent.Status = "Rejected (" + level + ")";
                ent.SupRemark = reason;
                ent.ApprovedBy = this.CredentialToken.UserId;
                ent.ApprovedDate = DateTime.Now.Date;
                UpdateStatus(ent);
            }
            var itm = this.CheckGet(id, out bool allowed);
            //Approver
            itm.Approver = new Approver()
            {
                EmpNo = this.CredentialToken.UserId
            };
            itm.Approver.IsAdhocApprover = this.CredentialToken.Role == "hr" ? true : false;
            ResultItem result = this.Push(itm, "Reject");
            if (!result.Success)
                return 0;
            return 1;
        }

        /// <summary>
        /// Same chain as the routed Approve, but with no pending check and no push. The remark is
        /// set before the route and status steps so the status write saves it.
        /// </summary>
        public ResultItem Reject(string role, int id, string remark = "")
        {
            try
            {
                var itm = this.CheckGet(id, out bool allowed);
                if (!allowed)
                {
                    return new ResultItem { Message = "Not allowed to reject current record.", Status = (int)ItemStatus.Failed };
                }

                if (itm.Approvers == null)
                {
                    this.Submit(itm, false);
                }

                itm.TimeSheet.SupRemark = remark;

                var result = this.Route(itm, "Reject");
                if (!result.Ok)
                {
                    return result;
                }
                result = this.UpdateStatus(itm, "Reject");
                if (!result.Ok)
                {
                    return result;
                }
                this.Calculate(itm);
                result = this.Notify(itm, "Reject");
                if (!result.Ok)
                {
                    return result;
                }
                return new ResultItem { Message = "Record has been approved.", Status = (int)ItemStatus.Success };
            }
            catch (Exception e)
            {
                return new ResultItem { Message = e.Message, Status = (int)ItemStatus.Failed };
            }
        }

        /// <returns>If it is a negative then it is a overlap else the return value is number of $</returns>
        public int CheckOverlap(int? id, string empNo, DateTime date, TimeSpan? timeIn, TimeSpan? timeOut)
        {
            // All of the employee's entries for that date are compared, except the one with the
            // given id. An end time earlier than its start is treated as crossing midnight and
            // moved forward one day. ShowBtnAdd "2" uses half-open ranges, so 08:00-12:00 and
            // 12:00-17:00 do not clash; other settings treat touching ends as a clash. A null time
            // makes the comparisons false, so it never flags a clash.
            var param = new TimeSheetParam() { Query = { EmpNo = empNo, Date = date } };
            var dt = new TimeSheetHandler(this.CredentialToken).Get(param);

            int dollar = 0;
            foreach (DataRow dr in dt.Rows)
            {
                if (id != dr["ID"].ToIntNull())
                {
                    var timeIn2 = dr["TimeIn"].ToTimeNull();
                    var timeOut2 = dr["TimeOut"].ToTimeNull();
                    if (timeIn2 > timeOut2)
                    {
                        timeOut2 = timeOut2.Value.Add(new TimeSpan(1, 0, 0, 0));
                    }
                    if (timeIn > timeOut)
                    {
                        timeOut = timeOut.Value.Add(new TimeSpan(1, 0, 0, 0));
                    }
                    if (TimeSheetToken.ShowBtnAdd == "2")
                    {
                        if ((timeIn >= timeIn2 && timeIn < timeOut2) || (timeOut > timeIn2 && timeOut <= timeOut2))
                        {
                            return -1;
                        }
                        if (timeIn < timeOut2 && timeOut > timeIn2)
                        {
                            return -1;
                        }
                    }
                    else
                    {
                        if ((timeIn >= timeIn2 && timeIn <= timeOut2) || (timeOut >= timeIn2 && timeOut <= timeOut2))
                        {
                            return -1;
                        }
                        if (timeIn <= timeOut2 && timeOut >= timeIn2)
                        {
                            return -1;
                        }
                    }

                    // Only the last character of a "$" type is read as its number; the highest is
                    // returned. Types "$1" and "$3" give 3.
                    if (dr["TYPE"].ToTrim().StartsWith("$"))
                    {
                        int val = dr["TYPE"].ToTrim().Substring(dr["TYPE"].ToTrim().Length - 1).ToInt();
                        if (val > dollar) dollar = val;
                    }
                }
            }

            return dollar;
        }

        /// <summary>
        /// Loads the record and decides whether the caller may act on it. For the HR, sup and entry
        /// roles, the role's setting "1" allows only own records, "2" allows none, and "3" allows
        /// all but own. Viewers are always refused. For other roles, SelfEdit "2" with no editable
        /// columns refuses. The lock-date check and, for HR with Stamp "1", a record already tied
        /// to a pay period or cycle can still refuse. The item is returned even when refused.
        /// </summary>
        public TimeSheetItem CheckGet(int? id, out bool allowed)
        {
            allowed = true;
            var itm = this.Retrieve(id.ToInt());

            if (this.CredentialToken.Role == "hr")
            {
                if (this.TimeSheetToken.HrSelfEdit == "1" && itm.TimeSheet.EmpNo != this.CredentialToken.UserId)
                {
                    allowed = false;
                }
                else if (this.TimeSheetToken.HrSelfEdit == "2")
                {
                    allowed = false;
                }
                else if (this.TimeSheetToken.HrSelfEdit == "3" && itm.TimeSheet.EmpNo == this.CredentialToken.UserId)
                {
                    allowed = false;
                }
            }
            else if (this.CredentialToken.Role == "sup")
            {
                if (this.TimeSheetToken.SupSelfEdit == "1" && itm.TimeSheet.EmpNo != this.CredentialToken.UserId)
                {
                    allowed = false;
                }
                else if (this.TimeSheetToken.SupSelfEdit == "2")
                {
                    allowed = false;
                }
                else if (this.TimeSheetToken.SupSelfEdit == "3" && itm.TimeSheet.EmpNo == this.CredentialToken.UserId)
                {
                    allowed = false;
                }
            }
            else if (this.CredentialToken.Role == "entry")
            {
                if (this.TimeSheetToken.EntrySelfEdit == "1" && itm.TimeSheet.EmpNo != this.CredentialToken.UserId)
                {
                    allowed = false;
                }
                else if (this.TimeSheetToken.EntrySelfEdit == "2")
                {
                    allowed = false;
                }
                else if (this.TimeSheetToken.EntrySelfEdit == "3" && itm.TimeSheet.EmpNo == this.CredentialToken.UserId)
                {
                    allowed = false;
                }
            }
            else if (this.CredentialToken.Role == "viewer")
            {
                allowed = false;
            }
            else if (this.TimeSheetToken.SelfEdit == "2" && string.IsNullOrEmpty(this.TimeSheetToken.SelfEditColumns))
            {
                allowed = false;
            }
            allowed = this.CheckLockDate(itm.TimeSheet.Date.Value.ToString("yyyy-MM-dd"), allowed);



            if (this.CredentialToken.Role.Equals("hr") && this.TimeSheetToken.Stamp == "1")
            {
                if (!string.IsNullOrEmpty(itm.TimeSheet.PayPeriod) || !string.IsNullOrEmpty(itm.TimeSheet.PayCycle))
                {
                    allowed = false;
                }
            }
            return itm;
        }

        /// <summary>
        /// Returns the NotAllowed status code instead of a row count when CheckGet refuses.
        /// Otherwise it clears the status and writes it.
        /// </summary>
        public int Reset(int? id)
        {
            var itm = this.CheckGet(id, out bool allowed);
            if (!allowed)
            {
                return (int)ItemStatus.NotAllowed;
            }
            itm.TimeSheet.Status = string.Empty;
            return this.UpdateStatus(itm.TimeSheet);
        }

        /// <summary>
        /// Each space-separated term narrows the rows left by the terms before it; empty terms from
        /// repeated spaces are skipped. A date matches START_DATE or END_DATE, a number matches
        /// WK_HRS, and words with ODD, LT/LATE or UT/UNDERTIME search remarks and the flags.
        /// Anything else matches SHIFT or ACTUAL_SHIFT. For "late 8", late rows are found first,
        /// then those with 8 work hours.
        /// </summary>
        public List<SearchItem> Search(string searchText, string startDate="", string endDate="")
        {
            List<SearchItem> link = new List<SearchItem>();
            DataTable dt = new DataTable();
            string[] terms = searchText.Split(' ');

            var param = new TimeSheetParam
            {
                Base = { Module = "TimeSheet", FlowType = "timesheet" },
                Emp = new EmpItem
                {
                    TerminationDate = this.CredentialToken.TerminatedDate
                }
            };

            if (!string.IsNullOrEmpty(startDate) && !string.IsNullOrEmpty(endDate))
            {
                param.Query.GreaterEqualDate = startDate.ToDateTime();
                param.Query.LesserEqualDate = endDate.ToDateTime();
            }

            // Scoping by role: supervisors see records on their approval routes, employees only
            // their own, entry and HR their configured sub-query. Other roles get no extra
            // scoping.
            switch(this.CredentialToken.Role)
            {
                case "sup":
                    param.Route = new RouteItem() { EmpNo = CredentialToken.EmpNo, Role = CredentialToken.Role, Module = "TimeSheet", FlowType = "timesheet" };
                    break;
                case "emp":
                    param.Query.EmpNo = CredentialToken.EmpNo;
                    break;
                case "entry":
                case "hr":
                    var sub_query = TimeSheetToken.Role.GetRoleQueryCode(this.CredentialToken.Role, "timesheet");
                    if (!string.IsNullOrEmpty(sub_query))
                    {
                        param.Base.SubQuery = sub_query;
                    }
                    break;
            }

            var rows = new TimeSheetHandler(this.CredentialToken).Get(param);

            for (int i = 0; i < terms.Count(); i++)
            {
                string filter = string.Empty;
                if (!string.IsNullOrEmpty(terms[i]))
                {
                    DateTime dt2;
                    if (DateTime.TryParse(terms[i], out dt2))
                    {
                        var dt1 = terms[i].ToDateTime().ToString("dd/MM/yyyy");
                        filter = "START_DATE = '" + dt1.ToDateTime() + "' OR END_DATE = '" + dt1.ToDateTime() + "'";
                    }
                    else if (int.TryParse(terms[i], out int num) || decimal.TryParse(terms[i], out decimal numdec))
                    {                        
                        var dt3 = terms[i].ToDouble();
                        filter = "WK_HRS = '" + dt3 + "'";
                    }
                    else
                    {
                        var tm = terms[i].ToTrim();
                        if (tm.ToUpper().Contains("ODD"))
                        { 
                            filter = "ODD LIKE '%" + tm.ToUpper() + "%' OR EMP_REMARK LIKE '%" + tm + "%' OR SUP_REMARK LIKE '%" + tm + "%'";
                        }
                        else if (tm.ToUpper().Contains("LT") || tm.ToUpper().Contains("LATE"))
                        {
                            filter = "EMP_REMARK LIKE '%" + tm + "%' OR SUP_REMARK LIKE '%" + tm + "%' OR LT_HRS > 0 ";
                        }
                        else if (tm.ToUpper().Contains("UT") || tm.ToUpper().Contains("UNDERTIME"))
                        {
                            filter = "EMP_REMARK LIKE '%" + tm + "%' OR SUP_REMARK LIKE '%" + tm + "%' OR UT_HRS > 0 ";
                        }
                        else
                        {
                            filter = "SHIFT LIKE '%" + tm + "%' OR ACTUAL_SHIFT LIKE '%" + tm + "%'";
                        }
                    }

                    if (dt.Rows.Count == 0)
                    {
                        dt = rows.Select(filter).Count() > 0 ? rows.Select(filter).CopyToDataTable() : new DataTable();//get all rows                                                                          
                    }
                    else
                    {
                        dt = dt.Select(filter).Count() > 0 ? dt.Select(filter).CopyToDataTable() : new DataTable(); //narrow down all the rows belong to previous filter
                    }

                }
            }

            foreach (DataRow row in dt.Rows)
            {
                var shift = !string.IsNullOrEmpty(row["ACTUAL_SHIFT"].ToTrim()) ? row["ACTUAL_SHIFT"].ToTrim() : row["SHIFT"].ToTrim();
                SearchItem st = new SearchItem()
                {
                    SearchText = searchText,
                    Name = "View Timesheet"
                };
                // The link's query string carries role, employee and the same date as start and
                // end, in dd/MM/yyyy. It is AES-encrypted through EncryptUtil before being added
                // to the page path.
                string encryptedId = string.Format("role={0}&empno={1}&startdate={2}&enddate={3}", this.CredentialToken.Role, row["EMP_NO"].ToTrim(), row["DATE"].ToDateTime().ToString("dd/MM/yyyy"),row["DATE"].ToDateTime().ToString("dd/MM/yyyy"));
                encryptedId = EncryptUtil.AesEncrypt(encryptedId);
                st.Url = "TimeSheet\\TimeSheet.aspx?" + encryptedId;
                st.Description = "Date: " + row["DATE"].ToDateTime().ToString("dd/MM/yyyy") + "  Workgroup: " + row["WORKGROUP"].ToTrim() + " Shift: " + shift;
                link.Add(st);
            }
            
            return link;
        }

        /// <summary>
        /// Submits the stored record for approval with SubmitType "v", using the caller's role.
        /// </summary>
        public virtual ResultItem Route(int id, object obj = null)
        {
            var ent = this.GetEntity(id);
            var itm = new TimeSheetItem() { TimeSheet = ent, Status = new StatusItem() { SubmitType = "v" } };
            return new TimeSheetApprovalManager(this.CredentialToken).Submit(this.CredentialToken.Role, itm);
        }

        /// <summary>
        /// Runs the submit chain in this order: mandatory check, validation, insert, route, status
        /// write, optional notification, push. The first failing step returns its result. Approve
        /// and Reject pass notify as false when they only need a route created. Exceptions become a
        /// Failed result.
        /// </summary>
        public ResultItem Submit(TimeSheetItem itm, bool notify = true,bool audit = false)
        {
            try
            {
                var result = this.Mandatory(itm);
                if (!result.Ok)
                {
                    return result;
                }
                result = this.ValidateSubmit(itm);
                if (!result.Ok)
                {
                    return result;
                }
                result = this.Insert(itm, audit);
                if (!result.Ok)
                {
                    return result;
                }
                result = this.Route(itm, "Submit");
                if (!result.Ok)
                {
                    return result;
                }
                result = this.UpdateStatus(itm, "Submit", audit);
                if (!result.Ok)
                {
                    return result;
                }
                if (notify)
                {
                    result = this.Notify(itm, "Submit");
                    if (!result.Ok)
                    {
                        return result;
                    }
                }
                result = this.Push(itm, "Submit");
                return new ResultItem { Message = "Record has been submitted.", Status = (int)ItemStatus.Success };
            }
            catch (Exception e)
            {
                return new ResultItem { Message = e.Message, Status = (int)ItemStatus.Failed };
            }
        }

        /// <summary>
        /// Builds the item used by the approval steps: the stored entity without adjustments, its
        /// employee and an empty status. Approvers are set only when a route exists, so a null
        /// Approvers value tells Approve and Reject to submit first.
        /// </summary>
        public TimeSheetItem Retrieve(int id)
        {
            var ent = this.GetEntity(id);
            var timesheet = new TimeSheetItem() { TimeSheet = ent };
            timesheet.Employee = this.GetEmployee(timesheet.TimeSheet.EmpNo);
            timesheet.Status = new StatusItem();
            RouteItem rq = new RouteItem { Role = this.CredentialToken.Role, EmpNo = timesheet.Employee.EmpNo, TransId = timesheet.TimeSheet.Id, FlowType = "timesheet" };
            var routing = new TimeSheetRouteManager(this.CredentialToken, this.TimeSheetToken, rq);
            if (routing.HasRoute)
            {
                timesheet.Approvers = routing.Approvers;
                timesheet.Approver = routing.PendingApprover;
            }
            return timesheet;
        }

        public void Calculate(TimeSheetItem itm)
        {

        }

        public ResultItem Mandatory(TimeSheetItem itm)
        {

            return new ResultItem
            {
                Status = (int)ItemStatus.Success
            };

        }

        public ResultItem ValidateSubmit(TimeSheetItem itm)
        {
            return new ResultItem
            {
                Status = (int)ItemStatus.Success
            };
        }
        
        /// <summary>
        /// Sends the item to the approval manager step that matches the action. Any other action
        /// returns an Error result without a call.
        /// </summary>
        public ResultItem Route(TimeSheetItem itm, string action)
        {
            var approval = new TimeSheetApprovalManager(this.CredentialToken);
            switch (action)
            {
                case "Submit":
                    return approval.Submit(this.CredentialToken.Role, itm);
                case "Approve":
                    return approval.Approve(this.CredentialToken.Role, itm);
                case "Reject":
                    return approval.Reject(this.CredentialToken.Role, itm);
            }
            return new ResultItem { Status = (int)ItemStatus.Error };
        }

        private ResultItem Notify(TimeSheetItem itm, string action)
        {
            return new NotifyManager(this.CredentialToken, this.TimeSheetToken).Notify(itm, action);
        }

        /// <summary>
        /// Push runs only when the Push setting is "1". Otherwise an Error result comes back, and
        /// callers that ignore the push result go on.
        /// </summary>
        private ResultItem Push(TimeSheetItem itm, string action)
        {
            if (this.TimeSheetToken.Push != "1")
            {
                return new ResultItem { Status = (int)ItemStatus.Error };
            }
            return new PushManager(this.CredentialToken).Push(itm, action);
        }
    }
}

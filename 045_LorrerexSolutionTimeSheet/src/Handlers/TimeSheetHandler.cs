/*
 * Loads time sheet rows through TimeSheetAdapter, keys them for lookup and turns them into
 * TimeSheetEntity objects. Reads pick an adapter query from the parameter and the caller's role.
 * Writes cast to TimeSheetEntity, stamp audit data and pass the entity to the adapter. Load fills
 * the inherited Table, appends an OTHER_TIME column and calls SetKey, which sets a KEY primary key
 * and fills the List and Index maps; Find, Locate and GetStartEndIndex only give results after
 * that. ToIEntities maps each row, including prefixed columns such as _OT or _ALW, into an entity
 * linked to the one built from the row before it.
 */
namespace Lorrerex.Solution.TimeSheet.Handlers
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Globalization;
    using System.Linq;
    using System.Xml.Serialization;
    using Lorrerex.Data;
    using Lorrerex.Misc;
    using Lorrerex.Misc.Attributes;
    using Lorrerex.Shared;
    using Lorrerex.Shared.Items;
    using Lorrerex.Solution.Shared.Items;
    using Lorrerex.Solution.Shared.Tokens;
    using Lorrerex.Solution.TimeSheet.Adapters;
    using Lorrerex.Solution.TimeSheet.Entities;
    using Lorrerex.Solution.TimeSheet.Interfaces;
    using Lorrerex.Solution.TimeSheet.Params;
    using Lorrerex.Solution.TimeSheet.Tokens;

    [HandlerAttribute("TimeSheetHandler")]
    public class TimeSheetHandler : BaseHandler, ITimeSheetHandler
    {
        /// <summary>
        /// Maps a trimmed EMP_NO to the first and last row positions (inclusive) of that employee's
        /// block in Table. SetStartEndIndex fills it and GetStartEndIndex reads it.
        /// </summary>
        private Dictionary<string, Tuple<int, int>> Index = new Dictionary<string, Tuple<int, int>>();
        /// <summary>
        /// Maps an "EMP_yyyyMMdd" key to that day's SHIFT values in row order, joined by commas,
        /// e.g. "D,N" for two rows. SetKey rebuilds it and Locate reads it.
        /// </summary>
        public Dictionary<string, string> List = new Dictionary<string, string>();

        public TimeSheetHandler(CredentialToken credentialToken)
            : base(credentialToken)
        { }
        public DataTable Get(TimeSheetParam param)
        {
            // A parameter that names an employee goes through the role-based query; otherwise
            // every row matching the parameter is opened.
            if (param.Emp != null)
            {
                return GetByRole(param);
            }

            TimeSheetAdapter ad = new TimeSheetAdapter(DbPointer);
            return ad.Open(param);
        }
        public DataTable Get(TimeSheetParam param, EmpItem emp)
        {
            TimeSheetAdapter ad = new TimeSheetAdapter(DbPointer);
            // The emp argument only picks the query; its contents are not passed on, and the
            // employee filter comes from param.
            if (emp != null)
            {
                return ad.OpenWithEmp(param);
            }
            else
            {
                return ad.Open(param);
            }
        }
        /// <summary>
        /// Get TimeSheet table by the current user's role
        /// </summary> 
        public DataTable GetByRole(TimeSheetParam param)
        {
            TimeSheetAdapter ad = new TimeSheetAdapter(DbPointer);
            DataTable result = null;
            // Roles accepted by the token take precedence over the built-in "sup" and "emp"
            // checks. Any other role falls through all branches and the method returns null, so
            // callers must handle a null table.
            if (TimeSheetToken.Role.IsValidRole(CredentialToken.Role))
            {
                result = ad.OpenByRole(param);
            }
            else if (CredentialToken.Role == "sup")
            {
                // With a route, supervisors query by route, narrowed to the employee when
                // param.Emp is set; without one they get the supervisor query.
                if (param.Route != null)
                {
                    result = param.Emp == null ? ad.OpenWithRoute(param) : ad.OpenWithRouteAndEmp(param);
                }
                else
                {
                    result = ad.OpenBySup(param);
                }
            }
            else if (CredentialToken.Role == "emp")
            {
                result = ad.OpenByEmp(param);
            }
            return result;
        }

        public DataTable GetInOut(DateTime startDate, DateTime endDate, string empNos)
        {
            TimeSheetAdapter ad = new TimeSheetAdapter(DbPointer);
            return ad.GetIntOut(startDate, endDate, empNos);
        }

        public virtual int Insert(ITimeSheetEntity ient, object obj = null)
        {
            // The cast throws InvalidCastException for any ITimeSheetEntity implementation that is
            // not a TimeSheetEntity. Audit fields are prepared before the adapter writes the row.
            TimeSheetEntity ent = (TimeSheetEntity)ient;
            PrepareRecordAudit(ent);
            TimeSheetAdapter ad = new TimeSheetAdapter(DbPointer);
            return ad.Insert(ent, true);
        }
        public virtual int Update(ITimeSheetEntity ient, object obj = null)
        {
            TimeSheetEntity ent = (TimeSheetEntity)ient;
            PrepareRecordAudit(ent);
            TimeSheetAdapter ad = new TimeSheetAdapter(DbPointer);
            return ad.Update(ent, true);
        }
        public int UpdateStatus(TimeSheetEntity ent, TimeSheetParam prm, string status = "")
        {
            TimeSheetAdapter ad = new TimeSheetAdapter(DbPointer);
            return ad.UpdateStatus(ent, prm, status, CredentialToken);
        }
        public int UpdateStatusToBlank(TimeSheetEntity ent, TimeSheetParam prm)
        {
            TimeSheetAdapter ad = new TimeSheetAdapter(DbPointer);
            return ad.UpdateStatusToBlank(ent, prm, CredentialToken);
        }
        public int UpdateStatusInSum(TimeSheetEntity ent, TimeSheetParam prm)
        {
            string approvedStatus = "";
            // Extra status filters are only built when batch supervisor approval is "1" and the
            // entity's status contains "Approved".
            if (TimeSheetToken.BatchApprSup =="1" && ent.Status.Contains("Approved"))
            {
                int currentApprovedLevel = -1;
                // Strips "Approved", the brackets and spaces to get the level. For "Approved (3)"
                // the level is 3 and the loop appends " or STATUS = 'Approved (1)' " and " or
                // STATUS = 'Approved (2)' ". Level 1, or text that does not parse, leaves the
                // string empty.
                if (int.TryParse(ent.Status.Replace("Approved", "").Replace("(", "").Replace(")", "").ToTrim(),out currentApprovedLevel) 
                    && currentApprovedLevel > 1)
                {
                    for (int i = 1; i < currentApprovedLevel; i++)
                    {
                        approvedStatus += " or STATUS = 'Approved (" + i.ToString() + ")' ";
                    }
                }
            }
            TimeSheetAdapter ad = new TimeSheetAdapter(DbPointer);
            // The built fragment, possibly empty, goes to the adapter together with the caller's
            // credentials.
            return ad.UpdateStatusInSum(ent, prm, approvedStatus, CredentialToken);
        }
        public int UpdateStatusInSum2(TimeSheetEntity ent, TimeSheetParam prm, int level, string status)
        {
            TimeSheetAdapter ad = new TimeSheetAdapter(DbPointer);
            return ad.UpdateStatusInSum2(ent, prm, level, status, CredentialToken);
        }
        public int Delete(TimeSheetEntity ent, object obj = null)
        {
            // Audit data is stamped on the entity before the delete, as it is for inserts and
            // updates.
            PrepareRecordAudit(ent);
            TimeSheetAdapter ad = new TimeSheetAdapter(DbPointer);
            return ad.Delete(ent, true);
        }
        public int DeleteTerminated()
        {
            TimeSheetAdapter ad = new TimeSheetAdapter(DbPointer);
            return ad.DeleteTerminated();
        }
        /// <summary>
        /// OT column auto add name for other category column
        /// </summary> 
        public string AddColumn(string category)
        {
            // Candidate names are "_" + category + a counter, e.g. category "OT" gives prefix
            // "_OT".
            string prefix = string.Format("_{0}", category);

            // The schema lookup and the column add run under the database user and password set
            // here; the password is read from the application settings.
            DbPointer tempdb = DbPointer;
            tempdb.DbUser = "AdsSys";
            tempdb.DbPassword = System.Configuration.ConfigurationManager.AppSettings["AdsSysPassword"];

            string retVal;
            TimeSheetAdapter ad = new TimeSheetAdapter(tempdb);
            DataTable dt = ad.GetColumnsByPrefix(prefix);

            if (dt.Rows.Count > 0)
            {
                int index = 1;
                foreach (DataRow dr in dt.Rows)
                {
                    string name = dr["Name"].ToTrim();
                    // Only the last character of each existing name is read as the counter; a name
                    // not ending in a digit makes Convert.ToInt32 throw FormatException.
                    int number = Convert.ToInt32(name[name.Length - 1].ToString(CultureInfo.InvariantCulture));
                    // The highest counter wins, starting from 1. Existing "_OT1" and "_OT3" give
                    // 3, so the new name is "_OT4"; only "_OT1" gives "_OT2".
                    if (number > index) index = number;
                }

                retVal = prefix + (index + 1).ToString(CultureInfo.InvariantCulture);
            }
            else
            {
                retVal = prefix + "1";
            }

            // Returns the new column name only when the adapter reports a positive result;
            // otherwise null.
            if (ad.AddColumnWithName(retVal) > 0)
            {
                return retVal;
            }

            return null;
        }
        /// <summary>
        /// Add the OTHER_TIME column
        /// </summary> 
        public void AddColumn(DataTable table)
        {
            // OTHER_TIME defaults to an empty string, so rows already in the table get "" instead
            // of DBNull.
            DataColumn col1 = new DataColumn("OTHER_TIME", typeof(String));
            col1.DefaultValue = "";
            table.Columns.Add(col1);
        }
        /// <summary>
        /// Find current timesheet data
        /// </summary> 
        public bool Find(string empNo, DateTime date)
        {
            // Reset first, so a failed lookup leaves CurrentRowIndex at -1 instead of the previous
            // hit.
            CurrentRowIndex = -1;
            string key = string.Format("{0}_{1:yyyyMMdd}", empNo, date);
            // Rows.Find needs the KEY primary key that SetKey sets, and throws
            // MissingPrimaryKeyException without one.
            DataRow dr = Table.Rows.Find(key);
            if (dr != null) CurrentRowIndex = Table.Rows.IndexOf(dr);

            return (CurrentRowIndex > -1);
        }
        public bool Find(string empNo, DateTime date, string shift)
        {
            CurrentRowIndex = -1;
            // The third part is whatever SetKey appended for days with several rows: the shift
            // code when shifts differ, or a running number 1, 2, 3 when they repeat.
            string key = string.Format("{0}_{1:yyyyMMdd}_{2}", empNo, date, shift);
            DataRow dr = Table.Rows.Find(key);
            if (dr != null) CurrentRowIndex = Table.Rows.IndexOf(dr);

            return (CurrentRowIndex > -1);
        }
        /// <summary>
        ///  PrimaryKey
        /// </summary>
        public void SetKey(DataTable table)
        {
            if (table != null)
            {
                // Index is rebuilt from Table before the KEY column is added, so Table must
                // already hold the rows being keyed.
                SetStartEndIndex();
                List.Clear();

                DataColumn col1 = new DataColumn("KEY", typeof(String));
                col1.DefaultValue = "";
                table.Columns.Add(col1);

                DateTime? dt1 = DateTime.MinValue;
                string et1 = string.Empty;
                string s1 = "";
                int i = 1;
                // Rows must be sorted by employee and date, since each row is only compared with
                // the one before it; Load requests EmpNo_Date order for this.
                for (int x = 0; x < table.Rows.Count; x++)
                {
                    DataRow dr = table.Rows[x];
                    // Every row starts with the plain "EMP_yyyyMMdd" key. It is extended only when
                    // the next row has the same employee and date.
                    dr["KEY"] = string.Format("{0}_{1:yyyyMMdd}", dr["EMP_NO"].ToTrim(), dr["DATE"].ToDate());

                    if (et1 == dr["EMP_NO"].ToTrim())
                    {
                        if (dt1 == dr["DATE"].ToDate())
                        {
                            // Same employee, date and shift: the earlier row is renumbered and
                            // this row takes the next number. Three such rows end as _1, _2 and
                            // _3, because i starts at 2 and each match rewrites the previous row
                            // to i-1.
                            if (s1 == dr["SHIFT"].ToTrim())
                            {
                                DataRow drPrev = table.Rows[x - 1];
                                drPrev["KEY"] = string.Format("{0}_{1:yyyyMMdd}_{2}", drPrev["EMP_NO"].ToTrim(), drPrev["DATE"].ToDate(), i - 1);
                                dr["KEY"] = string.Format("{0}_{1:yyyyMMdd}_{2}", dr["EMP_NO"].ToTrim(), dr["DATE"].ToDate(), i);
                                i++;
                            }
                            else
                            {
                                // Different shifts on the same day: both rows take their shift
                                // code as the suffix, e.g. _D and _N.
                                DataRow drPrev = table.Rows[x - 1];
                                drPrev["KEY"] = string.Format("{0}_{1:yyyyMMdd}_{2}", drPrev["EMP_NO"].ToTrim(), drPrev["DATE"].ToDate(), drPrev["SHIFT"].ToTrim());
                                dr["KEY"] = string.Format("{0}_{1:yyyyMMdd}_{2}", dr["EMP_NO"].ToTrim(), dr["DATE"].ToDate(), dr["SHIFT"].ToTrim());
                            }
                        }
                        else
                        {
                            // A new date starts numbering again at 2, so the first repeat gives
                            // the earlier row _1 and this row _2.
                            i = 2;
                        }
                    }
                    else
                    {
                        // A new employee resets the counter in the same way. The first row always
                        // lands here, because et1 starts empty.
                        i = 2;
                    }
                    dt1 = dr["DATE"].ToDate();
                    et1 = dr["EMP_NO"].ToTrim();

                    s1 = dr["SHIFT"].ToTrim();

                    // List is keyed without the suffix, so every shift of one employee and day is
                    // collected under one entry.
                    string key = string.Format("{0}_{1:yyyyMMdd}", dr["EMP_NO"].ToTrim(), dr["DATE"].ToDate());
                    if (List.ContainsKey(key))
                    {
                        List[key] = string.Format("{0},{1}", List[key], s1);
                    }
                    else
                    {
                        List[key] = s1;
                    }
                }

                // Keys are committed before the column becomes the primary key. Setting PrimaryKey
                // throws if any two rows share a KEY value.
                table.AcceptChanges();
                table.PrimaryKey = new[] {
                    Table.Columns["KEY"]
                };
            }
        }
        public void Load(DateTime startDate, DateTime endDate, string empNos="")
        {            
            TimeSheetParam param = new TimeSheetParam
            {
                Query =
                {
                    GreaterEqualDate = startDate,
                    LesserEqualDate = endDate
                },
                OrderBy = TimeSheetParam.OrderBys.EmpNo_Date
            };

            if (!string.IsNullOrEmpty(empNos))
            {
                // A comma-separated list becomes an IN filter; a single number becomes an equality
                // filter.
                if (empNos.Contains(","))
                    param.Query.InEmpNo = empNos.Split(',').ToList();
                else
                    param.Query.EmpNo = empNos;
            }

            // The order matters: Table must be set before AddColumn and SetKey, which read and
            // change it.
            Table = Get(param);
            AddColumn(Table);
            SetKey(Table);
        }
        /// <summary>
        /// Same loading steps as the other overload, but employees are filtered by a from/to range
        /// instead of a list.
        /// </summary>
        public void Load(DateTime startDate, DateTime endDate, string fromEmpNo, string toEmpNo)
        {
            TimeSheetParam param = new TimeSheetParam
            {
                Query =
                {
                    GreaterEqualDate = startDate,
                    LesserEqualDate = endDate,
                    FromEmpNo = fromEmpNo,
                    ToEmpNo = toEmpNo
                },
                OrderBy = TimeSheetParam.OrderBys.EmpNo_Date
            };

            Table = Get(param);
            AddColumn(Table);
            SetKey(Table);
        }
        /// <summary>
        /// Locate Shift
        /// </summary>
        public string Locate(string empNo, DateTime date)
        {
            string key = string.Format("{0}_{1:yyyyMMdd}", empNo, date);
            string _Shift;
            // Returns the comma-joined shifts for that employee and day, or an empty string when
            // SetKey recorded none.
            if (!List.TryGetValue(key, out _Shift))
            {
                _Shift = string.Empty;
            }

            return _Shift;
        }

        public Tuple<int, int> GetStartEndIndex(string empNo)
        {
            Tuple<int, int> tu;
            if (Index.TryGetValue(empNo, out tu))
            {
                return tu;
            }
            // (-1, -1) means the employee has no rows in Table.
            return Tuple.Create(-1, -1);
        }

        public void SetStartEndIndex()
        {
            Index.Clear();
            if (Table.Rows.Count > 0)
            {

                // Assumes each employee's rows are contiguous. For EMP_NO values A, A, B the
                // result is A→(0,1) and B→(2,2); a second separate block for A would make
                // Index.Add throw on the duplicate key.
                string p = Table.Rows[0]["EMP_NO"].ToTrim();
                string r; int s = 0; int e = 0;
                for (; e < Table.Rows.Count; e++)
                {
                    r = Table.Rows[e]["EMP_NO"].ToTrim();
                    if (r != p)
                    {
                        Index.Add(p, Tuple.Create(s, e - 1));
                        s = e;
                        p = r;
                    }
                }
                // After the loop e equals the row count, so the last employee's block ends at the
                // final row.
                Index.Add(p, Tuple.Create(s, e - 1));

            }
        }

        #region ToEntity
        /// <summary>
        /// Convert Timesheet To TimeSheetEntity
        /// </summary>
        public virtual TimeSheetEntity ToEntity(DataTable timesheet, TimeSheetToken token, IEnumerable<EmpEntity> emps = null, DataTable codes = null)
        {
            // Gives null when the table is empty or the first entity is not a TimeSheetEntity.
            return ToIEntity(timesheet, token, emps, codes) as TimeSheetEntity;
        }
        public virtual ITimeSheetEntity ToIEntity(DataTable timesheet, TimeSheetToken token, IEnumerable<EmpEntity> emps = null, DataTable codes = null)
        {
            if (emps == null)
            {
                emps = new BindingList<EmpEntity>();
            }

            IEnumerable<ITimeSheetEntity> ts = ToIEntities(timesheet, emps, token, codes);

            // Only the first row's entity is returned; it is null for an empty table.
            if (ts == null || !ts.Any())
                return null;
            return ts.ElementAt(0);
        }


        /// <summary>
        /// Convert Timesheet To TimeSheetEntity
        /// </summary> 
        public IEnumerable<TimeSheetEntity> ToEntities(DataTable timesheet, IEnumerable<EmpEntity> emps, TimeSheetToken token = null, DataTable codes = null)
        {
            // The base ToIEntities returns a List<TimeSheetEntity>, so this conversion succeeds;
            // an override that returns other entity types yields null.
            return ToIEntities(timesheet, emps, token, codes) as IEnumerable<TimeSheetEntity>;
        }
        /// <summary>
        /// Convert Timesheet To TimeSheetEntity
        /// </summary> 
        public virtual IEnumerable<ITimeSheetEntity> ToIEntities(DataTable timesheet, IEnumerable<EmpEntity> emps, TimeSheetToken token = null, DataTable codes = null)
        {
            if (emps == null)
            {
                emps = new BindingList<EmpEntity>();
            }

            // Without an explicit token, the handler's own TimeSheetToken decides the meal and
            // lieu sections below.
            if (token == null)
                token = TimeSheetToken;



            List<TimeSheetEntity> results = new List<TimeSheetEntity> ();
            TimeSheetEntity previo = null;



            foreach (DataRow dr in timesheet.Rows)
            {
                // Each row is copied into a one-row table with the full schema, so ToClass and the
                // Rows[0] reads below see only this row.
                DataTable dt = timesheet.Clone();
                dt.ImportRow(dr);

                TimeSheetEntity ent = dt.ToClass<TimeSheetEntity>(convertField: false, raiseEvent: true);

                // Employee details are matched by EmpNo; rows with no match get an empty EmpEntity
                // instead of null.
                ent.Emp = emps.Any(e => e.EmpNo == ent.EmpNo)
                    ? emps.First(e => e.EmpNo == ent.EmpNo)
                    : new EmpEntity();
                ent.Late = dt.ToClass<TimeSheetEntity.LT>(convertField: false, raiseEvent: true);
                ent.Undertime = dt.ToClass<TimeSheetEntity.UT>(convertField: false, raiseEvent: true);
                ent.Leave = dt.ToClass<TimeSheetEntity.LV>(convertField: false, raiseEvent: true);
                ent.PublicHoliday = dt.ToClass<TimeSheetEntity.PH>(convertField: false, raiseEvent: true);
                ent.Week = dt.ToClass<TimeSheetEntity.WK>(convertField: false, raiseEvent: true);
                // Falls back to the raw ApprovedBy value when no employee in emps has that number.
                ent.ApprovedByName = emps.Any(e => e.EmpNo == ent.ApprovedBy)
                    ? emps.First(e => e.EmpNo == ent.ApprovedBy).EmpName
                    : ent.ApprovedBy;

                // The BK_IN, BK_OUT, BK_HRS and BK_LT_HRS columns are read only when meal import
                // is configured, and must exist in that case.
                if (!string.IsNullOrEmpty(token.ImportMeal))
                {
                    ent.Break = new TimeSheetEntity.BK
                    {
                        TimeIn = dt.Rows[0]["BK_IN"].ToTimeNull(),
                        TimeOut = dt.Rows[0]["BK_OUT"].ToTimeNull(),
                        Hours = dt.Rows[0]["BK_HRS"].ToDouble(),
                        LateHours = dt.Rows[0]["BK_LT_HRS"].ToDouble()
                    };
                }

                // The LIEU_* columns are likewise read only when a lieu code is configured.
                if (!string.IsNullOrEmpty(token.LieuCode))
                {
                    ent.Lieu = new TimeSheetEntity.LIEU
                    {
                        IsLieu = dt.Rows[0]["LIEU_YN"].ToTrim(),
                        Day = dt.Rows[0]["LIEU_DAY"].ToDouble(),
                        Hours = dt.Rows[0]["LIEU_HRS"].ToDouble()
                    };
                }

                // Job sheet data is optional: JOB_NO creates it, and ACTIVITY_NO and TASK_NO are
                // filled only if those columns are also present.
                if (dt.Columns.Contains("JOB_NO"))
                {
                    ent.JobSheet = new TimeSheetEntity.JOBSHEET
                    {
                        JobNo = dt.Rows[0]["JOB_NO"].ToTrim(),

                    };
                    if (dt.Columns.Contains("ACTIVITY_NO"))
                    {
                        ent.JobSheet.ActivityNo = dt.Rows[0]["ACTIVITY_NO"].ToTrim();
                    }
                    if (dt.Columns.Contains("TASK_NO"))
                    {
                        ent.JobSheet.TaskNo = dt.Rows[0]["TASK_NO"].ToTrim();
                    }
                }

                if (dt.Columns.Contains("OTIMEIN2"))
                {
                    ent.TimeInOriginal2 = dt.Rows[0]["OTIMEIN2"].ToTimeNull();
                }

                if (dt.Columns.Contains("OTIMEOUT2"))
                {
                    ent.TimeOutOriginal2 = dt.Rows[0]["OTIMEOUT2"].ToTimeNull();
                }

                // When the extra-hours columns are absent, their fields are made read-only so they
                // cannot be edited.
                if (!dt.Columns.Contains("EXT_HRS"))
                {
                    ent.Fields["EXT_HRS"].ReadOnly = true;
                }
                if (!dt.Columns.Contains("EXT_TI_HRS"))
                {
                    ent.Fields["EXT_TI_HRS"].ReadOnly = true;
                }

                // Working times start from the entity's default times after all mapping is done.
                ent.TimeIn = ent.TimeInDefault;
                ent.TimeOut = ent.TimeOutDefault;

                foreach (DataColumn col in dt.Columns)
                {
                    // Dynamic columns are sorted by prefix. The first matching branch wins, so the
                    // order of these checks decides where a column goes.
                    if (col.ColumnName.StartsWith("_OT"))
                    {
                        // Each overtime column gets an item in every overtime sub-collection and
                        // in the matching time-line grids, all under the same column name.
                        ent.Overtime.Items.Add(col.ColumnName, new ComponentEntity
                        {
                            Hour = dr[col.ColumnName].ToDouble()
                        });
                        ent.Overtime.EarlyIn.Items.Add(col.ColumnName, new ComponentEntity());
                        ent.Overtime.Total.Items.Add(col.ColumnName, new ComponentEntity());
                        ent.Overtime.CrossNight.Items.Add(col.ColumnName, new ComponentEntity());
                        ent.Overtime.Break.Items.Add(col.ColumnName, new ComponentEntity());
                        ent.TimeLine.Overtime.Items.Add(col.ColumnName, new bool[48, 60]);
                        ent.TimeLine.Overtime.EarlyIn.Items.Add(col.ColumnName, new bool[48, 60]);
                        ent.TimeLine.Break.Items.Add(col.ColumnName, new bool[48, 60]);

                        // A companion amount column pairs with the overtime column by suffix, e.g.
                        // "_OT2" pairs with "_AMT2"; when present it is flagged on the overtime,
                        // early-in and cross-night items.
                        if (dt.Columns.Contains(string.Format("_AMT{0}", col.ColumnName.Replace("_OT", ""))))
                        {
                            ent.Overtime.Items[col.ColumnName].HasAmountField = true;
                            ent.Overtime.Items[col.ColumnName].Amount = dr[string.Format("_AMT{0}", col.ColumnName.Replace("_OT", ""))].ToDouble();
                            ent.Overtime.EarlyIn.Items[col.ColumnName].HasAmountField = true;
                            ent.Overtime.CrossNight.Items[col.ColumnName].HasAmountField = true;
                        }

                        // Fields entries are only created when missing, so existing definitions
                        // are kept.
                        if (!ent.Fields.ContainsKey(col.ColumnName))
                        {
                            ent.Fields[col.ColumnName] = new FieldItem
                            {
                                Description = col.ColumnName.Replace("_", ""),
                                Value = dr[col.ColumnName].ToDouble(),
                                TrackChanges = true
                            };
                        }
                    }
                    else if (col.ColumnName.StartsWith("_DR"))
                    {
                        // Day-rate hours are copied into both the normal and cross-night
                        // collections; unlike overtime, the field entry gets no Value.
                        ent.DayRate.Items.Add(col.ColumnName, new ComponentEntity
                        {
                            Hour = dr[col.ColumnName].ToDouble()
                        });
                        ent.DayRate.CrossNight.Items.Add(col.ColumnName, new ComponentEntity
                        {
                            Hour = dr[col.ColumnName].ToDouble()
                        });
                        ent.TimeLine.DayRate.Items.Add(col.ColumnName, new bool[48, 60]);

                        if (!ent.Fields.ContainsKey(col.ColumnName))
                        {
                            ent.Fields[col.ColumnName] = new FieldItem
                            {
                                Description = col.ColumnName.Replace("_", ""),
                                TrackChanges = true
                            };
                        }
                    }
                    else if (col.ColumnName.StartsWith("_PR"))
                    {
                        ent.DayRate.PublicHoliday.Items.Add(col.ColumnName, new ComponentEntity
                        {
                            Hour = dr[col.ColumnName].ToDouble()
                        });
                        ent.TimeLine.DayRate.PublicHoliday.Items.Add(col.ColumnName, new bool[48, 60]);

                        if (!ent.Fields.ContainsKey(col.ColumnName))
                        {
                            ent.Fields[col.ColumnName] = new FieldItem
                            {
                                Description = col.ColumnName.Replace("_", ""),
                                TrackChanges = true
                            };
                        }
                    }
                    else if (col.ColumnName.StartsWith("_ALW"))
                    {
                        ent.Allowance.Items.Add(col.ColumnName, new ComponentEntity
                        {
                            Amount = dr[col.ColumnName].ToDouble()
                        });
                        ent.TimeLine.Allowance.Items.Add(col.ColumnName, new bool[48, 60]);

                        if (!ent.Fields.ContainsKey(col.ColumnName))
                        {
                            ent.Fields[col.ColumnName] = new FieldItem
                            {
                                Description =
                                    col.ColumnName.Replace("_", ""),
                                Value = dr[col.ColumnName].ToDouble(),
                                TrackChanges = true
                            };
                        }
                    }
                    else if (col.ColumnName.StartsWith("_ADJ"))
                    {
                        // Adjustment columns keep the raw code text; descriptions are added only
                        // when a code table is supplied.
                        AdjustEntity itm = new AdjustEntity
                        {
                            Value = dr[col.ColumnName].ToTrim()
                        };

                        if (codes != null)
                        {
                            // The column suffix picks the category, e.g. "_ADJ2" uses the second
                            // entry of the comma-separated AdjustCategory, and no number means the
                            // first. A suffix beyond the number of categories throws
                            // IndexOutOfRangeException.
                            var index = col.ColumnName.Replace("_ADJ", "").ToIntNull() ?? 1;
                            // Single quotes are doubled so the code and category can be placed
                            // inside the DataTable.Select filter expression.
                            var id = "ISNULL(CODE,'')='" + dr[col.ColumnName].ToTrim().Replace("'", "''") + "' AND CATEGORY = '" + TimeSheetToken.AdjustCategory.Split(',')[index - 1].Replace("'", "''") + "'";
                            var r = codes.Select(id);
                            if (r.Any())
                            {
                                // Only the first matching code row is used, and its DESC text is
                                // split on commas into the item list.
                                itm.Items = r[0]["DESC"].ToTrim().Split(',').ToList();
                            }
                        }

                        ent.Adjust.Items.Add(col.ColumnName, itm);
                    }
                    else if (col.ColumnName.StartsWith("_VAL"))
                    {
                        ent.Value.Items.Add(col.ColumnName, new ComponentEntity
                        {
                            Amount = dr[col.ColumnName].ToDouble()
                        });
                    }
                    else if (col.ColumnName.StartsWith("_TXT"))
                    {
                        ent.Text.Items.Add(col.ColumnName, new ComponentEntity
                        {
                            Text = dr[col.ColumnName].ToTrim()
                        });
                    }
                    else if (col.ColumnName.StartsWith("_ROUTE"))
                    {
                        ent.Route.Items.Add(col.ColumnName, new ComponentEntity
                        {
                            Text = dr[col.ColumnName].ToTrim()
                        });
                    }
                }

                // Links each entity to the one built from the preceding row; the first entity gets
                // null. This relies on the table's row order.
                ent.Previous = previo;

                previo = ent;
                results.Add(ent);
            }

            return results.AsEnumerable();
        }


        #endregion
    }
}

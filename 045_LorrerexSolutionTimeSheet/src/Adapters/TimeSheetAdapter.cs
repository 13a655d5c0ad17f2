/*
 * Builds and runs SQL against the time-sheet table named in the constructor. It feeds group-by,
 * order-by and join fragments into the base adapter's query building, and it flattens a time-sheet
 * entity's component collections into column/value dictionaries for insert and update. For insert
 * and update, the base GetInsert or GetUpdate dictionary is extended first; then overtime hours
 * are added, with early-in, cross-night and break hours merged into the same overtime keys. When
 * auditing is requested, the audit header is written first and its id is stamped on each detail
 * row before the data row is written. The three status methods share one pattern: GetQuery fills
 * where-clauses and parameters, an optional query code narrows the employee clause, and one
 * parameterised update is executed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Lorrerex.Shared.Adapters;
using Lorrerex.Shared.Entities;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Data.Helpers;
using Lorrerex.Solution.TimeSheet.Entities;
using Lorrerex.Solution.TimeSheet.Params;
using Lorrerex.Solution.TimeSheet.Interfaces;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Tokens;
using RecordEntity = Lorrerex.Solution.Shared.Entities.RecordEntity;
using RecordDetailEntity = Lorrerex.Solution.Shared.Entities.RecordDetailEntity;

namespace Lorrerex.Solution.TimeSheet.Adapters
{
	public partial class TimeSheetAdapter : BaseAdapter
	{
		/// <summary>
		/// TableName is mutable adapter state: JoinTableWithRoute appends to it, so every later
		/// query built from TableName sees the joined form.
		/// </summary>
		public TimeSheetAdapter(Lorrerex.Shared.Items.DbPointer dbPointer) : base(dbPointer)
		{
			TableName = "BRIRENEX_TRANS";
		}

		#region GetGroupBy
		/// <summary>
		/// Only the Custom group-by produces text; every other choice returns an empty string. For
		/// a non-English connection, ",E.EMP_NAME" is rewritten to prefer the language column. For
		/// example, Language "CN" yields E.EMP_NAME_CN, which falls back to E.EMP_NAME when that
		/// column is blank or null. A leading E.EMP_NAME with no comma before it is left unchanged.
		/// </summary>
		public override string GetGroupBy(IParam iparam)
		{
			TimeSheetParam prm = (TimeSheetParam)iparam;
			string groupBy = string.Empty;

			if (prm.GroupBy == TimeSheetParam.GroupBys.Custom)
			{
				groupBy = prm.Column.CustomGroupBy;
			}

			if (!this.DbConnToken.IsEnglish)
			{
				groupBy = groupBy.Replace(",E.EMP_NAME", ",case when rtrim(E.EMP_NAME_" + this.DbConnToken.Language + ") = '' or E.EMP_NAME_" + this.DbConnToken.Language + " is null then E.EMP_NAME else E.EMP_NAME_" + this.DbConnToken.Language + " end");
			}

			return groupBy;
		}
		#endregion

		#region GetOrderBy
		/// <summary>
		/// Any OrderBys value without a case returns an empty string. The first two orders break
		/// ties on TYPE and then ID, so rows for the same employee and day come out in a stable
		/// order.
		/// </summary>
		public override string GetOrderBy(IParam iparam)
		{
			TimeSheetParam prm = (TimeSheetParam)iparam;
			string orderBy = string.Empty;

			switch (prm.OrderBy)
			{
				case TimeSheetParam.OrderBys.EmpNo_Date:
					orderBy = "EMP_NO, DATE, TYPE, ID";
					break;

				case TimeSheetParam.OrderBys.Date_EmpNo:
					orderBy = "DATE, EMP_NO, TYPE, ID";
					break;

                case TimeSheetParam.OrderBys.Date:
                    orderBy = "DATE asc";
                    break;

                case TimeSheetParam.OrderBys.DateDes:
                    orderBy = "DATE desc";
                    break;

				case TimeSheetParam.OrderBys.Status_EmpNo_Date_Id:
					orderBy = "STATUS, EMP_NO, DATE, ID";
					break;

				case TimeSheetParam.OrderBys.EmpNo:
					orderBy = "EMP_NO";
					break;
			}

			return orderBy;
		}
		#endregion

		#region JoinFieldWithEmp
		/// <summary>
		/// The custom employee field is used only when Field is Custom and the custom text is
		/// non-empty; otherwise the base adapter's field list is used.
		/// </summary>
		public override string JoinFieldWithEmp(IParam iparam)
		{
			TimeSheetParam prm = (TimeSheetParam)iparam;
			string fld = string.Empty;

			if (prm.Field == TimeSheetParam.Fields.Custom)
			{
				fld = prm.Emp.CustomField;
			}

			if (string.IsNullOrEmpty(fld))
			{
				fld = base.JoinFieldWithEmp(iparam);
			}

			return fld;
		}
		#endregion

		#region JoinGroupByWithEmp
		/// <summary>
		/// Unlike JoinFieldWithEmp, there is no base fallback here, so a non-Custom group-by always
		/// yields an empty employee group-by.
		/// </summary>
		public override string JoinGroupByWithEmp(IParam iparam)
		{
			TimeSheetParam prm = (TimeSheetParam)iparam;
			string groupBy = string.Empty;

			if (prm.GroupBy == TimeSheetParam.GroupBys.Custom)
			{
				groupBy = prm.Emp.CustomGroupBy;
			}

			return groupBy;
		}
		#endregion

		#region JoinTableWithRoute
		/// <summary>
		/// This appends the approval join on each call, so calling it twice repeats the join. The
		/// appended text refers to the main table by alias T and the approval table by alias A.
		/// </summary>
		public override void JoinTableWithRoute(IParam iparam)
		{
			this.TableName = this.TableName + "left join BRIRENEX_APPROVAL A ON T.ID = A.LINK_ID";
		}
		#endregion

		#region GetColumnsByPrefix
		/// <summary>
		/// A null prefix is treated as empty, which makes the pattern '%' and returns every column
		/// of the table. Single quotes are doubled, so a prefix such as O'T stays inside the
		/// literal.
		/// </summary>
		public DataTable GetColumnsByPrefix(string prefix)
		{
			string query = "select * from SYSTEM.COLUMNS where PARENT='BRIRENEX_TRANS' and NAME like '" + (prefix ?? string.Empty).Replace("'", "''") + "%'";

			return DbHelperFactory.Instance(this.DbConnToken).OpenTable(query);
		}
		#endregion

		#region GetIntOut
		/// <summary>
		/// For each row in the inclusive date range, this finds the door code of the punch that
		/// exactly matches the original in and out times for the employee's BATCH_NO. A same-day
		/// journal hit (i1/o1) is tried first, and a next-day hit (i2/o2) is used when it is
		/// missing. The out lookup also switches to the next day whenever OTIMEIN is later than
		/// OTIMEOUT. For example, in 22:00 and out 06:00 looks up the out punch at DATE+1 06:00.
		/// Codes are resolved to descriptions from CODE rows in category LOC.
		/// </summary>
		public DataTable GetIntOut(DateTime startDate, DateTime endDate, string empNos)
		{
			string strQuery = "select t.EMP_NO,t.DATE,t.OTIMEIN,t.OTIMEOUT,t.TIMEIN,t.TIMEOUT,t.LV,t.ODD,";
			strQuery = strQuery + " case when isnull(i1.CODE,'') = '' then i2.CODE else i1.CODE end as 'DOORIN',c1.[DESC] as 'DOORIN_DESC',";
			strQuery = strQuery + " case when (isnull(o1.CODE,'') = '' or t.OTIMEIN > t.OTIMEOUT) then o2.CODE else o1.CODE end as 'DOOROUT',c2.[DESC] as 'DOOROUT_DESC'";
			strQuery = strQuery + " from BRIRENEX_TRANS t";
			strQuery = strQuery + " left outer join EMPLOYEE e";
			strQuery = strQuery + " on t.EMP_NO = e.EMP_NO";
			strQuery = strQuery + " left outer join BRIRENEX_JOURNAL i1";
			strQuery = strQuery + " on e.BATCH_NO = i1.CARD_NO and (t.DATE + cast(t.OTIMEIN as datetime)) = i1.DATE_TIME";
			strQuery = strQuery + " left outer join BRIRENEX_JOURNAL i2";
			strQuery = strQuery + " on e.BATCH_NO = i2.CARD_NO and (dateadd(day,1,t.DATE) + cast(t.OTIMEIN as datetime)) = i2.DATE_TIME";
			strQuery = strQuery + " left outer join CODE c1";
			strQuery = strQuery + " on case when isnull(i1.CODE,'') = '' then i2.CODE else i1.CODE end = c1.CODE and c1.CATEGORY = 'LOC'";
			strQuery = strQuery + " left outer join BRIRENEX_JOURNAL o1";
			strQuery = strQuery + " on e.BATCH_NO = o1.CARD_NO and (t.DATE + cast(t.OTIMEOUT as datetime)) = o1.DATE_TIME";
			strQuery = strQuery + " left outer join BRIRENEX_JOURNAL o2";
			strQuery = strQuery + " on e.BATCH_NO = o2.CARD_NO and (dateadd(day,1,t.DATE) + cast(t.OTIMEOUT as datetime)) = o2.DATE_TIME";
			strQuery = strQuery + " left outer join CODE c2";
			strQuery = strQuery + " on case when (isnull(o1.CODE,'') = '' or t.OTIMEIN > t.OTIMEOUT) then o2.CODE else o1.CODE end = c2.CODE and c2.CATEGORY = 'LOC'";
			strQuery = strQuery + " where t.DATE >= '" + startDate.ToString("yyyy-MM-dd") + "' and t.DATE <= '" + endDate.ToString("yyyy-MM-dd") + "'";
			// empNos is appended verbatim after "in", so the caller must pass a complete
			// parenthesised list such as ('A1','B2').
			strQuery = strQuery + (!string.IsNullOrEmpty(empNos) ? " and t.EMP_NO in " + empNos : "");
			strQuery = strQuery + " order by t.EMP_NO,t.DATE,t.ID; ";

			return DbHelperFactory.Instance(this.DbConnToken).OpenTable(strQuery);
		}
		#endregion

		#region Insert
		/// <summary>
		/// method <b>Insert</b>
		/// <br>在 [BRIRENEX_TRANS] 插入紀錄。</br>
		/// </summary>
		public int Insert(TimeSheetEntity ent, bool audit = false)
		{
			// Columns are added with Dictionary.Add, which throws on a duplicate key. Each
			// component key must therefore be absent from the GetInsert result and unique across
			// the collections added with Add.
			Dictionary<string, object> dicColumn = GetInsert(ent);
			string fieldName = string.Empty;
			object value = null;

			// Each overtime key gets its hours. When the component has an amount field, a sibling
			// amount column is named by stripping "_OT" and prefixing "_AMT". For example, key
			// A_OT gives column _AMTA.
			foreach (KeyValuePair<string, ComponentEntity> kvp in ent.Overtime.Items)
			{
				fieldName = kvp.Key;
				value = kvp.Value.Hour;

				dicColumn.Add(fieldName, value);

				if (kvp.Value.HasAmountField)
				{
					fieldName = string.Format("_AMT{0}", kvp.Key.Replace("_OT", ""));
					value = kvp.Value.Amount;
					dicColumn.Add(fieldName, value);
				}
			}

			// Early-in hours are summed into the overtime key of the same name. That key must
			// already exist from the loop above and hold a double; otherwise the lookup or the
			// cast throws. An amount is summed into an existing amount column or added as a new
			// one.
			foreach (KeyValuePair<string, ComponentEntity> kvp in ent.Overtime.EarlyIn.Items)
			{
				dicColumn[kvp.Key] = (double)dicColumn[kvp.Key] + kvp.Value.Hour;

				if (kvp.Value.HasAmountField)
				{
					fieldName = string.Format("_AMT{0}", kvp.Key.Replace("_OT", ""));

					if (dicColumn.ContainsKey(fieldName))
					{
						dicColumn[fieldName] = (double)dicColumn[fieldName] + kvp.Value.Amount;
					}
					else
					{
						dicColumn.Add(fieldName, kvp.Value.Amount);
					}
				}
			}

			// Cross-night overtime is merged the same way as early-in: hours are summed into the
			// existing key, and amounts are summed or added.
			foreach (KeyValuePair<string, ComponentEntity> kvp in ent.Overtime.CrossNight.Items)
			{
				dicColumn[kvp.Key] = (double)dicColumn[kvp.Key] + kvp.Value.Hour;

				if (kvp.Value.HasAmountField)
				{
					fieldName = string.Format("_AMT{0}", kvp.Key.Replace("_OT", ""));

					if (dicColumn.ContainsKey(fieldName))
					{
						dicColumn[fieldName] = (double)dicColumn[fieldName] + kvp.Value.Amount;
					}
					else
					{
						dicColumn.Add(fieldName, kvp.Value.Amount);
					}
				}
			}

			// Break overtime contributes hours only; no amount column is touched.
			foreach (KeyValuePair<string, ComponentEntity> kvp in ent.Overtime.Break.Items)
			{
				dicColumn[kvp.Key] = (double)dicColumn[kvp.Key] + kvp.Value.Hour;
			}

			foreach (KeyValuePair<string, ComponentEntity> kvp in ent.DayRate.Items)
			{
				fieldName = kvp.Key;
				value = kvp.Value.Hour;

				dicColumn.Add(fieldName, value);
			}

			// The indexer either adds or replaces, so a cross-night day rate overrides the plain
			// day-rate hours only when both its hours and its rate are positive.
			foreach (KeyValuePair<string, ComponentEntity> kvp in ent.DayRate.CrossNight.Items)
			{
				if (kvp.Value.Hour > 0 && kvp.Value.Rate > 0)
				{
					dicColumn[kvp.Key] = kvp.Value.Hour;
				}
			}

			foreach (KeyValuePair<string, ComponentEntity> kvp in ent.DayRate.PublicHoliday.Items)
			{
				fieldName = kvp.Key;
				value = kvp.Value.Hour;

				dicColumn.Add(fieldName, value);
			}

			// Allowances, adjustments and value components store their amount or value rather than
			// hours. Text and route components store their text.
			foreach (KeyValuePair<string, ComponentEntity> kvp in ent.Allowance.Items)
			{
				fieldName = kvp.Key;
				value = kvp.Value.Amount;

				dicColumn.Add(fieldName, value);
			}

			foreach (KeyValuePair<string, AdjustEntity> kvp in ent.Adjust.Items)
			{
				fieldName = kvp.Key;
				value = kvp.Value.Value;

				dicColumn.Add(fieldName, value);
			}

			foreach (KeyValuePair<string, ComponentEntity> kvp in ent.Value.Items)
			{
				fieldName = kvp.Key;
				value = kvp.Value.Amount;

				dicColumn.Add(fieldName, value);
			}

			foreach (KeyValuePair<string, ComponentEntity> kvp in ent.Text.Items)
			{
				fieldName = kvp.Key;
				value = kvp.Value.Text;

				dicColumn.Add(fieldName, value);
			}
            
            foreach (KeyValuePair<string, ComponentEntity> kvp in ent.Route.Items)
			{
				fieldName = kvp.Key;
				value = kvp.Value.Text;

				dicColumn.Add(fieldName, value);
			}

			// Break, lieu and job-sheet values are set through the indexer, so they overwrite any
			// column of the same name from GetInsert or the loops above.
			if (ent.Break != null)
			{
				dicColumn["BK_IN"] = ent.Break.TimeIn;
				dicColumn["BK_OUT"] = ent.Break.TimeOut;
				dicColumn["BK_HRS"] = ent.Break.Hours;
				dicColumn["BK_LT_HRS"] = ent.Break.LateHours;
			}

			if (ent.Lieu != null)
			{
				dicColumn["LIEU_YN"] = ent.Lieu.IsLieu;
				dicColumn["LIEU_DAY"] = ent.Lieu.Day;
				dicColumn["LIEU_HRS"] = ent.Lieu.Hours;
			}

			if (ent.JobSheet != null)
			{
				dicColumn["JOB_NO"] = ent.JobSheet.JobNo;

				// ACTIVITY_NO and TASK_NO are written only when non-null, so a null keeps whatever
				// GetInsert already put there. JOB_NO is written even when null.
				if (ent.JobSheet.ActivityNo != null)
				{
					dicColumn["ACTIVITY_NO"] = ent.JobSheet.ActivityNo;
				}

				if (ent.JobSheet.TaskNo != null)
				{
					dicColumn["TASK_NO"] = ent.JobSheet.TaskNo;
				}
			}

			// The second pair of original times is written only when present, leaving the
			// GetInsert value in place otherwise.
			if (ent.TimeInOriginal2 != null)
			{
				dicColumn["OTIMEIN2"] = ent.TimeInOriginal2;
			}

			if (ent.TimeOutOriginal2 != null)
			{
				dicColumn["OTIMEOUT2"] = ent.TimeOutOriginal2;
			}

			// Audit details are built from the fully assembled dictionary, so they list every
			// column that will be inserted. The header is inserted first because its returned id
			// is the LinkId each detail row needs.
			if (audit)
			{
				ent.Audit.Action = "Insert";
				ent.Audit.Operation = string.Format("{0} {1}", "Update", ent.Audit.Location);
				RecordEntity record = GetAudit(ent);
				List<RecordDetailEntity> drl = GetAuditDetails(ent, dicColumn);

				int auditId = InsertAudit(record);

				foreach (RecordDetailEntity rd in drl)
				{
					rd.LinkId = auditId;
					InsertAudit(rd);
				}
			}

			// The data row is inserted last, and its generated id is returned.
			int id = InsertReturnId(dicColumn);

			return id;
		}
		#endregion

		#region Update
		/// <summary>
		/// method <b>Update</b>
		/// <br>更新 [BRIRENEX_TRANS] 紀錄。</br>
		/// </summary>
		public int Update(TimeSheetEntity ent, bool audit = false)
		{
			// GetUpdate returns the SET columns as Item1 and the WHERE columns as Item2. Values
			// here are assigned through the indexer, so they replace base values instead of
			// throwing on duplicates.
			Tuple<Dictionary<string, object>, Dictionary<string, object>> results = GetUpdate(ent);
			Dictionary<string, object> dicValueColumn = results.Item1;
			Dictionary<string, object> dicWhereColumn = results.Item2;

			string fieldName = string.Empty;
			object value = null;

			foreach (KeyValuePair<string, ComponentEntity> kvp in ent.Overtime.Items)
			{
				fieldName = kvp.Key;
				value = kvp.Value.Hour;

				dicValueColumn[fieldName] = value;

				if (kvp.Value.HasAmountField)
				{
					fieldName = string.Format("_AMT{0}", kvp.Key.Replace("_OT", ""));
					value = kvp.Value.Amount;
					dicValueColumn[fieldName] = value;
				}
			}

			// As in Insert, early-in hours are added onto an existing overtime key, which must
			// already hold a double.
			foreach (KeyValuePair<string, ComponentEntity> kvp in ent.Overtime.EarlyIn.Items)
			{
				fieldName = kvp.Key;

				dicValueColumn[fieldName] = (double)dicValueColumn[fieldName] + kvp.Value.Hour;

				if (kvp.Value.HasAmountField)
				{
					fieldName = string.Format("_AMT{0}", kvp.Key.Replace("_OT", ""));

					if (dicValueColumn.ContainsKey(fieldName))
					{
						dicValueColumn[fieldName] = (double)dicValueColumn[fieldName] + kvp.Value.Amount;
					}
					else
					{
						dicValueColumn.Add(fieldName, kvp.Value.Amount);
					}
				}
			}

			// Total overtime hours and amounts are merged into the same overtime keys and amount
			// columns before the cross-night and break values.
			foreach (KeyValuePair<string, ComponentEntity> kvp in ent.Overtime.Total.Items)
			{
				fieldName = kvp.Key;

				dicValueColumn[fieldName] = (double)dicValueColumn[fieldName] + kvp.Value.Hour;

				if (kvp.Value.HasAmountField)
				{
					fieldName = string.Format("_AMT{0}", kvp.Key.Replace("_OT", ""));

					if (dicValueColumn.ContainsKey(fieldName))
					{
						dicValueColumn[fieldName] = (double)dicValueColumn[fieldName] + kvp.Value.Amount;
					}
					else
					{
						dicValueColumn.Add(fieldName, kvp.Value.Amount);
					}
				}
			}

			foreach (KeyValuePair<string, ComponentEntity> kvp in ent.Overtime.CrossNight.Items)
			{
				fieldName = kvp.Key;

				dicValueColumn[fieldName] = (double)dicValueColumn[fieldName] + kvp.Value.Hour;

				if (kvp.Value.HasAmountField)
				{
					fieldName = string.Format("_AMT{0}", kvp.Key.Replace("_OT", ""));

					if (dicValueColumn.ContainsKey(fieldName))
					{
						dicValueColumn[fieldName] = (double)dicValueColumn[fieldName] + kvp.Value.Amount;
					}
					else
					{
						dicValueColumn.Add(fieldName, kvp.Value.Amount);
					}
				}
			}

			foreach (KeyValuePair<string, ComponentEntity> kvp in ent.Overtime.Break.Items)
			{
				fieldName = kvp.Key;

				dicValueColumn[fieldName] = (double)dicValueColumn[fieldName] + kvp.Value.Hour;
			}

			foreach (KeyValuePair<string, ComponentEntity> kvp in ent.DayRate.Items)
			{
				fieldName = kvp.Key;
				value = kvp.Value.Hour;

				dicValueColumn[fieldName] = value;
			}

			foreach (KeyValuePair<string, ComponentEntity> kvp in ent.DayRate.CrossNight.Items)
			{
				if (kvp.Value.Hour > 0 && kvp.Value.Rate > 0)
				{
					dicValueColumn[kvp.Key] = kvp.Value.Hour;
				}
			}

			foreach (KeyValuePair<string, ComponentEntity> kvp in ent.DayRate.PublicHoliday.Items)
			{
				fieldName = kvp.Key;
				value = kvp.Value.Hour;

				dicValueColumn[fieldName] = value;
			}

			foreach (KeyValuePair<string, ComponentEntity> kvp in ent.Allowance.Items)
			{
				fieldName = kvp.Key;
				value = kvp.Value.Amount;

				dicValueColumn[fieldName] = value;
			}

			foreach (KeyValuePair<string, AdjustEntity> kvp in ent.Adjust.Items)
			{
				fieldName = kvp.Key;
				value = kvp.Value.Value;

				dicValueColumn[fieldName] = value;
			}

			foreach (KeyValuePair<string, ComponentEntity> kvp in ent.Value.Items)
			{
				fieldName = kvp.Key;
				value = kvp.Value.Amount;

				dicValueColumn[fieldName] = value;
			}

			foreach (KeyValuePair<string, ComponentEntity> kvp in ent.Text.Items)
			{
				fieldName = kvp.Key;
				value = kvp.Value.Text;

				dicValueColumn[fieldName] = value;
			}

			foreach (KeyValuePair<string, ComponentEntity> kvp in ent.Route.Items)
			{
				fieldName = kvp.Key;
				value = kvp.Value.Text;

				dicValueColumn[fieldName] = value;
			}

			if (ent.Break != null)
			{
				dicValueColumn["BK_IN"] = ent.Break.TimeIn;
				dicValueColumn["BK_OUT"] = ent.Break.TimeOut;
				dicValueColumn["BK_HRS"] = ent.Break.Hours;
				dicValueColumn["BK_LT_HRS"] = ent.Break.LateHours;
			}

			if (ent.Lieu != null)
			{
				dicValueColumn["LIEU_YN"] = ent.Lieu.IsLieu;
				dicValueColumn["LIEU_DAY"] = ent.Lieu.Day;
				dicValueColumn["LIEU_HRS"] = ent.Lieu.Hours;
			}

			if (ent.JobSheet != null)
			{
				dicValueColumn["JOB_NO"] = ent.JobSheet.JobNo;

				if (ent.JobSheet.ActivityNo != null)
				{
					dicValueColumn["ACTIVITY_NO"] = ent.JobSheet.ActivityNo;
				}

				if (ent.JobSheet.TaskNo != null)
				{
					dicValueColumn["TASK_NO"] = ent.JobSheet.TaskNo;
				}
			}

			if (ent.TimeInOriginal2 != null)
			{
				dicValueColumn["OTIMEIN2"] = ent.TimeInOriginal2;
			}

			if (ent.TimeOutOriginal2 != null)
			{
				dicValueColumn["OTIMEOUT2"] = ent.TimeOutOriginal2;
			}

			// When the entity marks these fields read-only, the columns are dropped from the SET
			// list so the stored values stay unchanged. This happens before auditing, so the audit
			// details omit them as well.
			if (ent.Fields["EXT_HRS"].ReadOnly)
			{
				dicValueColumn.Remove("EXT_HRS");
			}

			if (ent.Fields["EXT_TI_HRS"].ReadOnly)
			{
				dicValueColumn.Remove("EXT_TI_HRS");
			}

			// The audit detail builder receives the where columns as well as the new values. As in
			// Insert, the header id is stamped on each detail before it is written.
			if (audit)
			{
				ent.Audit.Action = "Update";
				ent.Audit.Operation = string.Format("{0} {1}", "Update", ent.Audit.Location);
				RecordEntity record = GetAudit(ent);
				List<RecordDetailEntity> drl = GetAuditDetails(ent, dicValueColumn, dicWhereColumn);

                int auditId = InsertAudit(record);

				foreach (RecordDetailEntity rd in drl)
				{
					rd.LinkId = auditId;
					InsertAudit(rd);
				}
			}

            // The base Update runs with the final SET and WHERE dictionaries, and its result is
            // returned unchanged.
            int returnValue = Update(dicValueColumn, dicWhereColumn);

			return returnValue;
		}
		#endregion

		#region UpdateStatus
		/// <summary>
		/// method <b>UpdateStatus</b>
		/// <br>更新 [BRIRENEX_TRANS] 紀錄的狀態（審核）。</br>
		/// </summary>
		public virtual int UpdateStatus(ITimeSheetEntity ent, ITimeSheetParam prm, string status, CredentialToken credentialToken)
		{
			// GetQuery fills lswhr with where fragments and dccol with their parameters. A
			// non-empty query code is converted by ReportDetailHandler when DbType is "SQL" and by
			// QueryHandler otherwise. The converted text is written back onto the caller's
			// parameter object.
			TimeSheetEntity entity = (TimeSheetEntity)ent;
			TimeSheetParam parameter = (TimeSheetParam)prm;

			var dccol = new Dictionary<string, object>();
			var lswhr = new List<string>();

			GetQuery(parameter, ref lswhr, ref dccol);

			if (!string.IsNullOrEmpty(parameter.Query.QueryCode))
			{
				parameter.Query.QueryCode = credentialToken.DbType == "SQL" ? new ReportDetailHandler(credentialToken).GetExpression(parameter.Query.QueryCode) : new QueryHandler(credentialToken).GetExpression(parameter.Query.QueryCode);

				// Only the first fragment containing EMP_NO is wrapped in an EMPLOYEE subquery
				// that also applies the converted expression. If no fragment mentions EMP_NO, the
				// expression has no effect.
				for (int i = 0; i < lswhr.Count; i++)
				{
					if (lswhr[i].Contains("EMP_NO"))
					{
						lswhr[i] = " EMP_NO in (select EMP_NO from EMPLOYEE where " + lswhr[i] + " and (" + parameter.Query.QueryCode + ") ) \n";
						break;
					}
				}
			}

			// Rows with both in and out times are always eligible. The odd, leave and off flags
			// each add an alternative, and all alternatives are ORed together.
			var lswst = new List<string> { "(TIMEIN is not null and TIMEOUT is not null)" };

			if (parameter.Query.IsOdd)
			{
				lswst.Add("(ODD <> '')");
			}

			if (parameter.Query.IsLeave)
			{
				lswst.Add("(LV <> '')");
			}

			if (parameter.Query.IsOff)
			{
				lswst.Add("(ODD = '' and LV = '' and TIMEIN is null and TIMEOUT is null)");
			}

			// Status is split on commas without trimming. Pending, Rejected and Approved match by
			// prefix, Blank matches empty or null, and any other token must match exactly with its
			// quotes doubled. For example, "Pending,Blank" gives "( (STATUS like 'Pending%') or
			// (STATUS = '' or STATUS is null) )", but "Pending, Blank" turns " Blank" into an
			// exact match. A null status throws at the split.
			var status_ = status.Split(',');

			var lswst2 = new List<string>();

			foreach (var s in status_)
			{
				switch (s)
				{
					case "Pending":
					case "Rejected":
					case "Approved":
						lswst2.Add("(STATUS like '" + s + "%')");
						break;

					case "Blank":
						lswst2.Add("(STATUS = '' or STATUS is null)");
						break;

					default:
						lswst2.Add("(STATUS = '" + s.Replace("'", "''") + "')");
						break;
				}
			}
            
			string timesheetType = string.Join(" or ", lswst);
			timesheetType = string.Format("( {0} )", timesheetType);

			lswhr.Add(timesheetType);

			string timesheetStatus = string.Empty;

			if (lswst2.Count > 0)
			{
				timesheetStatus = string.Join(" or ", lswst2);
				timesheetStatus = string.Format("( {0} )", timesheetStatus);
			}

			// An empty status still yields one empty token above, but that clause is discarded and
			// replaced with the blank-or-Pending default filter.
			if (!string.IsNullOrEmpty(status))
			{
				lswhr.Add(timesheetStatus);
			}
			else
			{
				lswhr.Add(" (STATUS = '' or STATUS is null or STATUS like 'Pending%') ");    
			}
             
			string query_ = this.JoinQuery(lswhr);

			// The new status, approver and local current time become the SET parameters.
			// GetDictionary merges them with the where parameters for one parameterised execution.
			var dccol1 = new Dictionary<string, object>
			{
				{ "STATUS", entity.Status },
				{ "APPROVED_BY", entity.ApprovedBy },
				{ "APPROVED_DATE", DateTime.Now }
			};

			string query1_ = this.GetSqlString(Operation.Udt1, dccol1);

			string strQuery = "update {0} set {1} {2} ";

			strQuery = string.Format(strQuery, this.TableName, query1_, query_);

			return DbHelperFactory.Instance(this.DbConnToken).ExecuteNonQuery(strQuery, this.GetDictionary(dccol1, dccol));
		}
		#endregion

		#region UpdateStatusToBlank
		/// <summary>
		/// method <b>UpdateStatusToBlank</b>
		/// <br>更新 [BRIRENEX_TRANS] 紀錄的狀態（Blank）。</br>
		/// </summary>
		public int UpdateStatusToBlank(TimeSheetEntity ent, TimeSheetParam prm, CredentialToken credentialToken)
		{
			// Same where-building as UpdateStatus, but without the type and status filters. Only
			// rows whose status is already non-empty are touched, and they receive whatever STATUS
			// the entity holds.
			var dccol = new Dictionary<string, object>();
			var lswhr = new List<string>();

			GetQuery(prm, ref lswhr, ref dccol);

			if (!string.IsNullOrEmpty(prm.Query.QueryCode))
			{
				prm.Query.QueryCode = credentialToken.DbType == "SQL" ? new ReportDetailHandler(credentialToken).GetExpression(prm.Query.QueryCode) : new QueryHandler(credentialToken).GetExpression(prm.Query.QueryCode);
				
				for (int i = 0; i < lswhr.Count; i++)
				{
					if (lswhr[i].Contains("EMP_NO"))
					{
						lswhr[i] = " EMP_NO in (select EMP_NO from EMPLOYEE where " + lswhr[i] + " and (" + prm.Query.QueryCode + ") ) \n";
						break;
					}
				}
			}

			string timesheetStatus = this.JoinQuery(lswhr);

			var dccol1 = new Dictionary<string, object>
			{
				{ "STATUS", ent.Status }
			};

			string query1_ = this.GetSqlString(Operation.Udt1, dccol1);

			string strQuery = "update {0} set {1} {2} and (STATUS <> '' and STATUS is not null) ";

			strQuery = string.Format(strQuery, this.TableName, query1_, timesheetStatus);

			return DbHelperFactory.Instance(this.DbConnToken).ExecuteNonQuery(strQuery, this.GetDictionary(dccol1, dccol));
		}
		#endregion
		
		#region UpdateStatusInSum
		/// <summary>
		/// method <b>UpdateStatusInSum</b>
		/// <br>更新 [BRIRENEX_TRANS] 紀錄的狀態。</br>
		/// </summary>
		public int UpdateStatusInSum(TimeSheetEntity ent, TimeSheetParam prm, string str, CredentialToken credentialToken)
		{
			// The where fragments and query-code narrowing are built exactly as in UpdateStatus.
			// The SET values include the approver and the local current time.
			var dccol = new Dictionary<string, object>();
			var lswhr = new List<string>();

			GetQuery(prm, ref lswhr, ref dccol);

			if (!string.IsNullOrEmpty(prm.Query.QueryCode))
			{
				prm.Query.QueryCode = credentialToken.DbType == "SQL" ? new ReportDetailHandler(credentialToken).GetExpression(prm.Query.QueryCode) : new QueryHandler(credentialToken).GetExpression(prm.Query.QueryCode);

				for (int i = 0; i < lswhr.Count; i++)
				{
					if (lswhr[i].Contains("EMP_NO"))
					{
						lswhr[i] = " EMP_NO in (select EMP_NO from EMPLOYEE where " + lswhr[i] + " and (" + prm.Query.QueryCode + ") ) \n";
						break;
					}
				}
			}
            
			var dccol1 = new Dictionary<string, object>
			{
				{ "STATUS", ent.Status },
				{ "APPROVED_BY", ent.ApprovedBy },
				{ "APPROVED_DATE", DateTime.Now }
			};

			string query1_ = this.GetSqlString(Operation.Udt1, dccol1);
			string strQuery;
            
			// In the supervisor inbox, only pending time-sheet rows whose approval row is still
			// 'P' are updated. Then, in the same batch, those approval rows are set to 'A' with
			// today's date and time. The time-sheet update must run first, because once the
			// approval rows become 'A' its A.STATUS = 'P' filter would match nothing.
			if (prm.Query.IsSupInbox)
			{
				// The "T" argument makes JoinQuery qualify columns with the alias used by both
				// joined statements.
				string query2_ = this.JoinQuery(lswhr, "T");

				strQuery = "update {0} set {1} from BRIRENEX_TRANS T inner join BRIRENEX_APPROVAL A on T.ID = A.LINK_ID {2} and (T.STATUS like 'Pending%' and A.STATUS = 'P');";

				strQuery = string.Format(strQuery, this.TableName, query1_, query2_);
                
				string strQuery1 = "update BRIRENEX_APPROVAL set STATUS = 'A', DATE = '" + DateTime.Now.Date.ToString("yyyy-MM-dd") + "', TIME = '" + DateTime.Now.ToString("HH:mm:ss") + "'";
				strQuery1 += " from BRIRENEX_APPROVAL A inner join BRIRENEX_TRANS T on A.LINK_ID = T.ID {0} and (A.STATUS = 'P');";

				strQuery1 = string.Format(strQuery1, query2_);    
				
				strQuery += strQuery1;
			}
			else
			{
				// Outside the inbox, a fixed filter applies: rows with in and out times, leave
				// rows, or fully empty off rows; odd-only rows are excluded. Status must be blank,
				// null or Pending. str is inserted verbatim inside that status parenthesis, so it
				// must begin with its own connector, for example " or STATUS like 'Rejected%'".
				string query2_ = this.JoinQuery(lswhr);

				strQuery = "update {0} set {1} {2} and ((TIMEIN is not null and TIMEOUT is not null) or (LV <> '') or (ODD = '' and LV = '' and TIMEIN is null and TIMEOUT is null)) and (STATUS = '' or STATUS is null or STATUS like 'Pending%' " + str + ")";

				strQuery = string.Format(strQuery, this.TableName, query1_, query2_);
			}
                                   
			// Both branches run as one ExecuteNonQuery call, with the SET and where parameters
			// merged.
			return DbHelperFactory.Instance(this.DbConnToken).ExecuteNonQuery(strQuery, this.GetDictionary(dccol1, dccol));
		}
		#endregion
	}
}

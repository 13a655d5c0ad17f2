/*
 * Builds the SQL pieces a base adapter uses to read the shift table, and runs a few direct shift
 * operations. The overrides cast the IParam to ShiftParam, so any other param type throws
 * InvalidCastException. They map its enum values to a column list, WHERE fragments with named
 * parameters, a GROUP BY and an ORDER BY. The other methods build their own SQL: a legend read
 * joined to the employee calendar, a delete of a shift's child rows, and a copy of a shift and its
 * child rows to a new key. Every parameter placeholder is DbConnToken.ParamSyntax plus a name, and
 * that name must equal its key in the parameter dictionary.
 */
using System;
using System.Collections.Generic;
using System.Data;

using Lorrerex.Shared.Items;
using Lorrerex.Shared.Interfaces;

using Lorrerex.Data.Helpers;
using Lorrerex.Solution.TimeSheet.Params;

namespace Lorrerex.Solution.TimeSheet.Adapters
{
  public class ShiftAdapter : BaseAdapter
  {
    public ShiftAdapter(DbPointer dbPointer) : base(dbPointer) { }

    public override string TableName
    {
      get { return "BRIRENEX_SHIFT"; }
    }

    /// <summary>
    /// Picks the select column list from param.Field; any value not matched falls back to "*".
    /// Custom passes param.Column.CustomField through unchanged.
    /// </summary>
    public override string GetField(IParam iparam)
    {
      ShiftParam param = (ShiftParam)iparam;
      string szField = "*";

      switch (param.Field)
      {
        case ShiftParam.Fields.Shift:
          szField = "SHIFT, SHIFT_DESC";
          break;
        case ShiftParam.Fields.ShiftTiming:
          szField = "ID, WORKGROUP, SHIFT, WDAY, SHIFT_DESC, TIMEIN, TIMEOUT, DAY2_BT, SHIFT_TYPE, ACTIVE";
          break;
        case ShiftParam.Fields.Id:
          szField = "ID";
          break;
        case ShiftParam.Fields.ShiftImportInfo:
          szField = @"ID, WORKGROUP, SHIFT, SHIFT_DESC, WDAY, ODD_BT, DAY2_BT, TIMEIN, TIMEOUT, TI_PM, TO_AM, SHIFT_HRS, ";
          szField += @"AUTO_SHIFT, AUTO_TI_START, AUTO_TI_END, AUTO_TO_START, AUTO_TO_END, SPLIT_SHIFT, LV, OT_REQ, MEAL_METHOD, CODE, PH_SHIFT, ";
          szField += @"MEAL_TI_START,MEAL_TI_END,MEAL_TO_START,MEAL_TO_END ";
          break;
        case ShiftParam.Fields.ShiftSummary:
          szField = @"ID, WORKGROUP, SHIFT, WDAY, SHIFT_DESC, TIMEIN, TIMEOUT, WORK_CODE, SHIFT_HRS, ACTIVE";
          break;
        case ShiftParam.Fields.WorkGroup:
          // DISTINCT leads the column list, so the caller's SELECT returns one row per work group.
          szField = "DISTINCT WORKGROUP";
          break;
        case ShiftParam.Fields.DistinctShift:
          szField = "DISTINCT SHIFT";
          break;
        case ShiftParam.Fields.ShiftHrs:
          szField = "WORKGROUP, SHIFT, WDAY, SHIFT_HRS";
          break;
        case ShiftParam.Fields.Custom:
          szField = param.Column.CustomField;
          break;
      }

      return szField;
    }

    /// <summary>
    /// Adds one fragment per filter that is set; the caller combines them. Each parameterised
    /// filter also adds a conditions entry whose key matches its placeholder. Dictionary.Add throws
    /// on a key already present, so conditions must not hold these keys on entry.
    /// </summary>
    public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
    {
      ShiftParam param = (ShiftParam)iparam;

      if (param.Query.Id.HasValue)
      {
        conditions.Add("ID", param.Query.Id);
        queries.Add("[ID]=" + this.DbConnToken.ParamSyntax + "ID ");
      }    

      // "_Blank" matches rows whose value is empty or null and adds no parameter; any other
      // non-empty value is an exact match; null or empty adds no filter.
      if (param.Query.WorkGroup == "_Blank")
      {
        queries.Add("(WORKGROUP = '' or WORKGROUP is null) \n");
      }
      else if (!string.IsNullOrEmpty(param.Query.WorkGroup))
      {
        conditions.Add("WORKGROUP", param.Query.WorkGroup);
        queries.Add("[WORKGROUP]=" + this.DbConnToken.ParamSyntax + "WORKGROUP ");
      }

      // Each item gets its own numbered parameter. With ParamSyntax "@", ["A","B"] gives
      // IN_WORKGROUP0 and IN_WORKGROUP1 and the fragment "WORKGROUP in
      // (@IN_WORKGROUP0,@IN_WORKGROUP1)". Null items are sent as empty strings, and an empty list
      // adds nothing, so no empty "in ()" is built.
      if (param.Query.InWorkGroup != null && param.Query.InWorkGroup.Count > 0)
      {
          List<string> workGroupNames = new List<string>();
          int index = 0;
          foreach (string workGroup in param.Query.InWorkGroup)
          {
              conditions.Add("IN_WORKGROUP" + index, workGroup ?? string.Empty);
              workGroupNames.Add(this.DbConnToken.ParamSyntax + "IN_WORKGROUP" + index);
              index++;
          }
          string szNos = string.Join(",", workGroupNames);
          queries.Add("WORKGROUP  in (" + szNos + ") \n");
      }

      if (param.Query.Shift == "_Blank")
      {
        queries.Add("(SHIFT = '' or SHIFT is null) \n");
      }
      else if (!string.IsNullOrEmpty(param.Query.Shift))
      {
        conditions.Add("SHIFT", param.Query.Shift);
        queries.Add("[SHIFT]=" + this.DbConnToken.ParamSyntax + "SHIFT ");
      }

      if (param.Query.InShift != null && param.Query.InShift.Count > 0)
      {
        List<string> shiftNames = new List<string>();
        int index = 0;
        foreach (string shift in param.Query.InShift)
        {
          conditions.Add("IN_SHIFT" + index, shift ?? string.Empty);
          shiftNames.Add(this.DbConnToken.ParamSyntax + "IN_SHIFT" + index);
          index++;
        }
        string szNos = string.Join(",", shiftNames);
        queries.Add("SHIFT  in (" + szNos + ") \n");
      }

      if (param.Query.WeekDay == "_Blank")
      {
        queries.Add("(WDAY = '' or WDAY is null) \n");
      }
      else if (!string.IsNullOrEmpty(param.Query.WeekDay))
      {
        conditions.Add("WDAY", param.Query.WeekDay);
        queries.Add("[WDAY]=" + this.DbConnToken.ParamSyntax + "WDAY ");
      }

      if (param.Query.ShiftType == "_Blank")
      {
        queries.Add("(SHIFT_TYPE = '' or SHIFT_TYPE is null) \n");
      }        
      else if (!string.IsNullOrEmpty(param.Query.ShiftType))
      {
        conditions.Add("SHIFT_TYPE", param.Query.ShiftType);
        queries.Add("[SHIFT_TYPE]=" + this.DbConnToken.ParamSyntax + "SHIFT_TYPE ");
      }

      // These flags can only narrow the result: false adds no filter rather than one for 0.
      if (param.Query.IsOtReq)
      {
        queries.Add("OT_REQ = 1 \n");
      }

      if (param.Query.IsActive)
      {
        queries.Add("ACTIVE = 1 \n");
      }        
    }

    /// <summary>
    /// Only Shift_Description groups, on the same two columns Fields.Shift selects; every other
    /// value returns an empty string.
    /// </summary>
    public override string GetGroupBy(IParam iparam)
    {
      ShiftParam param = (ShiftParam)iparam;
      string gb = string.Empty;
      if (param.GroupBy == ShiftParam.GroupBys.Shift_Description)
      {
        gb = "SHIFT, SHIFT_DESC";
      }
      return gb;
    }

    /// <summary>
    /// An OrderBy value not matched here returns an empty string.
    /// </summary>
    public override string GetOrderBy(IParam iparam)
    {
      ShiftParam param = (ShiftParam)iparam;
      string ob = string.Empty;

      switch (param.OrderBy)
      {
        case ShiftParam.OrderBys.WorkGroup_Shift_Weekday:
          ob = "WORKGROUP, SHIFT, WDAY";
          break;
        case ShiftParam.OrderBys.Shift:
          ob = "SHIFT";
          break;
        case ShiftParam.OrderBys.WorkGroup:
          ob = "WORKGROUP";
          break;
      }

      return ob;
    }

    /// <summary>
    /// Returns the distinct shift rows used by calendar entries in the inclusive date range,
    /// matched on group code and shift. Dates are written as yyyy-MM-dd, so their time part is
    /// dropped. empNos goes after "in" exactly as given, so it must be a whole bracketed list such
    /// as ('001','002'); null or empty means all employees.
    /// </summary>
    public System.Data.DataTable GetLegend(System.DateTime startDate, System.DateTime endDate, string empNos)
    {
        string sql = "select DISTINCT s.*";
        sql += " from EMP_CLD e";
        sql += " inner join BRIRENEX_SHIFT s";
        sql += " on e.GROUP_CODE = s.WORKGROUP";
        sql += " and e.SHIFT = s.SHIFT";
        sql += " where e.DATE >= '" + startDate.ToString("yyyy-MM-dd") + "' and e.DATE <= '" + endDate.ToString("yyyy-MM-dd") + "'";
        sql += !string.IsNullOrEmpty(empNos) ? " and e.EMP_NO in " + empNos : "";
        sql += " order by s.WORKGROUP, s.SHIFT, s.WDAY; ";
        return Lorrerex.Data.Helpers.DbHelperFactory.Instance(this.DbConnToken).OpenTable(sql, null, null);
    }

    /// <summary>
    /// Deletes one key's rows from four child tables in a single batch and returns what
    /// ExecuteNonQuery reports for it. The BRIRENEX_SHIFT row itself is left in place.
    /// </summary>
    public int DeleteShift (string workGroup, string shift, string weekDay)
    {
        string p = this.DbConnToken.ParamSyntax;
        // isnull(wday,'') lets rows with a null WDAY match when weekDay is null or empty, because
        // a null argument is sent as an empty string.
        string sql = "delete from BRIRENEX_SHIFT_ALW where workgroup = " + p + "WORKGROUP and shift = " + p + "SHIFT and isnull(wday,'') = " + p + "WDAY; ";
        sql += "delete from BRIRENEX_SHIFT_BREAK where workgroup = " + p + "WORKGROUP and shift = " + p + "SHIFT and isnull(wday,'') = " + p + "WDAY; ";
        sql += "delete from BRIRENEX_SHIFT_RATIO where workgroup = " + p + "WORKGROUP and shift = " + p + "SHIFT and isnull(wday,'') = " + p + "WDAY; ";
        sql += "delete from BRIRENEX_SHIFT_RND where workgroup = " + p + "WORKGROUP and shift = " + p + "SHIFT and isnull(wday,'') = " + p + "WDAY; ";

        Dictionary<string, object> queryParams = new Dictionary<string, object>()
        {
            { "WORKGROUP", workGroup ?? string.Empty },
            { "SHIFT", shift ?? string.Empty },
            { "WDAY", weekDay ?? string.Empty }
        };

        return Lorrerex.Data.Helpers.DbHelperFactory.Instance(this.DbConnToken).ExecuteNonQuery(sql, queryParams);
    }

    /// <summary>
    /// Copies a shift row and its child rows to a new key. It fills one INSERT...SELECT template
    /// per table and runs all five as one batch. Only the key columns take the TO_ values; every
    /// listed column is copied from the source. As in DeleteShift, a null or empty fromWeekDay also
    /// matches source rows whose WDAY is null.
    /// </summary>
    public int CopyShift(string fromWorkGroup, string fromShift, string fromWeekDay, 
        string toWorkGroup, string toShift, string toWeekDay)
    {
        string p = this.DbConnToken.ParamSyntax;
        // {0} (table) and {1} (column list) each appear twice, so string.Format writes the same
        // list in INSERT and SELECT and keeps their column order aligned.
        string queryInsert = @"INSERT INTO {0} ([WORKGROUP],[SHIFT],[WDAY], {1}) ";
        queryInsert += @"SELECT " + p + "TO_WORKGROUP, " + p + "TO_SHIFT, " + p + "TO_WDAY, {1} FROM {0} ";
        queryInsert += @"WHERE WORKGROUP = " + p + "FROM_WORKGROUP AND SHIFT = " + p + "FROM_SHIFT AND ISNULL(WDAY,'') = " + p + "FROM_WDAY; ";

        //BRIRENEX_SHIFT
        string tableName = "BRIRENEX_SHIFT";
        // Every column copied for the shift row. A column left out here is not copied and takes
        // its default on the new row.
        string columns = @"[SHIFT_DESC],[SHIFT_TYPE],[WORK_CODE],[TIMEIN],[TIMEOUT],[TI_PM],[TO_AM],";
        columns += @"[SHIFT_HRS],[SHIFT_HRS_AM],[SHIFT_HRS_PM],[DAY2_BT],[ODD_BT],";
        columns += @"[MEAL_HRS],[MEAL_MIN],[MEAL_TO],[MEAL_TI],[MEAL_METHOD],[MEAL_TI_START],[MEAL_TI_END],[MEAL_TO_START],[MEAL_TO_END],";
        columns += @"[OT_LIMIT],[OT_MIN_WK_HRS],[OT_MIN_NM_HRS],[OT_MIN],[OT_MAX],[OT_START_TIME],[OT_START_HRS],[OT_RND],[OT_MINUS_LT],[OT_ON_LV],";
        columns += @"[OT_TI_ON_LV],[OT_REQ],[OT_TI_RND],[OT_TI_MIN],[OT_TI_MAX],[OT_TI_START_TIME],";
        columns += @"[OT_CN_RND],[OT_CN_MIN],[OT_CN_MAX],[OT_CN_START_TIME],";
        columns += @"[OT_CN_PH_RND],[OT_CN_PH_MIN],[OT_CN_PH_MAX],[OT_CN_PH_START_TIME],";
        columns += @"[OT_PH_RND],[OT_PH_MIN],[OT_PH_MAX],[OT_PH_START_TIME],[OT_BREAK_SEQ],";
        columns += @"[LT_MIN],[LT_CLEAR_YN],[LT_RND],[LT_RND_START],[LT_START_TIME],[LT_METHOD],[LT_MEAL],";
        columns += @"[UT_MIN],[UT_CLEAR_YN],[UT_RND],[UT_RND_START],[UT_END_TIME],[UT_METHOD],[UT_MEAL],";
        columns += @"[DR_START_TIME],[DR_MIN],[PR_START_TIME],[PR_MIN],[DR_CN_START_TIME],[DR_CN_MIN],[ALW_ON_LV],[ALW_PROFILE],";
        columns += @"[AUTO_TI_START],[AUTO_TI_END],[AUTO_TO_START],[AUTO_TO_END],";
        columns += @"[PH_EVE_TO],[PH_DAY],[PH_HRS],[PH_INC_NM],[PH_SHIFT],[LV],[AUTO_SHIFT],[SPLIT_SHIFT],[CODE],[RND_PROFILE],[RATIO_PROFILE],[ACTIVE]";
        string queryInsert1 = string.Format(queryInsert, tableName, columns);

        //BRIRENEX_SHIFT_ALW
        tableName = "BRIRENEX_SHIFT_ALW";
        columns = @"[CODE],[SORT_NO],[METHOD],[UNIT],[TIME1],[TIME2],[CEILING],[FACTOR],[FIELD],[EMP_FIELD],[EMP_VALUE],[LV],[PROFILE]";
        string queryInsert2 = string.Format(queryInsert, tableName, columns);

        //BRIRENEX_SHIFT_BREAK
        tableName = "BRIRENEX_SHIFT_BREAK";
        columns = @"[CATEGORY],[BREAK_MIN],[BREAK_MINUTES],[TIMEIN],[TIMEOUT],[IS_CN],[SORT_NO],[CODE],[RATE],[GENRE]";
        string queryInsert3 = string.Format(queryInsert, tableName, columns);

        //BRIRENEX_SHIFT_RATIO
        tableName = "BRIRENEX_SHIFT_RATIO";
        columns = @"[CATEGORY],[RATE],[CEILING],[FIXED_RATE],[IDENTIFIER],[GENRE],[FIELD],[EMP_FIELD],[EMP_VALUE],[PROFILE]";
        string queryInsert4 = string.Format(queryInsert, tableName, columns);

        //BRIRENEX_SHIFT_RND
        tableName = "BRIRENEX_SHIFT_RND";
        columns = @"[CATEGORY],[RND_TIME],[TIMEIN],[TIMEOUT],[RND_HRS],[FROM],[TO],[IDENTIFIER],[EMP_FIELD],[EMP_VALUE],[SORT_NO],[GENRE],[PROFILE]";
        string queryInsert5 = string.Format(queryInsert, tableName, columns);

        // One dictionary serves all five statements, since they use the same six parameter names;
        // null arguments become empty strings.
        Dictionary<string, object> queryParams = new Dictionary<string, object>()
        {
            { "TO_WORKGROUP", toWorkGroup ?? string.Empty },
            { "TO_SHIFT", toShift ?? string.Empty },
            { "TO_WDAY", toWeekDay ?? string.Empty },
            { "FROM_WORKGROUP", fromWorkGroup ?? string.Empty },
            { "FROM_SHIFT", fromShift ?? string.Empty },
            { "FROM_WDAY", fromWeekDay ?? string.Empty }
        };

        string sql = queryInsert1 + queryInsert2 + queryInsert3 + queryInsert4 + queryInsert5;
        if (!string.IsNullOrEmpty(sql))
        {
            // Returns the value ExecuteNonQuery reports for the whole five-statement batch.
            return Lorrerex.Data.Helpers.DbHelperFactory.Instance(this.DbConnToken).ExecuteNonQuery (CommandType.Text, sql, queryParams);
        }

        return 0;
    }
  }
}

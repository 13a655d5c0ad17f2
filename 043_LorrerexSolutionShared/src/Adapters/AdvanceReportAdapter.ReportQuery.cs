using Lorrerex.Data;
using Lorrerex.Data.Helpers;

using Lorrerex.Shared.Interfaces;
using Lorrerex.Shared.Items;

using Lorrerex.Misc;

using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Items;

using Lorrerex.Solution.Language;


namespace Lorrerex.Solution.Shared.Adapters
{
  public partial class AdvanceReportAdapter : BaseAdapter
  {
    /// <summary>
    /// The part of a report query's placeholders every module shares, which the modules' GetReportQuery&lt;T&gt; call
    /// (through dynamic, on their own param type) before filling their own: {.. '#USER_ID' ..}, {.. #EMP_NO ..} (a
    /// quoted list), {.. '#START_DATE' ..}, {.. '#END_DATE' ..}, {.. '#PERIOD' ..} and {.. #SUB_QUERY ..}; a braced
    /// part whose value is empty drops out. Written from the callers (the names follow the fields they fill).
    /// </summary>
    public virtual void GetReportQuery(object iparam)
    {
      dynamic query = ((dynamic)iparam).Query;
      string sql = query.Sql;
      sql = FillParam(sql, "#USER_ID", (string)query.UserId);
      sql = FillParams(sql, "#EMP_NO", (System.Collections.Generic.List<string>)query.InEmpNo);
      sql = FillParam(sql, "#START_DATE", (string)query.GreaterEqualDate);
      sql = FillParam(sql, "#END_DATE", (string)query.LesserEqualDate);
      sql = FillParam(sql, "#PERIOD", (string)query.GreaterEqualPeriod);
      query.Sql = FillParam(sql, "#SUB_QUERY", (string)query.SubQuery);
    }
  }
}

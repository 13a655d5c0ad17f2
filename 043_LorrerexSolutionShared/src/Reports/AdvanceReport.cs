/*
 * Builds the single-table data set for the "AdvanceReport" report. It turns the shared report
 * parameters into an advance-report query and fetches the "DATA" table through the handler.
 */
using System;
using System.Data;
using System.Linq;
using Lorrerex.Misc;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Params;

namespace Lorrerex.Solution.Shared.Reports
{
  [Report("AdvanceReport")]
  public class AdvanceReport : BaseReportItem
  {
    public override DataSet LoadData(IParam iparam)
    {
      // The cast throws if the caller passes any parameter type that is not a BaseReportParam.
      BaseReportParam param = (BaseReportParam)iparam;

      // Unset dates at DateTime.MinValue become empty strings instead of formatted bounds. A set
      // StartDate becomes a yyyy-MM-dd string.
      var advParam = new AdvanceReportParam
      {
        Query =
        {
          Sql = param.Sql,
          UserId = param.UserId,
          GreaterEqualDate = param.StartDate > DateTime.MinValue ? param.StartDate.ToDateTime().ToString("yyyy-MM-dd") : string.Empty,
          LesserEqualDate = param.EndDate > DateTime.MinValue ? param.EndDate.ToDateTime().ToString("yyyy-MM-dd") : string.Empty,
          GreaterEqualPeriod = param.Period,
          LesserEqualPeriod = param.EndPeriod,
          GreaterEqualYear = param.Year,
          LesserEqualYear = param.EndYear,
          MapFieldGrouping = param.MapFieldGrouping,
          LogInPeriod = CredentialToken.Period,
          Department = param.Department,
        }
      };

      // An input of "A,B" yields the list ["A","B"]. A null or empty value leaves InEmpNo unset.
      if (!string.IsNullOrEmpty(param.EmpNo))
        advParam.Query.InEmpNo = param.EmpNo.Split(',').ToList();

      var handler = new AdvanceReportHandler(CredentialToken);
      var dataTable = handler.Get(advParam, "DATA");
      var dataSet = new DataSet();
      
      // A DataTable can belong to only one DataSet, so a copy is added rather than the returned
      // table.
      dataSet.Tables.Add(dataTable.Copy());
      return dataSet;
    }
  }
}

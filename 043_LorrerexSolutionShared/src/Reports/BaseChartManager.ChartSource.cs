/*
 * Builds a chart's data table by reading a report definition row by id, copying its SQL, name and
 * custom key onto the caller's param, then creating and running the named report. Name columns in
 * the result have their single quotes escaped.
 */
using System;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Shared.Items;
using System.Data;
using System.Linq;

namespace Lorrerex.Solution.Shared.Reports
{
    public partial class BaseChartManager : BaseReportManager
    {
        /// <summary>
        /// param must carry ReportId and is changed in place. Only row 0 is read, so an empty
        /// lookup throws.
        /// </summary>
        public DataTable GetChartSource(dynamic param)
        {
            dynamic report = new ReportHandler(CredentialToken).Get(param.ReportId);

            param.Sql = report.Rows[0]["SQL"].ToString().Trim();
            param.ReportName = report.Rows[0]["VALUE"].ToString().Trim();
            param.CustomKey = report.Rows[0]["CUSTOM_KEY"].ToString().Trim();
            dynamic chartType = report.Rows[0]["CHART_TYPE"].ToString().Trim();

            // Credentials, token and pointer are copied, and GetEmps runs, before LoadData.
            report = GetReport(NameSpace, param.ReportName, param.CustomKey);
            report.CredentialToken = CredentialToken;
            report.Token = Token;
            report.DbPointer = DbPointer;
            report.GetEmps();

            dynamic data = report.LoadData(param);
            // A column is escaped only if it exists, so "O'Neil" becomes "O\'Neil".
            foreach (DataRow i in data.Tables["DATA"].Rows)
            {
                if (data.Tables["DATA"].Columns.Contains("GROUPING_NAME"))
                    i["GROUPING_NAME"] = Misc.Extensions.ToTrim(i["GROUPING_NAME"]).Replace("'", "\\'");
                if (data.Tables["DATA"].Columns.Contains("ITEM_NAME"))
                    i["ITEM_NAME"] = Misc.Extensions.ToTrim(i["ITEM_NAME"]).Replace("'", "\\'");
                if (data.Tables["DATA"].Columns.Contains("ELEMENT_NAME"))
                    i["ELEMENT_NAME"] = Misc.Extensions.ToTrim(i["ELEMENT_NAME"]).Replace("'", "\\'");
            }

            return data.Tables["DATA"];
        }
    }
}

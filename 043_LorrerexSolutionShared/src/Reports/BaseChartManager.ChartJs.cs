/*
 * Builds a Chart.js-style chart for a stored report. It reads the report definition by ReportId
 * and copies its SQL, name and custom key into param. It hands the HTML and script templates back
 * through the ref arguments. It then loads the report's data, escapes the name columns and
 * generates the chart code. It returns the legend and colours built from the same data table.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Resources;
using System.Threading.Tasks;
using FlexCel.Core;
using FlexCel.Pdf;
using FlexCel.Render;
using FlexCel.XlsAdapter;
using Lorrerex.Data;
using Lorrerex.Misc;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.Language;
using Lorrerex.Solution.Shared;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Reports;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.Shared.Reports
{
    public partial class BaseChartManager : BaseReportManager
    {
        // Js 로 차트를 표현할 준비 (Font 기반으로 표현)
        public Tuple<DataTable, Dictionary<string, string>> GetChartJs(dynamic param, ref string html, ref string script)
        {
            // Only the first row of the definition result is read below.
            dynamic reportInfo = new Handlers.ReportHandler(CredentialToken).Get(param.ReportId);

            // Written back into param so that LoadData below receives the report's SQL, name and
            // custom key.
            param.Sql = reportInfo.Rows[0]["SQL"].ToString().Trim();
            param.ReportName = reportInfo.Rows[0]["VALUE"].ToString().Trim();
            param.CustomKey = reportInfo.Rows[0]["CUSTOM_KEY"].ToString().Trim();
            html = reportInfo.Rows[0]["CHART_HTML"].ToString().Trim();
            script = reportInfo.Rows[0]["CHART_SCRIPT"].ToString().Trim();
            dynamic chartType = reportInfo.Rows[0]["CHART_TYPE"].ToString().Trim();

            dynamic report = GetReport(NameSpace, param.ReportName, param.CustomKey);

            // Font Chart 생성시 Credential 과 Token 필요함
            report.CredentialToken = CredentialToken;
            report.Token = Token;
            report.DbPointer = DbPointer;

            report.GetEmps();
            dynamic reportData = report.LoadData(param);
            if (reportData != null && reportData.Tables.Contains("DATA"))
            {
                foreach (DataRow data in reportData.Tables["DATA"].Rows)
                {
                    // Single quotes become \' so the names can sit inside single-quoted JavaScript
                    // strings. For example, O'Neil becomes O\'Neil.
                    if (data.Table.Columns.Contains("GROUPING_NAME")) data["GROUPING_NAME"] = data["GROUPING_NAME"].ToTrim().Replace("'", @"\'");
                    if (data.Table.Columns.Contains("ITEM_NAME")) data["ITEM_NAME"] = data["ITEM_NAME"].ToTrim().Replace("'", @"\'");
                    if (data.Table.Columns.Contains("ELEMENT_NAME")) data["ELEMENT_NAME"] = data["ELEMENT_NAME"].ToTrim().Replace("'", @"\'");
                }

                dynamic dataTable = reportData.Tables["DATA"];
                // html and script arrive holding the stored templates and are rewritten here by
                // reference.
                GenerateChartJs(dataTable, chartType, ref html, ref script);
                dynamic legend = GetLegend(dataTable);
                dynamic color = GetColor(dataTable);

                // Legend and colour are taken from the same escaped table that produced the chart
                // code.
                return Tuple.Create(legend, color);
            }

            // Without data or a DATA table, the templates are cleared and null is returned, so
            // callers must check for null.
            html = "";
            script = "";
            return null;
        }
    }
}

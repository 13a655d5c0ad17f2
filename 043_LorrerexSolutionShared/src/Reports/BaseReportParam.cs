/*
 * Holds the inputs of a report request in one mutable object: identifiers, output format, user and
 * employee details, period and date ranges, query text, template and data. Callers set whatever
 * properties they need after construction. The constructor sets only the id, the format and the
 * two dates, and leaves every string property null.
 */
namespace Lorrerex.Solution.Shared.Reports
{
    using System;
    using System.Collections.Generic;
    using System.Data.SqlClient;

    using FlexCel.Core;
    using FlexCel.Report;
    using FlexCel.Render;

    using Lorrerex.Data;
    using Lorrerex.Shared.Items;
    using Lorrerex.Shared.Interfaces;
    using static Lorrerex.Shared.Resource;
    using Lorrerex.Solution.Shared.Items;
    using Lorrerex.Solution.Shared.Tokens;
    using Lorrerex.Solution.Shared.Handlers;

    public partial class BaseReportManager : BaseHandler { }

    public class BaseReportParam : IParam
    {
        /// <summary>
        /// This is a public field rather than a property and is never initialized here, so it stays
        /// null until a caller assigns a list.
        /// </summary>
        public List<MapFieldItem> MapFieldGrouping;

        public BaseReportParam()
        {
            this.ReportId = 0;
            // Pdf is the format used when a caller never sets one.
            this.ReportFormat = ReportFormat.Pdf;

            // Both dates get DateTime.MinValue, the same value a DateTime holds by default, which
            // TerminatedDate also keeps.
            this.EndDate = DateTime.MinValue;
            this.StartDate = DateTime.MinValue;
        }

        public int ReportId { get; set; }

        public string ReportValue { get; set; }

        public string ReportName { get; set; }

        public ReportFormat ReportFormat { get; set; }

        public string Module { get; set; }

        public string Role { get; set; }

        public string UserId { get; set; }

        public string EmpNo { get; set; }

        public string EmpName { get; set; }

        public string Period { get; set; }

        public string EndPeriod { get; set; }

        public string Year { get; set; }

        public string EndYear { get; set; }

        public string Month { get; set; }

        public string CalYear { get; set; }

        public string CalMonth { get; set; }

        public string Cycle { get; set; }

        public DateTime StartDate { get; set; }

        public DateTime EndDate { get; set; }

        public string Status { get; set; }

        public string Query { get; set; }

        public string Sql { get; set; }

        public string Template { get; set; }

        /// <summary>
        /// Typed as object, so any reader must cast it back to whatever type the caller stored.
        /// </summary>
        public object Data { get; set; }

        public string CustomKey { get; set; }

        public DateTime TerminatedDate { get; set; }

        public Boolean Service { get; set; }

        public String Namespace { get; set; }

        public string ExcelExtension { get; set; }
        public string Department { get; set; }
    }
}

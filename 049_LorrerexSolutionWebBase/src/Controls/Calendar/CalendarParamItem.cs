namespace Lorrerex.Solution.Web.Base.Controls.Calendar
{
    using System;
    using System.Web;
    using System.Web.UI.WebControls;

    using Lorrerex.Misc;
    using Lorrerex.Web.Controls;
    using Lorrerex.Data;

    using Lorrerex.Solution.Shared.Managers;
    using Lorrerex.Solution.Shared.Params;
    using Lorrerex.Solution.Shared.Core.Handlers;
    using Lorrerex.Shared.Handlers;
    using Lorrerex.Shared.Entities;
    using Lorrerex.Solution.Shared.Handlers;
    using System.Data.Odbc;

    [Serializable]
    public class CalendarParamItem
    {
        public CalendarParamItem()
        {
            // New instances start as non-system. StandIn is not set here, so it keeps the default
            // of false.
            this.IsSystem = false;
        }

        public CustomCalendar CustomCalendar { get; set; }

        public DateTime? StartDate { get; set; }

        public DateTime? EndDate { get; set; }

        public Boolean IsSystem { get; set; }

        public String Field1 { get; set; }

        public String Field2 { get; set; }

        public String Field3 { get; set; }

        public String Field4 { get; set; }

        public Literal LitLegend { get; set; }

        public Boolean StandIn { get; set; }

        public BaseDataFilter DataFilter { get; set; }
    }
}

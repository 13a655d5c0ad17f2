/*
 * Base class for time sheet reports. GetControls attaches the report's field grouping and shows
 * the employee selector for the admin, hr, sup and entry roles. AddObjectToFlexcell passes a
 * numeric filter value to the FlexCel template before the shared report output is added.
 */
using System;
using System.Collections.Generic;
using Lorrerex.Shared.Attributes;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.Shared.Reports;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.TimeSheet.Handlers;
using System.Data;
using FlexCel.Report;
using Lorrerex.Solution.Shared;

namespace Lorrerex.Solution.TimeSheet.Reports
{
    public class ReportItem : BaseReportItem
    {
        /// <summary>
        /// Each read calls the handler again with this report's Name, so Name and CredentialToken
        /// must be set first.
        /// </summary>
        public List<MapFieldItem> Grouping { get { return new BaseHandler(CredentialToken).GetGrouping("report", Name); } }

        public override IControl GetControls<T>()
        {
            var control = (ReportControl)base.GetControls<T>();
            control.MapFieldGrouping = Grouping;

            var role = CredentialToken.Role;
            if (role == "admin" || role == "hr" || role == "sup" || role == "entry")
            {
                control.Employee = true;
            }

            return control;
        }

        public override void AddObjectToFlexcell(IParam iparam, ref FlexCelReport flexObj, DataSet ds = null)
        {
            var param = (ReportParam)iparam;

            // A missing or non-numeric Filter leaves this null, so FILTER_VAL becomes an empty
            // string; a value of "5.50" would be written back as 5.5.
            double? lFilter = null;
            try
            {
                lFilter = Double.Parse(param.Filter);
            }
            catch
            {
            }

            string sFilter = "";
            try
            {
                sFilter = (lFilter == null) ? "" : lFilter.ToString();
            }
            catch
            {
            }

            flexObj.SetValue("FILTER_VAL", sFilter);

            base.AddObjectToFlexcell(param, ref flexObj, ds);
        }
    }
}

/*
 * Produces the Timesheet report through the base class, then narrows the timesheet rows to the
 * values chosen for each grouping field before the job sheet is built. LoadData runs GetTimeSheet,
 * then GetFilter, then GetJobSheet on the filtered table, so job rows are merged only against
 * timesheet rows that passed the filter. Grouping fields still shape the link columns, because
 * GetTimeSheet reads them from ReportParam rather than from the query.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Reports;
using Lorrerex.Solution.TimeSheet.Items;

namespace Lorrerex.Solution.TimeSheet.Reports
{
    [ReportAttribute("Timesheet2")]
    public class Timesheet2 : Timesheet
    {
        public override IControl GetControls<T>()
        {
            ReportControl ctrl = (ReportControl)base.GetControls<T>();
            // Timesheet 2
            ctrl.ForcePostBackGroupingClose = "1";
            ctrl.DateRange = true;
            ctrl.Status = true;
            return ctrl;
        }

        /// <summary>
        /// The query leaves MapFieldGrouping unset. The table added to the DataSet is the filtered
        /// one, named "DATA" in both branches of GetFilter.
        /// </summary>
        public override DataSet LoadData(IParam iparam)
        {
            DataSet ds = new DataSet();
            var param = (ReportParam)iparam;

            QueryItem query = new QueryItem
            {
                Emp = new EmpItem(),
                Employees = param.EmpNo,
                StartDate = param.StartDate,
                EndDate = param.EndDate,
                Status = param.Status,
                WorkGroup = param.WorkGroup,
                //Timesheet 2
                PayPeriod = param.PayPeriod,
                PayCycle = param.PayCycle
            };

            DataTable timeSheetDt = GetTimeSheet(param, query); //base
            DataTable filterTimeSheetDt = GetFilter(param, timeSheetDt);
            DataTable jobSheetDt = GetJobSheet(filterTimeSheetDt, param);

            ds.Tables.Add(filterTimeSheetDt.Copy());
            if (jobSheetDt != null)
            {
                ds.Tables.Add(jobSheetDt.Copy());
            }

            return ds;
        }

        /// <summary>
        /// Builds a DataTable.Select expression with one "FIELD in (...)" clause per grouping field
        /// that has non-blank values, and joins the clauses with " and ". For example, Field
        /// DEPARTMENT_CODE with values "A", " " and "B" gives DEPARTMENT_CODE in ('A', 'B'). With
        /// no clauses, dt is returned as is; with no matching rows, dt is cleared but keeps its
        /// columns and name.
        /// </summary>
        protected DataTable GetFilter(IParam iparam, DataTable dt)
        {
            List<string> stringBuilder = new List<string>();
            ReportParam rp = (ReportParam)iparam;

            if (rp.MapFieldGrouping != null)
            {
                for (int i = 0; i < rp.MapFieldGrouping.Count; i++)
                {
                    if (rp.MapFieldGrouping[i].Values != null)
                    {
                        string strValue = "";
                        for (int j = 0; j < rp.MapFieldGrouping[i].Values.Count; j++)
                        {
                            if (!string.IsNullOrEmpty(rp.MapFieldGrouping[i].Values[j].Trim()))
                            {
                                if (!string.IsNullOrEmpty(strValue))
                                {
                                    strValue += ", ";
                                }
                                // Values are trimmed and their single quotes doubled before being
                                // quoted into the list.
                                strValue += "'" + rp.MapFieldGrouping[i].Values[j].Trim().Replace("'", "''") + "'";
                            }
                        }

                        if (!string.IsNullOrEmpty(strValue))
                        {
                            stringBuilder.Add(rp.MapFieldGrouping[i].Field + " in (" + strValue + ") \n");
                        }
                    }
                }
            }

            if (!stringBuilder.Any()) return dt;

            var str = string.Join(" and ", stringBuilder);
            DataRow[] filterRows = dt.Select(str);

            if (filterRows.Any())
            {
                // CopyToDataTable builds a new table, which is renamed "DATA" to match the
                // unfiltered result.
                DataTable resultTable = filterRows.CopyToDataTable();
                resultTable.TableName = "DATA";

                return resultTable;
            }

            dt.Clear();

            return dt;
        }
    }
}

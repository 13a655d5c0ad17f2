/*
 * Keeps only the employees whose overtime, summed over every _OT column and all their timesheet
 * rows, is at least the number typed into the report filter. Each kept row gains TOTAL_OT, that
 * row's own overtime sum. When the filter does not parse as a number, DATA is returned with the
 * timesheet's columns but no rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.Shared.Reports;
using Lorrerex.Solution.Shared.Managers;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.TimeSheet.Params;
using System.Data;
using Lorrerex.Solution.TimeSheet.Managers;
using Lorrerex.Misc;
using Lorrerex.Solution.TimeSheet.Items;

namespace Lorrerex.Solution.TimeSheet.Reports
{
    [ReportAttribute("TotalOt")]
    public class TotalOt : ReportItem
    {
        #region events

        public override IControl GetControls<T>()
        {
            var ctr = (ReportControl)base.GetControls<T>();
            ctr.DateRange = true;
            ctr.Status = true;

            // The label shown beside the free-text filter box whose value LoadData parses as the
            // hour threshold.
            ctr.FilterName = "Total Ot Hours >=";
            ctr.Filter = true;

            return ctr;
        }

        public override DataSet LoadData(IParam iparam)
        {
            var param = (ReportParam)iparam;
            var queryItem = new QueryItem()
            {
                Emp = new EmpItem { },
                Employees = param.EmpNo,
                StartDate = param.StartDate,
                EndDate = param.EndDate,
                Status = param.Status,
                MapFieldGrouping = param.MapFieldGrouping,
                WorkGroup = param.WorkGroup
            };

            var tsManager = new TimeSheetManager(this.CredentialToken);
            var tsParam = tsManager.GetParam(queryItem);
            var dt = tsManager.Get(tsParam);
            // TOTAL_OT is added before Clone, so dtNew has the column too.
            var totalOT = new DataColumn()
            {
                ColumnName = "TOTAL_OT",
                DataType = typeof(double)
            };
            dt.Columns.Add(totalOT);

            var dtNew = dt.Clone();

            double? hour = null;
            // A missing or non-numeric filter leaves hour null, and the filtering block below is
            // skipped.
            try
            {
                hour = double.Parse(param.Filter);
            }
            catch
            {

            }

            if (hour != null)
            {
                var otList = new List<string>();
                var isContinue = true;
                int i = 1;
                // Collects _OT1, _OT2 and onward until the first missing number. If _OT1 to _OT3
                // exist and _OT4 does not, three columns are used; a gap ends the scan.
                while (isContinue)
                {
                    var otColumn = "_OT" + i;
                    if (dt.Columns.Contains(otColumn))
                    {
                        otList.Add(otColumn);
                        i++;
                    }
                    else
                    {
                        isContinue = false;
                    }
                }
                foreach (DataRow drEmpNo in new DataView(dt).ToTable(true, "EMP_NO").Rows)
                {
                    var empNo = drEmpNo["EMP_NO"].ToString().Trim();
                    // Works on a copy of this employee's rows, which is cleared and disposed at
                    // the end of the iteration.
                    var dtEmp = dt.Select("EMP_NO = '" + empNo + "'").CopyToDataTable();
                    Double totalOtEmp = 0;
                    foreach (var otColumn in otList)
                    {
                        // SUM yields DBNull when every cell is null; its empty text fails
                        // double.Parse, the catch swallows it, and the column adds nothing.
                        var sumVal = (Object)dtEmp.Compute("SUM(" + otColumn + ")", "");
                        if (sumVal != null)
                        {
                            try
                            {
                                totalOtEmp = totalOtEmp + Double.Parse(sumVal.ToString());
                            }
                            catch
                            {

                            }
                        }
                    }

                    // With a threshold of 10, sums of 6 in _OT1 and 5 in _OT2 give 11, so all of
                    // that employee's rows are kept.
                    if (totalOtEmp >= hour)
                    {
                        foreach (DataRow dr in dtEmp.Rows)
                        {
                            var drNew = dtNew.NewRow();

                            // Copies every column by name, including the still-empty TOTAL_OT,
                            // which is set just below.
                            for (int j = 0; j < dtNew.Columns.Count; j++)
                            {
                                drNew[dtNew.Columns[j].ColumnName] = dr[dtNew.Columns[j].ColumnName];
                            }

                            var totalOtRow = 0.0;

                            foreach (var otColumn in otList)
                            {
                                // Row totals use double.Parse without a catch; a null OT cell
                                // adds nothing.
                                if (!dr.IsNull(otColumn))
                                    totalOtRow = totalOtRow + double.Parse(dr[otColumn].ToString());
                            }

                            drNew["TOTAL_OT"] = totalOtRow;

                            dtNew.Rows.Add(drNew);
                        }
                    }
                    dtEmp.Clear();
                    dtEmp.Dispose();
                }
            }
            dtNew.TableName = "DATA";
            // The returned DataSet holds a single copy of the filtered rows named DATA.
            var data = new DataSet() { Tables = { dtNew.Copy() } };
            return data;
        }
        #endregion
    }
}

/*
 * Builds the dataset for a job listing grouped by a configurable employee attribute. It loads the
 * CST codes as JOBNOS and the job sheet rows as RAW_DATA, returning null if either is missing. It
 * then picks the grouping from the first Grouping entry, falling back to department when the rows
 * lack that column. From the rows it derives one EMPLOYEE row per distinct employee and group
 * value, labelled with the group code's description, plus a one-row TITLE table.
 * AddObjectToFlexcell needs this dataset so CountJobNo can count rows per employee and job.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using FlexCel.Report;
using Lorrerex.Misc;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Reports;
using Lorrerex.Solution.TimeSheet.Handlers;
using Lorrerex.Solution.TimeSheet.Items;
using Lorrerex.Solution.TimeSheet.Managers;
using Lorrerex.Solution.TimeSheet.Params;

namespace Lorrerex.Solution.TimeSheet.Reports
{
    [Report("JobListing")]
    public class JobListing: ReportItem
    {
        public override IControl GetControls<T>()
        {
            ReportControl control = (ReportControl)base.GetControls<T>();
            control.DateRange = true;
            return control;
        }

        /// <summary>
        /// Returns RAW_DATA, EMPLOYEE, TITLE and JOBNOS in that order, or null when either handler
        /// lookup returns no table.
        /// </summary>
        public override DataSet LoadData(IParam iparam)
        {
            ReportParam param = (ReportParam) iparam;
            DataSet result = new DataSet();

            // Job no as global code
            CodeParam codeParam = new CodeParam {Query = {Category = "CST"}};
            var lovRepo = new CodeHandler(this.CredentialToken);
            var codeDt = lovRepo.Get(codeParam);
            if(codeDt == null)
            {
                return null;
            }
            codeDt.TableName = "JOBNOS";

            QueryItem query = new QueryItem
            {
                Emp = new EmpItem(),
                Employees = param.EmpNo,
                StartDate = param.StartDate,
                EndDate = param.EndDate,
                Status = param.Status,
                MapFieldGrouping = param.MapFieldGrouping,
                WorkGroup = param.WorkGroup
            };

            var manager = new JobSheetManager(this.CredentialToken);
            var paramRequest = manager.GetParam(query);

            var repo = new JobSheetHandler(this.CredentialToken);
            var dataTable = repo.Get(paramRequest);
            if(dataTable == null)
            {
                return null;
            }
            dataTable.TableName = "RAW_DATA";

            // Department is the default group: DEP selects the code category, DEPARTMENT_CODE the
            // row column, and the last value the title.
            string groupKey = "DEP";
            string groupField = "DEPARTMENT_CODE";
            string groupTitle = "Department";

            if(Grouping.Any())
            {
                try
                {
                    groupKey = Grouping[0].Key;
                    groupField = Grouping[0].Field;
                    groupTitle = Grouping[0].Description;
                }
                catch
                {
                    // ignored
                }
            }

            // If the chosen field is not a RAW_DATA column, all three values are reset together,
            // so the code category and title follow the department column.
            if(!dataTable.Columns.Contains(groupField))
            {
                groupKey = "DEP";
                groupField = "DEPARTMENT_CODE";
                groupTitle = "Department";
            }

            // Group as global code
            CodeParam codeParamGrp = new CodeParam() { Query = { Category = groupKey } };
            var codeDataGrp = lovRepo.Get(codeParamGrp);
            var modifiedCodes = new Dictionary<string,string>();
            if (codeDataGrp != null && codeDataGrp.Rows.Count > 0)
            {
                foreach (DataRow dr in codeDataGrp.Rows)
                {
                    // Add throws ArgumentException on a repeated CODE, so the group category must
                    // list each code once. Keys and descriptions are trimmed.
                    modifiedCodes.Add(dr["CODE"].ToTrim(),dr["DESC"].ToTrim());
                }
            }

            // Title table
            var titleDt = new DataTable();
            titleDt.Columns.Add("START_DATE");
            titleDt.Columns.Add("END_DATE");
            titleDt.Columns.Add("GROUP_TITLE");
            var dr1 = titleDt.NewRow();
            // The TITLE columns are untyped, so the dates are stored as yyyy-MM-dd strings.
            dr1["START_DATE"] = param.StartDate.ToString("yyyy-MM-dd");
            dr1["END_DATE"] = param.EndDate.ToString("yyyy-MM-dd");
            dr1["GROUP_TITLE"] = groupTitle;
            titleDt.Rows.Add(dr1);
            titleDt.TableName = "TITLE";

            // Employee base on group
            var employees = new DataView(dataTable).ToTable(true, new[] {"EMP_NO", "EMP_NAME", groupField});
            employees.Columns.Add("CODE_CODE");
            employees.Columns.Add("CODE_DESC");
            employees.TableName = "EMPLOYEE";
            foreach (DataRow dr in employees.Rows)
            {
                // CODE_CODE always gets the trimmed group value, while CODE_DESC stays DBNull when
                // that value has no entry in the group codes.
                var empCode = dr[groupField].ToString().Trim();
                dr["CODE_CODE"] = empCode;
                if(modifiedCodes.ContainsKey(empCode))
                {
                    dr["CODE_DESC"] = modifiedCodes[empCode].Trim();
                }
            }

            // Adding copies keeps Tables.Add from throwing if a source table already belongs to
            // another DataSet.
            result.Tables.Add(dataTable.Copy());
            result.Tables.Add(employees.Copy());
            result.Tables.Add(titleDt.Copy());
            result.Tables.Add(codeDt.Copy());

            return result;
        }

        /// <summary>
        /// CountJobNo is registered only when the dataset has RAW_DATA, and it reads that table.
        /// </summary>
        public override void AddObjectToFlexcell(IParam iparam, ref FlexCelReport flexObj, DataSet ds = null)
        {
            ReportParam param = (ReportParam) iparam;
            base.AddObjectToFlexcell(param, ref flexObj);

            if (ds != null && ds.Tables.Contains("RAW_DATA"))
            {
                flexObj.SetUserFunction("CountJobNo", new CountJobNo(ds.Tables["RAW_DATA"]));                
            }
        }

        #region FlexCel UDF

        /// <summary>
        /// Template function taking an employee number and a job number that returns how many
        /// RAW_DATA rows match both after trimming. It returns null when no rows match and when the
        /// arguments are invalid, so it never returns zero.
        /// </summary>
        protected class CountJobNo: TFlexCelUserFunction
        {
            private DataTable _data;
            public CountJobNo(DataTable dt)
            {
                this._data = dt;
            }

            public override object Evaluate(object[] parameters)
            {
                if (parameters.Count() == 2 && parameters[0] != null && !string.IsNullOrEmpty(parameters[0].ToString()) && parameters[1] != null && !string.IsNullOrEmpty(parameters[1].ToString()))
                {
                    var rows = this._data.Select("EMP_NO = '" + parameters[0].ToString().Trim() + "' AND JOB_NO = '" + parameters[1].ToString().Trim() + "'");
                    if(rows.Any())
                    {
                        return rows.Length;
                    }

                    return null;
                }

                return null;
            }
        }

        #endregion
    }
}

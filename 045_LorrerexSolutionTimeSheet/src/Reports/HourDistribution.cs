/*
 * Assembles the dataset for an hour distribution report in three reads. Department codes come from
 * CodeHandler as CODES, and the employee numbers matching the grouping parameter come from
 * EmpHandler. Job sheet rows come from JobSheetHandler as DATA, limited to those employees and to
 * the selected dates and status. If the code or job sheet lookup returns nothing, an empty table
 * with the expected name takes its place, so the returned copies always include both CODES and
 * DATA.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.Shared.Reports;
using Lorrerex.Solution.TimeSheet.Handlers;
using Lorrerex.Solution.TimeSheet.Params;

namespace Lorrerex.Solution.TimeSheet.Reports
{
    [Report("HourDistribution")]
    public class HourDistribution : ReportItem
    {
        public override IControl GetControls<T>()
        {
            ReportControl control = (ReportControl)base.GetControls<T>();
            control.DateRange = true;
            control.Status = true;
            return control;
        }

        public override DataSet LoadData(IParam iparam)
        {
            ReportParam param = (ReportParam) iparam;

            #region Codes

            // Only the DEP category is requested, so CODES holds department codes alone.
            List<string> categories = new List<string>() {"DEP"};
            CodeParam codeParam = new CodeParam { Query = { InCategory = categories } };
            var codeRepo = new CodeHandler(this.CredentialToken);
            var codesTable = codeRepo.Get(codeParam);
            if(codesTable == null)
            {
                codesTable = new DataTable("CODES");
            }
            else
            {
                codesTable.TableName = "CODES";
            }

            #endregion

            #region Employees
            List<string> employees = new List<string>();
            EmpParam empParam = new EmpParam(){Query = {MapFieldGrouping = param.MapFieldGrouping}};

            // Employee numbers are trimmed before they become the InEmpNo filter of the job sheet
            // query.
            employees= new EmpHandler(this.CredentialToken).Get(empParam).Rows.Cast<DataRow>().Select(emp => emp["EMP_NO"].ToString().Trim()).ToList();


            #endregion

            // Joined with commas into one custom column list. The two subqueries fetch the name
            // and department code from EMPLOYEE for each row, and DATE is bracketed as an
            // identifier.
            List<string> fields = new List<string>()
                                  {
                                      "EMP_NO",
                                      "(SELECT EMP_NAME FROM EMPLOYEE WHERE EMP_NO = BRIRENEX_TRANS_JOB.EMP_NO) AS EMP_NAME",
                                      "(SELECT DEPARTMENT_CODE FROM EMPLOYEE WHERE EMP_NO = BRIRENEX_TRANS_JOB.EMP_NO) AS DEPARTMENT_CODE",
                                      "[DATE]",
                                      "JOB_NO",
                                      "ACTIVITY_NO",
                                      "WK_HRS",
                                      "NM_HRS",
                                      "_OT1",
                                      "_OT2",
                                      "_OT3"
                                  };

            // The parameter's single EmpNo and the grouped InEmpNo list are both passed, along
            // with the inclusive date bounds and the status.
            var sheetParam = new JobSheetParam()
            {
                Query = {GreaterEqualDate = param.StartDate,LesserEqualDate = param.EndDate,Status = param.Status,EmpNo = param.EmpNo,InEmpNo = employees},
                Field = JobSheetParam.Fields.Custom,
                Column ={CustomField = string.Join(",", fields)}
            };

            var sheetRepo = new JobSheetHandler(this.CredentialToken);
            var data = sheetRepo.Get(sheetParam);
            if(data == null)
            {
                data = new DataTable("DATA");
            }
            else
            {
                data.TableName = "DATA";
            }

            var dataset = new DataSet()
                          {
                              Tables = {data.Copy(),codesTable.Copy()}
                          };


            return dataset;
        }

    }
}

/*
 * Shows the employees chosen through the grouping control in a grid, with two multi-selects per
 * row for job codes and activity codes, and saves each employee's choices as assignment records.
 * Loading runs BindData, then FillDdl, then GetSelected: first the employee rows, then the code
 * options for each row, then the codes already stored for each employee. Saving replaces an
 * employee's stored records in a category with the codes now selected, then reloads the grid from
 * the database. The page relies on the inherited ddlGrouping, Employees, Handler, Credential and
 * TimeSheetToken members.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Lorrerex.Misc;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.TimeSheet.Entities;
using Lorrerex.Solution.TimeSheet.Managers;
using Lorrerex.Solution.TimeSheet.Params;
using Lorrerex.Solution.TimeSheet.Handlers;
using Lorrerex.Solution.TimeSheet.Items;
using Lorrerex.Solution.TimeSheet.Web.Base.Core;
using Lorrerex.Web.Controls;
using ConditionItem = Lorrerex.Shared.Items.ConditionItem;

namespace Lorrerex.Solution.TimeSheet.Web.Base.Setup
{
    public class BaseJobEmp : BasePage
    {
        protected BaseCustomGridView gvEmp;

        #region Property
        /// <summary>
        /// Lists the data rows whose chkSelect box is ticked, each as a tuple of the trimmed
        /// employee number, the job multi-select Values and the activity multi-select Values. Each
        /// Select step adds one found control to the previous anonymous object, so the final step
        /// reaches them through the nested d.c.b chain. A ticked row for employee E1 with jobs J1
        /// and J2 gives ("E1", "J1,J2", &lt;activity values&gt;).
        /// </summary>
        protected List<Tuple<string, string, string>> Checked
        {
            get
            {
                return gvEmp.Rows.Cast<GridViewRow>()
                                   .Select(gvr => new
                                   {
                                        gvr,
                                        chk = (CheckBox)gvr.FindControl("chkSelect")
                                    })
                                   .Select(b => new
                                   {
                                       b,
                                       lbl = (Label)b.gvr.FindControl("lblEmpNo")
                                   })
                                   .Select(c => new
                                   {
                                       c,
                                       jobNos = (BaseUiMultiSelect)c.b.gvr.FindControl("uiMultiSelectJobNo")
                                   })
                                   .Select(d => new
                                   {
                                       d,
                                       activityNos = (BaseUiMultiSelect)d.c.b.gvr.FindControl("uiMultiSelectActivityNo")
                                   })
                                   .Where(e => e.d.c.b.chk.Checked)
                                   .Select(f => Tuple.Create(
                                                f.d.c.lbl.Text.Trim(),
                                                f.d.jobNos.Values,
                                                f.activityNos.Values
                                            ))
                                   .ToList();
            }
        }

        /// <summary>
        /// Category key for job codes, falling back to "JO" when the token's key is null or empty;
        /// used as the CATEGORY filter for both code options and stored assignments.
        /// </summary>
        protected String JobNo
        {
            get { return (String.IsNullOrEmpty(TimeSheetToken.JobNoKey)) ? "JO" : TimeSheetToken.JobNoKey; }
        }

        /// <summary>
        /// Category key for activity codes, falling back to "AC" in the same way as JobNo.
        /// </summary>
        protected String ActivityNo
        {
            get { return (String.IsNullOrEmpty(TimeSheetToken.ActivityNoKey)) ? "AC" : TimeSheetToken.ActivityNoKey; }
        }

        #endregion

        #region + Event Handles +
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            // The grouping control is set up on every request, postbacks included, so its postback
            // checks in Page_Load have their settings in place.
            ddlGrouping.ModuleToken = TimeSheetToken;
            ddlGrouping.FlowType = "timesheet";
            ddlGrouping.MapFieldGroupingSetting = Handler.GetGrouping("shiftSchedule", "");
            ddlGrouping.EmpCodeCategory = "WGP";
            GetEmpSearch(ddlGrouping, "shiftSchedule", false);
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // On the first request, select the first grouping option, then load the grid. On a
            // postback, a grouping change first rebinds the employee lookup and then reloads the
            // grid, and an employee lookup change only reloads the grid. Other postbacks leave the
            // grid as it was.
            if (!IsPostBack)
            {
                FillDdlGrouping();
                BindData();
            }
            else
            {
                if (ddlGrouping.IsPostBackGrouping())
                {
                    ddlGrouping.BindEmpLookUp();
                }
                if (ddlGrouping.IsPostBackGrouping() || ddlGrouping.IsPostBackEmpLookUp())
                {
                    BindData();
                }
            }
        }

        protected void ddlDepartment_SelectedIndexChanged(Object sender, EventArgs e)
        {
            BindData();
        }

        protected void btnQuery_Click(object sender, EventArgs e)
        {
            BindData();
        }

        protected void gvEmp_RowDataBound(object sender, GridViewRowEventArgs e)
        {
        }

        /// <summary>
        /// For each data row, the multi-select Values and Texts are comma-separated lists that
        /// share positions, so the Nth code matches the Nth name.
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            foreach (GridViewRow row in gvEmp.Rows)
            {
                if (row.RowType == DataControlRowType.DataRow)
                {
                    Label lblEmpNo = (Label)row.FindControl("lblEmpNo");
                    String jobNos = ((UiMultiSelect)row.FindControl("uiMultiSelectJobNo")).Values.Trim();
                    String jobNames = ((UiMultiSelect)row.FindControl("uiMultiSelectJobNo")).Texts.Trim();
                    String activityNos = ((UiMultiSelect)row.FindControl("uiMultiSelectActivityNo")).Values.Trim();
                    String activityNames = ((UiMultiSelect)row.FindControl("uiMultiSelectActivityNo")).Texts.Trim();
                    JobEmpHandler jobEmpHan = new JobEmpHandler(Credential);
                    // Stored job records for this employee are deleted only when the job selection
                    // is not empty. When it is empty, no delete runs and the employee's existing
                    // job records stay as they were. The activity block below follows the same
                    // rule.
                    if (!String.IsNullOrEmpty(jobNos) && jobNos.Split(',').Count() > 0)
                    {
                        jobEmpHan.Delete<JobEmpEntity>(new JobEmpEntity()
                        {
                            Conditions = new ConditionItem[]
                                            {
                                                new ConditionItem() { Name = "EmpNo", Value = lblEmpNo.Text.ToTrim() },
                                                new ConditionItem() { Name = "Category", Value = JobNo }
                                            }
                        });
                    }
                    if (!String.IsNullOrEmpty(activityNos) && activityNos.Split(',').Count() > 0)
                    {
                        jobEmpHan.Delete<JobEmpEntity>(new JobEmpEntity()
                        {
                            Conditions = new ConditionItem[]
                                            {
                                                new ConditionItem() { Name = "EmpNo", Value = lblEmpNo.Text.ToTrim() },
                                                new ConditionItem() { Name = "Category", Value = ActivityNo }
                                            }
                        });
                    }
                    // i follows the position in the split list and also advances past empty
                    // entries, so names stay aligned with codes. With "A,,C" and "Job A,,Job C", A
                    // gets "Job A" at 0, position 1 is skipped, and C gets "Job C" at 2.
                    int i = 0;
                    foreach (String jobNo in jobNos.Split(','))
                    {
                        if (String.IsNullOrEmpty(jobNo))
                        {
                            i++;
                            continue;
                        }

                        JobEmpEntity jobEmpEnt = new JobEmpEntity();
                        jobEmpEnt.EmpNo = lblEmpNo.Text.ToTrim();
                        jobEmpEnt.Category = JobNo;
                        jobEmpEnt.Code = jobNo;
                        jobEmpEnt.Desc = jobNames.Split(',')[i].ToTrim();
                        jobEmpHan.Insert<JobEmpEntity>(jobEmpEnt);

                        i++;
                    }
                    i = 0;
                    foreach (String activityNo in activityNos.Split(','))
                    {
                        if (String.IsNullOrEmpty(activityNo))
                        {
                            i++;
                            continue;
                        }

                        JobEmpEntity jobEmpEnt = new JobEmpEntity();
                        jobEmpEnt.EmpNo = lblEmpNo.Text.ToTrim();
                        jobEmpEnt.Category = ActivityNo;
                        jobEmpEnt.Code = activityNo;
                        jobEmpEnt.Desc = activityNames.Split(',')[i].ToTrim();
                        jobEmpHan.Insert<JobEmpEntity>(jobEmpEnt);

                        i++;
                    }
                }
            }
            // Reloading brings the grid and its selections back from the database, so the page
            // shows what was saved.
            BindData();
        }

        #endregion

        #region + Method +
        /// <summary>
        /// Selects the first option of the first grouping list when that list has any options, then
        /// binds the employee lookup against that choice.
        /// </summary>
        private void FillDdlGrouping()
        {
            if (((HtmlSelect)ddlGrouping.GetMapFieldMultiSelect(0)).Items.Count > 0)
            {
                ((HtmlSelect)ddlGrouping.GetMapFieldMultiSelect(0)).SelectedIndex = 0;
            }

            ddlGrouping.BindEmpLookUp();
        }

        /// <summary>
        /// Runs one code query for both categories and splits the result with RowFilter into a job
        /// table and an activity table. Every row's multi-selects are bound to these same two
        /// tables, using DESC as the text and CODE as the value.
        /// </summary>
        private void FillDdl()
        {
            CodeHandler codeHan = new CodeHandler(Credential);
            CodeParam codePar = new CodeParam();
            codePar.Query.InCategory = new List<string>() { JobNo, ActivityNo };
            codePar.Query.IsActiveNull = true;
            DataView dvCode = codeHan.Get<CodeEntity>(codePar).AsDataView();
            dvCode.RowFilter = String.Format("CATEGORY='{0}'", JobNo);
            DataTable dtJobNos = dvCode.ToTable();
            dvCode.RowFilter = String.Format("CATEGORY='{0}'", ActivityNo);
            DataTable dtActivityNos = dvCode.ToTable();
            foreach (GridViewRow row in gvEmp.Rows)
            {
                if (row.RowType == DataControlRowType.DataRow)
                {
                    UiMultiSelect jobNos = (UiMultiSelect)row.FindControl("uiMultiSelectJobNo");
                    jobNos.Items.Clear();
                    jobNos.DataTextField = "DESC";
                    jobNos.DataValueField = "CODE";
                    jobNos.DataSource = dtJobNos;
                    jobNos.DataBind();
                    UiMultiSelect activityNos = (UiMultiSelect)row.FindControl("uiMultiSelectActivityNo");
                    activityNos.Items.Clear();
                    activityNos.DataTextField = "DESC";
                    activityNos.DataValueField = "CODE";
                    activityNos.DataSource = dtActivityNos;
                    activityNos.DataBind();
                }
            }

            // This runs after the options are bound, so the stored codes are applied to lists that
            // already hold them.
            GetSelected();
        }

        /// <summary>
        /// Loads the employees for the current grouping and employee list, sorted by EMP_NAME, and
        /// then fills each row's multi-selects.
        /// </summary>
        private void BindData()
        {
            QueryItem itm = new QueryItem();
            itm.FlowType = "timesheet";
            itm.MapFieldGrouping = ddlGrouping.MapFieldGrouping;
            itm.Employees = String.Join(",", Employees);
            EmpManager empMn = new EmpManager(Credential);
            DataTable dtEmp = empMn.GetByRole(itm);
            DataView dv = new DataView(dtEmp);
            dv.Sort = "EMP_NAME";
            gvEmp.DataSource = dv;
            gvEmp.DataBind();
            // When there are rows, the header and footer rows are placed in their own table
            // sections, so the grid renders thead and tfoot elements.
            if (gvEmp.Rows.Count > 0)
            {
                gvEmp.UseAccessibleHeader = true;
                gvEmp.HeaderRow.TableSection = TableRowSection.TableHeader;
                gvEmp.FooterRow.TableSection = TableRowSection.TableFooter;
            }
            FillDdl();
        }

        /// <summary>
        /// Makes no query when Employees is empty. Otherwise it loads the stored assignments for
        /// every listed employee in one query and splits them by category. For each grid row it
        /// keeps the records whose trimmed EMP_NO equals the row's employee number and joins their
        /// CODE values with commas into the multi-select. Employee E1 with job records J1 and J2
        /// gets job Values "J1,J2".
        /// </summary>
        private void GetSelected()
        {
            if (Employees.Count() == 0)
                return;
            JobEmpHandler jobEmpHan = new JobEmpHandler(Credential);
            JobEmpParam jobEmpPar = new JobEmpParam();
            jobEmpPar.Query.InEmpNo = Employees;
            DataView dvJobEmp = jobEmpHan.Get<JobEmpEntity>(jobEmpPar).AsDataView();
            dvJobEmp.RowFilter = String.Format("CATEGORY='{0}'", JobNo);
            List<DataRow> jobNos = dvJobEmp.ToTable().AsEnumerable().ToList();
            dvJobEmp.RowFilter = String.Format("CATEGORY='{0}'", ActivityNo);
            List<DataRow> activityNos = dvJobEmp.ToTable().AsEnumerable().ToList();
            foreach (GridViewRow row in gvEmp.Rows)
            {
                if (row.RowType == DataControlRowType.DataRow)
                {
                    UiMultiSelect jobNos2 = (UiMultiSelect)row.FindControl("uiMultiSelectJobNo");
                    Label lblEmpNo = (Label)row.FindControl("lblEmpNo");
                    List<String> selectedJobNos = jobNos.Where(x => x.Field<String>("EMP_NO").ToTrim() == lblEmpNo.Text.ToTrim()).Select(y => y.Field<String>("CODE").ToTrim()).ToList();
                    jobNos2.Values = String.Join(",", selectedJobNos);
                    UiMultiSelect activityNos2 = (UiMultiSelect)row.FindControl("uiMultiSelectActivityNo");
                    List<String> selectedActivityNos = activityNos.Where(x => x.Field<String>("EMP_NO").ToTrim() == lblEmpNo.Text.ToTrim()).Select(y => y.Field<String>("CODE").ToTrim()).ToList();
                    String o = String.Join(",", selectedActivityNos);
                    activityNos2.Values = o;
                }
            }
        }
        #endregion
    }
}

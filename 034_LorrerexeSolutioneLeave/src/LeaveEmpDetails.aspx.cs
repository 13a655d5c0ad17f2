/*
 * Builds an employee-details report page. On first load it fills the employee drop-down with the
 * rows that the signed-in user's eLeave access allows, then shows a report for the selected
 * employee in the on-page viewer. Report building runs LoadData, which executes up to seven query
 * texts held in the session with the employee number substituted in. The resulting DataSet feeds a
 * FlexCel template run. ViewReport hands the workbook to rptViewer, while ExportReport streams it
 * to the browser as an attachment. Every entry point opens the database connection first and
 * closes it last, and helpers close it themselves and return early when a command fails.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.Adapter;
using Lorrerex.eSolution.eLeave.Adapter;
using Lorrerex.DataUtil;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.Class;
using FlexCel.Report;
using System.Data;
using FlexCel.XlsAdapter;
using FlexCel.Core;
using System.IO;
using FlexCel.Pdf;
using FlexCel.Render;

namespace Lorrerex.eSolution.eLeave
{
    public partial class LeaveEmpDetails : ELeaveBasePage
    {
        #region Fields

        /// <summary>
        /// Chooses the output of ViewReport and ExportReport. Excel is 1 and PDF is 2, and any
        /// value other than PDF takes the Excel path.
        /// </summary>
        public enum ReportFormat
        {
            Excel = 1,
            PDF
        }
        
        /// <summary>
        /// adpQuery turns a stored query value into a SQL condition that is appended to the
        /// EMPLOYEE filter. adpLeave receives each employee's number, alias and name together with
        /// ddlEmployee.
        /// </summary>
        QueryAdapter adpQuery = new QueryAdapter();
        LeaveAdapter adpLeave = new LeaveAdapter();

        #endregion

        /// <summary>
        /// On postbacks nothing runs here; btnPreview_Click and ddlEmployee_SelectedIndexChanged
        /// open the connection and build the report themselves.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                OpenDB();

                FillDDLEmployee();
                // Must follow FillDDLEmployee, because CreateReport reads
                // ddlEmployee.SelectedValue to pick the employee whose data is loaded.
                ViewReport(ReportFormat.Excel);

                CloseDB();
            }
        }

        /// <summary>
        /// Doubles every single quote so a value can sit inside a quoted SQL literal; for example,
        /// O'Neil becomes O''Neil. A null value comes back as null.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Picks one EMPLOYEE query by LoginSession.ELeaveAccess, runs it and adds each row to
        /// ddlEmployee. Every branch keeps only employees with no termination date or one on or
        /// after the first day of the login period. Period is read as yyyyMM, so 202403 gives the
        /// cutoff '2024-03-01'. An access value that matches no branch leaves sqlStr empty when it
        /// is run.
        /// </summary>
        private void FillDDLEmployee()
        {
            string sqlStr = "";
            DataTable dtEmployee = new DataTable();

            bool result;

            // emp, sa and admin share this branch. The unrestricted list goes to the ADMIN or
            // ADMINISTRATOR login in any letter case, a profile admin, sa, or a user whose number
            // appears in the comma-separated EmpDataViewValue list.
            if (LoginSession.ELeaveAccess == "emp" || LoginSession.ELeaveAccess == "sa" || LoginSession.ELeaveAccess == "admin")
            {
                if (LoginSession.EmpNo.ToUpper() == "ADMIN" ||
                    LoginSession.EmpNo.ToUpper() == "ADMINISTRATOR" ||
                    LoginSession.IsProfileAdmin == "1" ||
                    LoginSession.ELeaveAccess == "sa" ||
                    Str.Contains(ELeaveSession.EmpDataViewValue, LoginSession.EmpNo, ','))
                {
                    sqlStr = "select EMP_NO,EMP_NAME,EMP_ALIAS from EMPLOYEE " +
                             "where (TERMINATION_DATE is null or TERMINATION_DATE >= '" + LoginSession.Period.Substring(0, 4) + "-" + LoginSession.Period.Substring(4, 2) + "-01') ";
                }
                else
                {   // Emp without admin rights, can only send out for own lve
                    // Anyone else in this branch sees only their own row.
                    sqlStr = "select EMP_NO,EMP_NAME,EMP_ALIAS from EMPLOYEE " +
                             "where (TERMINATION_DATE is null or TERMINATION_DATE >= '" + LoginSession.Period.Substring(0, 4) + "-" + LoginSession.Period.Substring(4, 2) + "-01') and ";
                    sqlStr += "EMP_NO = '" + EscapeSql(LoginSession.EmpNo) + "'";
                }

                // In every branch the sort columns come from the LvSortEmpNo session setting.
                sqlStr += "order by " + ELeaveSession.LvSortEmpNo;
            }
            else if (LoginSession.ELeaveAccess == "sup")
            {
                // Supervisors see themselves and anyone whose SUPERVISOR_CODE is their number. The
                // parenthesis opened here is closed just before order by, so every condition added
                // below stays inside the same OR group.
                sqlStr = "select EMP_NO,EMP_NAME,EMP_ALIAS from EMPLOYEE " +
                         "where (TERMINATION_DATE is null or TERMINATION_DATE >= '" + LoginSession.Period.Substring(0, 4) + "-" + LoginSession.Period.Substring(4, 2) + "-01') and ";
                // option to view only those who are currently under  c superv
                sqlStr += "(EMP_NO = '" + EscapeSql(LoginSession.EmpNo) + "' or SUPERVISOR_CODE = '" + EscapeSql(LoginSession.EmpNo) + "'";
                // With OneLvlCal set to 1, only the first supervisor column counts. Otherwise the
                // second to fourth supervisor columns and the LvGrpAppQuery fragment are OR-ed in
                // as well.
                if (ELeaveSession.OneLvlCal == "1")
                {   // 1 lvl, means cannot see those assigned to him as 2nd level supervisor
                }
                else
                {
                    sqlStr += " or SUPERVISOR_CODE2 = '" + EscapeSql(LoginSession.EmpNo) + "' or SUPERVISOR_CODE3 = '" + EscapeSql(LoginSession.EmpNo) + "' or SUPERVISOR_CODE4 = '" + EscapeSql(LoginSession.EmpNo) + "'";
                    if (ELeaveSession.LvGrpAppQuery != "")
                    {   // can check in EMP setup (emp can be view if part of his dept'
                        // The fragment is appended with nothing between it and the preceding
                        // literal, so it must bring its own leading space and connector for the
                        // SQL to stay valid.
                        sqlStr += ELeaveSession.LvGrpAppQuery;
                    }
                }
                sqlStr += ") order by " + ELeaveSession.LvSortEmpNo;
                // CrossDatabase - View own application & others' as ADMIN
                if (LoginSession.CrossDatabase == "Yes")
                {
                    // With CrossDatabase on, a non-empty QUERYRP stored in SETUP for this user
                    // replaces the whole supervisor query. An empty or missing value keeps the
                    // query built above.
                    string QUERYRP = "";
                    string sqlQR = "select QUERYRP from SETUP where EMPID = '" + EscapeSql(LoginSession.EmpNo) + "'";
                    result = DbConn.OpenTable(sqlQR, "dtQuery");
                    DataTable dtQuery = DbConn.dbDataSet.Tables["dtQuery"];
                    // On failure the prompt carries code LVVIEW0007, the connection is closed and
                    // no employees are added.
                    if (result == false)
                    {
                        Lorrerex.WebUtil.MsgBox.MsgPrompt(this, DbConn.ErrMsg + "#LVVIEW0007");
                        CloseDB();
                        return;
                    }
                    if (dtQuery.Rows.Count > 0)
                    {
                        DataRow dr = dtQuery.Rows[0];
                        QUERYRP = dr["QUERYRP"].ToString().Trim();
                    }
                    if (QUERYRP != "")
                    {
                        string isSQL;
                        // The condition produced from QUERYRP is placed after the date filter's
                        // and; a failure shows the adapter message with code LVVIEW0008.
                        if (!adpQuery.GetSqlQuery(ref DbConn, QUERYRP, out isSQL))
                        {
                            Lorrerex.WebUtil.MsgBox.MsgPrompt(this, adpQuery.ErrMsg + "#LVVIEW0008");
                            CloseDB();
                            return;
                        }
                        sqlStr = "select EMP_NO,EMP_NAME,EMP_ALIAS from EMPLOYEE " +
                                 "where (TERMINATION_DATE is null or TERMINATION_DATE >= '" + LoginSession.Period.Substring(0, 4) + "-" + LoginSession.Period.Substring(4, 2) + "-01') and " + isSQL;
                        sqlStr += "order by " + ELeaveSession.LvSortEmpNo;
                    }
                }
            }
            else if (LoginSession.ELeaveAccess == "entry")
            {
                // Entry users with AllIsEntry set to 1 see their own department. Otherwise the
                // first available source wins: LvGrpAppQuery2, then the IsEntryQuery value
                // resolved through adpQuery, then the IsEntry list.
                if (ELeaveSession.AllIsEntry == "1")
                    sqlStr = "select EMP_NO,EMP_NAME,EMP_ALIAS from EMPLOYEE " +
                             "where (TERMINATION_DATE is null or TERMINATION_DATE >= '" + LoginSession.Period.Substring(0, 4) + "-" + LoginSession.Period.Substring(4, 2) + "-01') and " +
                             "DEPARTMENT_CODE = '" + EscapeSql(LoginSession.EmpDepartment) + "' order by " + ELeaveSession.LvSortEmpNo;
                else
                {
                    // LvGrpAppQuery2 follows the date filter directly, so it has to supply its own
                    // and/or connector.
                    if (ELeaveSession.LvGrpAppQuery2 != "")
                        sqlStr = "select EMP_NO,EMP_NAME,EMP_ALIAS from EMPLOYEE " +
                                 "where (TERMINATION_DATE is null or TERMINATION_DATE >= '" + LoginSession.Period.Substring(0, 4) + "-" + LoginSession.Period.Substring(4, 2) + "-01') " +
                                 ELeaveSession.LvGrpAppQuery2 + " order by " + ELeaveSession.LvSortEmpNo;
                    else if (LoginSession.IsEntryQuery != "")
                    {
                        string isSQL;
                        if (!adpQuery.GetSqlQuery(ref DbConn, LoginSession.IsEntryQuery, out isSQL))
                        {
                            Lorrerex.WebUtil.MsgBox.MsgPrompt(this, adpQuery.ErrMsg);
                            CloseDB();
                            return;
                        }
                        // In the final fallback below, IsEntry is a comma-separated list turned
                        // into an IN list; for example, A,B becomes APPLYSTP in ('A','B').
                        sqlStr = "select EMP_NO,EMP_NAME,EMP_ALIAS from EMPLOYEE " +
                                 "where (TERMINATION_DATE is null or TERMINATION_DATE >= '" + LoginSession.Period.Substring(0, 4) + "-" + LoginSession.Period.Substring(4, 2) + "-01') and " +
                                 isSQL + " order by " + ELeaveSession.LvSortEmpNo;
                    }
                    else
                        sqlStr = "select EMP_NO,EMP_NAME,EMP_ALIAS from EMPLOYEE " +
                                 "where (TERMINATION_DATE is null or TERMINATION_DATE >= '" + LoginSession.Period.Substring(0, 4) + "-" + LoginSession.Period.Substring(4, 2) + "-01') and " +
                                 "APPLYSTP in ('" + LoginSession.IsEntry.Replace("'", "''").Replace(",", "','") + "') order by " + ELeaveSession.LvSortEmpNo;
                }
            }

            // Results go into the shared DbConn.dbDataSet under the table name dtEmployee.
            result = DbConn.OpenTable(sqlStr, "dtEmployee");
            dtEmployee = DbConn.dbDataSet.Tables["dtEmployee"];
            if (result == false)
            {
                Lorrerex.WebUtil.MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                CloseDB();
                return;
            }

            // Rows are added in query order. A failed add stops the loop and keeps the items added
            // so far.
            foreach (DataRow dr in dtEmployee.Rows)
            {
                if (!adpLeave.FillDDLEmployee(
                    dr["EMP_NO"].ToString().Trim(),
                    dr["EMP_ALIAS"].ToString().Trim(),
                    dr["EMP_NAME"].ToString().Trim(),
                    ref ddlEmployee))
                {
                    Lorrerex.WebUtil.MsgBox.MsgPrompt(this, "Error : LeaveAdapter >> FillDDLEmployee");
                    CloseDB();
                    return;
                }

            }
        }

        /// <summary>
        /// Runs each non-empty EmpDataQuery1 to EmpDataQuery7 from the session, after replacing
        /// every #EMP_NO with the quote-doubled employee number. Results are stored as tables
        /// EmpData1 to EmpData7 in DbConn.dbDataSet, which is then returned. Empty slots are
        /// skipped, so the table numbers can have gaps. The first failing query closes the
        /// connection and makes the method return null.
        /// </summary>
        private DataSet LoadData(string sEmpNo)
        {
            string sqlStr = string.Empty;
            
            bool result = false;

            for (int i = 1; i <= 7; i++)
            {
                if (i == 1)
                    sqlStr = ELeaveSession.EmpDataQuery1;
                else if (i == 2)
                    sqlStr = ELeaveSession.EmpDataQuery2;
                else if (i == 3)
                    sqlStr = ELeaveSession.EmpDataQuery3;
                else if (i == 4)
                    sqlStr = ELeaveSession.EmpDataQuery4;
                else if (i == 5)
                    sqlStr = ELeaveSession.EmpDataQuery5;
                else if (i == 6)
                    sqlStr = ELeaveSession.EmpDataQuery6;
                else if (i == 7)
                    sqlStr = ELeaveSession.EmpDataQuery7;


                if (!string.IsNullOrEmpty(sqlStr))
                {
                    // Example: where EMP_NO = '#EMP_NO' with employee E001 becomes where EMP_NO =
                    // 'E001'.
                    sqlStr = sqlStr.Replace("#EMP_NO", EscapeSql(sEmpNo));

                    result = DbConn.OpenTable(sqlStr, "EmpData" + Convert.ToString(i));

                    if (result == false)
                    {
                        Lorrerex.WebUtil.MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                        CloseDB();
                        return null;
                    }
                }
            }

            // Returns the whole shared DataSet, including any tables loaded earlier on the same
            // DbConn in this request.
            return DbConn.dbDataSet;
        }

        /// <summary>
        /// Opens the EmpDetails template, loads data for the employee selected in ddlEmployee and
        /// runs FlexCelReport over it, returning the filled workbook. It returns null when data
        /// loading fails or any exception is raised, after showing the message, so callers treat
        /// null as nothing to show.
        /// </summary>
        private ExcelFile CreateReport()
        {
            try
            {
                string path;
                XlsFile xlsFile = new XlsFile(true);

                path = @"Template/Report/EmpDetails.template.xls";

                if (string.IsNullOrEmpty(path) == false)
                {
                    // MapPath resolves the relative template path against the current request's
                    // folder.
                    xlsFile.Open(MapPath(path));

                    using (FlexCelReport report = new FlexCelReport())
                    {
                        DataSet dsData = new DataSet();
                        
                        dsData = LoadData(ddlEmployee.SelectedValue);

                        if (dsData != null)
                        {
                            // Every table in the DataSet becomes available to the template, so the
                            // template's ranges refer to tables by their names.
                            report.AddTable(dsData);
                            report.Run(xlsFile);

                            return xlsFile;
                        }

                        return null;
                    }
                }
                else
                {
                    Lorrerex.WebUtil.MsgBox.MsgPrompt(this, "Invalid file path for template!");
                }

                return null;
            }
            catch (Exception ex)
            {
                Lorrerex.WebUtil.MsgBox.ErrPrompt(Page, ex.Message);

                return null;
            }
        }

        /// <summary>
        /// Shows the report on the page. Both branches end by handing the workbook to rptViewer's
        /// HTML export, with images served from eAttendance/Template/images. A null workbook
        /// produces the No Record! prompt instead.
        /// </summary>
        private void ViewReport(LeaveEmpDetails.ReportFormat reportFormat)
        {
            ExcelFile xlsFile = CreateReport();

            if (xlsFile != null)
            {
                using (MemoryStream excelReport = new MemoryStream())
                {
                    switch (reportFormat)
                    {
                        case ReportFormat.PDF:
                            using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                            {
                                pdf.PageSize = new TPaperDimensions(TPaperSize.A4);
                                pdf.FontMapping = TFontMapping.ReplaceAllFonts;
                                pdf.Workbook = xlsFile;
                                pdf.BeginExport(excelReport);
                                pdf.ExportAllVisibleSheets(false, "EmpReport");
                                pdf.EndExport();
                                excelReport.Position = 0;

                                rptViewer.Visible = true;
                                rptViewer.RelativeImagePath = "eAttendance/Template/images";
                                rptViewer.HtmlExport.Workbook = xlsFile;
                                
                            }
                            break;

                        default:
                            // Row heights are fitted across the whole workbook before saving;
                            // float.Parse("1") supplies an adjustment factor of 1.
                            xlsFile.AutofitRowsOnWorkbook(true, true, float.Parse("1"));

                            xlsFile.Save(excelReport);
                            excelReport.Position = 0;

                            rptViewer.Visible = true;
                            rptViewer.RelativeImagePath = "eAttendance/Template/images";
                            rptViewer.HtmlExport.Workbook = xlsFile;

                            break;
                    }
                }
            }
            else
            {
                Lorrerex.WebUtil.MsgBox.MsgPrompt(this, "No Record!");
            }
        }

        /// <summary>
        /// Builds the same workbook and sends it as a download named EmpDetails.pdf or
        /// EmpDetails.xls. The Content-Length header is taken from the memory stream's length.
        /// Response.End ends the request by raising ThreadAbortException, so code after it in this
        /// method and in its caller does not run.
        /// </summary>
        private void ExportReport(LeaveEmpDetails.ReportFormat reportFormat)
        {
            ExcelFile xlsFile = CreateReport();

            if (xlsFile != null)
            {
                using (MemoryStream excelReport = new MemoryStream())
                {
                    string fileName = "EmpDetails";

                     switch (reportFormat)
                    {
                        case ReportFormat.PDF:
                            using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                            {
                                pdf.PageSize = new TPaperDimensions(TPaperSize.A4);
                                pdf.FontMapping = TFontMapping.ReplaceAllFonts;
                                pdf.Workbook = xlsFile;
                                pdf.BeginExport(excelReport);
                                pdf.ExportAllVisibleSheets(false, "EmpReport");
                                pdf.EndExport();
                                excelReport.Position = 0;

                                // Clearing first drops any page markup already buffered, so the
                                // file bytes form the entire response.
                                Response.Clear();
                                Response.AddHeader("Content-Disposition", "attachment; filename=" + fileName + ".pdf");
                                Response.AddHeader("Content-Length", excelReport.Length.ToString());
                                Response.ContentType = "application/pdf";
                                Response.BinaryWrite(excelReport.ToArray());
                                Response.End();
                            }
                            break;

                        default:
                            xlsFile.AutofitRowsOnWorkbook(true, true, float.Parse("1"));

                            xlsFile.Save(excelReport);
                            excelReport.Position = 0;

                            Response.Clear();
                            Response.AddHeader("Content-Disposition", "attachment; filename=" + fileName + ".xls");
                            Response.AddHeader("Content-Length", excelReport.Length.ToString());
                            Response.ContentType = "application/excel";
                            Response.BinaryWrite(excelReport.ToArray());
                            Response.End();
                            break;
                    } 
                }
            }
            else
            {
                Lorrerex.WebUtil.MsgBox.MsgPrompt(this, "No Record!");
            }
        }

        /// <summary>
        /// Downloads the Excel workbook as an attachment rather than updating rptViewer.
        /// </summary>
        protected void btnPreview_Click(object sender, EventArgs e)
        {
            OpenDB();

            ExportReport(ReportFormat.Excel);

            CloseDB();
        }

        /// <summary>
        /// Rebuilds the on-page report for the newly selected employee.
        /// </summary>
        protected void ddlEmployee_SelectedIndexChanged(object sender, EventArgs e)
        {
            OpenDB();

            ViewReport(ReportFormat.Excel);

            CloseDB();
        }


    }
}

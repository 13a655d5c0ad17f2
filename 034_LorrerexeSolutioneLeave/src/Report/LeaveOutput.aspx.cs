/*
 * Serves a report as an Excel download. Page_Load opens a connection from the session's DbToken
 * and writes employee-name and employee-filter conditions into the session query parameters. It
 * then fills and binds the grid, sets the Excel content type and attachment header, and closes the
 * connection. Render runs afterwards, capturing the page's HTML and removing theme stylesheet
 * links before writing it out.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Text;
using Lorrerex.WebUtil;
using Lorrerex.DbUtil;
using Lorrerex.DataUtil;
using Lorrerex.eSolution.eLeave.Report;

namespace Lorrerex.eSolution.eLeave.Report
{
    public class LeaveOutput : System.Web.UI.Page
    {
        private DbConnect DbConn;
        protected HtmlForm form1;
        protected DataGrid dgLeaveOutPut;

        private static string SqlText(object value)
        {
            return Convert.ToString(value).Replace("'", "''");
        }

        /// <summary>
        /// Reuses an existing DbConnect and creates one only when none is held; the session must
        /// hold a DbToken.
        /// </summary>
        private void OpenDB()
        {
            if (DbConn == null)
                DbConn = new DbConnect();
            DbConn.OpenConnection((DbToken)Session["DbToken"]);
        }

        private void CloseDB()
        {
            if (DbConn != null)
                DbConn.CloseConnection();
            // Nulling the field makes the next OpenDB build a fresh DbConnect.
            DbConn = null;
        }

        protected override void Render(HtmlTextWriter writer)
        {
            System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
            System.IO.StringWriter stringWriter = new System.IO.StringWriter(stringBuilder);
            HtmlTextWriter htw = new HtmlTextWriter(stringWriter);

            base.Render(htw);
            string resultHtml = stringBuilder.ToString();

            // Strip theme stylesheet links so the download opens without errors
            resultHtml = System.Text.RegularExpressions.Regex.Replace(resultHtml, "<link href=\"[^>]*App_Themes/[^\"]*\" type=\"text/css\" rel=\"stylesheet\" />", "", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            writer.Write(resultHtml);
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            OpenDB();
            // The name bounds become quoted literals, but Emp_Filter goes inside IN ( ) exactly as
            // given, so it must already be a SQL value list.
            ELeaveSession.QueryParameter.ConditionByEmpName = " AND EMPLOYEE.EMP_NAME >= '" + SqlText(ELeaveSession.QueryParameter.Emp_Start) + "' AND EMPLOYEE.EMP_NAME <= '" + SqlText(ELeaveSession.QueryParameter.Emp_End) + "'";
            ELeaveSession.QueryParameter.ConditionEmpFilter = " AND EMPLOYEE.EMP_NO IN (" + ELeaveSession.QueryParameter.Emp_Filter + ")";

            // Only the "block" report fills the grid, from LeaveBlockTable; any other value binds
            // the grid with no data source.
            if (Request["report"] == "block")
            {
                LeaveBlock leaveBlock = new LeaveBlock();
                DataSet dataSet = new DataSet();

                leaveBlock.GenerateData(ref dataSet, ref DbConn, (ELeaveToken)Session["ELeaveToken"]);
                dgLeaveOutPut.DataSource = dataSet;
                dgLeaveOutPut.DataMember = "LeaveBlockTable";
            }

            dgLeaveOutPut.DataBind();
            
            Response.ContentType = "application/vnd.ms-excel";
            Response.AddHeader("Content-Disposition", "attachment;filename=LeaveOutput.xls");
            // Set after binding but still before Render, so the grid is written without a CSS
            // class.
            dgLeaveOutPut.CssClass = "";

            CloseDB();
        }
    }
}

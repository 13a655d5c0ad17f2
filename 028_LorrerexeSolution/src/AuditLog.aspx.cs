using Infragistics.WebUI.UltraWebGrid;
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using Lorrerex.WebUtil;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Adapter;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.Controls;

namespace Lorrerex.eSolution
{
    /// <summary>
    /// WebPage class for module 'AuditLog'.
    /// </summary>
    public partial class AuditLog : BasePage
    {
        #region Event / Handler

        /// <summary>
        /// Triggers when the web page initated.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            //Initate the state when the web page is loaded for first time and not in post back.
            if (!this.Page.IsPostBack)
            {
                // Defaults both date pickers to today before BindData runs, so the first load
                // lists only today's entries; GetAuditDETTable reads these values back as the
                // range.
                InitializeControl();

                //Open the database connection
                this.OpenDB();

                // Module list must be filled before the operation list, because FillOperationDLL
                // filters operations by the selected module. On first load the selection is the "-
                // ALL -" entry, so every operation for the category is listed.
                FillModuleDLL();
                FillOperationDLL();
                // BindData reads ddlOperation and ddlModule, so both dropdowns must already be
                // filled at this point.
                BindData();

                //Close the database connection
                this.CloseDB();
            }
        }

        #endregion

        #region Private function

        private void InitializeControl()
        {
            this.wdcStartDate.Value = DateTime.Now.ToShortDateString();
            this.wdcEndDate.Value = DateTime.Now.ToShortDateString();
        }

        /// <summary>
        /// Fill the data into the Module dropdown.
        /// </summary>
        private void FillModuleDLL()
        {
            ddlModule.Items.Clear();

            DataTable dt = GetModuleTable();
            if (dt != null)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    // Blank module names are skipped so they cannot duplicate the empty value of
                    // the "- ALL -" entry inserted afterwards.
                    if (dr["MODULE"].ToString().Trim().Length > 0) ddlModule.Items.Add(new ListItem(dr["MODULE"].ToString().Trim(), dr["MODULE"].ToString().Trim()));
                }
                dt.Dispose();
            }

            // Inserted at index 0 after the data rows so "- ALL -" stays first and is the default
            // selection; its empty value is passed as the module filter.
            ddlModule.Items.Insert(0, new ListItem("- ALL -", ""));
        }

        /// <summary>
        /// Fill the data into the Operation dropdown.
        /// </summary>
        private void FillOperationDLL()
        {
            ddlOperation.Items.Clear();

            DataTable dt = GetOperationTable();
            if (dt != null)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    // Unlike the module list, blank operation names are not filtered out here.
                    ddlOperation.Items.Add(new ListItem(dr["OPERATION"].ToString().Trim(), dr["OPERATION"].ToString().Trim()));
                }
                dt.Dispose();
            }

            // Rebuilding the list clears any earlier operation choice, so after a module change
            // the selection falls back to "- ALL -".
            ddlOperation.Items.Insert(0, new ListItem("- ALL -", ""));
        }

        /// <summary>
        /// Select Audit_DET table data by distinct module.
        /// </summary>
        private DataTable GetModuleTable()
        {

            AuditDETAdapter.Parameter dbParam = new AuditDETAdapter.Parameter();
            dbParam.Field = AuditDETAdapter.Field.DISTINCT_MODULE;
            dbParam.Query.Category = LoginSession.EApplication;
            dbParam.OrderBy = AuditDETAdapter.OrderBy.MODULE;

            // DataSet table name.
            string sTableName = "dtModule";

            // The adapter fills DbConn's shared DataSet under the given table name. The caller
            // gets null on failure and the DataSet table on success.
            bool blnSuccess = AuditDETAdapter.Instance.Open(ref this.DbConn, sTableName, dbParam);
            if (!blnSuccess)
                return null;
            else
                return DbConn.dbDataSet.Tables[sTableName];
        }

        /// <summary>
        /// Select Audit_DET table data by distinct operation.
        /// </summary>
        private DataTable GetOperationTable()
        {

            AuditDETAdapter.Parameter dbParam = new AuditDETAdapter.Parameter();
            dbParam.Field = AuditDETAdapter.Field.DISTINCT_OPERATION;
            // Narrows the operations to the module currently selected; an empty value comes from
            // "- ALL -".
            dbParam.Query.Module = this.ddlModule.SelectedValue;
            dbParam.Query.Category = LoginSession.EApplication;
            dbParam.OrderBy = AuditDETAdapter.OrderBy.OPERATION;

            // DataSet table name.
            string sTableName = "dtOperation";

            bool blnSuccess = AuditDETAdapter.Instance.Open(ref this.DbConn, sTableName, dbParam);
            if (!blnSuccess)
                return null;
            else
                return DbConn.dbDataSet.Tables[sTableName];
        }

        /// <summary>
        /// Select Audit_DET table data.
        /// </summary>
        private DataTable GetAuditDETTable(string sOperation)
        {

            AuditDETAdapter.Parameter dbParam = new AuditDETAdapter.Parameter();
            dbParam.Query.Operation = sOperation;

            // Each date bound is set only when the picker holds a non-empty value, so a cleared
            // picker leaves that side of the range unset.
            if (this.wdcStartDate.Value != null && !string.IsNullOrEmpty(this.wdcStartDate.Value.ToString()))
                dbParam.Query.Start_Date = Convert.ToDateTime(this.wdcStartDate.Value.ToString());

            if (this.wdcEndDate.Value != null && !string.IsNullOrEmpty(this.wdcEndDate.Value.ToString()))
                dbParam.Query.End_Date = Convert.ToDateTime(this.wdcEndDate.Value.ToString());

            // The user ID is upper-cased before it is used as a filter, so typed input matches
            // regardless of case.
            dbParam.Query.UserId = this.txtUserId.Text.ToUpper();
            dbParam.Query.Category = LoginSession.EApplication;
            dbParam.Query.Module = this.ddlModule.SelectedValue;

            // DataSet table name.
            string sTableName = "dtAuditDET";

            bool blnSuccess = AuditDETAdapter.Instance.Open(ref this.DbConn, sTableName, dbParam);
            if (!blnSuccess)
                return null;
            else
                return DbConn.dbDataSet.Tables[sTableName];
        }

        /// <summary>
        /// Execute function to get dependency to bind the data to the datagrid.
        /// </summary>
        private void BindData()
        {
            // Get data.            
            DataTable dt = GetAuditDETTable(this.ddlOperation.SelectedValue);

            // Display information into datagrid.
            gvAuditLog.Visible = ((dt == null) ? false : true);

            // When the query fails, dt is null and the grid is hidden; binding null still clears
            // any rows left from an earlier search.
            gvAuditLog.DataSource = dt;
            gvAuditLog.DataBind();
        }

        #endregion

        #region Event / Handler

        /// <summary>
        /// Executed when 'Search' button is clicked.
        /// </summary>
        protected void btnSearch_Click(object sender, EventArgs e)
        {

            //Open the database connection
            this.OpenDB();

            BindData();

            //Close the database connection
            this.CloseDB();

        }

        /// <summary>
        /// Triggers when ddlModule's index changed.
        /// </summary>
        protected void ddlModule_SelectedIndexChanged(object sender, EventArgs e)
        {
            //Open the database connection
            this.OpenDB();

            // Only the operation list is rebuilt here; the grid keeps its old rows until Search is
            // clicked again.
            FillOperationDLL();

            //Close the database connection
            this.CloseDB();
        }

        #endregion
    }
}

using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Infragistics.WebUI.UltraWebGrid;
using Lorrerex.DataUtil;
using Lorrerex.eSolution.eLeave;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.eLeave
{
    public class StandInSupSetup : Lorrerex.eSolution.eLeave.ELeaveBasePage
    {
        protected DataSet1 dataSet11;
        protected HtmlForm Form1;
        protected Lorrerex.eSolution.Controls.SiteMapBar ucSiteMapBar;
        protected Label lblGlobalSup;
        protected DropDownList ddlEmployee;
        protected Button btnSaveAll;
        protected Lorrerex.eSolution.Controls.UltraWebGrid UltraWebGrid1;
        protected Button btnSave;
        protected Button btnBack;

        /// <summary>
        /// InitializeComponent runs before base.OnInit so the typed dataset exists and the grid's
        /// layout handler is attached before the base init runs.
        /// </summary>
        protected override void OnInit(System.EventArgs e)
        {
            this.InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent()
        {
            this.dataSet11 = new DataSet1();
            ((System.ComponentModel.ISupportInitialize)(this.dataSet11)).BeginInit();
            this.UltraWebGrid1.InitializeLayout += new Infragistics.WebUI.UltraWebGrid.InitializeLayoutEventHandler(this.UltraWebGrid1_InitializeLayout);
            ((System.ComponentModel.ISupportInitialize)(this.dataSet11)).EndInit();

        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a '...' SQL literal, for example
        /// a'b becomes a''b. Null is returned unchanged.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? value : value.Replace("'", "''");
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                this.OpenDB();
                string sqlStr = "select EMP_NO,EMP_NAME from EMPLOYEE where TERMINATION_DATE is null order by EMP_NAME";
                IDataReader dr = null;
                bool result = DbConn.FillReader(sqlStr, false, ref dr);
                if (result == false)
                {
                    MsgBox.MsgPrompt(this,DbConn.ErrMsg );
                    this.CloseDB();
                    return;
                }
                // The blank first entry makes an empty SelectedValue possible, which Save All
                // writes as an empty STIN for every row.
                ddlEmployee.Items.Add("");
                while (dr.Read())
                {
                    ListItem li = new ListItem();
                    li.Value = dr[0].ToString().Trim();
                    // The value is the employee code, and the text reads "name - code".
                    li.Text = dr[1].ToString().Trim() + " - " + dr[0].ToString().Trim();
                    ddlEmployee.Items.Add(li);
                }
                dr.Close();
                // BindData runs before CloseDB because it queries through the same open
                // connection.
                BindData();
                this.CloseDB();

            }
        }

        private void BindData()
        {
            // Lists the current user's direct reports who are active or were terminated on or
            // after the first day of the login period. Period must have at least six characters. A
            // Period of YYYYMM gives 'YYYY-MM-01', and a shorter one makes Substring throw.
            string sqlStr = "select EMP_NO,EMP_NAME,SUPERVISOR_CODE,STIN from EMPLOYEE where SUPERVISOR_CODE = '" + LoginSession.EmpNo + "' and (TERMINATION_DATE is null or TERMINATION_DATE >= '" + LoginSession.Period.Substring(0,4) + "-" + LoginSession.Period.Substring(4,2) + "-01') order by EMP_NO";
            // The typed dataset's employee table is filled in place, and the grid then binds from
            // it.
            DataTable dt = dataSet11.employee ;
            bool result = DbConn.FillTable(sqlStr, false, ref dt);
            if (result == false)
            {
                MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                // On failure BindData closes the connection itself and returns without binding.
                this.CloseDB();
                return;
            }

            try
            {
                UltraWebGrid1.DataBind();
            }
            catch (Exception ee)
            {
                throw (new Exception(ee.Message));
            }
        }

        protected void btnBack_Click(object sender, EventArgs e)
        {
            Response.Redirect("/" + PathUtil.GetSolutionName() + "/eLeave/LeaveView.aspx");
        }

        protected void btnSave_Click(object sender, EventArgs e)
        {
            this.OpenDB();

            for (int i = 0; i <= UltraWebGrid1.Rows.Count - 1 ; i++)
            {
                if (UltraWebGrid1.Rows[i].Cells.FromKey("stin").Text != null)
                {
                    // The SUPERVISOR_CODE condition limits the update to the current user's own
                    // reports, so an emp_no outside their team matches no row.
                    string sqlStr = "update EMPLOYEE set STIN = '" + SqlText(UltraWebGrid1.Rows[i].Cells.FromKey("stin").Text.Trim()) + "' where EMP_NO = '" + SqlText(UltraWebGrid1.Rows[i].Cells.FromKey("emp_no").Text.Trim()) + "' and SUPERVISOR_CODE = '" + SqlText(LoginSession.EmpNo) + "'";
                    bool result = DbConn.ExecuteNonQuery(sqlStr, false);
                    if (result == false)
                    {
                        MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                        this.CloseDB();
                        return;
                    }

                    //add to office e - timesheet account if necessary
                    if (UltraWebGrid1.Rows[i].Cells.FromKey("stin").Text.Trim() != "")
                    {
                        //check whether the stand in had input in the office e - timesheet account
                        sqlStr = "select EMPID from SETUP where EMPID = '" + SqlText(UltraWebGrid1.Rows[i].Cells.FromKey("stin").Text.Trim()) + "'";
                        IDataReader dr = null;
                        result = DbConn.FillReader(sqlStr, false, ref dr);
                        if (result == false)
                        {
                            MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                            this.CloseDB();
                            return;
                        }
                        Boolean insertOfficeTSFlag = true;
                        if (dr.Read()) insertOfficeTSFlag = false;
                        dr.Close();

                        if (insertOfficeTSFlag == true)
                        {
                            string stinName = "";
                            string stinEmail = "";
                            sqlStr = "select EMP_NAME,EMAIL_AC_NO from EMPLOYEE where EMP_NO = '" + SqlText(UltraWebGrid1.Rows[i].Cells.FromKey("stin").Text.Trim()) + "'";
                            IDataReader dr1 = null;
                            result = DbConn.FillReader(sqlStr, false, ref dr1);
                            if (result == false)
                            {
                                MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                                this.CloseDB();
                                return;
                            }
                            if (dr1.Read())
                            {
                                stinName = dr1[0].ToString().Trim();
                                stinEmail = dr1[1].ToString().Trim();
                            }
                            dr1.Close();
                            sqlStr = "insert into SETUP (EMPID,EMPCOM,EMPNAME,CAT,SUBCOM,SUBCODE,MODE,REPEMAIL) values ";
                            sqlStr += "('" + SqlText(UltraWebGrid1.Rows[i].Cells.FromKey("stin").Text.Trim()) + "','";
                            sqlStr += LoginSession.Company + "','";
                            sqlStr += SqlText(stinName) + "','";
                            sqlStr += "none','";
                            sqlStr += LoginSession.Company + "','";
                            sqlStr += SqlText(UltraWebGrid1.Rows[i].Cells.FromKey("stin").Text.Trim()) + "','";
                            sqlStr += "direct','";
                            sqlStr += SqlText(stinEmail) + "')";
                            result = DbConn.ExecuteNonQuery(sqlStr, false);
                            if (result == false)
                            {
                                MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                                this.CloseDB();
                                return;
                            }
                        }
                    }
                }
            }
            this.CloseDB();
        }

        private void UltraWebGrid1_InitializeLayout(object sender, Infragistics.WebUI.UltraWebGrid.LayoutEventArgs e)
        {
            // Clicking a cell opens it for editing, which is how STIN values are typed into the
            // grid before Save.
            e.Layout.CellClickActionDefault = CellClickAction.Edit;
        }

        protected void btnSaveAll_Click(object sender, EventArgs e)
        {
            this.OpenDB();
            string stinByAll = SqlText(ddlEmployee.SelectedValue.Trim());
            for (int i = 0; i <= UltraWebGrid1.Rows.Count - 1; i++)
            {
                // Every row now shown in the grid receives the same STIN. The blank dropdown entry
                // clears it for all rows.
                string sqlStr = "update EMPLOYEE set STIN = '" + stinByAll + "' where EMP_NO = '" + SqlText(UltraWebGrid1.Rows[i].Cells.FromKey("emp_no").Text.Trim()) + "' and SUPERVISOR_CODE = '" + SqlText(LoginSession.EmpNo) + "'";
                bool result = DbConn.ExecuteNonQuery(sqlStr, false);
                if (result == false)
                {
                    MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                    this.CloseDB();
                    return;
                }
            }

            //add to office e - timesheet account if necessary
            if (stinByAll !=  "")
            {
                //check whether the stand in had input in the office e - timesheet account
                string sqlStr = "select EMPID from SETUP where EMPID = '" + stinByAll + "'";
                IDataReader dr = null;
                bool result = DbConn.FillReader(sqlStr, false, ref dr);
                if (result == false)
                {
                    MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                    this.CloseDB();
                    return;
                }
                Boolean insertOfficeTSFlag = true;
                if (dr.Read()) insertOfficeTSFlag = false;
                dr.Close();

                if (insertOfficeTSFlag == true)
                {
                    string stinName = "";
                    string stinEmail = "";
                    sqlStr = "select EMP_NAME,EMAIL_AC_NO from EMPLOYEE where EMP_NO = '" + stinByAll + "'";
                    IDataReader dr1 = null;
                    result = DbConn.FillReader(sqlStr, false, ref dr1);
                    if (result == false)
                    {
                        MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                        this.CloseDB();
                        return;
                    }
                    if (dr1.Read())
                    {
                        stinName = dr1[0].ToString().Trim();
                        stinEmail = dr1[1].ToString().Trim();
                    }
                    dr1.Close();
                    sqlStr = "insert into SETUP (EMPID,EMPCOM,EMPNAME,CAT,SUBCOM,SUBCODE,MODE,REPEMAIL) values ";
                    sqlStr += "('" + stinByAll + "','";
                    sqlStr += LoginSession.Company + "','";
                    sqlStr += SqlText(stinName) + "','";
                    sqlStr += "none','";
                    sqlStr += LoginSession.Company + "','";
                    sqlStr += stinByAll + "','";
                    sqlStr += "direct','";
                    sqlStr += SqlText(stinEmail) + "')";
                    result = DbConn.ExecuteNonQuery(sqlStr, false);
                    if (result == false)
                    {
                        MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                        this.CloseDB();
                        return;
                    }
                }
            }
            this.BindData();
            this.CloseDB();
        }
    }
}

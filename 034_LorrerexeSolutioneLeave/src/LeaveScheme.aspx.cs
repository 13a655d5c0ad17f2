/*
 * Maintains the CODE rows of one category, ELeaveSession.EntpGrp2Key, for the company picked in
 * ddlCompany: it lists them in DataGrid1, adds one from the two text boxes, and updates or deletes
 * the rows ticked in the grid. The first request sets the grid headings from the session, fills
 * the company list and binds the grid. Each later button or dropdown event opens DbConn, runs its
 * one operation, rebinds the grid through BindData and closes the connection. Every query builds
 * the same company condition from ddlCompany, and outcomes, including success messages, are
 * reported through ErrMsg.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using Lorrerex.WebUtil;
using Lorrerex.eSolution.eLeave.Adapter;

namespace Lorrerex.eSolution.eLeave
{
    public class LeaveScheme : ELeaveBasePage
    {
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.UserControl ucSiteMapBar;
        protected System.Web.UI.HtmlControls.HtmlTableRow trCompany;
        protected System.Web.UI.WebControls.Label lblCompany;
        protected System.Web.UI.WebControls.DropDownList ddlCompany;
        protected Lorrerex.eSolution.Controls.CustomDataGrid DataGrid1;
        protected System.Web.UI.WebControls.Button btnAddSchm1;
        protected System.Web.UI.WebControls.Button btnUpdSchm;
        protected System.Web.UI.WebControls.Button btnDelSchm;
        protected System.Web.UI.WebControls.Label lblLvSchCode;
        protected System.Web.UI.WebControls.TextBox txtLvSchCode;
        protected System.Web.UI.WebControls.Label lblDescription;
        protected System.Web.UI.WebControls.TextBox txtLvSchmDesc;
        protected System.Web.UI.WebControls.Button btnAddSchm;
        protected System.Web.UI.WebControls.Button btnClose;

        /// <summary>
        /// Used only to fill ddlCompany; all other reads and writes go through DbConn.
        /// </summary>
        private LeaveAdapter adpLeave = new LeaveAdapter();

        /// <summary>
        /// Typed data set created in InitializeComponent; BindData refills its code table on every
        /// rebind.
        /// </summary>
        protected DataSet1 dataSet11;
        protected System.Web.UI.WebControls.GridView GridView1;

        #region Web Form Designer generated code
        /// <summary>
        /// InitializeComponent runs before base.OnInit, so the data set exists and the
        /// ItemDataBound handler is attached before the base page starts its own initialisation.
        /// </summary>
        override protected void OnInit(EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            base.OnInit(e);
        }
		
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            dataSet11 = new DataSet1();
            ((System.ComponentModel.ISupportInitialize)(this.dataSet11)).BeginInit();
            this.dataSet11.DataSetName = "DataSet1";
            this.dataSet11.Locale = new System.Globalization.CultureInfo("en-US");
            ((System.ComponentModel.ISupportInitialize)(this.dataSet11)).EndInit();
            this.DataGrid1.ItemDataBound += new System.Web.UI.WebControls.DataGridItemEventHandler(this.DataGrid1_ItemDataBound);
        }
        #endregion
	
        #region PgLoadInitCtrlMethod
        /// <summary>
        ///  Page_Load 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_Load(object sender, System.EventArgs e)
        {
            // Runs only on the first request; on postbacks the grid rows and dropdown items come
            // back from view state, which the update and delete handlers read.
            if (!IsPostBack)
            {
                DataGrid1.Columns[1].HeaderText = ELeaveSession.EntpGrp2Desc;
                DataGrid1.Columns[2].HeaderText = ELeaveSession.EntpGrp2Desc + " description";
                lblLvSchCode.Text = ELeaveSession.EntpGrp2Desc;

                // Only when SetEntpLvl is "2" is the company row shown; otherwise ddlCompany stays
                // at its default blank entry, so every query uses the no-company condition.
                if (ELeaveSession.SetEntpLvl == "2")
                {
                    trCompany.Visible = true;
                    lblCompany.Text = ELeaveSession.EntpGrp1Desc;
                }
                else
                {
                    trCompany.Visible = false;
                }

                DataGrid1.Width = Unit.Pixel(500);

                OpenDB();

                // The "<default>" entry has value "", which each query turns into the condition
                // COMPANY_CODE IS NULL OR COMPANY_CODE=''.
                ddlCompany.Items.Clear();
                ListItem li = new ListItem();
                li.Value = "";
                li.Text = "<default>";
                ddlCompany.Items.Add(li);

                // Bind Company
                if (!adpLeave.BindDataDDLEntpGrp1(ref DbConn, ref ddlCompany))
                {
                    // If the company list cannot be filled, the adapter's message is kept and the
                    // grid is left unbound for this request.
                    ErrMsg = adpLeave.ErrMsg;
                    CloseDB();
                    return;
                }
                ddlCompany.SelectedValue = "";

                if (!BindData())
                {
                    CloseDB();
                    return;
                }

                CloseDB();
            }
        }
        #endregion

        /// <summary>
        /// Doubles each single quote so the text can sit inside a quoted SQL literal, and turns
        /// null into an empty string; for example O'Neil becomes O''Neil.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? "" : value.Replace("'", "''");
        }

        #region BindData
        ///<summary>
        ///BindData
        ///</summary>
        ///<returns>bool value</returns>
        private bool BindData()
        {
            DataTable dtTmpLeaveType = dataSet11.code;
            // A blank selection matches rows with no company; selecting a company with value C01
            // gives COMPANY_CODE = 'C01' instead.
            string strWhere = "(COMPANY_CODE IS NULL OR COMPANY_CODE='')";
            if (ddlCompany.SelectedValue != "")
            {
                strWhere = "COMPANY_CODE = '" + SqlText(ddlCompany.SelectedValue) + "'";
            }
            string strSql = "select * " +
                "from CODE " +
                "where CATEGORY = '" + SqlText(ELeaveSession.EntpGrp2Key) + "' AND " + strWhere + " " +
                "order by ID";

            // Refills the typed code table with the rows of this category and company, ordered by
            // ID; on failure the connection is closed here before returning false.
            if (!DbConn.FillTable(strSql, false, ref dtTmpLeaveType))
            {
                ErrMsg = DbConn.ErrMsg;
                CloseDB();
                return false;
            }
            // Rebinding raises DataGrid1_ItemDataBound once for every row.
            DataGrid1.DataBind();
            return true;
        }
        #endregion

        /// <summary>
        /// DataGrid1_ItemDataBound 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DataGrid1_ItemDataBound(Object sender, System.Web.UI.WebControls.DataGridItemEventArgs e)
        {
            DataGridItem dgItem = e.Item;
            // Header and footer rows have no txtDesc box, so only data rows are trimmed.
            if (dgItem.ItemType == ListItemType.Item || dgItem.ItemType == ListItemType.AlternatingItem)
            {
                TextBox txtDesc = (TextBox) dgItem.Cells[2].FindControl("txtDesc") ;
                txtDesc.Text = txtDesc.Text.Trim();
            }
        }

        protected void GridView1_RowDataBound(object sender, GridViewRowEventArgs e)
        {

        }

        #region ValidateData
		private bool ValidateData()
		{
			// Each failed check shows a message, registers the PromptAddValue client script so the
			// add prompt opens again, and puts focus on the empty box.
			if (txtLvSchCode.Text.Trim()=="")
			{
				MsgBox.MsgPrompt(Page,"Please input leave scheme code.");
				Page.ClientScript.RegisterStartupScript(typeof(LeaveScheme), "On_Load", "<script>PromptAddValue()</script>");
				txtLvSchCode.Focus();
				return false;
			}
				
			if (txtLvSchmDesc.Text.Trim()=="")
			{
				MsgBox.MsgPrompt(Page,"Please input leave scheme description.");
				Page.ClientScript.RegisterStartupScript(typeof(LeaveScheme), "On_Load", "<script>PromptAddValue()</script>");
				txtLvSchmDesc.Focus();
				return false;
			}
			return true;
		}
        #endregion

        /// <summary>
        /// Does no server work; it only makes the browser run PromptAddValue when the page comes
        /// back.
        /// </summary>
        protected void btnAddSchm1_Click(object sender, EventArgs e)
        {
            Page.ClientScript.RegisterStartupScript(typeof(LeaveScheme), "On_Load", "<script>PromptAddValue()</script>");            
        }

        protected void btnAddSchm_Click(object sender, EventArgs e)
        {
            // Validation happens before any connection is opened, so a blank code or description
            // never reaches the database.
            if (!ValidateData())
            {
                CloseDB();
                return;
            }

            OpenDB();

            if (!AddGridItem())
            {
                CloseDB();
                return;
            }

            // Rebinding after the insert makes the new row show in the grid; the input boxes are
            // cleared only when both steps succeed.
            if (!BindData())
            {
                CloseDB();
                return;
            }

            txtLvSchCode.Text = "";
            txtLvSchmDesc.Text = "";

            CloseDB();
        }

        protected void btnUpdSchm_Click(object sender, EventArgs e)
        {
            OpenDB();

            if (!UpdateGridItem())
            {
                CloseDB();
                return;
            }
            if (!BindData())
            {
                CloseDB();
                return;
            }
            CloseDB();
        }

        protected void btnDelSchm_Click(object sender, EventArgs e)
        {
            OpenDB();

            if (!DeleteGridItem())
            {
                CloseDB();
                return;
            }
            if (!BindData())
            {
                CloseDB();
                return;
            }
            CloseDB();
        }

        #region AddGridItem
        ///<summary>
        ///AddGridItem
        ///</summary>
        ///<returns>bool value</returns>
        private bool AddGridItem()
        {
            // A code typed as the literal text "Null" is refused with a message.
            if (txtLvSchCode.Text.Trim() == "Null")
            {
                ErrMsg = "Please insert leave scheme";
                return false;
            }

            string strWhere = "(COMPANY_CODE IS NULL OR COMPANY_CODE='')";
            if (ddlCompany.SelectedValue != "")
            {
                strWhere = "COMPANY_CODE = '" + SqlText(ddlCompany.SelectedValue) + "'";
            }

            IDataReader dr = null;
            // Looks for a row with the same category, code and company; if one is found, the
            // insert is refused.
            string strSql = "SELECT [CODE] " +
                "FROM CODE " +
                "WHERE CATEGORY = '" + SqlText(ELeaveSession.EntpGrp2Key) + "' and CODE ='" + SqlText(txtLvSchCode.Text.Trim()) + "' AND " + strWhere;

            if (!DbConn.FillReader(strSql, false, ref dr))
            {
                ErrMsg = DbConn.ErrMsg;
                return false;
            }
            if (dr.Read())
            {
                ErrMsg = "The Leave Scheme is already exist.";
                return false;
            }
            dr.Close();
            dr.Dispose();

            // New rows are stored as active ('1') under the selected company; the default entry
            // stores "", which the no-company condition matches through COMPANY_CODE=''.
            strSql = "insert into CODE ([CODE], [CATEGORY], [DESC], COMPANY_CODE, ISACTIVE) ";
            strSql += " values ('" + SqlText(txtLvSchCode.Text.Trim())
                + "','" + SqlText(ELeaveSession.EntpGrp2Key)
                + "','" + SqlText(txtLvSchmDesc.Text.Trim())
                + "','" + SqlText(ddlCompany.SelectedValue.Trim()) + "','1')";

            if (!DbConn.ExecuteNonQuery(strSql, false))
            {
                ErrMsg = DbConn.ErrMsg; return false;
            }
            // ErrMsg carries the success text too, not only errors.
            ErrMsg = "Leave Scheme inserted.";
            return true;
        }

        #endregion

        #region DeleteGridItem
        ///<summary>
        ///DeleteGridItem
        ///</summary> 
        ///<returns>bool value</returns>
        private bool DeleteGridItem()
        {
            string strID = "";
            string strWhere = "(COMPANY_CODE IS NULL OR COMPANY_CODE='')";
            if (ddlCompany.SelectedValue != "")
            {
                strWhere = "COMPANY_CODE = '" + SqlText(ddlCompany.SelectedValue) + "'";
            }

            // Gathers the code shown in column 1 of every ticked row into a quoted list; ticking
            // codes A and B gives 'A' , 'B'.
            for (int i = 0; i <= DataGrid1.Items.Count - 1; i++)
            {
                CheckBox chkSelect = (CheckBox)DataGrid1.Items[i].Cells[0].FindControl("chkSelect");
                if (chkSelect.Checked)
                {
                    if (strID.Trim() == "") strID = "'" + SqlText(DataGrid1.Items[i].Cells[1].Text.Trim()) + "'";
                    else strID += " , '" + SqlText(DataGrid1.Items[i].Cells[1].Text.Trim()) + "'";
                }
            }
            // With nothing ticked no statement is run and the user is asked to tick a row.
            if (strID.Trim() == "")
            {
                ErrMsg = "Please tick on the check box.";
                return false;
            }
            else
            {
                // One statement deletes all ticked codes, but only within the current category and
                // company condition.
                string strSql = "delete from CODE where CATEGORY = '" + SqlText(ELeaveSession.EntpGrp2Key) + "' AND " + strWhere + " AND [CODE] IN (" + strID + ") ";

                if (!DbConn.ExecuteNonQuery(strSql, false))
                {
                    ErrMsg = DbConn.ErrMsg;
                    return false;
                }

                ErrMsg = "Leave Scheme Deleted";
                return true;
            }
        }
        #endregion

        #region UpdateGridItem
        ///<summary>
        ///UpdateGridItem
        ///</summary>
        ///<returns>bool value</returns>
        private bool UpdateGridItem()
        {
            string strWhere = "(COMPANY_CODE IS NULL OR COMPANY_CODE='')";
            if (ddlCompany.SelectedValue != "")
            {
                strWhere = "COMPANY_CODE = '" + SqlText(ddlCompany.SelectedValue) + "'";
            }

            // An empty grid is refused before any row is looked at.
            if (DataGrid1.Items.Count <= 0)
            {
                ErrMsg = "Please tick on the check box.";
                return false;
            }

            // Each ticked row gets its own UPDATE, writing the description typed in that row's
            // txtDesc box; the first failure stops the loop, so rows updated before it stay
            // changed.
            for (int i = 0; i <= DataGrid1.Items.Count - 1; i++)
            {
                CheckBox chkSelect = (CheckBox)DataGrid1.Items[i].Cells[0].FindControl("chkSelect");
                if (chkSelect.Checked)
                {
                    TextBox txtDesc = (TextBox)DataGrid1.Items[i].Cells[2].FindControl("txtDesc");
                    string strSql = "update CODE set [DESC] = '" + SqlText(txtDesc.Text.Trim()) + "' " +
                        " where CODE = '" + SqlText(DataGrid1.Items[i].Cells[1].Text.Trim()) + "' AND CATEGORY = '" + SqlText(ELeaveSession.EntpGrp2Key) + "' AND " + strWhere;

                    if (!DbConn.ExecuteNonQuery(strSql, false))
                    {
                        ErrMsg = DbConn.ErrMsg;
                        return false;
                    }
                    // Set again after each successful update; if no row is ticked, true is
                    // returned and ErrMsg is left unchanged.
                    ErrMsg = "Leave Scheme Updated";
                }
            }
            return true;
        }
        #endregion

        /// <summary>
        /// Switching company only reloads the grid with that company's rows of the category.
        /// </summary>
        protected void ddlCompany_SelectedIndexChanged(object sender, EventArgs e)
        {
            OpenDB();

            if (!BindData())
            {
                CloseDB();
                return;
            }

            CloseDB();
        }
    }
}

/*
 * Maintains named leave query definitions and their condition rows. A dropdown lists the stored
 * query names and a grid shows the rows of the selected one. Buttons add or delete names, add
 * rows, save edits and delete single rows. Every handler that touches data calls OpenDB first and
 * CloseDB afterwards, and all reads and writes go through LeaveAdapter on the shared DbConn.
 * BindDdlCutOff fills the name list and BindData rebinds the grid from whichever name is selected,
 * so handlers that change names call them in that order, while grid edits are read back cell by
 * cell using the column index constants.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using Lorrerex.WebUtil;
using Lorrerex.DataUtil;
using Lorrerex.eSolution.Class;

namespace Lorrerex.eSolution.eLeave
{
    using Misc = Lorrerex.DataUtil.Misc;
    public class LeaveQuery : ELeaveBasePage
    {
        protected System.Web.UI.HtmlControls.HtmlHead Head1;
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.UserControl ucSiteMapBar;
        protected System.Web.UI.WebControls.Label lblQuery;
        protected System.Web.UI.WebControls.DropDownList ddlQuery;
        protected System.Web.UI.HtmlControls.HtmlTableRow trCutOffDay;
        protected System.Web.UI.WebControls.Label Label1;
        protected System.Web.UI.WebControls.TextBox txtDesc;
        protected System.Web.UI.WebControls.Button btnCutOffAdd;
        protected System.Web.UI.WebControls.Label Label2;
        protected System.Web.UI.WebControls.DropDownList ddlCutOff;
        protected System.Web.UI.WebControls.Button btnCutOffDel;
        protected System.Web.UI.WebControls.GridView clGridView;
        protected System.Web.UI.WebControls.Label Label3;
        protected System.Web.UI.WebControls.Button btnAdd;
        protected System.Web.UI.WebControls.Button btnSave;

        /// <summary>
        /// Cell indexes of the grid columns. Each lookup below finds its control inside the cell at
        /// one of these positions, so reordering the grid's columns means changing these values
        /// too.
        /// </summary>
        private const int _iId = 0;
        private const int _iMethod = 1;
        private const int _iField = 2;
        private const int _iOperation = 3;
        private const int _iValue = 4;
        private const int _iEntitlement = 5;

        #region Web Form Designer generated code

        protected override void OnInit(EventArgs e)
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
        
        }
        #endregion

        /// <summary>
        /// Fills the name list and grid only on the first request; postbacks keep them from view
        /// state, and each handler rebinds what it changes.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                OpenDB();

                // If the name list cannot be loaded, the grid is left unbound and the adapter's
                // message is reported.
                if (!BindDdlCutOff())
                {
                    ErrMsg = DbConn.ErrMsg;
                    CloseDB();
                }
                else
                {
                    BindData();
                    CloseDB();
                }
            }
        }

        /// <summary>
        /// Rebinds the grid for the name currently selected in ddlCutOff and expects DbConn to be
        /// open. With no selection, for example when no names exist and the list is empty, the grid
        /// is cleared and both Add and Save are hidden, so no rows can be written without a name.
        /// </summary>
        private void BindData()
        {
            if (ddlCutOff.SelectedValue == "")
            {                
                btnSave.Visible = false;
                btnAdd.Visible = false;

                clGridView.DataSource = null;
                clGridView.DataBind();
            }
            else
            {
                btnSave.Visible = true;
                btnAdd.Visible = true;

                Lorrerex.eSolution.eLeave.Adapter.LeaveAdapter objAdp = new Lorrerex.eSolution.eLeave.Adapter.LeaveAdapter();
                DataTable dtab = new DataTable();
                // The selected name is trimmed but passed in its stored case, matching the values
                // BindDdlCutOff put in the list.
                bool blnRet = objAdp.OpenTableQueryCutOff(ref DbConn, ddlCutOff.SelectedValue.Trim(), ref dtab,1);

                if (!blnRet)
                {
                    ErrMsg = DbConn.ErrMsg;
                    CloseDB();
                }
                else
                {
                    clGridView.DataSource = dtab;
                    clGridView.DataBind();
                }
            }
        }

        /// <summary>
        /// Checks every row first, then writes each row and rebinds so the grid shows what was
        /// stored. On a failed write the grid is not rebound, so the typed values stay on screen.
        /// </summary>
        protected void btnSave_Click(object sender, System.EventArgs e)
        {
            if (!ValidateItem())
                return;

            OpenDB();
            if (!UpdateGridItem())
                CloseDB();
            else
            {
                BindData();
                CloseDB();

                ErrMsg = "Leave Policy Setting - Saved";
            }
        }

        /// <summary>
        /// Saves the current grid edits before inserting a new row for the selected name, because
        /// BindData afterwards reloads the grid from the database and would drop any unsaved edits.
        /// ValidateItem is not called here, so rows are written with whatever selections they hold.
        /// </summary>
        protected void btnAdd_Click(object sender, System.EventArgs e)
        {
            OpenDB();

            if (!UpdateGridItem())
                CloseDB();
            else
            {
                Lorrerex.eSolution.eLeave.Adapter.LeaveAdapter objAdp = new Lorrerex.eSolution.eLeave.Adapter.LeaveAdapter();
                // The name is trimmed and upper-cased here, the same form btnCutOffAdd uses when
                // creating names.
                bool blnRet = objAdp.InsertTableQueryCutOff(ref DbConn, ddlCutOff.SelectedValue.Trim().ToUpper(),1);
                if (!blnRet)
                {
                    ErrMsg = objAdp.ErrMsg;
                    CloseDB();
                }
                else
                {
                    BindData();
                    CloseDB();
                }
            }
        }

        /// <summary>
        /// Walks the rows in order and stops at the first blank entry, checking method, field,
        /// operation, value and entitlement in that order. For example, if row 0 is complete and
        /// row 1 has no field selected, the result is false with the field message and nothing is
        /// saved. A control that is not found in a row is skipped rather than treated as blank.
        /// </summary>
        private bool ValidateItem()
        {
            for (int i = 0; i <= this.clGridView.Rows.Count - 1; i++)
            {
                DropDownList ddl = this.clGridView.Rows[i].Cells[_iMethod].FindControl("ddlMethod") as DropDownList;
                if (ddl != null)
                {
                    if (ddl.SelectedValue == "")
                    {
                        ErrMsg = "Please select the method.";
                        return false;
                    }
                }

                DropDownList ddlf = this.clGridView.Rows[i].Cells[_iField].FindControl("ddlField") as DropDownList;
                if (ddlf != null)
                {
                    if (ddlf.SelectedValue == "")
                    {
                        ErrMsg = "Please select the field.";
                        return false;
                    }
                }

                DropDownList ddlo = this.clGridView.Rows[i].Cells[_iOperation].FindControl("ddlOP") as DropDownList;
                if (ddlo != null)
                {
                    if (ddlo.SelectedValue == "")
                    {
                        ErrMsg = "Please select the operation.";
                        return false;
                    }
                }

                TextBox txt = this.clGridView.Rows[i].Cells[_iValue].FindControl("txtValue") as TextBox;
                if (txt != null)
                {
                    if (txt.Text.Trim() == "")
                    {
                        ErrMsg = "Please input the value.";
                        return false;
                    }
                }

                DropDownList ddlent = this.clGridView.Rows[i].Cells[_iEntitlement].FindControl("ddlEnt") as DropDownList;
                if (ddlent != null)
                {
                    if (ddlent.SelectedValue == "")
                    {
                        ErrMsg = "Please select the % entitlement.";
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Writes each grid row back through UpdateTableQueryCutOff under the selected name. Rows
        /// are written one at a time, so when row 2 fails, rows 0 and 1 are already stored, and the
        /// method returns false with the connection still open for the caller to close.
        /// </summary>
        private bool UpdateGridItem()
        {
            for (int i = 0; i <= this.clGridView.Rows.Count - 1; i++)
            {
                string pnId = string.Empty;
                string pnMethod = string.Empty;
                string pnField = string.Empty;
                string pnOperate = string.Empty;
                string pnValue = string.Empty;
                string pnEnt = string.Empty;
   
                //Id
                HiddenField hdn = this.clGridView.Rows[i].Cells[_iId].FindControl("hfId") as HiddenField;
                // The id is taken only when it parses as an integer; otherwise pnId stays empty.
                if (hdn != null)
                    if (Misc.IsInteger(hdn.Value))
                        pnId = hdn.Value;

                //Method
                DropDownList ddlm = this.clGridView.Rows[i].Cells[_iMethod].FindControl("ddlMethod") as DropDownList;
                if (ddlm != null)
                    pnMethod = ddlm.SelectedValue;

                //Field
                DropDownList ddlf = this.clGridView.Rows[i].Cells[_iField].FindControl("ddlField") as DropDownList;
                if (ddlf != null)
                    pnField = ddlf.SelectedValue;

                //Operation
                DropDownList ddlo = this.clGridView.Rows[i].Cells[_iOperation].FindControl("ddlOP") as DropDownList;
                if (ddlo != null)
                    pnOperate = ddlo.SelectedValue;

                //Value
                TextBox txt = this.clGridView.Rows[i].Cells[_iValue].FindControl("txtValue") as TextBox;
                if (txt != null)
                    pnValue = txt.Text;

                //Entitlement
                DropDownList ddlent = this.clGridView.Rows[i].Cells[_iEntitlement].FindControl("ddlEnt") as DropDownList;
                if (ddlent != null)
                    pnEnt = ddlent.SelectedValue;

                // Only rows whose hidden id field holds a value are sent to the update.
                if (!System.String.IsNullOrEmpty(hdn.Value))
                {
                    Lorrerex.eSolution.eLeave.Adapter.LeaveAdapter adp = new Lorrerex.eSolution.eLeave.Adapter.LeaveAdapter();
                    bool blnRet = adp.UpdateTableQueryCutOff(ref DbConn, pnId, ddlCutOff.SelectedValue.Trim(), pnMethod, pnField, pnOperate, pnValue, pnEnt, 1);

                    if (!blnRet)
                    {
                        ErrMsg = DbConn.ErrMsg;
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Creates a new query name. The entered text is trimmed and upper-cased, so ' sick q ' is
        /// stored and compared as 'SICK Q'. A lookup in that same form rejects a name that already
        /// exists before the insert runs.
        /// </summary>
        protected void btnCutOffAdd_Click(object sender, System.EventArgs e)
        {
            if (txtDesc.Text.Trim() == "")
            {
                ErrMsg = "Please insert query name.";
                txtDesc.Focus();
                return;
            }

            OpenDB();
            
            Lorrerex.eSolution.eLeave.Adapter.LeaveAdapter adp = new Lorrerex.eSolution.eLeave.Adapter.LeaveAdapter();

            DataTable dtTab = new DataTable();
            bool blnRet = adp.OpenTableQueryCutOff(ref DbConn, txtDesc.Text.Trim().ToUpper(), "", ref dtTab,2);
            if (!blnRet)
            {
                ErrMsg = adp.ErrMsg;
                CloseDB();
                return;
            }

            // Any returned row means the name is taken, whatever case it was typed in.
            if (dtTab.Rows.Count > 0)
            {
                ErrMsg = "Query name already exist. Please create another query name.";
                CloseDB();
                return;
            }

            blnRet = adp.InsertTableQueryCutOff(ref DbConn, txtDesc.Text.Trim().ToUpper(),1);
            if (!blnRet)
            {
                ErrMsg = adp.ErrMsg;
                CloseDB();
                return;
            }

            // The name list is reloaded so it contains the new name. That name is then selected if
            // its stored form matches the entered one, and BindData shows the grid for the
            // resulting selection.
            if (!BindDdlCutOff())
            {
                ErrMsg = DbConn.ErrMsg;
                CloseDB();
                return;
            }

            if (ddlCutOff.Items.FindByValue(txtDesc.Text.Trim().ToUpper()) != null)
                ddlCutOff.SelectedValue = txtDesc.Text.Trim().ToUpper();

            txtDesc.Text = "";
            BindData();

            ErrMsg = "Query saved.";
            CloseDB();
            return;
        }

        /// <summary>
        /// Deletes the selected query name, then reloads the list. After the reload the list falls
        /// back to its first remaining name, or to no selection when none remain, and BindData
        /// shows that name's rows or hides the buttons.
        /// </summary>
        protected void btnCutOffDel_Click(object sender, System.EventArgs e)
        {
            if (ddlCutOff.SelectedValue.Trim() == "")
            {
                ErrMsg = "Please select query name.";
                return;
            }

            OpenDB();

            Lorrerex.eSolution.eLeave.Adapter.LeaveAdapter adp = new Lorrerex.eSolution.eLeave.Adapter.LeaveAdapter();
            bool blnRet = adp.DeleteTableQueryCutOff(ref DbConn, ddlCutOff.SelectedValue.Trim(),1);
            if (!blnRet)
            {
                ErrMsg = adp.ErrMsg;
                CloseDB();
                return;
            }

            if (!BindDdlCutOff())
            {
                ErrMsg = DbConn.ErrMsg;
                CloseDB();
                return;
            }

            BindData();

            ErrMsg = "Query deleted.";
            CloseDB();
            return;
        }

        /// <summary>
        /// Choosing another name reloads the grid for it.
        /// </summary>
        protected void ddlCutOff_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            OpenDB();
            BindData();
            CloseDB();
        }

        /// <summary>
        /// Reloads ddlCutOff with every stored name, using the trimmed DESC column as both text and
        /// value. On a failed read it returns false before clearing, so the old list stays in place
        /// and the caller reports DbConn.ErrMsg.
        /// </summary>
        private bool BindDdlCutOff()
        {
            Lorrerex.eSolution.eLeave.Adapter.LeaveAdapter adp = new Lorrerex.eSolution.eLeave.Adapter.LeaveAdapter();

            DataTable dtab = new DataTable();
            bool blnRet = adp.OpenTableQueryCutOff(ref DbConn, "", "", ref dtab,1);
            if (!blnRet)
                return false;

            this.ddlCutOff.Items.Clear();
            foreach (ListItem li in from DataRow dr in dtab.Rows
                                    select new ListItem
                                    {
                                        Value = dr["DESC"].ToString().Trim(),
                                        Text = dr["DESC"].ToString().Trim(),
                                    })
            {
                this.ddlCutOff.Items.Add(li);
            }

            return true;
        }

        /// <summary>
        /// Selects the stored values in each row's dropdowns. The current value comes from a hidden
        /// field in the same cell, and it is applied only when the dropdown has an item with that
        /// value, because setting SelectedValue to a missing item throws. A stored value not in the
        /// list leaves the dropdown on its default item, and only data rows are handled.
        /// </summary>
        protected void clGridView_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                DropDownList ddl = e.Row.Cells[_iMethod].FindControl("ddlMethod") as DropDownList;
                if (ddl != null)
                {
                    HiddenField hdn = e.Row.Cells[_iMethod].FindControl("txtMethod") as HiddenField;
                    if (hdn != null)
                    {
                        if (ddl.Items.FindByValue(hdn.Value.ToTrim()) != null)
                            ddl.SelectedValue = hdn.Value.ToTrim();
                    }
                }


                DropDownList ddlf = e.Row.Cells[_iField].FindControl("ddlField") as DropDownList;
                if (ddlf != null)
                {
                    HiddenField hdn = e.Row.Cells[_iField].FindControl("txtField") as HiddenField;
                    if (hdn != null)
                    {
                        if (ddlf.Items.FindByValue(hdn.Value.ToTrim()) != null)
                            ddlf.SelectedValue = hdn.Value.ToTrim();
                    }
                }


                DropDownList ddlo = e.Row.Cells[_iOperation].FindControl("ddlOP") as DropDownList;
                if (ddlo != null)
                {
                    HiddenField hdn = e.Row.Cells[_iOperation].FindControl("txtOP") as HiddenField;
                    if (hdn != null)
                    {
                        if (ddlo.Items.FindByValue(hdn.Value.ToTrim()) != null)
                            ddlo.SelectedValue = hdn.Value.ToTrim();
                    }
                }


                DropDownList ddlEnt = e.Row.Cells[_iEntitlement].FindControl("ddlEnt") as DropDownList;
                if (ddlEnt != null)
                {
                    HiddenField hdn = e.Row.Cells[_iEntitlement].FindControl("txtEnt") as HiddenField;
                    if (hdn != null)
                    {
                        if (ddlEnt.Items.FindByValue(hdn.Value.ToTrim()) != null)
                            ddlEnt.SelectedValue = hdn.Value.ToTrim();
                    }
                }


                // The value textbox text is replaced by its ToTrim form.
                TextBox txt = e.Row.Cells[_iValue].FindControl("txtValue") as TextBox;
                if (txt != null)
                    txt.Text = txt.Text.ToTrim();
            }
        }

        /// <summary>
        /// Deletes one row by the id in its hidden field and then rebinds the grid. This path
        /// passes the id with 2 to DeleteTableQueryCutOff, while btnCutOffDel passes the name with
        /// 1.
        /// </summary>
        protected void clGridView_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
            HiddenField hdn = this.clGridView.Rows[e.RowIndex].Cells[_iId].FindControl("hfId") as HiddenField;

            if (hdn != null)
            {
                OpenDB();
                bool blnRet = new Lorrerex.eSolution.eLeave.Adapter.LeaveAdapter().DeleteTableQueryCutOff(ref DbConn, hdn.Value,2);
                if (!blnRet)
                    ErrMsg = DbConn.ErrMsg;
                else
                {
                    BindData();
                    CloseDB();
                }
            }
        }
    }
}

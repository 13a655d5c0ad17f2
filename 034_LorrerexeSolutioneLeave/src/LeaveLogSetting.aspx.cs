/*
 * Edits the LEAVE_LOG_SETTING table as a grid whose rows each hold a status, action, log value and
 * approver level chosen from dropdowns. BindData fills the typed table dataSet11.code and rebinds,
 * and DataGrid1_ItemDataBound copies each row's stored values from hidden fields into the
 * dropdowns. Save writes every complete row back, Add inserts a blank row for editing, and Delete
 * removes ticked rows. Each update or delete first reads the old row so that SaveAudit can record
 * the previous values alongside the new item. Each handler opens the connection, does its work,
 * rebinds, and closes.
 */
using System;
using System.Configuration;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Linq;
using Lorrerex.eSolution.Adapter;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.Controls;
using Lorrerex.eSolution.eLeave.Adapter;
using Lorrerex.WebUtil;
using Lorrerex.DbUtil;
using Extensions = Lorrerex.eSolution.Class.Extensions;

namespace Lorrerex.eSolution.eLeave
{
  public class LeaveLogSetting : ELeaveBasePage
  {
    protected HtmlForm Form1;
    protected SiteMapBar ucSiteMapBar;
    protected HtmlTableRow trCutOffDay;
    protected CustomDataGrid DataGrid1;
    protected Label Label1;
    protected Button btnSave;
    protected Button btnAdd;
    protected Button btnDel;
    protected DataSet1 dataSet11;

    protected override void OnInit(EventArgs e)
    {
      InitializeComponent();
      base.OnInit(e);
    }

    /// <summary>
    /// Creates the typed DataSet used as the row store with an en-US locale. It also attaches the
    /// ItemDataBound handler in code, so that handler runs for every bound item.
    /// </summary>
    private void InitializeComponent()
    {
      dataSet11 = new Lorrerex.eSolution.eLeave.DataSet1();
      ((System.ComponentModel.ISupportInitialize)(dataSet11)).BeginInit();
      dataSet11.DataSetName = "DataSet1";
      dataSet11.Locale = new System.Globalization.CultureInfo("en-US");
      ((System.ComponentModel.ISupportInitialize)(dataSet11)).EndInit();
      DataGrid1.ItemDataBound += new System.Web.UI.WebControls.DataGridItemEventHandler(this.DataGrid1_ItemDataBound);

    }
    protected void Page_Load(object sender, EventArgs e)
    {
      if (!IsPostBack)
      {
        OpenDB();
    
        BindData();
        DataGrid1.Width = Unit.Pixel(700);
        CloseDB();
      }


    }
    /// <summary>
    /// Loads every LEAVE_LOG_SETTING row, ordered by STATUS, into dataSet11.code through OpenTable
    /// and rebinds the grid. On failure it sets ErrMsg, closes the connection and skips the bind.
    /// </summary>
    private void BindData()
    {
      DataTable tlb = dataSet11.code;
      string strSelect = "select * from LEAVE_LOG_SETTING ORDER BY STATUS";
      bool ok = DbConn.OpenTable(strSelect, ref tlb);

      if (!ok)
      {
        ErrMsg = DbConn.ErrMsg;
        CloseDB();
        return;
      }

      DataGrid1.DataBind();
    }
    private void DataGrid1_ItemDataBound(object sender, DataGridItemEventArgs e)
    {
      // Only data items carry these controls, so other item types are skipped. Each stored value
      // arrives in a hidden field and is trimmed so that padded column values match the dropdown
      // item values, then set as that dropdown's selection. Assigning a SelectedValue that no item
      // has throws, so each list must include every value in the table, including the empty
      // strings that btnAdd inserts.
      if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
      {
        ((HiddenField)e.Item.Cells[0].FindControl("txtID")).Value = ((HiddenField)e.Item.Cells[0].FindControl("txtID")).Value.Trim();

        #region Status
        ((HiddenField)e.Item.Cells[1].FindControl("txtStatus")).Value = ((HiddenField)e.Item.Cells[1].FindControl("txtStatus")).Value.Trim();
        ((DropDownList)e.Item.Cells[1].FindControl("ddlStatus")).SelectedValue = ((HiddenField)e.Item.Cells[1].FindControl("txtStatus")).Value;
        #endregion
        #region Action
        ((HiddenField)e.Item.Cells[2].FindControl("txtAction")).Value = ((HiddenField)e.Item.Cells[2].FindControl("txtAction")).Value.Trim();
        ((DropDownList)e.Item.Cells[2].FindControl("ddlAction")).SelectedValue = ((HiddenField)e.Item.Cells[2].FindControl("txtAction")).Value;
        #endregion
        #region Log
        ((HiddenField)e.Item.Cells[3].FindControl("txtLog")).Value = ((HiddenField)e.Item.Cells[3].FindControl("txtLog")).Value.Trim();
        ((DropDownList)e.Item.Cells[3].FindControl("ddLog")).SelectedValue = ((HiddenField)e.Item.Cells[3].FindControl("txtLog")).Value;
        #endregion
        #region Approver Level
        ((HiddenField)e.Item.Cells[4].FindControl("txtApp")).Value = ((HiddenField)e.Item.Cells[4].FindControl("txtApp")).Value.Trim();
        ((DropDownList)e.Item.Cells[4].FindControl("ddlApp")).SelectedValue = ((HiddenField)e.Item.Cells[4].FindControl("txtApp")).Value;
        #endregion
      }

    }

    protected void GridView1_RowDataBound(object sender, GridViewRowEventArgs e)
    {
     
    }
    /// <summary>
    /// Writes all grid rows back and then rebinds so the grid shows the saved values. On failure
    /// the grid stays as posted and the error is in ErrMsg.
    /// </summary>
    protected void btnSave_Click(object sender, EventArgs e)
    {
      OpenDB();
      if (!UpdateGridItem())
      {
        CloseDB();
        return;
      }
      BindData();
      CloseDB();
    }
    protected void btnAdd_Click(object sender, EventArgs e)
    {
      OpenDB();
      // Inserts an empty row for the user to fill in. LOG is not listed, so it takes the column's
      // default. UpdateGridItem skips this row until all four dropdowns have values.
      string _InsSQL = "INSERT INTO LEAVE_LOG_SETTING(STATUS,ACTION,APPROVER_LEVEL) VALUES('','','')";
      bool _ok = DbConn.ExecuteNonQuery(_InsSQL, false);
      if (!_ok)
      {
        ErrMsg = adpLeave.ErrMsg;
        CloseDB();
        return;
      }

      BindData();
      CloseDB();
    }
    /// <summary>
    /// Walks every grid row. For each ticked row it first reads the stored row, since the row
    /// cannot be fetched after the DELETE, then deletes it by ID and passes the old values to
    /// SaveAudit. The hidden-field ID goes through Extensions.ToInt before it is placed in the SQL.
    /// An audit is written only when the earlier read found the row.
    /// </summary>
    protected void btnDel_Click(object sender, EventArgs e)
    {
      OpenDB();
      ErrMsg = "Please tick to delete";
      for (int i = 0; i <= DataGrid1.Items.Count - 1; i++)
      {
        

        string _Id = ((HiddenField)DataGrid1.Items[i].Cells[0].FindControl("txtId")).Value.Trim();
        CheckBox w = (CheckBox)DataGrid1.Items[i].Cells[0].FindControl("chkSelect");
        if (w.Checked)
        {

          string strSQL2 = @"select STATUS,ACTION, LOG,APPROVER_LEVEL,ID,ID AS EMP_NO from LEAVE_LOG_SETTING where ID=" + Extensions.ToInt(_Id);
          DataTable dtb = new DataTable();
          if (!DbConn.FillTable(strSQL2, false, ref dtb))
          {
            ErrMsg = DbConn.ErrMsg;
            CloseDB();
            return;
          }

          LeaveLogSettingItem itmCode = new LeaveLogSettingItem();
          itmCode.Id = Extensions.ToInt(_Id);

          #region SQL: Delete
          string _UpdateSQL = "DELETE FROM LEAVE_LOG_SETTING   WHERE ID= " + Extensions.ToInt(_Id) + " ";

          bool _ok = DbConn.ExecuteNonQuery(_UpdateSQL, false);
          if (!_ok)
          {
            ErrMsg = DbConn.ErrMsg;
            CloseDB();
            return;
          }
          #region for insert of transaction Log

          if (dtb.Rows.Count > 0)
          {
            _ok = SaveAudit(ref DbConn, itmCode, dtb.Rows[0], AuditAction.Delete, "Delete Log");
            if (!_ok)
            {
              ErrMsg = DbConn.ErrMsg;
              CloseDB();
              return;
            }
          }

          #endregion


        }
        #endregion
        ErrMsg = "Selected Log setting has been deleted";
      }
      

      

      BindData();
      CloseDB();
    }
  
    
    /// <summary>
    /// Saves each grid row in turn. A row with an empty status, action, log or approver level has
    /// its ID cleared and is skipped, with no update and no audit. For example, a row with status,
    /// action and log set but no approver level stays untouched. For a complete row, the old row is
    /// read and the UPDATE writes status, action and approver level as quoted text with single
    /// quotes doubled, and LOG as an integer. SaveAudit then logs the edit with the old row. The
    /// first database failure returns false, and rows saved before it stay saved.
    /// </summary>
    private bool UpdateGridItem()
    {
      for (int i = 0; i <= DataGrid1.Items.Count - 1; i++)
      {
        string _Id,  _Status, _Action, _Log, _AppLevel;
        LeaveLogSettingItem itmCode = new LeaveLogSettingItem();

        _Id = ((HiddenField)DataGrid1.Items[i].Cells[0].FindControl("txtId")).Value.Trim();
        itmCode.Id = (((HiddenField)DataGrid1.Items[i].Cells[0].FindControl("txtId")).Value.Trim()).ToInt();
        _Status = ((DropDownList)DataGrid1.Items[i].Cells[1].FindControl("ddlStatus")).SelectedValue.Trim();
        itmCode.Status = ((DropDownList)DataGrid1.Items[i].Cells[1].FindControl("ddlStatus")).SelectedValue.Trim();
        _Action = ((DropDownList)DataGrid1.Items[i].Cells[2].FindControl("ddlAction")).SelectedValue.Trim();
        itmCode.Action = ((DropDownList)DataGrid1.Items[i].Cells[2].FindControl("ddlAction")).SelectedValue.Trim();
        _Log = ((DropDownList)DataGrid1.Items[i].Cells[3].FindControl("ddLog")).SelectedValue.Trim();
        itmCode.Log = (((DropDownList)DataGrid1.Items[i].Cells[3].FindControl("ddLog")).SelectedValue.Trim()).ToInt();
        _AppLevel = ((DropDownList)DataGrid1.Items[i].Cells[4].FindControl("ddlApp")).SelectedValue.Trim();
        itmCode.AppoverLevel = ((DropDownList)DataGrid1.Items[i].Cells[4].FindControl("ddlApp")).SelectedValue.Trim();
        if (_Status == "" || _Action == "" || _Log =="" || _AppLevel == "")
        {
          _Id = "";
          _Status = "";
          _Action = "";
          _Log = "";
          _AppLevel = "";
        }
        if (_Id != "")
        {
          #region SQL: SELECT
          string strSQL2 = @"select STATUS,ACTION, LOG,APPROVER_LEVEL,ID,ID AS EMP_NO from LEAVE_LOG_SETTING where ID=" + itmCode.Id;
          DataTable dtb = new DataTable();
          if (!DbConn.FillTable(strSQL2, false, ref dtb))
          {
            ErrMsg = DbConn.ErrMsg;
            return false;
          }
          #endregion

          #region SQL: Update
          string _UpdateSQL = "UPDATE LEAVE_LOG_SETTING SET  STATUS ='" + _Status.Replace("'", "''") + "' ,ACTION ='" + _Action.Replace("'", "''") + "',LOG=" + itmCode.Log + @",APPROVER_LEVEL='" + _AppLevel.Replace("'", "''") + "' WHERE ID= " + itmCode.Id + " ";
          bool _ok = DbConn.ExecuteNonQuery(_UpdateSQL, false);
          if (!_ok)
          {
            ErrMsg = DbConn.ErrMsg;
            return false;
          }

          #region for insert of transaction Log

          if (dtb.Rows.Count > 0)
          {
            _ok = SaveAudit(ref DbConn, itmCode, dtb.Rows[0], AuditAction.Edit, "Update Log");
            if (!_ok)
            {
              ErrMsg = DbConn.ErrMsg;
              return false;
            }
          }

          #endregion


        }
        #endregion
       
        ErrMsg = "Setting has been saved";
        }
      return true;
    }
    /// <summary>
    /// Passes the action, its label, the row as it was before the change and the new item to
    /// CodeAdapter.SaveAudit. On failure it copies the connection's error into ErrMsg and returns
    /// false.
    /// </summary>
    public bool SaveAudit(ref DbConnect dbConn, LeaveLogSettingItem itmCode, DataRow drOldTimeSheet, AuditAction action, string opt)
    {
      var adp = new CodeAdapter();
      bool ok = adp.SaveAudit(ref dbConn, action, opt, drOldTimeSheet, itmCode);

      if (!ok) ErrMsg = dbConn.ErrMsg;
      return ok;
    }
    LeaveAdapter adpLeave = new LeaveAdapter();
    
  }


}

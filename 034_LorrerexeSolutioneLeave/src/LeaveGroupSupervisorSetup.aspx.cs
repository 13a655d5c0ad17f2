/*
 * Maintains supervisor groups for leave. Group codes are stored as leave-code rows of category
 * GSH. Each supervisor in a group is a GSD row with the same CODE and the employee number in SUP1.
 * Page_Load admits only the ADMIN or ADMINISTRATOR login or a profile or user admin, and records a
 * refusal in isDenied so later postback handlers can return early. FillDdlGroup lists the GSH
 * codes and BindData shows the GSD rows of the selected code. Each change handler opens the
 * connection, changes rows, refreshes through these two methods, and then closes the connection.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Lorrerex.eSolution.Controls;
using Lorrerex.eSolution.eLeave.Adapter;
using Lorrerex.WebUtil;
using AjaxControlToolkit;

namespace Lorrerex.eSolution.eLeave
{
  public class LeaveGroupSupervisorSetup : ELeaveBasePage
  {
    protected EmployeeList EmployeeList1;
    protected HtmlForm form1;
    protected UserControl ucSiteMapBar1;
    protected ScriptManager ScriptManager1;
    protected ModalPopupExtender mpeEmpSearch;
    protected Button btnHiddenEmpSearch;
    protected HiddenField hidEmpCurrentPopup;
    protected Panel pnlEmpSearch;
    protected Label lblSerachTitle1;
    protected HtmlGenericControl ifrmEmpSearchSub;
    protected Label Label1;
    protected TextBox txtGroup;
    protected Button btnAddGroup;
    protected Label Label2;
    protected DropDownList ddlGroup;
    protected Button btnDelGroup;
    protected Label Label4;
    protected ImageButton ibtnEmpSearch;
    protected Button btnAddSup;
    protected GridView gvLeaveGroupSup;
    /// <summary>
    /// Set when Page_Load rejects the user. Page_Load runs before postback event handlers, so the
    /// add and delete handlers check this flag and do nothing for a rejected request.
    /// </summary>
    private bool isDenied;

    #region "Event"

    protected override void OnInit(EventArgs e)
    {
      InitializeComponent();
      base.OnInit(e);
    }

    private void InitializeComponent()
    {
    }

    protected void Page_Load(object sender, EventArgs e)
    {
      // The login name match ignores case, so "admin" also passes. The admin flags must equal the
      // string "1" exactly.
      if (LoginSession.EmpNo.Equals("ADMIN", StringComparison.CurrentCultureIgnoreCase) ||
          LoginSession.EmpNo.Equals("ADMINISTRATOR", StringComparison.CurrentCultureIgnoreCase) ||
          LoginSession.IsProfileAdmin == "1" || LoginSession.IsUserAdmin == "1")
      {
        // Granted
      }
      else
      {
        MsgBox.MsgPrompt(this, "Access Denied!");
        isDenied = true;
        return;
      }

      EmployeeList1.NeedDefaultAssignEmp = false;

      // The dropdown must be filled before BindData runs, because BindData filters the grid by
      // ddlGroup.SelectedValue.
      if (!IsPostBack)
      {
        OpenDB();

        if (!FillDdlGroup())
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

        // The three header widths add up to the grid width: 30 + 100 + 270 = 400 pixels.
        gvLeaveGroupSup.Width = Unit.Pixel(400);
        gvLeaveGroupSup.Columns[0].HeaderStyle.Width = Unit.Pixel(30);
        gvLeaveGroupSup.Columns[1].HeaderStyle.Width = Unit.Pixel(100);
        gvLeaveGroupSup.Columns[2].HeaderStyle.Width = Unit.Pixel(270);


      }
    }

    /// <summary>
    /// Loads the GSD rows whose CODE is the selected group, returning SUP1 aliased as EMP_NO plus
    /// the row ID, and binds them to the grid. On failure it puts the adapter's message in ErrMsg
    /// and returns false. DataBind fires clGridView_RowDataBound for each row, and that handler
    /// queries DbConn, so the connection must still be open here.
    /// </summary>
    private bool BindData()
    {
      var adp = new LeaveCodeAdapter();
      var prm = new LeaveCodeAdapter.Parameter();
      var dt = new DataTable();

      prm.Query.Category ="GSD";
      prm.Query.Code = ddlGroup.SelectedValue;

      prm.Field = "SUP1 as EMP_NO,ID";
      
      if (!adp.Open(ref DbConn, prm, ref dt))
      {
        ErrMsg = adp.ErrMsg;
        CloseDB();
        return false;
      }
      
      gvLeaveGroupSup.DataSource = dt;
      gvLeaveGroupSup.DataBind();
      dt.Dispose();
      prm = null;

      return true;
    }
      /// <summary>
      /// Rebuilds the group dropdown from the GSH codes in ascending CODE order, trimming padding
      /// from each code. Clearing first keeps items from being duplicated on refresh. After a
      /// rebuild a DropDownList reports its first item as selected, so the following BindData shows
      /// the first group.
      /// </summary>
      private bool FillDdlGroup()
    {
      var adp = new LeaveCodeAdapter();
      var prm = new LeaveCodeAdapter.Parameter();
      var dt = new DataTable();

      prm.Query.Category = "GSH";

      prm.Field = "CODE";
      prm.OrderBy = "CODE";
      
      if (!adp.Open(ref DbConn, prm, ref dt))
      {
        ErrMsg = adp.ErrMsg;
        return false;
      }

      ddlGroup.Items.Clear();
      foreach (DataRow r in dt.Rows)
      {
        ddlGroup.Items.Add(r["CODE"].ToString().Trim());

      }

      dt.Dispose();

      prm = null;

      return true;
    }


    #endregion


    /// <summary>
    /// Deletes the selected group. It removes the GSH header row first, then the GSD supervisor
    /// rows with the same code, reusing one parameter object and changing only the category. Both
    /// lists are then reloaded, so the dropdown no longer shows the code and the grid shows the new
    /// first group.
    /// </summary>
    protected void btnDelGroup_Click(object sender, EventArgs e)
    {
      if (isDenied) return;
      OpenDB();

      var adp = new LeaveCodeAdapter();
      var prm = new LeaveCodeAdapter.Parameter();
      
      prm.Query.Category = "GSH";
      prm.Query.Code = ddlGroup.SelectedValue;
      
      if (!adp.Delete(ref DbConn, prm))
      {
        ErrMsg = adp.ErrMsg;
        CloseDB();
        return;
      }

      prm.Query.Category = "GSD";
      if (!adp.Delete(ref DbConn, prm))
      {
        ErrMsg = adp.ErrMsg;
        CloseDB();
        return;
      }
      prm = null;

      if (!FillDdlGroup())
      {
        CloseDB();
        return;
      }

      if (!BindData())
      {
        CloseDB();
        return;
      }

      ErrMsg = "Success - Group has been deleted.";
      CloseDB();

    }
    /// <summary>
    /// Creates a group from the trimmed text box value. It first looks up GSH rows with that code,
    /// and any match stops with a message. The same parameter, still holding category GSH and the
    /// code, is then passed to Insert, so the new row carries exactly the code that was checked.
    /// </summary>
    protected void btnAddGroup_Click(object sender, EventArgs e)
    {
      if (isDenied) return;
      OpenDB();

      var adp = new LeaveCodeAdapter();
      var prm = new LeaveCodeAdapter.Parameter();
      var dt = new DataTable();
      
      prm.Query.Category = "GSH";
      prm.Query.Code = txtGroup.Text.Trim();

      prm.Field = "CODE";
      
      if (!adp.Open(ref DbConn, prm, ref dt))
      {
        ErrMsg = adp.ErrMsg;
        CloseDB();
        return;
      }

      if (dt.Rows.Count > 0)
      {
        ErrMsg = "The group is exist. Please use other group name.";
        CloseDB();
        return;
      }
      else
      {
        dt.Dispose();
      }

      if (!adp.Insert(ref DbConn, prm))
      {
        ErrMsg = adp.ErrMsg;
        CloseDB();
        return;
      }
      prm = null;

      if (!FillDdlGroup())
      {
        CloseDB();
        return;
      }

      if (!BindData())
      {
        CloseDB();
        return;
      }

      ErrMsg = "Success - Group has been created.";
      // The text box is cleared only after a successful insert and refresh, so a typed name
      // survives a failure.
      txtGroup.Text = "";

      CloseDB();

    }
    /// <summary>
    /// Adds the employee picked in EmployeeList1 to the selected group as a GSD row. The duplicate
    /// check filters on both code and SUP1, so an employee can appear in several groups but only
    /// once in this one. The insert reuses that filter as the new row's values. Only the grid is
    /// refreshed, because the group list does not change.
    /// </summary>
    protected void btnAddSup_Click(object sender, EventArgs e)
    {
      if (isDenied) return;
      OpenDB();

      var adp = new LeaveCodeAdapter();
      var prm = new LeaveCodeAdapter.Parameter();
      var dt = new DataTable();

      prm.Query.Category = "GSD";
      prm.Query.Code = ddlGroup.SelectedValue;
      prm.Query.Sup1 = EmployeeList1.empNo;

      prm.Field = "CODE";

      if (!adp.Open(ref DbConn, prm, ref dt))
      {
        ErrMsg = adp.ErrMsg;
        CloseDB();
        return;
      }

      if (dt.Rows.Count > 0)
      {
        ErrMsg = EmployeeList1.empNo + " is in the group already.";
        CloseDB();
        return;
      }
      else
      {
        dt.Dispose();
      }

      if (!adp.Insert(ref DbConn, prm))
      {
        ErrMsg = adp.ErrMsg;
        CloseDB();
        return;
      }
      prm = null;
      
      if (!BindData())
      {
        CloseDB();
        return;
      }

      ErrMsg = "Success - Group has been created.";
      txtGroup.Text = "";

      CloseDB();
    }
    /// <summary>
    /// Reloads only the grid, for the newly chosen group.
    /// </summary>
    protected void ddlGroup_SelectedIndexChanged(object sender, EventArgs e)
    {
      OpenDB();

      if (!BindData())
      {
        CloseDB();
        return;
      }

      CloseDB();
    }

    /// <summary>
    /// Removes one supervisor row. The row's ID comes from the lblID label in the fourth cell, and
    /// the delete is also filtered on the selected group code and the GSD category. A missing label
    /// or a blank ID does nothing.
    /// </summary>
    protected void clGridView_RowDeleting(object sender, GridViewDeleteEventArgs e)
    {
      if (isDenied) return;
      var txtID = gvLeaveGroupSup.Rows[e.RowIndex].Cells[3].FindControl("lblID") as Label;
      
      if (txtID != null)
      {
        string id = txtID.Text.Trim();

        if (!string.IsNullOrEmpty(id))
        {
          OpenDB();

          var adp = new LeaveCodeAdapter();
          var prm = new LeaveCodeAdapter.Parameter();

          prm.Query.Category = "GSD";
          prm.Query.Code = ddlGroup.SelectedValue;
          prm.Query.Id = id;

          if (!adp.Delete(ref DbConn, prm))
          {
            ErrMsg = adp.ErrMsg;
            CloseDB();
            return;
          }

          prm = null;

          if (!BindData())
          {
            CloseDB();
            return;
          }

          CloseDB();
        }
      }

    }

    /// <summary>
    /// For each data row, looks up the employee number shown as text in the second cell with
    /// LeaveAdapter.GetEmpName over DbConn and CrossDbConn, and writes the name into the lblName
    /// label of the third cell. A failed lookup shows -no record-. This runs inside DataBind, so
    /// the grid must be bound while DbConn is open.
    /// </summary>
    protected void clGridView_RowDataBound(object sender, GridViewRowEventArgs e)
    {
      if (e.Row.RowType == DataControlRowType.DataRow)
      {
        var txtDispName = e.Row.Cells[2].FindControl("lblName") as Label;

        if (txtDispName != null)
        {
          var adp = new LeaveAdapter();
          string sEmpName;

          if (!adp.GetEmpName(ref DbConn, ref CrossDbConn, e.Row.Cells[1].Text, out sEmpName))
          {
            sEmpName = "-no record-";
          }

          txtDispName.Text = sEmpName;
          adp.Dispose();
        }
      }
    }

    
    
  }
}

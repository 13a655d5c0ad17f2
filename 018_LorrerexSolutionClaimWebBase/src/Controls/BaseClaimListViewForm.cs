/*
 * Renders one row of a claim list as a stacked form inside a Panel, either as editable controls or
 * as read-only text and links. A caller sets the tokens, tables, row index, keys and list
 * delegate, then calls Initialize, which runs LoadTable. Each visible row of TemplateTable, read
 * as a ControlPropertiesItem, becomes one form group, in template order. Edit mode gets its input
 * controls from BaseClaimListViewFormHelper.GetControl; any other mode formats the stored value
 * with AppUtil.ReturnLabelText. LinkButtons with CommandName values are appended for a containing
 * control to handle.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Configuration;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

using Lorrerex.Misc;
using Lorrerex.Misc.Utils;
using Lorrerex.Solution.Claim.Business.Handlers;
using Lorrerex.Solution.Claim.Core.Items ;
using static Lorrerex.Solution.Claim.Core.Resource ;
using Lorrerex.Solution.Claim.Core.Tokens;
using Lorrerex.Solution.Claim.Core.Utils;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Web.Controls;

namespace Lorrerex.Solution.Claim.Web.Base.Controls
{
  public class BaseClaimListViewForm : Panel 
  {
    #region Properties
    public ClaimToken ClaimToken
    {
      get;
      set;
    }

    public SignInToken SignInToken
    {
      get;
      set;
    }

    public CredentialToken Credential
    {
      get;
      set;
    }

    public DisplayMode Mode
    {
      get;
      set;
    }

    /// <summary>
    /// Called with a category, the claim code and a parameter dictionary; the returned DataView
    /// supplies the lookup items used to format a value, and the delegate is also handed to the
    /// helper in edit mode.
    /// </summary>
    public BaseClaimListView.GetListDelegate ToGetList
    {
      get;
      set;
    }

    public DataTable TemplateTable
    {
      get;
      set;
    }

    public DataTable TableSource
    {
      get;
      set;
    }

    public string EmpNo
    {
      get;
      set;
    }

    public string TransNo
    {
      get;
      set;
    }

    public string ClaimCode
    {
      get;
      set;
    }

    /// <summary>
    /// Position in TableSource.DefaultView rather than in Rows, so any sort or filter on the
    /// default view changes which row is shown; it must be within the view's range.
    /// </summary>
    public int Index
    {
      get;
      set;
    }

    #endregion
    #region Constructor
    public BaseClaimListViewForm()
    {

    }

    public BaseClaimListViewForm(DisplayMode mode)
    {
      this.Mode = mode;
    }
    #endregion

    #region Methods
    private void LoadTable()
    {
      // With a null or empty template nothing is added, not even buttons; when the template has
      // rows, TableSource must be set.
      if (this.TemplateTable != null && this.TemplateTable.Rows.Count > 0)
      {
        DataView dataView = this.TableSource.DefaultView;
        List<ControlPropertiesItem> itemCollection = TemplateTable.ToCollection<ControlPropertiesItem>(false, true, false).ToList();
        // Hidden items get no markup at all; the others keep the template's row order.
        List<ControlPropertiesItem> visibleItemCollection = itemCollection.Where(item => item.Visible).ToList();

        foreach (var item in visibleItemCollection)
        {
          var divControl = new HtmlGenericControl("div");
          divControl.Attributes.Add("class","form-group");
          string requireMaskSign = item.Required ? "<font color='red'>*</font>" : string.Empty;
          // Control IDs are built from FieldName, so each field name must be unique within the
          // template to keep IDs distinct.
          var label = new Label() { ID = "lbl" + item.FieldName, Text = item.HeaderText + " " + requireMaskSign };
          divControl.Controls.Add(label);
          divControl.Controls.Add(new Literal() { Text = "<br />" });

          switch (this.Mode)
          {
            case DisplayMode.Edit:
              // An empty table is passed to the helper when the item has no expression.
              var dt = new DataTable();
              if (!string.IsNullOrEmpty(item.Expression))
              {
                // The expression must have the form "A.B": "A" and "B" become the two arguments;
                // without a dot, exp[1] throws.
                var exp = item.Expression.Split('.');
                dt = new BaseHandler(this.Credential).GetExpressionTable(exp[0].Trim(), exp[1].Trim(), this.EmpNo);
              }

              var controls = BaseClaimListViewFormHelper.GetControl(this.EmpNo, this.ClaimCode, dataView[this.Index].Row, item, ToGetList, this.ClaimToken, SignInToken, dt);
              // Null entries returned by the helper are skipped.
              foreach (var wc in controls.Where(wc => wc != null)) divControl.Controls.Add(wc);
              break;
            default:
              var paramDict = new Dictionary<string, object>() { { "EmpNo", EmpNo }, { "TransNo",TransNo } };
              string fieldValue = dataView[Index].Row[item.FieldName].ToTrim();
              DataView dvItems = ToGetList(item.Category, ClaimCode, paramDict);
              // The column's type name, as a string, tells the formatter how to render the value.
              string dataType = TableSource.Columns[item.FieldName].DataType.ToTrim();

              if (item.Type != null && item.Type.Value == ControlMode.Attachment)
              {
                string path = AppUtil.ReturnLabelText(dvItems, fieldValue, item.FieldType, dataType, item.FieldName, item.Align, this.ClaimToken.ExgRateDecimalPoint);
                var hpl = new HyperLink() { ID = "hpl" + item.FieldName, CssClass="middle" };
                if (!string.IsNullOrEmpty(path))
                {
                  // The query string is the AES-encrypted form of "attach=" plus the path; an
                  // empty path leaves the hyperlink with no URL or text.
                  hpl.NavigateUrl = "../Application/Attach.aspx?" + EncryptUtil.AesEncrypt("attach=" + path);
                  hpl.Target = "_blank";
                  hpl.Text = HttpUtility.HtmlEncode(path);
                }
                divControl.Controls.Add(hpl);
              }
              else
              {
                var lbl = new Label() { ID = "txt" + item.FieldName, CssClass = "text-muted" };

                // The formatted value is HTML-encoded before it is placed in the label text.
                lbl.Text = HttpUtility.HtmlEncode(AppUtil.ReturnLabelText(dvItems, fieldValue, item.FieldType, dataType, item.FieldName, item.Align, this.ClaimToken.ExgRateDecimalPoint));
                divControl.Controls.Add(lbl);
              }
              break;
          }
          this.Controls.Add(divControl);
        }
        // The buttons come after all field groups, and their CommandName values are what the
        // container reacts to.
        switch (this.Mode)
        {
          case DisplayMode.Edit:
            var update = new LinkButton() { ID="btnUpdate", CommandName = "Update", CssClass= "btn btn-info", Text = "<i class='icon-save'></i>&nbsp;Save"};
            // Guards against double submission: the first click sets the class to 'wait', and any
            // later click returns false before posting back.
            update.OnClientClick = "if (this.className == 'wait') { return false; }; this.className='wait';";
            this.Controls.Add(update);
            this.Controls.Add(new Literal() { Text = " " });
            var cancel = new LinkButton() { ID="btnCancel", CommandName = "Cancel",CssClass= "btn btn-info" , Text="<i class='icon-remove'></i>&nbsp;Cancel"};
            this.Controls.Add(cancel);
            break;
          default:
            var edit = new LinkButton() { ID="btnEdit", CommandName = "Edit", CssClass = "btn btn-info", Text = "<i class='icon-edit'></i>&nbsp;Edit" };
            this.Controls.Add(edit);
            this.Controls.Add(new Literal() { Text = " " });
            var delete = new LinkButton() { ID="btnDelete", CommandName = "Delete",CssClass = "btn btn-info" , Text="<i class='icon-trash'></i>&nbsp;Delete"};
            this.Controls.Add(delete);
            break;
        }
      }
    }

    /// <summary>
    /// Must be called after the properties are set; each call appends a further copy of every
    /// control.
    /// </summary>
    public void Initialize()
    {
      LoadTable();
    }
    #endregion
  }
}

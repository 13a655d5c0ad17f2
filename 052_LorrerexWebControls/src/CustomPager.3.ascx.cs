using System;
using System.Globalization;
using System.Linq;
using System.Web.UI.WebControls;

namespace Lorrerex.Web.Controls
{
  public partial class CustomPager : BaseCustomPager
  {
    public event CustomDelegateClass.PageChangedEventHandler PageChanged;

    protected override void OnInit(EventArgs e)
    {
      base.ddlPageSize       = ddlPageSize;       
      base.ddlPageNumber     = ddlPageNumber;      
      base.lnkFirstPage      = lnkFirstPage;      
      base.lnkPreviousPage   = lnkPreviousPage;     
      base.lnkLastPage       = lnkLastPage;      
      base.lnkNextPage       = lnkNextPage;      
      base.lblShowRecords    = lblShowRecords;      
      base.valTotalRecord    = valTotalRecord;     
      base.spTotalRecord     = spTotalRecord;      
      base.tdPreviousNext    = tdPreviousNext;
      base.OnInit(e);
    }

    protected void Page_Load(object sender, EventArgs e)
    {      
      if (!Page.IsPostBack && MaxPageSize > 0)
      {
        FillDdlPageSize();
      }

      if (!(Page.IsPostBack && ddlPageNumber.Items.Count >= 1) || Reload)
      {
        if (Reload)
        {
          try
          {
            PageSize = int.Parse(ddlPageSize.SelectedValue.Trim());
          }
          catch
          {
            PageSize = 0;
          }
        }

        ReCreatePageNumber();
        lblShowRecords.Text = string.Format(" {0} ", TotalPages.ToString(CultureInfo.InvariantCulture));
        SetUnsetLinkButtons();
      }
    }
    /// <summary>
    /// To Be Inherited by Aspx User Controls .
    /// </summary>
    /// <param name="sender">This is the CustomPager User Control.</param>
    /// <param name="e">CustomPageChangedEventArgs e is Consists of Currentpagenumber currentpagesize and always
    /// ship it to aspx user control that is using CustomPager. </param>
    private void Pager_PageChanged(Object sender, CustomPageChangeArgs e)
    {
      if (PageChanged != null) PageChanged(this, e);
    }

    #region Events
    #region Events that needs Recalculation of Total Pages

    /// <summary>
    /// Triggered when PageSize DropDownList index is Changed
    /// </summary>
    protected void ddlPageSize_SelectedIndexChanged(object sender, EventArgs e)
    {
      _args = new CustomPageChangeArgs { CurrentPageSize = Convert.ToInt32(ddlPageSize.SelectedItem.Value), CurrentPageNumber = 0, TotalPages = Convert.ToInt32(lblShowRecords.Text) };
      // Reset Flag that defined which one clicked ddlPageSize or ddlPageNumber
      // Default 0 from ddlPageSize Changed.
      Reset = true;

      //since add it in viewstate when paging event fired
      CurrentPageNumber = _args.CurrentPageNumber;
      Pager_PageChanged(this, _args);
      //recreate page numbers
      ddlPageNumber.Items.Clear();
      ddlPageNumber.Items.AddRange((from m in Enumerable.Range(1, TotalPages)
                                    select new ListItem(m.ToString(CultureInfo.InvariantCulture))).ToArray());
      //to set value in ddlPageNumber box
      if (ddlPageNumber.Items.Count > 0)
        ddlPageNumber.Items[0].Selected = true;
      //Display Total Pages in Label
      lblShowRecords.Text = string.Format(" {0} ", TotalPages.ToString(CultureInfo.InvariantCulture));
      //Disable Next and Last Button or Vice Versa;
      SetUnsetLinkButtons();
    }
    /// <summary>
    /// Triggered when Page Number DropDownList Changed
    /// </summary>
    protected void ddlPageNumber_SelectedIndexChanged(object sender, EventArgs e)
    {
      var args = new CustomPageChangeArgs { CurrentPageSize = Convert.ToInt32(ddlPageSize.SelectedItem.Value), CurrentPageNumber = Convert.ToInt32(ddlPageNumber.SelectedItem.Text), TotalPages = Convert.ToInt32(lblShowRecords.Text) };
      //since add it in viewstate when paging event fired
      CurrentPageNumber = args.CurrentPageNumber;

      Pager_PageChanged(this, args);
      lblShowRecords.Text = string.Format(" {0} ", args.TotalPages.ToString(CultureInfo.InvariantCulture));
      SetUnsetLinkButtons();
    }
    #endregion
    /// <summary>
    /// Trigered When Next Last First Previous Page Link Buttons Clicked.
    /// </summary>
    protected void lnkGOFPage_Click(object sender, EventArgs e)
    {
      _args = new CustomPageChangeArgs();
      TotalPages = !string.IsNullOrEmpty(lblShowRecords.Text) ? Convert.ToInt32(lblShowRecords.Text) : 0;

      switch (((LinkButton)sender).ID)
      {
        case "lnkFirstPage":
          _args.CurrentPageNumber = 0;
          break;
        case "lnkPreviousPage":
          _args.CurrentPageNumber = Convert.ToInt32(ddlPageNumber.SelectedValue) - 1;
          break;
        case "lnkNextPage":
          if (Convert.ToInt32(lblShowRecords.Text) > TotalPages)
            _args.CurrentPageNumber = Convert.ToInt32(ddlPageNumber.SelectedValue);
          else
          {
            _args.CurrentPageNumber = Convert.ToInt32(ddlPageNumber.SelectedValue) + 1;
          }
          break;
        case "lnkLastPage":
          _args.CurrentPageNumber = Convert.ToInt32(ddlPageNumber.Items.Count);
          break;
      }
      //To Select page number and reset grid page number
      ddlPageNumber.SelectedIndex = ddlPageNumber.Items.IndexOf(ddlPageNumber.Items.FindByValue(_args.CurrentPageNumber.ToString(CultureInfo.InvariantCulture)));

      //since add it in viewstate when paging event fired
      CurrentPageNumber = _args.CurrentPageNumber;

      _args.CurrentPageSize = Convert.ToInt32(ddlPageSize.SelectedItem.Value);
      Pager_PageChanged(this, _args);
      lblShowRecords.Text = string.Format(" {0} ", TotalPages.ToString(CultureInfo.InvariantCulture));
      //to active and deactivte link buttons first last prvious next
      SetUnsetLinkButtons();
    }
    #endregion
  }

}

using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Lorrerex.Web.Controls
{

  public partial class CustomReportGrid : System.Web.UI.UserControl
  {

    #region Public Members
    public GridView GridView
    {
      get
      {
        return this.gv;
      }
    }

    public bool EnableSearch
    {
      get
      {
        return hidEnableSearch.Value.Trim().ToUpper().Equals("TRUE");
      }
      set
      {
        if (value)
          hidEnableSearch.Value = "TRUE";
        else
          hidEnableSearch.Value = "FALSE";
      }
    }

    public bool EnableSorting
    {
      get
      {
        return hidEnableSorting.Value.Trim().ToUpper().Equals("TRUE");
      }
      set
      {
        if (value)
          hidEnableSorting.Value = "TRUE";
        else
          hidEnableSorting.Value = "FALSE";
      }
    }

    public string DisableSortIndexes
    {
      get
      {
        return hidNoSortColIndex.Value.Trim();
      }
      set
      {
        hidNoSortColIndex.Value = value;
      }
    }

    public string AverageColIndexes
    {
      get
      {
        return hidAvgColIndexes.Value.Trim();
      }
      set
      {
        hidAvgColIndexes.Value = value;
      }
    }

    public string SumColIndexes
    {
      get
      {
        return hidSumColIndexes.Value.Trim();
      }
      set
      {
        hidSumColIndexes.Value = value;
      }
    }

    public DataTable DataSource { get; set; }


    public int GridViewHeight
    {
      get
      {
        int x;
        try
        {
          x = int.Parse(hidGridViewHeight.Value.Trim());
        }
        catch
        {
          x = 0;
        }
        return x;
      }
      set
      {
        hidGridViewHeight.Value = value.ToString(CultureInfo.InvariantCulture);
      }
    }

    public int GridViewWidth
    {
      get
      {
        int x;
        try
        {
          x = int.Parse(hidGridViewWidth.Value.Trim());
        }
        catch
        {
          x = 0;
        }
        return x;
      }
      set
      {
        hidGridViewWidth.Value = value.ToString(CultureInfo.InvariantCulture);
      }
    }
    #endregion

    protected static string TinyTblPreFix = "sorter";

    private string tinyTblScript;

    protected override void OnPreRender(EventArgs e)
    {
      base.OnPreRender(e);
      if (tinyTblScript != null)
      {
        this.Page.ClientScript.RegisterStartupScript(
          this.GetType(), this.ClientID + "TinyRptTbl", tinyTblScript);
      }
    }
     
    protected void Page_Load(object sender, EventArgs e)
    {
      RegisterTinyTbl(false);
    }

    protected void gv_RowDataBound(object sender, GridViewRowEventArgs e)
    {
      if (e.Row.RowType == DataControlRowType.Header)
      {
        e.Row.CssClass = "data-grid-default-header";       
        e.Row.Attributes.Add("style", "white-space: nowrap;");
        string[] disableIndexes = DisableSortIndexes.Split(',');
        for (int i = 0; i < e.Row.Cells.Count; i++)
        {
          if (EnableSorting)
          {
            bool indexMatched = disableIndexes.All(s => !s.Trim().Equals(i.ToString(CultureInfo.InvariantCulture)));
            if (!indexMatched)
            {
              e.Row.Cells[i].CssClass = "nosort";
            }
          }
          else
          {
            e.Row.Cells[i].CssClass = "nosort";
          }
          e.Row.Cells[i].Text = "<h3>" + e.Row.Cells[i].Text + "</h3>";
        }
      }
      else
      {
        e.Row.Attributes.Add("style", "white-space: nowrap;");
      }
    }

    private static string ToIndexList(string value)
    {
      return string.Join(",", value.Split(',')
        .Select(s => { int n; return int.TryParse(s.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out n) ? n.ToString(CultureInfo.InvariantCulture) : null; })
        .Where(s => s != null).ToArray());
    }

    private void RegisterTinyTbl(bool updateGridView)
    {
      var sb = new StringBuilder();
      string tinyTblVariable = TinyTblPreFix + this.ClientID;
      string pagingFunction = "PagingBtnClass" + this.ClientID + "();";
      sb.Append(" var " + tinyTblVariable + " = new TINY.table.sorter('" + tinyTblVariable + "', '" + gv.ClientID + "', {  \n ");
      sb.Append("     headclass: 'data-grid-default-header',  \n ");
      sb.Append("     ascclass: 'asc',  \n ");
      sb.Append("     descclass: 'desc',  \n ");
      sb.Append("     evenclass: 'evenrow',  \n ");
      sb.Append("     oddclass: 'oddrow',  \n ");
      sb.Append("     evenselclass: 'evenselected',  \n ");
      sb.Append("     oddselclass: 'oddselected',  \n ");
      sb.Append("     paginate: true,  \n ");
      sb.Append("     size: 10,  \n ");
      sb.Append("     colddid: '" + ddlFilterCols.ClientID + "',  \n ");
      sb.Append("     currentid: '" + currentpage.ClientID + "',  \n ");
      sb.Append("     totalid: '" + totalpages.ClientID + "',  \n ");
      sb.Append("     startingrecid: '" + startrecord.ClientID + "',  \n ");
      sb.Append("     endingrecid: '" + endrecord.ClientID + "',  \n ");
      sb.Append("     totalrecid: '" + totalrecords.ClientID + "',  \n ");
      sb.Append("     hoverid: 'selectedrow',  \n ");
      sb.Append("     pageddid: '" + pagedropdown.ClientID + "',  \n ");
      sb.Append("     navid: '" + tablenav.ClientID + "',  \n ");
      if (EnableSorting)
      {
        if (string.IsNullOrEmpty(DisableSortIndexes))
        {
          sb.Append("     sortcolumn: 1,  \n ");
          sb.Append("     sortdir: 1,  \n ");
        }
      }
      if (!string.IsNullOrEmpty(SumColIndexes))
      {
        sb.Append("     sum: [" + ToIndexList(SumColIndexes) + "],   \n ");
      }
      if (!string.IsNullOrEmpty(AverageColIndexes))
      {
        sb.Append("     avg: [" + ToIndexList(AverageColIndexes) + "],  \n ");
      }
      sb.Append("     init: true  \n ");
      sb.Append(" });  \n ");
      sb.Append(" PagingIndexOnChange" + this.ClientID + "();  \n ");
      string loadScript = " window.jQuery || document.write(\"<script src='" + this.ResolveClientUrl("~/js/jQuery1.9.1/jquery-1.9.1.js") + "' ><\\/script> \") \n ";
      loadScript += " if( typeof ($) == 'undefined' || typeof ($.ui) == 'undefined'){ \n ";
      loadScript += "     document.write(\" <script src='" + this.ResolveClientUrl("~/js/jQuery1.9.1/jQueryUI/jquery-ui-1.10.2.min.js") + "' ><\\/script> \") \n ";
      loadScript += " } ";
      sb.Append(loadScript);
      if (GridViewWidth <= 0)
      {
        sb.Append("     $(document).ready(function () {  \n ");
        sb.Append("         try {  \n ");
        sb.Append("             var width = $(window).width();  \n ");
        sb.Append("             var pageMargin = $('form').offset() == null ? 0 : (($('form').offset().left * 2) + 17);  \n ");
        sb.Append("             width = width - pageMargin;  \n ");
        sb.Append("             $('#" + dvGridView.ClientID + "').css('width', width);  \n ");
        sb.Append("         } catch(e) {  \n ");
        sb.Append("         }   \n ");
        sb.Append("     });  \n ");
      }

      tinyTblScript =
        "<script type='text/javascript' src='" + this.ResolveClientUrl("~/Controls/CustomReportGrid/script.js") + "'></script>" +
        "<script type=\"text/javascript\"> \n try {  \n" + sb + " } catch(e) {} \n </script>  \n";

      divSearch.Attributes.Remove("style");
      btnFirst.Attributes.Remove("onclick");
      btnPrevious.Attributes.Remove("onclick");
      btnNext.Attributes.Remove("onclick");
      btnLast.Attributes.Remove("onclick");
      ddlPageSize.Attributes.Remove("onchange");
      ddlFilterCols.Attributes.Remove("onchange");
      txtSearch.Attributes.Remove("onkeyup");
      dvGridView.Attributes.Remove("style");


      if (GridViewHeight > 0 || GridViewWidth > 0)
      {
        string style = "";
        if (GridViewHeight > 0)
        {
          style += "height:" + GridViewHeight + "px;";
        }
        if (GridViewWidth > 0)
        {
          style += "width:" + GridViewWidth + "px;";
        }

        dvGridView.Attributes.Add("style", style + " overflow:auto;");
      }

      if (!EnableSearch)
      {
        divSearch.Attributes.Add("style", "visibility:hidden;");
      }
      btnFirst.Attributes.Add("onclick", " try { " + tinyTblVariable + ".move(-1,true); " + pagingFunction + " return false; } catch (e) { return false; } ");
      btnPrevious.Attributes.Add("onclick", " try { " + tinyTblVariable + ".move(-1); " + pagingFunction + " return false; } catch (e) { return false; } ");
      btnNext.Attributes.Add("onclick", " try { " + tinyTblVariable + ".move(1); " + pagingFunction + " return false; } catch (e) { return false; } ");
      btnLast.Attributes.Add("onclick", " try { " + tinyTblVariable + ".move(1,true); " + pagingFunction + " return false; } catch (e) { return false; } ");
      ddlPageSize.Attributes.Add("onchange", " try { " + tinyTblVariable + ".size(this.value); PagingIndexOnChange" + this.ClientID + "(); PagingBtnClass" + this.ClientID + "();  } catch (e) { return false; } ");
      ddlFilterCols.Attributes.Add("onchange", " try { " + tinyTblVariable + ".search('" + txtSearch.ClientID + "'); " + pagingFunction + "  } catch (e) { return false; } ");
      txtSearch.Attributes.Add("onkeyup", " try { " + tinyTblVariable + ".search('" + txtSearch.ClientID + "'); " + pagingFunction + "  } catch (e) { return false; } ");
      lkReset.HRef = "javascript:" + tinyTblVariable + ".reset()";

      if (gv != null && gv.Rows.Count > 0)
      {
        gv.HeaderRow.TableSection = TableRowSection.TableHeader;
      }

      if (updateGridView)
      {
        if (gv != null && gv.Rows.Count > 0)
        {
          string[] disableIndexes = DisableSortIndexes.Split(',');
          for (int i = 0; i < gv.HeaderRow.Cells.Count; i++)
          {
            gv.HeaderRow.Cells[i].CssClass = "";
            if (EnableSorting)
            {
              bool indexMatched = disableIndexes.All(s => !s.Trim().Equals(i.ToString(CultureInfo.InvariantCulture)));
              if (!indexMatched)
              {
                gv.HeaderRow.Cells[i].CssClass = "nosort";
              }
            }
            else
            {
              gv.HeaderRow.Cells[i].CssClass = "nosort";
            }
          }
        }
      }
    }

    public void BindData()
    {
      if (this.DataSource != null)
      {
        gv.DataSource = this.DataSource;
        gv.DataBind();
        BindSettings();
      }
    }

    public void ResetSettings()
    {
      this.GridViewHeight = 0;
      this.EnableSearch = true;
      this.EnableSorting = true;
      this.DisableSortIndexes = "";
      this.AverageColIndexes = "";
      this.SumColIndexes = "";
      RegisterTinyTbl(true);
    }

    public void BindSettings()
    {
      RegisterTinyTbl(true);
    }

  }
}

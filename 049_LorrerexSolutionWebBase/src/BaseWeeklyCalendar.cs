/*
 * Renders a one-week, per-employee plan grid whose data, labels, code filter and colour legend
 * come from a module-specific class reached by reflection. The class lives in the assembly named
 * by the credential's module, at `<assembly>.WeeklyCalendar.WeeklyCalendar`. Every request
 * rebuilds the legend. Only the first request fills the week and code lists, and any later query
 * or selection change goes through BindData. BindData rebuilds the date columns, loads public
 * holidays for the week and asks the module for rows. It turns those rows into one grid row per
 * employee plus a totals row, then decorates each day cell with classes, tooltips, labels and
 * hidden values.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Microsoft.CSharp.RuntimeBinder;
using Lorrerex.Solution.Shared.Core.Entities;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Web.Base.Controls;
using Lorrerex.Web.Controls;

namespace Lorrerex.Solution.Web.Base
{
  /// <summary>
  /// Page base class that module weekly-calendar pages inherit; its protected control fields are
  /// matched to the page markup by name.
  /// </summary>
  public class BaseWeeklyCalendar : BasePage
  {
    /// <summary>
    /// Suffix appended to the module assembly name to form the full type name that every reflected
    /// call targets.
    /// </summary>
    private static string ModuleWeekly = ".WeeklyCalendar.WeeklyCalendar";
    public static string SuccessfullySubmit = "Record has been submitted.";

    /// <summary>
    /// Trimmed `mode` request key; it is passed to the module for header, code filter text, legend
    /// and data so one module class can serve several calendar variants.
    /// </summary>
    public string Mode
    {
      get
      {
        return this.RequestKeys["mode"].Trim();
      }
    }

    /// <summary>
    /// Assembly name of the current credential's module, used both as the assembly to load and as
    /// the namespace prefix of the reflected type.
    /// </summary>
    internal string AssemblyName
    {
      get
      {
        return new ModuleEntity() { Value = this.Credential.Module }.WebName;
      }
    }

    /// <summary>
    /// Module-supplied page title for the current mode, falling back to "Weekly Calendar" when the
    /// reflected call returns null or an empty string.
    /// </summary>
    public string HeaderText
    {
      get
      {
        string text = "";
        object inst = this.InvokeMethod(new object[1]
        {
          this.Mode
        }, BaseWeeklyCalendar.ModuleWeekly, "HeaderText");

        if (inst != null)
        {
          text = inst.ToString();
        }

        if (string.IsNullOrEmpty(text))
        {
          text = "Weekly Calendar";
        }

        return text;
      }
    }

    /// <summary>
    /// Caption for the code filter row, falling back to "Code" when the module supplies nothing.
    /// </summary>
    public string CodeFilterText
    {
      get
      {
        string text = "";
        object inst = this.InvokeMethod(new object[1]
        {
          this.Mode
        }, BaseWeeklyCalendar.ModuleWeekly, "CodeFilterText");

        if (inst != null)
        {
          text = inst.ToString();
        }

        if (string.IsNullOrEmpty(text))
        {
          text = "Code";
        }

        return text;
      }
    }

    /// <summary>
    /// Extra markup from the module's GetlitLabel method, called with the credential rather than
    /// the mode; an empty string when the call returns null.
    /// </summary>
    public string GetModuleLitLabel
    {
      get
      {
        string text = "";
        object inst = this.InvokeMethod(new object[1]
        {
          this.Credential
        }, BaseWeeklyCalendar.ModuleWeekly, "GetlitLabel");

        if (inst != null)
        {
          text = inst.ToString();
        }

        return text;
      }
    }

    /// <summary>
    /// Trimmed `flow` request key, or the credential's module name in lower case when that key is
    /// empty.
    /// </summary>
    public string FlowType
    {
      get
      {
        string text = this.RequestKeys["flow"].Trim();

        if (string.IsNullOrEmpty(text))
        {
          text = this.Credential.Module.ToLower();
        }

        return text;
      }
    }


    protected HtmlContainerControl trCode;
    protected Label lblCode;
    protected DropDownList ddlCode;
    protected Label lblWeekly;
    protected DropDownList ddlMonth;
    protected Button btnQuery;
    protected HtmlGenericControl dvColorLegend;
    protected BaseCustomGridView gvPlan;
    protected HtmlContainerControl tdPh;
    protected Label lblPublicHolidays;
    protected HtmlGenericControl dvPhInfo;
    protected DataList dlPublicHolidays;
    protected HtmlGenericControl dvLiteral;

    protected void Page_Init(object sender, EventArgs e)
    {
    }

    /// <summary>
    /// Hides the master page's site map bar and records the page title as the current location on
    /// both the credential and the sign-in token.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
      ((BaseSiteMapBar)this.Master.FindControl("smb")).Visible = false;

      this.Credential.Location = this.HeaderText;
      this.SignInToken.Location = this.HeaderText;

      // Runs on postbacks too, because the legend is written into InnerHtml and is built again on
      // every request.
      this.RegisterDynamicHtml();

      // The lists are filled only on the first request so that postbacks keep the user's selected
      // week and code; later rebinding comes from the event handlers.
      if (!this.IsPostBack)
      {
        this.InitControls();
        this.BindData();
      }

      // Set on every request, after any binding has run.
      this.dvLiteral.InnerHtml = this.GetModuleLitLabel;
    }

    protected void btnQuery_Click(object sender, EventArgs e)
    {
      this.BindData();
    }

    protected void ddlMonth_SelectedIndexChanged(object sender, EventArgs e)
    {
      this.BindData();
    }

    protected void ddlCode_SelectedIndexChanged(object sender, EventArgs e)
    {
      this.BindData();
    }

    protected void btnFilterQuery_Click(object sender, EventArgs e)
    {
      this.BindData();
    }

    /// <summary>
    /// Builds the legend as a one-row HTML table: one swatch cell and one caption cell per module
    /// entry, where the key is the CSS class and the value is the caption. Two fixed entries,
    /// "Unavailable" and "Public Holidays", always follow.
    /// </summary>
    private void RegisterDynamicHtml()
    {
      var builder = new System.Text.StringBuilder();
      Dictionary<string, string> dictionary = this.GetColorLegend();
      builder.Append("<table style='background-color: white;'> \n ");
      builder.Append("    <tr> \n ");

      // A null legend from the module still yields the two fixed entries.
      if (dictionary != null)
      {
        foreach (var pair in dictionary)
        {
          string cssClass = pair.Key.Trim();
          string description = pair.Value.Trim();
          builder.Append("        <td style='width: 20px; height: 20px; display: block;' class='" + cssClass + "'></td> \n ");
          builder.Append("        <td>" + description + "</td> \n ");
        }
      }

      builder.Append("        <td style='width: 20px; height: 20px; display: block;' class='invaliddates'></td> \n ");
      builder.Append("        <td>Unavailable</td> \n ");
      builder.Append("        <td style='width: 20px; height: 20px; display: block;' class='publicholidays'></td> \n ");
      builder.Append("        <td>Public Holidays</td> \n ");
      builder.Append("    </tr> \n ");
      builder.Append("</table> \n ");
      this.dvColorLegend.InnerHtml = builder.ToString();
    }

    private void InitControls()
    {
      this.FillDdlMonth();
      this.FillDdlCode();
    }

    /// <summary>
    /// Lists every Monday-to-Sunday week of the current year, with item text "n - yyyy/MM/dd -
    /// yyyy/MM/dd". Because no value is given, the item value equals that text, which BindData
    /// later splits on '-'.
    /// </summary>
    private void FillDdlMonth()
    {
      int year = DateTime.Now.Year;
      var dateTime = new DateTime(year, 1, 1);
      // Last day of the current year; a week is listed as long as its Monday falls on or before
      // this day, so the last week can run into the next year.
      var dateTime2 = dateTime.AddYears(1).AddDays(-1);
      var dateTime3 = dateTime;
      // Steps back to the Monday on or before January 1. For example, if January 1 is a Wednesday,
      // the first week starts two days earlier.
      while (dateTime3.DayOfWeek != DayOfWeek.Monday)
      {
        dateTime3 = dateTime3.AddDays(-1);
      }

      int i = 1;

      ddlMonth.Items.Clear();
      while (dateTime3 <= dateTime2)
      {
        var item = new ListItem(string.Concat(new string[]
                {
                    i.ToString() + " - " + dateTime3.ToString("yyyy/MM/dd") + " - " + dateTime3.AddDays(6.0).ToString("yyyy/MM/dd")
                }));
        // Preselects the week that contains today's date.
        if (dateTime3 <= DateTime.Now.Date && dateTime3.AddDays(6.0) >= DateTime.Now.Date)
        {
          item.Selected = true;
        }

        ddlMonth.Items.Add(item);
        dateTime3 = dateTime3.AddDays(7.0);
        i++;
      }
    }

    /// <summary>
    /// Shows the code filter row only when the module's GetCodes returns a non-empty dictionary.
    /// Keys become item values and values become item text.
    /// </summary>
    private void FillDdlCode()
    {
      this.trCode.Visible = false;
      this.ddlCode.Items.Clear();
      this.lblCode.Text = CodeFilterText;
      object obj = this.InvokeMethod(null, BaseWeeklyCalendar.ModuleWeekly, "GetCodes");

      if (obj != null)
      {
        try
        {
          // If the returned object is not a string dictionary, the cast throws, the exception is
          // swallowed and the row stays hidden with an empty list.
          Dictionary<string, string> dictionary = (Dictionary<string, string>) obj;

          if (dictionary != null && dictionary.Count > 0)
          {
            this.trCode.Visible = true;

            foreach (var pair in dictionary)
            {
              this.ddlCode.Items.Add(new ListItem(pair.Value, pair.Key));
            }
          }
        }
        catch
        {
          // ignored
        }
      }
    }

    /// <summary>
    /// Calls the named method on the module's weekly calendar type through the shared reflection
    /// helper; the assembly name serves as both the assembly and the namespace prefix.
    /// </summary>
    private object InvokeMethod(object[] objParam, string callFullName, string methodName)
    {
      return Lorrerex.Misc.Utils.ReflectionUtilSingleton.Instance.InvokeMethod(this.AssemblyName, this.AssemblyName + callFullName, methodName, objParam);
    }

    /// <summary>
    /// Module-supplied mapping of CSS class to legend caption for the current mode, or null when
    /// the module returns nothing.
    /// </summary>
    private Dictionary<string, string> GetColorLegend()
    {
      object[] objParam = new object[1]
      {
        this.Mode
      };
      object obj = this.InvokeMethod(objParam, BaseWeeklyCalendar.ModuleWeekly, "GetColorLegend");

      if (obj != null)
      {
        return (Dictionary<string, string>) obj;
      }

      return null;
    }

    /// <summary>
    /// Public holiday rows that fall within the inclusive date range, ordered by name; BindData
    /// later reads their DATE and DESC columns.
    /// </summary>
    private DataTable GetPublicHolidays(DateTime startDate, DateTime endDate)
    {
      var phHandler = new PhHandler(this.Credential);
      var phParam = new PhParam();
      phParam.Query.GreaterEqualDate = new DateTime?(startDate);
      phParam.Query.LesserEqualDate = new DateTime?(endDate);
      phParam.OrderBy = PhParam.OrderBys.ASC_NAME;
      DataTable dataTable = phHandler.Get(phParam);
      return dataTable;
    }

    /// <summary>
    /// Draws text onto a transparent bitmap just large enough to hold it, in bold 12-pixel Segoe
    /// UI, black unless a colour is given.
    /// </summary>
    private System.Drawing.Bitmap CreateBitmapImage(string text, Color? fontColor = null)
    {
      var bitmap = new System.Drawing.Bitmap(1, 1);
      int width = 0;
      int height = 0;
      Color color = Color.FromArgb(0, 0, 0);

      if (fontColor.HasValue)
      {
        color = fontColor.Value;
      }

      var font = new System.Drawing.Font("Segoe UI", 12f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
      System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(bitmap);
      // A 1×1 bitmap is used only to get a Graphics object for measuring; the measured width and
      // height are truncated to whole pixels.
      width = (int) graphics.MeasureString(text, font).Width;
      height = (int) graphics.MeasureString(text, font).Height;
      // The real canvas is made at the measured size, and a new Graphics is taken from it for
      // drawing.
      bitmap = new System.Drawing.Bitmap(bitmap, new System.Drawing.Size(width, height));
      graphics = System.Drawing.Graphics.FromImage(bitmap);
      graphics.Clear(System.Drawing.Color.Transparent);
      graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
      graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
      graphics.DrawString(text, font, new System.Drawing.SolidBrush(color), 0f, 0f);
      graphics.Flush();
      return bitmap;
    }

    /// <summary>
    /// Rebuilds the grid's columns in a fixed order: Emp No, Emp Name, one column per day from
    /// start to end inclusive, then Total. BindData depends on this order when it addresses day
    /// cells by index from 2.
    /// </summary>
    private void InitGridView(DateTime startDate, DateTime endDate)
    {
      this.gvPlan.Columns.Clear();

      var empNoField = new TemplateField();
      empNoField.HeaderText = "Emp No";
      empNoField.ItemTemplate = new GridViewTemplate.GvItemTemplate("EMP_NO", false);
      empNoField.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
      empNoField.ItemStyle.CssClass = "no-wrap-lbl";
      this.gvPlan.Columns.Add(empNoField);
      var empNameField = new TemplateField();
      empNameField.HeaderText = "Emp Name";
      empNameField.ItemTemplate = new GridViewTemplate.GvItemTemplate("EMP_NAME", false);
      empNameField.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
      empNameField.ItemStyle.CssClass = "no-wrap-lbl";
      this.gvPlan.Columns.Add(empNameField);
      bool doWhile = true;
      DateTime dateTime = startDate;

      // Each day column's template binds to a field named yyyyMMdd, the same name BindData gives
      // the matching data column and the control ID it looks up in each row.
      while (doWhile)
      {
        if (dateTime <= endDate)
        {
        }
        else
        {
          doWhile = false;
          break;
        }

        string columnName = dateTime.ToString("yyyyMMdd");
        var dateField = new TemplateField();
        string text = "";

        Color? headerColor = null;
        string dayName = dateTime.ToString("ddd").ToUpper();

        // Weekend headers are drawn in red. The test compares the day name abbreviation for the
        // current culture against "SAT" and "SUN".
        if (dayName.Equals("SAT") || dayName.Equals("SUN"))
        {
          headerColor = Color.Red;
        }

        System.Drawing.Bitmap bitmap = this.CreateBitmapImage(dateTime.ToString("dd/MM/yyyy"), headerColor);
        // Rotating 270° makes the date read bottom to top, which keeps the day columns narrow.
        bitmap.RotateFlip(System.Drawing.RotateFlipType.Rotate270FlipNone);
        var memoryStream = new MemoryStream();
        bitmap.Save(memoryStream, System.Drawing.Imaging.ImageFormat.Png);
        text = Convert.ToBase64String(memoryStream.ToArray());
        // The header is an inline PNG data URI, so no image file or handler is needed.
        dateField.HeaderText = "<img alt='' src='data:image/png;base64," + text + "' />";
        dateField.ItemTemplate = new GridViewTemplate.GvItemTemplate(columnName, true);
        dateField.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
        dateField.ItemStyle.CssClass = "date-cols";
        this.gvPlan.Columns.Add(dateField);
        dateTime = dateTime.AddDays(1.0);
      }

      var totalField = new TemplateField();
      totalField.HeaderText = "Total";
      totalField.ItemTemplate = new GridViewTemplate.GvItemTemplate("TOTAL", false);
      totalField.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
      totalField.ItemStyle.CssClass = "no-wrap-lbl total-txt-to-lbl";
      totalField.ItemStyle.Width = 37;
      this.gvPlan.Columns.Add(totalField);
    }

    /// <summary>
    /// Rebuilds and fills the grid for the selected week and code. It also refreshes the public
    /// holiday list, which it shows only when the week contains holidays.
    /// </summary>
    private void BindData()
    {
      if (string.IsNullOrEmpty(this.ddlMonth.SelectedValue.Trim()))
      {
        this.gvPlan.Visible = false;
      }
      else
      {
        // The item text "n - start - end" splits into exactly three parts, and the surrounding
        // spaces are accepted by DateTime.Parse. Any other shape leaves the page as it was.
        string[] array = this.ddlMonth.SelectedValue.Split('-');

        if (array.Length != 3)
        {
          return;
        }

        var startDate = DateTime.Parse(array[1]);
        var endDate = DateTime.Parse(array[2]);
        this.gvPlan.Visible = true;
        this.InitGridView(startDate, endDate);
        this.gvPlan.DataSource = null;
        this.gvPlan.DataBind();
        // Binding once with no data applies the new columns. The grid is hidden until the real
        // data is ready.
        this.gvPlan.Visible = false;
        DataTable dataTable = this.GetPublicHolidays(startDate, endDate);
        this.dlPublicHolidays.DataSource = dataTable;
        this.dlPublicHolidays.DataBind();

        if (dataTable != null && dataTable.Rows.Count > 0)
        {
          this.tdPh.Visible = true;
        }
        else
        {
          this.tdPh.Visible = false;
        }

        // The module receives the credential, the week, the selected code, the holiday table and
        // the mode, and returns rows keyed by EMP_NO and DATE.
        var weeklyCalendarItem = new WeeklyCalendarItem();
        weeklyCalendarItem.Credential = this.Credential;
        weeklyCalendarItem.StartDate = new DateTime?(startDate);
        weeklyCalendarItem.EndDate = new DateTime?(endDate);
        weeklyCalendarItem.Code = this.ddlCode.SelectedValue.Trim();
        weeklyCalendarItem.Ph = dataTable;
        weeklyCalendarItem.Mode = this.Mode;
        object[] objParam = new object[1]
        {
          weeklyCalendarItem
        };
        object obj = this.InvokeMethod(objParam, BaseWeeklyCalendar.ModuleWeekly, "GetDatasource");
        DataTable source = null;
        bool flag = false;

        if (obj != null)
        {
          source = (DataTable) obj;
          flag = this.IsCorrectDatasource(source);
        }

        this.gvPlan.Visible = true;
        DataTable dtGV = null;

        // If the module returns no table, dtGV stays null and the grid binds with no rows.
        if (source != null)
        {
          var dataView = new DataView(source);
          dataView.Sort = "EMP_NAME";
          // One row per distinct employee, ordered by name; the copy is what gets the day and
          // TOTAL columns added.
          DataTable distinctTable = dataView.ToTable(true, "EMP_NO", "EMP_NAME");
          dtGV = distinctTable.Copy();
        }

        if (dtGV != null)
        {
          bool doWhile = true;
          DateTime dateTime = startDate;

          while (doWhile)
          {
            if (dateTime <= endDate)
            {
            }
            else
            {
              doWhile = false;
              break;
            }

            string columnName = dateTime.ToString("yyyyMMdd");
            var dataColumn = new DataColumn();
            dataColumn.ColumnName = columnName;
            dataColumn.DataType = typeof(double);
            dtGV.Columns.Add(dataColumn);
            dateTime = dateTime.AddDays(1.0);
          }

          var totalColumn = new DataColumn();
          totalColumn.ColumnName = "TOTAL";
          totalColumn.DataType = typeof(double);
          dtGV.Columns.Add(totalColumn);
          // Footer row whose EMP_NAME "Total" is how the decoration loop recognizes it later.
          DataRow totalRow = dtGV.NewRow();
          totalRow["EMP_NO"] = "[TOTAL]";
          totalRow["EMP_NAME"] = "Total";

          // For each day, sums VALUE over all employees. Blank or unparsable values count as 0,
          // and days with no source rows are left empty. For example, values "2", "", "x" and
          // "1.5" give 3.5.
          for (DateTime date = startDate; date <= endDate; date = date.AddDays(1.0))
          {
            var dayRows = source.Select("[DATE] = '" + date.ToString("yyyy-MM-dd") + "'");
            string columnName = date.ToString("yyyyMMdd");

            if (dayRows.Any<DataRow>())
            {
              float sum = 0;

              foreach (DataRow row in dayRows)
              {
                string valueText = row["VALUE"].ToString().Trim();
                float parsed = 0;

                try
                {
                  if (!string.IsNullOrEmpty(valueText))
                  {
                    parsed = float.Parse(valueText);
                  }
                }
                catch
                {
                  parsed = 0;
                }

                sum += parsed;
              }

              // The string is converted to double by the column; the TOTAL cell of this row is
              // never set here.
              totalRow[columnName] = sum.ToString();
            }
          }

          dtGV.Rows.Add(totalRow);
        }

        this.gvPlan.DataSource = dtGV;
        this.gvPlan.DataBind();
        int rowIndex;
        rowIndex = 1;

        // Decorates each bound row. Rows get sequential IDs trGvr1, trGvr2 and so on, and day
        // cells are walked in step with the dates starting at index 2, after Emp No and Emp Name.
        foreach (GridViewRow gridViewRow in this.gvPlan.Rows)
        {
          bool doWhile = true;
          DateTime dateTime = startDate;
          var lblEmpNo = (Label) gridViewRow.FindControl("EMP_NO");
          var lblEmpName = (Label) gridViewRow.FindControl("EMP_NAME");
          var lblTotal = (Label) gridViewRow.FindControl("TOTAL");
          gridViewRow.Attributes.Add("id", "trGvr" + rowIndex);
          rowIndex++;
          bool isTotalRow = false;

          // The footer is recognized by its name label. Its employee number is hidden, and it gets
          // header-style classes and no per-employee cell data.
          if (lblEmpName.Text.Trim().ToUpper().Equals("TOTAL"))
          {
            lblEmpNo.Visible = false;
            isTotalRow = true;
          }

          if (isTotalRow)
          {
            gridViewRow.CssClass = "grid-view-default-header total";
          }

          int cellIndex = 2;
          // Stays null until the employee has at least one matching source row, so employees with
          // no data show no total.
          float? total = null;

          while (doWhile)
          {
            if (dateTime <= endDate)
            {
            }
            else
            {
              doWhile = false;
              break;
            }

            string columnName = dateTime.ToString("yyyyMMdd");
            var lblDate = (Label) gridViewRow.FindControl(columnName);
            var hiddenField = (HiddenField) gridViewRow.FindControl("hid" + columnName);
            bool isPh = false;
            string phDesc = "";

            if (dataTable != null && dataTable.Rows.Count > 0)
            {
              DataRow[] phRows = dataTable.Select("DATE = '" + dateTime.ToString("yyyy-MM-dd") + "'");

              if (phRows.Any<DataRow>())
              {
                isPh = true;
                phDesc = phRows[0]["DESC"].ToString().Trim();
              }
            }

            // Only the first source row for this employee and day is used. Single quotes in the
            // employee number are doubled so the filter expression stays valid.
            if (!isTotalRow && !string.IsNullOrEmpty(lblEmpNo.Text.Trim()))
            {
              DataRow[] empRows = source.Select(string.Concat(new string[]
                  {
                    "EMP_NO = '",
                    lblEmpNo.Text.Trim().Replace("'", "''"),
                    "' AND [DATE] = '",
                    dateTime.ToString("yyyy-MM-dd"),
                    "'"
                  }));

              float amount = 0;
              string tooltip = "";

              if (empRows.Any<DataRow>())
              {
                string valueText = empRows[0]["VALUE"].ToString().Trim();

                // Blank values leave the total untouched. Unparsable values are skipped after the
                // total has already been set to 0.
                if (!string.IsNullOrEmpty(valueText))
                {
                  if (!total.HasValue)
                  {
                    total = new float?(0);
                  }

                  try
                  {
                    total = new float?(total.GetValueOrDefault() + float.Parse(valueText));
                  }
                  catch
                  {
                  }
                }

                // A cell counts as not selectable only for "FALSE" or "0" (case-insensitive).
                // Removing its date-cols class is what marks it.
                string selectable = empRows[0]["IS_SELECTABLE"].ToString().Trim().ToUpper();
                bool isSelectable = true;

                if (!string.IsNullOrEmpty(selectable))
                {
                  isSelectable = (!selectable.Equals("FALSE") && !selectable.Equals("0"));
                }

                if (!isSelectable)
                {
                  gridViewRow.Cells[cellIndex].CssClass = gridViewRow.Cells[cellIndex].CssClass.Replace("date-cols", "");
                }

                // Module-supplied text and label class; the class is appended only if the label's
                // class string does not already contain it.
                if (lblDate != null)
                {
                  lblDate.Text = empRows[0]["TEXT"].ToString().Trim();
                  string lblClass = empRows[0]["LBL_CLASS"].ToString().Trim();

                  if (!lblDate.CssClass.Contains(lblClass))
                  {
                    lblDate.CssClass = lblDate.CssClass + " " + lblClass;
                  }
                }

                if (hiddenField != null)
                {
                  hiddenField.Value = empRows[0]["HIDDEN_VALUE"].ToString().Trim();
                }

                // REMARK becomes the cell tooltip, and TD_CLASS is appended unless the cell's
                // class string already contains it.
                string remark = empRows[0]["REMARK"].ToString().Trim();
                string tdClass = empRows[0]["TD_CLASS"].ToString().Trim();
                gridViewRow.Cells[cellIndex].Attributes.Add("title", remark);

                if (!gridViewRow.Cells[cellIndex].CssClass.Contains(tdClass))
                {
                  gridViewRow.Cells[cellIndex].CssClass = gridViewRow.Cells[cellIndex].CssClass + " " + tdClass;
                }

                // amount is always 0 here, so this step only turns a null total into 0 once a
                // matching row exists.
                if (!total.HasValue)
                {
                  total = new float?(amount);
                }
                else
                {
                  total = new float?(total.GetValueOrDefault() + amount);
                }
              }

              // On a holiday the tooltip becomes "PH : description". Because it is written after
              // the remark, it takes the remark's place.
              if (isPh)
              {
                tooltip = "PH : " + phDesc + " \n" + tooltip;
              }

              if (!string.IsNullOrEmpty(tooltip))
              {
                gridViewRow.Cells[cellIndex].Attributes.Add("title", tooltip);
              }
            }

            // Holiday marking applies to every employee row on that day, with date-cols added
            // first if the cell had no class.
            if (isPh && !isTotalRow)
            {
              if (string.IsNullOrEmpty(gridViewRow.Cells[cellIndex].CssClass))
              {
                gridViewRow.Cells[cellIndex].CssClass = "date-cols publicholidays";
              }
              else
              {
                gridViewRow.Cells[cellIndex].CssClass = gridViewRow.Cells[cellIndex].CssClass + " publicholidays";
              }
            }

            string dayName = dateTime.ToString("ddd").ToUpper();
            bool isWeekend = false;

            if (dayName.Equals("SAT") || dayName.Equals("SUN"))
            {
              isWeekend = true;
            }

            // Weekend styling is skipped on holidays, so a holiday that falls on a weekend shows
            // only the holiday class.
            if (isWeekend && !isTotalRow && !isPh)
            {
              if (string.IsNullOrEmpty(gridViewRow.Cells[cellIndex].CssClass))
              {
                gridViewRow.Cells[cellIndex].CssClass = "date-cols weekends";
              }
              else
              {
                gridViewRow.Cells[cellIndex].CssClass = gridViewRow.Cells[cellIndex].CssClass + " weekends";
              }
            }

            // Every day label is marked read-only and styled as text shown as a label. The footer
            // swaps that class for its total variant, and the label's alt carries the hidden
            // field's client ID.
            if (lblDate != null)
            {
              lblDate.CssClass = lblDate.CssClass + " txt-to-lbl";
              lblDate.Attributes.Add("readonly", "true");

              if (isTotalRow)
              {
                if (lblDate.CssClass.Contains("txt-to-lbl"))
                {
                  lblDate.CssClass = lblDate.CssClass.Replace("txt-to-lbl", "total-txt-to-lbl");
                }
                else
                {
                  lblDate.CssClass = lblDate.CssClass + " total-txt-to-lbl";
                }
              }

              if (hiddenField != null)
              {
                lblDate.Attributes.Add("alt", hiddenField.ClientID);
              }

              // On holidays "PH" replaces any module text in the label.
              if (isPh)
              {
                lblDate.Text = "PH";
              }
            }

            // Cells without a module hidden value get "employee number^yyyy-MM-dd", so each cell
            // still identifies its employee and day.
            if (hiddenField != null)
            {
              if (string.IsNullOrEmpty(hiddenField.Value))
              {
                hiddenField.Value = lblEmpNo.Text.Trim() + "^" + dateTime.ToString("yyyy-MM-dd");
              }
            }

            cellIndex++;
            dateTime = dateTime.AddDays(1.0);
          }

          if (total.HasValue)
          {
            lblTotal.Text = total.ToString();
          }
        }
      }
    }

    /// <summary>
    /// True when the table has every column, by upper-cased name, of the template from
    /// WeeklyCalendarItem.CreateDatasource. A null table also returns true.
    /// </summary>
    private bool IsCorrectDatasource(DataTable dt)
    {
      bool flag = true;
      var weeklyCalendarItem = new WeeklyCalendarItem();
      DataTable dataTable = weeklyCalendarItem.CreateDatasource();

      if (dt != null)
      {
        for (int i = 0; i < dataTable.Columns.Count; i++)
        {
          string text = dataTable.Columns[i].ColumnName.Trim().ToUpper();

          if (!dt.Columns.Contains(text))
          {
            flag = false;
            break;
          }
        }
      }

      return flag;
    }
  }
}

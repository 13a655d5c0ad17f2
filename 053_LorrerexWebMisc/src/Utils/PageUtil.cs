/*
 * Web form helpers for marking inputs, setting client focus, filling DropDownList items from data
 * and selecting them, and streaming a DataGrid or GridView to the browser as an HTML document that
 * Excel opens. The export methods write directly into the current HTTP response and then end it,
 * so they must be the last thing a request does.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Drawing;
using System.Data;
using Lorrerex.Misc;

namespace Lorrerex.Web.Misc.Utils
{
    public class PageUtil
    {
        /// <summary>
        /// Chooses the leading item that FillDdl adds: none, an All item with an empty value, or a
        /// blank item.
        /// </summary>
        public enum AllorBlank { Nothing, All, Blank } 

        public PageUtil()
        {
            // White is the default; IndicateMandatory changes it to Lavender.
            this.BackColor = System.Drawing.Color.White;
        }
        public System.Drawing.Color BackColor
        {
            get;
            set;
        }

        #region Page相关
        /// <summary>
        /// 表明INPUT控件中的数据为必需输入数据
        /// </summary>
        /// <param name="c">要检查的控件</param>
        public static void IndicateMandatory(PageUtil c)
        {
            c.BackColor = Color.Lavender;
        }
        /// <summary>
        /// 页面光标焦点
        /// </summary>
        /// <param name="webPage">调用该方法的当前页面对象。</param>
        /// <param name="focusControl">要获得焦点的控件对象。</param>
        public static void SetFocus(Page webPage, Control focusControl)
        {
            StringBuilder sb = new StringBuilder();

            string elementID = focusControl.ClientID;

            // The element is looked up by ClientID, which is the ID the control renders in HTML,
            // not its server ID.
            sb.Append(string.Format("<script language='javascript'>\r\n                          document.getElementById('{0}').focus();\r\n                        </script>",
                elementID));

            // Registration is keyed by the PageUtil type and SetFocus, so later calls in the same
            // request are ignored and the first control keeps the focus.
            webPage.ClientScript.RegisterStartupScript(typeof(PageUtil), "SetFocus", sb.ToString());
        }
        #endregion


        /// <summary>
        /// 根据文本内容获取Ddl选中
        /// </summary>
        /// <param name="ddl"></param>
        /// <param name="value"></param>
        public static void SetDdlSelected(DropDownList ddl, string value)
        {
            // Any previous selection is cleared first, so a value with no match leaves nothing
            // selected.
            ddl.ClearSelection();
            // Matches on the item Value after trimming the argument. A null value throws here.
            ListItem li = ddl.Items.FindByValue(value.Trim());
            if (li != null)
                li.Selected = true;
        }

        /// <summary>
        /// 根据DataTable绑定DropDownList
        /// </summary>
        public static void FillDdl(DataTable dt, DropDownList ddlParam, string colValue, string colText1, AllorBlank allorBlank = AllorBlank.Nothing, string colText2 = null, bool bDescWithCode = false)
        {
            // A null table leaves the existing items in place; otherwise the items are replaced.
            if (dt == null) return;
            ddlParam.Items.Clear();
            switch (allorBlank)
            {
                case AllorBlank.All: ddlParam.Items.Add(new ListItem("All", "")); break;
                case AllorBlank.Blank: ddlParam.Items.Add(new ListItem("")); break;
            }

            // Item text is colText1, followed by colText2 and the bracketed value when requested.
            // For example, Apple, Red and A1 give the text Apple Red [A1] with the value A1.
            ddlParam.Items.AddRange(dt.AsEnumerable().ToList().Select(m =>
            {
                var text = m[colText1].ToTrim();
                if (!string.IsNullOrEmpty(colText2))
                    text += " " + m[colText2].ToTrim();
                if (bDescWithCode)
                    text += " [" + m[colValue].ToTrim() + "]";
                return new ListItem(text, m[colValue].ToTrim());
            }).ToArray());
        }

        /// <summary>
        /// 输出DataGrid的内容到Excel文档
        /// </summary>
        /// <param name="strFileName">文件名</param>
        /// <param name="dg">DataGrid</param>
        /// <returns></returns>
        public static void ExportDataGridToExcel(string strFileName, DataGrid dg, string companyName = "", string title = "")
        {
            string style = @"<style type='text/css'> tr { border: 1px solid black; } th { background-color:#BDBDBD; style=\""font-weight:bold;\"" } </style>";
            // The mso-number-format value @ tells Excel to treat the cells as text.
            style += "<style> td {mso-style-parent:style0;mso-number-format:\"\\@\"; font-size:10pt; } </style>";
            if (!string.IsNullOrEmpty(companyName))
            {
                // The optional company name and title are written as bold lines above the table.
                style += "<div style=\"font-family: Calibri; font-size:12pt; font-weight:bold;\">" + companyName + @"</div>";
            }
            if (!string.IsNullOrEmpty(title))
            {
                style += "<div style=\"font-family: 'Calibri'; font-size:12pt; font-weight:bold;\">" + title + @"</div> <br />";
            }


            //设置编码和附件格式 
            System.Web.HttpContext.Current.Response.ClearContent();
            System.Web.HttpContext.Current.Response.AddHeader("content-disposition",
                "attachment; filename=" + strFileName);
            System.Web.HttpContext.Current.Response.ContentType = "application/excel";

            System.IO.StringWriter tw = new System.IO.StringWriter();
            HtmlTextWriter hw = new HtmlTextWriter(tw);
            // The grid is rendered to a string first so that the style block can be written before
            // it.
            dg.RenderControl(hw);

            System.Web.HttpContext.Current.Response.ContentEncoding = System.Text.Encoding.Unicode;
            // The UTF-16 byte order mark lets Excel detect the encoding of the text that follows.
            System.Web.HttpContext.Current.Response.BinaryWrite(System.Text.Encoding.Unicode.GetPreamble());

            // The leading non-breaking space is added only to cells rendered as plain td or th
            // tags without attributes.
            System.Web.HttpContext.Current.Response.Write(style + tw.ToString().Replace("<td>", "<td>&nbsp;").Replace("<th>", "<th>&nbsp;"));

            // Response.End aborts the rest of the request, so no code after this call runs.
            System.Web.HttpContext.Current.Response.End();
        }

        /// <summary>
        /// 输出Gridview的内容到Excel文档
        /// </summary>
        /// <param name="strFileName">文件名</param>
        /// <param name="gv">Gridview</param>
        /// <returns></returns>
        public static void ExportGridViewToExcel(string strFileName, GridView gv, List<int> hideIndexes = null, List<int> showIndexes = null, string companyName = "", string title = "")
        {
            // This is the same grid object, so the visibility changes and checkbox replacements
            // remain on the caller's grid after the export.
            GridView dg = gv;

            // Hiding runs before showing, so an index in both lists ends up visible. Indexes past
            // the last column are skipped.
            if (hideIndexes != null && hideIndexes.Count > 0)
            {
                foreach (int index in hideIndexes)
                {
                    if (dg.Columns.Count - 1 < index) continue;
                    dg.Columns[index].Visible = false;
                }
            }
            if (showIndexes != null && showIndexes.Count > 0)
            {
                foreach (int index in showIndexes)
                {
                    if (dg.Columns.Count - 1 < index) continue;
                    dg.Columns[index].Visible = true;
                }
            }

            foreach (GridViewRow row in dg.Rows)
            {
                for (int index = 0; index < row.Cells.Count; index++)
                {
                    if (row.Cells[index].Visible)
                    {
                        if (row.Cells[index].Controls.Count > 0)
                        {
                            for (int vIndex = 0; vIndex < row.Cells[index].Controls.Count; vIndex++)
                            {
                                // Matched by a type name containing CheckBox. Each match is
                                // hidden, and the cell text becomes Yes or No from its checked
                                // state.
                                if (row.Cells[index].Controls[vIndex].GetType().FullName.Contains("CheckBox"))
                                {
                                    CheckBox chkbox = (CheckBox)row.Cells[index].Controls[vIndex];
                                    bool vChecked = chkbox.Checked;
                                    chkbox.Visible = false;
                                    row.Cells[index].Text = vChecked ? "Yes" : "No";
                                }
                            }
                        }
                    }
                }
            }

            // Unlike the DataGrid export, this one sets no text number format, no encoding and no
            // byte order mark.
            string style = @"<style type='text/css'> tr { border: 1px solid black; } th { background-color:#BDBDBD; }  </style>";
            if (!string.IsNullOrEmpty(companyName))
            {
                style += "<div style=\"font-family: 'Calibri'; font-size:14px;\">" + companyName + @"</div>";
            }
            if (!string.IsNullOrEmpty(title))
            {
                style += "<div style=\"font-family: 'Calibri'; font-size:14px;\">" + title + @"</div> <br />";
            }

            //设置编码和附件格式 
            System.Web.HttpContext.Current.Response.ClearContent();
            System.Web.HttpContext.Current.Response.AddHeader("content-disposition",
                "attachment; filename=" + strFileName);
            System.Web.HttpContext.Current.Response.ContentType = "application/excel";
            System.IO.StringWriter tw = new System.IO.StringWriter();
            HtmlTextWriter hw = new HtmlTextWriter(tw);
            dg.RenderControl(hw);

            System.Web.HttpContext.Current.Response.Write(style + tw.ToString().Replace("<td>", "<td>&nbsp;").Replace("<th>", "<th>&nbsp;"));
            System.Web.HttpContext.Current.Response.End();
        }
    }
}

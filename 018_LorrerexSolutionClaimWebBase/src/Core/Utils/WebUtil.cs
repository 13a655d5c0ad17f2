/*
 * Helpers for Web Forms pages of the Claim site. They stop pages being cached or revisited through
 * Back, clear session keys, select drop-down items by value, read which GridView or ListView rows
 * have their checkbox ticked, format tables and store an uploaded attachment. Each row reader
 * finds a CheckBox by id, in the first cell for GridView, and uses its Checked flag to filter rows
 * before reading an index, label text or data key.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using static Lorrerex.Misc.Extensions;
using Lorrerex.Misc.Utils;
using Lorrerex.Solution.Claim.Core.Tokens;
using Lorrerex.Solution.Claim.Web.Base.Controls;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Web.Controls;

namespace Lorrerex.Solution.Claim.Web.Base.Core.Utils
{
    public class WebUtil
    {
        #region web
        public static void SetNoCache(Page page)
        {
            SetPageNoCache(page);
            DisableBrowserCache();
        }

        public static void SetPageNoCache(Page page)
        {
            // The key "PageNoCache" means repeated calls on one page register the script only
            // once.
            if (!page.ClientScript.IsClientScriptBlockRegistered("PageNoCache"))
            {
                page.ClientScript.RegisterClientScriptBlock(page.GetType(), "PageNoCache", "<script> window.history.forward(1); </script>");
            }
        }

        public static void DisableBrowserCache()
        {
            // Outside a request there is no response to change, so the call does nothing.
            if (HttpContext.Current != null)
            {
                // An expiry already in the past, no-store, no-cache and revalidation by all caches
                // together tell browsers and proxies not to reuse the response.
                HttpContext.Current.Response.Cache.SetExpires(new DateTime(1995, 5, 6, 12, 0, 0, DateTimeKind.Utc));
                HttpContext.Current.Response.Cache.SetNoStore();
                HttpContext.Current.Response.Cache.SetCacheability(HttpCacheability.NoCache);
                HttpContext.Current.Response.Cache.SetRevalidation(HttpCacheRevalidation.AllCaches);
                HttpContext.Current.Response.Cache.AppendCacheExtension("post-check=0,pre-check=0");
            }
        }

        public static void ClearSession(string[] sessions)
        {
            if (sessions.Length == 0) return;
            // Null or empty names, and keys with no stored value, are skipped, so only keys
            // present in the session are removed.
            foreach (var session in sessions.Where(session => !string.IsNullOrEmpty(session)).Where(session => HttpContext.Current.Session[session] != null))
            {
                HttpContext.Current.Session.Remove(session);
            }
        }

        public static void SelectByValue(DropDownList ddl, string value)
        {
            // Clears any earlier selection first, because a DropDownList allows only one selected
            // item. A value that is not in the list falls back to the first item.
            ddl.SelectedIndex = -1;
            var itemSelected = ddl.Items.FindByValue(value);
            if (itemSelected != null) itemSelected.Selected = true;
            else ddl.SelectedIndex = 0;
        }

        public static void SelectByValues(UiMultiSelect ddl, string values)
        {
            ddl.SelectedIndex = -1;
            // Values are split on "," without trimming, so "A, B" looks up "A" and " B". Values
            // with no matching item are ignored, and the rest stay selected.
            var valueArray = values.Split(',');
            foreach (var itemSelected in valueArray.Select(value => ddl.Items.FindByValue(value)).Where(itemSelected => itemSelected != null))
            {
                itemSelected.Selected = true;
            }
        }

        /// <summary>
        /// Returns the index of the first ticked row. With none ticked it returns the row count,
        /// e.g. 5 for five rows, which is one past the last row.
        /// </summary>
        public static int GetSelectedRow(GridView gv, string checkBoxId)
        {
            int row = 0;
            foreach (var cb in from GridViewRow dGridRow in gv.Rows
                               select (CheckBox)dGridRow.Cells[0].FindControl(checkBoxId))
            {
                if (cb.Checked) return row;
                row++;
            }
            return row;
        }

        public static int GetSelectedRow(ListView lv, string checkBoxId)
        {
            int row = 0;
            foreach (var cb in from ListViewItem dLstViewRow in lv.Items
                               select (CheckBox)dLstViewRow.FindControl(checkBoxId))
            {
                if (cb.Checked) return row;
                row++;
            }
            return row;
        }

        /// <summary>
        /// Collects the RowIndex of every ticked row in display order; an empty list means nothing
        /// is ticked.
        /// </summary>
        public static List<int> GetSelectedIndex(GridView gv, string checkBoxId)
        {
            return gv.Rows.Cast<GridViewRow>()
                    .Select(row => new
                    {
                        row,
                        cb = (CheckBox)row.Cells[0].FindControl(checkBoxId)
                    })
                    .Where(e => e.cb.Checked)
                    .Select(e => e.row.RowIndex).ToList();
        }

        public static List<int> GetSelectedIndex(ListView lv, string checkBoxId)
        {
            // DataItemIndex is the position in the bound data, so with paging it differs from the
            // position on the page.
            return lv.Items.Cast<ListViewItem>()
                    .Select(item => new
                    {
                        item,
                        cb = (CheckBox)item.FindControl(checkBoxId)
                    })
                    .Where(e => e.cb.Checked)
                    .Select(e => e.item.DataItemIndex).ToList();
        }

        /// <summary>
        /// The label read always has the id "lblTransNo" and is looked up in cell columnIndex,
        /// while the checkbox still comes from cell 0.
        /// </summary>
        public static List<string> GetSelectedValue(GridView gv, string checkBoxId, int columnIndex)
        {
            return gv.Rows.Cast<GridViewRow>()
                    .Select(row => new
                    {
                        row,
                        cb = (CheckBox)row.Cells[0].FindControl(checkBoxId)
                    })
                    .Where(e => e.cb.Checked)
                    .Select(e => ((Label)e.row.Cells[columnIndex].FindControl("lblTransNo")))
                    .Select(lbl => lbl.Text)
                    .ToList();
        }

        public static List<string> GetSelectedValue(ListView lv, string checkBoxId)
        {
            return lv.Items.Cast<ListViewItem>()
                    .Select(item => new
                    {
                        item,
                        cb = (CheckBox)item.FindControl(checkBoxId)
                    })
                    .Where(e => e.cb.Checked)
                    .Select(e => (Label)e.item.FindControl("lblTransNo"))
                    .Select(lbl => lbl.Text)
                    .ToList();
        }

        /// <summary>
        /// General form of the lookups above, with the label id passed in instead of fixed.
        /// </summary>
        public static List<string> GetSelectedValue(GridView gv, string checkboxId, string labelId, int columnIndex)
        {
            return gv.Rows.Cast<GridViewRow>()
                    .Select(row => new
                    {
                        row,
                        cb = (CheckBox)row.Cells[0].FindControl(checkboxId)
                    })
                    .Where(e => e.cb.Checked)
                    .Select(e => ((Label)e.row.Cells[columnIndex].FindControl(labelId)).Text)
                    .ToList();
        }

        public static List<string> GetSelectedValue(ListView lv, string checkboxId, string labelId)
        {
            return lv.Items.Cast<ListViewItem>()
                    .Select(item => new
                    {
                        item,
                        cb = (CheckBox)item.FindControl(checkboxId)
                    })
                    .Where(e => e.cb.Checked)
                    .Select(e => ((Label)e.item.FindControl(labelId)).Text)
                    .ToList();
        }

        public static List<string> GetGridViewDataKeysValue(GridView gv, string checkBoxId, int columnIndex)
        {
            // Reads key number columnIndex from the row's DataKeys entry, so the grid's
            // DataKeyNames must hold at least columnIndex+1 names.
            return gv.Rows.Cast<GridViewRow>()
                    .Select(row => new
                    {
                        row,
                        cb = (CheckBox)row.Cells[0].FindControl(checkBoxId)
                    })
                    .Where(e => e.cb.Checked)
                    .Select(e => gv.DataKeys[e.row.RowIndex].Values[columnIndex].ToTrim())
                    .ToList();
        }

        public static List<string> GetGridViewDataKeysValue(ListView lv, string checkBoxId, int columnIndex)
        {
            // DataKeys holds the keys of the items shown, so it is indexed by DisplayIndex.
            return lv.Items.Cast<ListViewItem>()
                    .Select(item => new
                    {
                        item,
                        cb = (CheckBox)item.FindControl(checkBoxId)
                    })
                    .Where(e => e.cb.Checked)
                    .Select(e => lv.DataKeys[e.item.DisplayIndex].Values[columnIndex].ToTrim())
                    .ToList();
        }

        public static string GetDdlText(string value, string txt, string layout)
        {
            // Puts the item's value and text into a layout, e.g. layout "#VALUE - #TEXT" with "A1"
            // and "Alpha" gives "A1 - Alpha". A null or empty layout returns the text alone.
            return !string.IsNullOrEmpty(layout) ? layout.Replace("#VALUE", value).Replace("#TEXT", txt) : txt;
        }

        public static void FormatHtmlTable(HtmlTable ht, string id, params object[] attr)
        {
            ht.ID = id;
            ht.Width = "100%";
            ht.Attributes.Add("class", "test1");
            // Only the first extra argument is used, as the style attribute string, and any
            // further ones are ignored.
            if (attr != null && attr.Length > 0) ht.Attributes.Add("style", attr[0].ToString());
        }

        public static void RemoveHtmlTable(BaseTravelPanel ctrl, string id)
        {
            // The pattern test both finds the control and checks its type, so an id that is
            // missing or belongs to another control type leaves the panel unchanged.
            if (ctrl.FindControl(id) is HtmlTable dataTable)
            {
                ctrl.Controls.Remove(dataTable);
            }
        }

        /// <summary>
        /// Stores an uploaded attachment as a zip in the company's upload folder. On success it
        /// returns Status 1 with the zip file name as Message, otherwise Status -1 with a reason.
        /// </summary>
        public static ResultItem SaveFile(FileUpload ful, SignInToken signInToken, ClaimToken claimToken, string empNo, string claimCode)
        {
            ResultItem result = new ResultItem();
            var isUploadSuccessfully = false;

            var wwwPath = WebPathUtil.ServerMapPath(WebPathUtil.CompanyUploadPath(signInToken.Company));
            // The folder is created before the checks, so it exists even when the file is then
            // rejected.
            if (Directory.Exists(wwwPath) == false) Directory.CreateDirectory(wwwPath);

            var fileName = Path.GetFileName(ful.PostedFile.FileName);
            var fileExtension = Path.GetExtension(fileName);
            // ToUpper makes the check ignore case, so ".exe" and ".Dll" are refused too; a file
            // with no extension passes.
            if (!string.IsNullOrEmpty(fileExtension) && (fileExtension.ToUpper() == ".EXE" || fileExtension.ToUpper() == ".DLL"))
            {
                result.Status = -1;
                result.Message = "Invalid file format.";
                return result;
            }

            var fileSize = ful.FileBytes.Length;
            // A file exactly at the limit is refused. With FileSize 1048576 the message reads
            // 1048576 bytes, 1024 KB and 1 MB.
            if (fileSize >= claimToken.FileSize)
            {
                result.Status = -1;
                result.Message = "Please upload file less than " + claimToken.FileSize + " bytes or " + (claimToken.FileSize / 1024.0) + " KB or " + (claimToken.FileSize / 1024.0 / 1024.0) + " MB.";
                return result;
            }

            // The client file name supplies only the extension. The stored name is built from the
            // employee, the claim code and a timestamp down to milliseconds.
            fileName = "CLM_" + empNo + "_" + claimCode + "_" + DateTime.Now.ToString("yyMMddHHmmssfff");
            fileName = StrUtil.RemoveIllegalChars(fileName);
            var zipFileName = fileName + ".zip";
            var outFileName = fileName + fileExtension;
            // The raw file goes to the system temp folder, and only the zip is written under the
            // web upload folder.
            var wwwFile = Path.Combine(Path.GetTempPath(), outFileName);
            var wwwZipFile = Path.Combine(wwwPath, zipFileName);

            try
            {
                ful.SaveAs(wwwFile);
                // Set right after SaveAs, so the temp file is deleted only if it was written.
                isUploadSuccessfully = true;
                AttachUtil.Upload(wwwFile, wwwZipFile, "<ATTACHMENT_ENCRYPTION_KEY>", true);
                result.Status = 1;
                result.Message = zipFileName;
            }
            catch (Exception ex)
            {
                result.Status = -1;
                result.Message = ex.Message;
            }

            if (isUploadSuccessfully)
            {
                try
                {
                    // A failed delete changes the result to -1 even though the zip was already
                    // written.
                    File.Delete(wwwFile);
                }
                catch (Exception ex)
                {
                    result.Status = -1;
                    result.Message = ex.Message;
                }
            }
            return result;
        }
        #endregion
    }
}

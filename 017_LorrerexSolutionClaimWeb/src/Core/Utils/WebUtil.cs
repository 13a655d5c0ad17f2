/*
 * Static helpers for Web Forms pages: cache suppression, session cleanup, drop-down selection,
 * reading checked rows from GridView and ListView, small HtmlTable helpers and attachment upload.
 * SaveFile is the main path. It maps the company upload folder through WebPathUtil, then rejects a
 * file by blocked extension, configured whitelist, size, emptiness or a leading executable
 * signature. It then writes a temporary copy, may recompress a JPEG, passes the temp file and a
 * .zip target to AttachUtil.Upload, and deletes the temp file. No helper keeps state of its own;
 * most work through HttpContext.Current or the control passed in.
 */
namespace Lorrerex.Solution.Claim.Web.Core.Utils {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using Lorrerex.Solution.Claim.Web.Controls;
    using System.Web;
    using Lorrerex.Web.Controls;
    using System.Web.UI.WebControls;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Data;
    using Lorrerex.Misc;
    using Lorrerex.Solution.Shared.Items;
    using Lorrerex.Solution.Shared.Tokens;
    using Lorrerex.Misc.Utils;
    using Lorrerex.Solution.Claim.Core.Tokens;
    using System.IO;
    using Ionic.Zip;
    using System.Drawing;
    using System.Drawing.Imaging;

    /// <summary>
    /// WEB辅助
    /// </summary>
    public static class WebUtil {
        /// <summary>
        /// 设置禁止缓存
        /// </summary>
        public static void SetNoCache(Page page) {
            // Applies both the back-button script and the no-cache response headers.
            SetPageNoCache(page);
            DisableBrowserCache();
        }

        /// <summary>
        /// 设置禁止缓存
        /// </summary>
        public static void SetPageNoCache(Page page) {
            //防止按后退按钮
            if (!page.ClientScript.IsClientScriptBlockRegistered("PageNoCache"))
                page.ClientScript.RegisterClientScriptBlock(page.GetType(), "PageNoCache",
                    "<script> window.history.forward(1); </script>");
        }

        /// <summary>
        /// 设置禁止浏览器缓存
        /// </summary>
        public static void DisableBrowserCache() {
            // Without a current request there is no response to configure, so the call does
            // nothing.
            if (HttpContext.Current != null) {
                // An expiry fixed in the past marks the response stale at once. Together with
                // no-store, no-cache, revalidation for all caches and the post-check/pre-check
                // extension, this asks caches not to reuse it.
                HttpContext.Current.Response.Cache.SetExpires(new System.DateTime(1995, 5, 6, 12, 0, 0, DateTimeKind.Utc));
                HttpContext.Current.Response.Cache.SetNoStore();
                HttpContext.Current.Response.Cache.SetCacheability(HttpCacheability.NoCache);
                HttpContext.Current.Response.Cache.SetRevalidation(HttpCacheRevalidation.AllCaches);
                HttpContext.Current.Response.Cache.AppendCacheExtension("post-check=0,pre-check=0");
            }
        }

        /// <summary>
        /// 清空Session
        /// </summary>
        public static void ClearSession(params String[] sessions) {
            // A call with no names does nothing, and null or empty names are skipped. Only keys
            // that hold a value are removed: ClearSession("A", "", "B") with only B set removes
            // just B. Removing inside the loop is allowed because the query walks the argument
            // array, not the session.
            if (sessions.Length > 0) {
                foreach (var vSession in sessions.Where(session => !String.IsNullOrEmpty(session))
                                                 .Where(session => HttpContext.Current.Session[session] != null)) {
                    HttpContext.Current.Session.Remove(vSession);
                }
            }
        }

        /// <summary>
        /// 下拉框-根据值选中
        /// </summary>
        public static void SelectByValue(this DropDownList ddl, String value) {
            // Clears the old selection first, since a DropDownList with two selected items throws
            // when rendered. An unknown value falls back to the first item.
            ddl.SelectedIndex = -1;
            var vItem = ddl.Items.FindByValue(value);
            if (vItem != null)
                vItem.Selected = true;
            else
                ddl.SelectedIndex = 0;
        }

        /// <summary>
        /// 下拉框-根据值选中
        /// </summary>
        public static void SelectByValues(UiMultiSelect ddl, String values) {
            // Clears the selection, then marks each comma-separated value that exactly matches an
            // item. "a,b" selects a and b; unmatched values are ignored with no fallback.
            ddl.SelectedIndex = -1;
            foreach (var vStr in values.Split(',')) {
                var vItem = ddl.Items.FindByValue(vStr);
                if (vItem != null) vItem.Selected = true;
            }
        }

        /// <summary>
        /// 获取GridView选中行索引
        /// </summary>
        public static Int32 GetSelectedRow(GridView gv, String checkBoxId) {
            // Expects the checkbox in cell 0 of every row. Returns the position of the first
            // checked row; when none is checked it returns the row count, so 3 unchecked rows give
            // 3.
            var vIndex = 0;
            foreach (var vCheckBox in from GridViewRow row in gv.Rows
                                      select (CheckBox)row.Cells[0].FindControl(checkBoxId)) {
                if (vCheckBox.Checked) return vIndex;
                vIndex++;
            }
            return vIndex;
        }

        /// <summary>
        /// 获取ListView选中行索引
        /// </summary>
        public static Int32 GetSelectedRow(this ListView lv, String checkBoxId) {
            // Same contract over ListView items, searching the whole item for the checkbox.
            var vIndex = 0;
            foreach (var vCheckBox in from ListViewItem item in lv.Items
                                      select (CheckBox)item.FindControl(checkBoxId)) {
                if (vCheckBox.Checked) return vIndex;
                vIndex++;
            }
            return vIndex;
        }

        /// <summary>
        /// 获取GridView选中行索引
        /// </summary>
        public static List<Int32> GetSelectedIndex(GridView gv, String checkBoxId) {
            // Row indexes of every checked row in display order, or an empty list.
            return
                (from GridViewRow row in gv.Rows
                 select new { row, cb = (CheckBox)row.Cells[0].FindControl(checkBoxId) } into a where a.cb.Checked select a.row.RowIndex)
                    .ToList<Int32>();
        }

        /// <summary>
        /// 获取GridView选中行索引
        /// </summary>
        public static List<Int32> GetSelectedIndex(this ListView lv, String checkBoxId) {
            // DataItemIndex is the position in the data source, which differs from the on-page
            // position when the list is paged.
            return
                (from ListViewItem item in lv.Items
                 select new { item, cb = (CheckBox)item.FindControl(checkBoxId) } into a where a.cb.Checked select a.item.DataItemIndex)
                    .ToList<Int32>();
        }

        /// <summary>
        /// 获取GridView选中行数值
        /// </summary>
        public static List<String> GetSelectedValue(GridView gv, String checkBoxId, Int32 columnIndex) {
            // Reads the label with the fixed ID lblTransNo in column columnIndex of each checked
            // row.
            return
                (from GridViewRow row in gv.Rows
                 select new { row, cb = (CheckBox)row.Cells[0].FindControl(checkBoxId) } into a where a.cb.Checked select (Label)a.row.Cells[columnIndex].FindControl("lblTransNo")
                     into lbl select lbl.Text).ToList<String>();
        }

        /// <summary>
        /// 获取ListView选中行数值
        /// </summary>
        public static List<String> GetSelectedValue(this ListView lv, String checkBoxId) {
            // ListView form of the fixed lblTransNo lookup.
            return
                (from ListViewItem item in lv.Items
                 select new { item, cb = (CheckBox)item.FindControl(checkBoxId) } into a where a.cb.Checked select (Label)a.item.FindControl("lblTransNo")
                     into lbl select lbl.Text).ToList<String>();
        }

        /// <summary>
        /// 获取GridView选中行数值
        /// </summary>
        public static List<String> GetSelectedValue(GridView gv, String checkboxId, String labelId, Int32 columnIndex) {
            // Same as above, but the caller names the label.
            return
                (from GridViewRow row in gv.Rows
                 select new { row, cb = (CheckBox)(row.Cells[0].FindControl(checkboxId)) } into a where a.cb.Checked select ((Label)(a.row.Cells[columnIndex].FindControl(labelId))).Text)
                    .ToList<String>();
        }

        /// <summary>
        /// 获取ListView选中行数值
        /// </summary>
        public static List<String> GetSelectedValue(this ListView lv, String checkboxId, String labelId) {
            return
                (from ListViewItem item in lv.Items
                 select new { item, cb = (CheckBox)(item.FindControl(checkboxId)) } into a where a.cb.Checked select ((Label)a.item.FindControl(labelId)).Text)
                    .ToList<String>();
        }

        /// <summary>
        /// 获取GridView选中行DataKeys数值
        /// </summary>
        public static List<String> GetGridViewDataKeysValue(GridView gv, String checkBoxId, Int32 columnIndex) {
            // Here columnIndex selects among the DataKeyNames values, not a grid column. Each
            // value goes through ToTrim.
            return
                (from GridViewRow row in gv.Rows
                 select new { row, cb = (CheckBox)row.Cells[0].FindControl(checkBoxId) } into a where a.cb.Checked select gv.DataKeys[a.row.RowIndex].Values[columnIndex].ToTrim()).ToList
                    <String>();
        }

        /// <summary>
        /// 获取ListView选中行DataKeys数值
        /// </summary>
        public static List<String> GetGridViewDataKeysValue(ListView lv, String checkBoxId, Int32 columnIndex) {
            // Keys are looked up by DisplayIndex, the item's position among the rows shown.
            return
                (from ListViewItem item in lv.Items
                 select new { item, cb = (CheckBox)item.FindControl(checkBoxId) } into a where a.cb.Checked select lv.DataKeys[a.item.DisplayIndex].Values[columnIndex].ToTrim()).ToList<String>()
                    ;
        }

        /// <summary>
        /// 获取下拉框文本
        /// </summary>
        public static String GetDdlText(String value ,String txt, String layout) {
            // With layout "#VALUE - #TEXT", value "01" and txt "Sales" this gives "01 - Sales". A
            // null or empty layout returns txt.
            return !String.IsNullOrEmpty(layout) ?
                layout.Replace("#VALUE", value).Replace("#TEXT", txt) : txt;
        }

        /// <summary>
        /// Only the first extra argument is used, via ToString, as the inline style; any others are
        /// ignored.
        /// </summary>
        public static void FormatHtmlTable(HtmlTable ht, String id, params Object[] attr) {
            ht.ID = id;
            ht.Width = "100%";
            ht.Attributes.Add("class", "test1");
            if (attr != null && attr.Length > 0) ht.Attributes.Add("style", attr[0].ToString());
        }

        public static void RemoveHtmlTable(TravelPanel ctrl, String id) {
            // Does nothing when no HtmlTable with that id is found.
            var vHt = ctrl.FindControl(id) as HtmlTable;
            if (vHt != null) {
                ctrl.Controls.Remove(vHt);
            }
        }

        /// <summary>
        /// 保存文件
        /// </summary>
        public static ResultItem SaveFile(FileUpload ful, SignInToken signInToken, ClaimToken claimToken, String empNo, String claimCode, Boolean reduceSize = false) {
            //定义返回
            var vResultItem = new ResultItem();

            //定义临时文件
            var vDel = false;

            // Status 1 with the stored zip name in Message on success, or -1 with a reason. The
            // company folder is created on first use.
            var vPath = WebPathUtil.ServerMapPath(WebPathUtil.CompanyUploadPath(signInToken.Company));
            if (!Directory.Exists(vPath)) Directory.CreateDirectory(vPath);

            //检查文件的格式是否符合需求
            var vFileName = Path.GetFileName(ful.PostedFile.FileName);
            var vFileExtension = Path.GetExtension(vFileName);
            // Type is the extension without its dot: "a.JPG" gives ".JPG" and "JPG". No extension
            // gives an empty type.
            var vFileType = String.IsNullOrEmpty(vFileExtension) ? String.Empty : vFileExtension.Remove(0, 1);

            //检查文件格式
            if (!String.IsNullOrEmpty(vFileExtension) && (vFileExtension.ToUpper() == ".EXE" || vFileExtension.ToUpper() == ".DLL")) {
                vResultItem.Status = -1;
                vResultItem.Message = "Invalid file format.";
                return vResultItem;
            }

            //检查配置文件后缀名
            if (claimToken.AttachInfo != null && !String.IsNullOrEmpty(claimToken.AttachInfo)) {
                // Comparison ignores case: a whitelist of "jpg,png" accepts "a.PNG" and rejects
                // "a.gif".
                var vFileExts = claimToken.AttachInfo.Split(',');
                if (!vFileExts.Select(s => s.ToLower()).Contains(vFileType.ToLower())) {
                    vResultItem.Status = -1;
                    vResultItem.Message = "Invalid file format. Only allow (" + claimToken.AttachInfo + ").";
                    return vResultItem;
                }
            }

            //检查文件大小
            var vFileSize = ful.FileBytes.Length;
            var vMaxFileSize = claimToken.FileSize;
            // A file exactly at the limit fails. With reduceSize, oversized files pass on to the
            // JPEG step; other types are then stored unchanged. A limit of 2097152 reports
            // "2097152 bytes or 2048 KB or 2 MB".
            if (vFileSize >= claimToken.FileSize && !reduceSize) {
                vResultItem.Status = -1;
                vResultItem.Message = "Please upload file less than " + claimToken.FileSize + " bytes or " + claimToken.FileSize / 1024.0 + " KB or " + claimToken.FileSize / 1024.0 / 1024.0 + " MB.";
                return vResultItem;
            }

            //检查是否是有效的文件
            if (ful.FileBytes.Count() <= 0) {
                vResultItem.Status = -1;
                vResultItem.Message = "Invalid file.";
                return vResultItem;
            }

            //检查是否包含有木马文件
            if (IsExeFile(ful.FileBytes)) {
                vResultItem.Status = -1;
                vResultItem.Message = "Illegal file.";
                return vResultItem;
            }

            //重新换文件名
            vFileName = "CLM_" + empNo + "_" + claimCode + "_" + DateTime.Now.ToString("yyMMddHHmmssfff");
            vFileName = StrUtil.RemoveIllegalChars(vFileName);
            var vSourceFileName = vFileName + ".zip";
            // The temp copy keeps the real extension with a _Temp suffix beside the final .zip,
            // both in the company folder.
            var vGuidFileName = vFileName + "_Temp" + vFileExtension;

            var vGuidFilePath = Path.Combine(vPath, vGuidFileName);
            var vSourceFilePath = Path.Combine(vPath, vSourceFileName);
            try {
                ful.SaveAs(vGuidFilePath);
                // Set only after SaveAs succeeds, so cleanup runs only when a temp file exists.
                vDel = true;

                // Recompression runs only for an oversized .jpg or .jpeg when reduceSize is set.
                // It uses a fixed quality of 25 and overwrites the temp file.
                if (reduceSize && vFileSize >= claimToken.FileSize) {
                    if (vFileType.ToLower().Equals("jpg") || vFileType.ToLower().Equals("jpeg")) {
                        var vFileContent = File.ReadAllBytes(vGuidFilePath);
                        var vFileSizeBeforeCompress = vFileContent.Length;
                        var vFileSizeAfterCompress = 0;
                        var vCompressionQuality = 25;

                        using (MemoryStream ms = new MemoryStream(vFileContent)) {
                            var vImage = System.Drawing.Image.FromStream(ms);
                            // If no JPEG codec is found, First throws inside the try, which ends
                            // with Status -1.
                            ImageCodecInfo jpegDecoder = ImageCodecInfo.GetImageDecoders().First(c =>c.FormatID == ImageFormat.Jpeg.Guid);
                            EncoderParameters encParams = new EncoderParameters(1);
                            encParams.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, (long)vCompressionQuality);

                            using (MemoryStream msCompressed = new MemoryStream()) {
                                vImage.Save(msCompressed, jpegDecoder, encParams);
                                vFileContent = msCompressed.ToArray();
                                vFileSizeAfterCompress = vFileContent.Length;
                                File.WriteAllBytes(vGuidFilePath, vFileContent);
                            }
                        }
                    }
                }
                //压缩文件 压缩文件保留源文件
                AttachUtil.Upload(vGuidFilePath, vSourceFilePath, "<ATTACHMENT_KEY>", true);

                // Reached only after AttachUtil.Upload returns. The caller stores the zip name
                // from Message.
                vResultItem.Status = 1;
                vResultItem.Message = vSourceFileName;
            } catch (Exception ex) {
                // Errors from saving, imaging or zipping become Status -1 with the exception text;
                // the temp file is still deleted below.
                vResultItem.Status = -1;
                vResultItem.Message = ex.Message;
            }

            // Runs on success and failure alike. A failed delete overrides even a successful
            // result with -1.
            if (vDel) {
                try {
                    File.Delete(vGuidFilePath);
                } catch (Exception ex) {
                    vResultItem.Status = -1;
                    vResultItem.Message = ex.Message;
                }
            }

            return vResultItem;
        }

        /// <summary>
        /// 检查文件是否包含木马程序
        /// </summary>
        private static Boolean IsExeFile(Byte[] FileContent) {
            // Decodes the first two bytes as text and compares them with both signature orders.
            var vData = SubByteArray(FileContent, 0, 2);
            return System.Text.Encoding.UTF8.GetString(vData) == "MZ" ||
                   System.Text.Encoding.UTF8.GetString(vData) == "ZM";
        }

        /// <summary>
        /// byte 数组截取
        /// </summary>
        private static Byte[] SubByteArray(Byte[] data, Int32 index, Int32 length) {
            // Returns a new array holding length bytes copied from data starting at index.
            var vResult = new Byte[length];
            Array.Copy(data, index, vResult, 0, length);
            return vResult;
        }
    }
}

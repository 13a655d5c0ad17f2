/*
 * File helpers for web pages. FileDounload sends a file from disk to the browser as an attachment
 * through the page's response. DeleteFile removes a file and reports either success or the failure
 * text.
 */
using System;
using System.Web;
using System.Web.UI;
using System.IO;

namespace Lorrerex.Web.Misc.Utils
{
    public class FileUtil
    { 
        public void FileDounload(Page P, string filepath)
        {
            string ext = "";
            System.IO.FileInfo fi = new System.IO.FileInfo(filepath);
            // The lower-cased extension, including its leading dot, selects the content type
            // through GetMimeType.
            ext = fi.Extension.ToLower().ToString();

            P.Response.ContentType = Lorrerex.Misc.Utils.FileUtil.GetMimeType(ext);
            P.Response.AddHeader("content-disposition", "attachment; filename=" + fi.Name);

            System.IO.FileStream fs = new System.IO.FileStream(filepath, FileMode.Open, FileAccess.Read, FileShare.Read);

            long sizes = fs.Length;
            // The whole file is buffered in memory, so its length must fit in an int.
            byte[] fileBuffers = new byte[Convert.ToInt32(sizes)];
            fs.Read(fileBuffers, 0, Convert.ToInt32(fs.Length));
            fs.Close();
            P.Response.BinaryWrite(fileBuffers);
        }

        public Tuple<bool, string> DeleteFile(string sFilePath)
        {
            try
            {
                File.Delete(sFilePath);
                return new Tuple<bool, string>(true, "");
            }
            catch (Exception ex)
            {
                // Any exception is returned as its full text instead of being thrown.
                return new Tuple<bool, string>(false, ex.ToString());
            }

        }
    }
}

/*
 * Builds a login page from an HTML template chosen by the session's LoginToken. It applies the
 * text substitutions listed in replace.xml, then inserts a hidden form carrying the token's login
 * fields before the closing body tag. All the work runs from the constructor, which reads the
 * token and the template folder and then has OutputHtml write the page and end the response.
 * ReadFile supplies the template text, while WriteFile and DeleteFiles are file helpers not called
 * here.
 */
using System;
using System.Data;
using System.IO;
using System.Web;
using System.Web.UI;
using Lorrerex.DataUtil;

namespace Lorrerex.WebUtil
{
   /// <summary>
   /// eclaim 通过调用该文件登入CGI
   /// </summary>
   public class CGIInterface : Page
   {
      /// <summary>
      /// 总部项目/tsUtil用户登入记录变量
      /// </summary>
      private LoginToken token;
      private string path;
      public CGIInterface(Page page)
      {
         // The cast expects a LoginToken stored under this key; if the entry is missing, token is
         // null and InjectHtml throws on its first use of token.
         token = (LoginToken)page.Session["LoginToken"];
         // The mapped path ends with a slash, so InjectHtml can append the template subfolder
         // directly.
         path = page.Server.MapPath("CGIDefaultPage/");
         OutputHtml(page);
      }
      /// <summary>
      /// 总部CGI登入替换页面
      /// </summary>
      /// <param name="page"></param>
      private void OutputHtml(Page page)
      {
         page.Response.ContentType = "text/HTML";
         page.Response.Write(InjectHtml());
         // Response.End stops further page processing, so nothing is written after the generated
         // HTML.
         page.Response.End();
      }
      /// <summary>
      /// 总部项目/tsUtil设置界面代替字符串
      /// </summary>
      /// <returns></returns>
      private string InjectHtml()
      {
         // The template name comes from EApplication; for example, "abc" reads template\abc.html
         // under path. A null result from ReadFile makes the Replace calls below throw.
         string html = ReadFile(path + @"template\" + token.EApplication + ".html");
         DataSet ds = new DataSet();
         ds.ReadXml(path + @"template\replace.xml");
         // Each row of the first table is a find/replace pair: column 0 is replaced by column 1
         // throughout, in row order, so later rows act on earlier results.
         foreach (DataRow dr in ds.Tables[0].Rows)
            html = html.Replace(dr[0].ToString(), dr[1].ToString());
         ds.Dispose();
         string formText;
         string pwd = token.P;
         // When HexPwdEncrypt is "1", pwd stays token.P unchanged; any other value passes it
         // through Misc.HexEncrypt.
         if (token.HexPwdEncrypt == "1")
         {

         }
         else
             pwd = Misc.HexEncrypt(token.P);
         // Every token value is HTML-encoded before it is placed in its attribute, and CurrentUser
         // repeats EmpNo.
         formText = @"<div>  <form name='mainform' method='post'>   <input type='hidden' name='emp' value='" + HttpUtility.HtmlEncode(Convert.ToString(token.EmpNo)) + @"'>   "
             + @"<input type='hidden' name='p' value='" + HttpUtility.HtmlEncode(Convert.ToString(pwd)) + @"'>   "
             + @"<input type='hidden' name='company' value='" + HttpUtility.HtmlEncode(Convert.ToString(token.Company)) + @"'>   "
             + @"<input type='hidden' name='logcompany' value='" + HttpUtility.HtmlEncode(Convert.ToString(token.LogCompany)) + @"'>   "
             + @"<input type='hidden' name='logperiod' value='" + HttpUtility.HtmlEncode(Convert.ToString(token.Period)) + @"'>   <input type='hidden' name='CurrentUser' value='" + HttpUtility.HtmlEncode(Convert.ToString(token.EmpNo)) + @"'>   "
             + "<input type='hidden' name='eclaim' value='yes'> "
             + @"   <input type='hidden' name='logcycle' value='" + HttpUtility.HtmlEncode(Convert.ToString(token.Cycle)) + @"' >   <input type='hidden' name='hasLogin' value='true'> </form></div>";
         // The form goes before every "</body>" occurrence, and a template with none gets no form.
         html = html.Replace("</body>", formText + "</body>");
         return html;
      }

      /// <summary>
      /// 总部项目/tsUtil读文件用StreamReader类型读出字符串
      /// </summary>
      /// <param name="fileName"></param>
      /// <returns></returns>
      private string ReadFile(string fileName)
      {
         // Stays null if opening or reading fails, since the catch swallows the error. An empty
         // file also returns null, because Peek is -1 before any read.
         string str = null;
         try
         {
            StreamReader sr = File.OpenText(fileName);
            while (sr.Peek() != -1)
               str = sr.ReadToEnd();
            sr.Close();
         }
         catch
         {
         }
         return str;
      }
      /// <summary>
      /// 总部项目/tsUtil文件流写文件
      /// </summary>
      /// <param name="str"></param>
      /// <param name="fileName"></param>
      /// <returns></returns>
      private bool WriteFile(string str, string fileName)
      {
         bool b = false;
         try
         {
            // False overwrites rather than appends, and WriteLine adds a trailing newline; any
            // exception yields false.
            StreamWriter fileWriter = new StreamWriter(fileName, false);
            fileWriter.WriteLine(str);
            fileWriter.Close();
            b = true;
         }
         catch
         {
            b = false;
         }
         return b;
      }
      /// <summary>
      ///  总部项目/tsUtil删除文件
      /// </summary>
      private void DeleteFiles(string path, string searchPatten)
      {
         // Matches only the top directory of the parameter path, which shadows the field of the
         // same name.
         string[] files = Directory.GetFiles(path, searchPatten);
         foreach (string fileName in files)
         {
            File.Delete(fileName);
         }
      }
   }
}

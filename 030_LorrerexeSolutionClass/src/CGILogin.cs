/*
 * Builds and sends a page that hands the current login on to another module. The constructor does
 * all the work: it reads the LoginToken from the session and resolves the CGIDefaultPage folder,
 * then writes the response and ends it. InjectHtml loads an HTML template chosen by the token's
 * EApplication and applies text substitutions from replace.xml. It then appends a hidden post form
 * holding the login fields, with the password passed through EncryptPassword. The file helpers
 * swallow their errors and report failure through their return values.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.IO;
using System.Data;
using Lorrerex.WebUtil;
using Lorrerex.DbUtil;

/// <summary>
/// This class is used to login cgi system, including leave, claim and eRecruitment module.
/// This class is only used by intergration.
/// </summary>
namespace Lorrerex.eSolution.Class
{
    /// <summary>
    /// Although it derives from Page, the instance is never served itself; all output goes to the
    /// Page passed into the constructor.
    /// </summary>
    public class CGILogin : Page
    {
        #region Private Field

        /// <summary>
        /// The session must hold a LoginToken under the key "LoginToken" before construction; if
        /// the entry is missing this is null, and the first token member read in InjectHtml throws.
        /// </summary>
        private LoginToken token;
        /// <summary>
        /// Resolved by MapPath relative to the requesting page's folder, with a trailing slash so
        /// that "template\\..." can be appended directly.
        /// </summary>
        private string path;

        #endregion

        #region Constructor

        public CGILogin(Page page)
        {
            token = (LoginToken)page.Session["LoginToken"];
            path = page.Server.MapPath("CGIDefaultPage/");
            // This must come after both fields are set, because InjectHtml reads token and path.
            OutputHtml(page);
        }

        #endregion

        #region Private Method

        private void OutputHtml(Page page)
        {
            page.Response.ContentType = "text/HTML";
            page.Response.Write(InjectHtml());
            // Response.End stops the request here, so nothing the caller does after constructing
            // this object reaches the client.
            page.Response.End();
        }

        private string InjectHtml()
        {
            // The file is named after the token, e.g. EApplication "leave" gives path +
            // "template\\leave.html"; if ReadFile returns null, the Replace calls below throw.
            string html = ReadFile(path + "template\\" + token.EApplication + ".html");
            DataSet ds = new DataSet();
            // The first table of replace.xml supplies pairs (column 0 is the text to find, column
            // 1 its replacement), applied in row order, so a later row can rewrite text that an
            // earlier row inserted.
            ds.ReadXml(path + "template\\replace.xml");
            foreach (DataRow dr in ds.Tables[0].Rows)
                html = html.Replace(dr[0].ToString(), dr[1].ToString());
            ds.Dispose();
            // Token values are concatenated into the attributes as they are; both emp and
            // CurrentUser carry EmpNo, and the form has no action, so it posts back to the URL of
            // the page that served it.
            string param = "<div>"
                + "  <form name='mainform' method='post'>"
                + "   <input type='hidden' name='emp' value='" + token.EmpNo + "'>"
                + "   <input type='hidden' name='p' value='" + EncryptPassword(token.P) + "'>"
                + "   <input type='hidden' name='company' value='" + token.Company + "'>"
                + "   <input type='hidden' name='logcompany' value='" + token.LogCompany + "'>"
                + "   <input type='hidden' name='logperiod' value='" + token.Period + "'>"
                + "   <input type='hidden' name='CurrentUser' value='" + token.EmpNo + "'>"
                + "   <input type='hidden' name='eclaim' value='yes'>"
                + "    <input type='hidden' name='logcycle' value='" + token.Cycle + "' >"
                + "   <input type='hidden' name='hasLogin' value='true'>"
                + " </form></div>";
            // string.Replace hits every "</body>" and is case-sensitive, so a template with two
            // closing tags gets two forms, and one written as "</BODY>" gets none.
            html = html.Replace("</body>", param + "</body>");
            return html;
        }

        private string ReadFile(string fileName)
        {
            // Stays null when the file is empty (Peek returns -1 at once) or when any exception
            // occurs, so callers see null rather than an empty string.
            string strText = null;
            try
            {
                StreamReader objReader = File.OpenText(fileName);
                while ((objReader.Peek() != -1))
                    strText = objReader.ReadToEnd();
                objReader.Close();
            }
            catch { }
            return strText;
        }

        /// <summary>
        /// Overwrites the file (append is false), adds a trailing newline through WriteLine, and
        /// returns false instead of throwing on any I/O error.
        /// </summary>
        private bool WriteFile(string str, string fileName)
        {
            bool bResult = false;
            try
            {
                StreamWriter objWriter = new StreamWriter(fileName, false);
                objWriter.WriteLine(str);
                objWriter.Close();
                bResult = true;
            }
            catch
            {
                bResult = false;
            }
            return bResult;
        }

        private void DeleteFiles(string path, string searchPatten)
        {
            // GetFiles without a SearchOption looks only in the top folder, so matching files in
            // subfolders are left alone.
            String[] files = Directory.GetFiles(path, searchPatten);
            foreach (string s in files)
                File.Delete(s);
        }

        /// <summary>
        /// Builds sKey by concatenating the decimal character code of each constant_key character,
        /// then XORs each password character with the code of the next sKey character, writes each
        /// result as lowercase hex of at least two digits, and appends "$". For an empty password
        /// the loop never runs, sReturn stays null, and null + "$" gives "$".
        /// </summary>
        private String EncryptPassword(String password)
        {
            String sNewPassword, sEncrypted;
            String sReturn = null;
            String sKey = null;
            String constant_key = "123412341234123412341234";
            int cKeyPtr = 0;
            int intKey, intPassword, intXor;

            for (int i = 0; i < constant_key.Length; i++)
                sKey = sKey + Convert.ToString((int)constant_key[i]);

            for (int i = 0; i < password.Length; i++)
            {
                // This takes the character code of the digit, not its value; for example, '5'
                // gives 53.
                intKey = sKey[cKeyPtr];
                cKeyPtr++;
                if (cKeyPtr > sKey.Length)
                    cKeyPtr = 1;
                intPassword = password[i];
                intXor = (intKey ^ intPassword);
                sEncrypted = IntToHex(intXor);
                // Pads single-digit results so that each character usually takes two hex digits;
                // for example, XOR result 10 gives "a", padded to "0a".
                if (sEncrypted.Length < 2)
                    sEncrypted = "0" + sEncrypted;
                sReturn = sReturn + sEncrypted;
            }
            sNewPassword = sReturn + "$";
            return sNewPassword;
        }

        private string IntToHex(int number)
        {
            // The "x" format is lowercase hex with no leading zeros, e.g. 255 gives "ff" and 5
            // gives "5".
            return string.Format("{0:x}", number);
        }

        #endregion
    }
}

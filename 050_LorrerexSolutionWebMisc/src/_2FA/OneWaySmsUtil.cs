/*
 * Sends a text message through the OneWaySms HTTP API, passing the credentials, number, sender and
 * text as query-string parameters. Send turns the outcome into a ResultItem: a positive numeric
 * reply means success, and any other reply or an exception gives Status -1 with a message.
 */
using System;
using System.IO;
using System.Net;
using System.Web;
using Lorrerex.Solution.Shared.Items;

namespace Lorrerex.Solution.Web.Misc._2FA
{
    /// <summary>
    /// OneWay Curl发送短信及对应返回的错误参数对照代码文档
    /// http://sms.onewaysms.com.my/api.pdf
    /// </summary>
    public class OneWaySmsUtil
    {
        public string Url { get; set; }
        public string AuthId { get; set; }
        public string AuthPwd { get; set; }

        public OneWaySmsUtil(string url, string authId, string authPwd)
        {
            Url = url;
            AuthId = authId;
            AuthPwd = authPwd;
        }

        public ResultItem Send(string mobileNo, string sender, string message)
        {
            HttpWebRequest objRequest = null;
            HttpWebResponse objResponse = null;
            string mobileno;
            try
            {
                string strPost = Url;
                // Each value is URL-encoded so that spaces and symbols in the message or
                // credentials survive the query string. languagetype is fixed at 1.
                strPost = strPost  + "?apiusername=" + HttpUtility.UrlEncode(AuthId);
                strPost = strPost + "&apipassword=" + HttpUtility.UrlEncode(AuthPwd);
                strPost = strPost + "&mobileno=" + HttpUtility.UrlEncode(mobileNo);
                strPost = strPost + "&senderid=" + HttpUtility.UrlEncode(sender);
                strPost = strPost + "&languagetype=1";
                strPost = strPost + "&message=" + HttpUtility.UrlEncode(message);

                objRequest = (HttpWebRequest)WebRequest.Create(strPost);
                objResponse = (HttpWebResponse)objRequest.GetResponse();
                if (objResponse.StatusCode == HttpStatusCode.OK)
                {
                    Stream myResponseStream = objResponse.GetResponseStream();
                    StreamReader myStreamReader = new StreamReader(myResponseStream);
                    string strResult = myStreamReader.ReadToEnd();

                    // The body is read as a number. For example, "12345" counts as sent, while
                    // "-100" is returned as an error code. A non-numeric body makes long.Parse
                    // throw, and the catch reports that as a failure.
                    if (long.Parse(strResult) > 0)
                    {
                        return new ResultItem { Status = 1 };
                    }
                    return new ResultItem { Message = "OneWaySms Error Code: " + strResult + " [check reason of error code from http://sms.onewaysms.com.my/api.pdf]", Status = -1 };
                }
                else
                {
                    if (!string.IsNullOrEmpty(mobileNo))
                        mobileno = mobileNo.Substring(mobileNo.Length - 4, 4);
                    else
                        mobileno = "0000";
                }
            }
            catch (Exception exp)
            {
                return new ResultItem { Message = exp.Message, Status = -1 };
            }
            finally
            {
                // The response is closed whether the method leaves through the try or the catch.
                if (objResponse != null)
                {
                    objResponse.Close();
                }
            }
            return new ResultItem { Message = "Message has been sent.", Data = mobileno, Status = 1 };
        }
    }
}

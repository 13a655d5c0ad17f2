/*
 * Sends one SMS through an HTTP gateway. The constructor stores the gateway URL and credentials.
 * Send appends them, with the mobile number, sender and message, as URL-encoded query parameters
 * and issues a GET. It reports Status 1 once a response arrives, or Status -1 with the exception
 * text.
 */
using System;
using System.Net;
using System.Web;
using Lorrerex.Solution.Shared.Items;

namespace Lorrerex.eSolution._2FA
{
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

            try
            {
                string sUrl = Url;
                sUrl = sUrl + "?apiusername=" + HttpUtility.UrlEncode(AuthId);
                sUrl = sUrl + "&apipassword=" + HttpUtility.UrlEncode(AuthPwd);
                sUrl = sUrl + "&mobileno=" + HttpUtility.UrlEncode(mobileNo);
                sUrl = sUrl + "&senderid=" + HttpUtility.UrlEncode(sender);
                // languagetype is a fixed literal, so it is appended without encoding.
                sUrl = sUrl + "&languagetype=1";
                sUrl = sUrl + "&message=" + HttpUtility.UrlEncode(message);
                objRequest = (HttpWebRequest)WebRequest.Create(sUrl);
                // GetResponse throws on error HTTP status codes, so only a success status reaches
                // the Status 1 result; the response body is never read.
                objResponse = (HttpWebResponse)objRequest.GetResponse();

                return new ResultItem() { Message = "Message has been sent.", Remark = "123", Status = 1 };
            }
            catch (Exception ex)
            {
                return new ResultItem() { Message = ex.Message, Status = -1 };
            }
            finally
            {
                // Closing the response here releases the connection on both the success and the
                // exception path.
                if (objResponse != null)
                {
                    objResponse.Close();
                }
            }
        }
    }
}

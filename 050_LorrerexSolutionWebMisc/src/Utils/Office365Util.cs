/*
 * Sends calendar records to an external calendar REST API, making one POST per record and writing
 * the API's reply back into each record's CalendarId. The Office365ApiUrl and Office365Account
 * settings supply the endpoint and the account. The constructor takes a credential but keeps
 * nothing from it.
 */
using System;
using System.Net;
using Lorrerex.Solution.Shared;
using RestSharp;
using Lorrerex.Misc.Utils;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Tokens;


namespace Lorrerex.Solution.Web.Misc.Utils
{
    public class Office365Util
    {
        public Office365Util(CredentialToken credential)
        {
        }

        /// <summary>
        /// Returns Status -1 when either setting is empty, and Status 1 otherwise, even if
        /// individual posts fail. A failed record shows only as a CalendarId of "-1".
        /// </summary>
        public ResultItem Upload(Office365Item itm)
        {
            var url = ConfigUtil.Key("Office365ApiUrl");
            if (string.IsNullOrEmpty(url))
                return new ResultItem() { Status = -1};
            var account = ConfigUtil.Key("Office365Account");
            if (!string.IsNullOrEmpty(account))
            {
                foreach (Office365Record record in itm.Records)
                {
                    string apiUrl = url;
                    // Action picks the endpoint: Insert posts to the base URL, Update to /update
                    // and Delete to /remove. Any other value also posts to the base URL.
                    if (record.Action == "Insert")
                        apiUrl += "";
                    else if (record.Action == "Update")
                        apiUrl += "/update";
                    else if (record.Action=="Delete")
                        apiUrl += "/remove";

                    RestRequest request = new RestRequest(Method.POST);
                    request.AddJsonBody(new
                    {
                        company = "TIMES2001",
                        account = account,
                        calendarId = record.CalendarId,
                        color = record.Color,
                        title = record.Title,
                        location = record.Location,                        
                        timesIn = record.TimeIn,
                        timesOut = record.TimeOut.AddDays(1),
                        isAllday = record.IsAllDay                        
                    });
                    // A new client is built for each record because the URL depends on Action.
                    RestClient client = new RestClient(apiUrl);
                    IRestResponse response = client.Execute(request);
                    // On HTTP 200 the raw response body becomes the record's CalendarId, which is
                    // sent back as calendarId on later calls for that record.
                    if (response.StatusCode == HttpStatusCode.OK)
                        record.CalendarId = response.Content;
                    else
                        record.CalendarId = "-1";
                }
            }
            else
                return new ResultItem() { Status = -1 };
            return new ResultItem() { Status = 1 };
        }
    }
}

/*
 * Sends a JSON payload by HTTP POST to the endpoint in obj.ApiUrl and records the outcome on obj.
 * Which headers are sent depends on obj.ApiProvider, and a proxy is used when one is configured.
 * The JSON reply is read for statusCode, msgError and output, and these are turned into a readable
 * message. That message and the status are saved through IrasApiDAL.UpdateHeader. A WebException
 * takes a parallel path: it shows a message box, parses any error body, and saves the submission
 * as failed.
 */
namespace Lorrerex.IRASAPI
{
  using System;
  using System.Collections.Generic;
  using System.Data.SqlClient;
  using System.IO;
  using System.Net;
  using System.Runtime;
  using System.Text;
  using System.Web.Script.Serialization;
  using System.Windows.Forms;
  using Lorrerex.DbUtil;
  using Lorrerex.IRASAPI.DAL;
  using Lorrerex.IRASAPI.Items;
  using Lorrerex.Excel;

  public partial class IRASApiProvider
  {
    /// <summary>
    /// Returns true only when the reply's statusCode is exactly "200". Along the way it changes
    /// obj's IRAS_STATUSCODE, IRAS_MESSAGE and sometimes SUB_STATUS, and saves them.
    /// </summary>
    public bool callWebAPI(string jsonData, IrasApiItem obj)
    {
      List<string> returnList = new List<string>();
      String resultMsg = String.Empty;
      string statusCode = string.Empty;
      bool returnStatus = false;

      // ServicePointManager settings are process-wide, so this TLS 1.2 setting also applies to
      // every later connection the process makes.
      ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

      string url = obj.ApiUrl;

      try
      {
        #region submit to IRAS or APEX API
        HttpWebRequest httpRequest = (HttpWebRequest)WebRequest.Create(url);
        httpRequest.ContentType = "application/json;";
        httpRequest.Method = "POST";

        // A proxy is attached only when DOMAIN is non-blank. Credentials are added only when both
        // UID and PWD are non-empty; otherwise the proxy is used without credentials.
        if (proxyDialog.DOMAIN != null && proxyDialog.DOMAIN.ToString().Trim() != string.Empty)
        {
          System.Net.WebProxy wp = new WebProxy(proxyDialog.DOMAIN);

          if (proxyDialog.UID != string.Empty && proxyDialog.PWD != string.Empty)
          {
            wp.Credentials = new NetworkCredential(proxyDialog.UID, proxyDialog.PWD);
          }

          httpRequest.Proxy = wp;
        }

        // Only the exact string "IRAS" selects these headers; any other provider value, including
        // null, gets the APEX bearer-token headers.
        if (obj.ApiProvider == "IRAS")
        {
          httpRequest.Headers["x-ibm-client-id"] = obj.ApiClientId;
          httpRequest.Headers["x-ibm-client-secret"] = obj.ApiClientSecret;

          if (!string.IsNullOrEmpty(obj.access_token))
            httpRequest.Headers["access_token"] = obj.access_token;
        }
        else // APEX
        {
          httpRequest.Headers["Authorization"] = "Bearer " + obj.access_token;
          httpRequest.Headers["x-apex-apikey"] = obj.APEX_API_ID;
        }

        // The body has to be fully written before GetResponse is called, because that call sends
        // the request.
        using (var streamWriter = new StreamWriter(httpRequest.GetRequestStream()))
        {
          streamWriter.Write(jsonData);
          streamWriter.Flush();
          streamWriter.Close();
        }

        // HttpWebRequest.GetResponse throws a WebException for error HTTP statuses such as 4xx or
        // 5xx. Those replies are handled in the catch block, not by the status check below.
        HttpWebResponse response = (HttpWebResponse)httpRequest.GetResponse();

        using (var streamReader = new StreamReader(response.GetResponseStream()))
        {
          resultMsg = streamReader.ReadToEnd();

        }
        #endregion

        if (!response.StatusCode.Equals(HttpStatusCode.OK))
        {
          IsLogMessage = true;
          LogMessage("API ErrCode :" + response.StatusDescription + " \r\n Message : " + resultMsg);

          return false;
        }

        var serializer = new JavaScriptSerializer();
        // For a JSON object, DeserializeObject returns a Dictionary<string, object>, which is what
        // makes the ContainsKey lookups below work.
        dynamic serializedResult = serializer.DeserializeObject(resultMsg);
        String apiError = string.Empty, apiOutput = string.Empty;

        if (serializedResult.ContainsKey("statusCode"))
        {
          statusCode = (string)serializedResult["statusCode"];
        }
        if (serializedResult.ContainsKey("msgError"))
        {
          apiError = (string)serializedResult["msgError"];
        }
        if (serializedResult.ContainsKey("output"))
        {
          apiOutput = (string)serializedResult["output"];
        }

        // When the reply has no statusCode, the raw body is logged and kept as resultMsg. The
        // readable text is then appended to that raw body, not to a summary.
        if (!string.IsNullOrEmpty(statusCode))
        {
          resultMsg = "API Provider : " + obj.ApiProvider + "\r\n";
          resultMsg = resultMsg + "Status Code: " + statusCode + "\r\n";
          resultMsg = resultMsg + "Status Message: " + GetRemarksByStatusCode(statusCode) + "\r\n";
          resultMsg = resultMsg + "Batch: " + obj.BATCH.ToString() + "\r\n";
          resultMsg = resultMsg + "Error: " + apiError + "\r\n";
          resultMsg = resultMsg + "Output: " + apiOutput + "\r\n";
          resultMsg += "\r\nDetails Message\r\n--------------------\r\n";
        }
        else
        {
          IsLogMessage = true;
          LogMessage("API Provider : " + obj.ApiProvider + " API error message : " + resultMsg);
        }

        resultMsg += ConvertHumanReadableMessage(serializer, serializedResult, resultMsg);

        IrasApiDAL apiDAL = new IrasApiDAL(dbConn);

        obj.IRAS_STATUSCODE = statusCode;

        // A non-"200" status always marks the submission failed. With "200", SUB_STATUS keeps
        // whatever value obj arrived with.
        if (statusCode != "200")
          obj.SUB_STATUS = "F";

        obj.IRAS_MESSAGE = resultMsg;

        apiDAL.UpdateHeader(obj);

        // Runs after the header is saved, and only when SUB_STATUS is "Y".
        if (obj.SUB_STATUS == "Y")
        {
          UpdateIRASAdjustment(obj);
        }

        // final processing
        returnList.Add(statusCode);
        returnList.Add(resultMsg);

        returnStatus = statusCode == "200" ? true : false;
      }
      catch (WebException ex)
      {
        string exceptionMsg = string.Empty;

        // The message box appears only when the exception has a message; the inner exception's
        // message is added when there is one.
        if (!String.IsNullOrEmpty(ex.Message))
        {
          exceptionMsg = "Exception - " + ex.Message;

          if (ex.InnerException != null)
          {
            exceptionMsg = exceptionMsg + "\r\n Inner Exception - " + ex.InnerException.Message;
          }

          MessageBox.Show(exceptionMsg);
        }

        // The error body is parsed like a success reply. If it has no statusCode key, statusCode
        // stays empty and that empty value is stored on obj.
        if (ex.Response != null)
        {
          Stream receiveStream = ex.Response.GetResponseStream();
          // Pipes the stream to a higher level stream reader with the required encoding format.
          var readStream = new StreamReader(receiveStream, Encoding.UTF8);
          String responseText = readStream.ReadToEnd();

          if (responseText != string.Empty)
          {
            var serializer = new JavaScriptSerializer();
            dynamic serializedResult = serializer.DeserializeObject(responseText.ToString());

            if (serializedResult != null)
            {
              String apiError = string.Empty, apiOutput = string.Empty;

              if (serializedResult.ContainsKey("statusCode"))
              {
                statusCode = (string)serializedResult["statusCode"];
              }
              if (serializedResult.ContainsKey("msgError"))
              {
                apiError = (string)serializedResult["msgError"];
              }
              if (serializedResult.ContainsKey("output"))
              {
                apiOutput = (string)serializedResult["output"];
              }

              obj.IRAS_STATUSCODE = statusCode;
              exceptionMsg = "Status Code: " + statusCode + "\r\n";
              exceptionMsg = exceptionMsg + "Status Message: " + GetRemarksByStatusCode(statusCode) + "\r\n";
              exceptionMsg = exceptionMsg + "Batch: " + obj.BATCH.ToString() + "\r\n";
              exceptionMsg = exceptionMsg + "Error: " + apiError + "\r\n";
              exceptionMsg = exceptionMsg + "Output: " + apiOutput + "\r\n";
              exceptionMsg += "\r\nDetail Message\r\n--------------------\r\n";
              // At this point resultMsg is normally still the empty string it started as, because
              // GetResponse threw before any reply body was read.
              exceptionMsg = exceptionMsg + ConvertHumanReadableMessage(serializer, serializedResult, resultMsg);
            }
          }
        }

        IrasApiDAL apiDAL = new IrasApiDAL(dbConn);

        // Every WebException saves the submission as failed. The saved message can be empty when
        // the exception had no message and no parsable body.
        obj.SUB_STATUS = "F";
        obj.IRAS_MESSAGE = exceptionMsg;

        apiDAL.UpdateHeader(obj);

        // final processing
        returnList.Add(obj.IRAS_STATUSCODE);
        returnList.Add(exceptionMsg);

      }

      // Stays false when any WebException was caught.
      return returnStatus;
    }
  }
}

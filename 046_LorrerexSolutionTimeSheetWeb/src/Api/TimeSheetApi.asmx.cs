/*
 * Exposes time-clock check-in and check-out as script-callable web methods. Each scan call packs
 * its arguments into a ScanItem with job, activity and task numbers turned off and a fixed
 * timezone, then passes it with the caller's auth token to a new TimeSheetService. A session-held
 * sign-in token backs a credential property, which the scan methods here do not read.
 */
using System.Security.Cryptography;
using System.Web;
using System.Web.Script.Serialization;
using System.Web.Security;
using System.Web.Services;
using Lorrerex.Solution.TimeSheet.Items;
using Lorrerex.Solution.TimeSheet.Web.Base.Service;
using Lorrerex.Solution.Shared;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.TimeSheet.Web.Api
{
    [WebService(Namespace = "http://tempuri.org/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    [System.ComponentModel.ToolboxItem(false)]
    [System.Web.Script.Services.ScriptService]
    public class TimeSheetApi : System.Web.Services.WebService
    {
        /// <summary>
        /// Builds a new CredentialToken on every read by copying the session's sign-in fields, so
        /// it reflects the session as it is at that moment. If the session holds no sign-in token,
        /// the first field copy throws a NullReferenceException.
        /// </summary>
        protected CredentialToken Credential
        {
            get
            {
                CredentialToken item = new CredentialToken
                {
                    Company = SignInToken.Company,
                    Module = SignInToken.Module,
                    Period = SignInToken.Period,
                    LoginId = SignInToken.LoginId,
                    EmpNo = SignInToken.EmpNo,
                    EmpName = SignInToken.EmpName,
                    Role = SignInToken.Role,
                    Ip = SignInToken.Ip,
                    Location = SignInToken.Location,
               
            };
                ((Lorrerex.Shared.Tokens.CredentialToken)item).DbType = SignInToken.DbType;
                item.EmpField = SignInToken.EmpField;
                return item;
            }
        }

        protected SignInToken SignInToken
        {
            // Yields null when the key is missing or holds another type, because "as" does not
            // throw.
            get { return Session["SignInToken"] as SignInToken; }
        }

        /// <summary>
        /// Check in/out
        /// </summary>
        [WebMethod(EnableSession = true)]
        public int Scan(string authToken, string empNo, string inOut, string date, string time)
        {
            TimeSheetService timeSheetService = new TimeSheetService();
            // The timezone is set here, not taken from the caller, so every date and time sent
            // through this method is paired with Singapore Standard Time.
            ScanItem item = new ScanItem
            {
                EmpNo = empNo,
                InOut = inOut,
                Date = date,
                Time = time,
                ShowJobNo = false,
                ShowActivityNo = false,
                ShowTaskNo = false,
                Timezone = "Singapore Standard Time"
            };
            // The service's integer status goes back to the caller unchanged.
            return timeSheetService.Scan(authToken, item);
        }

        [WebMethod(EnableSession = true)]
        public string Scan2(string authToken, string empNo, string inOut, string date, string time)
        {
            TimeSheetService timeSheetService = new TimeSheetService();
            ScanItem item = new ScanItem
            {
                EmpNo = empNo,
                InOut = inOut,
                Date = date,
                Time = time,
                ShowJobNo = false,
                ShowActivityNo = false,
                ShowTaskNo = false,
                Timezone = "Singapore Standard Time"
            };
            ResultItem result = timeSheetService.Scan2(authToken, item);
            // A status of -1 returns the service's message text instead. Any other status comes
            // back as its number in text, so status 1 returns "1", and callers must tell a message
            // from a status by its content.
            return ((result.Status == -1) ? result.Message : result.Status.ToString());
        }
    }
}

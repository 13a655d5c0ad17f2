namespace Lorrerex.IRASAPI.Items
{
    /// <summary>
    /// One IRASAPI batch header as submitted: where it goes (provider, url, keys, token) and the
    /// reply stored back on it.
    /// </summary>
    public class IrasApiItem
    {
        public string ApiProvider { get; set; }
        public string ApiUrl { get; set; }
        public string ApiClientId { get; set; }
        public string ApiClientSecret { get; set; }
        public string APEX_API_ID { get; set; }
        public string access_token { get; set; }
        public string USERID { get; set; }
        public string COMPANY_CODE { get; set; }
        public string YEAR { get; set; }
        public string DOCUMENT_IND { get; set; }
        public int BATCH { get; set; }
        public string SUB_STATUS { get; set; }
        public string IRAS_STATUSCODE { get; set; }
        public string IRAS_MESSAGE { get; set; }
    }

    /// <summary>
    /// The proxy the calls go through: a blank DOMAIN means none.
    /// </summary>
    public class ProxyDialog
    {
        public string DOMAIN { get; set; }
        public string UID { get; set; }
        public string PWD { get; set; }
    }
}

namespace Lorrerex.Dbcontext.IRAS.Models
{
    /// <summary>
    /// One IRASAPI header row as listed: its document, status and record count.
    /// </summary>
    public class IrasApiModel
    {
        public string DOCUMENTID { get; set; }
        public string SUB_STATUS { get; set; }
        public int TOTAL { get; set; }
    }
}

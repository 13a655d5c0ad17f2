using System.Collections.Generic;
using System.Diagnostics;
using System.Web.Script.Serialization;
using Lorrerex.DbUtil;
using Lorrerex.IRASAPI.Items;

namespace Lorrerex.IRASAPI
{
    /// <summary>
    /// The state the submission pieces (IRASApiProvider.cs, .StatusRemarks.cs, .HumanReadableMessage.cs) work on.
    /// </summary>
    public partial class IRASApiProvider
    {
        private readonly DbConnect dbConn;
        private readonly ProxyDialog proxyDialog;
        public bool IsLogMessage { get; set; }

        public IRASApiProvider(DbConnect dbConn, ProxyDialog proxyDialog)
        {
            this.dbConn = dbConn;
            this.proxyDialog = proxyDialog ?? new ProxyDialog();
        }

        /// <summary>
        /// Writes the message to the trace log when IsLogMessage is set.
        /// </summary>
        void LogMessage(string message)
        {
            if (IsLogMessage) Trace.WriteLine(message);
        }

        string ConvertJsonToString(JavaScriptSerializer serializer, object value) => serializer.Serialize(value);

        /// <summary>
        /// Stamps the submission date on the year's adjustments of the submitted document type and
        /// company (IR8A_ADJ), as the domain layer does once a batch is accepted.
        /// </summary>
        void UpdateIRASAdjustment(IrasApiItem obj)
        {
            string sql = "UPDATE IR8A_ADJ SET SUB_DATE=now() WHERE IRYEAR=@YEAR AND BATCH_IND=@DOCUMENT_IND AND "
                + (string.IsNullOrEmpty(obj.COMPANY_CODE) ? "(COMPANY_CODE='' OR COMPANY_CODE IS NULL)" : "COMPANY_CODE=@COMPANY_CODE");
            var param = new Dictionary<string, object>
            {
                { dbConn.ParamSyntax + "YEAR", obj.YEAR },
                { dbConn.ParamSyntax + "DOCUMENT_IND", obj.DOCUMENT_IND },
                { dbConn.ParamSyntax + "COMPANY_CODE", obj.COMPANY_CODE }
            };
            dbConn.ExecuteNonQuery(sql.Replace("@", dbConn.ParamSyntax), false, param);
            if (!string.IsNullOrEmpty(dbConn.ErrMsg.Trim()))
                throw new System.Exception(dbConn.ErrMsg.Trim());
        }
    }
}

/*
 * Plain property bags: AppSettings carries run options, of which IrasApiDAL reads CompanyCode,
 * userID, Year, REVISION and SUBMISSIONID to filter and key its SQL. IrasRecordType pairs a record
 * type with a count and a status.
 */
namespace Lorrerex.IRASAPI.Models
{
    public class AppSettings
    {
        public string Enviroment { get; set; }
        public string dbPath { get; set; }
        public string company { get; set; }
        public string userID { get; set; }
        public string Year { get; set; }
        public string argID { get; set; }
        public int ServerTypeId { get; set; }
        public int Id { get; set; }

        public string ServerTypeArgID { get; set; }
        public string Version_ID { get; set; }
        public bool Bypass { get; set; }
        public string DocumentId { get; set; }
        /// <summary>
        /// A null or empty value makes the DAL's detail queries and updates skip the company
        /// filter.
        /// </summary>
        public string CompanyCode { get; set; }

        public int REVISION { get; set; }
        public string IR8ATYPE { get; set; }
        public string SUBMISSIONID { get; set; }
        /// <summary>
        /// Held as text, defaulting to "false", rather than as a bool.
        /// </summary>
        public string TaxAgent { get; set; } = "false";
        public string PROXY { get; set; }
        public string RCB_NO { get; set; }
    }

    public class IrasRecordType
    {
        public string RecordType { get; set; }
        public int RecordCounts { get; set; }
        public string ProcessStatus { get; set; }
    }
}

/*
 * Turns IRAS API submission rows into status text and per-document summaries. GetRecordTypes
 * splits the rows by trimmed DOCUMENTID into four fixed groups: IR8A, IR8S, A8A and A8B. For each
 * group it sums TOTAL and asks ValidateStatus for one status that stands for the whole group.
 * GetStatus maps a single row's code to the same wording, and neither class keeps any state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lorrerex.IRASAPI.Models;
using Lorrerex.Dbcontext.IRAS.Models;
namespace Lorrerex.IRASAPI.BAL
{
    public class IrasApiBAL
    {

        public IrasApiBAL()
        {
           
        }

    }

    public class RecordTypeshandler
    {

        /// <summary>
        /// Compares the trimmed code with fixed letters in order: U or N gives Unvalidated, F gives
        /// Failed, and V and Y give the two success texts. Any other code gives an empty string,
        /// and a null code throws NullReferenceException on Trim.
        /// </summary>
        public string GetStatus(string SUB_STATUS)
        {
            string cStatus = string.Empty;
            if (SUB_STATUS.Trim() == "U" || SUB_STATUS.Trim() == "N")
            {
                return cStatus = "Unvalidated";
            }
            else if (SUB_STATUS.Trim() == "F" || SUB_STATUS.Trim() == "N")
            {
                return cStatus = "Failed";
            }
            else if (SUB_STATUS.Trim() == "V")
            {
                return cStatus = "Validation successful";
            }
            else if (SUB_STATUS.Trim() == "Y")
            {
                return cStatus = "Submission successful";
            }
            return cStatus;
        }
        /// <summary>
        /// Picks one status for a whole group by precedence, not by majority: any U or N row wins,
        /// then any F, V, Y and PS in that order. For example, codes Y, F and V give Failed. An
        /// empty list, or one with only other codes, gives an empty string.
        /// </summary>
        private string ValidateStatus(List<IrasApiModel> data)
        {
            string cStatus = string.Empty;

            if (data.Where(x => x.SUB_STATUS.Trim() == "U").Any() || data.Where(x => x.SUB_STATUS.Trim() == "N").Any())
            {
                cStatus = "Unvalidated";
            }
            else if (data.Where(x => x.SUB_STATUS.Trim() == "F").Any())
            {
                cStatus = "Failed";
            }
            else if (data.Where(x => x.SUB_STATUS.Trim()== "V" ).Any())
            {
                cStatus = "Validation successful";
            }
            else if (data.Where(x => x.SUB_STATUS.Trim() == "Y").Any())
            {
                cStatus = "Submission successful";
            }
            else if (data.Where(x => x.SUB_STATUS.Trim() == "PS").Any())
            {
                cStatus = "AIS Submission in progress.....";
            }
            return cStatus; 
            }
        public List<IrasRecordType> GetRecordTypes(List<IrasApiModel> IrasApiDoocument)
        {
            List<IrasRecordType> RecordTypes = new List<IrasRecordType>();

            // All four types are added even when no rows match; such an entry gets a count of zero
            // and an empty status, so callers always receive four entries in this order.
            var filteredData = IrasApiDoocument.Where(x=>x.DOCUMENTID.Trim() == "IR8A").ToList();
            
            RecordTypes.Add(new IrasRecordType() { RecordType = "IR8A", RecordCounts = filteredData.Sum(x => x.TOTAL), ProcessStatus = ValidateStatus(filteredData) });
            filteredData = IrasApiDoocument.Where(x => x.DOCUMENTID.Trim() == "IR8S").ToList();
            RecordTypes.Add(new IrasRecordType() { RecordType = "IR8S", RecordCounts = filteredData.Sum(x => x.TOTAL), ProcessStatus = ValidateStatus(filteredData) });
            filteredData = IrasApiDoocument.Where(x => x.DOCUMENTID.Trim() == "A8A").ToList();
            RecordTypes.Add(new IrasRecordType() { RecordType = "A8A", RecordCounts = filteredData.Sum(x => x.TOTAL), ProcessStatus = ValidateStatus(filteredData) });
            filteredData = IrasApiDoocument.Where(x => x.DOCUMENTID.Trim() == "A8B").ToList();
            RecordTypes.Add(new IrasRecordType() { RecordType = "A8B", RecordCounts = filteredData.Sum(x => x.TOTAL), ProcessStatus = ValidateStatus(filteredData) });
            return RecordTypes;
        }
    }
}

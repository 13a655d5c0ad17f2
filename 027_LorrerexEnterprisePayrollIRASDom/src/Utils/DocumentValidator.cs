/*
 * Checks employee identity numbers by field name and collects the failures. ValidateDocumentID
 * picks a check-digit routine from IrasUtils for each known field and adds an error entry for each
 * failed check. Errors exposes the accumulated list read-only. Entries build up across calls on
 * the same instance and are never cleared here.
 */
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Encodings;
using System.Text.Encodings.Web;
using System.Text.Unicode;
using Lorrerex.Enterprise.payroll.IRAS.Domain.Data;

namespace Lorrerex.Enterprise.payroll.IRAS.Domain.Utils
{
    public class DocumentValidator
    {
        private List<ErrorMessage> errors = new List<ErrorMessage>();
        public IReadOnlyList<ErrorMessage> Errors => errors.AsReadOnly();
        public void ValidateDocumentID(string empNo, string fieldName, string value)
        {

            // A tax account number must pass FINchkDigit and also equal the full number it
            // rebuilds, so a wrong final check letter is reported as well. A work pass number only
            // has to pass FINchkDigit, and an NRIC only CpfICCheckDigit. Field names other than
            // these three add nothing.
            if (fieldName == "INCOME_TAX_AC_NO")
            {

                bool blnValid = IrasUtils.FINchkDigit(value, out string checkFIN);
                if (!blnValid)
                {
                    ErrorLog("Employee ID: " + empNo + " FIN#: " + value + " Invalid FIN#");
                }
                else if (value != checkFIN)
                {
                    ErrorLog("Employee ID: " + empNo + " FIN#: " + value + " Invalid FIN#");
                }
            }
            else if (fieldName == "EMP_PASS_AC_NO")
            {
               bool blnValid = IrasUtils.FINchkDigit(value, out string checkFIN);
                if (!blnValid)
                {
                    ErrorLog("Employee ID: "+empNo+" WP#: " + value + " Invalid WP#");
                }
            }
            else if(fieldName=="NEW_IC")
            {
                        
                bool blnValid = IrasUtils.CpfICCheckDigit(value, out string cpfCheckDigit, out string icCheckDigit, out string icDigit);
                if (!blnValid)
                {
                    ErrorLog("Employee ID: " + empNo + " NRIC#: " + value + " Invalid NRIC#");
                }
            }
           
        }


        private void ErrorLog(string message)
        {
            // Every entry gets the same code, so callers can tell failures apart only by the
            // message text.
            errors.Add(new ErrorMessage
            {
                Code = "ValidationError: E1001",
                Error_Message = message
            });
        }
    }
}

/*
 * Checks identity numbers against the check-digit routines in IrasUtils and records an error for
 * each rejected value. The field name picks the rule, and a field name not handled below records
 * nothing. Errors accumulate across calls on one instance and are exposed read-only through
 * Errors.
 */
using Enterprise.PayrollApp.Common.Exceptions;

namespace Lorrerex.Enterprise.Epayroll.IRAS.Utils
{
    public class DocumentValidator
    {
        public IReadOnlyList<ErrorMessage> Errors => errors.AsReadOnly();
        List<ErrorMessage> errors = new List<ErrorMessage>();

        public void ValidateDocumentID(string empNo, string fieldName, string value)
        {
            string caculateCheckDigit;
            if (fieldName == "INCOME_TAX_AC_NO")
            {
                // FINchkDigit validates the format and also returns the rebuilt number. The value
                // must then equal that string exactly, so F1234567N passes and F1234567X is
                // logged.
                bool success = IrasUtils.FINchkDigit(value, out caculateCheckDigit);
                if (!success)
                {
                    ErrorLog($"Employee ID: {empNo} FIN#: {value} Invalid FIN#");
                    return;
                }
                else if (value != caculateCheckDigit)
                {
                    ErrorLog($"Employee ID: {empNo} FIN#: {value} Invalid FIN#");
                    return;
                }


            }
            else if (fieldName == "EMP_PASS_AC_NO")
            {
                // Work-pass numbers are checked only for format; the computed check character is
                // not compared with the value.
                bool success = IrasUtils.FINchkDigit(value, out caculateCheckDigit);
                if (!success)
                {
                    ErrorLog($"Employee ID: {empNo} WP#: {value} Invalid WP#");
                    return;
                }
            }
            else if (fieldName == "NEW_IC")
            {
                // Only the format result decides here; the returned check digits are discarded.
                bool success = IrasUtils.CpfICCheckDigit(value, out var cpfCheckDigit, out var icCheckDigit, out var icDigit);

                if (!success)
                {
                    ErrorLog($"Employee ID: {empNo} NRIC#: {value} Invalid NRIC#");
                }

            }



        }

        private void ErrorLog(string message)
        {
            // Every entry carries the same code, so only the message distinguishes one failure
            // from another.
            errors.Add(new ErrorMessage()
            {
                Code = "ValidationError: E1001",
                Error_Message = message
            });
        }
    }
}

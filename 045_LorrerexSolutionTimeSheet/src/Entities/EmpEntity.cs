/*
 * Extends the shared EmpEntity with batch, pay type, pay group, work group and pattern code
 * columns. Each is a string that starts empty, and each setter calls Set with the same column name
 * as its Field attribute before storing the value. Reading an unset column therefore gives an
 * empty string rather than null.
 */
using Lorrerex.Misc.Attributes;
using Lorrerex.Misc;

namespace Lorrerex.Solution.TimeSheet.Entities
{
    public class EmpEntity : Lorrerex.Solution.Shared.Entities.EmpEntity
    {
        string _batchNo = string.Empty;
        [Field("BATCH_NO", true)]
        public string BatchNo { get { return _batchNo; } set { Set("BATCH_NO"); _batchNo = value; } }

        string _payType = string.Empty;
        [Field("PAY_TYPE", true)]
        public string PayType { get { return _payType; } set { Set("PAY_TYPE"); _payType = value; } }

        string _payGroup = string.Empty;
        [Field("PAY_GROUP", true)]
        public string PayGroup { get { return _payGroup; } set { Set("PAY_GROUP"); _payGroup = value; } }

        string _workGroup = string.Empty;
        [Field("WORKGROUP", true)]
        public string WorkGroup { get { return _workGroup; } set { Set("WORKGROUP"); _workGroup = value; } }

        string _patternCode = string.Empty;
        [Field("PATTERN_CODE", true)]
        public string PatternCode { get { return _patternCode; } set { Set("PATTERN_CODE"); _patternCode = value; } }
    }
}

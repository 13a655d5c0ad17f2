/*
 * Holds one record with an integer ID and seven strings as auto-implemented properties, all null
 * or zero until set and never validated.
 */
using Lorrerex.DataUtil;
using Lorrerex.DbUtil;
using Lorrerex.WebUtil;
namespace Lorrerex.eSolution.eLeave.Class
{
    public class EmpCcGrpItem
    {
        public int ID { get; set; }
        public string EmpNo { get; set; }
        public string LinkCom { get; set; }
        public string LinkNo { get; set; }
        public string Apply { get; set; }
        public string Approve { get; set; }
        public string Role { get; set; }
        public string Leave_Code { get; set; }
    }
}

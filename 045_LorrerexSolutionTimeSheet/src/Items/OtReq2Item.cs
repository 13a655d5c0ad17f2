/*
 * Carries a list of overtime request entities together with shift data.
 */
using Lorrerex.Solution.Shared.Items;
using System.Collections.Generic;
using System.Linq;
using Lorrerex.Solution.Shared.Managers.Approval;
using Lorrerex.Solution.TimeSheet.Entities;

namespace Lorrerex.Solution.TimeSheet.Items
{
    public class OtReq2Item : BaseDataItem
    {
        public List<OtReq2Entity> OtReqs;

        /// <summary>
        /// Returns the first entry, or null when OtReqs is null or empty; the approval managers
        /// read OtReq.Id directly, so OtReqs needs an entry before they run.
        /// </summary>
        public OtReq2Entity OtReq
        {
            get
            {
                return (OtReqs != null && OtReqs.Any()) ? OtReqs[0] : null;
            }
        }

        public ShiftItem Shift { get; set; }
       
        public List<ShiftItem> Shifts { get; set; }
    }
}

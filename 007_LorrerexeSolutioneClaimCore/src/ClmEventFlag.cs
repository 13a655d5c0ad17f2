/*
 * Carries seven independent boolean flags about the claim event in progress, with no table
 * mapping. Each flag starts false, and nothing here stops combinations such as IsResubmit and
 * IsResubmitRejected both being true.
 */
using Lorrerex.eSolution.Class;

namespace Lorrerex.eSolution.eClaim.Core
{
    public  class ClmEventFlag
    {
        /// <summary>
        ///  Approver Flag
        /// </summary>
        public bool IsApprover
        {
            get;
            set;
        }

        public bool IsApproverEdit
        {
            get;
            set;
        }

        public bool IsEditRecordEvent
        {
            get;
            set;
        }
        
        public bool IsEditDraftRecordEvent
        {
            get;
            set;
        }
        
        public bool IsResubmitRejected 
        {
            get;
            set;
        }

        public bool IsResubmit
        {
            get;
            set;
        }

        /// <summary>
        /// IsTravelRequest has no link to the other six flags.
        /// </summary>
        public bool IsTravelRequest
        {
            get;
            set;
        }
    }
}

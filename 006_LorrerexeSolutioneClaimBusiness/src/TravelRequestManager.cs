/*
 * Reads the travel request setting and adds status conditions to a claim filter string during
 * resubmission. Both methods leave their ref arguments as they were when nothing applies.
 */
using System.Data;
using Lorrerex.eSolution.eClaim.Data;

namespace Lorrerex.eSolution.eClaim.Business
{
    public class TravelRequestManager
    {
        /// <summary>
        /// Retreive Travel Request Setting.
        /// </summary>
        public void RetriveTravelRequestSetting(DataTable dtTrvSetting, ref string sTemplateFile, ref string sTravelCode)
        {
            var dv = new DataView(dtTrvSetting) { RowFilter = "IS_REQUEST_FORM = 1" };
            if (dv.Count > 0)
            {
                sTemplateFile = dv[0]["TEMPLATE_FILE"].ToString().Trim();
                sTravelCode = dv[0]["CODE"].ToString().Trim();
            }
        }

        /// <summary>
        /// Logics for resubmit travel
        /// </summary>
        public void ManageReSubmitEvent(ref DbUtil.DbConnect dbConn, ref string sAppend, bool bRoleIsNotNull, bool bStatusIsNotNull,
                                        ClaimCardAdapter adpClaimCard, ClaimCardAdapter.Parameter prmClaimCard)
        {
            if (bRoleIsNotNull)
            {
                // A level below 1 keeps rows with no status; otherwise it keeps rows whose status
                // equals the level, for example level 2 adds " AND STATUS = '2' ".
                int iCurrentLevel = adpClaimCard.GetCurrentApproverLevel(ref dbConn, prmClaimCard);
                if (iCurrentLevel < 1)
                {
                    sAppend = sAppend + " AND (STATUS IS NULL OR STATUS ='')"; 
                }
                else
                {
                    sAppend = sAppend + " AND STATUS = '" + iCurrentLevel + "' "; 
                }
            }

            // Applied independently of the role check, so both status clauses can be appended.
            if (bStatusIsNotNull)
                sAppend = sAppend + " AND (STATUS = '' OR STATUS IS NULL) ";
        }
    }
}

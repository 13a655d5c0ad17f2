/*
 * Sends one HTML email when a claim reaches final approval. The email goes to every travel-admin
 * address found by GetAdminUserGroupEmailAddress, plus the HR address when the claim bought
 * insurance. Only the first row of dtClaim is used, for PURCHASE_INSURANCE and TRANS_NO. The
 * subject comes from the TemplateInfo table in dsTemplate, and the sender is sAdminEmailAddress.
 * GetAdminUserGroupEmailAddress reads setup values ending in "@trvAdmin" and looks up an email
 * account for the part before the '@'. It joins the found addresses with ";".
 */
using System;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.eClaim.Core;
using Lorrerex.eSolution.eClaim.Data;

namespace Lorrerex.eSolution.eClaim.Business
{
    public class FinalApproverEmailEvent
    {
        [CheckingKeys("MUNDI_TRAVEL_REQUEST")]
        public void NotifyAdminAndHrGroup
            (ref DbConnect dbConn, DataTable dtClaim,
            DataSet dsTemplate, string sHtmlBody, string sAdminEmailAddress , string sHrMailAddress)
        {
            if (dtClaim != null && dtClaim.Rows.Count > 0)
            {
                System.Boolean bPurchaseInsurance = dtClaim.Rows[0]["PURCHASE_INSURANCE"].ToString().ToBoolean();
                string sSubject = dsTemplate.Tables["TemplateInfo"].Rows[0]["FinalApprovedEmailSubject"].ToString();

                string UserEmail = GetAdminUserGroupEmailAddress(ref dbConn);

                if(bPurchaseInsurance){
                    // The admin list already ends with ";", so the HR address becomes its last
                    // entry. If the lookup returned null, the string concatenation leaves only the
                    // HR address.
                    UserEmail = UserEmail + sHrMailAddress;
                }

                string sTransNo = dtClaim.Rows[0]["TRANS_NO"].ToString();
                // Only an opening "<html>" tag is added in front of the supplied body.
                sHtmlBody = "<html>" + sHtmlBody;

                EmailStructure eStruct = new EmailStructure();
                eStruct.IsHtmlBody = true;
                eStruct.EmailContentWithLink = sHtmlBody;
                // The same body is used whether or not the mail carries a link.
                eStruct.EmailContentWithoutLink = sHtmlBody;
                eStruct.EmailReceiver = UserEmail;
                eStruct.EmailSender = sAdminEmailAddress;
                eStruct.EmailSubject = sSubject;
                eStruct.TransNo = sTransNo.Trim();
                eStruct.IsRejectedClaim = false;

                eStruct.SendEmail(ref dbConn);
            }
        }

        public string GetAdminUserGroupEmailAddress(ref DbConnect dbConn)
        {
            // Returns null when the query fails, and an empty string when it finds no rows.
            if (!dbConn.OpenTable("SELECT PARAM FROM E_SETUP0 WHERE PARAM like '%@trvAdmin'", false, "dtTrvAdmin"))
            {
                return null;
            }

            string sEmailReceivers = "";
            DataTable dt = dbConn.dbDataSet.Tables["dtTrvAdmin"];
            EmailCommonAdapter objEmailAdp = new EmailCommonAdapter();

            if (dt != null && dt.Rows.Count > 0)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    // Only the text before the first '@' is passed to GetEmailAcc as the lookup
                    // key.
                    string[] sarrAdmin = dr["PARAM"].ToString().Split('@');

                    string sEmailReceiver = objEmailAdp.GetEmailAcc(ref dbConn, sarrAdmin[0].Trim());
                    if (!string.IsNullOrEmpty(sEmailReceiver))
                    {
                        // Each address is trimmed and followed by ";", so a non-empty result
                        // always ends with a separator.
                        sEmailReceivers += sEmailReceiver.Trim() + ";";
                    }
                }
            }
            else
            {
                sEmailReceivers = "";
            }

            return sEmailReceivers;
        }
    }
}

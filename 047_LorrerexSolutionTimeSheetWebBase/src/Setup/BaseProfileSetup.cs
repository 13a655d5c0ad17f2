/*
 * Shows up to three tab-and-frame pairs (allowance, rounding, ratio), each frame loading its own
 * setup page. On the first request only, every frame's src gets the same AES-encrypted
 * "module=TimeSheet" query string. Each pair is shown only when its code appears in the
 * comma-separated TimeSheetToken.ShiftProfile list. Postbacks leave both src and visibility as
 * they were.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using Lorrerex.Misc.Utils;

using Lorrerex.Solution.TimeSheet.Web.Base.Core;

namespace Lorrerex.Solution.TimeSheet.Web.Base.Setup
{
    public class BaseProfileSetup : BasePage
    {
        #region Control Declaration

        /// <summary>
        /// Each li control is paired with the fra control of the same suffix, and the two are
        /// always shown or hidden together.
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlGenericControl liAllowance;
        protected System.Web.UI.HtmlControls.HtmlGenericControl liRound;
        protected System.Web.UI.HtmlControls.HtmlGenericControl liRatio;

        protected System.Web.UI.HtmlControls.HtmlGenericControl fraAllowance;
        protected System.Web.UI.HtmlControls.HtmlGenericControl mainframe1;

        protected System.Web.UI.HtmlControls.HtmlGenericControl fraRound;
        protected System.Web.UI.HtmlControls.HtmlGenericControl mainframe2;

        protected System.Web.UI.HtmlControls.HtmlGenericControl fraRatio;
        protected System.Web.UI.HtmlControls.HtmlGenericControl mainframe3;

        #endregion
        #region Page Events

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // The whole name=value text is encrypted as one value, so the child pages receive
                // one opaque token instead of a readable parameter.
                string _queryString = EncryptUtil.AesEncrypt(string.Format("module=TimeSheet"));

                mainframe1.Attributes.Add("src", string.Format("ProfileAllowanceSetup.aspx?{0}", _queryString));
                mainframe2.Attributes.Add("src", string.Format("ProfileRoundSetup.aspx?{0}", _queryString));
                mainframe3.Attributes.Add("src", string.Format("ProfileRatioSetup.aspx?{0}", _queryString));

                // Trimming lets a list such as "ALW, RATIO" match; the codes are still compared
                // exactly and case-sensitively below.
                string[] shiftProfiles = TimeSheetToken.ShiftProfile.Split(',');
                if (shiftProfiles.Length > 0)
                    for (int i = 0; i < shiftProfiles.Length; i++)
                        shiftProfiles[i] = shiftProfiles[i].Trim();

                // Everything starts hidden so only listed codes turn a pair on; "ALW, RATIO" shows
                // allowance and ratio and leaves rounding hidden.
                liAllowance.Visible = false;
                fraAllowance.Visible = false;
                liRound.Visible = false;
                fraRound.Visible = false;
                liRatio.Visible = false;
                fraRatio.Visible = false;

                if (shiftProfiles.Contains("ALW"))
                {
                    liAllowance.Visible = true;
                    fraAllowance.Visible = true;
                }

                if (shiftProfiles.Contains("RND"))
                {
                    liRound.Visible = true;
                    fraRound.Visible = true;
                }

                if (shiftProfiles.Contains("RATIO"))
                {
                    liRatio.Visible = true;
                    fraRatio.Visible = true;
                }
            }
        }

        #endregion
    }
}

/*
 * Replaces the page's standard entitlement fields with a custom summary when a session template is
 * set. The template, ELeaveSession.LblEntInfo, holds "#"-prefixed tokens. Each token is swapped
 * for the Text of a matching text box, and the result is added to pnlLeaveInfo as a new label. An
 * empty template leaves the page as it is.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;
using System.Data.OleDb;

namespace Lorrerex.eSolution.eLeave
{
    public partial class LeaveView : ELeaveBasePage
    {
        /// <summary>
        /// Runs at PreRender, after the postback event handlers, so the text box values it reads
        /// are those the handlers left.
        /// </summary>
        protected void Page_PreRender(object sender, EventArgs e)
        {
            //如果此时后台有代码对LblEntInfo赋值则按后台赋值输出
            if (ELeaveSession.LblEntInfo != "")
            {
                // Hiding these controls stops them rendering, but their Text is still read by the
                // replacements below. Other text boxes used below, such as txtFullYear or txtOIL,
                // keep whatever visibility they had.
                lblFullEntitle.Visible = false;
                lblBF.Visible = false;
                lblCurrentEntitle.Visible = false;
                lblTaken.Visible = false;
                lblBalance.Visible = false;
                lblAdjust.Visible = false;
                txtFullEntitle.Visible = false;
                txtBF.Visible = false;
                txtCurrentEntitle.Visible = false;
                txtTaken.Visible = false;
                txtBalance.Visible = false;
                txtAdjust.Visible = false;
                txtYtdAllocation.Visible = false;
                txtBfMinusTaken.Visible = false;
                txtBfMinusTotalTaken.Visible = false;
                txtFullBfMinusTaken.Visible = false;
                
                // A new label is built and added on each request that has a template, so the
                // summary reflects the current values each time.
                Label l_lblEntInfo = new Label();
                l_lblEntInfo.Text = ELeaveSession.LblEntInfo;
                // Order matters: every longer token starting with "#BF" must be replaced before
                // "#BF" below. Otherwise "#BF" would match inside them and leave fragments
                // such as "MINUSTAKEN" after the brought-forward value.
                l_lblEntInfo.Text = l_lblEntInfo.Text.Replace("#BFMINUSTAKEN", txtBfMinusTaken.Text);
                l_lblEntInfo.Text = l_lblEntInfo.Text.Replace("#BFMINUSTOTALTAKEN", txtBfMinusTotalTaken.Text);
                l_lblEntInfo.Text = l_lblEntInfo.Text.Replace("#TXBFMINUSTOTALTAKEN", txtTxBfMinusTotalTaken.Text);
                l_lblEntInfo.Text = l_lblEntInfo.Text.Replace("#TXTTOCLEAR", txtToClear.Text);
                l_lblEntInfo.Text = l_lblEntInfo.Text.Replace("#FULLBFMINUSTAKEN", txtFullBfMinusTaken.Text);
                l_lblEntInfo.Text = l_lblEntInfo.Text.Replace("#BFMINUSTTAKENADJU", txtBfMinusTTakenAdju.Text);
                // Replace is case-sensitive and leaves text without a token unchanged. For
                // example, template "B/F #BF, taken #TAKEN" with txtBF "3" and txtTaken "1" ends
                // as "B/F 3, taken 1".
                l_lblEntInfo.Text = l_lblEntInfo.Text.Replace("#BF", txtBF.Text);
                l_lblEntInfo.Text = l_lblEntInfo.Text.Replace("#FULLENTITLE", txtFullEntitle.Text);
                l_lblEntInfo.Text = l_lblEntInfo.Text.Replace("#ADJUST", txtAdjust.Text);
                l_lblEntInfo.Text = l_lblEntInfo.Text.Replace("#CURRENTENTITLE", txtCurrentEntitle.Text);
                l_lblEntInfo.Text = l_lblEntInfo.Text.Replace("#TAKEN", txtTaken.Text);
                l_lblEntInfo.Text = l_lblEntInfo.Text.Replace("#BALANCE", txtBalance.Text);
                l_lblEntInfo.Text = l_lblEntInfo.Text.Replace("#FULLYEAR", txtFullYear.Text);
                l_lblEntInfo.Text = l_lblEntInfo.Text.Replace("#TOTALTAKEN", txtTotalTaken.Text);
                l_lblEntInfo.Text = l_lblEntInfo.Text.Replace("#TOTALBALANCE", txtTotalBalance.Text);
                l_lblEntInfo.Text = l_lblEntInfo.Text.Replace("#OIL", txtOIL.Text);
                l_lblEntInfo.Text = l_lblEntInfo.Text.Replace("#TOTALENTITLE", txtTotalEntitle.Text);
                l_lblEntInfo.Text = l_lblEntInfo.Text.Replace("#YTDALLOCATION", txtYtdAllocation.Text);
                l_lblEntInfo.Text = l_lblEntInfo.Text.Replace("#FORFEIT", txtForfeit.Text);
                l_lblEntInfo.Text = l_lblEntInfo.Text.Replace("#LOGINENTITLE", txtLoginPeriodEntitle.Text);
                l_lblEntInfo.Text = l_lblEntInfo.Text.Replace("#LOGINBALANCE", txtLoginPeriodBalInfo.Text);
                l_lblEntInfo.Text = l_lblEntInfo.Text.Replace("#LOGINTAKEN", txtLoginPeriodTakenInfo.Text);
                // The label is appended after the panel's existing child controls.
                pnlLeaveInfo.Controls.Add(l_lblEntInfo);
            }
        }
    }
}

/*
 * Builds leave-entitlement display data for a leave page. GetMaxChildYear picks a child-year
 * limit: the leave code's value, then the token's, else 7. GetLblEntInfo takes an HTML template of
 * read-only labelled boxes and fills its #-placeholders with figures. When transaction rows exist,
 * the row for the requested month fills the month fields and the December row fills the yearly
 * totals. Otherwise only the passed balance and taken values are used and every other placeholder
 * is blanked. An argument equal to -999.999 counts as not supplied.
 */
using System;
using System.Collections.Generic;
using Lorrerex.eSolution.Adapter;
using Lorrerex.eSolution.Class;
using Lorrerex.DataUtil;
using Lorrerex.WebUtil;
using Lorrerex.Engine.Leave.Class;
using Lorrerex.DbUtil;
using System.Web;

namespace Lorrerex.Engine.Leave
{
    #region Leave Class
    public partial class Leave_Handler : EngineLeavePage
    {
        public int GetMaxChildYear(TokenItem itmToken, LvCodeItem itmCode)
        {
            // The starting value 99 is always overwritten by one of the branches below.
            int i = 99;

            // A positive value on the leave code wins over the token; for example, a ChildYear of
            // 12 returns 12 whatever the token holds.
            if (itmCode.ChildYear > 0)
                i = Convert.ToInt32(itmCode.ChildYear);
            else
            {
                // Convert.ToInt32 throws a FormatException if the token text is not numeric; an
                // empty string falls back to 7.
                if (itmToken.ChildYear != "")
                    i = Convert.ToInt32(itmToken.ChildYear);
                else
                    i = 7;
            }

            return i;
        }

        public bool GetLblEntInfo(List<EmpLvtxItem> lEmpLvtx, TokenItem itmToken, 
            double Adjust, double Forfeit, double Taken, double Balance, 
            string sMonth, ref String LblEntInfo)
        {
            LblEntInfo = "<span id='lbl1' style='font-weight:bold;'>YTD Total :</span><input name='txt1' type='text' value='#FULLENTITLE' readonly='readonly' id='txt1' style='width:50px;' />"
                                  + "<span id='lbl2' style='font-weight:bold;'>B/F :</span><input name='txt2' type='text' value='#BF' readonly='readonly' id='txt2' style='width:50px;' /> "
                                  + "<span id='lbl3' style='font-weight:bold;'>Adjust :</span> <input name='txt3' type='text' value='#ADJUST' readonly='readonly' id='txt3' style='width:50px;' /> "
                                  + "<span id='lbl4' style='font-weight:bold;'>YTD Enttl :</span> <input name='txt4' type='text' value='#CURRENTENTITLE' readonly='readonly' id='txt4' style='width:50px;' />"
                                  + "<span id='lbl5' style='font-weight:bold;'>YTD Taken :</span><input name='txt5' type='text' value='#TAKEN' readonly='readonly' id='txt5' style='width:50px;' />"
                                  + "<span id='lbl6' style='font-weight:bold;'>YTD Bal :</span><input name='txt6' type='text' value='#BALANCE' readonly='readonly' id='txt6' style='width:50px;' />";

            // A non-empty template from the token replaces the built-in one and may use
            // placeholders the built-in lacks, such as #TOTALBALANCE or #FORFEIT.
            if (!string.IsNullOrEmpty(itmToken.LblEntInfo))
                LblEntInfo = itmToken.LblEntInfo;


            if (lEmpLvtx.Count > 0)
            {
                // Month is compared as an exact string, so "1" and "01" do not match; if no row
                // matches, the month placeholders stay unreplaced.
                EmpLvtxItem item = lEmpLvtx.Find(delegate(EmpLvtxItem bk) { return bk.Month == sMonth; });

                if (item != null)
                {
                    double sBf = item.TxBf;

                    // B/F is shown net of the adjustment; for example, TxBf 10 with Adjust 2
                    // displays 8.
                    if (Adjust != -999.999)
                        sBf = item.TxBf - Adjust;

                    LblEntInfo = LblEntInfo.Replace("#BALANCE", item.TxBalance.ToString().Trim());

                    LblEntInfo = LblEntInfo.Replace("#TAKEN", item.TxTake.ToString().Trim());
                    LblEntInfo = LblEntInfo.Replace("#CURRENTENTITLE", item.TxEntitle.ToString().Trim());
                    LblEntInfo = LblEntInfo.Replace("#BF", sBf.ToString().Trim());
                    LblEntInfo = LblEntInfo.Replace("#FULLENTITLE", item.TxTotal.ToString().Trim());
                }

                // For month "12" the row already found is reused; if there is no December row,
                // item is null and the yearly totals are skipped.
                if (sMonth != "12")
                {
                    item = lEmpLvtx.Find(delegate(EmpLvtxItem bk) { return bk.Month == "12"; });
                }

                if (item != null)
                {
                    LblEntInfo = LblEntInfo.Replace("#TOTALBALANCE", item.TxBalance.ToString().Trim());

                    LblEntInfo = LblEntInfo.Replace("#TOTALTAKEN", item.TxTake.ToString().Trim());
                    LblEntInfo = LblEntInfo.Replace("#FULLYEAR", item.TxEntitle.ToString().Trim());
                    LblEntInfo = LblEntInfo.Replace("#TOTALENTITLE", item.TxTotal.ToString().Trim());
                }

                // In this branch an unsupplied forfeit or adjust leaves its placeholder text in
                // the output.
                if (Forfeit != -999.999)
                    LblEntInfo = LblEntInfo.Replace("#FORFEIT", Forfeit.ToString().Trim());
                if (Adjust != -999.999)
                    LblEntInfo = LblEntInfo.Replace("#ADJUST", Adjust.ToString().Trim());
            }
            else
            {
                // With no rows, only balance and taken come from the arguments; the blanking below
                // removes them when they were not supplied.
                if (Balance != -999.999)
                    LblEntInfo = LblEntInfo.Replace("#BALANCE", Balance.ToString().Trim());

                if (Taken != -999.999)
                    LblEntInfo = LblEntInfo.Replace("#TAKEN", Taken.ToString().Trim());

                LblEntInfo = LblEntInfo.Replace("#CURRENTENTITLE", "");
                LblEntInfo = LblEntInfo.Replace("#BF", "");
                LblEntInfo = LblEntInfo.Replace("#FULLENTITLE", "");

                LblEntInfo = LblEntInfo.Replace("#TOTALBALANCE", "");
                LblEntInfo = LblEntInfo.Replace("#TOTALTAKEN", "");
                LblEntInfo = LblEntInfo.Replace("#FULLYEAR", "");
                LblEntInfo = LblEntInfo.Replace("#TOTALENTITLE", "");

                LblEntInfo = LblEntInfo.Replace("#FORFEIT", "");
                LblEntInfo = LblEntInfo.Replace("#ADJUST", "");

                LblEntInfo = LblEntInfo.Replace("#BALANCE", "");
                LblEntInfo = LblEntInfo.Replace("#TAKEN", "");
            }
            // The result is returned through the ref string; the return value is always true.
            return true;
        }
    }
}
#endregion

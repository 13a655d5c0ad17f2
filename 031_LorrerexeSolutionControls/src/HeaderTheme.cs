/*
 * Chooses at most one seasonal theme for a page and runs it. FestivalRecognition reads two
 * comma-separated lists of date ranges from the setup table through the shared connection, and
 * GetDateType tests today's date against each range. The resulting tag selects XmasTheme or
 * CNYTheme in RunHeaderTheme; an empty tag runs neither.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;

using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.Controls
{
    public class HeaderTheme
    {
        private Page pOperatePage;
        private DbConnect dbConn = null;
        string sErrMsg = string.Empty;
        private Image imgLogo;

        public HeaderTheme(Page pOperatePage, Image img, ref DbConnect dbConn)
        {
            this.dbConn = dbConn;
            this.pOperatePage = pOperatePage;
            imgLogo = img;
        }
        public void RunHeaderTheme()
        {
            // An empty result, from a database failure or from no matching range, falls to default
            // and leaves the page unchanged.
            switch (FestivalRecognition())
            {
                case "XMAS":
                    XmasTheme xmas = new XmasTheme(pOperatePage, ref dbConn);
                    xmas.RunTheme();
                    break;
                case "CNY":
                    CNYTheme cny = new CNYTheme(pOperatePage,imgLogo, ref dbConn);               
                    cny.RunTheme();
                    break;
                default:
                    break;
            }          
        }

        /// <summary>
        /// 节日识别
        /// </summary>
        /// <returns></returns>
        private string FestivalRecognition()
        {
            string sFestival = string.Empty;

            //1.圣诞节锦上添花
            string strSQL = "select VALUE from E_SETUP0 where PARAM='js_xmas'";
            bool bRes = dbConn.OpenTable(strSQL, false, "E_SETUP0");
            if (!bRes)
            {
                // A failure on either query returns empty, discarding any match already found, and
                // leaves the error text in sErrMsg.
                sErrMsg = dbConn.ErrMsg;
                return string.Empty;
            }

            if (dbConn.dbDataSet.Tables["E_SETUP0"].Rows.Count > 0)
            {
                string[] strDate = dbConn.dbDataSet.Tables["E_SETUP0"].Rows[0]["VALUE"].ToString().Trim().Split(new Char[] { ',' });
                if (strDate.Length != 0)
                    sFestival = GetDateType(strDate, "XMAS");             
            }
            dbConn.dbDataSet.Tables["E_SETUP0"].Dispose();
            
            //2.春节锦上添花
            strSQL = "select VALUE from E_SETUP0 where PARAM='js_cny'";
            bRes = dbConn.OpenTable(strSQL, false, "E_SETUP0");
            if (!bRes)
            {
                sErrMsg = dbConn.ErrMsg;
                return string.Empty;
            }

            if (dbConn.dbDataSet.Tables["E_SETUP0"].Rows.Count > 0)
            {
                string[] strDate = dbConn.dbDataSet.Tables["E_SETUP0"].Rows[0]["VALUE"].ToString().Trim().Split(new Char[] { ',' });
                // Christmas takes priority: the new-year ranges are tested only when no Christmas
                // range matched.
                if (strDate.Length != 0 && sFestival == string.Empty) 
                    sFestival = GetDateType(strDate, "CNY");
            }
            dbConn.dbDataSet.Tables["E_SETUP0"].Dispose();

            
            return sFestival;

        }

        /// <summary>
        /// Returns sType when any entry is a from-to pair that contains today, and empty otherwise.
        /// Each entry is split on '-' and counts only if it gives exactly two parts, so dates that
        /// themselves contain a hyphen make the entry be skipped. A date that Convert.ToDateTime
        /// cannot parse throws out of this method.
        /// </summary>
        public string GetDateType(string[] sDate,string sType)
        {
            string sFestival = string.Empty;
            bool bIsValid = false;
            foreach (string sCurrentDate in sDate)
            {
                string[] dates = sCurrentDate.Split(new Char[] { '-' });
                if (dates.Length == 2)
                {
                    DateTime sFrom = Convert.ToDateTime(dates[0]);
                    DateTime sTo = Convert.ToDateTime(dates[1]);

                    DateTime sToday = DateTime.Now.Date;
                    TimeSpan spanFrom = sToday.Subtract(sFrom);
                    TimeSpan spanTo = sTo.Subtract(sToday);
                    // Both ends are inclusive: today equal to the from date, or equal to the to
                    // date, gives 0 days, which passes.
                    if (spanFrom.Days >= 0 && spanTo.Days >= 0)
                    {
                        bIsValid = true;
                        break;
                    }
                    else
                    {
                        bIsValid = false;                   
                    }
                }
            }
            if (bIsValid)
            {           
                sFestival = sType;
            }
            return sFestival;

        }


    }
}

/*
 * Builds and registers the Christmas page decoration. GenerateScript joins four pieces in a fixed
 * order: the snowfall and jQuery library tags, a ready handler that injects styles and two divs
 * and starts the animation, the two animation functions, and the snowfall settings. RunTheme
 * registers the result under one key, and IsValid separately reads the Christmas date ranges from
 * the setup table through the shared connection.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.Controls
{
    public class XmasTheme
    {
        private DbConnect dbConn = null;

        private Page pOperatePage;
        string sErrMsg = string.Empty;
        /// <summary>
        /// Resolved at construction, which needs a live HTTP request.
        /// </summary>
        private string sThemePath = HttpContext.Current.Server.MapPath("~/Theme");


        //构造函数
        public XmasTheme(Page pOperatePage,ref DbConnect dbConn)
        {
            this.dbConn = dbConn;
            this.pOperatePage = pOperatePage;
        }
        /// <summary>
        /// 生成javascript
        /// </summary>
        /// <returns></returns>
        private string GenerateScript()
        {
            //页面样式         
            string strHeadScript = "<script type='text/javascript' src='js/snowstorm.js'></script>";
          
            // The snowfall script tag comes first because the settings block at the end assigns to
            // its global snowStorm object as soon as it is parsed, outside the ready handler.
            strHeadScript += "<script type='text/javascript' src='js/jquery.js'></script>";

            string strStyle = @"<style type=text/css>";
                  strStyle +="#box {";
                  strStyle +="background-repeat:no-repeat;";
                  strStyle +="height: 86px;";
                  strStyle +="width: 180px;";
                  strStyle +="right:20px;";
                  strStyle +="top:25px;";
                  strStyle +="position:absolute;}";
                  strStyle +="#HeadBg{";
                  strStyle +="height:20px;";
                  strStyle +="width:100%;";
                  strStyle +="position:absolute;";
                  strStyle +="background-image:url(Theme/image/bg.gif);";
                  strStyle +="top:0px;left:0px;z-index:100;}";
                  strStyle +="</style>";

            //背景div
            string strBackground = "<div id=HeadBg></div>";
            //背景div
            string strDiv = "<div id=box></div>";

            // Style and div markup are spliced into single-quoted script literals, so their
            // attribute values stay unquoted; a single quote inside them would break the script.
            string strHeadStyle = @"$('head').append('" + strStyle + "');";
            string strHeadDiv = @"$('body').append('"+ strBackground+strDiv+"');";
            //页面动画                         

            string strScript = "<script type='text/javascript'>";
                   strScript +="$(document).ready(function(){";
                   strScript += strHeadStyle+strHeadDiv;
                   // SkitoLeft starts only after the divs exist, since both animation functions
                   // look up #box.
                   strScript +="SkitoLeft();});</script>";

            string strFunction = @"<script type='text/javascript'>";
            //右->左
                   strFunction +="function SkitoRight(){";
                   strFunction +="$('#box').css('background-image','url(Theme/image/santaRight.gif)');";
                   strFunction +="$('#box').animate({opacity:'1'},2000);";
                   // Fades in over 2 s, then slides and fades out over 5.5 s by body width minus
                   // box width minus 250 px; for example, a 1280 px body and the 180 px box give a
                   // move of 850 px.
                   strFunction +="$('#box').animate({opacity:'0',right: '-='+($('body').width()-$('#box').width()-250)}, 5500);";
                   // The two functions schedule each other 30 s after each call, so the image
                   // alternates direction indefinitely, and the 7.5 s of queued animation ends
                   // well before the next call.
                   strFunction +="setTimeout(SkitoLeft,30000); }";
            //左->右
            strFunction +="function SkitoLeft(){";
            strFunction +="$('#box').css('background-image','url(Theme/image/santaLeft.gif)');";
            strFunction +="$('#box').animate({opacity:'1'},2000);";
            // Mirrors SkitoRight: '+=' raises the right offset, moving the box left by the same
            // distance.
            strFunction +="$('#box').animate({opacity:'0',right: '+='+($('body').width()-$('#box').width()-250)}, 5500);";
            strFunction +="setTimeout(SkitoRight,30000); }";

            strFunction += "</script>";

            //雪花样式和个数设置
            string strJScript = "<script type='text/javascript'>";
                   strJScript +="snowStorm.followMouse = true;";
                   // Caps the flake count at 300 and lets all 300 be active at once.
                   strJScript +="snowStorm.flakesMax = 300;";
                   strJScript +="snowStorm.flakesMaxActive = 300;";
                   strJScript +="snowStorm.snowCharacter = '<span style=font-size:20px; font-weight:bold;>*</span>';";
                   strJScript +="</script>";

            return strHeadScript + strScript + strFunction + strJScript;
        }
        /// <summary>
        /// 输出锦上添花
        /// </summary>
        public void RunTheme()
        {
            string strScript = GenerateScript();
            if (!string.IsNullOrEmpty(strScript))
            {
                // Registered under the key XmasScript; a second registration with the same key on
                // the page is ignored.
                pOperatePage.RegisterClientScriptBlock("XmasScript", strScript);
            }
        }
        /// <summary>
        /// 节日识别
        /// </summary>
        /// <returns></returns>
        private bool IsValid()
        {
            bool bValid = false;
            string strSQL = "select VALUE from E_SETUP0 where PARAM='js_xmas'";
            bool bRes = dbConn.OpenTable(strSQL, false, "E_SETUP0");
            if (!bRes)
            {
                sErrMsg = dbConn.ErrMsg;
                return bValid;
            }

            if (dbConn.dbDataSet.Tables["E_SETUP0"].Rows.Count > 0)
            {
                string[] strDate = dbConn.dbDataSet.Tables["E_SETUP0"].Rows[0]["VALUE"].ToString().Trim().Split(new Char[] { ',' });
                if (strDate.Length != 0)
                {
                    try
                    {
                        bool bIsValid = false;
                        foreach (string sDate in strDate)
                        {
                            // Each comma-separated entry must split on '-' into exactly two dates,
                            // and other entries are skipped; a date that fails to parse sends
                            // control to the catch, which gives false.
                            string[] dates = sDate.Split(new Char[] { '-' });
                            if (dates.Length == 2)
                            {
                                DateTime sFrom = Convert.ToDateTime(dates[0]);
                                DateTime sTo = Convert.ToDateTime(dates[1]);
                                DateTime sDate1 = DateTime.Now;
                                // Compares the current moment including the time of day, so a
                                // to-date with no time counts as its midnight, and the rest of
                                // that last day falls outside the range.
                                if (sDate1 >= sFrom && sDate1 <= sTo)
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
                        bValid = bIsValid;
                    }
                    catch
                    {
                        bValid = false;
                    }
                }
            }
            else            
                bValid = false;
            return bValid;

        }       
    }
}

/*
 * Puts a seasonal decoration on a page: RunTheme swaps the supplied logo image for the theme logo
 * and registers one client script block that GenerateScript builds as a string. When the page is
 * ready, the script injects style rules and a container div, pins the container near the right
 * edge, and fills an inner element with a plugin movie that changes every ten seconds. Clicking
 * that inner element hides the whole container.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;

using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.Controls
{
    public class CNYTheme
    {
        private Page pOperatePage;
        private Image imgLogo;
        /// <summary>
        /// Resolved when the object is constructed, so construction needs a live HTTP request;
        /// HttpContext.Current is null outside one.
        /// </summary>
        private string sThemePath = System.Web.HttpContext.Current.Server.MapPath("~/Theme/CNYTheme/");
        private DbConnect dbConn = null;

        private string sErrMsg = string.Empty;

        public CNYTheme(Page pOperatePage,Image img, ref DbConnect dbConn)
        {
            this.dbConn = dbConn;
            this.pOperatePage = pOperatePage;
            imgLogo = img;
        }

        /// <summary>
        /// 生成javascript
        /// </summary>
        /// <returns></returns>
        private string GenerateScript()
        {
           
             //页面样式
            string strStyle = @"<style type=text/css>";
                   strStyle +="#Container";
                   strStyle +="{width:190px; height:90px; position:absolute;top: 0px;background-image:url(Theme/CNYTheme/bg.gif); ";
                   strStyle +="text-align:center;background-position:top; background-repeat:no-repeat;}";
                   strStyle +="#head {position:relative; text-align:right; cursor:pointer; font-size:12px;}";
                   strStyle += "#Flash{position:relative;}";

            //锦上添花div
            string strDiv = @"<div id=Container ></div>";

            //关闭按钮div及事件
            string strClose = @"<div id=Flash onclick=CloseAll()></div>";

            string strScript= @"<script type='text/javascript' src='js/jquery.js'></script>";

                   strScript+=@"<script type='text/javascript'>$(document).ready(function(){";
                   // The style and div markup are spliced into single-quoted script literals,
                   // which is why their attribute values are unquoted; a single quote added to
                   // them would end the literal early.
                   strScript += "$('head').append('" + strStyle + "');";
                   strScript += "$('body').append('" + strDiv + "');";
                   //锦上添花初始化位置,注意最后一个页面加载时,滚动条尚未加载,导致锦上添花显示位置不对.
                   strScript += "$('#Container').css({left:($('body').width()-170)+'px'});";
                   strScript += "$('#Container').append('" + strClose + "');";
                   strScript += "});</script>";

            //锦上添花js脚本
            //flash使用随机方法
            strScript +="<script type='text/javascript'>";
            strScript +="var iFileName=0; ";
            strScript +="function getFlash(){ ";
            // Picks a movie number from 1 to 5. parseInt(6*random) gives 0–5 and 0 is bumped to 1,
            // so 1 is twice as likely as the others; a repeat of the last number recurses to draw
            // again, so the same movie never plays twice in a row.
            strScript +="var iRam=parseInt(6*Math.random());";
            strScript +="if(iRam==0)";
            strScript +=" iRam=1;";
            strScript +="if(iRam==iFileName){";
            strScript +="getFlash(); return ;}";
            strScript +="else iFileName=iRam;";
            strScript +="var FlashScript='<object classid=clsid:D27CDB6E-AE6D-11cf-96B8-444553540000 '; ";
            strScript +="FlashScript+='codebase=http://download.macromedia.com/pub/shockwave/cabs/flash/swflash.cab#version=7,0,19,0 width=80 height=80>';";           
            strScript +="FlashScript+=' <param name=movie value=Theme/CNYTheme/'+iFileName+'.swf /><param name=quality  value=high /> <param name=wmode ';";
            strScript += "FlashScript+=' value=transparent /></object>';";
            
            strScript +="$('#Flash').html('');";
            strScript +="$('#Flash').html(FlashScript);";
            // Re-arms itself, so getFlash runs every 10 s for the life of the page.
            strScript +="setTimeout(getFlash,10000);}";
            strScript +="function CloseAll(){";
            strScript +="var obj=document.getElementById('Container');";
            strScript +="obj.style.visibility='hidden'};";
            strScript +="getFlash();";
            strScript +="</script>";
         
            return strScript;  
        }

        /// <summary>
        /// 设置外部图标
        /// </summary>
        public void RunTheme()
        {
            // Overwrites the caller's image settings with the theme logo at 175×80.
            imgLogo.ImageUrl = "~/Theme/CNYTheme/LOGO.gif";
            imgLogo.Height = 80;
            imgLogo.Width = 175;  

            string strScript = GenerateScript();
            if (!string.IsNullOrEmpty(strScript))
            {
                pOperatePage.RegisterClientScriptBlock("CnyScript", strScript);
            }
        }

    }
}

/*
 * Renders a panel used as a pop-up detail layer under a clicked table cell, by registering a
 * client script once per page that positions, shows and fills it. In the browser, popup(obj,
 * parameter1) toggles. If the shared CellLayer element is visible, it and this panel are hidden.
 * Otherwise CellLayer is laid over the clicked cell's offset parent as a header copy, and the
 * panel is placed just below it. Both are then shown, and the function named by PopupMethod is
 * called to fetch content, which displayLayer_callback writes into the panel. The script relies on
 * jQuery and on an element with id CellLayer already on the page.
 */
using System;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.Web.Controls;

namespace Lorrerex.Solution.Claim.Web.Base.Controls
{
    public class BaseTravelPopupPanel : Panel
    {
        /// <summary>
        /// Name of a client-side function, written into the script verbatim and called as
        /// Name(parameter1, displayLayer_callback, CallFailed). It must be set before pre-render,
        /// because the script text is built then.
        /// </summary>
        public string PopupMethod { get; set; }

        protected override void OnPreRender(EventArgs e)
        {
            // ClientID is read at pre-render, after the control tree is built, so the script
            // targets the panel's rendered id rather than its server ID.
            string clientID = ClientID;

            // The block is keyed only by the fixed name PopupScript. On a page with several of
            // these panels, only the first to pre-render registers, so its ClientID and
            // PopupMethod are the ones baked into the shared functions.
            if (!Page.ClientScript.IsClientScriptBlockRegistered("PopupScript"))
            {
                #region Javascript

                // Positions are sums of offsetLeft or offsetTop up the offsetParent chain. For
                // example, a cell 10px inside a parent at 100px gives findPosX 110, and the script
                // subtracts 1 to get 109. findPosY adds the element's own height so the panel
                // starts below the row; findTop does not, so the header overlay sits on the row
                // itself.
                string script = @"
                    function popup_header(obj) {
                        var newX = findPosX(obj);
                        var newY = findTop(obj);

                        newX -= 1;
                        newY -= 1;

                        document.getElementById('CellLayer').style.top = newY + 'px';
                        document.getElementById('CellLayer').style.left = newX + 'px';
                        document.getElementById('CellLayer').innerHTML = ""<table class='popup_table'><tr><td align='center'>"" + obj.innerHTML + ""</div></td></tr></table>"";
                        document.getElementById('CellLayer').style.height = (obj.offsetHeight + 1) + 'px';
                        document.getElementById('CellLayer').style.width = obj.offsetWidth + 'px';
                    }

                    function popup(obj,parameter1)
                    {
                        if ($('#CellLayer').is(':visible')){
                            $('#CellLayer').hide('fast');
                            $('#" + clientID + @"').hide('fast');
                            return;
                        }

                        document.getElementById('" + clientID + @"').innerHTML = '<div style=\'width:100%;background:while;\'>Please wait....</div>';

                        obj = obj.offsetParent;

                        popup_header(obj);

                        var X = findPosX(obj);
                        var Y = findPosY(obj);
                        X -= 1;
                        Y -= 1;

                        document.getElementById('" + clientID + @"').style.top = Y + 'px';
                        document.getElementById('" + clientID + @"').style.left = X + 'px';

                        if(obj.previousSibling != null)
                            document.getElementById('" + clientID + @"').style.width = (obj.offsetParent.offsetWidth - 43) + 'px';
                        else
                            document.getElementById('" + clientID + @"').style.width = obj.offsetParent.offsetWidth + 'px';

                        $('#CellLayer').show('fast');
                        $('#" + clientID + @"').show('fast');

                        " + PopupMethod + @"(parameter1,displayLayer_callback, CallFailed);
                    }

                    function displayLayer_callback(res)
                    {
                        document.getElementById('" + clientID + @"').innerHTML = res;
                    }

                    function findPosX(obj)
                    {
                        var curleft = 0;
                        if (obj.offsetParent)
                        {
                            while (obj.offsetParent)
                            {
                                curleft += obj.offsetLeft
                                obj = obj.offsetParent;
                            }
                        }
                        else if (obj.x)
                            curleft += obj.x;

                        return curleft;
                    }

                    function findPosY(obj)
                    {
                        var curtop = 0;
                        var printstring = '';
                        var rowHeight = obj.offsetHeight;
                        if (obj.offsetParent)
                        {
                            while (obj.offsetParent)
                            {
                                //printstring += ' element ' + obj.tagName + ' has ' + obj.offsetTop;
                                curtop += obj.offsetTop;
                                obj = obj.offsetParent;
                            }
                        }
                        else if (obj.y)
                            curtop += obj.y;

                        return curtop + rowHeight;
                    }

                    function findTop(obj) {
                        var curtop = 0;
                        if (obj.offsetParent) {
                            while (obj.offsetParent) {
                                curtop += obj.offsetTop;
                                obj = obj.offsetParent;
                            }
                        }
                        else if (obj.y)
                            curtop += obj.y;

                        return curtop;
                    }
                ";

                // This overload has no addScriptTags flag, so the script element tags are wrapped
                // around the text here.
                Page.ClientScript.RegisterClientScriptBlock(GetType(), "PopupScript", "<script type='text/javascript'>\n" + script + "\n</script>");
                #endregion
            }
            base.OnPreRender(e);
        }
    }
}

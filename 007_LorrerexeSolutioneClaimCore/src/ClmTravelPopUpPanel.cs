/*
 * Server-side panel that registers one client script before rendering; the script toggles a popup
 * over a clicked table cell. A click shows a header overlay in the element with id CellLayer over
 * the cell, places this panel just below it, then calls the client function named by PopupMethod
 * and writes the response into the panel. PopupMethod and ClientID are pasted into the script text
 * during prerender, so PopupMethod must be set before that stage; later changes do not reach the
 * emitted script.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Lorrerex.eSolution.eClaim.Core
{
    public class ClmTravelPopUpPanel : System.Web.UI.WebControls.Panel
    {
        /// <summary>
        /// Name of a client-side function, inserted verbatim into the script; it is called with
        /// five parameters followed by a success callback and a failure callback.
        /// </summary>
        private string _PopupMethod;

        /// <summary>
        /// Stored and returned by PopupType; nothing in this class reads it.
        /// </summary>
        private Type _Type;

        public string PopupMethod
        {
            get
            {
                return _PopupMethod;
            }
            set
            {
                _PopupMethod = value;
            }
        }

        public Type PopupType
        {
            get
            {
                return _Type;
            }
            set
            {
                _Type = value;
            }
        }

        /// <summary>
        /// Builds the script around this panel's ClientID so browser lookups target the rendered
        /// panel, and registers it under the key PopupScript before the base prerender runs.
        /// </summary>
        protected override void OnPreRender(EventArgs e)
        {
            string clientId = this.ClientID;

            // Only one block under this key reaches the page, so with several panels of this class
            // the script carries the ClientID and PopupMethod of the first one to register.
            if (!this.Page.ClientScript.IsClientScriptBlockRegistered("PopupScript"))
            {
                // A second click closes the popup, because popup returns early while CellLayer is
                // visible. Otherwise it moves up to obj.offsetParent, places the overlay at
                // findPosX and findTop minus 1, and places the panel at findPosY minus 1, where
                // findPosY adds the row height. Example: left 120, top 200 and height 20 give
                // overlay (119, 199) and panel (119, 219). Panel width is the parent width less 33
                // pixels when the cell has a previous sibling. The $ calls need jQuery on the
                // page.
                string script = @"
                    function popup_header(obj) {
                        var newX = findPosX(obj);
                        var newY = findTop(obj);
                        
                        newX -= 1;
                        newY -= 1;

                        document.getElementById('CellLayer').style.top = newY + 'px';
                        document.getElementById('CellLayer').style.left = newX + 'px';
                        document.getElementById('CellLayer').innerHTML = ""<table style='width:100%; height:100%' class='popup_table'><tr><td  class='popup_table_td_top'><table style='width:100%; height:100%'><tr><td class='center'>"" + obj.innerHTML + ""<div class='img_collapse'></div></td></tr></table></td></tr></table> "";
                        document.getElementById('CellLayer').style.height = (obj.offsetHeight + 1) + 'px';
                        document.getElementById('CellLayer').style.width = obj.offsetWidth + 'px';
                    }

					 function popup(obj,parameter1,parameter2,parameter3,parameter4,parameter5) 
					 {
                        if ($('#CellLayer').is(':visible')){
                            $('#CellLayer').hide('fast');
                            $('#" + clientId + @"').hide('fast');
                            return;
                        }

                        document.getElementById('" + clientId + @"').innerHTML = '<div style=\'width:100%;background:white;\'>Please wait....</div>';

                        obj = obj.offsetParent;

                        popup_header(obj);
                   
                        var X = findPosX(obj);
						var Y = findPosY(obj);
                        X -= 1;
                        Y -= 1;
                        
                        document.getElementById('" + clientId + @"').style.top = Y + 'px';
						document.getElementById('" + clientId + @"').style.left = X + 'px';

                        if(obj.previousSibling != null) 
                            document.getElementById('" + clientId + @"').style.width = (obj.offsetParent.offsetWidth - 33) + 'px';             
                        else
                            document.getElementById('" + clientId + @"').style.width = obj.offsetParent.offsetWidth + 'px';

                        $('#CellLayer').show('fast');
                        $('#" + clientId + @"').show('fast');
                        
                        " + PopupMethod + @"(parameter1,parameter2,parameter3,parameter4,parameter5,displayLayer_callback, CallFailed);
					 }

                    function displayLayer_callback(res)
                    {
	                    document.getElementById('" + clientId + @"').innerHTML = res;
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

                // The script tag is written by hand here because the overload that adds tags
                // automatically is not used.
                this.Page.ClientScript.RegisterClientScriptBlock(this.GetType(),
                                                                 "PopupScript",
                                                                 "<script language=javascript>\n" + script + "\n</script>");
            }

            base.OnPreRender(e);
        }
    }
}

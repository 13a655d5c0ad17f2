/*
 * Renders a dialog control with jQuery UI. During load it registers the jQuery UI script and
 * stylesheet, plus a confirm-dialog plugin when ConfirmDialog is set. During pre-render it builds
 * client script that creates the dialog, wires a trigger to open it, and defines shared find, open
 * and close functions. A non-confirm dialog lives in a page-level JavaScript variable named
 * uidialog plus DialogId, and the find function resolves it by that name. Settings come from
 * properties inherited from BaseUiDialog and are spliced into the script as text.
 */
using System;
using System.Drawing;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.ComponentModel;

namespace Lorrerex.Web.Controls
{
    /// <summary>
    /// Design view shows the placeholder from UiDialogDesigner. Because ParseChildren is true,
    /// nested markup elements are parsed as properties rather than child controls.
    /// </summary>
    [ToolboxData("<{0}:UiDialog runat=server></{0}:UiDialog>")]
    [DefaultProperty("Text")]
    [Designer(typeof(UiDialogDesigner))]
    [ToolboxBitmap(typeof(UiDialog), "toolbox.gif")]
    [ParseChildren(true)]
    [Description("Dialog using jquery UI.")]
    public class UiDialog : BaseUiDialog
    {
        /// <summary>
        /// This runs late enough to see the final property values and early enough for added
        /// trigger controls and registered script blocks to reach the rendered page.
        /// </summary>
        protected override void OnPreRender(EventArgs e)
        {
            // This stays null when an existing element named by TriggerBy is used, or when
            // TriggerType matches no case below; no onclick is attached in either case.
            WebControl trigger = null;
            // 設定觸發元件
            if (string.IsNullOrEmpty(TriggerBy) || ((!string.IsNullOrEmpty(TriggerBy)) && TriggerType != TriggerTypes.None))
            {
                // A trigger control is generated when TriggerBy is empty, or when it is set but
                // TriggerType asks for a control. With TriggerBy set and TriggerType None, the
                // selector is bound in script further down.
                switch (TriggerType)
                {
                    case TriggerTypes.Button:
                        // Text falls back to "Open" only when it is null, so an empty Text gives a
                        // button with no caption. Prefixing ClientID keeps the ID distinct for
                        // each dialog on the page.
                        trigger = new Button { Text = Text ?? "Open", ID = "btn" + ClientID, CssClass = CssClass };
                        Controls.Add(trigger);
                        break;
                    case TriggerTypes.Link:
                        trigger = new LinkButton { Text = Text ?? "Open", ID = "lbtn" + ClientID, CssClass = CssClass };
                        Controls.Add(trigger);
                        break;
                    case TriggerTypes.Image:
                        trigger = new ImageButton { ImageUrl = ImageUrl, ID = "lbtn" + ClientID, CssClass = CssClass };
                        Controls.Add(trigger);
                        break;
                }
            }

            // 透過屬性注入對話盒參數
            var initOptions = @"        canMinimize: true,
        canMaximize: true,
        title: ""{0}"",
        width: {1},
        height: {2},
        {3}
        {4}
        {5}
        {6}
        {7}
        ";
            // This stays empty when neither button is wanted, so the {6} slot of the template
            // becomes a blank line and no buttons option is emitted.
            var buttons = string.Empty;
            if (ConfirmDialog || CancelButton)
            {
                // With both flags set and the texts "OK" and "Cancel", this yields
                // buttons:{"OK":function(){}, then a newline, then "Cancel":function(){$( this
                // ).dialog( "close" );}},. The confirm entry has an empty handler.
                buttons = new StringBuilder().Append("buttons:{").AppendLine(ConfirmDialog ? "\"" + ConfirmButtonText + "\":function(){}," : string.Empty)
                        .Append(CancelButton ? "\"" + CancelButtonText + "\":function(){$( this ).dialog( \"close\" );}" : string.Empty).Append("},").ToString();
            }
            // Zero means unset. The width then becomes a browser-side expression for 60% of the
            // window, for example 600 on a 1000px window. Any nonzero value, negative included, is
            // written as the number itself.
            var dialogWidth = Math.Abs(DialogWidth.Value - 0) > 0 ? DialogWidth.Value.ToString() : "$(window).width() * .6";
            var dialogHeight = Math.Abs(DialogHeight.Value - 0) > 0 ? DialogHeight.Value.ToString() : "$(window).height() * .6";
            // Under IsTestCafe the dialog fills the whole window, overriding any configured or
            // default size.
            if (IsTestCafe())
            {
                dialogWidth = "$(window).width()";
                dialogHeight = "$(window).height()";
            }
            // This fills the numbered slots of the template. Title falls back to "Dialog" only
            // when null. The template holds no braces other than its placeholders, which
            // string.Format would otherwise reject. The braces inside the buttons text are
            // harmless because they arrive as an argument.
            initOptions = string.Format(initOptions, Title ?? "Dialog",
                                              dialogWidth,
                                              dialogHeight,
                                              Draggable ? "draggable: true," : "draggable: false,",
                                              Modal ? "modal: true," : "modal: false,",
                                              Resizable ? "resizable: true," : "resizable: false,",
                                              buttons,
                                              TriggerEventType == TriggerEventTypes.AutoOpen ? "autoOpen: true," : "autoOpen: false,"
                                );
            // Url chooses the element. An iframe gets its src from the open function. A div is
            // filled through the htmlContent or htmlContentFrom options.
            var tag = !string.IsNullOrEmpty(Url) ? "<iframe class='ui-dialog-frame' width='100%' height='100%' frameBorder='0' marginWidth='0' marginHeight='0' scrolling='auto' style='overflow: visible; margin:0px; padding:0px;' />" : "<div class='ui-dialog-container'></div>";
            // Confirm dialogs create no uidialog variable. They are driven by the script from
            // GetConfirmScript, which is bound to the trigger below.
            if (!ConfirmDialog)
            {
                // 初始化對話盒
                var dialogScript = new StringBuilder().Append($"var uidialog{DialogId} = $(\"").Append(tag).AppendLine("\")\r\n                                .dialog({")
                                .AppendLine(initOptions)
                                .AppendLine(!string.IsNullOrEmpty(ShowCompleteCallback) ? "show:{ complete: function() { " + ShowCompleteCallback + "(); } }," : "")
                                .AppendLine(@"
           open: function (event, ui) {$(this).parent().appendTo('form');")
                                .AppendLine(!string.IsNullOrEmpty(OpenCallback) ? OpenCallback + "(event, ui);" : "")
                                .AppendLine(Modal ? @"
               $('.ui-widget-overlay').hide().fadeIn();" : "")
                                .AppendLine(@"
           },
           close: function (event, ui) {")
                                .AppendLine(!string.IsNullOrEmpty(CloseCallback) ? CloseCallback + "(event, ui);" : "")
                                .AppendLine(Modal ? @"
               $('.ui-widget-overlay').hide().fadeOut();" : "")
                                .AppendLine(@"
           }
           });
                    ").ToString();
                // A second block with the same type and GetDialogScriptKey key is ignored by
                // ClientScriptManager. The open handler in the script moves the dialog into the
                // form, so inputs inside it take part in postbacks.
                Page.ClientScript.RegisterClientScriptBlock(GetType(), GetDialogScriptKey(), dialogScript, true);
            }

            // An existing element chosen by the TriggerBy selector is bound by script. Otherwise
            // the generated trigger, if any, gets an onclick attribute.
            if ((!string.IsNullOrEmpty(TriggerBy)) && TriggerType == TriggerTypes.None)
            {
                if (ConfirmDialog)
                {
                    // The key includes ClientID, so each confirm dialog on the page registers its
                    // own block.
                    Page.ClientScript.RegisterClientScriptBlock(GetType(), "ConfirmScript_" + ClientID, GetConfirmScript(TriggerBy), true);
                }
                else
                {
                    // For TriggerBy "#go" and DialogId 5, this emits a ready handler that binds a
                    // click on #go. The click calls OpenDialogFunName('5', {url: '...',}).
                    // Returning false stops the click from following a link or submitting.
                    var bindClick = new StringBuilder().Append("$(function () {$(\"")
                                      .Append(TriggerBy)
                                      .Append("\").click(function(){")
                                      .Append(OpenDialogFunName)
                                      .Append($"('{DialogId}', ")
                                      .Append("{")
                                      .Append("url: '" + Url + "',")
                                      .Append(!string.IsNullOrEmpty(HtmlContent) ? "htmlContent: \"" + HttpUtility.JavaScriptStringEncode(HtmlContent) + "\"," : "")
                                      .Append(!string.IsNullOrEmpty(HtmlContentFrom) ? "htmlContentFrom: \"" + HtmlContentFrom + "\"," : "")
                                      .Append("}")
                                      .AppendLine("); return false;}) });").ToString();
                    Page.ClientScript.RegisterClientScriptBlock(GetType(), "ShowDialogScript_" + ClientID, bindClick, true);
                }
            }
            else
            {
                if (trigger != null)
                {
                    if (ConfirmDialog)
                    {
                        // The generated control is targeted by its ClientID with a # prefix to
                        // form a selector; it was added to Controls above.
                        Page.ClientScript.RegisterClientScriptBlock(GetType(), "ConfirmScript_" + ClientID, GetConfirmScript("#" + trigger.ClientID), true);
                    }
                    else
                    {
                        var triggerOptions = "{url: '" + Url + "',"
                                             + (!string.IsNullOrEmpty(HtmlContent) ? "htmlContent: \"" + HttpUtility.JavaScriptStringEncode(HtmlContent) + "\"," : "")
                                             + (!string.IsNullOrEmpty(HtmlContentFrom) ? "htmlContentFrom: \"" + HtmlContentFrom + "\"," : "")
                                             + "}";
                        // The onclick attribute returns false, so the Button or LinkButton opens
                        // the dialog without posting back.
                        trigger.Attributes["onclick"] = $"javascript:{OpenDialogFunName}('{DialogId}', {triggerOptions});return false;";
                    }
                }
            }

            // 開啟自動打開的對話盒
            if (TriggerEventType != TriggerEventTypes.Click && !ConfirmDialog)
            {
                // This runs on document ready for any TriggerEventType other than Click. Url takes
                // precedence over HtmlContent, and only one of them is passed. With neither set,
                // the options object is empty.
                var autoOpen = new StringBuilder().AppendLine("$(function () {")
                                .Append(OpenDialogFunName)
                                .Append($"('{DialogId}', ")
                                .Append("{")
                                .Append(!string.IsNullOrEmpty(Url) ? "url:'" + Url + "'," : !string.IsNullOrEmpty(HtmlContent) ? "htmlContent:\"" + HttpUtility.JavaScriptStringEncode(HtmlContent) + "\"," : "")
                                .Append("});")
                                .AppendLine("});").ToString();
                Page.ClientScript.RegisterClientScriptBlock(GetType(), "AutoShowDialogScript_" + ClientID, autoOpen, true);
            }

            // These helpers use fixed keys and no ClientID, so with several dialogs on one page
            // each function is emitted once and shared by all of them.
            if (!ConfirmDialog)
            {
                // 找 Dialog 對應的函式
                var findFunScript = new StringBuilder();
                // This builds the global variable name from the id, so clientid 5 resolves to
                // uidialog5, the variable declared by the creation script.
                findFunScript.AppendLine("function " + FindDialogFunName + "(clientid){ return eval('uidialog' + clientid);}");
                Page.ClientScript.RegisterClientScriptBlock(GetType(), "FindDialogScript", findFunScript.ToString(), true);

                // 打開指定對話盒函式
                var openDialogFun = new StringBuilder();
                // Clearing src before opening keeps a previously loaded page from showing. Each
                // option is applied only when it is non-null and non-empty. The element is then
                // stretched to the dialog's full width.
                openDialogFun.AppendLine(@"function " + OpenDialogFunName + @"(clientid, options){
                                    var $dialog = " + FindDialogFunName + @"(clientid);
                                     $dialog.attr(""src"", """");
                                    $dialog.dialog(""open"");
                                    if(options != null){
                                        if(options.title != null && options.title != """"){
                                            $(""span.ui-dialog-title"").text(options.title);
                                        }
                                        if(options.url != null && options.url != """"){
                                            $dialog.attr(""src"", options.url);
                                        }
                                        if(options.width != null && options.width != """"){
                                            $dialog.dialog(""option"", ""width"", options.width);
                                        }
                                        if(options.height != null && options.height != """"){
                                            $dialog.dialog(""option"", ""height"", options.height);
                                        }
                                        if(options.htmlContent != null && options.htmlContent != """")
                                        {
                                            $('div.ui-dialog-container').html(options.htmlContent);
                                        }
                                        if(options.htmlContentFrom != null && options.htmlContentFrom != """")
                                        {
                                            $('div.ui-dialog-container').html($(options.htmlContentFrom).html());
                                        }
                                        if(options.position != null && options.position != """"){
                                            $dialog.dialog(""option"", ""position"", options.position);
                                        }
                                        if(options.draggable != null && options.draggable != """"){
                                            $dialog.dialog(""option"", ""draggable"", options.draggable);
                                        }
                                        if(options.resizable != null && options.resizable != """"){
                                            $dialog.dialog(""option"", ""resizable"", options.resizable);
                                        }
                                    }
                                    $dialog.css(""width"", ""100%"");
                                    }");
                Page.ClientScript.RegisterClientScriptBlock(GetType(), "OpenDialogScript", openDialogFun.ToString(), true);

                // 關閉指定對話盒函式
                var closeDialogFun = new StringBuilder();
                // This closes one dialog through the same name lookup. It works only for dialogs
                // whose creation script was emitted.
                closeDialogFun.AppendLine(@"function " + CloseDialogFunName + @"(clientid){
                                    var $dialog = " + FindDialogFunName + @"(clientid);
                                    $dialog.dialog(""close"");
                                    }");
                Page.ClientScript.RegisterClientScriptBlock(GetType(), "CloseDialogScript", closeDialogFun.ToString(), true);

                var closeAllDialogFun = new StringBuilder();
                // This closes every element that jQuery UI marked as dialog content, whichever
                // control created it.
                closeAllDialogFun.AppendLine(@"function " + CloseAllDialogFunName + @"(){
                                    $("".ui-dialog-content"").dialog(""close"");
                                    }");
                Page.ClientScript.RegisterClientScriptBlock(GetType(), "CloseAllDialogScript", closeAllDialogFun.ToString(), true);
            }

            // The base pre-render runs after all registrations.
            base.OnPreRender(e);
        }

        protected override void OnLoad(EventArgs e)
        {
            // The jQuery UI assets use fixed keys on typeof(UiDialog), so several dialogs on a
            // page add them once.
            base.OnLoad(e);

            // This value is appended as a v query parameter to each asset URL, so changing it
            // makes browsers fetch fresh copies.
            var ver = "20150505";

            // 注入對話盒 css 和 jquery plugin js
            Page.ClientScript.RegisterClientScriptBlock(typeof(UiDialog), "jquery-ui-js",
                "\n<script src='" + ResolveClientUrl($"~/js/jquery-ui/jquery-ui.min.js?v={ver}") + "'></script>");
            // Both blocks carry their own tags and leave addScriptTags at false, so the script and
            // link elements are written out unchanged.
            Page.ClientScript.RegisterClientScriptBlock(typeof(UiDialog), "jquery-ui-css",
                "\n<link rel='stylesheet' type='text/css' href='" + ResolveClientUrl($"~/js/jquery-ui/ui-lightness/jquery-ui.css?v={ver}") + "'/>");

            // The plugin loads only for confirm dialogs, ahead of the confirm script registered in
            // pre-render.
            if (ConfirmDialog)
                Page.ClientScript.RegisterClientScriptBlock(typeof(UiDialog), "jquery-ui-confirm-js",
                    "\n<script src='" + ResolveClientUrl($"~/js/jquery.easy-confirm-dialog.js?v={ver}") + "'></script>");

            // Hiding the title bar pairs with the full-window size set for IsTestCafe in
            // OnPreRender.
            if (IsTestCafe())
            {
                Page.ClientScript.RegisterClientScriptBlock(typeof(UiDialog), "testcafecss",
                    "\n<style type='text/css'>.ui-dialog-titlebar { display:none !important; }</style>");
            }

            base.OnInit(e);
        }
    }
}

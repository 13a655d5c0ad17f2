/*
 * Renders the same dialog control with Bootstrap modal markup. Pre-render adds a trigger control,
 * writes the modal HTML into the control tree, and registers startup scripts for opening, closing
 * and Bootstrap modal events. Each modal is a div with id mdl plus DialogId, and the shared open
 * and close functions find it by that id. Startup scripts are emitted after the form's markup, so
 * the elements they select already exist.
 */
using System.Drawing;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.ComponentModel;
using System.Web;
using System;

namespace Lorrerex.Web.Controls
{
    /// <summary>
    /// The designer is shared with the jQuery UI version, so design view shows the same placeholder
    /// button.
    /// </summary>
    [ToolboxData("<{0}:UiDialog runat=server></{0}:UiDialog>")]
    [DefaultProperty("Text")]
    [Designer(typeof(UiDialogDesigner))]
    [ToolboxBitmap(typeof(UiDialog2), "toolbox.gif")]
    [ParseChildren(true)]
    [Description("Dialog using Bootstrap Modal.")]
    public class UiDialog2 : BaseUiDialog
    {
        protected override void OnPreRender(EventArgs e)
        {
            // This stays null when TriggerBy names an existing element or TriggerType matches no
            // case, and then no onclick is attached.
            WebControl trigger = null;

            // 設定觸發元件
            if (string.IsNullOrEmpty(TriggerBy) || ((!string.IsNullOrEmpty(TriggerBy)) && TriggerType != TriggerTypes.None))
            {
                switch (TriggerType)
                {
                    case TriggerTypes.Button:
                        trigger = new Button { Text = Text ?? "Open", ID = "btn" + ClientID, CssClass = CssClass };
                        Controls.Add(trigger);
                        break;
                    case TriggerTypes.Link:
                        // All three kinds share the btn prefix. Only one trigger is created per
                        // dialog, so the IDs do not clash.
                        trigger = new LinkButton { Text = Text ?? "Open", ID = "btn" + ClientID, CssClass = CssClass };
                        Controls.Add(trigger);
                        break;
                    case TriggerTypes.Image:
                        trigger = new ImageButton { ImageUrl = ImageUrl, ID = "btn" + ClientID, CssClass = CssClass };
                        Controls.Add(trigger);
                        break;
                }
            }
            // 初始化對話盒
            var confirmTag = ConfirmDialog ? "<button type=\"button\" class=\"btn btn-primary\">" + ConfirmButtonText + "</button>" : "";
            // The cancel button closes the modal through Bootstrap's data-dismiss attribute, with
            // no script of its own.
            var cancelTag = CancelButton ? "<button type=\"button\" class=\"btn btn-secondary\" data-dismiss=\"modal\">" + CancelButtonText + "</button>" : "";
            // The footer is omitted entirely when neither button is wanted.
            var footerTag = !ConfirmDialog && !CancelButton ? "" : $@"
                  <div class=""modal-footer"">
                    {cancelTag}
                    {confirmTag}
                  </div>";
            // A static backdrop keeps clicks outside the modal from closing it. The body starts
            // with an iframe, which the htmlContent options replace.
            var tag = $@"
        <div id=""mdl{DialogId}"" class=""modal"" tabindex=""-1"" role=""dialog"" data-backdrop=""static"">
            <div class=""modal-dialog modal-dialog-scrollable modal-xl"" role=""document"">
                <div class=""modal-content"">
                    <div class=""modal-header"">
                        <h5 class=""modal-title"">{Title ?? "Dialog"}</h5>
                        <button type=""button"" class=""close free-bs"" data-dismiss=""modal"" aria-label=""Close"">
                            <span aria-hidden=""true"">&times;</span>
                        </button>
                    </div>
                    <div class=""modal-body"">
                        <iframe class=""modal-frame"" width=""100%"" height=""100%"" frameBorder=""0"" marginWidth=""0"" marginHeight=""0"" scrolling=""auto"" style=""overflow: visible; margin:0px; padding:0px;""></iframe>
                    </div>
                    {footerTag}
                </div>
            </div>
        </div>";
            // The markup is added as a child after the trigger, so it renders right after the
            // trigger in this control's output.
            Controls.Add(new LiteralControl(tag));

            // Each fragment ends with a comma and is empty when unset. Only HtmlContent is passed
            // through JavaScriptStringEncode.
            var htmlContent = !string.IsNullOrEmpty(HtmlContent) ? "htmlContent: \"" + HttpUtility.JavaScriptStringEncode(HtmlContent) + "\"," : "";
            var htmlContentFrom = !string.IsNullOrEmpty(HtmlContentFrom) ? "htmlContentFrom: \"" + HtmlContentFrom + "\"," : "";
            if ((!string.IsNullOrEmpty(TriggerBy)) && TriggerType == TriggerTypes.None)
            {
                // For TriggerBy "#go" and DialogId 5, a click on #go calls OpenDialogFunName('5',
                // { url: '...', }) and returns false.
                var bindClick = $@"$(function() {{ $(""{TriggerBy}"").click(function() {{ {OpenDialogFunName}('{DialogId}', {{ url: '{Url}',{htmlContent}{htmlContentFrom} }}); return false;}})}});";
                Page.ClientScript.RegisterStartupScript(GetType(), "ShowDialogScript_" + ClientID, bindClick, true);
            }
            else
            {
                // 透過屬性注入對話盒參數
                if (trigger != null)
                {
                    trigger.Attributes["onclick"] = $"{OpenDialogFunName}(\"{DialogId}\", {{ url: '{Url}',{htmlContent}{htmlContentFrom} }}); return false;";
                }
            }

            // 開啟自動打開的對話盒
            if (TriggerEventType != TriggerEventTypes.Click && !ConfirmDialog)
            {
                // Url takes precedence over HtmlContent, and only one of them is passed to the
                // auto-open call.
                var urlOption = !string.IsNullOrEmpty(Url) ? "url:\"" + Url + "\"," : !string.IsNullOrEmpty(HtmlContent) ? "htmlContent:\"" + HttpUtility.JavaScriptStringEncode(HtmlContent) + "\"," : "";
                var autoOpen = "$(function() { " + OpenDialogFunName + "(\"" + DialogId + "\", {" + urlOption + "});});";
                Page.ClientScript.RegisterStartupScript(GetType(), "AutoShowDialogScript_" + ClientID, autoOpen, true);
            }

            // This shows the modal, then applies the options. For a url, it writes a loading
            // message into the current iframe document, sets src, and resizes the iframe to 1.6
            // times the page height on each load. For example, 500px of content gives 800px.
            var ajaxCallbackFun = $@"
        function {OpenDialogFunName}(clientid, options){{
            $modal = $(""#mdl"" + clientid);
            $modal.modal(""show"");

            if(options != null){{
                if(options.title != null && options.title != """"){{
                    $modal.find("".modal-title"").text(options.title);
                }}
                if(options.url != null && options.url != """"){{
                    $iframe = $modal.find("".modal-frame"");
                    $iframe.contents().find(""body"").empty().append(""<div class='d-flex align-items-center'><div class='spinner-grow spinner-grow-sm mr-2' role='status' aria-hidden='true'></div><strong>Page Loading...</strong></div>"");
                    $iframe.attr(""src"", options.url);
                    $iframe.on(""load"", () => {{ var height = $iframe.contents().find(""html"").height() * 1.6; $iframe.css(""height"", height + ""px""); }});
                }}
                if(options.htmlContent != null && options.htmlContent != """"){{
                    $modal.find("".modal-body"").html(options.htmlContent);
                }}
                if(options.htmlContentFrom != null && options.htmlContentFrom != """"){{
                    $modal.find("".modal-body"").html($(options.htmlContentFrom).html());
                }}
            }}
        }}";
            // The key is fixed, so with several modals the open function is emitted once and
            // shared.
            Page.ClientScript.RegisterStartupScript(GetType(), "OpenDialogScript", ajaxCallbackFun, true);

            var closeDialogFun = "function " + CloseDialogFunName + "(clientid){ $modal = $(\"#mdl\" + clientid).modal(\"hide\"); } ";
            Page.ClientScript.RegisterStartupScript(GetType(), "CloseDialogScript", closeDialogFun, true);

            // This hides every element with class modal on the page.
            var closeAllDialogFun = "function " + CloseAllDialogFunName + "(clientid){ $modal = $(\".modal\").modal(\"hide\"); } ";
            Page.ClientScript.RegisterStartupScript(GetType(), "CloseAllDialogScript", closeAllDialogFun, true);

            // OpenCallback maps to show.bs.modal and CloseCallback to hide.bs.modal.
            // ShowCompleteCallback is attached to hidden.bs.modal.
            var showComplete = !string.IsNullOrEmpty(ShowCompleteCallback) ? $"mdl{DialogId}.on(\"hidden.bs.modal\", function(e, i) {{ {ShowCompleteCallback}(); }});" : "";
            var open = !string.IsNullOrEmpty(OpenCallback) ? $"mdl{DialogId}.on(\"show.bs.modal\", function(e, i) {{ {OpenCallback}(e, i); }});" : "";
            var close = !string.IsNullOrEmpty(CloseCallback) ? $"mdl{DialogId}.on(\"hide.bs.modal\", function(e, i) {{ {CloseCallback}(e, i); }});" : "";
            // This declares a global mdl variable for each DialogId, and the event handlers above
            // attach to it.
            var initModal = $@"
        var mdl{DialogId} = $(""#mdl{DialogId}"");
        {showComplete}
        {open}
        {close}
        ";
            Page.ClientScript.RegisterStartupScript(GetType(), GetDialogScriptKey(), initModal, true);

            base.OnPreRender(e);
        }
    }

}

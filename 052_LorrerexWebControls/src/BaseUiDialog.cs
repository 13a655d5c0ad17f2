/*
 * Holds the options for a jQuery UI dialog or confirm box as designer-visible properties and turns
 * them into client script. GetConfirmScript binds an easyconfirm box to the elements that a
 * selector matches and runs ConfirmCallback when one of them is clicked. DialogId, DialogJsKey and
 * GetDialogScriptKey derive names for each instance from ClientID, while the function-name
 * properties return fixed names that every instance shares. Posting back to the control raises
 * Click through RaisePostBackEvent.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using Lorrerex.Misc.Utils;


namespace Lorrerex.Web.Controls
{
    [DefaultProperty("Text"),
    Designer("Lorrerex.Web.Controls.UiDialogDesigner"),
    ToolboxData("<{0}:UiDialog runat=server></{0}:UiDialog>"),
    ToolboxBitmap(typeof(UiDialog), "toolbox.gif"),
    ParseChildren(true), 
    Description("Dialog using jquery UI.")]
    public class BaseUiDialog : WebControl, INamingContainer, IPostBackEventHandler
    {
        public enum TriggerTypes
        {
            None,
            Button,
            Link,
            Image
        }

        public enum TriggerEventTypes
        {
            Click,
            AutoOpen
        }

        #region parameters

        [Category("Behavior"),
        Description(""),
        Browsable(true)]
        public string TriggerBy { get; set; } 

        [Category("Behavior"),
        Description(""),
        Browsable(true),
        DefaultValue(TriggerTypes.Button)]
        public TriggerTypes TriggerType { get; set; }

        [Category("Behavior"),
        Description(""),
        Browsable(true),
        DefaultValue(TriggerEventTypes.Click)]
        public TriggerEventTypes TriggerEventType { get; set; }

        [Category("Data"),
        Description("Gets or sets a URL that will display in dialog content"),
        Browsable(true),
        DefaultValue("")]
        public string Url { get; set; }

        [Category("Data"),
        Description(""),
        Browsable(true),
        DefaultValue("")]
        public string ImageUrl { get; set; }

        /// <summary>
        /// The initializer supplies the runtime default; DefaultValue only informs the designer and
        /// markup serialization. Modal works the same way.
        /// </summary>
        [Category("Behavior"),
        Description(""),
        Browsable(true),
        DefaultValue(true)]
        public bool Draggable { get; set; } = true;

        [Category("Behavior"),
       Description(""),
       Browsable(true),
       DefaultValue(true)]
        public bool Modal { get; set; } = true;

        [Category("Behavior"),
        Description(""),
        Browsable(true),
        DefaultValue(false)]
        public bool Resizable { get; set; }

        [Category("Data"),
         Description(""),
         Browsable(true),
         DefaultValue("Open")]
        public string Text { get; set; }

        [Category("Data"),
         Description(""),
         Browsable(true),
         DefaultValue("Dialog")]
        public string Title { get; set; }

        [Category("Data"),
         Description(""),
         Browsable(true),
         DefaultValue("")]
        public string HtmlContent { get; set; }

        [Category("Data"),
         Description(""),
         Browsable(true),
         DefaultValue("")]
        public string HtmlContentFrom { get; set; }

        [Category("Appearance"),
         Description(""),
         Browsable(true),
         DefaultValue(0)]
        public Unit DialogWidth { get; set; }

        [Category("Appearance"),
        Description(""),
        Browsable(true),
        DefaultValue(0)]
        public Unit DialogHeight { get; set; }


        /// <summary>
        /// Backing field whose initializer makes Overlay true until it is set.
        /// </summary>
        private bool _overlay = true;
        [Category("Appearance"),
        Description(""),
        Browsable(true),
        DefaultValue(true)]
        public bool Overlay
        {
            get
            {
                return _overlay;
            }
            set
            {
                _overlay = value;
            }
        }

        [Category("Appearance"),
        Description(""),
        Browsable(true),
        DefaultValue(false)]
        public bool ConfirmDialog { get; set; }

        [Category("Appearance"),
         Description(""),
         Browsable(true),
         DefaultValue("Confirm")]
        public string ConfirmButtonText { get; set; }

        [Category("Appearance"),
        Description(""),
        Browsable(true),
        DefaultValue(false)]
        public bool CancelButton { get; set; }

        [Category("Appearance"),
         Description(""),
         Browsable(true),
         DefaultValue("Cancel")]
        public string CancelButtonText { get; set; }

        [Category("Behavior"),
        Description(""),
        Browsable(true),
        DefaultValue("")]
        public string ConfirmCallback { get; set; }

        [Category("Behavior"),
        Description(""),
        Browsable(true),
        DefaultValue("")]
        public string OpenCallback { get; set; }

        [Category("Behavior"),
         Description(""),
         Browsable(true),
         DefaultValue("")]
        public string ShowCompleteCallback { get; set; }

        [Category("Behavior"),
        Description(""),
        Browsable(true),
        DefaultValue("")]
        public string CloseCallback { get; set; }

        #endregion

        /// <summary>
        /// E.g. ClientID 'MainContent_dlg' gives 'uidialogMainContent_dlg'.
        /// </summary>
        protected string DialogJsKey
        {
            get { return DialogKey + DialogId; }
        }

        private string DialogKey
        {
            get { return "uidialog"; }
        }

        protected string DialogId
        {
            get
            {
                return ClientID;
            }
        }

        #region func names

        /// <summary>
        /// These return constant names, so every dialog on a page refers to the same client
        /// functions.
        /// </summary>
        protected string FindDialogFunName
        {
            get { return "$FindDialog"; }
        }

        protected string OpenDialogFunName
        {
            get { return "$OpenDialog"; }
        }

        protected string CloseDialogFunName
        {
            get { return "$CloseDialog"; }
        }

        protected string CloseAllDialogFunName
        {
            get { return "$CloseAllDialog"; }
        }

        #endregion

        #region real trigger

        /// <summary>
        /// Includes ClientID so that each dialog's script registers under its own key.
        /// </summary>
        protected String GetDialogScriptKey()
        {
            return "DialogScript_" + ClientID;
        }

        /// <summary>
        /// Builds a script that runs on document ready and binds easyconfirm to triggerBy. With
        /// Title, HtmlContent and button texts left null, it writes text 'Are you sure to
        /// proceed?', title 'Confirm Dialog' and buttons ['Cancel','Confirm']. The '??' operator
        /// replaces only null, so an empty string is written as given.
        /// </summary>
        protected string GetConfirmScript(string triggerBy)
        {
            var script = new StringBuilder()
                .Append("$(function () {$(\"").Append(triggerBy).Append("\").easyconfirm({ locale: { ")
                    .Append("text:" +  $"'{(HtmlContent ??"Are you sure to proceed?")}',")
                    .Append(!string.IsNullOrEmpty(HtmlContentFrom) ? "htmlContentFrom: \"" + HtmlContentFrom + "\"," : "")
                .Append("title:" + $"'{(Title ?? "Confirm Dialog")}',")
                .Append("resizable:" + $"{Resizable.ToString().ToLower()},")
                .Append("draggable:" + $"{Draggable.ToString().ToLower()},")
                .Append("modal:" + $"{Modal.ToString().ToLower()},"); 

            // Only the number of each Unit is written, so a DialogWidth of 300px emits
            // 'width:300,'.
            if (!DialogWidth.IsEmpty) script.Append("width:" + $"{DialogWidth.Value.ToString()},");
            if (!DialogHeight.IsEmpty) script.Append("height:" + $"{DialogHeight.Value.ToString()},");

            // The Cancel text comes before the Confirm text. The same selector then gets a click
            // handler that calls ConfirmCallback() when that name is set, or an empty handler
            // otherwise.
            script.Append($"button:[{("'" + (CancelButtonText ?? "Cancel") + "','" + (ConfirmButtonText ?? "Confirm") + "'")}]")

                .Append("}}); ")
                .Append("$(\"")
                .Append(triggerBy)
                .Append($"\").click(function(){{{(!string.IsNullOrEmpty(ConfirmCallback) ? ConfirmCallback + "();" : "")}}}); }});");

            return script.ToString();
        }

        #region create child controls
        protected override void CreateChildControls()
        {
        }
        #endregion
        #endregion

        #region event handling

        /// <summary>Raised when the dialog posts back (its confirm button), as OnClick in the markup names it.</summary>
        public event EventHandler Click;

        /// <summary>
        /// Raises Click with empty event data and ignores the postback argument.
        /// </summary>
        public void RaisePostBackEvent(string eventArgument)
        {
            if (Click != null) Click(this, EventArgs.Empty);
        }

        /// <summary>
        /// True only when the configured MessageType value is exactly 'testcafe', compared
        /// case-sensitively.
        /// </summary>
        public bool IsTestCafe()
        {
            return ConfigUtil.Key("MessageType") == "testcafe";
        }
        #endregion
    }
}

// Stand-in for Infragistics.WebUI.WebDataInput (not served by any registry): text, numeric, currency,
// percent and mask editors rendered as a plain <input type="text"> that posts its value back and
// keeps it in view state. Only the members the project calls.
using System;
using System.Collections.Specialized;
using System.Globalization;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Infragistics.WebUI.WebDataInput
{
    public enum MinDecimalPlaces { Zero, One, Two, Three, Four, Five, Six }
    public enum MaskDataMode { RawText, DisplayText }
    public enum MaskDisplayMode { Raw, Hybrid }

    /// <summary>Names of client functions; kept for markup/code that sets them (no script runs here).</summary>
    public class ClientSideEvents { public string ValueChange { get; set; } }

    public class WebTextEdit : WebControl, IPostBackDataHandler
    {
        public WebTextEdit() : base(HtmlTextWriterTag.Input) { }
        public virtual string Text { get => (string)ViewState["Text"] ?? ""; set => ViewState["Text"] = value; }
        public virtual object Value { get => Text; set => Text = Convert.ToString(value); }
        public bool ReadOnly { get => (bool?)ViewState["ReadOnly"] ?? false; set => ViewState["ReadOnly"] = value; }
        public int MaxLength { get => (int?)ViewState["MaxLength"] ?? 0; set => ViewState["MaxLength"] = value; }
        public bool AutoPostBack { get => (bool?)ViewState["AutoPostBack"] ?? false; set => ViewState["AutoPostBack"] = value; }
        public string NullText { get => (string)ViewState["NullText"]; set => ViewState["NullText"] = value; }
        public ClientSideEvents ClientSideEvents { get; } = new ClientSideEvents();

        protected override void AddAttributesToRender(HtmlTextWriter w)
        {
            base.AddAttributesToRender(w);
            w.AddAttribute(HtmlTextWriterAttribute.Type, "text");
            w.AddAttribute(HtmlTextWriterAttribute.Name, UniqueID);
            w.AddAttribute(HtmlTextWriterAttribute.Value, Text);
            if (MaxLength > 0) w.AddAttribute(HtmlTextWriterAttribute.Maxlength, MaxLength.ToString());
            if (ReadOnly) w.AddAttribute(HtmlTextWriterAttribute.ReadOnly, "readonly");
            if (AutoPostBack) w.AddAttribute(HtmlTextWriterAttribute.Onchange, Page.ClientScript.GetPostBackEventReference(this, ""));
        }

        /// <summary>
        /// This always returns false, so ASP.NET never calls RaisePostDataChangedEvent and no
        /// change is reported to the server.
        /// </summary>
        public bool LoadPostData(string key, NameValueCollection post)
        {
            if (!ReadOnly && Enabled && post[key] != null) Text = post[key];
            return false;
        }

        public void RaisePostDataChangedEvent() { }
    }

    /// <summary>Value is a double, NaN while the box is empty.</summary>
    public class WebNumericEdit : WebTextEdit
    {
        public MinDecimalPlaces MinDecimalPlaces { get => (MinDecimalPlaces?)ViewState["MinDecimalPlaces"] ?? MinDecimalPlaces.Zero; set => ViewState["MinDecimalPlaces"] = value; }
        public NumberFormatInfo NumberFormat { get; } = (NumberFormatInfo)CultureInfo.InvariantCulture.NumberFormat.Clone();
        public override object Value
        {
            get => double.TryParse(Text, NumberStyles.Any, NumberFormat, out double d) ? d : double.NaN;
            set
            {
                double d = value == null || value is DBNull || value as string == "" ? double.NaN : Convert.ToDouble(value, NumberFormat);
                Text = double.IsNaN(d) ? "" : d.ToString("0." + new string('0', (int)MinDecimalPlaces) + "##########", NumberFormat);
            }
        }
    }

    public class WebCurrencyEdit : WebNumericEdit { }
    public class WebPercentEdit : WebNumericEdit { }
    public class WebDateTimeEdit : WebTextEdit { }

    /// <summary>The value is the text as typed.</summary>
    public class WebMaskEdit : WebTextEdit
    {
        /// <summary>
        /// The mask is only stored; typed text is never checked against it, while the library's
        /// mask editor enforces its mask.
        /// </summary>
        public string InputMask { get => (string)ViewState["InputMask"]; set => ViewState["InputMask"] = value; }
        public MaskDataMode DataMode { get; set; }
        public MaskDisplayMode DisplayMode { get; set; }
    }

    public class WebImageButton : WebControl { }
}

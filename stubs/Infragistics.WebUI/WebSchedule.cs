// Stand-in for Infragistics.WebUI.WebSchedule (not served by any registry): WebDateChooser, a date box
// rendered as <input type="date"> that posts its date back (Value: a DateTime, or null when empty) and
// raises ValueChanged; WebCalendar, a month calendar on the framework Calendar. Only the members the
// project calls.
using System;
using System.Collections.Specialized;
using CultureInfo = System.Globalization.CultureInfo;
using DateTimeStyles = System.Globalization.DateTimeStyles;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Infragistics.WebUI.WebSchedule
{
    public class AutoPostBackFlags { public bool ValueChanged { get; set; } public bool CalendarMonthChanged { get; set; } }
    public class DateChooserClientSideEvents { public string ValueChanged { get; set; } public string InitializeDateChooser { get; set; } }

    public class WebDateChooser : WebControl, IPostBackDataHandler
    {
        public class WebDateChooserEventArgs : EventArgs { }
        public delegate void ValueChangedEventHandler(object sender, WebDateChooserEventArgs e);
        public event ValueChangedEventHandler ValueChanged;

        public WebDateChooser() : base(HtmlTextWriterTag.Input) { }
        public AutoPostBackFlags AutoPostBack { get; } = new AutoPostBackFlags();
        public DateChooserClientSideEvents ClientSideEvents { get; } = new DateChooserClientSideEvents();
        public DateTime MaxDate { get => (DateTime?)ViewState["MaxDate"] ?? DateTime.MaxValue; set => ViewState["MaxDate"] = value; }

        /// <summary>A DateTime or null; strings given are read as dates (an empty or unreadable one clears it).</summary>
        public object Value
        {
            get => ViewState["Value"];
            set => ViewState["Value"] = value is DateTime || value == null ? value : Parse(Convert.ToString(value));
        }

        /// <summary>The date in the page culture's short form (dd/MM/yyyy under en-GB), "Null" when there is none.</summary>
        public string Text => Value == null ? "Null" : ((DateTime)Value).ToShortDateString();
        string Iso => Value == null ? "" : ((DateTime)Value).ToString("yyyy-MM-dd");

        static object Parse(string s) => DateTime.TryParse(s, out DateTime d) || DateTime.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.None, out d) ? (object)d : null;

        protected override void AddAttributesToRender(HtmlTextWriter w)
        {
            base.AddAttributesToRender(w);
            w.AddAttribute(HtmlTextWriterAttribute.Type, "date");
            w.AddAttribute(HtmlTextWriterAttribute.Name, UniqueID);
            w.AddAttribute(HtmlTextWriterAttribute.Value, Iso);
            if (MaxDate != DateTime.MaxValue) w.AddAttribute("max", MaxDate.ToString("yyyy-MM-dd"));
            if (AutoPostBack.ValueChanged) w.AddAttribute(HtmlTextWriterAttribute.Onchange, Page.ClientScript.GetPostBackEventReference(this, ""));
        }

        public bool LoadPostData(string key, NameValueCollection post)
        {
            if (!Enabled || post[key] == null || post[key] == Iso) return false;
            Value = post[key];
            return true;
        }

        public void RaisePostDataChangedEvent() => ValueChanged?.Invoke(this, new WebDateChooserEventArgs());
    }

    public class CalendarLayout
    {
        readonly Calendar owner;
        internal CalendarLayout(Calendar c) { owner = c; }
        public TableItemStyle SelectedDayStyle => owner.SelectedDayStyle;
        public TableItemStyle WeekendDayStyle => owner.WeekendDayStyle;
    }

    /// <summary>Shows the month of the selected date.</summary>
    public class WebCalendar : Calendar
    {
        public WebCalendar() { Layout = new CalendarLayout(this); }
        public CalendarLayout Layout { get; }
        public new DateTime SelectedDate { get => base.SelectedDate; set { base.SelectedDate = value; VisibleDate = value; } }
    }
}

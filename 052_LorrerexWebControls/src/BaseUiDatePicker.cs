/*
 * Renders an ASP.NET text box and attaches a jQuery UI datepicker to it by emitting startup script
 * built from the control's properties. InitControl, which subclasses call during OnInit, turns the
 * options into a client function named ClientID + "_attach" and registers both that function and a
 * call to it. CreateChildControls gives the text box a static client ID equal to DpClientId, so
 * the generated '#' selector finds it. OnPreRender applies the typing, autocomplete, focus and
 * read-only settings to the box just before rendering. The date exists only as text in the box:
 * CalendarDate converts it with RealDateFormat, while DateFormat converts the same stored format
 * for jQuery UI. With AutoPostBack on, a selection posts back to RaisePostBackEvent, which raises
 * DateChanged.
 */
using System;
using System.Linq;
using System.Text;

using System.Web.UI.WebControls;
using System.Web.UI;
using System.ComponentModel;
using System.Drawing;
using Lorrerex.Misc.Utils;

namespace Lorrerex.Web.Controls
{
    /// <summary>
    /// Validators attached to this control read CalendarDateString, so they check the raw text of
    /// the box rather than a parsed date.
    /// </summary>
    [DefaultProperty("Text"),
    Designer("Lorrerex.Web.Controls.UiDatePickerDesigner"),
    ToolboxData("<{0}:DatePicker runat=server></{0}:DatePicker>"),
    ToolboxBitmap(typeof(UiDatePicker), "toolbox.gif")]
    [ValidationProperty("CalendarDateString")]
    public class BaseUiDatePicker : WebControl, INamingContainer, IPostBackEventHandler
    {
        /// <summary>
        /// Chooses which option of AssociatedDatePicker this picker changes when it closes: To sets
        /// the other picker's maxDate, From sets its minDate, and None adds no handler.
        /// </summary>
        public enum AssociateType
        {
            None,
            From,
            To,
        }
        public enum MyEnum
        {
            ddMMyyyy,
        }

        /// <summary>
        /// Created with the control and shared by Text, Width, TextCssClass and CalendarDate, so
        /// values set on the control land on the box even before it is added to Controls.
        /// </summary>
        protected readonly TextBox _txtDate = new TextBox();
        protected bool _autoComplete = true;
        protected bool _allowType = true;
        protected bool _allowChange = true;
        protected bool _autoPostBack;
        /// <summary>
        /// Set by Focus and read in OnPreRender, so calling Focus at any earlier stage still
        /// focuses the text box when the page renders.
        /// </summary>
        protected bool _setFocus;

        /// <summary>
        /// Kept exactly as assigned; RealDateFormat derives the .NET parse pattern from it and the
        /// DateFormat getter derives the jQuery UI pattern, each time they are read.
        /// </summary>
        private string _dateFormat = "dd/mm/yy";
        #region Date changed event
        /// <summary>
        /// Fires when the date has been changed and AutoPostBack is set to 'true'.
        /// </summary>
        [Description("Fires when the date has been changed and AutoPostBack is set to 'true'.")]
        public event EventHandler<DateChangedEventArgs> DateChanged;

        #endregion

        /// <summary>
        /// Walks up from the immediate parent to the root and returns true at the first GridView,
        /// DataGrid, DataList or Repeater ancestor at any depth; the loop ends when Parent becomes
        /// null.
        /// </summary>
        protected bool UseInGrid
        {
            get
            {
                Control p = this;
                while (p != null)
                {
                    p = p.Parent;
                    if (p is GridView || p is DataGrid || p is DataList || p is Repeater) return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Matches the static ID that CreateChildControls gives the text box, so '#' + DpClientId
        /// selects it; e.g. ClientID 'MainContent_dpFrom' gives 'MainContent_dpFrom_txt'. Another
        /// picker also uses it to reach this one.
        /// </summary>
        public string DpClientId
        {
            get
            {
                return ClientID + "_txt";
            }
        }

        public string ClientFunName
        {
            get
            {
                return ClientID + "_attach";
            }
        }

        /// <summary>
        /// Whether allow input in the text field.
        /// </summary>
        [Category("Behavior"),
       Description("Whether it is allowed to type in the text box."),
       Browsable(true),
       DefaultValue(true)]
        public bool AllowType
        {
            get
            {
                return _allowType;
            }
            set
            {
                _allowType = value;
            }
        }

        /// <summary>
        /// Whether allow typing or clearing the value in the text field.
        /// </summary>
        [Category("Behavior"),
       Description("Whether it is allowed to type or clear the value in the text box."),
       Browsable(true),
       DefaultValue(true)]
        public bool AllowChange
        {
            get
            {
                return _allowChange;
            }
            set
            {
                _allowChange = value;
            }
        }

        /// <summary>
        /// Whether autocomplete in the text field.
        /// </summary>
        [Category("Behavior"),
        Description("Whether using autocomplete in the text box."),
        Browsable(true),
       DefaultValue(true)]
        public bool AutoComplete
        {
            get
            {
                return _autoComplete;
            }
            set
            {
                _autoComplete = value;
            }
        }

        /// <summary>
        /// Whether autoposback happens when changing.
        /// </summary>
        [Category("Behavior"),
       Description("Whether to trigger a postback when the date has been changed."),
       Browsable(true),
       DefaultValue(false)]
        public bool AutoPostBack
        {
            get
            {
                return _autoPostBack;
            }
            set
            {
                _autoPostBack = value;
            }
        }

        [Category("Appearance"),
        Description("Use icon to trigger show/hide datepicker."),
        Browsable(true),
        DefaultValue(false)]
        public bool IconTrigger { get; set; }

        public string IconUrl { get; set; }

        [Category("Appearance"),
       Description("CSS class name applied to the text box."),
       Browsable(true)]
        public string TextCssClass
        {
            get
            {
                return _txtDate.CssClass;
            }
            set
            {
                _txtDate.CssClass = value;
            }
        }

        /// <summary>
        /// Reads and writes the text box width, not the control's own; a width left unset is given
        /// 80 pixels when child controls are created.
        /// </summary>
        [Category("Appearance"),
       Description("Width of date text field."),
       Browsable(true)]
        public override Unit Width
        {
            get
            {
                return _txtDate.Width;
            }
            set
            {
                _txtDate.Width = value;
            }
        }

        /// <summary>
        /// Raw text of the box, never parsed, so validators see exactly what was typed or picked.
        /// </summary>
        [Category("Appearance"),
       Browsable(true)]
        public string CalendarDateString
        {
            get
            {
                return _txtDate.Text;
            }
        }

        [Category("Appearance"),
        Bindable(true, BindingDirection.TwoWay),
        Browsable(true)]
        public DateTime CalendarDate
        {
            get
            {
                DateTime dt;
                // Parses with the invariant culture so '/' stays a literal slash; any text not
                // matching RealDateFormat exactly yields MinValue rather than throwing.
                if (DateTime.TryParseExact(_txtDate.Text, RealDateFormat, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out dt))
                {
                    return dt;
                }
                return DateTime.MinValue;
            }
            set
            {
                // MinValue serves as the empty marker in both directions: setting it clears the
                // box, and an empty or unparsable box reads back as MinValue.
                _txtDate.Text = value == DateTime.MinValue ? string.Empty : value.ToString(RealDateFormat, System.Globalization.CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Builds the .NET pattern used for parsing and formatting. With exactly two 'y' characters
        /// the format is lowered and 'yy' widened to 'yyyy', then every 'm' becomes 'M': 'dd/mm/yy'
        /// becomes 'dd/mm/yyyy' and then 'dd/MM/yyyy'. A four-'y' format is not lowered, so
        /// 'dd/MM/yyyy' passes through unchanged.
        /// </summary>
        private string RealDateFormat
        {
            get
            {
                var realDateFormat = _dateFormat;
                // Counts 'y' characters anywhere in the stored format, not just a run of them.
                var cy = _dateFormat.Count(c => c.ToString() == "y");
                if (cy == 2) realDateFormat = realDateFormat.ToLower().Replace("yy", "yyyy");
                realDateFormat = realDateFormat.Replace("m", "M");
                return realDateFormat;
            }
        }

        /// <summary>
        /// Uses the same exact parse as CalendarDate, so an empty box is not valid; this tells a
        /// real date apart from the MinValue fallback.
        /// </summary>
        public bool IsValidDate
        {
            get
            {
                DateTime dt;
                return
                    DateTime.TryParseExact(_txtDate.Text, RealDateFormat, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out dt);
            }
        }

        /// <summary>
        /// Format of the date in the text field.
        /// </summary>
        [Category("Appearance"),
        Description("Date format, e.g. 'dd.MM.yy' or 'MM/dd/yy'. or 'dd/mm/yy'."),
       Browsable(true)]
        public string DateFormat
        {
            get
            {
                // jQuery UI would show "yyyy" as an eight-digit year, so a .NET-style four-y
                // format is reduced to "yy" before going to the client. Month letters are lowered
                // since jQuery UI reads 'M' as a month name.
                return _dateFormat.Replace("yyyy", "yy").Replace('M', 'm');
            }
            // No conversion happens here; both conversions happen on read, so a stored
            // 'dd/MM/yyyy' goes to the client as 'dd/mm/yy' and is parsed as 'dd/MM/yyyy'.
            set
            {
                _dateFormat = value;
            }
        }

        /// <summary>
        /// Whether displays the days of the month adjacent to the current month.
        /// </summary>
        [Category("Appearance"),
        Description("Whether show dates that come from other than the main month being displayed"),
       Browsable(true)]
        public bool ShowOtherMonth { get; set; }

        /// <summary>
        /// Whether selectable is allowed days of the month adjacent to the current month.
        /// Only applies together with ShowOtherMonth.
        /// </summary>
        [Category("Appearance"),
        Description("Whether dates that come from other month can be selected"),
       Browsable(true)]
        public bool SelectOtherMonths { get; set; }

        /// <summary>
        /// Written as jQuery UI numberOfMonths only when non-zero, so the default 0 leaves jQuery
        /// UI's own setting in place.
        /// </summary>
        [Category("Appearance"),
       Browsable(true)]
        public int NumberOfMonth { get; set; }

        [Category("Appearance"),
       Browsable(true)]
        public bool DisplayInline { get; set; }

        [Category("Appearance"),
       Browsable(true)]
        public bool ShowWeek { get; set; }

        /// <summary>
        /// Values run 0 to 6 from Sunday, matching jQuery UI's firstDay numbering, because
        /// InitControl writes the enum as its integer.
        /// </summary>
        public enum Weekday
        {
            Sunday,
            Monday,
            Tuesday,
            Wednesday,
            Thursday,
            Friday,
            Saturday
        }

        [Category("Appearance"),
       Browsable(true)]
        public Weekday FirstDay { get; set; }
        /// <summary>
        /// Shares its storage with CalendarDateString and CalendarDate; setting it stores the text
        /// as given, without checking it against the format.
        /// </summary>
        [Category("Data"),
        Description(""),
        Browsable(true)]
        public string Text
        {
            get
            {
                return _txtDate.Text;
            }
            set
            {
                _txtDate.Text = value;
            }
        }

        /// <summary>
        /// Sent to jQuery UI only when MaxDate is also non-empty; an integer string is written bare
        /// and anything else is quoted, as traced in InitControl.
        /// </summary>
        [Category("Data"),
       Description(""),
       Browsable(true)]
        public string MinDate { get; set; }

        [Category("Data"),
      Description(""),
      Browsable(true)]
        public string MaxDate { get; set; }

        /// <summary>
        /// The other picker whose range this one adjusts when it closes; it has an effect only when
        /// AssociatedType is not None.
        /// </summary>
        [Category("Data"),
        Description(""),
        Browsable(true)]
        public UiDatePicker AssociatedDatePicker { get; set; }

        [Category("Data"),
        Description(""),
        Browsable(true)]
        public AssociateType AssociatedType { get; set; }


        /// <summary>
        /// When true, InitControl attaches no datepicker and OnPreRender makes the text box
        /// read-only.
        /// </summary>
        [Category("Data"),
        Description(""),
        Browsable(true)]
        public bool ReadOnly { get; set; }

        [Category("Data"),
        Description(""),
        Browsable(true)]
        public bool ShowButtonPanel { get; set; }

        [Category("Appearance"),
       Browsable(true)]
        public bool CenterScreen { get; set; }

        /// <summary>
        /// Name of a client function run on select and on text change; setting it also adds the
        /// change handler even without AutoPostBack.
        /// </summary>
        [Category("Behavior"),
        Description(""),
        Browsable(true),
        DefaultValue("")]
        public string SelectCallback { get; set; }


        public TextBox TextBox
        {
            get
            {
                return _txtDate;
            }
        }

         public BaseUiDatePicker()
        {
            IconTrigger = false;
        }

        /// <summary>
        /// Defers focus to OnPreRender instead of focusing the control itself, so the inner text
        /// box receives it.
        /// </summary>
        public override void Focus()
        {
            _setFocus = true;
        }

        /// <summary>
        /// Returns a statement that re-runs the setup, e.g. 'MainContent_dpFrom_attach();'. It
        /// stays valid when ReadOnly because an empty function is registered then.
        /// </summary>
        public string AttachClientFun()
        {
            return ClientID + "_attach();";
        }

        /// <summary>
        /// Builds and registers the client setup script. Each registration uses a fresh GUID key,
        /// so the page never merges registrations, and calling this twice registers the script
        /// twice.
        /// </summary>
        public void InitControl()
        {
            var inGrid = UseInGrid;
            // Inside a list control the script selects by class instead of by ID, and it needs
            // CssClass for that selector, hence the exception when it is missing.
            if (inGrid && string.IsNullOrEmpty(CssClass))
            {
                throw new Exception("Please use CSS class as selector when use UiDatePicker inside DataGrid/GridView.");
            }

            // E.g. CssClass 'dp' in a grid gives '.dp input[type=text]', which matches the text
            // inputs in every row; outside a grid the result is '#MainContent_dpFrom_txt'.
            var pickerId = inGrid ?
                string.Format(".{0} input[type=text]", CssClass) : string.Format("#{0}", DpClientId);
            var scriptBuilder = new StringBuilder();

            // When ReadOnly no datepicker is attached; the attach function is still defined so
            // AttachClientFun stays callable.
            if (ReadOnly)
            {
                Page.ClientScript.RegisterStartupScript(GetType(), Guid.NewGuid().ToString(), "var " + ClientFunName + " = function(){};", true);
                return;
            }
            // Opens the attach function and the options object. Each option block below appends
            // lines ending in a comma, and the closing braces are written after the last block.
            scriptBuilder.AppendLine
(string.Format(@"            var {0} = function(){{
                $('{1}').datepicker({{
                changeMonth: true,
                changeYear: true,"
, ClientFunName, pickerId));
            // Needs both IconTrigger and a non-empty IconUrl; the image written is the
            // calendar.gif web resource embedded in this assembly.
            if (IconTrigger && !string.IsNullOrEmpty(IconUrl))
            {
        		scriptBuilder.AppendLine
(string.Format(@"                showOn: 'button',buttonImage:'{0}',", Page.ClientScript.GetWebResourceUrl(GetType(), "Lorrerex.Web.Controls.DatePicker.calendar.gif")));
            }
            // selectOtherMonths is written only inside this block, so it has no effect unless
            // ShowOtherMonth is also true.
            if (ShowOtherMonth)
            {
                if (ShowOtherMonth)
                    scriptBuilder.AppendLine(@"                showOtherMonths: true,");
                if (SelectOtherMonths)
                    scriptBuilder.AppendLine(@"                selectOtherMonths: true,");
            }
            if (ShowWeek)
            {
                scriptBuilder.AppendLine(@"                showWeek: true,");
            }
            // Sunday is 0, which is jQuery UI's default, so it is skipped; Monday emits
            // 'firstDay:1,'.
            if (FirstDay != Weekday.Sunday)
            {
                scriptBuilder.AppendLine(string.Format(@"                firstDay:{0},", ((int)FirstDay).ToString()));
            }
            if (NumberOfMonth != 0)
            {
                scriptBuilder.AppendLine(string.Format(@"                numberOfMonths:{0},", NumberOfMonth.ToString()));
            }
            // Both bounds are required. E.g. MinDate '-30' parses as an integer and is written as
            // 'minDate:-30,', while MaxDate '+1M' does not and is written quoted as
            // 'maxDate:"+1M",'.
            if (!string.IsNullOrEmpty(MinDate) && !string.IsNullOrEmpty(MaxDate))
            {
                int minDateInt, maxDateInt;
                var minDateIsInt = int.TryParse(MinDate, out minDateInt);
                var maxDateIsInt = int.TryParse(MaxDate, out maxDateInt);
               
                scriptBuilder.AppendLine(string.Format(@"                minDate:{0},", minDateIsInt ? MinDate : "\"" + MinDate + "\""));
                scriptBuilder.AppendLine(string.Format(@"                maxDate:{0},", maxDateIsInt ? MaxDate : "\"" + MaxDate + "\""));
            }
            if (ShowButtonPanel)
            {
                scriptBuilder.AppendLine(@"                showButtonPanel: true,");
            }
            if (AssociatedDatePicker != null && AssociatedType != AssociateType.None)
            {
                // When this picker closes, its selected date becomes the associated picker's
                // maxDate for To or its minDate for From, so that picker cannot then pick past it.
                var constraintField = AssociatedType == AssociateType.To ? "maxDate" : "minDate";
                scriptBuilder.AppendLine(@"                onClose: function( selectedDate ) {");
                scriptBuilder.AppendLine(string.Format(@"                    $(""#{0}"" ).datepicker(""option"", ""{1}"", selectedDate );", AssociatedDatePicker.DpClientId, constraintField));
                scriptBuilder.AppendLine(@"                },");
            }
            // Always written, using the jQuery UI form returned by DateFormat, not RealDateFormat.
            scriptBuilder.AppendLine("                dateFormat: '"+DateFormat+"', ");
            // Repositions the popup before it shows. E.g. window height 800, popup height 300 and
            // scrollTop 100 give top = (800 - 300) / 2 + 100 = 350px; left is worked out the same
            // way.
            if (CenterScreen)
            {
                scriptBuilder.AppendLine(@"                beforeShow: function( input, inst ) {");
                scriptBuilder.AppendLine(@"                    $('.ui-datepicker').css(""position"",""absolute"");");
                scriptBuilder.AppendLine(@"                    $('.ui-datepicker').css(""top"", (($(window).height() - $('.ui-datepicker').outerHeight()) / 2) + $(window).scrollTop() + ""px"");");
                scriptBuilder.AppendLine(@"                    $('.ui-datepicker').css(""left"", (($(window).width() - $('.ui-datepicker').outerWidth()) / 2) + $(window).scrollLeft() + ""px"");");
                scriptBuilder.AppendLine(@"                },");
            }

            // Either AutoPostBack or SelectCallback switches to a form that closes the datepicker
            // call here and adds a change handler, so typed dates run the same code as picked
            // ones.
            if (_autoPostBack || !string.IsNullOrEmpty(SelectCallback)) {
                
                var clientSideCallback = !string.IsNullOrEmpty(SelectCallback) ?string.Format(@"if($.isFunction({0}(datestr, elm))) {{{0}(datestr, elm);}};", SelectCallback):string.Empty;
                // The postback call is appended after the SelectCallback part, so client code runs
                // before the page posts back.
                if (_autoPostBack)
                {
                     // Calls the function registered below; UniqueID keeps the names apart when a
                     // page holds several pickers.
                     clientSideCallback += string.Format(@"dateChanged_{0}();", UniqueID);
                }
                scriptBuilder.AppendLine(string.Format(@"
                onSelect: function(datestr, elm) {{{0}}},", clientSideCallback));
                scriptBuilder.AppendLine(@"                 }),");
                scriptBuilder.AppendLine(string.Format(@" $('{0}').change(function() {{var datestr = $(this).val(), elm = this;{1}}}", pickerId, clientSideCallback));
                scriptBuilder.AppendLine(@")");

                // The postback reference targets this control with an empty argument, so the post
                // back arrives at RaisePostBackEvent.
                var script = string.Format("function dateChanged_{0}() {{{1}}}\r\n", UniqueID, Page.ClientScript.GetPostBackEventReference(this, String.Empty));
                Page.ClientScript.RegisterStartupScript(GetType(), Guid.NewGuid().ToString(), script, true);
            }
            // The closing '});' is written only when neither AutoPostBack nor SelectCallback is
            // set, because the branch above writes its own.
            if (_autoPostBack || !string.IsNullOrEmpty(SelectCallback))
            {
            }
            else
            scriptBuilder.AppendLine(@"                 });");
            scriptBuilder.AppendLine(@"             };");

            // Calls the attach function right after defining it, so the picker is active as soon
            // as the startup script runs.
            scriptBuilder.AppendLine(@"            " + ClientFunName + "();");
            Page.ClientScript.RegisterStartupScript(GetType(), Guid.NewGuid().ToString(), scriptBuilder.ToString(), true);
        }

        /// <summary>
        /// Raises the <see cref="E:PreRender"/> event.
        /// </summary>
        /// <param name="e">An <see cref="T:EventArgs"/> object that contains the event data.</param>
        protected override void OnPreRender(EventArgs e)
        {
            // The box takes the control's Enabled state, since the box is what renders.
            _txtDate.Enabled = Enabled;
            // A keypress handler returning false blocks typed characters, but keys such as
            // Backspace still work.
            if (!_allowType)
            {
                _txtDate.Attributes.Add("OnKeyPress", "return false;");
            }

            // A keydown handler returning false blocks every key, including Backspace and Delete,
            // so only the picker can change the value.
            if (!_allowChange)
            {
                _txtDate.Attributes.Add("OnKeyDown", "return false;");
            }

            if (!_autoComplete)
            {
                _txtDate.Attributes.Add("AutoComplete", "off");
            }

            if (_setFocus)
            {
                _txtDate.Focus();
            }

            if (!string.IsNullOrEmpty(Text)) _txtDate.Text = Text;

            // Pairs with the empty attach function that InitControl registers when ReadOnly is
            // true.
            if (ReadOnly)
                _txtDate.ReadOnly = true;

            base.OnPreRender(e);
        }

        protected override void CreateChildControls()
        {
            // The ID is built from ClientID and made static, so the rendered id equals DpClientId;
            // e.g. ClientID 'MainContent_dp' renders id 'MainContent_dp_txt'.
            if(!DisplayInline)
            {
                _txtDate.ID = ClientID+ "_txt";
                _txtDate.ClientIDMode = ClientIDMode.Static;
                // Gives an 80-pixel fallback width only when none was set, so a width from markup
                // or a subclass is kept.
                if (_txtDate.Width.IsEmpty)
                {
                    _txtDate.Width = Unit.Pixel(80);
                }
                Controls.Add(_txtDate);
            }
            else
            {
                // In inline mode an empty panel is added instead of the text box, so the box is
                // not among the rendered children.
                var panDate = new Panel { ID = "txt" };
                Controls.Add(panDate);
            }
        }

        #region IPostBackEventHandler Members

        /// <summary>
        /// The argument is ignored; handlers receive CalendarDate, which is MinValue when the box
        /// does not hold a date in RealDateFormat.
        /// </summary>
        public void RaisePostBackEvent(string eventArgument)
        {
            if (DateChanged != null)
            {
                DateChanged(this, new DateChangedEventArgs(CalendarDate));
            }
        }

        #endregion
    }
}

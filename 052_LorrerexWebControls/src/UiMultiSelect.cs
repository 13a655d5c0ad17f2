/*
 * Renders an HTML select whose options can be grouped into optgroups, carry an extra data value
 * and show formatted text, and attaches a client-side jQuery multiselect widget to it. During data
 * binding, OnDataBinding trims item values and copies the group and additional fields from the
 * data source onto item attributes by position. SaveViewState and LoadViewState carry those
 * per-item attributes across postbacks, and RenderChildren reads them back to write optgroup and
 * Additional markup. UiMultiSelect's OnPreRender registers the script and style includes and
 * builds the widget's startup script from the control's properties. With AutoPostBack on, the
 * widget's close function posts back, and RaisePostBackEvent reads the posted values, marks
 * matching items selected and raises SelectChanged.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace Lorrerex.Web.Controls {
	/// <summary>
	/// Plain data holder for one option: its display text, submitted value, group label and
	/// additional field.
	/// </summary>
	public class MultiSelectItem {
		public string Text { get; set; }
		public string Value { get; set; }
		public string Group { get; set; }
		public string AddiField { get; set; }
	}

	/// <summary>
	/// HtmlSelect that keeps per-item group and additional-field attributes through view state,
	/// writes them as optgroup and Additional markup, and handles its own postback to raise
	/// SelectChanged.
	/// </summary>
	public class BaseUiMultiSelect : HtmlSelect, INamingContainer, IPostBackEventHandler {
		/// <summary>
		/// Starts with the filter off and the multiple attribute present, so Multiple reads true
		/// until it is set to false.
		/// </summary>
		public BaseUiMultiSelect() {
			EnableFilter = false;
			Attributes [ "multiple" ] = "multiple";
		}

		#region Properties

        /// <summary>
        /// Raised from RaisePostBackEvent only when at least one handler is attached; the args
        /// carry the posted values.
        /// </summary>
        [Description( "Fires when the selection has been changed and AutoPostBack is set to 'true'." )]
        public event EventHandler<SelectionChangedEventArgs> SelectChanged;

        /// <summary>
        /// Sent JavaScript-encoded to the widget as noneSelectedText.
        /// </summary>
        private string _nonSelectText = "- ALL -";
        [Category( "Appearance" )]
        [Description("Gets or sets the text when there's no value selected.")]
        [Browsable( true )]
        public string NonSelectText { get { return _nonSelectText; } set { _nonSelectText = value; } }

        /// <summary>
        /// Sent as selectedList only when Multiple is true; a single-select control always sends 1
        /// instead.
        /// </summary>
        private int _selectedList = 2;
        [Category( "Appearance" )]
        [Description("Gets or sets.")]
        [Browsable( true )]
        [DefaultValue( 2 )]
		public int SelectedList { get { return _selectedList;} set { _selectedList = value; } }

		/// <summary>
		/// If it contains {0}, RenderChildren formats option text with the item text, and if it
		/// also contains {1}, the item value fills {1}; for example "{0} [{1}]" with text Red and
		/// value 3 renders Red [3].
		/// </summary>
		private string _textFormat;
		[Category( "Data" )]
		[Description( "Gets or sets." )]
		[Browsable( true )]
		[DefaultValue( "{0} [{1}]" )]
		public string TextFormat { get { return _textFormat;} set { _textFormat = value; } }

		/// <summary>
		/// Sent as hiddenSortBy in the sort options, only when sorting is enabled and this is not
		/// empty.
		/// </summary>
		private string _hiddenSortByElement;
		[Category( "Data" )]
		[Description( "Gets or sets." )]
		[Browsable( true )]
		[DefaultValue( "{0}" )]
		public string HiddenSortByElement { get { return _hiddenSortByElement; } set { _hiddenSortByElement = value; } }

        /// <summary>
        /// When not empty, becomes the widget header text and takes precedence over Header.
        /// </summary>
        [Category("Appearance")]
        [Description("Gets or sets the header text of the selection list.")]
        [Browsable( true )]
        [DefaultValue(0)]
        public string HeaderText { get; set; }

        /// <summary>
        /// Zero or less adds no click function; above zero, the click function returns false once
        /// the number of checked boxes exceeds this count.
        /// </summary>
        [Category( "Appearance" )]
        [Description("Gets or sets the limit count of the selection.")]
        [Browsable( true )]
        [DefaultValue(0)]
        public int MaxChecked { get; set; }

        /// <summary>
        /// Write-only: sets the style attribute to a pixel width built from the Unit's numeric
        /// value, replacing any other inline style in that attribute.
        /// </summary>
        [Category("Appearance")]
        [Description("Width of date text field.")]
        [Browsable( true )]
        public Unit Width
        {
            set { Attributes["style"] = string.Format("width: {0}px;", value.Value.ToString()); }
        }

        /// <summary>
        /// When true, OnPreRender adds the filter script and stylesheet and chains
        /// multiselectfilter() onto the widget call.
        /// </summary>
        [Category("Appearance")]
        [Description("Gets or sets whether enable the filter feature.")]
        [Browsable( true )]
        [DefaultValue(false)]
        public bool EnableFilter { get; set; }

        /// <summary>
        /// Only affects the client script: when false, OnPreRender appends a call that disables the
        /// widget after it has been built.
        /// </summary>
        private bool _enabled = true;
        [Category("Appearance")]
        [Description("Gets or sets whether the UiMultiSelect is enabled.")]
        [Browsable( true )]
        [DefaultValue(true)]
        public bool Enabled { get { return _enabled; } set { _enabled = value; } }

        /// <summary>
        /// When true, the widget's close function runs OnClose, if set, and then posts back to this
        /// control.
        /// </summary>
        [Category("Behavior")]
        [Description("Whether to trigger a postback when the selection has been changed.")]
        [Browsable( true )]
        [DefaultValue(false)]
		public bool AutoPostBack { get; set; }

		/// <summary>
		/// JavaScript text placed as is into the close function; without AutoPostBack it is the
		/// only thing that function runs.
		/// </summary>
		[Category( "Appearance" )]
		[Description( "Javascript function on close event." )]
		[Browsable( true )]
		public string OnClose { get; set; }

        /// <summary>
        /// Consulted only when HeaderText is empty; false makes OnPreRender send header: false.
        /// </summary>
        private bool _header = true;
        [Category("Appearance")]
        [Description("Gets or sets whether display the header of selection list.")]
        [Browsable( true )]
        [DefaultValue(true)]
        public bool Header { get { return _header; } set { _header = value; } }

        /// <summary>
        /// Backed by the multiple attribute rather than a field, so it reads true whenever that
        /// attribute holds any non-empty value, including one set directly through Attributes.
        /// </summary>
        [Category( "Appearance" )]
        [Description( "Gets or sets whether allow multiple or single select." )]
        [Browsable( true )]
        [DefaultValue( 2 )]
        public bool Multiple
        {
            get
            {
                bool rs = !string.IsNullOrEmpty( Attributes [ "multiple" ] );
                return rs;
            }
            set { if( value ) Attributes [ "multiple" ] = "multiple"; else Attributes.Remove( "multiple" ); }
        }

        /// <summary>
        /// Name of the data-source property whose value becomes each item's optgroup label; stored
        /// in view state and empty when never set.
        /// </summary>
        [DefaultValue( "" )]
        [Category( "Data" )]
        public virtual String DataGroupField
        {
            get
            {
                object o = ViewState [ "DataGroupField" ];
                if( o != null )
                {
                    return ( string )o;
                }
                return string.Empty;
            }
            set { ViewState [ "DataGroupField" ] = value; }
        }

        /// <summary>
        /// Name of the data-source property copied, trimmed, into each item's DataAdditionalField
        /// attribute, which is rendered as Additional; also sent to the sort options as addiField.
        /// </summary>
        [DefaultValue( "" )]
        [Category( "Data" )]
        public virtual String DataAdditionalField
        {
            get
            {
                object o = ViewState [ "DataAdditionalField" ];
                if( o != null )
                {
                    return ( string )o;
                }
                return string.Empty;
            }
            set { ViewState [ "DataAdditionalField" ] = value; }
        }

        /// <summary>
        /// When true and sorting is enabled, the sort options include addiSort and, if
        /// SortAddiLabel is set, addiLabel.
        /// </summary>
        [DefaultValue( "" )]
        [Category( "Data" )]
        public virtual bool AddiFieldSort
        {
            get
            {
                object o = ViewState [ "AddiFieldSort" ];
                if( o != null )
                {
                    return ( bool )o;
                }
                return false;
            }
            set { ViewState [ "AddiFieldSort" ] = value; }
        }

        /// <summary>
        /// Compares the number of selected items with the item count, so a list with no items also
        /// reports true.
        /// </summary>
        [DefaultValue( "" )]
        [Category( "Data" )]
        public bool IsAllSelected
        {
            get { return Items.Count == Items.Cast<ListItem>().Count( item => item.Selected ); }
        }

        /// <summary>
        /// Sent as checkBoxAllText only when Multiple is true.
        /// </summary>
        private string _checkBoxAllText = string.Empty;
        [DefaultValue( "" )]
        [Category( "Data" )]
        public string CheckBoxAllText { get { return _checkBoxAllText; } set { _checkBoxAllText = value; } }

        /// <summary>
        /// Consulted only with Multiple; a single-select control always sends checkBoxAll: false.
        /// </summary>
        private bool _checkBoxAll = true;
        [DefaultValue( "" )]
        [Category( "Data" )]
        public bool CheckBoxAll { get { return _checkBoxAll; } set { _checkBoxAll = value; } }

        /// <summary>
        /// When true, OnPreRender adds the hashtable and sort scripts and chains multiselectsort
        /// with options built from the Sort properties.
        /// </summary>
        [Category("Appearance")]
        [Description( ".")]
        [Browsable( true )]
        [DefaultValue(false)]
        public bool EnableSorting { get; set; }
		#endregion


		#region ButtonList Values Handling

        /// <summary>
        /// Getter joins the values of the unselected items with commas, in item order.
        /// </summary>
        [DefaultValue("")]
        [Category("Data")]
        public string UnselectedValues {
            get {
                string rv = string.Empty;
                if (String.IsNullOrEmpty(rv)) {
                    var values = ( from ListItem item in Items where !item.Selected select item.Value );
                    rv = string.Join( ",", values );
                }
                return rv;
            }
            set {
                // Clears the whole selection first, then marks each listed value that exists as
                // selected; null leaves everything cleared.
                SelectedIndex = -1;
                if (value == null) return;
                value.Split( ',' ).ToList().ForEach( m => { if (Items.FindByValue(m) != null) Items.FindByValue(m).Selected = true; } );
            }
        }

        /// <summary>
        /// Getter joins the values of the selected items with commas in item order; items a, b, c
        /// with a and c selected give "a,c".
        /// </summary>
        [DefaultValue( "" )]
        [Category( "Data" )]
        public string Values {
            get {
                string rv = string.Empty;
                if(  String.IsNullOrEmpty( rv ) )
                {
                    var values = ( from ListItem item in Items where item.Selected select item.Value );
                    rv = string.Join( ",", values );
                }
                return rv;
            }
            set {
                // Clearing first makes the new string an exact replacement: after setting "a,c",
                // only a and c are selected. Parts are not trimmed, so "a, c" looks up " c", and
                // values with no matching item are skipped.
                SelectedIndex = -1;
                if( value == null ) return;
                value.Split( ',' ).ToList().ForEach( m => { if( Items.FindByValue( m ) != null ) Items.FindByValue( m ).Selected = true; } );
            }
        }

        /// <summary>
        /// The texts of the selected items, comma separated like Values.
        /// </summary>
        public string Texts {
            get { return string.Join( ",", from ListItem item in Items where item.Selected select item.Text ); }
        }

        /// <summary>
        /// Its enum name is written as the sortBy option when sorting is enabled.
        /// </summary>
        private SortByEnum _sortBy = SortByEnum.Text;

        [Category("Data")]
        [Description("Gets or sets.")]
        [Browsable(true)]
        [DefaultValue(SortByEnum.Text)]
        public SortByEnum SortBy
        {
            get { return _sortBy; }
            set  { _sortBy = value; }
        }


		/// <summary>
		/// SortLabel, SortTextLabel and SortValueLabel are sent JavaScript-encoded as label,
		/// textLabel and valueLabel, each only when it is not empty.
		/// </summary>
		[Category( "Appearance" )]
		[Description( "Gets or sets." )]
		[Browsable( true )]
		[DefaultValue( "Sort:" )]
		public string SortLabel { get; set; }

		[Category( "Appearance" )]
		[Description( "Gets or sets." )]
		[Browsable( true )]
		[DefaultValue( "Value" )]
		public string SortValueLabel { get; set; }


		[Category( "Appearance" )]
		[Description( "Gets or sets." )]
		[Browsable( true )]
		[DefaultValue( "Text" )]
		public string SortTextLabel { get; set; }

		/// <summary>
		/// Sent as textFormat in the sort options when it is not empty.
		/// </summary>
		private string _sortTextFormat;
		[Category( "Data" )]
		[Description( "Gets or sets." )]
		[Browsable( true )]
		[DefaultValue( "{0}-{1}" )]
		public string SortTextFormat { get { return _sortTextFormat; } set { _sortTextFormat = value; } }

		/// <summary>
		/// Sent as appendTo in the sort options when it is not empty.
		/// </summary>
		private string _sortAppendTo;
		[Category( "Data" )]
		[Description( "Gets or sets." )]
		[Browsable( true )]
		[DefaultValue( ".ui-multiselect-header" )]
		public string SortAppendTo { get { return _sortAppendTo; } set { _sortAppendTo = value; } }

		/// <summary>
		/// Sent as addiLabel only when AddiFieldSort is true.
		/// </summary>
		[Category( "Appearance" )]
		[Description( "Gets or sets." )]
		[Browsable( true )]
		[DefaultValue( "Value" )]
		public string SortAddiLabel { get; set; }

		/// <summary>
		/// Sent as addiTextFormat whenever it is not empty, whether or not AddiFieldSort is set.
		/// </summary>
		private string _sortAddiTextFormat;
		[Category( "Data" )]
		[Description( "Gets or sets." )]
		[Browsable( true )]
		[DefaultValue( "{0}-{1}-{2}" )]
		public string SortAddiTextFormat { get { return _sortAddiTextFormat; } set { _sortAddiTextFormat = value; } }
		#endregion

		/// <summary>
		/// ListItem attributes are not kept by the base view state, so slot 0 holds the base state
		/// and slot i, from 1, holds the i-th item's attributes as key and value string pairs; two
		/// items give a three-element array.
		/// </summary>
		protected override Object SaveViewState() {
			Object[] newViewState = new Object [ Items.Count + 1 ];
			Object baseViewState = base.SaveViewState();
			newViewState [ 0 ] = baseViewState;
			Int32 i = 1;
			foreach( ListItem item in Items ) {
				Int32 attCount = 0;
				String[][] attributes = new String [ item.Attributes.Count ][];
				foreach( String key in item.Attributes.Keys ) {
					attributes [ attCount++ ] = new String [ ] { key, item.Attributes [ key ] };
				}
				newViewState [ i++ ] = attributes;
			}
			return newViewState;
		}

		/// <summary>
		/// Restores the base state first so that Items is rebuilt, then reapplies the attribute
		/// pairs by position; slot i is applied to the i-th item, so the restored Items must match
		/// the saved items in count and order.
		/// </summary>
		protected override void LoadViewState( Object savedState ) {
			if(savedState != null)
			{
                var myState = ( Object[] )savedState;
				if( myState [ 0 ] != null )
					base.LoadViewState(myState[0]);

				Int32 i = 1;
				foreach( ListItem item in Items ) {
					foreach( String[] attribute in ( String[][] )myState[i++] ) {
						item.Attributes [ attribute[0] ] = attribute[1];
					}
				}
			}
		}

		/// <summary>
		/// Writes the options itself so that runs of items sharing a DataGroupField attribute can
		/// be wrapped in optgroup elements and so that each option can get the Additional attribute
		/// and formatted text.
		/// </summary>
		protected override void RenderChildren(HtmlTextWriter writer ) {
			ListItemCollection items = Items ;

			int itemCount = Items.Count;
			string selectedGroup = string.Empty;
			string group;
			bool selectchk = false;
			// A list with no items writes nothing, not even an optgroup.
			if( itemCount <= 0 )
				return;
			// loop through items
			for( int index = 0; index < itemCount; index++ ) {
				ListItem item = items[index];
				// A new optgroup starts whenever the group differs from the previous one, so
				// groups A, A, B, A produce the optgroups A, B, A; items without the attribute
				// stay inside whichever group is open.
				group = item.Attributes [ "DataGroupField" ];
				if( group != null && group != selectedGroup ) {
					// A group is closed only if one was opened earlier, so the first group has no
					// stray end tag before it.
					if( !String.IsNullOrEmpty( selectedGroup ) ) {
						// close optgroup
						writer.WriteEndTag( "optgroup" );
						writer.WriteLine();
					}
					selectedGroup = group;
					writer.WriteBeginTag( "optgroup" );
					writer.WriteAttribute( "label", selectedGroup, true );
					writer.Write( HtmlTextWriter.TagRightChar );
					writer.WriteLine();
				}

				// opening tag
				writer.WriteBeginTag( "option" );

				// set selected as needed
				if( item.Selected ) {
                    selectchk = true;
					writer.WriteAttribute( "selected", "selected", false );
				}

				// Disabled items are still written, with the disabled attribute.
				if( !item.Enabled ) {
					writer.WriteAttribute( "disabled", "disabled", false );
				}

				// add value attribute
				writer.WriteAttribute( "value", item.Value, true );

                // Set from DataAdditionalField during OnDataBinding and kept through view state;
                // items without it get no Additional attribute.
                string Additional = item.Attributes["DataAdditionalField"];
                if (Additional != null)
                {
                    writer.WriteAttribute("Additional", Additional, true);
                }

				// add closing
				writer.Write( HtmlTextWriter.TagRightChar );

                // If TextFormat has {1} but no {0}, the plain item text is used; with only {0},
                // just the text is formatted.
                string t = item.Text;
                if( !string.IsNullOrEmpty( TextFormat ) )
                {
                    if ( TextFormat.Contains("{0}") && TextFormat.Contains("{1}") )
                        t = string.Format(TextFormat, item.Text, item.Value);
                    else if ( TextFormat.Contains("{0}") )
                        t = string.Format(TextFormat, item.Text);
                }
                // The text is HTML-encoded after formatting, so a < in the item text or in
                // TextFormat appears literally.
                writer.Write(HttpUtility.HtmlEncode(t));

				writer.WriteEndTag("option");
				writer.WriteLine();
			}

			// Closes the last open group, which the loop itself never closes.
			if( !String.IsNullOrEmpty( selectedGroup ) ) {
				// close optgroup
				writer.WriteEndTag( "optgroup" );
				writer.WriteLine();
			}
		}


        /// <summary>
        /// The base binding builds Items from the data source first; this override then trims
        /// values and copies the extra fields onto items, pairing the n-th data row with the n-th
        /// item.
        /// </summary>
        protected override void OnDataBinding(EventArgs e)
        {
            base.OnDataBinding(e);
            // Values are trimmed so that the comma-separated lookups in Values and
            // RaisePostBackEvent match entries that had padding in the data.
            for( int i = 0; i < Items.Count; i++ )
            {
                Items[i].Value = Items[i].Value.Trim();
            }

            if (!String.IsNullOrEmpty( DataAdditionalField )) {
                // The data source is enumerated again here, so it has to yield its rows again, in
                // the same order in which the base binding created Items.
                IEnumerable itemsSource = GetResolvedDataSource( DataSource, DataMember );
                if (itemsSource != null) {
                    ListItemCollection items = Items;
                    int sourceIndex = 0;
                    string field = DataAdditionalField;
                    foreach (object item in itemsSource) {
                        String additionalString = DataBinder.GetPropertyValue( item, field, null );
                        ListItem list =  items[sourceIndex];
                        // Stored as an item attribute so that SaveViewState keeps it and
                        // RenderChildren writes it as Additional.
                        list.Attributes.Add( "DataAdditionalField", additionalString.Trim() );
                        sourceIndex++;
                    }
                }
            }

            if( !String.IsNullOrEmpty( DataGroupField ) ) {
                IEnumerable itemsSource = GetResolvedDataSource( DataSource, DataMember );
                if( itemsSource != null ) {
                    ListItemCollection items = Items;
                    int sourceIndex = 0;
                    string field = DataGroupField;
                    foreach( Object item in itemsSource ) {
                        // Unlike the additional field, the group name is stored without trimming,
                        // so values differing only in spaces start separate optgroups.
                        String groupName = DataBinder.GetPropertyValue( item, field, null );
                        ListItem list = items [ sourceIndex ];
                        list.Attributes.Add( "DataGroupField", groupName );
                        sourceIndex++;
                    }

                }
            }

        }

		#region Databingding Methods
		/// <summary>
		/// Turns the bound object into something enumerable: a table-like IListSource yields its
		/// list directly, a set-like one yields the member named by dataMember or its first member
		/// when none is given, any other IEnumerable is returned as is, and null or non-enumerable
		/// sources give null.
		/// </summary>
		private IEnumerable GetResolvedDataSource(object dataSource, string dataMember) {
			if( dataSource != null ) {
				// Handle ADO.NET DataSet/DataTable cases.
				IListSource listSource = dataSource as IListSource;
				if( listSource != null ) {
					IList list = listSource.GetList();

					if( !listSource.ContainsListCollection ) {
						return list;
					}

					if( list != null && list is ITypedList ) {
						ITypedList typedList = (ITypedList)list;
						PropertyDescriptorCollection pdc = typedList.GetItemProperties( new PropertyDescriptor[0] );

						// Throws when the list source exposes no members to bind to.
						if( pdc == null || pdc.Count == 0 ) {
							throw new HttpException( "ListSource_Without_DataMembers" );
						}

						// If we are data-binding to an IListSource, we only want to use the
						// first DataMember in the PropertyDescriptorCollection.
						PropertyDescriptor pd = String.IsNullOrEmpty( dataMember ) ? pdc[0] : pdc.Find( dataMember, true );

						if( pd != null ) {
							// get the value and check if we can databind to it
							object value = pd.GetValue( list[0] );
							if( value != null && ( value is IEnumerable ) ) {
								return (IEnumerable) value;
							}
						}
						throw new HttpException( "ListSource_Missing_DataMember" );
					}
				}

				IEnumerable enumerable = dataSource as IEnumerable;
				if( enumerable != null ) {
					return enumerable;
				}
			}
			return null;
		}
		#endregion

		/// <summary>
		/// Handles the postback raised from the widget's close function; nothing happens, not even
		/// a selection update, when no SelectChanged handler is attached.
		/// </summary>
		public void RaisePostBackEvent( string eventArgument ) {

            if( SelectChanged != null ) {
                var lst = new List<string>();
                // For a multiple select the form field under UniqueID holds all posted values
                // joined by commas, so posting a and c gives "a,c" and the list [a, c]; no
                // selection gives an empty list.
                if( !string.IsNullOrEmpty( HttpContext.Current.Request [ UniqueID ] ) ) {
                    lst.AddRange( HttpContext.Current.Request[UniqueID].Split(',') );
                }

                foreach (ListItem item in Items)
                {
                    // Items whose values were posted are switched on, and none are switched off
                    // here, so items already selected stay selected.
                    if (lst.Contains(item.Value)) item.Selected = true;
                }
                
                // The args hold the raw posted list, including any value that matches no item.
                SelectChanged( this, new SelectionChangedEventArgs( lst ) );
            }

		}

	}


	/// <summary>
	/// Concrete control that adds the client widget: OnPreRender registers its files and the
	/// startup script that turns the rendered select into the widget.
	/// </summary>
	[ToolboxData( "<{0}:UiMultiSelect runat=server></{0}:UiMultiSelect>" )]
	public class UiMultiSelect : BaseUiMultiSelect
    {

        /// <summary>
        /// Everything here only registers page scripts, so the control's property values at
        /// PreRender decide the widget options for this request.
        /// </summary>
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);

            // Appended as a query string to every include so that all of them change together.
            var ver = "20160712";

            // Keys are per type, so several controls on one page share a single include of each
            // file.
            Page.ClientScript.RegisterClientScriptBlock( typeof( UiMultiSelect ), "jquery-uimultiselect-js",
                                                                "\n<script src='" + this.ResolveClientUrl(string.Format("~/js/multiselect/jquery.multiselect.js?v={0}", ver)) + "'></script>" );
            Page.ClientScript.RegisterClientScriptBlock( typeof( UiMultiSelect ), "jquery-uimultiselect-css",
                                                                "\n<link rel='stylesheet' type='text/css' href='" + this.ResolveClientUrl(string.Format("~/js/multiselect/jquery.multiselect.css?v={0}", ver)) + "'/>" );

            if( EnableFilter )
            {
                Page.ClientScript.RegisterClientScriptBlock( typeof( UiMultiSelect ), "jquery-uimultiselectfilter-js",
                                                                "\n<script src='" + this.ResolveClientUrl(string.Format("~/js/multiselect/jquery.multiselect.filter.js?v={0}", ver)) + "'></script>" );
                Page.ClientScript.RegisterClientScriptBlock( typeof( UiMultiSelect ), "jquery-uimultiselectfilter-css",
                                                                "\n<link rel='stylesheet' type='text/css' href='" + this.ResolveClientUrl(string.Format("~/js/multiselect/jquery.multiselect.filter.css?v={0}", ver)) + "'/>" );
            }

            if( EnableSorting )
            {
                Page.ClientScript.RegisterClientScriptBlock( typeof( UiMultiSelect ), "jquery-jshashtable-js",
                                                                "\n<script src='" + this.ResolveClientUrl(string.Format("~/js/multiselect/jshashtable.js?v={0}", ver)) + "'></script>" );
                Page.ClientScript.RegisterClientScriptBlock( typeof( UiMultiSelect ), "jquery-uimultiselectsort-js",
                                                                "\n<script src='" + this.ResolveClientUrl(string.Format("~/js/multiselect/jquery.multiselect.sort.js?v={0}", ver)) + "'></script>" );
            }

            var script = new StringBuilder( 512 );
            // The script is built as $('#ClientID').multiselect({options}).call;, with the options
            // added one line at a time below.
            script.AppendLine( string.Format( "$('#{0}').multiselect(", ClientID ) );
            script.AppendLine( "{" );

            // HeaderText wins over Header; when neither applies, no header option is sent at all.
            if( !string.IsNullOrEmpty( HeaderText ) )
                script.AppendLine( string.Format( "header: \"{0}\",", HttpUtility.JavaScriptStringEncode( HeaderText ) ) );
            else if( !Header ) script.AppendLine( "header: false,");
            script.AppendLine(string.Format("noneSelectedText: \"{0}\",", HttpUtility.JavaScriptStringEncode(NonSelectText)));
            script.AppendLine(string.Format("multiple: {0},", Multiple.ToString().ToLower()));
            // A single-select control always sends 1, whatever SelectedList holds.
            script.AppendLine( string.Format( "selectedList: {0},", Multiple ? SelectedList.ToString() :  "1") );

            if (Multiple)
            {
                script.AppendLine(string.Format("checkBoxAllText: \"{0}\",", HttpUtility.JavaScriptStringEncode(CheckBoxAllText)));
            }
            
            // checkBoxAll: false goes out for any single-select control, or when CheckBoxAll is
            // false.
            if (!Multiple || !CheckBoxAll)
            {
                script.AppendLine("checkBoxAll: false,");
            }

            // With MaxChecked 3, the click function returns false whenever the widget shows more
            // than 3 checked inputs.
            if( MaxChecked > 0 )
            {
                script.AppendLine("click: function(e){");
               script.AppendLine("     if( $(this).multiselect(\"widget\").find(\"input:checked\").length > " + MaxChecked + " ){return false;}},");
            }

            // The close option has no trailing comma, so it has to remain the last option appended
            // before the closing brace.
            if (AutoPostBack)
            {
                script.AppendLine("close: function(){selecttionChanged_" + ClientID + "();}");
                // The function name includes ClientID so that each control gets its own; OnClose
                // runs before the postback call, and any error is shown with alert.
                var multiselectScript = " function selecttionChanged_" + ClientID + "() { try { \r\n " +
                                        ( string.IsNullOrEmpty( OnClose ) ? "" : OnClose + ";\r\n " ) +
                                        Page.ClientScript.GetPostBackEventReference(this, "") +
                                        " } catch(o) { alert(o); } }\r\n";
                // The key includes ClientID so that every control registers its own function
                // instead of sharing the first one.
                Page.ClientScript.RegisterStartupScript( GetType(), "PostbackScript" + ClientID, multiselectScript, true );
            }
            else if( !string.IsNullOrEmpty( OnClose ) )
            {
                // Same close wiring without the postback, running only OnClose.
                script.AppendLine("close: function(){selecttionChanged_" + ClientID + "();}");
                var multiselectScript = " function selecttionChanged_" + ClientID + "() { try { " + OnClose + " } catch(o) { alert(o); } }\r\n";
                Page.ClientScript.RegisterStartupScript( GetType(), "PostbackScript" + ClientID, multiselectScript, true );
            }

            // Builds the sort options object; it stays empty and unused unless sorting is enabled.
            var sortScript = new StringBuilder( 512 );
            if( EnableSorting )
            {
                sortScript.Append("{");
                sortScript.Append( string.Format( "sortBy: \"{0}\"", SortBy.ToString() ) );
               
                if( !string.IsNullOrEmpty( SortLabel ) ) sortScript.Append( string.Format( ",label: \"{0}\"", HttpUtility.JavaScriptStringEncode( SortLabel ) ) );
                if( !string.IsNullOrEmpty( SortTextLabel ) ) sortScript.Append( string.Format( ",textLabel: \"{0}\"", HttpUtility.JavaScriptStringEncode( SortTextLabel ) ) );
                if( !string.IsNullOrEmpty( SortValueLabel ) ) sortScript.Append( string.Format( ",valueLabel: \"{0}\"", HttpUtility.JavaScriptStringEncode( SortValueLabel ) ) );

                if( !string.IsNullOrEmpty( SortTextFormat ) ) sortScript.Append( string.Format( ",textFormat: \"{0}\"", HttpUtility.JavaScriptStringEncode( SortTextFormat ) ) );
                if( !string.IsNullOrEmpty( SortAppendTo ) ) sortScript.Append( string.Format( ",appendTo: \"{0}\"", HttpUtility.JavaScriptStringEncode( SortAppendTo ) ) );

                if( !string.IsNullOrEmpty( HiddenSortByElement ) ) sortScript.Append( string.Format( ",hiddenSortBy: \"{0}\"", HttpUtility.JavaScriptStringEncode( HiddenSortByElement ) ) );

                if( AddiFieldSort )
                {
                    sortScript.Append( ",addiSort: true" );
                    if( !string.IsNullOrEmpty( SortAddiLabel ) ) sortScript.Append( string.Format( ",addiLabel: \"{0}\"", HttpUtility.JavaScriptStringEncode( SortAddiLabel ) ) );
                }
                // addiTextFormat and addiField are added whenever they are set, independent of
                // AddiFieldSort.
                if( !string.IsNullOrEmpty( SortAddiTextFormat ) ) sortScript.Append( string.Format( ",addiTextFormat: \"{0}\"", HttpUtility.JavaScriptStringEncode( SortAddiTextFormat ) ) );
                if( !string.IsNullOrEmpty( DataAdditionalField ) ) sortScript.Append( string.Format( ",addiField: \"{0}\"", HttpUtility.JavaScriptStringEncode( DataAdditionalField ) ) );

                sortScript.Append("}");
            }

            // Chooses the plugin chain: with filter and sorting both on, the result is
            // multiselectfilter().multiselectsort({sortBy: "Text", ...}).
            var call = "multiselect()";
            if( EnableSorting && EnableFilter ) call = string.Format( "multiselectfilter().multiselectsort({0})", sortScript.ToString() );
            else if( EnableFilter ) call = "multiselectfilter()";
            else if( EnableSorting ) call = string.Format( "multiselectsort({0})", sortScript.ToString() );

            script.AppendLine( "})." + call + ";" );

            // Disabling happens after the widget call so that the widget already exists on the
            // element.
            if( !Enabled )
            {
                script.AppendLine( string.Format("var $widget = $('#{0}').multiselect();$widget.multiselect('disable');", ClientID) );
            }

            // Keyed by ClientID so that each control's script is registered once; true makes
            // ASP.NET wrap it in script tags.
            Page.ClientScript.RegisterStartupScript( GetType(), ClientID, script.ToString(), true );

        }
	}

}

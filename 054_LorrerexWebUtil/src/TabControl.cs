/*
 * Renders a horizontal row of tabs as an HTML table and tracks which tab is active across
 * postbacks. TabItem pairs a display text with a value. TabControl keeps its TabItems, the bound
 * field names, the active index and the sizing settings in view state. Items are filled by data
 * binding (PerformSelect, its select callback, then PerformDataBinding) or by adding to Items
 * directly. OnInit resets the active index to -1, binding moves it into range, OnPreRender picks
 * the CSS class set from TabStyleIndex, and RenderContents writes each tab with client hover
 * scripts and a postback link. RaisePostBackEvent then reads the clicked index and fires
 * ActiveTabChanged when it differs from the stored one.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Lorrerex.WebUtil
{
    /// <summary>
    /// Holds one tab's display text and the value that TabControl.Value reports. It is marked
    /// Serializable so instances can be kept in the ArrayList that Items stores in view state.
    /// </summary>
    [Serializable]
    public class TabItem
    {
        private string text;
        private string value;

        /// <summary>
        /// constructor with parameters
        /// </summary>
        /// <param name="text">text</param>
        /// <param name="value">value</param>
        public TabItem(string text, string value)
        {
            this.text = text;
            this.value = value;
        }

        /// <summary>
        /// property Text
        /// </summary>
        public string Text
        {
            get { return text; }
            set { text = value; }
        }

        /// <summary>
        /// property Value
        /// </summary>
        public string Value
        {
            get { return this.value; }
            set { this.value = value; }
        }
    }

    /// <summary>
    /// TabControl
    /// </summary>
    [ToolboxData("<{0}:TabControl runat=server></{0}:TabControl>"),
    DefaultProperty("Text")]
    public class TabControl : DataBoundControl, INamingContainer, IPostBackEventHandler
    {
        /// <summary>
        /// CSS class names for each part of a tab in its deselected, hover and selected states.
        /// OnPreRender may append a "_N" style suffix to all of them except
        /// deselectTabButtonCssClass, which is added unchanged beside the left and right classes of
        /// every inactive tab.
        /// </summary>
        private string deselectTabCenterCssClass = "deselect_tab_center";
        private string deselectTabLeftCssClass = "deselect_tab_left";
        private string deselectTabRightCssClass = "deselect_tab_right";
        private string deselectTabButtonCssClass = "deselect_tab_buttom";

        private string hoverTabCenterCssClass = "hover_tab_center";
        private string hoverTabLeftCssClass = "hover_tab_left";
        private string hoverTabRightCssClass = "hover_tab_right";

        private string selectTabCenterCssClass = "select_tab_center";
        private string selectTabLeftCssClass = "select_tab_left";
        private string selectTabRightCssClass = "select_tab_right";

        /// <summary>
        /// Class of the spacer cell rendered before each tab and of the extra cell after the last
        /// tab.
        /// </summary>
        private string spacerTabCssClass = "spacer_tab";

        /// <summary>
        /// Classes for the corner cells nested inside each tab's left and right edge cells. The
        /// pair without "deselect" is used for the active tab.
        /// </summary>
        private string deselectTableCornerLeftCssClass = "deselect_tab_corner_left";
        private string deselectTableCornerRightCssClass = "deselect_tab_corner_right";
        private string tableCornerLeftCssClass = "tab_corner_left";
        private string tableCornerRightCssClass = "tab_corner_right";

        private string hoverCornerLeftCssClass = "hover_tab_corner_left";
        private string hoverCornerRightCssClass = "hover_tab_corner_right";

        /// <summary>
        /// Name of a client-side function that an inactive tab's click calls before posting back.
        /// When it is empty, the click only posts back.
        /// </summary>
        private string onClickClientScript = string.Empty;

        #region IBindableTemplate

        /// <summary>
        /// Occurs when current tab is changed
        /// </summary>
        public event EventHandler ActiveTabChanged;

        /// <summary>
        /// Property Items
        /// </summary>
        [
        Editor("System.Web.UI.Design.WebControls.ListItemsCollectionEditor,System.Design, Version=2.0.0.0, " +
                            "Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(System.Drawing.Design.UITypeEditor))
        ]
        public IList Items
        {
            // The list is created on first access and stored in view state. Later calls return
            // that same ArrayList, so adding or clearing through this property changes the stored
            // list directly.
            get
            {
                if (ViewState["tabList"] == null)
                    ViewState["tabList"] = new ArrayList();

                return (IList)ViewState["tabList"];
            }
        }

        /// <summary>
        /// Gets or sets which property name of the data table or datasource's row will be treated as text
        /// </summary>
        public string DataTextField
        {
            get
            {
                // An unset field reads as empty, and PerformDataBinding then uses each item's
                // ToString() as the tab text.
                object textField = ViewState["DataTextField"];
                return textField == null ? String.Empty : (string)textField;
            }
            set
            {
                ViewState["DataTextField"] = value;
                // Once the control is initialized, a change tells the DataBoundControl base to
                // bind again, so the new field takes effect on the next binding.
                if (Initialized)
                {
                    OnDataPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets which property name of the data table or datasource's row will be treated as value
        /// </summary>
        public string DataValueField
        {
            get
            {
                // An empty value field likewise makes PerformDataBinding use each item's
                // ToString() as the value.
                object valueField = ViewState["DataValueField"];
                return valueField == null ? string.Empty : (string)valueField;
            }
            set
            {
                ViewState["DataValueField"] = value;
                if (Initialized)
                {
                    OnDataPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets index of current active tab
        /// </summary>
        public int ActiveTabIndex
        {
            get
            {
                // With no stored value the index reads 0. However, InitAttributes stores -1 during
                // OnInit, before view state is loaded, so a control with no restored state that is
                // never bound reports -1.
                if (ViewState["activeTabIndex"] == null)
                    return 0;

                return (int)ViewState["activeTabIndex"];
            }
            set
            {
                ViewState["activeTabIndex"] = value;
            }
        }

        /// <summary>
        /// Property Text
        /// </summary>
        public string Text
        {
            get
            {
                // An empty list, or a negative index such as OnInit's -1, gives an empty string
                // instead of indexing the list.
                if (Items.Count <= 0 || this.ActiveTabIndex < 0)
                    return string.Empty;

                return ((TabItem)Items[this.ActiveTabIndex]).Text;
            }
        }

        /// <summary>
        /// Property Value
        /// </summary>
        public string Value
        {
            get
            {
                if (Items.Count <= 0 || this.ActiveTabIndex < 0)
                    return string.Empty;

                return ((TabItem)Items[this.ActiveTabIndex]).Value;
            }
            set
            {
                // The scan does not stop at the first match, so with duplicate values the last
                // matching tab becomes active. When nothing matches, the active index is left
                // unchanged.
                int i = 0;
                foreach (TabItem tab in this.Items)
                {
                    if (tab.Value == value)
                        this.ActiveTabIndex = i;

                    i++;
                }
            }
        }
        #endregion

        #region extensions
        /// <summary>
        /// This setting is kept in a plain field rather than view state, so it has to be assigned
        /// on every request, for example in markup.
        /// </summary>
        public string OnClickClientScript
        {
            get { return onClickClientScript; }
            set { onClickClientScript = value; }
        }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            InitAttributes();
        }

        private void InitAttributes()
        {
            // This value means "no tab selected" until PerformDataBinding changes it to 0 when the
            // first item is added.
            this.ActiveTabIndex = -1;
            // Defaults apply only when nothing was set beforehand. TabWidth carries its unit
            // ("81px") because it is written straight into the width attribute, while TabHeight
            // stays a bare number.
            this.TabWidth = (this.TabWidth == null) ? "81px" : this.TabWidth;
            this.TabHeight = (this.TabHeight == null) ? "21" : this.TabHeight;
            this.TextAlign = (this.TextAlign == null) ? "center" : this.TextAlign;
        }

        /// <summary>
        /// Property TabWidth
        /// </summary>
        [Bindable(true), Browsable(true), DefaultValue("81")]
        public string TabWidth
        {
            get { return (string)ViewState["tabWidth"]; }
            set { ViewState["tabWidth"] = value; }
        }

        /// <summary>
        /// Property TabHeight
        /// </summary>
        [Bindable(true), Browsable(true), DefaultValue("21")]
        public string TabHeight
        {
            get { return (string)ViewState["tabHeight"]; }
            set { ViewState["tabHeight"] = value; }
        }

        /// <summary>
        /// Property TextAlign
        /// </summary>
        [Bindable(true), Browsable(true), DefaultValue("center")]
        public string TextAlign
        {
            get { return (string)ViewState["textAlign"]; }
            set { ViewState["textAlign"] = value; }
        }

        /// <summary>
        /// Property TabStyleIndex
        /// </summary>
        [Bindable(true), Browsable(true), DefaultValue(0)]
        public int TabStyleIndex
        {
            get
            {
                // A missing value reads as 0, which keeps the unsuffixed CSS class names.
                return (ViewState["TabStyleIndex"] == null) ? 0 : (int)ViewState["TabStyleIndex"];
            }
            set { ViewState["TabStyleIndex"] = value; }
        }

        protected virtual void OnActiveTabChanged(EventArgs e)
        {
            // Handlers are invoked only when at least one is attached.
            if (ActiveTabChanged != null)
                ActiveTabChanged.Invoke(this, e);
        }

        public void RaisePostBackEvent(string eventArgument)
        {
            // Reads the posted __EVENTARGUMENT field, which holds the clicked tab's index as set
            // by the postback link in RenderContents. The event fires only on a change: stored 0
            // with posted "2" stores 2 and raises ActiveTabChanged, while posted "0" does nothing.
            if ((int)ViewState["activeTabIndex"] != int.Parse(Context.Request["__EVENTARGUMENT"]))
            {
                ViewState["activeTabIndex"] = int.Parse(Context.Request["__EVENTARGUMENT"]);
                OnActiveTabChanged(EventArgs.Empty);
            }
        }

        #endregion

        protected override void PerformSelect()
        {
            // When the control is bound through a DataSource object rather than DataSourceID,
            // DataBinding is raised here before the select. For DataSourceID binding it is raised
            // in the callback instead, so it fires once in either case.
            if (!IsBoundUsingDataSourceID)
            {
                OnDataBinding(EventArgs.Empty);
            }
            // Select hands the retrieved rows to OnDataSourceViewSelectCallback, which passes them
            // on to PerformDataBinding to fill Items.
            GetData().Select(CreateDataSourceSelectArguments(), OnDataSourceViewSelectCallback);
            // Clearing RequiresDataBinding and marking the control as bound stop the base class
            // from binding it again in the same request.
            RequiresDataBinding = false;
            MarkAsDataBound();
            OnDataBound(EventArgs.Empty);
        }

        private void OnDataSourceViewSelectCallback(IEnumerable retrievedData)
        {
            // For DataSource controls that have view schema but doesn't have any views, nothing
            // will be returned from them. We still want to let the control go through normal
            // DataBinding, so that in case it doesn't use DataSource controls, it still works.
            if (IsBoundUsingDataSourceID)
            {
                OnDataBinding(EventArgs.Empty);
            }
            PerformDataBinding(retrievedData);
        }

        /// <summary>
        /// Performs the actual binding of a data source, populating the collection of <see cref="TabItem"></see> objects in the server control.
        /// </summary>
        /// <param name="retrievedData">An enumerable list of launcer record's.</param>
        protected override void PerformDataBinding(IEnumerable retrievedData)
        {
            //clear existing items in the list first
            if (Items.Count != 0)
            {
                // Each binding replaces the tab list rather than appending to it.
                Items.Clear();
            }

            base.PerformDataBinding(retrievedData);

            if (retrievedData != null)
            {
                string text, value;

                foreach (object currentItem in retrievedData)
                {
                    // In the designer the bound field names are ignored. The text is the item's
                    // first property, and the value stays empty.
                    if (DesignMode)
                    {
                        PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(currentItem);
                        text = string.Empty;
                        value = string.Empty;

                        if (properties.Count >= 1 && properties[0].GetValue(currentItem) != null)
                        { text = properties[0].GetValue(currentItem).ToString(); }
                    }
                    else
                    {
                        // At run time, an empty DataTextField or one the item lacks falls back to
                        // the item's ToString(). For example, binding a list of plain strings
                        // makes each string both text and value.
                        if (DataTextField.Length > 0)
                        {
                            try
                            {
                                text = DataBinder.GetPropertyValue(currentItem, DataTextField, null);
                            }
                            catch (HttpException) //thrown if the DataTextField isn't found
                            {
                                text = currentItem.ToString();
                            }
                        }
                        else
                        {
                            text = currentItem.ToString();
                        }

                        // The value follows the same rules, using DataValueField.
                        if (DataValueField.Length > 0)
                        {
                            try
                            {
                                value = DataBinder.GetPropertyValue(currentItem, DataValueField, null);
                            }
                            catch (HttpException)  //thrown if the DataValueField isn't found
                            {
                                value = currentItem.ToString();
                            }
                        }
                        else
                        {
                            value = currentItem.ToString();
                        }
                    }

                    Items.Add(new TabItem(text, value));

                    // After each added item, a missing or negative index (such as OnInit's -1)
                    // becomes 0, so binding at least one item selects the first tab. A
                    // non-negative index that is already stored is kept.
                    if (this.ViewState["activeTabIndex"] == null)
                        this.ViewState["activeTabIndex"] = 0;

                    if ((int)this.ViewState["activeTabIndex"] < 0)
                        this.ViewState["activeTabIndex"] = 0;
                }
            }

            // An index past the end is reset: a stored 3 with 2 items becomes 0. With no items,
            // any index of 0 or more becomes -1, and -1 stays -1.
            if (this.ActiveTabIndex >= Items.Count)
                this.ActiveTabIndex = Items.Count > 0 ? 0 : -1;
        }

        /// <summary>
        /// OnPreRender event of the control
        /// </summary>
        /// <param name="e">EventArgs object</param>
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);

            // For TabStyleIndex 2, "select_tab_center" becomes "select_tab_center_2". A value of 0
            // or less keeps the base names. The suffix is appended to the fields themselves.
            if (TabStyleIndex > 0)
            {
                deselectTabCenterCssClass = deselectTabCenterCssClass + "_" + TabStyleIndex.ToString();
                deselectTabLeftCssClass = deselectTabLeftCssClass + "_" + TabStyleIndex.ToString();
                deselectTabRightCssClass = deselectTabRightCssClass + "_" + TabStyleIndex.ToString();

                hoverTabCenterCssClass = hoverTabCenterCssClass + "_" + TabStyleIndex.ToString();
                hoverTabLeftCssClass = hoverTabLeftCssClass + "_" + TabStyleIndex.ToString();
                hoverTabRightCssClass = hoverTabRightCssClass + "_" + TabStyleIndex.ToString();

                selectTabCenterCssClass = selectTabCenterCssClass + "_" + TabStyleIndex.ToString();
                selectTabLeftCssClass = selectTabLeftCssClass + "_" + TabStyleIndex.ToString();
                selectTabRightCssClass = selectTabRightCssClass + "_" + TabStyleIndex.ToString();

                spacerTabCssClass = spacerTabCssClass + "_" + TabStyleIndex.ToString();

                deselectTableCornerLeftCssClass = deselectTableCornerLeftCssClass + "_" + TabStyleIndex.ToString();
                deselectTableCornerRightCssClass = deselectTableCornerRightCssClass + "_" + TabStyleIndex.ToString();
                tableCornerLeftCssClass = tableCornerLeftCssClass + "_" + TabStyleIndex.ToString();
                tableCornerRightCssClass = tableCornerRightCssClass + "_" + TabStyleIndex.ToString();

                hoverCornerLeftCssClass = hoverCornerLeftCssClass + "_" + TabStyleIndex.ToString();
                hoverCornerRightCssClass = hoverCornerRightCssClass + "_" + TabStyleIndex.ToString();
            }
        }
        /// <summary>
        /// Render method of the control
        /// </summary>
        /// <param name="writer">Output stream to render to</param>
        protected override void RenderContents(HtmlTextWriter writer)
        {
            // With no items, nothing is written inside the control's outer tag.
            if (Items == null || Items.Count <= 0)
                return;

            // Writes one full-width table with a single row. Each tab adds four cells to it: a
            // spacer, a left edge, a centre text cell and a right edge.
            writer.AddAttribute(HtmlTextWriterAttribute.Cellspacing, "0px");
            writer.AddAttribute(HtmlTextWriterAttribute.Cellpadding, "0px");
            writer.AddAttribute(HtmlTextWriterAttribute.Width, "100%");
            writer.RenderBeginTag(HtmlTextWriterTag.Table);

            writer.RenderBeginTag(HtmlTextWriterTag.Tbody);

            writer.RenderBeginTag(HtmlTextWriterTag.Tr);

            string text;
            int i = 0;

            // Shared buffer for client scripts and element ids. Setting Length to 0 after each use
            // empties it for the next one.
            System.Text.StringBuilder sb = new System.Text.StringBuilder();

            string leftClassName = string.Empty;
            string centerClassName = string.Empty;
            string rightClassName = string.Empty;

            string leftCornerClass = string.Empty;
            string rightCornerClass = string.Empty;

            string mouseOverAction = string.Empty;
            string mouseOutAction = string.Empty;
            string clickAction = string.Empty;

            foreach (TabItem item in Items)
            {
                text = item.Text;

                // The active tab gets the selected classes and empty handler strings, so hovering
                // or clicking it runs no script and posts nothing back.
                if (i == this.ActiveTabIndex)
                {
                    leftClassName = selectTabLeftCssClass;
                    centerClassName = selectTabCenterCssClass;
                    rightClassName = selectTabRightCssClass;

                    leftCornerClass = tableCornerLeftCssClass;
                    rightCornerClass = tableCornerRightCssClass;

                    mouseOutAction = string.Empty;
                    mouseOverAction = string.Empty;
                    clickAction = string.Empty;
                }
                else
                {
                    // Inactive edge cells carry two classes: the deselect edge class plus the tab
                    // button class.
                    leftClassName = deselectTabLeftCssClass + " " + deselectTabButtonCssClass;
                    centerClassName = deselectTabCenterCssClass;
                    rightClassName = deselectTabRightCssClass + " " + deselectTabButtonCssClass;

                    leftCornerClass = deselectTableCornerLeftCssClass;
                    rightCornerClass = deselectTableCornerRightCssClass;

                    // Builds the mouseover script. The centre cell switches itself to the hover
                    // class, then finds its edges and corners by the ids rendered below, e.g.
                    // "left1", "right1", "leftCorner1" and "rightCorner1" for tab 1.
                    sb.Append("this.className='");
                    sb.Append(hoverTabCenterCssClass);
                    sb.Append("';document.getElementById('");
                    sb.Append("left");
                    sb.Append(i);
                    sb.Append("').className='");
                    sb.Append(hoverTabLeftCssClass + " " + deselectTabButtonCssClass);
                    sb.Append("';document.getElementById('");
                    sb.Append("right");
                    sb.Append(i);
                    sb.Append("').className='");
                    sb.Append(hoverTabRightCssClass + " " + deselectTabButtonCssClass);
                    sb.Append("';document.getElementById('");
                    sb.Append("leftCorner");
                    sb.Append(i);
                    sb.Append("').className='");
                    sb.Append(hoverCornerLeftCssClass);
                    sb.Append("';document.getElementById('");
                    sb.Append("rightCorner");
                    sb.Append(i);
                    sb.Append("').className='");
                    sb.Append(hoverCornerRightCssClass);
                    sb.Append("';");
                    mouseOverAction = sb.ToString();
                    sb.Length = 0;

                    // The mouseout script sets the same four elements back to the deselected
                    // classes chosen above, so the two scripts swap between the same pair of
                    // states.
                    sb.Append("this.className='");
                    sb.Append(deselectTabCenterCssClass);
                    sb.Append("';document.getElementById('");
                    sb.Append("left");
                    sb.Append(i);
                    sb.Append("').className='");
                    sb.Append(leftClassName);
                    sb.Append("';document.getElementById('");
                    sb.Append("right");
                    sb.Append(i);
                    sb.Append("').className='");
                    sb.Append(rightClassName);
                    sb.Append("';document.getElementById('");
                    sb.Append("leftCorner");
                    sb.Append(i);
                    sb.Append("').className='");
                    sb.Append(deselectTableCornerLeftCssClass);
                    sb.Append("';document.getElementById('");
                    sb.Append("rightCorner");
                    sb.Append(i);
                    sb.Append("').className='");
                    sb.Append(deselectTableCornerRightCssClass);
                    sb.Append("';");
                    mouseOutAction = sb.ToString();
                    sb.Length = 0;

                    // When a client function is set, the click first calls it as
                    // name(index,'text','value') with URL-encoded text and value, then posts back.
                    // For example, with "switchTab" and text "A B", tab 2 calls switchTab(2,
                    // 'A+B', ...). Otherwise the click only posts back.
                    if (onClickClientScript != string.Empty)
                    {
                        string value = item.Value;
                        clickAction = this.onClickClientScript + "(" + i.ToString() + ", '" + System.Web.HttpUtility.UrlEncode(text) + "','" + System.Web.HttpUtility.UrlEncode(value) + "');";
                        // The postback argument is the tab index as a string, which
                        // RaisePostBackEvent reads back.
                        clickAction += this.Page.ClientScript.GetPostBackClientHyperlink(this, i.ToString());
                    }
                    else
                        clickAction = this.Page.ClientScript.GetPostBackClientHyperlink(this, i.ToString());
                }

                // A 4px spacer before each tab. The non-breaking space keeps the cell from
                // collapsing.
                writer.AddAttribute(HtmlTextWriterAttribute.Class, spacerTabCssClass);
                writer.AddAttribute(HtmlTextWriterAttribute.Width, "4px");
                writer.RenderBeginTag(HtmlTextWriterTag.Td);
                writer.Write("&nbsp;");
                writer.RenderEndTag();

                // Left edge cell. Its id "left" plus the index must match the lookups in the hover
                // scripts, and the invariant culture keeps the digits plain.
                writer.AddAttribute(HtmlTextWriterAttribute.Width, "3px");
                writer.AddAttribute(HtmlTextWriterAttribute.Valign, "top");
                writer.AddAttribute(HtmlTextWriterAttribute.Id, "left" + i.ToString(CultureInfo.InvariantCulture));
                writer.AddAttribute(HtmlTextWriterAttribute.Height, "100%");
                writer.AddAttribute(HtmlTextWriterAttribute.Class, leftClassName);
                writer.RenderBeginTag(HtmlTextWriterTag.Td);

                writer.AddAttribute(HtmlTextWriterAttribute.Cellspacing, "0px");
                writer.AddAttribute(HtmlTextWriterAttribute.Cellpadding, "0px");
                writer.AddAttribute(HtmlTextWriterAttribute.Height, "100%");
                // Nested table with a top cell for the corner and a second cell stretched to fill
                // the rest of the edge height.
                writer.RenderBeginTag(HtmlTextWriterTag.Table);

                writer.RenderBeginTag(HtmlTextWriterTag.Tr);
                sb.Append("leftCorner");
                sb.Append(i);
                // This id matches the "leftCorner" lookups in the mouseover and mouseout scripts.
                writer.AddAttribute(HtmlTextWriterAttribute.Id, sb.ToString());
                writer.AddAttribute(HtmlTextWriterAttribute.Class, leftCornerClass);
                sb.Length = 0;
                writer.RenderBeginTag(HtmlTextWriterTag.Td);
                writer.RenderEndTag();
                writer.RenderEndTag();

                writer.RenderBeginTag(HtmlTextWriterTag.Tr);
                writer.AddAttribute(HtmlTextWriterAttribute.Class, "");
                writer.AddAttribute(HtmlTextWriterAttribute.Height, "100%");
                sb.Length = 0;
                writer.RenderBeginTag(HtmlTextWriterTag.Td);
                writer.RenderEndTag();
                writer.RenderEndTag();

                writer.RenderEndTag();

                writer.RenderEndTag();

                // The centre cell holds the tab text and all three handlers. For the active tab
                // the handlers are empty strings.
                writer.AddAttribute(HtmlTextWriterAttribute.Class, centerClassName);
                writer.AddAttribute(HtmlTextWriterAttribute.Onclick, clickAction);
                writer.AddAttribute("onmouseover", mouseOverAction);
                writer.AddAttribute("onmouseout", mouseOutAction);
                writer.AddAttribute(HtmlTextWriterAttribute.Align, TextAlign);
                writer.AddAttribute(HtmlTextWriterAttribute.Width, TabWidth);

                // TabHeight is expected as a bare number because "px" is appended. The default
                // "21" therefore produces "21px".
                if (!string.IsNullOrEmpty(this.TabHeight.Trim()))
                {
                    writer.AddAttribute(HtmlTextWriterAttribute.Style, "height:" + this.TabHeight + "px;");
                }

                writer.RenderBeginTag(HtmlTextWriterTag.Td);
                // The tab text is HTML-encoded on output.
                writer.WriteEncodedText(text);
                writer.RenderEndTag();

                // The right edge mirrors the left, using ids "right" plus the index and
                // "rightCorner" plus the index.
                writer.AddAttribute(HtmlTextWriterAttribute.Width, "3px");
                writer.AddAttribute(HtmlTextWriterAttribute.Valign, "top");
                writer.AddAttribute(HtmlTextWriterAttribute.Id, "right" + i.ToString(CultureInfo.InvariantCulture));
                writer.AddAttribute(HtmlTextWriterAttribute.Height, "100%");
                writer.AddAttribute(HtmlTextWriterAttribute.Class, rightClassName);
                writer.RenderBeginTag(HtmlTextWriterTag.Td);

                writer.AddAttribute(HtmlTextWriterAttribute.Cellspacing, "0px");
                writer.AddAttribute(HtmlTextWriterAttribute.Cellpadding, "0px");
                writer.AddAttribute(HtmlTextWriterAttribute.Height, "100%");
                writer.RenderBeginTag(HtmlTextWriterTag.Table);

                writer.RenderBeginTag(HtmlTextWriterTag.Tr);
                sb.Append("rightCorner");
                sb.Append(i);
                writer.AddAttribute(HtmlTextWriterAttribute.Id, sb.ToString());
                writer.AddAttribute(HtmlTextWriterAttribute.Class, rightCornerClass);
                sb.Length = 0;
                writer.RenderBeginTag(HtmlTextWriterTag.Td);
                writer.RenderEndTag();
                writer.RenderEndTag();

                writer.RenderBeginTag(HtmlTextWriterTag.Tr);
                writer.AddAttribute(HtmlTextWriterAttribute.Class, "");
                writer.AddAttribute(HtmlTextWriterAttribute.Height, "100%");
                sb.Length = 0;
                writer.RenderBeginTag(HtmlTextWriterTag.Td);
                writer.RenderEndTag();
                writer.RenderEndTag();
                // Closes the nested table. The next end tag closes the right edge cell, in the
                // same order as for the left edge.
                writer.RenderEndTag();

                writer.RenderEndTag();

                // The index counts every item, so element ids and postback arguments match
                // positions in Items.
                i++;
            }

            //output the last extra cell
            writer.AddAttribute(HtmlTextWriterAttribute.Class, spacerTabCssClass);
            // The extra cell after the last tab has no width, unlike the 4px spacers before each
            // tab.
            writer.RenderBeginTag(HtmlTextWriterTag.Td);
            writer.Write("&nbsp;");
            writer.RenderEndTag();

            // Closes the row, the tbody and the table, in that order.
            writer.RenderEndTag();

            writer.RenderEndTag();

            writer.RenderEndTag();
        }
    }
}

/*
 * Renders a row of tabs as an HTML table and turns a click on an unselected tab into a postback
 * that changes the active tab. The tabs are TabItem text/value pairs held in view state. They are
 * filled either directly through Items or by data binding: PerformSelect fetches the data, and its
 * callback hands it to PerformDataBinding, which rebuilds the list using DataTextField and
 * DataValueField. OnPreRender may add a style suffix to the CSS class names, and RenderContents
 * then writes four cells per tab (spacer, left edge, text, right edge), with inline scripts that
 * swap classes by element id on hover. On postback, RaisePostBackEvent stores the posted index and
 * raises ActiveTabChanged when it differs from the stored one.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.ComponentModel;
using System.Collections;
using System.Web;
using System.Web.Security;
using System.Web.UI.HtmlControls;
using System.Drawing.Design;
using Lorrerex.WebUtil;


namespace Lorrerex.Web.Controls
{
    /// <summary>
    /// Deriving from DataBoundControl makes the data-source machinery call PerformSelect.
    /// Implementing IPostBackEventHandler lets the GetPostBackClientHyperlink calls in
    /// RenderContents route tab clicks back to RaisePostBackEvent.
    /// </summary>
    [ToolboxData("<{0}:TabControl runat=server></{0}:TabControl>")]
    [DefaultProperty("Text")]
    public class TabControl : DataBoundControl, INamingContainer, IPostBackEventHandler
    {

        #region CSS Classes

        /// <summary>
        /// These are the base class names. When TabStyleIndex is positive, OnPreRender appends "_"
        /// and that index to all of them except deselectTabButtonCssClass, so style 2 renders
        /// "deselect-tab-center_2".
        /// </summary>
        private string deselectTabCenterCssClass = "deselect-tab-center";
        private string deselectTabLeftCssClass = "deselect-tab-left";
        private string deselectTabRightCssClass = "deselect-tab-right";
        /// <summary>
        /// Added next to the left and right edge classes of every unselected tab, in both the
        /// normal and the hover state.
        /// </summary>
        private string deselectTabButtonCssClass = "deselect-tab-buttom";

        private string hoverTabCenterCssClass = "hover-tab-center";
        private string hoverTabLeftCssClass = "hover-tab-left";
        private string hoverTabRightCssClass = "hover-tab-right";

        private string selectTabCenterCssClass = "select-tab-center";
        private string selectTabLeftCssClass = "select-tab-left";
        private string selectTabRightCssClass = "select-tab-right";

        /// <summary>
        /// Used for the 4px gap cell before each tab and for the trailing filler cell that takes up
        /// the rest of the row.
        /// </summary>
        private string spacerTabCssClass = "spacer-tab";

        private string deselectTableCornerLeftCssClass = "deselect-tab-corner-left";
        private string deselectTableCornerRightCssClass = "deselect-tab-corner-right";

        private string tableCornerLeftCssClass = "tab-corner-left";
        private string tableCornerRightCssClass = "tab-corner-right";

        private string hoverCornerLeftCssClass = "hover-tab-corner-left";
        private string hoverCornerRightCssClass = "hover-tab-corner-right";
        #endregion


        /// <summary>
        /// Name of a client-side function. When it is non-empty, clicking an unselected tab calls
        /// it with the tab index and the URL-encoded text and value, then posts back.
        /// </summary>
        private string _onClickClientScript = string.Empty;
        /// <summary>
        /// Raised from RaisePostBackEvent only when the posted index differs from the stored one.
        /// </summary>
        public event EventHandler ActiveTabChanged;

        /// <summary>
        /// The ArrayList is created lazily and kept in view state, so the tab list survives
        /// postbacks without rebinding. Text, Value and RenderContents cast every element to
        /// TabItem, so only TabItem objects belong here.
        /// </summary>
        [Editor("System.Web.UI.Design.WebControls.ListItemsCollectionEditor,System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a",typeof( UITypeEditor))]
        public IList Items
        {
            get
            {
                if (ViewState["tabList"] == null)
                    ViewState["tabList"] = new ArrayList();
                return ViewState["tabList"] as IList;
            }

        }

        /// <summary>
        /// Names the property read from each data item to get the tab text; an empty name means the
        /// item's ToString is used. Setting it after initialization calls OnDataPropertyChanged so
        /// the control rebinds.
        /// </summary>
        public string DataTextField
        {
            get
            {
                object obj2 = this.ViewState["DataTextField"];
                return (obj2 == null) ? string.Empty : ((string)obj2);
            }
            set
            {
                this.ViewState["DataTextField"] = value;
                if (this.Initialized)
                {
                    this.OnDataPropertyChanged();
                }
            }
        }


        /// <summary>
        /// Same as DataTextField, but for the tab value. An empty name again falls back to the
        /// item's ToString.
        /// </summary>
        public string DataValueField
        {
            get
            {
                object obj2 = this.ViewState["DataValueField"];
                return (obj2 == null) ? string.Empty : ((string)obj2);
            }
            set
            {
                this.ViewState["DataValueField"] = value;
                if (this.Initialized)
                {
                    this.OnDataPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Position in Items of the selected tab, stored in view state, or 0 when nothing is
        /// stored. The setter does no range check, so Text and Value check the bounds themselves
        /// before indexing.
        /// </summary>
        public int ActiveTabIndex
        {
            get
            {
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
        /// Returns the active tab's text, or an empty string when the list is empty or the index is
        /// outside it, such as the -1 set by InitAttributes.
        /// </summary>
        public string Text
        {
            get
            {
                if (Items.Count <= 0 || ActiveTabIndex < 0 || ActiveTabIndex >= Items.Count)
                    return string.Empty;
                return ((TabItem)Items[ActiveTabIndex]).Text;
            }
        }

        public string Value
        {
            get
            {
                if (Items.Count <= 0 || ActiveTabIndex < 0 || ActiveTabIndex >= Items.Count)
                    return string.Empty;
                return ((TabItem)Items[ActiveTabIndex]).Value;
            }
            set
            {
                // Checks every item. When several items share the value, the last match wins; when
                // none match, ActiveTabIndex stays as it was. Example: values "a","b","a" set with
                // "a" give index 2.
                int c = 0;
                foreach (TabItem item in Items)
                {
                    if (item.Value == value)
                        ActiveTabIndex = c;
                    c++;
                }
            }
        }

        public string OnClickClientScript
        {
            get
            {
                return _onClickClientScript;
            }
            set
            {
                _onClickClientScript = value;
            }

        }


        /// <summary>
        /// Sets the defaults after the base initialization.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            InitAttributes();
        }

        private void InitAttributes()
        {
            // -1 means no tab is selected until binding or view state supplies an index.
            // PerformDataBinding raises any negative value to 0 once items are added.
            ActiveTabIndex = -1;
            // The ?? keeps values already set in markup, so only unset (null) properties get
            // defaults. The height default has no unit because RenderContents appends "px" to it.
            TabWidth = TabWidth ?? "81px";
            TabHeight = TabHeight ?? "21";
            TextAlign = TextAlign ?? "center";
        }

        /// <summary>
        /// Written as-is into the width attribute of each tab's text cell, so the value can carry
        /// its own unit, as the "81px" default does.
        /// </summary>
        [
        Bindable(true),
        DefaultValue("81"),
        Browsable(true)]
        public string TabWidth
        {
            get { return (string)ViewState["tabWidth"]; }
            set { ViewState["tabWidth"] = value; }
        }

        /// <summary>
        /// Expected to be a bare number: RenderContents turns "21" into the inline style
        /// "height:21px;". A blank value leaves out the style.
        /// </summary>
        [
        Bindable(true),
        DefaultValue("21"),
        Browsable(true)
        ]
        public string TabHeight
        {
            get { return (string)ViewState["tabHeight"]; }
            set { ViewState["tabHeight"] = value; }
        }

        /// <summary>
        /// Written as the align attribute of each tab's text cell.
        /// </summary>
        [
        Bindable(true),
        DefaultValue("center"),
        Browsable(true)]
        public string TextAlign
        {
            get { return (string)ViewState["textAlign"]; }
            set { ViewState["textAlign"] = value; }
        }

        /// <summary>
        /// 0 keeps the base class names. A positive n makes OnPreRender give the style classes an
        /// "_n" suffix, so several visual themes can share one stylesheet.
        /// </summary>
        [
        Bindable(true),
        DefaultValue(0),
        Browsable(true)]
        public int TabStyleIndex
        {
            get
            {
                return ViewState["TabStyleIndex"] == null ? 0 : (int)ViewState["TabStyleIndex"];
            }
            set
            {
                ViewState["TabStyleIndex"] = value;
            }
        }

        /// <summary>
        /// Protected raiser, so a subclass can override it to run code before or instead of the
        /// handlers; does nothing when no handler is attached.
        /// </summary>
        protected virtual void OnActiveTabChanged(EventArgs e)
        {
            if (ActiveTabChanged != null)
                ActiveTabChanged(this, e);
        }


        /// <summary>
        /// Reads the new index from the request's __EVENTARGUMENT field, which carries the c value
        /// that RenderContents passed to GetPostBackClientHyperlink. Example: clicking the third
        /// tab posts "2"; if the stored index is 0, it becomes 2 and ActiveTabChanged fires.
        /// </summary>
        public void RaisePostBackEvent(string eventArgument)
        {
            if ((int)ViewState["activeTabIndex"] != int.Parse(this.Context.Request["__EVENTARGUMENT"]))
            {
                ViewState["activeTabIndex"] = int.Parse(this.Context.Request["__EVENTARGUMENT"]);

                OnActiveTabChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// When the control is bound through DataSource instead of DataSourceID, DataBinding is
        /// raised here, before selecting; with DataSourceID it is raised in the callback instead.
        /// The control is then marked as bound and DataBound is raised.
        /// </summary>
        protected override void PerformSelect()
        {
            if (!this.IsBoundUsingDataSourceID)
            {
                this.OnDataBinding(EventArgs.Empty);
            }
            this.GetData().Select(this.CreateDataSourceSelectArguments(), new DataSourceViewSelectCallback(this.OnDataSourceViewSelectCallback));
            this.RequiresDataBinding = false;
            this.MarkAsDataBound();
            this.OnDataBound(EventArgs.Empty);
        }

        /// <summary>
        /// Receives the selected rows and forwards them to PerformDataBinding.
        /// </summary>
        private void OnDataSourceViewSelectCallback(IEnumerable retrievedData)
        {
            if (this.IsBoundUsingDataSourceID)
            {
                this.OnDataBinding(EventArgs.Empty);
            }
            this.PerformDataBinding(retrievedData);
        }

        /// <summary>
        /// Clears Items first, so each bind replaces the tab list instead of appending to it.
        /// </summary>
        protected override void PerformDataBinding(IEnumerable retrievedData)
        {

            if (Items.Count != 0)
            {
                Items.Clear();
            }
            base.PerformDataBinding(retrievedData);

            if (retrievedData != null)
            {
                string str, str2;
                foreach (object obj2 in retrievedData)
                {
                    // In design mode the field settings are ignored: the first property of each
                    // item gives the text and the value stays empty, so the designer can show
                    // sample tabs.
                    if (this.DesignMode)
                    {
                        PropertyDescriptorCollection descriptors = TypeDescriptor.GetProperties(obj2);
                        str = string.Empty;
                        str2 = string.Empty;
                        if (descriptors.Count >= 1)
                        {
                            if (descriptors[0].GetValue(obj2) != null)
                            {
                                str = descriptors[0].GetValue(obj2).ToString();
                            }
                        }
                    }
                    else
                    {
                        // DataBinder throws HttpException when the named property is missing, and
                        // the code then falls back to ToString. Example: DataTextField "Name" on
                        // an item with no Name property gives item.ToString().
                        if (this.DataTextField.Length > 0)
                        {
                            try
                            {
                                str = DataBinder.GetPropertyValue(obj2, this.DataTextField, null);
                            }
                            catch (HttpException)
                            {
                                str = obj2.ToString();
                            }
                        }
                        else
                        {
                            str = obj2.ToString();
                        }
                        // The value follows the same rules as the text: the named property, or
                        // ToString when the property is missing or no field is named.
                        if (this.DataValueField.Length > 0)
                        {
                            try
                            {
                                str2 = DataBinder.GetPropertyValue(obj2, this.DataValueField, null);
                            }
                            catch (HttpException)
                            {
                                str2 = obj2.ToString();
                            }
                        }
                        else
                        {
                            str2 = obj2.ToString();
                        }
                    }
                    Items.Add(new TabItem(str, str2));
                    // After each item is added, a missing or negative stored index becomes 0, so a
                    // freshly bound list selects its first tab. A positive stored index is kept as
                    // it is.
                    if (ViewState["activeTabIndex"] == null) ViewState["activeTabIndex"] = 0;
                    if (((int)ViewState["activeTabIndex"]) < 0) ViewState["activeTabIndex"] = 0;
                }
            }
        }

        /// <summary>
        /// Adds the theme suffix to the class names once the control is about to render. Example:
        /// TabStyleIndex 3 turns "hover-tab-center" into "hover-tab-center_3". The invariant
        /// culture keeps the digits the same in every culture.
        /// </summary>
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);

            if (TabStyleIndex > 0)
            {
                deselectTabCenterCssClass += "_" + TabStyleIndex.ToString(System.Globalization.CultureInfo.InvariantCulture);
                deselectTabLeftCssClass += "_" + TabStyleIndex.ToString(System.Globalization.CultureInfo.InvariantCulture);
                deselectTabRightCssClass += "_" + TabStyleIndex.ToString(System.Globalization.CultureInfo.InvariantCulture);

                hoverTabCenterCssClass += "_" + TabStyleIndex.ToString(System.Globalization.CultureInfo.InvariantCulture);
                hoverTabLeftCssClass += "_" + TabStyleIndex.ToString(System.Globalization.CultureInfo.InvariantCulture);
                hoverTabRightCssClass += "_" + TabStyleIndex.ToString(System.Globalization.CultureInfo.InvariantCulture);

                selectTabCenterCssClass += "_" + TabStyleIndex.ToString(System.Globalization.CultureInfo.InvariantCulture);
                selectTabLeftCssClass += "_" + TabStyleIndex.ToString(System.Globalization.CultureInfo.InvariantCulture);
                selectTabRightCssClass += "_" + TabStyleIndex.ToString(System.Globalization.CultureInfo.InvariantCulture);

                spacerTabCssClass += "_" + TabStyleIndex.ToString(System.Globalization.CultureInfo.InvariantCulture);

                deselectTableCornerLeftCssClass += "_" + TabStyleIndex.ToString(System.Globalization.CultureInfo.InvariantCulture);
                deselectTableCornerRightCssClass += "_" + TabStyleIndex.ToString(System.Globalization.CultureInfo.InvariantCulture);

                tableCornerLeftCssClass += "_" + TabStyleIndex.ToString(System.Globalization.CultureInfo.InvariantCulture);
                tableCornerRightCssClass += "_" + TabStyleIndex.ToString(System.Globalization.CultureInfo.InvariantCulture);

                hoverCornerLeftCssClass += "_" + TabStyleIndex.ToString(System.Globalization.CultureInfo.InvariantCulture);
                hoverCornerRightCssClass += "_" + TabStyleIndex.ToString(System.Globalization.CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Writes nothing, not even the table, when there are no items. Otherwise it writes one
        /// full-width table row holding every tab's cells, ending in a filler cell.
        /// </summary>
        protected override void RenderContents(HtmlTextWriter writer)
        {
            if (Items == null || Items.Count <= 0)
                return;

            writer.AddAttribute(HtmlTextWriterAttribute.Cellspacing, "0px");
            writer.AddAttribute(HtmlTextWriterAttribute.Cellpadding, "0px");
            writer.AddAttribute(HtmlTextWriterAttribute.Width, "100%");
            writer.RenderBeginTag(HtmlTextWriterTag.Table);
            writer.RenderBeginTag(HtmlTextWriterTag.Tbody);
            writer.RenderBeginTag(HtmlTextWriterTag.Tr);
            int c = 0;

            StringBuilder sb = new StringBuilder();
            string leftNormStyle, centerNormStyle, rightNormStyle, leftCornerNormStyle, rightCornerNormStyle;
            string onmouseoverStr, onmouseoutStr, postBackStr;


            foreach (object item in Items)
            {

                string itemText = ((TabItem)item).Text;

                // The selected tab gets the select classes and empty mouse and click scripts, so
                // hovering or clicking it does nothing.
                if (c == ActiveTabIndex)
                {
                    leftNormStyle = selectTabLeftCssClass;
                    centerNormStyle = selectTabCenterCssClass;
                    rightNormStyle = selectTabRightCssClass;

                    leftCornerNormStyle = tableCornerLeftCssClass;
                    rightCornerNormStyle = tableCornerRightCssClass;

                    onmouseoverStr = string.Empty;
                    onmouseoutStr = string.Empty;
                    postBackStr = string.Empty;
                }
                else
                {
                    // The edges of an unselected tab carry two classes: the deselect class plus
                    // deselectTabButtonCssClass.
                    leftNormStyle = deselectTabLeftCssClass + " " + deselectTabButtonCssClass;
                    centerNormStyle = deselectTabCenterCssClass;
                    rightNormStyle = deselectTabRightCssClass + " " + deselectTabButtonCssClass;

                    leftCornerNormStyle = deselectTableCornerLeftCssClass;
                    rightCornerNormStyle = deselectTableCornerRightCssClass;

                    // The hover script sets className on the text cell itself (an unqualified name
                    // inside an inline handler resolves to the element) and finds the other parts
                    // by id. For tab 1 it includes
                    // document.getElementById('left1').className='...'.
                    sb.Append("className='");
                    sb.Append(hoverTabCenterCssClass);

                    sb.Append("';document.getElementById('");
                    sb.Append("left");
                    sb.Append(c);
                    sb.Append("').className='");
                    sb.Append(hoverTabLeftCssClass + " " + deselectTabButtonCssClass);

                    sb.Append("';document.getElementById('");
                    sb.Append("right");
                    sb.Append(c);
                    sb.Append("').className='");
                    sb.Append(hoverTabRightCssClass + " " + deselectTabButtonCssClass);

                    sb.Append("';document.getElementById('");
                    sb.Append("leftCorner");
                    sb.Append(c);
                    sb.Append("').className='");
                    sb.Append(hoverCornerLeftCssClass);

                    sb.Append("';document.getElementById('");
                    sb.Append("rightCorner");
                    sb.Append(c);
                    sb.Append("').className='");
                    sb.Append(hoverCornerRightCssClass);

                    sb.Append("';");

                    onmouseoverStr = sb.ToString();
                    // Clears the builder so it can be reused for the mouse-out script.
                    sb.Length = 0;
                    // The mouse-out script puts back the unselected classes on the text cell, both
                    // edges and both corners.
                    sb.Append("className='");
                    sb.Append(deselectTabCenterCssClass);
                    sb.Append("';document.getElementById('");
                    sb.Append("left");
                    sb.Append(c);
                    sb.Append("').className='");
                    sb.Append(leftNormStyle);
                    sb.Append("';document.getElementById('");
                    sb.Append("right");
                    sb.Append(c);
                    sb.Append("').className='");
                    sb.Append(rightNormStyle);
                    sb.Append("';document.getElementById('");
                    sb.Append("leftCorner");
                    sb.Append(c);
                    sb.Append("').className='");
                    sb.Append(deselectTableCornerLeftCssClass);
                    sb.Append("';document.getElementById('");
                    sb.Append("rightCorner");
                    sb.Append(c);
                    sb.Append("').className='");
                    sb.Append(deselectTableCornerRightCssClass);
                    sb.Append("';");
                    onmouseoutStr = sb.ToString();

                    sb.Length = 0;

                    // With a client hook, an example is OnClickClientScript "tabClick" on tab 2
                    // with text "My Tab" and value "x", which gives "tabClick(2, 'My+Tab','x');"
                    // followed by the postback link. Without a hook, ShowWaitBlock is tried first,
                    // and any error is swallowed when the page does not define it.
                    if (_onClickClientScript != string.Empty)
                    {
                        string itemvalue = ((TabItem)item).Value;
                        postBackStr = _onClickClientScript + "(" + c + ", '" + HttpUtility.UrlEncode(itemText) + "','" + HttpUtility.UrlEncode(itemvalue) + "');";
                        postBackStr = postBackStr + Page.ClientScript.GetPostBackClientHyperlink(this, c.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    }
                    else postBackStr = "try { ShowWaitBlock(); } catch(e) { }" + Page.ClientScript.GetPostBackClientHyperlink(this, c.ToString(System.Globalization.CultureInfo.InvariantCulture));
                }
                // Fixed 4px gap before each tab.
                writer.AddAttribute(HtmlTextWriterAttribute.Class, spacerTabCssClass);
                writer.AddAttribute(HtmlTextWriterAttribute.Width, "4px");
                writer.RenderBeginTag(HtmlTextWriterTag.Td);
                writer.Write("&nbsp;");
                writer.RenderEndTag();

                // Left edge cell. Its id "left"+c is the id the hover scripts look up, so any
                // change to the id must be made in the scripts too.
                writer.AddAttribute(HtmlTextWriterAttribute.Width, "3px");
                writer.AddAttribute(HtmlTextWriterAttribute.Valign, "top");
                writer.AddAttribute(HtmlTextWriterAttribute.Id, "left" + c.ToString(System.Globalization.CultureInfo.InvariantCulture));
                writer.AddAttribute(HtmlTextWriterAttribute.Height, "100%");
                writer.AddAttribute(HtmlTextWriterAttribute.Class, leftNormStyle);
                writer.RenderBeginTag(HtmlTextWriterTag.Td);
                writer.AddAttribute(HtmlTextWriterAttribute.Cellspacing, "0px");
                writer.AddAttribute(HtmlTextWriterAttribute.Cellpadding, "0px");
                writer.AddAttribute(HtmlTextWriterAttribute.Height, "100%");
                writer.RenderBeginTag(HtmlTextWriterTag.Table);
                writer.RenderBeginTag(HtmlTextWriterTag.Tr);

                // The top row of the nested table holds the corner cell with id "leftCorner"+c;
                // the second row stretches to fill the rest of the height.
                sb.Append("leftCorner");
                sb.Append(c);
                writer.AddAttribute(HtmlTextWriterAttribute.Id, sb.ToString());
                writer.AddAttribute(HtmlTextWriterAttribute.Class, leftCornerNormStyle);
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

                // The text cell carries the click and hover handlers; the tab text is HTML-encoded
                // when written.
                writer.AddAttribute(HtmlTextWriterAttribute.Class, centerNormStyle);
                writer.AddAttribute(HtmlTextWriterAttribute.Onclick, postBackStr);
                writer.AddAttribute("onmouseover", onmouseoverStr);
                writer.AddAttribute("onmouseout", onmouseoutStr);
                writer.AddAttribute(HtmlTextWriterAttribute.Align, TextAlign);
                writer.AddAttribute(HtmlTextWriterAttribute.Width, TabWidth);
                // Example: TabHeight "21" gives style="height:21px;". A blank value writes no
                // height style.
                if (!string.IsNullOrEmpty(TabHeight.Trim()))
                {
                    writer.AddAttribute(HtmlTextWriterAttribute.Style, "height:" + TabHeight + "px;");
                }
                writer.RenderBeginTag(HtmlTextWriterTag.Td);
                writer.WriteEncodedText(itemText);
                writer.RenderEndTag();


                // Right edge cell, built the same way as the left one with ids "right"+c and
                // "rightCorner"+c.
                writer.AddAttribute(HtmlTextWriterAttribute.Width, "3px");
                writer.AddAttribute(HtmlTextWriterAttribute.Valign, "top");
                writer.AddAttribute(HtmlTextWriterAttribute.Id, "right" + c.ToString(System.Globalization.CultureInfo.InvariantCulture));
                writer.AddAttribute(HtmlTextWriterAttribute.Height, "100%");
                writer.AddAttribute(HtmlTextWriterAttribute.Class, rightNormStyle);
                writer.RenderBeginTag(HtmlTextWriterTag.Td);
                writer.AddAttribute(HtmlTextWriterAttribute.Cellspacing, "0px");
                writer.AddAttribute(HtmlTextWriterAttribute.Cellpadding, "0px");
                writer.AddAttribute(HtmlTextWriterAttribute.Height, "100%");
                writer.RenderBeginTag(HtmlTextWriterTag.Table);
                writer.RenderBeginTag(HtmlTextWriterTag.Tr);

                sb.Append("rightCorner");
                sb.Append(c);
                writer.AddAttribute(HtmlTextWriterAttribute.Id, sb.ToString());
                writer.AddAttribute(HtmlTextWriterAttribute.Class, rightCornerNormStyle);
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

                // c tracks each tab's position in Items. The element ids and the postback argument
                // both depend on it, so it must match what RaisePostBackEvent stores.
                c++;
            }

            // The trailing spacer has no width, so it takes the rest of the 100% table. The
            // closing tags that follow end the row, the tbody and the table, in that order.
            writer.AddAttribute(HtmlTextWriterAttribute.Class, spacerTabCssClass);
            writer.RenderBeginTag(HtmlTextWriterTag.Td);
            writer.Write("&nbsp;");
            writer.RenderEndTag();
            writer.RenderEndTag();
            writer.RenderEndTag();
            writer.RenderEndTag();
        }
    }
}

/*
 * Adds option groups to an HTML select. Data binding copies each data item's DataGroupField value
 * onto the matching list item as an attribute of that name, and rendering opens a new optgroup
 * whenever that attribute changes from one item to the next. List item attributes are not kept by
 * the item collection's own view state, so SaveViewState and LoadViewState carry them alongside
 * the base state and the groups survive postbacks.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Infragistics.WebUI.UltraWebGrid;
using Infragistics.WebUI.UltraWebToolbar;
using Infragistics.WebUI.WebCombo;
using Infragistics.WebUI.WebDataInput;
using Infragistics.WebUI.WebSchedule;

namespace Lorrerex.eSolution.Controls
{
    [ToolboxData("<{0}:GroupSelect runat=server></{0}:GroupSelect>")]
    public class GroupSelect : HtmlSelect
    {
        /// <summary>
        /// Name of the data item property whose value becomes each option's group label; when it is
        /// empty, binding adds no group attributes.
        /// </summary>
        [Category("Data")]   
        [DefaultValue("")]
        public virtual string DataGroupField
        {
            get 
            {
                object field = ViewState["DataGroupField"];
                if (field != null)
                    return (string)field;
                return String.Empty;
            }
            set 
            {
                ViewState["DataGroupField"] = value;
            }
        }
        protected override object SaveViewState()
        {
                // Layout: slot 0 holds the base state, and slot i+1 holds item i's attributes as
                // key/value string pairs; for example, three items give a four-slot array.
                object[] states = new object[Items.Count +1];
                object baseState = base.SaveViewState();
                states[0] = baseState;
                int index = 1;
                foreach (ListItem item in Items)
                {
                    int attrIndex = 0;
                    String[][] attributes = new String[item.Attributes.Count][];
                    foreach (String key in item.Attributes.Keys)
                    {
                        attributes[attrIndex++] = new String[] { key, item.Attributes[key] };
                    }
                    states[index++] = attributes;
                }
                return states;
        }

        protected override void LoadViewState(object savedState)
        {
            if (savedState != null)
            {
                object[] states = (object[])savedState;

                if (states[0] != null)
                    base.LoadViewState(states[0]);

                // Pairs slot i+1 with item i, so base.LoadViewState must already have rebuilt the
                // same items, in the same count and order, before this loop runs.
                int index = 1;

                foreach (ListItem item in this.Items)
                {
                    foreach (String[] attr in (String[][])states[index++])
                    {
                        item.Attributes[attr[0]] = attr[1];
                    }
                }
            }
        }


        /// <summary>
        /// Writes the list items in this control as HTML to the specified 
        /// System.Web.UI.HtmlTextWriter 
        /// object for rendering on the client.
        /// </summary>
        /// <param name="writer">
        /// The System.Web.UI.HtmlTextWriter that represents the output stream to 
        /// use to render HTML content on the client.
        /// </param>
        /// <seealso cref="System.Web.UI.HtmlControls.HtmlSelect"/>
        protected override void RenderChildren(HtmlTextWriter writer)
        {
            ListItemCollection itemsCollection =  Items;

            // Rendering options
            int count = Items.Count;
            string groupName = String.Empty;

            if (count > 0)
            {
                bool selectedEncountered = false;
                for (int i = 0; i < count; i++)
                {
                    ListItem item = itemsCollection[i];
                    // Grouping follows adjacency: group values A, A, B, A render as optgroup A
                    // with two options, then B, then A again, so items must be sorted by group
                    // first. An item without the attribute stays in whatever group is open.
                    string current = item.Attributes["DataGroupField"];

                    // If the group-by condition has changed, write the OptGroup  
                    // tag to start a new set of list items
                    if ((current != null) && (current != groupName))
                    {
                        // Close the last optgroup element if it 
                        // exist and open a new one too
                        if (groupName != string.Empty)
                        {
                            writer.WriteEndTag("optgroup");
                            writer.WriteLine();
                        }
                        groupName = current;

                        // Starts the option group of elements
                        writer.WriteBeginTag("optgroup");
                        // The label is HTML-encoded, as are the option value and text below.
                        writer.WriteAttribute("label", groupName, true);
                        writer.Write('>');
                        writer.WriteLine();
                    }


                    // Start rendering the option
                    writer.WriteBeginTag("option");

                    if (item.Selected)
                    {
                        selectedEncountered = true;
                        writer.WriteAttribute("selected", "selected", false);
                    }
                    writer.WriteAttribute("value", item.Value, true);

                    writer.Write('>');
                    HttpUtility.HtmlEncode(item.Text, writer);

                    writer.WriteEndTag("option");
                    writer.WriteLine();
                }

                // If there is an open optgroup element, close it
                if (groupName != string.Empty)
                {
                    writer.WriteEndTag("optgroup");
                    writer.WriteLine();
                }
            }
        }
        protected override void OnDataBinding(EventArgs e)
        {
            // The base binding fills Items first, and the loop below walks the same resolved
            // source in the same order, so data item i is matched to Items[i].
            base.OnDataBinding(e);
            if (DataGroupField == string.Empty)
                return;
            // If the data source is an IEnumerable then extract the DataGroupField values from the DataSource.
            IEnumerable resolvedDataSource = GetResolvedDataSource(this.DataSource, this.DataMember);
            if (resolvedDataSource != null)
            {
                ListItemCollection collection = this.Items;
                int index = 0;
                string dataGroupField = DataGroupField;
                foreach (object dataItem in resolvedDataSource)
                {
                    // Read as a string with no format and stored under the key DataGroupField,
                    // which is the key RenderChildren reads.
                    string propertyValue = DataBinder.GetPropertyValue(dataItem, dataGroupField, null);
                    ListItem item2 = collection[index];
                    item2.Attributes.Add("DataGroupField", propertyValue);
                    index++;
                }
            }
        }
        /// <summary>
        /// Turns the bound object into its sequence of rows. A list source holding a single list
        /// returns that list directly. One holding several lists, such as a DataSet, reads the
        /// property named by dataMember (or the first property when dataMember is empty) from the
        /// list's first entry and returns that value if it is enumerable. Any other enumerable is
        /// returned as is, and anything else yields null, so no group attributes are set.
        /// </summary>
        IEnumerable GetResolvedDataSource(object dataSource, string dataMember)
        {
            if (dataSource != null)
            {
                IListSource source = dataSource as IListSource;
                if (source != null)
                {
                    IList list = source.GetList();
                    if (!source.ContainsListCollection)
                    {
                        return list;
                    }
                    if ((list != null) && (list is ITypedList))
                    {
                        ITypedList list2 = (ITypedList)list;
                        PropertyDescriptorCollection itemProperties = list2.GetItemProperties(new PropertyDescriptor[0]);
                        if ((itemProperties == null) || (itemProperties.Count == 0))
                        {
                            // Thrown when a multi-list source exposes no lists to choose from; the
                            // message is the literal key string.
                            throw new HttpException("ListSource_Without_DataMembers");
                        }
                        PropertyDescriptor descriptor = null;
                        if ((dataMember == null) || (dataMember.Length == 0))
                        {
                            descriptor = itemProperties[0];
                        }
                        else
                        {
                            descriptor = itemProperties.Find(dataMember, true);
                        }
                        if (descriptor != null)
                        {
                            object dataItem = list[0];
                            object obj3 = descriptor.GetValue(dataItem);
                            if ((obj3 != null) && (obj3 is IEnumerable))
                            {
                                return (IEnumerable)obj3;
                            }
                        }
                        // Reached when dataMember names no list or the chosen value is not
                        // enumerable.
                        throw new HttpException("ListSource_Missing_DataMember");
                    }
                }
                if (dataSource is IEnumerable)
                {
                    return (IEnumerable)dataSource;
                }
            }
            return null;
        }


        }
}

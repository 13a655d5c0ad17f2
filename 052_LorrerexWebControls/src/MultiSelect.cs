/*
 * Renders an HTML select whose options can be grouped under optgroup labels, with each option's
 * group taken from a named field of the bound data. During data binding the base control fills
 * Items. OnDataBinding then walks the same resolved data source and tags each item with a
 * DataGroupField attribute holding that record's group value. SaveViewState and LoadViewState
 * carry those per-item attributes across postbacks. RenderChildren reads the attribute to open and
 * close optgroup elements whenever the value changes from one item to the next.
 */
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing.Design;
using System.Security.Permissions;
using System.Web;
using System.Web.UI.Design;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.ComponentModel;
using System.Web.UI;

namespace Lorrerex.Web.Controls
{
    [ToolboxData("<{0}:MultiSelect runat=server></{0}:MultiSelect>")]
    public class MultiSelect : HtmlSelect
    {
        /// <summary>
        /// Name of the data field whose value becomes each option's group label; an empty value
        /// turns grouping off during binding.
        /// </summary>
        [DefaultValue("")]
        [Category("Data")]
        public virtual string DataGroupField
        {
            get
            {
                object obj = ViewState["DataGroupField"];
                if (obj != null)
                {
                    return (string)obj;
                }
                return string.Empty;
            }

            set
            {
                ViewState["DataGroupField"] = value;
            }
        }

        /// <summary>
        /// Packs state as an array: slot 0 holds the base state and slot n holds the attributes of
        /// item n-1 as name/value pairs, so 3 items give 4 slots. ListItem attributes are not kept
        /// by the base view state, so without this the group tags set during binding would be lost
        /// on postback.
        /// </summary>
        protected override object SaveViewState()
        {
            object[] states = new object[Items.Count + 1];

            object baseState = base.SaveViewState();
            states[0] = baseState;


            int i = 1;

            foreach (ListItem item in Items)
            {
                int attributeCount = 0;
                // Sized from the attribute count so each key fills one slot in turn.
                string[][] attributes = new string[item.Attributes.Count][];

                foreach (string attrName in item.Attributes.Keys)
                {
                    attributes[attributeCount++] = new string[] { attrName, item.Attributes[attrName] };
                }

                states[i++] = attributes;
            }

            return states;
        }

        /// <summary>
        /// base.LoadViewState runs first so Items exists again. Slot n is then applied to the n-th
        /// item without checking names, so the item order and count must match those saved.
        /// </summary>
        protected override void LoadViewState(object savedState)
        {
            if (savedState != null)
            {
                object[] states = (object[])savedState;
                if (states[0] != null)
                    base.LoadViewState(states[0]);
                int i = 1;

                foreach (ListItem item in Items)
                {
                    string[][] attributes = (string[][])states[i++];
                    foreach (string[] attribute in attributes)
                    {
                        // Restore original state
                        item.Attributes[(attribute[0])] = (string)(attribute[1]);
                    }
                }
            }
        }

        /// <summary>
        /// Writes the option elements itself instead of using the base rendering, so it can insert
        /// optgroup wrappers. Items without a DataGroupField attribute stay inside whatever group
        /// is open. For groups A, A, B the output is optgroup A with two options, its closing tag,
        /// then optgroup B with one option, which is closed after the loop.
        /// </summary>
        protected override void RenderChildren(HtmlTextWriter writer)
        {
            ListItemCollection items = Items;
            int count = Items.Count;
            string currentGroup = string.Empty;

            if (count > 0)
            {
                bool selectedfound = false;

                for (int i = 0; i < count; i++)
                {
                    ListItem ddlItem = items[i];
                    string str = ddlItem.Attributes["DataGroupField"];

                    if (str != null && str != currentGroup)
                    {
                        // An empty current group means no optgroup is open yet, so nothing is
                        // closed before the first group starts.
                        if (currentGroup != string.Empty)
                        {
                            writer.WriteEndTag("optgroup");
                            writer.WriteLine();
                        }
                        currentGroup = str;
                        writer.WriteBeginTag("optgroup");
                        writer.WriteAttribute("label", currentGroup, true);
                        writer.Write('>');
                        writer.WriteLine();
                    }

                    writer.WriteBeginTag("option");
                    if (ddlItem.Selected)
                    {
                        selectedfound = true;
                        writer.WriteAttribute("selected", "selected");
                    }
                    writer.WriteAttribute("value", ddlItem.Value, true);
                    writer.Write('>');
                    // Option text is HTML-encoded straight into the writer, while the value is
                    // encoded through WriteAttribute.
                    HttpUtility.HtmlEncode(ddlItem.Text, writer);
                    writer.WriteEndTag("option");
                    writer.WriteLine();
                }

                // Closes the last open group, which the loop itself never closes.
                if (currentGroup != string.Empty)
                {
                    writer.WriteEndTag("optgroup");
                    writer.WriteLine();
                }
            }
        }

        /// <summary>
        /// Runs the base binding first so Items is populated, then pairs the n-th record of the
        /// resolved source with Items[n]. This relies on the base binding having produced one item
        /// per record, in the same order, starting at index 0.
        /// </summary>
        protected override void OnDataBinding(System.EventArgs e)
        {
            base.OnDataBinding(e);
            if (DataGroupField == string.Empty)
            {
                return;
            }
            System.Collections.IEnumerable enResolvedDataSource = GetResolvedDataSource(DataSource, DataMember);
            if (enResolvedDataSource != null)
            {
                ListItemCollection items = Items;
                int count = 0;
                string dataGroupField = DataGroupField;
                foreach (object obj in enResolvedDataSource)
                {
                    // With a null format, DataBinder.GetPropertyValue returns the value as a
                    // string, which becomes the item's group attribute.
                    string data = DataBinder.GetPropertyValue(obj, dataGroupField, null);
                    ListItem li = items[count];
                    li.Attributes.Add("DataGroupField", data);
                    count++;
                }
            }
        }

        /// <summary>
        /// Turns DataSource and DataMember into an enumerable. A list source without nested lists
        /// gives its list directly. One holding nested lists, such as a DataSet, gives the member
        /// named by dataMember, or the first member when dataMember is empty, read from the list's
        /// first entry. Any other enumerable source is returned as is, and a null or non-enumerable
        /// source gives null.
        /// </summary>
        private System.Collections.IEnumerable GetResolvedDataSource(object dataSource, string dataMember)
        {
            if (dataSource != null)
            {
                IListSource source = dataSource as IListSource;
                if (source != null)
                {
                    IList availableBindings = source.GetList();
                    if (!source.ContainsListCollection)
                    {
                        return availableBindings;
                    }
                    // A list source whose list is not typed falls through to the plain IEnumerable
                    // check below.
                    if ((availableBindings != null) && (availableBindings is ITypedList))
                    {
                        ITypedList typedList = (ITypedList)availableBindings;
                        PropertyDescriptorCollection propdesc = typedList.GetItemProperties(new PropertyDescriptor[0]);

                        if ((propdesc == null) || (propdesc.Count == 0))
                        {
                            throw new HttpException("ListSource_Without_DataMembers");
                        }
                        PropertyDescriptor dataMemberDescriptor = null;
                        if ((dataMember == null) || (dataMember.Length == 0))
                        {
                            dataMemberDescriptor = propdesc[0];
                        }
                        else
                        {
                            dataMemberDescriptor = propdesc.Find(dataMember, true);
                        }
                        if (dataMemberDescriptor != null)
                        {
                            object component = availableBindings[0];
                            object obj3 = dataMemberDescriptor.GetValue(component);
                            if ((obj3 != null) && (obj3 is System.Collections.IEnumerable))
                            {
                                return (System.Collections.IEnumerable)obj3;
                            }
                        }
                        // Reached when the named member is not found or its value is not
                        // enumerable.
                        throw new HttpException("ListSource_Missing_DataMember");
                    }
                }
                if (dataSource is System.Collections.IEnumerable)
                {
                    return (System.Collections.IEnumerable)dataSource;
                }
            }
            return null;
        }
    }
}

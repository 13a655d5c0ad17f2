/*
 * User control that keeps a list box in step with an item collection. PopulateItems fills the list
 * box from the items field, or on postback rebuilds both from the posted hidden-field texts and
 * list box values. The Items property runs it on every get and set, so reading Items also
 * refreshes the list box.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Lorrerex.eSolution.Controls
{
    public class ListBoxEditor : System.Web.UI.UserControl
    {
        private ListItemCollection items;

        private Button btncontrol;

        protected ListBox lbItems;

        protected HiddenField hidText;

        protected TextBox txtText;

        protected TextBox txtValue;

        public ListBoxEditor()
        {
            items = new ListItemCollection();
            // Placeholder button; assign BtnControl before Page_Load on the first request, since
            // that is when RegisterControl wires the click.
            btncontrol = new Button();

        }

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                PopulateItems();
                RegisterControl();
            }
        }
        private void PopulateItems()
        {
            if (IsPostBack)
            {
                // Both posted strings are comma-joined, so item texts and values must not contain
                // commas.
                string strText = Request[hidText.UniqueID];
                string strValue = Request[lbItems.UniqueID];
                if (!string.IsNullOrEmpty(strValue) && !string.IsNullOrEmpty(strText))
                {
                    lbItems.Items.Clear();
                    hidText.Value = strText;

                    string[] strTexts = strText.Split(',');
                    string[] strValues = strValue.Split(',');
                    // Pairs items by position up to the shorter list: texts A,B,C with values 1,2
                    // give items A/1 and B/2, and C is dropped.
                    int minLength = strValues.Length <= strTexts.Length ? strValues.Length : strTexts.Length;
                    for (int i = 0; i < minLength; i++)
                    {
                        ListItem li = new ListItem(strTexts[i], strValues[i]);
                        lbItems.Items.Add(li);
                    }

                    // From here on the field and the list box share one collection.
                    items = lbItems.Items;
                }
                else
                {
                    if (items != null)
                    {
                        lbItems.Items.Clear();
                        strText = string.Empty;
                        foreach (ListItem li in items)
                        {
                            lbItems.Items.Add(li);
                            strText += !string.IsNullOrEmpty(strText) ? "," + li.Text : li.Text;
                        }
                    }
                }

            }
            else if (items != null)
            {
                lbItems.Items.Clear();
                string strText = string.Empty;
                foreach (ListItem li in items)
                {
                    lbItems.Items.Add(li);
                    strText += !string.IsNullOrEmpty(strText) ? "," + li.Text : li.Text;
                }
            }


        }

       

        

        public Button BtnControl
        {
            get { return btncontrol; }
            set { btncontrol = value; }

        }
        public ListItemCollection Items
        {
            get
            {
                PopulateItems();
                return items;
            }
            set
            {
                items = value;
                PopulateItems();
            }
            
        }
        /// <summary>
        /// 当前控件调用时注册控件调用方法的处理
        /// </summary>
        public void RegisterControl()
        {
            if (btncontrol != null)
            {
                // Removing first replaces any earlier handler instead of keeping both; the click
                // calls a client-side SelectAll() function that the page must define.
                btncontrol.Attributes.Remove("onclick");
                btncontrol.Attributes.Add("onclick", "SelectAll()");
            }
        }

    }
}

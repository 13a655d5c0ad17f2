/*
 * A user control with two list boxes, one for unchosen and one for chosen items, plus two buttons
 * wired to a client-side function, fnMoveItems. That function receives both boxes and a hidden
 * field that holds the chosen codes as a semicolon-separated list. The DataTable source, field
 * names, titles and display options are kept in ViewState under keys prefixed with ClientID. On
 * every load BindData rebuilds both lists from the table: rows whose value matches a code in
 * SelectedList go to the selected box and the rest go to the unselected box. SelectedList reads
 * the hidden field as posted back, so whatever it holds on postback decides which rows end up
 * selected.
 */
using System;
using System.Collections;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.Misc;
using Lorrerex.Web.Misc;
using Lorrerex.Web;

namespace Lorrerex.Web.Controls
{
    public class MultiSelectListBox : BaseControl
    {
        /// <summary>
        /// Fallback source used when ViewState has no table yet; the DataSource setter keeps this
        /// field and ViewState in step.
        /// </summary>
        private DataTable _dataSource;
        /// <summary>
        /// Cached selection. The SelectedList getter rebuilds it from the hidden field whenever
        /// that field holds text, and returns this cache otherwise.
        /// </summary>
        private ArrayList _selectedList;
        protected HtmlTable tblMultiSelectListControl;
        protected HtmlTable tblSelected;
        protected Label lblSelectedListTitle;
        protected ListBox ListSelected;
        protected Button btnSelect;
        protected Button btnUnSelect;
        protected HiddenField hidSelectedCode;
        protected HtmlTable tblUnSelected;
        protected Label lblUnSelectedListTitle;
        protected ListBox ListUnSelected;
 

        /// <summary>
        /// Clears the selected box, the hidden codes and the cache together, so SelectedList yields
        /// null until new codes arrive. The data source is untouched, so the next BindData puts
        /// every row in the unselected box.
        /// </summary>
        public void ClearSelectedItemList()
        {
            ListSelected.Items.Clear();
            hidSelectedCode.Value = "";
            _selectedList = null;
        }

        public void ClearUnSelectedItemList()
        {
            ListUnSelected.Items.Clear();
        }

        public string Width
        {
            get { return tblMultiSelectListControl.Width; }
            set { if (!String.IsNullOrEmpty(value)) tblMultiSelectListControl.Width = value; }
        }

        /// <summary>
        /// Takes a pixel count as text: "200" makes both lists 200px wide and both tables "208px",
        /// leaving 8 pixels around each list. Empty text is ignored, and Convert.ToInt32 throws on
        /// text that is not a whole number.
        /// </summary>
        public string BoxWidth
        {
            get { return ListUnSelected.Width.ToString();}
            set
            {
                if (!String.IsNullOrEmpty(value))
                {
                    ListUnSelected.Width = Unit.Pixel(Convert.ToInt32(value));
                    ListSelected.Width = ListUnSelected.Width;
                    tblSelected.Width = (Convert.ToInt32(value) + 8).ToString(CultureInfo.InvariantCulture) +"px";
                    tblUnSelected.Width = tblSelected.Width;
                }
            }
        }

        /// <summary>
        /// Values of zero or below are ignored, and both boxes keep their current row count.
        /// </summary>
        public int BoxRows
        {
            get { return ListUnSelected.Rows; }
            set
            {
                if (value > 0)
                {
                    ListUnSelected.Rows = value;
                    ListSelected.Rows = value;
                }
            }
        }

        /// <summary>
        /// Write-only. The title goes into ViewState as well as the label because Page_Load resets
        /// the label from ViewState on every request, so a title set only on the label would be
        /// replaced. Empty titles are ignored.
        /// </summary>
        public string SelectedBoxTitle
        {
            set
            {
                if (String.IsNullOrEmpty(value)) return;
                ViewState[ClientID + "SelectedListText"] = value;
                lblSelectedListTitle.Text = value;
            }
        }

        public string UnSelectedBoxTitle
        {
            set
            {
                if (String.IsNullOrEmpty(value)) return;
                ViewState[ClientID + "UnSelectedListText"] = value;
                lblUnSelectedListTitle.Text = value;
            }
        }

        public bool ShowCodeWithDescription
        {
            get
            {
                if (ViewState[ClientID + "ShowCodeWithDes"] == null)
                {
                    return false;
                }else return (bool)ViewState[ClientID + "ShowCodeWithDes"];
            }
            set
            {
                ViewState[ClientID + "ShowCodeWithDes"] = value;
            }
        }

        /// <summary>
        /// The whole DataTable is stored in ViewState so BindData can rebuild both lists on a
        /// postback without the page setting it again. When ViewState has no entry, the getter
        /// first copies in the fallback field.
        /// </summary>
        public DataTable DataSource
        {
            get
            {
                if (ViewState[ClientID + "DataSource"] == null)
                {
                    ViewState[ClientID + "DataSource"] = _dataSource;
                }
                return (DataTable)ViewState[ClientID + "DataSource"];
            }
            set
            {
                _dataSource = value;
                ViewState[ClientID + "DataSource"] = _dataSource;
            }
        }

        /// <summary>
        /// Falls back to the column name CODE when nothing, or only whitespace, is stored;
        /// DataTextField below does the same with DESC.
        /// </summary>
        public string DataValueField
        {
            get
            {
                return ViewState[ClientID + "DataValueField"] != null && !String.IsNullOrEmpty(ViewState[ClientID + "DataValueField"].ToString().Trim()) ? ViewState[ClientID + "DataValueField"].ToString() : "CODE";
            }
            set
            {
                if (String.IsNullOrEmpty(value))
                    ViewState[ClientID + "DataValueField"] = "CODE";
                else
                {
                    ViewState[ClientID + "DataValueField"] = value;
                }
            }
        }

        public string DataTextField
        {
            get
            {
                return ViewState[ClientID + "DataTextField"] != null && !String.IsNullOrEmpty(ViewState[ClientID + "DataTextField"].ToString().Trim()) ? ViewState[ClientID + "DataTextField"].ToString() : "DESC";
            }
            set
            {
                if (String.IsNullOrEmpty(value))
                    ViewState[ClientID + "DataTextField"] = "DESC";
                else
                {
                    ViewState[ClientID + "DataTextField"] = value;
                }
            }
        }

        /// <summary>
        /// Parses the posted hidden field, dropping duplicates: "A;B;A" yields [A, B]. The field
        /// itself is rewritten from every segment except leading empty ones, so here it stays
        /// "A;B;A". A field whose only distinct code is empty gives null. When the field is empty
        /// the cached list is returned, which is null after ClearSelectedItemList.
        /// </summary>
        public ArrayList SelectedList
        {
            get
            {
                if (!String.IsNullOrEmpty(hidSelectedCode.Value))
                {
                    string[] selectedCodeArray = hidSelectedCode.Value.Split(';');

                    _selectedList = new ArrayList(selectedCodeArray.Length);

                    string s = "";
                    foreach (string code in selectedCodeArray)
                    {
                        if (String.IsNullOrEmpty(s))
                        {
                            s = code;
                        }
                        else
                        {
                            s = s + ";" + code;
                        }

                        if (!_selectedList.Contains(code))
                        {
                            _selectedList.Add(code);
                        }
                    }
                    hidSelectedCode.Value = s;
                    if (_selectedList.Count <= 1 && string.IsNullOrEmpty(_selectedList[0].ToString()))
                        _selectedList = null;
                }
                return _selectedList;
            }
            // Replaces the selection and rewrites the hidden field as the trimmed codes joined by
            // semicolons, so [" A", "B "] becomes "A;B"; null clears the field.
            set
            {
                _selectedList = value;
                ViewState[ClientID + "SelectedList"] = _selectedList;
                hidSelectedCode.Value = "";
                if (_selectedList != null)
                {
                    foreach (object code in _selectedList)
                    {
                        if (String.IsNullOrEmpty(hidSelectedCode.Value)) hidSelectedCode.Value = code.ToString().Trim();
                        else hidSelectedCode.Value += ";" + code.ToString().Trim();
                    }
                }
                else
                {
                    hidSelectedCode.Value = "";
                    ViewState[ClientID + "SelectedList"] = null;
                }
            } 
        }

        /// <summary>
        /// On the first request this sets default titles and wires the buttons. On every request it
        /// restores the titles from ViewState and rebinds, so the boxes follow the hidden field as
        /// posted.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                if (ViewState[ClientID + "SelectedListText"] == null)
                {
                    ViewState[ClientID + "SelectedListText"] = "Selected List";
                }
                if (ViewState[ClientID + "UnSelectedListText"] == null)
                {
                    ViewState[ClientID + "UnSelectedListText"] = "UnSelected List";
                }
                // Assumes the child controls render with client IDs formed from this control's
                // ClientID, an underscore and the child ID.
                string listSelected = ClientID + "_ListSelected";
                string listUnSelected = ClientID + "_ListUnSelected";
                string hidSelectedItemValue = ClientID + "_hidSelectedCode";

                // Both buttons pass the source box and target box first, and always the selected
                // box and hidden field last, whichever way items go. The handler returns
                // fnMoveItems' result, so a false result cancels the button's submit.
                btnSelect.Attributes.Add("onclick", "return fnMoveItems('" + listUnSelected + "','" + listSelected + "','" + listSelected +"','"+hidSelectedItemValue+"')");
                btnUnSelect.Attributes.Add("onclick", "return fnMoveItems('" + listSelected + "','" + listUnSelected + "','" + listSelected + "','" + hidSelectedItemValue + "')");
            }
            if ( ViewState[ClientID + "SelectedListText"] != null)
                lblSelectedListTitle.Text = ViewState[ClientID + "SelectedListText"].ToString();
            if ( ViewState[ClientID + "UnSelectedListText"] != null)
                lblUnSelectedListTitle.Text =  ViewState[ClientID + "UnSelectedListText"].ToString();

            BindData();
        }

        /// <summary>
        /// Does nothing without a data source, and rebuilds both boxes from the table each time. In
        /// the selection branch the hidden field is rebuilt from matched rows in table order, so
        /// codes with no matching row are dropped and kept codes take the table's casing.
        /// </summary>
        public void BindData()
        {
            DataTable dataSource = DataSource;
            if (dataSource != null)
            {
                ArrayList selectedList = SelectedList;

                if (selectedList != null)
                {
                    ListSelected.Items.Clear();
                    hidSelectedCode.Value = "";
                    ListUnSelected.Items.Clear();

                    foreach (DataRow dr in dataSource.Rows)
                    {
                        bool addToSelected = false;
                        // Display text is the trimmed text column, with the code appended when
                        // ShowCodeWithDescription is on: DESC "Apple" and CODE "A1" give "Apple
                        // [A1]".
                        string text = dr[DataTextField].ToString().Trim();

                        if (ShowCodeWithDescription) text += " [" + dr[DataValueField].ToString().Trim() + "]";

                        // Codes match case-insensitively against the trimmed row value, so a
                        // selected "a1" picks up the row with CODE "A1".
                        if (selectedList.Cast<object>().Any(t => t.ToString().ToUpper() ==
                                                                 dr[DataValueField].ToString().Trim().ToUpper()))
                        {
                            addToSelected = true;
                            // A second row with the same code is not added to the selected box
                            // again. It falls through to the checks below, where the FindByValue
                            // test keeps it out of the unselected box too.
                            if (ListSelected.Items.FindByValue(dr[DataValueField].ToString().Trim()) == null)
                            {
                                if (String.IsNullOrEmpty(hidSelectedCode.Value)) hidSelectedCode.Value =
                                    dr[DataValueField].ToString().Trim();
                                else hidSelectedCode.Value += ";" + dr[DataValueField].ToString().Trim();
                                ListSelected.Items.Add(new ListItem(text, dr[DataValueField].ToString().Trim()));
                            }
                            else addToSelected = false;
                        }
                        if (!addToSelected)
                        {
                            // Contains compares both text and value, so this skips an exact
                            // duplicate row; the FindByValue check then keeps out any code already
                            // shown as selected.
                            if (!ListUnSelected.Items.Contains(new ListItem(text, dr[DataValueField].ToString().Trim())))
                            {
                                if (ListSelected.Items.FindByValue(dr[DataValueField].ToString().Trim()) == null)
                                {
                                    ListUnSelected.Items.Add(new ListItem(text,
                                                                          dr[DataValueField].ToString().Trim()));
                                }
                            }
                        }
                    }
                }
                else
                {
                    // With no selection, every row goes to the unselected box.
                    ListSelected.Items.Clear();
                    hidSelectedCode.Value = "";
                    ListUnSelected.Items.Clear();

                    foreach (DataRow dr in dataSource.Rows)
                    {
                        string text = dr[DataTextField].ToString().Trim();

                        if (ShowCodeWithDescription) text += " [" + dr[DataValueField].ToString().Trim() + "]";

                        if (ListSelected.Items.FindByValue(dr[DataValueField].ToString().Trim()) == null)
                        {
                                ListUnSelected.Items.Add(new ListItem(text, dr[DataValueField].ToString().Trim()));
                        }
                    }
                }
            }
        }
    }
}

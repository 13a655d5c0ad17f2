/*
 * Supplies a grid column template whose cell is a text box turned into a tokenInput picker on the
 * client. The picker offers the rows of a lookup DataView as tokens and caps selections at the
 * given limit. InstantiateIn adds the box and, once per column key, registers a ready script that
 * builds the picker from GenerateItems. OnDataBinding then looks up the text for each row's bound
 * code and registers a per-row script that adds it as a preset token. Both paths share the
 * DataView, whose RowFilter is set for the lookup and cleared at once.
 */
using System;
using System.Data;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.Misc;

namespace Lorrerex.Solution.Claim.Web.Base.Controls.ClaimGrid.GridTemplate
{
    public class ClmAutoCompleteTemplate : ITemplate
    {
        private readonly string _colName;
        private readonly string _dataTextField;
        private readonly string _dataValueField;
        /// <summary>
        /// Passed to tokenInput as tokenLimit.
        /// </summary>
        private readonly int _selectionLimit;
        private readonly Page _currentPage;
        /// <summary>
        /// Lookup rows whose columns are named by the value and text fields; filtered briefly while
        /// a row binds.
        /// </summary>
        private readonly DataView _dvData;

        public ClmAutoCompleteTemplate(Page containerPage, string columnName, DataView dvData, int tokenSelect, string dataTextField, string dataValueField)
        {
            _colName = columnName;        
            _dvData = dvData;
            _currentPage = containerPage;
            _selectionLimit = tokenSelect;
            _dataTextField = dataTextField;
            _dataValueField = dataValueField;
        }
        public void InstantiateIn(Control container)
        {
            // The ID carries the column name so the client script can find the box by an id that
            // contains it.
            TextBox ctrlACTxt = new TextBox
            {
                ID = "txtAc_" + _colName
            };
            ctrlACTxt.DataBinding += new EventHandler(OnDataBinding);

            container.Controls.Add(ctrlACTxt);

            // With no lookup rows, no picker script is registered at this stage, though the box is
            // still added.
            if (_dvData != null && _dvData.Count > 0)
            {
                // One key per column, so the block is registered once however many rows
                // instantiate the template.
                var scriptKey = _colName + "_AutoComplete";
                if (!_currentPage.ClientScript.IsClientScriptBlockRegistered(scriptKey))
                {
                    string items = GenerateItems();
                    // GetGridServerElement scans every element with the tag and returns the first
                    // whose id contains the server ID, so this handler converts only that first
                    // match. When nothing matches it returns undefined, which the cId != null test
                    // also rejects.
                    string script = @"$(document).ready(function () {
                                        var cId = GetGridServerElement('" + ctrlACTxt.ID + @"','input');

                                        if(cId != null){
                                            $('#'+ cId.id).tokenInput([" + items + @"], { tokenLimit: " + _selectionLimit + @",propertyToSearch: 'name' });
                                        }
                                    });

                                    function GetGridServerElement(serverID, tagName) {
                                        if (!tagName)
                                            tagName = '*';

                                        var elements = document.getElementsByTagName(tagName);
                                        for (var i = 0; i < elements.length; i++) {
                                            var element = elements[i];
                                            if (element.id.indexOf(serverID) >= 0)
                                                return element;
                                        }
                                    }";

                    _currentPage.ClientScript.RegisterClientScriptBlock(GetType(), scriptKey, script, true);
                }
            }
        }

        /// <summary>
        /// Rows with a value register a second script that adds the bound value as a token, and
        /// builds the picker first only when the column script has not.
        /// </summary>
        public void OnDataBinding(object sender, EventArgs e)
        {
            TextBox txtAC = (TextBox)sender;
            // The naming container is the DataGridItem, whose DataItem is a DataRowView while
            // binding.
            DataGridItem gridItem = (DataGridItem)txtAC.NamingContainer;

            //BIND VALUE
            var bindCode = Extensions.ToTrim(((DataRowView)gridItem.DataItem)[_colName]);
            // An empty code adds no token and registers nothing for this row.
            if (!string.IsNullOrEmpty(bindCode))
            {
                //Find Description For Bind Value
                string bindText = string.Empty;
                if (_dvData != null && _dvData.Count > 0)
                {
                    // The lookup uses the value and text data fields; quotes are
                    // doubled so a code like O'B stays a valid filter.
                    _dvData.RowFilter = "[" + _dataValueField + "]='" + bindCode.Replace("'", "''") + "'";
                    // When no lookup row matches, bindText stays empty and the token gets the code
                    // with a blank name.
                    if (_dvData.Count > 0)
                        bindText = Extensions.ToTrim(_dvData[0][_dataTextField]);
                    // Clearing restores the full view for GenerateItems below; a leftover filter
                    // would make the item list hold only the matched row.
                    _dvData.RowFilter = null; //[IMPORTANT]
                }
            
                string items = GenerateItems();
                string script = @"$(document).ready(function () {
                                        var cId = GetGridServerElement('" + txtAC.ClientID + @"','input');

                                        if(cId != null){" + (_currentPage.ClientScript.IsClientScriptBlockRegistered(GetType(), _colName + "_AutoComplete") ? "" : @"
                                            $('#'+ cId.id).tokenInput([" + items + @"], { tokenLimit: " + _selectionLimit + @",propertyToSearch: 'name' });") + @"
                                            $('#'+ cId.id).tokenInput('add', {'id': '" + HttpUtility.JavaScriptStringEncode(bindCode) + @"', 'name': '" + HttpUtility.JavaScriptStringEncode(bindText) + @"'}); //BIND VALUE
                                        }
                                    });";
                // Keyed by the box's client id, so every bound row on the page gets its value added.
                _currentPage.ClientScript.RegisterClientScriptBlock(GetType(), "BindData_" + txtAC.ClientID, script, true);//[IMPORTANT]
            }
        }
        /// <summary>
        /// Builds the tokenInput data as comma-separated object literals, each with a trimmed,
        /// JavaScript-string-encoded id and name. For rows A/Alpha and B/Beta it returns { 'id':
        /// 'A', 'name': 'Alpha' },{ 'id': 'B', 'name': 'Beta' }, with the trailing comma cut off.
        /// It returns an empty string when there are no rows.
        /// </summary>
        public string GenerateItems()
        {
            StringBuilder sb = new StringBuilder();
            for (int nCounter = 0; nCounter < _dvData.Count; nCounter++)
            {
                string value = _dvData[nCounter][_dataValueField].ToString().Trim();
                string text = _dvData[nCounter][_dataTextField].ToString().Trim();

                sb.Append("{ 'id': '" + HttpUtility.JavaScriptStringEncode(value) + "', 'name': '" + HttpUtility.JavaScriptStringEncode(text) + "' },");
            }

            return sb.ToString().Length > 0 ?  sb.ToString().Substring(0, sb.ToString().Length - 1) : string.Empty;
        }
    }
}

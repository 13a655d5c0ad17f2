/*
 * Builds a DataGrid column template whose cells hold a text box that the jQuery tokenInput plugin
 * turns into a token picker, with choices taken from a DataView. InstantiateIn adds the box to
 * each cell. When the DataView has rows and the column's script key is not yet registered, it also
 * registers a ready script that tokenizes every input whose ID ends with the box ID. OnDataBinding
 * then finds the row's stored value in the same DataView to get its display text. It registers a
 * script for that box which adds the value as a token, and tokenizes the box itself only when no
 * column script is registered under this type. The DataView is shared by all rows, and its
 * RowFilter is set and cleared within each binding call.
 */
using System;
using System.Text;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.Controls
{
    /// <summary>
    /// One instance serves a whole column, so the fields below are shared by every row it
    /// instantiates.
    /// </summary>
    public class ClmAutoCompleteTemplate : ITemplate
    {
        /// <summary>
        /// Column of the grid's bound row that holds the selected value. It also forms the box ID
        /// and the script keys.
        /// </summary>
        string sColName;
        /// <summary>
        /// Lookup list of choices. Each row gives a token id from DataValueField and a token label
        /// from DataTextField.
        /// </summary>
        DataView dvData;
        string DataTextField;
        string DataValueField;
        Page currentPage;
        /// <summary>
        /// Sent to the plugin as tokenLimit, which caps how many tokens a box can hold.
        /// </summary>
        int iSelectionLimit;
       
        public ClmAutoCompleteTemplate(Page containerPage, string prmColName, DataView prmData, int iTokenSelect, string sDataTextField, string sDataValueField)
        {
            sColName = prmColName;
            dvData = prmData;
            currentPage = containerPage;
            iSelectionLimit = iTokenSelect;

            DataTextField = sDataTextField;
            DataValueField = sDataValueField;
        }

        public void InstantiateIn(System.Web.UI.Control container)
        {
            TextBox txtTxt = new TextBox();
            txtTxt.DataBinding += new System.EventHandler(this.OnDataBinding);
            // The ID carries the column name so that the column script can find the rendered
            // inputs by the end of their client IDs.
            txtTxt.ID = "txtAc_" + sColName;            
            container.Controls.Add(txtTxt);

            // With no lookup rows nothing is registered here. The per-row binding script then does
            // the tokenizing.
            if (dvData != null && dvData.Count > 0)
            {
                /* For Tokenizer */
                string sKey = sColName + "_AutoComplete";
                // The script is registered once for each column key, and every row's input
                // that matches the ID is tokenized on ready.
                if (!currentPage.ClientScript.IsClientScriptBlockRegistered(sKey))
                {
                    // Builds the comma-separated JavaScript object list that becomes the plugin's
                    // array of choices.
                    string sItems = GenerateItems();
                    string sScript ="$(document).ready(function () { "+
                                    "$('input[id$=\""+txtTxt.ID+"\"]').each(function () {"+"\r\n"+
                                    "\r\n"+
                                    "   $(this).tokenInput(["+ sItems +"], { tokenLimit: " + iSelectionLimit +",propertyToSearch: 'name' });"+"\r\n"+
                                    "}); "+"\r\n"+
                                    "});"+"\r\n"+
                                    "\r\n"+
                                    "function GetGridServerElement(serverID, tagName) {"+ "\r\n"+
                                    "   if (!tagName)" + "\r\n"+ 
                                    "       tagName = '*';"+"\r\n"+ 
                                    "\r\n"+ 
                                    "   var elements = document.getElementsByTagName(tagName);" + "\r\n"+ 
                                    "       for (var i = 0; i < elements.length; i++) {"+ "\r\n"+
                                    "       var element = elements[i];" + "\r\n"+ 
                                    "       if (element.id.indexOf(serverID) >= 0)" + "\r\n"+ 
                                    "       return element;" + "\r\n"+ 
                                    "   }" + "\r\n"+ 
                                    "}";
                    // The final true makes ASP.NET wrap the text in script tags. It is registered
                    // under this template's type, and OnDataBinding checks for that same pair.
                    currentPage.ClientScript.RegisterClientScriptBlock(this.GetType(), sKey, sScript, true);
                }
            }
        }

        /// <summary>
        /// Runs once for each data-bound row. It needs the box to sit directly in a DataGridItem,
        /// because NamingContainer is cast to one.
        /// </summary>
        public void OnDataBinding(object sender, EventArgs e)
        {
            TextBox lc = (TextBox)sender;
            DataGridItem T = (DataGridItem)lc.NamingContainer;

            // The stored value is trimmed before lookup, so padded database values still match the
            // value field.
            string sColValue = ((DataRowView)T.DataItem)[sColName].ToString().Trim();

            // An empty or blank stored value registers no script, so the box is left as rendered.
            if (!String.IsNullOrEmpty(sColValue))
            {
                string sNameOfDataTextField = string.Empty;
                if (dvData != null)
                {
                    if (dvData.Count > 0)
                    {
                        // The filter looks up the display name by the value field with quotes
                        // doubled. It is removed afterwards so that later calls see the whole
                        // list.
                        dvData.RowFilter = "[" + DataValueField + "]='" + sColValue.Replace("'", "''") + "'";
                        // If no lookup row matches, the token is added with an empty label.
                        if (dvData.Count > 0)
                            sNameOfDataTextField = dvData[0][DataTextField].ToString().Trim();

                        dvData.RowFilter = null;
                    }
                }

                // Encoded choices for the case where this box must be tokenized here rather than
                // by the column script.
                string sItems = GenerateItems();
                // When the column script is registered, the tokenInput setup part becomes an empty
                // string and only the add call remains. For example, a value of "A" whose lookup
                // label is "Apple" adds the token {'id':'A','name':'Apple'}.
                string sScript = "$(document).ready(function () { " +
                                 "var cId = document.getElementById('"+ lc.ClientID +"');" +"\r\n"+
                                 "" +"\r\n"+
                                 "if(cId != null){"+"\r\n"+
                                 (currentPage.ClientScript.IsClientScriptBlockRegistered(this.GetType(), sColName + "_AutoComplete") ? "" :
                                 "   $('#'+ cId.id).tokenInput(["+ sItems +"], { tokenLimit: " + iSelectionLimit + ",propertyToSearch: 'name' });"+ "\r\n") +
                                 "   $('#'+ cId.id).tokenInput('add', {'id': '" + HttpUtility.JavaScriptStringEncode(sColValue) + "', 'name': '" + HttpUtility.JavaScriptStringEncode(sNameOfDataTextField) + "'}); //BIND VALUE" + "\r\n" + 
                                 "} "+ "\r\n" +
                                 "});";

                string lcValue = HttpContext.Current.Request[lc.ClientID] ?? string.Empty;
                // Keyed by the box's client id, so every bound row gets its value added.
                currentPage.ClientScript.RegisterClientScriptBlock(this.GetType(), "BindData_" + lc.ClientID, sScript, true);
                
            }            
        }

        /// <summary>
        /// Turns every DataView row into a JavaScript object literal, with id and name both trimmed
        /// and JavaScript-string encoded. For rows (A, Apple) and (B, Banana) it returns "{ 'id':
        /// 'A', 'name': 'Apple' },{ 'id': 'B', 'name': 'Banana' }".
        /// </summary>
        public string GenerateItems() {
            StringBuilder sItems = new StringBuilder();

            for (int i = 0; i < dvData.Count; i++)
            {
                string sDataValueFieldName = dvData[i][DataValueField].ToString().Trim();
                string sDataTextFieldName = dvData[i][DataTextField].ToString().Trim();

                sItems.Append("{ 'id': '"+ HttpUtility.JavaScriptStringEncode(sDataValueFieldName) +"', 'name': '" + HttpUtility.JavaScriptStringEncode(sDataTextFieldName) + "' },");
            }           

            // Removes the comma after the last item. An empty view yields an empty string, which
            // gives the plugin an empty array.
            return sItems.ToString().Length > 0 ? sItems.ToString().Substring(0, sItems.ToString().Length - 1) : string.Empty;
        }
    }
}

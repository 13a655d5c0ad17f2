/*
 * Builds a grid cell with a grey read-only text box and a magnifier image button that opens a
 * search popup. On data binding, the box is filled from the row, a default or an expression
 * column. The button then gets a client click handler that calls ShowSmartSearch with an encrypted
 * query string for SmartSearch.aspx, optionally placed under a custom application folder.
 */
using System.Data;
using System.Drawing;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.Misc;
using Lorrerex.Misc.Utils;
using Lorrerex.Solution.Claim.Core;

namespace Lorrerex.Solution.Claim.Web.Base.Controls.ClaimGrid.GridTemplate
{
    public class ClmEditSmartSearchTemplate : ITemplate
    {
        private readonly string _colName;
        private readonly string _expression;
        private readonly string _defaultValue;
        private readonly string _customKey;
        private readonly string _sql;
        private readonly int _colWidth;
        private readonly bool _withDefaultValue;
        private readonly DataTable _dtExpression;
        public ClmEditSmartSearchTemplate(string columnName, int columnWidth, string sql, string defaultValue, string customKey, params object[] objParam)
        {
            _colName = columnName;
            _sql = sql;
            _customKey = customKey;
            _colWidth = columnWidth;

            if (!string.IsNullOrEmpty(defaultValue))
            {
                _withDefaultValue = true;
                _defaultValue = defaultValue;
            }

            // The optional trailing arguments are an expression such as Prefix.Column and a
            // DataTable, kept only when the first is non-blank.
            if (objParam != null && objParam.Length != 0 && !string.IsNullOrEmpty(objParam[0].ToTrim()))
            {
                _expression = objParam[0].ToString().Trim();
                _dtExpression = (DataTable)objParam[1];
            }
        }

        public void InstantiateIn(Control container)
        {
            ((TableCell)container).CssClass = "nowrap";
            var tb = new TextBox { ID = _colName, Width = _colWidth, BorderWidth = 1, AutoPostBack = false, EnableViewState = true, BackColor = Color.LightGray };
            tb.Attributes.Add("readonly", "readonly");
            tb.DataBinding += OnDataBinding;
            container.Controls.Add(tb);

            var ib = new ImageButton { ID = _colName + "_btn", ImageUrl = "../../Images/magnify.gif" };
            ib.Style.Add("vertical-align", "middle");
            container.Controls.Add(ib);
        }

        public void OnDataBinding(object sender, System.EventArgs e)
        {
            var tb = (TextBox)sender;
            // This relies on InstantiateIn's order: the image button is the second control added
            // to the same parent.
            var ib = (ImageButton)tb.Parent.Controls[1];
            var dgi = (DataGridItem)tb.NamingContainer;
            if (dgi.DataItem == null) return;

            var value = ((DataRowView)dgi.DataItem)[_colName].ToTrim();
            // Any exception in this block is swallowed, so a failure can leave the button without
            // a click handler.
            try
            {
                // Precedence is the row value, then the default, then the expression column from
                // the first row of _dtExpression.
                if (string.IsNullOrEmpty(value) && _withDefaultValue) value = _defaultValue.Trim();

                if (!string.IsNullOrEmpty(_expression) && _dtExpression != null && string.IsNullOrEmpty(value))
                {
                    if (_dtExpression.Rows.Count > 0)
                        value = _dtExpression.Rows[0][_expression.Split('.')[1].Trim()].ToTrim();
                }

                // An empty result leaves the text box unchanged.
                if (!string.IsNullOrEmpty(value)) tb.Text = value;

                var link = "SmartSearch.aspx?";
                // With a custom key, the link points under ../../Claim.<key>/Application/ instead
                // of the current folder.
                if (!string.IsNullOrEmpty(_customKey)) link = "../../Claim." + _customKey + "/Application/" + link;
                // The query stays in the session under a key; the key and target control id go into
                // the URL encrypted, and the client id lets the popup write the chosen value back into this box.
                HttpContext.Current.Session["SmartSearch" + _sql.GetHashCode()] = _sql;
                link += EncryptUtil.AesEncrypt("key=" + _sql.GetHashCode() + "&controlid=" + tb.ClientID);

                // Returning false stops the button from posting back, so only the popup opens.
                ib.OnClientClick = "ShowSmartSearch('" + link + "'); return false;";
            }
            catch
            {
            }
        }
    }
}

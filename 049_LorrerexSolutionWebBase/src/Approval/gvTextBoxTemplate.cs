/*
 * Text-box template for FieldType "TextBox". It can split one column across several boxes and show
 * expression text after each box. InstantiateIn creates the boxes, each followed by a span when an
 * Expression is set. OnDataBinding fills each box from its part of the comma-separated value,
 * falls back to a "_System_" column, then asks ExpressionHandler through InvokeMethod for the
 * span's HTML. The span lookup relies on the box-and-span order InstantiateIn creates.
 */
using System;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.Misc;
using Lorrerex.Solution.Shared.Entities;

namespace Lorrerex.Solution.Web.Base.Approval
{
    /// <summary>
    /// 文字範本
    /// </summary>
    [Template("TextBox")]
    public class gvTextBoxTemplate : System.Web.UI.ITemplate
    {
        #region Private

        /// <summary>
        /// FiledName
        /// </summary>
        private string _colName;
        private int _colWidth;
        private int _colLength;
        /// <summary>
        /// From ControlCount: 0 means one unsuffixed box, n means boxes suffixed _1 to _n.
        /// </summary>
        private int _controlCount;
        /// <summary>
        /// Only the part before the first dot selects the ExpressionHandler method.
        /// </summary>
        private string _expression;

        #endregion


        #region 建構式
        /// <summary>
        /// initialize the object
        /// </summary>
        /// <param name="itmProperties">attributes of a tempplate control item</param>
        public gvTextBoxTemplate(TemplateControlItem itmProperties)
        {
            this._colName = itmProperties.ColName;
            this._colWidth = itmProperties.Width;
            this._colLength = itmProperties.Length;
            this._expression = itmProperties.Expression;
            this._controlCount = itmProperties.ControlCount;
        }

        #endregion
        #region static field
        /// <summary>
        /// InstantiateIn
        /// </summary>
        /// <param name="container">取得container</param>
        void System.Web.UI.ITemplate.InstantiateIn(System.Web.UI.Control container)
        {
            // The loop runs once for a count of 0; for a count of 3, i goes 0, 1, 2, giving IDs
            // txtX_1, txtX_2 and txtX_3, and the break stops it before a fourth box.
            for (int i = 0; i <= _controlCount; i++)
            {
                string num = _controlCount > 0 ? ("_" + (i + 1).ToString()) : "";
                var txtItem = new TextBox();
                txtItem.ID = "txt" + _colName + num;
                // MaxLength and pixel width are set only for positive settings.
                if (_colLength > 0) txtItem.MaxLength = _colLength;
                if (_colWidth > 0) txtItem.Width = Unit.Pixel(_colWidth);

                txtItem.DataBinding += new EventHandler(OnDataBinding);
                container.Controls.Add(txtItem);
                if (!string.IsNullOrEmpty(_expression))
                {
                    var html = new HtmlGenericControl("span");
                    // Each box is followed directly by its span, so with an expression the
                    // container holds box, span, box, span and so on.
                    container.Controls.Add(html);
                }
                if (_controlCount == i + 1) break;
            }
        }
        /// <summary>
        /// Datas the binding.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        public void OnDataBinding(object sender, EventArgs e)
        {
            var txtItem = (TextBox)sender;
            var row = (GridViewRow)txtItem.NamingContainer;
            var value = System.Web.UI.DataBinder.Eval(row.DataItem, _colName);

            if (value != DBNull.Value)
            {
                if (_controlCount > 0)
                {
                    // The value is split on commas and box _i takes part i, e.g. "A01,B02" with
                    // three boxes gives "A01", "B02" and "".
                    var valueList = value.ToTrim().Split(',').ToList();
                    for (int i = 1; i <= _controlCount; i++)
                    {
                        if (txtItem.ID.EndsWith("_" + i))
                        {
                            txtItem.Text = valueList.Count >= i ? valueList[i - 1] : "";
                        }
                    }
                }
                else
                    txtItem.Text = value.ToString().Trim();
            }
            bool isSystemItem = false;
            // An empty box falls back to the "_System_" column, which requires the data item to be
            // a DataRowView.
            if (txtItem.Text == "")
            {
                if (((DataRowView)row.DataItem).Row.Table.Columns.Contains("_System_" + _colName))
                {
                    value = System.Web.UI.DataBinder.Eval(row.DataItem, "_System_" + _colName);
                    if (value != DBNull.Value)
                    {
                        isSystemItem = true;

                        if (_controlCount > 0)
                        {
                            var valueList = value.ToTrim().Split(',').ToList();
                            for (int i = 1; i <= _controlCount; i++)
                            {
                                if (txtItem.ID.EndsWith("_" + i))
                                {
                                    // The "_System_" prefix makes ExpressionHandler.GetEmpList
                                    // show the name in green; the box text is cleared again at the
                                    // end, so only the span shows that value.
                                    txtItem.Text = valueList.Count >= i ? ("_System_" + valueList[i - 1]) : "";
                                }
                            }
                        }
                        else
                            txtItem.Text = "_System_" + value.ToString().Trim();
                    }
                }
            }


            if (!string.IsNullOrEmpty(_expression))
            {
                int ctlIndex = 1;
                if (_controlCount > 0)
                {
                    for (int i = 1; i <= _controlCount; i++)
                    {
                        if (txtItem.ID.EndsWith("_" + i))
                        {
                            // Box i sits at index 2i−2 and its span at 2i−1, e.g. box _2 at index
                            // 2 and its span at 3; a single box uses index 1.
                            ctlIndex = i * 2 - 1;
                        }
                    }
                }
                // The index counts within the box's parent container, so no other controls may
                // come before the boxes there.
                var spanItem = txtItem.Parent.Controls[ctlIndex] as HtmlGenericControl;
                if (spanItem != null)
                {
                    var empName = InvokeMethod(txtItem.Text);
                    if (!string.IsNullOrEmpty(empName))
                    {
                        empName = "<br />" + empName;
                    }
                    // Every box except the last of a multi-box column gets a trailing line break
                    // after its text.
                    if (_controlCount > 0 && ctlIndex != _controlCount * 2 - 1) empName += "<br />";
                    spanItem.InnerHtml = empName;
                }

            }
            //回復置換系統值為null
            if (isSystemItem) txtItem.Text = "";
        }

        private string InvokeMethod(string param)
        {
            // Scans ExpressionHandler's public methods for an ExpressionHandlerAttribute whose
            // name equals the first dot-separated part of the expression, ignoring case and
            // spaces, e.g. "EmpList.Name" selects GetEmpList. The matched method runs on a new
            // ExpressionHandler instance with the box text; no match gives an empty string.
            var methods = typeof(ExpressionHandler).GetMethods();
            var objParam = new object[1];
            objParam[0] = param;
            var assembly = Assembly.Load("Lorrerex.Solution.Web.Base");
            var type = assembly.GetType("Lorrerex.Solution.Web.Base.Approval.ExpressionHandler");
            foreach (var m in methods)
            {
                ExpressionHandlerAttribute attr = System.Attribute.GetCustomAttribute(m, typeof(ExpressionHandlerAttribute), false) as ExpressionHandlerAttribute;
                var mName = _expression.Split('.')[0];
                if (attr != null && TemplateHelper.EqualsIgnoreCase(attr.Name, mName))
                {
                    return (string)m.Invoke(Activator.CreateInstance(type), objParam);
                }
            }
            return string.Empty;
        }





        #endregion


    }
}

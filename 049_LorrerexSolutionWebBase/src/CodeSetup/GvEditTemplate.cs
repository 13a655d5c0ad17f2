/*
 * Builds a grid template cell holding a text box for editing the bound column, sized and
 * length-limited from the TemplateItem. Filling the text is left to the base class's
 * OnTextBoxDataBinding handler.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Lorrerex.Web.Controls.GridViewTemplate;
using Lorrerex.Misc.Utils;


namespace Lorrerex.Solution.Web.Base.CodeSetup
{
    public class GvEditTemplate : Lorrerex.Web.Controls.GridViewTemplate.GvEditTemplate
    {
        private string _colName;
        private int _colWidth;
        private int _colLength;
        private string _expression;
        private string _id;

        public GvEditTemplate(TemplateItem itmProperties)
            : base(itmProperties.ColName, false)
        {
            _colName = itmProperties.ColName;
            _colWidth = itmProperties.Width;
            _colLength = itmProperties.Length;
            _expression = itmProperties.Expression;
            _id = itmProperties.Id;
        }

        public override void InstantiateIn(System.Web.UI.Control container)
        {

            TextBox tb = new TextBox
            {
                ID = _id
            };

            // CODE is always capped at 20 characters; other columns use Length only when it is
            // positive, and otherwise no MaxLength is set.
            if (_colName.Equals("CODE"))
                tb.MaxLength = 20;
            else if (_colLength > 0)
                tb.MaxLength = _colLength;

            // CATEGORY and CATEGORY_CODE columns are shown read-only by disabling the box.
            if ((_colName.Equals("CATEGORY")) || (_colName.Equals("CATEGORY_CODE")))
                tb.Enabled = false;
            // A zero or negative Width keeps the box at its default size.
            if(_colWidth>0)
                tb.Width = Unit.Pixel(_colWidth);

            tb.DataBinding += new EventHandler(base.OnTextBoxDataBinding);
            container.Controls.Add(tb);

            // A non-empty Expression only appends an empty span after the box.
            if (!string.IsNullOrEmpty(_expression))
            {
                HtmlGenericControl span = new HtmlGenericControl("span");
                container.Controls.Add(span);
            }
        }
    }
}

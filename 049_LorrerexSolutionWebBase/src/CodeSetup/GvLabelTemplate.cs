/*
 * Builds a read-only grid cell holding a label with the configured ID and width, whose text is
 * bound by the base class's OnDataBinding handler.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using Lorrerex.Web.Controls.GridViewTemplate;

namespace Lorrerex.Solution.Web.Base.CodeSetup
{
    public class GvLabelTemplate : GvItemTemplate
    {
        private string _colName;
        private int _colWidth;
        private string _id;

        public GvLabelTemplate(TemplateItem properties ) :
            base(properties.ColName, false)
        {
            _colName = properties.ColName;
            _colWidth=properties.Width;
            _id = properties.Id;
        }

        public override void InstantiateIn(System.Web.UI.Control container)
        {

            // Width takes the int through Unit's implicit conversion, so it is in pixels.
            Label lb = new Label
            {
                ID = _id,
                Width = _colWidth
            };
            // Clearing removes any inline styles before forcing display:inline.
            lb.Style.Clear();
            lb.Style.Add("display","inline");

            lb.DataBinding += new EventHandler(base.OnDataBinding);

            container.Controls.Add(lb);
           
        }
    }
}

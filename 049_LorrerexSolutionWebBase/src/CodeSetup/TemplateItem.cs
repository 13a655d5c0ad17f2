/*
 * Carries the per-column settings that the grid template constructors copy: control ID, column
 * name, size limits, an expression and the option list.
 */
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Collections.Generic;
using Lorrerex.Solution.Shared.Items;

namespace Lorrerex.Solution.Web.Base.CodeSetup
{
    public class TemplateItem
    {
        public string Id { get; set; }
        public string ColName { get; set; }
        public bool Visible { get; set; }
        public int Width { get; set; }      
        public int Length { get; set; }

        public string Expression { get; set; }

        /// <summary>
        /// Only the drop-down template reads Items; null leaves its list empty.
        /// </summary>
        public List<LstItem> Items{ get; set; }


    }
}

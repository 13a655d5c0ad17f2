using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.Web.Controls;

namespace Lorrerex.Solution.Web.Base.Controls
{
    public partial class BaseDataFilter
    {
        protected HtmlGenericControl divCrossDB;
        protected HtmlContainerControl tdCrossDB;
        protected DropDownList ddlCrossDB;
        protected DataList dlMapField;
        protected HtmlContainerControl tdEmp;
        protected Label lblEmp;
        protected HiddenField hidIsSelectedValueChanged;
        protected BaseUiMultiSelect uimsEmp;
        protected HiddenField hidEmpSortBy;
        protected CheckBox chkStandIn;
        protected HtmlGenericControl divEmpNevigator;
        protected ImageButton ibtnPrevious;
        protected ImageButton ibtnNext;
        protected HtmlControl trEmpPopup;
        protected HtmlControl tblEmp;
        protected HtmlControl trEmp;
        protected HtmlContainerControl tdEmpPopup;
        protected Label lblEmpPopup;
        protected BaseEmployeeList empList;
        protected Button btnEmpListPostback;
        protected CheckBox chkStandIn2;
    }
}

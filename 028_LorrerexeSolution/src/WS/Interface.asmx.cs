/*
 * Web service that returns an employee's menu as the XML of a `DataSet` named "Menu", filled by
 * `MenuInterface.GetMenuDataSet`. On failure it returns `ErrMsg` as the string instead, so callers
 * tell the two apart only by the content.
 */
using System.Web;
using System.Web.Services;
using System.Data;

namespace Lorrerex.eSolution.WS
{
    [WebService(Namespace = "http://tempuri.org/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    [System.ComponentModel.ToolboxItem(false)]
    public class Interface : System.Web.Services.WebService
    {
        [WebMethod]
        public string GetESolutionMenu(string EmpNo , string DatabaseRoot , string DatabaseId)
        {
            DataSet dsMenu = new DataSet();

            dsMenu.DataSetName = "Menu";

            Class.MenuInterface mi = new Class.MenuInterface();

            bool b = mi.GetMenuDataSet(EmpNo , DatabaseRoot , DatabaseId , ref dsMenu);

            if (b)
                return dsMenu.GetXml();
            else
                return mi.ErrMsg;
        }
    }
}

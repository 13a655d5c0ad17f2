/*
 * Shows three overtime-hour totals for the logged-in employee, queried only on the first request.
 * GetOtHours is called with second arguments -1, 1 and 0 for Label1, Label2 and Label3 in turn;
 * postbacks skip the queries.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.eClaim.Core;
using Lorrerex.eSolution.eClaim.Data;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.eClaim.UserControl
{
    public class ucValrobexOTHeaderBar : UserControlBasePage
    {
        protected Label Label1;
        protected Label Label2;
        protected Label Label3;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                OpenDB();
                string sEmpNo = LoginSession.EmpNo;
                
                var emp = new ClmEmployeeAdapter();

                // The '00.00' format pads to two integer digits and two decimals, so 7.5 is shown
                // as '07.50 Hours'.
                var st1 = emp.GetOtHours(ref DbConn, sEmpNo, -1, "").ToString("00.00");
                var nor1 = emp.GetOtHours(ref DbConn, sEmpNo, 1, "").ToString("00.00");
                var st = emp.GetOtHours(ref DbConn, sEmpNo, 0, "").ToString("00.00");

                this.Label1.Text = st1 + " Hours";
                this.Label2.Text = nor1 + " Hours";
                this.Label3.Text = st + " Hours";

                CloseDB();
            }
            
        }
    }
}

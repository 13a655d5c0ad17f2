/*
 * Stores and restores the page's filter choices. On the first load it sets up and binds the
 * grouping filter, then restores saved preferences into the controls. On a postback that passes
 * the base page's save check for the search button, it saves the filter's employee selections
 * along with the listed controls' values.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using Lorrerex.Solution.Web.Base;
using Lorrerex.Solution.Web.Base.Controls;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Shared.Tokens;
using Lorrerex.Web.Controls;

namespace Lorrerex.Solution.Web.Demo {
    public partial class PreferenceDemo : BasePage {
        protected void Page_Load(object sender, EventArgs e) {
            // Asking for a postback reference makes ASP.NET render the __doPostBack client script,
            // even when no control on the page needs it.
            ClientScript.GetPostBackEventReference(this, "");
            if (!Page.IsPostBack) {
                // init parameters...
                ddlGrouping.VisibleEmpLookUp = true;
                ddlGrouping.BindData();

                // load preference on page.
                LoadPreference();
            }
            else {
                if (IsNeedSavePreference(btnSearch)) {
                    // The grouping filter's employee selections are stored under its control ID,
                    // apart from the controls listed after it.
                    var dic = new Dictionary<string, string> {
                        {ddlGrouping.ID, ddlGrouping.EmployeeMultiSelect.Values }
                    };
                    SavePreference(dic, ddlDept, ddlEmp, txtDate, txtName, cb, cbl, rbl);
                }
            }
        }

        protected void btnSearch_Click(object sender, EventArgs e) {
        }

        protected void btnCancel_Click(object sender, EventArgs e) {
        }

    }
}

/*
 * Fills a drop-down list with the codes of category "CSL", read through BaseHandler using the
 * caller's credential. Each row's DESC becomes the item text and its CODE the value.
 */
using System.Data;
using System.Web.UI.WebControls;
using Lorrerex.Misc;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.Claim.Web.Base.CodeSelection
{
    public class SelectionController
    {
        public bool FillDdlField(CredentialToken credential, DropDownList ddl)
        {
            // Clearing first means repeated calls replace the items instead of appending. An empty
            // result leaves the list empty, and the method still returns true.
            ddl.Items.Clear();
            var mgr = new BaseHandler(credential);
            var param = new CodeParam {Query = {Category = "CSL"}};
            var dt = mgr.Get<CodeEntity>(param, null);
            if (dt.Rows.Count > 0)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    ddl.Items.Add(new ListItem { Text = dr["DESC"].ToTrim(), Value = dr["CODE"].ToTrim() });
                }
            }
            return true;
        }
    }
}

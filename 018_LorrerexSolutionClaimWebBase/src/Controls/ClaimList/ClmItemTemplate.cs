/*
 * Supplies the ListView item template, the read-only counterpart of the edit template: each item
 * is a list-group li holding a BaseClaimListViewForm in View mode. The tokens, tables, identifiers
 * and delegate set on this template are copied into every form it creates, with the item's
 * DataItemIndex as Index. They must therefore be set before the ListView binds.
 */
using System.Data;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using static Lorrerex.Solution.Claim.Core.Resource;
using Lorrerex.Solution.Claim.Core.Tokens;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.Claim.Web.Base.Controls.ClaimList
{
    public class ClmItemTemplate : ITemplate
    {
        public ClaimToken ClaimToken { get; set; }
        public SignInToken SignInToken { get; set; }
        public CredentialToken Credential { get; set; }
        public BaseClaimListView.GetListDelegate ToGetList { get; set; }
        public DataTable TableSource { get; set; }
        public DataTable TemplateTable { get; set; }
        public string EmpNo { get; set; }
        public string TransNo { get; set; }
        public string ClaimCode { get; set; }
        public void InstantiateIn(Control container)
        {
            // The cast throws if the template is instantiated in anything other than a
            // ListViewItem.
            ListViewItem item = (ListViewItem)container;
            PlaceHolder holder = new PlaceHolder { ID = "itemPlaceholder" };

            HtmlGenericControl li = new HtmlGenericControl("li");
            li.Attributes.Add("class", "list-group-item");

            BaseClaimListViewForm form = new BaseClaimListViewForm(DisplayMode.View) { 
                                                    ID = "ClaimListViewForm",
                                                    Index = item.DataItemIndex,
                                                    EmpNo = EmpNo,
                                                    TransNo = TransNo,
                                                    ClaimCode = ClaimCode,
                                                    ClaimToken = ClaimToken,
                                                    Credential = Credential,
                                                    SignInToken = SignInToken,
                                                    TableSource = TableSource,
                                                    TemplateTable = TemplateTable,
                                                    ToGetList = ToGetList 
                                                };
            // Initialize runs only after every property is assigned, and before the form joins the
            // control tree.
            form.Initialize();
            li.Controls.Add(form);
            holder.Controls.Add(li);
            container.Controls.Add(holder);
        }
    }
}

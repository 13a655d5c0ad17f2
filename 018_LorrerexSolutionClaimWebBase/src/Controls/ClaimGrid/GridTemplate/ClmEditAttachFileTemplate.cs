/*
 * Supplies an editable grid column template for an attachment: a file upload, a link to the
 * current attachment and a Remove? check box. InstantiateIn adds the three in a fixed order.
 * OnDataBinding is attached to the upload control and reaches the other two by position in their
 * shared parent, filling the link and showing or hiding the box from the row's file name.
 */
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.Misc;
using Lorrerex.Misc.Utils;
using Lorrerex.Solution.Claim.Web.Base.Core.Utils;

namespace Lorrerex.Solution.Claim.Web.Base.Controls.ClaimGrid.GridTemplate
{
    public class ClmEditAttachFileTemplate : ITemplate
    {
        private readonly string _colName;

        public ClmEditAttachFileTemplate(string columnName)
        {
            _colName = columnName;
        }

        public void InstantiateIn(Control container)
        {
            FileUpload ctrlFile = new FileUpload
            {
                ID = _colName,
            };
            ctrlFile.DataBinding += new System.EventHandler(OnDataBinding);

            HyperLink ctrlLink = new HyperLink
            {
                ID = _colName + "_hpl",
                CssClass = "middle"
            };
            
            CheckBox ctrlChk = new CheckBox
            {
                ID = _colName + "_chk",
                Text = "Remove?",
            };
            
            container.Controls.Add(ctrlFile);
            container.Controls.Add(ctrlLink);
            container.Controls.Add(ctrlChk);
        }

        public void OnDataBinding(object sender, System.EventArgs e)
        {
            FileUpload fUpload = (FileUpload)sender;
            // Indices 1 and 2 follow the add order in InstantiateIn (upload, link, check box);
            // reordering or inserting controls there breaks these casts.
            CheckBox fChk = (CheckBox)fUpload.Parent.Controls[2];
            HyperLink fHpl = (HyperLink)fUpload.Parent.Controls[1];
            
            DataGridItem gridItem = (DataGridItem)fUpload.NamingContainer;
            var hplText = Extensions.ToTrim(((DataRowView)gridItem.DataItem)[_colName]);

            if (!string.IsNullOrEmpty(hplText))
            {
                // The query string is EncryptUtil's AES form of attach=<name>, the link opens in a
                // new window, and the shown name is HTML-encoded.
                fHpl.NavigateUrl = "Attach.aspx?" + EncryptUtil.AesEncrypt("attach=" + hplText);
                fHpl.Target = "_blank";
                fHpl.Text = HttpUtility.HtmlEncode(hplText);
            }

            // The check box is hidden whenever there is no file to remove.
            fChk.CssClass = string.IsNullOrEmpty(hplText) ? "hidden" : "middle nowrap";
        }
    }
}

/*
 * Builds a DataGrid edit-column template whose cell holds a file input, a literal for the current
 * attachment link and a "Remove?" check box. On binding, a stored file name becomes a link. A
 * ".zip" name links to a download page through an AES-encrypted query string, and any other name
 * links straight to the attachments folder. The check box is hidden when the row has no file.
 * OnDataBinding finds the literal and check box by their position in the cell, so it depends on
 * the order in which InstantiateIn adds them.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Lorrerex.WebUtil;
using Lorrerex.Misc.Utils;

namespace Lorrerex.eSolution.Controls
{
    public class ClmEditAttachFileTemplate : ITemplate
    {
        string colName;
        string selectCat;
        int colWidth;
        /// <summary>
        /// prmSelectCat and prmColWidth are stored but not read by the code shown.
        /// </summary>
        public ClmEditAttachFileTemplate(string prmColName,string prmSelectCat,int prmColWidth)
        {
            colName = prmColName;
            colWidth = prmColWidth;
            selectCat = prmSelectCat;
        }


        public void InstantiateIn(System.Web.UI.Control container)
        {
            HtmlInputFile htmlFile = new HtmlInputFile();
            htmlFile.DataBinding += new EventHandler(this.OnDataBinding);
            // The file input takes the bare column name as its ID, and the companion controls
            // derive their IDs from it.
            htmlFile.ID = colName;
            htmlFile.Attributes.Add("Class","c-head");
            // add contol to container
            container.Controls.Add(htmlFile);
            // The literal must be the second child of the cell, because OnDataBinding reads
            // Controls[1].
            Literal litF = new Literal();
            litF.ID = colName + "_lit";
            container.Controls.Add(litF);
            // The check box must be the third child of the cell, because OnDataBinding reads
            // Controls[2].
            CheckBox chkF = new CheckBox();
            chkF.ID = colName + "+chk";
            chkF.Text = "Remove?";
            container.Controls.Add(chkF);
        }

        public void OnDataBinding(object sender, System.EventArgs e)
        {
            HtmlInputFile fileName = (HtmlInputFile)sender;
            DataGridItem T = (DataGridItem)fileName.NamingContainer;

            string fName = ((DataRowView)T.DataItem)[colName].ToString().Trim();

            // The sibling controls are found by index rather than by ID, so inserting another
            // control ahead of them would shift these lookups.
            Literal amtTo = fileName.Parent.Controls[1] as Literal;
            CheckBox chkF = (CheckBox)fileName.Parent.Controls[2];
            string fName2 = fName;

            if (!String.IsNullOrEmpty(fName))
            {
                // The test ignores case and matches ".zip" anywhere in the name, not only at the
                // end.
                if (fName.ToLower().Trim().Contains(".zip"))
                {
                    string m = "eClaim.New";
                    string p = FileAttachUtil.Password;

                    // The module, password and file name are packed into one query string and
                    // encrypted as a whole. The result is then attribute-encoded for the href.
                    string decodeURL = EncryptUtil.AesEncrypt("f=xml_attachments&" + "m=" + m + "&" + "p=" + p + "&" + "file=" + fName);
                    amtTo.Text = "<br/><a href='../../Download2.aspx?" + HttpUtility.HtmlAttributeEncode(decodeURL) + "' target=_blank>" + HttpUtility.HtmlEncode(fName2) + "</a> ";
                }
                else
                {
                    // Apostrophes become %27 before attribute encoding, so the name cannot end the
                    // single-quoted href early.
                    amtTo.Text = "<a href='../xml_attachments/" + HttpUtility.HtmlAttributeEncode(fName2.Trim().Replace("'", "%27")) + "' target=_blank>" + HttpUtility.HtmlEncode(fName2.Trim()) + "</a> ";
                }
            }

            if (!String.IsNullOrEmpty(fName))
            {
                // Adds a non-breaking space so the link does not butt against the check box that
                // follows.
                amtTo.Text += "&nbsp;";
            }

            // The remove box gets the "hidden" class when the row has no file, since there is
            // nothing to remove.
            chkF.CssClass = String.IsNullOrEmpty(fName) ? "hidden" : "middle nowrap";
        }
    }
}

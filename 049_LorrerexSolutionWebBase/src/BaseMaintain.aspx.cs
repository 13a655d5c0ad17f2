/*
 * Unlocks maintenance tabs by password. On each request it compares the typed password against
 * four tiers and unhides the tab items of the matching tier. It then emits a startup script that
 * clicks the table tab and points each unlocked tab's iframe at its Maintain*.aspx page with the
 * current query string. A wrong or empty password leaves everything hidden, and the script then
 * only clicks the tab.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Xml.Linq;
using System.Configuration;
using Lorrerex.Misc;
using Lorrerex.Data;
using static Lorrerex.Misc.Extensions;
using Lorrerex.Misc.Utils;
using Lorrerex.Shared;

namespace Lorrerex.Solution.Web.Base
{
    public partial class BaseMaintain : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Runs on every load, postbacks included, so the visible tabs always follow the
            // password posted with this request.
            btnGo_Click(null,null);
        }

        protected void btnGo_Click(object sender, EventArgs e)
        {
            // Each line sets one iframe's src to its page plus window.location.search, so the
            // frames receive the same query as this page.
            string tableSrc = "var srcTable = 'MaintainTable.aspx' + window.location.search; $('#tableFrame').attr('src', srcTable); \n";
            string dataSrc = "var srcData = 'MaintainData.aspx' + window.location.search; $('#dataFrame').attr('src', srcData);  \n";
            string scriptSrc = " var srcScript = 'MaintainScript.aspx' + window.location.search; $('#scriptFrame').attr('src', srcScript);  \n";
            string fileSrc = " var srcFile = 'MaintainFile.aspx' + window.location.search; $('#fileFrame').attr('src', srcFile);  \n";
            string indexSrc = " var srcIndex = 'MaintainIndex.aspx' + window.location.search; $('#indexFrame').attr('src', srcIndex);  \n";
            string pSrc = " var srcP = 'MaintainP.aspx' + window.location.search; $('#pFrame').attr('src', srcP);  \n";

            StringBuilder sbTemplate = new StringBuilder();

            // Everything starts hidden, and the matching tier below removes display:none from just
            // the items it grants.
            liTable.Style.Add("display", "none");
            liData.Style.Add("display", "none");
            liTableToScript.Style.Add("display", "none");
            liScriptToZip.Style.Add("display", "none");
            liScriptToIndex.Style.Add("display", "none");
            liP.Style.Add("display", "none");
            dvMain.Style.Add("display", "none");
            
            // Tiers are tried in order and the first match wins. Tier 1 grants the table; 2 adds
            // data and P; 3 adds table-to-script; 4 adds script-to-zip with the file frame.
            bool canShow = false;

            if (txtPwd.Text.Trim().Equals(EncryptUtil.AesDecrypt(ConfigUtil.Key("MaintainPwd"))))
            {
                liTable.Style.Remove("display");
                sbTemplate.Append(tableSrc);

                canShow = true;
            }
            else if (txtPwd.Text.Trim().Equals(EncryptUtil.AesDecrypt("ENCRYPTED_MAINTAIN_PASSWORD_2")))
            {
                liTable.Style.Remove("display");
                liData.Style.Remove("display");
                liP.Style.Remove("display");

                sbTemplate.Append(tableSrc);
                sbTemplate.Append(dataSrc);
                sbTemplate.Append(pSrc);

                canShow = true;
            }
            else if (txtPwd.Text.Trim().Equals(EncryptUtil.AesDecrypt("ENCRYPTED_MAINTAIN_PASSWORD_3")))
            {
                liTable.Style.Remove("display");
                liData.Style.Remove("display");
                liP.Style.Remove("display");
                liTableToScript.Style.Remove("display");

                sbTemplate.Append(tableSrc);
                sbTemplate.Append(dataSrc);
                sbTemplate.Append(pSrc);
                sbTemplate.Append(scriptSrc);

                canShow = true;
            }
            else if (txtPwd.Text.Trim().Equals(EncryptUtil.AesDecrypt(ConfigUtil.Key("MaintainPwd4"))))
            {
                liTable.Style.Remove("display");
                liData.Style.Remove("display");
                liP.Style.Remove("display");
                liTableToScript.Style.Remove("display");
                liScriptToZip.Style.Remove("display");

                sbTemplate.Append(tableSrc);
                sbTemplate.Append(dataSrc);
                sbTemplate.Append(pSrc);
                sbTemplate.Append(scriptSrc);
                sbTemplate.Append(fileSrc);

                string datasource = ConfigurationManager.AppSettings["ConnectionType"];

                // The index tab is offered only for the ADS and ADSOLEDB connection types.
                if (datasource.Equals("ADS") || datasource.Equals("ADSOLEDB"))
                {
                    liScriptToIndex.Style.Remove("display");
                    sbTemplate.Append(indexSrc);
                }

                canShow = true;
            }

            if (canShow)
            {
                // An empty display value lets dvMain fall back to its default display instead of
                // none.
                dvMain.Style.Add("display", "");
            }

            // The comparisons above have already read the posted text. In Password mode the box
            // renders without its value, so it comes back empty.
            txtPwd.TextMode = TextBoxMode.Password;

            // The tblLink click runs before the frame assignments in the same script block.
            this.Page.RegisterStartupScript("TabScript",
                                        "<script type='text/javascript'> $('#tblLink').click(); \n "
                                        + sbTemplate + " </script>");
        }
        
    }
}

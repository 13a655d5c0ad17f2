/*
 * Shows a step-by-step setup wizard whose steps come from an XML template named by the module and
 * name query keys. InitControls hides the master menu and shows content only when both keys are
 * set. BindMenu then looks for "<name>.xml" in the module's Template/Wizard folder, or the root
 * one for SYSTEM, deserializes it, and renders one list item per step. The first step is marked
 * selected, and a startup script loads its relative path into frameContent. Hidden fields carry
 * the current index and the step count for client-side navigation.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Xml;
using System.Xml.Serialization;
using Lorrerex.Misc.Utils;
using Lorrerex.Misc;
using Lorrerex.Shared;
using Lorrerex.Shared.Entities;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.Shared.Core.Entities;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Web.Misc.Utils;
using Lorrerex.Solution.Shared.Core.Handlers;

namespace Lorrerex.Solution.Web.Base
{
    /// <summary>
    /// Description: Base wizard window
    /// </summary>
    public class BaseWizardWindow : BasePage
    {
        #region "Controls"

        protected Label lblTitle;
        protected HtmlGenericControl dvContent;
        protected HiddenField hidCurIndex;

        protected HiddenField hidTotalCount;
        protected HiddenField hidCurFinished;

        protected HtmlGenericControl dvSetupMenu;
        protected HtmlGenericControl dvFrameContent;
        protected HtmlGenericControl dvFooter;
        protected HtmlAnchor btnNext;
        protected HtmlAnchor btnPrevious;
        #endregion

        #region "Properties"

        private string Module
        {
            get
            {
                return RequestKeys["module"].Trim();
            }
        }

        private string Name
        {
            get
            {
                return RequestKeys["name"].Trim();
            }
        }

        #endregion

        #region "Events"

        /// <summary>
        /// Description: Handle page load event
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The event args.</param>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                this.InitControls();

                this.BindMenu();
            }
        }
        #endregion

        #region "Methods"

        /// <summary>
        /// Description: Init controls
        /// </summary>
        private void InitControls()
        {
            //remove menu after login
            if (this.Master != null)
            {
                // The master page's smb menu is hidden whenever it exists.
                var smb = this.Master.FindControl("smb");
                if (smb != null)
                {
                    smb.Visible = false;
                }

                // user come from mail badge
                if (!string.IsNullOrEmpty(this.Module) && !string.IsNullOrEmpty(this.Name))
                {
                    // Content and footer show only when both keys are set; without a master page
                    // neither method runs and the markup defaults stay.
                    this.OpenAccess();
                }
                else
                {
                    this.CloseAccess();
                }
            }
        }

        /// <summary>
        /// Description: Open access
        /// </summary>
        private void OpenAccess()
        {
            //success
            this.dvContent.Visible = true;
            this.dvFooter.Visible = true;
        }

        /// <summary>
        /// Description: Close access
        /// </summary>
        private void CloseAccess()
        {
            this.dvContent.Visible = false;
            this.dvFooter.Visible = false;
        }

        /// <summary>
        /// Description: Bind view menu
        /// </summary>
        private void BindMenu()
        {
            // This repeats the check in InitControls; with either key missing, the page stays as
            // CloseAccess left it.
            if (!string.IsNullOrEmpty(this.Module) && !string.IsNullOrEmpty(this.Name))
            {
                //continue
            }
            else
            {
                return;
            }

            var folder = "~/" + this.Module + "/Template/Wizard/";

            // SYSTEM, compared case-insensitively, uses the application's root Template/Wizard
            // folder instead of a module folder.
            if (this.Module.ToUpper().Equals("SYSTEM"))
            {
                folder = "~/Template/Wizard/";
            }

            string path = Server.MapPath(folder);
            string[] fileArray = null;
            if (Directory.Exists(path))
            {
                fileArray = Directory.GetFiles(path);
            }

            // A missing folder hides the content and footer.
            if (fileArray == null)
            {
                //close access
                this.CloseAccess();
            }
            else
            {
                var isFound = false;
                List<WizardItem> wiList = null;

                string titleName = this.Module;
                foreach (string f in fileArray)
                {
                    var name = Path.GetFileName(f).ToUpper();

                    // File names are compared case-insensitively with the name plus ".XML"; for
                    // example, name "setup" matches "Setup.xml".
                    if (name.ToUpper().Trim().Equals(this.Name.ToUpper() + ".XML"))
                    {
                        isFound = true;
                    }
                    else
                    {
                        continue;
                    }

                    var serverMessage = "";
                    var wiTemplate = LoadWizardItem(f, ref serverMessage);
                    if (wiTemplate != null)
                    {
                        // Steps are taken only from a template with at least one item and no error
                        // message; the template's own Name, when set, replaces the module as the
                        // title.
                        if (wiTemplate.WizardItems != null && wiTemplate.WizardItems.Count > 0)
                        {
                            if (string.IsNullOrEmpty(serverMessage))
                            {
                                wiList = wiTemplate.WizardItems;
                            }
                        }

                        if (!string.IsNullOrEmpty(wiTemplate.Name))
                        {
                            titleName = wiTemplate.Name;
                        }
                    }
                }

                // The content is hidden when no file matched or when the matching file yielded no
                // steps.
                if (isFound == false || wiList == null)
                {
                    this.CloseAccess();
                }
                else
                {
                    var sb = new StringBuilder();

                    sb.Append("<ul class='anchor'> \n");

                    var relativePath = "";

                    // encrypt query string for left tabs
                    var rKeys = EncryptUtil.AesEncrypt("module=" + this.Module + "&name=" + this.Name + "&role=" + this.Credential.Role);
                    this.lblTitle.Text = titleName;

                    // The hidden fields start at step 1 out of wiList.Count steps.
                    this.hidCurIndex.Value = "1";
                    this.hidTotalCount.Value = wiList.Count.ToString();

                    int counter = 1;
                    foreach (WizardItem wi in wiList)
                    {
                        var isDisabled = "disabled";
                        // Only the first step is "selected" and supplies the initial frame path;
                        // the rest start "disabled". Each anchor links to #step-n and carries its
                        // step path in a path attribute.
                        if (counter == 1)
                        {
                            isDisabled = "selected";
                            relativePath = wi.RelativePath;
                        }

                        sb.Append(" <li>  \n");
                        sb.Append("     <a id = 'aStep" + counter + "' href='#step-" + counter + "' class='" + isDisabled + "' path='" + wi.RelativePath + "'> \n");
                        sb.Append("         <label class='stepNumber'>" + counter + "</label> \n");
                        sb.Append("         <span class='stepDesc'>'Step " + counter + "' <br /> <small> " + wi.Description + "</small></span> \n");
                        sb.Append("     </a> \n");
                        sb.Append(" </li> \n");
                        counter++;
                    }

                    sb.Append("</ul> \n");

                    this.dvSetupMenu.InnerHtml = sb.ToString();


                    // This is registered under the key "LoadFirstPage", so it appears once per
                    // page. On document ready it points frameContent at the first step's path and
                    // ignores any error.
                    this.Page.RegisterClientScriptBlock("LoadFirstPage", "<script type='text/javascript'> \n $(document).ready(function () { try { $('#frameContent').attr('src', '" + relativePath + "'); } catch(e) { } }); </script>");
                }

            }

        }

        /// <summary>
        /// Description: Loads the wizard template item.
        /// </summary>       
        private WizardTemplateItem LoadWizardItem(string fullPath, ref string errorMsg)
        {
            WizardTemplateItem template;

            try
            {
                // Any failure while opening or deserializing returns null, with the exception text
                // in errorMsg; on success errorMsg keeps the value passed in.
                XmlSerializer serializer = new XmlSerializer(typeof(WizardTemplateItem));
                using (XmlReader reader = XmlReader.Create(fullPath))
                {
                    template = (WizardTemplateItem)serializer.Deserialize(reader);
                }
            }
            catch (Exception ex)
            {
                errorMsg = ex.ToString();
                return null;
            }

            return template;
        }

        #endregion
    }
}

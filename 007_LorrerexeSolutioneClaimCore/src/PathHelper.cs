/*
 * Builds the URLs and physical paths of the claim module from the current request and session, so
 * every property and method needs HttpContext.Current, and the menu properties also need a
 * LoginToken in Session["LoginToken"]. URLs chain: ApplicationPath feeds eClaimPath, each folder
 * property extends that, and the Assemble methods append a file name and turn the result into a
 * disk path with Request.MapPath. eClaimMenuAbsolutePath chooses menu files by running several
 * checks in order, where a later match overwrites an earlier one.
 */
using System;
using System.Web;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.eClaim.Core
{
    public class PathHelper
    {
        #region Public Variable
        public const string eClaimModuleName = "eClaim.New";
        public const string WelcomePage = "Welcome.aspx";
        #endregion

        #region Public Properties
        public static string ClientName
        {
            get
            {
                // The cast uses as, so a missing token or an object of another type yields null,
                // and reading Company then throws NullReferenceException.
                return (HttpContext.Current.Session["LoginToken"] as LoginToken).Company;
            }
        }

        public static string ApplicationPath
        {
            get
            {
                // Ends with a single slash; an app at site root gives "/".
                return HttpContext.Current.Request.ApplicationPath.TrimEnd('/') + "/";
            }
        }

        /// <summary>
        /// Example: an application at /hr gives /hr/eClaim.New/, and one at site root gives
        /// /eClaim.New/.
        /// </summary>
        public static string eClaimPath
        {
            get
            {
                return ApplicationPath + eClaimModuleName + "/";
            }
        }

        public static string eClaimImagePath
        {
            get
            {
                return eClaimPath + "Image/";
            }
        }
        public static string eClaimTemplatePath
        {
            get
            {
                return eClaimPath + "XML/";
            }
        }

        public static string eClaimReportTemplatePath
        {
            get
            {
                return eClaimPath + "Report/Template/";
            }
        }
        public static string eClaimAttachedFilePath
        {
            get
            {
                return eClaimPath + "xml_attachments/";
            }
        }
        public static string eClaimZipAttachedFilePath
        {
            get
            {
                // Not under eClaimPath: it points at a page in the application root and ends with
                // ? so query parameters can follow directly.
                return ApplicationPath + "Download2.aspx?";
            }
        }

        public static string eClaimTravelMenuPath
        {
            get
            {
                return eClaimPath + "Menu/";
            }
        }

        public static string eClaimPrintingTemplatePath
        {
            get
            {
                return eClaimTemplatePath + "Printing/";
            }
        }
        public static string eClaimMenuPath
        {
            get
            {
                // Example: Company C1 gives /hr/eClaim.New/Menu/C1_Menu.XML; the other menu
                // properties differ only in the suffix after the client name.
                return eClaimPath + "Menu/" + ClientName + "_Menu.XML";
            }
        }

        public static string eClaimSupMenuPath
        {
            get
            {
                return eClaimPath + "Menu/" + ClientName + "_SupMenu.XML";
            }
        }

        public static string eClaimSuperMenuPath
        {
            get
            {
                return eClaimPath + "Menu/" + ClientName + "_SuperMenu.XML";
            }
        }

        public static string eClaimCrossSupMenuPath
        {
            get
            {
                return eClaimPath + "Menu/" + ClientName + "_CrossSupMenu.XML";
            }
        }

        public static string eClaimAdminMenuPath
        {
            get
            {
                return eClaimPath + "Menu/" + ClientName + "_AdminMenu.XML";
            }
        }
        public static string eClaimServerMapPath
        {
            // MapPath with an empty path resolves against the directory of the current request, so
            // the result depends on which page is running.
            get { return HttpContext.Current.Server.MapPath(""); }
        }

        /// <summary>
        /// Returns one physical menu file path, or two joined by $ when the user is also an admin
        /// user.
        /// </summary>
        public static string eClaimMenuAbsolutePath
        {
            get
            {
                LoginToken loginToken = HttpContext.Current.Session["LoginToken"] as LoginToken;
                string result = string.Empty;
                // ToUpper makes admin and Admin match too; this user gets only the admin menu and
                // skips every check in the else branch.
                if (loginToken.EmpNo.ToUpper() == "ADMIN")
                {
                    result = HttpContext.Current.Server.MapPath(eClaimAdminMenuPath);
                }
                else
                {
                    bool isAdmin = EClaimSession.IsAdminUser;
                    if (EClaimSession.IsApprover)
                        result = HttpContext.Current.Server.MapPath(eClaimSupMenuPath);
                    else
                        result = HttpContext.Current.Server.MapPath(eClaimMenuPath);
                    // Overrides the approver or plain choice when the token's
                    // IsProfileAdminOfeClaim is the string 1.
                    if (HttpContext.Current.Session["LoginToken"] != null && HttpContext.Current.Session["LoginToken"].ToString() != "" && ((LoginToken)HttpContext.Current.Session["LoginToken"]).IsProfileAdminOfeClaim == "1")
                        result = HttpContext.Current.Server.MapPath(eClaimSuperMenuPath);
                    // CrossDatabase equal to Yes, compared ignoring case under the current
                    // culture, overrides every earlier choice, including the profile-admin one.
                    if (!string.IsNullOrEmpty(loginToken.CrossDatabase) && loginToken.CrossDatabase.Equals("Yes", StringComparison.CurrentCultureIgnoreCase))
                        result = HttpContext.Current.Server.MapPath(eClaimCrossSupMenuPath);
                    // Example: an approver who is also an admin user gets
                    // sup-menu-path$admin-menu-path, so a reader has to split on $ to use both.
                    if (isAdmin)
                        result += "$" + HttpContext.Current.Server.MapPath(eClaimAdminMenuPath);
                }
                return result;
            }
        }
        #endregion
          
        #region Public Method
        /// <summary>
        /// Takes a name without extension: T1 maps /hr/eClaim.New/XML/T1.xml, while passing T1.xml
        /// would give T1.xml.xml.
        /// </summary>
        public static string AssembleTemplatePath(string template)
        {
            return HttpContext.Current.Request.MapPath(eClaimTemplatePath + template + ".xml");
        }

        public static string AssembleTravelMenuPath(string Menu)
        {
            return HttpContext.Current.Request.MapPath(eClaimTravelMenuPath + Menu + ".xml");
        }

        public static string AssembleReportTemplatePath(string template)
        {
            return HttpContext.Current.Request.MapPath(eClaimReportTemplatePath + template + ".xml");
        }

        /// <summary>
        /// Unlike the other Assemble methods, this appends the file name as given without adding
        /// .xml.
        /// </summary>
        public static string AssembleAttachedFilePath(string sFileName)
        {
            return HttpContext.Current.Request.MapPath(
                eClaimAttachedFilePath + sFileName);
        }
        
        #endregion

    }
}

/*
 * Static helpers shared by the pages. They add script includes to the page head without
 * duplicates, read checked rows out of GridView and DataGrid controls, turn off browser caching,
 * fill dropdowns from enums, clear session keys, mark grid headers for client-side sorting, emit
 * alert scripts for partial postbacks, and supply a client-side time check. Most methods use
 * HttpContext.Current, so they must run inside a request. The grid helpers expect a checkbox in
 * the first cell of each row and walk rows in display order.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Xml;
using Infragistics.WebUI.WebDataInput;

// ReSharper disable CheckNamespace
namespace Lorrerex.eSolution.eClaim
// ReSharper restore CheckNamespace
{
    public static class WebHelper
    {
        /// <summary>
        /// Adds a script tag for a file that is either named under ~/js/ or given as a path
        /// relative to the executing page's folder; a non-empty sScriptPath takes precedence.
        /// Duplicates are avoided within a request through a HttpContext.Items flag and by scanning
        /// the head with IsRegisteredScript.
        /// </summary>
        public static void BindJs(Page page, String sScriptName = "", String sScriptPath = "")
        {
            if (page == null)
            {
                throw new ArgumentNullException("page");
            }

            // Appending /../ to the execution path climbs from the page file to its folder, e.g.
            // /app/claims/Edit.aspx/../x.js resolves to /app/claims/x.js.
            string sScript = !String.IsNullOrEmpty(sScriptPath) ? page.ResolveClientUrl(HttpContext.Current.Request.CurrentExecutionFilePath + "/../" + sScriptPath) : page.ResolveClientUrl("~/js/" + sScriptName);

            string sScriptNoExt = Path.GetFileNameWithoutExtension(sScript);
            string sScriptUrl = sScript;
            sScript = string.Format("<script type=\"text/javascript\" src=\"{0}\" ></script>", sScript);

            // before binding, check the loaded scripts
            if (page.Header != null)
            {
                // The flag key uses only the file name without extension, so two scripts with the
                // same name in different folders count as one and the second is skipped.
                string sCurrrentRegisteredScript = sScriptNoExt + "Registered";
                if (!(HttpContext.Current.Items[sCurrrentRegisteredScript] != null && Convert.ToBoolean(HttpContext.Current.Items[sCurrrentRegisteredScript])))
                {
                    if (!IsRegisteredScript(page, sScriptNoExt))
                    {
                        Literal ltrScript = new Literal { Text = sScript };
                        // Inserting at Count places the script after everything already in the
                        // head.
                        page.Header.Controls.AddAt(page.Header.Controls.Count, ltrScript);
                    }
                }
                // The flag is set even when the tag was already present, so later calls in the
                // same request skip the header scan.
                HttpContext.Current.Items[sCurrrentRegisteredScript] = true;
            }
            else
            {
                // Without a server-side head, the include is registered through ClientScript and
                // keyed by URL, so repeated calls register it only once.
                page.ClientScript.RegisterClientScriptInclude(sScriptUrl, sScriptUrl);
            }
        }

        /// <summary>
        /// Scans the head's LiteralControl children for one whose markup is a single XML element
        /// with a src attribute whose file name matches sScriptName, ignoring extension and case.
        /// Markup that is not well-formed XML, such as several sibling tags in one literal, is
        /// skipped rather than raising an error. When page is non-null, page.Header must also be
        /// non-null.
        /// </summary>
        public static Boolean IsRegisteredScript(Page page, String sScriptName)
        {
            if (page != null)
            {
                foreach (Control item in page.Header.Controls)
                {
                    if (item is LiteralControl)
                    {
                        LiteralControl ltrScript = item as LiteralControl;
                        XmlDocument xmlDoc = new XmlDocument();
                        // A null resolver stops the parser from fetching any external DTD or
                        // entity that the literal's markup refers to.
                        xmlDoc.XmlResolver = null;
                        try
                        {
                            xmlDoc.LoadXml(ltrScript.Text);
                        }
                        catch (XmlException)
                        {
                            continue;
                        }

                        XmlElement docElement = xmlDoc.DocumentElement;
                        if (docElement != null)
                        {
                            string sSrc = docElement.GetAttribute("src");
                            if (!String.IsNullOrEmpty(sSrc))
                            {
                                string sFileName = Path.GetFileNameWithoutExtension(sSrc);
                                if (sFileName != null && sFileName.Equals(sScriptName, StringComparison.CurrentCultureIgnoreCase))
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }
            }
            return false;
        }

        #region GridViewData
        /// <summary>
        /// Collects the trimmed DataKeys value at position index for every checked row. Rows are
        /// matched to DataKeys by RowIndex, so the grid must have been bound with at least index+1
        /// DataKeyNames.
        /// </summary>
        public static List<string> GetGridViewDataKeysValue(GridView gv, string sCheckboxId, int index)
        {
            List<string> gvRow = new List<string>();
            foreach (GridViewRow row in gv.Rows)
            {
                if (((CheckBox)row.Cells[0].FindControl(sCheckboxId)).Checked)
                {
                    gvRow.Add(gv.DataKeys[row.RowIndex].Values[index].ToString().Trim());
                }
            }

            return gvRow;
        }

        /// <summary>
        /// Returns the RowIndex of each checked row in ascending order, or an empty list when
        /// nothing is checked.
        /// </summary>
        public static List<int> GetSelectedIndex(GridView gv, string sCheckboxId)
        {
            List<int> gvRow = new List<int>();
            foreach (GridViewRow row in gv.Rows)
            {
                if (((CheckBox)row.Cells[0].FindControl(sCheckboxId)).Checked)
                {
                    gvRow.Add(row.RowIndex);
                }
            }

            return gvRow;
        }

        /// <summary>
        /// Returns the raw cell text of checked rows. A cell whose content is rendered by child
        /// controls has no Text of its own, which is what the label-id overload below handles.
        /// </summary>
        public static List<string> GetSelectedValue(GridView gv, string sCheckboxId, int columnIndex)
        {
            List<string> gvRow = new List<string>();
            foreach (GridViewRow row in gv.Rows)
            {
                if (((CheckBox)row.Cells[0].FindControl(sCheckboxId)).Checked)
                {
                    gvRow.Add(row.Cells[columnIndex].Text);
                }
            }

            return gvRow;
        }

        /// <summary>
        /// Returns the Text of the named Label inside the given cell for each checked row.
        /// </summary>
        public static List<string> GetSelectedValue(GridView gv, string sCheckboxId, string sLabelId, int columnIndex)
        {
            List<string> gvRow = new List<string>();
            foreach (GridViewRow row in gv.Rows)
            {
                if (((CheckBox)row.Cells[0].FindControl(sCheckboxId)).Checked)
                {
                    gvRow.Add(((Label)row.Cells[columnIndex].FindControl(sLabelId)).Text);
                }
            }

            return gvRow;
        }

        /// <summary>
        /// Matches grid items to table rows by position, so dt must be the same table, in the same
        /// order, that was bound to dg. Returns the trimmed REC_ID of each checked item.
        /// </summary>
        public static List<string> GetSelectedValueDg(DataGrid dg, DataTable dt, string sCheckboxId)
        {
            List<string> dgRow = new List<string>();
            int iCounter = 0;
            foreach (DataGridItem row in dg.Items)
            {
                if (((CheckBox)row.Cells[0].FindControl(sCheckboxId)).Checked)
                {
                    dgRow.Add(dt.Rows[iCounter]["REC_ID"].ToString().Trim());
                }
                iCounter++;
            }
            return dgRow;
        }

        /// <summary>
        /// Returns the index of the first row whose cbRow checkbox is checked. When none is checked
        /// it returns the row count, e.g. 5 for a five-row grid, which is one past the last index,
        /// so callers must compare the result with Rows.Count.
        /// </summary>
        public static Int32 GetSelectedRow(GridView gv)
        {
            Int32 selectedRowIndex = 0;
            foreach (GridViewRow row in gv.Rows)
            {
                if (((CheckBox)row.Cells[0].FindControl("cbRow")).Checked)
                {
                    return selectedRowIndex;
                }
                selectedRowIndex++;
            }
            return selectedRowIndex;
        }
        #endregion

        #region No Cache Web Page

        /// <summary>
        /// Sets several overlapping headers so browsers and proxies refetch the page: an expiry in
        /// the past, no-store, no-cache, revalidation for all caches and the post-check/pre-check
        /// extensions. Outside a request it does nothing.
        /// </summary>
        public static void DisableBrowserCache()
        {
            if (HttpContext.Current != null)
            {
                HttpContext.Current.Response.Cache.SetExpires(new DateTime(1995, 5, 6, 12, 0, 0, DateTimeKind.Utc));
                HttpContext.Current.Response.Cache.SetNoStore();
                HttpContext.Current.Response.Cache.SetCacheability(HttpCacheability.NoCache);
                HttpContext.Current.Response.Cache.SetRevalidation(HttpCacheRevalidation.AllCaches);
                HttpContext.Current.Response.Cache.AppendCacheExtension("post-check=0,pre-check=0");
            }
        }

        /// <summary>
        /// Registers a script that pushes the browser forward in history, so going Back onto this
        /// page moves on to the following page again.
        /// </summary>
        public static void SetPageNoCache(System.Web.UI.Page page)
        {
            if (!page.ClientScript.IsClientScriptBlockRegistered("PageNoCache"))
            {
                page.ClientScript.RegisterClientScriptBlock(page.GetType(), "PageNoCache", "<script> window.history.forward(1); </script>");
            }
        }

        /// <summary>
        /// Pages call this on every request, which applies both measures to each response.
        /// </summary>
        public static void SetNoCache(System.Web.UI.Page page)
        {
            SetPageNoCache(page);
            DisableBrowserCache();
        }
        #endregion

        #region enum
        /// <summary>
        /// Fills a DropDownList with the names of an enumerated type.  The items will have
        /// the same name as the enum, but with a separate for each capatilzed word, the list
        /// items will be sorted according to the order of underlying enumerated type, and the
        /// value will be the integer representation of the enumerated type casted as a string.
        /// </summary>
        /// <param name="list">The drop down list to fill</param>
        /// <param name="enumType">The enumerated type to fill it with</param>
        /// <remarks>
        /// days = Sunday, Monday, Tuesday
        /// Enum Days {Sunday, Monday, Tuesday}
        /// The item in the drop down will appear as "Sunday", "Monday", "Tuesday",
        /// and the underlying value will be "0", "1", and "2".  If the ordering of
        /// the enum was "Monday = 0, Tuesday = 3, Sunday = 2", the list would appear as
        /// "Monday", "Sunday", "Tuesday" and have values of "0", "2", and "3".
        /// </remarks>
        public static void FillDropDownWithEnum(DropDownList list, Type enumType)
        {
            // Clears any existing items before filling.
            FillDropDownWithEnum(list, enumType, true);
        }

        /// <summary>
        /// Adds one item per enum name in the order Enum.GetNames returns them (ascending
        /// underlying value), with the spaced name as text and the integer as value. The (int)
        /// unboxing requires an int underlying type. With bClearListItems false, the new items are
        /// appended after the existing ones.
        /// </summary>
        public static void FillDropDownWithEnum(DropDownList ddl, Type enumType, bool bClearListItems)
        {
            if (ddl == null)
            {
                throw new ArgumentNullException("ddl");
            }
            if (enumType == null)
            {
                throw new ArgumentNullException("enumType");
            }
            if (!enumType.IsEnum)
            {
                throw new ArgumentException("enumType must be enum type");
            }

            if (bClearListItems)
            {
                ddl.Items.Clear();
            }

            foreach (string name in Enum.GetNames(enumType))
            {
                int value = (int)Enum.Parse(enumType, name, true);
                System.Web.UI.WebControls.ListItem li = new System.Web.UI.WebControls.ListItem(ConvertEnum(name), value.ToString());
                ddl.Items.Add(li);

            }
        }

        /// <summary>
        /// Adds a space before every character that changes when lowercased. For example,
        /// "SickLeave" becomes " Sick Leave", with a leading space, and each capital in a run gets
        /// its own space, so "HRDept" becomes " H R Dept".
        /// </summary>
        public static string ConvertEnum(string str)
        {
            string strTemp = string.Empty;
            foreach (char chr in str.ToCharArray())
            {
                if (chr.ToString() != chr.ToString().ToLower())
                {
                    strTemp = strTemp + " " + chr;
                }
                else
                {
                    strTemp = strTemp + chr;
                }
            }
            return strTemp;
        }
        #endregion

        /// <summary>
        /// Removes each named key that is non-empty and currently stored. Null, empty or absent
        /// names are ignored, and a call with no names does nothing.
        /// </summary>
        public static void ClearSession(params string[] sSessionName)
        {
            if (sSessionName.Length > 0)
            {
                foreach (string str in sSessionName)
                {
                    if (!String.IsNullOrEmpty(str) && HttpContext.Current.Session[str] != null)
                    {
                        HttpContext.Current.Session.Remove(str);
                    }
                }
            }
        }

        /// <summary>
        /// Unable to sort for "thead" issue, need to register header into "thead"
        /// GV use AccessibleHeader = true; GridViewRow use TableSection = TableRowSection.TableHeader;
        /// </summary>
        /// <param name="sType"></param>
        /// <param name="parameters"></param>
        public static void SetSortableHeader(string sType, object parameters)
        {
            // Only "GV" is handled; any other type string does nothing. For "GV", parameters must
            // be a GridView that is already bound, so that HeaderRow exists.
            if (sType.Equals("GV"))
            {
                (parameters as GridView).UseAccessibleHeader = true;
                (parameters as GridView).HeaderRow.TableSection = TableRowSection.TableHeader;
            }
        }
        #region Scriptmanager Message box and unblock if block message not activate
        /// <summary>
        /// Message Box use in updatepanel or ajax solution
        /// </summary>
        /// <param name="currentPage">current page</param>
        /// <param name="sMsg">message to prompt</param>
        /// <param name="bUnBlockUi">unblockUi if ui is block</param>
        /// <param name="sRedirectPage">redirect page</param>
        public static void ScriptMgrMsgPrompt(Page currentPage, String sMsg, Boolean bUnBlockUi, String sRedirectPage)
        {
            // Builds a startup script that shows the message, optionally calls the client's
            // $.unblockUI and then optionally navigates to sRedirectPage. Both strings go through
            // JavaScriptStringEncode, so quotes cannot end the single-quoted literals. Using
            // ScriptManager lets the script run after partial postbacks, and the fixed key MsgBox
            // means only the first such message in a response is kept.
            StringBuilder sbJava = new StringBuilder();
            sbJava.Append("<script language='javascript'>");
            sbJava.Append("window.alert('" + HttpUtility.JavaScriptStringEncode(sMsg) + "');");

            if (bUnBlockUi)
            {
                sbJava.Append("$.unblockUI();");
            }

            if (!String.IsNullOrEmpty(sRedirectPage))
            {
                sbJava.Append("window.location = '" + HttpUtility.JavaScriptStringEncode(sRedirectPage) + "';");
            }
            sbJava.Append("</script>");
            ScriptManager.RegisterStartupScript(currentPage, typeof(Page), "MsgBox", sbJava.ToString(), false);
        }
        #endregion

        #region Infragistics time control

        /// <summary>
        /// Returns a client handler for a time box. It accepts one or two hour digits, a colon and
        /// optionally two minute digits, and rejects hours above 23 or minutes above 59. On any
        /// error it resets the box to its mask and cancels the event. Otherwise it raises a
        /// document-level 'textchanged' event so other scripts can react.
        /// </summary>
        public static string TimeControlScript()
        {
            return @"
                function textBoxChanged(oEdit, oldValue, oEvent)
                {
                    var TimeControl = igedit_getById(oEdit.ID);
                    var timeStr = oEdit.getValue();
                    var timRegX = /^(\d{1,2}):(\d{2})?$/;

                    var timArr = timeStr.match(timRegX);
                    if (timArr == null) 
                    {
                        alert('Invalid Time Format.');
                        TimeControl.setValue('##:##');
                        oEvent.cancel = true;
                        return false;
                    }
                    hour = timArr[1];
                    minute = timArr[2];

                    if (hour < 0  || hour > 23) 
                    {
                        alert('Time Format In 24 Hours Format.');
                        TimeControl.setValue('##:##');
                        oEvent.cancel = true;
                        return false;
                    }

                    if (minute<0 || minute > 59) 
                    {
                        alert ('Minute must be between 0 and 59.');
                        TimeControl.setValue('##:##');
                        oEvent.cancel = true;
                        return false;
                    }

                    //infragistic could block the event propagation
                    $(document).trigger('textchanged',oEdit);
                    
                    return true;
                 }";
        }
        #endregion
    }
}

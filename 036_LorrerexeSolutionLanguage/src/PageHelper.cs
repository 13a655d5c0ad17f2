/*
 * Applies localized text to the controls of an ASP.NET page. SetPageControlsText first flattens
 * the whole control tree into a list with GetPageControls. For each entry of the given table it
 * then splits the key on '#', finds the control by ID with FindControl, and routes the value by
 * the control's runtime type name: grids get header captions, panels get GroupingText, and
 * anything else gets its Text property. PeelPageName turns a page's type name into the plain page
 * name used as a lookup key.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.IO;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Reflection;

namespace Lorrerex.eSolution.Language
{
    class PageHelper
    {
        /// <summary>
        /// Example: "ASP.default_aspx" becomes "default". Every occurrence of both substrings is
        /// removed, not only the prefix and suffix.
        /// </summary>
        public static string PeelPageName(string pageName)
        {
            return pageName.Replace("ASP.","").Replace("_aspx","");
        }
        [Obsolete]
        static void SetText<T>(T obj, string text) where T : ITextControl
        {
            obj.Text = text;
        }

        /// <summary>
        /// Sets the first public property named Text through reflection, so any control with a
        /// string Text works without a shared interface. Controls without one are left unchanged.
        /// </summary>
        static void SetText(ref Control ctrl, string value)
        {
            Type t = ctrl.GetType();
            PropertyInfo[]  propertyInfos = t.GetProperties();
            foreach (PropertyInfo info in propertyInfos)
            {
                if (info.Name == "Text")
                {
                    info.SetValue(ctrl, value, null);
                    break;
                }
            }
        }

        static void SetPanelText(ref Control ctrl, string value)
        {
            Panel pnl = (Panel)ctrl; 
            pnl.GroupingText = value;
        }

        /// <summary>
        ///  바인드된 UltraWebGrid나 GridView의 헤더  당시 java script로 부터 스트링이 없어서 하드코딩함.
        ///  
        /// </summary>
        static void SetText(ref Control ctrl, string[] items, string value)
        {
            Type t = ctrl.GetType();
        
            try
            {
                // The key split on '#' is "id#column" for band 0 or "id#1#column" for band 1. A
                // key with no '#' makes items[1] throw, and that failure is rethrown.
                int index = items.Length == 2 ? 0 : Convert.ToInt32(items[1]);
                string key = items.Length == 2 ? items[1] : items[2];

                if (t.ToString() == "Lorrerex.eSolution.Controls.UltraWebGrid")
                    foreach (Infragistics.WebUI.UltraWebGrid.UltraGridColumn c in ((Infragistics.WebUI.UltraWebGrid.UltraWebGrid)ctrl).Bands[index].Columns)
                    {
                        // A column matches when its key or its current caption equals the key,
                        // ignoring case.
                        if ((c.Key != null && c.Key.ToUpper() == key.ToUpper()) || (c.Header.Caption != null && c.Header.Caption.ToUpper() == key.ToUpper()))
                            c.Header.Caption = value;
                    }
                else if (t.ToString() == "System.Web.UI.WebControls.GridView")
                {
                    GridView gv = ctrl as GridView;

                    // Walks the cells of the first row of the grid's child table, which is treated
                    // as the header row. Every cell must be a DataControlFieldHeaderCell or the
                    // cast throws, and only cells whose text equals the key, ignoring case,
                    // change.
                    for (int i = 0; i < gv.Controls[0].Controls[0].Controls.Count; i++)
                    {
                        DataControlFieldHeaderCell c = (DataControlFieldHeaderCell)gv.Controls[0].Controls[0].Controls[i];

                        if (c.Text != null && c.Text.ToUpper() == key.ToUpper())
                            c.Text = value;
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        public static void SetPageControlsText(Page page, Hashtable pageControls)
        {
            List<Control> controls = new List<Control>();
            // The tree is flattened once, so each lookup below is a linear scan over this list
            // rather than a new walk of the tree.
            GetPageControls(page, ref controls);

            foreach (DictionaryEntry entry in pageControls)
            {
                try
                {
                    string[] items = entry.Key.ToString().Split('#');
                    // items[0] is the control ID. Any further items are read only by the grid
                    // overload.
                    Control ctrl = FindControl(controls, items[0]);

                    if (ctrl != null)
                    {
                        // Dispatch is on the exact runtime type name, so a subclass of GridView or
                        // Panel falls to the default Text setter.
                        switch (ctrl.GetType().ToString())
                        {
                            case "Lorrerex.eSolution.Controls.UltraWebGrid":
                            case "System.Web.UI.WebControls.GridView":
                                SetText(ref ctrl, items, entry.Value.ToString());
                                break;
                            case "System.Web.UI.WebControls.Panel":
                                SetPanelText(ref ctrl, entry.Value.ToString());
                                break;
                            default:
                                SetText(ref ctrl, entry.Value.ToString());
                                break;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any failure stops the loop and surfaces as InvalidControlException naming
                    // the key. Entries handled earlier keep their new text.
                    throw new InvalidControlException("Unsupported control [" + entry.Key.ToString() + "] " + ex.Message);
                }
            }
        }

        /// <summary>
        /// Returns the first control with a matching ID in depth-first order. A later control with
        /// the same ID, such as one in another naming container, is never reached.
        /// </summary>
        public static Control FindControl(List<Control> controls, string id)
        {
            foreach (Control ctrl in controls)
            {
                if (ctrl.ID == id) return ctrl;
            }

            return null;
        }

        /// <summary>
        /// Depth-first, with each parent added before its children. The starting control itself is
        /// not added, and recursion happens only for controls that have children.
        /// </summary>
        public static void GetPageControls(Control control, ref List<Control> controls)
        {
            foreach (Control ctrl in control.Controls)
            {
                if (ctrl.HasControls())
                {
                    controls.Add(ctrl);
                    GetPageControls(ctrl, ref controls);
                }
                else
                {
                    controls.Add(ctrl);
                }
            }
        }

        [Obsolete]
        static void log(string message)
        {
            StreamWriter sw = new StreamWriter("c:\\temp.txt", true);
            sw.WriteLine(message);
            sw.Flush();
            sw.Close();
        }
    }
}

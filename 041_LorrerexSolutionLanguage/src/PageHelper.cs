/*
 * Applies localized text to a page's controls. GetPageControls flattens the control tree, and
 * FindControl looks up each resource element's ID in that list. SetPageControlsText then
 * dispatches on the control's exact runtime type name: grid header cells, a panel's GroupingText,
 * or any Text property set through reflection. PeelPageName turns a compiled page type name into
 * the page key used for resource lookup.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.IO;
using System.Reflection;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Lorrerex.Solution.Language
{
    class PageHelper
    {
        public static string PeelPageName(string pageName)
        {
            // Example: "ASP.hr_p1_aspx" becomes "hr_p1"; every occurrence of each marker is
            // removed, not just the prefix and suffix.
            return pageName.Replace("ASP.", "").Replace("_aspx", "");
        }
        [Obsolete]
        private static void SetText<T>(T obj, string text) where T : ITextControl
        { obj.Text = text; }

        private static void SetText(ref Control ctrl, string value)
        {
            // Sets the first public property named Text by reflection. A control without one is
            // left unchanged, and a non-string Text property makes SetValue throw.
            Type t = ctrl.GetType();
            PropertyInfo[] ps = t.GetProperties();
            foreach (PropertyInfo pinfo in ps)
            {
                if (pinfo.Name == "Text")
                {
                    pinfo.SetValue(ctrl, value, null);
                    break;
                }
            }
        }

        private static void SetPanelText(ref Control ctrl, string value)
        {
            // The cast throws for anything but a Panel or a subclass of it; GroupingText is the
            // caption a Panel renders around its content.
            Panel panel = (Panel)ctrl;
            panel.GroupingText = value;
        }

        private static void SetText(ref Control ctrl, string[] items, string value)
        {
            Type t = ctrl.GetType();
            try
            {
                // With two items the key is items[1]; with three, items[1] must parse as an
                // integer and items[2] is the key. Only an exact GridView type is handled below;
                // other types pass through unchanged.
                int columnIndex = items.Length == 2 ? 0 : Convert.ToInt32(items[1]);
                string key = items.Length == 2 ? items[1] : items[2];
                switch (t.ToString())
                {case "System.Web.UI.WebControls.GridView":
                        GridView uwg = ctrl as GridView;
                        // Controls[0].Controls[0] is the grid's first rendered row, expected to be
                        // the header row. Each cell whose text equals the key, ignoring case, gets
                        // the new value; a cell of any other type fails the cast.
                        for (int i = 0; i < uwg.Controls[0].Controls[0].Controls.Count; i++)
                        {                   
                            DataControlFieldHeaderCell o = (DataControlFieldHeaderCell)uwg.Controls[0].Controls[0].Controls[i];
                            if (o.Text != null && o.Text.ToUpper() == key.ToUpper()) o.Text = value;
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                // Any failure is rethrown as a plain Exception with the same message.
                throw new Exception(ex.Message);
            }
        }

        #region loaector

        /// <summary>
        /// Set Language To Control
        /// </summary>
        public static void SetPageControlsText(Page page, List<ResourceElement> pageControls)
        {
            // A null list leaves the page untouched.
            if (pageControls == null)
                return;
            List<Control> controls = new List<Control>();
            // The tree is flattened once, so each element's lookup is a linear scan of this list.
            GetPageControls(page, ref controls);
            foreach (ResourceElement controlkeyval in pageControls)
            {
                try
                {
                    Control ctrl = FindControl(controls, controlkeyval.ID);
                    if (ctrl != null)
                    {

                        // Matching is on exact type names, so a subclass of GridView or Panel
                        // takes the default Text path.
                        switch (ctrl.GetType().ToString())
                        {
                            case "Lorrerex.eSolution.Controls.UltraWebGrid":
                            case "System.Web.UI.WebControls.GridView":
                                // Two items: column 0, with the value as the header key at [1].
                                SetText(ref ctrl, new string[] { controlkeyval.ID, controlkeyval.Value }, controlkeyval.Value.ToString());
                                break;


                            //panel 的goupingtext控制组件名称有别于其他，如srdi1018.aspx中panel组件分析状态
                            case "System.Web.UI.WebControls.Panel":
                                SetPanelText(ref ctrl, controlkeyval.Value.ToString());
                                break;

                            default:
                                SetText(ref ctrl, controlkeyval.Value.ToString());
                                break;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // The first failing element stops the loop, and its ID goes into the exception
                    // message.
                    throw new InvalidControlException("Unsupported control [" + controlkeyval.ID + "] " + ex.Message);
                }
            }
        }

        public static Control FindControl(List<Control> controls, string id)
        {
            foreach (Control item in controls)
            {
                // The first control in depth-first order wins, so duplicate IDs in different
                // naming containers resolve to the earliest one.
                if (item.ID == id) return item;
            }
            return null;
        }

        public static void GetPageControls(Control control, ref List<Control> controls)
        {
            // Depth-first pre-order: every descendant is added, each parent before its children.
            foreach (Control subControl in control.Controls)
            {
                if (subControl.HasControls())
                {
                    controls.Add(subControl);
                    GetPageControls(subControl, ref controls);
                }
                else
                {
                    controls.Add(subControl);
                }
            }
        }
        #endregion

        [Obsolete]
        private static void log(string message)
        {
           
            StreamWriter writer = new StreamWriter(@"c:\temp.txt", true);
            writer.WriteLine(message);
            writer.Flush();
            writer.Close();
        }
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Lorrerex.Web.Misc
{
    public static class ControlExtensions
    {
        /// <summary>
        /// Depth-first and lazy: a match is yielded before its own descendants, and the tree is
        /// walked only as the caller enumerates.
        /// </summary>
        public static IEnumerable<T> FindControlsOfType<T>(this Control parent)
            where T : Control
        {
            foreach (Control control in parent.Controls)
            {
                if (control is T)
                    yield return (T)control;
                if (control.Controls.Count > 0)
                {
                    foreach (T descendant in control.FindControlsOfType<T>())
                        yield return descendant;
                }
            }
        }

        /// <summary>
        /// Getting All controls from inside another control (even nested ones)
        /// </summary>
        public static IEnumerable<Control> GetAllControls(this Control control)
        {
            var controls = control.Controls.Cast<Control>();

            // Descendants come first and direct children last, so the order differs from
            // FindControlsOfType.
            return controls.SelectMany(ctrl => ctrl.GetAllControls())
                           .Concat(controls);
        }

        /// <summary>
        /// Usage: get controls of some type from inside some web control (not so simple as it seams.. happy debugging :)
        /// </summary>
        public static IEnumerable<WebControl> GetAllControls(this WebControl control, Type type)
        {
            // Keeps only WebControl children, so literal or HTML controls and anything nested in
            // them are skipped; only exact type matches are returned, not subclasses.
            var controls = control.Controls.OfType<WebControl>();

            return controls.SelectMany(ctrl => ctrl.GetAllControls(type))
                            .Concat(controls)
                            .Where(c => c.GetType() == type);
        }
    }


}

/*
 * Extends ClientEvents with twelve string properties that page markup can set as nested elements;
 * the class only stores these values and has no logic of its own.
 */
using System;
using System.Web.UI;

namespace Lorrerex.Solution.TimeSheet.Web.Base.Controls.Grid
{
    /// <summary>
    /// Serializing an instance also covers the fields of the ClientEvents base, so that type must
    /// be serializable too, or serialization throws.
    /// </summary>
    [Serializable]
    public class TimeSheetClientEvents : ClientEvents
    {
        /// <summary>
        /// InnerProperty makes ASP.NET persist the value as a child element inside the control's
        /// tag rather than as an attribute, and every property below uses the same mode.
        /// </summary>
        [PersistenceMode(PersistenceMode.InnerProperty)]
        public string EditColumnClick { get; set; }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public string HistoryColumnClick { get; set; }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public string EditLogColumnClick { get; set; }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public string JobNoColumnClick { get; set; }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public string OffInLieuColumnClick { get; set; }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public string ShiftDetailColumnClick { get; set; }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public string EnterTimingEditing { get; set; }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public string ExitTimingEditing { get; set; }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public string DigiInputConstraint { get; set; }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public string DisableCheckBoxClick { get; set; }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public string CopyToSelectedRows { get; set; }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public string AttachFileClick { get; set; }
    }
}

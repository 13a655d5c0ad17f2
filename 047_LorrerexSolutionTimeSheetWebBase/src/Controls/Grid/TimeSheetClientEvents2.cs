/*
 * Declares a serializable set of string settings for the time-sheet grid, extending ClientEvents
 * with one property for each column click or editing action. Every property is marked
 * PersistenceMode.InnerProperty, so page markup writes it as a nested element of the owning
 * control instead of as an attribute.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls.WebParts;

namespace Lorrerex.Solution.TimeSheet.Web.Base.Controls.Grid
{
    [Serializable]
    public class TimeSheetClientEvents2 : ClientEvents
    {
        /// <summary>
        /// Holds text only; nothing in this class runs or checks the value.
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
    }

    
}

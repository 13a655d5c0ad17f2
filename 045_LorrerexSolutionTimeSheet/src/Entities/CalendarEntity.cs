/*
 * Extends the shared CalendarEntity with five string columns, each starting empty and passing its
 * column name to Set before storing. There is no constructor here, so construction falls to the
 * base class's parameterless constructor.
 */
using Lorrerex.Misc;
using Lorrerex.Misc.Attributes;
using Lorrerex.Data;

namespace Lorrerex.Solution.TimeSheet.Entities
{
    public class CalendarEntity : Lorrerex.Solution.Shared.Entities.CalendarEntity
    {
        /// <summary>
        /// WorkGroup binds to the GROUP_CODE column, not to a column named WORKGROUP as it does in
        /// EmpEntity.
        /// </summary>
        string _workGroup = string.Empty;
        [Field("GROUP_CODE", true)]
        public string WorkGroup { get { return _workGroup; } set { Set("GROUP_CODE"); _workGroup = value; } }

        string _shift = string.Empty;
        [Field("SHIFT", true)]
        public string Shift { get { return _shift; } set { Set("SHIFT"); _shift = value; } }

        string _sup1 = string.Empty;
        [Field("SUP1", true)]
        public string Sup1 { get { return _sup1; } set { Set("SUP1"); _sup1 = value; } }

        string _location = string.Empty;
        [Field("LOCATION", true)]
        public string Location { get { return _location; } set { Set("LOCATION"); _location = value; } }

        string _status= string.Empty;
        [Field("STATUS", true)]
        public string Status { get { return _status; } set { Set("STATUS"); _status = value; } }
    }
}

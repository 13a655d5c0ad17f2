/*
 * Describes a lookup of event detail rows: fields such as start and end time or event code, and
 * filters by Id, Id list, parent link and event dates. EventParam carries one of these as its
 * Shift.
 */
using System;
using System.Collections.Generic;
namespace Lorrerex.Solution.CasualLabour.Params
{
    public class EventDetailParam : BaseParam
    {
        public EventDetailParam.Fields Field;
        public EventDetailParam.OrderBys OrderBy;
        public EventDetailParam.GroupBys GroupBy;
        public Querys Query = new Querys();

        public enum Fields
        {            
            Default ,
            Basic,
            StartTimeEndTime,
            Id,
            EventCode,
            EventTime
        }

        /// <summary>
        /// Declares its own GroupBys, with only Default, which hides the one inherited through
        /// BaseParam.
        /// </summary>
        public enum GroupBys
        {
            Default
        }

        public enum OrderBys
        {
            Default
        }

        #region QUERYS

        public class Querys
        {
            public int? Id = null;
            public List<int> InId = null;
            /// <summary>
            /// LinkId refers to the parent record; null leaves the link unfiltered.
            /// </summary>
            public int? LinkId = null;
            public DateTime? EventDate;
            public DateTime? EventStartDate;
            public DateTime? EventEndDate;
        }

        #endregion

    }
}

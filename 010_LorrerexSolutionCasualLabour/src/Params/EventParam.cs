/*
 * Describes an event lookup: fields, ordering, a Querys object of event filters and an
 * EventDetailParam for the event's shifts. Comparison fills it with dates, company list and field
 * grouping and then narrows cost centres by role.
 */
using System;
using System.Collections.Generic;
using Lorrerex.Misc;
using Lorrerex.Solution.Shared.Items;
namespace Lorrerex.Solution.CasualLabour.Params
{
    public class EventParam : BaseParam
    {
        public EventParam.Fields Field;
        public EventParam.OrderBys OrderBy;
        public EventParam.GroupBys GroupBy;
        public Querys Query = new Querys();
        /// <summary>
        /// Created per instance, so shift filters can be set without creating the detail parameters
        /// first.
        /// </summary>
        public EventDetailParam Shift = new EventDetailParam();

        public enum Fields
        {
            Default ,
            Basic
        }

        public enum OrderBys
        {            
            Default ,
            StartDate ,
            /// <summary>
            /// Enum names are case-sensitive, so sTARTdATE and StartDate are separate members.
            /// </summary>
            sTARTdATE ,
            EventCode ,
            sTARTdATE_EventCode_Id
        }

        public EventParam()
        {

        }

        /// <summary>
        /// Copying the values from one object to another
        /// </summary>
        /// <param name="obj"></param>
        public EventParam(object obj)
        {
            this.CopyValue(obj);
        }


        #region QUERYS
        public class Querys
        {
            public int? Id;
            public List<int> InId;
            public string CostCentre;
            public List<string> InCostCentre;
            public string EventCode;
            public string LikeEventCode;
            public DateTime? StartDate;
            public DateTime? GreaterEqualStartDate;
            public DateTime? LesserEqualStartDate;
            public DateTime? EndDate;
            public List<string> InCompany;
            public DateTime? GreaterEqualEndDate;
            public DateTime? LesserEqualEndDate;
            public DateTime? BetweenStartEndDate;
            /// <summary>
            /// Holds a start and end date pair; Comparison sets it to the report's StartDate and
            /// EndDate.
            /// </summary>
            public Tuple<DateTime?,DateTime?> WithinStartEndDate;
            public List<MapFieldItem> MapFieldGrouping;
            public int? Stage;
            public string Status;
            public string SubmittedBy;
            /// <summary>
            /// Defaults to false; only a caller setting it to true changes it.
            /// </summary>
            public bool IsHrInbox = false;
        }

        #endregion

    }
}

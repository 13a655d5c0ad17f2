/*
 * Maps a CLM_MAIL_ROUTE row, keyed by ID, to a BaseEntity subclass. It holds the integer columns
 * EVENT, LINK_ID and LEVEL, the string CLAIM_CODE, and five nullable flags: ALERT,
 * ROUTE_TO_APPLICANT, ROUTE_TO_PREV_LEVEL, ROUTE_TO_CURR_LEVEL and ROUTE_TO_NEXT_LEVEL. Each
 * setter other than Id's calls base.Set with the column named in its Field attribute before
 * assigning the backing field.
 */
using System;
using Lorrerex.Misc;
using Lorrerex.Misc.Attributes;
using Lorrerex.Solution.Claim.Core.Entities;

namespace Lorrerex.Solution.Claim.Core.Entities
{
    public class MailRouteEntity : BaseEntity
    {
        private const string _table = "CLM_MAIL_ROUTE";
        private const string _key = "ID";
        
        #region Constructor

        public MailRouteEntity() : base(_table, _key) { }

        #endregion

        #region Properties
        
        private  System.Nullable<int> _linkId;
        private System.Nullable<int> _event;
        private System.Nullable<int> _level;
        /// <summary>
        /// The flags are bool? and start as null, so an unassigned flag is distinct from false, and
        /// code that reads them has to choose how to treat null.
        /// </summary>
        private System.Nullable<bool> _alert;
        private System.Nullable<bool> _toApplicant;
        private System.Nullable<bool> _toPrevious;
        private System.Nullable<bool> _toCurrent;
        private System.Nullable<bool> _toNext;
        private string _claimCode = string.Empty;        
  
        [Field("ID", true)]
        public System.Nullable<int> Id { get; set; }
        
        /// <summary>
        /// base.Set runs before the assignment, so if it throws, the backing field keeps its
        /// previous value; assigning an unchanged value still calls it.
        /// </summary>
        [Field("EVENT", true)]
        public System.Nullable<int> Event
        {
            get { return _event; }
            set { base.Set("EVENT"); _event = value; }
        }

        [Field("LINK_ID", true)]
        public System.Nullable<int> LinkId
        {
            get { return _linkId; }
            set { base.Set("LINK_ID"); _linkId = value; }
        }

        [Field("LEVEL", true)]
        public System.Nullable<int> Level
        {
            get { return _level; }
            set { base.Set("LEVEL"); _level = value; }
        }

        [Field("ALERT", true)]
        public System.Nullable<bool> Alert
        {
            get { return _alert; }
            set { base.Set("ALERT"); _alert = value; }
        }

        [Field("ROUTE_TO_APPLICANT", true)]
        public System.Nullable<bool> ToApplicant
        {
            get { return _toApplicant; }
            set { base.Set("ROUTE_TO_APPLICANT"); _toApplicant = value; }
        }

        /// <summary>
        /// The flags are independent: the entity accepts any combination, such as ToPrevious and
        /// ToNext both true, and enforces no rule between them.
        /// </summary>
        [Field("ROUTE_TO_PREV_LEVEL", true)]
        public System.Nullable<bool> ToPrevious
        {
            get { return _toPrevious; }
            set { base.Set("ROUTE_TO_PREV_LEVEL"); _toPrevious = value; }
        }

        [Field("ROUTE_TO_CURR_LEVEL", true)]
        public System.Nullable<bool> ToCurrent
        {
            get { return _toCurrent; }
            set { base.Set("ROUTE_TO_CURR_LEVEL"); _toCurrent = value; }
        }

        [Field("ROUTE_TO_NEXT_LEVEL", true)]
        public System.Nullable<bool> ToNext
        {
            get { return _toNext; }
            set { base.Set("ROUTE_TO_NEXT_LEVEL"); _toNext = value; }
        }
      
        [Field("CLAIM_CODE", true)]
        public string ClaimCode
        {
            get { return _claimCode; }
            set { base.Set("CLAIM_CODE"); _claimCode = value; }
        }
        #endregion
    }
}

/*
 * Maps a CLM_MAIL_TEMPLATE row, keyed by ID, to a BaseEntity subclass carrying LINK_ID, NAME and
 * CLAIM_CODE. Each non-key setter calls base.Set with its column name, matching its Field
 * attribute, before the backing field changes.
 */
using System;
using Lorrerex.Misc;
using Lorrerex.Misc.Attributes;
using Lorrerex.Solution.Claim.Core.Entities;

namespace Lorrerex.Solution.Claim.Core.Entities
{
    public class MailTemplateEntity : BaseEntity
    {
        private const string _table = "CLM_MAIL_TEMPLATE";
        private const string _key = "ID";
        
        #region Constructor

        public MailTemplateEntity() : base(_table, _key) { }

        #endregion

        #region Properties
        
        private  System.Nullable<int> _linkId;
        private string _name = string.Empty;
        private string _claimCode = string.Empty;
  
        [Field("ID", true)]
        public System.Nullable<int> Id { get; set; }
        
        [Field("LINK_ID", true)]
        public System.Nullable<int> LinkId
        {
            get { return _linkId; }
            set { base.Set("LINK_ID"); _linkId = value; }
        }

        [Field("NAME", true)]
        public string Name
        {
            get { return _name; }
            set { base.Set("NAME"); _name = value; }
        }   

        /// <summary>
        /// Here ClaimCode maps to CLAIM_CODE, as in MailRouteEntity, whereas EmpClaimEntity and
        /// TravelTransDetailEntity map their ClaimCode to MEDICAL_CODE.
        /// </summary>
        [Field("CLAIM_CODE", true)]
        public string ClaimCode
        {
            get { return _claimCode; }
            set { base.Set("CLAIM_CODE"); _claimCode = value; }
        }
        #endregion
    }
}

/*
 * Maps a CLM_MAIL_TEMPLATE_DTL row, keyed by ID, to a BaseEntity subclass with link, sort number,
 * field, description and visibility columns, each named by a Field attribute. Every setter except
 * Id's hands that column name to base.Set before storing the value.
 */
using System;
using Lorrerex.Misc;
using Lorrerex.Misc.Attributes;
using Lorrerex.Solution.Claim.Core.Entities;

namespace Lorrerex.Solution.Claim.Core.Entities
{
    public class MailTemplateDetailEntity : BaseEntity
    {
        /// <summary>
        /// A one-member enum whose name matches the LinkId property, which maps to LINK_ID.
        /// </summary>
        public enum FieldName { LinkId }
        private const string _table = "CLM_MAIL_TEMPLATE_DTL";
        private const string _key = "ID";
        
        #region Constructor

        public MailTemplateDetailEntity() : base(_table, _key) { }

        #endregion

        #region Properties
        
        private  System.Nullable<int> _linkId;
        private System.Nullable<int> _sortNo;
        private System.Nullable<bool> _visible;
        private string _field = string.Empty;
        private string _description = string.Empty;     
  
        [Field("ID", true)]
        public System.Nullable<int> Id { get; set; }
        
        [Field("LINK_ID", true)]
        public System.Nullable<int> LinkId
        {
            get { return _linkId; }
            set { base.Set("LINK_ID"); _linkId = value; }
        }

        /// <summary>
        /// SortNo is a nullable int stored as given; the entity neither orders rows nor rejects
        /// duplicate sort numbers.
        /// </summary>
        [Field("SORT_NO", true)]
        public System.Nullable<int> SortNo
        {
            get { return _sortNo; }
            set { base.Set("SORT_NO"); _sortNo = value; }
        }

        [Field("FIELD", true)]
        public string Field
        {
            get { return _field; }
            set { base.Set("FIELD"); _field = value; }
        }

        [Field("DESC", true)]
        public string Description
        {
            get { return _description; }
            set { base.Set("DESC"); _description = value; }
        }

        /// <summary>
        /// Visible starts as null, which stays distinct from false until a value is assigned.
        /// </summary>
        [Field("VISIBLE", true)]
        public System.Nullable<bool> Visible
        {
            get { return _visible; }
            set { base.Set("VISIBLE"); _visible = value; }
        }

        #endregion
    }
}

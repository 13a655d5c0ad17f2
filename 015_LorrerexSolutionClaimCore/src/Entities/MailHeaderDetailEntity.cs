/*
 * Maps a CLM_MAIL_HEADER_DTL row, keyed by ID, to a BaseEntity subclass whose properties name
 * their columns through Field attributes. Each setter apart from Id's passes its column name to
 * base.Set before storing the value.
 */
using System;
using Lorrerex.Misc;
using Lorrerex.Misc.Attributes;
using Lorrerex.Solution.Claim.Core.Entities;

namespace Lorrerex.Solution.Claim.Core.Entities
{
    public class MailHeaderDetailEntity : BaseEntity
    {
        /// <summary>
        /// The enum's single member matches the LinkId property, which maps to the LINK_ID column.
        /// </summary>
        public enum FieldName { LinkId }
        private const string _table = "CLM_MAIL_HEADER_DTL";
        private const string _key = "ID";
        
        #region Constructor

        public MailHeaderDetailEntity() : base(_table, _key) { }

        #endregion

        #region Properties
        
        private  System.Nullable<int> _linkId;
        private string _columnField = string.Empty;
        private string _columnTable = string.Empty;        
        private string _columnDescription = string.Empty;        

  
        [Field("ID", true)]
        public System.Nullable<int> Id { get; set; }
        
        [Field("LINK_ID", true)]
        public System.Nullable<int> LinkId
        {
            get { return _linkId; }
            set { base.Set("LINK_ID"); _linkId = value; }
        }

        /// <summary>
        /// The properties ColumnField, ColumnTable and ColumnDescription map to the columns FIELD,
        /// TABLE and DESC, and their strings are stored exactly as given, without validation.
        /// </summary>
        [Field("FIELD", true)]
        public string ColumnField
        {
            get { return _columnField; }
            set { base.Set("FIELD"); _columnField = value; }
        }

        [Field("TABLE", true)]
        public string ColumnTable
        {
            get { return _columnTable; }
            set { base.Set("TABLE"); _columnTable = value; }
        }

        [Field("DESC", true)]
        public string ColumnDescription
        {
            get { return _columnDescription; }
            set { base.Set("DESC"); _columnDescription = value; }
        }
        #endregion
    }
}

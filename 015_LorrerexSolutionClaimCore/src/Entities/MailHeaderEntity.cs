/*
 * Maps a CLM_MAIL_HEADER row, keyed by ID, to a BaseEntity subclass holding only the Name column
 * besides the key. Setting Name passes "NAME" to base.Set before the field changes, while Id is a
 * plain auto-property.
 */
using System;
using Lorrerex.Misc;
using Lorrerex.Misc.Attributes;
using Lorrerex.Solution.Claim.Core.Entities;

namespace Lorrerex.Solution.Claim.Core.Entities
{
    public class MailHeaderEntity : BaseEntity
    {
        private const string _table = "CLM_MAIL_HEADER";
        private const string _key = "ID";
        
        #region Constructor

        public MailHeaderEntity() : base(_table, _key) { }

        #endregion

        #region Properties
        
        private  string _name = string.Empty;

        [Field("ID", true)]
        public System.Nullable<int> Id { get; set; }
        
        [Field("NAME", true)]
        public string Name
        {
            get { return _name; }
            set { base.Set("NAME"); _name = value; }
        }
        #endregion
    }

}

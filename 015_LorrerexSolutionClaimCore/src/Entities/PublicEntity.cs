/*
 * Maps a row of the table named [PUBLIC], keyed by ID, to a BaseEntity subclass with period,
 * description, state and date columns. Each setter except Id's passes its Field column name to
 * base.Set before storing the value.
 */
using System;
using Lorrerex.Misc;
using Lorrerex.Misc.Attributes;
using Lorrerex.Solution.Claim.Core.Entities;

namespace Lorrerex.Solution.Claim.Core.Entities
{
    public class PublicEntity : BaseEntity
    {
        /// <summary>
        /// The square brackets are part of the string handed to the base constructor, unlike the
        /// bare table names of the other entities.
        /// </summary>
        private const string _table = "[PUBLIC]";
        private const string _key = "ID";
        
        #region Constructor

        public PublicEntity() : base(_table, _key) { }

        #endregion

        #region Properties

        private string _period = string.Empty;
        private string _state = string.Empty;
        private string _description = string.Empty;
        private System.Nullable<DateTime> _date;
 
        [Field("ID", true)]
        public System.Nullable<int> Id { get; set; }

        /// <summary>
        /// Period maps to FINPERIOD rather than to a column named after the property.
        /// </summary>
        [Field("FINPERIOD", true)]
        public string Period
        {
            get { return _period; }
            set { base.Set("FINPERIOD"); _period = value; }
        }

        [Field("DESC", true)]
        public string Description
        {
            get { return _description; }
            set { base.Set("DESC"); _description = value; }
        }

        [Field("STATE", true)]
        public string State
        {
            get { return _state; }
            set { base.Set("STATE"); _state = value; }
        }

        [Field("DATE", true)]
        public System.Nullable<DateTime> Date
        {
            get { return _date; }
            set { base.Set("DATE"); _date = value; }
        }
        #endregion
    }
}

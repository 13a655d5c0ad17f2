/*
 * Maps a CLM_SUP_ACCESS row keyed by ID to a level, a claim code and an editable flag, and each
 * setter except Id's calls base.Set with its column name before storing.
 */
using Lorrerex.Misc.Attributes;
namespace Lorrerex.Solution.Claim.Core.Entities
{
    public class SupAccessEntity : BaseEntity
    {
   		#region Table Structure

        [Field("ID", true, "")]
        public int? Id { get; set; }

        /// <summary>
        /// Level and Editable are nullable and null until set, while ClaimCode starts as
        /// string.Empty.
        /// </summary>
        [Field("LEVEL", true, "")]
        public int? Level
        {
            get { return this._level; }
            set { base.Set("LEVEL"); this._level = value; }
        }

        [Field("CLAIM_CODE", true, "")]
        public string ClaimCode
        {
            get { return this._claimCode; }
            set { base.Set("CLAIM_CODE"); this._claimCode = value; }
        }
        
        [Field("EDITABLE", true, "")]
        public bool? Editable
        {
            get { return this._editable; }
            set { base.Set("EDITABLE"); this._editable = value; }
        }

		#endregion

		#region Private variables and Construtor

        private const string _table = "CLM_SUP_ACCESS";
        private const string _key = "ID";

		private int? _level;
		private string _claimCode = string.Empty;
		private bool? _editable;
        #endregion

        public SupAccessEntity() 
            : base(_table, _key)
        { }
	}
}

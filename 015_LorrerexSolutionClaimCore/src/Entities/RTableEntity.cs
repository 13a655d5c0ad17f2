/*
 * Maps a RTABLE row to heading, database, field and type strings, and each setter calls base.Set
 * with its column name before storing. The base receives ID as its key, but no property here maps
 * an ID column.
 */
using Lorrerex.Misc.Attributes;
namespace Lorrerex.Solution.Claim.Core.Entities
{
    public class RTableEntity : BaseEntity
    {
   		#region Table Structure
		

		[Field("HEADING", true, "")]
		public string Heading
		{
			get { return this._heading; }
			set { base.Set("HEADING"); this._heading = value; }
		}
		
		/// <summary>
		/// The columns are DATABASE1 and TYPE1, with a trailing 1 that the property names drop.
		/// </summary>
		[Field("DATABASE1", true, "")]
		public string Database
		{
			get { return this._database; }
			set { base.Set("DATABASE1"); this._database = value; }
		}
		
		/// <summary>
		/// Attribute names resolve only to types, so this Field property does not clash with the
		/// Field attribute it carries.
		/// </summary>
		[Field("FIELD", true, "")]
		public string Field
		{
			get { return this._field; }
			set { base.Set("FIELD"); this._field = value; }
		}
		
		[Field("TYPE1", true, "")]
		public string Type
		{
			get { return this._type; }
			set { base.Set("TYPE1"); this._type = value; }
		}

		#endregion

		#region Private variables and Construtor

        private const string _table = "RTABLE";
        private const string _key = "ID";

		private string _heading = string.Empty;
		private string _database = string.Empty;
		private string _field = string.Empty;
		private string _type = string.Empty;
        #endregion

        public RTableEntity() 
            : base(_table, _key)
        { }
	}
}

/*
 * Holds one row of the CFG_DOC table keyed on ID, with each Field attribute tying a property to
 * its column. Every setter except Id's calls the base Set with the column name before it stores
 * the value.
 */
using Lorrerex.Misc.Attributes;
using Lorrerex.Solution.Shared.Items;

namespace Lorrerex.Solution.Shared.Entities
{
	public class DocumentEntity
		  : BaseEntity
	{
		private const string _table = "CFG_DOC";
		private const string _key = "ID";

		/// <summary>
		/// String fields start empty rather than null and _year starts null, so an untouched entity
		/// reads back empty strings and no year.
		/// </summary>
		private string _module = string.Empty;
		private string _flow = string.Empty;
		private string _empNo = string.Empty;
		private string _category = string.Empty;
		private string _file = string.Empty;
		private int? _year = null;
		private string _name = string.Empty;

		public DocumentEntity()
			: base(_table, _key)
		{
		}

		/// <summary>
		/// Id is a plain auto-property, so unlike the other columns, setting it never calls Set.
		/// </summary>
		[Field("ID", true, Order = 0)]
		public int? Id { get; set; }

		/// <summary>
		/// Only EmpNo has a FormProperty and Order 1; every other column uses Order 0.
		/// </summary>
		[Field("EMP_NO", true, FormProperty = "EmpNo", Order = 1)]
		public string EmpNo
		{
			get { return _empNo; }
			set
			{
				Set("EMP_NO");
				_empNo = value;
			}
		}

		[Field("MODULE", true, Order = 0)]
		public string Module {
			get { return _module; }
			set
			{
				Set("MODULE");
				_module = value;
			}
		}

		[Field("FLOW", true, Order = 0)]
		public string Flow
		{
			get { return _flow; }
			set
			{
				Set("FLOW");
				_flow = value;
			}
		}

		[Field("CATEGORY", true, Order = 0)]
		public string Category
		{
			get { return _category; }
			set
			{
				Set("CATEGORY");
				_category = value;
			}
		}

		[Field("FILE", true, Order = 0)]
		public string File
		{
			get { return _file; }
			set
			{
				Set("FILE");
				_file = value;
			}
		}

		[Field("YEAR", true, Order = 0)]
		public int? Year
		{
			get { return _year; }
			set
			{
				Set("YEAR");
				_year = value;
			}
		}

		[Field("NAME", true, Order = 0)]
		public string Name
		{
			get { return _name; }
			set
			{
				Set("NAME");
				_name = value;
			}
		}
	}
}

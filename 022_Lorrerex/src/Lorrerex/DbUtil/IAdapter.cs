/*
 * Declares an adapter contract that binds a select command to a TableInfo, exposes its DataSet and
 * writes changes back, along with audit action kinds.
 */
using System.Data;
namespace Lorrerex.DbUtil
{
	public interface IAdapter
	{
		bool SetAdapter(string selectCommandText, TableInfo iTable);
		int Update(DataSet dataSet);
		DataSet DS{get;}
		void Dispose();
	}

	public enum AuditAction
	{
		Insert,
		Update,
		Delete,
		None,
		/// <summary>The adapters' names for Insert and Update.</summary>
		Add = Insert,
		Modify = Update,
		Edit = Update
	}
}

namespace Lorrerex.Solution.TimeSheet.Entities
{
	/// <summary>
	/// 時薪系統的基本實體
	/// </summary>
	public class BaseEntity : Shared.Entities.BaseEntity
	{
		/// <summary>
		/// 初始化實體
		/// </summary>
		/// <param name="table">資料表名稱</param>
		/// <param name="key">鍵值欄位名稱</param>
		public BaseEntity(string table, string key)
			: base(table, key)
		{
		}

		/// <summary>
		/// 初始化實體
		/// </summary>
		public BaseEntity()
		{
		}
	}
}

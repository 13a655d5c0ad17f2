/*
 * Applies batched grid row edits to the first table of a DataSet kept in session state. The
 * constructor fetches that DataSet by key. The two handlers, meant for per-row batch events, add,
 * change or delete DataRows matched by the grid row's DataKey. Nothing is written to a database
 * here; the DataSet only carries the pending changes.
 */
using System;
using System.Web;
using System.Data;

using Infragistics.WebUI.UltraWebGrid;

namespace Lorrerex.eSolution.Class
{
    /// <summary>
    /// 客製化ultrawebgrid,只限此項目用
    /// </summary>
    public sealed class UltraWebGridHelper
    {
        /// <summary>
        /// 實作以批次刪除ultrawebgrid
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void UltraWebGrid_DeleteRowBatch(object sender, RowEventArgs e)
        {                
            Object objectKey = e.Row.DataKey;

            DataChanged rowStatus = e.Row.DataChanged;
            
            // Only rows flagged as Deleted are handled; all others return at once.
            if(rowStatus != DataChanged.Deleted) return;
            
            DataRow record = null;
            // Rows.Find needs a primary key, so table 0 must define one.
            if(objectKey != null)
                record = Data.Tables[0].Rows.Find(objectKey) ;

            if (record != null)
            {
                try
                {
                    record.Delete();
                }
                catch
                {
                    // RejectChanges undoes every pending change in the table, not just this row.
                    Data.Tables[0].RejectChanges();
                }
            }
        } 
        
        /// <summary>
        /// 實作批次新增或修改ultrawebgrid資料
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void UltraWebGrid_UpdateRowBatch(object sender, RowEventArgs e)
        {
            DataRow record = null;
            Object objectKey = e.Row.DataKey;
            switch (e.Row.DataChanged)
            {
                case DataChanged.Added:
                    record = Data.Tables[0].NewRow();
                    foreach (UltraGridCell cell in e.Row.Cells)
                    {
                        record[cell.Column.Key] = cell.Value ?? DBNull.Value;
                    }
                    // The first primary-key column always gets a new GUID string, replacing any
                    // key the grid sent, so that column must accept text.
                    record[Data.Tables[0].PrimaryKey[0]] = Guid.NewGuid().ToString();
                    Data.Tables[0].Rows.Add(record);
                    
                    break;
                case DataChanged.Modified:
                    record = Data.Tables[0].Rows.Find(objectKey) ;

                    if (record != null)
                    {                       
                        foreach (UltraGridCell cell in e.Row.Cells)
                        {
                            // Each cell is written to the DataTable column with the same key, so
                            // grid column keys must match table column names; null cell values
                            // become DBNull.
                            if (record[cell.Column.Key] != cell.Value) // 檢查是否被更新
                                record[cell.Column.Key] = cell.Value ?? DBNull.Value;  // 更新資料行
                        }
                    }
                    break;
            }
        }

        public UltraWebGridHelper(string DsName)
        {
            // The as-cast leaves Data null when the session lacks the key or holds another type,
            // and the handlers then throw when they reach Data.
            Data = HttpContext.Current.Session[DsName] as System.Data.DataSet;
        }
        private DataSet Data;
    }
}

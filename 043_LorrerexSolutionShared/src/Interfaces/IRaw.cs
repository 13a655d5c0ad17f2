/*
 * Declares work on raw records: reading and clearing them between a minimum and a maximum date,
 * inserting one RawItem, listing files by pattern and path, and importing a file.
 */
using System;
using System.Data;
using Lorrerex.Solution.Shared.Items;

namespace Lorrerex.Solution.Shared.Interfaces
{
    public interface IRaw
    {
        DataTable Get(DateTime minDate, DateTime maxDate);
        void Clear(DateTime minDate, DateTime maxDate);
        int Insert(RawItem card);
        string[] GetFileList(string sSearchPatten, string sPath);
        void ImportFile(string extension, string file, string targetfolder, string logfoler, string company, string keepRaw, DateTime dateFrom, DateTime dateTo, DataTable emp);
        /// <summary>
        /// Unlike ImportFile, returns its outcome as a bool paired with a string.
        /// </summary>
        Tuple<bool, string> Import(string extension, string file, string targetFolder, string logFolder, string company, string keepRaw, DateTime dateFrom, DateTime dateTo, DataTable emp);
    }
}

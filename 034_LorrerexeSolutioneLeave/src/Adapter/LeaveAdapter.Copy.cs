using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using Lorrerex.DbUtil;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.eLeave.Adapter
{
    /// <summary>
    /// Members of LeaveAdapter that LeaveInitializeNewYear and Migrate use and no piece declares.
    /// </summary>
    public partial class LeaveAdapter
    {
        /// <summary>Leave Administration (LEAVESET) of the year before sYear into sYear.</summary>
        public bool CopyLeaveAdministration(string sYear) { return CopyYear("LEAVESET", "PERIOD", sYear); }

        /// <summary>Leave Prorate Detail (PRORATE_ALLOCATE_MASTER) of the year before sYear into sYear.</summary>
        public bool CopyLeaveDetailSetup(string sYear) { return CopyYear("PRORATE_ALLOCATE_MASTER", "YEAR", sYear); }

        /// <summary>Leave Prorate Setup (PRORATEALLOCATE) of the year before sYear into sYear.</summary>
        public bool CopyLeaveProrateSetup(string sYear) { return CopyYear("PRORATEALLOCATE", "YEAR", sYear); }

        /// <summary>
        /// Copies the rows of sTable whose sYearCol is the year before sYear under sYear, dates a year on and
        /// without their ID (the table numbers them). Nothing is copied when sYear has rows already.
        /// </summary>
        private bool CopyYear(string sTable, string sYearCol, string sYear)
        {
            DataTable dtNew = new DataTable(), dtOld = new DataTable();
            OpenDB();
            try
            {
                string p = DbConn.ParamSyntax;
                string sql = "select * from " + sTable + " where [" + sYearCol + "] = " + p + "Y";
                if (!DbConn.OpenTable(sql, ref dtNew, new Dictionary<string, object> { { p + "Y", sYear } })
                    || !DbConn.OpenTable(sql, ref dtOld, new Dictionary<string, object> { { p + "Y", (Convert.ToInt32(sYear) - 1).ToString() } }))
                {
                    ErrMsg = DbConn.ErrMsg;
                    return false;
                }
                if (dtNew.Rows.Count > 0) return true;

                foreach (DataRow dr in dtOld.Rows)
                {
                    Dictionary<string, object> values = new Dictionary<string, object>();
                    foreach (DataColumn col in dtOld.Columns)
                        if (col.ColumnName.ToUpper() != "ID")
                            values[col.ColumnName] = dr[col] is DateTime ? ((DateTime)dr[col]).AddYears(1) : dr[col];
                    values[sYearCol] = sYear;
                    if (!DbConn.ExecuteNonQuery(DbConn.PrepareInsertStatement(sTable, values, false), false, DbConn.GetParamDictionary(values)))
                    {
                        ErrMsg = DbConn.ErrMsg;
                        return false;
                    }
                }
                return true;
            }
            finally
            {
                CloseDB();
            }
        }

        /// <summary>Leave attachments (EMPLEAVE.ATTACHMENT1) still kept as plain files, not zipped.</summary>
        private const string OldAttachmentSql = "select ID, ATTACHMENT1 from EMPLEAVE where ATTACHMENT1 is not null and ATTACHMENT1 <> '' and upper(ATTACHMENT1) not like '%.ZIP'";

        public int GetAttachmentCount(ref DbConnect DbConn)
        {
            DataTable dt = new DataTable();
            if (!DbConn.OpenTable(OldAttachmentSql, ref dt)) ErrMsg = DbConn.ErrMsg;
            return dt.Rows.Count;
        }

        /// <summary>
        /// Zips up to sCount old attachments of sPath under sPassword (name.ext becomes name.zip, as uploads are
        /// kept), points their leave rows at the archive and removes the plain file.
        /// </summary>
        public string MigrateOldAttachment(ref DbConnect DbConn, string sCount, string sPath, string sPassword)
        {
            int count;
            if (!int.TryParse(sCount, out count)) return "Invalid number of records to migrate.";
            DataTable dt = new DataTable();
            if (!DbConn.OpenTable(OldAttachmentSql, ref dt)) return DbConn.ErrMsg;
            if (dt.Rows.Count == 0) return "No record to migrate.";

            string p = DbConn.ParamSyntax, sMsg = "";
            for (int i = 0; i < count && i < dt.Rows.Count; i++)
            {
                string sFile = dt.Rows[i]["ATTACHMENT1"].ToString().Trim();
                string sZip = Path.GetFileNameWithoutExtension(sFile) + ".zip";
                // Rows copied from one another share a file: its archive may be made already.
                if (!File.Exists(sPath + sZip) && !FileAttachUtil.Upload(sPath + sFile, sPath + sZip, sPassword, false))
                {
                    sMsg += sFile + " could not be zipped. <br /> ";
                    continue;
                }
                if (!DbConn.ExecuteNonQuery("update EMPLEAVE set ATTACHMENT1 = " + p + "ATTACH where ID = " + p + "ID", false,
                    new Dictionary<string, object> { { p + "ATTACH", sZip }, { p + "ID", dt.Rows[i]["ID"] } }))
                {
                    sMsg += sFile + " file info could not be updated. <br /> ";
                    continue;
                }
                File.Delete(sPath + sFile);
            }
            return sMsg == "" ? "Success." : sMsg;
        }
    }
}

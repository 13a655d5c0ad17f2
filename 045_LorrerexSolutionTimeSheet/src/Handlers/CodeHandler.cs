/*
 * Reads time-sheet code records through CodeAdapter and returns them as a DataTable or maps them
 * to CodeEntity objects. GetJob and GetLeaveProfile build fixed queries by category, ordered by
 * description. Encode and Decode work as a pair. Encode keeps the raw CODE in a new CODED column
 * and swaps spaces and ampersands in CODE for the markers _SPACE_ and _AND_. Decode turns those
 * markers back in any named column.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lorrerex.Misc;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.Language;
using Lorrerex.Solution.Shared;
using Lorrerex.Solution.Shared.Interfaces;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.TimeSheet.Adapters;
using Lorrerex.Solution.TimeSheet.Entities;
using Lorrerex.Solution.TimeSheet.Params;
using CodeParam = Lorrerex.Solution.TimeSheet.Params.CodeParam;


namespace Lorrerex.Solution.TimeSheet.Handlers
{
    public class CodeHandler : Shared.Handlers.CodeHandler
    {
        public CodeHandler(CredentialToken credentialToken) : base(credentialToken) { }

        public DataTable Get(CodeParam param)
        {
            return new CodeAdapter(DbPointer).Open(param);
        }

        public CodeEntity GetEntity(CodeParam param)
        {
            return Get(param).ToClass<CodeEntity>();
        }

        public IEnumerable<CodeEntity> GetEntities(CodeParam param)
        {
            return Get(param).ToCollection<CodeEntity>();
        }

        /// <summary>
        /// GetJob returns the category's codes already passed through Encode. Callers therefore see
        /// marked values in CODE and the raw ones in CODED.
        /// </summary>
        public DataTable GetJob(string category)
        {
            var param = new CodeParam
            {
                Field = CodeParam.Fields.Description,
                Query = { Category = category },
                OrderBy = CodeParam.OrderBys.Description
            };

            var dt = Get(param);
            dt = Encode(dt);
            return dt;
        }

        public IEnumerable<CodeEntity> GetLeaveProfile()
        {
            var param = new CodeParam
            {
                Field = CodeParam.Fields.Description,
                Query = { Category = "LVP" },
                OrderBy = CodeParam.OrderBys.Description
            };

            return Get(param).ToCollection<CodeEntity>();
        }

        /// <summary>
        /// Adding CODED throws if the table already has that column, so a table can be encoded only
        /// once. Example: CODE "R &amp; D" becomes "R_SPACE_&amp;_SPACE_D" after the first replace
        /// and "R_SPACE__AND__SPACE_D" after the second.
        /// </summary>
        public DataTable Encode(DataTable dt)
        {
            dt.Columns.Add("CODED");
            foreach (DataRow dr in dt.Rows)
            {
                dr["CODED"] = dr["CODE"];
                dr["CODE"] = dr["CODE"].ToTrim().Replace(" ", "_SPACE_");
                dr["CODE"] = dr["CODE"].ToTrim().Replace("&", "_AND_");
            }
            // AcceptChanges marks every edited row as unchanged, so the rewritten values are not
            // seen as pending edits.
            dt.AcceptChanges();
            return dt;
        }

        /// <summary>
        /// Decode replaces _SPACE_ before _AND_. Tracing the Encode example,
        /// "R_SPACE__AND__SPACE_D" becomes "R _AND_ D" and then "R &amp; D". When the table has no
        /// such column, no row changes.
        /// </summary>
        public DataTable Decode(DataTable dt, string columnName)
        {
            foreach (DataRow dr in dt.Rows)
            {
                if (dt.Columns.Contains(columnName))
                {
                    dr[columnName] = dr[columnName].ToTrim().Replace("_SPACE_", " ");
                    dr[columnName] = dr[columnName].ToTrim().Replace("_AND_", "&");
                }
            }
            dt.AcceptChanges();
            return dt;
        }
    }
}

/*
 * Describes a claim code's settings and locates its template file, reading that file's XML on
 * demand to pull a key. Both template properties rebuild the path through PathHelper from
 * Template_FileName on every read, and nothing is cached.
 */
using System;
using Lorrerex.eSolution.Class;
using Lorrerex.DbUtil;
using System.IO;
using System.Data;

namespace Lorrerex.eSolution.eClaim.Core
{
    #region ClaimCodeItem
    public class ClaimCodeItem
    {
        #region Public Properties

        [Column("CODE")]
        public string Claim_Code { get; set; }

        [Column("FLOW_GROUP")]
        public string Flow_Group { get; set; }

        [Column("PROCESS_METHOD")]
        public string Process_Method { get; set; }

        [Column("APPROVAL_FLOW_METHOD")]
        public string ApprovalFlow_Method { get; set; }

        [Column("TEMPLATE_FILE")]
        public string Template_FileName { get; set; }

        [Column("TEMPLATE_DESC")]
        public string Template_Description { get; set; }

        /// <summary>
        /// Allowance_Code is filled from the MAPFIELD column.
        /// </summary>
        [Column("MAPFIELD")]
        public string Allowance_Code { get; set; }

        [Column("METHOD")]
        public string Method { get; set; }

        [Column("IS_TRANSPORT_CLAIM")]
        public bool Is_Transport_Claim { get; set; }

        [Column("IS_REQUEST_EXP_FORM")]
        public bool Is_Travel_Exp { get; set; }

        [Column("PROCEED_EXCEEDED")]
        public bool Proceed_Exceeded { get; set; }
        #endregion Public Properties

        #region Helper Property

        /// <summary>
        /// Return complete path of the assigned template to this code
        /// </summary>
        public string Template_FilePath
        {
            // Recomputed on each read, so a change to Template_FileName shows at once.
            get
            {
                return PathHelper.AssembleTemplatePath(Template_FileName);
            }
        }

        /// <summary>
        /// Return the UniqueKey of the first row of TblReference in respective template.
        /// </summary>
        public string Template_UniqueKey
        {
            // Reads and parses the whole file on every get, so callers that need the key
            // repeatedly should keep the result.
            get
            {
                string sFilePath = PathHelper.AssembleTemplatePath(Template_FileName);

                // A missing file gives an empty string rather than an exception.
                if (new FileInfo(sFilePath).Exists)
                {
                    DataSet ds = new DataSet();
                    ds.ReadXml(sFilePath);

                    // Takes the second table of the parsed XML. A file that yields fewer than two
                    // tables makes this indexer throw, so the null check below does not cover that
                    // case.
                    DataTable dtTblReference = ds.Tables[1];

                    // An empty table also gives an empty string, and a DBNull UniqueKey becomes an
                    // empty string through ToString.
                    if (dtTblReference != null && dtTblReference.Rows.Count > 0)
                        return dtTblReference.Rows[0]["UniqueKey"].ToString().Trim();
                }

                return string.Empty;
            }
        }

        #endregion Helper Property
    }
    #endregion
}

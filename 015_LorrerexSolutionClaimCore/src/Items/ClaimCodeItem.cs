/*
 * Describes one claim code: its mapped columns give the flow group, process and approval flow
 * methods, template file, allowance code and several Boolean flags. TemplateFilePath joins the
 * template folder with the template name plus ".xml", and TemplateUniqueKey loads that XML into a
 * DataSet to read UniqueKey from the first TemplateInfo row.
 */
using System;
using System.Data;
using System.IO;

using Lorrerex.Misc;
using Lorrerex.Misc.Attributes;

using Lorrerex.Solution.Claim.Core.Utils;

namespace Lorrerex.Solution.Claim.Core.Items
{
    public class ClaimCodeItem
    {
        [Field("CODE", true)]
        public String ClaimCode { get; set; }
        [Field("DESC", true)]
        public String ClaimDesc { get; set; }
        [Field("FLOW_GROUP", true)]
        public String FlowGroup { get; set; }
        [Field("PROCESS_METHOD", true)]
        public String ProcessMethod { get; set; }
        [Field("APPROVAL_FLOW_METHOD", true)]
        public String ApprovalFlowMethod { get; set; }
        [Field("TEMPLATE_FILE", true)]
        public String TemplateFileName { get; set; }
        [Field("TEMPLATE_DESC", true)]
        public String TemplateDescription { get; set; }
        [Field("MAPFIELD", true)]
        public String AllowanceCode { get; set; }
        [Field("METHOD", true)]
        public String ProrateMethod { get; set; }
        /// <summary>
        /// IsNegativeClaim is a string mapped to CALCMETH, unlike the Boolean flags below.
        /// </summary>
        [Field("CALCMETH", true)]
        public String IsNegativeClaim { get; set; }
        [Field("IS_TRANSPORT_CLAIM", true)]
        public Boolean IsTransportClaim { get; set; }
        [Field("IS_REQUEST_EXP_FORM", true)]
        public Boolean IsTravelExpense { get; set; }
        [Field("IS_REQUEST_FORM", true)]
        public Boolean IsTravelRequest { get; set; }
        [Field("PROCEED_EXCEEDED", true)]
        public Boolean ProceedExceeded { get; set; }

        public String TemplateFilePath
        {
            get
            {
                // No separator is added, so with TemplateFileName "X" the result is
                // TemplateXmlPath followed directly by "X.xml".
                return AppPathUtil.TemplateXmlPath + TemplateFileName + ".xml";
            }
        }

        public String TemplateUniqueKey
        {
            get
            {
                // The file is read again on every get; a missing file, a missing TemplateInfo
                // table or one with no rows gives String.Empty.
                FileInfo fileInfo = new FileInfo(TemplateFilePath);
                if (fileInfo.Exists)
                {
                    DataSet xmlDataSet = new DataSet();
                    // Malformed XML makes ReadXml throw rather than return an empty key.
                    xmlDataSet.ReadXml(TemplateFilePath);
                    DataTable templateTable = xmlDataSet.Tables["TemplateInfo"];
                    if (templateTable != null && templateTable.Rows.Count > 0)
                    {
                        // Only the first row is used, and its cell passes through ToTrim.
                        return templateTable.Rows[0]["UniqueKey"].ToTrim();
                    }
                }
                return String.Empty;
            }
        }
    }
}

/*
 * Checks job sheet items against project records before they are accepted. For each item with no
 * work order number, it looks up project records by the item's WBS number and requires one whose
 * project number equals the item's. The first item that fails sets the inherited Validate status
 * to -1 and a message naming its project and WBS numbers, then the check returns false.
 */
using System.Collections.Generic;
using Lorrerex.Solution.JobSheet.Base.Managers.Validate;
using Lorrerex.Solution.JobSheet.AlviVio.Handlers;
using Lorrerex.Solution.JobSheet.AlviVio.Items;
using Lorrerex.Solution.JobSheet.AlviVio.Params;
using Lorrerex.Solution.JobSheet.AlviVio.Tokens;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.JobSheet.AlviVio.Managers.Validate
{
    public class Project : BaseValidate
    {
        public Project(CredentialToken credentialToken, JobSheetToken jobsheetToken) : base(credentialToken, jobsheetToken)
        {
        }

        public bool Check(IEnumerable<JobSheetItem> itms)
        {
            // One handler, built from the credential token, is reused for every item's lookup.
            ProjectHandler project = new ProjectHandler(CredentialToken);

            foreach (JobSheetItem itm in itms)
            {
                string projNo = itm.JobSheet.ProjectNo;
                string projWbsNo = itm.JobSheet.WBSNo;

                string projWorkOrderNo = itm.JobSheet.WorkOrderNo;

                // Items that carry a work order number skip the project check entirely.
                if (!string.IsNullOrEmpty(projWorkOrderNo)) continue;

                // If Work order is empty, then must get from WBSNo.
                // Only if matched, will return true.
                ProjectParam param = new ProjectParam();
                param.Query.WbsNo = projWbsNo;
                param.OrderBy = ProjectParam.OrderBys.WBSNo;

                IEnumerable<Entities.ProjectEntity> match = project.GetEntities(param);
                bool found = false;

                // Example: an item with ProjectNo "P1" and WBSNo "W1" passes only if some record
                // returned for "W1" has ProjectNo "P1". The string comparison is ordinal and
                // case-sensitive.
                foreach (Entities.ProjectEntity m in match)
                {
                    if (m.ProjectNo == projNo)
                    {
                        found = true;
                        break;
                    }
                }

                if (!found)
                {
                    // Stops at the first failing item, so later items go unchecked and the message
                    // names only this pair.
                    Validate.Status = -1;
                    Validate.Message = string.Format("Invalid Project and WBS No. {0} - {1}", projNo, projWbsNo);
                    return false;
                }
            }

            // Also reached when the sequence is empty or every item has a work order number.
            return true;
        }
    }
}

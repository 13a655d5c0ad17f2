#region ImportedNamespace

using System;
using System.Data;
using System.Linq;

using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using FlexCel.Report;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.eClaim.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.eClaim.Core;

#endregion

namespace Lorrerex.eSolution.eClaim.Report
{
    [ClaimReportAttr("standard_app")]
    public class ApprovalReport : ReportBase
    {
        


        #region Methods

        /// <summary>
        /// Points the report at the approval template; CreateReport resolves the relative path
        /// against the web application root with Server.MapPath.
        /// </summary>
        public ApprovalReport(string sReportType, string sReportCat)
        {
            TemplateFileName = "./Template/ClaimApproval.xls";
        }

        protected override DataSet LoadData(ref DbConnect dbConn, IClaimRpt rpt)
        {
            var ds = new ClaimReportAdapter();

            DataSet dsReport = ds.GetApproval(ref dbConn, rpt);

            // The pivot runs only when the approval-flow table exists and has rows; otherwise the
            // adapter's DataSet is returned with no datasource table.
            DataTable dtAprovalFlow = dsReport.Tables["dtEmpApprovalFlowData"];
            if (dtAprovalFlow != null && dtAprovalFlow.Rows.Count > 0)
            {
                // LEVEL is used as a 1-based supervisor level, and the highest level across all
                // employees fixes how many Sup column pairs every row gets; e.g. if any employee
                // has levels 1 to 3, all rows get Sup 1 to Sup 3 columns, even rows for employees
                // with one level.
                int supervisorCount = (dtAprovalFlow.AsEnumerable().Max(row => row["LEVEL"])).ToInt();
                DataTable dtApprovalFlowTable = new DataTable("datasource");

                dtApprovalFlowTable.Columns.Add("Flow", typeof(string));
                dtApprovalFlowTable.Columns.Add("Emp No", typeof(string));
                dtApprovalFlowTable.Columns.Add("Emp Name", typeof(string));

                // ApprovalReportFields is a comma-separated list of source:header pairs, and each
                // pair adds a column titled by its header. Entries without a colon are skipped, so
                // "DEPT:Department,GRADE" adds only a Department column.
                if (!string.IsNullOrEmpty(EClaimSession.ApprovalReportFields))
                {
                    var strAppReportFields = EClaimSession.ApprovalReportFields.Split(',');
                    if (strAppReportFields.Length > 0)
                    {
                        foreach (var appField in strAppReportFields.Select(field => field.Split(':')).Where(splits => splits.Length > 1))
                        {
                            dtApprovalFlowTable.Columns.Add(appField[1], typeof(string));
                        }
                    }
                }

                for (int i = 0; i < supervisorCount; i++)
                {
                    dtApprovalFlowTable.Columns.Add("Sup " + (i + 1) + " No", typeof(string));
                    dtApprovalFlowTable.Columns.Add("Sup " + (i + 1) + " Name", typeof(string));
                    if (EClaimSession.EnabledStandIn)
                    {
                        dtApprovalFlowTable.Columns.Add("Stand In " + (i + 1) + " No", typeof(string));
                        dtApprovalFlowTable.Columns.Add("Stand In " + (i + 1) + " Name", typeof(string));
                    }
                }

                // Distinct compares the anonymous type by both trimmed values, so several level
                // rows for one employee in one flow group collapse into a single output row.
                var distinctRows = dtAprovalFlow.AsEnumerable().Select(row => new
                {
                    FlowGroup = row.Field<string>("FLOW_GROUP").Trim(),
                    EmpNo = row.Field<string>("EMP_NO").Trim()
                })
                .Distinct()
                .ToList();

                foreach (var row in distinctRows)
                {
                    DataRow newApprovalFlowRow = dtApprovalFlowTable.NewRow();
                    var dv = new DataView(dtAprovalFlow);
                    // The view narrows the flow table to this employee's rows in this group.
                    // Sorting by LEVEL puts the lowest level first, and that row supplies the
                    // employee name and the extra fields.
                    dv.RowFilter = "FLOW_GROUP='" + row.FlowGroup + "' and EMP_NO='" + row.EmpNo + "' ";
                    dv.Sort = "LEVEL";
           
                    DataView supervisorRow = dv;

                    newApprovalFlowRow["Flow"] = row.FlowGroup;
                    newApprovalFlowRow["Emp No"] = row.EmpNo;
                    newApprovalFlowRow["Emp Name"] = supervisorRow[0]["EMP_NAME"].ToString().Trim();

                    if (!string.IsNullOrEmpty(EClaimSession.ApprovalReportFields))
                    {
                        var strAppReportFields = EClaimSession.ApprovalReportFields.Split(',');
                        if (strAppReportFields.Length > 0)
                        {
                            foreach (var appField in strAppReportFields.Select(field => field.Split(':')).Where(splits => splits.Length > 1))
                            {
                                // Fills the header-named column from the source column named
                                // before the colon, read from the lowest-level row.
                                newApprovalFlowRow[appField[1]] = supervisorRow[0][appField[0]].ToString().Trim();
                            }
                        }
                    }

                    // Each level row writes to the columns named after its own LEVEL. For example,
                    // a row with LEVEL 2 and supervisor code S9 sets "Sup 2 No" to S9. Levels that
                    // an employee lacks stay DBNull.
                    foreach (DataRowView supRow in supervisorRow)
                    {
                        
                        newApprovalFlowRow["Sup " + supRow["LEVEL"] + " No"] = supRow["SUPERVISOR_CODE"].ToString().Trim();
                        newApprovalFlowRow["Sup " + supRow["LEVEL"] + " Name"] = supRow["SUPERVISOR_NAME"].ToString().Trim();                        
                        if (EClaimSession.EnabledStandIn)
                        {
                            newApprovalFlowRow["Stand In " + supRow["LEVEL"] + " No"] = supRow["STANDIN"].ToString().Trim();
                            newApprovalFlowRow["Stand In " + supRow["LEVEL"] + " Name"] = supRow["STANDIN_NAME"].ToString().Trim();
                        }
                    }
                    dtApprovalFlowTable.Rows.Add(newApprovalFlowRow);
                }
                dsReport.Tables.Add(dtApprovalFlowTable);
            }
            return dsReport;
        }

        private class GetDataImp : TFlexCelUserFunction
        {
            public GetDataImp(DataSet dsParam)
                : base()
            {
            }

            /// <summary>
            /// Evaluates to an empty string for any arguments, so template cells that call
            /// GetDataImp render blank.
            /// </summary>
            public override object Evaluate(object[] parameters)
            {
                return "";
            }
        }

        protected override ExcelFile CreateReport(ref DbConnect dbConn, IClaimRpt rpt)
        {
            XlsFile xls = new XlsFile(true);
            // An empty template name skips generation, sets ErrorMsg and returns null.
            if (!string.IsNullOrEmpty(TemplateFileName))
            {
                xls.Open(System.Web.HttpContext.Current.Server.MapPath(TemplateFileName));
                try
                {
                    using (var fd = new FlexCelReport())
                    {
                        System.Data.DataSet ds = LoadData(ref dbConn, rpt);
                        if (ds != null)
                        {
                            // Only the datasource table is trimmed here; the other tables reach
                            // the template as the adapter returned them.
                            Helper.TrimDt(ds.Tables["datasource"]);
                            fd.AddTable(ds);
                        }

                        fd.SetValue("CompanyName", GetCompany(ref dbConn));
                        fd.SetUserFunction("GetDataImp", new GetDataImp(ds));
                        fd.SetUserFunction("TrimEnd", new TrimEndImp());
                        fd.SetValue("DepartmentTitle", GetReportTitle());
                        fd.Run(xls);
                        // Disposed only after Run, because GetCompany above still reads through
                        // this connection.
                        dbConn.Dispose();
                        return xls;
                    }
                }
                catch (Exception ex)
                {
                    // Failures are only logged; control then falls through to return null.
                    Helper.Log(ex.Message + " " + ex.InnerException);
                }
            }
            else
            {
                ErrorMsg = "Invalid file path for template!";
            }
            return null;
        }
        #endregion
    }
}

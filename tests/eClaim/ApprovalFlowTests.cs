using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Web.UI.WebControls;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.eClaim;
using Lorrerex.eSolution.eClaim.Business;
using Lorrerex.eSolution.eClaim.Core;
using Lorrerex.eSolution.eClaim.Data;
using Xunit;

namespace Lorrerex.Tests.eClaim
{
    /// <summary>
    /// The limit approach to approval flows (eClaim new_approval_flow) over the shipped schema: the flow Approval Flow
    /// Setup writes (paths, each employee's flow and its limit bands) routes a submitted claim by its amount.
    /// </summary>
    public class ApprovalFlowTests : IDisposable
    {
        readonly eCrew.ESolutionDb db = new eCrew.ESolutionDb("E001");

        public void Dispose() => db.Dispose();

        [Fact]
        public void ClaimIsRoutedByTheLimitBandOfItsCategory()
        {
            DbConnect conn = db.Open();
            foreach (string sql in new[] {
                "insert into CLM_APP_APPROVER (APPROVER_CODE, EMP_NO) values ('E002', 'E002'), ('E001', 'E001')",
                "insert into CLM_APP_PATH (APP_PATH_CODE, LEVEL1, LEVEL2, STANDIN_LEVEL1) values ('LOW', 'E002', '', ''), ('HIGH', 'E002', 'E001', 'E001')",
                "insert into CLM_APP_FLOW_MASTER (ID, CLAIM_TYPE, EMP_NO, APP_CATEGORY_CODE) values (1, 'GEN', 'E001', 'HQ')",
                "insert into CLM_APP_FLOW_CHILD (MASTER_ID, LIMIT_FROM, LIMIT_TO, APP_PATH_CODE) values (1, 0, 500, 'LOW'), (1, 500.01, 10000, 'HIGH')",
                "insert into CLM_APP_FLOW_MISC (ROUTE_TO_SELF_CATEGORY, CATEGORY_CODE) values (0, 'SEC')",
                "insert into MEDICAL (REC_ID, TRANS_NO, EMPCODE, MEDICAL_CODE, CURRENCY1, TO_CATEGORY) values ('R1', 'T1', 'E001', 'GEN', 800, 'HQ')" })
                Assert.True(conn.ExecuteNonQuery(sql), conn.ErrMsg);

            // Submit's routing (ClaimDataProvider): the claim's category, then the path of the band its amount falls in.
            var provider = new ClaimDataProvider();
            string category = provider.GetApprovalCategoryCode(ref conn, "T1", "E001", "SECTION_CODE");
            Assert.Equal("HQ", category);
            var flow = new ClaimFlowItem { Emp_No = "E001", Claim_Type = "GEN", Rec_ID = "R1" };
            Assert.True(provider.InsertLimitApprovalFlow(ref conn, flow, 800, "SECTION_CODE", category), conn.ErrMsg);

            var dt = new DataTable();
            Assert.True(conn.OpenTable("select LEVEL, SUPERVISOR_CODE, STANDIN from EMP_TRANS_FLOW where REC_ID = 'R1' order by LEVEL", ref dt), conn.ErrMsg);
            Assert.Equal(new[] { "1 E002 E001", "2 E001 " }, dt.Rows.Cast<DataRow>().Select(r => r[0] + " " + r[1].ToString().Trim() + " " + r[2].ToString().Trim()));
            conn.CloseConnection();
        }

        [Fact]
        public void UpdateApproverMovesTheApproverAndItsPathsToTheNewEmployee()
        {
            // Maintain Approval Flow's Update Approver (E002 -> E001): the approver row and the path levels take the new
            // employee's number, so the paths still name an approver on the list.
            DbConnect conn = db.Open();
            Assert.True(conn.ExecuteNonQuery("insert into CLM_APP_APPROVER (APPROVER_CODE, EMP_NO) values ('E002', 'E002')"), conn.ErrMsg);
            Assert.True(conn.ExecuteNonQuery("insert into CLM_APP_PATH (APP_PATH_CODE, LEVEL1) values ('LOW', 'E002')"), conn.ErrMsg);
            var adapter = new ClmAppApproverAdapter();
            Assert.True(adapter.UpdateApprover(ref conn, true, new ClmAppApproverItem { Emp_No = "E001", Approver_Code = "E002", Email_Alert = true }), conn.ErrMsg);
            Assert.True(adapter.GlobalUpdateApprover(ref conn, "E001", "E002"), conn.ErrMsg);
            var dt = new DataTable();
            Assert.True(conn.OpenTable("select count(*) from CLM_APP_PATH P, CLM_APP_APPROVER A where P.LEVEL1 = A.APPROVER_CODE and A.EMP_NO = 'E001'", ref dt), conn.ErrMsg);
            Assert.Equal("1", dt.Rows[0][0].ToString());
            conn.CloseConnection();
        }

        [Fact]
        public void ApproverOnAnUpperLevelIsInUse()
        {
            // Maintain Approval Flow refuses to delete an approver a path still names, on any of its ten levels.
            DbConnect conn = db.Open();
            Assert.True(conn.ExecuteNonQuery("insert into CLM_APP_PATH (APP_PATH_CODE, LEVEL1, LEVEL6) values ('LONG', 'E002', 'E001')"), conn.ErrMsg);
            Assert.True(new ClmAppApproverAdapter().IsApproverUsing(ref conn, "E001"));
            conn.CloseConnection();
        }

        [Fact]
        public void ApprovalFlowSetupFindsTheEmployeesOfASection()
        {
            // Finish keeps each flow's employees: the category query's rows filtered on the category's field.
            DbConnect conn = db.Open();
            var criteria = new ClmAppCriteriaItem { SectionCode = new List<string> { "HQ" } };
            Assert.True(new ClmAppFlowMasterAdapter().GetEmployeeBasedOnCategory(ref conn, "dtCategory", new DateTime(2026, 12, 1), criteria), conn.ErrMsg);
            var employees = new DataView(conn.dbDataSet.Tables["dtCategory"]) { RowFilter = db.Page<AppFlowSetup>().GetFilterCriteria("SEC") + " = 'HQ'" };
            Assert.Equal(2, employees.Count);
            conn.CloseConnection();
        }

        [Fact]
        public void DefaultFlowConfirmWithoutADefaultFlowKeepsTheEmployeesFlows()
        {
            // Define Default Flow's Confirm on flow group GF and query EO (E001), for which no default flow is defined.
            DbConnect conn = db.Open();
            Assert.True(conn.ExecuteNonQuery("insert into EMP_APPROVAL_FLOW (CO_ID, EMP_NO, FLOW_GROUP, LEVEL, SUPERVISOR_CODE, STANDIN, QUERY) values ('DEMO', 'E001', 'GF', 1, 'E002', '', 'EO')"), conn.ErrMsg);
            conn.CloseConnection();
            var page = db.Page<DefineDefaultFlow>();
            foreach (var pick in new[] { new { List = "ddlFlowGroup", Value = "GF" }, new { List = "ddlQuery", Value = "EO" } })
            {
                var list = (DropDownList)typeof(DefineDefaultFlow).GetField(pick.List, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(page);
                list.Items.Add(""); list.Items.Add(pick.Value); list.SelectedIndex = 1;
            }
            typeof(DefineDefaultFlow).GetMethod("btnConfirm_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(page, new object[] { null, EventArgs.Empty });

            conn = db.Open();
            object count = null;
            Assert.True(conn.ExecuteScalar("select count(*) from EMP_APPROVAL_FLOW where FLOW_GROUP = 'GF' and QUERY = 'EO'", false, ref count), conn.ErrMsg);
            Assert.Equal(1, Convert.ToInt32(count));
            conn.CloseConnection();
        }
    }
}

/*
 * Puts a login token naming the user, application and page into the HTTP session. It then saves a
 * changed leave code description through the audited save, passing the row as it stood before. The
 * audit header is read back by user and category, and its detail by the header's transaction
 * number. The header must carry the operation and the page as its module, and the DESC detail row
 * must hold both the old and new text.
 */
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Adapter;
using Lorrerex.eSolution.Class;
using Xunit;

namespace Lorrerex.Tests.eSolution
{
    /// <summary>
    /// An audited save (Leave Code Setup's "Update Code") writes its AUDITDET header and a AUDITDTL row per changed field,
    /// which System's Audit Trail (AuditLog.aspx) lists by user.
    /// </summary>
    public class AuditTrailTests
    {
        [Fact]
        public void AnAuditedSaveIsListedForItsUserWithTheFieldItChanged()
        {
            using (var data = new ESolutionDb())
            {
                // The header's user, category and module are expected to match this token's EmpNo,
                // EApplication and Page.
                System.Web.HttpContext.Current.Session["LoginToken"] = new Lorrerex.WebUtil.LoginToken { EmpNo = "E002", EApplication = "eLeave", Page = "Leave Code Setup" };
                DbConnect db = data.Open();
                Assert.True(db.OpenTable("select * from CODE where CATEGORY = 'LEA' and CODE = 'ANNU'", false, "old"), db.ErrMsg);
                // The row is read before the change so the audited save has the old value to
                // compare against.
                DataRow old = db.dbDataSet.Tables["old"].Rows[0];
                Assert.True(new CodeAdapter().SaveAudit(ref db, new CodeItem { Code = "ANNU", Description = "Annual Leave (new)" }, old));

                var prm = new AuditDETAdapter.Parameter();
                prm.Query.UserId = "E002";
                prm.Query.Category = "eLeave";
                Assert.True(AuditDETAdapter.Instance.Open(ref db, "det", prm), AuditDETAdapter.Instance.ErrMsg);
                DataTable det = db.dbDataSet.Tables["det"];
                Assert.Equal(1, det.Rows.Count);
                Assert.Equal("Update Code", det.Rows[0]["OPERATION"].ToString().Trim());
                Assert.Equal("Leave Code Setup", det.Rows[0]["MODULE"].ToString().Trim());

                var dtl = new AuditDTLAdapter.Parameter();
                // TRNNO is what links the header to its detail rows.
                dtl.Query.TRNNO = System.Convert.ToInt32(det.Rows[0]["TRNNO"]);
                Assert.True(AuditDTLAdapter.Instance.Open(ref db, "dtl", dtl), AuditDTLAdapter.Instance.ErrMsg);
                // Only the DESC field changed, so its detail row is picked out by that field name.
                DataRow desc = db.dbDataSet.Tables["dtl"].Select("FIELD = 'DESC'")[0];
                Assert.Equal("Annual Leave", desc["OLD_VALUE"].ToString().Trim());
                Assert.Equal("Annual Leave (new)", desc["NEW_VALUE"].ToString().Trim());
                db.CloseConnection();
            }
        }
    }
}

/*
 * Inserts a certificate for E001 through the certification adapter and checks two more operations
 * on the same connection. One test updates the certificate by ID to status N with a reason, and
 * the other deletes with an item that has no field set. After each operation the certificate is
 * read back to see what the database holds.
 */
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Adapter;
using Lorrerex.eSolution.Class;
using Xunit;

namespace Lorrerex.Tests.eSolution
{
    /// <summary>
    /// Certification View's Reject: the certificate turns N with the reason given (the reason the certificate mail reads).
    /// </summary>
    public class CertificationTests
    {
        [Fact]
        public void RejectingACertificateKeepsItsReason()
        {
            using (var data = new ESolutionDb())
            {
                DbConnect db = data.Open();
                var cert = new EmpCertification();
                Assert.True(cert.Insert(ref db, new EmpCertificationItem { EmpNo = "E001", LeaveCode = "ANNU", Status = "0", Remark = "medical" }), cert.ErrMsg);
                // ID 1 relies on the insert above being the table's first certificate.
                Assert.True(cert.Update(ref db, new EmpCertificationItem { ID = "1", Status = "N", Reason = "no stamp" }), cert.ErrMsg);
                var dt = new DataTable();
                Assert.True(cert.Open(ref db, new EmpCertificationItem { ID = "1" }, ref dt), cert.ErrMsg);
                db.CloseConnection();
                Assert.Equal("N", dt.Rows[0]["STATUS"].ToString().Trim());
                Assert.Equal("no stamp", dt.Rows[0]["REASON"].ToString().Trim());
            }
        }

        [Fact]
        public void ADeleteWithNoFilterRemovesNoCertificate()
        {
            using (var data = new ESolutionDb())
            {
                DbConnect db = data.Open();
                var cert = new EmpCertification();
                Assert.True(cert.Insert(ref db, new EmpCertificationItem { EmpNo = "E001", LeaveCode = "ANNU", Status = "0", Remark = "medical" }), cert.ErrMsg);
                // An item with no field set gives the delete nothing to filter on, and it must
                // report failure rather than remove rows.
                Assert.False(cert.Delete(ref db, new EmpCertificationItem()));
                var dt = new DataTable();
                Assert.True(cert.Open(ref db, new EmpCertificationItem { EmpNo = "E001" }, ref dt), cert.ErrMsg);
                db.CloseConnection();
                // The certificate inserted above must still be there.
                Assert.Equal(1, dt.Rows.Count);
            }
        }
    }
}

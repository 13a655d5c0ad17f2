using System;
using System.Data;
using System.IO;
using System.Linq;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.eClaim;
using Lorrerex.eSolution.eClaim.Business;
using Lorrerex.eSolution.eClaim.Core;
using Lorrerex.eSolution.eClaim.Core.DataObject;
using Lorrerex.eSolution.eClaim.Data;
using Lorrerex.eSolution.eClaim.Data.Adapter;
using NPOI.HSSF.UserModel;
using Xunit;

namespace Lorrerex.Tests.eClaim
{
    /// <summary>eClaim's administration jobs over the shipped schema: Claim Import's workbook and Migrate's attachments.</summary>
    public class SetupTests : IDisposable
    {
        readonly eCrew.ESolutionDb db = new eCrew.ESolutionDb("E002");
        readonly string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xls");

        public void Dispose()
        {
            db.Dispose();
            if (File.Exists(file)) File.Delete(file);
        }

        [Fact]
        public void ClaimImportReadsEachSheetUnderItsHeaderRow()
        {
            var book = new HSSFWorkbook();
            var sheet = book.CreateSheet("GEN");
            var header = sheet.CreateRow(0);
            header.CreateCell(0).SetCellValue("MEDICAL_DATE");
            header.CreateCell(1).SetCellValue("CURRENCY1");
            var row = sheet.CreateRow(1);
            var date = row.CreateCell(0);
            date.SetCellValue(new DateTime(2026, 12, 5));
            date.CellStyle = book.CreateCellStyle();
            date.CellStyle.DataFormat = HSSFDataFormat.GetBuiltinFormat("m/d/yy");
            row.CreateCell(1).SetCellValue(45.5);
            using (var stream = File.Create(file)) book.Write(stream);

            string error = string.Empty;
            DataSet ds = ImportHelper.GetDataSet(".xls", file, ref error);
            Assert.True(ds != null, error);
            DataTable dt = ds.Tables["GEN"];
            Assert.Equal(1, dt.Rows.Count);
            Assert.Equal("2026-12-05", dt.Rows[0]["MEDICAL_DATE"]);
            Assert.Equal("45.5", dt.Rows[0]["CURRENCY1"]);
        }

        [Fact]
        public void MigrateWritesTheZippedNameToTheClaimItRead()
        {
            DbConnect conn = db.Open();
            // A claim line is saved without DATE_SERIALNUM; the schema numbers it, which Migrate parses.
            Assert.True(conn.ExecuteNonQuery("insert into MEDICAL (REC_ID, EMPCODE, MEDICAL_CODE, FILE1) values ('R9', 'E001', 'GEN', 'receipt.jpg')"), conn.ErrMsg);
            var adapter = new BusinessLogicsAdapter();
            DataTable rows = adapter.GetAttachmentData(ref conn);
            Assert.Equal(1, rows.Rows.Count);
            var id = int.Parse(rows.Rows[0]["DATE_SERIALNUM"].ToString().Trim());

            Assert.True(adapter.UpdateZipAttachFile(ref conn, "receipt", id, 1), adapter.ErrMsg);
            var dt = new DataTable();
            Assert.True(conn.OpenTable("select FILE1 from MEDICAL where REC_ID = 'R9'", ref dt), conn.ErrMsg);
            Assert.Equal("receipt", dt.Rows[0][0].ToString().Trim());
            conn.CloseConnection();
        }

        [Fact]
        public void DdwTaxGlKeepsOneAccountForEachShippedTaxCode()
        {
            DbConnect conn = db.Open();
            // DDW Tax GL Code's tax list is the code category the ddw_tax_code setting names; a row whose tax code
            // another row has is refused, so each saved row needs a code of its own.
            var token = new EClaimToken(ref conn, "E002");
            DataTable taxCodes = new DropDownListDataManager().GetDropDownListCat(ref conn, token.DdwTaxCode, string.Empty).ToTable();
            Assert.Equal(2, taxCodes.Rows.Count);
            var adapter = new GlTaxAccCodeAdapter();
            for (int i = 0; i < 2; i++)
            {
                Assert.True(adapter.Insert(ref conn), conn.ErrMsg);
                DataTable rows = adapter.Get(ref conn);
                var item = new GlIntercoAccCodeItem { Id = Convert.ToInt32(rows.Rows[0]["ID"]), AccCode = "GST" + i, AccDesc = "Tax " + i, CompCode = taxCodes.Rows[i]["ID"].ToString() };
                Assert.False(adapter.CheckAccCode(ref conn, item));
                Assert.True(adapter.Update(ref conn, item), adapter.ErrMsg);
            }
            Assert.Equal(2, adapter.Get(ref conn).Rows.Count);
            conn.CloseConnection();
        }

        [Fact]
        public void EmailTrackerFindsTheClaimMailItLogged()
        {
            DbConnect conn = db.Open();
            // Each claim mail is logged with its transaction number, by which Email Tracker's Search finds it.
            var adapter = new EmailTrackerAdapter();
            adapter.InsertEmail(ref conn, false, "e002@demo.local", "e001@demo.local", "Claim approved", "body", "T100", true, string.Empty);
            DataTable rows = adapter.GetEmail(ref conn, DateTime.Today, DateTime.Today, string.Empty, string.Empty, "T100");
            Assert.True(rows != null, conn.ErrMsg);
            Assert.Equal("e001@demo.local", rows.Rows[0]["MAIL_TO"].ToString().Trim());
            conn.CloseConnection();
        }

        [Fact]
        public void ClaimMailIsBuiltUnderAHeaderWithoutColumns()
        {
            DbConnect conn = db.Open();
            // A header just added on Email Header Setup has no columns; the mail's claim details are its title row only.
            Assert.True(new EmailHeaderSetupAdapter().Insert(ref conn, "Bare"), conn.ErrMsg);
            var dt = new DataTable();
            Assert.True(conn.OpenTable("select max(EMAIL_HEADER_ID) from EMAILHEADER", ref dt), conn.ErrMsg);
            string header = new EmailBuilder().GenerateHeader(ref conn, Convert.ToInt32(dt.Rows[0][0]), "E001", "T1", "R1", false);
            Assert.EndsWith("Details</td></tr>", header);
            conn.CloseConnection();
        }

        [Fact]
        public void GlInterfaceExportsATransferredClaimOnTheShippedMapping()
        {
            DbConnect conn = db.Open();
            // An approved GEN claim that Transfer stamped with period 202612, cycle 1 (Export's picks).
            Assert.True(conn.ExecuteNonQuery("insert into MEDICAL (REC_ID, TRANS_NO, EMPCODE, MEDICAL_CODE, CLAIM_APPROVED, APPROVED_DATE, EMPLOYER_AMOUNT, GST_AMOUNT, PERIOD_TO_TRANSFER, CYCLE) values ('R1', 'T1', 'E001', 'GEN', 1, '2026-12-10', 40, 0, '202612', '1')"), conn.ErrMsg);
            var prm = new GLInterfaceAdapter.Parameter();
            prm.Query.PeriodToTransfer = "202612";
            prm.Query.Cycle = "1";
            DataTable claims = new GLInterfaceAdapter().GetGLData(ref conn, prm);
            GLMappingItem[] mapping = new GLAcctCodeAdapter().GetGLAccCode(ref conn, "").ToArray();
            GLCSTCodeItem[] cst = new GLCSTCodeSetupAdapter().GetGlCst(ref conn, "").ToArray();
            conn.CloseConnection();

            DataTable lines = db.Page<GLInterface>().ProcessData(claims, mapping, cst);
            Assert.Equal(1, lines.Rows.Count);
            Assert.Equal("-6100-00", lines.Rows[0]["New_Account"]);
            Assert.Equal(40.0, lines.Rows[0]["Debit"]);
        }

        [Theory]
        [InlineData("DEMO_GEN", "Receipt Date")]
        [InlineData("DEMO_TRQ", "From")]
        [InlineData("DEMO_TRX", "Date")]
        public void ShippedFormsStandAsTemplateControlReadsThem(string form, string secondHeader)
        {
            // Template Control reads Templates/Template rows by their Id; the claim screens read the same file's first table.
            string root = Path.GetDirectoryName(typeof(SetupTests).Assembly.Location);
            while (!File.Exists(Path.Combine(root, "host", "eSolution.sql"))) root = Path.GetDirectoryName(root);
            string path = Path.Combine(root, "005_LorrerexeSolutioneClaim", "src", "XML", form + ".xml");
            var doc = new System.Xml.XmlDocument();
            doc.Load(path);
            Assert.NotNull(doc.SelectSingleNode("Templates/Template[@Id='1']"));
            Assert.Equal(secondHeader, new TemplateHelper().GetTemplate(path).Header[1]);
        }
    }
}

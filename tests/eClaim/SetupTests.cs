using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Web.UI.WebControls;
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
        public void GlAccountCodeSetupReadsTheChosenMappingAndEveryClaimCode()
        {
            // GL Account Code Setup: all mappings, or the one whose ID is asked for; its claim list keeps the claim codes
            // no sub-code maps to, also beside a sub-code that maps to no claim yet.
            DbConnect conn = db.Open();
            Assert.True(conn.ExecuteNonQuery("insert into GL_MAPPING (MEDICAL_CODE, ACCOUNT_CODE, ACCOUNT_DESC, DR_CR) values ('TRX', '6200', 'Travel', 'DR')"), conn.ErrMsg);
            Assert.True(conn.ExecuteNonQuery("insert into CODE (CATEGORY, CODE, [DESC]) values ('SUB', 'TAXI', 'Taxi')"), conn.ErrMsg);
            var adapter = new GLAcctCodeAdapter();
            DataTable all = adapter.GetGlAccCode(ref conn, new GLAcctCodeAdapter.Parameter());
            Assert.True(all != null, conn.ErrMsg);
            Assert.Equal(new[] { "GEN", "TRX" }, all.Rows.Cast<DataRow>().Select(r => r["MEDICAL_CODE"].ToString().Trim()));
            var prm = new GLAcctCodeAdapter.Parameter();
            prm.Query.Id = all.Rows[1]["ID"].ToString();
            DataTable one = adapter.GetGlAccCode(ref conn, prm);
            Assert.Equal(new[] { "6200" }, one.Rows.Cast<DataRow>().Select(r => r["ACCOUNT_CODE"].ToString().Trim()));

            Assert.True(adapter.GetAllClaimCodeAndSubCode(ref conn, "dtCodes"), conn.ErrMsg);
            Assert.Contains("GEN ", conn.dbDataSet.Tables["dtCodes"].Rows.Cast<DataRow>().Select(r => r["CODE"].ToString().Trim() + " " + r["SUBCLAIM"].ToString().Trim()));
            conn.CloseConnection();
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
        public void MigrateReportsTheAttachmentItCouldNotZip()
        {
            DbConnect conn = db.Open();
            // The claim names an attachment that is not in the attachment folder, so it cannot be zipped.
            Assert.True(conn.ExecuteNonQuery("insert into MEDICAL (REC_ID, EMPCODE, MEDICAL_CODE, FILE1) values ('R9', 'E001', 'GEN', 'receipt.jpg')"), conn.ErrMsg);
            conn.CloseConnection();
            Migrate page = db.Page<Migrate>();
            typeof(Lorrerex.eSolution.Class.BasePage).GetField("DbConn", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(page, db.Open());
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + "/");
            try
            {
                Assert.Equal("receipt.jpg could not be zipped. <br /> ", page.MigrateOldAttachment("1", folder, "pw"));
            }
            finally
            {
                Directory.Delete(folder, true);
            }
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

        [Fact]
        public void GlInterfaceListsTheEmployeesAgainWhenTheCompanyChanges()
        {
            GLInterface page = db.Page<GLInterface>();
            var flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;
            var ddlEmp = (System.Web.UI.WebControls.DropDownList)typeof(GLInterface).GetField("ddlEmp", flags).GetValue(page);
            ddlEmp.DataTextField = "NAME";
            ddlEmp.DataValueField = "ID";
            typeof(GLInterface).GetMethod("ddlCompany_SelectedIndexChanged", flags).Invoke(page, new object[] { null, EventArgs.Empty });
            Assert.NotNull(ddlEmp.Items.FindByValue("E001"));
        }

        [Fact]
        public void GlInterfaceExportsOutsideTheGlAccessWindowOnlyForTheAdministrator()
        {
            // GL Interface opened without ?role= (as the admin menu opens it), no GL access window set up: E002 signed
            // in without eClaim's administrator right works as finance, whose export waits for the window; as the
            // administrator (the shipped E002@dm) he exports.
            Func<GLInterface, bool> exports = page =>
            {
                page.CheckRole();
                var flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;
                return ((System.Web.UI.WebControls.WebControl)typeof(GLInterface).GetField("btnExport", flags).GetValue(page)).Enabled;
            };
            Assert.False(exports(db.Page<GLInterface>()));
            DbConnect conn = db.Open();
            db.Context.Session["EClaimToken"] = new EClaimToken(ref conn, "E002");
            conn.CloseConnection();
            Assert.True(exports(db.Page<GLInterface>()));
        }

        [Fact]
        public void ClaimReportByApprovedDateKeepsItsClaimFilterForACohCompany()
        {
            DbConnect conn = db.Open();
            // Two claims approved in January 2025, transferred in the eClaim pay group's period 202501: GEN and TRX.
            Assert.True(conn.ExecuteNonQuery("insert into PGRP_TRX (PERIOD, PAY_GROUP, START_DATE, END_DATE) values ('202501', 'ECLAIM', '2025-01-01', '2025-01-31')"), conn.ErrMsg);
            Assert.True(conn.ExecuteNonQuery("insert into MEDICAL (REC_ID, TRANS_NO, EMPCODE, MEDICAL_CODE, CLAIM_APPROVED, APPROVED_DATE, PERIOD_TO_TRANSFER, CYCLE) values ('R1', 'T1', 'E001', 'GEN', 1, '2025-01-10', '202501', '1'), ('R2', 'T2', 'E001', 'TRX', 1, '2025-01-10', '202501', '1')"), conn.ErrMsg);
            var rpt = new Lorrerex.eSolution.eClaim.Report.ReportBase
            {
                LoginCompanyCode = "COH1", IsAdmin = true, LoginUser = "E002", EmpNo = "All", ClaimCode = "GEN", SubCode = "All", DepartmentCode = "All",
                SectionCode = "All", CostCentre = "All", CompanyCode = "", Status = "All", PeriodToTransfer = "All", DateType = "APPROVED_DATE",
                DateFrom = new DateTime(2025, 1, 1), DateTo = new DateTime(2025, 1, 31), SortBy = "EMP_NO", CutOffDateField = "NONE"
            };
            DataSet ds = new Lorrerex.eSolution.eClaim.Report.ClaimReportAdapter().GetClaimReport(ref conn, rpt);
            Assert.True(ds != null, conn.ErrMsg);
            Assert.Equal(new[] { "GEN" }, ds.Tables["REPORTCLAIM"].Rows.Cast<DataRow>().Select(r => r["MEDICAL_CODE"].ToString().Trim()));
            conn.CloseConnection();
        }

        class TransferPage : Transfer
        {
            public DateTime PostBack(DateTime from)
            {
                // The approved-date range as the browser posts it back with Process.
                typeof(System.Web.UI.Page).GetField("isPostBack", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(this, true);
                wdcStartDate.Value = from;
                Page_Load(this, EventArgs.Empty);
                return (DateTime)wdcStartDate.Value;
            }
        }

        [Fact]
        public void TransferKeepsTheApprovedDateRangePickedOnPostBack()
        {
            // Process reads the range after Page_Load; a range outside this month must reach it as picked.
            Assert.Equal(new DateTime(2025, 1, 1), db.Page<TransferPage>().PostBack(new DateTime(2025, 1, 1)));
        }

        class TemplatePage : DefineTemplate
        {
            class EditRow : System.Web.UI.ITemplate
            {
                public void InstantiateIn(System.Web.UI.Control cell)
                {
                    foreach (var box in new System.Web.UI.Control[] { new TextBox { ID = "txtClaimCode" }, new DropDownList { ID = "ddlTemplateFile" },
                        new TextBox { ID = "txtTemplateHeader" }, new TextBox { ID = "txtAllowanceCode" }, new CheckBox { ID = "chkIsTransportClaim" },
                        new CheckBox { ID = "chkPendingAmt" }, new CheckBox { ID = "chkCappingException" }, new DropDownList { ID = "ddlDependency" },
                        new System.Web.UI.HtmlControls.HtmlSelect { ID = "ddlCompanyCode" } })
                        cell.Controls.Add(box);
                }
            }

            // Claim Setup's grid (its markup's keys and eleven columns): the first template renamed, Edit and Update in
            // postbacks of their own, where the grid no longer holds the table it was bound to.
            public void Rename(params string[] codes)
            {
                gvClaimTemplate.DataKeyNames = new[] { "ID", "CODE" };
                for (int i = 0; i < 11; i++) gvClaimTemplate.Columns.Add(i == 2 ? new TemplateField { EditItemTemplate = new EditRow() } : new TemplateField());
                Controls.Add(gvClaimTemplate);
                Page_Load(this, EventArgs.Empty);
                foreach (string code in codes)
                {
                    gvClaimTemplate_RowEditing(this, new GridViewEditEventArgs(0));
                    gvClaimTemplate.DataSource = null;
                    ((TextBox)gvClaimTemplate.Rows[0].FindControl("txtClaimCode")).Text = code;
                    gvClaimTemplate_RowUpdating(this, new GridViewUpdateEventArgs(0));
                }
            }
        }

        [Fact]
        public void ClaimSetupCarriesEachRenameOfACodeIntoItsScheme()
        {
            // GEN renamed GENX and then back to GEN on the same screen: the benefit scheme's GEN row follows both times.
            db.Page<TemplatePage>().Rename("GENX", "GEN");
            DbConnect conn = db.Open();
            var dt = new DataTable();
            Assert.True(conn.OpenTable("select CLAIM_CODE from MEDSCH where CLAIM_CODE like 'GEN%'", ref dt), conn.ErrMsg);
            conn.CloseConnection();
            Assert.Equal(new[] { "GEN" }, dt.Rows.Cast<DataRow>().Select(r => r[0].ToString().Trim()));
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

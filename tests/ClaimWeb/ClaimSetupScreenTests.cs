/*
 * Replays the Claim setup screens' save and update steps against the shared database fixture. Some
 * tests call BaseHandler and the managers as the pages do. Others construct a page object without
 * the ASP.NET pipeline and reach its private grid fields, BindData and row handlers through
 * reflection. Those page tests build an HttpContext with an in-process session holding ClaimToken
 * and SignInToken, set HttpContext.Current only around the page calls, and supply small ITemplate
 * classes with the control IDs the handlers look up. Results are checked by reading the tables
 * back directly.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.Solution.Claim.Business.Handlers;
using Lorrerex.Solution.Claim.Business.Managers;
using Lorrerex.Solution.Claim.Core.Entities;
using Lorrerex.Solution.Claim.Core.Params;
using Lorrerex.Solution.Claim.Web.Base.Setup;
using Lorrerex.Solution.Shared.Core.Handlers;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Shared.Items;
using Lorrerex.Tests.SolutionShared;
using Xunit;

namespace Lorrerex.Tests.ClaimWeb
{
    /// <summary>
    /// 018's Claim setup screens (currency, grouping field, news, define template and setting, smart search) and
    /// Claim's menu, through the handlers and managers their pages call, on the shipped schema (host/Solution.sql).
    /// </summary>
    [Collection(SolutionSharedDb.Collection)]
    public class ClaimSetupScreenTests
    {
        [Fact]
        public void ACurrencyRateIsSavedAndAnOverlappingRangeFound()
        {
            using (ClaimWebTests.Db())
            {
                // BaseCurrencySetup: btnSave (ADD) the code, then gvCurrency_RowUpdating on an added row after the overlap check.
                var admin = ClaimWebTests.User("E001", "admin");
                var handler = new BaseHandler(admin);
                var currencies = new CurrencyManager(admin);
                // The code row is inserted first; IsCodeExist then finds it by code alone.
                handler.Insert<CurrencyEntity>(new CurrencyEntity { Code = "USD", Description = "US Dollar" });
                Assert.True(currencies.IsCodeExist("USD"));
                // One rate covering a whole calendar year is stored, which gives the range the two
                // overlap checks below are measured against.
                handler.Insert<CurrencyDetailEntity>(new CurrencyDetailEntity { CurrencyCode = "USD", StartDate = new DateTime(2026, 1, 1), EndDate = new DateTime(2026, 12, 31), ExchangeRate = 1.35 });
                // A range starting halfway through the stored year and running into the next
                // shares about half a year with it, so it counts as overlapped.
                Assert.True(currencies.IsDateOverlapped(0, "USD", new DateTime(2026, 6, 1), new DateTime(2027, 5, 31)));
                // A range starting the day after the stored end touches nothing, so a range that
                // only follows the stored one is not an overlap.
                Assert.False(currencies.IsDateOverlapped(0, "USD", new DateTime(2027, 1, 1), new DateTime(2027, 12, 31)));
                var rates = handler.Get<CurrencyDetailEntity>(new CurrencyDetailParam { Field = CurrencyDetailParam.Fields.All, Query = { CurrencyCode = "USD" }, OrderBy = CurrencyDetailParam.OrderBys.StartDate });
                Assert.Equal(1.35, Convert.ToDouble(rates.Rows.Cast<DataRow>().Single()["EXCHANGE_RATE"]));
            }
        }

        [Fact]
        public void AFieldGroupIsListedWithTheKeysItsGridEdits()
        {
            using (ClaimWebTests.Db())
            {
                // BaseGroupFieldSetup.gvGroupField_RowUpdating on an added row; BindData lists it (DataKeyNames ID, GROWID).
                var handler = new BaseHandler(ClaimWebTests.User("E001", "admin"));
                // InsertReturnId gives the new header's id, which becomes the detail's LinkId and
                // ties the REMARK field to MEAL and LUNCH.
                var id = handler.InsertReturnId<GroupFieldEntity>(new GroupFieldEntity { ClaimCode = "MEAL", SubClaim = "LUNCH" });
                handler.Insert<GroupFieldDetailEntity>(new GroupFieldDetailEntity { LinkId = id, Field = "REMARK", IsRequired = true });
                // Single requires the one detail to come back as exactly one row for the claim and
                // sub-claim pair.
                var row = new GroupFieldManager(ClaimWebTests.User("E001", "admin")).GetGroupField("MEAL", "LUNCH").Rows.Cast<DataRow>().Single();
                Assert.Equal(id, Convert.ToInt32(row["ID"]));
                // GROWID has to be a positive value, which is all the test demands of it.
                Assert.True(Convert.ToInt32(row["GROWID"]) > 0);
                Assert.Equal("REMARK", row["FIELD"].ToString().Trim());
            }
        }

        [Fact]
        public void TheNewsAndAClaimSettingAreSavedIntoTheirRows()
        {
            using (var db = ClaimWebTests.Db())
            {
                // BaseNewsEditor.btnSave updates the shipped CLM row; BaseDefineSettingConfig's Create inserts a setting, Save updates it.
                var handler = new BaseHandler(ClaimWebTests.User("E001", "admin"));
                // Update finds its target through Conditions (Category = CLM) rather than an Id,
                // and the read below uses the same category.
                handler.Update(new NewsEntity { News = "Claims close on the 25th.", Conditions = new[] { new ConditionItem { Name = "Category", Value = "CLM" } } });
                Assert.Equal("Claims close on the 25th.", handler.GetEntity<NewsEntity>(new NewsParam { Field = NewsParam.Fields.News, Query = { Category = "CLM" } }).News);

                // The setting is inserted without an id, so its id is read back by scheme, claim
                // code and category before it is updated.
                handler.Insert<SettingEntity>(new SettingEntity { Category = "MED", BenefitScheme = "STD", ClaimCode = "MEAL", SettingKey = "1", SettingValue = "True" });
                var param = new SettingParam { Field = SettingParam.Fields.All, Query = { BenefitScheme = "STD", ClaimCode = "MEAL", Category = "MED" } };
                var id = Convert.ToInt32(handler.Get<SettingEntity>(param).Rows[0]["ID"]);
                // The update carries the id and every key field again and changes only
                // SettingValue, from True to False; the query reads the row back by that id.
                handler.Update<SettingEntity>(new SettingEntity { Id = id, ClaimCode = "MEAL", Category = "MED", BenefitScheme = "STD", SettingKey = "1", SettingValue = "False" });
                Assert.Equal("False", db.Scalar("SELECT SETTINGVALUE FROM CLM_SETTING WHERE ID = " + id).ToString().Trim());
            }
        }

        [Fact]
        public void DefineTemplateRenamesAnEditedCodeInTheEntitlementsAndGlAccountsEachTime()
        {
            using (var db = ClaimWebTests.Db())
            {
                // Two requests, each an Update of MEAL's row on gvClaimTemplate: the rename is carried into EMPCLAIM and
                // CLM_GL_MAPPING from the page's snapshot of the codes (VsTemplate), which each update keeps for the next.
                db.Run("INSERT INTO EMPCLAIM ([YEAR], EMPCODE, MEDICAL_CODE, ENTITLE) VALUES ('2026', 'E001', 'MEAL', 300)", "INSERT INTO CLM_GL_MAPPING (COMPANY, CLAIM_CODE) VALUES ('ACME', 'MEAL')");
                // Both simulated requests run as the same admin credential.
                var admin = ClaimWebTests.User("ADMIN", "admin");
                object snapshot = null;
                // Two renames in a row, MEAL to TAXI and then TAXI to CAB. The final asserts see
                // CAB in both tables, which only happens if the snapshot kept by the first update
                // already names TAXI.
                foreach (var code in new[] { "TAXI", "CAB" })
                {
                    // Each pass gets a fresh HttpContext and session, as a separate request would;
                    // only the snapshot links the two passes.
                    var ctx = new HttpContext(new HttpRequest("", "http://127.0.0.1/Solution/Claim/Setup/DefineTemplate.aspx", ""), new HttpResponse(TextWriter.Null));
                    SessionStateUtility.AddHttpSessionStateToContext(ctx, new HttpSessionStateContainer("s", new SessionStateItemCollection(),
                        new HttpStaticObjectsCollection(), 10, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
                    // The session holds the tokens the page reads: ClaimToken from a handler built
                    // for admin, and a SignInToken for the same login.
                    ctx.Session["ClaimToken"] = new BaseHandler(admin).ClaimToken;
                    ctx.Session["SignInToken"] = new SignInToken { Company = SolutionSharedDb.Company, LoginId = "ADMIN" };
                    // The page is constructed directly, so no page life cycle runs; the fields a
                    // request would fill (BasePage's _credential and the grid) are set by
                    // reflection instead.
                    var page = new BaseDefineTemplate();
                    // This context is current only for the page calls below and is cleared at the
                    // end of the pass.
                    HttpContext.Current = ctx;
                    typeof(Lorrerex.Solution.Web.Base.BasePage).GetField("_credential", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(page, admin);
                    // EditIndex 0 puts the first bound row into edit mode so that EditRow is
                    // instantiated in it; the test takes that row to be MEAL's.
                    var grid = new GridView { AutoGenerateColumns = false, DataKeyNames = new[] { "ID", "CODE" }, EditIndex = 0 };
                    grid.Columns.Add(new TemplateField { EditItemTemplate = new EditRow() });
                    typeof(BaseDefineTemplate).GetField("gvClaimTemplate", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(page, grid);
                    // After binding, grid.DataSource still holds the bound codes, and the first
                    // pass stores them as VsTemplate.
                    typeof(BaseDefineTemplate).GetMethod("BindData", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(page, new object[] { false });
                    // ViewState is protected on Control, so it is fetched by reflection to plant
                    // the snapshot and read it back.
                    var viewState = (StateBag)typeof(Control).GetProperty("ViewState", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(page, null);
                    viewState["VsTemplate"] = code == "TAXI" ? grid.DataSource : snapshot; // the first load's snapshot, then the one the last update kept
                    grid.DataSource = null; // a postback's grid comes back from its view state
                    ((TextBox)grid.Rows[0].FindControl("txtCode")).Text = code;
                    // The handler is invoked as the grid would raise it, with the grid as sender
                    // and the edited row index 0.
                    typeof(BaseDefineTemplate).GetMethod("gvClaimTemplate_RowUpdating", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(page, new object[] { grid, new GridViewUpdateEventArgs(0) });
                    // Whatever the handler left in VsTemplate seeds the next pass.
                    snapshot = viewState["VsTemplate"];
                    // Cleared so a later test does not run against this pass's context.
                    HttpContext.Current = null;
                }
                // The unfiltered queries rely on the two inserts above being the only rows in
                // EMPCLAIM and CLM_GL_MAPPING.
                Assert.Equal("CAB", db.Scalar("SELECT MEDICAL_CODE FROM EMPCLAIM").ToString().Trim());
                Assert.Equal("CAB", db.Scalar("SELECT CLAIM_CODE FROM CLM_GL_MAPPING").ToString().Trim());
            }
        }

        /// <summary>The boxes gvClaimTemplate_RowUpdating reads from the edited row (DefineTemplate.aspx's edit templates).</summary>
        class EditRow : ITemplate
        {
            /// <summary>
            /// Creates every control the edit row needs, empty, with the IDs from the page's
            /// markup; only txtCode is filled in later, and ddlCompanyCode is the project's
            /// UiMultiSelect rather than a framework list.
            /// </summary>
            public void InstantiateIn(Control row)
            {
                foreach (var id in new[] { "txtCode", "txtDesc", "txtSupQuery", "txtRangeAmount" }) row.Controls.Add(new TextBox { ID = id });
                foreach (var id in new[] { "ddlTemplateFile", "ddlAllowanceCode", "ddlIsNegativeClaim", "ddlDependant" }) row.Controls.Add(new DropDownList { ID = id });
                foreach (var id in new[] { "chkIsTransportClaim", "chkIsIncludePending", "chkCappingException", "chkIsHiddenClaim" }) row.Controls.Add(new CheckBox { ID = id });
                row.Controls.Add(new Lorrerex.Web.Controls.UiMultiSelect { ID = "ddlCompanyCode" });
            }
        }

        [Fact]
        public void DefineSettingKeepsATravelCodesProcessMethodWhenItsRowIsUpdated()
        {
            using (var db = ClaimWebTests.Db())
            {
                // BaseDefineSetting: Edit, then Update, a travel request code's row on gvClaimSetting without changing it.
                db.Run("INSERT INTO CODE (CODE, [DESC], [CATEGORY], PROCESS_METHOD, METHOD, IS_REQUEST_FORM) VALUES ('TRIP', 'Trip', 'MED', 'default_travel', 'C', 1)");
                var admin = ClaimWebTests.User("ADMIN", "admin");
                var ctx = new HttpContext(new HttpRequest("", "http://127.0.0.1/Solution/Claim/Setup/DefineSetting.aspx", ""), new HttpResponse(TextWriter.Null));
                SessionStateUtility.AddHttpSessionStateToContext(ctx, new HttpSessionStateContainer("s", new SessionStateItemCollection(),
                    new HttpStaticObjectsCollection(), 10, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
                ctx.Session["ClaimToken"] = new BaseHandler(admin).ClaimToken;
                ctx.Session["SignInToken"] = new SignInToken { Company = SolutionSharedDb.Company, LoginId = "ADMIN" };
                var page = new BaseDefineSetting();
                HttpContext.Current = ctx;
                typeof(Lorrerex.Solution.Web.Base.BasePage).GetField("_credential", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(page, admin);
                var grid = new GridView { AutoGenerateColumns = false, DataKeyNames = new[] { "ID", "CODE" } };
                grid.Columns.Add(new TemplateField { EditItemTemplate = new SettingEditRow() });
                // The page's private gvClaimSetting_RowDataBound is attached through
                // CreateDelegate, so binding here also runs the row code the page runs.
                grid.RowDataBound += (GridViewRowEventHandler)Delegate.CreateDelegate(typeof(GridViewRowEventHandler), page, "gvClaimSetting_RowDataBound");
                typeof(BaseDefineSetting).GetField("gvClaimSetting", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(page, grid);
                var bindData = typeof(BaseDefineSetting).GetMethod("BindData", BindingFlags.NonPublic | BindingFlags.Instance);
                // The first bind only lists the rows, so that TRIP's position can be found.
                bindData.Invoke(page, null);
                // TRIP's row is found by its second data key, CODE, with padding trimmed; Single
                // fails if TRIP is not listed exactly once.
                grid.EditIndex = Enumerable.Range(0, grid.Rows.Count).Single(i => grid.DataKeys[i].Values[1].ToString().Trim() == "TRIP");
                // Rebinding with EditIndex set instantiates SettingEditRow in TRIP's row, where
                // the row handler fills its controls.
                bindData.Invoke(page, null);
                // The update gets the same index, so it reads the controls of TRIP's edited row
                // without any change to them.
                typeof(BaseDefineSetting).GetMethod("gvClaimSetting_RowUpdating", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(page, new object[] { grid, new GridViewUpdateEventArgs(grid.EditIndex) });
                HttpContext.Current = null;
                Assert.Equal("default_travel", db.Scalar("SELECT PROCESS_METHOD FROM CODE WHERE CODE = 'TRIP'").ToString().Trim());
            }
        }

        /// <summary>The controls gvClaimSetting_RowUpdating reads from the edited row (DefineSetting.aspx's edit templates).</summary>
        class SettingEditRow : ITemplate
        {
            /// <summary>
            /// Only the process method, prorate method and travel-request flag controls are
            /// created, because these are the ones the update reads.
            /// </summary>
            public void InstantiateIn(Control row)
            {
                row.Controls.Add(new DropDownList { ID = "ddlProrateMethod" });
                row.Controls.Add(new DropDownList { ID = "ddlProcessMethod" });
                row.Controls.Add(new HiddenField { ID = "hidIsTravelRequest" });
            }
        }

        [Fact]
        public void MealsPurposeFieldSearchesThePurposeCodes()
        {
            using (ClaimWebTests.Db())
            {
                // ClaimDataGrid's SmartSearch field hands its SelectCat to SmartSearch.aspx, whose BindData opens it.
                var dir = Directory.GetCurrentDirectory();
                while (!Directory.Exists(Path.Combine(dir, "host"))) dir = Path.GetDirectoryName(dir);
                // DEMO_MEAL.xml is read into a DataSet whose Template table holds one row per form
                // field; exactly one field may have FieldType SmartSearch.
                var form = new DataSet();
                form.ReadXml(Path.Combine(dir, "017_LorrerexSolutionClaimWeb", "src", "Template", "Xml", "DEMO_MEAL.xml"));
                var sql = form.Tables["Template"].Select("FieldType = 'SmartSearch'").Single()["SelectCat"].ToString();
                // Open runs the field's SelectCat text as given, with no parameters.
                var codes = new BaseHandler(ClaimWebTests.User("E001", "emp")).Open(sql, null, null);
                // Rows are sorted by CODE and written as code:description with padding trimmed, so
                // exactly the two purpose codes must come back in this order.
                Assert.Equal(new[] { "CLIENT:Client meeting", "OT:Overtime" }, codes.Select("", "CODE").Select(r => r["CODE"].ToString().Trim() + ":" + r["DESC"].ToString().Trim()));
            }
        }

        [Fact]
        public void SmartSearchOpensTheQueryItsFieldLeftNotOneTypedInItsAddress()
        {
            // Claim Input's SmartSearch field (ClmEditSmartSearchTemplate) links SmartSearch.aspx, whose Sql BindData opens.
            const string purposes = "SELECT CODE, [DESC] FROM CODE WHERE CATEGORY = 'PURPOSE'";
            // One session container is shared by the Claim Input request and each SmartSearch
            // request, so anything the Claim Input request stores in the session is visible to the
            // later ones.
            var session = new HttpSessionStateContainer("s", new SessionStateItemCollection(), new HttpStaticObjectsCollection(), 10, true,
                HttpCookieMode.UseCookies, SessionStateMode.InProc, false);
            // Builds a SmartSearch page for the given query string, lets GetRequestKeys read that
            // request, and returns the Sql the page settles on.
            Func<string, string> sql = query =>
            {
                // The page is constructed while no context is current.
                HttpContext.Current = null; // mono's Page reads its configuration without a request
                var page = new Lorrerex.Solution.Claim.Web.Base.Application.BaseSmartSearch();
                var ctx = new HttpContext(new HttpRequest("", "http://127.0.0.1/Solution/Claim/Application/SmartSearch.aspx", query), new HttpResponse(TextWriter.Null));
                SessionStateUtility.AddHttpSessionStateToContext(ctx, session);
                // Page's private fields for the context, request and response are found by their
                // types and set, because no pipeline attaches them.
                foreach (object part in new object[] { ctx, ctx.Request, ctx.Response })
                    typeof(Page).GetFields(BindingFlags.Instance | BindingFlags.NonPublic).First(f => f.FieldType == part.GetType()).SetValue(page, part);
                HttpContext.Current = ctx;
                typeof(Lorrerex.Solution.Web.Base.BasePage).GetMethod("GetRequestKeys", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(page, null);
                return page.Sql;
            };
            try
            {
                // Claim Input's request, in the same session, binds the field's row.
                HttpContext.Current = new HttpContext(new HttpRequest("", "http://127.0.0.1/Solution/Claim/Application/ClaimInput.aspx", ""), new HttpResponse(TextWriter.Null));
                // The Claim Input request joins the shared session before the template binds.
                SessionStateUtility.AddHttpSessionStateToContext(HttpContext.Current, session);
                // A one-row table with an empty STRING1 column is the data the field's row binds
                // to.
                var rows = new DataTable();
                rows.Columns.Add("STRING1");
                rows.Rows.Add("");
                var item = new DataGridItem(0, 0, ListItemType.EditItem) { DataItem = rows.DefaultView[0], ClientIDMode = ClientIDMode.AutoID }; // as the page's grid gives
                var cell = new TableCell();
                item.Cells.Add(cell);
                // The template gets the column name and the purposes query, and binding the item
                // lets its controls take the row's data.
                new Lorrerex.Solution.Claim.Web.Base.Controls.ClaimGrid.GridTemplate.ClmEditSmartSearchTemplate("STRING1", 100, purposes, "", "").InstantiateIn(cell);
                item.DataBind();
                // The second control in the cell is the search button. Its client click carries a
                // SmartSearch address, and the query string is cut from just after the first ? up
                // to the first '); for example, ...aspx?k=1') gives k=1.
                var link = ((ImageButton)cell.Controls[1]).OnClientClick;
                var query = link.Substring(link.IndexOf('?') + 1, link.IndexOf("')") - link.IndexOf('?') - 1);

                // Feeding that query string to a new SmartSearch request gives back the purposes
                // query the field was built with.
                Assert.Equal(purposes, sql(query));
                // A query string that carries SQL under sql= yields an empty Sql, so text in the
                // address is not what the page opens.
                Assert.Equal("", sql("sql=" + HttpUtility.UrlEncode("SELECT EMP_NO AS CODE, EMP_NAME AS [DESC] FROM EMPLOYEE")));
            }
            finally { HttpContext.Current = null; }
        }

        [Fact]
        public void E002sClaimMenuShowsTheEntryPanelAndTheItemsTheShippedSwitchesTurnOn()
        {
            using (ClaimWebTests.Db())
            {
                // Index's Claim menu: the shipped menu_Claim.xml through MenuHandler with 018's SolutionProcess.GetMenu.
                var dir = Directory.GetCurrentDirectory();
                while (!Directory.Exists(Path.Combine(dir, "host"))) dir = Path.GetDirectoryName(dir);
                // MenuHandler reads the shipped Menu folder; LoadMenu returns the Claim menu's
                // Role and MenuItem tables.
                var handler = new MenuHandler(new CredentialToken { Company = SolutionSharedDb.Company }, Path.Combine(dir, "048_LorrerexSolutionWeb", "src", "Menu"));
                var menu = handler.LoadMenu("Claim");
                var ctx = new HttpContext(new HttpRequest("", "http://127.0.0.1/Solution/Index.aspx", ""), new HttpResponse(TextWriter.Null));
                SessionStateUtility.AddHttpSessionStateToContext(ctx, new HttpSessionStateContainer("s", new SessionStateItemCollection(),
                    new HttpStaticObjectsCollection(), 10, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
                HttpContext.Current = ctx;
                // E002 is signed in as an ordinary employee, with ClaimToken built for the same
                // number and role emp.
                ctx.Session["SignInToken"] = new SignInToken { LoginId = "E002", EmpNo = "E002", Company = SolutionSharedDb.Company };
                ctx.Session["ClaimToken"] = new BaseHandler(ClaimWebTests.User("E002", "emp")).ClaimToken;
                // GetMenu reads the session tokens, so it runs while this context is current; its
                // Items then feed both the role and item processing.
                var actions = new Lorrerex.Solution.Claim.Web.Base.Core.SolutionProcess().GetMenu("Claim");
                HttpContext.Current = null;
                var roles = handler.ProcessRoleMenu(menu.Tables["Role"], actions.Items, menu.Tables["MenuItem"]);
                var items = handler.ProcessMenuItem(menu.Tables["MenuItem"], actions.Items);
                // An item counts as shown only when its own VISIBLE is Y and a visible role row
                // exists for its ROLE_ID; the tags of those items are compared.
                var visible = items.Select("VISIBLE = 'Y'").Where(r => roles.Select("VISIBLE = 'Y' AND ROLE_ID = '" + r["ROLE_ID"] + "'").Any())
                    .Select(r => r["TAG"].ToString()).ToArray();
                Assert.Contains("clmEntryChart", visible);
                Assert.Contains("clmEmpPassword", visible);
                Assert.DoesNotContain("clmEntryReportLog", visible); // rpt_service is not shipped
            }
        }
    }
}

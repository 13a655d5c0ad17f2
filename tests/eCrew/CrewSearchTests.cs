/*
 * Drives the crew search page's load in-process. A calendar row is inserted for one crew member,
 * and an eCrew token and admin access are put in the session. The page's request is then replaced
 * through reflection, so its query string carries the all mode and a one-day range. A small
 * subclass adds the grid columns and page-size choice that the page's markup would otherwise
 * create. The record message the load writes is checked afterwards.
 */
using System.Linq;
using System.Reflection;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.eCrew;
using Lorrerex.eSolution.eCrew.Tool;
using Lorrerex.WebUtil;
using Xunit;

namespace Lorrerex.Tests.eCrew
{
    /// <summary>
    /// The crew search pane (Tool/CrewSearch.aspx?mode=all) as the administrator opens it from eCrew's setup screens:
    /// the administrator's role has no rigs, so the pane lists every crew member of the dates.
    /// </summary>
    public class CrewSearchTests : System.IDisposable
    {
        readonly ESolutionDb db = new ESolutionDb("ADMIN");

        public void Dispose() => db.Dispose();

        class Pane : CrewSearch
        {
            public string Open()
            {
                ClientIDMode = ClientIDMode.AutoID;
                Controls.Add(grdEmployees);
                ddlPageSize.Items.Add("100");
                grdEmployees.Columns.Add(new TemplateColumn { ItemTemplate = new Labels() });
                // Together with the template column this makes nine columns, the same count as the
                // labels Labels adds to each row.
                for (int i = 1; i < 9; i++) grdEmployees.Columns.Add(new BoundColumn());
                // Page_Load is called directly with a null sender and null arguments, so the
                // request, the session and the controls must already be in place.
                Page_Load(null, null);
                return valRecordMsg.Text;
            }
        }

        /// <summary>The labels the markup's grid columns hold (the page gives each a tooltip).</summary>
        class Labels : ITemplate
        {
            public void InstantiateIn(Control row)
            {
                foreach (string id in new[] { "lblEmpNo", "lblEmpName", "lblOcuDesc", "lblRigDesc", "lblShiftDesc", "lblCrewGroupDesc", "lblPlanStatus", "lblActualStatus", "lblDetailStatus" })
                    row.Controls.Add(new Label { ID = id });
            }
        }

        [Fact]
        public void AdministratorWithoutRigsListsTheCrew()
        {
            DbConnect conn = db.Open();
            Assert.True(conn.ExecuteNonQuery("insert into CREW_EMP_CLD (EMP_NO, RIG_CODE, SHIFT_CODE, CREW_GROUP, [DATE], [YEAR], PLAN_STATUS, ACTUAL_STATUS) values ('E001', 'RIG1', 'DAY', 'A', '2024-03-04', '2024', 'O', 'O')"), conn.ErrMsg);
            conn.CloseConnection();
            db.Context.Session["ECrewToken"] = new ECrewToken();
            LoginSession.ECrewAccess = "admin";

            var pane = db.Page<Pane>();
            // Page holds its request in a private field of type HttpRequest. The first such field
            // is overwritten, so the page reads this URL and query string instead of the test
            // context's.
            typeof(Page).GetFields(BindingFlags.Instance | BindingFlags.NonPublic).First(f => f.FieldType == typeof(HttpRequest))
                .SetValue(pane, new HttpRequest("", "http://127.0.0.1/eSolution/eCrew/Tool/CrewSearch.aspx", "mode=all&start_date=2024-03-04&end_date=2024-03-04"));
            // Exactly the one row inserted above must be found for that single day.
            Assert.Equal("1 records found.", pane.Open());
        }
    }
}

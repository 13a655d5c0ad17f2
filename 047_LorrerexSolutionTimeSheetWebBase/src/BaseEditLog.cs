/*
 * Shows the update history of one timesheet record named by the "id" request key. BindData loads
 * the parent change rows, then the row-bound handler fills each row's nested grid with that row's
 * detail entries, limited to a fixed list of fields.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.Misc;
using static Lorrerex.Shared.Resource;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.TimeSheet.Web.Base.Core;
using Lorrerex.Web.Misc.MsgBoxs;

namespace Lorrerex.Solution.TimeSheet.Web.Base {
  public class BaseEditLog : BasePage {
    protected GridView gvRecord;
    protected void Page_Load(object sender, EventArgs e) {
      if(!IsPostBack) {
        // Without an id the grid is never bound and the page shows no history.
        if((RequestKeys["id"] != null)) {
          this.BindData(Extensions.ToIntNull(RequestKeys["id"]));
        }
      }
    }
    private void BindData(int? id) {
      RecordParam cp = new RecordParam();
      cp.Query.Action = "Update";
      cp.Query.Module = "TimeSheet";
      cp.Query.RecordId = id;
      DataTable dtResult = Handler.Get<RecordEntity>(cp);
      this.gvRecord.DataSource = dtResult;
      this.gvRecord.DataBind();
    }
    protected void gvRecord_RowDataBound(object sender, GridViewRowEventArgs e) {
      if((e.Row.RowType == DataControlRowType.DataRow)) {
        int id = Extensions.ToInt(DataBinder.Eval(e.Row.DataItem, "Id"));
        GridView gvRecordItem = (GridView)e.Row.FindControl("gvRecordItem");
        if((gvRecordItem == null)) {
          return;
        }
        // One detail query runs per parent row, keyed by that row's Id.
        RecordDetailParam p = new RecordDetailParam();
        p.Query.LinkId = id;
        DataView dv = new DataView(Handler.Get<RecordDetailEntity>(p));
        // Only changes to these seven fields are shown; all other detail fields are dropped.
        dv.RowFilter = "FIELD IN (\'TIMEIN\', \'TIMEOUT\', \'ACTUAL_SHIFT\', \'EMP_REMARK\', \'SUP_REMARK\', \'DISABLED\', \'STATUS\')";
        DataTable dtRecordItem = dv.ToTable();
        gvRecordItem.DataSource = dtRecordItem;
        gvRecordItem.DataBind();
      }
    }
  }
}

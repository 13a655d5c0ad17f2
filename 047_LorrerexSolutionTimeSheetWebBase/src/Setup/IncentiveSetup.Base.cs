/*
 * An editable grid of incentive rows grouped by code, with the whole incentive table cached in
 * ViewState under "dtIncentive". GetData reloads that cache, FillDdlCode builds the distinct
 * sorted code list from it, and BindData shows only the selected code's rows ordered by SORT_NO.
 * Row commands move a row up or down, add a blank row in edit mode, edit, cancel, delete, or save
 * through Handler and IncentiveHandler. Each change that reaches the database reloads the cache
 * before rebinding. Row order within a code lives in SORT_NO: delete calls UpdateSortNo, and an
 * insert takes the code's row count.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.WebControls.Expressions;

using Lorrerex.Solution.Shared.Tokens;

using Lorrerex.Misc;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.TimeSheet.Web.Base.Core;
using Lorrerex.Solution.Web.Base.Controls;
using Lorrerex.Web.Misc;
using Lorrerex.Solution.Web.Base.Core;
using Lorrerex.Solution.TimeSheet.Params;
using Lorrerex.Shared.Entities;
using static Lorrerex.Shared.Resource.Messages;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Interfaces;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.TimeSheet.Entities;
using Lorrerex.Solution.TimeSheet.Handlers;
using Lorrerex.Solution.TimeSheet.Items;
using Lorrerex.Solution.TimeSheet.Managers;
using Lorrerex.Solution.TimeSheet.Reports;
using Lorrerex.Web.Controls;
using Lorrerex.Web.Misc.MsgBoxs;

namespace Lorrerex.Solution.TimeSheet.Web.Base.Setup
{
    public class BaseIncentiveSetup : Lorrerex.Solution.TimeSheet.Web.Base.Core.BasePage
    {
        /// <summary>
        /// The selected code drives the row filter in BindData, gvIncentive_RowDataBound,
        /// gvIncentive_RowDeleting and the sort-number calls.
        /// </summary>
        protected DropDownList ddlCode;
        protected GridView gvIncentive;

        #region "Method"
        protected void Page_Load(object sender, EventArgs e)
        {
            // The order matters: the cache must exist before the codes are listed, and the codes
            // must be listed before the grid can filter on a selected one.
            if (!Page.IsPostBack)
            {
                GetData();
                FillDdlCode();
                BindData();
            }
        }

        protected void ddlCode_SelectedIndexChanged(object sender, EventArgs e)
        {
            // This rebinds from the cached table only, with no database read.
            BindData();
        }

        #endregion

        #region "Event"
        protected void gvIncentive_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
        {
            gvIncentive.EditIndex = -1;
            // Reloading the cache drops any blank row left there by Add, because that row lives
            // only in the ViewState table.
            GetData();
            BindData();
        }

        protected void gvIncentive_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            int sortNo;
            // The argument is read as "id,sortNo": for "12,3" the row id is 12 and its sort number
            // is 3.
            string[] dataArr = e.CommandArgument.ToTrim().Split(',');
            switch (e.CommandName)
            {
                case "Up":
                    sortNo = dataArr[1].ToInt();
                    new IncentiveHandler(this.Credential).UpdateSortNo_Up(ddlCode.SelectedValue.ToTrim(), sortNo, dataArr[0].ToInt());
                    GetData();
                    BindData();
                    break;

                case "Down":
                    sortNo = dataArr[1].ToInt();
                    new IncentiveHandler(this.Credential).UpdateSortNo_Down(ddlCode.SelectedValue.ToTrim(), sortNo, dataArr[0].ToInt());
                    GetData();
                    BindData();
                    break;

                case "Add":
                    // Add is ignored while any row is in edit mode, so at most one unsaved blank
                    // row can exist.
                    if (gvIncentive.EditIndex > -1)
                    {
                        return;
                    }

                    // The blank row has a null SORT_NO, which a DataView sorts before all values,
                    // so EditIndex 0 lands on it.
                    BindData(true);
                    break;
            }
        }

        protected void gvIncentive_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                // While a row is being edited, the Up and Down links are left as the template
                // renders them.
                if (gvIncentive.EditIndex > -1)
                {
                    return;
                }

                LinkButton lnkUp = (LinkButton)e.Row.FindControl("lbtnUp");
                LinkButton lnkDown = (LinkButton)e.Row.FindControl("lbtnDown");
                if (lnkUp != null)
                {
                    lnkUp.Visible = !(e.Row.RowIndex == 0);
                }
                if (lnkDown != null)
                {
                    // The last grid row is found by counting the cached rows of the selected code.
                    // With 4 such rows, row index 3 hides Down. Single quotes are doubled so that
                    // the code stays a valid filter literal.
                    DataRow[] rows = ((DataTable)this.ViewState["dtIncentive"]).Select(string.Format("CODE = '{0}'", ddlCode.SelectedValue.ToTrim().Replace("'", "''")));
                    lnkDown.Visible = !(e.Row.RowIndex == rows.Length - 1);
                };
            }
        }

        protected void gvIncentive_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
            // The first two data key values are taken as the row id and its sort number.
            int id = gvIncentive.DataKeys[e.RowIndex].Values[0].ToInt();
            int sortNo = gvIncentive.DataKeys[e.RowIndex].Values[1].ToInt();
            IncentiveEntity _Entity = new IncentiveEntity
            {
                Id = id
            };

            int xRet = Handler.Delete<IncentiveEntity>(_Entity);
            int xRet2 = new IncentiveHandler(this.Credential).UpdateSortNo(ddlCode.SelectedValue.Trim(), sortNo);
            // Either call returning a negative value shows the failure prompt and leaves the grid
            // unrefreshed.
            if (xRet < 0 || xRet2 < 0)
            {
                MsgBox.Prompt(this, "Fail to delete record.");
            }
            else
            {
                GetData();
                // No code is passed, so the rebuilt list falls back to its first entry. A code
                // whose last row was deleted disappears from the list.
                FillDdlCode();
                BindData();
            }

        }

        protected void gvIncentive_RowEditing(object sender, GridViewEditEventArgs e)
        {
            gvIncentive.EditIndex = e.NewEditIndex;
            BindData();

        }

        protected void gvIncentive_RowUpdating(object sender, GridViewUpdateEventArgs e)
        {
            // Validate shows its own prompt before returning false.
            if (!Validate(gvIncentive.Rows[e.RowIndex]))
            {
                return;
            }

            DataTable dtIncentive = (DataTable)(ViewState["dtIncentive"]);
            DataKey key = gvIncentive.DataKeys[e.RowIndex];

            // The cached row is matched on ID against the data key. For the blank added row both
            // sides are expected to be null, and only one such row can exist because of the Add
            // guard.
            var dr = (from DataRow myRow in dtIncentive.Rows where key != null && myRow.Field<int?>("ID") == key.Value.ToIntNull() select myRow).ToArray();
            // No sortNo is passed, so the cached SORT_NO stays unchanged.
            BindRowData(ref dr[0], gvIncentive.Rows[e.RowIndex]);

            var row = dr[0];
            var entity = new IncentiveEntity
            {
                Id = row["ID"].ToIntNull(),
                Code = row["CODE"].ToTrim(),
                Amount = row["AMT"].ToDoubleNull(),
                Filter = row["FILTER"].ToTrim(),
                SortNo = row["SORT_NO"].ToIntNull()
            };

            //set return sort_No     
            if (!entity.Id.HasValue)
            {
                // The edited row already carries its code, so it counts itself: with 3 existing
                // rows of that code, the new row gets SortNo 4.
                DataRow[] datarows = dtIncentive.Select(string.Format("CODE = '{0}'", entity.Code.Replace("'", "''")));
                entity.SortNo = datarows.Length;
            }

            // A null Id means the row came from Add and is inserted; otherwise the existing record
            // is updated.
            int xRet = entity.Id.HasValue ? Handler.Update<IncentiveEntity>(entity) : Handler.Insert<IncentiveEntity>(entity);
            if (xRet < 0)
            {
                MsgBox.Prompt(this, "Fail to save data.");
                return;
            }

            dtIncentive.AcceptChanges();
            this.ViewState["dtIncentive"] = dtIncentive;

            gvIncentive.EditIndex = -1;
            GetData();
            // Passing the saved code keeps it selected after the list is rebuilt, including a code
            // the user typed for a new row.
            FillDdlCode(entity.Code);
            BindData();
        }
        #endregion

        #region "Method"
        private void GetData()
        {
            // An empty IncentiveParam is passed, and the result replaces any earlier cache entry
            // under the same key.
            DataTable data = Handler.Get<IncentiveEntity>(new IncentiveParam());
            this.ViewState.Add("dtIncentive", data);
        }

        private void FillDdlCode(string selectedCode = "")
        {

            // Distinct on the anonymous type compares the raw CODE values, and trimming happens
            // only when items are added.
            var result = (
                            from row
                            in ((DataTable)this.ViewState["dtIncentive"]).Rows.Cast<DataRow>()
                            select new
                            {
                                Code = row["CODE"]
                            }

                         ).Distinct().OrderBy(c => c.Code);

            ddlCode.Items.Clear();
            foreach (var item in result)
            {
                ddlCode.Items.Add(item.Code.ToTrim());
            }

            if (!string.IsNullOrEmpty(selectedCode))
            {
                ddlCode.SelectedValue = selectedCode;
            }

        }
        #endregion

        #region "Public Method"
        /// <summary>
        /// With isEmpty, a blank row holding the selected code is appended to the cached table and
        /// put into edit mode before the filter is applied.
        /// </summary>
        public void BindData(bool isEmpty = false)
        {
            DataTable dtIncentive = (DataTable)(ViewState["dtIncentive"]);
            if (isEmpty)
            {
                DataRow nr = dtIncentive.NewRow();
                nr["CODE"] = ddlCode.SelectedValue.ToTrim();
                dtIncentive.Rows.Add(nr);

                gvIncentive.EditIndex = 0;
            }

            // DefaultView is shared by every call, so the filter and sort are reset here each
            // time.
            DataView dv = dtIncentive.DefaultView;
            dv.RowFilter = string.Format("CODE = '{0}'", ddlCode.SelectedValue.ToTrim().Replace("'", "''"));
            dv.Sort = "CODE,SORT_NO";
            gvIncentive.DataSource = dv;
            gvIncentive.DataBind();
        }

        /// <summary>
        /// check required fields before inseart o update to database
        /// </summary>
        /// <param name="gvr">grid view row </param>
        /// <returns></returns>
        public bool Validate(GridViewRow gvr)
        {
            //check code is null
            TextBox txtCode = (TextBox)gvr.FindControl("txtCode");
            // Only presence is checked, and a control missing from the row skips its check. Amount
            // text that does not convert to a number still passes here.
            if (txtCode != null && string.IsNullOrEmpty(txtCode.Text.Trim()))
            {
                MsgBox.Prompt(this, string.Format(Lorrerex.Shared.Resource.Messages.Alert.RequireInput, "Code"));
                return false;
            }

            BaseCustomTextBox txtAmount = (BaseCustomTextBox)gvr.FindControl("txtAmount");
            if (txtAmount != null && string.IsNullOrEmpty(txtAmount.Text.Trim()))
            {
                MsgBox.Prompt(this, string.Format(Lorrerex.Shared.Resource.Messages.Alert.RequireInput, "Amount"));
                return false;
            }


            return true;
        }

        /// <summary>
        /// bind control value to dr
        /// </summary>
        public void BindRowData(ref DataRow dr, GridViewRow gvRow, int? sortNo = null)
        {
            // All three text boxes must exist in the row, since the casts and .Text reads assume
            // they do.
            dr["CODE"] = ((TextBox)gvRow.FindControl("txtCode")).Text.ToTrim();
            dr["AMT"] = ((TextBox)gvRow.FindControl("txtAmount")).Text.ToDoubleNull() ?? Convert.DBNull;
            dr["FILTER"] = ((TextBox)gvRow.FindControl("txtFilter")).Text.ToTrim();
            // SORT_NO changes only when a caller passes sortNo; gvIncentive_RowUpdating does not
            // pass one.
            if (sortNo != null)
            {
                dr["SORT_NO"] = sortNo;
            };
        }
        #endregion
        
    }
}

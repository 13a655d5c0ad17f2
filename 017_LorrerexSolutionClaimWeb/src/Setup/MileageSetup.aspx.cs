/*
 * Admin grid for each employee's mileage figure. BindData loads all rows through ClmMileageHandler
 * and binds them; edit and cancel set gvMileage.EditIndex and rebind, and an update saves the
 * edited row by employee number before leaving edit mode.
 */
#region Namespaces

using System;
using System.Web.UI.WebControls;
using Lorrerex.Misc;
using Lorrerex.Misc.Attributes;
using Lorrerex.Solution.Claim.Business.Handlers;
using Lorrerex.Solution.Claim.Core.Entities;
using Lorrerex.Solution.Claim.Core.Params;
using Lorrerex.Solution.Claim.Web.Core;
using Lorrerex.Solution.Web.Base;


#endregion

namespace Lorrerex.Solution.Claim.Web.Setup
{
    [Role("admin")]
    public partial class MileageSetup : Core.BasePage
    {
        #region ========== 事件 ==========

        #region Page_Load 页面载入
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                BindData();
            }
        }
        #endregion

        #region gvMileage_RowCommand 行命令
        protected void gvMileage_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            
        }
        #endregion

        #region gvMileage_RowDataBound 行绑定
        protected void gvMileage_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            // RowState is a flag set that can combine Edit with Alternate, so a bitwise test also
            // catches edited alternate rows.
            if ((e.Row.RowState & DataControlRowState.Edit) > 0)
            {
                
            }
        }
        #endregion

        #region gvMileage_RowEditing 行编辑
        protected void gvMileage_RowEditing(object sender, GridViewEditEventArgs e)
        {
            // The grid shows the row in edit mode only after it is bound again.
            gvMileage.EditIndex = e.NewEditIndex;
            BindData();
        }
        #endregion

        #region gvMileage_RowCancelingEdit 行取消编辑
        protected void gvMileage_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
        {
            // -1 leaves no row in edit mode; the rebind shows the grid in read mode.
            gvMileage.EditIndex = -1;
            BindData();
        }
        #endregion

        #region gvMileage_RowUpdating 行更新
        protected void gvMileage_RowUpdating(object sender, GridViewUpdateEventArgs e)
        {
            // The first data key is taken as the employee number, and the new value is read from
            // the row's txtMileage box and converted with ToDecimal before
            // ClmMileageHandler.Update saves it.
            var strEmpNo = gvMileage.DataKeys[e.RowIndex].Values[0].ToString();
            var txtMileage = (TextBox)gvMileage.Rows[e.RowIndex].FindControl("txtMileage");

            var entity = new ClmMileageEntity();
            var handler = new ClmMileageHandler(Credential);
            entity.EmpNo = strEmpNo.Trim();
            entity.Mileage = txtMileage.Text.ToDecimal();
            handler.Update(entity);
            gvMileage.EditIndex = -1;
            BindData();
        }
        #endregion

        #endregion
        #region ========== 初始化 ==========
        #region BindData 初始化数据
        /// <summary>
        /// Loads every row with an empty ClmMileageParam. With isNew, a blank row is appended and
        /// the grid opens it for editing, e.g. ten loaded rows put EditIndex at 10.
        /// </summary>
        private void BindData(bool isNew = false)
        {
            var p = new ClmMileageParam();
            var handler = new ClmMileageHandler(Credential);
            var dt = handler.Get(p);
            if (isNew)
            {
                var newrow = dt.NewRow();
                dt.Rows.Add(newrow);
                gvMileage.EditIndex = dt.Rows.Count - 1;
            }
            gvMileage.DataSource = dt;
            gvMileage.DataBind();
        }
        #endregion
        #endregion
    }
}

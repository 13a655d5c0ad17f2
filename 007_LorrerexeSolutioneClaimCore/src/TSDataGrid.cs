/*
 * Adapts the shared data grid to claim entry by turning each of its extension points into a call
 * on a delegate supplied by the page. Initialize wires the list query and the before-update check.
 * The three delegate fields for required fields, control status and resubmission must be set
 * before the grid reaches those steps, since each is invoked without a null check. Each call
 * copies the grid's conn into a local DbConnect because the delegates take the connection by ref.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Controls;

namespace Lorrerex.eSolution.eClaim.Core
{
    /// <summary>
    /// The claim-entry grid: 031's TSDataGrid with the claim screen's settings, and its checks, control status,
    /// save and resubmit steps handed to the eClaim business code through delegates.
    /// </summary>
    public class TSDataGrid : Lorrerex.eSolution.Controls.TSDataGrid
    {
        /// <summary>
        /// Declared new, so this signature hides the base delegate of the same name for callers of
        /// this class.
        /// </summary>
        public new delegate DataView GetListDelegate(ref DbConnect dbConn, string sCategory, string[] sParameters, string sMapClaim);
        public new delegate bool BeforeUpdateHandler(ref DbConnect dbConn, Page currentPage, DataView dv, int dsIndex, ref string sInfo, IAdapter dataAdapter);
        public delegate void SubCodeIndexChangedHandler(object sender, EventArgs e, ref DbConnect dbConn, ref DropDownList ddl, string[] prm, string sClaimCode, string sCategoryCode, string sSelected);
        public delegate void ParentIndexChangedHandler(object sender, EventArgs e, ref DbConnect dbConn, string[] prm, string sClaimCode, List<string> sCategoryCode,
            List<string> selected, int iParent, int iChild, ref List<DropDownList> ddl, List<TextBox> txt);
        public delegate void DropDownIndexChangedHandler(object sender, EventArgs e, ref DbConnect dbConn, TextBox txt, string selected, string[] prm, string sClaimCode, string sCategoryCode);
        public delegate bool CheckRequiredFieldDelegate(ref DbConnect dbConn, TSDataGrid grid, ref string sErrMsg, bool bIsTravelRequest);
        public delegate void SetControlStatusDelegate(ref DbConnect dbConn, string sClaimCode, string sSubCode, DataGridItem e);
        public delegate bool ResubmitRecordDelegate(ref DbConnect dbConn, bool bIsTravelRequest, string sRecId, string sClaimApproved, string sStatus, DateTime dtApplyDate);

        /// <summary>
        /// Claim context read by the delegates: EmpNo and ClaimCode feed the list query,
        /// IsTravelRequest goes to the required-field and resubmit calls, and IsResubmitRejected
        /// gates UpdateResubmitRecord.
        /// </summary>
        public string LoginUser, ServerMapPath, GstFormula, ApplicationName, ClaimCode, EmpNo;
        public int ExgRateDecimalPoint;
        public bool DisableReceiptFutureDate, IsApprover, IsTravelRequest, IsResubmitRejected;
        public DbToken TokenDb;
        public CheckRequiredFieldDelegate ToCheckRequiredFieldDelegate;
        public SetControlStatusDelegate ToSetControlStatusDelegate;
        public ResubmitRecordDelegate ResubmitDelegate;

        public void Initialize(GetListDelegate getList, BeforeUpdateHandler onBeforeUpdate, SubCodeIndexChangedHandler onSubCodeIndexChanged,
            ParentIndexChangedHandler onParentIndexChanged, DropDownIndexChangedHandler onDropDownIndexChanged)
        {
            // The event args are cast to DataGridCommandEventArgs, and the cast throws for any
            // other args; the item's DataSetIndex picks the row in TableSource.DefaultView. sInfo
            // starts as null and its returned value is dropped.
            BeforeUpdate += (sender, e) =>
            {
                DbConnect dbConn = conn;
                string sInfo = null;
                return onBeforeUpdate(ref dbConn, Page, TableSource.DefaultView, ((DataGridCommandEventArgs)e).Item.DataSetIndex, ref sInfo, DataAdapter);
            };
            // The list query always receives EmpNo then the current transaction number, with
            // ClaimCode as the map.
            Initialize(sCategory =>
            {
                DbConnect dbConn = conn;
                return getList(ref dbConn, sCategory, new[] { EmpNo, GetTransNo() }, ClaimCode);
            });
        }

        protected override List<string> GetPrimaryColumns(string table)
        {
            return new GridHelper().GetPrimaryColumns(conn, table);
        }

        protected override bool CheckRequiredField(Lorrerex.eSolution.Controls.TSDataGrid grid, ref string sErrMsg)
        {
            DbConnect dbConn = conn;
            // Passes this subclass, not the base-typed grid argument, so the delegate can read the
            // claim fields.
            return ToCheckRequiredFieldDelegate(ref dbConn, this, ref sErrMsg, IsTravelRequest);
        }

        protected override void SetControlStatus(string sClaimCode, string sSubCode, DataGridItem e)
        {
            DbConnect dbConn = conn;
            ToSetControlStatusDelegate(ref dbConn, sClaimCode, sSubCode, e);
        }

        /// <summary>A rejected claim saved again goes back to its approvers: its rows lose the rejection and take today's apply date.</summary>
        protected override void UpdateResubmitRecord()
        {
            // Returns early unless this is a rejected-claim resubmit with rows, which also keeps
            // Rows[0] below from failing.
            if (!IsResubmitRejected || TableSource.Rows.Count == 0) return;
            List<string> recIds = new List<string>();
            foreach (DataRow row in TableSource.Rows)
                recIds.Add("'" + row["REC_ID"].ToString().Trim() + "'");
            DbConnect dbConn = conn;
            // Only the first row's STATUS is sent, and the approved flag goes as the text false.
            ResubmitDelegate(ref dbConn, IsTravelRequest, string.Join(",", recIds), "false", TableSource.Rows[0]["STATUS"].ToString(), DateTime.Today);
        }
    }
}

/*
 * Lets a scanner user replay cached scan entries: BindData lists cache rows for an NRIC and date,
 * and btnScan sends each ticked row's time in and time out through the requisition scan as
 * Security. ProcessData writes each outcome back to the cache row as Pass or Fail with the
 * message, linking it to the casual labour record. The grid is then rebound so the new statuses
 * show. Every handler and manager made here gets a ScannerItem built from the active station and
 * card action.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using Lorrerex.Misc;
using Lorrerex.Misc.Utils;
using static Lorrerex.Shared.Resource;
using Lorrerex.Solution.CasualLabour.Core;
using Lorrerex.Solution.CasualLabour.Items;
using Lorrerex.Solution.CasualLabour.Params;
using Lorrerex.Solution.CasualLabour.Entities;
using Lorrerex.Solution.CasualLabour.Managers;
using Lorrerex.Solution.CasualLabour.Handlers;
using Lorrerex.Solution.Shared.Items;
using static Lorrerex.Solution.Shared.Extensions;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Shared.Scanner.Core;

namespace Lorrerex.Solution.CasualLabour.Web.Base.Scanner
{
    public partial class BaseViewEntry : ScannerBasePage
    {
        #region Properties
        private Dictionary<string, string> Employee
        {
            get
            {
                return Emps.ToDictionary(o => o.EmpNo, o => o.EmpName + " [ " + o.EmpNo + " ]");
            }
        }
        #endregion

        #region Protected Events
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!(Page.IsPostBack))
            {
                InitControls();
            }
        }

        protected void btnSearch_Click(object sender, EventArgs e)
        {
            BindData();
        }

        protected void btnScan_Click(object sender, EventArgs e)
        {
            // Only rows whose chkRow box is ticked are processed.
            foreach (GridViewRow item in gvEntry.Rows)
            {
                HtmlInputCheckBox chkRow = (HtmlInputCheckBox)item.FindControl("chkRow");

                if (!chkRow.Checked)
                {
                    continue;
                }

                // The ID comes from the grid's DataKeys at the row's DataItemIndex, and the other
                // fields are parsed from label text, so they hold what was shown at the last bind.
                CacheEntity entity = new CacheEntity()
                {
                    Id           = gvEntry.DataKeys[item.DataItemIndex]["ID"].ToIntNull(),
                    Nric         = ((Label)item.FindControl("lblNric")).Text.ToTrim(),
                    Name         = ((Label)item.FindControl("lblName")).Text.ToTrim(),
                    CardNo       = ((Label)item.FindControl("lblCardNo")).Text.ToTrim(),
                    Date         = ((Label)item.FindControl("lblDate")).Text.ToDateTimeNull(),
                    TimeIn       = ((Label)item.FindControl("lblTimeIn")).Text.ToTimeNull(),
                    TimeOut      = ((Label)item.FindControl("lblTimeOut")).Text.ToTimeNull(),
                    Remark       = ((Label)item.FindControl("lblRemark")).Text.ToTrim(),
                    Status       = ((Label)item.FindControl("lblStatus")).Text.ToTrim(),
                    Message      = ((Label)item.FindControl("lblMessage")).Text.ToTrim(),
                    ModifiedDate = ((Label)item.FindControl("lblModifiedDate")).Text.ToDateTimeNull()
                };

                // Date and time are merged into one DateTime: a row with TimeIn 08:30:00 gives
                // that row's date at 08:30:00. The NRIC is passed as the employee number.
                ProcessData(entity.Id.ToInt(), entity.Nric, new DateTime(entity.Date.ToDateTime().Year, entity.Date.ToDateTime().Month, entity.Date.ToDateTime().Day, entity.TimeIn.ToTime().Hours, entity.TimeIn.ToTime().Minutes, entity.TimeIn.ToTime().Seconds));
                // Time out is processed after the time in of the same row and uses the same date,
                // so a time out past midnight keeps the row's date.
                ProcessData(entity.Id.ToInt(), entity.Nric, new DateTime(entity.Date.ToDateTime().Year, entity.Date.ToDateTime().Month, entity.Date.ToDateTime().Day, entity.TimeOut.ToTime().Hours, entity.TimeOut.ToTime().Minutes, entity.TimeOut.ToTime().Seconds));
            }

            // Rebinding shows the Pass or Fail status each processed row now carries.
            BindData();
        }
        #endregion

        #region Private Method

        //--------------------------------------------------------------------------------------------------------------
        // Init Controls
        //--------------------------------------------------------------------------------------------------------------
        private void InitControls()
        {
            this.SignInToken.Location = "View Entry";

            // The date defaults to today in dd/MM/yyyy, read back with ToDateTime in BindData.
            txtDate.Text = DateTime.Now.ToString("dd/MM/yyyy");
        }
        //--------------------------------------------------------------------------------------------------------------
        // End Init
        //--------------------------------------------------------------------------------------------------------------

        //--------------------------------------------------------------------------------------------------------------
        // Bind Data
        //--------------------------------------------------------------------------------------------------------------
        private void BindData()
        {
            // ScannerItem takes ActiveStation as the location and ActiveCardAction as the card
            // number.
            BaseHandler h = new BaseHandler(Credential)
            {
                ScannerItem = new Shared.Scanner.Items.ScannerItem()
                {
                    Location = ActiveStation,
                    CardNo   = ActiveCardAction
                }
            };

            CacheParam p = new CacheParam()
            {
                Query =
                {
                    Nric  = txtNric.Text.Trim(),
                    Date  = txtDate.Text.ToDateTime()
                }
            };

            // Cache rows are filtered by the typed NRIC and the date.
            DataTable dt = h.Get<CacheEntity>(p);

            gvEntry.DataSource = dt;
            gvEntry.DataBind();
        }
        //--------------------------------------------------------------------------------------------------------------
        // End Bind
        //--------------------------------------------------------------------------------------------------------------

        private void ProcessData(int id, string empNo, DateTime date)
        {
            ResultItem item   = new ResultItem();
            // r starts empty, is passed to Scan and InsertLog, and afterwards supplies the
            // CasualLabour Id stored as the row's LinkId.
            RequisitionItem r = new RequisitionItem();
            RequisitionManager rm = new RequisitionManager(Credential)
            {
                ScannerItem = new Shared.Scanner.Items.ScannerItem()
                {
                    Location = ActiveStation,
                    CardNo = ActiveCardAction
                }
            };

            BaseHandler basehandler = new BaseHandler(Credential)
            {
                ScannerItem = new Shared.Scanner.Items.ScannerItem()
                {
                    Location = ActiveStation,
                    CardNo = ActiveCardAction
                }
            };

            // Without an NRIC no scan is attempted, and the cache row is marked Fail with no link.
            if (string.IsNullOrEmpty(empNo))
            {
                basehandler.Update<CacheEntity>(new CacheEntity()
                {
                    Id      = id,
                    LinkId  = null,
                    Status  = "Fail",
                    Message = string.Join(Messages.Alert.NoFound, "Nric"),
                    ModifiedDate = DateTime.Now
                });
                return;
            }

            try
            {
                // date is passed by ref, so the value Scan leaves in it is what InsertLog records,
                // with Security as the role text and admin as the last argument.
                item = rm.Scan(r, empNo, string.Empty, "Security", ref date, true);
                rm.InsertLog(item, r, empNo, "Security", date, "admin");
            }
            catch (Exception ex)
            {
                throw ex;
            }

            // Reached only when Scan and InsertLog both return; if either throws, the exception
            // leaves this method and the cache row keeps its old status. Ok picks Pass or Fail,
            // and the scan's message is stored.
            basehandler.Update<CacheEntity>(new CacheEntity()
            {
                Id           = id,
                LinkId       = r.CasualLabour.Id,
                Status       = item.Ok ? "Pass" : "Fail",
                Message      = item.Message,
                ModifiedDate = DateTime.Now
            });
        }
        #endregion
    }
}

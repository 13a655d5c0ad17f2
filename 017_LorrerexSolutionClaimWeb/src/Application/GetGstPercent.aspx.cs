/*
 * Answers with the GST rate in force on a given day, as a one-element JSON array. The day comes
 * from the "datetime" query value, or from the current time when that value is missing or blank.
 * Rows from GstHandler are scanned in order, and the first whose start-to-end range covers the day
 * supplies VALUE; if none does, the rate is 0. OnPreInit ends the response before any of this when
 * there is no session or no sign-in token.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using Lorrerex.Misc;
using Lorrerex.Solution.Claim.Business.Handlers;
using Lorrerex.Solution.Claim.Core;
using Lorrerex.Solution.Claim.Core.Entities;
using Lorrerex.Solution.Claim.Core.Params;
using Lorrerex.Solution.Claim.Web.Base.Core;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.Claim.Web.Core.Utils;


namespace Lorrerex.Solution.Claim.Web.Application
{
    public partial class GetGstPercent : Core.BasePage
    {
        protected override void OnPreInit(EventArgs e)
        {
            if (this.Context != null)
            {
                if (this.Context.Session == null)
                {
                    // Response.End stops the request at this point, so neither the token check nor
                    // OnInit's use of SignInToken runs without a session.
                    this.Response.End();
                }
                if (this.SignInToken == null)
                {
                    this.Response.End();
                }
            }
        }

        protected override void OnInit(EventArgs e)
        {
            this.SignInToken.Module = "Claim"; 
        }

        protected override void OnPreLoad(EventArgs e)
        {
        }

        protected override void OnPreRender(EventArgs e)
        {
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            string dateTime = this.Request.QueryString["datetime"] == null ? "" : this.Request.QueryString["datetime"].ToTrim();
            DateTime datetoUse = String.IsNullOrEmpty(dateTime)? DateTime.Now : dateTime.ToDateTime();

            GstHandler gstHandler = new GstHandler(this.Credential);
            GstParam param = new GstParam();
            DataTable dt = gstHandler.Get(param);

            // Stays 0 when the table is null or empty or has no covering row, so a zero rate reads
            // the same as a missing one.
            double gstvalue = 0;

            if (dt != null && dt.Rows.Count > 0)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    // Start and end are cut to midnight and compared with the query date, so any
                    // time on the end date still matches: with an end date of the 31st, 31st 14:00
                    // falls inside the range.
                    DateTime startDate = dr["START_DATE"].ToDateTime().Date;
                    DateTime endDate = dr["END_DATE"].ToDateTime().Date;
                    double value = dr["VALUE"].ToDouble();
                    if (startDate <= datetoUse.Date && endDate >= datetoUse.Date)
                    {
                        gstvalue = value;
                        break;
                    }
                }
            }

            // A rate of 7 produces [{"Text":"7","Value":"7"}], with the same number written into
            // both fields.
            string rt = "[{\"Text\":\"" + gstvalue.ToString() + "\",\"Value\":\"" + gstvalue.ToString() + "\"}]";

            Response.ContentType = "application/json";
            Response.Write(rt);
            Response.End();
             
        }

 
    }
}

/*
 * Mobile page that shows where and when one scan happened, for one employee. The date, time,
 * coordinates and employee come from request keys and are empty when a key is missing. Map items
 * are loaded from the service once and kept in ViewState across postbacks. The back button
 * rebuilds the same keys, encrypts them and redirects to the scan-edit page, or to the daily page
 * when the page key is day.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.Misc;
using Lorrerex.Misc.Utils;
using Lorrerex.Solution.TimeSheet.Items;

namespace Lorrerex.Solution.TimeSheet.Web.m
{
    public partial class ViewMap : MobileBasePage
    {
        /// <summary>
        /// Loads the map items on first access and stores them in ViewState, so later postbacks
        /// reuse them instead of calling the service again.
        /// </summary>
        public List<MapItem> Location
        {
            get
            {
                if (this.ViewState["MAPITEM"] == null)
                {
                    this.ViewState.Add("MAPITEM", this.Service.GetMapItem(AuthToken));
                }

                return (List<MapItem>)this.ViewState["MAPITEM"];
            }
        }

        /// <summary>
        /// This and the following request-backed properties return an empty string when their key
        /// is absent.
        /// </summary>
        public string Latitude
        {
            get
            {
                if (!RequestKeys.ContainsKey("lat"))
                {
                    return "";
                }

                return RequestKeys["lat"];
            }
        }

        public string Longitude
        {
            get
            {
                if (!RequestKeys.ContainsKey("long"))
                {
                    return "";
                }

                return RequestKeys["long"];
            }
        }

        public string Date
        {
            get
            {
                if (!RequestKeys.ContainsKey("date"))
                {
                    return "";
                }

                return RequestKeys["date"];
            }
        }

        public string Time
        {
            get
            {
                if (!RequestKeys.ContainsKey("time"))
                {
                    return "";
                }

                return RequestKeys["time"];
            }
        }

        public string EmpNo
        {
            get
            {
                if (!RequestKeys.ContainsKey("empno"))
                {
                    return "";
                }

                return RequestKeys["empno"];
            }
        }

        public string EmpName
        {
            get
            {
                if (!RequestKeys.ContainsKey("empname"))
                {
                    return "";
                }

                return RequestKeys["empname"];
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                InitControls();
            }
        }

        protected void btnBack_Click(object sender, EventArgs e)
        {
            this.RedirectBack();
        }

        private void InitControls()
        {
            var role = this.SignInToken.Role;
            // Roles other than emp, sup, entry and hr get an invisible page, but the labels below
            // are still filled.
            if (role != "emp" && role != "sup" && role != "entry" && role != "hr")
            {
                this.Page.Visible = false;
            }

            this.lblDate.Text = this.Date.ToDateTime().ToString("dd/MM/yyyy");
            this.lblTime.Text = this.Time.ToDateTime().ToString("HH:mm");

            // Encoded because the name and number come from the request.
            this.lblEmp.Text = HttpUtility.HtmlEncode(this.EmpName + " [" + this.EmpNo + "]");
        }

        private void RedirectBack()
        {
            // Carries the same date and employee keys back, plus the current role, so the target
            // page can rebuild its view.
            var parameter = "date=" + this.Date + "&empno=" + this.EmpNo + "&empname=" + EmpName + "&role=" + (this.SignInToken == null ? "" : this.SignInToken.Role);
            var pageRedirect = "ScanEdit.aspx?";

            //For day page
            if (RequestKeys.ContainsKey("page") && RequestKeys["page"].Trim().Equals("day"))
            {
                pageRedirect = "Daily.aspx?";
                parameter = parameter + "&emp_no=" + EmpNo;
            }
            Response.Redirect(pageRedirect + EncryptUtil.AesEncrypt(parameter));
        }
    }
}

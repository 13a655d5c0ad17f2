/*
 * Shows the current module's policy text to users whose 'role' request key is admin, hr, sup,
 * entry or emp; any other role, or none, hides the whole page. InitControls reads the role and a
 * 'map_field' parameter row for the 'policy' category, whose second value can add a filter.
 * BindData fetches the policy with that filter and, if nothing matches, fetches again by module
 * only. Show writes the code, description and HTML-decoded body into the controls.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using Lorrerex.Misc;
using Lorrerex.Solution.Shared;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Web.Base;

namespace Lorrerex.Solution.Web.m
{
    public partial class Policy : MobileBasePage
    {
        #region Properties

        /// <summary>
        /// Stays empty when the 'role' key is missing, which sends Page_Load to its default branch.
        /// </summary>
        private string _role = string.Empty;

        private string MapCode { get; set; }
        private string MapCategory { get; set; }
        private string MapText { get; set; }

        #endregion

        #region Page Events

        protected void Page_Load(object sender, EventArgs e)
        {
            //init and check param if no data in query string then cannot access
            InitControls();

            // All listed roles take the same path, so the switch works only as an allow-list; the
            // value is trimmed and lowercased first, so 'HR ' passes.
            switch (_role)
            {
                case "admin":
                    break;
                case "hr":
                    break;
                case "sup":
                    break;
                case "entry":
                    break;
                case "emp":
                    break;
                default:
                    this.Page.Visible = false;
                    return;
            }

            // Bound only on the first request; on postbacks the controls keep their text through
            // view state.
            if (!this.Page.IsPostBack)
                this.BindData();

        }

        #endregion

        #region Methods's


        private void BindData()
        {
            PolicyParam param = new PolicyParam
            {
                Field = PolicyParam.Fields.Policy,
                Query = { Module = this.Credential.Module }
            };

            BaseHandler handler = new BaseHandler(Credential);

            //customize filter
            if (!String.IsNullOrEmpty(MapCategory))
            {
                // Only 'COM' adds a filter, mapping to the employee's company; any other category
                // leaves the query at module only.
                switch (MapCategory)
                {
                    case "COM":
                        param.Query.MapCode = SignInToken.EmpCompany;
                        break;
                }
            }

            PolicyEntity policy = handler.GetEntity<PolicyEntity>(param);
            if (policy != null)
            {
                this.Show(policy);
            }
            else //no map value found then use blank
            {
                // Retries with module only; if this also returns null, Show leaves the controls
                // empty.
                this.Show(handler.GetEntity<PolicyEntity>(new PolicyParam { Field = PolicyParam.Fields.Policy, Query = { Module = Credential.Module } }));
            }
        }


        private void Show(PolicyEntity policy)
        {
            if (policy != null)
            {
                this.lblCode.Text = policy.Code;
                this.lblDesc.Text = policy.Description;
                // The stored text is HTML-decoded and written through a Literal, so it renders as
                // markup.
                litPolicy.Text = Server.HtmlDecode(policy.Policy.ToTrim());
            }
        }

        #endregion

        #region Init method

        private void InitControls()
        {
            // Returning here leaves _role empty, so Page_Load hides the page.
            if (!this.RequestKeys.ContainsKey("role"))
            {
                this.Page.Visible = false;
                return;
            }

            _role = RequestKeys["role"].Trim().ToLower();

            ParamHandler handler = new ParamHandler(Credential);
            ParamParam param = new ParamParam
            {
                Field = ParamParam.Fields.Param,
                Query = { Code = "map_field", Module = this.Credential.Module, Category = "policy" }
            };

            var mapDt = handler.Get(param);

            // Only the first matching row is used; with no row, all three map properties stay null
            // and no extra filter applies.
            if (mapDt != null && mapDt.Rows.Count > 0)
            {
                this.MapCode = mapDt.Rows[0]["VALUE1"].ToTrim();
                this.MapCategory = mapDt.Rows[0]["VALUE2"].ToTrim();
                this.MapText = mapDt.Rows[0]["VALUE3"].ToTrim();
            }
        }
        #endregion
    }
}

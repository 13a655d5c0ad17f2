using System;
using System.Data;
using System.Text;
using System.Web.UI;
using System.Web.UI.WebControls;

using Lorrerex.WebUtil;
using Lorrerex.eSolution.eClaim.Core;
using Lorrerex.eSolution.eClaim.Data;

namespace Lorrerex.eSolution.eClaim
{
    public partial class SelfSelectApproval : ApprovalFlowBasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Binding only on the first request lets view state keep the items and selections
            // across postbacks; rebinding would replace the items and lose the user's choices.
            if (!Page.IsPostBack)
            {
                InitializeControl();
                
            }
            string trans_no = Request.Params["trans_no"];
        }

        protected void Page_Unload(object sender, EventArgs e)
        {
        }
        private void InitializeControl()
        {
            WebHelper.SetNoCache(Page);

            //1.Initialize Dropdown list
            DataTable dt;
            string textfield;
            string vaulefield;

            SetupTableAdapter setTa = new SetupTableAdapter();
            SetupTableAdapter.Parameter param = new SetupTableAdapter.Parameter();
            param.Query.dtLogin = LoginSession.LoginDate.ToDateTime();
            param.Query.IsEnabledLvAppr = EClaimSession.EnableLvAppr;
            param.Query.Company = LoginSession.Company;
            param.Query.ShowTerminated = EClaimSession.ShowTerminatedSup;

            // The adapters below use DbConn by reference, so the connection must be open first;
            // each exit path closes it again.
            base.OpenDB();

            // The two sources expose different columns, so the text and value field names are set
            // together with the table.
            if (!EClaimSession.IsLimitApprovalFlowApproach)
            {
                textfield = "sEmpName";
                vaulefield = "sEmpID";

                dt = setTa.GetSetupTable(ref DbConn, param).IEnumToDt();
            }
            else
            {
                textfield = "EMP_NO_NAME";
                vaulefield = "EMP_NO";

                ClmAppApproverAdapter taAppApprover = new ClmAppApproverAdapter();
                ClmAppApproverAdapter.Parameter param1 = new ClmAppApproverAdapter.Parameter();
                param1.Query.JoinEmployeeTbl = true;
                param1.Query.EmailAlert = 0;

                // On failure the dropdowns stay unbound and the user sees DbConn.ErrMsg.
                if (!taAppApprover.Open(ref DbConn, "dtApprover", param1))
                {
                    base.CloseDB();
                    MsgBox.MsgPrompt(Page, DbConn.ErrMsg);
                    return;
                }

                // Open loads its result into DbConn.dbDataSet under the name passed to it, so the
                // table is read back by that same name.
                dt = DbConn.dbDataSet.Tables["dtApprover"];
            }

            base.CloseDB();


            // The controls are found by name, ddlLevel1 to ddlLevel5 and ddlStandinLvl1 to
            // ddlStandinLvl5; any name with no matching control is skipped.
            foreach (string str in new string[] { "ddlLevel", "ddlStandinLvl" })
            {
                for (int i = 1; i < 6; i++)
                {
                    DropDownList ddl = Page.FindControl(str + i) as DropDownList;

                    if (ddl != null)
                    {

                        ddl.DataTextField = textfield;
                        ddl.DataValueField = vaulefield;
                        ddl.DataSource = dt;
                        ddl.DataBind();
                        // The blank item is inserted after binding so it stays at the top, and its
                        // empty value means no approver is chosen for that level.
                        ddl.Items.Insert(0, new ListItem("", ""));
                    }
                }
            }
             
        }
        protected void btnSubmit_Click(object sender, EventArgs e)
        {
            if (!rbSelfSelect.Checked && !rbSystemFlow.Checked)
            {
                // Prompt no select Approval flow
                ScriptMgrMsgPrompt("Please select Approval Flow.", true, "");
                return;
            }

            if (rbSelfSelect.Checked)
            {
                string returnMsg = string.Empty;
                #region validate Approver drop down not Empty.
                if (!ValidateApproverDropDown("ddlLevel", Page, ref returnMsg))
                {
                    ScriptMgrMsgPrompt(returnMsg, true, "");
                    return;
                } 
                #endregion
            }
            //submit to default page, close fancybox.
            CloseFancy();
        }

        protected void CloseFancy()
        {
            // The key stops the same script from being registered twice in one request.
            if (!Page.ClientScript.IsClientScriptBlockRegistered("CloseFancy"))
            {

                StringBuilder sb = new StringBuilder();
                sb.Append(rbSelfSelect.Checked ? "SELF;" : "SYS;");
                sb.Append(ddlLevel1.SelectedValue.Trim() + ";");
                sb.Append(ddlLevel2.SelectedValue.Trim() + ";");
                sb.Append(ddlLevel3.SelectedValue.Trim() + ";");
                sb.Append(ddlLevel4.SelectedValue.Trim() + ";");
                sb.Append(ddlLevel5.SelectedValue.Trim() + ";");
                sb.Append("#");
                sb.Append(ddlStandinLvl1.SelectedValue.Trim() + ";");
                sb.Append(ddlStandinLvl2.SelectedValue.Trim() + ";");
                sb.Append(ddlStandinLvl3.SelectedValue.Trim() + ";");
                sb.Append(ddlStandinLvl4.SelectedValue.Trim() + ";");
                sb.Append(ddlStandinLvl5.SelectedValue.Trim() + ";");

                // The steps run in order: close the dialog, hand the string to the parent page,
                // then submit the parent's form.
                string script = @"parent.$.fancybox.close();
                                      parent.setValue('" + sb.ToString() + @"');
                                      parent.SubmitForm(); ";
                ScriptManager.RegisterStartupScript(this.Page, typeof(Page), "CloseFancy", script, true);
            }



        }
    }
}

/*
 * Lets an administrator view, replace or remove the HTML leave mail template chosen in ddlEmail.
 * LeaveAdapter.GetFileMailTemplate maps the choice to a file name, and LeaveMail.html is used when
 * it returns an empty name. Template files sit under eLeave\Template\Email in the application's
 * physical folder. BindData reads the chosen file into the text area, saving replaces the file
 * with the text area's content, and deleting removes a non-default template file.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Lorrerex.eSolution.Controls;
using Lorrerex.eSolution.eLeave.Adapter;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.eLeave 
{
	public class LeaveMailSetup : ELeaveBasePage
	{
		protected HtmlForm Form1;
		protected SiteMapBar ucSiteMapBar;
		protected HtmlTable tblCompany;
		protected Label lblEmail;
		protected DropDownList ddlEmail;
		protected HtmlTextArea mailSetup;
		protected Button btnSave;
		protected Button btnDel;

		LeaveAdapter adpLeave = new LeaveAdapter();
			
		private void Page_Load(object sender, System.EventArgs e)
		{
			if (!IsPostBack)
			{
				// Save is hidden only for a user admin whose eLeave right string has at least two
				// characters with "1" as the second. The length check keeps Substring(1,1) from
				// throwing.
				if(((LoginToken)Session["LoginToken"]).IsUserAdmin=="1")
				if(((ELeaveToken)Session["ELeaveToken"]).UserAdmRight != "" && ((ELeaveToken)Session["ELeaveToken"]).UserAdmRight.Length >= 2)
        if(((ELeaveToken)Session["ELeaveToken"]).UserAdmRight.Substring(1,1)=="1")
				{
					btnSave.Visible=false;
				}

				OpenDB();
				BindData();
				CloseDB();
			}
		}

		/// <summary>
		/// Shows the template for the current choice. A missing file leaves the text area empty
		/// instead of failing.
		/// </summary>
		private void BindData()
		{
			string LvMailTemplate = adpLeave.GetFileMailTemplate("LeaveMail",ddlEmail.SelectedValue);
	    mailSetup.Value = string.Empty;
			
			if (LvMailTemplate == "") LvMailTemplate = "LeaveMail.html";
			string stdRpt = Request.ServerVariables["APPL_PHYSICAL_PATH"] + "eLeave\\Template\\Email\\";
			if (System.IO.File.Exists(stdRpt + LvMailTemplate)  ) 
			{
				System.IO.StreamReader appfile = System.IO.File.OpenText(stdRpt + LvMailTemplate);
				
				mailSetup.Value = appfile.ReadToEnd();
        appfile.Close();
        appfile.Dispose();

			}
			else {mailSetup.Value = "";}
		}

		protected void ddlEmail_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// The empty value stands for the default template, which cannot be deleted, so the
			// delete button appears only for other choices.
			if (ddlEmail.SelectedValue == "") btnDel.Visible = false;
			else btnDel.Visible = true;
			
			this.OpenDB();
			this.BindData();
			this.CloseDB();
		}
		
		
		protected void btnDel_Click(object sender, System.EventArgs e)
		{
			if (ddlEmail.SelectedValue != "")
			{
					string stdRpt = Request.ServerVariables["APPL_PHYSICAL_PATH"] + "eLeave\\Template\\Email\\";
					string LvMailTemplate = adpLeave.GetFileMailTemplate("LeaveMail",ddlEmail.SelectedValue);
					if (System.IO.File.Exists(stdRpt + LvMailTemplate) ) 
						{
							System.IO.File.Delete (stdRpt + LvMailTemplate);   	 
						}
						mailSetup.Value = "";
						ErrMsg = "Mail setup deleted.";
			}
			else ErrMsg = "Your are not allow to delete the [default] setting.";
		}

		/// <summary>
		/// Blank text on the default choice is refused, because saving it would delete the default
		/// file. In every other case the existing file is deleted first, and a new file is written
		/// only when the text area has content. Saving blank text for a non-default choice
		/// therefore removes that template.
		/// </summary>
		protected void btnSave_Click(object sender, System.EventArgs e)
		{
			if (mailSetup.Value.Trim() == "" && ddlEmail.SelectedValue == "")
			{
				ErrMsg = "Your are not allow to delete the [default] setting.";
				return;
			}

				base.OpenDB();
				string stdRpt = Request.ServerVariables["APPL_PHYSICAL_PATH"] + "eLeave\\Template\\Email\\";
				string LvMailTemplate = adpLeave.GetFileMailTemplate("LeaveMail" , ddlEmail.SelectedValue);
				base.CloseDB();
				if (LvMailTemplate == "") LvMailTemplate = "LeaveMail.html";
				

				if (System.IO.File.Exists(stdRpt + LvMailTemplate ) ) 
					{
						System.IO.File.Delete (stdRpt + LvMailTemplate );   	    // Finally, delete the actual file
					}

			if (mailSetup.Value != "")
			{
				System.IO.FileStream stream = null;


						if (!System.IO.File.Exists(stdRpt + LvMailTemplate ) )
						{

							stream = System.IO.File.Create (stdRpt + LvMailTemplate );
							stream.Close();
							stream.Dispose();
							System.IO.StreamWriter sw = new System.IO.StreamWriter(stdRpt + LvMailTemplate );
							sw.Write(mailSetup.Value);
							sw.Close(); sw.Dispose();
						}

						ErrMsg = "Mail setup saved.";
			}
			else ErrMsg = "Mail setup deleted.";
		}
	}
}

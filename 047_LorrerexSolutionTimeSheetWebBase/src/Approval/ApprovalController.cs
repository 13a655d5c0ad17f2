/*
 * Connects the approval-setup page to ApprovalView. It fills drop-down lists with flow types and
 * grouping codes, shows optional header rows on the master page, and wraps ApprovalView's
 * InitializeSup, Validate and SaveData calls. Results reach the page through
 * ApprovalContext.Current: a failure sets "ErrorMsg" and a success sets "SaveSuccessMsg", and each
 * wrapper also returns a bool. PreSave only validates and Save only writes. The "employee" value
 * that FillDdlFromFlowType adds is the same string ApprovalView.InitializeSup tests for when it
 * chooses to copy flows from employees rather than from a code.
 */
using System;
using System.Data;
using System.Linq;
using System.Web.UI.WebControls;
using Lorrerex.Misc;
using Lorrerex.Solution.Web.Base.Approval;

namespace Lorrerex.Solution.TimeSheet.Web.Base.Approval
{
   public class ApprovalController : ApprovalControllerBasePage
    {
      
       public void dropDownList_SelectedIndexChanged(object sender, EventArgs e)
       {
           DropDownList ddl = (DropDownList)sender;

           // The ID is matched case-insensitively, so "ddlDept" and "DDLDEPT" take the same
           // branch.
           if (ddl.ID.Equals("ddlDept", StringComparison.CurrentCultureIgnoreCase))
           { 
           
           }
           
       }

       public void gvData_RowDataBound(object sender, GridViewRowEventArgs e)
       {
       }

       /// <summary>
       /// Acts only on pages that have a master page. It finds the flow-type and employee rows
       /// inside the master's "body" placeholder and makes them visible, and it leaves a row alone
       /// if it is not found.
       /// </summary>
       public void InitControls(Lorrerex.Solution.Shared.Tokens.CredentialToken credential,
           System.Web.UI.Page currentPage)
       {
           if (currentPage.Master != null)
           {
               var cph = (ContentPlaceHolder)currentPage.Master.FindControl("body");
               var trFlowType = (System.Web.UI.HtmlControls.HtmlContainerControl)cph.FindControl("trFlowType");
               if (trFlowType != null)
               {
                   trFlowType.Visible = true;
               }

               var trEmployee = (System.Web.UI.HtmlControls.HtmlContainerControl)cph.FindControl("trEmployee");
               if (trEmployee != null)
               {
                   trEmployee.Visible = true;
               }
           }
       }

       /// <summary>
       /// Checks the from and to codes before handing off to ApprovalView.InitializeSup. Both
       /// strings must be non-null because Trim is called on them. Any rejection sets "ErrorMsg"
       /// and returns false; success sets "SaveSuccessMsg" and returns true.
       /// </summary>
       public bool InitializeSup(Shared.Tokens.CredentialToken credential,
           string fromMapCode, string toMapCode, bool newEmpOnly)
       {
           ApprovalView oView = new ApprovalView();

           // An empty or whitespace-only From code is reported first, and To is checked only when
           // From has text.
           if (string.IsNullOrEmpty(fromMapCode.Trim()) || string.IsNullOrEmpty(toMapCode.Trim()))
           {
               if (string.IsNullOrEmpty(fromMapCode.Trim()))
               {
                   ApprovalContext.Current["ErrorMsg"] = "From code can't be empty.";
                   return false;
               }
               else if (string.IsNullOrEmpty(toMapCode.Trim()))
               {
                   ApprovalContext.Current["ErrorMsg"] = "To code can't be empty.";
                   return false;
               }
           }

           // The codes are compared after trimming, so " A " and "A" count as the same code and
           // are rejected.
           if (toMapCode.Trim() == fromMapCode.Trim())
           {
               ApprovalContext.Current["ErrorMsg"] = "From code and To code are not allowed to be same.";
               return false;
           }

           // If the view reports failure, its ErrMsg becomes the page's error message.
           if (oView.InitializeSup(credential, fromMapCode, toMapCode, newEmpOnly))
           {
               ApprovalContext.Current["SaveSuccessMsg"] = "Successfully initialized.";
           }
           else
           {
               ApprovalContext.Current["ErrorMsg"] = oView.ErrMsg;
               return false;
           }

           return true;
       }

       public void ProcessTemplate(Lorrerex.Solution.Web.Base.Approval.TemplateControlItem[] itmProperties)
       {
           if (itmProperties != null && itmProperties.Any())
           {
           }
       }

       /// <summary>
       /// Runs ApprovalView.Validate on a non-empty view and writes nothing. A null or empty view
       /// counts as success and sets neither message.
       /// </summary>
       public bool PreSave(Lorrerex.Solution.Shared.Tokens.CredentialToken credential,
           System.Data.DataView dvData)
       {
           if (dvData != null && dvData.Count > 0)
           {
               ApprovalView view = new ApprovalView();
               if (view.Validate(credential, dvData))
               {
                   ApprovalContext.Current["SaveSuccessMsg"] = "The setting has been saved.";
               }
               else
               {
                   ApprovalContext.Current["ErrorMsg"] = view.ErrMsg;
                   return false;
               }
           }

           return true;
       }

       /// <summary>
       /// An empty or null view returns true; a failed SaveData puts its message in ErrorMsg and
       /// returns false.
       /// </summary>
       public bool Save(Lorrerex.Solution.Shared.Tokens.CredentialToken credential,
           System.Data.DataView dvData)
       {
           if (dvData != null && dvData.Count > 0)
           {
               ApprovalView view = new ApprovalView();
               if (view.SaveData(credential, dvData))
               {
                   ApprovalContext.Current["SaveSuccessMsg"] = "The setting has been saved.";
               }
               else
               {
                   ApprovalContext.Current["ErrorMsg"] = view.ErrMsg;
                   return false;
               }
           }

           return true;
       }

       /// <summary>
       /// Fills the flow types first. With includeOriFlow it then inserts "Employee" at index 0, so
       /// it becomes the first choice. Its value "employee" is what ApprovalView.InitializeSup
       /// treats as copying from employee flows instead of from a code.
       /// </summary>
       public bool FillDdlFromFlowType(Lorrerex.Solution.Shared.Tokens.CredentialToken credential, DropDownList ddl, bool includeOriFlow)
       {
           FillDdlFlowType(credential, ddl);

           if (includeOriFlow)
           {
               ddl.Items.Insert(0, new ListItem("Employee", "employee"));
           }

           return true;
       }

       /// <summary>
       /// Rebuilds the list from scratch. TimeSheet is always offered, and OT Requisition only when
       /// the OtReq setting of the time-sheet token, read through a BaseHandler built on the
       /// credential, is non-empty.
       /// </summary>
       public bool FillDdlFlowType(Lorrerex.Solution.Shared.Tokens.CredentialToken credential, DropDownList ddl)
       {
           ddl.Items.Clear();
           ddl.Items.Add(new ListItem("TimeSheet", "timesheet"));
           if (!string.IsNullOrEmpty(new Lorrerex.Solution.TimeSheet.Handlers.BaseHandler(credential).TimeSheetToken.OtReq))                   
           {
               ddl.Items.Add(new ListItem("OT Requisition", "otreq"));               
           }
           return true;
       }

       /// <summary>
       /// Clears the list and adds nothing, so the drop-down ends up empty; it returns true.
       /// </summary>
       public bool FillDdlCode1(Shared.Tokens.CredentialToken credential, DropDownList ddl)
       {
           ddl.Items.Clear();
           
           return true;
       }

       public bool FillDdlCode2(Shared.Tokens.CredentialToken credential, DropDownList ddl)
       {
           ddl.Items.Clear();
           
           return true;
       }

       public bool FillDdlApprovalLevel(Shared.Tokens.CredentialToken credential, DropDownList ddl)
       {
           ddl.Items.Clear();

           return true;
       }

       /// <summary>
       /// Replaces the list with the grouping rows that EmpManager.GetGrouping returns for the
       /// timesheet flow with a blank employee filter. Each row's trimmed CODE becomes the item
       /// value and its trimmed DESC the item text.
       /// </summary>
       public bool FillDdlFilter1(Shared.Tokens.CredentialToken credential, DropDownList ddl)
       {
           Solution.TimeSheet.Items.QueryItem oQueryItem = new Solution.TimeSheet.Items.QueryItem
           {
               Emp = new Shared.Items.EmpItem(),
               FlowType = "timesheet"
           };

           System.Data.DataTable dt = new Solution.TimeSheet.Managers.EmpManager(credential).GetGrouping(oQueryItem);

           ddl.Items.Clear();
           foreach (DataRow drEmp in dt.Rows)
           {
               ListItem li = new ListItem() { Value = drEmp["CODE"].ToTrim(), Text = drEmp["DESC"].ToTrim() };
               ddl.Items.Add(li);
           }

           return true;
       }

       /// <summary>
       /// Works like FillDdlFilter1 but reads its rows from GetGrouping2.
       /// </summary>
       public bool FillDdlFilter2(Shared.Tokens.CredentialToken credential, DropDownList ddl)
       {
           Solution.TimeSheet.Items.QueryItem oQueryItem = new Solution.TimeSheet.Items.QueryItem
           {
               Emp = new Shared.Items.EmpItem(),
               FlowType = "timesheet"
           };

           System.Data.DataTable dt = new Solution.TimeSheet.Managers.EmpManager(credential).GetGrouping2(oQueryItem);

           ddl.Items.Clear();
           foreach (DataRow drEmp in dt.Rows)
           {
               ListItem li = new ListItem() { Value = drEmp["CODE"].ToTrim(), Text = drEmp["DESC"].ToTrim() };
               ddl.Items.Add(li);
           }

           return true;
       }

       /// <summary>
       /// Appends flow types to a non-null list without clearing it first, so items already in the
       /// list stay. The OtReq check reads the token straight from Session rather than through
       /// BaseHandler.
       /// </summary>
       public bool FillFlowType(Lorrerex.Solution.Shared.Tokens.CredentialToken credential, DropDownList ddl)
       {
           if (ddl != null)
           {
               ddl.Items.Add(new ListItem("TimeSheet", "timesheet"));
               if (!string.IsNullOrEmpty(((Lorrerex.Solution.TimeSheet.Tokens.TimeSheetToken)Session["TimeSheetToken"]).OtReq))
               {
                   ddl.Items.Add(new ListItem("OT Requisition", "otreq"));
               }
           }
           return true;
       }
    }
}

/*
 * Lets an administrator maintain the mail notification settings of the module named in the
 * "module" request key, in an editable grid. Each row holds a flow, two values, sender,
 * recipients, subject, template and an active flag, and is inserted, updated or deleted through
 * MailConfigHandler. After each save or delete a message box is shown, edit mode is closed and the
 * grid is rebound. The AssemblyName and InvokePropertyValue helpers resolve the signed-in user's
 * module assembly and read a property from a type created in it by reflection.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Reflection;
using Lorrerex.Misc.Attributes;
using Lorrerex.Misc.Utils;
using Lorrerex.Web.Misc;
using Lorrerex.Web.Misc.MsgBoxs;
using Lorrerex.Shared.Handlers;
using Lorrerex.Solution.Shared;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Shared.Core.Entities;
using Lorrerex.Solution.Shared.Core.Handlers;

namespace Lorrerex.Solution.Web.Base.Setup
{
    [Role("admin")]
    public class BaseMailSetup : BasePage
    {
        #region "Controls"
        protected GridView gvMail;
        #endregion

        #region "Property"
        /// <summary>
        /// Returns the same ".Core.Resource" suffix that the layout page appends to a module's
        /// assembly name.
        /// </summary>
        private string ModuleFlowTypes
        {
            //Resource File Name
            get { return ".Core.Resource"; }
        }

        public string Module
        {
            // The query key decides both which rows are listed and the Module stamped on inserted
            // rows.
            get { return RequestKeys["module"]; }
        }
        #endregion

        #region "Page Load & Event"
        protected void Page_Load(object sender, EventArgs e)
        {

            if (!Page.IsPostBack)
            {
                BindData();
            }
        }


        #endregion

        #region "Mail Notification"
        protected void gvMail_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            //e.CommandName         Command Name
            //e.CommandArgument     Command Argument

            if (e.CommandName == "Insert")
            {
                if (gvMail.EditIndex > -1) return;
                BindData(true);
            }
        }

        protected void gvMail_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            // Header and footer rows have no such controls, so only data rows are handled; the box
            // is checked only when the stored value trims to exactly "1".
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                var chkA = (CheckBox)e.Row.FindControl("chkActive");
                var hidA = (HiddenField)e.Row.FindControl("hidActive");
                if (chkA != null)
                {
                    chkA.Checked = hidA.Value.Trim().Equals("1");
                }
            }
        }

        protected void gvMail_RowEditing(object sender, GridViewEditEventArgs e)
        {
            gvMail.EditIndex = e.NewEditIndex;
            BindData();
        }

        protected void gvMail_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
        {
            gvMail.EditIndex = -1;
            BindData();
        }

        protected void gvMail_RowUpdating(object sender, GridViewUpdateEventArgs e)
        {
            //Get hidden 
            var uid = (HiddenField)gvMail.Rows[e.RowIndex].FindControl("hidUniqueId");
            //Get text box value
            var mI = (TextBox)gvMail.Rows[e.RowIndex].FindControl("txtFlow");
            var mF = (TextBox)gvMail.Rows[e.RowIndex].FindControl("txtValue");
            var mF2 = (TextBox)gvMail.Rows[e.RowIndex].FindControl("txtValue2");
            var mD = (TextBox)gvMail.Rows[e.RowIndex].FindControl("txtFrom");
            var mP = (TextBox)gvMail.Rows[e.RowIndex].FindControl("txtTo");
            var mM = (TextBox)gvMail.Rows[e.RowIndex].FindControl("txtCc");
            var mS = (TextBox)gvMail.Rows[e.RowIndex].FindControl("txtSubject");
            var mT = (TextBox)gvMail.Rows[e.RowIndex].FindControl("txtTemplate");
            var chkA = (CheckBox)gvMail.Rows[e.RowIndex].FindControl("chkActive");

            // Flow and Value are required and checked in that order; the other fields are saved as
            // trimmed text even when they are empty.
            if (string.IsNullOrEmpty(mI.Text.Trim()))
            {
                MsgBox.Prompt(this, string.Format(Lorrerex.Shared.Resource.Messages.Alert.RequireInput, "Flow"));
            }
            else if (string.IsNullOrEmpty(mF.Text.Trim()))
            {
                MsgBox.Prompt(this, string.Format(Lorrerex.Shared.Resource.Messages.Alert.RequireInput, "Value"));
            }
            else
            {
                var entity = new MailConfigEntity();
                var iHandler = new MailConfigHandler(Credential);

                entity.Flow = mI.Text.Trim();
                entity.Value = mF.Text.Trim();
                entity.Value2 = mF2.Text.Trim();
                entity.From = mD.Text.Trim();
                entity.To = mP.Text.Trim();
                entity.Cc = mM.Text.Trim();
                entity.Subject = mS.Text.Trim();
                entity.Template = mT.Text.Trim();
                // Stored as "1" or "0", which is what gvMail_RowDataBound compares against.
                entity.Active = chkA.Checked ? "1" : "0";

                //Insert
                if (string.IsNullOrEmpty(uid.Value.Trim()))
                {
                    //Module
                    entity.Module = Module;

                    iHandler.Insert<MailConfigEntity>(entity, null, false);

                    MsgBox.Prompt(this, string.Format("Record has been inserted."));
                }
                //Update
                else
                {
                    //ID
                    entity.Id = int.Parse(uid.Value);
                    iHandler.Update<MailConfigEntity>(entity, null, false);

                    MsgBox.Prompt(this, string.Format("Record has been updated."));
                }

                gvMail.EditIndex = -1;
                BindData();
            }
        }

        protected void gvMail_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
            //Get hidden 
            var uid = (HiddenField)gvMail.Rows[e.RowIndex].FindControl("hidUniqueId");

            if (!string.IsNullOrEmpty(uid.Value.Trim()))
            {
                var iHandler = new MailConfigHandler(Credential);
                //Not compulsory current login user is owner
                iHandler.Delete<MailConfigEntity>(new MailConfigEntity { Id = int.Parse(uid.Value) }, null, false);
            }

            MsgBox.Prompt(this, string.Format("Record has been deleted."));

            gvMail.EditIndex = -1;
            BindData();
        }

        #endregion

        #region "Helper Function"
        /// <summary>
        /// Always filters by the Module request key. With isNew, an empty row is added at the end
        /// and opened for editing, so two existing rows give EditIndex 2.
        /// </summary>
        private void BindData(bool isNew = false)
        {
            var iParam = new Lorrerex.Solution.Shared.Params.MailConfigParam { Query = { Module = Module } };

            var iHandler = new MailConfigHandler(Credential);
            var dt = iHandler.Get(iParam);

            if (isNew)
            {
                var dr = dt.NewRow();
                dt.Rows.Add(dr);

                gvMail.EditIndex = dt.Rows.Count - 1;
            }

            gvMail.DataSource = dt;
            gvMail.DataBind();
        }
        #endregion

        /// <summary>
        /// Derived from the session's SignInToken.Module through ModuleEntity.FullName, with
        /// ".Business" appended for the modules "ePayroll" and "Claim"; it is empty when the token
        /// has no module.
        /// </summary>
        internal string AssemblyName
        {
            get
            {
                if (!string.IsNullOrEmpty(SignInToken.Module))
                {
                    var entity = new ModuleEntity { Value = SignInToken.Module };
                    var fullName = entity.FullName;
                    if (SignInToken.Module == "ePayroll" || SignInToken.Module == "Claim") fullName += ".Business";
                    return fullName;
                }
                return "";
            }
        }

        /// <summary>
        /// Creates, through ReflectionUtilSingleton, an instance of the type named by AssemblyName
        /// followed directly by callFullName, with obj as constructor arguments, and then returns
        /// the named property's value. callFullName therefore has to start with its own separator.
        /// </summary>
        private object InvokePropertyValue(string callFullName, string propertyName, object[] obj)
        {
            //Instance
            var objInstance = ReflectionUtilSingleton.Instance.CreateInstance(
                AssemblyName, AssemblyName + callFullName, obj);
            return ReflectionUtilSingleton.Instance.GetPropertyValue(objInstance, propertyName);
        }
    }
}
